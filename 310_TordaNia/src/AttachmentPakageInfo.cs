namespace TordaNia
{
    /// <summary>
    /// 附件包信息
    /// </summary>
    public class AttachmentPakageInfo
    {
        /// <summary>
        /// 设施类别
        /// </summary>
        public string deviceType { get; set; }

        /// <summary>
        /// 附件内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 附件ID
        /// </summary>
        public string idArray { get; set; }

        /// <summary>
        /// 事件ID
        /// </summary>
        public string eventId { get; set; }
    }
}
