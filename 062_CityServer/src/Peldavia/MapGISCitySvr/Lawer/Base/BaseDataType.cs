namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    /// <summary>
    /// 角度单位枚举
    /// </summary>
    [DataContract]
    public enum AngsEnum
    {
        /// <summary>
        /// 角度
        /// </summary>
        [EnumMember]
        degree,
        /// <summary>
        /// 弧度
        /// </summary>
        [EnumMember]
        radian
    }

    /// <summary>
    /// Map服务做数据转换使用的枚举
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
        /// 属性数据
        /// </summary>
        [EnumMember]
        Feature,
        /// <summary>
        /// 文件型附件
        /// </summary>
        [EnumMember]
        Bind,
        /// <summary>
        /// 关联属性数据
        /// </summary>
        [EnumMember]
        Relation,
        /// <summary>
        /// 业务数据 
        /// </summary>
        [EnumMember]
        Business
    }

    /// <summary>
    /// 导出类型
    /// </summary>
    [DataContract]
    public enum ExportEnum
    {
        /// <summary>
        /// html
        /// </summary>
        [EnumMember]
        html,
        /// <summary>
        /// json
        /// </summary>
        [EnumMember]
        json,
        /// <summary>
        /// image
        /// </summary>
        [EnumMember]
        image,
        /// <summary>
        /// kmz
        /// </summary>
        [EnumMember]
        kmz,
        /// <summary>
        /// xml
        /// </summary>
        [EnumMember]
        xml
    }

    /// <summary>
    /// 空间要素枚举
    /// </summary>
    [DataContract]
    public enum GeometryTypeEnum
    {
        /// <summary>
        /// 空间范围
        /// </summary>
        [EnumMember]
        Envelope = 1,
        /// <summary>
        /// 空间面
        /// </summary>
        [EnumMember]
        Polygon,
        /// <summary>
        /// 空间线
        /// </summary>
        [EnumMember]
        Polyline,
        /// <summary>
        /// 空间点
        /// </summary>
        [EnumMember]
        Point,
        /// <summary>
        /// 多点
        /// </summary>
        [EnumMember]
        MultiPoint
    }

    /// <summary>
    /// 坐标类型
    /// </summary>
    [DataContract]
    public enum MapUnitsEnum
    {
        /// <summary>
        /// 空间直角坐标
        /// </summary>
        [EnumMember]
        meters,
        /// <summary>
        /// 平面公里坐标
        /// </summary>
        [EnumMember]
        kilometers,
        /// <summary>
        /// 经纬度坐标
        /// </summary>
        [EnumMember]
        degree,
        /// <summary>
        /// 度分秒坐标
        /// </summary>
        [EnumMember]
        ddffmm
    }

    /// <summary>
    /// 枚举
    /// </summary>
    public enum OperationEnum
    {
        /// <summary>
        ///  改
        /// </summary>
        PUT,
        /// <summary>
        ///  查
        /// </summary>
        GET,
        /// <summary>
        ///  增
        /// </summary>
        POST,
        /// <summary>
        ///  删
        /// </summary>
        DELETE
    }

    /// <summary>
    /// Map服务图片类型枚举
    /// </summary>
    [DataContract]
    public enum formatEnum
    {
        /// <summary>
        /// png8
        /// </summary>
        [EnumMember]
        png8,
        /// <summary>
        /// png24
        /// </summary>
        [EnumMember]
        png24,
        /// <summary>
        /// png
        /// </summary>
        [EnumMember]
        png,
        /// <summary>
        /// jpg
        /// </summary>
        [EnumMember]
        jpg,
        /// <summary>
        /// dib
        /// </summary>
        [EnumMember]
        dib,
        /// <summary>
        /// tiff
        /// </summary>
        [EnumMember]
        tiff,
        /// <summary>
        /// emf
        /// </summary>
        [EnumMember]
        emf,
        /// <summary>
        /// ps
        /// </summary>
        [EnumMember]
        ps,
        /// <summary>
        /// pdf
        /// </summary>
        [EnumMember]
        pdf,
        /// <summary>
        /// gif
        /// </summary>
        [EnumMember]
        gif,
        /// <summary>
        /// svg
        /// </summary>
        [EnumMember]
        svg,
        /// <summary>
        /// svgz
        /// </summary>
        [EnumMember]
        svgz,
        /// <summary>
        /// ai
        /// </summary>
        [EnumMember]
        ai,
        /// <summary>
        /// bmp
        /// </summary>
        [EnumMember]
        bmp
    }

    /// <summary>
    /// 空间关系枚举
    /// </summary>
    [DataContract]
    public enum spatialRelEnum
    {
        /// <summary>
        /// 空间相交 
        /// </summary>
        [EnumMember]
        SpatialRelIntersects,
        /// <summary>
        /// 空间包含
        /// </summary>
        [EnumMember]
        SpatialRelContains,
        /// <summary>
        /// 空间交叉 
        /// </summary>
        [EnumMember]
        SpatialRelCrosses,
        /// <summary>
        /// 空间包络相交
        /// </summary>
        [EnumMember]
        SpatialRelEnvelopeIntersects,
        /// <summary>
        /// 索引相交
        /// </summary>
        [EnumMember]
        SpatialRelIndexIntersects,
        /// <summary>
        /// 空间重叠
        /// </summary>
        [EnumMember]
        SpatialRelOverlaps,
        /// <summary>
        /// 空间连接
        /// </summary>
        [EnumMember]
        SpatialRelTouches,
        /// <summary>
        /// 空间在内
        /// </summary>
        [EnumMember]
        SpatialRelWithin
    }
}
