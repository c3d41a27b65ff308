/*
 * Implements the accept behaviour as a no-op: execute always returns true without reading
 * AcceptInfo.
 */
using MelveTec.WorkFlowDotNet.Parameter;
using MelveTec.Security;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Basic;
using ZalraVia.Configuration;
using ZalraVia.Commons.Lang;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.WorkFlowDotNet.impl
{
	/// <summary>
	/// 接收办理的实现类
	/// </summary>
    class AcceptBehaviorCoreImpl : IAcceptBehavior
    {
        /// <summary>
        /// Set by setWfEngine; execute never reads it.
        /// </summary>
        private IWfContext wfEngine;

        #region IAcceptBehavior 成员
        public bool execute(AcceptInfo ai)
        {
            return true;
        }

        public void setWfEngine(IWfContext value)
        {
            this.wfEngine = value;
        }

        #endregion
    }
}
