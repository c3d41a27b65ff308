/*
 * Declares the HTTP surface of a WCF web service: each operation pairs a URI template and verb
 * with a method that the hosting endpoint dispatches to. Placeholders in a template bind by name
 * to the method's parameters, with query text converted to each parameter's type, and typed
 * results are serialized as JSON. Operations returning Message hand back a response the
 * implementation builds itself, while the two taking Stream read the raw request body. Callers
 * know only these templates, so renaming a template or a placeholder changes the public URL.
 */
using CityServer.Lawer;
using CityServer.ZalnoVio.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.ZalnoVio
{
    /// <summary>
    /// The contract namespace names the service in its metadata only; request URLs come solely from
    /// the UriTemplate values below.
    /// </summary>
    [ServiceContract(Namespace = "http://vendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// A string result under JSON format is written as a quoted JSON string literal, so text
        /// that is already JSON reaches the client double-encoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Both dates arrive as raw query strings; no format is enforced here, so parsing and its
        /// failures belong to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDeptWorkArrange?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status GetDeptWorkArrange(string dateFrom, string dateTo);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetBeOnDutyInfo?station={station}&workDate={workDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BeOnDutyInfoModel> GetBeOnDutyInfo(string station, string workDate);

        /// <summary>
        /// Takes no input, so a bare GET to this path runs it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSevenDaysWorkArrange", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status GetSevenDaysWorkArrange();

        [OperationContract]
        [WebInvoke(UriTemplate = "SendReportForm?configName={configName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SendReportForm(string configName);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetCurrentSchedule?currentSchedulePersonName={currentSchedulePersonName}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SchedulInfo> GetCurrentSchedule(string currentSchedulePersonName, string department);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetScheduleShift?currentSchedulePersonName={currentSchedulePersonName}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleShift> GetScheduleShift(string currentSchedulePersonName, string department);

        /// <summary>
        /// The single waterSource query value is the only filter this route accepts.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetNextSchedulesByWaterSource?waterSource={waterSource}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SchedulInfo> GetNextSchedulesByWaterSource(string waterSource);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetScheduleShiftWithWaterSource?currentSchedulePersonName={currentSchedulePersonName}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleShiftWithWaterSource> GetScheduleShiftWithWaterSource(string currentSchedulePersonName, string department);

        /// <summary>
        /// Parameterless like UpdateChargeData below, so a plain GET to either path starts it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "TimingUpdateDataBase", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status TimingUpdateDataBase();

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateChargeData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateChargeData();

        /// <summary>
        /// The query variable BC binds to the parameter of the same name; the EquipOper prefix is
        /// shared with DelTaskOnTime and CreatNoPeoplePatrolTask.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EquipOper/CreatPatrolTask?BC={BC}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status CreatPatrolTask(String BC);

        [OperationContract]
        [WebInvoke(UriTemplate = "SysJieBanRenInfo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String SysJieBanRenInfo();

        /// <summary>
        /// Route names with the CM_ prefix are used as they stand, both in the URL and as the
        /// method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_GetUserType", ResponseFormat = WebMessageFormat.Json)]
        Results<UserTypeOrPayTypeInfo> CM_GetUserType();

        /// <summary>
        /// pageIndex, pageSize and UserID are int, so WCF converts their query text before the
        /// call; text such as "abc" fails the request before the method runs, unlike the string
        /// paging values used elsewhere.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_WaterUserInfo?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&UserID={UserID}&UserName={UserName}&IsHB={IsHB}&PayType={PayType}&Address={Address}&Contacts={Contacts}&infomation={infomation}", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterUserInfo> CM_WaterUserInfo(int pageIndex, int pageSize, String sortFields, String direction, int UserID, String UserName, String IsHB, String PayType, String Address, String Contacts, String infomation);

        /// <summary>
        /// Every value, including pageSize and pageIndex, is passed through as a string, and each
        /// row of the result is a List&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ComplaintInfo?dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&retrunFields={retrunFields}&pageSize={pageSize}&pageIndex={pageIndex}&fields={fields}&fieldValue={fieldValue}&customSql={customSql}", ResponseFormat = WebMessageFormat.Json)]
        Results<System.Collections.Generic.List<string>> ComplaintInfo(String dateFrom, String dateTo, String tableName, String retrunFields, String pageSize, String pageIndex, String fields, String fieldValue, String customSql);

        /// <summary>
        /// Binding is by placeholder name, not position: the template lists dealTimeValue before
        /// receiveTimeValue while the signature has them the other way round, and each still
        /// receives its own query value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ComplaintInfoEnter?ID={ID}&actionType={actionType}&nameValue={nameValue}&phoneNumValue={phoneNumValue}&onMapValue={onMapValue}&complaintCommunity={complaintCommunity}&addressValue={addressValue}&valueComplaint={valueComplaint}&sourceValue={sourceValue}&typeValue={typeValue}&dealTimeValue={dealTimeValue}&receiveTimeValue={receiveTimeValue}&dealPeople={dealPeople}&dealPeopleID={dealPeopleID}&dealMethodValue={dealMethodValue}&dealInfo={dealInfo}&dealResult={dealResult}&imgInfo={imgInfo}&tableName={tableName}&lgn={lgn}&status={status}", ResponseFormat = WebMessageFormat.Json)]
        Status ComplaintInfoEnter(int ID, String actionType, String nameValue, String phoneNumValue, String onMapValue, String complaintCommunity, String addressValue, String valueComplaint, String sourceValue, String typeValue, String receiveTimeValue, String dealTimeValue, String dealPeople, String dealPeopleID, String dealMethodValue, String dealInfo, String dealResult, String imgInfo, String tableName, String lgn, String status);

        /// <summary>
        /// ID is int, so a non-numeric ID fails conversion before the method is reached.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ComplainInfoDelete?ID={ID}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        Status ComplainInfoDelete(int ID, String tableName);

        /// <summary>
        /// Returns a Message the implementation builds whole, so the serializer is bypassed and the
        /// body's shape comes entirely from that implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMarketSummaryData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMarketSummaryData(String startTime, String endTime);

        [OperationContract]
        [WebGet(UriTemplate = "GetMarketSummaryLastValue?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMarketSummaryLastValue(String startTime, String endTime);

        [OperationContract]
        [WebGet(UriTemplate = "GetMarketSummaryCurrentValue?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMarketSummaryCurrentValue(String startTime, String endTime);

        /// <summary>
        /// WebInvoke without a Method answers POST by default, and a Stream parameter receives the
        /// unparsed request body, which the implementation must read and interpret.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditMarketSummaryData", ResponseFormat = WebMessageFormat.Json)]
        Status EditMarketSummaryData(Stream stream);

        [OperationContract]
        [WebGet(UriTemplate = "GetSalesSummaryDataByWaterType?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSalesSummaryDataByWaterType(String startTime, String endTime);

        /// <summary>
        /// WebGet needs no Method because it always maps to GET.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAData", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAInfo> GetDMAData();

        /// <summary>
        /// piIds is a single string, so any list of ids must be packed into one query value and
        /// split by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPmuSum?piIds={piIds}&searchMonth={searchMonth}", ResponseFormat = WebMessageFormat.Json)]
        Message GetPmuSum(string piIds, string searchMonth);

        /// <summary>
        /// Returns a plain String, which is written as a JSON string literal like test.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EquipOper/DelTaskOnTime", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String DelTaskOnTime();

        /// <summary>
        /// bizInfo is the only parameter absent from the template, so it is taken from the POST
        /// body and deserialized into the list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/GenerateGisNumber", ResponseFormat = WebMessageFormat.Json)]
        Status GenerateGisNumber(List<string> bizInfo);

        /// <summary>
        /// Paging values are strings here, so malformed numbers reach the implementation instead of
        /// failing at binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetEquipmentList?pageSize={pageSize}&pageIndex={pageIndex}&bizName={bizName}&emType={emType}&emInfo={emInfo}&status={status}", ResponseFormat = WebMessageFormat.Json)]

        Results<EquipModal> GetEquipmentList(string pageSize, string pageIndex, string bizName, string emType, string emInfo, string status);

        /// <summary>
        /// The URL segment is GetPatrolList while the method is GetPatrolTaskList; clients must use
        /// the template path, not the method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetPatrolList?sTime={sTime}&eTime={eTime}&pageSize={pageSize}&pageIndex={pageIndex}&waterStation={waterStation}&equipType={equipType}&emInfo={emInfo}&status={status}&executor={executor}", ResponseFormat = WebMessageFormat.Json)]

        Results<PatrolTaskModal> GetPatrolTaskList(string sTime, string eTime, string pageSize, string pageIndex, string waterStation, string equipType, string emInfo, string status, string executor);

        /// <summary>
        /// Query variable bizname binds to the lowercase parameter bizname; template matching of
        /// query names ignores case.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetTaskFeedBack?bizname={bizname}&id={id}", ResponseFormat = WebMessageFormat.Json)]
        string GetTaskFeedBack(string bizname, string id);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetPatrolSearchInfo", ResponseFormat = WebMessageFormat.Json)]
        String GetPatrolSearchInfo();

        /// <summary>
        /// A List&lt;String&gt; result is serialized as a JSON array of strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNotifice?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        List<String> GetNotifice(String userId);

        [OperationContract]
        [WebGet(UriTemplate = "GetMeterReadDataByArea?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMeterReadDataByArea(String startTime, String endTime);

        /// <summary>
        /// date comes from the query string while the Stream takes the whole POST body; a Stream
        /// must be the only body parameter, so extra inputs have to go in the URI.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MeterReadingEntry?date={date}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status MeterReadingEntry(String date, Stream stream);

        /// <summary>
        /// Uses the EquipOper prefix and, like CreatPatrolTask, is reached with GET, but takes no
        /// query values at all.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EquipOper/CreatNoPeoplePatrolTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status CreatNoPeoplePatrolTask();
    }
}
