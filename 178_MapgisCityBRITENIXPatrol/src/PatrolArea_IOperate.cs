/*
 * Defines the data shapes the patrol service exchanges: result wrappers that pair isSuccess and
 * errMsg with a payload, entity classes for areas, patrolers, plans, tasks and work times, and a
 * comparer for trace points. Wrappers start as failures with an empty message and empty lists, so
 * a method must set isSuccess itself once its work succeeds. On [DataContract] types only
 * [DataMember] members are serialized, and where Order is given it fixes the member sequence. The
 * property classes at the end carry rows for maintenance pages and have no serialization
 * attributes. CompareTrace orders trace strings by the timestamp that opens each one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using System.Collections;

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// Lists are created empty, but PatrolAreaInfo is left null, so a method returning a single
    /// area must assign it.
    /// </summary>
    [DataContract]
    public class PatrolAreaOperResult
    {
        [DataMember]
        public bool isSuccess;
        [DataMember]
        public string errMsg;
        [DataMember]
        public List<PatrolAreaInfo> PatrolAreaList;
        [DataMember]
        public List<PatrolerInfobase> Patrolerbase;
        [DataMember]
        public PatrolAreaInfo PatrolAreaInfo;

        public PatrolAreaOperResult()
        {
            isSuccess = false;
            errMsg = "";
            PatrolAreaList = new List<PatrolAreaInfo>();
            Patrolerbase = new List<PatrolerInfobase>();
        }
    }
    //巡查区块基本信息
    [DataContract]
    public class PatrolAreaInfo
    {

        /// <summary>
        /// Sets only the eight values passed in. FillColor, FillAlpha, the bounds Xmin to Ymax,
        /// PathID and EquipID keep their defaults (null or 0) until set separately. There is no
        /// parameterless constructor, so code creating one must supply all eight arguments.
        /// </summary>
        public PatrolAreaInfo(string AreaID, string AreaName, string AreaRings, string PatrolmanID,string ParentID,string paths,string keyPoints,string AreaType)
        {
            this.AreaID = AreaID;
            this.AreaName = AreaName;
            this.AreaRings = AreaRings;
            this.PatrolmanID = PatrolmanID;
            this.ParentID = ParentID;
            this.paths = paths;
            this.keyPoints=keyPoints;
            this.AreaType=AreaType;
        }
        /// <summary>
        /// These members have no Order, so DataContractSerializer writes them in alphabetical order
        /// of their names.
        /// </summary>
        [DataMember]
        public string AreaID;
        [DataMember]
        public string AreaName;
        /// <summary>
        /// AreaRings, paths and keyPoints are kept as strings; nothing in this class parses or
        /// checks their geometry.
        /// </summary>
        [DataMember]
        public string AreaRings;
        [DataMember]
        public string PatrolmanID;
        [DataMember]
        public string ParentID; 

        [DataMember]
        public string FillColor;
        [DataMember]
        public string FillAlpha;
        [DataMember]
        public double Xmin;
        [DataMember]
        public double Ymin;
        [DataMember]
        public double Xmax;
        [DataMember]
        public double Ymax;

        [DataMember]
        public string paths;

        [DataMember]
        public string keyPoints;
        [DataMember]
        public string AreaType;//0表示巡查区块，1表示路径，2表示设备
        [DataMember]
        public string PathID;//所属路线ID
        [DataMember]
        public string EquipID;//所属设备ID

    }
    [DataContract]
    public class PatrolerInfobase
    {
        /// <summary>
        /// Every string starts non-null, and UserImg, LeaveState and LeaveTypeID get non-empty
        /// defaults. DataContractSerializer does not run constructors when reading, so these
        /// defaults apply only to objects created in code.
        /// </summary>
        public PatrolerInfobase()
        {
            this.USERID = "";
            this.name = "";
            this.partment = "";
            this.IsOline = "";
            this.PHONE_NUMBER = "";
            this.Distance = "";
            this.Ptime = "";
            this.UserImg = "default_user.png";
            this.LeaveState = "正常";
            this.LeaveTypeID = "0";
        }

        /// <summary>
        /// Order 1 to 10 fixes the serialized member sequence regardless of the property names.
        /// </summary>
        [DataMember(Order = 1)]
        public string USERID { get; set; }
        [DataMember(Order = 2)]
        public string name { get; set; }
        [DataMember(Order = 3)]
        public string partment { get; set; }
        [DataMember(Order = 4)]
        public string IsOline { get; set; }
        [DataMember(Order = 5)]
        public string PHONE_NUMBER { get; set; }
        [DataMember(Order = 6)]
        public string Distance { get; set; }
        [DataMember(Order = 7)]
        public string Ptime { get; set; }
        //头像图片
        [DataMember(Order = 8)]
        public string UserImg { get; set; }
        //巡查员 状态 和标识
        [DataMember(Order = 9)]
        public string LeaveState { get; set; }
        [DataMember(Order = 10)]
        public string LeaveTypeID { get; set; }

    }
    /// <summary>
    /// depList holds the top of a department tree in which each DepartmentNode nests child
    /// departments and their users.
    /// </summary>
    [DataContract]
    public class PatrolMenResult
    {
        [DataMember]
        public bool isSuccess;
        [DataMember]
        public string errMsg;
        [DataMember]
        public List<DepartmentNode> depList;

        public PatrolMenResult()
        {
            isSuccess = false;
            errMsg = "";
            depList = new List<DepartmentNode>();
        }
    }

    /// <summary>
    /// Recursive tree node; both constructors create empty child lists, so code can add to depList
    /// and userList at once without null checks.
    /// </summary>
    public class DepartmentNode
    {
        public DepartmentNode()
        {
            depList = new List<DepartmentNode>();
            userList = new List<UserNode>();
            name = "";
            code = "";
        }

        /// <summary>
        /// name and code are stored as given, so null arguments stay null, unlike the parameterless
        /// constructor, which uses empty strings.
        /// </summary>
        public DepartmentNode(string name, string code)
        {
            depList = new List<DepartmentNode>();
            userList = new List<UserNode>();

            this.name = name;
            this.code = code;
        }

        public List<DepartmentNode> depList;
        public List<UserNode> userList;
        public string name;
        public string code;

    }

    public class UserNode
    {
        public UserNode()
        {
            id = "";
            name = "";
        }

        /// <summary>
        /// id and name are stored as passed, without the empty-string defaults of the other
        /// constructor.
        /// </summary>
        public UserNode(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public string id;
        public string name;
    }

    /// <summary>
    /// plan is created up front, so a failed result still carries a plan with ID -1 and empty
    /// collections rather than null.
    /// </summary>
    [DataContract]
    public class PatrolPlanResult
    {
        [DataMember]
        public bool isSuccess;
        [DataMember]
        public string errMsg;
        [DataMember]
        public PatrolPlanInfo plan;

        public PatrolPlanResult()
        {
            isSuccess = false;
            errMsg = "";

            plan = new PatrolPlanInfo();
        }
    }

    [DataContract]
    public class PatrolPlanInfo
    {
        /// <summary>
        /// ID starts at -1, as do the IDs of AreaInfo and PathInfo and the task and state numbers
        /// of Point and FadeBackInfo, so -1 marks a value that was never filled. Nested objects and
        /// lists are created empty, so consumers can iterate without null checks.
        /// </summary>
        public PatrolPlanInfo()
        {
            ID = -1;

            name = "";
            patrolManName = "";
            fstType = "";
            secType = "";
            area = new AreaInfo();
            path = new PathInfo();
            equipPoints = new List<Point>();
            pipePaths = new List<Pipe>();
            FBInfo = new List<FadeBackInfo>();
        }
        [DataMember]
        public int ID;
        [DataMember]
        public string name;
        [DataMember]
        public string patrolManName;
        [DataMember]
        public string fstType;
        [DataMember]
        public string secType;
        [DataMember]
        public AreaInfo area;
        [DataMember]
        public PathInfo path;
        [DataMember]
        public List<Point> equipPoints;
        [DataMember]
        public List<FadeBackInfo> FBInfo;
        [DataMember]
        public List<Pipe> pipePaths;
    }

    /// <summary>
    /// Carries an area as ID, name and a rings string; the -1 ID and empty strings stand until a
    /// loader fills them.
    /// </summary>
    public class AreaInfo
    {
        public AreaInfo()
        {
            ID = -1;
            name = "";
            rings = "";
        }
        public int ID;
        public string name;
        public string rings;
    }

    /// <summary>
    /// Carries a route as ID, name and a paths string; isArrive starts empty, so an unset value is
    /// neither yes nor no.
    /// </summary>
    public class PathInfo
    {
        public PathInfo()
        {
            ID = -1;
            name = "";
            paths = "";
            isArrive = "";
        }

        public int ID;
        public string name;
        public string paths;
        public string isArrive;//是否抵达
    }
   
    public class Point
    {
        /// <summary>
        /// taskID and PointState start at -1 and the strings start empty, matching FadeBackInfo,
        /// which carries the same task, time and state values.
        /// </summary>
        public Point()
        {
            equipType = "";
            equipEntity = "";
            taskID = -1;
            time = "";
            PointState = -1;
            Points = "";
        }
        [DataMember]
        public string equipType;
        [DataMember]
        public string equipEntity;
        [DataMember]
        public int taskID;
        [DataMember]
        public string time;
        [DataMember]
        public int PointState;
        [DataMember]
        public string Points;
    }
    /// <summary>
    /// Pairs a pipe's type and entity with its path string, all empty by default.
    /// </summary>
    public class Pipe
    {
        public Pipe()
        {
            pipeType = "";
            pipeEntity = "";
            path = "";
        }
        [DataMember]
        public string pipeType;
        [DataMember]
        public string pipeEntity; 
        [DataMember]
        public string path; 
    }
    public class FadeBackInfo
    {
        public FadeBackInfo()
        {
            taskID = -1;
            time = "";
            pointState = -1;
            point = "";
        }
        [DataMember]
        public int taskID;
        [DataMember]
        public string time;
        [DataMember]
        public int pointState;
        [DataMember]
        public string point;
    }

    [DataContract]
    public class PatrolerTraceResult
    {
        /// <summary>
        /// traces starts as an empty list of string arrays; the class puts no rule on array length
        /// or content.
        /// </summary>
        public PatrolerTraceResult()
        {
            isSuccess = false;
            errMsg = "";
            userID = "";
            userName = "";
            traces = new List<string[]>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess;
        [DataMember(Order = 2)]
        public string errMsg;
        [DataMember(Order = 3)]
        public string userID;
        [DataMember(Order = 4)]
        public string userName;
        [DataMember(Order = 5)]
        public List<string[]> traces;
    }

    [DataContract]
    public class WorkTimeBase
    {
        /// <summary>
        /// The defaults cover a whole day, 00:00:00 to 23:59:59, with timeID 0, so an unconfigured
        /// entry spans every moment of the day.
        /// </summary>
        public WorkTimeBase()
        {
            this.timeID = 0;
            this.startTime = "00:00:00";
            this.endTime = "23:59:59";
            this.remark = "";
        }
        [DataMember(Order = 1)]
        public int timeID;
        [DataMember(Order = 2)]
        public string startTime;
        [DataMember(Order = 3)]
        public string endTime;
        [DataMember(Order = 4)]
        public string remark;
    }
    [DataContract]
    public class WorkTime
    {
        /// <summary>
        /// Wraps a list of WorkTimeBase entries in the same success and message shape as the other
        /// results.
        /// </summary>
        public WorkTime()
        {
            this.isSuccess = false;
            this.errMsg = "";
            this.time = new List<WorkTimeBase>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess;
        [DataMember(Order = 2)]
        public string errMsg;
        [DataMember(Order = 3)]
        public List<WorkTimeBase> time;
    }
    public class CompareTrace : IComparer<string>//继承接口
    {
        /// <summary>
        /// Orders two trace strings by the text before their first comma, parsed as DateTime. A
        /// part that fails to parse becomes DateTime.MinValue, because TryParse writes that value
        /// on failure, so it sorts before every valid time. Example: "08:15:00,1,2" against
        /// "09:00:00,3,4" returns -1.
        /// </summary>
        public int Compare(string onePoint1, string onePoint2)
        {
            // When either string is blank the timestamps are not read. Two blanks compare equal,
            // and a blank sorts first: the result is -1 when only onePoint1 is blank and 1 when
            // only onePoint2 is.
            if (!string.IsNullOrWhiteSpace(onePoint1) && !string.IsNullOrWhiteSpace(onePoint2))
            {
                string strtime1 = onePoint1.Split(new char[] { ',' })[0];
                string strtime2 = onePoint2.Split(new char[] { ',' })[0];
                DateTime time1=new DateTime();
                DateTime time2=new DateTime();

                DateTime.TryParse(strtime1, out time1);
                DateTime.TryParse(strtime2, out time2);
                // Equal times give 0, so points sharing a timestamp have no fixed order under
                // List.Sort, which is not stable.
                if (time1 > time2)
                {
                    return 1;
                }
                else if (time1 == time2)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
                return string.IsNullOrWhiteSpace(onePoint1) == string.IsNullOrWhiteSpace(onePoint2) ? 0 : (string.IsNullOrWhiteSpace(onePoint1) ? -1 : 1);
        }
    }
    [DataContract]
    public class PlanTypeResult
    {
        /// <summary>
        /// typeList starts empty; each Plantypebase in it can nest further types through Childnode.
        /// </summary>
        public PlanTypeResult()
        {
            this.isSuccess = false;
            this.errMsg = "";
            this.typeList = new List<Plantypebase>();
        }
        [DataMember(Order = 1)]
        public bool isSuccess;
        [DataMember(Order = 2)]
        public string errMsg;
        [DataMember(Order = 3)]
        public List<Plantypebase> typeList;
    }
    [DataContract]
    public class Plantypebase
    {
        /// <summary>
        /// Childnode is not created here and stays null, so code building the tree must assign a
        /// list before adding children. PID starts at -1 while ID starts at 0.
        /// </summary>
        public Plantypebase()
        {
            this.ID = 0;
            this.PID = -1;
            this.PLANTYPE = "";
            this.LAYERFILTER = "";
        }
        [DataMember(Order = 1)]
        public int ID { set; get; }
        [DataMember(Order = 2)]
        public int PID { set; get; }
        [DataMember(Order = 3)]
        public string PLANTYPE { set; get; }
        [DataMember(Order = 4)]
        public List<Plantypebase> Childnode { set; get; }
        [DataMember(Order = 5)]
        public string LAYERFILTER { set; get; }
    }
    /// <summary>
    /// Holds only the success flag and message that the other result types also carry.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            this.isSuccess = false;
            this.errMsg = "";
        }
        [DataMember]
        public bool isSuccess;
        [DataMember]
        public string errMsg;
    }
    #region 养护返回数据封装

    //养护:反馈设置 封装类

    public class FeedbackSetItem
    {

        /// <summary>
        /// There is no constructor, so every property is null until assigned, unlike the classes
        /// below that default to empty strings. All values, including IsTrigger and Must, are
        /// strings.
        /// </summary>
        public string ID { get; set; }
        public string PlanTypeID { get; set; }
        public string FB_Desc { get; set; }
        public string FB_Type { get; set; }
        public string IsTrigger { get; set; }
        public string Trig_Condition { get; set; }
        public string FB_Group { get; set; }
        public string Must { get; set; }
    }
    public class MaintenanceReportItem
    {
        /// <summary>
        /// The numeric members start at 0 and NODENAME and NODEVALUE at null, so a new item has no
        /// name or value until filled.
        /// </summary>
        public MaintenanceReportItem()
        {
            this.ID0 = 0;
            this.NODEID = 0;
            this.NODENAME = null;
            this.NODEVALUE = null;
            this.PARENTID = 0;
            this.ORDERID = 0;
            this.IsType = 0;
        }
        public int ID0 { get; set; }
        public int NODEID { get; set; }
        public string NODENAME { get; set; }
        public string NODEVALUE { get; set; }
        public int PARENTID { get; set; }
        public int ORDERID { get; set; }
        public int IsType { get; set; }//图层 1  表单 0
    }
    //作业类型封装

    public class PlanTypeItem
    {
        /// <summary>
        /// As in FeedbackSetItem, every member including ID and PID is a string with no default, so
        /// it is null until set and numeric use needs conversion by the caller.
        /// </summary>
        public string ID { get; set; }
        public string PID { get; set; }
        public string PlanBigType { get; set; }
        public string PlanSmallType { get; set; }
        public string LayerFilter { get; set; }
        public string Exist { get; set; }
    }
    //巡查员 封装类

    public class PatrolMan
    {
        /// <summary>
        /// All properties start null; UserID, Phone_ID and Partment_ID are kept as strings.
        /// </summary>
        public string PHONE_MODEL { get; set; }
        public string PHONE_FACTORY { get; set; }
        public string UserID { get; set; }
        public string Phone_ID { get; set; }
        public string Partment_ID { get; set; }
        public string P_NAME { get; set; }
        public string D_NAME { get; set; }
        public string PhoneNumber { get; set; }
    }
    //方案 封装类

    public class PatrolPlanItem
    {
        /// <summary>
        /// All nine values start as empty strings, so none is null when the object is serialized or
        /// displayed.
        /// </summary>
        public PatrolPlanItem()
        {
            this.planCode = "";     // PLANID
            this.planName = "";     // PLANNAME
            this.planType = "";     // PLANTYPE
            this.planClass = "";    // PLANCLASS
            this.planPatrolArea ="";    // 巡检区域
            this.planMaker = "";    // CREATER
            this.departMent = "";   // CREATER_DEPART
            this.isFeedBack = "";   // 是否反馈
            this.planMadeTime = "";     // MAKEDATE
        }
        public string planCode { get; set; }        //方案编码
        public string planName { get; set; }        //方案名称
        public string planType { get; set; }        //方案大类
        public string planClass { get; set; }       //方案小类
        public string planPatrolArea { get; set; }  //巡检区域
        public string planMaker { get; set; }       //制作人
        public string departMent { get; set; }      //部门
        public string isFeedBack { get; set; }      //是否反馈
        public string planMadeTime { get; set; }    //制作时间
    }
    //任务 封装类

    public class PatrolTask
    {
        /// <summary>
        /// All sixteen values, including times and counts such as taskCount, are strings that start
        /// empty, so converting them to numbers or dates is left to the caller.
        /// </summary>
        public PatrolTask()
        {
            this.taskName = "";     // TASKNAME
            this.patrolClass = "";  // PATROLCLASS
            this.startTime = "";    // TARTTIME
            this.endTime = "";      // ENDTIME
            this.patroler = "";     // PATROLERNAME
            this.assignTime = "";   // ASSIGNTIME
            this.taskCount = "";    // TASKCOUNT
            this.planID = "";       // PLANID
            this.planFlowID = "";   // PLANFLOWID
            this.planTypeID = "";   // PLANTYPEID
            this.caseName = "";
            this.assigner = "";
            this.planType = "";
            this.planCycle = "";
            this.parentType = "";
            this.taskDesc = "";
        }
        public string taskName { get; set; }        //任务名称
        public string patrolClass { get; set; }     //巡检类型
        public string startTime { get; set; }       //开始时间
        public string endTime { get; set; }         //结束时间
        public string patroler { get; set; }        //巡查员
        public string assignTime { get; set; }      //下达时间
        public string taskCount { get; set; }       //下达次数
        public string planID { get; set; }          //方案编码
        public string planFlowID { get; set; }      //方案流水号
        public string planTypeID { get; set; }      //方案大类ID
        public string caseName { get; set; }        //案件名称
        public string assigner { get; set; }        //下达人
        public string planType { get; set; }        //方案类别
        public string planCycle { get; set; }       //计划周期
        public string parentType { get; set; } 
        public string taskDesc { get; set; }
    }

    //JQueryUI中selectmenu option 封装类

    public class SelectOption
    {
        /// <summary>
        /// Both values start empty, so an option built without assignments shows and submits an
        /// empty string.
        /// </summary>
        public SelectOption()
        {
            this.text = "";
            this.value = "";
        }
        public string text { get; set; }
        public string value { get; set; }
    }
    //下发任务参数
    public class TaskParams
    {
        /// <summary>
        /// frequency is the only value with a non-empty default, "1". selectedPlanNames, planIDs
        /// and underTakeManIDs each hold a combination in one string, so their separator must match
        /// the code that splits them.
        /// </summary>
        public TaskParams()
        {
            userID = "";
            trueName = "";
            selectedPlanNames = "";
            taskName = "";
            planIDs = "";
            underTakeManIDs = "";
            underTakeMan = "";
            beginTime = "";
            endTime = "";
            taskDetail = "";
            frequency = "1";
            cycleID = "";
            weekend = "";
        }
        public string userID { get; set; }//下发人员ID
        public string trueName { get; set; }//下发人真实姓名
        public string selectedPlanNames { get; set; }//任务来源（方案名称组合）
        public string taskName { get; set; }//任务名称
        public string planIDs { get; set; }//任务来源（方案ID组合）
        public string underTakeManIDs { get; set; }//承接人员ID
        public string underTakeMan { get; set; }//承接人员姓名
        public string beginTime { get; set; }//开始时间
        public string endTime { get; set; }//结束时间
        public string taskDetail { get; set; }//任务描述

        public string frequency { get; set; }//任务频率
        public string cycleID { get; set; }//计划工作周
        public string weekend { get; set; }//周末标识
    }

    //任务详情
    public class TaskInfo
    {

        /// <summary>
        /// All string properties start empty and canDel starts false, except planTypeID, which the
        /// constructor does not set and so stays null.
        /// </summary>
        public TaskInfo()
        {
            taskName = "";
            planName = "";
            planFlowID = "";
            taskID = "";
            userID = "";
            caseNO = "";
            taskDetail = "";
            startTime = "";
            endTime = "";
            keyEquipCount = "";
            readState = "";
            taskState = "";
            arriveState = "";
            feedState = "";
            feedInfo = "";
            planType = "";
            patroler = "";
            canDel = false;
            fbNum = "";
            keyPoint = "";
            arriveCount = "";
            isFebed = "";
            isFB = "";
        }
        public string fbNum { get; set; }
        public string isFB { get; set; }
        public string taskName { get; set; }
        public string planName { get; set; }
        public string planFlowID { get; set; }
        public string taskID { get; set; }
        public string userID { get; set; }
        public string caseNO { get; set; }
        public string taskDetail { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string keyEquipCount { get; set; }
        public string readState { get; set; }
        public string taskState { get; set; }
        public string arriveState { get; set; }
        public string feedState { get; set; }
        public string feedInfo { get; set; }
        public string planType { get; set; }
        public string planTypeID { get; set; }
        public string patroler { get; set; }
        public bool canDel { get; set; }
        public string keyPoint { get; set; }
        public string arriveCount { get; set; }
        public string isFebed { get; set; }
    }
    //养护 工单
    public class TaskUnit
    {
        /// <summary>
        /// The five strings start empty, so none is null until assigned.
        /// </summary>
        public TaskUnit()
        {
            taskName = "";
            startTime = "";
            endTime = "";
            patrolerName = "";
            patrolType = "";
        }
        public string taskName { get; set; }//任务名称
        public string startTime { get; set; }//开始时间
        public string endTime { get; set; }//结束时间
        public string patrolerName { get; set; }//巡查组员
        public string patrolType { get; set; }//巡查类型
    }
    #endregion
}
