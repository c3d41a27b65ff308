/*
 * Defines the data contracts that the DMA web service exchanges with its clients, plus the DMAREST
 * endpoint class that forwards every request to the helper methods it inherits from DMAService.
 * Most result types pair an IsSuccess flag and a Msg text with a payload. Their constructors
 * create the lists and dictionaries up front, so callers can add items without null checks. Rules
 * nest from OneAreaRules to OneRule to CalculateElement, and areas form a tree of
 * OneAreaAndItsRules nodes. The Pw classes describe a layer query request. The POST variants read
 * a form-style body, unescape the named fields and then take the same path as the GET variants.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.DMA
{
    // The Lawer's Geometry, not the namespace Peldavia.MapGISCitySvr.Geometry (122) that the one assembly also holds.
    using Geometry = Peldavia.MapGISCitySvr.Lawer.Base.Geometry;
    /// <summary>
    /// Plain success/failure reply returned by BindMeterToArea and SaveAreaRules.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            // A new reply reports failure with an empty message, so a callee that never sets
            // IsSuccess reports failure rather than success.
            this.IsSuccess = false;
            this.Msg = "";
        }
        /// <summary>
        /// The Order values fix the position of each member in the serialized output; changing them
        /// changes the wire format clients see.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public string Msg
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Reply of QueryBindedMeters for one area, identified by its number and the layer it lives on.
    /// </summary>
    [DataContract]
    public class QuerySingleAreaBindedMetersResult
    {
        public QuerySingleAreaBindedMetersResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            // Creating the list here means an area with no bound meters comes back as an empty
            // list rather than null.
            this.valueList = new List<DmaMeter>();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public string Msg
        {
            get;
            set;
        }

        //区域编号
        [DataMember(Order = 3)]
        public string AreaNo
        {
            get;
            set;
        }
        //区域图层名
        [DataMember(Order = 4)]
        public string AreaLayerName
        {
            get;
            set;
        }
        //绑定表具的信息
        [DataMember(Order = 5)]
        public List<DmaMeter> valueList
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Names one meter by its layer and its number; used both in bound-meter lists and as the meter
    /// removed by an unbind call.
    /// </summary>
    [DataContract]
    public class DmaMeter
    {
        public DmaMeter()
        {
        }
        //水表图层名
        [DataMember(Order = 1)]
        public string MeterLayerName
        {
            get;
            set;
        }

        //用水户编号
        [DataMember(Order = 2)]
        public string MeterNo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Reply of FilterUnBindedMeter and its POST variant: the numbers that remain for one meter
    /// layer.
    /// </summary>
    public class FilterUnBindedMeterResult
    {
        public FilterUnBindedMeterResult()
        {
            // Unlike the other result types this one starts as successful, so a callee has to set
            // IsSuccess to false explicitly to report failure.
            this.IsSuccess = true;
            this.Msg = "";
            this.MeterNos = new List<string>();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public string Msg
        {
            get;
            set;
        }

        //水表图层名
        [DataMember(Order = 3)]
        public string MeterLayerName
        {
            get;
            set;
        }

        //用水户编号
        [DataMember(Order = 4)]
        public List<string> MeterNos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Reply of GetMDAConf, giving the field names that the other calls need to find area numbers
    /// and meter numbers.
    /// </summary>
    [DataContract]
    public class GetMDAConfResult
    {
        public GetMDAConfResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            // The dictionary starts empty, so a configuration without meter layers yields an empty
            // map instead of null.
            this.MeterNoField = new Dictionary<string, string>();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string Msg
        {
            get;
            set;
        }
        //DMA图层区域编号字段
        [DataMember(Order = 3)]
        public string AreaNoField
        {
            get;
            set;
        }
        //水表图层的用水户编号字段字典
        [DataMember(Order = 4)]
        public Dictionary<string, string> MeterNoField
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Reply of UnBindedMeter, echoing which meter was detached.
    /// </summary>
    public class UnBindAreaMeterResult
    {
        public UnBindAreaMeterResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            // UnBindMeter starts as a DmaMeter whose layer name and number are both null until the
            // callee fills them.
            this.UnBindMeter = new DmaMeter();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string Msg
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public DmaMeter UnBindMeter
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Every field is carried as text, dates and prices included, so no parsing or format check
    /// happens at this level.
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        public UserInfo() { }
        //序号
        [DataMember(Order = 1)]
        public string UserID
        {
            get;
            set;
        }
        //用水户名称
        [DataMember(Order = 2)]
        public string UserName
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public string CreateDate
        {
            get;
            set;
        }
        [DataMember(Order = 4)]
        public string Telephone
        {
            get;
            set;
        }
        [DataMember(Order = 5)]
        public string MobilePhone
        {
            get;
            set;
        }
        [DataMember(Order = 6)]
        public string UserStatus
        {
            get;
            set;
        }
        [DataMember(Order = 7)]
        public string UserType
        {
            get;
            set;
        }
        //用水户所在地址
        [DataMember(Order = 8)]
        public string UserAddress
        {
            get;
            set;
        }
        [DataMember(Order = 9)]
        public string WaterUse
        {
            get;
            set;
        }
        [DataMember(Order = 10)]
        public string WaterUseDes
        {
            get;
            set;
        }
        [DataMember(Order = 11)]
        public string WaterUseStatus
        {
            get;
            set;
        }
        [DataMember(Order = 12)]
        public string WaterUsePrice
        {
            get;
            set;
        }
        [DataMember(Order = 13)]
        public string ProjectCode
        {
            get;
            set;
        }
        [DataMember(Order = 14)]
        public string PressLevel
        {
            get;
            set;
        }
        [DataMember(Order = 15)]
        public string MeterBook
        {
            get;
            set;
        }
        //代表水表的编号
        [DataMember(Order = 16)]
        public string MeterID
        {
            get;
            set;
        }
        [DataMember(Order = 17)]
        public string MeterCaliber
        {
            get;
            set;
        }
        [DataMember(Order = 18)]
        public string MeterAddress
        {
            get;
            set;
        }
        [DataMember(Order = 19)]
        public string MeterFactory
        {
            get;
            set;
        }
        [DataMember(Order = 20)]
        public string MeterStatus
        {
            get;
            set;
        }
        [DataMember(Order = 21)]
        public string SetupType
        {
            get;
            set;
        }
        [DataMember(Order = 22)]
        public string LayerName
        {
            get;
            set;
        }
        [DataMember(Order = 23)]
        public string EquipID
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Reply of QueryUserInfo; each record is a string-to-string dictionary, so the set of columns
    /// can differ from layer to layer.
    /// </summary>
    [DataContract]
    public class QueryUserResult
    {
        public QueryUserResult()
        {
            // RcdNum is not set here and stays 0 until the callee assigns it, even when UserList
            // holds records.
            isSuccess = false;
            Msg = "";
            UserList = new List<Dictionary<string, string>>();
            displayFieldList = new List<string>();
            // Uses the Geometry type aliased at the top of the file, not the namespace of the same
            // name.
            LocationList = new Dictionary<string, Geometry>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        //包含建筑物数据的地址簿
        [DataMember(Order = 3)]
        public List<string> displayFieldList { get; set; }
        //所有查询结果记录的存放字段
        [DataMember(Order = 4)] 
        public List<Dictionary<string,string>> UserList { get; set; }
        //所有结果记录的个数
        [DataMember(Order = 5)]
        public int RcdNum { get; set; }
        //返回空间坐标
        [DataMember(Order = 6)]
        public Dictionary<string, Geometry> LocationList { get; set; }
    }

    /// <summary>
    /// Carries no DataContract or DataMember attributes, so its two public properties are
    /// serialized without an explicit order.
    /// </summary>
    public class DmaSingleAreaAnalisisResult
    {
        public DmaSingleAreaAnalisisResult()
        {
        }
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }

    //解析geometry的object
    public class SpatialReference
    {
        /// <summary>
        /// An int, so a new instance reports 0 until a value is assigned.
        /// </summary>
        public int wkid { get; set; }
    }
    /// <summary>
    /// Shape of a polygon geometry as JSON: a spatial reference plus a list of rings.
    /// </summary>
    public class GeometryJson
    {
        public GeometryJson()
        {
            // A new instance has a spatial reference with wkid 0 and no rings, never a null
            // member.
            spatialReference = new SpatialReference();
            rings = new List<List<List<float>>>();
        }
        public SpatialReference spatialReference { get; set; }
        /// <summary>
        /// Outer list = rings, middle list = points of one ring, inner list = coordinates of one
        /// point; for example, [[[0,0],[10,0],[10,10],[0,0]]] is one closed triangle with four
        /// points.
        /// </summary>
        public List<List<List<float>>> rings { get; set; }
    }

    /// <summary>
    /// One term of a rule, such as a supply or consumption figure, with its source and whether it
    /// adds or subtracts.
    /// </summary>
    [DataContract]
    public class CalculateElement//计算因子(元素，组份)
    {
        public CalculateElement()
        {
            // Only the SCADA list is created; buinessInfo stays null until assigned.
            scadaInfos = new List<ScadaInfo>();
        }
        //唯一标识字符串（用于画面的模块与实际泄漏计算中的元素唯一匹配）
        public string guid { get; set; }
        public bool isBlank { get; set; } //是否显示空白列---true则为空白列
        public bool isBaseValue { get; set; }//是否为基准量---true则为基准量
        public bool belongTotal { get; set; }//是否属于(计算元素的)总和---true则为计算元素的总和
        public string elementName { get; set; }//元素名称：供水量、用水量、漏损计量表读数、漏损量、漏损率===========
        public string dataFrom { get; set; }//计算数据来源(自动“auto”;“输入”...)
        public bool isAdd { get; set; }//是否累加：true==》累加；false==》相减
        public bool isHandleValue { get; set; }//是否修正值:true==》实际漏损计算公式中的修正量；false==》实际量
        public float defaultValue { get; set; }//默认值
        public bool inputValueEverytime { get; set; }//每次都手动输入
        public List<ScadaInfo> scadaInfos { get; set; }//scadaguid用于指定该组分绑定的scada数据(如果可以输入值，则不存在)
        public BuinessInfo buinessInfo { get; set; }//业扩支持数==>如果是业扩支持数，则该值不为空
    }

    /// <summary>
    /// Binds one meter reading to a calculation element, with a sign given as text.
    /// </summary>
    [DataContract]
    public class ScadaInfo
    {
        public ScadaInfo() { }
        public string siteId { get; set; }//表具编号
        public string mark { get; set; }//加減
        public bool isAggregateValue { get; set; }//是否是累计值==》传true为当前值，传false为累计值
    }

    /// <summary>
    /// No constructor, so meterReadingCycle is 0 and all the strings are null until set.
    /// </summary>
    [DataContract]
    public class BuinessInfo
    {
        public int meterReadingCycle { get; set; }//抄表周期
        public string equipLayerName { get; set; }
        public string filterEquipWhere { get; set; }//LBQSK_connect_bheo 90,3 合入编号
        public string filterUserWhere { get; set; }//QSY_use_bheo	524,41 合入编号
        //以下未用
        public string geometry { get; set; }
        public string geometryType { get; set; }
    }

    /// <summary>
    /// One rule: a rule type plus the ordered list of elements that make it up.
    /// </summary>
    [DataContract]
    public class OneRule//一个规则
    {
        public OneRule()
        {
            // Starts with no elements, so a rule can be built by appending to elements.
            elements = new List<CalculateElement>();
        }
        //1.0=====================DMA规则=======================
        [DataMember(Order = 1)]
        public string ruleType { get; set; }//“日调蓄”、“(水源)月末夜间漏损”等====依赖漏损计算及历史结果保存======
        [DataMember(Order = 2)]
        public List<CalculateElement> elements { get; set; }//构成该规则的计算因子=============
    }

    /// <summary>
    /// All rules that apply to one area code, plus a flag for whether they were edited.
    /// </summary>
    [DataContract]
    public class OneAreaRules
    {
        public OneAreaRules()
        {
            // hasBeenModified is not set here and so starts false.
            rules = new List<OneRule>();
        }
        [DataMember(Order = 1)]
        public string areaCode { get; set; }//区域编号(多个区域编号用“；”分隔)
        [DataMember(Order = 2)]
        public List<OneRule> rules { get; set; }//属于该区域及其父节点区域的所有构成漏损计算的规则List
        //2.0 add
        [DataMember(Order = 3)]
        public bool hasBeenModified { get; set; }//2.0==>一个区域是否在"规则设置" 已经被修改过
    }
    //====获取所有区域编号以及其父区域的规则设置=============================================================
    [DataContract]
    public class QueryAreasAndTheirRulesResult
    {
        /// <summary>
        /// Root is always created, so a failed reply still has a non-null root with no children;
        /// Msg is not initialised and stays null until set, unlike the empty string in Rnt.
        /// </summary>
        public QueryAreasAndTheirRulesResult()
        {
            Root = new OneAreaAndItsRules();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        [DataMember(Order = 3)]
        public OneAreaAndItsRules Root { get; set; }
    }

    [DataContract]
    public class OneAreaAndItsRules
    {
        /// <summary>
        /// Node of the area tree; Children starts empty, so a leaf has an empty list rather than
        /// null and a walk of the tree needs no null check.
        /// </summary>
        public OneAreaAndItsRules()
        {
            Children = new List<OneAreaAndItsRules>();
        }
        //区域规则
        [DataMember(Order = 1)]
        public string RulesJsonInfo { get; set; }//1.0==》对应OneAreaRules
        //区域图层
        [DataMember(Order = 2)]
        public Feature Feature { get; set; }//1.0
        //子节点
        [DataMember(Order = 3)]
        public List<OneAreaAndItsRules> Children { get; set; }//1.0
        [DataMember(Order = 4)]
        public string AreaName { get; set; }
    }

    //获取所有漏损排查中==》根据区域计算出的结果
    //1.0==》将对应OneAreaAndItsRules集合去掉与整个UI无法关联的(即无法计算出的)区域
    [DataContract]
    public class AnalysisLeakageResults
    {
        /// <summary>
        /// Reply of AnalysisLeakage, QueryOneLevelDMA and QueryTwoLevelDMA; it starts as a failure
        /// with no results.
        /// </summary>
        public AnalysisLeakageResults()
        {
            IsSuccess = false;
            Msg = "";
            Results = new List<OneAnalysisLeakageResult>();
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        [DataMember(Order = 3)]
        public List<OneAnalysisLeakageResult> Results { get; set; }
    }
    //单个 漏损分析的结果(对应一个区域图层及编号==》查询出来的)
    [DataContract]
    public class OneAnalysisLeakageResult
    {
        /// <summary>
        /// One area's leakage series; Values starts empty and the two totals start at 0.
        /// </summary>
        public OneAnalysisLeakageResult()
        {
            Values = new List<oneResult>();
        }
        [DataMember(Order = 1)]
        public string AreaLayerName { get; set; }
        [DataMember(Order = 2)]
        public string AreaCode { get; set; }
        [DataMember(Order = 3)]
        public List<oneResult> Values { get; set; }//实际漏损列表(1.0中==》改成：日期、漏损率、漏损量===？)
        //1.0 add
        [DataMember(Order = 4)]
        public float TotalValue { get; set; }//累加值
        /// <summary>
        /// The total rate is a double while each per-date Rate is a float, so values copied between
        /// them change precision.
        /// </summary>
        [DataMember(Order = 5)]
        public double TotalRate { get; set; }//累计漏损率
    }

    /// <summary>
    /// A struct, so Values holds copies: writing Values[i].Value does not compile, and an entry has
    /// to be read, changed and stored back whole.
    /// </summary>
    [DataContract]
    public struct oneResult
    {
        [DataMember(Order = 1)]
        public float Value { get; set; }
        [DataMember(Order = 2)]
        public string Date { get; set; }
        [DataMember(Order = 3)]
        public float Rate { get; set; }//1.0中==》即表示   存储到数据库的值==》百分比
    }
    //==============================================================================       
    #region  图层查询结构体

    /// <summary>
    /// 图层数据基类
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// 数据类型(1：图形数据，2：非图形数据)
        /// </summary>
        public Int16 dataType;

        /// <summary>
        /// 图层ID
        /// </summary>
        public Int64 layerid;

        /// <summary>
        /// 子图层，在查询子图层时有效， > 0 有效，0 无效
        /// </summary>
        public Int64 subLayer;
    }

    /// <summary>
    ///  图层查询数据
    /// </summary>
    [Serializable]
    public class PwQueryLayer : PwLayerData
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        public string strCondition;

        /// <summary>
        ///  查询起始要素序号（给出记录个数后有用），应 >= 0, 默认为0
        /// </summary>
        public Int64 nSIndex;

        /// <summary>
        /// 返回记录个数(在精确查询（bRtnAll = 1）及分块查询（bRtnAll = 0）时有效)；
        /// 当 bRtnAll=1 时，为所需查询的最大记录数（<0：查所有，>0：只返回指定的记录数，=0：按默认值返回记录个数）;
        /// 当 bRtnAll=0 时，为返回的记录数════其中==》对于非图形数据的查询，取值应该大于0，
        /// 对于图形数据则可以为0或大于0的任何整数，当为0时，仅返回查询到的结果个数即查询到的记录集里面的记录数，而不返回具体结果
        /// </summary>
        public Int16 nRcdNum;

        /// <summary>
        /// 返回数据模式（是否返回所有结果,0：分块，1：全部，3：一个要素）
        /// 对于需要返回图元及属性信息的情况下，需要将本标志设置为3，按单条记录进行丢次查询
        /// 若置为0，则在一定程度上按层的方式查询，即返回多个层（若有的话）上的满足空间条件的实体
        /// 若为1，则所有满足条件的记录以记录集序列的方式返回（对于指定结果记录条数的情况，若实际结果记录数
        /// 大于（或小于）指定的记录数，则按指定的记录数（或实际结果记录数）返回）
        /// </summary>
        public Int16 bRtnAll;

        /// <summary>
        /// 保留字段，必发送，可不设
        /// </summary>
        public Int16 nIndex;

        /// <summary>
        /// 返回的字符串查询时：具体情况视实际应用要求而定。对于满足条件的记录数据的返回，则为满足条件的记录的索引列表(index),
        /// 各索引以“,”分隔，如：strIndex = "32,4,22,12..."
        /// </summary>
        public string strExtPara;

        /// <summary>
        /// 传入的查询索引条件
        /// </summary>
        public Int64 nExtPara;

        /// <summary>
        /// 自定义返回字段
        /// </summary>
        public string customfields;
    }

    /// <summary>
    /// 图层查询返回
    /// </summary>
    [Serializable]
    public class PwQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 要查询的层的个数
        /// </summary>
        public Int64 nCount;

        /// <summary>
        /// 查询集合
        /// </summary>
        public PwQueryLayer[] DataLst;

        /// <summary>
        /// 查询的最后结果类别指示（见本地宏定义置换部分）：值为：0：交集，1：相交(进行),
        /// 2：相交(不进行)，3：全包含，4：外接矩形，5：距离查询，6：不相交(进行)，7：不相交(不进行)，8：包含
        /// </summary>
        public Int16 nQueryType;

        /// <summary>
        /// 查询范围类型标记变量，值为：0：矩形，1：圆，2：折线/线，3：多边形，4：自动选择结果记录，5：矩形(图形库内固定阈值)，6：圆(图形库内固定阈值); 
        /// 对于5和6两种范围，类似于0和1，但查询限制范围采用图形库内固定阈值。即图形库内事先设定好的查询阈值，并将其加载到图形库查询内存中，通过
        /// 加载进来的有效索引值进行快速查询将查询限制在一定的范围内。若事先未加载限制内存，则直接进行正常的矩形和圆步（0和1）的快速查询，详见(快速查询结果集阈值的设定、加载、使用及删除)
        /// </summary>
        public Int16 nGeomType;

        /// <summary>
        /// 当 nType == 1(圆方式查询有效) 时，为圆半径; 其余方式无效
        /// </summary>
        public double dRad;

        /// <summary>
        /// 几何范围下的图元坐标个数，nType为0时，此值为2(即为矩形)，nType为1时此值为1，
        /// 其余多边型方式下，此值为实际坐标个数。
        /// </summary>
        public Int64 nPolyLen;

        /// <summary>
        /// 几何范围下的图元坐标，对象为：D_Dot,
        /// nType为0时，pPolyXY[0], pPolyXY[1]中存放左下角和右上角坐标
        /// nType为1时，pPolyXY[0]中存放原点坐标
        /// 其余多边型方式下，pPolyXY[i]中存放图元坐标
        /// </summary>
        public Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot[] pPolyXY;

        /// <summary>
        /// 空间查询范围的线目标图形ID
        /// </summary>
        public Int64 nLineID;

        /// <summary>
        /// 返回记录：0：仅返回属性记录；1：返回属性和空间信息（默认）
        /// </summary>
        public Int16 bSpaceFlg;

        /// <summary>
        /// 返回属性信息
        /// </summary>
        public Int16 bRcdFlg;

        /// <summary>
        /// 返回媒体数据
        /// </summary>
        public Int16 bMediaFlg;

        /// <summary>
        /// 返回辅助内容（对于数据库文件类型数据返回表结构，此时必设为1）
        /// </summary>
        public Int16 bAuxFlg;

        /// <summary>
        /// 是否导出（主要用于查图形文件）
        /// </summary>
        public Int16 bIsExport;

        /// <summary>
        /// 传递自定义符号（0: 默认值， 1：自定义符号，2在最终数据集不为空情况下的查询，仅用于图形数据）
        /// nIndex == 1  这里指定是否返回图元信息,0：不返回；>0:返回
        ///（对于图形文件类型数据，返回图形输出描述信息），默认：1；
        /// </summary>
        public Int64 nExtPara;

        /// <summary>
        /// 自定义符号；nIndex == 1，这里保存传递的自定义符号(GetQueryBufferInfo中的strCustomDispSymbol-为自定义符号)
        /// </summary>
        public string strExtPara;

        /// <summary>
        /// 范围矩形
        /// </summary>
        public Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect rect;

        /// <summary>
        /// 中心点
        /// </summary>
        public Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot center;

        /// <summary>
        /// 初始化成员
        /// </summary>
        public PwQueryOpr()
        {
            // nPolyLen and pPolyXY are set together so the coordinate count matches the array
            // length; a caller that sets a rectangle or polygon range has to replace both.
            this.nPolyLen = 1;
            this.pPolyXY = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot[1];
            this.pPolyXY[0] = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
            this.pPolyXY[0].x = 0.1;
            this.pPolyXY[0].y = 0.1;

            // The rectangle and centre are created with default coordinates, so they are never
            // null when the request is serialized.
            this.rect = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect();

            this.center = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();

            // nCount and DataLst are kept in step as well: one layer entry, whose condition and
            // layer id the caller fills in.
            this.nCount = 1;
            this.DataLst = new PwQueryLayer[1];
            this.DataLst[0] = new PwQueryLayer();

            // Defaults ask for attribute records only: no spatial data, media, auxiliary content
            // or export.
            this.bSpaceFlg = 0;
            this.bRcdFlg = 1;
            this.bMediaFlg = 0;
            this.bAuxFlg = 0;
            this.bIsExport = 0;
            // nQueryType, nGeomType, dRad and nLineID are not set and stay 0.
            this.nExtPara = 0;
            this.strExtPara = string.Empty;
        }
    }
    #endregion
    /// <summary>
    /// Multiple concurrency lets calls run in parallel on one instance; the forwarding methods keep
    /// no instance state, and each call resolves its own factory.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DMAREST : Peldavia.MapGISCitySvr.DMA.DMAService, IDMAREST
    {
        /// <summary>
        /// Each GET-style operation forwards its arguments unchanged to the matching underscore
        /// method of DMAService, which resolves the factory for mapServerName.
        /// </summary>
        public Peldavia.MapGISCitySvr.DMA.Rnt BindMeterToArea(string mapServerName, string areaNo, string areaLayerName, string areaLevel, string meterLayerNames, string meterNos)
        {
            return _BindMeterToArea(mapServerName, areaNo, areaLayerName, areaLevel, meterLayerNames, meterNos);
        }

        public Peldavia.MapGISCitySvr.DMA.GetMDAConfResult GetMDAConf(string mapServerName)
        {
            return _GetMDAConf(mapServerName);
        }

        public Peldavia.MapGISCitySvr.DMA.QuerySingleAreaBindedMetersResult QueryBindedMeters(string mapServerName, string areaLayerName, string areaNo)
        {
            return _QueryBindedMeters(mapServerName, areaLayerName, areaNo);
        }

        public Peldavia.MapGISCitySvr.DMA.UnBindAreaMeterResult UnBindedMeter(string mapServerName, string areaLayerName, string areaNo, string meterLayerName, string meterNo)
        {
            return _UnBindedMeter(mapServerName, areaLayerName, areaNo, meterLayerName, meterNo);
        }

        public Peldavia.MapGISCitySvr.DMA.FilterUnBindedMeterResult FilterUnBindedMeter(string mapServerName, string meterLayerName, string meterNos)
        {
            return _FilterUnBindedMeter(mapServerName, meterLayerName, meterNos);
        }

        /// <summary>
        /// POST form of FilterUnBindedMeter for long meter lists: the parameters come from the
        /// UTF-8 request body instead of the URL.
        /// </summary>
        public FilterUnBindedMeterResult FilterUnBindedMeterPost(string mapServerName, Stream stream)
        {
            //获得POST提交的参数
            string posparam = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection postcol = Tools.FillFromString(posparam);
            // A missing key yields an empty string rather than null, and any remaining %xx escapes
            // are decoded, so "A%2CB" becomes "A,B".
            string meterLayerName = postcol["meterLayerName"] != null ? System.Uri.UnescapeDataString(postcol["meterLayerName"].ToString()) : "";
            string meterNos = postcol["meterNos"] != null ? System.Uri.UnescapeDataString(postcol["meterNos"].ToString()) : "";

            return _FilterUnBindedMeter(mapServerName, meterLayerName, meterNos);
        }

        public Peldavia.MapGISCitySvr.DMA.DmaSingleAreaAnalisisResult DmaSingleAreaAnalisis(string mapServerName, string areaLayerFlag, string areaFlag, string geometry, string geometryType, string inSR, string returnHistoryRsult, string level, string startDate, string endDate, string tempDMA)
        {
            // Only the text "true" in any letter case, with or without surrounding spaces, gives
            // true; null, "1" or "yes" all give false.
            bool flag = returnHistoryRsult != null && returnHistoryRsult.ToUpper().Trim() == "TRUE" ? true : false;//不区分大小写

            // Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric text, so
            // "4326" becomes 4326 but "abc" fails the call.
            int InSR = System.Convert.ToInt32(inSR);

            return _DmaSingleAreaAnalisis(mapServerName, areaLayerFlag, areaFlag, geometry, geometryType, InSR, flag, level, startDate, endDate, tempDMA);
        }

        public Peldavia.MapGISCitySvr.DMA.Rnt SaveAreaRules(string mapServerName, string areaNo, string areaLayerName, string ruleContent)
        {
            return _SaveAreaRules(mapServerName, areaNo, areaLayerName, ruleContent);
        }

        /// <summary>
        /// POST form of SaveAreaRules, for rule content too large for a URL.
        /// </summary>
        public Rnt SaveAreaRulesPost(string mapServerName, Stream stream)
        {
            //获得POST提交的参数
            string posparam = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection postcol = Tools.FillFromString(posparam);
            // As in the other POST variants, absent fields become empty strings before they are
            // forwarded.
            string areaNo = postcol["areaNo"] != null ? System.Uri.UnescapeDataString(postcol["areaNo"].ToString()) : "";
            string ruleContent = postcol["ruleContent"] != null ? System.Uri.UnescapeDataString(postcol["ruleContent"].ToString()) : "";
            string areaLayerName = postcol["areaLayerName"] != null ? System.Uri.UnescapeDataString(postcol["areaLayerName"].ToString()) : "";

            return _SaveAreaRules(mapServerName, areaNo, areaLayerName, ruleContent);
        }


        /// <summary>
        /// Like DmaSingleAreaAnalisis, it converts the spatial reference text to an int before
        /// forwarding.
        /// </summary>
        public QueryUserResult QueryUserInfo(string mapServerName, string geometry, string geometryType, string inSR, string where, string layerName)
        {
            int InSR = System.Convert.ToInt32(inSR);

            return _QueryUserInfo(mapServerName, geometry, geometryType, InSR, where, layerName);
        }

        public QueryAreasAndTheirRulesResult QueryAreasAndTheirRules(string mapServerName)
        {
            return _QueryAreasAndTheirRules(mapServerName);
        }

        /// <summary>
        /// useHistoryResult arrives as a bool here, while the POST variant has to parse it from
        /// text.
        /// </summary>
        public AnalysisLeakageResults AnalysisLeakage(string mapServerName, string areaInfoList, string handleValueInfo, string ruleType, string startDate, string endDate, bool useHistoryResult)
        {
            return _AnalysisLeakage(mapServerName, areaInfoList, handleValueInfo, ruleType, startDate, endDate, useHistoryResult);
        }

        public AnalysisLeakageResults AnalysisLeakagePost(string mapServerName, Stream stream)
        {
            //获得POST提交的参数
            string posparam = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection postcol = Tools.FillFromString(posparam);
            string areaInfoList = postcol["areaInfoList"] != null ? System.Uri.UnescapeDataString(postcol["areaInfoList"].ToString()) : "";
            string handleValueInfo = postcol["handleValueInfo"] != null ? System.Uri.UnescapeDataString(postcol["handleValueInfo"].ToString()) : "";
            string ruleType = postcol["ruleType"] != null ? System.Uri.UnescapeDataString(postcol["ruleType"].ToString()) : "";
            string startDate = postcol["startDate"] != null ? System.Uri.UnescapeDataString(postcol["startDate"].ToString()) : "";
            string endDate = postcol["endDate"] != null ? System.Uri.UnescapeDataString(postcol["endDate"].ToString()) : "";
            // Convert.ToBoolean accepts "true" or "false" in any case, but an absent field becomes
            // an empty string, which it rejects with a FormatException, so the POST body has to
            // include this field.
            bool useHistoryResult = Convert.ToBoolean(postcol["useHistoryResult"] != null ? System.Uri.UnescapeDataString(postcol["useHistoryResult"].ToString()) : "");
            return _AnalysisLeakage(mapServerName, areaInfoList, handleValueInfo, ruleType, startDate, endDate, useHistoryResult);
        }

        /// <summary>
        /// Takes year and month as separate strings and passes them on without parsing.
        /// </summary>
        public AnalysisLeakageResults QueryOneLevelDMA(string mapServerName, string startYear, string startMonth, string endYear, string endMonth)
        {
            return _QueryOnelevelDMA(mapServerName, startYear, startMonth, endYear, endMonth);
        }

        public AnalysisLeakageResults QueryTwoLevelDMA(string mapServerName, string layerName, string layerID, string geometry, string geometryType, string InSR, string startYear, string startMonth, string endYear, string endMonth)
        {
            // InSR is passed on as text here, unlike DmaSingleAreaAnalisis and QueryUserInfo,
            // which convert it to int first.
            return _QueryTwoLevelDMA(mapServerName, layerName, layerID, geometry, geometryType, InSR, startYear, startMonth, endYear, endMonth);
        }
    }
}
