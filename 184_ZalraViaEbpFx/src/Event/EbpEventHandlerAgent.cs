/*
 * Adapts a reflected method of any signature to IEbpEventHandler by invoking it with the sender
 * and argument, then turning its return value into the bool that HandleEvent reports.
 */
using System;
using System.Reflection;
using ZalraVia.Commons.Reflection;
namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// EbpEventHandler的嵌套类型的代理类，用于wrap真实的Method.具体见
    /// CreateEbpEventHandler方法
    /// </summary>
    public class EbpEventHandlerAgent : IEbpEventHandler
    {
        private MethodInfo m_RealMethod;
        /// <summary>
        /// 用于Invoke的method
        /// </summary>
        public MethodInfo RealMethod
        {
            get { return m_RealMethod; }
            set { m_RealMethod = value; }
        }
        #region IEventHandler Members

        public bool HandleEvent(object Sender, EventArgs Arg)
        {
            object result;
            if (m_RealMethod != null)
            {
                result = ReflectFactory.InvokeMethod(m_RealMethod, new object[] { Sender, Arg });
                // Only a bool result is passed through. Void methods, null results, any other
                // return type and an unset RealMethod all yield true.
                if (result != null && result.GetType() == typeof(bool))
                    return Convert.ToBoolean(result);
            }
            return true;
        }
        #endregion
    }
}
