/*
 * Data-transfer classes with public fields only, for several outside interfaces, grouped by
 * region. They cover token, station-tree and real-time sensor results, plus request bodies and URL
 * settings for calling those interfaces. Other groups cover billing queries on meters and their
 * use, a monitoring interface with generic result envelopes, device and datastream results, and a
 * few token and row results. Most result classes pair a status part with a payload, either by
 * inheriting BaseInfo, RevenueBaseInfo or SensorErr, or by declaring the status fields again.
 * Constructors create nested objects and lists, so a fresh instance has no null link down to its
 * collections. When Json.NET fills such an object, a property missing from the JSON leaves that
 * empty list in place.
 */
using CityServer.DataTypes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// Status part inherited by TokenResult, SiteAcquisition, RealTimeValue and CZResult: Code
    /// carries the numeric status and Message its text.
    /// </summary>
    public class BaseInfo
    {
        public int Code;
        public string Message;
    }
    /// <summary>
    /// Coordinates are held as strings, not numbers; nothing here parses them.
    /// </summary>
    public class PositionInfo
    {
        public string Lat;
        public string Lng;
    }

    #region 获取Token返回类(status: 0 成功 1失败)
    /// <summary>
    /// Token call result; a fresh instance already has a Response object, so Response.Token can be
    /// read without a null check.
    /// </summary>
    public class TokenResult : BaseInfo
    {
        public TokenResultInfo Response;

        public TokenResult()
        {
            Response = new TokenResultInfo();
        }
    }
    public class TokenResultInfo
    {
        public string Token;
        public string Aid;
        public string Cid;
        public string Uid;
        public string UserName;
        public string Ext;
        public long Exp;
    }
    #endregion


    #region 获取站点数据返回类(status: 0 成功 1失败 2Token过期)
    public class SiteAcquisition : BaseInfo
    {
        public SiteInfo Response;

        public SiteAcquisition()
        {
            Response = new SiteInfo();
        }
    }
    /// <summary>
    /// Root of the station tree: the site's own fields plus its first level of ChildrenInfo nodes.
    /// </summary>
    public class SiteInfo
    {
        public string Type;
        public string Name;
        public string ObjId;
        public string StationNo;
        public string Icon;
        public List<ChildrenInfo> Children;

        public SiteInfo()
        {
            Children = new List<ChildrenInfo>();
        }
    }
    public class ChildrenInfo
    {
        public string Type;
        public string Name;
        public string ObjId;
        public string UserNo;
        public string StationNo;
        public string StationType;
        public PositionInfo Position;
        /// <summary>
        /// Children has the same type as its parent, so the tree can nest to any depth; each node's
        /// constructor creates an empty child list and a Position, so leaves have empty lists, not
        /// null.
        /// </summary>
        public List<ChildrenInfo> Children;
        /// <summary>
        /// Order is a double, not an int.
        /// </summary>
        public double Order;

        public ChildrenInfo()
        {
            Children = new List<ChildrenInfo>();
            Position = new PositionInfo();
        }
    }
    #endregion


    #region 实时数据返回类(status: 0 成功 1失败)
    public class RealTimeValue : BaseInfo
    {
        public RealTimeValueInfo Response;

        public RealTimeValue()
        {
            Response = new RealTimeValueInfo();
        }
    }
    /// <summary>
    /// One page of real-time data: Total is the overall count, while From and Size describe the
    /// slice returned, named like the From and Size fields of Param_GetScadaData.
    /// </summary>
    public class RealTimeValueInfo
    {
        public List<DataInfo> Data;
        public List<SensorsInfo> Sensors;
        public int Total;
        public int From;
        public int Size;
        public RealTimeValueInfo()
        {
            Data = new List<DataInfo>();
            Sensors = new List<SensorsInfo>();
        }
    }
    /// <summary>
    /// Readings grouped by station: the station, its divisions, its sensors and a group number.
    /// </summary>
    public class DataInfo
    {
        public List<DivisionsInfo> Divisions;
        public List<SensorsInfo> Sensors;
        public StationInfo Station;
        public int Group;
        public DataInfo()
        {
            Divisions = new List<DivisionsInfo>();
            Sensors = new List<SensorsInfo>();
            Station = new StationInfo();
        }
    }
    public class DivisionsInfo
    {
        public string dt;
        public string Id;
        public double Weight;
        public string Name;
    }
    /// <summary>
    /// One sensor with its latest value and limits; almost every field is a string, the exceptions
    /// being Dp, STime, Timeout and Time, and Vals holds a series of value-time pairs.
    /// </summary>
    public class SensorsInfo
    {
        public string isShowDL;
        public string Iconfont;
        public string GroupNm;  
        public  string  ObjId;
        public  string  Type;  
        public  string  UpLimit;
        public string dltime;
        public int Dp;  
        public string Name;  
        public string DType;  
        public string Value;  
        public int STime;  
        public bool Timeout;  
        public long Time;  
        public string VType;  
        public string Unit;  
        public string DownLimit;//Unit,DownLimit
        public string AlarmType;  
        public string Id;  
        public string SType;
        public List<SensorValue> Vals;

        public SensorsInfo()
        {
            Vals = new List<SensorValue>();
        }
    }
    public class SensorValue
    {
        public string Val;      //示数（备注：非value为负）  
        public string Time;            //时间 
    }
    /// <summary>
    /// Station details; note that Dp is a string here but an int in SensorsInfo.
    /// </summary>
    public class StationInfo
    {
        public string Ty;  
        public string Pinyin;  
        public bool Fav;  
        public string Dp;  
        public string Name;  
        public int TimeStamp;  
        public string Zoom;  
        public string Sn;  
        public string Time;
        public PositionInfo Position;
        public string DpName;  
        public string Id;
        public string stationName;
        public string stationTypeName;

        public StationInfo()
        {
            Position = new PositionInfo();
        }
    }
    #endregion


    /// <summary>
    /// Settings for the station interfaces: endpoint URLs, the station types to fetch, and request
    /// bodies for login, the newer real-time call and the hydrant call.
    /// </summary>
    public class ParamResult
    {
        public List<string> stationTypes;
        public string url_getToken;
        public string url_stationTree;
        public string url_SensorRealTimeData;
        /// <summary>
        /// maxStationID starts at 0; the URL strings have no default and start as null.
        /// </summary>
        public int maxStationID = 0;
        public string url_historyData;
        public param param;

        public string url_SensorRealTimeDataNew;
        public paramCZ paramNew;

        public string url_GetHydrantRealTimeData;
        public ParamHydrant hydrantParam;

        public string url_monitor_getToken;
        public string url_monitor_stationTree;
        public string url_monitor_sensorTree;
        public string url_monitor_SensorRealTimeData;

        public ParamResult()
        {
            param = new  CityServer.Common.supportClasses.param();
            stationTypes = new List<string>();
            paramNew = new paramCZ();
            hydrantParam = new ParamHydrant();
        }
    }

    /// <summary>
    /// Request body for the hydrant real-time call: api_key and api_name select the remote
    /// function, and api_params carries customid and token.
    /// </summary>
    public class ParamHydrant
    {
        public string api_key;//"apiEntry",  
        public string api_name;//"getSingleSensorCurrentValue",
        public APIParams api_params;
        public ParamHydrant() { api_params = new APIParams(); }                           
    }

    public class APIParams
    {
        public string customid;//GUID
        public string token;//Token
    }

    /// <summary>
    /// Request body for the newer real-time call: a token and the list of ids to read; the list
    /// starts empty.
    /// </summary>
    public class paramCZ
    {
        public string Token;
        public List<string> Ids;
        public paramCZ() { Ids = new List<string>(); }
    }
    /// <summary>
    /// Credential and token fields for several interfaces; the PascalCase and lowercase pairs are
    /// separate fields, so filling one does not fill the other.
    /// </summary>
    public class param
    {
        public string Cid;
        public string Aid;
        public string UserName;
        public string Password;
        public string Token;

        public string username;
        public string password;
        public string user_id;
        public string user_pwd;
        public string phone;
        public string Code;
        public string user;
    }

    public class Param_GetStationTree
    {
        public string Token;
    }
    /// <summary>
    /// Query body for station data: paging through From and Size, filters as lists of strings, an
    /// Alarm flag, a Begin-End range held as long values, and an Interval; the constructor creates
    /// all four lists.
    /// </summary>
    public class Param_GetScadaData
    {
        public string Token;
        public int From;
        public int Size;
        /// <summary>
        /// Divisions is a list of lists, so each inner list forms one group of strings.
        /// </summary>
        public List<List<string>> Divisions;
        public List<string> Stations;
        public List<string> STypes;
        public List<string> DTypes;
        public bool Alarm;
        public long Begin;
        public long End;
        public string StationId;
        public int Interval;
        public Param_GetScadaData() { Divisions = new List<List<string>>(); Stations = new List<string>(); STypes = new List<string>(); DTypes = new List<string>(); }
    }

    /// <summary>
    /// Pairs a list of stations with a list of sensor readings; each list starts empty.
    /// </summary>
    public class DataInfos
    {
        public List<Station> station;
        public List<Sensor> sensor;

        public DataInfos()
        {
            station = new List<Station>();
            sensor = new List<Sensor>();
        }
    }
    public class Station
    {
        public string ID;
        public string Name;
        public string simNumber;
        public string number;
        public string address;
        public string style;
        public string caliber;
        public string deptName;
    }

    /// <summary>
    /// One reading of instant and cumulative flow, with its time and an error code, all as strings.
    /// </summary>
    public class Sensor
    {
        public string ID;
        public string HDD_InstantFlux;
        public string HDD_CumFlux;
        public string time;
        public string errCode;
    }
    /// <summary>
    /// URLs for the token and sensor calls, plus the phone and password sent to get the token; the
    /// constructor creates param.
    /// </summary>
    public class GetTokenParam
    {
        public string url_getToken;
        public string url_getSensor;

        public GetToken param;
        public GetTokenParam()
        {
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

    /// <summary>
    /// token starts as a fixed literal string, and param starts with the default filters of
    /// param_yy.
    /// </summary>
    public class ParamResult_yy
    {
        public string token = "YOUR_API_TOKEN";
        public param_yy param;
        public ParamResult_yy()
        {
            param = new param_yy();
        }
    }
    /// <summary>
    /// Filters for the real-time query: the id fields start empty, and AfterTime starts at a fixed
    /// timestamp written as year-month-day hour:minute:second.
    /// </summary>
    public class param_yy
    {
        public string DivisinIds = "";
        public string StationIds = "";
        public string SensorIds = "";
        public string DataKindIds = "";
        public string AfterTime = "2017-02-02 00:00:00";
    }

    /// <summary>
    /// Unlike RealTimeValue, this result inherits RevenueBaseInfo, so its status is the State flag
    /// with MessageText, and Response is a list of flat rows.
    /// </summary>
    public class RealTimeValue_yy:RevenueBaseInfo
    {
        public List<RealTimeValueInfo_yy> Response;

        public RealTimeValue_yy()
        {
            Response = new List<RealTimeValueInfo_yy>();
        }
    }
    /// <summary>
    /// One flat reading row carrying division, station and sensor ids and names; Time and Value are
    /// strings.
    /// </summary>
    public class RealTimeValueInfo_yy
    {
        public string  DivisionId;  
        public string  DivisionName;  
        public string  StationId;  
        public string  StationName;  
        public string  SensorId;  
        public string  SensorName;  
        public string  DataType;          
        public string  Time;            
        public string  Value;  
        public string  State;            
    }

    /// <summary>
    /// Holds a raw Json.NET array, created empty, for readings that are not mapped onto a typed
    /// class.
    /// </summary>
    public class SensorRealDataItem {
        public Newtonsoft.Json.Linq.JArray root;
        public SensorRealDataItem() { root = new JArray(); }
    }
    /// <summary>
    /// Login settings: credentials, URLs and a cookie field; dic is a list of KeyValues entries,
    /// not a dictionary.
    /// </summary>
    public class LoginInfo
    {
        public string loginName;
        public string username;
        public string password;
        public string code;
        public string loginUrl;
        public string cookie;
        public string url;
        public string urlData;
        public List<KeyValues> dic;
        public LoginInfo() { dic = new List<KeyValues>(); }
    }

    public class WaterLoginInfo 
    {
        public string username;
        public string password;
        public string code;
    }

    public class Response
    {
        public string msg;
        public string code;
        public string state;
        public string message;

    }
    /// <summary>
    /// One device entry with its own data URLs, time and sensor list; the list is created empty.
    /// </summary>
    public class KeyValues
    {
        public string dtuname;
        public string dataTime;
        public string url;
        public string urlData;
        public string merterId;
        public List<SensorItem> sensorList;
        public KeyValues() { sensorList = new List<SensorItem>(); }
    }
#region 收费查询
    /// <summary>
    /// Status part of the billing interface: State is a bool and MessageText its text, with Data
    /// and JsonData as string payloads; KouJingReault, WaterMeterResult, WaterMeterUseResult,
    /// WXOpenIDResult and RealTimeValue_yy inherit it.
    /// </summary>
    public class RevenueBaseInfo
    {
        public string MessageText;
        public bool State;
        public string Data;
        public string JsonData;
    }
    public class UserInfo
    {
        public string UserName;
        public string Password;
    }
    /// <summary>
    /// Billing interface settings: the login in param and one URL per call; param is created in the
    /// constructor.
    /// </summary>
    public class RevenueParamResult
    {
        public UserInfo param;

        public string url_GetToken;
        public string url_KoujingWHBList;
        public string url_SBZKList;
        public string url_ChaoBiaoSJLSBListByGSList;
        public string url_FP_DZListByGS;
        public string url_SBZK_KZBList;
        public string url_SendWXTempleMsg;
        public RevenueParamResult()
        {
            param = new UserInfo();
        }
    }
    public class KouJingReault : RevenueBaseInfo
    {
        public List<KouJingData> EntityList;
        public KouJingReault()
        {
            EntityList = new List<KouJingData>();
        }
    }

    public class KouJingData
    {
        public int ID;
        public int KouJing;
        public string YibiaoLXDM;
        public bool isDeleted;
    }

    /// <summary>
    /// One page of meter records; PageCacheEntity.RecordCount is a separately reported count, kept
    /// apart from EntityList.Count.
    /// </summary>
    public class WaterMeterResult : RevenueBaseInfo
    {
        public List<WaterMeterData> EntityList;
        public PageCacheEntity PageCacheEntity;

        public WaterMeterResult()
        {
            EntityList = new List<WaterMeterData>();
            PageCacheEntity = new PageCacheEntity();
        }
    }
    /// <summary>
    /// DangQianZhidu, DJ and ZXZB are doubles and ID and KJ are ints; everything else, the GPS
    /// coordinates included, is a string.
    /// </summary>
    public class WaterMeterData
    {
        public int ID;
        public string GS;
        public string BM;
        public string HM;
        public string MP;
        public string UIDTYPE;
        public int KJ;
        public string MI;
        public string SBLX;
        public string KeHuDaiBiao;
        public string HMJC;
        public string ChaoBiaoRQ;
        public double DangQianZhidu;
        public string GpsLongitude;
        public string GpsLatitude;
        public bool isDeleted;
        public string IsHB;
        public string LXDH;
        public string LXDH1;
        public string B2;
        public double DJ;
        public double ZXZB;
    }
    public class PageCacheEntity
    {
        public int RecordCount;
    }

    public class WaterMeterUseResult : RevenueBaseInfo
    {
        public List<WaterMeterUse> EntityList;
        public PageCacheEntity PageCacheEntity;

        public WaterMeterUseResult()
        {
            EntityList = new List<WaterMeterUse>();
            PageCacheEntity = new PageCacheEntity();
        }
    }
    public class WaterMeterUse
    {
        public string ChaoBiaoHM;
        public double Zhidu;
        public string ChaobiaoSJ;
        public string TongxinSJ;
        public string CreateDate;
        public double Yali;
        public string YibiaoZT;
        public string YichangZT;
    }

    /// <summary>
    /// Repeats MessageText and State instead of inheriting RevenueBaseInfo, since its Data is a
    /// typed list while RevenueBaseInfo.Data is a string.
    /// </summary>
    public class WaterMeterMonthUseResult
    {
        public string MessageText;
        public bool State;
        public List<WaterMeterMonthUse> Data;

        public WaterMeterMonthUseResult()
        {
            Data = new List<WaterMeterMonthUse>();
        }
    }
    public class WaterMeterMonthUse
    {
        public string GS;
        public double XZSL;
        public double XZJE;
        public string XZRQ;
        public string R1;//月份
        public string HM;
        public string MP;
        public int KJ;
    }

    /// <summary>
    /// 微信发送消息 每次调用前请获取最新的xml
    /// </summary>
    public class SendWXData
    {
        public string XiaoXiID;
        public string FaSongFS;
        public string FaSongFW;
        public string JieShouZheID;
        public string FaSongSJ;
        public string FaSongPCDM;
        public string ShenQingFSZ;
        public string TuiSongBT;
        public string TuiSongMS;
        public string TuiSongLX;
        public string JiHuaFSSJ;
        public string TuiSongZT;
        public string FaSongZT;
        public string FaSongSBSJ;
        public string TiShiSJ;
        public string TuiSongBZ;
        public string WeiXinMBDM;
        public string WeiXinGZHID;
        public string WeiXinGZHMC;
        public string XiangQingLink;//url?气表户名=氕&抄表时间=2017-05-24
        /// <summary>
        /// This field is typed string, so it holds text rather than an instance of the FaSongXML
        /// class below.
        /// </summary>
        public string FaSongXML;
    }
    /// <summary>
    /// Message, state, three keyword values and a remark for one push message.
    /// </summary>
    public class FaSongXML
    {
        public string Message;
        public string State;
        public string Keyword1_DATA;
        public string Keyword2_DATA;
        public string Keyword3_DATA;
        public string Remark;
    }
    /// <summary>
    /// Billing result listing WXOpenIDItem pairs, each linking a GS value to a WXOpenID string; the
    /// list starts empty.
    /// </summary>
    public class WXOpenIDResult : RevenueBaseInfo
    {
        public List<WXOpenIDItem> EntityList;
        public WXOpenIDResult()
        {
            EntityList = new List<WXOpenIDItem>();
        }
    }
    public class WXOpenIDItem
    {
        public string GS;
        public string WXOpenID;
    }
#endregion

    #region  网API接口_网API接口_通州区
    public class MonitorData
    { 
        /*
         * 数据填入数据表tb_SensorData
sensorID       传感器ID
state    -1   当前设备不能上传压力数据 
0   当前设备离线 
1    数据压力正常 
2   压力过低或者过高 
3   更换电池 
4   光线遮住 
5   探头被淹没 
6   超出量程 
7   波位被遮住 
8   泵边堵塞 
9   通讯中断（测点报失败问题）
10     电压不足  （没有满电）
101   遥信变位 
102    遥信故障 
103    对点失败 
104    低功耗 
         */
        public string sensorID;
        /// <summary>
        /// state is a string, so the codes listed above are held as text such as "-1" or "101".
        /// </summary>
        public string state;
    }

    /// <summary>
    /// Code is a string here, unlike the int Code of BaseInfo; Data starts as an empty list.
    /// </summary>
    public class RealTimeValueResult_tz
    {
        public string Code;
        public string Message;
        public List<RealTimeValue_tz> Data;

        public RealTimeValueResult_tz() {
            Data = new List<RealTimeValue_tz>();
        }
    }
    public class RealTimeValue_tz
    {
        public string TAGNAME;
        public string TIMESTAMP;
        public string VALUE;
    }
    public class MonParam
    {
        public string url_GetToken;
        public string url_GetStationType;
        public string url_GetStations;
        public string url_GetSensors;
        public string url_GetSensorRealTimeData;
        public string url_GetHistroyData;
        public Dictionary<string, string> headers;
        public string paramStr;
        /// <summary>
        /// The @ prefix is needed because params is a C# keyword; the field's name is still params.
        /// </summary>
        public Dictionary<string, string> @params;
        public MonParam() {
            headers = new Dictionary<string, string>();
            @params = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Generic envelope of the monitoring interface: Code and Sub_code report status with msg and
    /// Sub_msg, and Biz_data holds items of type T, for example MonStationItem; the list starts
    /// empty.
    /// </summary>
    public class BizDataResult<T>
    {
        public int Code; 
        public string msg;
        public int Sub_code;
        public string Sub_msg;
        public List<T> Biz_data;
        public BizDataResult() {
            Biz_data = new List<T>();
        }
    }

    public class MonStationTypeItem
    {
        public int fd_seq;
        public string fd_name;
        public int fd_num;
    }
    public class MonStationItem
    {
        public int fd_seq;
        public string fd_id;
        public string fd_name;
        public string  fd_alias;
        public string  fd_location;
        public int fd_montypeseq;
        public string fd_usestate;
        /// <summary>
        /// fd_x and fd_y are doubles, unlike the string coordinates in the other classes of this
        /// file.
        /// </summary>
        public double fd_x;
        public double fd_y;
    }

    public class MonSensorItem {
        public int fd_seq;
        public string fd_fldname;
        public string fd_name;
        public string  fd_alias;
    }
    
    /// <summary>
    /// One current value: MonSeq and TgtSeq identify it, TgtValue is the number, TgtFlag a flag
    /// code, TgtUnit the unit and TgtFldName the field name.
    /// </summary>
    public class MonSensorRealDataItem {
        public int  MonSeq;
        public int TgtSeq;
        public double TgtValue;
        public int TgtFlag;
        public string TgtUnit;
        public string  TgtFldName;
    }

    /// <summary>
    /// Same status fields as BizDataResult, but Biz_data is a single string, so the history payload
    /// is kept as raw text.
    /// </summary>
    public class BizDataHistoryResult
    {
        public int Code;
        public string msg;
        public int Sub_code;
        public string Sub_msg;

        public string Biz_data;
    }

    /// <summary>
    /// Each row maps string keys to string values, so rows are not bound to a fixed set of columns.
    /// </summary>
    public class MonHistoryData {
         public List< Dictionary< string,string> > Rows ;
         public MonHistoryData() {
             Rows = new List<Dictionary<string, string>>();
         }
    } 

    public class ArrTgtInfoResult {
        public List<ArrTgtInfoItem> ArrTgtInfo;
        public ArrTgtInfoResult() {
            ArrTgtInfo = new List<ArrTgtInfoItem>();
        }
    }

    public class ArrTgtInfoItem {
        public int MonSeq;
        /// <summary>
        /// TgtSeq is a string here but an int in MonSensorRealDataItem.
        /// </summary>
        public string TgtSeq;
    }
     /// <summary>
     /// History query: start date, end date and TimeSplit as strings, plus one MonTgtArrItem per
     /// monitored object; the list starts empty.
     /// </summary>
     public class HistoryParam {
        public string    SDate;
        public string    EDate;
        public string    TimeSplit;
       public   List<MonTgtArrItem >    MonTgtArr ;    
       public HistoryParam() {
           MonTgtArr = new List<MonTgtArrItem>();
       }
    }

    public class MonTgtArrItem
    {
        public string MonSeq;
        /// <summary>
        /// FldNames is a single string, not a list, so several names have to share this one field.
        /// </summary>
        public string FldNames;

        public string sensorIDs;
    }


    /// <summary>
    /// Flow reading rows per station, held under Table, which is created empty.
    /// </summary>
    public class TableData
    {
        public List<TableItem> Table;

        public TableData() {
            Table = new List<TableItem>();
        }
    }
    public class TableItem
    {
        public string StationName;
        public string GPRSNo;
        public string DataTime;
        public string InstantFlow;
        public string TotalFlowF;
        public string TotalFlowR;
    }
    #endregion


    #region OneNET设备
    /// <summary>
    /// Status part of the device interface: errno is the number and error the text; SensorResult
    /// and DataFlowResult inherit it.
    /// </summary>
    public class SensorErr
    {
        public int errno;
        public string error;//OK
    }
    public class SensorResult : SensorErr
    {
        public SensorData data;

        public SensorResult()
        {
            data = new SensorData();
        }
    }
    public class SensorData
    {
        public string protocol;//"OneNET_NB"
        /// <summary>
        /// The @ prefix lets the field be named private, which is a C# keyword.
        /// </summary>
        public Boolean @private;//false
        public string create_time;//"2017-07-15 02:39:30"
        public string act_time;//"2018-03-22 06:54:40"
        public List<Sensorkeys> keys;
        public bool online;//true
        public string id;//"505155579"
        public SensorauthInfo auth_info;
        public string last_ct;//"2018-03-27 18:42:39"
        public List<datastream> datastreams;
        public string title;//"户表_012012"

        public SensorData()
        {
            keys = new List<Sensorkeys>();
            auth_info = new SensorauthInfo();
            datastreams = new List<datastream>();
        }
    }
    public class Sensorkeys
    {
        public string title;
        public string key;
    }
    public class SensorauthInfo
    {
        public string SYS;
    }
    public class datastream
    {
        public string id;//"105"
        public string create_time;//"2017-07-17 15:02:16"
        public string unit;//""
        public string unit_symbol;
        public string uuid;//""
    }

    public class DataFlowResult:SensorErr
    {
        public DataFlow data;

        public DataFlowResult()
        {
            data = new DataFlow();
        }
    }

    /// <summary>
    /// Latest value of one datastream; current_value is a string, as are both times.
    /// </summary>
    public class DataFlow
    {
        public string update_at;//"2018-03-22 06:54:40"
        public string id;//105
        public string create_time;//"2017-07-17 15:02:16"
        public string current_value;///"4140179"
    }
    #endregion

    #region 上海闵行

    /// <summary>
    /// Token result: a status plus content, whose token field holds the token; content is created
    /// in the constructor.
    /// </summary>
    public class HZResponse
    {
        public string status;
        public YYContent content;
        public HZResponse()
        {
            this.content = new YYContent();
        }
    }
    public class YYContent
    {
        public string token;
    }

    /// <summary>
    /// Settings for that interface: one URL per call and a login in param, the same param class
    /// that ParamResult uses.
    /// </summary>
    public class HZParam
    {
        public string url_getToken;
        public string url_readPartitionInfo;
        public string url_consoleGisMapPointInfo;
        public string url_consoleGisMapRealDate;
        public string url_readPartitionTree;
        public string url_readpmusum;
        public string url_interval;
        public string url_singleHistory;
        public  string  url_history;   
        public param param;
        public HZParam()
        {
            param = new param();
        }
    }
    #endregion


    #region  成都郫县

    /// <summary>
    /// Result with the BaseInfo status and rows at Response.data.rows; each level and the list are
    /// created by the constructors.
    /// </summary>
    public class CZResult:BaseInfo 
    {
        public CZResponse Response;
        public CZResult() {
            Response = new CZResponse();
        }
    }

    public class CZResponse
    {
        public CZData data;
        public CZResponse() {
            data = new CZData();
        }
    }
    public class CZData
    {
        public List<RowData> rows;
        public CZData() {
            rows = new List<RowData>();
        }

    }
    #endregion

}
