using System;
using System.Collections.Generic;

namespace CityServer.EvleVik
{   
    /// <summary>
    /// 状态信息
    /// </summary>
    public class BaseInfo
    {
        public int Code;
        public string Message;
    }

    /// <summary>
    /// 位置信息
    /// </summary>
    public class PositionInfo
    {
        /// <summary>
        /// 站点纬度
        /// </summary>
        public string Lat;
        /// <summary>
        /// 站点经度
        /// </summary>
        public string Lng;
    }

    /// <summary>
    /// 获取Token【返回】
    /// </summary>
    public class TokenResult : BaseInfo
    {
        public TokenResult()
        {
            // Allocated up front so a reply whose JSON has no Response object still leaves a
            // non-null Response, and callers can read Token without a null check; an empty Token
            // is then what signals that login failed.
            Response = new TokenResultInfo();
        }
        public TokenResultInfo Response;
    }

    public class TokenResultInfo
    {
        /// <summary>
        /// 通过登录鉴权返回的 token , 其他所有接口返回得到的 token (包括刷新 token
        /// 接口返回 token) 都是用于最新的 HTTP 请求的认证, 都会使本次返回的 token 立即
        /// 失效, 需要即时更新。
        /// </summary>
        public string Token;
        /// <summary>
        /// 用户主路径
        /// </summary>
        public string Aid;
        /// <summary>
        /// 用户客体路径
        /// </summary>
        public string Cid;
        /// <summary>
        /// 登陆用户账号
        /// </summary>
        public string Uid;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName;
        /// <summary>
        /// 拓展参数
        /// </summary>
        public string Ext;
        /// <summary>
        /// 该 token 中止时间
        /// </summary>
        public long Exp;
    }


    /// <summary>
    /// 获取站点属性结构树【返回】
    /// </summary>
    public class SiteAcquisition : BaseInfo
    {
        public SiteAcquisition()
        {
            Response = new SiteInfo();
        }
        public SiteInfo Response;
    }
    public class SiteInfo
    {
        public SiteInfo()
        {
            Children = new List<ChildrenInfo>();
        }
        /// <summary>
        /// 类型标识
        /// </summary>
        public string Type;
        /// <summary>
        /// 主路径名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 主路径全客体路径
        /// </summary>
        public string ObjId;
        /// <summary>
        /// 主路径目录编号
        /// </summary>
        public string StationNo;
        /// <summary>
        /// 主路径 Icon 库路径
        /// </summary>
        public string Icon;
        /// <summary>
        /// 主路径下所有客体
        /// </summary>
        public List<ChildrenInfo> Children;
    }

    public class ChildrenInfo
    {
        public ChildrenInfo()
        {
            // Each node allocates its own Children list, so recursion over the tree always ends at
            // a node whose list is empty, never null.
            Children = new List<ChildrenInfo>();
            // Position is pre-built so reading Lat and Lng on a node without coordinates gives
            // null strings rather than a null reference.
            Position = new PositionInfo();
        }
        /// <summary>
        /// 类型标识
        /// </summary>
        public string Type;
        /// <summary>
        /// 主路径名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 客体路径名称
        /// </summary>
        public string ObjId;
        /// <summary>
        /// 拓展参数
        /// </summary>
        public string UserNo;
        /// <summary>
        /// 站点目录编号
        /// </summary>
        public string StationNo;
        /// <summary>
        /// 站点类型
        /// </summary>
        public string StationType;
        /// <summary>
        /// 站点位置信息
        /// </summary>
        public PositionInfo Position;
        /// <summary>
        /// 递归下级结构
        /// </summary>
        public List<ChildrenInfo> Children;
        /// <summary>
        /// 目录排序号
        /// </summary>
        public double Order;
    }

    /// <summary>
    /// 获取SCADA参数实时值【返回】
    /// </summary>
    public class RealTimeValue : BaseInfo
    {
        public RealTimeValue()
        {
            Response = new RealTimeValueInfo();
        }
        public RealTimeValueInfo Response;
    }

