/*
 * Declares the WCF web-HTTP contract for a patrol service covering patrol plans, plan types,
 * cycles, paths and equipment, patrol areas, patrollers, traces, events, monitoring statistics and
 * vehicles. Members marked WebGet are reached by HTTP GET, and their query-string values are bound
 * to parameters by name, or through an explicit UriTemplate where one is given. WebInvoke members
 * with no Method are POST; when their last parameter is a Stream, they receive the raw request
 * body, often with an f value from the query string. Many paths are exposed both as GET and as
 * POST, and the HTTP method decides which member handles a request. Every operation also carries a
 * CityOperationInterceptor attribute whose argument is either 0 or InterceptionType.All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡检服务接口
    /// </summary>
    [ServiceContract]
    public interface INewPatrolREST
    {
        #region 一、巡检计划REST接口
        #region 巡检计划REST接口...
        /// <summary>
        /// With no UriTemplate, the query keys are the parameter names exactly as spelled here.
        /// Over HTTP, a missing AllowSameName binds to false and a missing PlanMakerID binds to 0.
        /// A value that does not parse as bool or int fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlan(string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIPENTITYIDS,string PipeEntityID,string ISFEEDBACK, string PLANMAKER, string PLANCYCLEID, string ISOPEN,string ISTEMP,bool AllowSameName,int PlanMakerID);

        /// <summary>
        /// This explicit template matches the default that WCF builds from the method name and its
        /// single parameter, so IDList is still the query key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelPlan?IDList={IDList}")]
        [CityOperationInterceptor(0)]
        Rnt DelPlan(string IDList);

        /// <summary>
        /// The query keys follow these parameter names, so updating uses EQUIP_ENTITYIDS and
        /// PLAN_MAKER, while InsertPlan uses EQUIPENTITYIDS and PLANMAKER. Unlike insert, it takes
        /// no ISTEMP, AllowSameName or PlanMakerID.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlan(string ID, string PLANNAME, string PLANTYPEID, string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID,string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN);

        /// <summary>
        /// Both query variables bind as strings. A request that leaves one out passes null for it
        /// rather than failing.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate="GetPlan?IDListORName={IDListORName}&flag={flag}")]
        [CityOperationInterceptor(0)]
        PatrolPlan GetPlan(string IDListORName, string flag);
        #endregion
        #region 巡检计划类型REST接口...
        /// <summary>
        /// Pid and PlanType come straight from the query string; any key not named in the template
        /// is not bound.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InsertPlanType?Pid={Pid}&PlanType={PlanType}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanType(string Pid, string PlanType);

        /// <summary>
        /// The path is DelPlanPlanType, with Plan repeated, so a request for DelPlanType would not
        /// match this member.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelPlanPlanType?IDList={IDList}")]
        [CityOperationInterceptor(0)]
        Rnt DelPlanPlanType(string IDList);

        /// <summary>
        /// Here LayerFilter can be set on update, which InsertPlanType has no parameter for.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePlanType?ID={ID}&PlanType={PlanType}&LayerFilter={LayerFilter}")]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlanType(string ID, string PlanType, string LayerFilter);

        /// <summary>
        /// The template has no query variables. The path is GetPlanType,
        /// and any query string is ignored for binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPlanType")]
        [CityOperationInterceptor(0)]
        Plantype GetPlanType();
        #endregion
        #region 巡检计划设备REST接口...
        /// <summary>
        /// The default GET template applies, so all four values arrive as query keys Etypes,
        /// Eentities, Earea and Epos. The POST form on the same path is InsertPlanEquipsPost.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanEquips(string Etypes, string Eentities, string Earea, string Epos);


        /// <summary>
        /// The query keys use the underscore spellings EQUIP_TYPE and EQUIP_ENTITIES, but EquipAREA
        /// has none.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlanEquips(string ID, string EQUIP_TYPE, string EQUIP_ENTITIES,string EquipAREA);

        /// <summary>
        /// The GET path is DelPlanEquips, with a single ID key. A POST to that path goes to
        /// DelPlanEquipsPost instead.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        Rnt DelPlanEquips(string ID);

        /// <summary>
        /// The GET form takes one ID. The same path answers POST through GetPatrolequipsPost.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        Patrolequips GetPatrolequips(string ID);

        /// <summary>
        /// The C# defaults for KeyField, XField and YField apply only when the interface is called
        /// directly. Over HTTP, a field left out of the query binds to null, not to these defaults.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(0)]
        InsertRnt ImportPlanEquips(string FileName, string LayerName,  string EquipArea, string KeyField = "编号", string XField = "横座标", string YField = "纵座标");
        #endregion
        #region 巡检计划周期REST接口...
        /// <summary>
        /// All three cycle values bind as strings, so TIMELEN is not checked as a number at this
        /// layer.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InsertPlanCycle?PLANCYCLE={PLANCYCLE}&TIMELEN={TIMELEN}&TIMEUNIT={TIMEUNIT}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanCycle(string PLANCYCLE, string TIMELEN, string TIMEUNIT);

        /// <summary>
        /// Deletion takes a single ID here, while plan deletion takes an IDList.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelPlanCycle?ID={ID}")]
        [CityOperationInterceptor(0)]
        Rnt DelPlanCycle(string ID);

        /// <summary>
        /// Query keys match the uppercase template variables, and ID picks the cycle to change.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePlanCycle?ID={ID}&PLANCYCLE={PLANCYCLE}&TIMELEN={TIMELEN}&TIMEUNIT={TIMEUNIT}")]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlanCycle(string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT);

        /// <summary>
        /// One ID selects the cycle to read. If it is omitted, null reaches the method.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPlanCycle?ID={ID}")]
        [CityOperationInterceptor(0)]
        PlanCycle GetPlanCycle(string ID);
        #endregion
        #region 巡检计划路线REST接口...
        /// <summary>
        /// A GET to InsertPlanPath binds these three keys. A POST to the same path is routed to
        /// InsertPlanPathPost and reads its body instead.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InsertPlanPath?PATHNAME={PATHNAME}&PATHRANGE={PATHRANGE}&PATHPOLY={PATHPOLY}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanPath(string PATHNAME, string PATHRANGE, string PATHPOLY);

        /// <summary>
        /// The path is GetPatrolPathByUser, not the method name. IsAll is parsed as bool, so
        /// omitting it gives false, and a value like yes fails binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPatrolPathByUser?UserID={UserID}&IsAll={IsAll}")]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPPPathByUserResult GetPPPathByUser(string UserID, bool IsAll);

        #endregion
        #endregion
        #region 二、巡检管理REST接口
        #region 巡检区域
        //增加新型巡检的区域
        [OperationContract]
        [WebGet(UriTemplate = "AddPatrolArea?AreaName={AreaName}&AreaRings={AreaRings}&AreaType={AreaType}&PatrolmanID={PatrolmanID}&ParentID={ParentID}&f={f}")]
        [CityOperationInterceptor(InterceptionType.All)]
        AddPatrolAreaResult AddPatrolArea(string AreaName, string AreaRings, string AreaType, string PatrolmanID, string ParentID, string f);


        //删除区域信息
        [OperationContract]
        [WebGet(UriTemplate = "DeletePatrolArea?AreaID={AreaID}&f={f}")]
        [CityOperationInterceptor(InterceptionType.All)]
        DeletePatrolAreaResult DeletePatrolArea(string AreaID, string f);

        //根据巡检区域ID修改区域信息
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePatrolArea?AreaID={AreaID}&AreaName={AreaName}&AreaRings={AreaRings}&PatrolmanID={PatrolmanID}&ParentID={ParentID}&f={f}")]
        [CityOperationInterceptor(InterceptionType.All)]
        UpdatePatrolAreaResult UpdatePatrolArea(string AreaID, string AreaName, string AreaRings, string PatrolmanID, string ParentID, string f);
        //根据ParentID读取巡检区域列表
        [OperationContract]
        [WebGet(UriTemplate = "GetPatrolAreaList?AreaType={AreaType}&ParentID={ParentID}&f={f}")]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPatrolAreaListResult GetPatrolAreaList(string AreaType, string ParentID, string f);

        //读取区域列表及其ID
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPatrolAreaListResult GetPatrolZXAreaList(string AreaName, string AreaType);
        //指定巡检人对应片区
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        Rnt PatrolHookZXArea(string PatrolIds, string AreaID);

        #endregion

        #region 巡检人相关
        //获取巡检人相关的信息
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        PatrolerInfos GetPatrolerInfo(string IDList);
        
        //获取巡检人最新坐标
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        PatrolerPosition GetPatrolerPosition(string IDList, string stations);

        /// <summary>
        /// This is a separate path from GetPatrolerPosition and takes only IDList, with no stations
        /// key.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        PatrolerPosition GetPatrolerPositionV2(string IDList);

         //获取上报事件
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        pEventlist GetpEventlist(string ID, string TIME, string unit);

        //计算在线时间
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        bool CalcOnlineTime(string today);

        /// <summary>
        /// Both bounds are strings taken from the query. The bool result is serialized in the
        /// response body rather than sent as a status code.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        bool CalcOnlineTimeV2(string start, string end);
        #endregion
        #region 巡检轨迹相关
        //获取巡检人历史轨迹
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        PatrolerHisPosition GetPerHisPosition(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax,bool OnlyWorkTime=false,bool OptimizeTrace=true,bool NoPoint=false);

         //获取巡检人历史轨迹
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        string GetPerHisPositionDays(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true,bool NoPoint = false);

        /// <summary>
        /// The path matches the GET member GetPerHisPosition. The HTTP method keeps them apart, and
        /// this one reads its query from the posted stream plus f.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPerHisPosition?f={f}")]
        [CityOperationInterceptor(0)]
        PatrolerHisPosition PostPerHisPosition(string f, Stream stream);

        //获取轨迹点阈值设置
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        Dictionary<string, string> GetTraceSettings(string UserID);

        /// <summary>
        /// The POST body is handed over unparsed as a Stream, and the int result goes back as the
        /// response body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateTraceSettings?f={f}")]
        [CityOperationInterceptor(0)]
        int UpdateTraceSettingsPost(string f, Stream stream);

        /// <summary>
        /// The query key is lower-case userID, which differs from UserID in GetTraceSettings.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        StringResult GetUserTraceSettings(string userID);

        /// <summary>
        /// This is the per-user POST counterpart to GetUserTraceSettings. The body stream is
        /// consumed by the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateUserTraceSettings?f={f}")]
        [CityOperationInterceptor(0)]
        Status UpdateUserTraceSettingsPost(string f, Stream stream);
        #endregion
        #region 巡检部门接口
        //获取部门数组
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        List<SimpleDeptInfo> GetDepartment(string UserID, bool IsAll);

        //根据部门ID列表获取符合条件的人员列表
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        SimpleInfos GetPatrolmenByDept(string Departments);

        //根据用户ID查询（部门ID,部门名称)
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        string GetDepartmentByID(string UserID);
        #endregion
        #region 巡检事件上报接口
        /// <summary>
        /// 获取一件事件明细信息
        /// </summary>
        /// <param name="EventSource">事件来源标识</param>
        /// <param name="EventID">事件ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        EventDesc GetEventDesc(string EventID,string EventSource="巡检上报",string TableName="",string DisplayFields="",string DisplayName="");
        #endregion
        #region 信息接收接口
        /// <summary>
        /// SenderID defaults to an empty string only for direct callers. Over HTTP, an absent
        /// SenderID binds to null.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        Rnt SendMessage(string IDList, string MsgDetail, string SenderID = "");
        #endregion
        #region 新增视图类或接口(2014.06.26)

        /// <summary>
        /// The same rule holds for etime: if the query omits it, null arrives, not the empty-string
        /// default.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        PatrolerTotal GetPatrolerTotalInfo(string UserID, string Dtime, string etime = "");

        /// <summary>
        /// 根据派工任务ID获取任务明细
        /// </summary>
        /// <param name="TaskID">派工任务ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        TaskInfo GetTaskInfoByTid(string TaskID);
        /// <summary>
        /// 获取上班时间
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        WorkTime GetWorkTime();

        /// <summary>
        /// 获取牌宴区域图
        /// </summary>
        /// <param name="MainValue">数据库标识</param>
        /// <param name="TableName">表名</param>
        /// <param name="CaseNOKey">区域编号字段名，例如：区块编号编号</param>
        /// <param name="MainKey">牌宴本身编号，例如：牌宴业务编号</param>
        /// <param name="PlanIDKey">计划ID，例如牌宴计划ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        ConstructionAreaBase GetConstruAreaInfo(string MainValue, string TableName, string CaseNOKey, string MainKey, string PlanIDKey);


        /// <summary>
        /// All four filters are optional strings at binding time. Absent ones pass null.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        SimpleInfo GetPipeState(string STime, string ETime, string EType, string FBItem);

        /// <summary>
        /// Time and PlanCycleID bind as strings, and no date format is enforced by the contract.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPlanByTimeResult GetPlanByTime(string Time, string PlanCycleID);
        
        /// <summary>
        /// 根据ID获取计划详情
        /// </summary>
        /// <param name="PlanID">计划ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPatrolPlanResult GetPatrolPlanByID(string PlanID);

        /// <summary>
        /// OnlyWorkTime and OptimizeTrace have no C# defaults here. Over HTTP, omitting either
        /// binds false.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPlanTraceResult GetPlanTrace(string PlanID, string Time, bool OnlyWorkTime, bool OptimizeTrace);

        /// <summary>
        /// 根据ID获取计划详情
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPatrolPlanResult GetPatrolPlan(string TaskID);

        /// <summary>
        /// 根据 ID 和反馈日期时间获取某次巡检反馈信息
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="FBTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetFeedBackResult GetOneFeedBack(string TaskID, string FBTime);

         /// <summary>
        /// 根据用户ID获取用户下所有计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetPatrolPlanByMakerResult GetPatrolPlanByMaker(string UserID);

        /// <summary>
        /// The result is a plain string, but WCF still serializes it, so it arrives as an XML or
        /// JSON string value, not raw text.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        string GetPTTask(string userIDs, string startTime, string endTime, string planTypeID, string planPTypeID);

        /// <summary>
        /// This is a parameterless GET on the path GetPatroEventType, spelled without the l. The
        /// dictionary is serialized as key/value pairs.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        Dictionary<string, string> GetPatroEventType();

        /// <summary>
        /// The four filters bind by these lower-case names. Missing ones become null.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        GetEventListResult GetPatrolEventList(string stime,string etime,string reporterID,string eventTypeID);

        /// <summary>
        /// It takes the same four filters as GetPatrolEventList and is reached at its own path.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        ExportResult ExportPatrolEvent2XLS(string stime, string etime, string reporterID, string eventTypeID);
        #endregion
        #endregion
        #region 事件上报获取事件源接口
        /// <summary>
        /// With no parameters, the default template is just the path GetEventSource.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        EventSource GetEventSource();

         //根据事件源、时间段、和上报人，查询出一次或多次事件
        [OperationContract]
        [WebGet(UriTemplate = "GetEventList?ESource={EventSource}&STTime={STime}&ENDTime={ETime}&ReporterID={ReporterID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        GetEventListResult GetEventList(string EventSource, string STime, string ETime, string ReporterID);

        //根据事件源、事件ID查询出一次事件详情
        [OperationContract]
        [WebGet(UriTemplate = "GetEventDetail?EventID={EventID}&EventSource={EventSource}")]
        [CityOperationInterceptor(InterceptionType.All)]
        GetEventDetailResult GetEventDetail(string EventID, string EventSource);

        /// <summary>
        /// The path ExportEventToXLS and the query keys ESource, STTime and ENDTime differ from the
        /// C# names. Clients must use the template spellings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportEventToXLS?ESource={EventSource}&STTime={STime}&ENDTime={ETime}&ReporterID={ReporterID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        ExportResult ExportEvent2XLS(string EventSource, string STime, string ETime, string ReporterID);
        #endregion

        #region 巡检管理工具
        //插入巡检设备表
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertPlanEquips?f={f}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanEquipsPost(string f,Stream stream);

        //修改巡检设备表
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePlanEquips?f={f}")]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlanEquipsPost(string f,Stream stream);

        //删除巡检设备表
        [OperationContract]
        [WebInvoke(UriTemplate = "DelPlanEquips?f={f}")]
        [CityOperationInterceptor(0)]
        Rnt DelPlanEquipsPost(string f, Stream stream);

        /// <summary>
        /// This is the POST form on the GetPatrolequips path, where selection criteria come from
        /// the body rather than an ID key.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPatrolequips?f={f}")]
        [CityOperationInterceptor(0)]
        Patrolequips GetPatrolequipsPost(string f, Stream stream);


        /// <summary>
        /// A POST to InsertPlan lands here, while a GET to the same path binds the many query keys
        /// of InsertPlan.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertPlan?f={f}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanPost(string f,Stream stream);

        /// <summary>
        /// The same path as the GET GetPlan. Here the body replaces the IDListORName and flag keys,
        /// and f still comes from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPlan?f={f}")]
        [CityOperationInterceptor(0)]
        PatrolPlan GetPlanPost(string f, Stream stream);

        /// <summary>
        /// This is the POST counterpart of DelPlan. IDList is not bound from the query, so it must
        /// travel in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DelPlan?f={f}")]
        [CityOperationInterceptor(0)]
        Rnt DelPlanPost(string f, Stream stream);

        /// <summary>
        /// A POST to UpdatePlan is routed here by method, apart from the GET member.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePlan?f={f}")]
        [CityOperationInterceptor(0)]
        Rnt UpdatePlanPost(string f,Stream stream);


        /// <summary>
        /// The template has no query variables, so everything this update needs is read from the
        /// body at UpdatePlan2.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePlan2", Method="POST")]
        [CityOperationInterceptor(InterceptionType.All)]
        UpdatePlanResult UpdatePlanEntryPost(Stream stream);

        /// <summary>
        /// It has the same signature and result type as UpdatePlanEntryPost, but it is a separate
        /// path, UpdatePlan3.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePlan3", Method = "POST")]
        [CityOperationInterceptor(InterceptionType.All)]
        UpdatePlanResult UpdatePlanEntryPost3(Stream stream);

        /// <summary>
        /// A POST to AddPatrolArea goes here, while a GET binds AreaName, AreaRings and the rest
        /// from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPatrolArea?f={f}")]
        [CityOperationInterceptor(0)]
        AddPatrolAreaResult AddPatrolAreaPost(string f, Stream stream);

        /// <summary>
        /// This is the body-driven counterpart of the GET UpdatePatrolArea on the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePatrolArea?f={f}")]
        [CityOperationInterceptor(0)]
        UpdatePatrolAreaResult UpdatePatrolAreaPost(string f, Stream stream);

        /// <summary>
        /// The V2 path is distinct from AddPatrolArea, so the two never compete for a request,
        /// whatever the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPatrolAreaV2?f={f}")]
        [CityOperationInterceptor(0)]
        AddPatrolAreaResult AddPatrolAreaV2Post(string f, Stream stream);

        /// <summary>
        /// The V2 update is likewise matched only on its own path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePatrolAreaV2?f={f}")]
        [CityOperationInterceptor(0)]
        UpdatePatrolAreaResult UpdatePatrolAreaV2Post(string f, Stream stream);


        /// <summary>
        /// Only POST is declared for MakeTrace. The string result is serialized, not written raw.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MakeTrace?f={f}")]
        [CityOperationInterceptor(0)]
        string MakeTracePost(string f, Stream stream);

        /// <summary>
        /// POST on the InsertPlanPath path, beside the GET member of that name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertPlanPath?f={f}")]
        [CityOperationInterceptor(0)]
        InsertRnt InsertPlanPathPost(string f,Stream stream);


        /// <summary>
        /// No GET member shares this path, so a GET to UpdateTask finds no operation here.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateTask?f={f}")]
        [CityOperationInterceptor(0)]
        Rnt UpdateTask(string f, Stream stream);

        /// <summary>
        /// The template has no query variables, so the body alone drives this update at
        /// UpdateTask2.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateTask2", Method = "POST")]
        [CityOperationInterceptor(InterceptionType.All)]
        UpdatePlanResult UpdateTaskPostEntry(Stream stream);

        /// <summary>
        /// POST only. The returned string goes back through the normal serializer.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateTrace?f={f}")]
        [CityOperationInterceptor(0)]
        string UpdateTrace(string f, Stream stream);



        #region 实时监控统计接口
        /// <summary>
        /// The whole query arrives as one info string. Any structure inside it is left to the
        /// method.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        List<SpaceInfoResult> QuerySpaceInfoByOID(string info);

        /// <summary>
        /// This takes the same single info key as QuerySpaceInfoByOID but returns attribute
        /// results.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        List<AttInfoResult> QueryAttInfoByOID(string info);

        /// <summary>
        /// Every numeric key is parsed from the query, and an omitted one binds to 0. The returned
        /// Stream is written as the response body unchanged.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        Stream DrawPatrolCoverLinSpaceInfo(long regID, double xmin, double ymin, double xmax, double ymax, int width, int height);

        /// <summary>
        /// With no parameters, a bare GET to this path is enough.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        RtnPipeCoverRate QueryCurrentPatrolCoverRate();

        /// <summary>
        /// Like the cover-rate query, this takes no input.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.All)]
        RtnPipeArrivelSum QueryCurrentPatrolArrivelSum();
        #endregion

        #region 巡检车辆接口
        /// <summary>
        /// The explicit template has no query variables, so any query string is ignored for
        /// binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAllPatrolCarInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        CarInfoResult GetAllPatrolCarInfo();

        /// <summary>
        /// carCode, startTime and endTime all bind as strings. Missing ones pass null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSingleCarTrace?carCode={carCode}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.All)]
        CarHistoryResult GetSingleCarTrace(string carCode, string startTime, string endTime);

        /// <summary>
        /// A state-changing request is exposed here as GET. The xy value arrives as one string
        /// without being split into coordinates.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EmergencyRequisition?type={type}&tripId={tripId}&xy={xy}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Rnt EmergencyRequisition(string type,string tripId,string xy);
        #endregion
        
        #endregion
    }
}
