//using CityServer.DataTypes.ValueObject;
using CityServer.Lawer;
using CityServer.OMS;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
//using CityServer.MapServer.Util;
using System.ServiceModel.Channels;
//using CityServer.DataTypes.GEO;
using TelnoDex;
using System.IO;
using System.Web;
using CityServer.LogManager;
using CityServer.WebSocket;
using System;
using CityServer.MapServer;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 定义服务契约，默认契约名称“IService”修改为“IREST”
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        #region 案件管理接口

        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        /// <summary>
        /// 获取测试对象
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetTestModelList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PersonModel> GetTestModelList();

        /// <summary>
        /// 获取需求定制化 排水户信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetSiteDrainage?pageNumber={pageNumber}&pageSize={pageSize}&jobNumber={jobNumber}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SiteModel> GetSiteDrainage(int pageNumber, int pageSize, string jobNumber);
        /// <summary>
        /// 排水户添加修改
        /// </summary>
        /// <param name="Nature">排水户性质</param>
        /// <param name="Type">类型</param>
        /// <param name="Path">排放方式</param>
        /// <param name="Length">管道长度</param>
        /// <param name="Numbers">排放水量</param>
        /// <param name="id">用户id</param>
        /// <param name="operType">操作类型 1为更新 2为添加</param>
        /// <param name="Sewage">雨污 1为雨水 2为污水 3为混合</param>
        /// <param name="Precipitation">降水 1为是 2为否</param>
        /// <param name="jobNumber">工号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/addSite?Nature={Nature}&Type={Type}&Path={Path}&Length={Length}&Numbers={Numbers}&id={id}&operType={operType}&Sewage={Sewage}&Precipitation={Precipitation}&jobNumber={jobNumber}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status addSite(string Nature, string Type, string Path, string Length, string Numbers, string id, int operType, string Sewage, string Precipitation, string jobNumber);
        /// <summary>
        /// 添加关联 关联用户ids
        /// </summary>
        /// <param name="eventid"></param>
        /// <param name="ids">key-value，key=reportePerson,value="
        /// [
        ///         [
        ///          "d59d0368-866e-4c01-b4f2-bfdd838f0708",
        ///         "报警人1"
        ///          ],
        ///         [
        ///          "e2d710be-89c7-44e5-acc2-44a108d9bbd8",
        ///         "报警人2"
        ///          ]
        ///	]"</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddAccountIDs?eventid={eventid}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status AddAccountIDs(string eventid, List<string> ids);
        /// <summary>
        /// 获取工单信息
        /// </summary>
        /// <param name="equipId">设备编号</param>
        /// <param name="caseNo">案卷编号或者事件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAssignmentTicketList?equipId={equipId}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AssignmentTicketModel> GetAssignmentTicketList(string equipId, string caseNo);
        /// <summary>
        /// 删除关联信息
        /// </summary>
        /// <param name="equipId">设备编号</param>
        /// <param name="caseNo">案卷编号或者事件编号</param>
        /// <returns></returns>
         [OperationContract]
        [WebInvoke(UriTemplate = "DeleteAccountInfo?equipId={equipId}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteAccountInfo(string equipId,string caseNo);
        /// <summary>
        /// 根据case号码查询案卷信息列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGasDetectionInfoList?key={key}&value={value}&fbBiz={fbBiz}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<List<TableValue>> GetGasDetectionInfoList(string key, string value, string fbBiz);
        /// <summary>
        /// 根据巡查编号查案卷号编号
        /// </summary>
        /// <param name="taskNO">案卷巡查编号 createCode</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGasFeedBackIDInfo?taskNO={taskNO}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetGasFeedBackIDInfo(string taskNO);
        /// <summary>
        ///  关联巡查计划和任务反馈信息
        /// </summary>
        /// <param name="taskTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="feedbackTable"></param>
        /// <param name="feedbackIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AssociateCaseToFBRecord?taskTable={taskTable}&taskCode={taskCode}&feedbackTable={feedbackTable}&feedbackIds={feedbackIds}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status AssociateCaseToFBRecord(string taskTable, string taskCode, string feedbackTable, string feedbackIds);

        //案件中 任务下列表、

        /// <summary>
        /// 我的工作 任务列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAccountInfoList?userID={userID}&bizName={bizName}&eventCode={eventCode}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleTask> GetAccountInfoList(string userID, string bizName,string eventCode, string caseNo);


        /// <summary>
        /// 下发任务详细信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAccountInfoByID?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&IdList={IdList}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ScheduleTask> GetAccountInfoByID(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string IdList);

        /// <summary>
        /// 获取设备GIS
        /// </summary>
        /// <param name="bizName">设备种类</param>
        /// <param name="GisLayer">GIS图层名</param>
        /// <param name="GisCode">设备编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetEquipGISInfo?bizName={bizName}&GisLayer={GisLayer}&GisCode={GisCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipGisModel> GetEquipGISInfo(string bizName, string GisLayer, string GisCode);
        /// <summary>
        ///  编辑时需要载入的业务数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAccountFieldNameList?userID={userID}&bizName={bizName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAccountFieldNameList(string userID, string bizName);
        /// <summary>
        /// 路面修复费用登记
        /// </summary>
        /// <param name="inputer">登记人</param>
        /// <param name="inputTime">登记时间</param>
        /// <param name="expenseType">费用类别</param>
        /// <param name="type">类型</param>
        /// <param name="name">名称</param>
        /// <param name="payee">收款人</param>
        /// <param name="primaryAmount">初审金额</param>
        /// <param name="adjustedAmount">审计调整金额</param>
        /// <param name="adjustTime">调整时间</param>
        /// <param name="primaryTotal">累计初审金额</param>
        /// <param name="payment">本次付款金额</param>
        /// <param name="paymentTime">付款时间</param>
        /// <param name="total">累计付款金额</param>
        /// <param name="desp">说明</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/setExpense?inputer={inputer}&inputTime={inputTime}&expenseType={expenseType}&type={type}&name={name}&payee={payee}&primaryAmount={primaryAmount}&adjustedAmount={adjustedAmount}&adjustTime={adjustTime}&primaryTotal={primaryTotal}&payment={payment}&paymentTime={paymentTime}&total={total}&desp={desp}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status setExpense(string inputer, string inputTime, string expenseType, string type, string name, string payee, string primaryAmount, string adjustedAmount, string adjustTime, string primaryTotal, string payment, string paymentTime, string total, string desp);

        /// <summary>
        /// 路面修复费用修改
        /// </summary>
        /// <param name="updatePerson">修改人</param>
        /// <param name="updateTime">修改时间</param>
        /// <param name="expenseType">费用类别</param>
        /// <param name="type">类型</param>
        /// <param name="name">名称</param>
        /// <param name="payee">收款人</param>
        /// <param name="primaryAmount">初审金额</param>
        /// <param name="adjustedAmount">审计调整金额</param>
        /// <param name="adjustTime">调整时间</param>
        /// <param name="primaryTotal">累计初审金额</param>
        /// <param name="payment">本次付款金额</param>
        /// <param name="paymentTime">付款时间</param>
        /// <param name="total">累计付款金额</param>
        /// <param name="desp">说明</param>
        /// <param name="id">id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/updateExpense?updatePerson={updatePerson}&updateTime={updateTime}&expenseType={expenseType}&type={type}&name={name}&payee={payee}&primaryAmount={primaryAmount}&adjustedAmount={adjustedAmount}&adjustTime={adjustTime}&primaryTotal={primaryTotal}&payment={payment}&paymentTime={paymentTime}&total={total}&desp={desp}&id={id}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status updateExpense(string updatePerson, string updateTime, string expenseType, string type, string name, string payee, string primaryAmount, string adjustedAmount, string adjustTime, string primaryTotal, string payment, string paymentTime, string total, string desp, int id);

        /// <summary>
        /// 路面修复费用查询
        /// </summary>
        /// <param name="type">费用类别 1.直接费用(如油料、人工)2.间接费用(课题、设备、检索、会议、咨询、图书等)</param>
        /// <param name="pageNumber">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="payee">收款人</param>
        /// <param name="content">内容</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/queryExpense?type={type}&payee={payee}&content={content}&pageNumber={pageNumber}&pageSize={pageSize}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<Expense> queryExpense(string type, string payee, string content, int pageNumber, int pageSize);


        /// <summary>
        /// Dictionary lookup for expense entries filtered by content and type. It returns the same
        /// Expense type as queryExpense but takes no paging parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/getExpenseDict?content={content}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<Expense> getExpenseDict(string content, string type);
        /// <summary>
        /// 删除费用数据
        /// </summary>
        /// <param name="idArr">将要删除的数据的字符串数组id 用，隔开 如：123,345,423</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/delExpense?idArr={idArr}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status delExpense(string idArr);

        #endregion


        #region  防汛模块

        /// <summary>
        ///  自动生成预案任务实例
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AutoCreateAlarmTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string AutoCreateAlarmTask();
        /// <summary>
        /// 自动将过期预先（月度）预案状态变为关闭
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AutoClostAlarmTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> AutoClostAlarmTask();
        
         /// <summary>
         ///自动将过期预先（月度）预案启动
         /// </summary>
         /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AutoStartPreAlarmTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> AutoStartPreAlarmTask();
        
        /// <summary>
        /// 开启预案
        /// </summary>
        /// <param name="level">预警等级</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "StartAlarmTask?level={level}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> StartAlarmTask(string level);
        /// <summary>
        /// 开启防汛预案
        /// </summary>
        /// <param name="alarmLevel">预案等级</param>
        /// <param name="planID">预案编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "StartFloodAlarm?alarmLevel={alarmLevel}&planID={planID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> StartFloodAlarm(string alarmLevel, string planID);

        /// <summary>
        /// 关闭预案
        /// </summary>
        /// <param name="endMissions">是否关闭任务</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EndFloodAlarm?endMissions={endMissions}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> EndFloodAlarm(bool endMissions);

        /// <summary>
        /// 获取预案等级列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlarmList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FloodAlarmModel> GetAlarmList();

        /// <summary>
        /// 获取防汛预案详细
        /// </summary>
        /// <param name="alarmLevel">预案等级</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFloodAlarmMissions?alarmLevel={alarmLevel}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FloodAlarmPlanModel> GetFloodAlarmMissions(string alarmLevel);

        /// <summary>
        /// 根据防汛预案类型查询计划
        /// </summary>
        /// <param name="bizType">预案类型</param>
        /// <param name="floodType">预案等级</param>
        /// <param name="userId">用户编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetTaskInfoByBizType?bizType={bizType}&floodType={floodType}&userId={userId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<floodInfoModel> GetTaskInfoByBizType(string bizType, string floodType, string userId);

        /// <summary>
        /// 防汛预案启动历史
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlertStatisticsByYear?year={year}&monthFrom={monthFrom}&monthTo={monthTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AlertStatistics> GetAlertStatisticsByYear(string year, string monthFrom, string monthTo);

        /// <summary>
        /// 多计划巡查办案定制化接口
        /// </summary>
        /// <param name="data">数组字符串  [{"LineID":"1","StartTime":"2018/04/08 08:00","EndTime":"2018/04/08 15:00","CenterID":"1","Efrom":"30.678863,110.785930", "Eto":"30.678863,110.785930",
        /// "Durations":"16","Distance":"30","Description":"5","UseStatus":"2","PlanStatus":"4","Roadwids":"4","PeopleNumber":"1","DeviceNumber":"1",
         ///"DeviceTypes":["1","2","3"],"Patrolers":["ed1336ee-4c0b-4476-9800-431ecf4f2edf"],"Position":{"x":110.785930,"y":110.785930}}]</param>
        /// <param name="keepType">保存类别:dt_pat_measure；</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CreateMultPlanInfo?data={data}&keepType={keepType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> CreateMultPlanInfo(string data, string keepType);

        #endregion



        #region 巡查统计服务

        /// <summary>
        /// 巡查同步区域图层
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SynPatrolArea", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SynPatrolArea();

        #endregion

        #region 管线统计服务

        /// <summary>
        /// 获取检查井顶高程、底高程接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetInspectionWellInfo", ResponseFormat = WebMessageFormat.Json)]
        Message GetInspectionWellInfo();
        /// <summary>
        /// 获取排水管线统计
        /// </summary>
        /// <param name="roadRange"></param>
        /// <param name="rainSection"></param>
        /// <param name="sewageSection"></param>
        /// <param name="combineSection"></param>
        /// <param name="checkWell"></param>
        /// <param name="IntoWsterWell"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetPipeStatisticsInfo?roadRange={roadRange}&rainSection={rainSection}&sewageSection={sewageSection}&combineSection={combineSection}&checkWell={checkWell}&IntoWsterWell={IntoWsterWell}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PipeStatisticsInfo> GetPipeStatisticsInfo(string roadRange, string rainSection, string sewageSection, string combineSection, string checkWell, string IntoWsterWell);
        /// <summary>
        /// 导出排水管线统计
        /// </summary>
        /// <param name="roadRange"></param>
        /// <param name="rainSection"></param>
        /// <param name="sewageSection"></param>
        /// <param name="combineSection"></param>
        /// <param name="checkWell"></param>
        /// <param name="IntoWsterWell"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportPipeStatisticsInfo?roadRange={roadRange}&rainSection={rainSection}&sewageSection={sewageSection}&combineSection={combineSection}&checkWell={checkWell}&IntoWsterWell={IntoWsterWell}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportPipeStatisticsInfo(string roadRange, string rainSection, string sewageSection, string combineSection, string checkWell, string IntoWsterWell);

        #endregion


        #region 巡查统计服务

        /// <summary>
        /// 统计计划列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="planType">计划类型 ：决定显示的字段</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetPatrolPlanListInfo?pageSize={pageSize}&pageIndex={pageIndex}&planType={planType}&layerName={layerName}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PatrolPlanInfo> GetPatrolPlanListInfo(string pageSize, string pageIndex, string planType, string layerName, string dateFrom, string dateTo);

        /// <summary>
        /// 字典列表
        /// </summary>
        /// <param name="nodeName">项目名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "dictionary/GetSelectItemList?nodeName={nodeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DataDict> GetSelectItemList(string nodeName);

        /// <summary>
        /// 获取巡查事件统计列表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetEventStatisticsInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventStatisticsInfo> GetEventStatisticsInfo(string dateFrom, string dateTo);

        /// <summary>
        /// 获取2.1巡查到位率全市
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetTaskArriveRateInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetTaskArriveRateInfo(string dateFrom, string dateTo);

        /// <summary>
        ///获取2.2设备到位率 按片区
        /// </summary>
        ///   <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetDeviceArriveRateInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetDeviceArriveRateInfo(string dateFrom, string dateTo);
        /// <summary>
        ///获取2.3事件及时上报率 按片区
        /// </summary>
        ///   <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetEventReportTimelyRateInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetEventReportTimelyRateInfo(string dateFrom, string dateTo);
        /// <summary>
        ///获取2.4网格化覆盖情况列表
        /// </summary>
        ///   <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetPressurepipeListInfo?pageSize={pageSize}&pageIndex={pageIndex}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PressurePipeStatisticInfo> GetPressurepipeListInfo(string pageSize, string pageIndex);

        /// <summary>
        ///获取2.4网格化覆盖情况综合
        /// </summary>
        ///   <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetPressurepipeInfo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PressurePipeComphInfo> GetPressurepipeInfo();

        /// <summary>
        /// 获取巡查地图上事件统计列表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolStatistics/GetEventStatisticInfoForMap?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EventStatisticsInfo> GetEventStatisticInfoForMap(string dateFrom, string dateTo);

        #endregion


        #region 维护统计服务

        /// <summary>
        /// 维护计划统计列表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetMaintenancePlanListInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MainPlanPro> GetMaintenancePlanListInfo(string dateFrom, string dateTo);

        /// <summary>
        /// 维护计划日常统计列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetMaintenancePlanListMonth?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MainPlanInfo> GetMaintenancePlanListMonth(string pageSize, string pageIndex, string direction, string sortFields, string dateFrom, string dateTo);

        /// <summary>
        /// 维护计划专项统计列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetMaintenancePlanListSpecial?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SpecialPlanInfo> GetMaintenancePlanListSpecial(string pageSize, string pageIndex, string direction, string sortFields, string dateFrom, string dateTo);

        /// <summary>
        /// 获取维护计划完成统计
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetMainPlanComInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MainPlanPro> GetMainPlanComInfo(string dateFrom, string dateTo);

        /// <summary>
        /// 获取片区范围
        /// </summary>
        /// <param name="area">片区名</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetAreaPoints?area={area}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAreaPoints(string area);
        /// <summary>
        /// 获取设施维护覆盖情况综合
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetFacilityDealCom", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MainPlanPro> GetFacilityDealCom();

        /// <summary>
        /// 获取占压占损设施处理情况列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MaintenanceStatistics/GetIllegalDeal", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MainPlanPro> GetIllegalDeal();


        /// <summary>
        /// pageSize and pageIndex are ints while dateFrom and dateTo stay strings. The template
        /// orders the query date first and paging second, and the signature orders them the other
        /// way; binding is by name. An omitted int query value binds as 0, and a non-numeric one
        /// fails conversion before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetTunnelPumpingPatrolPlan?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TunnelPumpingPatrolPlan> GetTunnelPumpingPatrolPlan(int pageSize, int pageIndex, string dateFrom, string dateTo);

        #endregion

        #region 积水管理服务

        /// <summary>
        /// Takes no parameters, so each call returns the current state, not a range.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetTunnelPumpingSituation", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TunnelPumpingSituation> GetTunnelPumpingSituation();


        /// <summary>
        /// Same paging and date rules as GetTunnelPumpingPatrolPlan: int paging bound by name
        /// regardless of order, strings for the date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetTunnelPumpingMaintenance?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TunnelPumpingMaintenance> GetTunnelPumpingMaintenance(int pageSize, int pageIndex, string dateFrom, string dateTo);

        #endregion

        #region 应急态势
        /// <summary>
        /// Attribute argument order differs from the other operations but has no effect. labelType
        /// is passed through as a raw string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetSituation?labelType={labelType}", ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        Results<string> GetSituation(string labelType);
        #endregion

        #region 公共

        /// <summary>
        /// 是常规业务统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetMtStatistics?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MtStatistics> GetMtStatistics(string dateFrom, string dateTo);


        /// <summary>
        /// 获取设施完好率统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetPerfectFacilities?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PerfectFacilities> GetPerfectFacilities(int pageSize, int pageIndex, string dateFrom, string dateTo);
        #endregion

        #region 分析服务

        /// <summary>
        /// 获取分析类图件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFXMonitorType", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFXMonitorType();

        /// <summary>
        /// 获取分析类图件
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFXMonitorInfo?pageSize={pageSize}&pageIndex={pageIndex}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FXMonitorModel> GetFXMonitorInfo(int pageSize, int pageIndex, string type);

        /// <summary>
        /// 获取近五年险情详细信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetQXInfoByYear?year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmEventDetails> GetQXInfoByYear(string year, string flowName);

        /// <summary>
        /// 获取防汛预案文档列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFXYuAnDoc", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFXYuAnDoc();


        /// <summary>
        /// The only POST here that takes a typed body. The template declares no
        /// variables, so every input arrives in the CM_Table_ReloadFields body. Only ResponseFormat
        /// is set, so the accepted request body format follows the endpoint's defaults.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFXYuAnMaterials", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<MaterialStatistics> GetFXYuAnMaterials(CM_Table_ReloadFields fields);


        /// <summary>
        /// datetime is a free-form string, and its format is not checked at the contract level.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFXYuAnPeople?datetime={datetime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PeopleStatistics> GetFXYuAnPeople(string datetime);

        #endregion

        /// <summary>
        /// Returns a bare jagged array of lists, not the Results wrapper used elsewhere, so the
        /// JSON carries no status envelope. Changing the return type changes the response shape for
        /// every client. The date stays a string, and its parsing is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPumpStressByDay?date={date}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        List<Pupum>[][] GetPumpStressByDay(string date);

        /// <summary>
        /// Read-only lookup filtered by a date string and a pump name. It pairs with
        /// addElectricity, which writes the same data.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetElectricityByDay?date={date}&pumpName={pumpName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<Electricity> GetElectricityByDay(string date, string pumpName);
        /// <summary>
        /// Add or update one pump's electricity reading over GET. The query and the signature list
        /// the parameters in different orders; WCF binds UriTemplate variables by name, so
        /// reordering either side is harmless, but renaming one side without the other breaks the
        /// binding. id is an int and Electricity a float, so a query value that does not convert to
        /// those types is rejected before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "addElectricity?id={id}&operType={operType}&date={date}&pumpName={pumpName}&Electricity={Electricity}&state={state}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status addElectricity(string operType, string date, string pumpName, float Electricity, string state, int id);







        /// <summary>
        /// 获取井盖简述详情
        /// </summary>
        /// <param name="Caseno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetJsgdInfoByCaseno?Caseno={Caseno}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<JsgdInfo> GetJsgdInfoByCaseno (string Caseno);

        #region 市政失信统计列表函数
        /// <summary>
        /// year and the dateFrom/dateTo range are all strings, so the contract does not enforce how
        /// they relate. The implementation decides which filter wins.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetConstructsiteAndIllegalityList?year={year}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ConstructsiteAndIllegalityInfo> GetConstructsiteAndIllegalityList(string year, string dateFrom, string dateTo);

        /// <summary>
        /// 获取市损详单
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码（查询页码）</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="patrolMan">巡查员</param>
        /// <param name="illegalType">违规类别</param>
        /// <param name="eventInfo">事件标题</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetConstructAndIllegalDetailList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&patrolMan={patrolMan}&eventInfo={eventInfo}&illegalType={illegalType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailList(string pageSize, string pageIndex, string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType);

        /// <summary>
        /// 获取市损详单
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="patrolMan">巡查员</param>
        /// <param name="illegalType">违规类别</param>
        /// <param name="eventInfo">事件标题</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetConstructAndIllegalDetailListWithNoPaging?dateFrom={dateFrom}&dateTo={dateTo}&patrolMan={patrolMan}&eventInfo={eventInfo}&illegalType={illegalType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailListWithNoPaging(string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType);

        /// <summary>
        /// 导出市损详单列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="patrolMan"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportConstructAndIllegalDetailUrl?dateFrom={dateFrom}&dateTo={dateTo}&patrolMan={patrolMan}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportConstructAndIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo);



        /// <summary>
        /// 获取管线水位详情统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetPipelineWaterLevelList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PipelineWaterLevelRecordInfo> GetPipelineWaterLevelList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan);

        /// <summary>
        /// 导出排水设施列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportPipelineWaterLevelInfoUrl?dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportPipelineWaterLevelInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan);

        /// <summary>
        /// 获取检查井病害及占压占板统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetCheckWellDrainageFacilityList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CheckWellPatrolInfo> GetCheckWellDrainageFacilityList(string pageSize, string pageIndex, string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease);

        /// <summary>
        /// 导出排水设施列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportCheckWellDrainageFacilityUrl?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportCheckWellDrainageFacilityUrl(string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease);
        /// <summary>
        /// 获取排水设施列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetDrainageFacilityList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}&deviceType={deviceType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DrainageFacilityPatrolInfo> GetDrainageFacilityList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, string deviceType);

        /// <summary>
        /// 导出排水设施列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportDrainageFacilityUrl?dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}&deviceType={deviceType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportDrainageFacilityUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, string deviceType);
        /// <summary>
        /// 获取倒虹吸巡检统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetInvertedSiphonInfoList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<InvertedSiphonPatrolInfo> GetInvertedSiphonInfoList(string pageSize, string pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease);

        /// <summary>
        /// 导出倒虹吸管列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportInvertedSiphonInfoUrl?dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportInvertedSiphonInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease);


        /// <summary>
        /// 导出排水覆盖物列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportDrainageFacilityCoverUrl?dateFrom={dateFrom}&dateTo={dateTo}&location={location}&department={department}&patrolMan={patrolMan}&isDisease={isDisease}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportDrainageFacilityCoverUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease);

        /// <summary>
        /// A parameterless GET under the CaseManageOper prefix that starts a data sync and reports
        /// the outcome as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManageOper/SyncSitekeyData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> SyncSitekeyData();

        /// <summary>
        /// 获取综合统计 表6人井损失
        /// </summary>
        /// <param name="year"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="patrolMan"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilityIllegalList?year={year}&dateFrom={dateFrom}&dateTo={dateTo}&patrolMan={patrolMan}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilityIllegalStatistic> GetFacilityIllegalList(string year, string dateFrom, string dateTo, string patrolMan, string eventInfo);

        /// <summary>
        /// 统计设施损坏信息详单（导出）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="patrolMan"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFacilityIllegalDetailUrl?dateFrom={dateFrom}&dateTo={dateTo}&patrolMan={patrolMan}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFacilityIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo);

        /// <summary>
        /// 获取窨井盖维护记录播报
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType">设施类型 ： 设施类型：1井盖；2检查井；3进水口；4截流井；5卫生防疫；6水闸；7路面维护；8泵站设备(设备records+泵站.record)；9倒虹吸</param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilityMaintenanceList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&facilityType={facilityType}&location={location}&eventInfo={eventInfo}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilityMaintenanceInfo> GetFacilityMaintenanceList(string pageSize, string pageIndex, string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station);

        /// <summary>
        /// 获取设施维护量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilityStatisticalInfo?dateFrom={dateFrom}&dateTo={dateTo}&facilityType={facilityType}&location={location}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilityStatisticalInfo> GetFacilityStatisticalInfo(string dateFrom, string dateTo, string facilityType, string location, string eventInfo);

        /// <summary>
        /// 导出窨井盖维护记录播报导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFacilityMaintenanceUrl?dateFrom={dateFrom}&dateTo={dateTo}&facilityType={facilityType}&location={location}&eventInfo={eventInfo}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFacilityMaintenanceUrl(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station);

        /// <summary>
        /// 用于cad客户端显示excel表格
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFacilityMaintenanceUrlIIS?type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFacilityMaintenanceUrlIIS(string type);

        /// <summary>
        /// 获取设备、设施等紧急处置情况统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilityEmergencyDealList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&facilityType={facilityType}&eventState={eventState}&eventInfo={eventInfo}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilityEmergencyDealInfo> GetFacilityEmergencyDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, string station);

        /// <summary>
        /// 导出设备、设施等紧急处置情况统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFacilityEmergencyDealUrl?dateFrom={dateFrom}&dateTo={dateTo}&facilityType={facilityType}&eventState={eventState}&eventInfo={eventInfo}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFacilityEmergencyDealUrl(string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, string station);
        /// <summary>
        /// 获取设备、设施等日常巡查情况统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="department"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilityDailyPatrolDealList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventInfo={eventInfo}&department={department}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilityEmergencyDealInfo> GetFacilityDailyPatrolDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventState, string eventInfo, string department, string station);

        /// <summary>
        /// 导出设备、设施等日常巡查情况统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="department"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFacilityDailyPatrolDealUrl?dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventInfo={eventInfo}&department={department}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFacilityDailyPatrolDealUrl(string dateFrom, string dateTo, string eventState, string eventInfo, string department, string station);

        /// <summary>
        /// 设施专项任务
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="taskSource"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFacilitySpecialTasksList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&taskSource={taskSource}&eventInfo={eventInfo}&station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FacilitySpecialTasksInfo> GetFacilitySpecialTasksList(string pageSize, string pageIndex, string dateFrom, string dateTo, string taskSource, string eventInfo, string station);

        /// <summary>
        /// 获取用户所在严畜片区
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Maintenance/GetBizAreas?userID={userID}&bizName={bizName}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        Results<BizArea> GetBizAreas(string userID, string bizName,string station);


        #endregion


        #region 降雨后统计

        /// <summary>
        /// The date range arrives as two strings with no format enforced by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetAfterRainEvaluateInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AfterRainEvaluateInfo> GetAfterRainEvaluateInfo(string dateFrom, string dateTo);
        /// <summary>
        /// Uses the same date-range contract as GetAfterRainEvaluateInfo. The paged variant is
        /// GetEventOverviewWithPagingForPoliceEvent, which returns the same PolicePointInfo type.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetPoliceEventInfo?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PolicePointInfo> GetPoliceEventInfo(string dateFrom, string dateTo);
        /// <summary>
        /// 获取报警事件（降雨后统计-事件列表）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventOverviewWithPagingForPoliceEvent?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PolicePointInfo> GetEventOverviewWithPagingForPoliceEvent(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);


        #endregion

        #region 隧道统计

        /// <summary>
        /// 获取隧道设施巡查处置数据和详单（按对象类型为隧道/桥梁）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetTunnelPatrolAndDealList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo);

        /// <summary>
        /// 获取隧道设施巡查处置数据和详单（按对象类型为隧道/桥梁）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetTunnelPatrolAndDealListWithNoPaging?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TunnelPatrolAndDealInfo> GetTunnelPatrolAndDealListWithNoPaging(string dateFrom, string dateTo, string eventType, string eventInfo);

        /// <summary>
        /// 导出隧道设施巡查处置
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportTunnelPatrolAndDealUrl?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportTunnelPatrolAndDealUrl(string dateFrom, string dateTo, string eventType, string eventInfo);
        #endregion

        #region 排水模型发布
        /// <summary>
        /// 淹积
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="strNetName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManageOper/{mapServerName}/BlockageAnalysis?strNetName={strNetName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BlockageAnalysis> BlockageAnalysis(string mapServerName, string strNetName);
        #endregion

        #region 防汛统计
        /// <summary>
        /// 获取防汛检查列表统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFloodControlCheckList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FloodControlCheckInfo> GetFloodControlCheckList(string pageSize, string pageIndex, string dateFrom, string dateTo,  string eventType, string eventInfo);

        /// <summary>
        /// 导出防汛检查列表统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFloodControlCheckUrl?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFloodControlCheckUrl(string dateFrom, string dateTo, string eventType, string eventInfo);

        /// <summary>
        /// 获取防汛风险处置列表统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetFloodRiskDealList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FloodRiskDealInfo> GetFloodRiskDealList(string pageSize, string pageIndex, string dateFrom, string dateTo, string station, string eventInfo);

        /// <summary>
        /// 导出防汛风险处置统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportFloodRiskDealStatisticUrl?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportFloodRiskDealStatisticUrl(string dateFrom, string dateTo, string station, string eventInfo);
        #endregion

        #region 隧道专项

        /// <summary>
        /// 获取隧道专项列表统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/GetSpecialTunnelTaskList?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SpecialTunnelTaskInfo> GetSpecialTunnelTaskList(string pageSize, string pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo);

        /// <summary>
        /// 导出隧道专项统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Statistics/ExportSpecialTunnelTaskUrl?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportSpecialTunnelTaskUrl(string dateFrom, string dateTo, string eventType, string eventInfo);

        #endregion

        #region 案件表刷新
        /// <summary>
        /// 案件表刷新
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "RefreshTable", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status RefreshTable();
        #endregion

        #region 任务维护期限检测

        /// <summary>
        /// 检测维护任务是否过期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintaince/MaintainceTaskExpiredTip", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string MaintainceTaskExpiredTip();

        #endregion


        #region 视频连接管道

        /// <summary>
        /// 获取视频未关联的管道信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="roadName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetUnConnectedVideoPipe?roadName={roadName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUnConnectedVideoPipe(string mapServerName, string layerId, string roadName);

        /// <summary>
        /// 根据设备类型和设备编号获取设备信息
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="deviceNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "EquipmentOpr/GetEquipmentInfo?deviceType={deviceType}&deviceNo={deviceNo}", ResponseFormat = WebMessageFormat.Json)]
        Message GetEquipmentInfo(string deviceType, string deviceNo);
        #endregion



        #region 案件表更新
        /// <summary>
        /// 案件表数据更新
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Statistics/UpdateStationByTable?tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateStationByTable(string tableName);

        #endregion

        #region 统一


        /// <summary>
        /// getMapInfo的别名
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapInfo(string mapServerName, string callback,string client, string token, string f,string annotation);

        /// <summary>
        /// 根据参数，导出指定图像
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="f">f - 响应格式 - 输出响应格式。值为 html、json 或 image。默认值为 html。 通常用于浏览器的 html、图像格式或者应用程序的 json 响应。</param>
        /// <param name="bbox">bbox - 范围 - 以 xmin,ymin,xmax,ymax 表示的 bounding box 字符串。</param>
        /// <param name="size">size - 图像大小 - 图像的宽度和高度（像素数）。</param>
        /// <param name="dpi">dpi - 每英寸点数 - 将导出图像的每英寸点数。 此值是一个可选参数。 默认值为 96。</param>
        /// <param name="imageSR">imageSR - 图像空间参考 - 用于投影 bounding box (bbox) 及图像的 WKID。  如果未指定，则假定为映射服务器的参考系。</param>
        /// <param name="bboxSR">bboxSR - 范围空间参考 -用于范围几何（bbox 参数）的 WKID。如果未指定，则假定为映射的空间参考系。</param>
        /// <param name="format">format - 格式 - 图像格式类型。为 .png、.png8、.png24、.jpg、.pdf、.bmp、.gif 、tiff 和 .jpgpng 中的一种。 默认情况下，如未指定格式，但 imageServer 返回 .png。 如果指定了 Null，则不会创建该映射图像。这种情况下，您只能使用 imagemap 标记。</param>
        /// <param name="layerDefs">layerDefs - 图层定义 - 允许您根据图层定义中的表达式过滤显示的要素。</param>
        /// <param name="layers">layers - 图层 - 要在映射图像上显示的图层：如果未指定，将显示所有图层。</param>
        /// <param name="transparent">transparent - 透明效果 - 如设置为 true，表示背景色透明；如为 false，表示非透明。</param>
        /// <param name="time">time - 时间 - 用于表示单个值或一个由两个逗号分隔的时间瞬间值。 它代表要导出的映射时间范围。</param>
        /// <param name="layerTimeOptions">layerTimeOptions - 图层时间选项http://www.arcgis.com/home/item.html?id=0cf692e0a1c047d7b9db5f44e86f6d43-- A JSON Object where each index represents the layer id and each value represents the per layer time options. Most of the time the specified time extent (time parameter) is supplied at the service layer. If the time extent is different for each layer, you can specify it at the individual layer via this parameter.</param>
        /// <param name="dynamicLayers">dynamicLayers - 动态图层 - 一个 JSON 对象，表示各图层如何检索数据信息。 此参数在 layers 参数中指定的图层优先于正默认值。</param>
        /// <param name="gdbVersion">gdbVersion - GDB 版本 - 如果地图服务是管理 ArcGIS Geodatabase 的版本数据，将使用这项控制，以根据选择的分支（指定的版本）在相关表上执行查询。</param>
        /// <param name="mapScale">mapScale - 地图比例 - 当在 ArcGIS Server 的动态图层服务的地图图层中定义了 scaleSymbols 属性时，将使用这项控制。此外，当指定为 scaleSymbols 设为 true 且支持使用光栅图像的动态符号时，将使用这个值来呈现符号大小。</param>
        /// <param name="annotation">annotation - 注释图层 - 一个可选的参数，用于确定在导出时是否应包含地图图层的注记图层（请参见图层属性以了解更多信息）。 如未指定，则为“null”，并且不会从导出映射中排除任何注记。 指定 FALSE 排除注记图层，而 TRUE 则包括任何注记图层。 注释图层的使用可使注释显示标注重叠（请参见 http://help.arcgis.com/en/arcgisserver/10.0/apis/rest/export.html）</param>
        /// <param name="disableCache">disableCache - 不使用缓存 - 当此参数设置为“true”时，就不会使用服务缓存。</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}")]
        Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache);

        /// <summary>
        /// 根据参数，导出指定图像（ExportPost）
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="requestStream">参数对象链接</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/export", Method = "POST")]
        Stream ExportPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 获取监控指标信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorData", ResponseFormat = WebMessageFormat.Json)]
        Results<MonitorData> GetMonitorData();


        /// <summary>
        /// 获取监控指标历史数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorHistroyData?startTime={startTime}&endTime={endTime}&station={station}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<MonitorHisData> GetMonitorHistroyData(string startTime, string endTime, string station, string type);


        /// <summary>
        /// Returns a plain int with no Results or Status envelope, so callers read a bare JSON
        /// number.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorNum", ResponseFormat = WebMessageFormat.Json)]
        int GetMonitorNum();

        /// <summary>
        /// Takes the same four query parameters as GetMonitorHistroyData but returns a list of
        /// lists, one inner list per compared series. Keep the two signatures aligned if either
        /// changes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMonitorComparedData?startTime={startTime}&endTime={endTime}&station={station}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<List<MonitorHisData>> GetMonitorComparedData(string startTime, string endTime, string station, string type);

        /// <summary>
        /// 接收监测信息并保存到表中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncJDInfoToEventTable", ResponseFormat = WebMessageFormat.Json)]
        string SyncJDInfoToEventTable();


        #endregion
    }
}
