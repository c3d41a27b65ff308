/*
 * Declares a WCF REST service contract in which each operation maps an HTTP verb and a UriTemplate
 * onto a method, so every change to a template or a parameter name changes the public URL clients
 * call. Query-string placeholders bind to the string parameters of the same name, and a
 * placeholder missing from a request arrives as null rather than failing the match. Several routes
 * are defined twice, as a GET that takes the query string and a POST that takes the raw request
 * body as a Stream. For those pairs, the dispatcher picks the operation by HTTP method alone, and
 * the POST implementation must read its own body. Operations without a ResponseFormat use the
 * endpoint's configured default, which in WCF is XML unless the endpoint is configured otherwise.
 * The contract namespace set on the ServiceContract attribute becomes part of the service
 * metadata, so changing it breaks clients generated from that metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.GaldaRex
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码和配置文件中的接口名“IREST”。
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public interface IREST
    {
        #region CaseManage
        /// <summary>
        /// Parameterless GET with a fixed path and no query. Because the return type is string and
        /// the response format is JSON, the caller receives a quoted JSON string literal, not a raw
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        #region HotlineOper
        /// <summary>
        /// Shares the HotlineOper route prefix with TestOne and TestTwo even though it sits in a
        /// separate region. Region blocks only group the source code and have no effect on routing.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotlineOper/ReceiveWork", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ReceiveWork();
        #endregion

        #region GisManage
        /// <summary>
        /// All six values come from the query string as plain strings, with no typed parsing at the
        /// binding stage. For example, a request carrying only ID and type binds first, date,
        /// region and remark as null, so the implementation has to handle nulls for every argument.
        /// The date argument is not converted here, so date parsing and validation also happen
        /// downstream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisManage/MessagePush?ID={ID}&first={first}&type={type}&date={date}&region={region}&remark={remark}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status MessagePush(string ID,string first,string type,string date,string region,string remark);
        #endregion

        #region HotlineOper
        /// <summary>
        /// GET with a fixed path and no parameters, returning a JSON-encoded string like the other
        /// HotlineOper test routes. Its URL segment must stay distinct from TestTwo, because
        /// operations sharing the same verb and template cannot both be dispatched.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotlineOper/TestOne", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string TestOne();
        #endregion

        #region HotlineOper
        /// <summary>
        /// The last of the three parameterless HotlineOper GET routes. Keeping it in its own region
        /// block has no effect on the HTTP surface.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotlineOper/TestTwo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string TestTwo();
        #endregion

        #region GisManage
        //规定：官方消息推送
        [OperationContract]
        [WebGet(UriTemplate = "GisManage/SendMessage?userInfos={userInfos}&content={content}", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessage(string userInfos, string content);
        //规定：群众消息推送
        [OperationContract]
        [WebInvoke(UriTemplate = "GisManage/SendMessage", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessagePost(Stream requestStream);
        #endregion


        #region "项目"
        #region EventManage
        /// <summary>
        /// Sixteen query values bind by name as strings, including pageSize and pageIndex. A
        /// non-numeric page value therefore passes binding and must be rejected by the
        /// implementation. The POST operation below uses the same path with only the method
        /// differing, so both must keep that verb distinction; if both used the same verb on this
        /// path, WCF could not choose between them. No ResponseFormat is set, so the output format
        /// follows the endpoint default rather than the JSON format used by the test and GisManage
        /// routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<Model.CaseManageModal.EventItemNew> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        //规定：事件发现页面解决事件数量统计 Post 请求
        /// <summary>
        /// 获取坐席主页事件总览列表
        /// 添加时间：2018-01-12
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方法</param>
        ///  <param name="userID">用户ID</param> 
        ///  <param name="station">坐席号</param>  
        ///  <param name="businessType">事件类型</param>  
        ///  <param name="eventState">事件状态</param> 
        ///  <param name="eventName">事件编号</param>
        ///  <param name="eventInfo">事件信息</param>
        ///  <param name="reportDepart">上报部门</param>
        ///  <param name="reporter">上报人</param>
        ///  <param name="dateFrom">开始日期</param>
        ///  <param name="dateTo">结束日期</param>
        /// <param name="sameStation">是否只显示同坐席号的</param>
        /// <param name="sysType">系统类型：要用到的：12345：区分是那个系统</param>
        /// <returns>返回查询结果</returns> 
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewWithPaging")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<Model.CaseManageModal.EventItemNew> GetEventOverviewWithPagingPost(Stream requestStream);
        #endregion
        #region "CaseManage"
        /// <summary>
        /// The GaldaRex variant filters by department and underDept, while
        /// GetCaseOverviewBoxWithPaging filters by station and dcMan; the two URIs differ only by
        /// that suffix, so renaming either template moves clients onto the other filter set.
        /// </summary>
        [OperationContract] 
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingGaldaRex?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&department={department}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&underDept={underDept}")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<Model.CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPagingGaldaRex(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string department, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string underDept);

        /// <summary>
        /// 获取登录人 业务域内所有的处置部门（用于声明式查询）
        /// </summary> 
        /// <param name="flowName">流程类型名称</param>

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetDepartmentList?flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        List<string> GetDepartmentList(string flowName);
        #endregion
        #region "CaseManage"
        /// <summary>
        /// Twenty query values bind by name, and any omitted one arrives as null. The POST twin
        /// declares this same path, and its parameter documentation lists these same fields, but
        /// its signature takes only a Stream. Any field a POST client sends must therefore be read
        /// from the request body by the implementation, and adding a query parameter here does not
        /// make it available to the POST route.
        /// </summary>
        [OperationContract] 
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&dcMan={dcMan}")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<Model.CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string dcMan);
  
        /// <summary>
        /// 根据条件，获取事件中心 总览列表中的案件，  Post 请求（新）
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方法</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">事件来源</param>
        /// <param name="operType">处置类型</param>
        /// <param name="station">坐席号</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="reporDateFrom">上报开始日期</param>
        /// <param name="reporDateTo">上报截至日期</param>
        /// <param name="flowName">流程类型名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="caseState">业务状态</param>
        /// <param name="userId">用户ID</param>
        /// <param name="dcMan">责任人</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<Model.CaseManageModal.CaseItemNew> GetCaseOverviewBoxWithPagingPost(Stream requestStream);
        #endregion
 
        #region "处置事件和流程信息(表格导出，只导出事件表格)"
  
        /// <summary>
        /// 获取坐席主页工单总览表格信息(全部) 只获取表格导出的，不需要配置文件初始化。
        /// 添加时间：2018-01-12
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方法</param>
        ///  <param name="userID">用户ID</param> 
        ///  <param name="sysType">系统类型：12345：区分是那个系统</param>
        ///  <param name="businessType">事件类型</param>  
        ///  <param name="eventState">事件状态</param> 
        ///  <param name="eventName">事件编号</param>
        ///  <param name="eventInfo">事件信息</param>
        ///  <param name="station">坐席号</param>
        ///  <param name="reportDepart">上报部门</param>
        ///  <param name="reporter">上报人</param>
        ///  <param name="dateFrom">开始日期</param>
        ///  <param name="dateTo">结束日期</param> 
        /// <param name="exludeStates">排除的事件状态</param> 
        /// <param name="area">网格</param>
        /// <param name="timeType">时间查询类型</param>
        /// <returns>返回查询结果</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventBoxInfoByType?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.succeeded)]
        Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);
        #endregion
        
        /// <summary>
        /// 根据条件，获取做考核后的新平台的数据
        /// </summary>
        /// <param name="eventName">上传日期</param>
        /// <param name="eventCode">事件编码</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEventAndCaseInfoByKHBH?eventName={eventName}&eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<Model.CaseInfoList> GetEventAndCaseInfoByKHBH(string eventName, string eventCode);
        #endregion
    }
}
