/*
 * Defines the plain data carriers that the SCADA and DMA code fills and passes around: station and
 * sensor readings, user and sensor bindings, DMA area details and overviews, water-balance
 * figures, GIS statistics and drawing records. No type has methods beyond constructors, and those
 * constructors only set defaults or allocate empty lists, so a fresh object has no null collection
 * wherever one is allocated. Defaults differ by type: BindUser.id starts at 1, BindSensor uses 0,
 * and BindUserToArea and BindSensorToArea use -1. Five water-balance classes inherit
 * BlanceOriginalWater's area, period and editor fields, and AreaAttachSensor extends DMAAreaDetail
 * with a list of stations.
 */
using System;
using System.Collections.Generic;

namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// 站点实时数据
    /// </summary>
    public class StationData
    {
        /// <summary>
        /// All members are public fields with no defaults, so every string, including the
        /// coordinates x and y, is null until assigned and stays text; any consumer parses the
        /// numbers itself.
        /// </summary>
        public string stationOrder;
        public string stationId;
        public string stationName;
        /// <summary>
        /// The constructor allocates this list so code can add sensors to a new station at once;
        /// assigning null later brings the null case back.
        /// </summary>
        public List<SensorData> sensors;
        public string x;
        public string y;
        public StationData()
        {
            sensors = new List<SensorData>();
        }
    }

    /// <summary>
    /// 传感器数据
    /// </summary>
    public class SensorData
    {
        /// <summary>
        /// Reading, alarm flag and unit are all strings, so a numeric value or flag must be parsed
        /// by whoever consumes it; unset fields are null.
        /// </summary>
        public string name;
        public string sensorId;
        public string value;
        public string fAlarm;
        public string unit;
    }

    /// <summary>
    /// 压力预警阈值数据
    /// </summary>
    public class PressureThresholdData
    {
        /// <summary>
        /// There is no constructor, so every threshold, limit and delay is a string that stays null
        /// until set, and nothing here checks or compares them.
        /// </summary>
        public string order;
        public string stationId;
        public string stationName;
        public string inletPressure_1;
        public string inletPressure_2;
        public string uplimit_1;
        public string lowlimit_1;
        public string uplimit_2;
        public string lowlimit_2;
        public string delay;
    }

    /// <summary>
    /// 绑定的的数据类型
    /// </summary>
    public class BindUser
    {
        /// <summary>
        /// Sets id to 1 and every string to empty text, so a new binding carries empty strings
        /// rather than nulls.
        /// </summary>
        public BindUser()
        {
            this.id = 1;
            this.userId = "";
            this.userName = "";
            this.bindType = "";
            this.bindLayer = "";
            this.bindUserNum = "";
            this.bindEquipNum = "";
        }
        public int id { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
        //绑定 类型 目前有 图和 区域
        public string bindType { get; set; }
        public string bindLayer { get; set; }
        public string bindUserNum { get; set; }
        public string bindEquipNum { get; set; }
        /// <summary>
        /// 绑定历史记录
        /// </summary>
        public class bindHistory
        {
             /// <summary>
             /// This nested type repeats the outer class's members as plain fields and adds
             /// bindDatatime. It has no constructor, so its strings start null and id starts at 0,
             /// unlike BindUser. Nesting ties only the type name to BindUser, not any instance.
             /// </summary>
             public int id;
             public string userId;
             public string userName;
             public string bindType;
             public string bindLayer;
             public string bindUserNum;
             public string bindEquipNum;
             public string bindDatatime;
        }
    }

    /// <summary>
    /// In this sensor binding record, the constructor zeroes the numbers and empties the strings.
    /// </summary>
    public class BindSensor
    {
        public BindSensor()
        {
            this.id = 0;
            this.areaId = 0;
            this.sensorID = "";
            this.SensorType = "";
            this.areaCodeId = 0;
            // minValue is a float here, an int in BindSensorToArea and a double in
            // SenrsorTypeDetail, so copying a value into the int field needs an explicit cast that
            // drops the fraction (2.7 becomes 2).
            this.minValue = 0;
            this.type = "";
            this.FlowType = "";
        }
        public int id { get; set; }
        public int areaId { get; set; }
        public string sensorID { get; set; }
        public string SensorType { get; set; }
        public int areaCodeId { get; set; }
        public float minValue { get; set; }
        public string type { get; set; }
        public string FlowType { get; set; }
        /// <summary>
        /// 绑定传感器值
        /// </summary>
        public class BindSensorValue
        {
            /// <summary>
            /// This type mirrors the outer members as fields and has no constructor, so sensorID
            /// and the other strings are null and the numbers 0 on a new instance.
            /// </summary>
            public int id;
            public int areaId;
            public string sensorID;
            public string SensorType;
            public int areaCodeId;
            public float minValue;
            public string type;
            public string FlowType;
        }
    }

    /// <summary>
    /// 根据userID查询区域
    /// </summary>
    public class BindUserToArea
    {
        /// <summary>
        /// id and AreaID start at -1, so a test against 0 does not detect an unset value; paging
        /// starts at page 1 with 30 rows.
        /// </summary>
        public BindUserToArea()
        {
            this.id = -1;
            this.userID = "";
            this.AreaID = -1;
            this.OpenAccountDate = "";
            this.PhoneNumber = "";
            this.Address = "";
            this.MeterName = "";
            this.WaterNature = "";
            this.Type = "";
            this.queryState = "";
            this.pageNumber = 1;
            this.pageSize =30;
            // X and Y are doubles set to 0, whereas BindSensorToArea keeps its X and Y as floats
            // starting at -1.
            this.X = 0;
            this.Y = 0;
        }
        public int id {get;set;}
        public string userID { get; set; }//绑定户号
        public string OpenAccountDate { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string MeterName { get; set; }
        public string WaterNature { get; set; }
        public string Type { get; set; }
        public int AreaID { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string queryState { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
    }

    public class BindUserToAreaValue
    {
        /// <summary>
        /// Sets empty strings and areaId 0 on construction, 0 here rather than the -1 used in
        /// BindUserToArea.
        /// </summary>
        public BindUserToAreaValue()
        {
            this.userid = "";
            this.operType = "";
            this.areaId = 0;
        }
        public string userid { get; set; }
        public string operType { get; set; }
        public int areaId { get; set; }
       /// <summary>
       /// This nested field-only copy has no constructor, so its strings are null until assigned.
       /// </summary>
       public class BindUserToAreaValue1{
            public string userid;
            public string operType;
            public int areaId;
       }

    }

    public class BindUserToAreaID
    {
        public BindUserToAreaID()
        {
            // userID starts as empty text rather than null.
            this.userID = "";
        }
        public string userID { get; set; }
    }

    /// <summary>
    /// 绑定传感器到区域
    /// </summary>
    public class BindSensorToArea
    {
        /// <summary>
        /// Sets nearly every number to -1 and every string to empty. Paging starts at -1 for both
        /// page number and size, not 1 and 30 as in BindUserToArea, so a request built from a fresh
        /// instance carries -1 for both unless they are set.
        /// </summary>
        public BindSensorToArea() {
            this.SensorID = "";
            this.StationID = -1;
            this.SensorTypeID = -1;
            this.pageSize = -1;
            this.pageNumber = -1;
            this.AreaID = -1;
            this.X = -1;
            this.Y = -1;
            this.minValue = -1;
            this.StationName = "";
            this.SensorTypeName = "";
            this.FlowType = "";
            this.type = "";
            this.PointTabID = -1;
            this.sensorName = "";
            this.shortName = "";
            this.queryState = "";
            this.sensorType = "";

        }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public string SensorID { get; set; }
        public int StationID { get; set; }
        public int SensorTypeID { get; set; }
        public int AreaID { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        /// <summary>
        /// The constructor does not touch MinScale and MaxScale, so they start at 0 rather than -1
        /// like the other numbers.
        /// </summary>
        public float MinScale { get; set; }
        public float MaxScale { get; set; }
        /// <summary>
        /// minValue is an int here and defaults to -1.
        /// </summary>
        public int minValue { get; set; }
        public string StationName { get; set; }
        public string SensorTypeName { get; set; }
        public string FlowType { get; set; }
        public string type { get; set; }
        public string queryState { get; set; }
        public int PointTabID { get; set; }
        public string sensorName { get; set; }
        public string shortName { get; set; }
        /// <summary>
        /// sensorType, SensorTypeID and SensorTypeName are separate members, and nothing here keeps
        /// them consistent.
        /// </summary>
        public string sensorType { get; set; }
    }

    /// <summary>
    /// 区域供水统计     
    /// </summary>
    public class DailyWaterSupply
    {
        public string stationName;
        /// <summary>
        /// The explicit 0 matches the default a double gets anyway; stationName stays null.
        /// </summary>
        public double supplyWater = 0;
        public double rate=0;
    }

    /// <summary>
    /// 时间--值对
    /// </summary>
    public class TimeValue
    {
        /// <summary>
        /// time is text and value a double; no format for time is enforced here.
        /// </summary>
        public string time;
        public double value;
    }

    /// <summary>
    /// DMA详情--十字交叉点集
    /// </summary>
    public class DMACrossPointDetail 
    {
        /// <summary>
        /// The crossing point's location is a single coordinate string; caliber and direction are
        /// text too.
        /// </summary>
        public int id;
        public int areaId;
        public string coordinate;
        public string caliber;
        public string direction;
    }

    /// <summary>
    /// 区域贴身情况--各年度用作概述
    /// </summary>
    public class DMAAreaOverview 
    {
        /// <summary>
        /// year and counts are strings, so summing counts requires parsing them first.
        /// </summary>
        public string completionStatus;
        public string year;
        public string counts;
    }


    //封装--DMA运行总览
    public class DMAOperOverview 
    {
        /// <summary>
        /// All figures are stored as given; nothing here derives supplyDiff or the ratios from
        /// supply and register, or keeps them consistent.
        /// </summary>
        public int areaId;
        public string areaName;
        public double supply;
        public double register;
        public double supplyDiff;
        public double supplyDiffRatio;
        public double supplyDiffAlarm;
        public double leakAlarm;
        public double leak;
        public double leakRatio;
        public string date; 
    }



    /// <summary>
    /// 列表点赞
    /// </summary>
    public class DMAPostFabulous
    {
        public string AreaId { get; set; }
        public string ReportTime { get; set; }
        public int CommentId { get; set; }
        public string CommentName { get; set; }
        /// <summary>
        /// Sets empty strings and CommentId 0 on construction.
        /// </summary>
        public DMAPostFabulous() {
            AreaId = "";
            ReportTime = "";
            CommentId = 0;
            CommentName = "";
        }
    }

    /// <summary>
    /// 查询点赞数量
    /// </summary>
    public class DMAGetFabulous 
    {
        public string ReportState;
        public int FabulousNum;
        /// <summary>
        /// Sets ReportState to empty text and FabulousNum to 0 on construction.
        /// </summary>
        public DMAGetFabulous() {
            ReportState = "";
            FabulousNum = 0;
        }
    
    }


    /// <summary>
    /// 查询传感器数据得到的返回结果格式 （最小流量：min_flow）
    /// </summary>
    public class DMADataResult 
    {
        public string sensorID;
        public int minValue;
        /// <summary>
        /// The constructor does not allocate field, so it stays null until assigned, while datas
        /// starts as an empty list of string-to-string dictionaries.
        /// </summary>
        public List<string> field;
        public List<Dictionary<string, string>> datas;
        public DMADataResult() {
            datas = new List<Dictionary<string, string>>();
        }
    }


    /// <summary>
    /// 评论信息
    /// </summary>
    public class CommentItem 
    {
        public string areaId;
        public string reportTime;
        public string commentText;
        public string commentTime;
        public string commentName;
        /// <summary>
        /// commentId is a string here but CommentId is an int in DMAPostFabulous, so moving a value
        /// between them needs a conversion.
        /// </summary>
        public string commentId;
    }


    public class StationInfo
    {
        /// <summary>
        /// The scale limits are strings here but doubles in StationDMA.
        /// </summary>
        public string stationID;
        public string minScale;
        public string maxScale;
    }
    /// <summary>
    /// DMA全详情
    /// </summary>
    public class DMAAreaDetail 
    {
        public int id;
        /// <summary>
        /// This is distinct from id; both are ints and nothing here relates them.
        /// </summary>
        public int areaIDForSensor;
        //父区域ID
        public int parentID;
        //父区域 名称
        public string parentName;
        //绘图的Geometry
        public string geometry;
        //站点数量（子站）
        public string station;
        //编号
        public string innerEncode;
        //区域等级
        public string areaLevels;
        //编码
        public string areaEncode;
        //名称
        public string areaName;
        //所属单位
        public string office;
        public string waterMeterBrand;
        //管道材料
        public string materials;
        //用户数量
        public int userCount;
        //管网长度
        public double gwLength;
        //单位管长最小夜间流量
        public double unitTubeMinNightFlow;
        //最小夜间流量
        public double minNightFlow;
        //传送方式
        public string transmissionMode;
        //负责人
        public string dutyPerson;
        //建设进度
        public string completionStatus;
        //起始时间
        public string startTimne;
        //竣工日期
        public string buildTime;
        //目标漏损率
        public double targetLeakageRate;
        public double controlLoss;
        //背景损失
        public double backgroundLoss;
        //阈值
        public double alarmValue;
        //创建者
        public string creater;
        public string createTime;
        public int deleteStatus;
        /// <summary>
        /// These totals and leakage figures are stored, not computed; no code here keeps
        /// actualLeakage in step with supplyWaterTotal and registeredTotal.
        /// </summary>
        public double supplyWaterTotal;
        public double registeredTotal;
        public double backgroundLeakage;
        public double targetLeakage;
        public double actualLeakage;
        public double value1;
        /// <summary>
        /// 管网漏失指数
        /// </summary>
        public double gwLeakageExponent;
        /// <summary>
        /// 最小流量时间
        /// </summary>
        public string monthDate;
        /// <summary>
        /// This holds a single crossing-point record, not a list, and is null until assigned
        /// because the class has no constructor; dmaSensorInf below is likewise a single object.
        /// </summary>
        public DMACrossPointDetail dmaCrossPointDetail;
        //DMA区域对应的子站信息
        public DMASensorInf dmaSensorInf;
    }





    /// <summary>
    /// 传感器类型详细信息
    /// </summary>
    public class SenrsorTypeDetail 
    {
        /// <summary>
        /// minValue is a double here, unlike the int and float versions in the binding classes.
        /// </summary>
        public int id;
        public int areaId;
        public string SensorID;
        // 计量位置
        public string MeteringPosition;
        public double minValue;
        //传感器类型
        public string sensorType;
    }

    /// <summary>
    /// 传感器类型（外扩的属性）
    /// </summary>
    public class SensorType 
    {
        //传感器类型名称
        public string senrsorTypeName;
        /// <summary>
        /// This list is not allocated, so a new SensorType has a null list.
        /// </summary>
        public List<SenrsorTypeDetail> senrsorTypeDetailList;
    }



    //DMA下的站点集
    public class StationDMA 
    {
        public int stationID;
        public string stationName;
        public string stationTypeID;
        public string address;
        public double minScale;
        public double maxScale;
        public int width;
        public int height;
        public double x;
        public double y;
        /// <summary>
        /// This list is not allocated and stays null until assigned, so any loop over it needs a
        /// null check.
        /// </summary>
        public List<SensorDMA> sensorDMA;
    }
    public class SensorDMA 
    {
        /// <summary>
        /// alarm is a plain int here, while ScadaSensor carries a full AlarmItem object.
        /// </summary>
        public int alarm;
        public string sensorID;
        public string sensorName;
        public string shortName;
        public int stationID;
        public string stationName;
        // 区域名称
        public string areaName;
        public string sensorTypeName;
        public string unit;
        public double lastValue;
        public string lastTime;
        public string direction;
        public string stationType;
    }



    /// <summary>
    /// Every quantity is a float, which keeps about seven significant digits, so a volume such as
    /// 12345678.9 is held as 12345679; the audit fields are strings.
    /// </summary>
    public class WATERSTATISTIC 
    {
        public int areaID;
        //区域名称
        public string areaName;
        //自供
        public float selfSupportWater;
        //外供
        public float otherSupportWater;
        //合计供水量
        public float allSupportWater;
        //注册用水量
        public float registerWater;
        //合计损失水量
        public float allLeakWater;
        //管网漏失量
        public float leakageWater;
        /// <summary>
        /// Values are stored as given; nothing here checks that the billing, unbilled and loss
        /// parts add up to allSupportWater.
        /// </summary>
        public float billingWater;
        public float unBillingWater;
        public float lossWater;
        public float meteringLossWater;
        public float otherLossWater;
        public float meteringBillingWater;
        public float unMeteringBillingWater;
        public float meteringUnBillingWater;
        public float unMeteringUnBillingWater;
        public float exposedLossWater;
        public float unExposedLossWater;
        public float backgroundLossWater;
        public float containerLossWater;
        public float residentWatchError;
        public float unResidentWatchError;
        public float xFactorLossWater;
        public float diffSupplyAlarm;
        public float leakdownAlarm;
        public float targetLeakRatio;
        public string creator;
        public string createDate;
        public string modifier;
        public string modifyDate;
    }


    /// <summary>
    /// 拥有传感器的区域DMA区域
    /// </summary>
    public class AreaAttachSensor : DMAAreaDetail
    {
        /// <summary>
        /// Inherits every DMAAreaDetail field and adds the stations; the list is not allocated, so
        /// it is null on a new instance.
        /// </summary>
        public List<StationDMA> stationDMA;
    }



    /// <summary>
    /// 流量计量共用基类
    /// </summary>
    public class BlanceOriginalWater 
    {
        /// <summary>
        /// serialNumber and ID are separate ints; yearMonth, lasttime and lastPerson are plain text
        /// shared by the five subclasses.
        /// </summary>
        public int serialNumber;
        public int ID;
        //区域名称
        public string areaName;
        public string description;
        public string yearMonth;
        public string lasttime;
        public string lastPerson;
    }



    /// <summary>
    /// 供水量基类
    /// </summary>
    public class WaterSupply : BlanceOriginalWater 
    {
        /// <summary>
        /// Adds a type label and a float total to the shared fields.
        /// </summary>
        public string type;
        public float allSupplyValue;
    }


    /// <summary>
    /// 供水计量基类
    /// </summary>
    public class WaterMeasure : BlanceOriginalWater 
    {
        //累计供水量
        public float waterYield;
        /// <summary>
        /// billingType and meteringType are free text; no allowed values are enforced here.
        /// </summary>
        public string billingType;
        public string meteringType;
        public string createTime;
        public string createPerson;
    }


    /// <summary>
    /// 用水量基类
    /// </summary>
    public class WaterLeakage : BlanceOriginalWater 
    {
        /// <summary>
        /// Adds its own createTime and createPerson alongside the inherited lasttime and
        /// lastPerson.
        /// </summary>
        public string type;
        public float leakageWater;
        public string createTime;
        public string createPerson;
    }


    /// <summary>
    /// 水表偏差用水基类
    /// </summary>
    public class WateMeterDeviation : BlanceOriginalWater 
    {
        /// <summary>
        /// lossRatio is a string while usedWater and lossWater are floats, so any ratio arithmetic
        /// needs parsing first.
        /// </summary>
        public string lossRatio;
        public float usedWater;
        //漏失水量
        public float lossWater;
        public string residentsType;
    }


    /// <summary>
    /// 计量折漏失水量基类
    /// </summary>
    public class OtherLosed : BlanceOriginalWater 
    {
        /// <summary>
        /// Has the same shape as WaterLeakage, with losedWater in place of leakageWater.
        /// </summary>
        public string type;
        //漏失水量
        public float losedWater;
        public string createTime;
        public string createPerson;
    }

    /// <summary>
    /// GIS事件上报业务类别统计
    /// </summary>
    public class GISFClsNums 
    {
        public string time;
        /// <summary>
        /// The field initializer allocates the table, so each instance starts with an empty list of
        /// rows, where each row is a list of strings.
        /// </summary>
        public List<List<string>> listInfo = new List<List<string>>();
    }

    /// <summary>
    /// GIS事件上报按员工统计工作量
    /// </summary>
    public class GISStaffWorkload 
    {
        /// <summary>
        /// 0上报总量
        /// 1已处理量
        /// 2处理率
        /// 3未处理量
        /// 4已回访量
        /// 5回访率
        /// </summary>
        public int nSign;
        /// <summary>
        /// This list is allocated on construction, like GISFClsNums.listInfo; nSign is an int left
        /// at 0 until set.
        /// </summary>
        public List<List<string>> listInfo = new List<List<string>>();
    }

    /// <summary>
    /// DMA相关属性
    /// </summary>
    public class BaseDMAreaItem 
    {
        public int id;
        public int parentID;
        public string parentName;
        public string geometry;
        public string station;
        public string innerEncode;
        public string areaEncode;
        public string areaName;
        public string office;
        public string materials;
        public int userCount;
        public double gwLength;
        public string dutyPerson;
        public string completionStatus;
        public string startTimne;
        public string buildTime;
        public double targetLeakageRate;
        public string creater;
        public string createTime;
        /// <summary>
        /// standardPressure is a double and the three link counts are ints, all 0 by default.
        /// </summary>
        public double standardPressure;
        public int linkMeter;
        public int linkSensor;
        public int linkGage;

        /// <summary>
        /// children makes the type a tree of the same type, with no depth limit. The constructor's
        /// empty list lets a recursive walk handle leaves without null checks, as long as nothing
        /// assigns null.
        /// </summary>
        public List<BaseDMAreaItem> children;
        public BaseDMAreaItem() {
            children = new List<BaseDMAreaItem>();
        }
    }

    /// <summary>
    /// 传感数据
    /// </summary>
    public class DMASensorItem 
    {
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string id; 
        /// <summary>
        /// 所属区域
        /// </summary>
        public string areaId;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string type;  
        /// <summary>
        /// 站点名称
        /// </summary>
        public string name; 
        /// <summary>
        /// 流量
        /// </summary>
        public double value; 
        /// <summary>
        /// 地理位置
        /// </summary>
        public string direction; 
        /// <summary>
        /// 最新时间
        /// </summary>
        public string time; 
    
    }

    /// <summary>
    /// 压力图
    /// </summary>
    public class PressureMap 
    {
        /// <summary>
        /// 入口压力值
        /// </summary>
        public List<SensorValue> entryPressure;
        /// <summary>
        /// 末端压力值
        /// </summary>
        public List<SensorValue> weakPressure;
        /// <summary>
        /// 最小压力值
        /// </summary>
        public double minPressure;
        /// <summary>
        /// Allocates both series; minPressure is not set here and starts at 0.
        /// </summary>
        public PressureMap(){
            entryPressure = new List<SensorValue>();
            weakPressure = new List<SensorValue>();
        }
    }

    public class SensorValue
    { 
        /// <summary>
        /// Holds a double value and a text time, the same shape as TimeValue but a separate type,
        /// so neither can be assigned to the other.
        /// </summary>
        public double value;
        public string time;
    }

    /// <summary>
    /// 信息大类统计条目（JSON中使用）
    /// </summary>
    public class StatItem<T> 
    {
        /// <summary>
        /// Pairs a category label with a list of T; the list is not allocated and is null until
        /// set.
        /// </summary>
        public string category { get; set; }
        public List<T> list { get; set; }
    }

    /// <summary>
    /// usage is the only numeric field; every other field is text and null until assigned.
    /// </summary>
    public class WaterMeter 
    {
        /// <summary>
        /// 用户号
        /// </summary>
        public string userid;
        /// <summary>
        /// 表编号
        /// </summary>
        public string meterid;
        /// <summary>
        /// 型号
        /// </summary>
        public string model;
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 口径
        /// </summary>
        public string caliber;
        /// <summary>
        /// 读表方式
        /// </summary>
        public string readmode;
        /// <summary>
        /// 用水性质
        /// </summary>
        public string wnature;
        /// <summary>
        /// 累计值
        /// </summary>
        public double usage;
        /// <summary>
        /// 安装日期
        /// </summary>
        public string installdate;
        /// <summary>
        /// 状态
        /// </summary>
        public string state;
        /// <summary>
        /// 水表建议
        /// </summary>
        public string suggestion;
    }
    /// <summary>
    /// DMA各计量点流量偏差水量
    /// </summary>
    public class AbnormalAlarm 
    {
        /// <summary>
        /// 分区
        /// </summary>
        public string areaName;
        /// <summary>
        /// 告警类型
        /// </summary>
        public string type;
        /// <summary>
        /// 状态
        /// </summary>
        public string status;
        /// <summary>
        /// 异常原因
        /// </summary>
        public string reason;
        /// <summary>
        /// 报警时间
        /// </summary>
        public string time;
    }
    /// <summary>
    /// DMA管网基本信息
    /// </summary>
    public class PipeInfo 
    {
        /// <summary>
        /// 管网长度
        /// </summary>
        public float length;
        /// <summary>
        /// 用户数量
        /// </summary>
        public int userCount;
        /// <summary>
        /// Setting 0 repeats the defaults a new float and int already have.
        /// </summary>
        public PipeInfo() {
            this.length = 0;
            this.userCount = 0;
        }
    }

    /// <summary>
    /// 数据库DMA分区内传感器的公共属性
    /// </summary>
    public class DMASensorInf
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public string id; 
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string SensorType;
        /// <summary>
        /// 传感器地理位置
        /// </summary>
        public string direction; 
        /// <summary>
        /// 最小
        /// </summary>
        public double MinValue; 
        public string Name;
        /// <summary>
        /// 内部编码
        /// </summary>
        public int innercode;
        /// <summary>
        /// 子站名称
        /// </summary>
        public string stationName;
        /// <summary>
        /// 子站类型
        /// </summary>
        public string stationType;
        /// <summary>
        /// 所属分区名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// 传感器的当先实时值
        /// </summary>
        public string currentValue;
        /// <summary>
        /// 传感器当前实时值的限值
        /// </summary>
        public string currentLimitValue;
        /// <summary>
        /// 传感器超限标识
        /// </summary>
        public string flag;
        /// <summary>
        /// 超限起始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 流量传感器下限值
        /// </summary>
        public double lowLimit;
        /// <summary>
        /// 压力传感器下限值
        /// </summary>
        public double ll_limit;
        /// <summary>
        /// 流量传感器上限值
        /// </summary>
        public double upLimit;
        /// <summary>
        /// 压力传感器上限值
        /// </summary>
        public double hh_limit;
    }

    /// <summary>
    /// 图纸信息
    /// </summary>
    public class GraphicInfo 
    {
                   /// <summary>
                   /// ID and the drawing attributes are plain fields with no validation; weight is
                   /// held as text, not as a number.
                   /// </summary>
                   public int ID;
        public string numbering;
        /// <summary>
        /// 图片类型
        /// </summary>
        public string type;
        /// <summary>
        /// 图形类型
        /// </summary>
        public string geo;
        public string img;
        public string color;
        public string weight;
        public string name;
        public string remark;
    }

    public class MeteringAreaInfo 
    {
        /// <summary>
        /// The hierarchy is held only as parentId on each item, unlike BaseDMAreaItem's children
        /// list, so building a tree means grouping items by parentId.
        /// </summary>
        public int id;
        public int parentId;
        public string areaCode;
        public string areaName;
        public string geometry;
        public int userCount;
        public string meterBrand;
        public string transType;
        public string departName;
        public double targetLeakage;
        public string creator;
        public string createTime;
        public int level;
    }

}
