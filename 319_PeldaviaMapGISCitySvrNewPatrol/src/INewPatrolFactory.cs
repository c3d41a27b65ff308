/*
 * Declares the contract for a patrol-management service: one member, or a set of overloads, for
 * each task on plans, plan types, equipment, cycles, paths, areas, patrollers, departments,
 * events, trace settings, messages, tasks, work time, construction areas, pipe coverage and
 * exports. No state or call order is expressed here. Most members take a connection string
 * (ConnMsg, ConnString) or a DBType string first, while some area, trace-setting and event methods
 * take neither. Results come back as result wrapper types, a string, a bool, an int or a
 * collection.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// Implementers must satisfy IServiceFactory as well as ICloneable, so every implementation
    /// also has to provide Clone(), which returns object and needs a cast at the call site.
    /// </summary>
    public interface INewPatrolFactory: IServiceFactory, ICloneable
    {
        //巡检计划数据操作

        #region 巡检计划数据操作

        //新增巡检计划

		InsertRnt InsertPlan(string ConnMsg,string PLANNAME,string PLANTYPEID,string AREAID, string PATHID, string EQUIP_ENTITYIDS,string PipeEntityID,
            string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN, string ISTEMP, bool AllowSameName,int PlanMakerID);


		//删除巡检计划

		Rnt DelPlan(string ConnMsg, string IDList);

		//更新巡检计划

		Rnt UpdatePlan(string ConnMsg, string ID, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS,string PipeEntityID,
            string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN);

        /// <summary>
        /// This overload takes the patrol geometry, equipment and pipe data as separate strings,
        /// plus an IsOnlyPlan flag and a PlanType. Its return type is UpdatePlanResult, not the Rnt
        /// of the shorter overload above.
        /// </summary>
        UpdatePlanResult UpdatePlan(string ConnMsg, string PlanID, string PatrolArea,string PatrolPath,string PatrolPathPoly,string EquipArea,string EquipEntities,string EquipType,string EquipPos,string PipeArea,string PipeEntities,string PipeType,string PipePos,bool IsOnlyPlan,string PlanType);

        /// <summary>
        /// This is the parameter-object form of the overload above. An implementation must supply
        /// all three UpdatePlan overloads, because an interface cannot leave any of them out.
        /// </summary>
        UpdatePlanResult UpdatePlan(UpdatePlanParams UPParams);

		//获取巡检计划信息

		PatrolPlan GetPlan(string ConnMsg, string IDListORName, string flag);
        #endregion

        //巡检计划类别数据操作

        #region 巡检计划类别数据操作

		//新增巡检计划类别

		InsertRnt InsertPlanType(string ConnMsg, int Pid, string PlanType);


		//删除巡检计划类别

		Rnt DelPlanPlanType(string ConnMsg, string IDList);



		//更新巡检计划类别
		Rnt UpdatePlanType(string ConnMsg, string ID, string PlanType,string LayerFilter);




		//获取巡检计划类别

		Plantype GetPlanType(string ConnMsg);

        #endregion

        //巡检设施数据操作

        #region 巡检设施数据操作


		//新增巡检设施

		InsertRnt InsertPlanEquips(string ConnMsg, string Etypes, string Eentities, string Earea, string Epos);



		//更新巡检设施

		Rnt UpdatePlanEquips(string ConnMsg, string ID, string EQUIP_TYPE, string EQUIP_ENTITIES, string EquipAREA);


		//删除巡检设施
		Rnt DelPlanEquips(string ConnMsg, string ID);

		//获取巡检设施

		Patrolequips GetPatrolequips(string ConnMsg, string ID);

        /// <summary>
        /// Optional parameters on an interface take their defaults from the caller's static type. A
        /// call made through INewPatrolFactory that omits KeyField, XField or YField gets these
        /// Chinese column names, whatever defaults the implementing class declares.
        /// </summary>
        InsertRnt ImportPlanEquips(string ConnMsg, string FileName, string LayerName, string EquipArea, string KeyField = "编号", string XField = "横座标", string YField = "纵座标");

        #endregion

        //巡检周期数据操作

        #region 巡检周期数据操作

		//新增巡检周期

		InsertRnt InsertPlanCycle(string ConnMsg, string PLANCYCLE, string TIMELEN, string TIMEUNIT);


		//删除巡检周期
		Rnt DelPlanCycle(string ConnMsg, string ID);


		//更新巡检周期

		Rnt UpdatePlanCycle(string ConnMsg, string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT);

		//获取巡检周期

		PlanCycle GetPlanCycle(string ConnMsg, string ID);

        #endregion

        //巡检路线数据操作

        #region 巡检路线数据操作

		//新增巡检路线
		InsertRnt InsertPlanPath(string ConnMsg, string PATHNAME, string PATHRANGE, string PATHPOLY);

		/// <summary>
		/// Takes a DBType instead of a connection string. IsAll is a boolean switch on the
		/// user-based lookup.
		/// </summary>
		GetPPPathByUserResult GetPPPathByUser(string DBType, string UserID, bool IsAll);
        #endregion

        //巡检区域数据操作

        #region

        AddPatrolAreaResult AddPatrolArea(string ConnMsg, string AreaName, string AreaRings, string AreaType,
                                           string PatrolmanID, string ParentID);

        /// <summary>
        /// No connection argument is passed. The second parameter, f, is passed through as it
        /// stands.
        /// </summary>
        DeletePatrolAreaResult DeletePatrolArea(string AreaID, string f);

        UpdatePatrolAreaResult UpdatePatrolArea(string AreaID, string AreaName, string AreaRings,string f, string PatrolmanID, string ParentID);

        /// <summary>
        /// Filters by area type and parent ID, so that areas can be listed under a parent.
        /// </summary>
        GetPatrolAreaListResult GetPatrolAreaList(string AreaType, string ParentID, string f);

        /// <summary>
        /// The V2 form adds FillColor and FillAlpha as strings. The first version remains part of
        /// the contract, so implementations carry both.
        /// </summary>
        AddPatrolAreaResult AddPatrolAreaV2(string ConnMsg, string AreaName, string AreaRings, string AreaType,
                                           string PatrolmanID, string ParentID,string FillColor,string FillAlpha);

        /// <summary>
        /// Matches UpdatePatrolArea and adds the same two fill arguments as AddPatrolAreaV2.
        /// </summary>
        UpdatePatrolAreaResult UpdatePatrolAreaV2(string AreaID, string AreaName, string AreaRings, string f,
                                                  string PatrolmanID, string ParentID,string FillColor,string FillAlpha);
        #endregion
        //巡检人员数据操作

        #region 巡检人员数据操作

        #region 获取巡检人员信息(GetPatrolerInfo)

        /// <summary>
        ///  获取巡检人员信息(GetPatrolerInfo)
        /// </summary>
        /// <param name="ConnMsg">连接字符串</param>
        /// <param name="IDList">巡检人员列表</param>
        PatrolerInfos GetPatrolerInfo(string ConnMsg, string IDList);
        #endregion

        #region 获取巡检人员位置信息(GetPatrolerPosistion)

        /// <summary>
        /// 获取巡检人员位置信息(GetPatrolerPosistion)
        /// </summary>
        /// <param name="ConnMsg">连接字符串</param>
        /// <param name="IDList">巡检人员列表</param>
        PatrolerPosition GetPatrolerPosition(string ConnMsg, string IDList);

        /// <summary>
        /// Has the same parameters and return type as GetPatrolerPosition, so callers choose
        /// between the two by name only.
        /// </summary>
        PatrolerPosition GetPatrolerPositionV2(string ConnMsg, string IDList);
        #endregion

        #region 获取巡检人员事件信息(GetpEventlist)

        /// <summary>
        /// 获取巡检人员事件信息(GetpEventlist)
        /// </summary>
        /// <param name="ConnMsg">连接字符串</param>
        /// <param name="ID">巡检人ID</param>
        /// <param name="TIME">时间长度</param>
        /// <param name="unit">时间单位</param>
        pEventlist GetpEventlist(string ConnMsg, string ID, string TIME, string unit);
        #endregion

        #region 获取巡检人历史轨迹(GetPerHisPosition)

        /// <summary>
        /// 获取巡检人历史轨迹(GetPerHisPosition)
        /// </summary>
        /// <param name="ConnMsg">数据库连接字符串</param>
        /// <param name="ID">巡检人列表</param>
        /// <param name="STTime">开始时间</param>
        /// <param name="ENDTime">结束时间</param>
        /// <returns>巡检人列表</returns>
        PatrolerHisPosition GetPerHisPosition(string ConnMsg, string ID, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax,bool OnlyWorkTime=false, bool OptimizeTrace = true,bool Nopoint = false);

        /// <summary>
        /// 获取巡检历史人员轨迹
        /// </summary>
        /// <returns>巡检人轨迹</returns>
        string GetPerHisPositionDays(string ConnMsg, string ID, string STTime, string ENDTime, string xmin, string xmax,
                                     string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true,
                                     bool Nopoint = false);


        #endregion

        /// <summary>
        /// Takes the day as a string and reports the outcome as a bool, with no connection
        /// argument.
        /// </summary>
        bool CalcOnlineTime(string today);

        #endregion

        //巡检部门数据操作

        #region 巡检部门数据操作

        System.Collections.Generic.List<SimpleDeptInfo> GetDepartment(string ConnMsg, string UserID, bool IsAll);

        /// <summary>
        /// Returns a plain string, not a result wrapper, unlike most of the other lookups.
        /// </summary>
        string GetDepartmentByID(string ConnMsg, string UserID);

        SimpleInfos GetPatrolmenByDept(string ConnMsg, string Departments);
        #endregion

        //巡检事件数据操作

        #region 巡检事件数据操作

        EventDesc GetEventDesc(string ConnMsg, string EventID, string EventSource = "巡检上报", string TableName = "",
                               string DisplayFields = "", string DisplayName = "");

        #endregion

        #region 巡检人员实时跟踪设置

        /// <summary>
        /// Returns the settings as a string-keyed dictionary of string values.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> GetTraceSettings(string UserID);

        /// <summary>
        /// Takes the whole settings value as one string and returns an int.
        /// </summary>
        int UpdateTraceSettings(string Settings, string UserID);

        /// <summary>
        /// A second trace-setting pair sits beside the dictionary pair above. This one returns
        /// Status and StringResult wrappers instead of an int and a dictionary.
        /// </summary>
        Status UpdateUserTraceSettings(string userID, string traceSettings);

        StringResult GetUserTraceSettings(string userID);

        #endregion

        #region  信息
        // 信息
        #region 向巡检人员发送信息
        Rnt SendMessage(string ConnMsg, string IDList, string MsgDetail, string SenderID = "");
        #endregion

        #endregion

        #region 巡检人员相关
        #region GetPatrolerTotalInfo  获取目前在线巡检人员统计
        /// <summary>
        /// Callers through this interface may omit etime and receive the default declared here.
        /// </summary>
        PatrolerTotal GetPatrolerTotalInfo(string ConnMsg, string UserID, string Dtime, string etime = "");
        #endregion
        #endregion

        //巡检计划任务数据操作

        #region 巡检计划任务数据操作
        TaskInfo GetTaskInfoByTid(string ConnMsg, string TaskID);

        /// <summary>
        /// The flat form of UpdateTask returns Rnt, while the parameter-object overload below
        /// returns UpdatePlanResult, so callers get different result types depending on which form
        /// they use.
        /// </summary>
        Rnt UpdateTask(string ConnMsg, string PlanID, string TaskID, string PlanFlowID, string PatrolArea, string PatrolPath, string PatrolPathPoly, string EquipArea, string EquipEntities, string EquipType, string EquipPos, bool IsOnlyOneTask, bool IsEquip);

        UpdatePlanResult UpdateTask(UpdateTaskParams UTParams);

        /// <summary>
        /// MakeTrace and UpdateTrace share one signature (connection, PatrolID, TraceString) and
        /// both return a string.
        /// </summary>
        string MakeTrace(string ConnMsg, string PatrolID, string TraceString);

        string UpdateTrace(string ConnMsg, string PatrolID, string TraceString);
        #endregion

        //巡检工作时间数据操作

        #region 巡检工作时间数据操作

        WorkTime GetWorkTime(string ConnMsg);

        #endregion
        #region 施工工程相关

        /// <summary>
        /// The caller supplies the table name and the key column names, so one method serves
        /// whichever table holds the construction data.
        /// </summary>
        ConstructionAreaBase GetConstruAreaInfo(string ConnString, string MainValue, string TableName, string CaseNOKey, string MainKey, string PlanIDKey);

        #endregion


        //管线覆盖率相关

        #region 管线覆盖率相关

        SimpleInfo GetPipeState(string ConnString, string STime, string ETime, string EType, string FBItem);
        #endregion

        #region 巡检计划相关


        #region 按周期获取巡检计划
        /// <summary>
        /// Time and PlanCycleID are both passed as strings.
        /// </summary>
        GetPlanByTimeResult GetPlanByTime(string DBType, string Time, string PlanCycleID);

        #endregion


        #region 获取巡检计划轨迹
        
        /// <summary>
        /// OnlyWorkTime and OptimizeTrace have no defaults here, unlike the matching flags on
        /// GetPerHisPosition.
        /// </summary>
        GetPlanTraceResult GetPlanTrace(string DBType,string PlanID,string Time,bool OnlyWorkTime,bool OptimizeTrace);
        #endregion


        #region 根据计划ID获取任务以及任务巡检记录

        /// <summary>
        /// Shares its GetPatrolPlanResult return type with GetPatrolPlan below; this method looks
        /// up by plan ID and that one by task ID.
        /// </summary>
        GetPatrolPlanResult GetPatrolPlanByID(string DBType, string PlanID);

        #endregion


        #region 获取巡检任务
        
        GetPatrolPlanResult GetPatrolPlan(string DBType, string TaskID);

        #endregion


        #region 获取巡检记录

        /// <summary>
        /// FBTime is a string, passed together with TaskID to select one feedback record.
        /// </summary>
        GetFeedBackResult GetOneFeedBack(string DBType, string TaskID,string FBTime);

        #endregion


        #region 获取巡检计划和任务

        /// <summary>
        /// Takes only a user ID, with no connection or DBType argument.
        /// </summary>
        GetPatrolPlanByMakerResult GetPatrolPlanByMaker(string UserID);
        #endregion

        #region 查询巡检任务
        /// <summary>
        /// Every filter is a string, including the start and end times.
        /// </summary>
        GetPTTaskResult GetPTTask(string userIDs, string startTime, string endTime, string planTypeID, string planPTypeID);
        #endregion


        #endregion

        #region 巡检事件
        #region 获取数据库中巡检事件

        GetEventListResult GetPatrolEventList(string stime, string etime, string reporterID, string eventTypeID);

        /// <summary>
        /// Takes the same four filters as GetPatrolEventList, so an export can use the same
        /// selection as the listing.
        /// </summary>
        ExportResult ExportPatrolEvent2XLS(string stime, string etime, string reporterID, string eventTypeID);
        #endregion


        #region 巡检事件来源类
        EventSource GetEventSource(string DBType);

        /// <summary>
        /// Unlike GetPatrolEventList, this method takes a DBType and an EventSource argument.
        /// </summary>
        GetEventListResult GetEventList(string DBType, string EventSource, string STime, string ETime, string ReporterID);

        /// <summary>
        /// Needs both EventID and EventSource to identify one event.
        /// </summary>
        GetEventDetailResult GetEventDetail(string DBType, string EventID, string EventSource);


        /// <summary>
        /// Takes the same filters as GetEventList, in the same order.
        /// </summary>
        ExportResult ExportEvent2XLS(string DBType, string EventSource, string STime, string ETime, string ReporterID);
        #endregion


        #endregion
    }
}
