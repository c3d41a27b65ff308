using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 用户权限
    /// </summary>
    public class RegionPower
    {
        /// <summary>
        /// 对应的个人数据库
        /// </summary>
        [DataMember(Order = 0)]
        public string mapName { get; set; }
        /// <summary>
        /// 权限范围
        /// </summary>
        [DataMember(Order = 1)]
        public string regionRange { get; set; }
    }
}
