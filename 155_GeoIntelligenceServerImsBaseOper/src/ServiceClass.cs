/*
 * Defines the serializable classes for selection, path analysis and dynamic labelling, plus the
 * geometry base class. Fields typed as object or as a base class depend on XmlInclude attributes
 * to tell XmlSerializer which concrete types may appear, and each such value is written with an
 * xsi:type attribute. Each ToString lists field values after fixed labels, for logging.
 */
using System;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    //选择类
    [Serializable]
    [XmlInclude(typeof(CWebSelectParam))]
    public class CWebAttSelect
    {
        /// <summary>
        /// 设置或获取图层属性选择过滤条件
        /// </summary>
        public string Filter;

        /// <summary>
        /// Formats Filter after a fixed label. A null Filter appears as empty text, because
        /// string.Format treats null arguments as empty.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CWebAttSelect被调用," + "设置或获取图层属性选择过滤条件:{0}";
            return string.Format(str1, Filter);
        }
    }

    /// <summary>
    /// RectOrPoint is typed as object, so the XmlInclude list here sets the geometry classes that a
    /// serializer built for CWebSpSelect knows and records in xsi:type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Dot_2D))]
    [XmlInclude(typeof(Rect))]
    [XmlInclude(typeof(Polygon))]
    [XmlInclude(typeof(Circle))]
    [XmlInclude(typeof(Ring))]
    public class CWebSpSelect
    {
        /// <summary>
        /// 设置或获取查找属性选择点或者区
        /// </summary>
        public object RectOrPoint;

        public override string ToString()
        {
            const string str1 = "CWebSpSelect被调用" + "设置或获取查找属性选择点或者区:{0}";
            return string.Format(str1, RectOrPoint);
        }
    }
    /// <summary>
    /// 选取参数类
    /// 注意 选择结果范围不受地图范围裁剪
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Dot_2D))]
    [XmlInclude(typeof(Polyline))]
    [XmlInclude(typeof(Polygon))]
    [XmlInclude(typeof(Ring))]
    [XmlInclude(typeof(Circle))]
    public class CWebSelectParam
    {
        /// <summary>
        /// 设置或获取空间图形：矩形|点|圆|多边形|折线
        /// </summary>
        public object Geometry;
        /// <summary>
        /// 设置或读取选取几何类型:Point|Line|Rect|Polygon|Circle
        /// </summary>
        public WebGeomType GeomType;
        /// <summary>
        /// 设置或读取几何图形距离:适用于点线圆等图形
        /// </summary>
        public double NearDistance;
        /// <summary>
        /// 设置或读取选取类型:属性条件|空间范围|两者约束
        /// </summary>
        public SelectionType SelectionType;

        /// <summary>
        /// Prints SelectionType, NearDistance, Geometry and GeomType in that order. A Dot_2D
        /// Geometry prints as its type name, because Dot_2D does not override ToString. GeomType is
        /// set independently of Geometry, so IMSGetFeatureInfo sets both to match: Point with a
        /// Dot_2D.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CWebSpSelect被调用" + "设置或读取选取类型:{0}" + "设置或读取几何图形距离:{1}"
                + "设置或获取空间图形：矩形|点|圆|多边形{2}" + "设置或读取选取几何类型:Point|Line|Rect|Polygon|Circle{3}";
            return string.Format(str1, SelectionType, NearDistance, Geometry, GeomType);
        }
    }
    //选择集
    [Serializable]
    [XmlInclude(typeof(CPntSelectionSet))]
    [XmlInclude(typeof(CLinSelectionSet))]
    [XmlInclude(typeof(CRegSelectionSet))]
    public class BaseSelectionSet
    {
    }

    //图层选择状态集
    [Serializable]
    [XmlInclude(typeof(BaseSelectionSet))]
    public class CSelectionSetStatus
    {
        /// <summary>
        /// 设置或获取图层ID
        /// </summary>
        public string LayerDataName;
        /// <summary>
        /// 设置或获取能否编辑
        /// </summary>
        public bool ISEditable;
        /// <summary>
        /// 设置或获取能否选择
        /// </summary>
        public bool ISSelectable;
        /// <summary>
        /// 设置或获取能否可见
        /// </summary>
        public bool ISVisiable;
        /// <summary>
        /// 设置或获取地理图层选择结果集
        /// </summary>
        public BaseSelectionSet IGSelectionSets;

        /// <summary>
        /// Prints the layer name, the three status flags and the selection set. The set prints as
        /// its type name, because BaseSelectionSet does not override ToString.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CSelectionSetStatus被调用" + "设置或获取图层ID:{0}" + "设置或获取能否编辑:{1}" + "设置或获取能否选择:{2}"
                + "设置或获取能否可见:{3}" + "设置或获取地理图层选择结果集:{4}";
            return string.Format(str1, LayerDataName, ISEditable,ISSelectable,ISVisiable,IGSelectionSets
                );
        }
    }

    //路径分析参数类
    [Serializable]
    public class CPathPara
    {
        /// <summary>
        /// 设置或读取路径分析算法:0 单纯最短路径;1影响因子加权 
        /// </summary>
        public int ALGM_TYPE;
        /// <summary>
        /// 设置读取绕障碍
        /// </summary>
        public CRegSelectionSet AVOIDREGION;
        /// <summary>
        /// 设置读取通过点
        /// </summary>
        public CPntSelectionSet STOPS;
        /// <summary>
        /// 设置读取搜索范围
        /// </summary>
        public CRegSelectionSet SEARCHREGION;

        /// <summary>
        /// If AVOIDREGION, STOPS or SEARCHREGION is null, it prints as empty text, because
        /// string.Format turns null arguments into empty strings.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CPathPara被调用," + "设置或读取路径分析算法:0 单纯最短路径;1影响因子加权{0}"+
                "设置读取绕障碍:{1}" + "设置读取通过点:{2}" +
                "设置读取搜索范围:{3}";
            return string.Format(str1, ALGM_TYPE, AVOIDREGION, STOPS, SEARCHREGION);
        }

    }

    /// <summary>
    /// 行政区划地名动态注记
    /// </summary>
    [Serializable]
    public class CITSTrafficAnn
    {
        /// <summary>
        /// 设置或读取行政区名
        /// </summary>
        public string ADMIN_NAME;
        /// <summary>
        /// 设置或读取个数
        /// </summary>
        public int BOUNDRY_ID;
        /// <summary>
        /// 设置或读取路线名
        /// </summary>
        public string LINE_NAME;

        public override string ToString()
        {
            const string str1 = "CITSTrafficAnn被调用" + "设置或读取行政区名{0}" + "设置或读取个数{1}"+"设置或读取路线名{2}";
            return string.Format(str1, ADMIN_NAME, BOUNDRY_ID,LINE_NAME);

        }
    }
    /// <summary>
    /// 二维图形基类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Ring))]
    [XmlInclude(typeof(Circle))]
    [XmlInclude(typeof(Rect))]
    [XmlInclude(typeof(Polygon))]
    [XmlInclude(typeof(Polyline))]
    [XmlInclude(typeof(Dot_2D))]
    public class IWebGeometryBase : IWebGeometry
    {
        /// <summary>
        /// This is the default for subclasses that do not override it, and Rect overrides it to
        /// return Rect. Dot_2D appears in the XmlInclude list but does not derive from this class,
        /// so it has no GetGeomType.
        /// </summary>
        public virtual WebGeomType GetGeomType()
        {
            return WebGeomType.Point;
        }

    }
}
