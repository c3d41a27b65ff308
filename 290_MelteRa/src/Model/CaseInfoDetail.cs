/*
 * Plain data holders with public fields and no behavior. EventInfoDetail and CaseInfoDetail each
 * gather a list of FeedConfigModal entries and a list of FieldGroup entries. Each FieldGroup nests
 * its own list of FieldModal items, so detail data forms a two-level tree of groups and then
 * fields. EventInfoDetail also carries a list of EventFlowInfo records and a state string.
 * CaseFlowInfo is a flat row. XYModal only nests the types for a map configuration, from
 * MapConfigNew down through Config2d to the viewpoint, basemaps and layers.
 */
using System.Collections.Generic;


namespace MelteRa.Model
{

    /// <summary>
    /// 事件详情信息
    /// </summary>
    public class EventInfoDetail
    {
        /// <summary>
        /// 配置部分与提示页面参数
        /// </summary>
        public List<FeedConfigModal> feedConfigInfo;

        /// <summary>
        /// 上报信息
        /// </summary>
        public List<FieldGroup> eventFieldInfo;

        /// <summary>
        /// 流转信息
        /// </summary>
        public List<EventFlowInfo> flowInfo;
        /// <summary>
        /// 【启用，结束】
        /// </summary>
        public string eventState;
    }

    /// <summary>
    /// 配置部分，反馈页面参数设置
    /// </summary>
    public class FeedConfigModal
    {
        /// <summary>
        /// Each entry pairs a param value with its label; both are free strings, and nothing here
        /// checks that params are unique.
        /// </summary>
        public string param;
        public string label;
    }


    /// <summary>
    /// 字段信息
    /// </summary>
    public class FieldModal
    {
        public string fieldName;

        public string fieldValue;

        public string alias;

        public string shape;

    }

    /// <summary>
    /// 「数据分组，多组」
    /// </summary>
    public class FieldGroup
    {
        /// <summary>
        /// 分组名
        /// </summary>
        public string groupName;
        /// <summary>
        /// None of the lists in these classes is initialized, so a new instance holds null until a
        /// caller assigns one, and code that reads them must handle that.
        /// </summary>
        public List<FieldModal> fieldInfo;
    }

    /// <summary>
    /// 流转信息
    /// </summary>
    public class EventFlowInfo
    {
        /// <summary>
        /// Unlike the other classes, these fields use PascalCase. Every value is a string,
        /// including the times and IsOver, so callers do their own parsing.
        /// </summary>
        public string CaseNo;
        public string CreateDepart;
        public string CreateName;
        public string CreateTime;
        public string EventCode;
        public string FlowName;
        public string IsOver;
        public string Opinion;
        public string UpdateTime;
    }

    /// <summary>
    /// 案件详情信息
    /// </summary>
    public class CaseInfoDetail
    {
        /// <summary>
        /// 配置部分与提示页面参数
        /// </summary>
        public List<FeedConfigModal> feedConfigInfo;

        /// <summary>
        /// 上报信息
        /// </summary>
        public List<FieldGroup> caseFieldInfo;
    }

    /// <summary>
    /// 规格化移植
    /// </summary>
    public class CaseFlowInfo
    {
        /// <summary>
        /// index is the only numeric field in CaseFlowInfo. The times and stayTime are plain
        /// strings with no format enforced here.
        /// </summary>
        public int index;

        public string nodaName;

        public string underTakeMan;

        public string underTakePartment;

        public string status;

        public string underTakeTime;

        public string finishTime;

        public string stayTime;

        public string opinion;

    }

    /// <summary>
    /// 地图配置信息
    /// </summary>
    public class XYModal
    {

        /// <summary>
        /// BaseLayersNew and LayersNew share key, title, type, visible, opacity and url. However,
        /// opacity is a float here and a double in LayersNew, and only LayersNew has
        /// hideAnnotation.
        /// </summary>
        public class BaseLayersNew
        {
            public string key;
            public string title;
            public string type;
            public bool visible;
            public float opacity;
            public string url;
        }

        public class BasemapsNew
        {
            public string title;
            public string thumbnailUrl;
            public List<BaseLayersNew> baseLayers;
            public string key;
        }

        public class LayersNew
        {
            public string key;
            public string title;
            public string type;
            public bool visible;
            public double opacity;
            public string url;
            public bool hideAnnotation;
        }

        public class SpatialReference
        {
            /// <summary>
            /// wkid is held as a string, as are the coordinates in TargetGeometry5 and the bounds
            /// in Extent, so numeric checks fall to whoever reads them.
            /// </summary>
            public string wkid;
        }

        public class TargetGeometry5
        {
            public SpatialReference spatialReference;
            public string x;
            public string y;
            public string type;
        }

        public class Extent
        {
            public string xmin;
            public string xmax;
            public string ymin;
            public string ymax;
        }

        public class ViewPoint
        {
            public string rotation;
            public string scale;
            public TargetGeometry5 targetGeometry;
            public Extent extent;
        }

        public class Config2d
        {
            public ViewPoint viewpoint;
            public List<BasemapsNew> basemaps;
            public List<LayersNew> layers;
        }

        public class MapConfigNew
        {
            /// <summary>
            /// MapConfigNew is the root: config2d holds the viewpoint, the basemap list and the
            /// layer list, while defaultConfig sits beside it as a plain string.
            /// </summary>
            public string defaultConfig;
            public Config2d config2d;
        }

    }


}
