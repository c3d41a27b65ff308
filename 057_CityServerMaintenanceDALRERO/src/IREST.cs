/*
 * Declares the web contract for case-management queries and updates, exposed as GET endpoints
 * under the CaseManage/ path that return JSON. Callers pass every value in the query string. The
 * framework binds each placeholder in a UriTemplate to the method parameter of the same name, then
 * calls the implementing service. Paging values (pageSize, pageIndex), sort settings and date
 * ranges arrive as strings, so any conversion or validation falls to the implementation. Results
 * come back wrapped in Results<T> or Status from the imported CityServer.Lawer namespace, letting
 * clients read each reply through one common wrapper.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
//using Peldavia.Case.Manage;
//using Peldavia.Case.Flow;
//using Peldavia.Case.ObjectModel;
using CityServer.Lawer;

namespace CityServer.Maintenance.DALRERO
{
    /// <summary>
    /// The Namespace on ServiceContract sets the contract's namespace, not the URL path; each route
    /// comes only from its own WebInvoke UriTemplate, resolved against the address the service is
    /// hosted at. Only members marked OperationContract become endpoints, and every one here is.
    /// All are bound to GET, so they can be called from a browser or a plain HTTP client with no
    /// request body. All but updateNoticeState take only string parameters, so the implementation
    /// receives query values as raw text. The order of query placeholders in a template need not
    /// match the parameter order, because binding is by name. Renaming a parameter without changing
    /// its placeholder, or the reverse, breaks that binding. Changing a template or a method name
    /// changes what clients must call.
    /// </summary>
    [ServiceContract(Namespace = "http://www.civ.example/civ")]
    public interface IREST
    {
        #region
        
        /// <summary>
        /// A fixed route with no parameters, useful for checking that the service is reachable and
        /// answering. The response uses WebMessageFormat.Json with the default bare body style, so
        /// the returned string is written as a single JSON string literal, for example ok becomes
        /// "ok" with quotes. The later operations follow the same pattern with query-string
        /// parameters. Their results are wrapped in Results&lt;T&gt;, where T varies per operation,
        /// such as LogSuperModel, GualityControlModel, UserInfo, MeterHookModel, MeterUserModel or
        /// plain string. updateNoticeState instead returns Status and takes int parameters, which
        /// the framework must parse from the query text before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        ///  提供流程名称、节点名称、用户名称两种索引方式，获取流程活动ID和用戶ID
        /// </summary>
        /// <param name="flowName">流程名称，传入的是流程标识的json字符串</param>
        /// <param name="nodeName">节点名称，传入的是节点标识的json字符串</param>
        /// <param name="userName">用户名称</param>
        /// <returns>返回json字符串</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getActiveAndUserID?flowName={flowName}&nodeName={nodeName}&userName={userName}", Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Results<string> getActiveAndUserID(string flowName, string nodeName, string userName);

        #region 监理日志信息

        /// <summary>
        /// 获取监理日志信息
        /// </summary> 
        /// <param name="pageIndex">起始索引</param>
        /// <param name="pageSize">每页数量</param> 
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="flowName">报装方式</param>
        /// <param name="projectNo">工程编号</param> 
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截止日期</param>
        /// <param name="logSuper">日志人</param>
        /// <param name="logInfo">日志信息</param>
        /// <returns>返回json字符串</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getLogSuperviseInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&flowName={flowName}&projectNo={projectNo}&dateFrom={dateFrom}&dateTo={dateTo}&logSuper={logSuper}&logInfo={logInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<LogSuperModel> getLogSuperviseInfo(string pageSize, string pageIndex, string sortFields, string direction, string flowName,
            string projectNo, string dateFrom, string dateTo, string logSuper, string logInfo);

        #endregion

        #region 质保操作
        /// <summary>
        /// 质保信息展示
        /// </summary> 
        /// <param name="pageIndex">起始索引</param>
        /// <param name="pageSize">每页数量</param> 
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="flowName">报装方式</param>
        /// <param name="projectNo">工程编号</param> 
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截止日期</param>
        /// <param name="logInfo">质量信息</param>
        /// <returns>返回json字符串</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getGualityControlInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&flowName={flowName}&projectNo={projectNo}&dateFrom={dateFrom}&dateTo={dateTo}&logInfo={logInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<GualityControlModel> getGualityControlInfo(string pageSize, string pageIndex, string sortFields, string direction, string flowName,
          string projectNo, string dateFrom, string dateTo, string logInfo);

        /// <summary>
        /// 删除质量信息
        /// </summary>
        ///  <param name="ID">质量信息ID</param>
        /// <returns>返回json字符串</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/deleteQualityInfo?ID={ID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> deleteQualityInfo(string ID);
        #endregion

        #region 通知
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="userCode">用户登录名</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getUserInfoByUserCode?userCode={userCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UserInfo> getUserInfoByUserCode(string userCode);
        /// <summary>
        /// 修改通知联系状态
        /// </summary>
        /// <param name="id">监理日志ID</param>
        /// <param name="state">联系状态</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/updateNoticeState?id={id}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Status updateNoticeState(int id, int state);
        #endregion
        #region 装拆表查询
        /// <summary>
        /// 查询所有装拆表信息
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">页码索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="ConnectUser">工程单位</param>
        /// <param name="MeterUser">装拆表单位</param>
        /// <param name="MeterSize">表口径</param>
        /// <param name="MeterInfo">批量查询</param>
        /// <param name="ProjectType">工程类型</param>
        /// <returns>查询结果列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getMeterHookInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&ProjectType={ProjectType}&MeterUser={MeterUser}&ConnectUser={ConnectUser}&MeterSize={MeterSize}&MeterInfo={MeterInfo}", Method = "GET"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<MeterHookModel> getMeterHookInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string ProjectType, string MeterUser,
          string ConnectUser, string MeterSize, string MeterInfo);

        /// <summary>
        /// 获取用户装拆表基本信息
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">页面位置</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userInfo">用户信息</param>
        /// <param name="isHook">是否查询安装信息</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getMeterHookUserInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&userInfo={userInfo}&isHook={isHook}", Method = "GET"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<MeterUserModel> getMeterHookUserInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string userInfo, string isHook);


        /// <summary>
        /// 获取用户装表安装信息
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">页面位置</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="caseNo">工程编号</param>
        /// <param name="userMeterInfo">用户装表安装信息</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getUserMeterInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&caseNo={caseNo}&userMeterInfo={userMeterInfo}", Method = "GET"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<MeterUserModel> getUserMeterInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo);
        #endregion
        #region 装拆表回退
        /// <summary>
        /// 批量导入用户编号
        /// </summary>
        /// <param name="caseNo">工程编号</param>
        /// <param name="filePath">导入文件路径</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/ImportUserInfo?caseNo={caseNo}&filePath={filePath}", Method = "GET"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<string> ImportUserInfo(string caseNo, string filePath);
        /// <summary>
        /// 查询需要回退的用户信息
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">当前页面位置</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="caseNo">工程编号</param>
        /// <param name="userMeterInfo">装拆表单位名称</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getBackUserMeterInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&caseNo={caseNo}&userMeterInfo={userMeterInfo}", Method = "GET"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<MeterUserModel> getBackUserMeterInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo);
        /// <summary>
        /// 用户信息回退
        /// </summary>
        /// <param name="ID">用户ID</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/BackUserMeter?ID={ID}", Method = "GET"
           , ResponseFormat = WebMessageFormat.Json)]
        Results<string> BackUserMeter(string ID);
        #endregion
        #endregion
    }
}
