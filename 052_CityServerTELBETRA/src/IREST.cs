/*
 * Declares a WCF REST service contract: each operation is bound to an HTTP verb and a URI
 * template, and the web runtime fills the method parameters by matching the placeholder names in
 * the path and query string. Return values are serialized as JSON where ResponseFormat says so;
 * the other operations fall back to the attribute default. The operations cover valve-closure
 * impact analysis on a named map service, engineering tables and their exports, collection areas,
 * emission and event overviews with paging, water ledgers, maintenance schedules, data sync jobs
 * and layer query export to Excel. Many list and export operations come in pairs that take the
 * same filter parameters. Nearly all filters arrive as strings, so parsing, defaults and range
 * checks fall to the implementing class.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using TelnoDex;
using Peldavia_MapGISCitySvr_Edit;
using Peldavia.MapGISCitySvr.CaseManage.Domain;
using Peldavia.MapGISCitySvr.CaseManage;
using Peldavia.MapGISCitySvr.Users;
using Peldavia.MapGISCitySvr.Users.Domain;
using Peldavia.MapGISCitySvr.Lawer;
using Rest = CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO.Compression;
using Newtonsoft.Json;
using Common = Peldavia.MapGISCitySvr.Lawer.Common;
using CityServer.Lawer;
using DataTypes = CityServer.DataTypes;
using System;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CityServer.CityExecute;
using System.ServiceModel.Channels;
using CityServer.CityExecute.Expert;
using CityServer.ExportExcel;
using CityServer.ExportExcel.ExportExcel;
using CityServer.MapServer;
using NPOI.SS.Util;
using CityServer.Lawer.Model;


namespace CityServer.TELBETRA
{
    /// <summary>
    /// ModifyTime:20210717
    /// ModifyReason:增加维护管理图表获取阀门井信息
    /// </summary>
    //扩展功能
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]

    public interface IREST
    {
        /// <summary>
        /// 成功
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 2022.3.17 估算方法2，应急关阀影响分析openpro带补水量及限流孔板计算
        /// 2023-07-07 同IncidentOper接口，增加输入关阀信息方式，为筛选里面阀门
        /// </summary>
        /// <param name="mapServerName">MapServer名称</param>
        /// <param name="geometry">当前选点点位文本</param>
        /// <param name="tolerance">选择便捷阀门井半径</param>
        /// <param name="imageDisplay">选择方法3的图参，因需选择两个点故用该方式解决</param>
        /// <param name="mapExtent">选择方法3的图参，因需选择两个点故用该方式解决</param>
        /// <returns>影响分析结果</returns>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/IncidentOperPro?geometry={geometry}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}&isOpenFlg={isOpenFlg}&barrier={barrier}&isExport={isExport}&exportType={exportType}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        DataTypes.IncidentResultPro IncidentOperPro(string mapServerName, string geometry,
            string imageDisplay, string mapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier, int isExport, int exportType);

        /// <summary>
        /// 临时方法，按openpro方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/getMaintenanceMap?imgPath={imgPath}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.IncidentResult_TELBETRA IncidentOperNew_TELBETRA(string mapServerName, string imgPath);

        /// <summary>
        /// POST twin of the GET getMaintenanceMap operation just above, bound to the same path
        /// without a query string. WCF tells the two apart only by the HTTP method, so renaming
        /// either route or changing its verb can make them collide or stop one of them from being
        /// reached. The request body arrives as a raw Stream that the runtime does not deserialize.
        /// The contract fixes no body format, so the implementation must read and parse the stream
        /// itself, and clients must send what that parser expects.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/getMaintenanceMap", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        DataTypes.IncidentResult_TELBETRA IncidentOperNewPost_TELBETRA(string mapServerName, Stream requestStream);

        /// <summary>
        /// 2021.8.5
        /// 供管网管线隐患排查系统使用
        /// </summary>
        /// <returns></returns>

        [OperationContract, WebGet(UriTemplate = "TELBETRA_GetUndertaker", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> TELBETRA_GetUndertaker();
        #region 工程管理相关接口
        /// <summary>
        /// Parameterless GET that returns the engineering-management configuration wrapped in
        /// Results. Inside namespace CityServer.TELBETRA, the qualifier Model is looked up first in
        /// CityServer.TELBETRA, which TentativeInfoSave shows holds a Model namespace. Moving a
        /// Model type into another namespace would therefore change what this signature binds to,
        /// or stop it compiling.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "TELBETRA_GetContentConfig", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<Model.engineerManagement> TELBETRA_GetContentConfig();

        /// <summary>
        /// Paged engineering table fetched by POST, with all filter and paging data carried in the
        /// raw request body rather than in a URI template. Because the Stream is the only body
        /// parameter, the runtime hands over the bytes unwrapped, and the operation must parse them
        /// before it can answer. Callers get a Results envelope of engineerManaTable rows.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEngineerTable", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        CityServer.Lawer.Results<Model.engineerManaTable> TELBETRA_GetEngineerTable(Stream request);

        /// <summary>
        /// Second route with exactly the same signature and result type as
        /// TELBETRA_GetEngineerTable. The contract gives nothing that separates them except the
        /// path, so a client chooses the behaviour purely by calling GetEngineerTable or
        /// GetEngineerTable2. Changing one does not change the other.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEngineerTable2", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        CityServer.Lawer.Results<Model.engineerManaTable> TELBETRA_GetEngineerTable2(Stream request);

        /// <summary>
        /// Export counterpart of TELBETRA_GetEngineerTable. It reads the same kind of raw POST body
        /// but returns a Status instead of a file stream. The outcome of the export therefore
        /// reaches the client through that status object, unlike ExportGisInfo and
        /// QueryExportToExcel, which return a Stream directly.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEngineerExport", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Status TELBETRA_GetEngineerExport(Stream request);
        /// <summary>
        /// Export counterpart of TELBETRA_GetEngineerTable2, with the same Stream input and Status
        /// output as TELBETRA_GetEngineerExport. Keeping each export route paired with its table
        /// route keeps the two sets of body fields in step.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEngineerExport2", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Status TELBETRA_GetEngineerExport2(Stream request);

        #endregion
        /// <summary>
        /// Start of the collection-area group, which has a list, an add-or-modify and a delete
        /// operation. The list comes back as a bare List rather than a Results envelope, so the
        /// client receives a plain JSON array with no status or count fields around it. The two
        /// write operations below report their outcome only as a string.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "CollectOper/GetCollectAreaList", ResponseFormat = WebMessageFormat.Json)]
        List<Model.CollectModal> GetCollectAreaList();
        /// <summary>
        /// 2021.9.29 供平板公众使用接口，别动！
        /// 修改or增加 信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "CollectOper/OperCollectArea", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        string OperCollectArea(Model.CollectModal data);
        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "CollectOper/DelCollectArea?id={id}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        string DelCollectArea(string id);




        /// <summary>
        /// 2022-01-10新增
        /// 排放记录页面，查询接口
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="department">部门</param>
        /// <param name="info">关键字</param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "GetHydrantEmissionRecord?dateFrom={dateFrom}&dateTo={dateTo}&department={department}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        Rest.Results<Model.HydrantEmissionData> GetHydrantEmissionRecord(string dateFrom, string dateTo, string department, string info);


        /// <summary>
        /// 2022-01-10新增
        /// 排放记录页面，导出excel服务
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="department">部门</param>
        /// <param name="info">关键字</param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "ExportHydrantEmissionRecord?dateFrom={dateFrom}&dateTo={dateTo}&department={department}&info={info}&sortcolumn={sortcolumn}&sortdirection={sortdirection}", ResponseFormat = WebMessageFormat.Json)]
        Rest.Results<string> ExportHydrantEmissionRecord(string dateFrom, string dateTo, string department, string info,string sortcolumn,string sortdirection);


        /// <summary>
        /// 保存用户保存的临时供查看的计划信息
        /// </summary>
        /// <param name="info">用户保存的临时供查看的计划信息</param>
        /// <param name="userID">用户ID</param>
        /// <returns>相应消息</returns>
        [OperationContract, WebInvoke(UriTemplate = "Maintenance/{userID}/MultiTentativeInfoSaveInfo", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Status MultiTentativeInfoSaveInfo(string userID, Model.ScheduleAndParamsInfo info);


        /// <summary>
        /// Paged cure-task list. It uses WebInvoke with Method GET, which binds like WebGet.
        /// pageSize and pageIndex are strings, so non-numeric or empty values reach the
        /// implementation unchanged and must be validated there. In a WCF URI template every query
        /// variable is optional, so a parameter left out of the URL arrives as null rather than
        /// causing a 404. Date, task text and cureMan filters follow the same rule.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetTaskinfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&taskInfo={taskInfo}&cureMan={cureMan}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        CityServer.Lawer.Results<Model.CureTaskInfo> TELBETRA_GetTaskinfoList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string taskInfo, string cureMan);

        /// <summary>
        /// 2023-06-12
        /// 杂项，获取工作计划明细
        /// </summary>
        /// <param name="planName"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetDetial?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&planName={planName}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        CityServer.Lawer.Results<Model.DetialList> TELBETRA_GetDetial(string pageSize, string pageIndex, string sortFields, string direction, string planName);


        /// <summary>
        /// 排查操作报表 数据表格分页查询接口
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序及降序</param>
        /// <param name="dateFrom">时间起始</param>
        /// <param name="dateTo">时间截止</param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEmissionsView?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventState={eventState}&eventInfo={eventInfo}&eventName={eventName}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        CityServer.Lawer.Results<Model.Emissions> TELBETRA_GetEmissionsView(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName);
        /// <summary>
        /// 2022.11.18 计算全部页数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "TELBETRA_GetEmissionsViewList?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventState={eventState}&eventInfo={eventInfo}&eventName={eventName}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        CityServer.Lawer.Results<Model.Emissions> TELBETRA_GetEmissionsViewList(string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName);


        #region 变更单备案表相关
        /// <summary>
        /// 2023.2.28 导出
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "GisPorject/ExportGisInfo?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&type={type}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportGisInfo(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, string type);

        #endregion

        /// <summary>
        /// 2021.2.5
        /// 事件概览数据表格分页查询接口
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序及降序</param>
        /// <param name="dateFrom">时间起始</param>
        /// <param name="dateTo">时间截止</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&wtType={wtType}&sTime={sTime}&eTime={eTime}&hiddenDangers={hiddenDangers}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<Model.EventItemALMELIX> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string sameStation, string sysType, string wtType, string sTime, string eTime, string hiddenDangers);

        /// <summary>
        /// 20211209 事件处置状态统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="sameStation"></param>
        /// <param name="wtType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}&wtType={wtType}&sTime={sTime}&eTime={eTime}&hiddenDangers={hiddenDangers}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers);

        /// <summary>
        /// 事件概览
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType">1智慧供排水 2泄放物报警系统</param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="wtType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventOverviewInfoALMELIX?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&wtType={wtType}&sTime={sTime}&eTime={eTime}&hiddenDangers={hiddenDangers}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventOverviewInfoALMELIX(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string sameStation, string wtType, string sTime, string eTime, string hiddenDangers);
        /// <summary>
        /// 导出事件概览的某条记录为excel
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportChoiceEventALMELIX?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&ChoiceEvent={ChoiceEvent}&wtType={wtType}&sTime={sTime}&eTime={eTime}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportChoiceEventALMELIX(string sortFields, string direction, string userID, string sysType, string station,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom,
             string dateTo, string sameStation, string ChoiceEvent, string wtType, string sTime, string eTime);


        /// <summary>
        /// 导出隐患排查记录的某条记录为excel
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/ExportEventXHSZG?userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&ChoiceEvent={ChoiceEvent}&wtType={wtType}&sTime={sTime}&eTime={eTime}&hiddenDangers={hiddenDangers}", ResponseFormat = WebMessageFormat.Json)]
        System.IO.Stream ExportEventXHSZG( string userID, string sysType, string station,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,string dateFrom,
             string dateTo, string sameStation, string ChoiceEvent, string wtType, string sTime, string eTime,string hiddenDangers);

        #region 领水台账相关接口
        /// <summary>
        /// 获取领水台账列表
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截止时间</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序及降序</param>
        /// <param name="accountName">领取人</param>
        /// <param name="info">关键字搜索</param>
        /// <returns></returns>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method)]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountPageList?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}")]
        CityServer.Lawer.Results<TelnoDex.AccountModel> GetAccountPageList(string dateFrom, string dateTo,
       string pageSize, string pageIndex, string sortFields, string direction, string accountName,
       string info, string sqlWhere, string userId);

        /// <summary>
        /// 获取计算领水量
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截止时间</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序及降序</param>
        /// <param name="accountName">领取人</param>
        /// <param name="info">关键字搜索</param>
        /// <returns></returns>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method)]
        [WebInvoke(Method = "GET", UriTemplate = "GetTotalDischarge?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}")]
        CityServer.Lawer.Results<string> GetTotalDischarge(string dateFrom, string dateTo,
       string pageSize, string pageIndex, string sortFields, string direction, string accountName,
       string info, string sqlWhere, string userId);



        #endregion
        #region 标准资料相关



        /// <summary>
        /// 获取设备维护排期计划表列表
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序字段，多个字段组织成以逗号分割的字符串</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户id</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截至时间</param>
        /// <param name="station">部门</param>
        /// <param name="area">地区</param>
        /// <param name="planStatus">维护状态</param>
        /// <param name="useStatus">完成情况</param>
        /// <param name="taskInfo">编号、名称查找模糊条件</param>
        /// <param name="typeValve">巡检阀门类型(多选)，传入0，则为阀门井巡检查询；传入1-732，则为相应编码的阀门类型巡检查询（取决于巡检方式是否是阀门查询巡检）</param>
        /// <param name="pointLineType">关联管线(多选)，传入线编码类型的编码，如“PL130700,PL133500”，查询计划关联的管线是对应类别的计划关联记录</param>
        /// <returns></returns>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&pointLineType={pointLineType}&filter={filter}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<Model.ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex,
        string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area,
        string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter);
        /// <summary>
        /// 保存用户保存的临时供查看的计划信息
        /// </summary>
        /// <param name="infos">用户保存的临时供查看的计划信息列表</param>
        /// <param name="userID">用户ID</param>
        /// <returns>相应消息</returns>
        [OperationContract, Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method), WebInvoke(UriTemplate = "Maintenance/{userID}/TentativeInfoSave", Method = "POST")]
        Lawer.Status TentativeInfoSave(string userID, List<CityServer.TELBETRA.Model.TentativeScheduleTask> infos);
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="sortFields">排序字段，多个字段组织成以逗号分割的字符串</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户id</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截至时间</param>
        /// <param name="station">部门</param>
        /// <param name="area">地区</param>
        /// <param name="taskInfo">文本查找任务编码、名称、维护产生的异常的模糊查询条件</param>
        /// <param name="planStatus">维护状态</param>
        /// <param name="useStatus">完成情况</param>
        /// <param name="typeValve">巡检阀门类型(多选)，传入0，则为阀门井巡检查询；传入1-732，则为相应编码的阀门类型巡检查询（取决于巡检方式是否是阀门查询巡检）</param>
        /// <param name="filter">bool 是否筛选维护运行安全系数低以及维修成本高的计划</param>
        /// <param name="pointLineType">关联管线(多选)，传入线编码类型的编码，如“PL130700,PL133500”，查询计划关联的管线是对应类别的计划关联记录</param>
        /// <returns></returns>
        [OperationContract, Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method), WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ExportScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&taskInfo={taskInfo}&planStatus={planStatus}&useStatus={useStatus}&typeValve={typeValve}&filter={filter}&pointLineType={pointLineType}")]
        Lawer.Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex,
        string sortFields, string direction, string bizName, string dateFrom, string dateTo,
        string station, string area, string taskInfo, string typeValve, string filter, string pointLineType, string planStatus, string useStatus);


        /// <summary>
        /// 批量删除按查询条件的任务编码
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截至时间</param>
        /// <param name="station">部门</param>
        /// <param name="area">地区</param>
        /// <param name="planStatus">维护状态</param>
        /// <param name="useStatus">完成情况</param>
        /// <param name="taskInfo">编号、名称查找模糊条件</param>
        /// <param name="typeValve">巡检阀门类型(多选)，传入0，则为阀门井巡检查询；传入1-732，则为相应编码的阀门类型巡检查询（取决于巡检方式是否是阀门查询巡检）</param>
        /// <param name="pointLineType">关联管线(多选)，传入线编码类型的编码，如“PL130700,PL133500”，查询计划关联的管线是对应类别的计划关联记录</param>
        /// <returns></returns>
        [OperationContract, Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method), WebInvoke(Method = "GET", UriTemplate = "Maintenance/DeleteRecordList?userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&pointLineType={pointLineType}&filter={filter}")]
        Status DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter);
        #endregion
        /// <summary>
        /// Hydrant totals take the same ten parameters, and carry the same interceptor attribute,
        /// as GetAccountPageList and GetTotalDischarge in the ledger region, but this declaration
        /// sits outside that region. Unlike most operations here, it sets no ResponseFormat. The
        /// WebInvoke default of XML therefore applies unless the endpoint behaviour selects another
        /// format, so a client expecting JSON may see a different payload than from its neighbours.
        /// </summary>
        [OperationContract, Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method), WebInvoke(Method = "GET", UriTemplate = "GetTotalHydrant?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}")]
        Lawer.Results<Model.HydrantNum> GetTotalHydrant(string dateFrom, string dateTo,
        string pageSize, string pageIndex, string sortFields, string direction, string accountName,
        string info, string sqlWhere, string userId);
        /// <summary>
        /// 导出领水台账
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="IDArrs">批量打印时的 身份证号字符串,每个之间 用','分割</param>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        [OperationContract, Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Method), WebInvoke(Method = "GET", UriTemplate = "ExportAccountList?accountName={accountName}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&IDArrs={IDArrs}&sqlWhere={sqlWhere}")]
        Lawer.Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere);



        #region MQTT暂未使用
        /// <summary>
        /// 将所有GIS数据同步到中间库
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "SyncGisDataToMiddleDB?dayNum={dayNum}&isAll={isAll}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncGisDataToMiddleDB(int dayNum, bool isAll);

        /// <summary>
        /// 将所有SCADA设备数据同步到中间库
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "SyncScadaDeviceDataToMiddleDB", ResponseFormat = WebMessageFormat.Json)]
        Status SyncScadaDeviceDataToMiddleDB();

        /// <summary>
        /// 将所有SCADA设备数据同步到中间库
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "SyncScadaValueDataToMiddleDB?minuteNum={minuteNum}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncScadaValueDataToMiddleDB(string minuteNum, string dateFrom, string dateTo);

        /// <summary>
        /// 2021.12.20
        /// 检查，接市公司关于井盖照片的部分... 规则...
        /// 检查图层 「（1）GIS坐标与GPS坐标对比，误差小于1cm
        //            （2）与原始井盖照片对比，不能是同一张照片
        //          」
        /// </summary>
        /// <param name="mapName">mapServer名称</param>
        /// <param name="startTime">时间起始</param>
        /// <param name="endTime">事件截止</param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "SyncWellInfoOfPhoto?mapName={mapName}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWellInfoOfPhoto(string mapName, string startTime, string endTime);
        #region 通用函数

        /// <summary>
        /// 将查询结果导出为Excel
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="f">响应格式</param>
        /// <param name="text">文本查询内容</param>
        /// <param name="geometry">几何体查询条件</param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="inSR">输入参考系统编码</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="relationParam">预留参数</param>
        /// <param name="where">查询条件</param>
        /// <param name="objectIds">要素OID串</param>
        /// <param name="time">时间</param>
        /// <param name="outFields">字段输出列表</param>
        /// <param name="returnGeometry">是否返回显示几何</param>
        /// <param name="maxAllowableOffset">容差</param>
        /// <param name="geometryPrecision">坐标精度</param>
        /// <param name="outSR">输出坐标系统</param>
        /// <param name="returnIdsOnly">是否只返回要素ID</param>
        /// <param name="returnCountOnly">是否只返回要素数量</param>
        /// <param name="orderByFields">输出字段排序列表</param>
        /// <param name="outStatistics">统计字段</param>
        /// <param name="groupByFieldsForStatistics">简单统计分组字段</param>
        /// <param name="subsectionFieldsForStatistics">圆饼图分段字段</param>
        /// <param name="returnZ">是否返回Z</param>
        /// <param name="returnM">是否返回M</param>
        /// <param name="gdbVersion">打开GDB版本</param>
        /// <param name="returnDistinctValues">是否返回distinct结果</param>
        /// <param name="encryption">加密</param>
        /// <param name="getAll">是否查找全部数据</param>
        /// <param name="sortType">排序类型</param>
        /// <returns>Excel文件流</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/{layerId}/QueryExportToExcel?f={f}&text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}&objectIds={objectIds}&time={time}&outFields={outFields}&returnGeometry={returnGeometry}&maxAllowableOffset={maxAllowableOffset}&geometryPrecision={geometryPrecision}&outSR={outSR}&returnIdsOnly={returnIdsOnly}&returnCountOnly={returnCountOnly}&orderByFields={orderByFields}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&subsectionFieldsForStatistics={subsectionFieldsForStatistics}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&returnDistinctValues={returnDistinctValues}&encryption={encryption}&getAll={getAll}&sortType={sortType}",
            ResponseFormat = WebMessageFormat.Json)]
        Stream QueryExportToExcel(string mapServerName, string layerId, string f, string text,
            string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where,
            string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset,
            string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields,
            string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ,
            string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType);
        #endregion
        #endregion
    }
}
