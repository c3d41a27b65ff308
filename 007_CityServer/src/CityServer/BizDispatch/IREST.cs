/*
 * Declares the WCF REST contract for the event, case, hotline, market and patrol statistics
 * endpoints. Each operation binds an HTTP GET URI template to a method, filling each parameter
 * from the query variable of the same name, and replies as JSON. Results come back either wrapped
 * in Results<T> around the model classes (YearData, StationYearData, StatisticData, MonthData, the
 * hotline models) or as a raw Message whose body the implementation builds itself. Lists such as
 * event types, stations and years travel as single comma-separated strings. Routes are grouped
 * under prefixes such as manage/, EventOper/, CaseOper/ and HotLineOper/.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer; 
using CityServer.BizDispatch.Model;

namespace CityServer.BizDispatch {

    ///<summary>
    ///定义任务模块的业务接口
    ///</summary>
    [ServiceContract(Namespace = "http://www.civservice.example/civ")]
    public interface IREST
    {
        /*==================城市发展管控（18件事件）态势总览========================*/
        /// <summary>
        /// 获取各事件的年/月数据统计
        /// </summary>
        /// <param name="eventTypes">事件类型，多个类型由逗号隔开，如果为空则表示查询全部类型</param>
        /// <param name="date">日期，如 2018-2-8</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventViewData?eventTypes={eventTypes}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEventViewData(string eventTypes, string date);

        /// <summary>
        /// 按站点、年月统计数量
        /// </summary>
        /// <param name="station">站点名称</param>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开</param>
        /// <param name="startYear">开始年份，如 2018</param>
        /// <param name="endYear">截至年份，如 2018</param>
        /// <param name="years">年份，如 "2017,2018,2019"</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventYearMonthCount?eventTypes={eventTypes}&station={station}&startYear={startYear}&endYear={endYear}&years={years}", ResponseFormat = WebMessageFormat.Json)]
        Results<YearData> GetEventYearMonthCount(string eventTypes, string station, string startYear, string endYear, string years);

        /// <summary>
        /// 按站点、年月统计数量
        /// </summary>
        /// <param name="station">站点名称列表，多个站点名用逗号分隔</param>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开</param>
        /// <param name="startYear">开始年份，如 2018</param>
        /// <param name="endYear">截至年份，如 2018</param>
        /// <param name="years">年份，如 "2017,2018,2019"</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventStationYearCount?eventTypes={eventTypes}&stations={stations}&startYear={startYear}&endYear={endYear}&years={years}", ResponseFormat = WebMessageFormat.Json)]
        Results<StationYearData> GetEventStationYearCount(string eventTypes, string stations, string startYear, string endYear, string years);

        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开</param>
        /// <param name="startTime">开始时间，如 2018-07-20 08:13:45</param>
        /// <param name="endTime">结束时间，如 2018-07-20 23:13:45</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventList?eventTypes={eventTypes}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventList(string eventTypes, string startTime, string endTime);

        /// <summary>
        /// 按站点、事件类型统计事件数量
        /// </summary>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开，如果为空则表示统计全部事件类型</param>
        /// <param name="stations">业务部门名称列表，多个业务名用逗号分隔</param>
        /// <param name="startTime">开始时间，如 2018-07-20 08:13:45</param>
        /// <param name="endTime">结束时间，如 2018-07-20 23:13:45</param>
        /// <param name="stationField">统计站点字段，上报站点还是处理站点</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventStationCount?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticData> GetEventStationCount(string eventTypes, string stations, string startTime, string endTime, string stationField);

        /// <summary>
        /// 按站点、事件类型统计事件数量
        /// </summary>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开，如果为空则表示统计全部事件类型</param>
        /// <param name="stations">业务部门名称列表，多个业务名用逗号分隔</param>
        /// <param name="startTime">开始时间，如 2018-07-20 08:13:45</param>
        /// <param name="endTime">结束时间，如 2018-07-20 23:13:45</param>
        /// <param name="stationField">统计站点字段，上报站点还是处理站点</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventTypeCount?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticData> GetEventTypeCount(string eventTypes, string stations, string startTime, string endTime, string stationField);

        /// <summary>
        /// 按站点/事件类型统计事件数量
        /// </summary>
        /// <param name="eventTypes">事件类型，多个类型用逗号隔开，如果为空则表示统计全部事件类型</param>
        /// <param name="stations">业务部门名称列表，多个业务名用逗号分隔</param>
        /// <param name="startTime">开始时间，如 2018-07-20 08:13:45</param>
        /// <param name="endTime">结束时间，如 2018-07-20 23:13:45</param>
        /// <param name="stationField">统计站点字段，上报站点还是处理站点</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventCount?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticData> GetEventCount(string eventTypes, string stations, string startTime, string endTime, string stationField);

        /// <summary>
        /// Returns one event type's rows a page at a time as a raw Message, so the implementation
        /// shapes the JSON body itself. pageSize and pageNum are typed int, so WCF's query-string
        /// converter parses them before the call, and a value that cannot be read as an integer is
        /// rejected without reaching the implementation. filterSql, sortFields, direction and
        /// queryFields reach the implementation as plain text, and queryFields and sortFields may
        /// carry comma-separated lists. The template variable names must match the parameter names
        /// exactly, so renaming one side without the other stops the value from binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetOneEventDataWithPaging?eventName={eventName}&station={station}&startTime={startTime}&endTime={endTime}&filterSql={filterSql}&pageSize={pageSize}&pageNum={pageNum}&sortFields={sortFields}&direction={direction}&queryFields={queryFields}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetOneEventDataWithPaging(string eventName, string station, string startTime, string endTime, string filterSql, int pageSize, int pageNum, string sortFields, string direction, string queryFields);

        /// <summary>
        /// 巡检日志数据
        /// </summary>
        /// <param name="caseNo">案卷编号，如果不为空，则查询该案卷的巡检日志，否则查询全部</param>
        /// <param name="logTable">巡检日志表名</param>
        /// <param name="startTime">开始时间，如 2018-07-20 08:13:45</param>
        /// <param name="endTime">结束时间，如 2018-07-20 23:13:45</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetProjectLog?caseNo={caseNo}&logTable={logTable}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetProjectLog(string caseNo, string logTable, string startTime, string endTime);

        /// <summary>
        /// 按照不同事件统计数量
        /// </summary>
        /// <param name="statisticField">按哪个字段统计</param>
        ///  <param name="tableName">表名称</param>
        ///   <param name="startTime">开始时间</param>
        ///    <param name="endTime">结束时间</param>
        ///   <param name="where">附加条件</param>
        ///    <param name="station">站点名称</param>
        /// <returns>符合条件的事件数量</returns>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetEventTypeStatistic?StatisticField={statisticField}&tableName={tableName}&startTime={startTime}&endTime={endTime}&where={where}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventTypeStatisticData> GetEventTypeStatistic(string statisticField, string tableName, string startTime, string endTime, string where, string station);

        /// <summary>
        /// 统计案件数量
        /// </summary>
        /// <param name="stationField">站点名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebGet(UriTemplate = "manage/GetCaseStatistic?stationField={stationField}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticData> GetCaseStatistic(string stationField, string startTime, string endTime);

        /// <summary>
        /// WebInvoke with Method set to GET is served the same way as a WebGet operation. All
        /// fourteen parameters are strings, including pageSize, pageIndex, hasInvalid and
        /// encryption, so turning them into numbers or flags is left to the implementation and WCF
        /// performs no conversion. The reply is a list of string lists inside Results. retrunFields
        /// is spelled the same in the template and in the signature, and that match is what binds
        /// the value, so both must change together. The query variables may appear in any order in
        /// the request URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventOper/GetEventInfo?dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&retrunFields={retrunFields}&pageSize={pageSize}&pageIndex={pageIndex}&area={area}&xyField={xyField}&fields={fields}&fieldValue={fieldValue}&customSql={customSql}&hasInvalid={hasInvalid}&encryption={encryption}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetEventInfo(string dateFrom, string dateTo, string tableName, string retrunFields, string pageSize, string pageIndex, string area, string xyField, string fields, string fieldValue, string customSql, string hasInvalid, string encryption, string station);

        /// <summary>
        /// Has the same shape as GetEventInfo but sits under the CaseOper/ prefix. It drops the
        /// date range, hasInvalid and station and keeps the table, the return fields, paging, area,
        /// the coordinate field, the field and value filter, custom SQL and encryption. As in
        /// GetEventInfo, every parameter is a string, so paging values and flags are parsed by the
        /// implementation rather than by WCF. The result is again a list of string lists wrapped in
        /// Results. The retrunFields spelling has to match between the template and the signature,
        /// or the value does not bind and the implementation receives nothing for it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseOper/GetCaseInfo?tableName={tableName}&retrunFields={retrunFields}&pageSize={pageSize}&pageIndex={pageIndex}&area={area}&xyField={xyField}&fields={fields}&fieldValue={fieldValue}&customSql={customSql}&encryption={encryption}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetCaseInfo(string tableName, string retrunFields, string pageSize, string pageIndex, string area, string xyField, string fields, string fieldValue, string customSql, string encryption);

        /// <summary>
        /// 事件统计
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventOper/GetEventInfoStatis?dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&area={area}&xyField={xyField}&fields={fields}&fieldValue={fieldValue}&customSql={customSql}&encryption={encryption}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthData> GetEventInfoStatis(string dateFrom, string dateTo, string tableName, string area, string xyField, string fields, string fieldValue, string customSql, string encryption);

        /// <summary>
        /// 根据发生时间筛选
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="where">where条件</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLineOper/GetCaseNumByTime?dateFrom={dateFrom}&dateTo={dateTo}&where={where}&notMonth={notMonth}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<HotLineNumByTimeModal> GetCaseNumByTime(string dateFrom, string dateTo, string where, bool notMonth);

        /// <summary>
        /// 根据来电类型进行统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="type">类型</param>
        /// <param name="isMonth">统计日期是否到月</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLineOper/GetCaseNumByType?dateFrom={dateFrom}&dateTo={dateTo}&type={type}&isMonth={isMonth}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<HotLineNumByTypeModal> GetCaseNumByType(string dateFrom, string dateTo, string type,bool isMonth);

        /// <summary>
        /// 根据类型统计 按时间统计办结率超时情况
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="type">类型</param>
        /// <param name="isMonth">统计日期是否到月</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLineOper/GetEfficiencyByType?dateFrom={dateFrom}&dateTo={dateTo}&type={type}&isMonth={isMonth}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
       Results<HotLineEfficiencyModal> GetEfficiencyByType(string dateFrom, string dateTo, string type, bool isMonth);

        /// <summary>
        ///市场停复数 需求总数分析(市场课)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMarketSummaryData?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMarketSummaryData(string dateFrom, string dateTo);

        /// <summary>
        /// 销售收费 需求总数分析(市场课)
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSalesSummaryDataByWaterType?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSalesSummaryDataByWaterType(string dateFrom, string dateTo);


        /// <summary>
        /// 获取指定范围内的工单
        /// </summary>
        /// <param name="eventTypes">事件类型。多个类型用逗号分隔</param>
        /// <param name="stations">站点名集合。多个站点用逗号分隔</param>
        /// <param name="startTime">开始日期。如 2018-08-25 23:59:59</param>
        /// <param name="endTime">结束日期。如 2018-09-15 08:13:45</param>
        /// <param name="stationField">统计站点字段，上报站点还是处理站点</param>
        [OperationContract]
        [WebGet(UriTemplate = "Manage/GetEventStateCountByStation?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEventStateCountByStation(string eventTypes, string stations,
                string startTime, string endTime, string stationField);

        /// <summary>
        /// Takes only a comma-separated list of station names under the PatrolManage/ prefix and
        /// returns a raw Message built by the implementation. No time range is passed, so which
        /// patrollers count as online is decided entirely on the service side from the stations
        /// given. An empty stations value is passed through unchanged, and its meaning is left to
        /// the implementation. This is the only operation in the contract that takes a single
        /// parameter, and like the other Message-returning operations its reply has no declared
        /// model type.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PatrolManage/GetOnlinePatroler?stations={stations}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetOnlinePatroler(string stations);


        /// <summary>
        /// 获取指定范围内的工单
        /// </summary>
        /// <param name="stations">站点名集合。多个站点用逗号分隔</param>
        /// <param name="startTime">开始日期。如 2018-08-25 23:59:59</param>
        /// <param name="endTime">结束日期。如 2018-09-15 08:13:45</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="status">事件状态</param>
        [OperationContract]
        [WebGet(UriTemplate = "EventManage/GetEventCountByType?stations={stations}&startTime={startTime}&endTime={endTime}&eventType={eventType}&status={status}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetEventCountByType(string stations, string startTime, string endTime, string eventType, string status);


    }
}
