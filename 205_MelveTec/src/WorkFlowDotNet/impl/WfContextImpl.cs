/*
 * Holds what a workflow run shares: the database handler, the membership query, the work-time
 * service and one implementation per behaviour. Callers fill it through the setters and behaviour
 * classes read it back; CaseBehaviorImpl, for instance, takes its handler from getDbHandler and
 * user names from getMembershipQuery. Every field starts null and no setter checks its argument,
 * so a getter returns null until its setter has run.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.Membership;

namespace MelveTec.WorkFlowDotNet.impl
{
    public class WfContextImpl:IWfContext
    {
        #region 字段

        /// <summary>
        /// Returned by getDbHandler; it must be set before any behaviour that touches the database
        /// runs.
        /// </summary>
        private IDataBaseHandler m_dbHandler = null;
        /// <summary>
        /// Returned by getMembershipQuery and set through SetMembershipQuery, the one setter
        /// spelled with a capital S.
        /// </summary>
        private IMembershipQuery IQueryObj = null;

        /// <summary>
        /// Only the case behaviour has a getter here; the other behaviours are stored but this
        /// class never reads them.
        /// </summary>
        private IAcceptBehavior acceptBehavior = null;
        private ICaseBehavior caseBehavior = null;
        private IDrawBackBehavior drawBackBehavior = null;
        private IHandCheckBehavior handcheckBehavior = null;
        private IHandOverBehavior handoverBehavior = null;
        private ISuspendBehavior suspendBehavior = null;
        private IArchiveBehavior archiveBehavior = null;

        /// <summary>
        /// Stored by setWorkTimeService; no getter in this class exposes it.
        /// </summary>
        private IWorkTimeService worktime;
        #endregion

        #region IWfContext 成员

        public ICaseBehavior getCaseBehavior()
        {
            return this.caseBehavior;
        }

        public IDataBaseHandler getDbHandler()
        {
            return this.m_dbHandler;
        }

        public IMembershipQuery getMembershipQuery()
        {
            return this.IQueryObj;
        }

        public void setAcceptBehavior(IAcceptBehavior acceptBehavior)
        {
            this.acceptBehavior = acceptBehavior;
        }

        public void setArchiveBehavior(IArchiveBehavior value)
        {
            this.archiveBehavior = value;
        }

        public void setCaseBehavior(ICaseBehavior caseBehavior)
        {
            this.caseBehavior = caseBehavior;
        }

        public void setDbHandler(IDataBaseHandler handler)
        {
            this.m_dbHandler = handler;
        }

        public void setDrawBackBehavior(IDrawBackBehavior drawBackBehavior)
        {
            this.drawBackBehavior = drawBackBehavior;
        }

        public void setHandCheckBehavior(IHandCheckBehavior handcheckBehavior)
        {
            this.handcheckBehavior = handcheckBehavior;
        }

        public void setHandoverBehavior(IHandOverBehavior handOverBehavior)
        {
            this.handoverBehavior = handOverBehavior;
        }

        public void SetMembershipQuery(IMembershipQuery val)
        {
            this.IQueryObj = val;
        }

        public void setSuspendBehavior(ISuspendBehavior suspendBehavior)
        {
            this.suspendBehavior = suspendBehavior;
        }

        public void setWorkTimeService(IWorkTimeService worktime)
        {
            this.worktime = worktime;
        }

        #endregion
    }
}
