/*
 * Declares the WCF REST contract of the service. Each method is an HTTP endpoint whose UriTemplate
 * binds query-string values to string parameters of the same name, and whose result is serialized
 * as JSON. The monthly report endpoints take the same dateFrom, dateTo and info strings as
 * StaticsOper's two report methods and return either the rows or the path of the exported
 * workbook. Some operations have a POST twin that takes the raw request body as a Stream, which
 * the implementation has to read and parse itself. Results are wrapped in Status or Results<T>, or
 * come back as a plain string.
 */
using CityServer.VALVORIO.DAL;
using CityServer.VALVORIO.JmBusinessLayer;
using CityServer.VALVORIO.Model;
using CityServer.Lawer;
using CityServer.LogManager.COMM;
using MapGIS.WA.BLL;
using Newtonsoft.Json;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Data.SqlTypes;
using System.Data.Odbc;
using TelnoDex;
using CityWorkFlow.FlowObject;
namespace CityServer.VALVORIO
{
    /// <summary>
    /// The namespace qualifies the contract's names in the service metadata, so changing it changes
    /// the contract that clients built against it expect.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisplatform.example/civ")]
    public interface IREST
    {
        #region 接口测试demo
        /// <summary>
        /// WebInvoke with Method "GET" answers GET requests like WebGet does; this endpoint sits at
        /// CaseManage/test and takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "CaseManage/test",
          ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        #region 发送短信  
        //需要使用Uri传参
        [OperationContract]
        [WebGet(UriTemplate = "SendMessage?phonelist={phonelist}&msg={msg}", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessage(string phonelist, string msg);

        //需要使用Request传参
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SendMessage", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessagePost(Stream requestStream);
        #endregion
        #region 项目统计报表

        /// <summary>
        /// Takes the same three query values as the monthly report endpoints, all as strings. A
        /// value left out of the URL arrives as null, and any date parsing is up to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "ProjectReportForm?dateFrom={dateFrom}&dateTo={dateTo}&info={info}",
          ResponseFormat = WebMessageFormat.Json)]
        reportFormModal ProjectReportForm(string dateFrom, string dateTo, string info);

        #endregion
        #region 管网运维月报表统计
        /// <summary>
        /// 获取管网运维部月报表统计
        /// </summary>
        /// <param name="dateFrom">派单时间开始</param>
        /// <param name="dateTo">派单时间结束</param>
        /// <param name="info">上报区域或接收部门-如管网、燃气二队</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "PipesOMSMonthStaticInfo?dateFrom={dateFrom}&dateTo={dateTo}&info={info}",
          ResponseFormat = WebMessageFormat.Json)]
        Results<PipesOMSMonthStaticModal> PipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info);


        /// <summary>
        /// 导出代运维月报表统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "ExportPipesOMSMonthStaticInfo?dateFrom={dateFrom}&dateTo={dateTo}&info={info}",
          ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportPipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info);
        #endregion
        #region 派单的所有部门信息

        /// <summary>
        /// 派单的所有部门信息
        /// </summary>
        /// <param name="userList">1 区域 2 部门, 该参数为空，则直接返回所有区域+部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "JM_GetDepartment?userList={userList}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> JM_GetDepartment(string userList);


        //需要使用Request传参
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "JM_GetDepartment", ResponseFormat = WebMessageFormat.Json)]
        Results<string> JM_GetDepartmentPost(Stream request);

        #endregion
        #region 案件接口

        /// <summary>
        // stationName: 1燃气泄漏和中毒抢险工单流程 2管网运维工作流程 3市政室内电力, 4综合业务流程
        /// </summary>
        /// <param name="pageSize">单页大小</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="sysType">大系统</param>
        /// <param name="eventType">中类"</param>
        /// <param name="businessType">小类</param>
        /// <param name="operType">接警类型，来电反映，领导交办等等</param>
        /// <param name="station">工作站，如管网运维中心</param>
        /// <param name="eventState">事件状态--暂时无用, eventInfo查询事件标题, dateFrom查询事件开始日期，dateTo查询事件结束日期</param> 
        /// <returns>自定义*事件*信息列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&department={department}", 
            ResponseFormat = WebMessageFormat.Json
            )]
        Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,string reporDateFrom, string reporDateTo,string flowName,string flowNodeName,string caseState,string userId,string department);

        #endregion
        #region 燃气二队派单的所有部门信息

        /// <summary>
        /// 燃气二队派单的所有部门信息
        /// </summary>
        /// <param name="flowname">流程名称，疏通抢修报修流程(月报表) 其他  客户投诉报修流程</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "JM_GDZLGetDepartment?flowname={flowname}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> JM_GDZLGetDepartment(string flowname);

        /// <summary>
        /// 重置派单书局和下一节点办理人员
        /// </summary>
        /// <param name="flowname">流程名称</param>
        /// <param name="nodename">节点名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "JM_ResertDepartment?flowname={flowname}&nodename={nodename}",
        ResponseFormat = WebMessageFormat.Json)]
        Status JM_ResertDepartment(string flowname, string nodename);

        #endregion

        #region 更新巡检巡线的时间
        /// <summary>
        /// Fixed path with no query variables; the returned string is serialized as a JSON string
        /// value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePatrolTime", ResponseFormat = WebMessageFormat.Json)]
        string UpdatePatrolTime();
        #endregion

        #region 同步流程设备对应信息
        /// <summary>
        /// WebGet restricts this endpoint to GET. stationID and procedureName arrive as strings
        /// taken from the query string, and a value left out of the URL arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncFlowSensors?stationID={stationID}&procedureName={procedureName}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncFlowSensors(string stationID, string procedureName);

        #endregion
    }
}
