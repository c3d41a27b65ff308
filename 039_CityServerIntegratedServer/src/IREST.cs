/*
 * Declares the integrated server's HTTP surface as one WCF service contract. Each method is an
 * operation: its WebGet or WebInvoke attribute ties an HTTP verb and a URI template to the
 * method's parameters, and an implementing service class supplies the behavior. The web HTTP
 * dispatcher picks the operation by verb and template, converts query-string and path values to
 * the parameter types, and passes raw request bodies to Stream parameters. Typed results are
 * serialized to JSON, while Message and Stream results carry a reply the implementation builds
 * itself. The contract holds no state, and the dispatcher rejects duplicate operation names or
 * equivalent templates on the same verb when the service opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using CityServer.IntegratedServer.supportClasses;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using BoosterResult = CityServer.Common.BoosterResult;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// REST协议集成服务
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        #region 抽检相关
        /// <summary>
        /// GET DaLianGang/DaLianGang_GetData?ssbm=X binds "X" to ssbm. If the key is omitted, ssbm
        /// arrives as null, so the implementation decides what an absent value means. The Message
        /// result is passed back as built, so the JSON response format on the attribute does not
        /// shape its body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/DaLianGang_GetData?ssbm={ssbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DaLianGang_GetData(string ssbm);

        /// <summary>
        /// All three query values stay strings, so the binding never checks from or pageSize as
        /// numbers. For example ?ssbm=A&amp;from=0&amp;pageSize=20 reaches the implementation as
        /// "A", "0" and "20", and any parsing or range rule for paging belongs there.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/GetGXGZData?ssbm={ssbm}&from={from}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGXGZData(string ssbm, string from, string pageSize);

        /// <summary>
        /// Shares the ssbm, from and pageSize shape with GetGXGZData and the two operations after
        /// it. Only the literal path segment after DaLianGang/ decides which of them runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/GetDJXXData?ssbm={ssbm}&from={from}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDJXXData(string ssbm, string from, string pageSize);

        /// <summary>
        /// Query variables do not take part in choosing an operation. A request matches on the
        /// literal path DaLianGang/GetTJXXData, and any of the three keys that are missing arrive
        /// as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/GetTJXXData?ssbm={ssbm}&from={from}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTJXXData(string ssbm, string from, string pageSize);

        /// <summary>
        /// Last of the four paged DaLianGang reads. As with the others, paging values arrive
        /// unparsed and the reply is a Message the implementation assembles.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/GetWHXXData?ssbm={ssbm}&from={from}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWHXXData(string ssbm, string from, string pageSize);

        /// <summary>
        /// Takes no parameters, so any query string sent with this route is not bound to anything.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/DaLianGang_GetSSLB", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DaLianGang_GetSSLB();

        /// <summary>
        /// Both values bind as strings from keys of the same spelling. A non-ASCII areaName must be
        /// percent-encoded by the caller, and the dispatcher decodes it before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/DaLianGang_GetLayerDetails?sslb={sslb}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DaLianGang_GetLayerDetails(string sslb, string areaName);

        /// <summary>
        /// A WebInvoke with no Method defaults to POST, so this operation shares its path with the
        /// GET operation below without conflict, because the HTTP method picks the operation. Input
        /// here comes only from the raw request body, and the implementation must read and parse
        /// it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DaLianGang/DaLianGang_GetDataByFilters", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DaLianGang_GetDataByFiltersPost(System.IO.Stream requestStream);

        /// <summary>
        /// The GET form carries sslb, filters, layerDetail and areaName in the query, so a
        /// structured filters value must be URL-encoded by the caller. The POST operation above
        /// takes its input from the body instead.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DaLianGang/DaLianGang_GetDataByFilters?sslb={sslb}&filters={filters}&layerDetail={layerDetail}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DaLianGang_GetDataByFilters(string sslb, string filters,string layerDetail,string areaName);
        #endregion

        #region 用户数据查询
        /// <summary>
        /// The list is the only body parameter and the body style is the default bare one. The
        /// request body is therefore the list itself, not an object wrapping it, and it is
        /// deserialized into StationPoint items before the call.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportStationPoints", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ExportStationPoints(List<CityServer.IntegratedServer.supportClasses.StationPoint> stationList);
        #endregion

        #region 实时数据展示功能
        /// <summary>
        /// 查询modb采集站
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <param name="names"></param>
        /// <param name="categories"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaStations?stationIDs={stationIDs}&names={names}&categories={categories}", ResponseFormat = WebMessageFormat.Json)]
        ScadaStation[] ScadaStations(string stationIDs, string names, string categories);

        /// <summary>
        /// 查询实时数据
        /// </summary>
        /// <param name="tagIDs"></param>
        /// <param name="equipIDs"></param>
        /// <param name="equipTypes"></param>
        /// <param name="equipCodes"></param>
        /// <param name="stationIDs"></param>
        /// <param name="stationNames"></param>
        /// <param name="paramIDs"></param>
        /// <param name="paramNames"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaTags?tagIDs={tagIDs}&equipIDs={equipIDs}&equipTypes={equipTypes}&equipCodes={equipCodes}&stationIDs={stationIDs}&stationNames={stationNames}&paramIDs={paramIDs}&paramNames={paramNames}", ResponseFormat = WebMessageFormat.Json)]
        ScadaTag[] ScadaTags(string tagIDs,string equipIDs,string equipTypes,string equipCodes,string stationIDs,string stationNames,string paramIDs,string paramNames);

        /// <summary>
        /// 查询实时数据
        /// </summary>
        /// <param name="tagIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaRealtime?tagIDs={tagIDs}", ResponseFormat = WebMessageFormat.Json)]
        ScadaRealtimeData[] ScadaRealtime(string tagIDs);

        /// <summary>
        /// Same route text as ScadaRealtime above, told apart only by the POST method. The tag IDs
        /// come from the raw body stream instead of the tagIDs query key, while the typed array
        /// result is still serialized to JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ScadaRealtime", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        ScadaRealtimeData[] ScadaRealtimePost(Stream requestStream);

        /// <summary>
        /// 查询历史数据
        /// </summary>
        /// <param name="tagIDs"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaHistory?tagIDs={tagIDs}&fromDate={fromDate}&toDate={toDate}", ResponseFormat = WebMessageFormat.Json)]
        ScadaHistoryData[] ScadaHistory(string tagIDs, string fromDate, string toDate);

        /// <summary>
        /// 查询摄像机站点信息
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CameraStations?stationIDs={stationIDs}&names={names}", ResponseFormat = WebMessageFormat.Json)]
        CameraStation[] CameraStations(string stationIDs, string names);

        /// <summary>
        /// 查询摄像机信息
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <param name="stationNames"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Cameras?stationIDs={stationIDs}&stationNames={stationNames}", ResponseFormat = WebMessageFormat.Json)]
        Camera[] Cameras(string stationIDs, string stationNames);

        /// <summary>
        /// 按参数名称查询历史数据差值
        /// </summary>
        /// <param name="category"></param>
        /// <param name="paramName"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaAreaSummaryDeltaByParamName?category={category}&paramName={paramName}&fromDate={fromDate}&toDate={toDate}", ResponseFormat = WebMessageFormat.Json)]
        ScadaSummaryDeltaByParamNameData[] ScadaAreaSummaryDeltaByParamName(string category, string paramName, string fromDate, string toDate);
        #endregion

        #region 水厂首页功能
        /// <summary>
        /// Takes no parameters. The typed result is serialized to JSON by the framework, unlike the
        /// Message-returning operations that build their own reply.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterSupplySummary",ResponseFormat=WebMessageFormat.Json)]
        GetWaterSupplySummaryResult GetWaterSupplySummary();

        /// <summary>
        /// Parameterless, like GetWaterSupplySummary, and both sit at the service root with no path
        /// prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterSupplyRealTime", ResponseFormat = WebMessageFormat.Json)]
        GetWaterSupplyRealTimeResult GetWaterSupplyRealTime();

        /// <summary>
        /// category arrives exactly as sent, with percent-encoding removed. If the key is absent,
        /// the value is null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScada?category={category}", ResponseFormat = WebMessageFormat.Json)]
        GetRealTimeScadaResult GetRealTimeScada(string category);

        /// <summary>
        /// All four values, delta included, stay strings. Date and number formats for from, to and
        /// delta are therefore parsed, and rejected if malformed, in the implementation rather than
        /// by the binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScada?sensorID={sensorID}&from={from}&to={to}&delta={delta}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryScadaResult GetHistoryScada(string sensorID,string from,string to,string delta);

        /// <summary>
        /// stationID binds from the query key of the same spelling, and the result is a typed
        /// object rather than a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRawWaterInfo?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        GetRawWaterInfoResult GetRawWaterInfo(string stationID);

        /// <summary>
        /// The placeholder is spelled Category with a capital C, which matches the parameter name
        /// the dispatcher binds it to.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetClassByCategory?Category={Category}", ResponseFormat = WebMessageFormat.Json)]
        GetClassByCategoryResult GetClassByCategory(string Category);

        #endregion

        #region 调度中心
        /// <summary>
        /// 调度中心主页面接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DispatchDisplay", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DispatchDisplay();

        /// <summary>
        /// GetDDTableData
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDTableData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDDTableData();

        /// <summary>
        /// Parameterless and returns a Message. Route and method name are identical, as they are
        /// for DispatchDisplay and GetDDTableData above.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDDisplay", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDDDisplay();

        /// <summary>
        /// Both values bind as strings. For example ?id=V1&amp;switchState=1 passes "V1" and "1",
        /// and the implementation interprets switchState.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SwitchValve?id={id}&switchState={switchState}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SwitchValve(string id, string switchState);


        #endregion

        #region 热线指挥

        /// <summary>
        /// The single key t binds to parameter t. The result is a JSON array of strings, and a
        /// missing t arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHotlineEventTypes?t={t}", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetHotlineEventTypes(string t);

        /// <summary>
        /// Same single-key shape as GetHotlineEventTypes and also returns a plain string list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHotlineDeparts?t={t}", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetHotlineDeparts(string t);

        /// <summary>
        /// y and m are strings, not ints, so a value such as m=03 reaches the implementation
        /// unchanged, leading zero included.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHotlineEventStatistic?t={t}&y={y}&m={m}", ResponseFormat = WebMessageFormat.Json)]
        List<EventStatisticItem> GetHotlineEventStatistic(string t, string y,string m);

        /// <summary>
        /// Takes the same t, y and m keys as GetHotlineEventStatistic but returns DepartItem
        /// entries.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDepartRedirectStatistic?t={t}&y={y}&m={m}", ResponseFormat = WebMessageFormat.Json)]
        List<DepartItem> GetDepartRedirectStatistic(string t, string y, string m);

        /// <summary>
        /// The four single-letter keys t, d, y and m bind to parameters of the same names. The
        /// letters themselves carry no meaning the binding enforces.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEventInTimeStatistic?t={t}&d={d}&y={y}&m={m}", ResponseFormat = WebMessageFormat.Json)]
        List<InTimeItem> GetEventInTimeStatistic(string t, string d, string y, string m);

        /// <summary>
        /// Query keys and parameter names differ here. type binds to t, depart to d, start to s and
        /// end to e, while from, to and search keep their names. For ?type=A&amp;start=0 the call
        /// receives t="A", s="0" and null for every key left out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetNotInTimeEvents?from={from}&to={to}&type={t}&depart={d}&start={s}&end={e}&search={search}", ResponseFormat = WebMessageFormat.Json)]
        RepairEventPageResult GetNotInTimeEvents(string from, string to, string t, string d, string s, string e, string search);

        /// <summary>
        /// Binding goes by placeholder name, not position. The template lists state before start
        /// and end, yet the signature takes s and e before state, and each still gets its own key.
        /// type, depart, start and end map to t, d, s and e as in GetNotInTimeEvents.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRtHotlineEvents?from={from}&to={to}&type={t}&depart={d}&state={state}&start={s}&end={e}&search={search}", ResponseFormat = WebMessageFormat.Json)]
        HotlineEventPageResult GetRtHotlineEvents(string from, string to, string t, string d, string s, string e, string state, string search);

        #endregion

        #region 调度日报
        /// <summary>
        /// The GET form carries all four fields, including the free-text info, in the query string.
        /// info must therefore be percent-encoded, and it is limited by whatever URL length the
        /// host accepts.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "publishDispatchReport?reporterId={reporterId}&reporter={reporter}&department={department}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        publishDispatchReportResult publishDispatchReport(string reporterId, string reporter, string department, string info);

        /// <summary>
        /// Same route as the GET form above, and the POST method selects this operation. Its input
        /// is the raw body stream, and both forms return publishDispatchReportResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "publishDispatchReport", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        publishDispatchReportResult publishDispatchReportPost(Stream requestStream);

        /// <summary>
        /// from is a plain string, and the binding imposes no date format on it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getRtDispatchReport?from={from}", ResponseFormat = WebMessageFormat.Json)]
        List<DispatchReportItem> getRtDispatchReport(string from);

        /// <summary>
        /// Takes from and to as strings. Which order or format makes a valid range is left to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getHisDispatchReport?from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DispatchReportItem> getHisDispatchReport(string from, string to);

        /// <summary>
        /// stationID and type bind by name, and the result is a JSON array of
        /// FactoryPressureResultItem.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFactoryPressure?stationID={stationID}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        List<FactoryPressureResultItem> getFactoryPressure(string stationID, string type);

        /// <summary>
        /// stationID is the only input, and the typed WaterLevelForecastResult is serialized to
        /// JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterLevelForecast?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        WaterLevelForecastResult getWaterLevelForecast(string stationID);

        /// <summary>
        /// type is the only filter, and the result is a list rather than a single object.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterProduce?type={type}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterProduceResultItem> getWaterProduce(string type);
        #endregion

        #region 调度简报
        /// <summary>
        /// sensorIDList is one string. Splitting it into IDs, and the separator used, belong to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeAlarm?sensorIDList={sensorIDList}", ResponseFormat = WebMessageFormat.Json)]
        GetRealTimeAlarmResult GetRealTimeAlarm(string sensorIDList);

        /// <summary>
        /// alarmType, startDate and endDate all arrive as strings exactly as sent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryAlarm?alarmType={alarmType}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryAlarmResult GetHistoryAlarm(string alarmType, string startDate, string endDate);

        /// <summary>
        /// stationName and dataKindName bind from keys of the same spelling.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmInfo?stationName={stationName}&dataKindName={dataKindName}", ResponseFormat = WebMessageFormat.Json)]
        GetAlarmInfoResult GetAlarmInfo(string stationName, string dataKindName);

        /// <summary>
        /// Parameterless and returns a string list, which pairs with GetAlarmInfo's stationName
        /// input.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmInfoStationName", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetAlarmInfoStationName();

        /// <summary>
        /// Parameterless counterpart for the dataKindName values taken by GetAlarmInfo.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmInfoDataKindName", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetAlarmInfoDataKindName();

        /// <summary>
        /// date is a string, so its format is checked, if at all, by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGongShuiLiangReportInfo?date={date}", ResponseFormat = WebMessageFormat.Json)]
        GetGongShuiLiangReportInfoResult GetGongShuiLiangReportInfo(string date);

        /// <summary>
        /// The GET form of the setter carries info in the query string next to date, so structured
        /// content must be URL-encoded.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetGongShuiLiangReportInfo?date={date}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        SetGongShuiLiangReportInfoResult SetGongShuiLiangReportInfo(string date,string info);

        /// <summary>
        /// Shares the SetGongShuiLiangReportInfo route with the GET form. The POST method selects
        /// this one, and it reads its input from the body stream instead of the date and info keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetGongShuiLiangReportInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SetGongShuiLiangReportInfoResult SetGongShuiLiangReportInfoPost(Stream requestStream);

        /// <summary>
        /// The method and its return type share the name ExportGongShuiLiangReport. The result is a
        /// typed object serialized as JSON, not a raw Stream like the report exports further down.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportGongShuiLiangReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        ExportGongShuiLiangReport ExportGongShuiLiangReport(string date);

        /// <summary>
        /// The whole request body is passed as stream with no query values, so any file name or
        /// metadata has to be inside the body itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpLoadYuanShuiFilePost", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SetYuanShuiReportInfoResult UpLoadYuanShuiFilePost(Stream stream);

        /// <summary>
        /// path is an ordinary query value bound as a string, and the result type is the one
        /// UpLoadYuanShuiFilePost's name suggests for reading back parsed content.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYuanShuiReportInfoByExcel?path={path}", ResponseFormat = WebMessageFormat.Json)]
        UpLoadYuanShuiFilePostResult GetYuanShuiReportInfoByExcel(string path);

        /// <summary>
        /// Returns the same UpLoadYuanShuiFilePostResult type as GetYuanShuiReportInfoByExcel but
        /// selects by startDate and endDate.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYuanShuiReportInfoByDate?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        UpLoadYuanShuiFilePostResult GetYuanShuiReportInfoByDate(string startDate, string endDate);

        /// <summary>
        /// The GET setter takes a single info value from the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetYuanShuiReportInfo?info={info}", ResponseFormat = WebMessageFormat.Json)]
        SetYuanShuiReportInfoResult SetYuanShuiReportInfo(string info);

        /// <summary>
        /// POST twin on the SetYuanShuiReportInfo route. The method decides between this and the
        /// GET form, and input comes from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetYuanShuiReportInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SetYuanShuiReportInfoResult SetYuanShuiReportInfoPost(Stream requestStream);

        /// <summary>
        /// Returns a typed ExportYuanShuiReportResult rather than a Stream, so the response is
        /// JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportYuanShuiReport?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        ExportYuanShuiReportResult ExportYuanShuiReport(string startDate, string endDate);

        /// <summary>
        /// Date range in, GetYuanShuiListResult out, and both bounds arrive as unparsed strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYuanShuiList?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        GetYuanShuiListResult GetYuanShuiList(string startDate, string endDate);

        /// <summary>
        /// Parameterless and returns a Message whose body the implementation builds.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYuanShuiLastInfo", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetYuanShuiLastInfo();

        /// <summary>
        /// Returns typed WaterQualityData rows for date. The Export operation on the next route
        /// returns the same report as a Stream instead.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RawWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> RawWaterReportQuery(string date);

        /// <summary>
        /// A Stream result is written to the response as raw bytes, and the JSON format setting
        /// does not apply. The implementation decides the content type of what it streams.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportRawWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportRawWaterReport(string date);

        /// <summary>
        /// Query half of a query and export pair, taking date and returning WaterQualityData rows.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SydaZaPipeWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> SydaZaPipeWaterReportQuery(string date);

        /// <summary>
        /// Export half of the SydaZaPipeWater pair, returning a raw Stream.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportSydaZaPipeWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportSydaZaPipeWaterReport(string date);

        /// <summary>
        /// Same date-in, rows-out shape as the other report queries, on its own literal route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SydaZaAcceptabilityPipeWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> SydaZaAcceptabilityPipeWaterReportQuery(string date);

        /// <summary>
        /// Raw Stream export matching SydaZaAcceptabilityPipeWaterReportQuery.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportSydaZaAcceptabilityPipeWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportSydaZaAcceptabilityPipeWaterReport(string date);

        /// <summary>
        /// Query half of the InVSPipeWater pair, with date as the only key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InVSPipeWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> InVSPipeWaterReportQuery(string date);
        
        /// <summary>
        /// Streams the InVSPipeWater report and bypasses JSON formatting like the other exports.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportInVSPipeWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportInVSPipeWaterReport(string date);

        /// <summary>
        /// Returns WaterQualityData rows for date.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "LeaveFactoryWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> LeaveFactoryWaterReportQuery(string date);

        /// <summary>
        /// Export twin of LeaveFactoryWaterReportQuery that returns a Stream.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportLeaveFactoryWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportLeaveFactoryWaterReport(string date);

        /// <summary>
        /// Query half of the last report pair, same binding as the others.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "LeaveFactoryAcceptabilityWaterReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterQualityData> LeaveFactoryAcceptabilityWaterReportQuery(string date);

        /// <summary>
        /// Stream export for LeaveFactoryAcceptabilityWaterReportQuery.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportLeaveFactoryAcceptabilityWaterReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportLeaveFactoryAcceptabilityWaterReport(string date);

        /// <summary>
        /// Parameterless Message read on a literal route distinct from GetDDTableData and
        /// GetDDTableDataNew1, so each is reached only by its exact segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDTableDataNew", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDDTableDataNew();

        /// <summary>
        /// Separate literal route from GetDDTableDataNew, and neither takes parameters.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDTableDataNew1", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDDTableDataNew1();

        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRegionalWaterSupplyData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRegionalWaterSupplyData();

        /// <summary>
        /// Parameterless, and returns a Message built by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAreaList();
        
        /// <summary>
        /// area binds as a string, and an absent key gives null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetJianCeDianByArea?area={area}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJianCeDianByArea(string area);
        
        /// <summary>
        /// Same area-only shape as GetJianCeDianByArea on a different literal route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetJiaYaZhanByArea?area={area}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJiaYaZhanByArea(string area);

        #endregion

        #region 加压站

        /// <summary>
        /// Parameterless list read that returns a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterAreaList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterAreaList();

        /// <summary>
        /// Returns BoosterResult, which the using alias at the top pins to
        /// CityServer.Common.BoosterResult whatever other imported namespaces contain. All four
        /// filters, from and to included, arrive as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterList?area={area}&name={name}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        BoosterResult GetBoosterList(string area, string name, string from, string to);

        /// <summary>
        /// boosterID with a from/to pair, and the result is the same aliased BoosterResult type.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPropertyList?boosterID={boosterID}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        BoosterResult GetPropertyList(string boosterID, string from, string to);

        /// <summary>
        /// Five string keys bound by name, so the template's key order does not need to match the
        /// signature.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMaintainRecordList?propertyID={propertyID}&start={start}&end={end}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        BoosterResult GetMaintainRecordList(string propertyID,string start, string end,  string from, string to);

        /// <summary>
        /// Same parameter shape as GetMaintainRecordList on its own route, also returning
        /// BoosterResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRepairRecordList?propertyID={propertyID}&start={start}&end={end}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        BoosterResult GetRepairRecordList(string propertyID,string start, string end,  string from, string to);

        #endregion

        #region 值班管理
        /// <summary>
        /// business is the only input, and the typed DutyResult goes out as JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetOnDuty?business={business}", ResponseFormat = WebMessageFormat.Json)]
        DutyResult GetOnDuty(string business);

        /// <summary>
        /// business plus a dateFrom/dateTo pair, all as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDutyManLogs?business={business}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        List<DutyManLogs> GetDutyManLogs(string business, string dateFrom, string dateTo);

        /// <summary>
        /// dutymen arrives as one string, however many people it names.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetOnDuty?user={user}&dutymen={dutymen}&business={business}", ResponseFormat = WebMessageFormat.Json)]
        OperResult SetOnDuty(string user, string dutymen, string business);

        /// <summary>
        /// Parameterless list read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetChangeDutys", ResponseFormat = WebMessageFormat.Json)]
        List<ChangeDuty> GetChangeDutys();

        /// <summary>
        /// Six string keys. visibleDeparts arrives as a single string like every other value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddChangeDutys?time={time}&user={user}&depart={depart}&item={item}&type={type}&visibleDeparts={visibleDeparts}", ResponseFormat = WebMessageFormat.Json)]
        OperResult AddChangeDutys(string time, string user, string depart, string item, string type, string visibleDeparts);

        /// <summary>
        /// id is a string here, not an int, so the binding accepts any text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteChangeDuty?id={id}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteChangeDuty(string id);

        /// <summary>
        /// The route text is the method name exactly as spelled, and clients must use that
        /// spelling. id and type are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpadteChangeDuty?id={id}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        OperResult UpadteChangeDuty(string id,string type);

        /// <summary>
        /// business filter in, DutyMan list out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDutyMen?business={business}", ResponseFormat = WebMessageFormat.Json)]
        List<DutyMan> GetDutyMen(string business);

        /// <summary>
        /// Three string filters, business, user and time, bound by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLogInfo?business={business}&user={user}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        List<LogInfo> GetLogInfo(string business, string user, string time);

        /// <summary>
        /// Eight string keys. isTop and hidden are strings, not booleans, so the binding accepts
        /// any text for them and the implementation interprets it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHisLogInfo?business={business}&user={user}&isTop={isTop}&hidden={hidden}&start={start}&end={end}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        HisLogResult GetHisLogInfo(string business, string user,string isTop, string hidden,string start, string end, string from, string to);
        
        /// <summary>
        /// logIds is one string even when several IDs are meant, and the implementation splits it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HideTopLogs?logIds={logIds}&user={user}", ResponseFormat = WebMessageFormat.Json)]
        OperResult HideTopLogs(string logIds, string user);

        /// <summary>
        /// Mirror of HideTopLogs with the same logIds and user keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShowTopLogs?logIds={logIds}&user={user}", ResponseFormat = WebMessageFormat.Json)]
        OperResult ShowTopLogs(string logIds, string user);
        
        /// <summary>
        /// Body-only POST where the log content comes entirely from the raw stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendLog", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult SendLog(Stream stream);
       
        /// <summary>
        /// logIds is again a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteLog?logIds={logIds}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteLog(string logIds);

        /// <summary>
        /// business filter, returning LogType entries.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLogTypes?business={business}", ResponseFormat = WebMessageFormat.Json)]
        List<LogType> GetLogTypes(string business);

        /// <summary>
        /// level is a string, so no numeric check happens before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDepartments?level={level}", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetDepartments(string level);

        /// <summary>
        /// Same level input as GetDepartments, but each entry also carries its ID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDepartmentsWithId?level={level}", ResponseFormat = WebMessageFormat.Json)]
        List<GetDepartmentsWithId> GetDepartmentsWithId(string level);

        #endregion

        #region 快速表格上传

        /// <summary>
        /// Metadata travels in the query string and the file content in the body. The six template
        /// keys bind to the first six parameters, and the unbound Stream takes the raw body. A
        /// Stream must be the only body parameter, so any new field has to be added to the template
        /// rather than as another argument.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadCommonFiles?childName={childName}&parentName={parentName}&tableName={tableName}&fileName={fileName}&reporter={reporter}&department={department}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult UploadCommonFiles(string childName, string parentName, string tableName, string fileName, string reporter, string department, Stream stream);

        /// <summary>
        /// Nine string keys. fileName sits late in the template but fourth in the signature, which
        /// is harmless because binding is by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCommonFiles?childName={childName}&parentName={parentName}&tableName={tableName}&start={start}&end={end}&from={from}&to={to}&fileName={fileName}&depart={depart}", ResponseFormat = WebMessageFormat.Json)]
        commonFilesResult GetCommonFiles(string childName, string parentName, string tableName, string fileName, string start, string end, string from, string to, string depart);

        /// <summary>
        /// Identifies a file by four keys without a body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteCommonFiles?childName={childName}&parentName={parentName}&tableName={tableName}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteCommonFiles(string childName, string parentName, string tableName, string fileName);

        /// <summary>
        /// Shorter form of the upload, with table, file, reporter and department in the query and
        /// the content in the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadSimpleRecord?tableName={tableName}&fileName={fileName}&reporter={reporter}&department={department}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult UploadSimpleRecord(string tableName, string fileName, string reporter, string department, Stream stream);

        /// <summary>
        /// The paging or range keys start, end, from and to stay strings, so the implementation
        /// parses them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSimpleRecords?tableName={tableName}&start={start}&end={end}&from={from}&to={to}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        SimpleRecordResult GetSimpleRecords(string tableName, string fileName, string start, string end, string from, string to);

        /// <summary>
        /// tableName and fileName together identify what to delete.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSimpleRecord?tableName={tableName}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteSimpleRecord(string tableName, string fileName);

        /// <summary>
        /// Body-only POST, where the record to add is read from the raw stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddExamineRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult AddExamineRecord(Stream stream);

        /// <summary>
        /// Same body-only shape as AddExamineRecord on its own route.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyExamineRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult ModifyExamineRecord(Stream stream);

        /// <summary>
        /// id is a string key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteExamineRecord?id={id}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteExamineRecord(string id);

        /// <summary>
        /// target comes first in the signature but last in the template, and binding by name keeps
        /// them aligned.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetExamineRecords?start={start}&end={end}&from={from}&to={to}&target={target}", ResponseFormat = WebMessageFormat.Json)]
        SecurityRecordResult GetExamineRecords(string target, string start, string end, string from, string to);

        /// <summary>
        /// Body-only POST for the CT record set, parallel to AddExamineRecord.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddCTRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult AddCTRecord(Stream stream);

        /// <summary>
        /// Modify counterpart, also body-only.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyCTRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult ModifyCTRecord(Stream stream);

        /// <summary>
        /// Delete by string id.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteCTRecord?id={id}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteCTRecord(string id);

        /// <summary>
        /// Returns SecurityRecordResult, the same type as GetExamineRecords.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCTRecords?start={start}&end={end}&from={from}&to={to}&target={target}", ResponseFormat = WebMessageFormat.Json)]
        SecurityRecordResult GetCTRecords(string target, string start, string end, string from, string to);

        /// <summary>
        /// Body-only add for the special record set.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddSpecialRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult AddSpecialRecord(Stream stream);

        /// <summary>
        /// Body-only modify for special records.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifySpecialRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult ModifySpecialRecord(Stream stream);

        /// <summary>
        /// Delete by string id.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSpecialRecord?id={id}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteSpecialRecord(string id);

        /// <summary>
        /// Adds checkType to the usual target and range keys, still returning SecurityRecordResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSpecialRecords?start={start}&end={end}&from={from}&to={to}&target={target}&checkType={checkType}", ResponseFormat = WebMessageFormat.Json)]
        SecurityRecordResult GetSpecialRecords(string target,string checkType, string start, string end, string from, string to);

        /// <summary>
        /// Body-only add for danger records.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddDangerRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult AddDangerRecord(Stream stream);

        /// <summary>
        /// Body-only modify for danger records.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyDangerRecord", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult ModifyDangerRecord(Stream stream);

        /// <summary>
        /// Delete by string id.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteDangerRecord?id={id}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteDangerRecord(string id);

        /// <summary>
        /// Adds a type filter and returns DangerRecordResult rather than SecurityRecordResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDangerRecords?start={start}&end={end}&from={from}&to={to}&target={target}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        DangerRecordResult GetDangerRecords(string target, string type, string start, string end, string from, string to);

        #endregion

        #region 集输水系统
        /// <summary>
        /// folder, id and fileName come from the query, and the file content comes from the raw
        /// body as the only body parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadRecordFile?folder={folder}&id={id}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult UploadRecordFile(string folder,string id,string fileName, Stream stream);
        #endregion

        #region 管线巡检

        /// <summary>
        /// boosterId is the only key, and the result is a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterAttachment?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterAttachment(string boosterId);

        /// <summary>
        /// A path template fills parameters by name, so the URL order boosterId, type, fileName
        /// differs from the signature order type, boosterId, fileName without mixing them up. For
        /// example GetBoosterAttachmentFile/B7/img/a.jpg gives type="img", boosterId="B7",
        /// fileName="a.jpg". Each variable matches exactly one segment, and all three must be
        /// present for the template to match.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterAttachmentFile/{boosterId}/{type}/{fileName}")]
        Stream GetBoosterAttachmentFile(string type,string boosterId,string fileName);
        /// <summary>
        /// boosterId query key, Message reply.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterBasicInfo?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterBasicInfo(string boosterId);

        /// <summary>
        /// Same boosterId-only shape as the other booster detail reads.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterBaoYang?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterBaoYang(string boosterId);

        /// <summary>
        /// boosterId-only read on its own literal route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterWeiXiu?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterWeiXiu(string boosterId);

        /// <summary>
        /// boosterId-only read returning a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterZiChanChuLi?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterZiChanChuLi(string boosterId);

        /// <summary>
        /// Last of the boosterId-only detail reads.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoosterZiChanDiaoBo?boosterId={boosterId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoosterZiChanDiaoBo(string boosterId);


        /// <summary>
        /// monitorPointId is the only key, parallel to GetBoosterAttachment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointAttachment?monitorPointId={monitorPointId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointAttachment(string monitorPointId);

        /// <summary>
        /// Path template with monitorPointId, type and fileName segments bound by name. As with the
        /// booster file route, the signature order differs from the URL order, and the Stream is
        /// returned raw.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointAttachmentFile/{monitorPointId}/{type}/{fileName}")]
        Stream GetMonitorPointAttachmentFile(string type, string monitorPointId, string fileName);
        /// <summary>
        /// monitorPointId-only read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointBasicInfo?monitorPointId={monitorPointId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointBasicInfo(string monitorPointId);

        /// <summary>
        /// Adds deviceId to monitorPointId. Both are strings, and either may arrive as null if
        /// omitted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointDeviceBaoYang?monitorPointId={monitorPointId}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointDeviceBaoYang(string monitorPointId, string deviceId);

        /// <summary>
        /// Same two-key shape as GetMonitorPointDeviceBaoYang.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointDeviceWeiXiu?monitorPointId={monitorPointId}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointDeviceWeiXiu(string monitorPointId, string deviceId);

        /// <summary>
        /// monitorPointId and deviceId bound by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointDeviceZiChanChuLi?monitorPointId={monitorPointId}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointDeviceZiChanChuLi(string monitorPointId, string deviceId);

        /// <summary>
        /// Last of the device detail reads, same keys as its siblings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorPointDeviceZiChanDiaoBo?monitorPointId={monitorPointId}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMonitorPointDeviceZiChanDiaoBo(string monitorPointId, string deviceId);

        #endregion


        #region 水厂日报系统
        //获取竞赛
        [OperationContract]
        [WebGet(UriTemplate = "GetJingsai?stationId={stationId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJingsai(string stationId);

        //获取竞赛绩效
        [OperationContract]
        [WebGet(UriTemplate = "GetJingsaiData?date={date}&business={business}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJingsaiData(string date, string business);

        /// <summary>
        /// stationName is the only input, and the result is a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetShuichangDangbanRenyuan?stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetShuichangDangbanRenyuan(string stationName);

        /// <summary>
        /// Same stationName-only shape as GetShuichangDangbanRenyuan.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetShuichangAllRenyuan?stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetShuichangAllRenyuan(string stationName);

        /// <summary>
        /// Three string keys. dangbanrenyuan arrives as one string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetShuichangDangbanRenyuan?dangbanrenyuan={dangbanrenyuan}&loginName={loginName}&stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetShuichangDangbanRenyuan(string dangbanrenyuan,string loginName, string stationName);

        /// <summary>
        /// stationId binds from the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSCChangxunList?stationId={stationId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSCChangxunList(string stationId);

        /// <summary>
        /// loginName is the only key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSCSCList?loginName={loginName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSCSCList(string loginName);

        /// <summary>
        /// stationId-only read returning a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetShuizhi14Xiang?stationId={stationId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetShuizhi14Xiang(string stationId);

        /// <summary>
        /// stationID and shuichang, both strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYuanShuiInfo?stationID={stationID}&shuichang={shuichang}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetYuanShuiInfo(string stationID,string shuichang);

        /// <summary>
        /// state is a string, so the implementation decides which values are accepted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetYuanShuiZhuangTai?stationID={stationID}&name={name}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetYuanShuiZhuangTai(string stationID, string name, string state);

        /// <summary>
        /// stationName-only read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDanHao?stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDanHao(string stationName);

        /// <summary>
        /// Eleven string keys. Every quantity, such as dianNeng or zhiShuiLiang, arrives as text,
        /// and numeric parsing and validation happen in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetDanHao?stationName={stationName}&banZuCode={banZuCode}&juHeLvHuaLv={juHeLvHuaLv}&juBingXiXianAn={juBingXiXianAn}&ganMengSuanJia={ganMengSuanJia}&yeLv={yeLv}&yeYang={yeYang}&shiHui={shiHui}&dianNeng={dianNeng}&changYongShui={changYongShui}&zhiShuiLiang={zhiShuiLiang}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetDanHao(string stationName,string banZuCode,string juHeLvHuaLv,string juBingXiXianAn,string ganMengSuanJia,string yeLv,string yeYang,string shiHui,string dianNeng,string changYongShui,string zhiShuiLiang);

        /// <summary>
        /// factory and type are listed last in the template but bound to the first two parameters
        /// by name. The remaining query values are metadata, and the unbound Stream carries the
        /// file body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadJingsaiRecord?tableName={tableName}&fileName={fileName}&reporter={reporter}&department={department}&factory={factory}&type={type}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult UploadJingsaiRecord(string factory, string type, string tableName, string fileName, string reporter, string department, Stream stream);

        /// <summary>
        /// Same upload shape as UploadJingsaiRecord on its own route.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadProduceRecord?tableName={tableName}&fileName={fileName}&reporter={reporter}&department={department}&factory={factory}&type={type}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        OperResult UploadProduceRecord(string factory, string type, string tableName, string fileName, string reporter, string department, Stream stream);

        /// <summary>
        /// Eight string keys. factory and type again lead the signature while trailing the
        /// template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetProduceRecords?tableName={tableName}&start={start}&end={end}&from={from}&to={to}&fileName={fileName}&factory={factory}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        ProduceRecordResult GetProduceRecords(string factory, string type, string tableName, string fileName, string start, string end, string from, string to);

        /// <summary>
        /// factory, tableName and fileName select the record, and there is no body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteProduceRecord?tableName={tableName}&fileName={fileName}&factory={factory}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteProduceRecord(string factory, string tableName, string fileName);

        /// <summary>
        /// Returns a bare int serialized as a JSON number. All five inputs, including the free-text
        /// content, ride in the query string and must be percent-encoded.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "BuildEmergencePlan?stationName={stationName}&title={title}&content={content}&reporter={reporter}&department={department}", ResponseFormat = WebMessageFormat.Json)]
        int BuildEmergencePlan(string stationName,string title,string content,string reporter,string department);

        /// <summary>
        /// POST twin on the same BuildEmergencePlan route, reading its fields from the body and
        /// returning the same int.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BuildEmergencePlan", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        int BuildEmergencePlanPost(Stream stream);
        
        #endregion

        #region Zabbix系统信息监控

        /// <summary>
        /// Parameterless Message read on a root-level literal route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiZhiMonitor", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiZhiMonitor();

        /// <summary>
        /// Parameterless sibling of ShuiZhiMonitor.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiYaMonitor", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiYaMonitor();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiLiangMonitor", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiLiangMonitor();

        /// <summary>
        /// Parameterless, distinct from ShuiZhiMonitor only by its literal route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiZhiMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiZhiMonitorProduct();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiYaMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiYaMonitorProduct();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiLiangMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiLiangMonitorProduct();

        /// <summary>
        /// Parameterless, last of the monitor reads.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "YeWeiMonitorProduct", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message YeWeiMonitorProduct();
        #endregion

        #region 自动采样机
        //监测点接口
        [OperationContract]
        [WebGet(UriTemplate = "GuanWangShuiCaiYangDian", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GuanWangShuiCaiYangDian();
        //获取出厂采样点接口
        [OperationContract]
        [WebGet(UriTemplate = "ChuChangShuiCaiYangDian", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ChuChangShuiCaiYangDian();
        //获取出厂采样点详细信息接口
        [OperationContract]
        [WebGet(UriTemplate = "ChuChangShuiCaiYangTable?code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ChuChangShuiCaiYangTable(string code);
        //获取下拉时间选择
        [OperationContract]
        [WebGet(UriTemplate = "ChuChangShuiCaiYangTimeList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ChuChangShuiCaiYangTimeList();
        //获取饼图数据
        [OperationContract]
        [WebGet(UriTemplate = "ChuChangShuiCaiYangAll?time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ChuChangShuiCaiYangAll(string time);
        //历史曲线接口
        [OperationContract]
        [WebGet(UriTemplate = "GetCaiYangHistoryCurve?xid={xid}&sid={sid}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCaiYangHistoryCurve(string xid, string sid, string time);
        //原水
        //监测点接口
        [OperationContract]
        [WebGet(UriTemplate = "YuanShuiCaiYangDian", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message YuanShuiCaiYangDian();
        //获取官网采样点信息接口
        [OperationContract]
        [WebGet(UriTemplate = "GuanWangShuiCaiYangTable?code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GuanWangShuiCaiYangTable(string code);
        //获取下拉时间选择
        [OperationContract]
        [WebGet(UriTemplate = "GuanWangShuiCaiYangTimeList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GuanWangShuiCaiYangTimeList();
        //获取饼图数据
        [OperationContract]
        [WebGet(UriTemplate = "GuanWangShuiCaiYangAll?time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GuanWangShuiCaiYangAll(string time);
        //获取原水采样点信息接口
        [OperationContract]
        [WebGet(UriTemplate = "YuanShuiCaiYangTable?code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message YuanShuiCaiYangTable(string code);
        //获取下拉时间选择
        [OperationContract]
        [WebGet(UriTemplate = "YuanShuiCaiYangTimeList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message YuanShuiCaiYangTimeList();
        //获取饼图数据
        [OperationContract]
        [WebGet(UriTemplate = "YuanShuiCaiYangAll?time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message YuanShuiCaiYangAll(string time);
        #endregion
  
        #region 压力分析

        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPressureValue", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPressureValue();

        /// <summary>
        /// The first path segment is the variable mapServerName, so any value there routes to this
        /// operation when the second segment is GetIsolinePressure. For example
        /// Net1/GetIsolinePressure?vtime=T binds mapServerName="Net1" and vtime="T".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetIsolinePressure?vtime={vtime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetIsolinePressure(string mapServerName,string vtime);

        #endregion

        #region 水司巡检班组交接归档

        /// <summary>
        /// The GET form carries lastTime in the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "monitorSCTeamShift?lastTime={lastTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message monitorSCTeamShift(string lastTime);

        /// <summary>
        /// POST twin on the same route, where the method picks this one and input comes from the
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorSCTeamShift", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message monitorSCTeamShiftPost(Stream requestStream);

        #endregion
        
        #region 规章制度

        /// <summary>
        /// Parameterless, returning the typed CategoryResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRulesCategory", ResponseFormat = WebMessageFormat.Json)]
        CategoryResult GetRulesCategory();

        /// <summary>
        /// The template lists path, type, name while the signature is type, path, name, and by-name
        /// binding keeps each value on its own parameter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenameCategory?path={path}&type={type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        CategoryResult RenameCategory(string type,string path, string name);

        /// <summary>
        /// name is the only key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddCategory?name={name}", ResponseFormat = WebMessageFormat.Json)]
        CategoryResult AddCategory(string name);

        /// <summary>
        /// name and folderPath come from the query, and the file content comes from the raw body as
        /// the single body parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddFile?name={name}&folderPath={folderPath}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        CategoryResult AddFile(string name,string folderPath, Stream stream);

        /// <summary>
        /// type and path select what to delete, and the result is a CategoryResult like the other
        /// category calls.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteCategory?type={type}&path={path}", ResponseFormat = WebMessageFormat.Json)]
        CategoryResult DeleteCategory(string type, string path);
        
        #endregion

        #region 车辆轨迹
 
        /// <summary>
        /// Keys with underscores, such as device_index_code, bind to identically spelled
        /// parameters. starttime and endtime are lowercase and stay strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate ="GetServiceCarTrail?device_index_code={device_index_code}&starttime={starttime}&endtime={endtime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetServiceCarTrail(string device_index_code, string starttime, string endtime);

        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetServiceCarRealtime", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetServiceCarRealtime();
        #endregion

        #region 供水分析
        /// <summary>
        /// type and time bind as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AreaWaterAnalysis?type={type}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AreaWaterAnalysis(string type, string time);
        #endregion

        #region 下载模板
        
        /// <summary>
        /// The GET form takes no input at all.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DownloadFile", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DownloadFile();

        /// <summary>
        /// POST on the same DownloadFile route, with input from the body and a Message result.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DownloadFile", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DownloadFilePost(Stream requestStream);
        #endregion

        #region 设备台账
        /// <summary>
        /// stationName is the only key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SheBeiTaiZhang?stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SheBeiTaiZhang(string stationName);

        /// <summary>
        /// This POST operation has no body parameter because stationName is bound from the query,
        /// so any request body sent is not read into an argument.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SheBeiTaiZhang?stationName={stationName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SheBeiTaiZhangPost(string stationName);
        #endregion

        #region 巡检及管线统计
        /// <summary>
        /// year and month are strings, not ints.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PipelineInsepectionSummaryForDepartment?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<PipelineInsepectionSummary> PipelineInsepectionSummaryForDepartment(string year, string month);

        /// <summary>
        /// Same year and month keys, but returns a single summary object.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PipelineInsepectionSummaryForDay?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        PipelineDayInsepectionSummaryData PipelineInsepectionSummaryForDay(string year, string month);

        /// <summary>
        /// Parameterless and returns a bare JSON boolean.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetArea", ResponseFormat = WebMessageFormat.Json)]
        bool GetArea();

        /// <summary>
        /// dateFrom and dateTo as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PipeSummary?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        List<PipeSummaryData> PipeSummary(string dateFrom, string dateTo);
        #endregion

        #region 监测专题及调度报表
        /// <summary>
        /// category filter, returning a typed list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaThematicMap?category={category}", ResponseFormat = WebMessageFormat.Json)]
        List<ScadaThematicMapData> ScadaThematicMap(string category);

        /// <summary>
        /// sensorID plus a date range, returning HistoryCurvResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HistoryCurvQuery?sensorID={sensorID}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        HistoryCurvResult HistoryCurvQuery(string sensorID, string dateFrom, string dateTo);

        /// <summary>
        /// sensorIDs is one string that the implementation splits.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "TableMonitoring?sensorIDs={sensorIDs}", ResponseFormat = WebMessageFormat.Json)]
        List<ScadaSensorItem> TableMonitoring(string sensorIDs);

        /// <summary>
        /// POST on the same route as TableMonitoring, with sensorIDs still taken from the query and
        /// no body parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "TableMonitoring?sensorIDs={sensorIDs}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<ScadaSensorItem> TableMonitoringPost(string sensorIDs);

        /// <summary>
        /// Returns a list of lists, serialized as a JSON array of arrays.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DayReportQuery?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<List<ScheduleReport>> DayReportQuery(string date);

        /// <summary>
        /// The GET saver takes the whole table in the query string and returns a bare boolean.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DayReportSave?table={table}&date={date}&person={person}&proofreader={proofreader}", ResponseFormat = WebMessageFormat.Json)]
        bool DayReportSave(string table, string date, string person, string proofreader);

        /// <summary>
        /// The route text here is ScheduleReport, not DayReportSavePost or DayReportSave, so
        /// clients reach this body-based saver only through that segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ScheduleReport", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool DayReportSavePost(Stream stream);

        /// <summary>
        /// date in, raw Stream out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportDayReport?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportDayReport(string date);

        /// <summary>
        /// year and month strings, FactorySupply list out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FactorySupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<FactorySupply> FactorySupplyMonthReport(string year, string month);

        /// <summary>
        /// Same keys, AreaSupply list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AreaSupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<AreaSupply> AreaSupplyMonthReport(string year, string month);

        /// <summary>
        /// Same keys, BusinessAreaSupply list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "BusinessAreaSupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<BusinessAreaSupply> BusinessAreaSupplyMonthReport(string year, string month);

        /// <summary>
        /// Same keys, FactoryConsumption list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FactoryConsumptionMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<FactoryConsumption> FactoryConsumptionMonthReport(string year, string month);

        /// <summary>
        /// Stream export of the factory supply month report.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportFactorySupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportFactorySupplyMonthReport(string year, string month);

        /// <summary>
        /// Stream export of the area supply month report.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportAreaSupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportAreaSupplyMonthReport(string year, string month);

        /// <summary>
        /// Stream export of the business area supply month report.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportBusinessAreaSupplyMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportBusinessAreaSupplyMonthReport(string year, string month);

        /// <summary>
        /// Stream export of the factory consumption month report.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportFactoryConsumptionMonthReport?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportFactoryConsumptionMonthReport(string year, string month);

        /// <summary>
        /// Parameterless GET returning a boolean.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InsertDataToGM", ResponseFormat = WebMessageFormat.Json)]
        bool InsertDataToGM();

        /// <summary>
        /// areaName is the only key, and the result is a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "queryUserList?areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message queryUserList(string areaName);

        /// <summary>
        /// Returns nested lists like DayReportQuery, keyed by year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SupplyQuery?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<List<ScheduleReport>> SupplyQuery(string year, string month);

        /// <summary>
        /// The GET saver passes table, year and month in the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SupplySave?table={table}&year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        bool SupplySave(string table, string year, string month);

        /// <summary>
        /// No Method is set, so this is POST on the SupplySave route. Its input is the body stream,
        /// and it returns the same bool as the GET saver.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SupplySave", ResponseFormat = WebMessageFormat.Json)]
        bool SupplySavePost(Stream stream);

        /// <summary>
        /// Parameterless, returns bool.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncSupplyInfo", ResponseFormat = WebMessageFormat.Json)]
        bool SyncSupplyInfo();
        #endregion

        #region 车辆实时数据
        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetServiceCarRealtimeProduct", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetServiceCarRealtimeProduct();

        /// <summary>
        /// Returns a string, which the JSON format writes as a quoted JSON string rather than raw
        /// text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncCarRealtimeRaltaVia", ResponseFormat = WebMessageFormat.Json)]
        string SyncCarRealtimeRaltaVia();

        /// <summary>
        /// Parameterless, and the string result is JSON-quoted like SyncCarRealtimeRaltaVia.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncCarRealtimeValtaTo", ResponseFormat = WebMessageFormat.Json)]
        string SyncCarRealtimeValtaTo();

        /// <summary>
        /// The ID key is uppercase, matching the parameter. startTime and endTime are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetServiceCarTrailProduct?ID={ID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetServiceCarTrailProduct(string ID, string startTime, string endTime);

        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRealData();
        #endregion
        
        #region 抄表系统
        /// <summary>
        /// Parameterless, returns a typed list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMeterReader", ResponseFormat = WebMessageFormat.Json)]
        List<MeterReaderJSON> GetMeterReader();

        /// <summary>
        /// Parameterless, returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateMeterReader", ResponseFormat = WebMessageFormat.Json)]
        string UpdateMeterReader();

        /// <summary>
        /// date is the only key, and the result is a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateMeterReadHistory?date={date}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateMeterReadHistory(string date);

        /// <summary>
        /// id is an int, so the query value is converted before the call. ?id=12 binds 12, while
        /// ?id=abc fails conversion and never reaches the implementation. time stays a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetReadInfo?id={id}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        List<ReadInfoJSON> GetReadInfo(int id, string time);

        /// <summary>
        /// start and end as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetNewUserInfo?start={start}&end={end}", ResponseFormat = WebMessageFormat.Json)]
        List<NewUserInfoJSON> GetNewUserInfo(string start, string end);

        /// <summary>
        /// start and end as strings, UserChangeInfoJSON list out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserChangeInfo?start={start}&end={end}", ResponseFormat = WebMessageFormat.Json)]
        List<UserChangeInfoJSON> GetUserChangeInfo(string start, string end);
        /// <summary>
        /// Same range keys as GetUserChangeInfo, returning counts.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserChangeCount?start={start}&end={end}", ResponseFormat = WebMessageFormat.Json)]
        List<UserChangeCountJSON> GetUserChangeCount(string start, string end);
        /// <summary>
        /// year is an int here, so non-numeric text fails binding. Compare GetGXCInfosNew, which
        /// takes year as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGXCInfos?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<GXCInfo> GetGXCInfos(int year);
        /// <summary>
        /// Same route family as GetGXCInfos but takes year as a string, so any text is accepted and
        /// parsing is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGXCInfosNew?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<GXCInfo> GetGXCInfosNew(string year);

        /// <summary>
        /// int year, converted by the dispatcher before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUsageType?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterUsageType> GetWaterUsageType(int year);
        /// <summary>
        /// String-year variant of GetWaterUsageType on its own route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUsageTypeNew?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterUsageType> GetWaterUsageTypeNew(string year);

        /// <summary>
        /// date and area strings at the root route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMeterReadProgress?date={date}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        List<MeterReadProgress> GetMeterReadProgress(string date, string area);

        /// <summary>
        /// The URL is ixralin/GetMeterReadProgress, and the _zq suffix in the method name does not
        /// appear in it. The leading segment is what separates it from the root-level
        /// GetMeterReadProgress.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ixralin/GetMeterReadProgress?date={date}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        List<MeterReadProgress> GetMeterReadProgress_zq(string date, string area);

        /// <summary>
        /// id is an int and date a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRecheckInfo?id={id}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<RecheckInfo> GetRecheckInfo(int id, string date);

        /// <summary>
        /// date-only read at the root.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaReadInfo?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<AreaReadInfo> GetAreaReadInfo(string date);

        /// <summary>
        /// Here the _zq suffix is part of the route text itself, unlike GetMeterReadProgress_zq.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaReadInfo_zq?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<AreaReadInfo> GetAreaReadInfo_zq(string date);
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaChargeInfo", ResponseFormat = WebMessageFormat.Json)]
        List<AreaChargeInfo> GetAreaChargeInfo();
        /// <summary>
        /// Unlike GetAreaChargeInfo, this variant takes a date key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaChargeInfo_zq?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<AreaChargeInfo> GetAreaChargeInfo_zq(string date);

        /// <summary>
        /// type filter, WaterUser list out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUsers?type={type}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterUser> GetWaterUsers(string type);

        /// <summary>
        /// year, month, pageSize and pageIndex are ints converted by the dispatcher, so
        /// ?pageSize=20&amp;pageIndex=1 binds numbers and non-numeric text fails before the call.
        /// useClass, area and search stay strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUnChargeUsers?year={year}&month={month}&pageSize={pageSize}&pageIndex={pageIndex}&useClass={useClass}&area={area}&search={search}", ResponseFormat = WebMessageFormat.Json)]
        UnChargeUserPageInfo GetUnChargeUsers(int year, int month,int pageSize, int pageIndex, string useClass, string area, string search);

        /// <summary>
        /// int id and string date.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUserUsage?id={id}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterUserUsage> GetWaterUserUsage(int id, string date);

        /// <summary>
        /// Same int id and string date as GetWaterUserUsage.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUserCharge?id={id}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<WaterUserCharge> GetWaterUserCharge(int id, string date);

        /// <summary>
        /// start and end strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMeterJobInfo?start={start}&end={end}", ResponseFormat = WebMessageFormat.Json)]
        List<MeterJobInfoJSON> GetMeterJobInfo(string start, string end);

        /// <summary>
        /// Parameterless statistic list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUnChargeUserInfo", ResponseFormat = WebMessageFormat.Json)]
        List<UnChargeUserStatistic> GetUnChargeUserInfo();

        /// <summary>
        /// Parameterless, same element type as GetUnChargeUserInfo.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUnChargeUserInfoByStation", ResponseFormat = WebMessageFormat.Json)]
        List<UnChargeUserStatistic> GetUnChargeUserInfoByStation();

        /// <summary>
        /// Adds date and area filters to the same UnChargeUserStatistic result.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUnChargeUserInfoByReader?date={date}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        List<UnChargeUserStatistic> GetUnChargeUserInfoByReader(string date, string area);
        
        #endregion

        #region 生产日报
        /// <summary>
        /// year as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWeekTaskRecord?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<WeekTaskItem> GetWeekTaskRecord(string year);

        /// <summary>
        /// year as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCirclePlanList?year={year}", ResponseFormat = WebMessageFormat.Json)]
        List<CirclePlanItem> GetCirclePlanList(string year);

        /// <summary>
        /// The GET saver takes the whole record as the info query value, which must be
        /// percent-encoded.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SaveCirclePlanRecord?info={info}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SaveCirclePlanRecord(string info);

        /// <summary>
        /// POST twin on the SaveCirclePlanRecord route, reading the record from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveCirclePlanRecord", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SaveCirclePlanRecordPost(Stream requestStream);

        /// <summary>
        /// year-only Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBizAcceptanceInfo?year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBizAcceptanceInfo(string year);

        /// <summary>
        /// year-only Message read on its own route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMeterJobInfoNew?year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMeterJobInfoNew(string year);

        /// <summary>
        /// state and station strings, UserDiffData out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UserDifferenceStat?state={state}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        UserDiffData UserDifferenceStat(string state, string station);

        /// <summary>
        /// Returns the generic CityServer.Lawer.Results wrapper around OfficeData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UserStation?station={station}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<OfficeData> UserStation(string station);

        /// <summary>
        /// Returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportDiffUser?state={state}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        string ExportDiffUser(string state, string station);

        #endregion

        #region 阀控系统
        /// <summary>
        /// Parameterless, returns Valve entries typed by the supportClasses namespace.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetValveState", ResponseFormat = WebMessageFormat.Json)]
        List<CityServer.IntegratedServer.supportClasses.Valve> GetValveState();

        /// <summary>
        /// Four string keys and a boolean result.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetValveControl?tcpServer={tcpServer}&tcpIP={tcpIP}&simCode={simCode}&command={command}", ResponseFormat = WebMessageFormat.Json)]
        bool SetValveControl(string tcpServer, string tcpIP, string simCode, string command);

        /// <summary>
        /// A distinct route from SetValveControl above, with seven string keys and a boolean
        /// result.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetValueControl?tcpServer={tcpServer}&tcpIP={tcpIP}&deviceid={deviceid}&sensorID={sensorID}&operate={operate}&value={value}&procedureName={procedureName}", ResponseFormat = WebMessageFormat.Json)]
        bool SetValueControl(string tcpServer, string tcpIP, string deviceid, string sensorID, string operate, string value, string procedureName);

        /// <summary>
        /// Parameterless, returns Lawer.Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncValveOperStatus", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncValveOperStatus();
        #endregion
        
        #region 计量收费系统
        /// <summary>
        /// Five string keys bound by name, and the result is a Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserAndChargeInfo?ip={ip}&database={database}&user={user}&password={password}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncUserAndChargeInfo(string ip, string database, string user, string password, string tableName);

        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserChargeInfo?ip={ip}&database={database}&user={user}&password={password}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncUserChargeInfo(string ip, string database, string user, string password);

        /// <summary>
        /// Same four keys as SyncUserChargeInfo on its own route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserInfo?ip={ip}&database={database}&user={user}&password={password}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncUserInfo(string ip, string database, string user, string password);

        /// <summary>
        /// Adds tableName to the four connection keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserStatusInfo?ip={ip}&database={database}&user={user}&password={password}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncUserStatusInfo(string ip, string database, string user, string password, string tableName);

        /// <summary>
        /// Adds year, still a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserWaterInfo?ip={ip}&database={database}&user={user}&password={password}&year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncUserWaterInfo(string ip, string database, string user, string password, string year);

        /// <summary>
        /// date only, and the result is a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncMeterReadHistoryByDay?date={date}", ResponseFormat = WebMessageFormat.Json)]
        string SyncMeterReadHistoryByDay(string date);

        /// <summary>
        /// startDate and endDate strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncMeterReadHistory?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncMeterReadHistory(string startDate, string endDate);

        /// <summary>
        /// Same date-range keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncBussinessAcceptance?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncBussinessAcceptance(string startDate, string endDate);

        /// <summary>
        /// Same date-range keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncMeterJobInfo?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncMeterJobInfo(string startDate, string endDate);

        /// <summary>
        /// Seven string keys, orcDS through sqlPassword, each bound to the parameter of the same
        /// name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncOracleToSQL?orcDS={orcDS}&orcUser={orcUser}&orcPassword={orcPassword}&sqlIP={sqlIP}&sqlDatabase={sqlDatabase}&sqlUserId={sqlUserId}&sqlPassword={sqlPassword}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncOracleToSQL(string orcDS, string orcUser, string orcPassword, string sqlIP, string sqlDatabase, string sqlUserId, string sqlPassword);

        /// <summary>
        /// Seven string keys, including the startTime and endTime range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncReadRealTimeInfo?ip={ip}&database={database}&user={user}&password={password}&tableName={tableName}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncReadRealTimeInfo(string ip, string database, string user, string password, string tableName, string startTime, string endTime);

        /// <summary>
        /// tableName leads the template as it does the signature, followed by the connection keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncAllUserInfo?tableName={tableName}&ip={ip}&database={database}&user={user}&password={password}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncAllUserInfo(string tableName, string ip, string database, string user, string password);
        #endregion

        #region 平台验证

        /// <summary>
        /// UserCode and PassPort bind by their capitalized names.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserCode?UserCode={UserCode}&PassPort={PassPort}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetUserCode(string UserCode,string PassPort);

        /// <summary>
        /// UserID is the only key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPassPort?UserID={UserID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPassPort(string UserID);
        #endregion

        #region 智慧监控数据

        //上层传参
        [OperationContract]
        [WebGet(UriTemplate = "GetFactoryData?factory={factory}&sensorType={sensorType}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFactoryData(string factory, string sensorType);

        //上层传参
        [OperationContract]
        [WebGet(UriTemplate = "ShuiZhiMonitor_PJ?outStationTypeName={outStationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiZhiMonitor_PJ(string outStationTypeName);

        /// <summary>
        /// outStationTypeName is the only key, the same input as ShuiZhiMonitor_PJ.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiYaMonitor_PJ?outStationTypeName={outStationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiYaMonitor_PJ(string outStationTypeName);

        /// <summary>
        /// Same outStationTypeName key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ShuiLiangMonitor_PJ?outStationTypeName={outStationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ShuiLiangMonitor_PJ(string outStationTypeName);

        /// <summary>
        /// Parameterless Message read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SourceWaterQualityMonitor", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SourceWaterQualityMonitor();

        #endregion

        #region 收费及事件统计
        // 用户情况明细
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetQFMX?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&queryName={queryName}&bookName={bookName}&idFrom={idFrom}&idTo={idTo}", ResponseFormat = WebMessageFormat.Json)]
        Result<List<string>> GetQFMX(string dateFrom, string dateTo, int pageIndex, int pageSize, string queryName, string bookName,string idFrom,string idTo);

        // 导出 用户情况明细
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/ExportQFMX?dateFrom={dateFrom}&dateTo={dateTo}&queryName={queryName}&bookName={bookName}&idFrom={idFrom}&idTo={idTo}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> ExportQFMX(string dateFrom, string dateTo, string queryName, string bookName, string idFrom, string idTo);

        // 费用情况汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetQFHZ?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&bookName={bookName}&idFrom={idFrom}&idTo={idTo}", ResponseFormat = WebMessageFormat.Json)]
        Result<List<string>> GetQFHZ(string dateFrom, string dateTo, int pageIndex, int pageSize, string bookName,string idFrom,string idTo);

        // 导出 费用情况汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/ExportQFHZ?dateFrom={dateFrom}&dateTo={dateTo}&bookName={bookName}&idFrom={idFrom}&idTo={idTo}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> ExportQFHZ(string dateFrom, string dateTo, string bookName, string idFrom, string idTo);

        // 水司收费分类汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetSSSLSFHZ?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&bookName={bookName}", ResponseFormat = WebMessageFormat.Json)]
        Result<List<string>> GetSSSLSFHZ(string dateFrom, string dateTo, int pageIndex, int pageSize, string bookName);

        // 导出 水司收费分类汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/ExportSSSLSFHZ?dateFrom={dateFrom}&dateTo={dateTo}&bookName={bookName}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> ExportSSSLSFHZ(string dateFrom, string dateTo, string bookName);

        // 财务月实收水费明细
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetCWYSSSMX?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Result<List<string>> GetCWYSSSMX(string date);

        // 导出 财务月实收水费明细
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/ExportCWYSSSMX?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> ExportCWYSSSMX(string date);

        // 月实收水费分类汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetYSSLSFHZ?date={date}&property={property}", ResponseFormat = WebMessageFormat.Json)]
        Result<List<string>> GetYSSLSFHZ(string date,string property);

        // 导出 月实收水费分类汇总
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/ExportYSSLSFHZ?date={date}&property={property}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> ExportYSSLSFHZ(string date, string property);

        // 获取字段可选值
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetFieldValues?fieldName={fieldName}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> GetFieldValues(string fieldName);

        // 水表信息
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetMeterInfos?pageIndex={pageIndex}&pageSize={pageSize}&query={query}", ResponseFormat = WebMessageFormat.Json)]
        Result<MeterInfo> GetMeterInfos(int pageIndex, int pageSize, string query);

        // 获取某段时间的日供水数据
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/GetDailySupplyData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.ProductResults<DailyData> GetDailySupplyData(string startTime, string endTime);

        // 供水管线及长度信息
        [OperationContract]
        [WebGet(UriTemplate = "PatrolLines?from={from}&to={to}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> PatrolLines(string from, string to, int pageIndex, int pageSize);

        // 供水管线统计
        [OperationContract]
        [WebGet(UriTemplate = "PatrolLineStatistics?from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Result<double> PatrolLineStatistics(string from, string to);

        /// <summary>
        /// isAll is a string, not a bool, so the implementation interprets its value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "IxraLin/SyncFuWuEventDataToGis?isAll={isAll}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncFuWuEventDataToGis(string isAll, string date);

        // 事件信息统计
        [OperationContract]
        [WebInvoke(UriTemplate = "IxraLin/GetEventInfoStatis?dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&area={area}&xyField={xyField}&fields={fields}&fieldValue={fieldValue}&customSql={customSql}&encryption={encryption}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.ProductResults<MonthDatas> GetEventInfoStatis(string dateFrom, string dateTo, string tableName, string area, string xyField, string fields, string fieldValue, string customSql, string encryption);

        // 各类事件个数统计
        [OperationContract]
        [WebInvoke(UriTemplate = "IxraLin/GetEventTypeStatis?year={year}&fieldName={fieldName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.ProductResults<TypeCounts> GetEventTypeStatis(string year, string fieldName);

        // 获取事件类型列表
        [OperationContract]
        [WebInvoke(UriTemplate = "IxraLin/GetEventTypes?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.ProductResults<MonthDatas> GetEventTypes(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
                                                 string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// WebInvoke with Method set to GET behaves like WebGet. year and typename bind from the
        /// query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "IxraLin/GetEventList?year={year}&typename={typename}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.ProductResults<EventData> GetEventList(string year, string typename);
        #endregion

        #region 设备监测项目

        #region 监测PI

        /// <summary>
        /// Parameterless under the JiMo/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetSBBMIndex", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSBBMIndex();

        /// <summary>
        /// sbbm, gcid and keyWords strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetSBBMData?sbbm={sbbm}&gcid={gcid}&keyWords={keyWords}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSBBMData(string sbbm, string gcid, string keyWords);

        /// <summary>
        /// Five string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetSBQXData?wfid={wfid}&wpid={wpid}&qxlb={qxlb}&sszy={sszy}&keyWords={keyWords}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSBQXData(string wfid, string wpid, string qxlb, string sszy, string keyWords);

        /// <summary>
        /// No UriTemplate is given, so WCF uses the operation name as the route. The URL is
        /// GetTemperatureList at the service root, without the JiMo/ prefix its neighbors use.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTemperatureList();

        #endregion

        #region 原始整改台账
        /// <summary>
        /// Without a UriTemplate, the default route is GetZhengQiTable with one query key per
        /// parameter, so stationTypeID is read from ?stationTypeID=.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetZhengQiTable(string stationTypeID);
        #endregion

        #region 热电厂监测PI

        /// <summary>
        /// Default template again, so the route is the bare method name at the root.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPIMSHuanReZhan();
        
        /// <summary>
        /// Default template, so stationName comes from a query key of the same name.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPIMSReDianChang(string stationName);
       
        /// <summary>
        /// Default template, with no parameters.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPIMSReDianChangList();
      
        #endregion


        #region 设备运维相关
        /// <summary>
        /// 获取设备详情页数据
        /// </summary>
        /// <param name="sbbm"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetSBJBXX?sbbm={sbbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSBJBXX(string sbbm);

        /// <summary>
        /// 获取设备详情页检修表现数据
        /// </summary>
        /// <param name="sbbm"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetJXGDData?sbbm={sbbm}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJXGDData(string sbbm, string startDate, string endDate);

        /// <summary>
        /// 获取设备详情页缺陷信息数据   
        /// </summary>
        /// <param name="sbbm"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetSBQX?sbbm={sbbm}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSBQX(string sbbm, string startDate, string endDate);

        /// <summary>
        /// 获取设备详情页养护维护数据
        /// </summary>
        /// <param name="sbbm"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetYFWHData?sbbm={sbbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetYFWHData(string sbbm);

        /// <summary>
        /// 获取设备详情页调拨故障数据
        /// </summary>
        /// <param name="sbbm"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetDQGZData?sbbm={sbbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDQGZData(string sbbm);

        /// <summary>
        /// 获取设备详情页接转记录
        /// </summary>
        /// <param name="sbbm"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetJXJLData?sbbm={sbbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJXJLData(string sbbm);
        #endregion

        #region 档案文本预览
        /// <summary>
        /// Parameterless under JiMo/.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetHYDTree", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHYDTree();

        /// <summary>
        /// Parameterless under JiMo/.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetHYDTip", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHYDTip();

        /// <summary>
        /// sbbm-only read.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetHYDTable?sbbm={sbbm}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHYDTable(string sbbm);
        #endregion

        #region 合同历史曲线
        /// <summary>
        /// Typed REST.HistoryScadaDatajm result. sensorIDs is a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/TempContractGetHistoryScada?sensorIDs={sensorIDs}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        REST.HistoryScadaDatajm TempContractGetHistoryScada(string sensorIDs, string startTime, string endTime);
        #endregion

        #region 档案历史曲线
        /// <summary>
        /// Four string keys, same result type as TempContractGetHistoryScada.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/HYDHistorySensors?sbbm={sbbm}&sensorId={sensorId}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        REST.HistoryScadaDatajm HYDHistorySensors(string sbbm, string sensorId, string startTime, string endTime);
        
        #endregion

        #region 热量档设备分组

        /// <summary>
        /// Parameterless under JiMo/.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/GetRLDFenZu", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRLDFenZu();

        /// <summary>
        /// Same HistoryScadaDatajm result, selected by fenleiname and sensorname.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "JiMo/RldaContractGetHistoryScada?fenleiname={fenleiname}&sensorname={sensorname}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        REST.HistoryScadaDatajm RldaContractGetHistoryScada(string fenleiname, string sensorname, string startTime, string endTime);
        #endregion

        #endregion

        #region 缴费系统
        /// <summary>
        /// Parameterless, returns a Lawer.Results of strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/test", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<string> test();


        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetUserInfo?officeId={officeId}&userId={userId}&flag={flag}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.UserData> GetUserInfo(string officeId, string userId, string flag, string info);
        
        /// <summary>
        /// Parameterless, returns Lawer.Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GsyhmxSaveToUser", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status GsyhmxSaveToUser();

        /// <summary>
        /// fgsName and year, Result&lt;string&gt; out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetTypePercentage?fgsName={fgsName}&year={year}", ResponseFormat = WebMessageFormat.Json)]
        Result<string> GetTypePercentage(string fgsName, string year);

        /// <summary>
        /// fgsName and type strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetHistoryAirConsumption?fgsName={fgsName}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.YearData> GetHistoryAirConsumption(string fgsName, string type);

        /// <summary>
        /// Six string keys, including month bounds given as text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetUserAirData?userID={userID}&yearFrom={yearFrom}&yearTo={yearTo}&monthFrom={monthFrom}&monthTo={monthTo}&userType={userType}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.UserAirData> GetUserAirData(string userID, string yearFrom, string yearTo, string monthFrom, string monthTo, string userType);
       

        // 更新报警状态为已处理
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/UpdateWarnState?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status UpdateWarnState(string ID);
       
        // 更新用户坐标
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/UpdataPosition?userID={userID}&position={position}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status UpdataPosition(string userID, string position, string type);

        // 获取用户同比,环比数据
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetUserAirComparedData?userID={userID}&year={year}&month={month}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.UserAirComparedData> GetUserAirComparedData(string userID, string year, string month, string type);
        
        /// <summary>
        /// userID and year, same result type as GetUserAirComparedData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetUserGasUseData?userID={userID}&year={year}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.UserAirComparedData> GetUserGasUseData(string userID, string year);
        

        #region 
        // 计算物理围栏报警
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalWLWQF", ResponseFormat = WebMessageFormat.Json)]
        string CalWLWQF();

        // 获取物理围栏报警数据
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetWLW_QF_User?cust_type={cust_type}&dept_name={dept_name}&community={community}&day={day}&staff_name={staff_name}&userno={userno}&username={username}&addr={addr}&sortField={sortField}&direction={direction}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<WLWQFAlarm> GetWLW_QF_User(string cust_type, string dept_name, string community, string day, string staff_name, string userno, string username, string addr, string sortField, string direction, int pageSize, int pageIndex);


        // 计算物理围栏失联报警
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalWLWLostLink", ResponseFormat = WebMessageFormat.Json)]
        string CalWLWLostLink();

        // 获取物理围栏失联报警数据
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetWLWLostLinkAll?cust_type={cust_type}&dept_name={dept_name}&community={community}&day={day}&userno={userno}&username={username}&addr={addr}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<WLWLostLinkAlarm> GetWLWLostLinkAll(string cust_type, string dept_name, string community, string day, string userno, string username, string addr);

        /// <summary>
        /// Twelve keys. pageSize and pageIndex are ints converted before the call, and the rest
        /// stay strings, so ?pageSize=x fails binding while ?day=x does not.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetWLWLostLink?cust_type={cust_type}&dept_name={dept_name}&community={community}&day={day}&staff_name={staff_name}&userno={userno}&username={username}&addr={addr}&sortField={sortField}&direction={direction}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<WLWLostLinkAlarm> GetWLWLostLink(string cust_type, string dept_name, string community, string day, string staff_name, string userno, string username, string addr, string sortField, string direction, int pageSize, int pageIndex);


        // 计算天然气异常用量报警，excpetMin异常最小值，excpetMax异常最大值，xgm系数0.6为普通住户，10为工商业用户
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalGasLimit?excpetMin={excpetMin}&excpetMax={excpetMax}&xgm={xgm}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status CalGasLimit(string excpetMin, string excpetMax, string xgm);

        // 获取账期
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetGasLimit?nian={nian}&yue={yue}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<string> GetGasLimit(string nian, string yue);

        /// <summary>
        /// 计算清零报警
        /// </summary>
        /// <param name="nian"></param>
        /// <param name="yue"></param>
        /// <param name="s_rate"></param>
        /// <param name="j_rate"></param>
        /// <param name="yhh"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalQlAlarm?nian={nian}&yue={yue}&s_rate={s_rate}&j_rate={j_rate}&yhh={yhh}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status CalQlAlarm(string nian, string yue,string s_rate,string j_rate,string yhh);

        // 获取异常用量明细
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetWarnList?userType={userType}&fgsName={fgsName}&staff_name={staff_name}&year={year}&month={month}&s_rate={s_rate}&j_rate={j_rate}&sortField={sortField}&direction={direction}&pageSize={pageSize}&pageIndex={pageIndex}&RiseType={RiseType}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.WarnData> GetWarnList(string userType, string fgsName, string staff_name, string year, string month, float s_rate, float j_rate, string sortField, string direction, int pageSize, int pageIndex, string RiseType);
        
        // 统计长直明细
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/Statistics_chanzhimx", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status Statistics_chanzhimx();

        // 统计长直明细初始化
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/Statistics_chanzhimx_init", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status Statistics_chanzhimx_init();

        // 用户小区及楼号同步
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/Statistics_chanzhimx_xiaoqu_init", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status Statistics_chanzhimx_xiaoqu_init();

        // 用户小区及楼号同步增量
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/Statistics_chanzhimx_xiaoqu", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status Statistics_chanzhimx_xiaoqu();

        // 计算小区清零表
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalQlAlarm_xiaoqu?nian={nian}&yue={yue}&s_rate={s_rate}&j_rate={j_rate}&xqm={xqm}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status CalQlAlarm_xiaoqu(string nian, string yue, string s_rate, string j_rate, string xqm);

        // 初始化小区清零表
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/CalQlAlarm_xiaoqu_init", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status CalQlAlarm_xiaoqu_init();

        // 获取小区清零
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetWarnList_xiaoqu?fgsName={fgsName}&year={year}&month={month}&staff_name={staff_name}&sortField={sortField}&direction={direction}&pageSize={pageSize}&pageIndex={pageIndex}&RiseType={RiseType}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.WarnData_xiaoqu> GetWarnList_xiaoqu(string fgsName, string year, string month, string staff_name, string sortField, string direction, int pageSize, int pageIndex, string RiseType);
        #endregion

        /// <summary>
        /// community, year, month and type strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/GetChaobiaoComparedData?community={community}&year={year}&month={month}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<PeltaTra.PeltaTraData.UserAirComparedData> GetChaobiaoComparedData(string community, string year, string month, string type);

        /// <summary>
        /// Four string keys, raw Stream out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportAJDetailData?dept_name={dept_name}&startDate={startDate}&endDate={endDate}&user_type={user_type}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportAJDetailData(string dept_name, string startDate, string endDate, string user_type);
        #endregion

        #region 建筑业三端项目

        /// <summary>
        /// WebInvoke with Method GET. allowNoValue is a string here, so any text passes binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableDataInfo?tableName={tableName}&id={id}&key={key}&value={value}&includeFields={includeFields}&excludeFields={excludeFields}&allowNoValue={allowNoValue}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableDataInfo(string tableName, string id, string key, string value, string includeFields, string excludeFields, string allowNoValue);
        #endregion
     
        #region 监控系统
        /// <summary>
        /// WebInvoke GET where pageSize and pageIndex are strings, unlike the int paging of
        /// GetWLWLostLink.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PeltaTra/GetMonitorList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}&tagState={tagState}&tagType={tagType}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.MonitorData> GetMonitorList(string pageSize, string pageIndex, string sortFields, string direction, string info, string tagState, string tagType);

        /// <summary>
        /// stationNo only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PeltaTra/GetInformations?stationNo={stationNo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.Information> GetInformations(string stationNo);

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PeltaTra/getMonitorNum", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.MonitorNum> getMonitorNum();

        /// <summary>
        /// The route is PeltaTra/getMonitorData while the method is GetScadaMonitorData. pageSize
        /// and pageIndex are ints despite sitting among string parameters, and hideMaxMinAver is a
        /// string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/getMonitorData?area={area}&stationName={stationName}&pageSize={pageSize}&pageIndex={pageIndex}&sensorTypes={sensorTypes}&hideMaxMinAver={hideMaxMinAver}&stationTypes={stationTypes}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.ScadaMonitorItemPds> GetScadaMonitorData(string area, string stationName, string sensorTypes, string stationTypes, int pageSize, string hideMaxMinAver, int pageIndex);
        
        /// <summary>
        /// pageSize and pageIndex are ints, and the other seven keys are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/currentAlarmList?area={area}&stationTypeName={stationTypeName}&sensorTypeName={sensorTypeName}&stationName={stationName}&sensorID={sensorID}&startTime={startTime}&endTime={endTime}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.AlarmList> GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime,int pageSize,int pageIndex);

        /// <summary>
        /// The C# default "-1" on alarmType applies only to direct callers of the interface. Over
        /// HTTP the dispatcher supplies the bound value itself, which is null when the key is
        /// absent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PeltaTra/alarmHistory?area={area}&stationTypeName={stationTypeName}&stationName={stationName}&startTime={startTime}&endTime={endTime}&sensorID={sensorID}&pageSize={pageSize}&pageIndex={pageIndex}&alarmType={alarmType}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PeltaTra.PeltaTraData.AlarmList> GetAlarmHistoryList(string area, string stationTypeName, string stationName, string startTime, string endTime,string sensorID, int pageSize, int pageIndex, string info,string alarmType="-1");
        #endregion

        #region 爆管项目

        // 业扩工程工作台
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetProjectCustodyTypeNum?dealStation={dealStation}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.IntegratedServer.supportClasses.ProjectTypeNum> GetProjectCustodyTypeNum(string dealStation, string projectInfo, string dateFrom, string dateTo);

        /// <summary>
        /// pageSize and pageNum are ints, and the other seven keys are strings bound by name
        /// regardless of order.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetProjectCustodyWithPaging?pageSize={pageSize}&pageNum={pageNum}&dateFrom={dateFrom}&dateTo={dateTo}&sortFields={sortFields}&direction={direction}&projectType={projectType}&dealStation={dealStation}&projectInfo={projectInfo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.IntegratedServer.supportClasses.ProjectCustodyInfoModel> GetProjectCustodyWithPaging(int pageSize, int pageNum, string sortFields, string direction, string projectType,
                                                                                                                                  string dealStation,  string projectInfo, string dateFrom, string dateTo);

        // 同步气路水质数据
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/SyncWaterQuality?dtuname={dtuname}&devid={devid}&num={num}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncWaterQuality(string dtuname, string devid, string num);


        // 业扩工程工作台（气路工程完工状态显示在在 流程状态处）
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetProjectCustodyWithPagingProcess?pageSize={pageSize}&pageNum={pageNum}&dateFrom={dateFrom}&dateTo={dateTo}&sortFields={sortFields}&direction={direction}&projectType={projectType}&dealStation={dealStation}&projectInfo={projectInfo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.IntegratedServer.supportClasses.ProjectCustodyInfoModel> GetProjectCustodyWithPagingProcess(int pageSize, int pageNum, string sortFields, string direction, string projectType,
                                                                                                                                  string dealStation, string projectInfo, string dateFrom, string dateTo);

        // 业扩工程工作台（气路工程完工状态显示在在 流程状态处）
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetProjectCustodyTypeNumProcess?dealStation={dealStation}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.IntegratedServer.supportClasses.ProjectTypeNum> GetProjectCustodyTypeNumProcess(string dealStation, string projectInfo, string dateFrom, string dateTo);

        #endregion
    
        #region 污水AICare接口 水位监测，流量监测，余量监测，格栅状态，抽水泵状态,查令牌

        /// <summary>
        /// 获取令牌
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "TorroTia/Login", ResponseFormat = WebMessageFormat.Json)]
        LoginResult Login();

        /// <summary>
        /// 核心设备状态
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "TorroTia/CollectionState?token={token}", ResponseFormat = WebMessageFormat.Json)]
        CollectionStateResult CollectionState(string token);

        /// <summary>
        /// 监控数据
        /// </summary>
        /// <param name="token"></param>
        /// <param name="xmin"></param>
        /// <param name="ymin"></param>
        /// <param name="xmax"></param>
        /// <param name="ymax"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "TorroTia/List?xmin={xmin}&ymin={ymin}&xmax={xmax}&ymax={ymax}&token={token}", ResponseFormat = WebMessageFormat.Json)]
        ListResult List(double xmin, double ymin, double xmax, double ymax, string token);

        /// <summary>
        /// 单个设备实时数据
        /// </summary>
        /// <param name="token"></param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "TorroTia/Detail?deviceID={deviceID}&token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Detail(string deviceID, string token);
        #endregion

        #region 用户，收费 相关接口
        /// <summary>
        /// 水表性质数量统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterUserCountByNature", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterUserCountByNature();

        /// <summary>
        /// 用户性质统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUserCountByUserType", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterUserCountByUserType();

        /// <summary>
        /// 销售量趋势分析
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getSalesVolumeHistory?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSalesVolumeHistory(string startTime, string endTime);

        /// <summary>
        /// 获取收费类型
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterChargeType", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterChargeType();


        /// <summary>
        /// 查询收费历史数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterChargeHistory?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterChargeHistory(string type, string startTime, string endTime);

        /// <summary>
        /// 查询销售量统计
        /// </summary>
        /// <param name="type">类型,Q,Y,M</param>
        /// <param name="startTime">yyyy-M-d</param>
        /// <param name="endTime">endTime的格式，如Q 为yyyy-1 或 yyyy-2 或yyyy-3或yyyy-4，Y 为YYYY，M为yyyy-M</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getSalesAnalysisData?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSalesAnalysisData(string type, string startTime, string endTime);

        /// <summary>
        /// 销售量水表类型统计
        /// </summary>
        /// <param name="type">类型,Q,Y,M</param>
        /// <param name="startTime">yyyy-M-d</param>
        /// <param name="endTime">endTime的格式，如Q 为yyyy-1 或 yyyy-2 或yyyy-3或yyyy-4，Y 为YYYY，M为yyyy-M</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getSalesAnalysisDataByType?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSalesAnalysisDataByType(string type, string startTime, string endTime);

        /// <summary>
        /// 销售量营业分司统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterChargeByStation?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterChargeByStation(string startTime, string endTime);

        /// <summary>
        /// 抄表量统计
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getMeterReadAnalysisData?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMeterReadAnalysisData(string type, string startTime, string endTime);


        /// <summary>
        /// 抄表量统计,按年份时间段维度
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getMeterReadAnalysisDataByYear?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMeterReadAnalysisDataByYear(string type, string startTime, string endTime);

        /// <summary>
        /// 抄表明细
        /// </summary>
        /// <param name="type">类型（Q，Y，M）</param>
        /// <param name="startTime">Q，Y，M对应格式</param>
        /// <param name="endTime">Q，Y，M对应格式</param>
        /// <param name="excludeRegion">是否排除片区信息，0/1</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getMeterReadData?type={type}&startTime={startTime}&endTime={endTime}&excludeRegion={excludeRegion}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMeterReadData(string type, string startTime, string endTime, string excludeRegion);

        /// <summary>
        /// 抄表明细
        /// </summary>
        /// <param name="type">类型（Q，Y，M）</param>
        /// <param name="startTime">Q，Y，M对应格式</param>
        /// <param name="endTime">Q，Y，M对应格式</param>
        /// <param name="name">姓名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserChangeData?type={type}&startTime={startTime}&endTime={endTime}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetUserChangeData(string type, string startTime, string endTime, string name);
        #endregion

        #region 热线统计
        /// <summary>
        /// 热线个数统计
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "hotline/getCaseCount?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHotlineCaseCount(string type, string startTime, string endTime);

        /// <summary>
        /// 接单率
        /// </summary>
        /// <param name="station"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "hotline/getCaseRate?station={station}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHotlineCaseRate(string station, string startTime, string endTime);

        /// <summary>
        /// transferred, timely, satisfied and total are ints converted from the query, so each must
        /// be numeric text for the call to run.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "hotline/addCaseData?station={station}&date={date}&transferred={transferred}&timely={timely}&satisfied={satisfied}&total={total}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddHotlineCaseData(string station, string date, int transferred, int timely, int satisfied, int total);

        /// <summary>
        /// The route is hotline/editCaseRate while the method is EditHotlineCaseData. ID and the
        /// four counts are ints.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "hotline/editCaseRate?ID={ID}&station={station}&date={date}&transferred={transferred}&timely={timely}&satisfied={satisfied}&total={total}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditHotlineCaseData(int ID, string station, string date, int transferred, int timely, int satisfied, int total);

        /// <summary>
        /// The route is hotline/deleteCaseRate, and ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "hotline/deleteCaseRate?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteHotlineCaseData(int ID);

        #endregion

        #region 供水企业管网服务运营一体化信息平台

        /// <summary>
        /// 管网维保并发事件保修看板
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "pipeDevOps/getCaseCount?type={type}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPipeDevOpsCaseCount(string type, string startTime, string endTime);

        /// <summary>
        /// 管网维保事件统计(服务站)
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "pipeDevOps/getCaseCountByStation?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPipeDevOpsCaseCountByStation(string startTime, string endTime);

        #endregion

        #region 视频关联
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getVideoLinkList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetVideoLinkList();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getVideoLinkListOfLayerName", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetVideoLinkListOfLayerName();

        /// <summary>
        /// objectId, layerId and direction are ints, while videoFile, subtitleFile and date stay
        /// strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addVideoLink?objectId={objectId}&layerId={layerId}&videoFile={videoFile}&subtitleFile={subtitleFile}&direction={direction}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddVideoLink(int objectId, int layerId, string videoFile, string subtitleFile, int direction, string date);

        /// <summary>
        /// Same as AddVideoLink but layerName, a string, replaces the int layerId.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addVideoLinkOfLayerName?objectId={objectId}&layerName={layerName}&videoFile={videoFile}&subtitleFile={subtitleFile}&direction={direction}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddVideoLinkOfLayerName(int objectId, string layerName, string videoFile, string subtitleFile, int direction, string date);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteVideoLink?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteVideoLink(int ID);
        #endregion

        #region 海康接口
        //获取海康的ISC同步服务接口配置信息
        [OperationContract]
        [WebGet(UriTemplate = "HiK_API_CONFIG", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message HiK_API_CONFIG();

        //获取海康的标准接口,直接返回原有接口数据，需要用户自行解密
        [OperationContract]
        [WebGet(UriTemplate = "HiK_API_POST?uri={uri}&body={body}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message HiK_API_POST(string uri, string body);

        /// <summary>
        /// The URL is HiK_API_POST_Config although the method is HiK_API_POST_EVLENOR. uri, body
        /// and conf are all query strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HiK_API_POST_Config?uri={uri}&body={body}&conf={conf}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message HiK_API_POST_EVLENOR(string uri, string body, string conf);

        /// <summary>
        /// uri and parameters bind as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HiK_API_GET?uri={uri}&parameters={parameters}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message HiK_API_GET(string uri, string parameters);

        //有时需要修改服务的海康ISC同步服务接口配置，重新加载，使之生效
        [OperationContract]
        [WebGet(UriTemplate = "Reload_HiK_API_CONFIG", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Reload_HiK_API_CONFIG();

        //通过用户名、数据库连接名生成令牌(生成的令牌在24小时内有效)，供三维中心读取空间数据
        [OperationContract]
        [WebGet(UriTemplate = "generatSubToken?userName={userName}&dbConnectionName={dbConnectionName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GeneratSubToken(string userName, string dbConnectionName);

        /// <summary>
        /// 设置敏感区域实况
        /// </summary>
        /// <param name="code">编码</param>
        /// <param name="geometry"></param>
        /// <param name="type">
        /// 摄像头0
        /// 传感器1
        /// </param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SetHiKRegionLocation?code={code}&geometry={geometry}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetHiKRegionLocation(string code,  string geometry,string type);

        /// <summary>
        /// 设置敏感区域挂载
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SetHiKLocationHangup?code={code}&name={name}&stationID={stationID}&type={type}&stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetHiKLocationHangup(string code, string name,string stationID,string type, string stationName);

        /// <summary>
        /// 获取敏感区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetHiKRegionLocation", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHiKRegionLocation();
        #endregion

        #region 公共接口
        /// <summary>
        /// 修改配置项
        /// </summary>
        /// <param name="visible"></param>
        /// <param name="pageUrl"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditConfig?visible={visible}&pageUrl={pageUrl}", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        System.ServiceModel.Channels.Message EditConfig(string visible, string pageUrl, System.IO.Stream stream);
        #endregion

        #region 模拟事件爆管演练

        // 演练点位数据，含综合业务处管线
        [OperationContract]
        [WebGet(UriTemplate = "getEmergencyData?ID={ID}&oid={oid}&guid={guid}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyData(int ID, int oid, string guid, string type);

        /// <summary>
        /// The whole jsonAll payload rides in the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addEmergencyData?jsonAll={jsonAll}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddEmergencyData(string jsonAll);

        /// <summary>
        /// The template orders ID, guid, oid while the signature orders ID, oid, guid. ID and oid
        /// are ints converted by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "editEmergencyData?ID={ID}&guid={guid}&oid={oid}&position={position}&data={data}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyData(int ID, int oid, string guid, string position, string data);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteEmergencyData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyData(int ID);

        // 应急资源种类数据，含综合业务处管线
        [OperationContract]
        [WebGet(UriTemplate = "getEmergencyMaterialData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyMaterialData(int ID);

        /// <summary>
        /// count is an int, and the rest are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addEmergencyMaterialData?name={name}&type={type}&count={count}&address={address}&person={person}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddEmergencyMaterialData(string name, string type, int count, string address, string person, string time);

        /// <summary>
        /// ID and count are ints.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "editEmergencyMaterialData?ID={ID}&name={name}&type={type}&count={count}&address={address}&person={person}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyMaterialData(int ID, string name, string type, int count, string address, string person, string time);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteEmergencyMaterialData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyMaterialData(int ID);

        // 应急预案
        [OperationContract]
        [WebGet(UriTemplate = "getEmgPlans?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmgPlans(int ID);

        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addEmgPlan?name={name}&type={type}&person={person}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddEmgPlan(string name, string type, string person, string time);

        /// <summary>
        /// ID is an int, and the other four fields are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "editEmgPlan?ID={ID}&name={name}&type={type}&person={person}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmgPlan(int ID, string name, string type, string person, string time);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteEmgPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmgPlan(int ID);

        /// <summary>
        /// planId is an int. The other ten values, including roamData, are query strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addSiteData?planId={planId}&temperature={temperature}&isFlame={isFlame}&isSmoke={isSmoke}&isAlarm={isAlarm}&time={time}&level={level}&type={type}&reduced={reduced}&stepname={stepname}&roamData={roamData}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddSiteData(int planId, string temperature, string isFlame, string isSmoke, string isAlarm, string time, string level, string type, string reduced, string stepname, string roamData);

        /// <summary>
        /// WebInvoke without a Method, so this is POST on addSiteData with the payload read from
        /// the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addSiteData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddSiteDataPost(Stream stream);

        /// <summary>
        /// planId is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getSiteData?planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSiteData(int planId);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "lockEmgPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message LockEmgPlan(int ID);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "solidifyEmgPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SolidifyEmgPlan(int ID);

        /// <summary>
        /// startPnt and pointList are single strings, parsed by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RoutePlaningAnalyze?startPnt={startPnt}&pointList={pointList}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message RoutePlaningAnalyze(string startPnt,string pointList);

        /// <summary>
        /// Default POST, and the list comes from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addEmergencyDataList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddEmergencyDataList(Stream stream);

        /// <summary>
        /// Default POST, body-only.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addEmergencyMaterialDataList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddEmergencyMaterialDataList(Stream stream);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getRoamData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRoamData(int ID);

        /// <summary>
        /// ID and isLoop are ints. angle, speed, pitch, heading and range stay strings despite
        /// holding numbers.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addRoamData?ID={ID}&type={type}&planName={planName}&model={model}&route={route}&isVisible={isVisible}&angle={angle}&speed={speed}&isLoop={isLoop}&pitch={pitch}&heading={heading}&range={range}&layerInfo={layerInfo}&encryption={encryption}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddRoamData(int ID, string type, string planName, string model, string route, string isVisible, string angle, string speed, int isLoop,string pitch,string heading,string range, string layerInfo, string encryption);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteRoamData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteRoamData(int ID);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFenceData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFenceData(int ID);

        /// <summary>
        /// ID is an int, and maxHeight, pointArr and minimumHeights are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "addFenceData?ID={ID}&type={type}&planName={planName}&maxHeight={maxHeight}&wallType={wallType}&pointArr={pointArr}&minimumHeights={minimumHeights}&speed={speed}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddFenceData(int ID, string type, string planName, string maxHeight, string wallType,string pointArr, string minimumHeights, string speed);

        /// <summary>
        /// ID is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteFenceData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteFenceData(int ID);

        /// <summary>
        /// The GET form passes config in the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "editGlobalConfig?client={client}&config={config}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditGlobalConfig(string client, string config);

        /// <summary>
        /// Same editGlobalConfig path as the GET form. POST selects this one, client still comes
        /// from the query, and the body stream carries the config.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "editGlobalConfig?client={client}", ResponseFormat = WebMessageFormat.Json,Method="POST")]
        System.ServiceModel.Channels.Message EditGlobalConfigPost(string client, Stream stream);

        /// <summary>
        /// saveSingle is a bool converted from the query text, so non-Boolean text fails before the
        /// call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SaveCollectAllData?saveSingle={saveSingle}&materialGroupField={materialGroupField}&diameterGroupField={diameterGroupField}&ageGroupField={ageGroupField}&statisticField={statisticField}&statisticType={statisticType}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SaveCollectAllData(bool saveSingle, string materialGroupField, string diameterGroupField, string ageGroupField, string statisticField, string statisticType);

        /// <summary>
        /// Only the bool saveSingle.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SaveCollectData?saveSingle={saveSingle}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SaveCollectData(bool saveSingle);

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getCollectData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCollectData();

        /// <summary>
        /// startTime and endTime strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "equipmentCollect?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect(string startTime, string endTime);

        /// <summary>
        /// areaId plus a time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailyTrendData?areaId={areaId}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDailyTrendData(string areaId, string startTime, string endTime);

        /// <summary>
        /// Same three keys as GetDailyTrendData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getNightMinFlowData?areaId={areaId}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetNightMinFlowData(string areaId, string startTime, string endTime);

        /// <summary>
        /// 流量历史数据
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowHistoryData?areaId={areaId}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFlowHistoryData(string areaId, string startTime, string endTime);

        #region 管线溯源
        /// <summary>
        /// Five string keys, with layerId kept as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPipeLineSorce?mapServerName={mapServerName}&layerId={layerId}&sorces={sorces}&staType={staType}&staField={staField}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPipeLineSorce(string mapServerName, string layerId, string sorces, string staType, string staField);
        #endregion

        #region 房产二次供水
        /// <summary>
        /// Five string keys. featrueId binds from the key spelled the same way.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetFeatures?layerName={layerName}&floorNo={floorNo}&name={name}&featrueId={featrueId}&buildNo={buildNo}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFeatures(string layerName, string floorNo, string name, string featrueId, string buildNo);

        #region 压力监测分析功能

        /// <summary>
        /// layerName only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPipePressure?layerName={layerName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPipePressure(string layerName);
        #endregion

        #endregion
        #endregion

        #region 燃气系统资料 
        #region 供应商
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSupplierList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSupplierList();

        /// <summary>
        /// Ten string keys, with upFileList as a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditSupplier?ID={ID}&name={name}&gasType={gasType}&inAndOut={inAndOut}&remark={remark}&director={director}&phone={phone}&gasPipe={gasPipe}&gasline={gasline}&upFileList={upFileList}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditSupplier(string ID, string name, string gasType, string inAndOut, string remark, string director, string phone, string gasPipe, string gasline, string upFileList);

        /// <summary>
        /// ID is a string here.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSupplier?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteSupplier(string ID);
        #endregion

        #region 大用户
        /// <summary>
        /// type only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLargeUserList?type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetLargeUserList(string type);

        /// <summary>
        /// Twenty-two string keys bound by name across two signature lines. Dates such as openDate
        /// stay unparsed.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditLargeUser?type={type}&ID={ID}&userNo={userNo}&contractNo={contractNo}&openVolume={openVolume}&flowMeterNo={flowMeterNo}&userName={userName}&userType={userType}&listNo={listNo}&gasType={gasType}&contacts={contacts}&phone={phone}&wechart={wechart}&address={address}&openDate={openDate}&transferDate={transferDate}&cancelDate={cancelDate}&area={area}&gisConnect={gisConnect}&upFileList={upFileList}&heatStation={heatStation}&useLine={useLine}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditLargeUser(string type, string ID, string userNo, string contractNo, string openVolume, string flowMeterNo, string userName, string userType, 
            string listNo, string gasType, string contacts, string phone, string wechart, string address, string openDate, string transferDate, string cancelDate, string area, string gisConnect, string upFileList, string heatStation, string useLine);

        /// <summary>
        /// type and ID strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteLargeUser?type={type}&ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteLargeUser(string type, string ID);
        #endregion

        #region 平衡气量预测表

        /// <summary>
        /// startTime and endTime strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWeeklyPredictGasPlan?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWeeklyPredictGasPlan(string startTime, string endTime);

        /// <summary>
        /// Sixteen string keys, where each dayN plan value arrives as text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditWeeklyPredictGasPlan?ID={ID}&yesterdaySupply={yesterdaySupply}&yesterdayInlet={yesterdayInlet}&fillingTime={fillingTime}&fillingMan={fillingMan}&todayPlan={todayPlan}&day1Plan={day1Plan}&day2Plan={day2Plan}&day3Plan={day3Plan}&day4Plan={day4Plan}&day5Plan={day5Plan}&day6Plan={day6Plan}&readme={readme}&yesterdayStoCNG={yesterdayStoCNG}&yesterdayStoLNG={yesterdayStoLNG}&yesterdayStoPIPE={yesterdayStoPIPE}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditWeeklyPredictGasPlan(string ID, string yesterdaySupply, string yesterdayInlet, string fillingTime, string fillingMan, string todayPlan, string day1Plan, string day2Plan, string day3Plan, string day4Plan, string day5Plan, string day6Plan, string readme, string yesterdayStoCNG, string yesterdayStoLNG, string yesterdayStoPIPE);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteWeeklyPredictGasPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteWeeklyPredictGasPlan(string ID);
        #endregion

        #region 每日燃气入库量统计表

        /// <summary>
        /// Date range strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDailyInLet?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDailyInLet(string startTime, string endTime);

        /// <summary>
        /// datas carries the whole list as one query value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditDailyInLetList?datas={datas}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditDailyInLetList(string datas);

        /// <summary>
        /// Eight string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditDailyInLet?ID={ID}&supplierID={supplierID}&fillingTime={fillingTime}&fillingMan={fillingMan}&yesterdayInlet={yesterdayInlet}&tomorrowReply={tomorrowReply}&gasType={gasType}&readme={readme}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditDailyInLet(string ID, string supplierID, string fillingTime, string fillingMan, string yesterdayInlet, string tomorrowReply, string gasType, string readme);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteDailyInLet?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteDailyInLet(string ID);
        #endregion

        #region 供应商年度调度计划表
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSuppilerPlanList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSuppilerPlanList();

        /// <summary>
        /// Eighteen string keys, one per month plus header fields.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditSuppilerPlan?ID={ID}&supplierID={supplierID}&fillingTime={fillingTime}&fillingManID={fillingManID}&annualPlan={annualPlan}&readme={readme}&january={january}&february={february}&march={march}&april={april}&may={may}&june={june}&july={july}&august={august}&september={september}&october={october}&november={november}&december={december}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditSuppilerPlan(string ID, string supplierID, string fillingTime, string fillingManID, string annualPlan, string readme, string january, string february, string march, string april, string may, string june, string july, string august, string september, string october, string november, string december);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSuppilerPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteSuppilerPlan(string ID);
        #endregion

        #region 大用户年度调度计划表
        /// <summary>
        /// type only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLargeUserPlanReport?type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetLargeUserPlanReport(string type);

        /// <summary>
        /// Twenty string keys: type and ID, the LargeCustomerID link, twelve monthly values and
        /// upFileList.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditLargeUserPlanReport?type={type}&ID={ID}&LargeCustomerID={LargeCustomerID}&fillingTime={fillingTime}&fillingManID={fillingManID}&annualPlan={annualPlan}&readme={readme}&january={january}&february={february}&march={march}&april={april}&may={may}&june={june}&july={july}&august={august}&september={september}&october={october}&november={november}&december={december}&upFileList={upFileList}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditLargeUserPlanReport(string type, string ID, string LargeCustomerID, string fillingTime, string fillingManID, string annualPlan, string readme, string january, string february, string march, string april, string may, string june, string july, string august, string september, string october, string november, string december, string upFileList);

        /// <summary>
        /// type and ID strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteLargeUserPlanReport?type={type}&ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteLargeUserPlanReport(string type, string ID);

        #endregion

        #region 大用户每日用量统计表
        /// <summary>
        /// Twelve string keys. useGasVolume and endMark stay text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateLargeGas?type={type}&ID={ID}&userNo={userNo}&meterNo={meterNo}&readTime={readTime}&reader={reader}&endMark={endMark}&shouldCharge={shouldCharge}&userName={userName}&heatStation={heatStation}&useGasVolume={useGasVolume}&useLine={useLine}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateLargeGas(string type, string ID, string userNo, string meterNo, string readTime, string reader, string endMark, string shouldCharge, string userName, string heatStation, string useGasVolume, string useLine);

        /// <summary>
        /// type, the date range and query, all strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLargeGasList?type={type}&startTime={startTime}&endTime={endTime}&query={query}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetLargeGasList(string type, string startTime, string endTime, string query);
        #endregion


        #region 抢险节先关系统
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEmergencyResourcesList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyResourcesList();

        /// <summary>
        /// Eight string keys. quantity is a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditEmergencyResources?ID={ID}&name={name}&firstLevel={firstLevel}&secondaryLevel={secondaryLevel}&quantity={quantity}&site={site}&director={director}&phone={phone}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyResources(string ID, string name, string firstLevel, string secondaryLevel, string quantity, string site, string director, string phone);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteEmergencyResources?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyResources(string ID);
        #endregion

        #region 燃气文件上传
        /// <summary>
        /// Parameterless, and the route matches the method's own spelling.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetFlieList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFlieList();

        /// <summary>
        /// Nine string keys. Editor is capitalized as in the template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditFlie?ID={ID}&name={name}&type={type}&summary={summary}&enclosureUrl={enclosureUrl}&remark={remark}&editTime={editTime}&Editor={Editor}&fileId={fileId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditFlie(string ID, string name, string type, string summary, string enclosureUrl, string remark, string editTime, string Editor,string fileId);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteFlie?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteFlie(string ID);
        #endregion

        #region 应急队伍
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEmergencyResponseTeamList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyResponseTeamList();

        /// <summary>
        /// members arrives as a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditEmergencyResponseTeam?ID={ID}&name={name}&content={content}&leader={leader}&phone={phone}&members={members}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyResponseTeam(string ID, string name, string content, string leader, string phone, string members);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteEmergencyResponseTeam?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyResponseTeam(string ID);
        #endregion

        #region 演练计划

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEmergencyDrillPlanList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyDrillPlanList();

        /// <summary>
        /// Eleven string keys. drillsOrNot is text, not a bool.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditEmergencyDrillPlan?ID={ID}&name={name}&purpose={purpose}&principle={principle}&requirement={requirement}&planCategory={planCategory}&department={department}&drillType={drillType}&drillTime={drillTime}&remarks={remarks}&drillsOrNot={drillsOrNot}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyDrillPlan(string ID, string name, string purpose, string principle, string requirement, string planCategory, string department, string drillType, string drillTime, string remarks, string drillsOrNot);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteEmergencyDrillPlan?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyDrillPlan(string ID);
        #endregion

        #region 演练流程

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEmergencyDrillPlanNameList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyDrillPlanNameList();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEmergencyDrillProcessList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEmergencyDrillProcessList();

        /// <summary>
        /// Nine string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditEmergencyDrillProcess?ID={ID}&name={name}&principle={principle}&alarmDisposal={alarmDisposal}&consoleDisposal={consoleDisposal}&emergencyResources={emergencyResources}&headquartersDisposal={headquartersDisposal}&emergencyManagement={emergencyManagement}&end={end}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditEmergencyDrillProcess(string ID, string name, string principle, string alarmDisposal, string consoleDisposal, string emergencyResources, string headquartersDisposal, string emergencyManagement, string end);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteEmergencyDrillProcess?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteEmergencyDrillProcess(string ID);
        #endregion

        #region 抢险总结

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDrillSummaryList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDrillSummaryList();

        /// <summary>
        /// Fourteen string keys, where each duration value is text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditDrillSummary?ID={ID}&name={name}&alarmResults={alarmResults}&alarmDuration={alarmDuration}&consoleResults={consoleResults}&consoleDuration={consoleDuration}&usage={usage}&confirmationDuration={confirmationDuration}&headquartersResults={headquartersResults}&headquartersDuration={headquartersDuration}&responseResults={responseResults}&responseDuration={responseDuration}&disposalResults={disposalResults}&disposalDuration={disposalDuration}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditDrillSummary(string ID, string name, string alarmResults, string alarmDuration, string consoleResults, string consoleDuration, string usage, string confirmationDuration, string headquartersResults, string headquartersDuration, string responseResults, string responseDuration, string disposalResults, string disposalDuration);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteDrillSummary?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteDrillSummary(string ID);
        #endregion

        #region 整改措施
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetImprovementMeasuresList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetImprovementMeasuresList();

        /// <summary>
        /// Seven string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditImprovementMeasures?ID={ID}&name={name}&alarmOptimization={alarmOptimization}&consoleOptimization={consoleOptimization}&resourceOptimization={resourceOptimization}&headquartersOptimization={headquartersOptimization}&responseOptimization={responseOptimization}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditImprovementMeasures(string ID, string name, string alarmOptimization, string consoleOptimization, string resourceOptimization, string headquartersOptimization, string responseOptimization);

        /// <summary>
        /// ID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteImprovementMeasures?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteImprovementMeasures(string ID);
        #endregion
        #endregion

        #region 研判分析

        /// <summary>
        /// type only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetEventTableName?type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEventTableName(string type);

        /// <summary>
        /// gasLine plus a time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetChargeSystem?gasLine={gasLine}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetChargeSystem(string gasLine, string startTime, string endTime);

        /// <summary>
        /// Same three keys as GetChargeSystem.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHandoverSystem?gasLine={gasLine}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHandoverSystem(string gasLine, string startTime, string endTime);

        /// <summary>
        /// Same three keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHeatSystem?gasLine={gasLine}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHeatSystem(string gasLine, string startTime, string endTime);

        /// <summary>
        /// Same three keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetTotalGas?gasLine={gasLine}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTotalGas(string gasLine, string startTime, string endTime);

        /// <summary>
        /// ID is an int here, unlike the string IDs of the gas CRUD routes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelLargeUserInfo?ID={ID}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DelLargeUserInfo(int ID, string type);

        #endregion

        #region 供排水统计分析系统
        #region 数据源管理自动数据更新  GetCaliber获取口径数据 ; GetStatistics获取统计数据 ; GetQualityControl获取质量控制数据 ; GetStandard获取标准数据 ; GetValidation获取校核数据
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaliber", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCaliber();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStatistics", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetStatistics();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetQualityControl", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetQualityControl();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStandard", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetStandard();

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetValidation", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetValidation();
        #endregion
        #endregion

        #region 供水综合业务
        #region 获取供水监测
        /// <summary>
        /// areaName under the RenmeVexBi/ prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetWaterSupplyBaseInfo?areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterSupplyBaseInfo(string areaName);

        /// <summary>
        /// areaName only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetHydrantTotalData?areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHydrantTotalData(string areaName);

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/UpdateWaterSupplyBaseInfo", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateWaterSupplyBaseInfo();

        #endregion

        #region 供水抢修抢险
        /// <summary>
        /// year and month strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetWaterSupplySurvey?areaName={areaName}&year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterSupplySurvey(string areaName, string year, string month);

        /// <summary>
        /// areaName, year and type.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetHydrantRepairData?areaName={areaName}&year={year}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHydrantRepairData(string areaName, string year, string type);

        /// <summary>
        /// startTime and endTime.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetProjectCustodyTotalData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetProjectCustodyTotalData(string startTime, string endTime);
        
        #endregion

        #region 设备维保
        /// <summary>
        /// areaName only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetValveTotalData?areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetValveTotalData(string areaName);

        /// <summary>
        /// Same three keys as GetHydrantRepairData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetValveRepairData?areaName={areaName}&year={year}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetValveRepairData(string areaName, string year, string type);
        #endregion

        #region 管线运营
        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetGISPipeOverview", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGISPipeOverview();

        /// <summary>
        /// The keys are fisrtTime and secondTime, spelled exactly as the parameters.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetRepairCaseTotal?area={area}&type={type}&fisrtTime={fisrtTime}&secondTime={secondTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRepairCaseTotal(string area, string type, string fisrtTime, string secondTime);

        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetRepairCaseTotalOfHiddenLeak?area={area}&startTime={startTime}&endTime={endTime}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetRepairCaseTotalOfHiddenLeak(string area, string startTime, string endTime, string type);

        /// <summary>
        /// area plus a time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetPartPipeNetworkTotal?area={area}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPartPipeNetworkTotal(string area, string startTime, string endTime);

        /// <summary>
        /// year and month strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetHotlineDataTotal?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHotlineDataTotal(string year, string month);

        /// <summary>
        /// firstYear and secondYear strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetHotlineContrastData?caseType={caseType}&firstYear={firstYear}&secondYear={secondYear}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHotlineContrastData(string caseType, string firstYear, string secondYear);

        /// <summary>
        /// Parameterless.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/GetHotlineType", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetHotlineType();

        /// <summary>
        /// Eight string keys and the bool isBaoFei. isBaoFei is converted from the query, so
        /// non-Boolean text fails before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVexBi/Statistics?areaName={areaName}&gfld={gfld}&sfld={sfld}&stype={stype}&sections={sections}&layerName={layerName}&where={where}&encryption={encryption}&isBaoFei={isBaoFei}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Statistics(string areaName, string gfld, string sfld, string stype, string sections,
         string layerName, string where, string encryption, bool isBaoFei);

       

        /// <summary>
        /// Uses the RenmeVex/ prefix, not RenmeVexBi/.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetLeakAnalysisData", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetLeakAnalysisData();

        /// <summary>
        /// lineCode only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "RenmeVex/GetLeakDetailData?lineCode={lineCode}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetLeakDetailData(string lineCode);
        #endregion

        #endregion
       
        #region 供水企业经营驾驶舱相关

        #region 供水企业
        /// <summary>
        /// date only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterSaleData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterSaleData(string date);
        /// <summary>
        /// type plus a date range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterRateData?type={type}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterRateData(string type, string startDate, string endDate);
        /// <summary>
        /// Same three keys as GetWaterRateData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterVolumeData?type={type}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterVolumeData(string type, string startDate, string endDate);
        /// <summary>
        /// Same three keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterReadData?type={type}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterReadData(string type, string startDate, string endDate);
        /// <summary>
        /// Same three keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterBusinessData?type={type}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterBusinessData(string type, string startDate, string endDate);
        /// <summary>
        /// Default POST, with the record read from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateInvestInfo", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateInvestInfo(Stream stream);
        /// <summary>
        /// id is an int.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteInvestInfo?id={id}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteInvestInfo(int id);
        /// <summary>
        /// startTime and endTime strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetInvestInfo?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetInvestInfo(string startTime, string endTime);
        #endregion

        #region 燃气企业接口
        // 获取公司列表
        [OperationContract]
        [WebGet(UriTemplate = "getCompanyList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCompanyList();

        // 某公司年度购气入销情况表 GetGasVolume getCompanyList
        [OperationContract]
        [WebGet(UriTemplate = "getGasVolumeAndIncome?date={date}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasVolumeAndIncome(string date);

        // 某公司月度用销气情况图 GetGasVolumeMonth
        [OperationContract]
        [WebGet(UriTemplate = "getGasVolume?company={company}&nature={nature}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasVolume(string company, string nature);

        // 年度入销存信息表
        [OperationContract]
        [WebGet(UriTemplate = "getGasAlarmInfos?year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasAlarmInfos(string year);

        // 年度用气性质占比
        [OperationContract]
        [WebGet(UriTemplate = "getGasNatureProportion?year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasNatureProportion(string year);

        // 水表类型
        [OperationContract]
        [WebGet(UriTemplate = "getWaterNatureType", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetWaterNatureType();

        // 用气性质
        [OperationContract]
        [WebGet(UriTemplate = "getNewUsers?time={time}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetNewUsers(string time);

        // 现有数据导入
        [OperationContract]
        [WebInvoke(UriTemplate = "importByExcel?tableName={tableName}",ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ImportByExcel(System.IO.Stream stream,string tableName);

        #endregion
        #endregion

        #region 用户检管检查

        #region 燃气企业接口
        /// <summary>
        /// year and month strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByMonth?year={year}&month={month}",ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByMonth(string year, string month);

        #endregion
        
        // 获取已销售未抄表信息
        [OperationContract]
        [WebGet(UriTemplate = "GetGasChargeData?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasChargeData(string startDate, string endDate, string departName);


        // 用户检管检查 GetGasSupplyRateByYear GetVillage
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByYear?year={year}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByYear(string year, string departName);

        /// <summary>
        /// year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByKhlx?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByKhlx(string year, string month);

        /// <summary>
        /// startDate and endDate.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByKhlxAndDate?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByKhlxAndDate(string startDate, string endDate);

        /// <summary>
        /// year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasUserNumberByKhlx?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasUserNumberByKhlx(string year, string month);

        /// <summary>
        /// year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserCount?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetUserCount(string year, string month);
        #endregion

        #region 天然气 GetGasByKhlxAndFgs GetGasVisit
        /// <summary>
        /// year and month.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasByKhlxAndFgs?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasByKhlxAndFgs(string year, string month);

        /// <summary>
        /// tableName and dlId strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasNameList?tableName={tableName}&dlId={dlId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasNameList(string tableName, string dlId);

        /// <summary>
        /// data carries the whole record in the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditGasData?tableName={tableName}&data={data}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditGasData(string tableName, string data);

        /// <summary>
        /// tableName plus a date range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasList?tableName={tableName}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasList(string tableName, string startDate, string endDate);
        #endregion

        #region 昼检夜查
        //用户处
        [OperationContract]
        [WebGet(UriTemplate = "GetPdsAreaList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPdsAreaList();

        /// <summary>
        /// hasArea is a string, not a bool.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetVillageList?departName={departName}&community={community}&hasArea={hasArea}&date={date}&reader={reader}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetVillageList(string departName, string community,string hasArea,string date,string reader);

        /// <summary>
        /// ID and area strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditVillageArea?ID={ID}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditVillageArea(string ID,string area);

        /// <summary>
        /// Six string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSecurityCheck?departName={departName}&community={community}&checkStartDate={checkStartDate}&checkEndDate={checkEndDate}&cust_type={cust_type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSecurityCheck(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name);

        /// <summary>
        /// Same six keys as GetSecurityCheck.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSecurityCheckByMonth?departName={departName}&community={community}&checkStartDate={checkStartDate}&checkEndDate={checkEndDate}&cust_type={cust_type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSecurityCheckByMonth(string departName, string community, string checkStartDate, string checkEndDate, string cust_type,string name);

        /// <summary>
        /// checkYear only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSecurityCheckByYear?checkYear={checkYear}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSecurityCheckByYear(string checkYear);

        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserData?departName={departName}&community={community}&cust_type={cust_type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetUserData(string departName, string community, string cust_type, string name);
        
        /// <summary>
        /// Six string keys, with type replacing name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetReadAndSecurityCheckData?departName={departName}&community={community}&checkStartDate={checkStartDate}&checkEndDate={checkEndDate}&cust_type={cust_type}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetReadAndSecurityCheckData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string type);


        /// <summary>
        /// Same six keys as GetSecurityCheck.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasUseData?departName={departName}&community={community}&checkStartDate={checkStartDate}&checkEndDate={checkEndDate}&cust_type={cust_type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasUseData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name);

        /// <summary>
        /// Same six keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetReadDataByMonth?departName={departName}&community={community}&checkStartDate={checkStartDate}&checkEndDate={checkEndDate}&cust_type={cust_type}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetReadDataByMonth(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name);

        /// <summary>
        /// Date range only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasChargeDataByMonth?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasChargeDataByMonth(string startDate, string endDate);


        /// <summary>
        /// year only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasDataByMonth?year={year}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasDataByMonth(string year);

        /// <summary>
        /// Date range and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetReadDataByArea?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetReadDataByArea(string startDate, string endDate, string departName);

        /// <summary>
        /// Date range only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasDataByArea?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasDataByArea(string startDate, string endDate);

        /// <summary>
        /// departName only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetUseCount?departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetUseCount(string departName);

        /// <summary>
        /// Date range and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasUse?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasUse(string startDate, string endDate,string departName);
        #endregion

        #region 昼夜检查移动端
        // 根据小区名称查用户检管数据
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmUserData?area={area}&community={community}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAlarmUserData(string area,string community);
        #endregion
        #region 安检抄表
        /// <summary>
        /// year and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByYear2?year={year}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByYear2(string year, string departName);

        /// <summary>
        /// year and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasQlData?year={year}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasQlData(string year, string departName);

        /// <summary>
        /// year, month and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasSupplyRateByMonth2?year={year}&month={month}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasSupplyRateByMonth2(string year, string month, string departName);

        #endregion
    
        #region 液化气接口
        /// <summary>
        /// Date range only.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetTrafficData?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTrafficData(string startDate,string endDate);
        #endregion

        #region 大用户主题
        // 计划气量和实际用气量差异//GetDaBiaoYongQiLiang
        [OperationContract]
        [WebGet(UriTemplate = "GetJmLargeGasData?year={year}&month={month}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetJmLargeGasData(string year,string month,string type);
        #endregion


        #region 全局主题 GetKhlPieData 获取客户量饼图 GetGasAlarmInfo 获取月安全生产情况 GetGoumaiYqLines 获取月购买量 GetYongqiLines 获取月用量 GetWeixiuZhuangxi 维修拆装 GetGasChargeDataNew 收费额度 GetGasUseByYear同比
        /// <summary>
        /// Date range and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasChargeDataNew?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasChargeDataNew(string startDate, string endDate, string departName);

        /// <summary>
        /// year and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasUseByYear?year={year}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasUseByYear(string year, string departName);

        /// <summary>
        /// Four string keys.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCaseManageNum?startDate={startDate}&endDate={endDate}&flowName={flowName}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCaseManageNum(string startDate, string endDate, string flowName, string departName);
        #endregion

        #region 供气企业查询计量表
        /// <summary>
        /// type and station.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasmeterData?type={type}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasmeterData(string type,string station);
        #endregion

        #region 燃气公司报告 时间轴，月报告
        //获取供气，用户，交换数据
        [OperationContract]
        [WebGet(UriTemplate = "GetGasUseReportData?year={year}&month={month}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetGasUseReportData(string year, string month, string departName);

        //获取scda供水量数据
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaSupplyData?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetScadaSupplyData(string startDate, string endDate);
        #endregion

        #region 燃气计量水厂日报销售情况表  GetCisNumByType GetworkNumByStaion
        //获取分类型用气数
        [OperationContract]
        [WebGet(UriTemplate = "GetCisNumByType?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCisNumByType(string startDate, string endDate, string departName);

        //获取营业所数据
        [OperationContract]
        [WebGet(UriTemplate = "GetworkNumByStaion?startDate={startDate}&endDate={endDate}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetworkNumByStaion(string startDate, string endDate,string station);
        #endregion

        #region 主题分析 GetCisCount
        /// <summary>
        /// Date range and station.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCisCount?startDate={startDate}&endDate={endDate}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCisCount(string startDate, string endDate, string station);
        #endregion

        #region 搜索接口
        // 用户搜索
        [OperationContract]
        [WebGet(UriTemplate = "GetCYUserGasUseData?userID={userID}&dpid={dpid}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCYUserGasUseData(string userID, string dpid, string startTime, string endTime);
         
        // 安检
        [OperationContract]
        [WebGet(UriTemplate = "GetAJData?startDate={startDate}&endDate={endDate}&user_type={user_type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAJData(string startDate, string endDate,string user_type);
         
        #endregion

        #region 超表户数统计
        /// <summary>
        /// Date range and departName.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetCBHS?startDate={startDate}&endDate={endDate}&departName={departName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetCBHS(string startDate, string endDate, string departName);
        #endregion

    }
}
