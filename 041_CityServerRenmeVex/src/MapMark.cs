/*
 * Carries one map mark for the maintenance module: its id, name, color, a geometry type label, and
 * a Polygon holding its spatial extent.
 */
using CityServer.DataTypes;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 地图上的点标记,维护模块所需的实体类
    /// </summary>
    public class MapMark
    {
        public string id { get; set; }

        public string name { get; set; }

        public string color { get; set; }

        public string geometryType { get; set; }

        /// <summary>
        /// 空间范围
        /// </summary>
        public Polygon geometry { get; set; }
    }
}
