/*
 * Declares the WCF web service contract whose operations are exposed as REST endpoints with JSON
 * responses. Each WebInvoke attribute binds an HTTP verb to a URI template. Names in braces are
 * filled from the matching path segment or query-string parameter and converted to the parameter
 * types. As a result, pageIndex and pageSize on GetDataList must be valid integers, while the
 * EventManage routes receive theirs as strings. The LineOper routes take the same parameters as
 * the LineOper data-access methods, and AppendPath reads recordId from the path and path from the
 * request body.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using TelnoDex;
using CityServer.ElraDor.Model;

namespace CityServer.ElraDor
{
    /// <summary>
    /// The namespace sets the XML namespace of the contract in its metadata; it does not change the
    /// routes, which come only from the UriTemplate values. GET routes, including DeleteLine, take
    /// all input from the query string, while the POST routes SaveData and AppendPath expect their
    /// data in the body. Paging in GetDataList applies only when both pageIndex and pageSize are
    /// greater than zero.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-service.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 保存线路规划数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LineOper/SaveData", ResponseFormat = WebMessageFormat.Json)]
        Status SaveData(LineData Data);

        /// <summary>
        /// 根据状态查询线路规划记录
        /// </summary>
        /// <param name="status">记录状态</param>
        /// <param name="pageIndex">当前页数：大于0时需分页</param>
        /// <param name="pageSize">每页记录数：大于0时需分页</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LineOper/GetDataList?status={status}&searchInfo={searchInfo}&time={time}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&isDesc={isDesc}&dateFrom={dateFrom}&dateTo={dateTo}&creater={creater}&executor={executor}", ResponseFormat = WebMessageFormat.Json)]
        Results<LineData> GetDataList(string status, string searchInfo, string time, int pageIndex, int pageSize, string sortFields, string isDesc, string dateFrom, string dateTo, string creater, string executor);

        /// <summary>
        /// 添加path
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LineOper/{recordId}/AppendPath", ResponseFormat = WebMessageFormat.Json)]
        Results<LineData> AppendPath(string path, string recordId);

        /// <summary>
        /// 概要界面检索
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&phone={phone}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string phone);

        /// <summary>
        /// 概要界面检索统计各状态的个数
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}&phone={phone}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation, string phone);

        /// <summary>
        /// 删除多余线路规划记录
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LineOper/DeleteLine?id={id}", ResponseFormat = WebMessageFormat.Json)]
        string DeleteLine(string id);
    }
}
