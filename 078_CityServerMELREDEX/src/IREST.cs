/*
 * Declares the HTTP service contract for events, maintenance, map statistics, patrol reports and
 * data sync. Every operation is bound with WebInvoke using Method "GET" and a UriTemplate whose
 * placeholders map query values onto string parameters by name. Most operations return JSON.
 * GetDeviceRepair and GetEquipmentMaintenanceScheduleList set no ResponseFormat and add
 * CityOperationInterceptor instead. The UpdateYYHData operation declared here has the same
 * signature as the sync method that builds and inserts the MySQL snapshot.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using TelnoDex;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = CityServer.Lawer.Status;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityServer.MELREDEX.Model;


namespace CityServer.MELREDEX
{
    /// <summary>
    /// Query values bind to parameters by placeholder name, not by position. That is why
    /// GetEventOverviewStateNum can list sysType before sameStation without effect. Renaming a
    /// parameter means renaming its placeholder too. A query key missing from the request reaches
    /// the string parameter as null. ExportTaskStatisticalReport accepts no UserID, unlike
    /// TaskStatisticalReport.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        #region 亚运新服务

        #region 报警中心判断直接反馈案件重复记录

        #region 事件处理

        /// <summary>
        /// 测试方法
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        #endregion

        #endregion

        #region 亚运一张图

        /// <summary>
        /// 获取案件列表
        /// </summary>
        /// <param name="pageSize">一页几条记录</param>
        /// <param name="pageIdx">页码</param>
        /// <param name="sortFields">排序方式</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">当前用户的用户ID</param> 
        /// <param name="station">处理部门</param> 
        /// <param name="businessType">案件类型</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventName">案件名称</param>
        /// <param name="eventInfo">搜索信息，查询案件编号、描述、地址</param>
        /// <param name="reportDepart">上报单位</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">停止日期</param>
        /// <param name="sameStation">是否和登录部门相同，1为相同，0为不相同，即全部</param>
        /// <param name="sysType">业务系统：公厕设备报修，视频发现，领导交办，随手拍，巡防求助，网格发现</param>
        /// <param name="gradManage">案件等级</param>
        /// <returns>返回案件列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventOverviewWithPaging?" +
            "pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&" +
            "direction={direction}&userID={userID}&station={station}&businessType={businessType}&" +
            "eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&" +
            "reportDepart={reportDepart}&reporter={reporter}&" +
            "dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&gradManage={gradManage}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventOverviewWithPaging(
            string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string sysType, string gradManage);

        /// <summary>
        /// Takes the same 17 query keys as GetEventOverviewWithPaging and returns the same
        /// Results&lt;EventItem&gt; type. The two differ only in their path segment. The page
        /// number binds from pageIndex, matching the parameter name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventOverviewWithPagingUpdate?" +
           "pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&" +
           "direction={direction}&userID={userID}&station={station}&businessType={businessType}&" +
           "eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&" +
           "reportDepart={reportDepart}&reporter={reporter}&" +
           "dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&gradManage={gradManage}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventOverviewWithPagingUpdate(
           string pageSize, string pageIndex, string sortFields, string direction,
           string userID, string station, string businessType, string eventState, string eventName,
           string eventInfo, string reportDepart, string reporter,
           string dateFrom, string dateTo, string sameStation, string sysType, string gradManage);


        /// <summary>
        /// 获取案件列表
        /// </summary>
        /// <param name="userID">当前用户的用户ID</param> 
        /// <param name="station">处理部门</param> 
        /// <param name="businessType">案件类型</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventName">案件名称</param>
        /// <param name="eventInfo">搜索信息，查询案件编号、描述、地址</param>
        /// <param name="reportDepart">上报单位</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">停止日期</param>
        /// <param name="sameStation">是否和登录部门相同，1为相同，0为不相同，即全部</param>
        /// <param name="sysType">业务系统：公厕设备报修，视频发现，领导交办，随手拍，巡防求助，网格发现</param>
        /// <param name="gradManage">案件等级</param>
        /// <returns>返回案件列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventOverviewStateNum?" +
            "userID={userID}&station={station}&businessType={businessType}&" +
            "eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&" +
            "reportDepart={reportDepart}&reporter={reporter}&" +
            "dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}&gradManage={gradManage}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItemState> GetEventOverviewStateNum(
            string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sysType, string sameStation, string gradManage);

        /// <summary>
        /// 获取消防检查表明细监督紧急普通类的个数和总数
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="area">区域</param>
        /// <param name="press">紧急、普通1、普通2</param>
        /// <param name="fields">返回字段的分类 0：返回全部；1：返回消防检查表；2：返回明细；3：返回监督；4：返回紧急；5：返回普通；</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "FMFormsInfo?dateFrom={dateFrom}&dateTo={dateTo}&area={area}&press={press}&fields={fields}"
            ,
            ResponseFormat = WebMessageFormat.Json
            )]
        Results<FMFormItem> RepairFormsInfo(string dateFrom, string dateTo, string area, string press, string fields);


        /// <summary>
        /// 获取设备历时维修件信息
        /// </summary>
        /// <param name="layerName">设备图层名</param> 
        /// <param name="gisNumber">设备gis编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetDeviceRepair?layerName={layerName}&gisNumber={gisNumber}")]
        [CityOperationInterceptor(InterceptionType.BeginInvoke | InterceptionType.Invoke)]
        Results<DeviceRepairInfo> GetDeviceRepair(string layerName, string gisNumber);

        /// <summary>
        /// 获取计划维护任务表
        /// </summary>
        /// <param name="userID">用户ID<</param>
        /// <param name="pageSize">一页几条记录</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序方式</param>
        /// <param name="direction">排序方向</param>
        /// <param name="bizName">图层名字段</param>
        /// <param name="dateFrom">要求完成开始时间</param>
        /// <param name="dateTo">要求完成截止时间</param>
        /// <param name="station"></param>
        /// <param name="area">区域</param>
        /// <param name="planStatus">计划状态</param>
        /// <param name="useStatus">启闭状态</param>
        /// <param name="taskInfo">模糊查询条件</param>
        /// <param name="typeValve">权属类型</param>
        /// <param name="filter">未完成任务中超过要求完成时间为overDateLimit，24小时以上未接收为overDate24H，正常为normal</param>
        /// <param name="equipStatus">设施状态</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
             UriTemplate = "Maintenance/{userID}/ScheduleList?" +
            "pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&" +
            "direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&" +
            "station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&" +
            "taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}&equipStatus={equipStatus}"
        )]
        [CityOperationInterceptor(InterceptionType.BeginInvoke | InterceptionType.Invoke)]
        Results<ScheduleTask>
            GetEquipmentMaintenanceScheduleList(
            string userID,
            string pageSize, string pageIndex, string sortFields, string direction,
            string bizName, string dateFrom, string dateTo, string station, string area,
            string planStatus, string useStatus, string taskInfo, string typeValve,
            string filter, string equipStatus);


        /// <summary>
        ///通过原始表数据读取维修件
        /// </summary>
        /// <param name="bizName">图层名</param>
        /// <param name="taskCode">任务编码</param>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/ReadAccountTask?" +
                    "bizName={bizName}&taskCode={taskCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ReadAccountTask(string bizName, string taskCode);

        #region 经纬度返回的前端

        /// <summary>
        /// 获取报表信息
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="area">区域</param>
        /// <param name="searchInfo">搜索信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/BWBCQReport?" +
                    "dateFrom={dateFrom}&dateTo={dateTo}&area={area}&searchInfo={searchInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<BWBCQReportModal> BWBCQReport(string dateFrom, string dateTo,string area,string searchInfo);

        /// <summary>
        /// 获取区域设置列表
        /// </summary>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/GetAreaList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetAreaList();

        /// <summary>
        /// 严重不满意件在订单数据表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="area">区域</param>
        /// <param name="searchInfo">搜索信息</param>
        /// <param name="reportTimeFrom">起始上报时间</param>
        /// <param name="reportTimeTo">结束上报时间</param>
        /// <param name="bizType">案件类型</param>
        /// <param name="flishTimeFrom">起始办结时间</param>
        /// <param name="flishTimeTo">结束办结时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/YHReportForm?" +
                    "dateFrom={dateFrom}&dateTo={dateTo}&area={area}&searchInfo={searchInfo}&" +
                    "reportTimeFrom={reportTimeFrom}&reportTimeTo={reportTimeTo}&bizType={bizType}&flishTimeFrom={flishTimeFrom}&flishTimeTo={flishTimeTo}", 
                    Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<YHReportFormModal> YHReportForm(string dateFrom, string dateTo, string area, string searchInfo, string reportTimeFrom, string reportTimeTo,
            string bizType, string flishTimeFrom, string flishTimeTo);
        #endregion

        #region 一张图接口
        /// <summary>
        /// 获取一张时间范围内的巡防完成率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetPatrolFilish?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetPatrolFilish(string startTime, string endTime, string station);

        /// <summary>
        /// 获取一张时间范围内的巡防违章片数
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetPatrolPip?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetPatrolPip(string startTime, string endTime, string station);

        /// <summary>
        /// 获取区域下的所有巡防线
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetAllUserPatrolLine?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string GetAllUserPatrolLine(string startTime, string endTime, string station);

        /// <summary>
        /// 获取一张时间范围内的时报个数和处理个数
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetNewEventAndCloseEvent?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetNewEventAndCloseEvent(string startTime, string endTime, string station);

        /// <summary>
        /// 获取一张时间范围内上空低类件，及以上的占比情况
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetThreeEventFJ?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetThreeEventFJ(string startTime, string endTime, string station);

        /// <summary>
        /// 获取逐日监管率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetDayJG?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetDayJGInfo(string startTime, string endTime, string station);

        /// <summary>
        /// 获取啊一张图中总件数饼图
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetEventNumByType?startTime={startTime}&endTime={endTime}&station={station}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetEventNumByType(string startTime, string endTime, string station, string type);

        /// <summary>
        /// 获取上空低类件的总数量
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetThreeSum?startTime={startTime}&endTime={endTime}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        int GetThreeSum(string startTime, string endTime, string station);

        /// <summary>
        ///  获取上空低类件的案件列表
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetThreeCaseList?startTime={startTime}&endTime={endTime}&station={station}&key={key}&value={value}&isAll={isAll}&eventState={eventState}&eventInfo={eventInfo}", 
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetThreeCaseList(string startTime, string endTime, string station, string key, string value, string isAll, string eventState,string eventInfo);

        /// <summary>
        ///  获取近七天的监管完成执行率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetJGRateByWeek?startTime={startTime}&endTime={endTime}&station={station}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultModal GetJGRateByWeek(string startTime, string endTime, string station);

        /// <summary>
        /// 获取巡防任务的执行情况
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "OnePicture/GetPatrolRateByWeek?startTime={startTime}&endTime={endTime}&station={station}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultPatrol GetPatrolRateByWeek(string startTime, string endTime, string station);


        #endregion

        #endregion

        /// <summary>
        /// 巡防人员和巡防点到位率报表
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="isExist"></param>
        /// <param name="showUserStation"></param>
        /// <param name="LifeCycle"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPatrolAndKeyPointArriveStaticReport?taskType={taskType}&userID={userID}&station={station}&userName={userName}&planCreator={planCreator}&dateFrom={dateFrom}&dateTo={dateTo}&name={name}&isExist={isExist}&showUserStation={showUserStation}&LifeCycle={LifeCycle}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<PatrolAndKeyPointArriveStatic> GetPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator, string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle);

        /// <summary>
        /// 巡防人员和巡防点到位率导出excel
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="isExist"></param>
        /// <param name="showUserStation"></param>
        /// <param name="LifeCycle"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportPatrolAndKeyPointArriveStaticReport?taskType={taskType}&userID={userID}&station={station}&userName={userName}&planCreator={planCreator}&dateFrom={dateFrom}&dateTo={dateTo}&name={name}&isExist={isExist}&showUserStation={showUserStation}&LifeCycle={LifeCycle}",
           Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<String> ExportPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator, string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle);
        #endregion

        #region 巡防业务统计
        /// <summary>
        /// 巡防巡查业务量统计
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "TaskStatisticalReport?dept={dept}&taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&UserID={UserID}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TaskStatisticalSum> TaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle,string sysType,string UserID);

        /// <summary>
        /// 巡防巡查业务量统计导出报表
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportTaskStatisticalReport?dept={dept}&taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType);

        /// <summary>
        /// 同步亚运相关数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateYYHData",
       Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateYYHData();

        /// <summary>
        /// 亚运关键点数据同步
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateAreaKeyPoints",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String UpdateAreaKeyPoints();
        /// <summary>
        /// 获取消防检查表明细监督紧急普通类的个数和总数
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="area">区域</param>
        /// <param name="press">紧急、普通1、普通2</param>
        /// <param name="fields">返回字段的分类 0：返回全部；1：返回消防检查表；2：返回明细；3：返回监督；4：返回紧急；5：返回普通；</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "FMChangeFormsInfo?dateFrom={dateFrom}&dateTo={dateTo}&area={area}&press={press}&fields={fields}&type={type}&requestType={requestType}"
            ,
            ResponseFormat = WebMessageFormat.Json
            )]
        Results<FMChangeFormItem> RepairChangeFormsInfo(string dateFrom, string dateTo,
            string area, string press, string fields, string type,string requestType);
        #endregion
    }
}
