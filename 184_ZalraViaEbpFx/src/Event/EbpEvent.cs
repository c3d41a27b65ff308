using System;

namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// 事件对象
    /// </summary>
    public class EbpEvent
    {
        /// <summary>
        /// Immutable once built: all three values are set only by the constructor and exposed
        /// read-only.
        /// </summary>
        private string m_MsgType;
        private object m_Sender;
        private EventArgs m_Arg;

        /// <summary>
        /// 事件类型
        /// </summary>
        public string MsgType
        {
            get { return m_MsgType; }
        }

        /// <summary>
        /// 发送事件的对象
        /// </summary>
        public object Sender
        {
            get { return m_Sender; }
        }

        /// <summary>
        /// 事件传递的参数
        /// </summary>
        public EventArgs Arg
        {
            get { return m_Arg; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgType">事件类型</param>
        /// <param name="Sender">发送事件的对象</param>
        /// <param name="arg">事件传递的参数</param>
        public EbpEvent(string msgType,
            object Sender,
            EventArgs arg)
        {
            // msgType is kept alongside sender and arg so one handler registered for several types
            // can tell which one fired.
            m_MsgType = msgType;
            m_Sender = Sender;
            m_Arg = arg;
        }
    }
}
