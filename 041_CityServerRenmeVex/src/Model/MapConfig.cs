/*
 * Plain data classes describe map view settings, basemaps, layers, UI widgets, login details and
 * valve maintenance records, with no behaviour beyond default values. MapConfig builds its nested
 * environment, constraints and viewpoint objects and its two lists in its constructor, so callers
 * can fill them in at once. MapConfigNew holds a Config2d, which in turn groups ViewPoint,
 * Constraints, BasemapsNew and LayersNew. Those newer classes have no constructors, so their lists
 * and nested objects stay null until a caller assigns them. ValveMaintenanceRecords starts every
 * string as empty, while ValveStateChangeRecord leaves its strings null.
 */
using System;
using System.Collections.Generic;

namespace CityServer.RenmeVex.Model
{
    /// <summary>
    /// 配置文件
    /// </summary>
    public class MapConfig
    {
        public string type = "2d";// 视图类型，可能包括2d、3d或者localscene
        /// <summary>
        /// Defaults to "global". Nothing here limits it to a set of values, so any string is kept
        /// as given.
        /// </summary>
        public string viewingMode = "global";
        /// <summary>
        /// Map-wide proxy address, empty by default. Each Layers object has its own proxyUrl and
        /// useProxy pair alongside this one.
        /// </summary>
        public string proxyUrl = "";
        /// <summary>
        /// Starts false, and nothing in this class ever changes it.
        /// </summary>
        public bool IsMapSet = false;
        public string mapServerName = "";
        /// <summary>
        /// 环境
        /// </summary>
        public EnvironmentInfo environment;
        /// <summary>
        /// 显示范围限制
        /// </summary>
        public ConstraintsInfo constraints;
        /// <summary>
        /// 视图点
        /// </summary>
        public ViewpointInfo viewpoint;
        /// <summary>
        /// 背景图
        /// </summary>
        public List<Basemaps> basemaps;
        /// <summary>
        /// 图层
        /// </summary>
        public List<Layers> layers;

        /// <summary>
        /// Creates all five nested members, so a new MapConfig never starts with a null
        /// environment, constraints, viewpoint, basemaps or layers. They are public fields, though,
        /// so a caller can still set them to null later.
        /// </summary>
        public MapConfig()
        {
            environment = new EnvironmentInfo();
            constraints = new ConstraintsInfo();
            viewpoint = new ViewpointInfo();
            basemaps = new List<Basemaps>();
            layers = new List<Layers>();
        }
    }

    /// <summary>
    /// 底图图层
    /// </summary>
    public class Layers
    {
        public string id;
        public string title;
        public string icon;      
        public string url;
        /// <summary>
        /// Unlike the other settings this has no initializer, so it reads 0 until a caller sets it.
        /// </summary>
        public double opacity;
        /// <summary>
        /// Defaults to "MapImageLayer". Callers that build a layer without setting the type get
        /// this value.
        /// </summary>
        public string layerType = "MapImageLayer";
        public bool showLegend = true;
        public bool visible = true;
        /// <summary>
        /// Used together with proxyUrl below. Both default to off and empty, so a new layer does
        /// not use a proxy.
        /// </summary>
        public bool useProxy = false;
        public string proxyUrl = "";
        public bool hideAnnotation = true;

        /// <summary>
        /// Sets nothing itself, so id, title, icon and url stay null until assigned.
        /// </summary>
        public Layers()
        {
        }
    }

    /// <summary>
    /// 模块
    /// </summary>
    public class Widgets
    {
        /// <summary>
        /// Children of the same type, so widgets form a tree of any depth. The constructor gives
        /// each node an empty child list rather than null.
        /// </summary>
        public List<Widgets> widgets;
        public string label;
        public string icon;     
        public string url;        
        public string config;
        public bool isHidden = false;
        public Widgets()
        {
            widgets = new List<Widgets>();
        }
        
    }

