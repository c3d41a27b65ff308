/*
 * Declares the WCF REST contract for the device maintenance service. Each operation maps an HTTP
 * verb and a URI template to a method, and WCF binds every {name} placeholder to the parameter of
 * the same name before calling the implementing class. All replies are JSON. Most operations take
 * their input from the query string; GetTaskList and GetStatusNum also take a path segment, and
 * AddEquipToPlan alone reads a request body. Results come back as plain strings, Results<T>,
 * Status or a bare list, so a client has to parse each shape on its own terms.
 */
using CityServer.SelveLia.Device.DAL;
using CityServer.SelveLia.Device.Model;
using CityServer.Lawer;
using CityServer.Maintenance;
using CityServer.Maintenance.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.SelveLia.Device
{
    /// <summary>
    /// The Namespace here sets the XML namespace of the contract's metadata, so changing it changes
    /// the contract identity that metadata-generated clients expect.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        [OperationContract]
        [WebInvoke(UriTemplate = "SendDataToOA", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string SendDataToOA();

        /// <summary>
        /// Keyed by planNo, while DelEquipToTask below is keyed by taskNo, so the two calls do not
        /// act on the same identifier.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddEquipToTask?planNo={planNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string AddEquipToTask(string planNo);

        [OperationContract]
        [WebInvoke(UriTemplate = "DelEquipToTask?taskNo={taskNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string DelEquipToTask(string taskNo);

        //以上是gis 自动派发作业计划
        //一下是Android 页面 运维模块

        [OperationContract]
        [WebInvoke(UriTemplate = "FixPatrol?planNo={planNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string FixPatrol(string planNo);

        /// <summary>
        /// Every value arrives as a string, and a query variable left out of the request is bound
        /// as null, so the implementation has to cope with any of the four being null.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RepairOper/EditData?equipID={equipID}&equipType={equipType}&eventID={eventID}&tableName={tableName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string EditData(string equipID, string equipType, string eventID, string tableName);

        //以上是维修模块
        //以下是报告模块

        [OperationContract]
        [WebInvoke(UriTemplate = "ReportOper/GetZDHReport?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ZDHReportModal> GetZDHReport(string dateFrom, string dateTo);

        /// <summary>
        /// The contract does not check the format of time, so any text in the query string reaches
        /// the implementation unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportOper/GetZDHSumReport?time={time}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ZDHSumReportModal> GetZDHSumReport(string time);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ReportOper/GetTaskDetailXT?taskId={taskId}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<YHTaskDetailXT> GetTaskDetailXT(string taskId);

        //以上是app部分
        //以下是pc部分
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Maintenance/{uid}/GetTaskList?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&station={station}&createMan={createMan}&department={department}&executor={executor}&cycle={cycle}&status={status}&taskType={taskType}&planId={planId}&orderField={orderField}&isDesc={isDesc}&equipType={equipType}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<YHTaskList> GetTaskList(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string department, string executor, string cycle, string status, string taskType, string planId, string orderField, string isDesc, string equipType);

        /// <summary>
        /// {uid} is a path segment, so Maintenance/42/GetStatusNum?... binds uid to "42". The
        /// filters match GetTaskList's, minus status, planId, orderField and isDesc, so a caller
        /// can send the same filter values to both operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Maintenance/{uid}/GetStatusNum?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&station={station}&createMan={createMan}&department={department}&executor={executor}&cycle={cycle}&taskType={taskType}&equipType={equipType}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<TaskItemState> GetStatusNum(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string department, string executor, string cycle, string taskType, string equipType);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/DelEquipToPlan?id={id}&planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        string DelEquipToPlan(string id, string planId);

        /// <summary>
        /// This is the only POST. planId comes from the query string, and data is the one parameter
        /// not named in the template, so it is read from the request body. With the default bare
        /// body style, the body is the list itself and is not wrapped in an outer element.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/AddEquipToPlan?planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        string AddEquipToPlan(string planId, List<EquipModal> data);

        /// <summary>
        /// Only planId is needed to match the route; if type or searchInfo is left out it arrives
        /// as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetEquipListForPlan?planId={planId}&type={type}&searchInfo={searchInfo}", ResponseFormat = WebMessageFormat.Json)]
        List<EquipModal> GetEquipListForPlan(string planId, string type, string searchInfo);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/UpdateTaskAndPlanPoint", ResponseFormat = WebMessageFormat.Json)]
        string UpdateTaskAndPlanPoint();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/ChangeBusinessType", ResponseFormat = WebMessageFormat.Json)]
        string ChangeBusinessType();

        //以下是巡检部分
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportOper/PatrolTaskForm?year={year}&type={type}&quarter={quarter}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PatrolTaskModal> PatrolTaskForm(string year, string type, int quarter);

        //以下是修改已有的维修数据使得进入到3D viewer中的详细页面
        [OperationContract]
        [WebInvoke(UriTemplate = "RepairDataEdtit",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status RepairDataEdtit();

        [OperationContract]
        [WebInvoke(UriTemplate = "Overview/GetEquipOverviewDept?userId={userId}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetEquipOverviewDept(string userId);

        //以下是dashboard 用于任务页面及左侧三个panel动态数值获取的接口
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEquipTaskNum?year={year}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetEquipTaskNum(string year);

        /// <summary>
        /// Takes the same three inputs as ExportTaskList, so both can be called with identical
        /// query strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEquipTaskList?userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipTaskInfo> GetEquipTaskList(string userID, string dateFrom, string dateTo);

        [OperationContract]
        [WebInvoke(UriTemplate = "ExportTaskList?userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportTaskList(string userID, string dateFrom, string dateTo);

        /// <summary>
        /// pageIndex, pageSize and isDesc are declared as strings, so non-numeric or non-boolean
        /// text does not fail at binding; the implementation receives it as text and has to parse
        /// it. PatrolTaskForm is different: its int quarter is converted by WCF before the call.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEquipTaskListOfState?userID={userID}&state={state}&pageIndex={pageIndex}&pageSize={pageSize}&orderField={orderField}&isDesc={isDesc}&taskSearchKeyword={taskSearchKeyword}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CityServer.Maintenance.Model.Task> GetEquipTaskListOfState(string userID, string state, string pageIndex, string pageSize, string orderField, string isDesc, string taskSearchKeyword, string dateFrom, string dateTo);
    }
}
