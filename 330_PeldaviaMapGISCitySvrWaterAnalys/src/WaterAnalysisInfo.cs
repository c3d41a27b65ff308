/*
 * Defines the serializable request and result types for a water-analysis service, plus one helper
 * that reads a single setting from an XML data-source file. GetInfoItem builds the file and schema
 * paths, checks the file against the schema, and then scans only the first DataSource element for
 * a child whose local name matches the key. Most result types pair a success flag and a message
 * with a payload: their constructors start as failure with an empty message and pre-create the
 * payload collections. Callers can therefore add items at once and only need to set the flag when
 * the work succeeds. The records cover users, meter readings, SCADA site values, meter projects
 * and bind logs, and none of them hold logic beyond default values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;
namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    public class Wateranalysisinfo
    {
        #region 获取项目参数
        /// <summary>
        /// 获取数据源配置文件中第一个DataSource节点下指定项的值
        /// </summary>
        /// <param name="configName">配置文件名称</param>
        /// <param name="key">项名称</param>
        /// <returns></returns>
        public static string GetInfoItem(string configName, string key)
        {
            // Null or empty arguments return an empty string before any file is touched. Every
            // later failure to load or validate throws instead, so callers must handle both
            // outcomes.
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            // The service instance is used here only to obtain the configuration directory.
            // configName is appended to it by plain string concatenation, and no path separator is
            // inserted.
            WaterAnalyzerService wa = new WaterAnalyzerService();
            // The schema path is also built by concatenation, joining the GIS schema directory
            // with a fixed template file name.
            string configBase = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.GISSchemaPath + "WaterAnalysisDataSourceTemplate.xsd";
            string config = wa.GetConfigDic()+configName;
            // Validation runs before XDocument.Load, so a file that breaks the schema never
            // reaches the parsing loop below. The failure surfaces as a plain Exception with a
            // generic message rather than as an empty result.
            if (!CurXsdHelpTool.IsXmlValidate(config, configBase))
            {
                throw new Exception("文件加载失败");
            }
            XDocument doc = XDocument.Load(config);
            // Stays empty when there is no DataSource element or when the first one has no child
            // with the key's name, so an empty string is the not-found answer.
            string strInfo = "";
            // Although written as a loop, the unconditional break at the end means only the first
            // DataSource element is ever examined.
            foreach (XElement xmlNode in doc.Root.Elements("DataSource"))
            {
                foreach (XElement b in xmlNode.Elements())
                {
                    // Matching uses LocalName, so a namespace on the element is ignored. The
                    // comparison is ordinal and case-sensitive: a key of "server" does not match
                    // an element named "Server".
                    if (b.Name.LocalName != key)
                    {
                        continue;
                    }
                    // XElement.Value joins the text of all descendant nodes, so a child with
                    // nested elements yields their concatenated text.
                    strInfo = b.Value;
                    // With duplicate children the first one in document order wins.
                    break;
                }
                // Exits after the first DataSource element whether or not the key was found. For
                // example, if the key appears only in the second DataSource element, the method
                // returns an empty string.
                break;
            }
            return strInfo;
        }
        #endregion
    }
    /// <summary>
    /// DataContract：数据契约类。描述对内存中字段和属性（以及存储于内存的其他对象的公共属性和字段）的访问。
    /// 数据契约说明如何将实例的数据序列化为 XML、JavaScript 对象表示法(JSON) 或某种二进制格式，以便可使用HTTP 等协议通过网络对其进行传输。随后可以通过对数据进行反序列化来重构原始实例
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// Starts as not-found with an empty message. user is left null until a caller assigns the
        /// matched user, so consumers should check IsSuccess before reading it.
        /// </summary>
        public Rnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }
        /// <summary>
        /// 是否查找到用户
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        /// <summary>
        /// 用户信息
        /// </summary>
        [DataMember(Order = 3)]
        public UserInfo user { get; set; }
    }
    /// <summary>
    /// 单个用户的用水历史信息类
    /// </summary>
    [DataContract]
    public class SingleUserWaterUseHistory
    {
        /// <summary>
        /// Nests a fresh Rnt, so the history reports failure until rnt.IsSuccess is set. The text
        /// fields start empty, and HistoryList is ready for WaterUseInfo rows to be added.
        /// </summary>
        public SingleUserWaterUseHistory()
        {
            this.rnt = new Rnt();
            this.UserName = "";
            this.UserNo = "";
            this.Address = "";
            this.HistoryList = new List<WaterUseInfo>();
        }
        /// <summary>
        /// 结果值
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }
        /// <summary>
        /// 用户名字
        /// </summary>
        [DataMember(Order = 2)]
        public string UserName { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        [DataMember(Order = 3)]
        public string UserNo { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        [DataMember(Order = 4)]
        public string Address { get; set; }

        /// <summary>
        /// 历史记录数组
        /// </summary>
        [DataMember(Order = 5)]
        public List<WaterUseInfo> HistoryList { get; set; }
    }
    /// <summary>
    /// 用水历史信息
    /// </summary>
    [DataContract]
    public class WaterUseInfo
    {
        /// <summary>
        /// Every value, including dates, meter readings and quantities, is kept as text and set to
        /// an empty string. Unset fields therefore serialize as "" rather than null, and no numeric
        /// parsing happens in this type.
        /// </summary>
        public WaterUseInfo()
        {
            this.Month = "";
            this.RecordDate = "";
            this.PeriodRecordDate = "";
            this.RiseToNum = "";
            this.PeriodRiseToNum = "";
            this.RealWaterUse = "";
            this.RealAmount = "";
        }
        /// <summary>
        /// 月份
        /// </summary>
        [DataMember(Order = 1)]
        public string Month { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        [DataMember(Order = 2)]
        public string RecordDate { get; set; }

        /// <summary>
        /// 上期记录时间
        /// </summary>
        [DataMember(Order = 3)]
        public string PeriodRecordDate { get; set; }

        /// <summary>
        /// 起至度数
        /// </summary>
        [DataMember(Order = 4)]
        public string RiseToNum { get; set; }

        /// <summary>
        /// 上期起至度数
        /// </summary>
        [DataMember(Order = 5)]
        public string PeriodRiseToNum { get; set; }

        /// <summary>
        /// 表观数
        /// </summary>
        [DataMember(Order = 6)]
        public string RealWaterUse { get; set; }

        /// <summary>
        /// 实用水量
        /// </summary>
        [DataMember(Order = 7)]
        public string RealAmount { get; set; }
    }

    /// <summary>
    /// UserInfo：用户的信息属性
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        /// <summary>
        /// The constructor sets nothing: string members stay null, IsBinded is false, and
        /// ChargeType is 0. That 0 corresponds to the first payment type listed on ChargeType.
        /// </summary>
        public UserInfo()
        {

        }

        /// <summary>
        /// 用户编号
        /// </summary>
        [DataMember(Order = 1)]
        public string UserID { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        [DataMember(Order = 2)]
        public string UserName { get; set; }

        /// <summary>
        /// 装表日期
        /// </summary>
        [DataMember(Order = 3)]
        public string CreateDate { get; set; }

        /// <summary>
        /// 座机电话
        /// </summary>
        [DataMember(Order = 4)]
        public string Telephone { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        [DataMember(Order = 5)]
        public string MobilePhone { get; set; }

        /// <summary>
        /// 当前状态
        /// </summary>
        [DataMember(Order = 6)]
        public string UserStatus { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [DataMember(Order = 7)]
        public string UserType { get; set; }

        /// <summary>
        /// 家庭住址
        /// </summary>
        [DataMember(Order = 8)]
        public string UserAddress { get; set; }

        /// <summary>
        /// 供水方式
        /// </summary>
        [DataMember(Order = 9)]
        public string WaterUse { get; set; }

        /// <summary>
        /// 供水方式细述
        /// </summary>
        [DataMember(Order = 10)]
        public string WaterUseDes { get; set; }

        /// <summary>
        /// 供水状态
        /// </summary>
        [DataMember(Order = 11)]
        public string WaterUseStatus { get; set; }

        /// <summary>
        /// 水价
        /// </summary>
        [DataMember(Order = 12)]
        public string WaterUsePrice { get; set; }

        /// <summary>
        /// 项目代码
        /// </summary>
        [DataMember(Order = 13)]
        public string ProjectCode { get; set; }

        /// <summary>
        /// 压力级别
        /// </summary>
        [DataMember(Order = 14)]
        public string PressLevel { get; set; }

        /// <summary>
        /// 抄表本
        /// </summary>
        [DataMember(Order = 15)]
        public string MeterBook { get; set; }

        /// <summary>
        /// 水表编号
        /// </summary>
        [DataMember(Order = 16)]
        public string MeterID { get; set; }

        /// <summary>
        /// 水表口径
        /// </summary>
        [DataMember(Order = 17)]
        public string MeterCaliber { get; set; }

        /// <summary>
        /// 水表信息
        /// </summary>
        [DataMember(Order = 18)]
        public string MeterAddress { get; set; }

        /// <summary>
        /// 水表厂家
        /// </summary>
        [DataMember(Order = 19)]
        public string MeterFactory { get; set; }

        /// <summary>
        /// 水表状态
        /// </summary>
        [DataMember(Order = 20)]
        public string MeterStatus { get; set; }
        /// <summary>
        /// 安装类型
        /// </summary> 
        [DataMember(Order = 21)]
        public string SetupType { get; set; }

        /// <summary>
        /// 属于哪一层的对象
        /// </summary>
        [DataMember(Order = 22)]
        public string LayerName { get; set; }

        /// <summary>
        /// 绑定的设备编号
        /// </summary>
        [DataMember(Order = 23)]
        public string EquipID { get; set; }

        /// <summary>
        /// 是否绑定
        /// </summary>
        [DataMember(Order = 24)]
        public bool IsBinded { get; set; }

        /// <summary>
        /// 缴费类型
        /// def="0" to="物业缴费"
        /// def="1" to="个人缴费"
        /// </summary>
        [DataMember(Order = 25)]
        public int ChargeType { get; set; }
    }

    /// <summary>
    /// 查询 用户 返回结果契约
    /// </summary>
    [DataContract]
    public class QueryUserResult
    {
        /// <summary>
        /// displayFieldList is not initialized here and stays null unless the caller fills it.
        /// RcdNum starts at 0 and is set separately from UserList, so the two can differ.
        /// </summary>
        public QueryUserResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            // Each element is one user row held as a string-to-string map, with no fixed schema
            // enforced by this type.
            this.UserList = new List<Dictionary<string, string>>();
            // exportUrl is a public field rather than a property, and it is still serialized
            // through its DataMember attribute.
            this.exportUrl = "";
        }

        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 需要显示到前台的属性的字段表
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> displayFieldList { get; set; }

        /// <summary>
        /// 查询到的用户结果
        /// </summary>
        [DataMember(Order = 4)]
        public List<Dictionary<string, string>> UserList { get; set; }

        /// <summary>
        /// 查询到的记录数
        /// </summary>
        [DataMember(Order = 5)]
        public int RcdNum { get; set; }

        /// <summary>
        /// 导出文件路径和前缀
        /// </summary>
        [DataMember(Order = 6)]
        public string exportUrl;
    }

    /// <summary>
    /// 查询 用户ID 返回结果契约
    /// </summary>
    [DataContract]
    public class QueryUserIDResult
    {
        /// <summary>
        /// IDs starts empty and carries all matched IDs as one comma-joined string rather than a
        /// list. DisplayFieldList and sql stay null unless assigned.
        /// </summary>
        public QueryUserIDResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.IDs = "";
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 查询到的用户ID结果。
        /// 结果格式：（ID1,ID2,...,IDn)
        /// </summary>
        [DataMember(Order = 3)]
        public string IDs { get; set; }

        /// <summary>
        /// 需要显示到前台的属性的字段表
        /// </summary>
        [DataMember(Order = 4)]
        public string DisplayFieldList { get; set; }

        /// <summary>
        /// 查询IDs 的 Sql
        /// </summary>
        [DataMember(Order = 5)]
        public string sql { get; set; }
    }
    /// <summary>
    /// 表属性信息类
    /// </summary>
    [DataContract]
    public class TableFieldInfo
    {
        /// <summary>
        /// Both values default to empty strings. FieldType holds the type as text, as described by
        /// the table's field information.
        /// </summary>
        public TableFieldInfo()
        {
            this.FieldName = "";
            this.FieldType = "";
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [DataMember(Order = 1)]
        public string FieldName { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        [DataMember(Order = 2)]
        public string FieldType { get; set; }
    }

    /// <summary>
    /// 获取属性信息的结果
    /// </summary>
    public class GetTableFieldInfoResult
    {
        /// <summary>
        /// Starts as failure with an empty, ready-to-fill InfoList of TableFieldInfo entries.
        /// </summary>
        public GetTableFieldInfoResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.InfoList = new List<TableFieldInfo>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        [DataMember(Order = 3)]
        public List<TableFieldInfo> InfoList { get; set; }
    }

    /// <summary>
    /// 用户获得匹配属性的具体值的结果类
    /// </summary>
    [DataContract]
    public class GetMatchingResult
    {
        /// <summary>
        /// valueList is pre-created so matched values can be appended directly. isSuccess stays
        /// false until the caller sets it.
        /// </summary>
        public GetMatchingResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.valueList = new List<string>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public List<string> valueList { get; set; }
    }

    /// <summary>
    /// 查询 用水情况 每个元素一条对应数据
    /// </summary>
    [DataContract]
    public class WaterUse
    {
        /// <summary>
        /// Nothing is initialized: Date and Reader stay null, and Use, StartNum and EndNum are 0.
        /// Use is stored as given and is not derived from the start and end readings here.
        /// </summary>
        public WaterUse()
        {

        }

        /// <summary>
        /// 日期
        /// </summary>
        [DataMember(Order = 1)]
        public string Date { get; set; }

        /// <summary>
        /// 用量
        /// </summary>
        [DataMember(Order = 2)]
        public float Use { get; set; }

        /// <summary>
        /// 抄表人
        /// </summary>
        [DataMember(Order = 3)]
        public string Reader { get; set; }

        /// <summary>
        /// 起始数
        /// </summary>
        [DataMember(Order = 4)]
        public float StartNum { get; set; }

        /// <summary>
        /// 中止数
        /// </summary>
        [DataMember(Order = 5)]
        public float EndNum { get; set; }
    }

    /// <summary>
    /// 查询 用水情况 返回结果契约
    /// </summary>
    [DataContract]
    public class QueryWaterUseResult
    {
        public QueryWaterUseResult()
        {
            this.isSuccess = false;
            // Unlike the other results, the default message is not empty but says no operation was
            // performed. A caller that never sets Msg therefore returns that text alongside
            // isSuccess false.
            this.Msg = "没有进行操作";
            this.infoList = new List<WaterUse>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [DataMember(Order = 3)]
        public string UserId { get; set; }

        /// <summary>
        /// 用水详细信息
        /// </summary>
        [DataMember(Order = 4)]
        public List<WaterUse> infoList { get; set; }
    }
    /// <summary>
    /// 某个封合内所有水表上月用水量的契约类
    /// </summary>
    [DataContract]
    public class QueryMetersTotalWaterUseResult
    {
        /// <summary>
        /// TotalUse is an independent value, not computed from infoList in this type. It starts at
        /// 0 and must be kept consistent with the list by whoever fills both.
        /// </summary>
        public QueryMetersTotalWaterUseResult()
        {
            this.infoList = new List<OneUserWaterUseLastMonth>();
            this.isSuccess = false;
            this.Msg = "";
        }

        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 所有水表上月水量之和
        /// </summary>
        [DataMember(Order = 3)]
        public float TotalUse { get; set; }

        [DataMember(Order = 4)]
        public List<OneUserWaterUseLastMonth> infoList { get; set; }
    }
    /// <summary>
    /// 一个水表用户的月度用水情况
    /// </summary>
    public class OneUserWaterUseLastMonth
    {
        /// <summary>
        /// Creates the nested record up front so callers can set its fields without a null check.
        /// Here the name WaterUse refers to the type, not to the property of the same name.
        /// </summary>
        public OneUserWaterUseLastMonth()
        {
            this.WaterUse = new WaterUse();
        }

        public string UserId { get; set; }
        public WaterUse WaterUse { get; set; }
    }

    /// <summary>
    /// SCADA 实时数据类
    /// </summary>
    [DataContract]
    public class ScadaRealTimeData
    {
        /// <summary>
        /// All five dictionaries start empty and are keyed by field name. Together they give each
        /// field's check time, minimum, maximum, maximum difference and current value, and a field
        /// missing from one dictionary simply has no such value.
        /// </summary>
        public ScadaRealTimeData()
        {
            this.SiteName = "";
            this.SiteId = "";
            this.LayerName = "";
            this.Areaname = "";
            this.MarkChecktime = new Dictionary<string, string>();
            this.MarkMaxdifference = new Dictionary<string, string>();
            this.MarkMaxvalue = new Dictionary<string, string>();
            this.MarkMinvalue = new Dictionary<string, string>();
            this.MarkValues = new Dictionary<string, string>();
        }
        /// <summary>
        /// 站点名称
        /// </summary>
        [DataMember(Order = 1)]
        public string SiteName { get; set; }


        /// <summary>
        /// 站点编码
        /// </summary>
        [DataMember(Order = 2)]
        public string SiteId { get; set; }


        /// <summary>
        /// 服务分区名称
        /// </summary>
        [DataMember(Order = 3)]
        public string Areaname { get; set; }


        /// <summary>
        /// 时间字典（字段名：值）
        /// </summary>
        [DataMember(Order = 4)]
        public Dictionary<string, string> MarkChecktime { get; set; }


        /// <summary>
        /// 字段-最小值字典（字段名：值）
        /// </summary>
        [DataMember(Order = 5)]
        public Dictionary<string, string> MarkMinvalue { get; set; }


        /// <summary>
        /// 字段-最大值字典（字段名：值）
        /// </summary>
        [DataMember(Order = 6)]
        public Dictionary<string, string> MarkMaxvalue { get; set; }


        /// <summary>
        /// 字段-最大值差字典（字段名：值）
        /// </summary>
        [DataMember(Order = 7)]
        public Dictionary<string, string> MarkMaxdifference { get; set; }

        /// <summary>
        /// 字段-当前值字典（字段名：值）
        /// </summary>
        [DataMember(Order = 8)]
        public Dictionary<string, string> MarkValues { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        [DataMember(Order = 9)]
        public string LayerName { get; set; }
    }

    [DataContract]
    public class QueryScadaRealDataResult
    {
        /// <summary>
        /// Starts as failure with an empty ValueList, to which one ScadaRealTimeData is added per
        /// site.
        /// </summary>
        public QueryScadaRealDataResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.ValueList = new List<ScadaRealTimeData>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 实时数据
        /// </summary>
        [DataMember(Order = 2)]
        public List<ScadaRealTimeData> ValueList { get; set; }
    }


    [DataContract]
    public class QueryScadaHistorySingleDataResult
    {
        /// <summary>
        /// Starts as failure with an empty Values list of time-value points for a single queried
        /// field.
        /// </summary>
        public QueryScadaHistorySingleDataResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.Values = new List<ScadaHistorySingleData>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 单点查询到的历史数据集合
        /// </summary>
        [DataMember(Order = 3)]
        public List<ScadaHistorySingleData> Values { get; set; }
    }

    public class ScadaHistorySingleData
    {
        /// <summary>
        /// Value defaults to -1 rather than 0, so a point whose value was never assigned reads -1,
        /// while Time defaults to an empty string.
        /// </summary>
        public ScadaHistorySingleData()
        {
            this.Time = "";
            this.Value = -1;
        }

        /// <summary>
        /// 时间
        /// </summary>
        [DataMember(Order = 1)]
        public string Time { get; set; }

        /// <summary>
        /// 查询字段指定的值
        /// </summary>
        [DataMember(Order = 2)]
        public float Value { get; set; }
    }

 

    /// <summary>
    /// 统计 每月总用水量 的返回信息
    /// </summary>
    public class StatisticsTotalWaterUseByMonthResult
    {
        /// <summary>
        /// Starts as failure with an empty ResultList of per-period totals.
        /// </summary>
        public StatisticsTotalWaterUseByMonthResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.ResultList = new List<StaticsWaterUseResult>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 统计数据列表
        /// </summary>
        [DataMember(Order = 2)]
        public List<StaticsWaterUseResult> ResultList { get; set; }
    }
    public class StaticsWaterUseResult
    {
        /// <summary>
        /// Both members stay null. Use is a string here, unlike the float Use in WaterUse.
        /// </summary>
        public StaticsWaterUseResult()
        {
         
        }

        /// <summary>
        /// 时间
        /// </summary>
        [DataMember(Order = 1)]
        public string Date { get; set; }

        /// <summary>
        /// 用水量
        /// </summary>
        [DataMember(Order = 2)]
        public string Use { get; set; }
    }
    public class MeterProject
    {
        /// <summary>
        /// The parameterless constructor leaves every member at its default for code that fills the
        /// properties one by one.
        /// </summary>
        public MeterProject()
        { }
        /// <summary>
        /// Sets every property except Area, which remains null after this constructor.
        /// </summary>
        public MeterProject(string name,string type, int userNum, int boxNum,int id,string schedule)
        {
            this.Name = name;
            this.Type = type;
            this.UserNum = userNum;
            this.BoxNum = boxNum;
            this.ID = id;
            this.Schedule = schedule;
        }
        /// <summary>
        /// 名字
        /// </summary>
        [DataMember(Order = 1)]
        public string Name { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        [DataMember(Order = 2)]
        public string Type { get; set; }
        /// <summary>
        /// 绑定的用户数量
        /// </summary>
        [DataMember(Order = 3)]
        public int UserNum { get; set; }
        /// <summary>
        /// 绑定的水箱总数
        /// </summary>
        [DataMember(Order = 4)]
        public int BoxNum { get; set; }
        /// <summary>
        /// 工程编号
        /// </summary>
        [DataMember(Order = 5)]
        public int ID { get; set; }
        /// <summary>
        /// 施工范围
        /// </summary>
        [DataMember(Order = 6)]
        public string Area { get; set; }
        /// <summary>
        /// 施工进度
        /// </summary>
        [DataMember(Order = 7)]
        public string Schedule { get; set; }
    }


    public class QueryMeterProjectResult
    {
        /// <summary>
        /// RcdNum is set explicitly rather than read from ResultList, so it may differ from
        /// ResultList.Count.
        /// </summary>
        public QueryMeterProjectResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.RcdNum = 0;
            this.ResultList = new List<MeterProject>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 统计数据列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<MeterProject> ResultList { get; set; }

        /// <summary>
        /// 记录总数
        /// </summary>
        [DataMember(Order = 4)]
        public int RcdNum { get; set; }
    }
    /// <summary>
    /// 契约：获取SCADA站点信息的结果
    /// </summary>
    [DataContract]
    public class GetScadaInfoResult
    {
        /// <summary>
        /// Starts as failure with an empty Result list, one OneScadaInfo per site.
        /// </summary>
        public GetScadaInfoResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.Result = new List<OneScadaInfo>();
        }
        /// <summary>
        /// 操作成功与否
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 查询到的SCADA站点信息集合
        /// </summary>
        [DataMember(Order = 3)]
        public List<OneScadaInfo> Result { get; set; }
    }
    /// <summary>
    /// 契约：SCADA属性项相关
    /// </summary>
    [DataContract]
    public class OneScadaInfo
    {
        public OneScadaInfo()
        {
            // Only Marks is created; SiteId and SiteName stay null until assigned.
            Marks = new List<string>();
        }
        /// <summary>
        /// 站点号
        /// </summary>
        [DataMember(Order = 1)]
        public string SiteId { get; set; }

        /// <summary>
        /// 站点名
        /// </summary>
        [DataMember(Order = 2)]
        public string SiteName { get; set; }

        /// <summary>
        /// 属性列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> Marks { get; set; }
    }
    /// <summary>
    /// 契约类：水表信息列表结果
    /// </summary>
    [DataContract]
    public class MeterInfoListResult
    {
        /// <summary>
        /// This result uses public fields instead of properties, and the DataMember attributes on
        /// those fields control serialization order.
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess;
        [DataMember(Order = 2)]
        public string Msg;
        [DataMember(Order = 3)]
        public List<MeterInfo> MetersList;
        /// <summary>
        /// Defaults to failure with an empty message and an empty MetersList.
        /// </summary>
        public MeterInfoListResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.MetersList = new List<MeterInfo>();
        }
    }
    /// <summary>
    /// 契约类：水表信息
    /// </summary>
    [DataContract]
    public class MeterInfo
    {
        /// <summary>
        /// 几何数据
        /// </summary>
        [DataMember(Order = 1)]
        public Lawer.Base.Geometry geometry;

        /// <summary>
        /// 水表编号
        /// </summary>
        [DataMember(Order = 2)]
        public string MeterId;

        /// <summary>
        /// 水表状态
        /// </summary>
        [DataMember(Order = 3)]
        public int MeterState;
        /// <summary>
        /// Leaves geometry null and MeterState at 0, so a meter whose state was never assigned
        /// reads as state 0.
        /// </summary>
        public MeterInfo() { }
    }

    /// <summary>
    /// 契约类：按状态分组的用户信息结果
    /// </summary>
    [DataContract]
    public class UserStateInforesult
    {
        /// <summary>
        /// The five lists below split users into groups named Zero through Four. The state-to-list
        /// mapping is decided by whoever fills them, not by this type.
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess;
        [DataMember(Order = 2)]
        public string Msg;
        [DataMember(Order = 3)]
        public List<UserInfo> usersListZero;
        [DataMember(Order = 4)]
        public List<UserInfo> usersListOne;
        [DataMember(Order = 5)]
        public List<UserInfo> usersListTwo;
        [DataMember(Order = 6)]
        public List<UserInfo> usersListThree;
        [DataMember(Order = 7)]
        public List<UserInfo> usersListFour;
        /// <summary>
        /// Creates all five lists empty, so any group with no users serializes as an empty list
        /// rather than null.
        /// </summary>
        public UserStateInforesult()
        {
            isSuccess = false;
            Msg = "";
            usersListZero = new List<UserInfo>();
            usersListOne = new List<UserInfo>();
            usersListTwo = new List<UserInfo>();
            usersListThree = new List<UserInfo>();
            usersListFour = new List<UserInfo>();
        }
    }

    /// <summary>
    /// 绑定关系的日志信息类
    /// </summary>
    [DataContract]
    public class BindLogResult
    {
        /// <summary>
        /// These members carry no Order, so the serializer places them in alphabetical order by
        /// name. This result calls its message errMsg rather than Msg.
        /// </summary>
        [DataMember]
        public bool isSuccess;

        [DataMember]
        public string errMsg;

        [DataMember]
        public List<BindLogInfo> logList;

        /// <summary>
        /// Defaults to failure with an empty message and an empty logList.
        /// </summary>
        public BindLogResult()
        {
            this.isSuccess = false;
            this.errMsg = "";
            this.logList = new List<BindLogInfo>();
        }
    }

    /// <summary>
    /// 绑定日志信息
    /// </summary>
    public class BindLogInfo
    {
        /// <summary>
        /// 日志编号
        /// </summary>
        public string id;

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string operatorID;

        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string operatorName;

        /// <summary>
        /// 操作类型
        ///    0：绑定关系
        ///    1：解除绑定关系
        ///    2：修改绑定关系
        /// </summary>
        public string operateType;

        /// <summary>
        /// 操作时间
        /// </summary>
        public string operateTime;

        /// <summary>
        /// 绑定的用户ID列表
        ///     以“,”分割
        /// </summary>
        public string bindUserIDs;

        /// <summary>
        /// 绑定的图层
        /// </summary>
        public string bindLayerName;

        /// <summary>
        /// 绑定的设备编号
        /// </summary>
        public string bindEquipID;
    }



    /// <summary>
    /// 验证设备编号是否已经存在返回结果契约类
    /// </summary>
    [DataContract]
    public class ValidEquipResult
    {
        /// <summary>
        /// Like BindLogResult, these members have no Order and are serialized alphabetically.
        /// </summary>
        [DataMember]
        public bool isSuccess;

        [DataMember]
        public string errMsg;

        [DataMember]
        public List<string> list;

        [DataMember]
        public string layer;

        /// <summary>
        /// layer is not initialized and stays null unless set, while list starts empty and errMsg
        /// starts as an empty string.
        /// </summary>
        public ValidEquipResult()
        {
            this.isSuccess = false;
            this.errMsg = "";
            this.list = new List<string>();
        }
    }
}
