using System.Runtime.Serialization;



namespace SyraTix.Entity
{
    /// <summary>
    /// 离线版中的行政区域授权试用
    /// </summary>
    public class RegionPower
    {
        /// <summary>
        /// 名称，如：CityMap
        /// </summary>
        [DataMember(Order = 0)]
        public string mapName { set; get; }
        /// <summary>
        /// 区域范围，如：510100
        /// </summary>
        [DataMember(Order = 1)]
        public string regionRange { set; get; }
    }
}
