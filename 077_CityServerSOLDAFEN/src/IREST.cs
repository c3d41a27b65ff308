/*
 * Declares the WCF web service contract that clients call over HTTP. Each method is exposed by
 * [OperationContract], and its WebGet or WebInvoke attribute maps an HTTP verb and a UriTemplate
 * onto it. The host's dispatcher picks the method by path and verb, then binds query string values
 * to parameters by name. Operations are grouped into regions for areas, pump station tables, case
 * and event lists, report forms, message push, map export, camera data and patrol data. The
 * interface holds only signatures, so every request runs in the class that implements IREST. Two
 * operations can share a path when their verbs differ, as messagePush does for GET and POST.
 */
using CityServer.Lawer;
using CityServer.SOLDAFEN.DAL;
using CityServer.SOLDAFEN.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Web;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using VelroMex.Code.Entity.CallCenter;
namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// Namespace sets the XML namespace of the contract's metadata and of any XML-formatted
    /// messages. REST paths come only from the UriTemplate strings, so changing it moves no URI.
    /// Each UriTemplate and verb pair in the contract must be distinct, or the service host throws
    /// when it opens. WebInvoke with Method = "GET" and WebGet behave the same here. A method
    /// without [OperationContract] would not be exposed. Operations that set no ResponseFormat
    /// reply in the endpoint's default format, which in WCF is XML unless the endpoint
    /// configuration changes it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试方法
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String test();

        /// <summary>
        /// 获取反馈表的字段及对应中文名称
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableInfo?layerName={layerName}&flowName={flowName}&nodeName={nodeName}&feedbackID={feedbackID}&defaultParam={defaultParam}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFeedbackTableInfo(string layerName, string flowName, string nodeName, string feedbackID, string defaultParam);

        #region area
        /// <summary>
        /// 获取区域信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="areaType"></param>
        /// <param name="flag"></param>
        /// <param name="AreaIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        ResultsEx<AreaInfo> FetchAreaListForPlan(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station);

        /// <summary>
        /// 获取层级区域信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="station"></param>
        /// <param name="areaType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchAreaList?UserID={UserID}&station={station}&areaType={areaType}", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<AreaInfo_SX> FetchAreaList(string UserID, string station, string areaType);

        /// <summary>
        /// 更新区域
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="checkedflag"></param>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SetArea2Type?areaId={areaId}&checkedflag={checkedflag}&type={type}&uid={uid}&userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SetArea2Type(string areaId, bool checkedflag, string type, string uid, string userName);

        /// <summary>
        /// 获取区域是否有子级
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAreaHasChild?id={id}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<int> GetAreaHasChild(string id, string type);

        /// <summary>
        /// 删除一条区域信息
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOneArea", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<AreaInfo> DeleteOneArea(Stream stream);

        /// <summary>
        /// 新增区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddNewArea", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<AreaInfo> AddNewArea(Stream stream);

        /// <summary>
        /// 编辑区域信息
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditAreaInfo", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<AreaInfo> EditAreaInfo(Stream stream);

        /// <summary>
        /// 将区域信息由空间数据库更新到二维表中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncAreaInfo", ResponseFormat = WebMessageFormat.Json)]
        void SyncAreaInfo();
        #endregion


        #region lanstat
        /// <summary>
        /// 获取泵站巡检反馈统计表数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="department"></param>
        /// <param name="pumpName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetPumpStationFeedbackInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&department={department}&pumpName={pumpName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PumpStationFeedbackInfo> GetPumpStationFeedbackInfoList(string pageSize, string pageIndex, string sortFields, string direction, string department, string pumpName, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 获取泵站运行统计日表列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPumpStationDayTableList?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PumpStationRunDayTable> GetPumpStationDayTableList(string dateFrom, string dateTo);
        /// <summary>
        /// 获取泵站运行统计目标表列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPumpStationTargetDayTableList?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PumpStationTargetDayTable> GetPumpStationTargetDayTableList(string dateFrom, string dateTo);
        /// <summary>
        /// 删除泵站信息
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeletePumInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeletePumInfo(List<PumpStationFeedbackInfo> items);
        /// <summary>
        /// 获取泵站统计月表
        /// </summary>
        /// <param name="dateYear"></param>
        /// <param name="dateMonth"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPumpStationMonthTableList?dateYear={dateYear}&dateMonth={dateMonth}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PumpStationMonthTable> GetPumpStationMonthTableList(string dateYear,string dateMonth,string department);
        /// <summary>
        /// 导出泵站统计表的详细数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportPupmStationDetailInfo?tableName={tableName}&id={id}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportPupmStationDetailInfo(string tableName,string id);
        #endregion

        #region oldpatrol
        /// <summary>
        /// 将旧的区域类型数据更新到新的区域类型
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OldArea2New", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string OldArea2New();

        /// <summary>
        /// 将旧的巡检任务表的数据更新到新表中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OldPatrolData2NewTable", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string OldPatrolData2NewTable();

        /// <summary>
        /// 将旧的巡检反馈图斑数据更新到新表中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OldPatrolFeedBackData2NewTable?fbTables={fbTables}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string OldPatrolFeedBackData2NewTable(string fbTables);

        /// <summary>
        /// 将文本巡检数据更新到新的数据表中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PSPatrolData2NewTable", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string PSPatrolData2NewTable();

        /// <summary>
        /// 更新阀门编码信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateValveCode", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateValveCode();

        /// <summary>
        /// 关闭错误案卷
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CloseErrCase?caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string CloseErrCase(string caseNo);
        #endregion

        /// <summary>
        /// All nine query values, including pageSize and pageIndex, are declared as string. WCF
        /// therefore does no numeric conversion, and a key the caller omits arrives as null rather
        /// than failing the request. Parsing and defaults are left to the implementation. For
        /// example, ?pageSize=20&amp;pageIndex=1&amp;direction=desc binds "20", "1" and "desc" and
        /// leaves the other six parameters null. Query keys are matched by name, so their order in
        /// the request need not follow the template, and extra keys are ignored. sqlWhere is passed
        /// through as one free-form string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Map/BoosterAreaList?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<BoosterInfo> BoosterAreaList(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere);

        /// <summary>
        /// Shares the Map/ path prefix with BoosterAreaList. It returns Results&lt;AreaInfo&gt;,
        /// while the area region returns the same element type inside ResultsEx, so a client
        /// reading both must handle two different wrappers. Both keys are optional strings: an
        /// omitted UserID or station is bound as null, not rejected, and the implementation decides
        /// what a missing filter means.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Map/BoosterArea?UserID={UserID}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<AreaInfo> BoosterArea(string UserID, string station);

        #region yhsj

        /// <summary>
        /// 用于修复测试环境的养护数据
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "YHSJ/AutoFixYHHandMan?eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string AutoFixYHHandMan(string eventCode);

        /// <summary>
        /// 对养护数据中部门是二级部门的修复为一级部门
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EVENT/UpdateDep2OneLeveDep", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateDep2OneLeveDep();
        #region 反馈表信息

        /// <summary>
        /// 返回反馈表信息，并会返回最新反馈人信息
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFeedbackTableInfoWithNewestData?bizName={bizName}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableInfoWithNewestFeedbackData(string bizName, string caseNo);
        #endregion
        /// <summary>
        /// 修复讯飞巡检数据的几个字段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "FixxfsPatrolData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string FixxfsPatrolData();

        #endregion yhsj

        /// <summary>
        /// Takes the department, a date range, sysType and UserID, all as strings. WCF does not
        /// parse the dates, so a malformed date does not fail binding, and the accepted format is
        /// whatever the implementation parses. Every key is optional at the HTTP level: omitting
        /// dept, for instance, passes null to the method instead of producing an error.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PersonnelWorkReportByDept?dept={dept}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&UserID={UserID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PersonnelWorkSumInfo> PersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, string UserID);

        #region CaseOverview
        /// <summary>
        /// 查询事件列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺序 asc升或desc降</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务处理类型</param>
        /// <param name="operType">事件来源类型</param>
        /// <param name="station">场站</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件描述关键字</param>
        /// <param name="dateFrom">查询日期起始（发生时间）</param>
        /// <param name="dateTo">查询日期结束（发生时间）</param>
        /// <param name="reporDateFrom">上报日期起始（上报时间）</param>
        /// <param name="reporDateTo">上报日期结束日期（上报时间）</param>
        /// <param name="flowName">事件当前节点所属的流程名称</param>
        /// <param name="flowNodeName">事件当前节点名称</param>
        /// <param name="caseState">事件状态（1-未完成 0-已完成）</param>
        /// <param name="userId">当前登录人ID</param>
        /// <param name="administrator">事件转发或指派给某人</param>
        /// <param name="department">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}" +
            "&pageIndex={pageIndex}" +
            "&sortFields={sortFields}" +
            "&direction={direction}" +
            "&sysType={sysType}" +
            "&eventType={eventType}" +
            "&businessType={businessType}" +
            "&operType={operType}" +
            "&station={station}" +
            "&eventState={eventState}" +
            "&eventInfo={eventInfo}" +
            "&dateFrom={dateFrom}" +
            "&dateTo={dateTo}" +
            "&reporDateFrom={reporDateFrom}" +
            "&reporDateTo={reporDateTo}" +
            "&flowName={flowName}" +
            "&flowNodeName={flowNodeName}" +
            "&caseState={caseState}" +
            "&userId={userId}" +
            "&administrator={administrator}" +
            "&department={department}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string administrator, string department);

        /// <summary>
        /// 查询未完成事件列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺序 asc升或desc降</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务处理类型</param>
        /// <param name="operType">事件来源类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="caseStatus">事件完成</param>
        /// <param name="flowName">事件当前节点所属的流程名称</param>
        /// <param name="flowNodeName">事件当前节点名称</param>
        /// <param name="eventInfo">事件描述关键字</param>
        /// <param name="dateFrom">查询日期起始（发生时间）</param>
        /// <param name="dateTo">查询日期结束（发生时间）</param>
        /// <param name="isReaded">是否已读，1-已读、0-未读、2-全部</param>
        /// <param name="isFav">是否标星处理，1-已标、0-未标，2-全部</param>
        /// <param name="administrator">事件转发或指派给某人</param>
        /// <param name="department">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{userID}/StardEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}&administrator={administrator}&department={department}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, string administrator, string department);

        /// <summary>
        /// 获取二级节点列表
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSecondNodeList?nodeName={nodeName}&firstNodeName={firstNodeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityWorkFlow.Entity.DataDict> GetSecondNodeList(string nodeName, string firstNodeName);

        /// <summary>
        /// <para>获取一级节点对应的处理部门信息</para>
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDeptName?firstNode={firstNode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDeptName(string firstNode);

        /// <summary>
        /// 保存一级节点数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "saveFirstNode?parentName={parentName}&nodeInfo={nodeInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status saveFirstNode(string parentName , string nodeInfo);

        /// <summary>
        /// 获取部门人员数
        /// </summary>
        /// <param name="deptName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDeptUserName?deptName={deptName}&nodeName={nodeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<UserTree> GetDeptUserName(string deptName,string nodeName);

        /// <summary>
        /// 回填二级节点
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "saveSecondNode?parentName={parentName}&nodeName={nodeName}&nodeValue={nodeValue}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status saveSecondNode(string parentName, string nodeName, string nodeValue);

        /// <summary>
        /// 更新二级节点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "updateSecondNode", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status updateSecondNode();

        /// <summary>
        /// 获取设备维修历史
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="gisKeyValue"></param>
        /// <param name="gisPos"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetDeviceRepairHis?layerName={layerName}&gisKeyValue={gisKeyValue}&gisPos={gisPos}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<DeviceRepairHis> GetDeviceRepairHis(string layerName, string gisKeyValue, string gisPos);

        /// <summary>
        /// 获取设备维修点
        /// </summary>
        /// <param name="extent"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetDeviceRepairPoints?extent={extent}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<LeakPoint> GetDeviceRepairPoints(string extent);


        /// <summary>
        /// 获取一级节点下拉数据
        /// </summary>
        /// <param name="geometry">左标</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetEventTypeTime?geometry={geometry}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.SOLDAFEN.Model.TimeType> GetEventTypeTime(string geometry);

        /// <summary>
        /// 获取数据时间
        /// </summary>
        /// <param name="mapServerName">空间数据库名字</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="oId">OBJECTID</param>
        /// <param name="geometry">几何对象</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetEventTime?layerId={layerId}&oId={oId}&geometry={geometry}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.SOLDAFEN.Model.TimeType> GetEventTime(string mapServerName, string layerId, string oId,string geometry);
        #endregion CaseOverview
        #region yhhandman
        /// <summary>
        /// Takes no parameters and returns a bare List&lt;string&gt;. It is serialized as a plain
        /// JSON array rather than inside a Results or ResultsEx wrapper, so clients of this path
        /// must not look for a wrapper's fields. It shares the YHReportForm/ prefix with the
        /// report-form queries below, but nothing in the contract ties its output to their people
        /// argument.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/GetPeopleList", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetYhPeopleList(); 
        /// <summary>
        /// pageIndex and pageSize are declared as int, so WCF's query string converter parses them
        /// before the method runs. For example, ?pageIndex=2&amp;pageSize=15 binds 2 and 15, and an
        /// omitted key binds 0. A value such as pageSize=abc fails conversion, so the request
        /// errors without reaching the implementation. date, area and people stay strings and
        /// arrive as null when omitted. dfResult is shared with the next two report operations, so
        /// a change to that type alters all three responses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/YHReportForm_df?date={date}&area={area}&pageIndex={pageIndex}&pageSize={pageSize}&people={people}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.SOLDAFEN.Model.dfResult YHReportForm_df(string date, string area,int pageIndex, int pageSize, string people);
        /// <summary>
        /// Uses the same result type and the same query keys as YHReportForm_df, but the C#
        /// parameter order differs: people comes before pageIndex and pageSize here. Over HTTP this
        /// does not matter, because keys bind by name. Code that calls the interface directly must
        /// follow this order, though, and swapping the two ints would page differently without any
        /// error.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/YHReportForm_fdf?date={date}&area={area}&people={people}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.SOLDAFEN.Model.dfResult YHReportForm_fdf(string date, string area, string people, int pageIndex, int pageSize);
        /// <summary>
        /// Third dfResult report, with people second and area last. As with the other two,
        /// pageIndex and pageSize are ints converted from the query string, and a missing key binds
        /// 0. A GET operation has no body to carry values, so every parameter must stay named in
        /// the template. Dropping one makes the host reject the contract when it opens.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/YHReportFormByMan?date={date}&people={people}&pageIndex={pageIndex}&pageSize={pageSize}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.SOLDAFEN.Model.dfResult YHReportFormByMan(string date, string people, int pageIndex, int pageSize,string area);
        /// <summary>
        /// First of three GET operations that take only a dateFrom and dateTo pair and return a
        /// plain string. Each path matches the name of one of the three report queries above. WCF
        /// does not limit a GET operation to reading, so what it changes depends entirely on the
        /// implementation. Both dates arrive as raw strings with no validation, or as null when
        /// omitted.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/UpdateYHReportForm_df?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateYHReportForm_df(string dateFrom,string dateTo);
        /// <summary>
        /// Same signature and query keys as UpdateYHReportForm_df; only the path differs. Because
        /// the query keys of the three Update operations are identical, their distinct paths are
        /// the only thing the dispatcher uses to route between them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/UpdateYHReportForm_fdf?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateYHReportForm_fdf(string dateFrom, string dateTo);
        /// <summary>
        /// All three Update operations return a string rather than a Status wrapper, so a caller
        /// learns the outcome only from that text. An omitted dateFrom or dateTo reaches the method
        /// as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "YHReportForm/UpdateYHReportFormByMan?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateYHReportFormByMan(string dateFrom, string dateTo);
        #endregion yhhandman
        #region hittest
        /// <summary>
        /// 获取报装数据
        /// </summary>
        /// <param name="mapServerName">空间数据库名</param>
        /// <param name="wcpNo">报装票号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAttacheData?mapServerName={mapServerName}&wcpNo={wcpNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAttacheData(string mapServerName, string wcpNo);
        #endregion hittest
        #region messagePush

        /// <summary>
        /// 消息推送
        /// </summary>
        /// <param name="userInfos">推送人员信息</param>
        /// <param name="stopType">停水类型</param>
        /// <param name="branch">停水分支名称</param>
        /// <param name="stopPosition">停水位置</param>
        /// <param name="stopReason">停水原因</param>
        /// <param name="stopTime">开始停水时间</param>
        /// <param name="stopRange">停水用户范围</param>
        /// <param name="repairTime">预计修复时间</param>
        /// <param name="sendTime">消息发送时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "messagePush?userInfos={userInfos}&stopType={stopType}&branch={branch}&stopPosition={stopPosition}&stopReason={stopReason}&stopTime={stopTime}&stopRange={stopRange}&repairTime={repairTime}&sendTime={sendTime}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SendMessage(string userInfos, string stopType, string branch, string stopPosition, string stopReason, string stopTime, string stopRange, string repairTime, string sendTime);

        /// <summary>
        /// 消息推送
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "messagePush", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SendMessagePost(Stream requestStream);
        #endregion messagePush
        #region 爆管分析
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="mapExtent"></param>
        /// <param name="imageDisplay"></param>
        /// <param name="tolerance"></param>
        /// <param name="sr"></param>
        /// <param name="valveNods"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SquibAnalysis?mapServerName={mapServerName}&geometryType={geometryType}&geometry={geometry}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&tolerance={tolerance}&sr={sr}&valveNods={valveNods}&isOpenFlg={isOpenFlg}")]
        [CityOperationInterceptor(InterceptionType.Agent)]
        System.ServiceModel.Channels.Message SquibAnalysis(string mapServerName, string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr, string valveNods, int isOpenFlg);


        #endregion 爆管分析
        /// <summary>
        /// Sets no ResponseFormat, so its string reply uses the endpoint's default format instead
        /// of the JSON named on many operations here. With an XML default, the string comes back
        /// wrapped in an XML element. layerNames is a single query value, so several layer names
        /// must be packed into that one string using whatever separator the implementation splits
        /// on. It carries the same Bind interception attribute as the case and event list
        /// operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateUserFSDataByArea?layerNames={layerNames}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        string UpdateUserFSDataByArea(string layerNames);
        #region CallCenter

        /// <summary>
        /// Takes no input and returns a Status rather than a Results wrapper, so the configuration
        /// it reports travels inside the Status object. Its neighbours GetUndoingCaseTable and
        /// GetUndoingCaseNum instead take an int userID that WCF parses from the query string. For
        /// those, a non-numeric value fails the request and an omitted key binds 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetHotlineTicketConfig", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GetHotlineTicketConfig();

        /// <summary>
        /// 调度人员处理的图层界面获取图层列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUndoingCaseTable?userID={userID}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultData<CallTask> GetUndoingCaseTable(int userID, int type);

        /// <summary>
        /// 获取未反馈的案卷数
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUndoingCaseNum?userID={userID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultData<int> GetUndoingCaseNum(int userID);

        /// <summary>
        /// 获取人员定位最新一条记录的坐标
        /// </summary>
        /// <param name="userNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGisXYByUserNo?userNo={userNo}&type={type}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        GisMosal GetGisXYByUserNo(string userNo, string type);

        #endregion

        #region mapexport
        /// <summary>
        /// WGS84地图投影地图图片导出
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportwgs?f={f}&bbox={bbox}&w={w}&h={h}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}&token={token}")]
        Stream exportwgs(string mapServerName, string f, string bbox, string w, string h, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token);
        #endregion mapexport

        #region 视频
        /// <summary>
        /// 从视频系统更新视频数据到数据库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncCameraViewData")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        string SyncCameraViewData();

        /// <summary>
        /// 获取视频任务列表信息
        /// </summary>
        /// <param name="taskStatus"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="searchInfo"></param>
        /// <param name="sTimeF"></param>
        /// <param name="sTimeT"></param>
        /// <param name="eTimeF"></param>
        /// <param name="eTimeT"></param>
        /// <param name="cTimeF"></param>
        /// <param name="cTimeT"></param>
        /// <param name="uTimeF"></param>
        /// <param name="uTimeT"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCameraTaskList?taskStatus={taskStatus}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&sTimeF={sTimeF}&sTimeT={sTimeT}&eTimeF={eTimeF}&eTimeT={eTimeT}&cTimeF={cTimeF}&cTimeT={cTimeT}&uTimeF={uTimeF}&uTimeT={uTimeT}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<CameraTask> GetCameraTaskList(string taskStatus, string pageIndex, string pageSize,
            string searchInfo, string sTimeF, string sTimeT,
            string eTimeF, string eTimeT, string cTimeF, string cTimeT,
            string uTimeF, string uTimeT);

        /// <summary>
        /// 获取视频追踪列表信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCameraTraceList?taskId={taskId}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        List<CameraTrace> GetCameraTraceList(string taskId);

        /// <summary>
        /// 获取视频事件列表信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCameraEventList?taskId={taskId}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        List<CameraEvent> GetCameraEventList(string taskId);

        /// <summary>
        /// A parameterless GET with Bind interception and no ResponseFormat, so its string reply
        /// follows the endpoint default format. Like SyncCameraViewData, it takes nothing from the
        /// request, so any choice of which events it reads is made inside the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReadCameraEvent")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        string ReadCameraEvent();
        #endregion
        #region Patrol
        /// <summary>
        /// 同步机器人巡检任务数据到数据库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncRobotPatrolTaskData?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        string SyncRobotPatrolTaskData(string startTime,string endTime);

        /// <summary>
        /// Paged query whose sort keys are sortField and desc, not the sortFields and direction
        /// keys used by several other list operations in this contract. A shared client helper must
        /// map those names. All ten values are strings, so the implementation parses the page
        /// numbers, the desc flag and the four time bounds sTimeF, sTimeT, eTimeF and eTimeT. An
        /// omitted key arrives as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRobotPatrolTask?pageIndex={pageIndex}&pageSize={pageSize}&sortField={sortField}&desc={desc}&sTimeF={sTimeF}&sTimeT={sTimeT}&eTimeF={eTimeF}&eTimeT={eTimeT}&taskStatus={taskStatus}&taskInfo={taskInfo}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<TaskInfoModal2> GetRobotPatrolTask(string pageIndex, string pageSize, string sortField, string desc, string sTimeF, string sTimeT,string eTimeF,string eTimeT, string taskStatus, string taskInfo);

        /// <summary>
        /// 获取人员轨迹
        /// </summary>
        /// <param name="IDList"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolerPosition?IDList={IDList}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        PatrolerPosition GetPatrolerPosition(string IDList);

        /// <summary>
        /// 获取任务列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="patroler"></param>
        /// <param name="checkState"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="sysType"></param>
        /// <param name="isSend"></param>
        /// <param name="department"></param>
        /// <param name="patrolType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Bind)]
        ResultsEx<TaskInfo> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction,
            string myUser, string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description, string creator, string patroler,
            string checkState, string sqlWhere, string sysType, string isSend, string department, string patrolType);

        /// <summary>
        /// [WebGet] without a UriTemplate uses WCF's default template. The path is the method name,
        /// GetTaskInfoStateNum, and each parameter becomes a query key spelled exactly like the
        /// parameter, for example ?myUser=5&amp;station=A. Its eighteen filters are FetchTasklist's
        /// filters without the paging and sort arguments, so a client can send the same filter
        /// values to both. A filter added to one needs adding to the other for both to accept the
        /// same keys. Renaming a parameter here changes the public query key.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Bind)]
        ResultsEx<TaskItemState> GetTaskInfoStateNum(string myUser, string type, string name, string regName, string filter,
           string cycleName, string dateFrom, string dateTo, string station, string description, string creator, string patroler,
           string checkState, string sqlWhere, string sysType, string isSend, string department, string patrolType);
        #endregion
        #region NEW EVENT MANAGE

        /// <summary>
        /// The UriTemplate is built from string literals joined with +, which C# folds into one
        /// compile-time constant, the only form an attribute argument accepts. Splitting it keeps
        /// each key on its own line. It names eighteen keys that match the eighteen parameters one
        /// for one, and a GET parameter missing from the template makes the host fail at startup.
        /// No ResponseFormat is set, so the reply uses the endpoint default. GetEventBoxStateNum
        /// and ExportEventBoxInfoByType repeat these filters with small differences, so edits here
        /// usually need repeating there.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}" +
            "&pageIndex={pageIndex}" +
            "&sortFields={sortFields}" +
            "&direction={direction}" +
            "&userID={userID}" +
            "&businessType={businessType}" +
            "&eventState={eventState}" +
            "&eventName={eventName}" +
            "&eventInfo={eventInfo}" +
            "&station={station}" +
            "&reportDepart={reportDepart}" +
            "&reporter={reporter}" +
            "&dateFrom={dateFrom}" +
            "&dateTo={dateTo}" +
            "&area={area}" +
            "&sysType={sysType}" +
            "&timeType={timeType}" +
            "&inspectNum={inspectNum}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo, string station,
            string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string inspectNum);

        /// <summary>
        /// Counterpart of GetEventBoxWithPaging for state counts: it drops paging and sorting and
        /// adds excludeStates, for fifteen keys in all. Its parameter order differs from the list
        /// operation, since sysType comes before excludeStates and area here. That is harmless over
        /// HTTP because keys bind by name, but in-process callers must follow this order. A filter
        /// added to the list operation needs adding here too if the counts are to use the same
        /// criteria.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxStateNum?userID={userID}" +
             "&businessType={businessType}" +
            "&eventState={eventState}" +
            "&eventName={eventName}" +
            "&eventInfo={eventInfo}" +
            "&station={station}" +
            "&reportDepart={reportDepart}" +
            "&reporter={reporter}" +
            "&dateFrom={dateFrom}" +
            "&dateTo={dateTo}" +
            "&sysType={sysType}" +
            "&excludeStates={excludeStates}" +
            "&area={area}" +
            "&timeType={timeType}" +
            "&inspectNum={inspectNum}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string station,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area,string timeType, string inspectNum);

        /// <summary>
        /// Export variant that keeps sortFields and direction but has no paging. It takes seventeen
        /// keys and returns Results&lt;string&gt;. Its exclusion key is spelled exludeStates, while
        /// GetEventBoxStateNum uses excludeStates, so a client reusing one query string for both
        /// must rename that key. An unrecognized key is ignored during template matching, and the
        /// parameter then arrives as null with no error to signal it. Renaming either spelling
        /// changes the public URL contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventBoxInfoByType?sortFields={sortFields}" +
            "&direction={direction}" +
            "&userID={userID}" +
            "&sysType={sysType}" +
            "&businessType={businessType}" +
            "&eventState={eventState}" +
            "&eventName={eventName}" +
            "&eventInfo={eventInfo}" +
            "&station={station}" +
            "&reportDepart={reportDepart}" +
            "&reporter={reporter}" +
            "&dateFrom={dateFrom}" +
            "&dateTo={dateTo}" +
            "&exludeStates={exludeStates}" +
            "&area={area}" +
            "&timeType={timeType}" +
            "&inspectNum={inspectNum}")]
        [CityOperationInterceptor(InterceptionType.Bind)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction,
              string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station,
              string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area,string timeType, string inspectNum);
        #endregion
    }
}
