/*
 * Declares plain data-holder types: result envelopes, grouped lists of reading values, per-station
 * statistics, event records and vehicle location records. None of the types call one another; the
 * only logic is a few sum() and calculate() methods. Each of these fills a derived field from
 * other fields on the same object and returns that object, so it can be chained after
 * construction. Most collection fields are created empty in a constructor or initializer, so items
 * can be added without null checks, but records, locs and a few data fields start null. In
 * [DataContract] types only [DataMember] fields take part in data contract serialization, and
 * where an Order is given it fixes the element order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    #region 水厂人员相关结果
    /// <summary>
    /// success starts false and message null, so a result that is never filled in reads as a
    /// failure. renyuan is an empty list rather than null, so callers can iterate it even on
    /// failure.
    /// </summary>
    public class GetShuichangAllRenyuanResult
    {
        public bool success = false;
        public string message = null;
        public List<string> renyuan = new List<string>();
    }
    /// <summary>
    /// Uses the same success and message defaults as the class above. banZuCode stays null unless
    /// set, so an unsuccessful result carries no code.
    /// </summary>
    public class SetShuichangDangbanRenyuanResult
    {
        public bool success = false;
        public string message = null;
        public string banZuCode = null;
    }
    public class GetSCSCListResultItem
    {
        /// <summary>
        /// The parameters come as (name, id) while the fields are listed id first. For example, new
        /// GetSCSCListResultItem("A", "7") gives stationName "A" and stationId "7", so swapping the
        /// arguments silently swaps the values.
        /// </summary>
        public GetSCSCListResultItem(string name, string id)
        {
            stationId = id;
            stationName = name;
        }
        public string stationId = null;
        public string stationName = null;
    }
    #endregion

    /// <summary>
    /// Holds the same score columns as JingsaiData but as strings, plus ID and filePath. The two
    /// types define no conversion between them, so non-numeric text is kept as is here and any
    /// parse to int falls to the caller.
    /// </summary>
    public class JingsaiDataItem
    {
        public int ID;
        public string departName;
        public string name;
        public string theory;//理论学习
        public string practice;//实际操作
        public string dailySkills;//日常技能
        public string postQuality;//岗位素质
        public string comprehensiveEvaluation;//综合素质
        public string score;//总分
        public string filePath;
        public string date;
    }
    /// <summary>
    /// Holds the scores as integers. score is a plain field and is not computed from theory,
    /// practice, dailySkills, postQuality and comprehensiveEvaluation, so it can disagree with
    /// their sum unless whoever fills it keeps them in step.
    /// </summary>
    public class JingsaiData
    {
        public string departName;
        public string name;
        public int theory;//理论学习
        public int practice;//实际操作
        public int dailySkills;//日常技能
        public int postQuality;//岗位素质
        public int comprehensiveEvaluation;//综合素质
        public int score;//总分
        public string date;
    }








    public class RealDataInfo
    {
        /// <summary>
        /// Creates all ten lists up front, so a fresh instance has empty collections rather than
        /// nulls and items can be added to any group directly.
        /// </summary>
        public RealDataInfo()
        {
            bjys = new List<FactoryCommonValueItem>();
            bjcs = new List<FactoryCommonValueItem>();
            ltsensor = new List<FactoryCommonValueItem>();
            htsensor = new List<FactoryCommonValueItem>();
            bjpump = new List<PumpItem1>();
            ltpump = new List<PumpItem2>();
            htpump = new List<PumpItem2>();
            flow = new List<FlowItem>();
            booster = new List<BoosterItemNew>();
            facbooster = new List<FacboosterItem>();
        }

        /// <summary>
        /// bjys, bjcs, ltsensor and htsensor share one item type. The pump groups use PumpItem1 for
        /// bjpump but PumpItem2 for ltpump and htpump, so bjpump entries carry five value lists and
        /// the other two carry six.
        /// </summary>
        public List<FactoryCommonValueItem> bjys;
        public List<FactoryCommonValueItem> bjcs;
        public List<FactoryCommonValueItem> ltsensor;
        public List<FactoryCommonValueItem> htsensor;
        public List<PumpItem1> bjpump;
        public List<PumpItem2> ltpump;
        public List<PumpItem2> htpump;
        public List<FlowItem> flow;
        public List<BoosterItemNew> booster;
        public List<FacboosterItem> facbooster;
    }

    public class FactoryCommonValueItem
    {
        /// <summary>
        /// Both value lists start empty; s1 and s2 stay null until set.
        /// </summary>
        public FactoryCommonValueItem()
        {
            v1 = new List<CommonValueItem>();
            v2 = new List<CommonValueItem>();
        }
        public string s1;
        public List<CommonValueItem> v1;
        public string s2;
        public List<CommonValueItem> v2;
    }

    public class PumpItem1
    {
        /// <summary>
        /// Has five value lists, one fewer than PumpItem2, so code moving data between the two
        /// types must drop or supply v6.
        /// </summary>
        public PumpItem1()
        {
            v1 = new List<CommonValueItem>();
            v2 = new List<CommonValueItem>();
            v3 = new List<CommonValueItem>();
            v4 = new List<CommonValueItem>();
            v5 = new List<CommonValueItem>();
        }
        public string s1;
        public List<CommonValueItem> v1;
        public List<CommonValueItem> v2;
        public List<CommonValueItem> v3;
        public List<CommonValueItem> v4;
        public List<CommonValueItem> v5;
    }

    public class PumpItem2
    {
        /// <summary>
        /// Matches PumpItem1 except for the extra v6 list; all six lists start empty.
        /// </summary>
        public PumpItem2()
        {
            v1 = new List<CommonValueItem>();
            v2 = new List<CommonValueItem>();
            v3 = new List<CommonValueItem>();
            v4 = new List<CommonValueItem>();
            v5 = new List<CommonValueItem>();
            v6 = new List<CommonValueItem>();
        }
        public string s1;
        public List<CommonValueItem> v1;
        public List<CommonValueItem> v2;
        public List<CommonValueItem> v3;
        public List<CommonValueItem> v4;
        public List<CommonValueItem> v5;
        public List<CommonValueItem> v6;
    }

    public class FlowItem
    {
        /// <summary>
        /// Only v2, v3 and v4 exist and are created. There is no v1, so s1 stands without a list
        /// while s2 to s4 each sit beside the list with the same number.
        /// </summary>
        public FlowItem()
        {
            v2 = new List<CommonValueItem>();
            v3 = new List<CommonValueItem>();
            v4 = new List<CommonValueItem>();
        }
        public string s1;//1#
        public string s2;//瞬时
        public List<CommonValueItem> v2;
        public string s3;//累计
        public List<CommonValueItem> v3;
        public string s4;//出厂压力
        public List<CommonValueItem> v4;
    }
    public class BoosterItemNew
    {
        /// <summary>
        /// Creates four groups, each made of a string s1 to s4 with lists v1 to v4 and c1 to c4.
        /// The strings stay null and the eight lists start empty.
        /// </summary>
        public BoosterItemNew()
        {
            v1 = new List<CommonValueItem>();
            c1 = new List<CommonValueItem>();
            v2 = new List<CommonValueItem>();
            c2 = new List<CommonValueItem>();
            v3 = new List<CommonValueItem>();
            c3 = new List<CommonValueItem>();
            v4 = new List<CommonValueItem>();
            c4 = new List<CommonValueItem>();
        }
        public string s1;//1#
        public List<CommonValueItem> v1;
        public List<CommonValueItem> c1;

        public string s2;
        public List<CommonValueItem> v2;
        public List<CommonValueItem> c2;

        public string s3;
        public List<CommonValueItem> v3;
        public List<CommonValueItem> c3;

        public string s4;
        public List<CommonValueItem> v4;
        public List<CommonValueItem> c4;
    }
    public class FacboosterItem
    {
        /// <summary>
        /// Creates six v/c list pairs, all twelve empty. Unlike BoosterItemNew, there are no string
        /// fields beside them.
        /// </summary>
        public FacboosterItem()
        {
            v1 = new List<CommonValueItem>();
            c1 = new List<CommonValueItem>();
            v2 = new List<CommonValueItem>();
            c2 = new List<CommonValueItem>();
            v3 = new List<CommonValueItem>();
            c3 = new List<CommonValueItem>();
            v4 = new List<CommonValueItem>();
            c4 = new List<CommonValueItem>();
            v5 = new List<CommonValueItem>();
            c5 = new List<CommonValueItem>();
            v6 = new List<CommonValueItem>();
            c6 = new List<CommonValueItem>();
        }
        public List<CommonValueItem> v1;
        public List<CommonValueItem> c1;

        public List<CommonValueItem> v2;
        public List<CommonValueItem> c2;

        public List<CommonValueItem> v3;
        public List<CommonValueItem> c3;

        public List<CommonValueItem> v4;
        public List<CommonValueItem> c4;

        public List<CommonValueItem> v5;
        public List<CommonValueItem> c5;

        public List<CommonValueItem> v6;
        public List<CommonValueItem> c6;

    }


    /// <summary>
    /// 水位预报统一返回值
    /// </summary>
    public class WaterLevelForecastResult
    {
        /// <summary>
        /// success defaults to false, so a result left unfilled reads as a failure.
        /// </summary>
        public bool success;
        public string msg;
        /// <summary>
        /// Both lists are declared in one statement, but each gets its own empty instance, so
        /// current and forecast never share a list.
        /// </summary>
        public List<WaterLevelForecastItem> current = new List<WaterLevelForecastItem>(), forecast = new List<WaterLevelForecastItem>();
    }
    /// <summary>
    /// 水位预报项
    /// </summary>
    public class WaterLevelForecastItem
    {
        /// <summary>
        /// time is kept as text and value as a double; no format for time is enforced here.
        /// </summary>
        public string time;
        public double value;
    }
    /// <summary>
    /// 水量统计
    /// </summary>
    public class WaterProduceResultItem
    {
        /// <summary>
        /// unit starts as "t", both identifiers start null and data starts empty.
        /// </summary>
        public string stationID = null, stationName = null, unit = "t";
        public List<ProduceItem> data = new List<ProduceItem>();
    }
    public class ProduceItem
    {
        public string time;
        public double value;
    }
    /// <summary>
    /// 产量上报信息
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class ProduceRecord
    {
        /// <summary>
        /// Order fixes the element order in data contract serialization, so renumbering these
        /// values changes the order of elements in the output.
        /// </summary>
        [DataMember(Order = 0)]
        public long id;
        [DataMember(Order = 1)]
        public string fileName;
        [DataMember(Order = 2)]
        public string reporter;
        [DataMember(Order = 3)]
        public string department;
        [DataMember(Order = 4)]
        public string reportTime;
        [DataMember(Order = 5)]
        public string type;
        [DataMember(Order = 6)]
        public string factory;
    }
    /// <summary>
    /// 产量记录查询结果
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class ProduceRecordResult : OperResult
    {
        /// <summary>
        /// records starts null rather than empty, so callers must check it before enumerating. Data
        /// contracts serialize base class members before derived ones, so whatever OperResult
        /// contributes comes ahead of records and total.
        /// </summary>
        [DataMember(Order = 2)]
        public List<ProduceRecord> records = null;
        /// <summary>
        /// total is set independently of records, so it need not equal records.Count.
        /// </summary>
        [DataMember(Order = 3)]
        public int total;
    }
    public class LoginResult
    {
        /// <summary>
        /// LoginResult, CollectionStateResult and ListResult repeat the same result, msg, iD and
        /// error strings and differ only in the type of data, which starts null in each.
        /// </summary>
        public LoginData data;
        public string result;
        public string msg;
        public string iD;
        public string error;
    }

    public class LoginData
    {
        public LoginResultLoginInfo loginInfo;
    }

    public class LoginResultLoginInfo
    {
        /// <summary>
        /// userID and token keep their defaults, 0 and null, until assigned.
        /// </summary>
        public int userID;
        public string token;
    }

    public class CollectionStateResult
    {
        public CollectionStateData data;
        public string result;
        public string msg;
        public string iD;
        public string error;
    }

    public class CollectionStateData
    {
        public int alarm;
        public int normal;
    }
    public class ListResult
    {
        public ListData data;
        public string result;
        public string msg;
        public string iD;
        public string error;
    }

    public class ListData
    {
        public int total;
        /// <summary>
        /// viewData has no initializer, so unlike most lists here it is null until assigned.
        /// </summary>
        public List<ListViewDataItem> viewData;
    }
    public class ListViewDataItem
    {
        public int deviceID;
        public string deviceName;
        public string assetNo;
        public string addr;
        public int alarmState;
        /// <summary>
        /// Coordinates are doubles here, and alarmState is an int, unlike the text alarmState of
        /// CommonValueItemNew.
        /// </summary>
        public double pointX;
        public double pointY;
    }

    /// <summary>
    /// 通用返回结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// 操作结果是否成功
        /// </summary>
        public bool success = true;
        /// <summary>
        /// 查询到的数据
        /// </summary>
        public List<T> data = new List<T>();
        /// <summary>
        /// 操作过程中的消息
        /// </summary>
        public string message = string.Empty;
        /// <summary>
        /// 记录总数是多少
        /// </summary>
        public int total = 0;
    }

    /// <summary>
    /// 用户的水表信息
    /// </summary>
    public class MeterInfo
    {
        public string stationId;//站点（所属公司）
        public string userId;//客户户号
        public string type;//用水性质
        public string areaName;//所用街道
        public string userName;//用户名称
        public string phoneNumber;//联系电话
        public string caliber;//水表口径
    }

    /// <summary>
    /// 当日供水量，售水量以及终端状态统计
    /// </summary>
    public class DailyData
    {
        /// <summary>
        /// All four values are strings, so this type does not sum or compare them numerically.
        /// </summary>
        public string stationName, gsl, hdl, dh;
    }

    /// <summary>
    /// 服务中心数据类
    /// </summary>
    public class FuWuEventRes
    {
        /// <summary>
        /// The envelope carries both an int code and a bool success. data has no initializer and
        /// stays null until assigned.
        /// </summary>
        public int code;
        public bool success;
        public string msg;
        public List<FuWuEventData> data;
    }
    public class FuWuEventData
    {
        /// <summary>
        /// Every field is a string declared in one statement, including the times and the
        /// coordinate position. Turning them into dates or numbers is left to whoever reads them.
        /// </summary>
        public string 上报站点, 上报时间, 投诉地址, 处理信息, 手机号码, 事件名称, 投诉处理时间, 投诉内容, 处理方式, 事件类型, 投诉人姓名, 处理结果, 处理人员, 投诉来源, 投诉小区, 上报人部门, 现场图片, 处理站点, 上报人名称, 坐标位置;
    }
    public class MonthDatas
    {
        /// <summary>
        /// year, month and count are plain ints; month is not range-checked.
        /// </summary>
        public int year;
        public int month, count;
    }
    public class TypeCounts
    {
        public string name;
        public int count, year;
    }
    public class EventData
    {
        /// <summary>
        /// All four fields are strings and start null.
        /// </summary>
        public string tsAddress, XY, typename, time;
    }

    public class CommonValueItemNew
    {
        public string stationID;//站点ID
        public string stationName;//站点名称
        public string sensorID;
        public string sensorName;
        public string lastValue;//上次值
        public string lastTime;//上次时间
        public string style;//策略：历史值或者实时值，如果柜中没有，则为缓冲区中
        public string format;//值的格式：如浮点型，整数，开关
        public string unit;
        /// <summary>
        /// alarmState defaults to 正常 and Comment to an empty string, so both are non-null even
        /// after the parameterless constructor.
        /// </summary>
        public string alarmState = "正常";
        public string Comment = "";

        /// <summary>
        /// Leaves every field except alarmState and Comment at null.
        /// </summary>
        public CommonValueItemNew() { }

        /// <summary>
        /// Sets five fields; stationID, sensorName, lastValue and lastTime stay null until
        /// assigned.
        /// </summary>
        public CommonValueItemNew(string stationName, string sensorID, string style, string format, string unit)
        {
            this.stationName = stationName;
            this.sensorID = sensorID;
            this.style = style;
            this.format = format;
            this.unit = unit;
        }
    }
    public class MeterReader
    {
        /// <summary>
        /// Pre-creates select, so a new wrapper never holds a null item. UsersToRead, ReadInfo,
        /// UserChangeCount, NewUserInfo, UserChangeInfo and MeterJobInfo repeat this pattern.
        /// </summary>
        public MeterReader()
        {
            select = new MeterReaderItem();
        }

        public MeterReaderItem select;
    }

    public class MeterReaderItem
    {
        /// <summary>
        /// All four fields are strings, including the staff number and the contact number.
        /// </summary>
        public string 员工号, 姓名, 站点, 联系方式;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class MeterReaderJSON
    {
        /// <summary>
        /// Unlike the string fields of MeterReaderItem, id is an int.
        /// </summary>
        [DataMember]
        public int id;
        [DataMember]
        public string name, depart, phone;
    }
    public class UsersToRead
    {
        public UsersToRead()
        {
            select = new UsersToReadItem();
        }
        public UsersToReadItem select;
    }
    public class UsersToReadItem
    {
        public string 户号;
    }
    public class ReadInfo
    {
        public ReadInfo()
        {
            select = new ReadInfoItem();
        }
        public ReadInfoItem select;
    }
    public class ReadInfoItem
    {
        /// <summary>
        /// Both values are strings, so 本次抄码 is not checked to be numeric here.
        /// </summary>
        public string 户号;
        public string 本次抄码;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class ReadInfoJSON
    {
        [DataMember]
        public int id;
        [DataMember]
        public string address;
        [DataMember]
        public bool isRead;
        /// <summary>
        /// meterNum is an int, while x and y are doubles declared together.
        /// </summary>
        [DataMember]
        public int meterNum;
        [DataMember]
        public double x, y;
    }
    public class UserChangeCount
    {
        public UserChangeCount()
        {
            select = new UserChangeItem();
        }
        public UserChangeItem select;
    }
    public class UserChangeItem
    {
        /// <summary>
        /// Unlike the other select item types, the three totals here are ints rather than strings.
        /// </summary>
        public string 站点;
        public string 业务名称;
        public int 业务总数;
        public int 在办总数;
        public int 已完结总数;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class UserChangeCountJSON
    {
        [DataMember]
        public string station, ywmc;
        [DataMember]
        public int zbzs, bjzs, ywzs;
    }
    public class NewUserInfo
    {
        public NewUserInfo()
        {
            select = new NewUserInfoItem();
        }
        public NewUserInfoItem select;
    }
    public class NewUserInfoItem
    {
        /// <summary>
        /// Each stage count is held as a string, while NewUserInfoJSON holds ints; these types
        /// define no conversion between them.
        /// </summary>
        public string 站点;
        public string 用户资料受理;
        public string 现场勘查设计;
        public string 编制工程预算;
        public string 业务收费;
        public string 编制工程结算;
        public string 竣工验收;
        public string 立户;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class NewUserInfoJSON
    {
        [DataMember]
        public string station;
        [DataMember]
        public int yhzlsl, xckcsj, bzgcys, ywsf, bzgcjs, jgys, lh, total;
        /// <summary>
        /// Writes the sum of all seven counts into total and returns the same object, so the call
        /// can be chained. For example, yhzlsl 1, xckcsj 2, bzgcys 3, ywsf 4, bzgcjs 5, jgys 6 and
        /// lh 7 give total 28. Until it is called, or after a count changes without a new call,
        /// total keeps its old value.
        /// </summary>
        public NewUserInfoJSON sum()
        {
            total = yhzlsl + ywsf + xckcsj + bzgcjs + bzgcys + jgys + lh;
            return this;
        }
    }
    public class UserChangeInfo
    {
        public UserChangeInfo()
        {
            select = new UserChangeInfoItem();
        }
        public UserChangeInfoItem select;
    }
    public class UserChangeInfoItem
    {
        /// <summary>
        /// Counts are held as strings, as in the other select items apart from UserChangeItem.
        /// </summary>
        public string 站点;
        public string 开户数量;
        public string 销户数量;
        public string 改名数量;
        public string 过户数量;
        public string 用水性质变更数量;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class UserChangeInfoJSON
    {
        [DataMember]
        public string station;
        [DataMember]
        public int kh, xh, gm, gh, xzbg, total;
        /// <summary>
        /// Adds the five change counts into total and returns this. For example, kh 10, xh 2, gm 1,
        /// gh 3 and xzbg 4 give 20. total is stale until the method is called again after any count
        /// changes.
        /// </summary>
        public UserChangeInfoJSON sum()
        {
            total = kh + xh + gm + xzbg + gh;
            return this;
        }
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class GXCInfo
    {
        [DataMember]
        public string area;
        [DataMember]
        public double gsl, sfsl, cesl, gxc;

        /// <summary>
        /// Sets gxc to cesl divided by gsl, or to 0 when gsl is zero or negative, which avoids a
        /// division by zero. For example, gsl 200 and cesl 30 give 0.15. The result is a fraction
        /// rather than a percentage, and sfsl plays no part.
        /// </summary>
        public GXCInfo calculate()
        {
            this.gxc = this.gsl > 0 ? this.cesl / this.gsl : 0;
            return this;
        }
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class WaterUsageType
    {
        /// <summary>
        /// 用水性质
        /// </summary>
        [DataMember]
        public string type;
        /// <summary>
        /// 片区
        /// </summary>
        [DataMember]
        public string area;
        /// <summary>
        /// 用水量
        /// </summary>
        [DataMember]
        public double useage;
    }
    /// <summary>
    /// 抄表进度
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class MeterReadProgress
    {
        /// <summary>
        /// readRate is a stored value, not derived here from planNum and readNum.
        /// </summary>
        [DataMember]
        public string id, name;
        [DataMember]
        public int planNum;
        [DataMember]
        public int readNum;
        [DataMember]
        public int recheckNum;
        [DataMember]
        public double readRate;
        [DataMember]
        public string area;
        /// <summary>
        /// correctRate and recheckRate start at 100 for objects built with new. Data contract
        /// deserialization does not run field initializers, so a value missing from the input stays
        /// 0 there.
        /// </summary>
        [DataMember]
        public double correctRate = 100;
        [DataMember]
        public double recheckRate = 100;
    }
    /// <summary>
    /// 待复核的表计信息
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class RecheckInfo
    {
        [DataMember]
        public int id;
        [DataMember]
        public string name;
        [DataMember]
        public string address;
        [DataMember]
        public int meterId;
    }
    /// <summary>
    /// 片区抄表情况
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class AreaReadInfo
    {
        [DataMember]
        public string area;
        [DataMember]
        public int planNum;
        [DataMember]
        public int readNum;
        /// <summary>
        /// readRate is a stored double, not computed from planNum and readNum.
        /// </summary>
        [DataMember]
        public double readRate;
        [DataMember]
        public double readWater;
    }
    /// <summary>
    /// 片区收费情况
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class AreaChargeInfo
    {
        [DataMember]
        public string area;
        [DataMember]
        public double planCharge;
        [DataMember]
        public double actualCharge;
        /// <summary>
        /// chargeRate is stored, not derived from planCharge and actualCharge.
        /// </summary>
        [DataMember]
        public double chargeRate;
    }
    /// <summary>
    /// 地图上的水表信息
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class WaterUser
    {
        //水表编号
        [DataMember]
        public int id;
        //用户名称
        [DataMember]
        public string name;
        //安装地址
        [DataMember]
        public string address;
        //对应哪个抄表区域
        [DataMember]
        public string area;
        //用水类型
        [DataMember]
        public string useType;
        //抄表机制
        [DataMember]
        public string readType;
        //是否有欠费
        [DataMember]
        public bool arrears;
        //最近一个月的用水量
        [DataMember]
        public int lastMonthUsage;
        //近期用量变化率：与以往差出的百分比
        [DataMember]
        public double changeRate;
    }
    /// <summary>
    /// 水表用水量（天为单位）
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class WaterUserUsage
    {
        //抄表日期
        [DataMember]
        public string date;
        //抄表时积累的用水量
        [DataMember]
        public int usage;
        //用量变化率，与前一天的用水量进行比较
        [DataMember]
        public double changeRate;
    }
    /// <summary>
    /// 月度账单时需要的内容
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class WaterUserCharge
    {
        //账单月份
        [DataMember]
        public string date;
        //账单对应的的抄表区域
        [DataMember]
        public int area;
        //水费
        [DataMember]
        public int charge;
        //总用水量
        [DataMember]
        public int usage;
        //是否有欠费
        [DataMember]
        public bool arrears;
    }

    public class MeterJobInfo
    {
        public MeterJobInfo()
        {
            select = new MeterJobInfoItem();
        }
        public MeterJobInfoItem select;
    }
    public class MeterJobInfoItem
    {
        /// <summary>
        /// Each business type has a 总数 and 已办 pair, both held as strings.
        /// </summary>
        public string 站点;
        public string 停水业务_总数;
        public string 停水业务_已办;
        public string 换表业务_总数;
        public string 换表业务_已办;
        public string 水费核实_总数;
        public string 水费核实_已办;
        public string 故障上报_总数;
        public string 故障上报_已办;
        public string 其他工作_总数;
        public string 其他工作_已办;
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class MeterJobInfoJSON
    {
        [DataMember]
        public string station;
        [DataMember]
        public int tsyw_zs, tsyw_yb, hbyw_zs, hbyw_yb, sfhs_zs, sfhs_yb, gzsb_zs, gzsb_yb, qtgz_zs, qtgz_yb, total_zs, total_yb;
        /// <summary>
        /// Sums the five _zs fields into total_zs and the five _yb fields into total_yb, then
        /// returns this. For example, zs values 1, 2, 3, 4 and 5 give total_zs 15. The two totals
        /// are computed independently, and nothing checks that a _yb count stays within its _zs
        /// count.
        /// </summary>
        public MeterJobInfoJSON sum()
        {
            total_zs = tsyw_zs + hbyw_zs + sfhs_zs + gzsb_zs + qtgz_zs;
            total_yb = tsyw_yb + hbyw_yb + sfhs_yb + gzsb_yb + qtgz_yb;
            return this;
        }
    }
    /// <summary>
    /// 欠费用户
    /// </summary>
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class UnChargeUserPageInfo
    {
        /// <summary>
        /// For objects built with new, total starts at 0 and userInfos empty. total is not tied to
        /// userInfos.Count.
        /// </summary>
        [DataMember]
        public int total = 0;
        [DataMember]
        public List<UnChargeUserInfo> userInfos = new List<UnChargeUserInfo>();
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class UnChargeUserInfo
    {
        [DataMember]
        public int id;//户号
        [DataMember]
        public string name;//户名
        [DataMember]
        public string address;//用户地址
        [DataMember]
        public string usetype;//用水性质
        [DataMember]
        public double currentUsage;//当月用水量
        [DataMember]
        public double lastUsage;//上月用水量
        [DataMember]
        public double changeRate;//变化率（百分比）
        [DataMember]
        public bool isCharge;//是否已经处理欠费
        [DataMember]
        public double x;
        [DataMember]
        public double y;

        /// <summary>
        /// Sets changeRate to (currentUsage - lastUsage) / lastUsage, or to 0 when lastUsage is
        /// zero or negative. For example, current 150 and last 100 give 0.5, and current 80 and
        /// last 100 give -0.2. The value is a fraction, so 0.5 stands for a 50 percent rise, and a
        /// drop gives a negative number.
        /// </summary>
        public UnChargeUserInfo calculate()
        {
            this.changeRate = lastUsage > 0 ? ((currentUsage - lastUsage) / lastUsage) : 0;
            return this;
        }
    }
    [DataContract(Namespace = "http://www.civ-platform.example/civ")]
    public class UnChargeUserStatistic
    {
        [DataMember]
        public string station;
        [DataMember]
        public int unchargeUser;
        [DataMember]
        public double unchangeUserRate;
        [DataMember]
        public string readerName;
        [DataMember]
        public int wateroffUser;
        [DataMember]
        public int wateronUser;
    }


    //结果
    public class RealtimeClassRaltaVia
    {
        /// <summary>
        /// Creates data empty, so a new result has a list to add to; version and success keep their
        /// defaults.
        /// </summary>
        public RealtimeClassRaltaVia() { data = new List<RealtimeClassItemRaltaVia>();}
        public int version;
        public bool success;
        public List<RealtimeClassItemRaltaVia> data;
    }
    //具体信息
    public class RealtimeClassItemRaltaVia
    {
        public int id;
        public string name;
        public string mobile;
        /// <summary>
        /// recvtime and gpstime are longs; this type does not define their unit or epoch.
        /// </summary>
        public long recvtime;
        public long gpstime;
        public double lat;
        public double lng;
        public string state;
        public double speed;
        /// <summary>
        /// direct is a double here but an int in RealtimeClassLocsValtaTo. Copying from this type
        /// to that one needs an explicit cast, while the reverse converts implicitly.
        /// </summary>
        public double direct;
        public string info;
    }
    
    //具体信息
    public class RealtimeClassUserValtaTo
    {
        public int version;
        public bool success;
        public int uid;
        public string uKey;
    }
    public class ServiceCarInfo
    {
        /// <summary>
        /// All six values are plain strings with no defaults, so each is null until assigned.
        /// </summary>
        public string url;
        public string loginSystem;
        public string loadVehicles;
        public string loadLocation;
        public string loadHistory;
        public string loadLocationBatch;
    }
    public class ResponseResult
    {
        /// <summary>
        /// success starts false and errorType starts null.
        /// </summary>
        public bool success = false;
        public string errorType;
    }
    public class RealtimeClassCarValtaTo
    {
        public int version;
        public bool success;
        public int vid;
        public string vKey;
    }
    public class RealtimeClassGroupsValtaTo
    {
        /// <summary>
        /// groups starts empty, and each RealtimeClassGroupValtaTo creates its own empty vehicles
        /// list. A nested walk over groups and vehicles therefore needs no null checks on objects
        /// built with new.
        /// </summary>
        public RealtimeClassGroupsValtaTo(){groups = new List<RealtimeClassGroupValtaTo>();}
        public int version;
        public bool success;
        public List<RealtimeClassGroupValtaTo> groups;
    }
    public class RealtimeClassGroupValtaTo 
    {
        public RealtimeClassGroupValtaTo(){vehicles = new List<RealtimeClassVehiclesValtaTo>();}
        public int id;
        public string name;
        public List<RealtimeClassVehiclesValtaTo> vehicles;
    }
    public class RealtimeClassVehiclesValtaTo 
    {
        public int id;
        public string name;
        public string vKey;
    }
    public class RealtimeClassNLocationValtaTo
    {
        public int version;
        public bool success;
        /// <summary>
        /// locs has no initializer and the class has no constructor, so unlike the other lists in
        /// this family it is null until assigned.
        /// </summary>
        public List<RealtimeClassLocsValtaTo> locs;
    }
    public class RealtimeClassLocsValtaTo
    {
        public int id;
        public string name;
        public long recvtime;
        public long gpstime;
        public double lat;
        public double lng;
        public string state;
        public double speed;
        /// <summary>
        /// direct is an int here, unlike the double in RealtimeClassItemRaltaVia.
        /// </summary>
        public int direct;
        public string info;
    }
    public class TrailClassValtaTo
    {
        /// <summary>
        /// history starts empty on construction, while version and success keep their defaults.
        /// </summary>
        public TrailClassValtaTo(){history = new List<TrailClassValtaToItem>(); }
        public int version;
        public bool success;
        public List<TrailClassValtaToItem> history;
    }
}
