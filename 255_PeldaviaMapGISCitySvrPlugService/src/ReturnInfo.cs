namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 返回设置信息
    /// </summary>
    public class ReturnInfo
    {
        /// <summary>
        /// 返回结果是否正确
        /// </summary>
        public bool flag { get; set; }
        /// <summary>
        /// 返回报错信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// ReturnInfo的构造函数
        /// </summary>
        /// <param name="flag">是否正确</param>
        /// <param name="msg">报错信息</param>
        public ReturnInfo(bool flag, string msg)
        {
            // flag tells whether the operation succeeded; msg carries the error text when it did
            // not.
            this.flag = flag;
            this.msg = msg;
        }
    }
}
