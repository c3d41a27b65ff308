/*
 * Resource history for one host: one ServerSoureceValue per resource type, each with its own list
 * of points. The list starts empty.
 */
using System.Collections.Generic;

namespace CityServer.Portal
{
    public class ServerSourceHistory
    {
        public ServerSourceHistory() 
        {
            hostID = "";
            values=new List<ServerSoureceValue>();
        }

        /// <summary>
        /// 服务器ID
        /// </summary>
        public string hostID { get; set; }
        /// <summary>
        /// 各类型值
        /// </summary>
        public List<ServerSoureceValue> values{ get; set; }
    }
}
