using System;

namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// 事件的参数类型
    /// </summary>
    public class EbpEventArg : EventArgs
    {
        /// <summary>
        /// 事件参数
        /// </summary>
        public object Arg
        {
            // Null when built with the parameterless constructor.
            get { return m_argobj; }
        }
        private object m_argobj=null;

        /// <summary>
        /// 使用无参数初始化
        /// </summary>
        public EbpEventArg()
        {
        }

        /// <summary>
        /// 使用指定的任意类型的参数初始化
        /// </summary>
        /// <param name="arg"></param>
        public EbpEventArg(object arg)
        {
            m_argobj = arg;
        }

    }
}
