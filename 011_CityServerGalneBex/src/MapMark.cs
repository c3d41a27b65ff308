/*
 * Plain data holder for one map mark: its id, name, geometry type and geometry, the marker's
 * gonghao and author name, a numeric creation time and a symbol string.
 */
using CityServer.DataTypes;

namespace CityServer.GalneBex
{
    /// <summary>
    /// 地图标记：WebMapMarkTBL 的一行（MapMarkOper.GetMapMarkList2 的结果项）
    /// </summary>
    public class MapMark
    {
        public int id { set; get; }
        public string name { set; get; }
        public string geometryType { set; get; }
        public Geometry geometry { set; get; }
        public string gonghao { set; get; }
        /// <summary>
        /// 标记人名称（FLOW_USERS.名称）
        /// </summary>
        public string author { set; get; }
        public double createTime { set; get; }
        public string symbol { set; get; }
    }
}
