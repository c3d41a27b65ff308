using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 空间几何图元位置关系枚举
    /// </summary>
    [DataContract]
    public enum spatialRelEnum
    {
        /// <summary>
        /// 几何图元相交关系
        /// </summary>
        [EnumMember]
        SpatialRelIntersects = 0,
        /// <summary>
        /// 几何图元包含关系
        /// </summary>
        [EnumMember]
        SpatialRelContains = 1,
        /// <summary>
        /// 几何图元穿越关系
        /// </summary>
        [EnumMember]
        SpatialRelCrosses = 2,
        /// <summary>
        /// 几何图元最小外接矩形相交关系
        /// </summary>
        [EnumMember]
        SpatialRelEnvelopeIntersects = 3,
        /// <summary>
        /// 几何图元拓扑图元索引相交关系
        /// </summary>
        [EnumMember]
        SpatialRelIndexIntersects = 4,
        /// <summary>
        /// 几何图元重叠关系
        /// </summary>
        [EnumMember]
        SpatialRelOverlaps = 5,
        /// <summary>
        /// 几何图元邻接关系
        /// </summary>
        [EnumMember]
        SpatialRelTouches = 6,
        /// <summary>
        /// 几何图元相离关系
        /// </summary>
        [EnumMember]
        SpatialRelWithin = 7
    }
}
