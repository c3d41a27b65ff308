/*
 * Snapshot of one server's state that nests host, base, entity and resource objects.
 */
using Platform.Common.Entity;

namespace CityServer.Portal
{
    public class ServerInfo
    {
        /// <summary>
        /// Creates every nested object up front so callers can set sub-fields without null checks;
        /// connnecting and healthy both start true, so the server counts as connected and healthy
        /// until told otherwise.
        /// </summary>
        public ServerInfo() 
        {
            OID = 0;

            hostInfo =new HostInfo();
            connnecting = true;
            healthy = true;
            baseInfo = new ServerItem();
            entityInfo = new StationEntityOverView();
            sourceInfo = new ServerSource();
        }


        /// <summary>
        /// ID
        /// </summary>
        public int OID { get; set; }

        public HostInfo hostInfo { get; set; }

        /// <summary>
        /// 服务器是否在连接中
        /// </summary>
        public bool connnecting { get; set; }

        /// <summary>
        /// 服务器是否健康
        /// </summary>
        public bool healthy { get; set; }
        /// <summary>
        /// 服务器基本信息
        /// </summary>
        public ServerItem baseInfo { get; set; }

        /// <summary>
        /// 服务器实体概况
        /// </summary>
        public StationEntityOverView entityInfo { get; set; }

        /// <summary>
        ///服务器资源概况
        /// </summary>
        public ServerSource sourceInfo { get; set; }
    }
}
