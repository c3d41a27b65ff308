/*
 * Pairs a handling region's name with the map marks that outline it; the constructor starts that
 * list empty rather than null.
 */
using System.Collections.Generic;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 区域信息,维护模块所需的实体类
    /// </summary>
    public class RegionModel
    {
        public string name;// 办理区域名称
        /// <summary>
        /// 范围点
        /// </summary>
        public List<MapMark> regionData;

        public RegionModel()
        {
            regionData = new List<MapMark>();
        }
    }
}
