/*
 * Holds plain data objects for patrol plans, patrol tasks, patrol areas, layer filters, key
 * points, plan cycles and maintenance customization, together with serializable request parameter
 * classes that derive from BaseSerialOper. Almost every type is a set of public fields plus a
 * constructor that gives them starting values such as empty strings, zero, DateTime.MinValue or
 * DateTime.MaxValue. The types share no state and need no call order: callers create an instance,
 * fill its fields and pass it on. The only logic beyond constructors is TaskInfoEx.GetCode, which
 * builds a task code from a text prefix and an eight-digit zero-padded ID.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Robot;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Patrol plan record whose fields are all public and mutable. Comma-separated lists such as
    /// UserIDs and UserNames are kept as single strings, so callers split and join them themselves.
    /// </summary>
    public class PlanInfoEx
    {
        public int ID;                            //计划ID
        public string Name;                       //计划名称
        public int CycleID;                       //计划周期ID
        public int AreaID;                        //巡检辖区ID
        public string AreaName;                   //巡检区域名称
        public string FilterIDs;                  //巡检图层过滤ID
        public string FilterNames;                //巡检图层过滤名称
        public int TolenceTime;                   //容差时间
        public string Travel;                     //执行者路径
        public string Creator;                    //管理者设计者id
        public int CreatorId;                     //管理者设计者
        public string CreatorDept;                //管理者部门
        public string Station;                    //受理台
        public DateTime CreateTime;               //管理者设计日期
        public int UseFlag;                       //计划状态标识
        public int IsExist;                       //计划是否删除
        public DateTime StartTime;                //计划执行开始时间
        public DateTime EndTime;                  //计划执行结束时间
        public string StartMonth;                 //计划执行开始月份
        public string StartWeek;                  //计划执行开始星期
        public string StartWeekday;               //计划执行开始日
        public string UserIDs;                    //巡检人员ID，逗号间隔
        public string UserNames;                  //巡检人员名称，逗号间隔
        public string Description;                //备注
        public int SeedID;                        //计划ID生成种子
        public int IsSend;                        //维护登记发送状态
        public DateTime Time1;                    //开始执行时间
        public DateTime Time2;                    //截至执行时间
        public int NeedFeedBack;                  //计划是否需要反馈信息
        public int WeekEndTask;                   //周末也执行任务
        public double patrolPntRadius;        //巡检点半径
        public double patrolLinRadius;        //巡检线半径
        /// <summary>
        /// Nested map keyed first by one string and then by another, with a radius as the value.
        /// The constructor creates the outer dictionary empty; inner dictionaries must be created
        /// by whoever adds an outer key.
        /// </summary>
        public Dictionary<string, Dictionary<string, double>> dicPatrolSpecRadius;      //各类型设施特定的巡检范围
        public string planType;                         //计划类型
        public string where;                           //查询条件
        public string TimeSapnForTwoOnDay;              //日间隔上限
        /// <summary>
        /// Fields not assigned here keep the language defaults: CreatorId stays 0 and planType
        /// stays null, so code reading planType must handle null as well as empty.
        /// </summary>
        public PlanInfoEx()
        {
            ID = 0;
            Name = string.Empty;
            CycleID = 0;
            AreaID = 0;
            AreaName = "";
            FilterIDs = string.Empty;
            FilterNames = string.Empty;
            TolenceTime = 0;
            Travel = string.Empty;
            Creator = string.Empty;
            CreatorDept = string.Empty;
            Station = string.Empty;
            CreateTime = DateTime.MinValue;
            UseFlag = 0;
            IsExist = 0;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            StartMonth = string.Empty;
            StartWeek = string.Empty;
            StartWeekday = string.Empty;
            UserIDs = string.Empty;
            UserNames = string.Empty;
            Description = string.Empty;
            SeedID = 0;
            IsSend = 0;
            Time1 = DateTime.MinValue;
            Time2 = DateTime.MinValue;
            NeedFeedBack = 0;
            WeekEndTask = 0;
            patrolPntRadius = 0.0;
            patrolLinRadius = 0.0;
            where = string.Empty;
            TimeSapnForTwoOnDay = string.Empty;
            // Allocated here so callers can add entries at once without a null check.
            dicPatrolSpecRadius = new Dictionary<string, Dictionary<string, double>>();
        }
    }

    /// <summary>
    /// Patrol task record. FilterID, FilterName and CycleName are single strings here, while the
    /// plan type uses the plural FilterIDs and FilterNames.
    /// </summary>
    public class TaskInfoEx
    {
        public int ID;                //任务ID
        public int PlanID;            //计划ID
        public string Type;           //任务类型：常规，临时，定制
        public string Name;           //任务名称
        public int CycleID;           //周期类型ID，上旬，中旬，下旬，双周，月，季度，半年，一年
        public string CycleName;      //周期类型名称
        public int AreaID;            //巡检区域ID
        public string AreaName;       //巡检区域名称
        public string FilterID;       //图层过滤ID
        public string FilterName;     //图层过滤名称
        // 通过容差时间计算出来任务的截止时间
        public int TolenceTime;       //容差时间
        public string Travel;         //执行者路径
        public DateTime StartTime;    //任务执行开始时间
        public DateTime EndTime;      //任务执行结束时间
        public string CheckState;     //审核状态：已审核，未审核
        public long TotalSum;           //总设施数
        public long TotalFBSum;         //已反馈设施数
        public double TotalLenth;       //总线路长度
        public double PipeLenth;        //管线长度
        public DateTime CreateTime;   //设计时间
        public string Creator;        //设计者
        public string Station;        //受理台
        public string Description;    //备注
        public int IsExist;           //任务是否存在
        public int CheckID;           //审核员ID
        public string UserIDs;        //巡查人员ID，逗号间隔
        public string UserNames;      //巡查人员名称，逗号间隔
        public int IsSend;            //发送标识
        //临时应急任务才有下面一个字段
        public int IsInsert;          //是否插单：插单 1，普通 0            
        /// <summary>
        /// Set to the current time by the constructor, so a new task's next start time is its
        /// creation time until a caller moves it.
        /// </summary>
        public DateTime nextTaskStartTime;      //下个周期任务开始时间，与指定周期往后顺延
        //任务初始化
        public TaskInfoEx()
        {
            // AreaName, FilterName and TotalLenth are not assigned below, so they start as null,
            // null and 0.
            ID = 0;
            Type = "常规";
            Name = string.Empty;
            CycleID = 0;
            CycleName = string.Empty;
            PlanID = 0;
            FilterID = string.Empty;
            AreaID = 0;
            TolenceTime = 0;
            Travel = string.Empty;
            StartTime = DateTime.MinValue;
            // EndTime starts at DateTime.MaxValue, so a new task has no end date. A check such as
            // "now > EndTime" is false until a caller sets a real end time.
            EndTime = DateTime.MaxValue;
            CheckState = "未审核";
            TotalSum = 0;
            PipeLenth = 0.0;
            // Taken from the local clock when the object is built, not when it is saved, so two
            // tasks built a moment apart get different CreateTime values.
            CreateTime = DateTime.Now;
            Creator = string.Empty;
            Station = string.Empty;
            Description = string.Empty;
            IsExist = 1;
            CheckID = 0;
            UserIDs = string.Empty;
            UserNames = string.Empty;
            IsSend = 0;
            TotalFBSum = 0;
            // A new task starts with IsInsert = 1 and IsExist = 1.
            IsInsert = 1;
            nextTaskStartTime = DateTime.Now;
        }

        /// <summary>
        /// Returns a task code of prefix plus eight digits, or an empty string when ID falls
        /// outside 1 to 99999999.
        /// </summary>
        public string GetCode(string planType = "")
        {
            // Default prefix, used when planType is null, empty or only whitespace.
            string prefix = "RWXJ";
            // Any other planType is passed to AppUtil.GetChineseSpell, and its result replaces the
            // default prefix entirely.
            if (!string.IsNullOrWhiteSpace(planType))
            {
                prefix = AppUtil.GetChineseSpell(planType);
            }
            // Each branch pads ID with zeros to exactly eight digits, so the code length stays
            // fixed. For example, ID 42 falls in the 10 to 99 range and gives "RWXJ" + "000000" +
            // "42" = "RWXJ00000042", and ID 12345678 gives "RWXJ12345678". ID 0, any negative ID,
            // and any ID of 100000000 or more reach the final else and return string.Empty with no
            // prefix, so callers must treat an empty result as "no code".
            if (ID >= 1 && ID <= 9)
                return prefix + string.Format("0000000{0}", ID);
            else if (ID >= 10 && ID <= 99)
                return prefix + string.Format("000000{0}", ID);
            else if (ID >= 100 && ID <= 999)
                return prefix + string.Format("00000{0}", ID);
            else if (ID >= 1000 && ID <= 9999)
                return prefix + string.Format("0000{0}", ID);
            else if (ID >= 10000 && ID <= 99999)
                return prefix + string.Format("000{0}", ID);
            else if (ID >= 100000 && ID <= 999999)
                return prefix + string.Format("00{0}", ID);
            else if (ID >= 1000000 && ID <= 9999999)
                return prefix + string.Format("0{0}", ID);
            else if (ID >= 10000000 && ID <= 99999999)
                return prefix + string.Format("{0}", ID);
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// Patrol area record. Both polygon geometries are held as strings, and AreaType selects
    /// between the two area sources named in its comment.
    /// </summary>
    public class AreaInfoEx
    {
        public int AreaID;        //巡检任务ID
        public string Name;           //巡检任务名称
        public string PathPolygon;    //巡检范围轨迹面
        public string AreaPolygon;    //区域范围实体面
        public int AreaType;          //巡检任务区域类型，0游离时划的区域面，1 SDE中保存的区域面
        public string station;        //受理台
        public string UserIDs;        //巡查人员ID，逗号间隔
        public string UserNames;      //巡查人员名称，逗号间隔
        public int ParentID;        //任务ID
        /// <summary>
        /// A single-precision float, so large areas keep only about seven significant digits.
        /// </summary>
        public float Area;            //面积
        public AreaInfoEx()
        {
            AreaID = 0;
            Name = string.Empty;
            PathPolygon = string.Empty;
            AreaPolygon = string.Empty;
            AreaType = 0;
            station = string.Empty;
            UserIDs = string.Empty;
            UserNames = string.Empty;
            ParentID = 0;
            Area = 0.00F;
        }
    }

    /// <summary>
    /// Groups the layer filters for one plan, keyed by TmpID. The list starts empty, never null.
    /// </summary>
    public class PlanFilterInfo
    {
        public int TmpID;      //计划ID
        public List<LayerFilterInfo> filterList;//规划图层过滤信息表
        public PlanFilterInfo()
        {
            TmpID = 0;
            filterList = new List<LayerFilterInfo>();
        }
    }

    /// <summary>
    /// Links a display layer name to its GIS layer name and a query condition string for that
    /// layer.
    /// </summary>
    public class LayerFilterInfo
    {
        public int ID;                    // ID
        public string LayerName;          // 图层中文名称
        public string GisLayerName;       // 图层英文名称
        public string LayerFilterCon;     // 图层查询条件
        public LayerFilterInfo()
        {
            ID = 0;
            LayerName = string.Empty;
            GisLayerName = string.Empty;
            LayerFilterCon = string.Empty;
        }
    }

    /// <summary>
    /// Key point record for a plan. Geometry and position are strings, and Lenth is a length value.
    /// </summary>
    public class KeyPointEx
    {
        public int ID;
        public int PlanID;
        public int Type;
        public string LayerName;
        public string GisLayer;
        public string FiledName;
        public string FiledVal;
        public string position;
        public string Geom;
        public double Lenth;
        public string remark;
        public string remark1;
        public int classType;
        public double patrolRadius;
        public string feedbackTable;//转储表名
        public KeyPointEx()
        {
            ID = 0;
            PlanID = 0;
            Type = 0;
            LayerName = string.Empty;
            GisLayer = string.Empty;
            FiledName = string.Empty;
            FiledVal = string.Empty;
            position = string.Empty;
            Geom = string.Empty;
            Lenth = 0;
            remark = string.Empty;
            remark1 = string.Empty;
            // classType starts at 1, not 0, unlike the other numeric fields here.
            classType = 1;
            patrolRadius = 0.0;
            feedbackTable = "";
        }
    }

    /// <summary>
    /// Totals for a key point list. The counts and the pipe length are separate fields, and nothing
    /// here keeps them in step with keyPointList.
    /// </summary>
    public class KeyPointInfo
    {
        public long nPntCount;            //巡检点个数
        public double dPipeLen;            //管线长度
        public long nFBPntCount;          //已巡查的巡检点
        public List<KeyPointEx> keyPointList;
        public KeyPointInfo()
        {
            nPntCount = 0;
            dPipeLen = 0;
            nFBPntCount = 0;
            keyPointList = new List<KeyPointEx>();
        }
    }

    /// <summary>
    /// Plan cycle definition: a length in Unit, repeated Frequency times.
    /// </summary>
    public class PlanCycleInfo
    {
        public int ID;
        public string Name;
        public int CycleLen;
        public string Unit;
        public int Frequency;
        public PlanCycleInfo()
        {
            ID = 0;
            Name = string.Empty;
            CycleLen = 0;
            // The unit defaults to the day unit string, so a cycle with no unit set is read in
            // days.
            Unit = "天";
            Frequency = 0;
        }
    }

    /// <summary>
    /// Settings holder whose constructor sets monthDay to 25, beginDay to 10 and bAutoSend to
    /// false.
    /// </summary>
    public class XmlInfo
    {
        public string gisServerName;
        public int monthDay;
        public int beginDay;
        public bool bAutoSend;
        public XmlInfo()
        {
            gisServerName = string.Empty;
            monthDay = 25;
            beginDay = 10;
            bAutoSend = false;
        }
    }

    #region 数据接口参数

    /// <summary>
    /// Request parameters for a single-layer query. Marked Serializable so the fields can be
    /// serialized and sent through the BaseSerialOper base type.
    /// </summary>
    [Serializable]
    public class PwSingleLayerQueryOpr : BaseSerialOper
    {
        public string strLayerName;
        public short nGeomType;
        public double dRad;
        public long nPolyLen;
        public D_Dot[] pPolyXY;
        public string strCon;
        /// <summary>
        /// Explicitly null rather than empty, so a serialized request with no custom field carries
        /// null.
        /// </summary>
        public string strCustomField = null;

        /// <summary>
        /// rect and center are created per instance, so callers can set their members directly
        /// without allocating them first.
        /// </summary>
        public D_Rect rect = new D_Rect();
        public D_Dot center = new D_Dot();
    }

    [Serializable]
    public class PwEditLayerAttOper : BaseSerialOper
    {
        /// <summary>
        /// Parameters for editing attributes on one layer. The shape fields match the query
        /// request, and strFldName/strFldVal carry the field and value to write.
        /// </summary>
        public string strLayerName;
        public string strFldName;
        public string strFldVal;
        public short nGeomType;
        public double dRad;
        public long nPolyLen;
        public D_Dot[] pPolyXY;
        public string strAttCon;

        public D_Rect rect = new D_Rect();
        public D_Dot center = new D_Dot();
    }

    /// <summary>
    /// Parameters for editing region geometry on a layer, with the geometry passed as one string
    /// and a key field name.
    /// </summary>
    [Serializable]
    public class PwEditRegInfoOper : BaseSerialOper
    {
        public string strLayerName;
        public string strKeyFldName;
        public string strRegGeomInfo;
    }

    [Serializable]
    public class PwMobileMediaUpLoadOpr : BaseSerialOper
    {
        public string strLayerName;
        public string strFldName;
        public string strElemGUID;
        /// <summary>
        /// A 64-bit integer despite its b prefix. The constructor sets it to 1.
        /// </summary>
        public Int64 bLocal;
        public string strFileName;
        /// <summary>
        /// strUploader is not set by the constructor and stays null.
        /// </summary>
        public string strUploader;

        public PwMobileMediaUpLoadOpr()
        {
            strLayerName = string.Empty;
            strElemGUID = string.Empty;
            bLocal = 1;
            strFileName = string.Empty;
            strFldName = string.Empty;
        }
    }
    #endregion

    #region 养护定制
    /// <summary>
    /// 巡检定制的维修维护设备
    /// </summary>
    public class DevMaintainInfo
    { 
#region 定制设备信息
        /// <summary>
        /// Starts at -1, while the other IDs in this file start at 0. Code testing whether this
        /// record has an id must compare against -1.
        /// </summary>
        public Int64 id;         //配置设备ID（自增的）
        public string maintainName;//维护子系统名称
        public string taskNoPrefix;//任务前缀
        public string devLedgerTblName; //物理表名
        public string devTaskTblName;   //任务表名
        public string stationName;    //受理台名称
        public string gisLayerName; //设备图层名称
        public string gisLayerCon; //图层过滤条件
        public int taskCreateTimeSpace;   //每次生成任务的时间间隔（单位 天）；=7 每隔7天生成一次巡检任务 0表示不分隔，一次生成所有任务
        /// <summary>
        /// Starts as an empty list, never null.
        /// </summary>
        public List<string> maintainTypeList;   //设备关联的维护类型表
        //对应的巡检计划类型
        public string planType;

        //是否可编辑设备台帐的一般属性（编码，名称，关联实体对象）及对象[0]（设备维护类型，维护周期，维护人员，建议执行时间等）
        public bool bCanEdit;

        //是否可新增设备台账,默认可以新增
        public bool bCanAdd;
        //是否可修改设备台帐中的维护类型。// 维护周期单位为天的，默认不可更新。其他情况均可更新。0=不可更新,1=可更新维护周期，其他不可以， 2 = 处于修改状态的光缆设置此字段
        public int bCanUpdate;

        //出台计划标准时间字段
        public string standTimeFld;

        /// <summary>
        /// Defaults to false in the constructor, like XmlInfo.bAutoSend.
        /// </summary>
        public bool bAutoSend;  //是否自动同步到外业
        #endregion

        public DevMaintainInfo()
        {
            id = -1;
            maintainName = string.Empty;
            taskNoPrefix = string.Empty;
            devLedgerTblName = string.Empty;
            devTaskTblName = string.Empty;
            stationName = string.Empty;
            gisLayerName = string.Empty;
            gisLayerCon = string.Empty;
            taskCreateTimeSpace = 0;
            maintainTypeList = new List<string>();
            // New instances allow editing and adding by default (both true), but bCanUpdate starts
            // at 0.
            bCanEdit = true;
            bCanAdd = true;
            bCanUpdate = 0;
            standTimeFld = string.Empty;
            planType = string.Empty;
            bAutoSend = false;
        }
    }
    /// <summary>
    /// 维护子系统定制的维护周期
    /// </summary>
    public class DevMaintainCycleInfo
    { 
        #region 维护周期数据类型

        /// <summary>
        /// Maintenance cycle: cycleSpace holds the interval value, and maxDelayDays follows the
        /// rule given in its own comment, where 0 ties the task end to the cycle end.
        /// </summary>
        public string cycleName;       //维护周期名称
        public int cycleSpace;  //间隔值
        public string cycleUnit;      //间隔单位（其实没用）
        public int maxDelayDays;  //最大可延迟天数  0表示周期结束才能结束任务

        #endregion

        public DevMaintainCycleInfo()
        {
            cycleName = string.Empty;
            cycleUnit = string.Empty;
            cycleSpace = 0;
            maxDelayDays = 0;
        }
    }
    /// <summary>
    /// 巡检定制的维修维护台账记录
    /// </summary>
    public class DevMaintainLedgerInfo
    { 
        #region 台账信息

        public int id;         //基础定时任务（自增的） sys_maintain_ledger
        public DateTime planBeginTime;             // 计划开始时间
        public DateTime planEndTime;               // 计划结束时间
        public string maintainCycle;               // 维护周期
        public string maintainType;                // 维护类型
        public string maintainPeople;              // 维护人员
        public string maintainState;               // 执行状态
        public string businessName;                // 业务系统
        public string stationName;                 // 受理台
        #endregion

        /// <summary>
        /// Ledger times start open, from DateTime.MinValue to DateTime.MaxValue, so an unfilled
        /// ledger covers every date.
        /// </summary>
        public DevMaintainLedgerInfo()
        {
            id = 0;
            planBeginTime = DateTime.MinValue;
            planEndTime = DateTime.MaxValue;
            maintainCycle = string.Empty;
            maintainType = string.Empty;
            maintainPeople = string.Empty;
            maintainState = string.Empty;
            businessName = string.Empty;
            stationName = string.Empty;
        }
    }
    /// <summary>
    /// 周期维护计划记录指向区域
    /// </summary>
    public class DevMaintainRegInfo
    {
        /// <summary>
        /// 64-bit region ID, matching the Int64 ids used in the station records below.
        /// </summary>
        public Int64 regID;                  //区域ID（自增）
        public string regName;               //区域名称
        public string geomInfo;              //区域图元信息
        public string stationInfo;           //区域所在监控室
        public string regUserName;           //区域对应的巡线人员

        public DevMaintainRegInfo()
        {
            regID = 0;
            regName = string.Empty;
            geomInfo = string.Empty;
            stationInfo = string.Empty;
            regUserName = string.Empty;
        }
    }
    /// <summary>
    /// 养护任务
    /// </summary>
    public class DevMaintainTaskInfo
    {
        #region 任务属性

        public int ledgerID;           // 台帐ID（sys_maintain_ledger）的Id
        public string taskNo;          // 任务单号（区分外业拿回来的任务）
        public DateTime beginTime;           // 创建时间
        public DateTime endTime;             // 建议完成时间
        public DateTime lastFinishTime;      // 质保时间（超过这个时间的任务）
        public string maintainTaskPeople;    // 周期巡检组
        public string businessName;          // 对应业务系统名称
        public string stationName;           // 受理台
        public string planType;              // 任务类别

        #endregion
        /// <summary>
        /// endTime and lastFinishTime both start at DateTime.MaxValue, so a new task never counts
        /// as overdue or past warranty until a caller sets them.
        /// </summary>
        public DevMaintainTaskInfo()
        {
            ledgerID = 0;
            taskNo = string.Empty;
            beginTime = DateTime.MinValue;
            endTime = DateTime.MaxValue;
            lastFinishTime = DateTime.MaxValue;
            maintainTaskPeople = string.Empty;
            businessName = string.Empty;
            stationName = string.Empty;
            planType = string.Empty;
        }
    }

    /// <summary>
    /// 养护任务反馈信息
    /// </summary>
    public class StationMaintainInfo
    {
        #region 任务反馈属性

        public Int64 id;                      //巡检任务反馈ID
        public string workType;               //检查项目
        public DateTime beginTime;            //开始时间
        public DateTime endTime;              //结束时间
        public string maintainPeople;         //巡检人员
        public string maintainCycle;      //巡检周期
        public string fbType;                 //反馈类型，周期巡检，日常巡检，临时巡检

        #endregion

        /// <summary>
        /// Feedback time range starts open (MinValue to MaxValue), like the other maintenance
        /// records.
        /// </summary>
        public StationMaintainInfo()
        {
            id = 0;
            workType = string.Empty;
            beginTime = DateTime.MinValue;
            endTime = DateTime.MaxValue;
            maintainPeople = string.Empty;
            maintainCycle = string.Empty;
            fbType = string.Empty;
        }
    }
    /// <summary>
    /// 养护任务台账记录计划预反馈信息
    /// </summary>
    public class StationTaskInfo
    {
        #region 任务反馈属性

        /// <summary>
        /// Holds the planID link as Int64, while DevMaintainTaskInfo.ledgerID is an int.
        /// </summary>
        public Int64 id;                  //养护任务台账记录ID
        public string taskNo;       //计划编号
        public string workType;    //供电局	检查项目
        public Int64 planID;              //计划ID
        public DateTime beginTime;  //开始时间
        public DateTime endTime;    //结束时间
        public string maintainPeople; //巡检人员
        public string fbType;         //反馈类型，周期巡检，日常巡检，临时巡检

        #endregion

        public StationTaskInfo()
        {
            id = 0;
            taskNo = string.Empty;
            workType = string.Empty;
            planID = 0;
            beginTime = DateTime.MinValue;
            endTime = DateTime.MaxValue;
            maintainPeople = string.Empty;
            fbType = string.Empty;
        }
    }

    /// <summary>
    /// 表的字段信息
    /// </summary>
    public class TblFieldsInfo
    {
        /// <summary>
        /// One field of a table row: name, value as text, and a FieldTypeEnum type.
        /// </summary>
        public string fieldName;
        public string fieldVal;
        public FieldTypeEnum fieldType;

        public TblFieldsInfo() {
            fieldName = string.Empty;
            fieldVal = string.Empty;
            // The type starts as FieldTypeEnum.UnKnown until a caller sets it, so consumers should
            // check for that value before interpreting fieldVal.
            fieldType = FieldTypeEnum.UnKnown;
        }
    }

    /// <summary>
    /// 表的一行信息
    /// </summary>
    public class TblRowInfo
    {
        /// <summary>
        /// Fields are kept in list order with no lookup by name, so finding a field means scanning
        /// the list.
        /// </summary>
        public List<TblFieldsInfo> fieldInfoList;

        public TblRowInfo()
        {
            fieldInfoList = new List<TblFieldsInfo>();
        }
    }

    #region 数据接口参数

    /// <summary>
    /// Parameters for adding a place-name label: text, position (dx, dy), box size (dwidth,
    /// dheight) and font direction.
    /// </summary>
    [Serializable]
    public class PwAddlocalNameOper : BaseSerialOper
    {
        public string strLocalName;
        public Double dx;
        public Double dy;
        public Double dwidth;
        public Double dheight;

        public Int32 nFontDir;//字体方向

        public PwAddlocalNameOper()
        {
            strLocalName = string.Empty;
            dx = 0.0;
            dy = 0.0;
            dwidth = 0.0;
            dheight = 0.0;
            nFontDir = 0;
        }
    }

    /// <summary>
    /// Same layout as PwAddlocalNameOper, plus strKeyValue, which identifies the label to edit.
    /// </summary>
    [Serializable]
    public class PwEditLocalNameOper : BaseSerialOper
    {
        public string strKeyValue;
        public string strLocalName;
        public Double dx;
        public Double dy;
        public Double dwidth;
        public Double dheight;

        public Int32 nFontDir;//字体方向

        public PwEditLocalNameOper()
        {
            strLocalName = string.Empty;
            dx = 0.0;
            dy = 0.0;
            dwidth = 0.0;
            dheight = 0.0;
            nFontDir = 0;
            strKeyValue = string.Empty;
        }
    }
    #endregion

    #endregion
    /// <summary>
    /// SYS_PATROL_TASK 存储的内容
    /// </summary>
    public class XJTableInfo
    {
        /// <summary>
        /// Every field is a string with no constructor, so all of them start as null. Numeric
        /// values such as AreaType and IsExist must be parsed by the reader, unlike the int fields
        /// of AreaInfoEx.
        /// </summary>
        public string ID;        //巡检任务ID

        public string Name;           //巡检任务名称

        public string PathPolygon;    //巡检范围轨迹面

        public string AreaPolygon;    //区域范围实体面

        public string AreaType;          //巡检任务区域类型，0游离时划的区域面，1 SDE中保存的区域面

        public string ParentID;        //任务ID

        public string station;        //受理台

        public string UserIDs;        //巡查人员ID，逗号间隔

        public string UserNames;      //巡查人员名称，逗号间隔

        public string IsExist;

        public string bizName;//应急系统分类
    }
}
