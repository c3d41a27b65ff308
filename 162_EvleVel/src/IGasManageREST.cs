/*
 * Declares the WCF REST contract for the gas management service, mapping each HTTP verb and URI
 * template to a method whose behavior the implementing class supplies. On GET routes every input
 * comes from the query string, and all of it is typed as strings apart from one int, so the
 * implementation must parse and check each value. POST routes read the request body into the one
 * parameter that the template does not name. Every operation but the real-time SCADA query carries
 * CityOperationInterceptor with InterceptionType.All; that one uses WebGet with an explicit JSON
 * response format instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;
using Robot;
using CityServer.DataTypes;
// using CityServer.ScadaAlarm; (no part declares it)
using CityWorkFlow;
using Newtonsoft.Json;
using CityServer.Lawer;
// using Peldavia.MapGISCitySvr.CaseMaragement; (no part declares it)

namespace EvleVel
{
    /// <summary>
    /// The namespace qualifies the contract's names in metadata and messages, so changing it
    /// changes the contract identity that generated clients are bound to.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IGasManageREST
    {
        /// <summary>
        /// This parameterless GET sits under the CaseManage prefix, unlike the GasManage routes
        /// around it, and its path must stay unique among all templates in this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.All)]
        string test();

        /// <summary>
        /// Paging and sorting arrive as strings, so the implementation converts pageSize,
        /// pageIndex, sortFields and direction itself, and any variable the client leaves out
        /// reaches the method as null. userId appears only here; the no-paging report lists below
        /// filter by userName, department and the date range alone.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasReportListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userName={userName}&userId={userId}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]      
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasReportListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userName, string userId, string department, string dateFrom, string dateTo);

        /// <summary>
        /// Returns GasVolumeModel rows rather than GasInfoModel, and its department filter is named
        /// depart, not department, in both the query string and the parameter, so clients must send
        /// that exact name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasVolumeReportList?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasVolumeModel> GetGasVolumeReportList(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// This list and the next one take the same four filters and return the same type; only the
        /// route path decides which implementation runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasReportListNoPaging?userName={userName}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasReportListNoPaging(string userName, string department, string dateFrom, string dateTo);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetDayGasReportListWithNoPaging?userName={userName}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetDayGasReportListWithNoPaging(string userName, string department, string dateFrom, string dateTo);

        /// <summary>
        /// There are no template variables here, so the entire request body is deserialized into
        /// item using the endpoint's message format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/ReportGasInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ReportGasInfo(GasInfoModel item);

        /// <summary>
        /// All three inputs, the free-text note included, travel in the query string; the template
        /// variable and the parameter are both spelled Remark, and WCF binds each template variable
        /// to the parameter of that name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ReportChangeGasInfo?id={id}&changeGas={changeGas}&Remark={Remark}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ReportChangeGasInfo(string id, string changeGas, string Remark);

        /// <summary>
        /// This route mixes binding sources: id, verifyGas, verifyMan and department come from the
        /// query string, while model, the only parameter the template leaves unnamed, is read from
        /// the body. A second unbound parameter would need a wrapped body style.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/ReportVerifyGasInfo?id={id}&verifyGas={verifyGas}&verifyMan={verifyMan}&department={department}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ReportVerifyGasInfo(string id, string verifyGas, string verifyMan, string department, GasInfoModel model);

        /// <summary>
        /// This paged predict list adds a verifyState filter; the no-paging variant below takes the
        /// same filters without the paging and sort parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasPredictListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userName={userName}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&verifyState={verifyState}")]        
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasPredictListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userName, string department, string dateFrom, string dateTo,string verifyState);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasPredictListNoPaging?userName={userName}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&verifyState={verifyState}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasPredictListNoPaging(string userName, string department, string dateFrom, string dateTo, string verifyState);

        /// <summary>
        /// period is passed through as a raw string, so which values are accepted is decided by the
        /// implementation, not by the route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetWeekOrMonthPredictGasInfoNoPaging?period={period}&userName={userName}&department={department}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetWeekOrMonthPredictGasInfoNoPaging(string period, string userName, string department);

        /// <summary>
        /// The body must be an array of GasInfoModel; this route and MonthPredictGasInfo have
        /// identical signatures and differ only in path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/WeekPredictGasInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status WeekPredictGasInfo(List<GasInfoModel> infos);

        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/MonthPredictGasInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status MonthPredictGasInfo(List<GasInfoModel> infos);

        /// <summary>
        /// Only department and the date range filter this query; unlike the predict lists above, it
        /// has no user or verifyState filter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetPredictGasInfoByDateSpan?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetPredictGasInfoByDateSpan(string department, string dateFrom, string dateTo);

        /// <summary>
        /// The body is a list, so one request can carry several GasInfoModel entries to be verified
        /// together.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/VerifyPredictGasInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status VerifyPredictGasInfo(List<GasInfoModel> infos);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasQueryListNoPaging?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasQueryListNoPaging(string department, string dateFrom, string dateTo);

        /// <summary>
        /// Same parameters and return type as GetGasQueryListNoPaging; the two are told apart only
        /// by path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetTTGasQueryListNoPaging?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetTTGasQueryListNoPaging(string department, string dateFrom, string dateTo);

        /// <summary>
        /// Both the id and the new remark travel in the query string, so remark text must be
        /// URL-encoded by the caller.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/EditRemark?id={id}&remark={remark}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status EditRemark(string id, string remark);

        /// <summary>
        /// Station paging follows the same string-typed paging convention as the report lists, with
        /// company as the single filter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasStationListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&company={company}")]        
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasStationModel> GetGasStationListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string company);

        /// <summary>
        /// Add and update accept the same GasStationModel body; because neither template holds an
        /// id, any record identification must come from fields inside the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/AddGasStationInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status AddGasStationInfo(GasStationModel Info);

        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/UpdateGasStationInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status UpdateGasStationInfo(GasStationModel Info);

        /// <summary>
        /// The only operation that takes a typed query value and returns a bare int instead of
        /// Status; WCF converts ID from the query string before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/DeleteGasStationInfo?ID={ID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        int DeleteGasStationInfo(int ID);

        /// <summary>
        /// Returns ExportGasModel rows, while the three export routes that follow return Results of
        /// string; all four share the dateFrom, dateTo and depart parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportGasStation?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<ExportGasModel> ExportGasStation(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// What the returned strings hold is decided by the implementation; the contract fixes only
        /// their type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportGasVolumeReportList?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportGasVolumeReportList(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// This route and ExportTGasVolume have identical signatures and differ only in path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportTotalGasVolume?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportTotalGasVolume(string dateFrom, string dateTo, string depart);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportTGasVolume?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportTGasVolume(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// The widest query in the contract: paging and sorting plus department, reporter, info, a
        /// date range and departName, all passed to the implementation as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "MessageManage/GetPublicMessageListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&department={department}&reporter={reporter}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&departName={departName}")]        
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PublicMessageInfoModel> GetPublicMessageListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string reporter, string info, string dateFrom, string dateTo,string departName);

        /// <summary>
        /// The message body is deserialized into a single PublicMessageInfoModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "MessageManage/ReportPublicMessage")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ReportPublicMessage(PublicMessageInfoModel info);

        /// <summary>
        /// The route path ends in GetGasVolumeReportListNoPaging while the method is
        /// GetGasVolumeList; clients call the path, so renaming the method alone does not affect
        /// them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasVolumeReportListNoPaging?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasVolumeModel> GetGasVolumeList(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// The correction list pages by the same string parameters as the other paged lists and
        /// filters only by date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasCorrectListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}")]        
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasCorrectModel> GetGasCorrectListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo);

        /// <summary>
        /// Takes only a date range and returns Status; any record selection inside that range is
        /// left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/FixGasVal?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status FixGasVal(string dateFrom, string dateTo);

        /// <summary>
        /// One GasCorrectModel per request, read from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/CorrectGasValueInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status CorrectGasValueInfo(GasCorrectModel Info);

        /// <summary>
        /// The path spells Pridict, and clients must request it exactly as written;
        /// GetGasPridictExamList below takes the same parameters under a different path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasPridictExam?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasPridictExam(string department, string dateFrom, string dateTo);

        /// <summary>
        /// Week and month exam submissions share the list-of-GasInfoModel body shape and differ
        /// only by route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/WeekPredictGasExamInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status WeekPredictGasExamInfo(List<GasInfoModel> infos);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetGasPridictExamList?department={department}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GasInfoModel> GetGasPridictExamList(string department, string dateFrom, string dateTo);

        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/MonthPredictGasExamInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status MonthPredictGasExamInfo(List<GasInfoModel> infos);

        /// <summary>
        /// Paged week reports take a state filter as a string, next to department and the date
        /// range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetWeekGasReportListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&state={state}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WeekGasReportModel> GetWeekGasReportListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string dateFrom, string dateTo, string state);

        /// <summary>
        /// The week report to delete is identified solely by the id query value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/DeleteWeekGasReport?id={id}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status DeleteWeekGasReport(string id);

        /// <summary>
        /// Department, date range and userId come from the query string, while items, the only
        /// unbound parameter, is read from the body as a list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/ReportWeekGasData?department={department}&dateFrom={dateFrom}&dateTo={dateTo}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ReportWeekGasData(string department, string dateFrom, string dateTo,string userId, List<WeekGasReportDataModel> items);

        /// <summary>
        /// Unlike ReportWeekGasData, this route has no query variables; everything the edit needs
        /// must be inside the items list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/EditWeekGasData")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status EditWeekGasData(List<WeekGasReportDataModel> items);

        /// <summary>
        /// Returns WeekGasReportDetailModel rows for one report id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/QueryWeekGasData?id={id}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WeekGasReportDetailModel> QueryWeekGasData(string id);

        /// <summary>
        /// The state change and the acting userID are both read from the query string together with
        /// the report id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/EditWeekGasState?id={id}&state={state}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status EditWeekGasState(string id, string state,string userID);

        /// <summary>
        /// Exports a single week report chosen by id and returns strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportWeekReport?id={id}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportWeekReport(string id);

        /// <summary>
        /// The check-bill routes from here to ExportCheckBill all address a bill by the pair of id
        /// and depart, so both must be supplied.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/GetCheckBill?id={id}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WeekGasCheckBillModel> GetCheckBill(string id, string depart);

        /// <summary>
        /// The id and depart pair comes from the query string and the bill content from the body;
        /// UpdateCheckBill has the same binding shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/AddCheckBill?id={id}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status AddCheckBill(string id, string depart, WeekGasCheckBillModel item);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/DelCheckBill?id={id}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status DelCheckBill(string id, string depart);

        /// <summary>
        /// state is the only extra value; like id and depart, it stays a string for the
        /// implementation to interpret.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/UpdateCheckBillState?id={id}&depart={depart}&state={state}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status UpdateCheckBillState(string id, string depart,string state);

        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GasManage/UpdateCheckBill?id={id}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status UpdateCheckBill(string id, string depart, WeekGasCheckBillModel item);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GasManage/ExportCheckBill?id={id}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportCheckBill(string id, string depart);

      /// <summary>
        /// 同步城巡车辆信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "SyncStationInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncStationInfo();


        /// <summary>
        /// 同步城巡传感器信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "SyncSensorInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncSensorInfo();

        /// <summary>
        /// The sync routes live at the service root without a prefix, so their templates must stay
        /// distinct from every other root template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "SyncSensorRealTime")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncSensorRealTime();

        /// <summary>
        /// Returns CarInfoResult directly rather than the Results wrapper that most operations here
        /// use.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetAllPatrolCarInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        CarInfoResult GetAllPatrolCarInfo();

        /// <summary>
        /// The car is picked by code, and startTime and endTime are raw strings whose format the
        /// implementation parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetSingleCarTrace?code={code}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.All)]
        CarHistoryResult GetSingleCarTrace(string code, string startTime, string endTime);      
    
        /// <summary>
        /// These parameterless root routes share the unprefixed namespace with the sync routes, so
        /// every root path must remain distinct.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
              UriTemplate = "GetSensorRealTimeData")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetSensorRealTimeData();

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetStationDatas")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetStationDatas();

        /// <summary>
        /// 获取实时传感器数据
        /// </summary>
        /// <param name="sensorIDs">格式：sensorid||sensorid  不传时获取所有的</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaAllForCompany?stationID={stationID}&sensorIDs={sensorIDs}", ResponseFormat = WebMessageFormat.Json)]
        RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID, string sensorIDs);

    /// <summary>
    /// Another root route with no parameters that returns strings; its path differs from
    /// GetStationDatas, which returns the same type.
    /// </summary>
    [OperationContract]
            [WebInvoke(Method = "GET",
            UriTemplate = "GetStationDataOfCompany")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetStationDataOfCompany();

        /// <summary>
        /// day is passed as a string; this route and SyncQLDayCache take the same argument and
        /// differ only in path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
                UriTemplate = "SyncQLDayTotalCache?day={day}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncQLDayTotalCache(string day);


        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SyncQLDayCache?day={day}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncQLDayCache(string day);
    }
}