    public class RealTimeValueInfo
    {
        public RealTimeValueInfo()
        {
            // With Json.NET's default handling an existing list is reused and filled, so after
            // deserialising Data holds only what the reply carried; a reply without "Data" leaves
            // it empty.
            Data = new List<DataInfo>();
        }
        public List<DataInfo> Data;
        /// <summary>
        /// Total is the full count on the server, while Data holds at most Size items starting at
        /// From; paging continues while From plus Size is below Total, for example From 0, Size
        /// 100, Total 250 needs three requests.
        /// </summary>
        public int Total;
        /// <summary>
        /// 分页-起始位置
        /// </summary>
        public int From;
        /// <summary>
        /// 分页-步长
        /// </summary>
        public int Size;

    }
    public class DataInfo
    {
        public DataInfo()
        {
            // All three members are created here so a station entry missing any of them still
            // gives empty lists and an empty StationInfo to the mapping code.
            Divisions = new List<DivisionsInfo>();
            Sensors = new List<SensorsInfo>();
            Station = new StationInfo();
        }
        /// <summary>
        /// 站点行政管理区划
        /// </summary>
        public List<DivisionsInfo> Divisions;
        /// <summary>
        /// 站点点实时值及控值具体信息
        /// </summary>
        public List<SensorsInfo> Sensors;
        /// <summary>
        ///  站点信息
        /// </summary>
        public StationInfo Station;
        /// <summary>
        /// 站点分组
        /// </summary>
        public int Group;
    }
    public class DivisionsInfo
    {
        public string dt;
        public string Id;
        public double Weight;
        public string Name;
    }
    public class SensorsInfo
    {
        /// <summary>
        /// 遥控报警类型
        /// </summary>
        public string isShowDL;
        /// <summary>
        /// 参数图标
        /// </summary>
        public string Iconfont;
        /// <summary>
        /// 遥控参数关联归属参数
        /// </summary>
        public string GroupNm;
        public string ObjId;
        public string Type;
        public string UpLimit;
        public string dltime;
        public int Dp;
        public string Name;
        public string DType;
        /// <summary>
        /// Value and the limits are kept as strings exactly as the service sends them; turn them
        /// into numbers only after checking they parse, since an empty or non-numeric value can
        /// arrive.
        /// </summary>
        public string Value;
        public int STime;
        /// <summary>
        /// When Timeout is true, Value is the last reading held by the service, not a fresh one.
        /// </summary>
        public bool Timeout;
        public long Time;
        public string VType;
        public string Unit;
        public string DownLimit;
        public string AlarmType;
        public string Id;
        public string SType;
    }
    public class StationInfo
    {
        public StationInfo()
        {
            Position = new PositionInfo();
        }
        public string Pinyin;
        public bool Fav;
        /// <summary>
        /// 设备精度
        /// </summary>
        public string Dp;
        public string Name;
        /// <summary>
        /// 远传时间戳
        /// </summary>
        public string TimeStamp;
        public string Zoom;
        public string Sn;
        /// <summary>
        /// 数采时间
        /// </summary>
        public string Time;
        public PositionInfo Position;
        public string DpName;
        public string State;
        public string Id;
        public string stationName;
        public string stationTypeName;
    }


    public class ParamResult
    {
        public ParamResult()
        {
            // The nested credentials object is created here so a configuration file without a
            // "param" block yields null fields instead of a null param.
            param = new param();
        }
        /// <summary>
        /// 获取token
        /// </summary>
       public string url_getToken;
        /// <summary>
        /// 获取站点属性结构树
        /// </summary>
        public string url_stationTree;
        /// <summary>
        /// 获取SCADA参数实时值
        /// </summary>
        public string url_SensorRealTimeData;
        public param param;

        /// <summary>
        /// Starts at 0 when the configuration does not supply a value.
        /// </summary>
        public int maxStationID = 0;
    }

    public class param
    {
       public string Cid;
        public string Aid;
        public string UserName;
        public string Password;
    }
    
    /// <summary>
    /// 获取站点属性结构树【传参】
    /// </summary>
    public class Param_GetStationTree
    {
        public string Token;
    }
    
    /// <summary>
    /// 获取SCADA参数实时值【传参】
    /// </summary>
    public class Param_GetScadaData
    {
        public Param_GetScadaData()
        {
            // Every filter list starts empty rather than null, so the request serialises them as
            // [] and not as null.
            Divisions = new List<List<string>>();
            Stations = new List<string>();
            STypes = new List<string>();
            DTypes = new List<string>();
        }
        /// <summary>
        /// 鉴权Token
        /// </summary>
        public string Token;
        /// <summary>
        /// 分页-起始位置
        /// </summary>
        public int From;
        /// <summary>
        /// 分页-步长
        /// </summary>
        public int Size;
        /// <summary>
        /// 行政管理区划树的某一个区划的路径,这里是数组,为了简化操作的错误码。
        /// </summary>
        public List<List<string>> Divisions;
        /// <summary>
        /// 关注站点数据 站点ID的集合
        /// </summary>
        public List<string> Stations;
        public List<string> STypes;
        /// <summary>
        /// 关注数据实体类型 数据实体的类型
        /// </summary>
        public List<string> DTypes;
        /// <summary>
        /// 数据实体是否只关注遥测 - 含有报警信息数据
        /// </summary>
        public bool Alarm;
    }

    public  class DataInfos
    {
        //站点
        public DataInfos()
        {
            // Both lists start empty so a batch with no stations or no readings is still sent as
            // [] rather than null.
            station = new List<Station>();
            sensor = new List<Sensor>();
        }
        public List<Station> station;
        //设备数据
        public List<Sensor> sensor;
    }

    public class Station
    {
        public string ID; //站点ID
        public string Name;//站点名称
        public string simNumber;
        public string number;
        public string address;
        public string style;//设施类型
        public string caliber;//管道口径
        public string deptName;//部门名称
    }

    public class Sensor
    {
        public string ID;//设备ID
        /// <summary>
        /// Flow values are carried as text, passed on without conversion from the sensor readings.
        /// </summary>
        public string HDD_InstantFlux;//瞬时流量
        public string HDD_CumFlux;//累积流量
        public string time;//时间
        public string errCode;
    }


    /// <summary>
    /// 获取Token【传参】
    /// </summary>
    public class GetTokenParam
    {
        public string url_getToken;
        public string url_getSensor;
        public GetToken param;
        public GetTokenParam()
        {
            // Created here so the phone and password can be set on a fresh GetTokenParam without
            // allocating the inner object first.
            param = new GetToken();
        }
    }

    public class GetToken
    {
        public string phone;
        public string password;
    }
    public class SensorInfo_yd
    {
        public string sensor_id;
        public string data;
        public string unit;
        public string time;
    }

    public class Token
    {
        public string token;
    }
}
