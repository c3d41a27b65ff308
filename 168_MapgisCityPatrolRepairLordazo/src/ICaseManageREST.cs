/*
 * Defines the WCF REST contract the service host exposes over HTTP. Each member is an
 * [OperationContract] bound to a URL, either explicitly through a UriTemplate or implicitly
 * through [WebGet]/[WebInvoke], which derive the path and query from the method and parameter
 * names. The calls fall into four groups: material requisition and purchase orders looked up by
 * case number, event code or plant code; paged and exportable statistics reports; user sync and
 * login; and video-monitoring sessions. Results come back wrapped in ResultData<T>,
 * ResultWithoutData or Results<T>, or as a plain bool, string or Status. The interface holds no
 * state, so all behaviour lives in the implementing class.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapgisCity_PatrolRepair_Lordazo.Entity;
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using MapgisCity_PatrolRepair_Lordazo.Code.Model;
using Peldavia.MapGISCitySvr.CaseManage.Entity;
using Peldavia.Lawercase.Entity;
using Peldavia.Lawercase.Old.Entity;
using MapgisCity_PatrolRepair_Lordazo.Dao;
using Peldavia.MapGISCity_PatrolRepair_Lordazo.Model;
using Peldavia.MapGISCity_PatrolRepair_Lordazo.Biz;

namespace MapgisCity_PatrolRepair_Lordazo
{
	/// <summary>
	/// 巡维中间层接口
	/// 函数返回值可以是基本类型，也可以是复杂的数据类型
	/// 返回值的数据类型有两种包装，一种是'ResultData<DataType>'；另外一种是'ResultWithoutData'
	/// </summary>
	[ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
	public interface ICaseManageREST
	{
		#region 客户端接口

		/// <summary>
		/// The explicit UriTemplate pins this to GET on the fixed path CaseManage/test under the
		/// service base address, so renaming the method does not change its URL. For the [WebGet]
		/// members below, renaming the method does change the URL.
		/// </summary>
		[OperationContract]
		[Description("服务接口测试")]
		[WebInvoke(Method = "GET", UriTemplate = "CaseManage/test")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		string test();


		/// <summary>
		/// Takes no parameters, so the fixed path CaseManage/Login carries no arguments into the
		/// method, and any query string sent with it is ignored by the binding.
		/// </summary>
		[OperationContract]
		[Description("登录")]
		[WebInvoke(Method = "GET", UriTemplate = "CaseManage/Login")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		String login();

		/// <summary>
		/// [WebGet] with no UriTemplate makes WCF build the route from names, for example GET
		/// .../GetMaterialInfoList?WERKS=1000. Renaming the method or the WERKS parameter therefore
		/// changes the public URL. A request without WERKS binds it as null.
		/// </summary>
		[OperationContract]
		[Description("根据工厂代码获取物料信息")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<MaterialBean> GetMaterialInfoList(string WERKS);
		
		/// <summary>
		/// userID is an int bound from the query string. If it is omitted it takes the default 0,
		/// and a non-numeric value such as userID=abc fails conversion before the method runs.
		/// gcCode is a string and arrives as null when absent.
		/// </summary>
		[OperationContract]
		[Description("根据用户ID或者工厂代码获取物料库和成本中心")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<QiYeBean> FetchWuLiaoChenBenList(int userID, string gcCode);
		
		/// <summary>
		/// The answer comes back as ResultData&lt;string&gt; rather than a bool, so clients
		/// interpret the string payload. bizCode and objType bind from query parameters with
		/// exactly those names.
		/// </summary>
		[OperationContract]
		[Description("是否存在成本中心")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<string> ExistCBCenter(string bizCode, string objType);

		/// <summary>
		/// gcCode and kuCode are the same pair that FetchWuLiaoByZu takes before its extra zuCode,
		/// so the group lookup and the material lookup share the same factory and store keys.
		/// </summary>
		[OperationContract]
		[Description("根据物料库代码获取物料组列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoZuBean> FetchWuLiaoZuByKu(string gcCode, string kuCode);

		/// <summary>
		/// Three query parameters, all strings. Any of them missing binds as null rather than
		/// failing the request, so the implementation sees null for an omitted level.
		/// </summary>
		[OperationContract]
		[Description("根据物料组代码获取物料列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoBean> FetchWuLiaoByZu(string gcCode, string kuCode, string zuCode);


		/// <summary>
		/// [WebInvoke] without Method defaults to POST. With one parameter and the default bare
		/// body style, the whole request body is deserialized into WuLiaoOrderBean, and a body that
		/// cannot be deserialized is rejected before the method runs. Per its description, this one
		/// call serves both issuing and returning material.
		/// </summary>
		[OperationContract]
		[Description("领料/退料")]
		[WebInvoke]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultWithoutData PostWuLiaoOrder(WuLiaoOrderBean bean);

		/// <summary>
		/// Web-front counterpart of FetchUsedWuliaoList. It keeps the same caseNo key and adds
		/// gcCode and cbCenterCode, all read from query parameters named exactly like the
		/// arguments.
		/// </summary>
		[OperationContract]
		[Description("前端根据工单号获取已领物料列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoBean> WebFetchUsedWuliaoList(string caseNo,string gcCode,string cbCenterCode);

		/// <summary>
		/// Only caseNo is supplied, so the result is the material drawn for that case regardless of
		/// factory or cost centre.
		/// </summary>
		[OperationContract]
		[Description("根据工单号获取已领物料列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoBean> FetchUsedWuliaoList(string caseNo);

		/// <summary>
		/// queryInfo is a second free-form query parameter alongside gsCode. When a client leaves
		/// it off, it binds as null, not as an empty string.
		/// </summary>
		[OperationContract]
		[Description("根据公司代码获取供应商列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<SAPBean> FetchGongYinShangByGSCode(string gsCode, string queryInfo);
		
		/// <summary>
		/// Parameterless GET at .../FetchShuiMaList that returns the tax-code values as strings
		/// inside ResultData.
		/// </summary>
		[OperationContract]
		[Description("获取税码枚举值")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<string> FetchShuiMaList();
		
		/// <summary>
		/// flowName is the only lookup key, taken from the query string as ?flowName=...
		/// </summary>
		[OperationContract]
		[Description("获取流程编码")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<string> FetchPreCodeByFlowName(string flowName);
		
		/// <summary>
		/// POST whose body is a single CaiGouOrderBean, deserialized the same way as
		/// PostWuLiaoOrder.
		/// </summary>
		[OperationContract]
		[Description("生成采购订单")]
		[WebInvoke]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultWithoutData AddCaiGouOrder(CaiGouOrderBean bean);
		
		/// <summary>
		/// Delete takes the same CaiGouOrderBean body as AddCaiGouOrder rather than a bare key, so
		/// the delete request must carry whatever bean fields the implementation uses to identify
		/// the order.
		/// </summary>
		[OperationContract]
		[Description("删除采购订单")]
		[WebInvoke]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultWithoutData DelCaiGouOrder(CaiGouOrderBean bean);
		
		/// <summary>
		/// Lists purchase orders by caseNo. FetchUsedCaiGouOrderListByEventCode returns the same
		/// bean type keyed by event code instead.
		/// </summary>
		[OperationContract]
		[Description("根据工单号获取已采购订单列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderList(string caseNo);
		
		/// <summary>
		/// Runs through a parameterless GET at .../DistributeData and reports back as
		/// ResultData&lt;string&gt;. Every GET to that address reaches the method.
		/// </summary>
		[OperationContract]
		[Description("主数据库分发数据到子数据库")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<string> DistributeData();
		
		/// <summary>
		/// Also a parameterless GET, at .../Delivery. The contract carries no argument to limit
		/// what one call processes.
		/// </summary>
		[OperationContract]
		[Description("定时发料")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<string> Delivery();
		
		/// <summary>
		/// Event-code twin of FetchUsedCaiGouOrderList, with the same return type but looked up by
		/// eventCode.
		/// </summary>
		[OperationContract]
		[Description("根据事件编号获取已采购订单列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderListByEventCode(string eventCode);
		
		/// <summary>
		/// Event-code twin of FetchUsedWuliaoList, returning the same WuLiaoBean list type.
		/// </summary>
		[OperationContract]
		[Description("根据事件编号获取已领物料列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoBean> FetchUsedWuliaoListByEventCode(string eventCode);

		/// <summary>
		/// Carries InterceptionType.Nothing instead of the Logging_Authority_Version value used by
		/// the client calls above. All five arguments are strings from the query string, so isSafe
		/// and isHttps arrive as text such as "true" or "1", and the implementation decides how to
		/// read them.
		/// </summary>
		[OperationContract]
		[Description("LDAP登录")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Nothing)]
		ResultData<ServerConfigInfo> UserLoginByLDAP(string userName, string pwd, string corp, string isSafe,string isHttps);


		/// <summary>
		/// Returns a bare bool rather than a result wrapper, so a client only learns success or
		/// failure. It uses the same Nothing interception as UserLoginByLDAP.
		/// </summary>
		[OperationContract]
		[Description("自动添加主键")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Nothing)]
		bool AlterPrimaryKeys();

		/// <summary>
		/// Parameterless GET returning a bool, with Nothing interception like its neighbours.
		/// </summary>
		[OperationContract]
		[Description("自动移交")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Nothing)]
		bool HandOverAttUpdateFlow();


		/// <summary>
		/// Parameterless GET returning a bool, with the same interception setting as
		/// AlterPrimaryKeys and HandOverAttUpdateFlow.
		/// </summary>
		[OperationContract]
		[Description("刷新工程反馈状态")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Nothing)]
		bool RefreshCaseFeedBackState();

		/// <summary>
		/// Returns a plain string with no wrapper, at .../TestProjectInterface.
		/// </summary>
		[OperationContract]
		[Description("测试工程接口")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Nothing)]
		string TestProjectInterface();

		/// <summary>
		/// Detail variant of FetchUsedWuliaoList. It takes the same caseNo and returns the same
		/// bean type, but per its description it lists the individual draw records.
		/// </summary>
		[OperationContract]
		[Description("根据工单号获取已领物料过程记录列表")]
		[WebGet]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		ResultData<WuLiaoBean> FetchUsedWuliaoDetailList(string caseNo);

        /// <summary>
        /// Detail variant of FetchUsedCaiGouOrderList. Per its description, deleted orders are
        /// included alongside purchased ones.
        /// </summary>
        [OperationContract]
        [Description("根据工单号获取全部已采购和已删除的订单列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderDetailList(string caseNo);

        #region 统计报表 - for web
        /// <summary>
        /// The explicit template lists all eight query parameters, and each is typed string. Paging
        /// values such as pageSize=20&amp;pageIndex=1 therefore arrive as text, and a missing one
        /// binds as null, which leaves parsing and defaults to the implementation. Because
        /// UriTemplate matches query parameters by name, their order in the URL does not matter.
        /// </summary>
        [OperationContract]
        [Description("员工绩效统计 - X所")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetXDepartInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<XDepart> GetXDepartInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo);

        /// <summary>
        /// Same eight-parameter template as GetXDepartInfo. Only the path segment and the result
        /// model differ.
        /// </summary>
        [OperationContract]
        [Description("员工绩效统计 - 综合维护组")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetMaintainGroupInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<MaintainGroup> GetMaintainGroupInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo);

        /// <summary>
        /// Same paging, sorting and filter parameters as the other performance reports, returning
        /// TestGroup rows.
        /// </summary>
        [OperationContract]
        [Description("员工绩效统计 - 检测组")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetTestGroupInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<TestGroup> GetTestGroupInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo);

        /// <summary>
        /// Same parameter set as the other performance reports, returning TechRole rows.
        /// </summary>
        [OperationContract]
        [Description("员工绩效统计 - 技术员")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetTechRoleInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<TechRole> GetTechRoleInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo);

        /// <summary>
        /// No paging or sorting parameters, so the whole matching set comes back in one
        /// Results&lt;ValveMaintaince&gt;. It is filtered by area, bizName and a dateFrom/dateTo
        /// range.
        /// </summary>
        [OperationContract]
        [Description("阀门养护")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetValveMaintainceInfo?area={area}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<ValveMaintaince> GetValveMaintainceInfo(string area, string bizName,string dateFrom, string dateTo);

        /// <summary>
        /// Same area, bizName and date-range filter as GetValveMaintainceInfo, returning
        /// CourtyardBizModel rows.
        /// </summary>
        [OperationContract]
        [Description("庭院业务统计")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetCourtyardBizInfo?area={area}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<CourtyardBizModel> GetCourtyardBizInfo(string area, string bizName,string dateFrom, string dateTo);

        /// <summary>
        /// Ten query parameters: the performance-report set plus caseInfo and flowName. Rows come
        /// back as Results&lt;string&gt; rather than a typed model.
        /// </summary>
        [OperationContract]
        [Description("小型拆改移")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetRepairRemoveChangeinfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetRepairRemoveChangeinfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName);

        /// <summary>
        /// Export pair of GetRepairRemoveChangeinfo. It drops pageSize, pageIndex, sortFields and
        /// direction, so it is not limited to one page. Unlike the query, it has no Description
        /// attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportRepairRemoveChangeinfo?depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportRepairRemoveChangeinfo(string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName);

        /// <summary>
        /// key is the only filter, passed as ?key=... for looking up patrol-area names.
        /// </summary>
        [OperationContract]
        [Description("获取管网巡视网格名称列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetPipelinePatrolAreaList?key={key}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetPipelinePatrolAreaList(string key);

        /// <summary>
        /// Area plus a dateFrom/dateTo range. ExportPipelinePatrolInfo takes exactly the same three
        /// parameters, so a client can reuse one set of filters for view and export.
        /// </summary>
        [OperationContract]
        [Description("管网巡视")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetPipelinePatrolInfo?area={area}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<PipelinePatrol> GetPipelinePatrolInfo(string area, string dateFrom, string dateTo);

        /// <summary>
        /// Export pair of GetPipelinePatrolInfo, returning Results&lt;string&gt; rather than
        /// PipelinePatrol rows.
        /// </summary>
        [OperationContract]
        [Description("导出管网巡视")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportPipelinePatrolInfo?area={area}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportPipelinePatrolInfo(string area, string dateFrom, string dateTo);

        /// <summary>
        /// Takes only dateFrom with no dateTo, unlike most reports here. Any period the report
        /// covers is derived from that single date in the implementation.
        /// </summary>
        [OperationContract]
        [Description("第三方施工管控")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetThirdConstructControlInfo?area={area}&dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<ThirdConstructControl> GetThirdConstructControlInfo(string area, string dateFrom);

        /// <summary>
        /// Same area and single dateFrom as GetThirdConstructControlInfo.
        /// </summary>
        [OperationContract]
        [Description("导出第三方施工管控")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportThirdConstructControlInfo?area={area}&dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportThirdConstructControlInfo(string area, string dateFrom);

        /// <summary>
        /// Area-name lookup by key, parallel to GetPipelinePatrolAreaList but for the meter-reading
        /// report.
        /// </summary>
        [OperationContract]
        [Description("获取工商户抄表网格名称列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetGSHMeterReadingAreaList?key={key}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetGSHMeterReadingAreaList(string key);

        /// <summary>
        /// Area plus a date range, mirrored exactly by ExportGSHMeterReadingInfo.
        /// </summary>
        [OperationContract]
        [Description("工商户抄表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetGSHMeterReadingInfo?area={area}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<GSHMeterReading> GetGSHMeterReadingInfo(string area, string dateFrom, string dateTo);

        /// <summary>
        /// Export pair of GetGSHMeterReadingInfo with identical parameters.
        /// </summary>
        [OperationContract]
        [Description("导出工商户抄表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportGSHMeterReadingInfo?area={area}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportGSHMeterReadingInfo(string area, string dateFrom, string dateTo);

        /// <summary>
        /// Like GetThirdConstructControlInfo, this takes area and a lone dateFrom.
        /// </summary>
        [OperationContract]
        [Description("非计划性工作统计报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetNoPlanWorkStatisticInfo?area={area}&dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<NoPlanWorkStatistic> GetNoPlanWorkStatisticInfo(string area, string dateFrom);

        /// <summary>
        /// Export pair of GetNoPlanWorkStatisticInfo with identical parameters.
        /// </summary>
        [OperationContract]
        [Description("导出非计划性工作统计报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportNoPlanWorkStatisticInfo?area={area}&dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportNoPlanWorkStatisticInfo(string area, string dateFrom);
        #endregion

        #region 材料、人工、安检 报表
        /// <summary>
        /// Parameterless GET that lists station names. Values from it feed the station parameter of
        /// GetMaterialReportInfo and ExportMaterialReportInfo.
        /// </summary>
        [OperationContract]
        [Description("获取材料报表站点名称列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetMaterialStation")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetMaterialStation();

        /// <summary>
        /// Filtered by station plus a dateFrom/dateTo range, and not paged.
        /// </summary>
        [OperationContract]
        [Description("材料报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetMaterialReportInfo?station={station}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<MaterialModel> GetMaterialReportInfo(string station, string dateFrom, string dateTo);

        /// <summary>
        /// Same station and date-range parameters as GetMaterialReportInfo.
        /// </summary>
        [OperationContract]
        [Description("导出材料报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportMaterialReportInfo?station={station}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportMaterialReportInfo(string station, string dateFrom, string dateTo);

        /// <summary>
        /// Parameterless station list for the manual-labour report, separate from
        /// GetMaterialStation.
        /// </summary>
        [OperationContract]
        [Description("获取人工报表站点名称列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetManualStation")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetManualStation();

        /// <summary>
        /// Same parameter shape as GetMaterialReportInfo, returning ManualModel rows.
        /// </summary>
        [OperationContract]
        [Description("人工报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetManualReportInfo?station={station}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<ManualModel> GetManualReportInfo(string station, string dateFrom, string dateTo);

        /// <summary>
        /// Export pair of GetManualReportInfo with identical parameters.
        /// </summary>
        [OperationContract]
        [Description("导出人工报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportManualReportInfo?station={station}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportManualReportInfo(string station, string dateFrom, string dateTo);

        /// <summary>
        /// Paged like the performance reports and adds caseInfo. There is no flowName, unlike
        /// GetRepairRemoveChangeinfo.
        /// </summary>
        [OperationContract]
        [Description("碰接台账统计 - BillCollision")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetBillCollisionInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<BillCollisionModel> GetBillCollisionInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Export pair of GetBillCollisionInfo without the paging and sorting parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportBillCollisionInfo?depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<String> ExportBillCollisionInfo(string depart, string name, string caseInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Lists stations filtered by bizName and eventName. It has no Description attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetAllStationListInfo?bizName={bizName}&eventName={eventName}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetAllStationListInfo(string bizName, string eventName);

        /// <summary>
        /// Takes station on top of the bizName/eventName pair used by GetAllStationListInfo, plus
        /// flowName, so a station name from that list can narrow the performers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetAllPerformer?station={station}&flowName={flowName}&bizName={bizName}&eventName={eventName}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetAllPerformer(string station, string flowName, string bizName, string eventName);

        /// <summary>
        /// Same nine parameters as GetBillCollisionInfo, returning PermuteModel rows.
        /// </summary>
        [OperationContract]
        [Description("置换台账统计 - Permute")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetPermuteInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<PermuteModel> GetPermuteInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Export pair of GetPermuteInfo without the paging and sorting parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportPermuteInfo?depart={depart}&name={name}&caseInfo={caseInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<String> ExportPermuteInfo(string depart, string name, string caseInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Filtered by depart and a date range, with no paging.
        /// </summary>
        [OperationContract]
        [Description("工商户安检")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetCommercialSecurityInfo?depart={depart}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<CommercialSecurityModel> GetCommercialSecurityInfo(string depart, string dateFrom, string dateTo);
        /// <summary>
        /// Station list keyed by bizName only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetCommercialSecurityStation?bizName={bizName}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetCommercialSecurityStation(string bizName);
        #endregion
        #endregion

        
        #region 科创 - 设备巡维激励积分表
        /// <summary>
        /// Parameter order here is dateFrom, dateTo, station, while the material and manual reports
        /// put station first. The URL binding matches by name, but C# callers of an implementation
        /// pass arguments by position.
        /// </summary>
        [OperationContract]
        [Description("长沙激励积分报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetEquipmentMaintanceInfo?dateFrom={dateFrom}&dateTo={dateTo}&station={station}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<EquipmentMaintance> GetEquipmentMaintanceInfo(string dateFrom, string dateTo, string station);

        /// <summary>
        /// Export pair with the same three parameters in the same order as
        /// GetEquipmentMaintanceInfo.
        /// </summary>
        [OperationContract]
        [Description("导出长沙激励积分报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportEquipmentMaintanceInfo?dateFrom={dateFrom}&dateTo={dateTo}&station={station}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportEquipmentMaintanceInfo(string dateFrom, string dateTo, string station);

        /// <summary>
        /// A single dateFrom selects the day, per the description of a daily report.
        /// </summary>
        [OperationContract]
        [Description("长沙新生产日报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetProductDailyInfo?dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<ProductDaily> GetProductDailyInfo(string dateFrom);

        /// <summary>
        /// Export pair of GetProductDailyInfo, taking the same single date.
        /// </summary>
        [OperationContract]
        [Description("导出长沙新生产日报表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportProductDailyInfo?dateFrom={dateFrom}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportProductDailyInfo(string dateFrom);
        #endregion

        #region 抢修事件
        /// <summary>
        /// Twelve string query parameters. On top of paging, sorting and the event filters, userID
        /// and sysType are passed, so the same filters can yield different rows for different
        /// callers depending on the implementation. userID is a string here, whereas
        /// FetchWuLiaoChenBenList takes it as int.
        /// </summary>
        [OperationContract]
        [Description("抢修事件台账列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetEmergencyMaintenanceEventWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventState={eventState}&station={station}&level={level}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<EmergencyMaintenanceEvent> GetEmergencyMaintenanceEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType);

        /// <summary>
        /// Keeps sortFields and direction but drops pageSize and pageIndex, so the export is
        /// ordered like the list but not cut to one page.
        /// </summary>
        [OperationContract]
        [Description("导出抢修事件台账列表")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/ExportEmergencyMaintenanceEvent?sortFields={sortFields}&direction={direction}&eventState={eventState}&station={station}&level={level}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> ExportEmergencyMaintenanceEvent(string sortFields, string direction, string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType);

        /// <summary>
        /// Station choices depend on userID and sysType, matching the two parameters that
        /// GetEmergencyMaintenanceEventWithPaging also receives.
        /// </summary>
        [OperationContract]
        [Description("抢修事件 抢修站点枚举")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetEmergencyMaintenanceStation?userID={userID}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetEmergencyMaintenanceStation(string userID, string sysType);

        /// <summary>
        /// Parameterless GET returning the level values used by the level filter of the
        /// emergency-event list.
        /// </summary>
        [OperationContract]
        [Description("抢修事件 抢修分类枚举")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetEmergencyMaintenanceLevel")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<string> GetEmergencyMaintenanceLevel();

        /// <summary>
        /// Takes the same filters as GetEmergencyMaintenanceEventWithPaging minus paging and
        /// sorting, so the per-state counts describe the same filtered set the list pages through.
        /// </summary>
        [OperationContract]
        [Description("获取抢修事件中各状态下事件的数量")]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReport/GetEmergencyMaintenanceEventStateNum?eventState={eventState}&station={station}&level={level}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        Results<EventItemState> GetEmergencyMaintenanceEventStateNum(string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType);
        #endregion

		#region 同步数据-提供dll接口

		/// <summary>
		/// Parameterless GET under SyncData/. Each request reaches the method, and results come
		/// back as Results&lt;string&gt;.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "GET", UriTemplate = "SyncData/SyncUserData")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		Results<string> SyncUserData();

		/// <summary>
		/// All four arguments, including isSafe, are strings bound from the query string. A flag
		/// such as isSafe arrives as text, and its interpretation is left to the implementation.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "GET", UriTemplate = "SyncData/getUserNetinfo?userName={userName}&password={password}&systemType={systemType}&isSafe={isSafe}")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		Results<UserInfoModel> getUserNetinfo(string userName, string password, string systemType, string isSafe);
		
		/// <summary>
		/// Returns a Status rather than one of the Results wrappers, so clients handle a different
		/// response shape for this SyncData call.
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "GET", UriTemplate = "SyncData/autoCreateUser?userName={userName}")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		Status autoCreateUser(string userName);
		#endregion
	


	
        #region 视频监控
        /// <summary>
        /// Five string query parameters, all of which bind as null when omitted. LogoutDHApp and
        /// FetchDHVideoInfo take only userName, so userName is the common key tying the login, info
        /// and logout calls together.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultWithoutData LoginDHApp(string userName, string domID, string chnCode, string sipTel, string state);

        /// <summary>
        /// Looks up video info by userName alone, the same key LoginDHApp receives.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultData<DHVideoInfo> FetchDHVideoInfo(string userName);

        /// <summary>
        /// Takes only userName, so the logout call identifies the session by the same name passed
        /// to LoginDHApp.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultWithoutData LogoutDHApp(string userName);

        /// <summary>
        /// Returns ResultData&lt;int&gt;, a number rather than a list of users, from a
        /// parameterless GET at .../FetchAlermUsers.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultData<int> FetchAlermUsers();

        /// <summary>
        /// Parameterless GET whose online-user data comes back as strings inside ResultData.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
        ResultData<string> FetchDHOnlineUsers();
		#endregion
		
		#region 操作记录
        /// <summary>
        /// The template has no leading StatisticReport/ or SyncData/ segment, so this call sits
        /// directly at getUserCode under the service base address, with userID passed as a string
        /// in the query string.
        /// </summary>
        [OperationContract]
		[WebInvoke(Method = "GET", UriTemplate = "getUserCode?userID={userID}")]
		[CityOperationInterceptor(InterceptionType.Logging_Authority_Version)]
		Results<string> getUserCode(string userID);
        #endregion

    }
}
