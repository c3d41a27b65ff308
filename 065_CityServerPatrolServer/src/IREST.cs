using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.PatrolServer.supportClasses;
// The patrollers, departments, trace settings, work time, events and traces are 319's models (its service answers them).
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = Peldavia.MapGISCitySvr.NewPatrol.Status;
// The station statistics' items are 007's (patrol mileage against the pipes, and arrivals, feedbacks and coverage by station).
using MileItem = CityServer.BizDispatch.MileItem;
using TaskItem = CityServer.BizDispatch.TaskItem;
using System.Xml.Serialization;
using System.Data.OleDb;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace CityServer.PatrolServer
{
    /// <summary>
    /// The contract namespace is part of every operation's wire identity, so changing it changes
    /// the contract that existing clients and generated proxies were built against.
    /// </summary>
    [ServiceContract(Namespace = "http://www.civic-gis.example/civ")]
    public interface IREST
    {
        #region 单业务及回放服务
        /// <summary>
        /// 获取历史巡检信息
        /// </summary>
        /// <param name="layerId">院内图层ID</param>
        /// <param name="f">返回格式</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrol/{layerId}?f={f}", ResponseFormat = WebMessageFormat.Json)]
        PatrolInfo GetPatrolInfo(string layerId, string f);

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="f"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrol/{layerId}/query?f={f}&text={text}", ResponseFormat = WebMessageFormat.Json)]
        Message Query(string layerId, string f, string text);

        /// <summary>
        /// 发送巡检消息
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="f"></param>
        /// <param name="content"></param>
        /// <param name="toUser"></param>
        /// <param name="fromUserId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrol/{layerId}/SendMessage?f={f}&content={content}&toUser={toUser}&fromUserId={fromUserId}", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessage(string layerId, string f, string content, string toUser, string fromUserId);

        /// <summary>
        /// 展示Mark点对应的图片
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrol/{layerId}/images/{markName}")]
        Stream MarkPicture(string layerId, string markName);

        /// <summary>
        /// 选择界面使用的查询，返回当前正在执勤的人员和上一次执勤的人员
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrolMonitor?f={f}", ResponseFormat = WebMessageFormat.Json)]
        Message PatrolMonitor(string f);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="f"></param>
        /// <param name="content"></param>
        /// <param name="toUsers"></param>
        /// <param name="fromUserId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "sendShortMessage?f={f}&content={content}&toUsers={toUsers}&fromUserId={fromUserId}", ResponseFormat = WebMessageFormat.Json)]
        Message SendShortMessage(string f, string content, string toUsers, string fromUserId);

        /// <summary>
        /// 获得两人的消息历史记录
        /// </summary>
        /// <param name="f"></param>
        /// <param name="toUserId"></param>
        /// <param name="fromUserId"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "historyShortMessages?f={f}&toUserId={toUserId}&fromUserId={fromUserId}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message HistoryMessages(string f, string toUserId, string fromUserId, string time);

        /// <summary>
        /// 获得上一次巡检信息
        /// </summary>
        /// <param name="f"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "patrolHistory?f={f}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message PatrolHistory(string f, string time);

        /// <summary>
        /// 获得一个执勤人员的执勤历史
        /// </summary>
        /// <param name="f"></param>
        /// <param name="userId"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "historyTrace?f={f}&userId={userId}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message HistoryTrace(string f, string userId, string time);
        #endregion

        #region 身份认证服务
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="IDList">用户ID列表，"]"为分隔符，空表示当前所有用户</param>
        /// <returns>用户信息集合&lt;用户ID，用户状态&gt;</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        PatrolerPosition GetPatrolerPosition(string IDList);

        /// <summary>
        /// 获取组织信息
        /// </summary>
        /// <param name="UserID">当前用户ID，为空则序列长度为0</param>
        /// <param name="IsAll">是否返回所有组织</param>
        /// <returns>组织信息集合</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<SimpleDeptInfo> GetDepartment(string UserID, bool IsAll);

        /// <summary>
        /// 获取用户所属组织机构
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>组织信息集合</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetDepartmentByID(string UserID);
        #endregion

        #region 短消息服务
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="IDList">接收对象ID列表，格式为："ID01,ID02"</param>
        /// <param name="MsgDetail">消息内容</param>
        /// <param name="SenderID">发送者ID</param>
        /// <returns>执行结果集</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Rnt SendMessageV2(string IDList, string MsgDetail, string SenderID = "");
        #endregion

        #region 定位服务
        /// <summary>
        /// 获取用户定位配置
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>执行结果信息</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        StringResult GetUserTraceSettings(string userID);

        /// <summary>
        /// 更新用户定位配置
        /// </summary>
        /// <param name="f">返回格式，json/html</param>
        /// <param name="stream">POST流，格式为JSON</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateUserTraceSettings?f={f}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateUserTraceSettingsPost(string f, Stream stream);
        #endregion

        #region 工作时间服务
        /// <summary>
        /// 获取WorkTime
        /// </summary>
        /// <returns>WorkTime的JSON</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        WorkTime GetWorkTime();
        #endregion

        #region 快速上报
        /// <summary>
        /// 获取快速上报记录
        /// </summary>
        /// <param name="EventSource">事件来源</param>
        /// <param name="STime">上报时间-开始</param>
        /// <param name="ETime">上报时间-结束</param>
        /// <param name="ReporterID">上报人ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetEventList?ESource={EventSource}&STTime={STime}&ENDTime={ETime}&ReporterID={ReporterID}", ResponseFormat = WebMessageFormat.Json)]
        GetEventListResult GetEventList(string EventSource, string STime, string ETime, string ReporterID);

        /// <summary>
        /// 获取巡检人历史位置
        /// </summary>
        /// <param name="IDList">巡检人ID列表（使用“,”分隔）</param>
        /// <param name="STTime">开始时间</param>
        /// <param name="ENDTime">结束时间</param>
        /// <param name="xmin">城区叠加用外接矩形左上角x</param>
        /// <param name="xmax">城区叠加用外接矩形右下角x</param>
        /// <param name="ymin">城区叠加用外接矩形左上角y</param>
        /// <param name="ymax">城区叠加用外接矩形右下角y</param>
        /// <param name="OnlyWorkTime">是否只获取工作时间内上报的数据,默认false</param>
        /// <param name="OptimizeTrace">是否启用轨迹优化（排除非道路点、合并相邻点等）,默认true</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        PatrolerHisPosition GetPerHisPosition(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true);

        /// <summary>
        /// 热线事点X/Y修正
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HotlineEventXYFix", ResponseFormat = WebMessageFormat.Json)]
        void HotlineEventXYFix();
        #endregion

        #region 巡检轨迹载入器
        /// <summary>
        /// 获取巡逻区域（巡逻路线轨迹，key点）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolArea(string userId);

        /// <summary>
        /// 获取巡逻区域（巡逻路线轨迹，key点）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPatrolArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolAreaPost(Stream requestStream);

        /// <summary>
        /// 获取单点信息列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetXJYInfoList(string userId);

        /// <summary>
        /// 新增巡检区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message AddPatrolArea(string userId, string areaName, string parentId, string userIds, string userNames, 
            string areaPolygon, string fillColor, string fillAlpha, string patrolPaths, string patrolKeyPoints);

        /// <summary>
        /// 新增巡检区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPatrolArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddPatrolAreaPost(Stream requestStream);

        /// <summary>
        /// 根据区域ID获取区域详情
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolAreaById(string areaId);

        /// <summary>
        /// 根据区域ID删除区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message DeletePatrolArea(string areaId);

        /// <summary>
        /// 修改巡检区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message ModifyPatrolArea(string areaId, string userId, string areaName, string areaType, string userIds, 
            string userNames, string areaPolygon, string fillColor, string fillAlpha, string patrolPaths, 
            string patrolKeyPoints);

        /// <summary>
        /// 修改巡检区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyPatrolArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ModifyPatrolAreaPost(Stream requestStream);

        /// <summary>
        /// 从excel中获取巡检点集合
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolKeyPointsFromXls(string filePath);

        /// <summary>
        /// 获取巡检点类型集合
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolPointClassInfoList(string returnKeyPointClassOnly);

        /// <summary>
        /// 从excel中获取巡检任务点集合
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolPlanPointsFromXls(string filePath);

        /// <summary>
        /// 新建巡检计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message AddPatrolPlan(string userId, string patrolAreaId, string planName, string planFrequency,
            string validWeekBteween, string validWeekDayBetween, string startTime, string endTime, string patrolWay,
            string remark, string patrolPointClassIds, string patrolPointClassNames, string patrolPlanPoints);

        /// <summary>
        /// 新建巡检计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPatrolPlan", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddPatrolPlanPost(Stream requestStream);

        /// <summary>
        /// 修改巡检计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message ModifyPatrolPlan(string planId, string patrolAreaId, string planName, string planFrequency,
            string validWeekBteween, string validWeekDayBetween, string startTime, string endTime, string patrolWay,
            string remark, string patrolPointClassIds, string patrolPointClassNames, string patrolPlanPoints);

        /// <summary>
        /// 修改巡检计划
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyPatrolPlan", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ModifyPatrolPlanPost(Stream requestStream);

        /// <summary>
        /// 获取计划详情
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolPlanById(string planId);

        /// <summary>
        /// 获取频次集合
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPlanFrequences();

        /// <summary>
        /// 获取计划巡检点列表
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolPlanPointList(string planId);

        /// <summary>
        /// 获取巡检任务详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetPatrolTaskById(string taskId);
        #endregion

        #region 巡检报表和统计
        /// <summary>
        /// 巡逻统计—各下级单位统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json , 
            UriTemplate = "patrolwork/MileStatisticByStation?startTime={startTime}&endTime={endTime}")]
        Results<MileItem> MileStatisticByStation(string startTime, string endTime);

        /// <summary>
        /// 上报统计—上报部门统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, 
            UriTemplate = "patrolwork/EventReportStatisticByDept?depts={depts}&eventNames={eventNames}&startTime={startTime}&endTime={endTime}")]
        Results<EventReportItem> EventReportStatisticByDept(string depts, string eventNames, string startTime, string endTime);

        /// <summary>
        /// 任务统计—各下级单位统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "patrolwork/PatrolTaskStatisticByStation?startTime={startTime}&endTime={endTime}")]
        Results<TaskItem> PatrolTaskStatisticByStation(string startTime, string endTime);

        /// <summary>
        /// 巡查管段统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, 
            UriTemplate = "patrolwork/PatrolPipeStatisticByArea?startTime={startTime}&endTime={endTime}")]
        Results<PipeItem> PatrolPipeStatisticByArea(string startTime, string endTime);
        #endregion

        #region 巡检任务分配
        /// <summary>
        /// 下载导入模板
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolTask/DownImportTpl?userId={userId}")]
        Stream DownImportTpl(string userId);

        /// <summary>
        /// 巡检任务分配属性窗内获取巡查计划区域
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaInfoOfPatrolTask?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAreaInfoOfPatrolTask(string dateFrom, string dateTo);
        #endregion
    }
}
