/*
 * Holds the data shapes passed around for events, work orders, workflow cases, annual plans, money
 * statistics and patrol statistics, plus two pieces of behaviour. Most constructors set their
 * strings to "" and their ints to 0 so that fresh objects carry empty values instead of nulls; the
 * few exceptions are noted where they occur. StationTaskManage.AutoCreateStationTask queries the
 * database for maintenance points that have no task starting today or later. It builds one task
 * per point and hands the whole batch to TelnoDex.EquipmentMaintenance. The three
 * INewTaskNotification classes follow a single pattern: each counts one user's pending cases under
 * "工程管理" for its own list of business names and writes the count into a TipMessage. The classes
 * share no state and need no particular call order.
 */
using Robot;
using CityServer.Lawer;
using TelnoDex;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ObreRel
{
    /// <summary>
    /// Extends ScheduleAndParamsInfo with a task name and a creator ID and name. Each of these is
    /// marked DataMember so it takes part in System.Runtime.Serialization data contracts.
    /// </summary>
    public class ScheduleAndParamsInfo_TJ : ScheduleAndParamsInfo
    {
       
        [System.Runtime.Serialization.DataMember]
        public string taskName
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public string createUserID
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public string createUserName
        {
            get;
            set;
        }



    }

    /// <summary>
    /// A flat event record made of public fields. It holds the generic event columns together with
    /// the Chinese-named project columns at the end, so one object can carry both.
    /// </summary>
    public class EventItemInfo
    {
        public int ID;
        public string EventID;
        public string EventName;
        public string EventType;
        public string EventCode;
        public string EventState;
        public string ReportStation;
        public string DealStation;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime;
        public string UpdateTime;
        public string UpdateState;
        public string Picture;
        public string Radios;
        public string XY;
        public string BusinessType;
        public string Summary;
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;
        public string DealInfo;
        public string RelateParentEvent;
        public string GeoPath;
        public string GeoArea;
        public string 项目名称;
        public string 负责人;
        public string 计划开工时间;
        public string 计划竣工时间;
        public string 总投资;
        public string 资金来源;


        /// <summary>
        /// Every string field is set to "" and ID, IsRelatedCase and IsStick are set to 0, so no
        /// field of a new instance is null and callers can compare against "" without a null check.
        /// </summary>
        public EventItemInfo()
        {
            this.ID = 0;
            this.EventID = "";
            this.EventName = "";
            this.EventType = "";
            this.EventCode = "";
            this.EventState = "";
            this.ReportStation = "";
            this.DealStation = "";
            this.ReporterName = "";
            this.ReporterDepart = "";
            this.ReportTime = "";
            this.FinishTime = "";
            this.UpdateTime = "";
            this.UpdateState = "";
            this.Picture = "";
            this.Radios = "";
            this.XY = "";
            this.BusinessType = "";
            this.Summary = "";
            this.SummaryDetail = "";
            this.BizCode = "";
            this.EventMainTable = "";
            this.FieldGroup = "";
            this.SummaryField = "";
            this.IsCreate = "";
            this.IsReport = "";
            this.IsRelatedCase = 0;
            this.IsStick = 0;
            this.RelateEvents = "";
            this.RelateFields = "";
            this.DealInfo = "";
            this.RelateParentEvent = "";
            this.GeoPath = "";
            this.GeoArea = "";

            this.项目名称 = "";
            this.负责人 = "";
            this.计划开工时间 = "";
            this.计划竣工时间 = "";
            this.总投资 = "";
            this.资金来源 = "";
        }
    }

    /// <summary>
    /// There is also an EventItem in TelnoDex. Inside ObreRel the short name resolves to this
    /// class, which is why AnnualPlan spells out TelnoDex.EventItem.
    /// </summary>
    public class EventItem
    {
        /// <summary>
        /// Blanks the string properties and zeroes ID and ReporterID. Reason and Backman are not
        /// touched here, so they are null until assigned.
        /// </summary>
        public EventItem()
        {
            this.ID = 0;
            this.EventCode = "";
            this.EventSource = "";
            this.EventState = "";
            this.EventType = "";
            this.EventClass = "";
            this.Position = "";
            this.UserCode = "";
            this.UserTel = "";
            this.UserName = "";
            this.DistrictName = "";
            this.Address = "";
            this.Description = "";
            this.Images = "";
            this.Audios = "";
            this.ReporterID = 0;
            this.ReporterName = "";
            this.ReporterGroup = "";
            this.ReportTime = "";
            

        }

        public int ID
        {
            get;
            set;
        }

        //编号
        public string EventCode
        {
            get;
            set;
        }

        public string EventSource
        {
            get;
            set;
        }

        public string EventState
        {
            get;
            set;
        }
        //类型
        public string EventType
        {
            get;
            set;
        }

        /// <summary>
        /// EventClass is the only property in this class that carries DataMember; the others have
        /// no serialization attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string EventClass
        {
            get;
            set;
        }

        public string Position
        {
            get;
            set;
        }

        //行政区划
        public string DistrictName
        {
            get;
            set;
        }

        public string UserCode
        {
            get;
            set;
        }

        public string UserTel
        {
            get;
            set;
        }
        //用户单位
        public string UserName
        {
            get;
            set;
        }
        public string Address
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }

        public string Images
        {
            get;
            set;
        }

        //语音
        public string Audios
        {
            get;
            set;
        }
        //上报员ID
        public int ReporterID
        {
            get;
            set;
        }
        //上报员
        public string ReporterName
        {
            get;
            set;
        }
        //上报员单位
        public string ReporterGroup
        {
            get;
            set;
        }
        //上报时间
        public string ReportTime
        {
            get;
            set;
        }
        //合理不合理原因
        public string Reason
        {
            get;
            set;
        }

        //受理人
        public string Backman
        {
            get;
            set;
        }

    }




    //供暖供热供排系统 实时统计
       #region 供暖供热供排系统 实时统计

    public class HXGDModel
    {
        /// <summary>
        /// None of these string properties has an initializer, so any that are not filled stay
        /// null. The upper-case names are kept exactly as written, and renaming one changes the
        /// member name that a name-based serializer or binder sees.
        /// </summary>
        public string PROJ_NAMEZW
        {
            get;
            set;
        }

        public string SHENQINGNAME
        {
            get;
            set;
        }

        public string M_HANDTYPE
        {
            get;
            set;
        }

        public string OPERATEDATE
        {
            get;
            set;
        }

        public string PREV_AUTH_NAME
        {
            get;
            set;
        }

        public string PREV_AUTH_TIME
        {
            get;
            set;
        }

        public string M_INTOLE_TRADA
        {
            get;
            set;
        }

        public string QUESTION_TYPE
        {
            get;
            set;
        }

        public string M_TYPE
        {
            get;
            set;
        }

        public string M_STATUS
        {
            get;
            set;
        }

        /// <summary>
        /// INST_ID and PROJ_ID correspond to vINST_ID and vPROJ_ID in HXGDCheckResModel and
        /// HXGDDealModel; only the v prefix differs.
        /// </summary>
        public string INST_ID
        {
            get;
            set;
        }

        public string PROJ_ID
        {
            get;
            set;
        }

        public string NEXT_AUTH_ID
        {
            get;
            set;
        }

        public string NODE_ID
        {
            get;
            set;
        }

        public string M_CODE
        {
            get;
            set;
        }

        public string M_CALLTIME
        {
            get;
            set;
        }

        public string M_LINKMAN
        {
            get;
            set;
        }

        public string M_LINKTEL
        {
            get;
            set;
        }

        public string M_ADDRESS
        {
            get;
            set;
        }

        public string M_HOUSECODE
        {
            get;
            set;
        }

        public string M_DISPATCHCONTENT
        {
            get;
            set;
        }

        public string IFHB
        {
            get;
            set;
        }

        public string MER_CODE
        {
            get;
            set;
        }


    }

    /// <summary>
    /// A result envelope: r_code and r_meaning describe the outcome and r_body holds the rows.
    /// </summary>
    public class HXGDListResult
    {
        /// <summary>
        /// The constructor creates an empty list so r_body can be iterated or appended to straight
        /// away; r_code and r_meaning stay null until set.
        /// </summary>
        public HXGDListResult()
        {
            this.r_body = new List<HXGDModel>();

        }
        public List<HXGDModel> r_body
        {
            get;
            set;
        }


        public string r_code
        {
            get;
            set;
        }

        public string r_meaning
        {
            get;
            set;
        }



    }


    /// <summary>
    /// A check result: returnvalue plus the v-prefixed instance, project and next-node identifiers,
    /// all as strings.
    /// </summary>
    public class HXGDCheckResModel
    {
        public string returnvalue
        {
            get;
            set;
        }

        public string vINST_ID
        {
            get;
            set;
        }

        public string vPROJ_ID
        {
            get;
            set;
        }

        public string vNEXT_NODE_ID
        {
            get;
            set;
        }


    }

    /// <summary>
    /// Has the same envelope shape as HXGDListResult but carries HXGDCheckResModel rows; its
    /// constructor likewise guarantees a non-null empty r_body.
    /// </summary>
    public class HXGDCheckResResult
    {
        public HXGDCheckResResult()
        {
            this.r_body = new List<HXGDCheckResModel>();

        }
        public List<HXGDCheckResModel> r_body
        {
            get;
            set;
        }


        public string r_code
        {
            get;
            set;
        }

        public string r_meaning
        {
            get;
            set;
        }



    }


    /// <summary>
    /// Carries the project, instance and node identifiers together with vPROC_SCHE and vREMARK.
    /// There is no constructor, so every property starts null.
    /// </summary>
    public class HXGDDealModel
    {
        public string vPROJ_ID
        {
            get;
            set;
        }

        public string vINST_ID
        {
            get;
            set;
        }

        public string vNODE_ID
        {
            get;
            set;
        }

        public string vPROC_SCHE
        {
            get;
            set;
        }

        public string vREMARK
        {
            get;
            set;
        }


    }



    #endregion

    /// <summary>
    /// Every member is a string, including the coordinates x and y, so any numeric use of them
    /// needs parsing by the caller.
    /// </summary>
    public class KFEventInfo
    {
        public string eventCode     //事件编号
        {
            get;
            set;
        }
        public string eventState   //事件状态
        {
            get;
            set;
        }
        public string problemType  //问题类型
        {
            get;
            set;
        }

        public string gdType  //工单类型
        {
            get;
            set;
        }



        public string callTime //致电时间
        {
            get;
            set;
        }
        public string linkMan   //客户姓名
        {
            get;
            set;
        }
        public string linkTel   //客户电话
        {
            get;
            set;
        }
        public string address   //详细地址
        {
            get;
            set;
        }
        public string houseCode   //户号
        {
            get;
            set;
        }
        public string dispatchContent  //工单内容
        {
            get;
            set;
        }

        public string x
        {
            get;
            set;
        }
        public string y
        {
            get;
            set;
        }

    }


    /// <summary>
    /// Three string keys paired with an int count. kfCount defaults to 0 while the keys default to
    /// null.
    /// </summary>
    public class KFEventCountInfo
    {
        public string kfProblemType
        {
            get;
            set;
        }

        public string kfGdType
        {
            get;
            set;
        }

        public string kfEventState
        {
            get;
            set;
        }

        public int kfCount
        {
            get;
            set;
        }
    }


    #region 管线巡检相关


    /// <summary>
    /// arriveRate is stored on its own and nothing here derives it from arriveNum and arriveCount.
    /// arriveNumView is a separate string as well, so whoever fills an item must keep these values
    /// consistent with each other.
    /// </summary>
    public class PatrolArriveStatItem
    {


        public string name
        {
            get;
            set;
        }

        public int arriveNum
        {
            get;
            set;
        }

        public int arriveCount
        {
            get;
            set;
        }

        public string arriveNumView
        {
            get;
            set;
        }

        public double arriveRate
        {
            get;
            set;
        }

        public int reportNum
        {
            get;
            set;
        }

      
    }


    /// <summary>
    /// Like the arrive statistics, validRate is not computed from patrolDistance and
    /// validPatrolDistance here; the code that fills the item sets all three.
    /// </summary>
    public class PatrolDistanceStatItem
    {


        public string name
        {
            get;
            set;
        }

        public double patrolDistance
        {
            get;
            set;
        }

        public double validPatrolDistance
        {
            get;
            set;
        }

        public double validRate
        {
            get;
            set;
        }

       

    }





    #endregion

    #region 工作流

    /// <summary>
    /// One row of a table whose columns are not fixed. monitoringPoint, tableName, startTime and
    /// endTime describe where the row came from, and WebRow holds the name/value columns in display
    /// order. WaterQualityOper builds one of these per database row.
    /// </summary>
    public class ProjectStatisticsModel
    {
        public string monitoringPoint;
        public string tableName;
        public string startTime;
        public string endTime;
        public List<TableColumn> WebRow;
        /// <summary>
        /// WebRow is created empty so callers can Add columns at once without a null check.
        /// </summary>
        public ProjectStatisticsModel()
        {
            this.monitoringPoint = "";
            this.tableName = "";
            this.startTime = "";
            this.endTime = "";
            this.WebRow = new List<TableColumn>();
        }
    }

    /// <summary>
    /// A flat case and workflow record. Several string fields carry the small codes listed in their
    /// comments (IsOver -1/0/1, IsOverTime Y/N, NodeType letters); they stay strings, so any test
    /// on them is a text comparison.
    /// </summary>
    public class ProjectItem
    {
        public string CaseNo;   //事件序列号
        public string EventName;   //事件名称
        public string EventCode;   //事件编号
        public string EventState;   //事件状态
        public string Station;      //事件单位
        public string ReporterName;  //上报人
        public string ReporterDepart;   //上报人部门
        public string ReportTime;   //上报时间

        public string XY;    //坐标	
        public string BusinessType;    //业务类型

        public string StepID;   //案卷时态ID
        public string Summary;   //案卷主要信息
        public string SummaryDetail;    	//案卷更详细信息	
        public string ActiveName;   //活动名称	
        public string NodeType;     //节点类型(C-普通;E-并发活动;F-普通或并发活动的复合节点, P-辅助节点)	
        public string ActiveID;   //活动实例ID	
        public string NextNodeID;   // 确定走向的下一节点活动实例ID	
        public string NextStepID;   //下一节点案卷时态ID	 
        public string IsOver;      //是否结束或挂起(-1为挂起；0为继续;1为结束）	
        public string FlowName;   //工作流名称	
        public string FlowID;   //工作流ID(运行时流程的实例ID，同一个流程的Flow_ID相同) 	
        public string UnderTakeMan;   //承办人姓名	
        public string PreUnderTakeMan; //上一节点承办人名
        public string UnderTakeManID;   //承办人ID
        public string UnderTakeTime;   //签收时间	
        public string FinishTime;   //办结时间	
        public string Direction;    //指向(即确定下一节点所指向的路径名称，新建时为空，由工作流引擎直接取第一条路径)	
        public string Opinion;  //办件意见<--来自活动前台办事页面修改意见框里的意见，如多环节并行，则指每一分支的意见
        public string UndertakeNodes;   //并发见的各个领办活动信息，包括活动ID，活动名称，活动承办人，办理状态等
        public string DoingPage;   //案件办理PC页面
        public string MobileDoingPage;   //案件的办理手机页面
        public int CloseEvent;      //是否关闭事件（注意关闭后案件任务提示列表会自动删除此案件）(0-不关闭 1-关闭）
        public string OperType;   //操作类型(非空，一般为新建、步骤编辑、办结、重办、撤销)	
        public string FlowMap;   //当前活动前几级活动名称
        public string IsOverTime;   //是否超时(Y-超时，N-未超时或不计时)注:返回是为用户分级做布局
        public string OverTimeInfo;   //超时剩余时间格式：xx天xx时xx分xx秒
        public string ReadCaseTime; //接件时间
        public string ReceivedState; //接件状态(新件，已接件)
        public int IsArrive;    //排水户是否到场(1-到场  0-不到场)
        public int IsFeedback;   //是否反馈(1-需要反馈  0-不需要反馈)
        public string BusinessCode;     //业务编码
        public string EventMainTable;   //事件主表
        public string FieldGroup;       //字段分组
        public string SummaryField;     //摘要信息字段
        public string EventPurview;     //事件查看权限
        public string IsCreate;         //能否自建
        public string IsReport;         //能否上报
        public string InterfaceConfig;  //界面配置信息
        public string GeoPath;          //路线信息
        public string GeoArea;          //面积信息
        
        public string 项目名称;
        public string 负责人;

        /// <summary>
        /// Most strings are set to "" and CloseEvent to 0. PreUnderTakeMan and ReceivedState are
        /// not set, so they start null.
        /// </summary>
        public ProjectItem()
        {
            this.CaseNo = "";
            this.ActiveName = "";
            this.NodeType = "";
            this.ActiveID = "";
            this.NextNodeID = "";
            this.NextStepID = "";
            this.IsOver = "";
            this.StepID = "";
            this.FlowID = "";
            this.FlowName = "";

            this.UnderTakeMan = "";
            this.UnderTakeManID = "";
            this.UnderTakeTime = "";

            this.Direction = "";
            this.Opinion = "";
            this.FinishTime = "";
            this.UndertakeNodes = "";
            this.DoingPage = "";
            this.MobileDoingPage = "";
            this.CloseEvent = 0;
            this.OperType = "";
            this.FlowMap = "";
            this.IsOverTime = "";
            this.OverTimeInfo = "";
            this.ReadCaseTime = "";

            // -1 lies outside the documented 1/0 values, so an item that nobody filled in can be
            // told apart from an explicit "no".
            this.IsArrive = -1;
            this.IsFeedback = -1;

            this.BusinessType = "";
            this.EventName = "";
            this.EventCode = "";
            this.EventState = "";
            this.Station = "";
            this.ReporterName = "";
            this.ReporterDepart = "";
            this.ReportTime = "";
            this.XY = "";
            this.Summary = "";
            this.SummaryDetail = "";
            this.BusinessCode = "";
            this.EventMainTable = "";
            this.FieldGroup = "";
            this.SummaryField = "";
            this.EventPurview = "";
            this.IsCreate = "";
            this.IsReport = "";
            this.InterfaceConfig = "";
            this.GeoPath = "";
            this.GeoArea = "";
            this.项目名称 = "";
            this.负责人 = "";
        }

    }

    /// <summary>
    /// One step in a case's processing history. OrderNum gives its position, and SpendHours is a
    /// double so that fractional hours fit.
    /// </summary>
    public class ProjectProcessModel
    {
        public int OrderNum;         //序号
        public string FlowName;      //步骤名称
        public string NodeName;       //活动名称
        public string NodeState;      //活动状态(Doing-未完成；Done-完成）
        public string DealDepartment;   //处理单位
        public string Undertaker;    //承办人
        public string DoneTime;      //办结时间
        public double SpendHours;       //花费时间
        public string Opinion;       //办理意见
        public ProjectProcessModel()
        {
            this.OrderNum = 0;
            this.FlowName = "";
            this.NodeName = "";
            this.NodeState = "";
            this.DealDepartment = "";
            this.Undertaker = "";
            this.DoneTime = "";
            this.SpendHours = 0.0f;
            this.Opinion = "";
            
        }
    }
    #endregion

    public class StationTaskManage
    {

        //自动创建场站养护任务
	    static public Status AutoCreateStationTask()
        {
	        // Creates the day's station maintenance tasks in one pass. It reads every eligible
	        // maintenance point, builds one task per point and submits all of them in a single
	        // call.
	        TelnoDex.EquipmentMaintenance Oper = new TelnoDex.EquipmentMaintenance();
	        
	        // The clock is read once for CreateTime, so every task in the batch gets the same date
	        // even if the loop is slow.
	        DateTime CreateTime=DateTime.Now;
	        string BizCode="场站养护";
	        // NowDate is a four-digit year, month and day joined by dashes, and it is embedded as
	        // text in the query's comparison against 开始时间.
	        string NowDate=DateTime.Now.ToString("yyyy-MM-dd");

	        // The query selects points (T) whose station record (T1) exists, where neither row is
	        // deleted (flag 0 or null) and the point has a non-empty 任务养护人. It also drops any
	        // point whose ID already has a task starting today or later, so running this twice on
	        // one day creates no duplicates. DISTINCT removes repeats caused by the join.
	        string sqlStr=@"   select distinct T.* from [设备养护巡检点台帐表] T join [设备养护场站台帐表] T1
                              on T.PID=T1.ID 
                            
                              where (T1.是否删除=0 or T1.是否删除 is null) and (T.是否删除=0 or T.是否删除 is null) 
                              and (T.任务养护人 is not null and T.任务养护人<>'')
                             and T.ID not in 
                             (select distinct 设备ID from [场站设备养护任务表] where 开始时间>='"+NowDate+"')";
	

	        System.Data.DataTable dt=DatabaseHelper.Instance.ExecuteDataTable(sqlStr);

	        // If the query returns no table, a newly constructed Status is returned and nothing is
	        // created.
	        if(dt==null) return new Status();

	        List<StationTaskInfo>  tasks=new List<StationTaskInfo>();
	        // An empty result still reaches CreateStationYHTasks, with an empty list.
	        foreach(System.Data.DataRow dr in dt.Rows)
	        {
		        TelnoDex.StationTaskInfo  task=new TelnoDex.StationTaskInfo();
		
		        task.BizName=BizCode;
		        task.EquipmentID=DBTool.ToString(dr["ID"]);
		        // Each task covers the whole current day, from 00:00:00 to 23:59:59.
		        task.BeginTime=CreateTime.ToString("yyyy-MM-dd")+" 00:00:00";
		        task.EndTime=CreateTime.ToString("yyyy-MM-dd")+" 23:59:59";
		        // The executor is the point's 任务养护人, which the query filter has already guaranteed
		        // to be non-empty.
		        task.ExcuteHuman=DBTool.ToString(dr["任务养护人"]);
		        task.Remark="";
		        task.FeedBack="0";
		        tasks.Add(task);
	        }

	        // The batch goes out in one call with BizCode "场站养护" and an empty first argument, and
	        // its Status is returned unchanged.
	        return Oper.CreateStationYHTasks("",BizCode,tasks);

        }
    }

    /// <summary>
    /// Pairs a record ID with its table name. isExsist is an int flag that starts at 0.
    /// </summary>
    public class TableAndIDModel
    {
        public int isExsist;
        public string ID;
        public string tableName;
        public TableAndIDModel()
        {
            this.isExsist = 0;
            this.ID = "";
            this.tableName = "";
        }
    }

    //------年度计划--begin--


    //年度计划库
    public class YearProjectModel
    {
        /// <summary>
        /// ID is a long here, whereas the other models use an int or a string ID.
        /// </summary>
        public long ID;
        public string ProjectName;    //项目名称
        public string ProjectCode;   //项目编号
        public string ProjectStation;  //项目位置
        public string AllInvest;  //总投资
        public string ProjectClass;  //项目分类
        public string ProjectProperty; //项目性质
        public string BulidUnit;  //建设单位
        public string BlameUnit;  //责任单位
        public string InvestSource;  //资金来源
        public string UseArea;  //占地面积
        public string EventCode;  // 事件编号 (一个事件只能建一个工程)
        public string ProjectContent;  //项目内容
        public string PlanStartTime;  // 计划开工时间
        public string PlanEndTime;  // 计划竣工时间


        /// <summary>
        /// Every field is initialised, so no member of a new plan-library entry is null.
        /// </summary>
        public YearProjectModel()
        {
            this.ID = 0;
            this.ProjectName = "";
            this.ProjectCode = "";
            this.ProjectStation = "";
            this.AllInvest = "";
            this.ProjectClass = "";
            this.ProjectProperty = "";
            this.BulidUnit = "";
            this.BlameUnit = "";
            this.InvestSource = "";
            this.UseArea = "";
            this.EventCode = "";
            this.ProjectContent = "";
            this.PlanStartTime = "";
            this.PlanEndTime = "";
        }

    }

    //年度计划
    public class AnnualPlan
    {
        /// <summary>
        /// All fields are strings, including amounts such as 总投资, 年度投资 and 已完成投资, so no numeric
        /// validation happens in this type.
        /// </summary>
        public string 项目名称;   //项目名称
        public string 项目位置;  //项目位置 
        public string 总投资;  //总投资
        public string 项目分类;  //项目分类
        public string 项目性质;   //项目性质
        public string 建设单位;   //建设单位
        public string 责任单位;   //责任单位
        public string 二级目录;  //二级目录
        public string 编号;  //编号
        public string 项目编号;  //项目编号  ()
        public string 处理环节;  //节点名称  (正在办理的环节、复盘时判断)


        public string 资金来源;  //资金来源
        public string 是否是重点项目;   //是否是重点项目
        public string 计划开工时间;    // 计划开工时间
        public string 计划竣工时间;  // 计划竣工时间
        public string 年度投资;  //年度投资
        public string 已完成投资;   // 已完成投资
        public string 建设内容;   //建设内容
        public string 负责人;  //负责人
        public string 项目负责人电话;   //项目负责人电话
        public string 是否结束;   //是否结束


        /// <summary>
        /// caseinfo and eventinfo are created here, so nested assignments such as eventinfo members
        /// work on a fresh AnnualPlan without a null check.
        /// </summary>
        public AnnualPlan()
        {
            this.caseinfo = new CaseItem();
            this.eventinfo = new TelnoDex.EventItem();
            this.项目名称 = "";
            this.项目位置 = "";
            this.总投资 = "";
            this.项目分类 = "";
            this.项目性质 = "";
            this.建设单位 = "";
            this.责任单位 = "";
            this.二级目录 = "";
            this.编号 = "";
            this.项目编号 = "";
            this.处理环节 = "";


            this.资金来源 = "";
            this.是否是重点项目 = "";
            this.计划开工时间 = "";
            this.计划竣工时间 = "";
            this.年度投资 = "";
            this.已完成投资 = "";
            this.建设内容 = "";
            this.负责人 = "";
            this.项目负责人电话 = "";
            this.是否结束 = "";
        }

        //实体调用的类
        public CaseItem caseinfo;
        /// <summary>
        /// The namespace is written out because ObreRel.EventItem is also in scope, and within this
        /// namespace the short name would resolve to that class instead.
        /// </summary>
        public TelnoDex.EventItem eventinfo;
    }


    //------年度计划--end--


    //-----收付账统计--begin--


    //收入统计数据
    public class MoneyIncomeModel
    {
        /// <summary>
        /// Contract and income figures, including the deviation rate 上月偏差率, are kept as strings.
        /// Any rate must be computed and formatted before it is stored.
        /// </summary>
        public string ID;
        public string 编号;
        public string 项目名称;
        public string 合同编号;
        public string 合同名称;
        public string 对方单位;
        public string 合同金额;
        public string 本月计划收入;
        public string 上月实际收入;
        public string 上月计划收入;
        public string 上月偏差率;
        public string 日期;
        public string 备注;
        /// <summary>
        /// Every field is set to "".
        /// </summary>
        public MoneyIncomeModel()
        {
            this.ID = "";
            this.编号 = "";
            this.项目名称 = "";
            this.合同编号 = "";
            this.合同名称 = "";
            this.对方单位 = "";
            this.合同金额 = "";
            this.本月计划收入 = "";
            this.上月实际收入 = "";
            this.上月计划收入 = "";
            this.上月偏差率 = "";
            this.日期 = "";
            this.备注 = "";
        }
    }

    //付款收入统计数据
    public class MoneyPayModel
    {
        /// <summary>
        /// Follows the income model's layout and adds 合同结算金额 and 项目负责人; money values are strings
        /// here too.
        /// </summary>
        public string ID;
        public string 编号;
        public string 项目名称;
        public string 合同编号;
        public string 合同名称;
        public string 对方单位;
        public string 合同金额;
        public string 合同结算金额;
        public string 本月计划付款;
        public string 上月实际付款;
        public string 上月计划付款;
        public string 上月偏差率;
        public string 项目负责人;
        public string 日期;
        public string 备注;
        /// <summary>
        /// Every field is set to "".
        /// </summary>
        public MoneyPayModel()
        {
            this.ID = "";
            this.编号 = "";
            this.项目名称 = "";
            this.合同编号 = "";
            this.合同名称 = "";
            this.对方单位 = "";
            this.合同金额 = "";
            this.合同结算金额 = "";
            this.本月计划付款 = "";
            this.上月实际付款 = "";
            this.上月计划付款 = "";
            this.上月偏差率 = "";
            this.项目负责人 = "";
            this.日期 = "";
            this.备注 = "";
        }
    }

    //科研经费收支统计数据
    public class ResearchFundModel
    {
        /// <summary>
        /// A research-fund row with the same planned, actual and deviation trio as the money
        /// models, all as strings.
        /// </summary>
        public string ID;
        public string 编号;
        public string 项目名称;
        public string 项目类别;
        public string 经费类型;
        public string 项目负责人;
        public string 日期;
        public string 本月计划额;
        public string 上月发生额;
        public string 上月计划额;
        public string 上月偏差率;
        public string 备注;
        public ResearchFundModel()
        {
            this.ID = "";
            this.编号 = "";
            this.项目名称 = "";
            this.项目类别 = "";
            this.本月计划额 = "";
            this.经费类型 = "";
            this.项目负责人 = "";
            this.上月发生额 = "";
            this.上月计划额 = "";
            this.上月偏差率 = "";
            this.日期 = "";
            this.备注 = "";
        }
    }

    //固定资产统计数据
    public class FixedAssetsModel
    {
        /// <summary>
        /// A fixed-asset row grouped by 资产大类, 资产类别 and 资产名称, with the same planned, actual and
        /// deviation string fields.
        /// </summary>
        public string ID;
        public string 资产大类;
        public string 资产类别;
        public string 资产名称;
        public string 使用部门;
        public string 本月计划额;
        public string 上月发生额;
        public string 上月计划额;
        public string 上月偏差率;
        public string 日期;
        public string 备注;
        public FixedAssetsModel()
        {
            this.ID = "";
            this.资产大类 = "";
            this.资产类别 = "";
            this.资产名称 = "";
            this.本月计划额 = "";
            this.上月发生额 = "";
            this.上月偏差率 = "";
            this.上月偏差率 = "";
            this.日期 = "";
            this.备注 = "";
        }
    }
    //-----收付账统计--end--


    public class MunicipalEngineeringNotification : INewTaskNotification
    {

        /// <summary>
        /// Counts the user's pending cases under "工程管理" that are limited to the four municipal
        /// business names in the list. It returns false on failure and leaves tip untouched in that
        /// case.
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {


            string errMsg = "";

            // This comma-separated list is the only difference between the three notification
            // classes in this file.
            string sqlstr = EventMethod.GetDoingBoxSql2(userID.ToString(), "工程管理", "", "", "", "财政投资市政占地工程,财政投资市政工程,企业自筹市政占地工程,企业自筹市政工程", "", "", "", "");

            int count = DatabaseHelper.Instance.GetRecordCount(sqlstr, out errMsg);
            // A non-empty error message or a negative count counts as failure. A count of 0 is a
            // success and is written to tip.Count.
            if (!string.IsNullOrWhiteSpace(errMsg) || count < 0)
            {
                return false;
            }

            tip.Count = count;

            return true;

        }
    }

    public class ConstructionalEngineeringNotification : Robot.INewTaskNotification
    {

        /// <summary>
        /// Follows the same pattern as the municipal notification, but the list holds three
        /// construction business names.
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {


            string errMsg = "";

            string sqlstr = EventMethod.GetDoingBoxSql2(userID.ToString(), "工程管理", "", "", "", "财政投资建筑划拨工程,财政投资建筑出让工程,企业自筹建筑划拨工程", "", "", "", "");

            // Failure and success are handled exactly as in the municipal notification: an error
            // or a negative count returns false, and zero is still written.
            int count = DatabaseHelper.Instance.GetRecordCount(sqlstr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || count < 0)
            {
                return false;
            }

            tip.Count = count;

            return true;

        }
    }

    public class DoingFlowNotification : Robot.INewTaskNotification
    {

        /// <summary>
        /// Follows the same counting pattern for the three payment and document-approval business
        /// names.
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {


            string errMsg = "";

            string sqlstr = EventMethod.GetDoingBoxSql2(userID.ToString(), "工程管理", "", "", "", "建设类合同付款,非建设类合同付款,发文审批", "", "", "", "");

            // An error message or a negative count returns false; otherwise the count, including
            // 0, is stored in tip.Count.
            int count = DatabaseHelper.Instance.GetRecordCount(sqlstr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || count < 0)
            {
                return false;
            }

            tip.Count = count;

            return true;

        }
    }
}
