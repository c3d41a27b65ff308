namespace ValsaTix.Code.Model.StartManage
{
    /// <summary>
    /// Values are explicit and skip 4, so a status must be cast from its number, never taken from
    /// its position in the list.
    /// </summary>
    public enum MessageStatusEnum
    {
        /// <summary>
        /// 成功
        /// </summary>
        SUCCESS = 0,

        /// <summary>
        /// 格式错误
        /// </summary>
        ERR_FORMAT = 1,

        /// <summary>
        /// 空内容
        /// </summary>
        NULL_CONTENT = 2,

        /// <summary>
        /// 错误码
        /// </summary>
        ERR_CODE = 3,

        /// <summary>
        /// 被限制IP
        /// </summary>
        IP_REJECTED = 5,

        /// <summary>
        /// 黑名单
        /// </summary>
        BLACK_LIST = 6
    }
}
