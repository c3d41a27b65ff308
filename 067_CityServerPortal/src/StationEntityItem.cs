namespace CityServer.Portal
{
    /// <summary>
    /// One site entity together with its server and owning enterprise. The constructor fills
    /// strings with empty values and creates a fresh ServerItem, so server is never null on a new
    /// instance.
    /// </summary>
    public class StationEntityItem
    {
        public StationEntityItem() 
        {
            OID = 0;
            entityID = 0;
            entityName = "";
            // Each item gets its own ServerItem, so changing one item's server never affects
            // another item.
            server = new ServerItem();
            serverPort = "";
            enterpriseID = "";
            enterpriseName = "";
            enterpriseCode = "";
            creatorID = "";
            creator = "";
            managerID = "";
            manager = "";
            managerLoginName = "";
            createTime = "";
            storage = 0;
        }


        /// <summary>
        /// Record key, kept separate from entityID.
        /// </summary>
        public int OID { get; set; }
        /// <summary>
        /// 实体ID
        /// </summary>
        public int entityID { get; set; }
        /// <summary>
        /// 实体名称
        /// </summary>
        public string entityName { get; set; }

        /// <summary>
        /// 服务器基本信息
        /// </summary>
        public ServerItem server { get; set; }
        /// <summary>
        /// 服务器服务端口
        /// </summary>
        public string serverPort { get; set; }

        /// <summary>
        /// 所属企业名称
        /// </summary>
        public string enterpriseName { get; set; }
        /// <summary>
        /// 所属企业编号
        /// </summary>
        public string enterpriseCode { get; set; }
        /// <summary>
        /// 所属企业ID
        /// </summary>
        public string enterpriseID { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string creator { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public string creatorID { get; set; }
        /// <summary>
        /// 管理员姓名
        /// </summary>
        public string manager { get; set; }
        /// <summary>
        /// 管理员ID
        /// </summary>
        public string managerID { get; set; }
        /// <summary>
        /// 管理员登录名
        /// </summary>
        public string managerLoginName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 存储空间
        /// </summary>
        public int storage { get; set; }

        /// <summary>
        /// These three are not set in the constructor and stay null until they are assigned.
        /// </summary>
        public string enterpriseStatus{ get; set; }

        public string commitDismissTime { get; set; }
        public string dismissTime { get; set; }
    }
}
