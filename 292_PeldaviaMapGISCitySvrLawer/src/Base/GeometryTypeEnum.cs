using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 几何类型枚举
    /// </summary>
    [DataContract]
    public enum GeometryTypeEnum
    {
        /// <summary>
        /// 未指定（FindResult 的初值）
        /// </summary>
        [EnumMember]
        Default = 0,
        /// <summary>
        /// 几何矩形
        /// </summary>
        [EnumMember]
        Envelope = 1,
        /// <summary>
        /// 几何面
        /// </summary>
        [EnumMember]
        Polygon = 2,
        /// <summary>
        /// 几何线
        /// </summary>
        [EnumMember]
        Polyline = 3,
        /// <summary>
        /// 几何点
        /// </summary>
        [EnumMember]
        Point = 4,
        /// <summary>
        /// 几何点集
        /// </summary>
        [EnumMember]
        MultiPoint = 5,
        /// <summary>
        /// 多面（309的任务范围：各面以"|"分隔）
        /// </summary>
        [EnumMember]
        GeoMultiPolygon = 6
    }
}
