namespace CityServer.Portal
{
    /// <summary>
    /// Basic server identity. Every field starts at 0 or empty, so no field is null on a new
    /// instance.
    /// </summary>
    public class ServerItem
    {
        public ServerItem() 
        {
            serverID = 0;
            serverIP="";
            serverCode = "";
            serverName="";
            serverMac = "";
            sRemark = "";
        }
        /// <summary>
        /// 服务器ID
        /// </summary>
        public int serverID;
        /// <summary>
        /// 服务器名称
        /// </summary>
        public string serverName;
        /// <summary>
        /// 服务器编码
        /// </summary>
        public string serverCode;
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string serverIP;
        /// <summary>
        /// 服务器mac地址
        /// </summary>
        public string serverMac;
        /// <summary>
        /// 服务器描述
        /// </summary>
        public string sRemark;

    }
}
