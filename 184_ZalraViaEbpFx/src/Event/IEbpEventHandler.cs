using System;

namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// 事件处理器
    /// </summary>
    public delegate bool EbpEventHandler(object Sender, EventArgs Arg);

    /// <summary>
    /// HandleEvent matches the EbpEventHandler signature, so an implementation's method can be
    /// registered as a callback; returning false stops later handlers.
    /// </summary>
    public interface IEbpEventHandler
    {
        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="Sender">消息发送者</param>
        /// <param name="Arg">消息内容</param>
        /// <returns>是否继续执行后续处理程序,如果订阅者会阻止后续程序执行，则返回false</returns>
        Boolean HandleEvent(object Sender, EventArgs Arg);

    }

}
