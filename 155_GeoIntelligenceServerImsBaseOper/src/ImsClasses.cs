using System;
using System.Xml;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    // The classes of this library that its files name and no part holds, written from their use.

    /// <summary>
    /// 圆
    /// </summary>
    [Serializable]
    public class Circle : IWebGeometryBase
    {
    }

    /// <summary>
    /// 多边形
    /// </summary>
    [Serializable]
    public class Polygon : IWebGeometryBase
    {
    }

    /// <summary>
    /// 折线
    /// </summary>
    [Serializable]
    public class Polyline : IWebGeometryBase
    {
    }

    /// <summary>
    /// 环
    /// </summary>
    [Serializable]
    public class Ring : IWebGeometryBase
    {
    }

    /// <summary>
    /// 点选择集
    /// </summary>
    [Serializable]
    public class CPntSelectionSet : BaseSelectionSet
    {
    }

    /// <summary>
    /// 线选择集
    /// </summary>
    [Serializable]
    public class CLinSelectionSet : BaseSelectionSet
    {
    }

    /// <summary>
    /// 区选择集
    /// </summary>
    [Serializable]
    public class CRegSelectionSet : BaseSelectionSet
    {
    }

    /// <summary>
    /// 关联字段的存在方式
    /// </summary>
    public enum FieldIDExistenceMode
    {
    }

    /// <summary>
    /// 字符型图元的内部类型
    /// </summary>
    public enum InnerCharMarkerType
    {
    }

    /// <summary>
    /// 标注文本字符串
    /// </summary>
    [Serializable]
    public class CAnnoString
    {
    }

    /// <summary>
    /// 图层访问信息：图层所在的地理数据库（地图配置中的 GdbInfo 节点，原样传给服务器）及其图层
    /// </summary>
    [Serializable]
    public class CLayerAccessInfo
    {
        public XmlElement GdbInfo;
        public CLayerInfo[] LayerInfoList;
    }

    /// <summary>
    /// 图层信息
    /// </summary>
    [Serializable]
    public class CLayerInfo
    {
        public string LayerAliasName;
        public string LayerDataName;
        public string LayerType;
        public CLayerBound Bound;
        public string CRS;
        public string GeomType;
        public string GdbID;
    }

    /// <summary>
    /// 图层范围
    /// </summary>
    [Serializable]
    public class CLayerBound
    {
        public double xmin;
        public double ymin;
        public double xmax;
        public double ymax;
    }

    /// <summary>
    /// 打开图层
    /// </summary>
    [Serializable]
    public class COpenLayer
    {
        public CLayerAccessInfo[] LayerAccessInfo;
    }

    /// <summary>
    /// 基本操作结果
    /// </summary>
    [Serializable]
    public class COperResult
    {
        public bool OperResult;
        public string ErrorInfo;
    }

    /// <summary>
    /// 设置选择集大小
    /// </summary>
    [Serializable]
    public class CSetSelectSetSize
    {
        public int GdbIndex;
        public int Size;
    }

    /// <summary>
    /// 设置所有图层状态
    /// </summary>
    [Serializable]
    public class CSetAllEnumLayerStatus
    {
        public int GdbIndex;
        public EnumLayerStatus LayerStatus;
    }

    /// <summary>
    /// 图层选择结果
    /// </summary>
    [Serializable]
    public class CGetLayerCnt
    {
    }

    /// <summary>
    /// 属性选择结果集
    /// </summary>
    [Serializable]
    public class CGetAttSelectSet
    {
        public CAttDataSet[] AttDS;
    }

    /// <summary>
    /// 属性数据集
    /// </summary>
    [Serializable]
    public class CAttDataSet
    {
        public CAttTable[] attTables;
    }

    /// <summary>
    /// 属性表
    /// </summary>
    [Serializable]
    public class CAttTable
    {
        public CAttColumns Columns;
        public CAttRow[] Rows;
    }

    /// <summary>
    /// 属性表字段
    /// </summary>
    [Serializable]
    public class CAttColumns
    {
        public int FldNumber;
        public string[] FldName;
    }

    /// <summary>
    /// 属性表记录
    /// </summary>
    [Serializable]
    public class CAttRow
    {
        public string[] Values;
    }
}
