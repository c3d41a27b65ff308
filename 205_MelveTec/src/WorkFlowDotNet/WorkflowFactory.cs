/*
 * Hands out the workflow service objects that share one database handler. Each object is created
 * on first request and then cached for the life of the factory. Every getter looks up its type's
 * short name in m_ObjHash, builds the object on a miss and stores it, so repeated reads return the
 * same instance. Some objects get only the handler, while others get the factory itself and can
 * reach their siblings through the same cache. The static Instance property builds a new factory
 * from the configured database context on every read.
 */
using MelveTec.WorkFlowDotNet.Serial;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 流程实现实例工厂
    /// </summary>
    public class WorkflowFactory
    {
        private ZalraVia.QuickDataBase.IDataBaseHandler m_handler;
        /// <summary>
        /// Maps a type's short name to its single cached instance. A missing key reads as null,
        /// which the getters treat as not yet built.
        /// </summary>
        private System.Collections.Hashtable m_ObjHash;

        public WorkflowFactory(ZalraVia.QuickDataBase.IDataBaseHandler handler)
        {
            m_handler = handler;
            m_ObjHash = new System.Collections.Hashtable();
        }

        /// <summary>
        /// CaseMonitorDotNet实例
        /// </summary>
        public CaseMonitorBase CaseMoniterObject
        {
            get
            {
                // The as cast also yields null if the stored object has another type; in that case
                // a new monitor is built and replaces it.
                CaseMonitorBase moniter = m_ObjHash[typeof(CaseMonitorBase).Name] as CaseMonitorBase;
                if (moniter == null)
                {
                    // Receives both the handler and this factory, so the monitor works with the
                    // same cached objects as its caller.
                    moniter = new CaseMonitorBase(m_handler, this);
                    m_ObjHash[typeof(CaseMonitorBase).Name] = moniter;
                }
                return moniter;
            }
        }

        /// <summary>
        /// CoreDataDAO的实现实例
        /// </summary>
        internal MelveTec.WorkFlowDotNet.Basic.CoreDataDAO CoreDataDAObject
        {
            get
            {
                MelveTec.WorkFlowDotNet.Basic.CoreDataDAO dao = m_ObjHash[typeof(MelveTec.WorkFlowDotNet.Basic.CoreDataDAO).Name]
                    as MelveTec.WorkFlowDotNet.Basic.CoreDataDAO;
                if (dao == null)
                {
                    // This cached DAO serves only callers of the factory; classes that build their
                    // own CoreDataDAO from a handler, as WFCheck and CaseSerial do, get separate
                    // instances.
                    dao = new MelveTec.WorkFlowDotNet.Basic.CoreDataDAO(m_handler);
                    m_ObjHash[typeof(MelveTec.WorkFlowDotNet.Basic.CoreDataDAO).Name] = dao;
                }
                return dao;
            }
        }

        /// <summary>
        /// 获得本WorkflowFactory使用的数据库连接器
        /// </summary>
        public ZalraVia.QuickDataBase.IDataBaseHandler DbHandler
        {
            // The same handler is passed to every object this factory creates.
            get { return m_handler; }
        }

        /// <summary>
        /// 实体管理的实现实例
        /// </summary>
        public MelveTec.WorkFlowDotNet.Entity.MwEntityManager EntityManagerObject
        {
            get
            {
                MelveTec.WorkFlowDotNet.Entity.MwEntityManager dao = m_ObjHash[typeof(MelveTec.WorkFlowDotNet.Entity.MwEntityManager).Name]
                    as MelveTec.WorkFlowDotNet.Entity.MwEntityManager;
                if (dao == null)
                {
                    dao = new MelveTec.WorkFlowDotNet.Entity.MwEntityManager(m_handler);
                    m_ObjHash[typeof(MelveTec.WorkFlowDotNet.Entity.MwEntityManager).Name] = dao;
                }
                return dao;
            }
        }

        /// <summary>
        /// 获得WorkflowFactory实例的实例
        /// </summary>
        public static WorkflowFactory Instance
        {
            get
            {
                // Each read builds a new factory, so objects cached through one Instance read are
                // not shared with the next. Keep the returned factory to reuse them.
                return new WorkflowFactory(ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler);
            }
        }

        /// <summary>
        /// JointMeetingDotNet实例
        /// </summary>
        internal JointMeetingDotNet JointMeetingDotNetObject
        {
            get
            {
                JointMeetingDotNet meet = m_ObjHash[typeof(JointMeetingDotNet).Name] as JointMeetingDotNet;
                if (meet == null)
                {
                    // Built from the factory alone, not from the handler.
                    meet = new JointMeetingDotNet(this);
                    m_ObjHash[typeof(JointMeetingDotNet).Name] = meet;
                }
                return meet;
            }
        }

        /// <summary>
        /// WorkflowModel的实现实例
        /// </summary>
        public MelveTec.WorkFlowModel.WorkflowModel ModelEntityObject
        {
            get
            {
                MelveTec.WorkFlowModel.WorkflowModel dao = m_ObjHash[typeof(MelveTec.WorkFlowModel.WorkflowModel).Name]
                    as MelveTec.WorkFlowModel.WorkflowModel;
                if (dao == null)
                {
                    // WorkflowModel comes from the model library and is cached here the same way
                    // as the local services.
                    dao = new MelveTec.WorkFlowModel.WorkflowModel(m_handler);
                    m_ObjHash[typeof(MelveTec.WorkFlowModel.WorkflowModel).Name] = dao;
                }
                return dao;
            }
        }

        /// <summary>
        /// 智能顺转实例
        /// </summary>
        internal SmartHandOver SmartHandOverObject
        {
            get
            {
                SmartHandOver obj = m_ObjHash[typeof(SmartHandOver).Name] as SmartHandOver;
                if (obj == null)
                {
                    obj = new SmartHandOver(this);
                    m_ObjHash[typeof(SmartHandOver).Name] = obj;
                }
                return obj;
            }
        }

        /// <summary>
        /// 流程驱动实例
        /// </summary>
        internal WFDrivers WFDriversObject
        {
            get
            {
                WFDrivers obj = m_ObjHash[typeof(WFDrivers).Name] as WFDrivers;
                if (obj == null)
                {
                    // WFDrivers, SmartHandOver and WFHandOverDotNet take the factory, while
                    // WFHandOverChecking and WFSuspendStep take only the handler.
                    obj = new WFDrivers(this);
                    m_ObjHash[typeof(WFDrivers).Name] = obj;
                }
                return obj;
            }
        }

        /// <summary>
        /// WFHandOverChecking实例
        /// </summary>
        internal WFHandOverChecking WFHandOverCheckingObject
        {
            get
            {
                WFHandOverChecking obj = m_ObjHash[typeof(WFHandOverChecking).Name] as WFHandOverChecking;
                if (obj == null)
                {
                    obj = new WFHandOverChecking(m_handler);
                    m_ObjHash[typeof(WFHandOverChecking).Name] = obj;
                }
                return obj;
            }
        }

        /// <summary>
        /// WFHandOverDotNet实例
        /// </summary>
        internal WFHandOverDotNet WFHandOverDotNetObject
        {
            get
            {
                WFHandOverDotNet obj = m_ObjHash[typeof(WFHandOverDotNet).Name] as WFHandOverDotNet;
                if (obj == null)
                {
                    obj = new WFHandOverDotNet(this);
                    m_ObjHash[typeof(WFHandOverDotNet).Name] = obj;
                }
                return obj;
            }
        }

        /// <summary>
        /// WFSuspendStep实例
        /// </summary>
        internal WFSuspendStep WFSuspendStepObject
        {
            get
            {
                WFSuspendStep obj = m_ObjHash[typeof(WFSuspendStep).Name] as WFSuspendStep;
                if (obj == null)
                {
                    obj = new WFSuspendStep(m_handler);
                    m_ObjHash[typeof(WFSuspendStep).Name] = obj;
                }
                return obj;
            }
        }

        /// <summary>
        /// WorkDay 实例
        /// </summary>
        public MelveTec.WorkFlowModel.WorkDay WorkDayObject
        {
            get
            {
                MelveTec.WorkFlowModel.WorkDay dao = m_ObjHash[typeof(MelveTec.WorkFlowModel.WorkDay).Name]
                    as MelveTec.WorkFlowModel.WorkDay;
                if (dao == null)
                {
                    dao = new MelveTec.WorkFlowModel.WorkDay(m_handler);
                    m_ObjHash[typeof(MelveTec.WorkFlowModel.WorkDay).Name] = dao;
                }
                return dao;
            }
        }

        /// <summary>
        /// WorkflowDotNet实例
        /// </summary>
        public WorkFlow WorkflowObject
        {
            get
            {
                WorkFlow obj = m_ObjHash[typeof(WorkFlow).Name] as WorkFlow;
                if (obj == null)
                {
                    // WorkFlow gets both the handler and the factory, like the case monitor.
                    obj = new WorkFlow(m_handler, this);
                    m_ObjHash[typeof(WorkFlow).Name] = obj;
                }
                return obj;
            }
        }
    }
}
