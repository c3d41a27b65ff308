using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 三维功能数据类型枚举
    /// </summary>
    [DataContract]
    public enum DatasEnum
    {
        /// <summary>
        /// 瓦片数据
        /// </summary>
        [EnumMember]
        Tile,
        /// <summary>
        /// 要素数据
        /// </summary>
        [EnumMember]
        Feature,
        /// <summary>
        /// 绑定数据
        /// </summary>
        [EnumMember]
        Bind,
        /// <summary>
        /// 关联数据
        /// </summary>
        [EnumMember]
        Relation,
        /// <summary>
        /// 业务数据
        /// </summary>
        [EnumMember]
        Business
    }
}
