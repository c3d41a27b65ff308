namespace MelveTec.WorkFlowDotNet.Parameter
{
    #region  class AcceptInfo 接收端信息包
    /// <summary>
    /// 接收端信息包
    /// </summary>
    /// <remarks> 包含步骤标识和用户标识</remarks>
    public class AcceptInfo
    {
        /// <summary>
        /// 步骤路线编码
        /// </summary>
        public string stepRouteId;
        /// <summary>
        /// 用户编码
        /// </summary>
        public string userId;
    }
    #endregion
}
