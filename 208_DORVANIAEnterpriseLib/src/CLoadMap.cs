/*
 * Declares plain request and result carriers for map operations; every property is a bare get/set
 * over a private field, with no checks, defaults or shared state. Most request types address their
 * target the same way: a COpenMap names the map, and ints give the map document index and the
 * layer index. The layer create and delete requests instead address a data source by CGdbInfo,
 * class type and layer name. Int fields default to 0 and references to null, so an instance whose
 * properties are not set addresses document 0 and layer 0 with no map name.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 加载地图
    /// </summary>
    public class COpenMap
    {
        /// <summary>
        /// Holds the map names as an array with no count or uniqueness enforced. The array is held
        /// by reference, so changes made through that reference after assignment are seen by every
        /// request sharing this COpenMap.
        /// </summary>
        private string[] mapName;

        public string[] MapName
        {
            get { return mapName; }
            // The setter accepts null, and readers of MapName then get null back rather than an
            // empty array.
            set { mapName = value; }
        }
    }

    /// <summary>
    /// 加载地图
    /// </summary>
    public class CLoadMap
    {
        /// <summary>
        /// Pairs a COpenMap with a document index; the two are stored independently, and a null
        /// OpenMapObj is accepted as is.
        /// </summary>
        private COpenMap openMapObj;
        private int mapDocIndex;

        public COpenMap OpenMapObj
        {
            get { return openMapObj; }
            set { openMapObj = value; }
        }

        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }
    }

    /// <summary>
    /// 加载地图返回结果
    /// </summary>
    public class CLoadMapRlt
    {
        /// <summary>
        /// LayerCount is a separate field, not derived from MapLayerInfo, so it can differ from
        /// MapLayerInfo.Length unless whoever fills the result keeps them equal.
        /// </summary>
        private int layerCount;
        private Rect rect;
        /// <summary>
        /// The per-layer access details sit beside the CMapLayerInfo array, but nothing here links
        /// an entry in one to an entry in the other.
        /// </summary>
        private CGetLayerAccessInfo layerAccessInfo;
        private CMapLayerInfo[] mapLayerInfo;

        public int LayerCount
        {
            get { return layerCount; }
            set { layerCount = value; }
        }

        /// <summary>
        /// This Rect is a different type from the OpCRect that CWebMap reads map bounds from.
        /// </summary>
        public Rect Rect
        {
            get { return rect; }
            set { rect = value; }
        }

        public CGetLayerAccessInfo LayerAccessInfo
        {
            get { return layerAccessInfo; }
            set { layerAccessInfo = value; }
        }

        public CMapLayerInfo[] MapLayerInfo
        {
            get { return mapLayerInfo; }
            set { mapLayerInfo = value; }
        }
    }

    /// <summary>
    /// 设置Int类型参数：设置自动缓存模式（基本图参数类型）
    /// </summary>
    public class SetIntParam
    {
        /// <summary>
        /// Carries one int value for a named map. Unlike most requests here it has no document
        /// index, so the map is selected only through MapName.
        /// </summary>
        private int param;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public int Param
        {
            get { return param; }
            set { param = value; }
        }
    }

    /// <summary>
    /// 设置String类型参数：设置夜晚颜色（基本图参数类型）
    /// </summary>
    public class SetStringParam
    {
        /// <summary>
        /// String counterpart of SetIntParam, with the same addressing by MapName alone.
        /// </summary>
        private string param;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public string Param
        {
            get { return param; }
            set { param = value; }
        }
    }

    /// <summary>
    /// 设置地图文档中图层显示顺序
    /// </summary>
    public class CDisplayOrder
    {
        /// <summary>
        /// Holds only the order array, with no map or document; CSetDisplayOrder adds both.
        /// </summary>
        private int[] disOrder;

        public int[] DisplayOrder
        {
            get { return disOrder; }
            set { disOrder = value; }
        }
    }

    /// <summary>
    /// 设置地图文档中图层显示顺序
    /// </summary>
    public class CSetDisplayOrder
    {
        /// <summary>
        /// Declared without an access modifier, so it is private like the other fields.
        /// </summary>
        int mapDocIndex;
        private COpenMap mapName;
        /// <summary>
        /// Entries are ints with no length or range check here, so an array shorter or longer than
        /// the layer count is stored unchanged.
        /// </summary>
        private int[] disOrder;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int[] DisplayOrder
        {
            get { return disOrder; }
            set { disOrder = value; }
        }
    }

    /// <summary>
    /// 地图文档和图层索引
    /// </summary>
    public class CMapIndex
    {
        /// <summary>
        /// Combines the three values that most requests here use to address one layer. None of them
        /// is validated when set, so negative indexes are stored as given.
        /// </summary>
        private int mapDocIndex;
        private int layerIndex;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }
    }

    /// <summary>
    /// 取地图图像
    /// </summary>
    public class CGetMapImage
    {
        /// <summary>
        /// DispRect, Width, Height and ImgFormat are stored independently. No check here relates
        /// the rectangle to Width and Height or rejects zero or negative sizes.
        /// </summary>
        private Rect dispRect;
        private int width;
        private int height;
        private ImgFormat imgFormat;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public Rect DispRect
        {
            get { return dispRect; }
            set { dispRect = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public ImgFormat ImgFormat
        {
            get { return imgFormat; }
            set { imgFormat = value; }
        }
    }

    /// <summary>
    /// 地图框选查询参数
    /// </summary>
    public class CMapSelectParam
    {
        /// <summary>
        /// PageCount travels with the selection parameters, and zero or negative values are stored
        /// unchanged.
        /// </summary>
        private CWebSelectParam selectParam;
        private COpenMap mapName;
        private int pageCount;

        public int PageCount
        {
            get { return pageCount; }
            set { pageCount = value; }
        }
        public CWebSelectParam SelectParam
        {
            get { return selectParam; }
            set { selectParam = value; }
        }
        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
    }

    /// <summary>
    /// 地图框选查询并获取属性
    /// </summary>
    public class CMapSelectAndGetAtt
    {
        /// <summary>
        /// Count is jagged, so each outer entry can hold its own number of values. No code here
        /// checks that its outer length matches AttDS.
        /// </summary>
        private CAttDataSet[] attDS;
        private int[][] count;

        public int[][] Count
        {
            get { return count; }
            set { count = value; }
        }
        public CAttDataSet[] AttDS
        {
            get { return attDS; }
            set { attDS = value; }
        }

    }

    /// <summary>
    /// 地图框选查询并获取属性2
    /// </summary>
    public class CMapSelectAndGetAtt2
    {
        /// <summary>
        /// Same shape as CMapSelectAndGetAtt, but with standard DataSet objects in place of
        /// CAttDataSet.
        /// </summary>
        private System.Data.DataSet[] dS;
        private int[][] count;

        public int[][] Count
        {
            get { return count; }
            set { count = value; }
        }
        public System.Data.DataSet[] DS
        {
            get { return dS; }
            set { dS = value; }
        }

    }

    /// <summary>
    /// 地图框选查询并获取图形
    /// </summary>
    public class CMapSelectAndGetGem
    {
        /// <summary>
        /// Both arrays are jagged, and nothing here requires FGeomSet and Count to have matching
        /// outer or inner lengths.
        /// </summary>
        private SFGeomSet[][] fGeomSet;
        private int[][] count;

        public int[][] Count
        {
            get { return count; }
            set { count = value; }
        }

        public SFGeomSet[][] FGeomSet
        {
            get { return fGeomSet; }
            set { fGeomSet = value; }
        }
    }

    /// <summary>
    /// 获取指定地图文档中指定图层中指定要素的对象ID（ObjInfo结构体）
    /// </summary>
    public class CGetObjByID
    {
        /// <summary>
        /// FeatureID is a long, while the document and layer indexes are ints.
        /// </summary>
        private int mapDocIndex;
        private int layerIndex;
        private long featureID;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public long FeatureID
        {
            get { return featureID; }
            set { featureID = value; }
        }
    }

    /// <summary>
    /// 重建拓扑
    /// </summary>
    public class CReBuildReg
    {
        private int mapDocIndex;
        private int layerIndex;
        /// <summary>
        /// Adds a rectangle to the usual map, document and layer address; the rectangle is stored
        /// as given.
        /// </summary>
        private Rect rcRect;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public Rect RcRect
        {
            get { return rcRect; }
            set { rcRect = value; }
        }
    }

    /// <summary>
    /// 区合并
    /// </summary>
    public class CUnionRegion
    {
        private int mapDocIndex;
        private int layerIndex;
        /// <summary>
        /// Holds the feature ids as longs; an empty, null or repeated-id array is stored without
        /// complaint.
        /// </summary>
        private long[] fids;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public long[] Fids
        {
            get { return fids; }
            set { fids = value; }
        }
    }

    /// <summary>   
    /// 获取图层中指定要素的要素集
    /// </summary>
    public class CGetGeomByIDArr
    {
        /// <summary>
        /// Addresses the layer through a CLayerAccessInfo and a layer index rather than a map name
        /// and document index.
        /// </summary>
        private CLayerAccessInfo layerAccessInfo;
        private int layerIndex;
        private long[] featureID;

        public CLayerAccessInfo LayerAccessInfo
        {
            get { return layerAccessInfo; }
            set { layerAccessInfo = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public long[] FeatureID
        {
            get { return featureID; }
            set { featureID = value; }
        }
    }

    /// <summary>
    /// 获取图形集
    /// </summary>
    public class CGetGeomArr
    {
        /// <summary>
        /// Holds only the geometry array with no count field, so its Length is the only size
        /// available.
        /// </summary>
        private SFeatureGeometry[] sfGeometry;

        public SFeatureGeometry[] SfGeometry
        {
            get { return sfGeometry; }
            set { sfGeometry = value; }
        }
    }

    /// <summary>
    /// 设置地图图层信息
    /// </summary>
    public class CSetMapLayerInfo
    {
        /// <summary>
        /// Fields declared without a modifier are private. The class carries one CMapLayerInfo for
        /// one layer index.
        /// </summary>
        int mapDocIndex;
        int layerIndex;
        private CMapLayerInfo mapLayerInfo;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public CMapLayerInfo MapLayerInfo
        {
            get { return mapLayerInfo; }
            set { mapLayerInfo = value; }
        }

    }

    /// <summary>
    /// 设置地图图层信息数组
    /// </summary>
    public class CSetMapLayerInfoList
    {
        int mapDocIndex;
        /// <summary>
        /// The two arrays are held side by side, but their lengths are never compared here, so a
        /// caller can pass three indexes with two layer infos.
        /// </summary>
        int[] layerIndex;
        private CMapLayerInfo[] mapLayerInfo;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int[] LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public CMapLayerInfo[] MapLayerInfo
        {
            get { return mapLayerInfo; }
            set { mapLayerInfo = value; }
        }

    }

    /// <summary>
    /// 设置地图显示样式
    /// </summary>
    public class CSetMapDispStyle
    {
        int mapDocIndex;
        /// <summary>
        /// Applies to a whole document: there is no layer index, only MapName, MapDocIndex and the
        /// style.
        /// </summary>
        private CDisplayStyle dispStyle;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public CDisplayStyle DispStyle
        {
            get { return dispStyle; }
            set { dispStyle = value; }
        }

    }
    /// <summary>
    /// Carries a page size for one map document. The int is stored unchecked, so zero or negative
    /// sizes pass through.
    /// </summary>
    public class CSetPageSize
    {
        int mapDocIndex;
        int pageSize;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

    }

    /// <summary>
    /// 获取要素信息列表及可视信息列表
    /// </summary>
    public class CMapFeatureInfoList
    {
        int mapDocIndex;
        int layerIndex;
        /// <summary>
        /// Holds many features but only one WebGraphicsInfo, so a single set of graphics
        /// information accompanies the whole array.
        /// </summary>
        private SFeature[] fSet;
        private WebGraphicsInfo gInfo;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public SFeature[] FSet
        {
            get { return fSet; }
            set { fSet = value; }
        }

        public WebGraphicsInfo GInfo
        {
            get { return gInfo; }
            set { gInfo = value; }
        }

    }

    /// <summary>
    /// 获取要素信息及可视信息
    /// </summary>
    public class CMapFeatureInfo
    {
        int mapDocIndex;
        int layerIndex;
        /// <summary>
        /// Single-feature form of CMapFeatureInfoList; the field keeps the name FSet although it
        /// holds one SFeature.
        /// </summary>
        private SFeature fSet;
        private WebGraphicsInfo gInfo;
        private COpenMap mapName;

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public SFeature FSet
        {
            get { return fSet; }
            set { fSet = value; }
        }

        public WebGraphicsInfo GInfo
        {
            get { return gInfo; }
            set { gInfo = value; }
        }

    }

    /// <summary>
    /// 新建图层
    /// </summary>
    public class CCreateMapLayer
    {
        /// <summary>
        /// Addresses the layer by CGdbInfo, class type and layer name, together with a geometry
        /// type and an attribute structure. There is no map name or document index.
        /// </summary>
        private CGdbInfo gdbInfo;
        private XClsType xClsType;
        private string layerName;
        private SFclsGeomType stype;
        private CAttStruct attStruct;

        public XClsType XClsType
        {
            get { return xClsType; }
            set { xClsType = value; }
        }

        public string LayerName
        {
            get { return layerName; }
            set { layerName = value; }
        }

        public SFclsGeomType Stype
        {
            get { return stype; }
            set { stype = value; }
        }

        public CAttStruct AttStruct
        {
            get { return attStruct; }
            set { attStruct = value; }
        }

        public CGdbInfo GdbInfo
        {
            get { return gdbInfo; }
            set { gdbInfo = value; }
        }
    }

    /// <summary>
    /// 删除图层
    /// </summary>
    public class CDeleteMapLayer
    {
        /// <summary>
        /// Uses the same CGdbInfo, class type and name triple as CCreateMapLayer, but carries no
        /// geometry type or attribute structure.
        /// </summary>
        private CGdbInfo gdbInfo;
        private XClsType xClsType;
        private string layerName;

        public CGdbInfo GdbInfo
        {
            get { return gdbInfo; }
            set { gdbInfo = value; }
        }

        public XClsType XClsType
        {
            get { return xClsType; }
            set { xClsType = value; }
        }

        public string LayerName
        {
            get { return layerName; }
            set { layerName = value; }
        }
    }

    /// <summary>
    /// 新建地图
    /// </summary>
    public class CCreateNewMap
    {
        /// <summary>
        /// Both values are plain strings, and null or empty names and paths are stored without any
        /// check.
        /// </summary>
        private string mapName;
        private string filePath;

        public string MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
    }

    /// <summary>
    /// 添加图层
    /// </summary>
    public class CAppendLayer
    {
        /// <summary>
        /// Mixes both addressing styles: a CLayerAccessInfo for the layer's source, plus a map name
        /// and a document index.
        /// </summary>
        private CLayerAccessInfo layerAccessInfo;
        private COpenMap mapName;
        private int mapDocIndex;
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }
        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        public CLayerAccessInfo LayerAccessInfo
        {
            get { return layerAccessInfo; }
            set { layerAccessInfo = value; }
        }

    }

}
