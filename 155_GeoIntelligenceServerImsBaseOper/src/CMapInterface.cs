/*
 * Declares the enumerations and two small interfaces shared by the request and geometry classes
 * exchanged with the GIS server. XmlSerializer writes enum members by name, so renaming a member
 * changes the XML that is sent and accepted. The explicit numbers matter only where code casts or
 * compares the values as integers.
 */
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// 返回图中点在标注点的方位
    /// </summary>
    public enum EightDirType
    {
        /// <summary>
        /// The eight directions take values 0 to 7 in alphabetical order, not compass order, and
        /// NoDir follows them as 8.
        /// </summary>
        East = 0,
        North = 1,
        NorthEast = 2,
        NorthWest = 3,
        South = 4,
        SouthEast = 5,
        SouthWest = 6,
        West = 7,
        NoDir = 8,
    }
    /// <summary>
    /// 线标注放置类型
    /// </summary>
    public enum LabelLinType
    {
        Curved=0,
        Forward=1,
        Horizontal=2,
        Tangent=3,
    }
    /// <summary>
    /// 面标注放置类型
    /// </summary>
    public enum LabelRegType
    {
            Curved = 0,
            Forward = 1,
            Horizontal = 2,
            Boundray = 3,
            Outside = 4,
    }
    /// <summary>
    /// 点标注分布类型
    /// </summary>
    public enum LabelPntType
    {
        PntAnyDir = 0,
        PntEightDir = 1,
        PntOnFea = 2,
    }
    /// <summary>
    //几何图形类型
    /// </summary>
    public enum WebGeomType
    {
        /// <summary>
        /// IMSGetFeatureInfo sends Point together with a Dot_2D geometry. Rect.GetGeomType returns
        /// Rect, and the IWebGeometryBase default is Point.
        /// </summary>
        Point = 0,
        Line = 1,
        Rect = 2,
        Polygon = 3,
        Circle = 4,
    }
    /// <summary>
    /// 选取类型
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// 属性条件
        /// </summary>
        Condition,
        /// <summary>
        /// 空间范围
        /// </summary>
        SpatialRange,
        /// <summary>
        /// 两者约束
        /// </summary>
        Both,
    }
    /// <summary>
    /// 区与弧段图形符号的显示方式
    /// </summary>
    public enum ISShowArc
    {
        /// <summary>
        /// 只显示区图形符号
        /// </summary>
        Reg,
        /// <summary>
        /// 只显示弧段图形符号
        /// </summary>
        Arc,
        /// <summary>
        /// 均显示
        /// </summary>
        All,
    }
    /// <summary>
    /// 地物图层要素类型类
    /// 避免不同类型的图层重名
    /// </summary>
    public enum SFclsGeomType
    {
        /// <summary>
        /// Unknown is 0, so a field left at its default value reads as Unknown.
        /// </summary>
        Unknown = 0,	// 未知类型
        Pnt = 1,		// = esriGeometryPoint,
        Lin = 2,		// = (esriGeometryCurve | esriGeometryPath | esriGeometryLine | esriGeometryCircularArc | esriGeometryBezier3Curve | esriGeometryLineString),
        Reg = 3,		// = (esriGeometryPolygon | esriGeometryRing | esriGeometryMultiPatch | esriGeometryTriangleStrip | esriGeometryTriangleFan | esriGeometryTriangles)
    }
    /// <summary>
    /// 标注字符串放置
    /// </summary>
    public enum LabelSpreadType
    {
        /// <summary>
        /// 自动扩张：如果途中空白较多 则分散标注。
        /// </summary>
        AutoSpread=0,
        /// <summary>
        /// 避免：不将字符长串分开。
        /// </summary>
        Centralization=1,
        /// <summary>
        /// 强制：将字符串进行分开。是否强制分开，需要判定
        /// 是分开到标注范围 还是 整张图面。
        /// </summary>
        Decentralization=2,
    }
    /// <summary>
    /// 图元线约束类型
    /// </summary>
    public enum LineConstrain
    {
        //在约束线左侧放标注
        Left = 0,
        //在约束线右侧放标注
        Right = 1,
        //在约束线上放标注
        Above = 2,
        //在约束线下放标注
        Below = 3,
        //在约束线两侧放标注
        Both = 4,
        //不做限制
        NoRes = 5,
    }
    /// <summary>
    /// 重复注记类型定义类
    /// </summary>
    //说明:
    //不重复,按范围设置该图层上所有要素的注记为不重复放置。当同一对象有多个重复注记，只要重复则删去，否则保留。
    //自适应,始终设置该图层上所有要素的注记为自适应间距重复放置方式。
    //间隔重复,指定某一间隔后某一范围内重复放置注记的方式,1.自适应；2.渲染时按%3大小间隔重复放置。
    public enum RepeatType
    {
        /// <summary>
        /// 按范围设置重复属性
        /// </summary>
        Auto = 0,

        /// <summary>
        /// 要素的注记为不重复放置
        /// </summary>
        NoRep = 1,

        /// <summary>
        /// 自适应间距重复放置方式,
        /// 注记按照间距重复放置方式
        /// </summary>
        OnStep = 2,
    }
    /// <summary>
    /// 文本注记字符串类型
    /// </summary>
    public enum GInfoType
    {
        /// <summary>
        /// Members are listed out of numeric order: PntInfo is 1, LinInfo is 2 and RegInfo is 3. No
        /// member is 0, so a default-initialised value matches none of them. CAnnoChar.GetInfoType
        /// returns LinInfo.
        /// </summary>
        LinInfo = 2,
        PntInfo = 1,
        RegInfo = 3,
    }
    /// <summary>
    /// 图层状态
    /// </summary>
    public enum EnumLayerStatus
    {
        /// <summary>
        /// IMSGetFeatureInfo sets every layer of GdbIndex 0 to Selectable before it runs its point
        /// selection.
        /// </summary>
        Visiable = 0,
        Invisiable = 1,
        Selectable = 2,
        Editable = 3,
    }
    /// <summary>
    /// 图片格式
    /// </summary>
    public enum ImgFormat
    {
        /// <summary>
        /// The numeric order is gif 1, png 2, jpg 3, which differs from the declaration order.
        /// IMSGetMap maps MIME strings onto these members and uses gif for any string it does not
        /// recognise.
        /// </summary>
        gif = 1,
        jpg = 3,
        png = 2,
    }
    /// <summary>
    /// 数据类类型
    /// </summary>
    public enum XClsType
    {
        /// <summary>
        /// FileLayerCls and SFeatureCls share the value 30, so a stored 30 cannot be turned back
        /// into one unambiguous name.
        /// </summary>
        AddrBaseCls = 29,
        AnnotationCls = 5,
        FeatureCls = 3,
        FileLayerCls = 30,
        GNetCls = 22,
        GNetSet = 28,
        ObjectCls = 4,
        RasterCatalog = 26,
        RasterDataset = 25,
        RelationCls = 6,
        SFeatureCls = 30,
        Unknown = 0,
    }

    /// <summary>
    /// 二维图形元素接口类
    /// </summary>
    public interface IWebGeometry
    {
        /// <summary>
        /// IWebGeometryBase implements this, and its subclasses such as Rect override it to report
        /// their own shape.
        /// </summary>
        WebGeomType GetGeomType();

    }
    /// <summary>
    /// 文本注记信息元素接口类
    /// </summary>
    public interface IWebGraphicsInfo
    {
        /// <summary>
        /// CAnnoChar implements this and returns LinInfo.
        /// </summary>
        GInfoType GetInfoType();
    }
}