    /// <summary>
    /// 分组操作模块
    /// </summary>
    public class UIWigets
    {
        public string label;        
        public string url;
        /// <summary>
        /// The four edge offsets are strings, not numbers, so no unit or format is enforced. The
        /// empty constructor leaves every field null.
        /// </summary>
        public string left;
        public string top;
        public string bottom;
        public string right;
        public string config;
        public UIWigets()
        {
            
        }
    }    

    /// <summary>
    /// LDAP
    /// </summary>
    public class LDAP
    {
        public string ip;
        public string port;
        public string userName;
        public string password;
        public string filters;
        public string userAttribute;
    }
    
    /// <summary>
    /// 底图
    /// </summary>
    public class BaseLayersNew
    {
        public string key;
        public string title;
        public string type;
        public bool visible;
        /// <summary>
        /// Opacity is a float here but a double in Layers and LayersNew, so copying a value between
        /// them needs a conversion.
        /// </summary>
        public float opacity;
        public string url;
    }

    /// <summary>
    /// 底图
    /// </summary>
    public class BasemapsNew
    {
        public string title;
        public string thumbnailUrl;//缩略图
        /// <summary>
        /// Not created anywhere in this class, so it is null until assigned, unlike the lists in
        /// MapConfig.
        /// </summary>
        public List<BaseLayersNew> baseLayers;
        public string key;
    }

    /// <summary>
    /// 图层
    /// </summary>
    public class LayersNew
    {
        public string id;
        public string key;
        public string title;//图层名
        public string type;
        public bool visible;
        public double opacity;//透明度
        public string url;//图层URL地址
        public bool hideAnnotation;
        public bool hasAnnotation;
    }

    public class SpatialReference
    {
        /// <summary>
        /// The spatial reference id is kept as a string, not a number.
        /// </summary>
        public string wkid;

    }

    /// <summary>
    /// TargetGeometry
    /// </summary>
    public class TargetGeometry5
    {
        public SpatialReference spatialReference;
        /// <summary>
        /// Both coordinates are strings, so callers must parse them before doing any arithmetic.
        /// </summary>
        public string x;
        public string y;
        public string type;        
    }

    /// <summary>
    /// Extent
    /// </summary>
    public class Extent
    {
        /// <summary>
        /// All four bounds are strings, and nothing checks that xmin is at most xmax or ymin is at
        /// most ymax.
        /// </summary>
        public string xmin;
        public string xmax;
        public string ymin;
        public string ymax;
    }

    /// <summary>
    /// ViewPoint
    /// </summary>
    public class ViewPoint
    {
        public string rotation;//旋转角度
        public string scale;//比例尺
        public TargetGeometry5 targetGeometry;
        public Extent extent;
    }

    /// <summary>
    /// Constraints
    /// </summary>
    public class Constraints
    {
        public bool rotationEnabled;//是否可旋转
        public bool snapToZoom;//地图缩放是否会捕捉到等级级别
        /// <summary>
        /// Both zoom levels default to 0, and nothing makes sure minZoom is no greater than
        /// maxZoom.
        /// </summary>
        public int minZoom;//地图最小缩放级别
        public int maxZoom;//地图最大缩放级别
    }

    /// <summary>
    /// Config2d for mapservername
    /// </summary>
    public class Config2d
    {
        public ViewPoint viewpoint;
        public Constraints constraints;
        /// <summary>
        /// Both lists and both nested objects are null until set, because Config2d has no
        /// constructor.
        /// </summary>
        public List<BasemapsNew> basemaps;
        public List<LayersNew> layers;        
    }

    /// <summary>
    /// 最终_map.json配置文件
    /// </summary>
    public class MapConfigNew
    {
        /// <summary>
        /// Holds which configuration to use. config2d is the only configuration member in this
        /// class.
        /// </summary>
        public string defaultConfig;//默认使用哪个
        public Config2d config2d;//2D 由于后面2D和3D两者等级不一致，后面会用到两个范围限制
    }
    /// <summary>
    /// 登录权限的信息输出
    /// </summary>
    public class LoginUserInfo
    {
        /// <summary>
        /// 客户端
        /// </summary>
        public string client;

