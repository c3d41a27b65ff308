/*
 * Declares the HTTP routes of a WCF web service for maintenance work: account and equipment
 * records, inspection plans and tasks, per-device and per-department feedback forms, template
 * import and export, QR codes and statistics. Each operation pairs an HTTP verb and a URI template
 * with a method. WCF binds path segments such as {userID} and query variables to the parameters of
 * the same name, and reads any parameter not named in the template from the request body. Every
 * operation serializes its response as JSON. The interface holds no state; the implementing class
 * supplies all behaviour.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using TelnoDex;
using CityServer.Lawer;
//using Peldavia.Robot.Process;
using CityServer.Maintenance.Model;
//using Peldavia.Robot.Maintenance;
using CityServer.Maintenance.Provider;
//using Peldavia.Robot;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Runtime.Serialization.Json;
//using Peldavia.Robot.Common;
using CityServer.Maintenance.Model.maintenanceInfo;
using CityWorkFlow.Entity;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace CityServer.Maintenance
{
    /// <summary>
    /// The Namespace sets the contract's XML namespace, which shows in service metadata and in
    /// XML-serialized messages. It does not appear in the JSON routes below. Template variables
    /// bind by name, not by position. For example, DeviceArrive's template lists deviceId, then
    /// taskId, with userID in the path, and the method declares them in that same order.
    /// GetAllTaskDevices, by contrast, lists deviceSearchKeyword before deviceNo in its query while
    /// the method declares deviceNo first, and both still bind correctly. A query variable the
    /// caller leaves out arrives as null for string parameters. GetAccountList's bool all is
    /// converted from text, so it must be a value such as true or false.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// This route sits under CaseManage rather than Maintenance. Every template is resolved
        /// relative to the service's base address, so the prefix is only part of the literal path.
        /// Because the response format is JSON, the returned string is written as a quoted JSON
        /// string literal, not as raw text. Several later operations return plain string,
        /// List&lt;string&gt; or dictionaries directly, and they follow the same rule, unlike the
        /// Status and Results&lt;T&gt; wrappers most operations use. GetAccountGroupInfo uses one
        /// path for both a GET and a POST, and WCF tells the two apart only by the HTTP method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 账号系统初始化
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/InitSonAccountTable?bizName={bizName}", ResponseFormat = WebMessageFormat.Json)]
        Status InitSonAccountTable(string userID, string bizName);
        /// <summary>
        /// 设备系统搜索条件
        /// </summary>
        /// <param name="sys"></param>
        /// <param name="bizName"></param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetAccountSysTypes?sys={sys}&bizName={bizName}", ResponseFormat = WebMessageFormat.Json)]
        Results<SysItem> GetAccountSysTypes(string sys, string bizName);
        /// <summary>
        /// 账户分组查询Get
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetAccountGroupInfo?sys={sys}", ResponseFormat = WebMessageFormat.Json)]
        Results<GroupItem> GetAccountGroupInfo(string sys);
        /// <summary>
        /// 账号分组查询Post
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/GetAccountGroupInfo", ResponseFormat = WebMessageFormat.Json)]
        Results<GroupItem> GetAccountGroupInfoPost(System.IO.Stream requestStream);
        /// <summary>
        /// 获取账户信息列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/GetAccountList?fault={fault}&sys={sys}&all={all}&startTime={startTime}&endTime={endTime}&startTimeBF={startTimeBF}&endTimeBF={endTimeBF}&status={status}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&fj={fj}&userName={userName}&sortFields={sortFields}&direction={direction}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAccountList(string fault, string sys, bool all, string startTime, string endTime, string startTimeBF, string endTimeBF, string status, string info, AccountParams param, string pageIndex, string pageSize, string fj, string userName, string sortFields, string direction);
        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="idInfos"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/DeleteEquips?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteEquips(List<string> idInfos, string userId);
        /// <summary>
        /// 修改属性人员
        /// </summary>
        /// <param name="idInfos"></param>
        /// <param name="personName"></param>
        /// <param name="userId"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/ChangePerson?personName={personName}&userId={userId}&remark={remark}", ResponseFormat = WebMessageFormat.Json)]
        Status ChangePerson(List<string> idInfos, string personName, string userId, string remark);
        /// <summary>
        /// 修改设备的状态及备注信息
        /// </summary>
        /// <param name="idInfos"></param>
        /// <param name="status"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/ChangeStatus?status={status}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Status ChangeStatus(List<string> idInfos, string status, string userId);
        /// <summary>
        /// 图形标注子账号填写数据，入数据库表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/SaveTableDataInfo?tableName={tableName}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<int> SaveTableDataInfo(string tableName, string userId, FlowNodeMeta data);
        /// <summary>
        /// 修改子账号表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/EditTableData?tableName={tableName}&key={key}&value={value}&id={id}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Results<int> EditTableData(string tableName, string key, string value, string id, string userId, FlowNodeMeta data);
        /// <summary>
        /// 导入物联设备信息表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/ImportCoupling?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Status ImportCoupling(ImportCoupling importCoupling, string userId);

        /// <summary>
        /// 巡检：根据计划创建任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{uid}/CreateTask?planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        Status CreateTask(string uid, string planId);
        /// <summary>
        /// 巡检：自动创建任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/CreateTaskAuto?dispatchTask={dispatchTask}", ResponseFormat = WebMessageFormat.Json)]
        Status CreateTaskAuto(string dispatchTask);
        /// <summary>
        /// 巡检：获取计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{uid}/GetPlanList?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&station={station}&createMan={createMan}&executor={executor}&department={department}", ResponseFormat = WebMessageFormat.Json)]
        Results<YHPlanList> GetPlanList(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string executor, string department);

        /// <summary>
        /// 设备全生命周期
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="emId">设备业务名称下的唯一标识</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetLifeCycleData?bizName={bizName}&emId={emId}", ResponseFormat = WebMessageFormat.Json)]
        Results<LifeCycleModel> GetLifeCycleData(string bizName, string emId);

        //-------------------任务巡检接口start--------------------
        /// <summary>
        /// 根据设备emNo获取设备反馈表单
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceNo">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetDeviceInfo?bizName={bizName}&deviceNo={deviceNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowNodeMeta> GetDeviceInfo(string userID, string bizName, string deviceNo);

        /// <summary>
        /// 根据设备编号获取设备信息及相关任务
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceNo">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetDeviceAndTasks?bizName={bizName}&deviceNo={deviceNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<DeviceTasks> GetDeviceAndTasks(string userID, string bizName, string deviceNo);

        /// <summary>
        /// 根据设备id获取设备信息及相关任务
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceId">设备id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetDeviceAndTasksById?bizName={bizName}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        Results<DeviceTasks> GetDeviceAndTasksById(string userID, string bizName, string deviceId);

        /// <summary>
        /// 根据设备编号获取设备属性信息
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceNo">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetDeviceAttributeInfo?bizName={bizName}&deviceNo={deviceNo}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        Results<KeyValuePair<string, string>> GetDeviceAttributeInfo(string userID, string bizName, string deviceNo, string deviceId);
        /// <summary>
        /// 获取所有任务列表
        /// 状态搜索相应状态的任务信息
        /// </summary>
        /// <param name="taskStatus">任务状态</param>
        /// <param name="searchKeyword">搜索关键字</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetTasks?taskStatus={taskStatus}&searchKeyword={searchKeyword}&startTime={startTime}&endTime={endTime}&pageIndex={pageIndex}&pageSize={pageSize}&orderField={orderField}&isDesc={isDesc}",
                ResponseFormat = WebMessageFormat.Json)]
        Results<Model.Task> GetTasks(string userID, string taskStatus, string searchKeyword, string startTime, string endTime, string pageIndex, string pageSize, string orderField, string isDesc);


        /// <summary>
        /// 根据设备编号返回设备的处置历史记录
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceId">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetDeviceLifecycle?bizName={bizName}&deviceNo={deviceNo}&deviceId={deviceId}&operType={operType}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.Lifecycle> GetDeviceLifecycle(string bizName, string deviceNo, string deviceId, string operType);

        /// <summary>
        /// 获取指定设备所有维修记录
        /// </summary>
        /// <param name="bizName">设备业务名称</param>
        /// <param name="deviceNo">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetDeviceRepairRecord?bizName={bizName}&deviceNo={deviceNo}&deviceId={deviceId}", ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.EventItem> GetDeviceRepairRecord(string bizName, string deviceNo, string deviceId);

        /// <summary>
        /// 根据任务id
        /// 获取 未上报/已上报 的设备
        /// </summary>
        /// <param name="taskFeedbackState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetDevicesByTaskId?taskId={taskId}&taskFeedbackState={taskFeedbackState}&searchKeyword={searchKeyword}&searchBizNames={searchBizNames}&dept={dept}",
                ResponseFormat = WebMessageFormat.Json)]
        Results<DeviceBaseInfo> GetDevicesByTaskId(string taskId, string taskFeedbackState, string searchKeyword, string searchBizNames, string dept);

        /// <summary>
        /// 当前创建人的所有任务设备信息
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <param name="deviceSearchKeyword"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/{userID}/GetAllTaskDevices?deviceFeedbackState={deviceFeedbackState}&deviceSearchKeyword={deviceSearchKeyword}&deviceNo={deviceNo}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DeviceTaskInfo> GetAllTaskDevices(string userID, string deviceFeedbackState, string deviceNo, string deviceSearchKeyword);

        /// <summary>
        /// 根据任务id
        /// 返回当前任务下所有设备的业务名称
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetDeviceBizNamesByTaskId?taskId={taskId}&deptName={deptName}",
                ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetDeviceBizNamesByTaskId(string taskId, string deptName);

        /// <summary>
        /// 根据设备编号获取设备反馈表单
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetFeedbackSchemaByDeviceNo?deviceNo={deviceNo}&taskNo={taskNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowNodeMeta> GetFeedbackSchemaByDeviceNo(string deviceNo, string taskNo);

        /// <summary>
        /// 根据设备ID查询设备表单
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetFeedbackSchemaByDeviceId?deviceId={deviceId}&taskNo={taskNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowNodeMeta> GetFeedbackSchemaByDeviceId(string deviceId, string taskNo);

        /// <summary>
        /// 设备填报
        /// </summary>
        /// <param name="flowNodeMeta">填报对象</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="userID">用户登录ID</param>
        /// <param name="taskNo">任务编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/DeviceFeedback?deviceNo={deviceNo}&deviceId={deviceId}&taskNo={taskNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<int> DeviceFeedback(FlowNodeMeta flowNodeMeta, string userID, string deviceNo, string deviceId, string taskNo);
        /// <summary>
        /// 设备到位
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <param name="taskId">任务id</param>
        /// <param name="userID">用户登录ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/DeviceArrive?deviceId={deviceId}&taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Status DeviceArrive(string deviceId, string taskId, string userID);

        /// <summary>
        /// 设备到位
        /// </summary>
        /// <param name="deviceNo">设备No</param>
        /// <param name="userID">用户登录ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/DeviceArriveByNo?deviceNo={deviceNo}", ResponseFormat = WebMessageFormat.Json)]
        Status DeviceArriveByNo(string deviceNo, string userID);

        //-------------------任务巡检接口end--------------------

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/DeletePlan?planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        Status DeletePlan(string planId);
        /// <summary>
        /// 编辑计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/EditPlan", ResponseFormat = WebMessageFormat.Json)]
        Status EditPlan(EditTaskInfo editData);

        /// <summary>
        /// 获取指定设备维修记录
        /// 提供给设备综合勾选的角度提供设备相关信息用的
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="emId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetRepairRecordData?bizName={bizName}&emId={emId}", ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.EventItem> GetRepairRecordData(string userID, string bizName, string emId);
        /// <summary>
        /// 获取指标设备调度记录
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="emId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetAllocationRecordData?bizName={bizName}&emId={emId}", ResponseFormat = WebMessageFormat.Json)]
        Results<AllocationModel> GetAllocationRecordData(string userID, string bizName, string emId);


        /// <summary>
        /// 巡检：获取任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{uid}/GetTaskList?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&station={station}&createMan={createMan}&executor={executor}&cycle={cycle}&status={status}&taskType={taskType}&planId={planId}&orderField={orderField}&isDesc={isDesc}&equipType={equipType}", ResponseFormat = WebMessageFormat.Json)]
        Results<YHTaskList> GetTaskList(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string executor, string cycle, string status, string taskType, string planId, string orderField, string isDesc, string equipType);
        /// <summary>
        /// 删除任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/DeleteTask?taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteTask(string taskId);
        /// <summary>
        /// 编辑任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/EditTask", ResponseFormat = WebMessageFormat.Json)]
        Status EditTask(EditTaskInfo editData);
        /// <summary>
        /// 根据状态搜索显示数量
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{uid}/GetStatusNum?dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&searchInfo={searchInfo}&station={station}&createMan={createMan}&executor={executor}&cycle={cycle}&taskType={taskType}&equipType={equipType}", ResponseFormat = WebMessageFormat.Json)]
        Results<TaskItemState> GetStatusNum(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string executor, string cycle, string taskType, string equipType);
        /// <summary>
        /// 获取指定设备维护记录
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="emId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetMaintainRecordData?bizName={bizName}&emId={emId}", ResponseFormat = WebMessageFormat.Json)]
        Results<MaintainModel> GetMaintainRecordData(string bizName, string emId);

        ///导出
        /// 导出模板
        /// <param name="exportName">保存模板的路径+名称</param>
        /// <param name="bizInfo">导出业务名称列表</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/ExportTemplate?exportName={exportName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportTemplate(string exportName, List<string> bizInfo);

        /// <summary>
        /// 导入
        /// 导入正式数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="userName">创建人</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/ImportTemplateData?userName={userName}&filePath={filePath}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status ImportTemplateData(string userName, string filePath);

        /// <summary>
        /// 指派任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/DispatchTask?taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Status DispatchTask(string taskId);
        /// <summary>
        /// 获取任务详细
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetTaskDetail?taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Results<YHTaskDetail> GetTaskDetail(string taskId);

        /// <summary>
        /// 获取巡检周期列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/FetchPlanCycleList?userID={userID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CycleInfo> FetchPlanCycleList(string userID);


        /// <summary>
        /// 创建计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/CreatePlan", ResponseFormat = WebMessageFormat.Json)]
        Status CreatePlan(CreatePlanInfo planData);

        /// <summary>
        /// 创建临时任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/CreateTempTask", ResponseFormat = WebMessageFormat.Json)]
        Status CreateTempTask(CreatePlanInfo taskData);

        /// <summary>
        /// Only the bizName query variable feeds this operation, and it binds null when the caller
        /// omits it. The path segment getEquipmentType and the method name begin in lower case,
        /// unlike most routes here, and clients must call that exact path. The template is spread
        /// over several lines, but attribute arguments are named, so their order inside WebInvoke
        /// does not matter. GetEquipmentList below is a separate GET route that filters by paging,
        /// bizName, emType and other query variables, all passed as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "Maintenance/getEquipmentType?bizName={bizName}"
            )]
        Results<string> getEquipmentType(string bizName);

        /// <summary>
        /// 根据类型查询设备列表
        /// </summary>
        /// <param name="emType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetEquipmentList?pageSize={pageSize}&pageIndex={pageIndex}&bizName={bizName}&emType={emType}&emInfo={emInfo}&station={station}&status={status}&department={department}&sTime={sTime}&eTime={eTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipmentModel> GetEquipmentList(string pageSize, string pageIndex, string bizName, string emType, string emInfo, string station, string status, string department, string sTime, string eTime);
        /// <summary>
        /// 批量生成GIS编号
        /// </summary>
        /// <param name="sysInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/GenerateGisNumber?sysInfo={sysInfo}", ResponseFormat = WebMessageFormat.Json)]
        Status GenerateGisNumber(string sysInfo, List<string> bizInfo);
        /// <summary>
        /// 添加维护或维修记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="eqInfo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/addRepairRecord?tableName={tableName}&eventID={eventID}&eqInfo={eqInfo}&userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Status addRepairRecord(string tableName, string eventID, string eqInfo, string userName);

        /// <summary>
        /// 获取照片关联设备列表
        /// </summary>
        /// <param name="eventType">事件类型{1：维修，2：巡检，3：维护}</param>
        /// <param name="tableName">图层表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetEventEqmentList?eventType={eventType}&tableName={tableName}&eventCode={eventCode}", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipInfo> GetEventEqmentList(string eventType, string tableName, string eventCode);

        /// <summary>
        /// 获取任务关联设备的列表
        /// </summary>
        /// <param name="planId">计划id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetYHPlanEquipmentList?planId={planId}", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipInfo> GetYHPlanEquipmentList(string planId);

        /// <summary>
        /// No parameter appears in this template, so data is read from the POST body as the whole
        /// list of QRCodeModel items. With the default bare body style, an operation can take only
        /// one body parameter. That is why every POST in this contract names all of its other
        /// parameters in the URI. For instance, DeleteEquips takes idInfos from the body and userId
        /// from the query. AddEquipmentQRCodeNew under QrcodeOper is a separate route: its body is
        /// a list of strings, and it returns a plain string instead of a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/addEquipmentQRCode",
                  ResponseFormat = WebMessageFormat.Json)]
        Status addEquipmentQRCode(List<QRCodeModel> data);

        /// <summary>
        /// 设备业务统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetBizInfoData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BizInfoModel> GetBizInfoData();
        /// <summary>
        /// 业务设备统计年报
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetBizEquipmentNumber?bizName={bizName}&sysType={sysType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BizEquipmentNumber> GetBizEquipmentNumber(string bizName, string sysType);
        /// <summary>
        /// 设备状态年报
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetEquipmentFaultNumber?bizName={bizName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BizEquipmentNumber> GetEquipmentFaultNumber(string bizName);
        /// <summary>
        /// 维护统计
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetMaintainNumber?date={date}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MaintainNumberModel> GetMaintainNumber(string date);
        /// <summary>
        /// 维修统计
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetRepairNumber?date={date}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<RepairNumberModel> GetRepairNumber(string date);


        /// <summary>
        /// 根据部门获取部门信息
        /// </summary>
        /// <param name="bizName">部门名称</param>
        /// <returns>部门二维码列表</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/GetDerpartmentQrcode", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetDerpartmentQrcode(List<string> bizName);

        /// <summary>
        /// 新增部门二维码
        /// </summary> 
        /// <param name="name"></param>
        /// <param name="creator"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeOper/AddDepartQrcode?name={name}&creator={creator}",
                 Method = "GET",
                 ResponseFormat = WebMessageFormat.Json)]
        string AddDepartQrcode(string name, string creator);

        /// <summary>
        /// 获取部门二维码
        /// </summary>
        /// <param name="departmentName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeOper/GetDepartQrcode?departmentName={departmentName}",
                Method = "GET",
                ResponseFormat = WebMessageFormat.Json)]
        List<Dictionary<string, string>> GetDepartQrcode(string departmentName);

        /// <summary>
        /// 删除部门二维码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeOper/DelDepartQrcode?id={id}",
             Method = "GET",
             ResponseFormat = WebMessageFormat.Json)]
        string DelDepartQrcode(string id);


        /// <summary>
        /// 业务设备 添加二维码
        /// </summary>
        /// <param name="dataArr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QrcodeOper/AddEquipmentQRCodeNew",
                 Method = "POST",
                 ResponseFormat = WebMessageFormat.Json)]
        string AddEquipmentQRCodeNew(List<string> dataArr);


        /// <summary>
        /// 获取任务分派及反馈情况
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "TaskOper/GetTaskDepartDetail?taskId={taskId}",
                 Method = "GET",
                 ResponseFormat = WebMessageFormat.Json)]
        List<TaskDetailModal> GetTaskDepartDetail(string taskId);


        /// <summary>
        /// 获取部门反馈表单
        /// </summary>
        /// <param name="deptName">部门名</param>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetDeptFeedbackInfo?deptName={deptName}&taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowNodeMeta> GetDeptFeedbackInfo(string userID, string deptName, string taskId);
        /// <summary>
        /// 部门填报
        /// </summary>
        /// <param name="flowNodeMeta">填报对象</param>
        /// <param name="userID">用户登录ID</param>
        /// <param name="deptName">部门名</param>
        /// <param name="taskId">任务</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/DeptFeedback?deptName={deptName}&taskId={taskId}", ResponseFormat = WebMessageFormat.Json)]
        Results<int> DeptFeedback(FlowNodeMeta flowNodeMeta, string userID, string deptName, string taskId);

        /// <summary>
        /// 获取巡检人员信息列表
        /// </summary> 
        /// <param name="deptName">部门名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetPatrolerInfoList?deptName={deptName}",
                 Method = "GET",
                 ResponseFormat = WebMessageFormat.Json)]
        Results<PatrolerInfoList> GetPatrolerInfoList(string deptName);
        /// <summary>
        /// 依据任务状态更新任务状态（超时）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/UpdateTaskState",
                  Method = "GET",
                   ResponseFormat = WebMessageFormat.Json)]
        string UpdateTaskState();

        /// <summary>
        /// 获取巡检执行人
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetPatrilerExecuter", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetPatrilerExecuter();

        /// <summary>
        /// 根据用户获取部门
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetDepartment?userList={userList}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetDepartment(string userList);
    }
}
