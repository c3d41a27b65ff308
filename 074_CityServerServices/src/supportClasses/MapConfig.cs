/*
 * Describes map configuration documents as plain classes with public fields. The MapConfig tree
 * (environment, constraints, viewpoint, basemaps, layers) sets default values and builds every
 * nested object and list in its constructors, so a new instance is complete without further setup.
 * The MapConfigNew tree (Config2d with viewpoint, constraints, basemaps and layers) and the LDAP
 * and LoginUserInfo holders have no constructors. Their nested members stay null until assigned,
 * and many numeric values are kept as strings.
 */
using System.Collections.Generic;

namespace CityServer.Services.supportClasses
{
    public class MapConfig
    {
        /// <summary>
        /// A new instance describes a 2d view in global viewing mode, with an empty proxy address,
        /// IsMapSet false and no component name.
        /// </summary>
        public string type = "2d";
        public string viewingMode = "global";
        public EnvironmentInfo environment;
        public ConstraintsInfo constraints;
        public ViewpointInfo viewpoint;
        public List<Basemaps> basemaps;
        public List<Layers> layers;
        public string proxyUrl = "";//代理地址
        public bool IsMapSet = false;//是否地图组件服务
        public string mapServerName = "";//地图组件名称
        /// <summary>
        /// Every section is allocated here, so callers can set deep values such as
        /// viewpoint.camera.position.x without null checks.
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

    public class EnvironmentInfo
    {
        public string atmosphere = null;//可选值（none/"classic"/"haze"）
        public bool starsEnabled = true;//可选值（true/false）
    }

    public class ConstraintsInfo
    {
        public TiltInfo tilt;//倾斜角度
        public bool rotationEnabled = false;//是否允许旋转地图
        public CollisionInfo collision;//是否关闭不允许相机进入地下
        public ConstraintsInfo()
        {
            tilt = new TiltInfo();
            collision = new CollisionInfo();
        }
    }

    public class TiltInfo
    {
        public double max = 179.5;//倾斜角度
    }

    public class CollisionInfo
    {
        public bool enabled = false;//可选值（true/false）
    }

    public class ViewpointInfo
    {
        public CameraInfo camera;//初始化视图的3d视角
        public TargetGeometry targetGeometry;//初始化视图的2d视角
        /// <summary>
        /// Both the 3d camera and the 2d target geometry are created, each with its own spatial
        /// reference object, so either view can be filled in independently.
        /// </summary>
        public ViewpointInfo()
        {
            camera = new CameraInfo();
            targetGeometry = new TargetGeometry();
        }
    }

    public class CameraInfo
    {
        public Position position;//目标或视点相机的位置。wkid是空间参考标识符。
        public double heading = 0;//朝北的顺时针数度。
        public double tilt = 0; //相机与近端表面法线的严格数字夹角（以度为单位）。
        public double fov = 55;//垂直视场角（以度表示）的相机。
        public CameraInfo()
        {
            position = new Position();
        }
    }

    public class Position
    {
        public SpatialReferenceInfo spatialReference;
        public double x = 0;//视点x轴中心坐标
        public double y = 0;//视点y轴中心
        public double z = 0;//视点z轴缩放等级
        public Position()
        {
            spatialReference = new SpatialReferenceInfo();
        }
    }

    public class SpatialReferenceInfo
    {
        /// <summary>
        /// Every new SpatialReferenceInfo starts with this same wkid, so camera position and target
        /// geometry agree until one is changed.
        /// </summary>
        public double wkid = 4526;
    }

    public class TargetGeometry
    {
        public SpatialReferenceInfo spatialReference;
        /// <summary>
        /// The extent starts at all zeros, so xmin equals xmax and it covers no area until real
        /// bounds are set.
        /// </summary>
        public double xmin = 0;
        public double ymin = 0;
        public double xmax = 0;
        public double ymax = 0;
        public TargetGeometry()
        {
            spatialReference = new SpatialReferenceInfo();
        }
    }

    public class Basemaps
    {
        public string id;//底图唯一标识
        public string title;//底图标题
        /// <summary>
        /// Every basemap starts with the same relative thumbnail path unless another is assigned.
        /// </summary>
        public string thumbnailUrl = "assets/images/thumbnail/thumbnail_1.jpg";//底图展示的缩略图
        public List<BaseLayers> baseLayers;//底图图层
        public Basemaps()
        {
            baseLayers = new List<BaseLayers>();
        }
    }