        /// <summary>
        /// 引用
        /// </summary>
        public string referer;

        /// <summary>
        /// Ip uic
        /// </summary>
        public string ip;

        /// <summary>
        /// 令牌号失效时间
        /// </summary>
        public string expiration;

        /// <summary>
        /// 函数名 
        ///格式为::Callback={js回调函数名}
        /// </summary>
        public string callback;

        /// <summary>
        /// 主页菜单跳过权限验证(非空则跳过)
        /// </summary>
        public string skipMenuTest;

        /// <summary>
        /// 主键（视点ID，ID）
        /// </summary>
        public string keyID;
    }

    /// <summary>
    /// 阀门和消火栓维护记录表
    /// </summary>
    public class ValveMaintenanceRecords
    {
        /// <summary>
        /// Set to 0 by the constructor below, the same as the int default.
        /// </summary>
        public int ID;
        public string 规格型号;
        public string 材质;
        public string 阀门类型;
        public string 使用状态;
        public string 到场拍照;
        public string 结束拍照;
        public string 维护耗材;
        public string GIS图层;
        public string GIS编号;
        public string 备注;
        public string 到场时间;
        public string 反馈坐标;
        public string GIS坐标;
        public string 反馈距离;
        public string 阀门是否完好;
        public string 阀门故障类型;
        public string 任务编号;
        public string 阀门开关状态;
        public string 阀门开启度;
        public string 推试人;
        public string 阀门口径;
        public string 人员到场照片;
        public string 打开井盖照片;
        public string 井盖复位照片;
        public string 操作是否灵活;
        public string 有无异常;
        public string 是否与GIS不符;
        public string 闸门编号;
        /// <summary>
        /// Sets every string field to "" instead of leaving it null. A record that is only
        /// constructed therefore has empty text in all 27 string fields and 0 as its ID.
        /// </summary>
        public ValveMaintenanceRecords()
        {
            ID = 0;
            规格型号 = "";
            材质 = "";
            阀门类型 = "";
            使用状态 = "";
            到场拍照 = "";
            结束拍照 = "";
            维护耗材 = "";
            GIS图层 = "";
            GIS编号 = "";
            备注 = "";
            到场时间 = "";
            反馈坐标 = "";
            GIS坐标 = "";
            反馈距离 = "";
            阀门是否完好 = "";
            阀门故障类型 = "";
            任务编号 = "";
            阀门开关状态 = "";
            阀门开启度 = "";
            推试人 = "";
            阀门口径 = "";
            人员到场照片 = "";
            打开井盖照片 = "";
            井盖复位照片 = "";
            操作是否灵活 = "";
            有无异常 = "";
            是否与GIS不符 = "";
            闸门编号 = "";
        }
    }

    /// <summary>
    /// Uses auto-properties and has no constructor, so id starts at 0 and every string starts as
    /// null. troubleType is a string, so the 0 and 1 in its summary must be compared as "0" and
    /// "1".
    /// </summary>
    public class ValveStateChangeRecord
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string caseNo { get; set; }

        /// <summary>
        /// 阀门编号
        /// </summary>
        public string valveNo { get; set; }

        /// <summary>
        /// 口径
        /// </summary>
        public string caliber { get; set; }

        /// <summary>
        /// 阀门型式
        /// </summary>
        public string valveType { get; set; }

        /// <summary>
        /// 阀门开启度
        /// </summary>
        public string valveRevolution { get; set; }

        /// <summary>
        /// 操作圈数
        /// </summary>
        public string operateRevolution { get; set; }

        /// <summary>
        /// 维护类型 0-更换，1-调整
        /// </summary>
        public string troubleType { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string operateType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 阀门状况
        /// </summary>
        public string valveState { get; set; }

        /// <summary>
        /// 阀门类别
        /// </summary>
        public string valveCategory { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        public string guid { get; set; }

        /// <summary>
        /// 经纬度坐标
        /// </summary>
        public string coordinate { get; set; }

        /// <summary>
        /// 所属区域
        /// </summary>
        public string belongArea { get; set; }
    }
}
