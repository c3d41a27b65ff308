/*
 * Implements the hand-over behaviour as a stub: execute ignores its HandOverInfo and always
 * returns true, whatever context has been set.
 */
using MelveTec.WorkFlowDotNet.Parameter;

using MelveTec.Security;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Basic;

namespace MelveTec.WorkFlowDotNet.impl
{
	/// <summary>
	/// 发文办理的实现类
	/// </summary>
    class HandOverBehaviorCoreImpl : IHandOverBehavior 
    {
        /// <summary>
        /// Set through setWfEngine; nothing in this class reads it.
        /// </summary>
        private IWfContext wfEngine;
        #region IHandOverBehavior 成员
        public bool execute(HandOverInfo info)
        {
            return true;
        }//sub

        public void setWfEngine(IWfContext value)
        {
            this.wfEngine = value;
        }
        #endregion
    }
}
