/*
 * Static access points for the workflow objects this library uses, all built on the database
 * handler of DbConfigInfo's configured context. Each property getter creates a new WorkflowFactory
 * on every read and returns one of its objects. Callers therefore get a fresh object per access,
 * and nothing is kept between calls.
 */
using ZalraVia.Commons.Exceptions;
using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;

using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet.Entity;


namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 系统对象工厂实例
    /// </summary>
    public class SysObjects
    {
        
        /// <summary>
        /// Every property below passes this handler to the factory it creates.
        /// </summary>
        public static IDataBaseHandler CreateDbHandler()
        {
            return DbConfigInfo.Instance.DataBaseContext.Handler;
        }

        /// <summary>
        /// 工作流静态对象
        /// </summary>
        public static WorkFlow workflow
        {
            get
            {
                return new WorkflowFactory(SysObjects.CreateDbHandler()).WorkflowObject;
            }
        }

        /// <summary>
        /// 工作日对象
        /// </summary>
        public static WorkDay workDay
        {
            get
            {
                return WorkflowModelObjects.CreateWorkDay(SysObjects.CreateDbHandler());
            }
        }

        /// <summary>
        /// 案件监察对象
        /// </summary>
        public static CaseMonitorBase caseMonitor
        {
            get 
            {
                return new WorkflowFactory(SysObjects.CreateDbHandler()).CaseMoniterObject;
            }
        }

        public static MwEntityManager entityManager
        {
            get
            {
                return new WorkflowFactory(SysObjects.CreateDbHandler()).EntityManagerObject;
            }
        }

        public static WorkflowModel ModelEntityObject
        {
            get 
            {
                return new WorkflowFactory(SysObjects.CreateDbHandler()).ModelEntityObject;
            }
        }
    }
}
