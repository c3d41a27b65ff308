/*
 * Gives behaviour subclasses the shared workflow context, which setWfContext must set before they
 * run.
 */
namespace MelveTec.WorkFlowDotNet.impl
{
	/// <summary>
	/// 办理行为实现类的基类
	/// </summary>
    public class BaseBehaviorImpl
    {
        protected IWfContext m_wfContext;

        public void setWfContext(IWfContext value)
        {
            m_wfContext = value;
        }
    }
}