    public class BaseLayers
    {
        public string title;//底图图层展示的标题
        public string icon;//底图图层对应的图标
        public string url;//底图对应的地址url
        public string layerType="TileLayer" ;//切片地图底图默认为TileLayer，影像图层底图默认为MapImageLayer。可选值（TileLayer/WebTileLayer/WMTSLayer/MapImageLayer）
        /// <summary>
        /// By default a new base layer is a fully opaque, visible TileLayer with proxy use turned
        /// off.
        /// </summary>
        public double opacity=1;//底图图层的透明度
        public bool visible=true;//底图是否显示
        public bool useProxy=false;
        public string proxyUrl = "";
    }

    public class Layers
    {
        public string id;//业务图层id 
        public string title;//业务图层标题
        public string icon;//业务图层对应图标
        /// <summary>
        /// Unlike BaseLayers, opacity has no initializer here, so a new business layer starts at 0
        /// while a base layer starts at 1.
        /// </summary>
        public double opacity;//业务图层透明度
        public string url;//业务图层地址
        public string layerType = "MapImageLayer";//业务图层类型 目前只有MapImageLayer(MapImageLayer/FeatureLayer)
        public bool showLegend = true;//是否显示图例
        public bool visible = true;//是否显示（默认勾选）
        public bool useProxy = false;//是否开启代理
        public string proxyUrl = "";
        public bool hideAnnotation = true;//设置为true则不显示注记，默认为true
    }

    public class Widgets
    {
        /// <summary>
        /// Each menu entry owns its own child list, allocated in the constructor, so entries can
        /// nest to any depth.
        /// </summary>
        public List<Widgets> widgets;
        public string label;//业务菜单标题
        public string icon;//业务菜单对应的图标
        public string url;//业务菜单对应的地址
        public string config;//对应的参数，是个严格的json格式的字符串
        public bool isHidden = false;//是否隐藏业务菜单（默认不隐藏）
        public Widgets()
        {
            widgets =new List<Widgets>(); 
        }
    }

    public class UIWigets
    {
        public string label;//标题
        public string url;//logo的路径
        public string left;
        public string top;
        public string bottom;
        public string right;
        public string config;//对应用户设置配置参数以及系统配置参数
    }

    public class LDAP
    {
        /// <summary>
        /// All connection values, including port, are kept as strings.
        /// </summary>
        public string ip;
        public string port;
        public string userName;
        public string password;
        public string filters;
        public string userAttribute;
    }


    public class BaseLayersNew
    {
        public string key;
        public string title;
        public string type;
        public bool visible;
        /// <summary>
        /// Opacity is a float here, while BaseLayers and Layers use double.
        /// </summary>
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

    public class LayersNew {
        public string id;
        public string key;//业务图层id
        public string title;//业务图层标题
        public string type;//业务图层类型 目前只有MapImageLayer(MapImageLayer/FeatureLayer)
        public bool visible;//是否显示（默认勾选）
        public double opacity;//业务图层透明度
        public string url;//业务图层地址
        public bool hideAnnotation;
        public bool hasAnnotation;//是否有注记

    }

    public class SpatialReference
    {
        /// <summary>
        /// The wkid is a string here, unlike the double in SpatialReferenceInfo, so the two spatial
        /// reference types cannot be swapped for each other.
        /// </summary>
        public string wkid;

    }

    public class TargetGeometry5
    {
        public SpatialReference spatialReference;
        /// <summary>
        /// Coordinates are strings, as are the Extent bounds and the ViewPoint rotation and scale.
        /// </summary>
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

    public class Constraints
    {
        public bool rotationEnabled;
        public bool snapToZoom;
        public int minZoom;
        public int maxZoom;
    }

    public class Config2d
    {
        public ViewPoint viewpoint;       
        public Constraints constraints;
        public List<BasemapsNew> basemaps;
        public List<LayersNew> layers;

    }

    public class MapConfigNew
    {
        /// <summary>
        /// Only config2d carries a structured configuration; defaultConfig is a plain string.
        /// </summary>
        public string defaultConfig;
        public Config2d config2d;
      
    }

    public class LoginUserInfo
    {
        public string client;//客户端id用来区分是pc端还是h5端登录和依据配置表里 map_client 字段取值有关（pc, mb, mobile） 
        public string referer;
        public string ip;
        /// <summary>
        /// Every field, including expiration and time, is a string, so this type enforces no format
        /// on them.
        /// </summary>
        public string expiration;
        public string callback;
        public string skipMenuTest;
        public string keyID;//密钥对ID
        public string name;//账号名
        public string code;//一次性验证码：密码以keyID的公钥加密
        public string time;//密码计算的时间
    }

}
