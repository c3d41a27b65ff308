/*
 * Implements the hand-check behaviour as a stub whose execute ignores its HandCheckInfo and always
 * returns true.
 */
using MelveTec.WorkFlowDotNet.Parameter;


using MelveTec.Security;

namespace MelveTec.WorkFlowDotNet.impl
{
	/// <summary>
	/// 送交意见标阅办理的实现类
	/// </summary>
    class HandCheckBehaviorCoreImpl: IHandCheckBehavior
    {
        #region IHandCheckBehavior 成员

        public bool execute(HandCheckInfo info)
        {
            return true;
        }//sub

        #endregion
    }
}
