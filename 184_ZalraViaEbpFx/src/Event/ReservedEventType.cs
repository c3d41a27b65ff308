/***************************************************
 * 程序集：ZalraVia.EbpFx.Event
 * 类名：ReservedEventType
 * 说明：预留的事件类型
 * *************************************************/
namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// 预留的事件类型
    /// </summary>
    public class ReservedEventType
    {
        /// <summary>
        /// 应用启动事件
        /// </summary>
        public const string ApplicationStart = "ApplicationStart";

        /// <summary>
        /// 应用停止事件
        /// </summary>
        public const string ApplicationEnd = "ApplicationEnd";

        /// <summary>
        /// 应用程序异常事件
        /// </summary>
        public const string ApplicationError = "ApplicationError";

    }
}
