/*
 * Declares the REST surface of a WCF service. Each method is an operation contract whose
 * UriTemplate maps the request path and query string onto its parameters by name, so renaming a
 * parameter without renaming its template variable makes the service fail when it opens. Most read
 * operations are GET and reply in JSON, usually wrapped in Results<T> or Status, while a few
 * return plain lists. The POST operations take their last, non-template parameter from the request
 * body. Several operations are also marked with CityOperationInterceptor(InterceptionType.After),
 * and nearly every query value reaches the implementing class as the raw text the client sent.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.Lawer;
using CityServer.ELDANEX.Model;

using TelnoDex;
using Robot;
using CityServer.GISProject;
using Status = CityServer.Lawer.Status;
using Station = CityServer.ELDANEX.Model.Station;

namespace CityServer.ELDANEX
{
    /// <summary>
    /// 服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IREST
    {

        #region 数据查询
        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method="GET", ResponseFormat = WebMessageFormat.Json)]
        string test();


        /// <summary>
        /// 事件受理分析统计表
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetReporters?eventTypes={eventTypes}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetReporters(string eventTypes);


        /// <summary>
        /// 事件对比
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <param name="fisrtYear"></param>
        /// <param name="SecondYear"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetContrastData?eventTypes={eventTypes}&fisrtYear={fisrtYear}&SecondYear={SecondYear}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetContrastData(string eventTypes, string fisrtYear, string SecondYear);


        /// <summary>
        /// 类型分布
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTypeRatio?eventTypes={eventTypes}&year={year}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetTypeRatio(string eventTypes, string year);
        /// <summary>
        /// 事件统计排名
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <param name="eventState"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEventStateRatio?eventTypes={eventTypes}&eventState={eventState}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetEventStateRatio(string eventTypes, string eventState, string dateFrom, string dateTo);


        /// <summary>
        /// Of the three values, tableName and userId come from the query string, while data has no
        /// template variable and is therefore deserialized from the POST body as a FlowNodeMeta.
        /// Unlike the GET operations, ResponseFormat is not set here, so the reply uses the
        /// endpoint's default format. EditTableDataInfo below follows the same split and adds key,
        /// value and id to the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTableDataInfo?tableName={tableName}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<int> SaveTableDataInfo(string tableName, string userId, FlowNodeMeta data);
        
        
       
        /// <summary>
        /// 更新表数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="key">Key值</param>
        /// <param name="value">Value值</param>
        /// <param name="id">ID</param>
        /// <param name="userId"></param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditTableData?tableName={tableName}&key={key}&value={value}&id={id}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<int> EditTableDataInfo(string tableName, string key, string value, string id,string userId, FlowNodeMeta data);
        /// <summary>
        /// GET with two query values, table and field, both passed through as raw strings, and the
        /// result comes back as a Results&lt;string&gt;. An omitted query variable binds as null,
        /// so the implementation receives null for a missing table or field rather than a rejected
        /// request.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTableFieldDataYuan?table={table}&field={field}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetTableFieldDataYuan(string table, string field);

        /// <summary>
        /// Takes only field from the query string and returns Results&lt;YAData&gt;. Its route
        /// differs from GetTableFieldDataYuan only by dropping Field, which is how the two
        /// operations are told apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTableDataYuan?field={field}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<YAData> GetTableDataYuan(string field);

        /// <summary>
        /// 燃气抢险
        /// </summary>
        /// <param name="stationTypeID"></param>
        /// <param name="fx"></param>
        /// <param name="fy"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationList?stationTypeID={stationTypeID}&fx={fx}&fy={fy}&range={range}", ResponseFormat = WebMessageFormat.Json)]
        List<Station> GetStationList(string stationTypeID, double fx, double fy, double range);
        /// <summary>
        /// 同步用气用户表，根据燃气表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData_Meter", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData_Meter();

        /// <summary>
        /// 同步用气用户表，根据标准地址
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData_User", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData_User();



        /// <summary>
        /// 同步账单记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData_BillRecord?date={date}&isAll={isAll}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData_BillRecord(string date,string isAll);


        /// <summary>
        /// Pay-record counterpart of SyncUserData_BillRecord, with the same ThirdParty prefix, the
        /// same GET method and the same date and isAll query values. Both values arrive as strings
        /// rather than a date or a boolean, so any parsing, or any default for a missing value,
        /// happens in the implementation. The outcome is reported as a Status rather than a Results
        /// wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData_PayRecord?date={date}&isAll={isAll}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData_PayRecord(string date, string isAll);

        /// <summary>
        /// 获取事件管理数据
        /// </summary>
        //--------事件中心--------------
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxWithThrid?isOver={isOver}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<EventItem> GetEventBoxWithThrid(string isOver, string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// Declared with WebGet rather than WebInvoke with Method GET, and both forms bind GET
        /// requests the same way. eventTypes and stations are single strings, so a list of several
        /// types or stations has to be packed into one query value. stationField is passed
        /// alongside them, and the counts come back as Results&lt;StatisticData&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEventStateCount?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticData> GetEventStateCount(string eventTypes, string stations, string startTime, string endTime,string stationField);

        /// <summary>
        /// A missing query variable binds as null, so any of bizName, departID, userRole and userId
        /// may be left out of the request without the route failing. The matching accounts are
        /// returned as Results&lt;UserAccountModal&gt;.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAccountPeople?bizName={bizName}&departID={departID}&userRole={userRole}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<UserAccountModal> GetAccountPeople(string bizName, string departID, string userRole,string userId);


        /// <summary>
        /// Takes no parameters, so nothing from the request reaches the call beyond the route
        /// itself. The only result the client sees is the returned Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CreateEmergencyEvent", ResponseFormat = WebMessageFormat.Json)]
        Status CreateEmergencyEvent();
      
        /// <summary>
        /// Also parameterless and answered with a Status, but its route sits at the root rather
        /// than under ThirdParty like the SyncUserData operations. Clients must therefore call it
        /// without that prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserInfoOfType",ResponseFormat=WebMessageFormat.Json)]
        Status SyncUserInfoOfType();

        /// <summary>
        /// startTime and endTime are passed as untyped strings, so their format is whatever the
        /// implementation parses. This per-user sync and SyncTotalGasConsumption below share that
        /// pair of values and differ only in route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserGasConsumption?startTime={startTime}&endTime={endTime}",ResponseFormat=WebMessageFormat.Json)]
        Status SyncUserGasConsumption(string startTime, string endTime);
        /// <summary>
        /// Same shape as SyncUserGasConsumption: a WebGet with a startTime and endTime string pair
        /// and a Status reply, reached through its own route name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncTotalGasConsumption?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncTotalGasConsumption(string startTime, string endTime);

        /******************************** 案件中心 *************************************/
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxByStatus?isOver={isOver}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<EventItem> GetEventBoxByStatus(string isOver, string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);


        /// <summary>
        /// Returns a bare List&lt;KeyValueModal&gt;, as GetStationList does, instead of a Results
        /// wrapper. The JSON body is therefore the list itself and not the envelope that the
        /// Results operations return, so clients must read the two kinds of reply differently.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPatrolList?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        List<KeyValueModal> GetPatrolList(string startTime, string endTime);

        /// <summary>
        /// 获取用户工程
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/GetProjectList?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&isDXB={isDXB}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfo> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB, string type);


        /// <summary>
        /// 实业账户查询
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateField"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <param name="device"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountPageList?dateFrom={dateFrom}&dateTo={dateTo}&dateField={dateField}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}&device={device}&station={station}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields,
            string direction, string accountName, string info, string sqlWhere, string userId, string device, string station);


        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="IDArrs"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportAccountList?accountName={accountName}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&IDArrs={IDArrs}&sqlWhere={sqlWhere}&station={station}")]
        [CityOperationInterceptor(InterceptionType.After)]
        Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere,string station);

        #endregion
    }
}
