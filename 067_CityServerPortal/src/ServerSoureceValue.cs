/*
 * One resource type's series: sourceType names it, and valueList holds its ServerSourceValueItem
 * points, empty at construction.
 */
using System.Collections.Generic;

namespace CityServer.Portal
{
    public class ServerSoureceValue
    {
        public ServerSoureceValue() 
        {
            sourceType = "";
            valueList = new List<ServerSourceValueItem>();
        }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string sourceType { get; set; }

        public List<ServerSourceValueItem> valueList { get; set; }
    }
}
