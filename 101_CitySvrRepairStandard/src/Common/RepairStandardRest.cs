/*
 * Exposes case and event operations for repair work as a WCF REST endpoint. Each operation takes
 * its arguments from the query string (WebGet), or from a URI template plus a request body
 * (WebInvoke). It passes them straight to a static helper or a new MobileCaseManage and returns
 * that helper's result object unchanged. The class holds no fields, so requests share no state
 * here, and nothing here enforces the order in which a client calls the case steps, such as read,
 * receive, arrive, repair and done. Only HelloWorld does work of its own, querying the database
 * directly.
 */
using System;
using System.ServiceModel;
using System.ComponentModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using Peldavia.MapGISCityWebSvr.CaseManage.Entity;
using MapgisCity_BRITENIX_Product;
using CitySvr_Repair_Standard.Entity;
using CitySvr_Repair_Standard.Entity.CaseManageEntity;
using CitySvr_Repair_Standard.Module;

namespace CitySvr_Repair_Standard.Common
{
    /// <summary>
    /// ServiceContract on a class rather than an interface makes the class itself the contract.
    /// Every OperationContract method below becomes an operation, and its WebGet or WebInvoke
    /// attribute fixes the HTTP verb.
    /// </summary>
    [ServiceContract]
    public class RepairStandardRest
    {
        /// <summary>
        /// 测试服务是否正常
        /// </summary>
        [OperationContract]
        [Description("测试服务有效")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultData<string> HelloWorld()
        {
            ResultData<string> resultData = new ResultData<string>();
            // The success code is set before the query runs; if ExecuteDataTable throws, this
            // object is never returned.
            resultData.ResultCode = 200;
            resultData.ResultMessage = "Congratulations！";

            // COUNT(*) yields a one-row, one-column table, so a successful reply shows the
            // database answers and not just the host.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("SELECT COUNT(*) FROM FLOW_USERS");
            // Json.NET serializes a DataTable as a JSON array of row objects, so the count arrives
            // as a single JSON string inside DataList.
            resultData.DataList.Add(JsonConvert.SerializeObject(dt));

            return resultData;
        }

        /// <summary>
        /// 通过id修改巡线事件状态
        /// </summary>
        [OperationContract]
        [Description("修改巡线事件状态")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData ChangePatrolEventStateById(string id, string state)
        {
            // No check is made here on id or state; both pass through as the raw query-string
            // text.
            return PatrolEventAssignment.ChangePatrolEventStateById(id, state);
        }

        /// <summary>
        /// 获取在办箱
        /// </summary>
        [OperationContract]
        [Description("获取在办箱")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchDoingCaseList(int userID)
        {
            // userID is bound from the query string by name, and a value that does not parse as an
            // int is rejected by WCF before this body runs.
            return DoingCaseList.FetchDoingCaseList(userID);
        }

        /// <summary>
        /// 获取案件办理过程
        /// </summary>
        [OperationContract]
        [Description("获取案件办理过程")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // caseNo stays a string and is forwarded unchanged.
            return CaseProcedure.FetchCaseProcedure(caseNo);
        }

        /// <summary>
        /// 获取已办箱
        /// </summary>
        [OperationContract]
        [Description("获取已办箱")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchDoneCaseList(int userID)
        {
            return DoneCaseList.FetchDoneCaseList(userID);
        }

        /// <summary>
        /// 获取工单总览列表
        /// </summary>
        [OperationContract]
        [Description("获取工单总览列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchAllCaseList()
        {
            // Takes no arguments, and no filtering or paging is applied here; the whole list is
            // whatever AllCaseList returns.
            return AllCaseList.FetchAllCaseList();
        }

        /// <summary>
        /// 获取无效事件列表
        /// </summary>
        [OperationContract]
        [Description("获取无效事件列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchInvalidEventList()
        {
            // Pairs with FetchValidEventList below; both are static calls on SourceEventManager.
            return SourceEventManager.FetchInvalidEventList();
        }

        /// <summary>
        /// 获取今日事件
        /// </summary>
        [OperationContract]
        [Description("获取今日事件")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchTodayCaseList(int userID)
        {
            // Same binding as FetchDoingCaseList: userID comes from the query string and must
            // parse as an int.
            return TodayCaseList.FetchTodayCaseList(userID);
        }

        /// <summary>
        /// 获取有效事件列表
        /// </summary>
        [OperationContract]
        [Description("获取有效事件列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchValidEventList()
        {
            return SourceEventManager.FetchValidEventList();
        }

        /// <summary>
        /// 修改事件状态
        /// </summary>
        [OperationContract]
        [Description("修改事件状态")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData ChangeEventState(string source, int id, string state)
        {
            // source, id and state are forwarded in the order received; only id is typed, so a
            // non-numeric id fails binding before the call.
            return SourceEventManager.ChangeEventState(source, id, state);
        }

        /// <summary>
        /// 带参数的存储过程
        /// </summary>
        [OperationContract]
        [Description("带参数的存储过程")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable ParameterExecuteDataSet(string sql)
        {
            return DirectDBAccess.ParameterExecuteDataSet(sql);
        }

        /// <summary>
        /// 执行数据集
        /// </summary>
        [OperationContract]
        [Description("执行数据集")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable ExecuteDataSet(string sql)
        {
            return DirectDBAccess.ExecuteDataSet(sql);
        }

        /// <summary>
        /// 获取工单数
        /// </summary>
        [OperationContract]
        [Description("获取工单数")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable GetAllUserCaseNum()
        {
            return UserCaseNum.GetAllUserCaseNum();
        }

        /// <summary>
        /// 根据条件查询工单列表
        /// </summary>
        [OperationContract]
        [Description("根据条件查询工单列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchAllCaseByCondition(string source, string start, string end, string tag)
        {
            // start and end arrive as unparsed strings; no date conversion happens here, so their
            // format is whatever the callee accepts.
            return AllCaseList.FetchAllCaseByCondition(source, start, end, tag);
        }

        /// <summary>
        /// 根据条件获取原始上报事件
        /// </summary>
        [OperationContract]
        [Description("根据条件获取原始上报事件")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultDataTable FetchSourceEventByCondition(string source, string start, string end, string tag)
        {
            // Same four string parameters as FetchAllCaseByCondition, forwarded in the same order.
            return SourceEventManager.FetchSourceEventByCondition(source, start, end, tag);
        }

        #region 新增接口

        /// <summary>
        /// 获取维护在办箱
        /// </summary>
        [OperationContract]
        [Description("获取维护在办箱")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultData<CaseItemV2> GetMaintenanceDoingCase(int UserID)
        {
            // A new MobileCaseManage per call means no instance state survives between requests.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.GetMaintenanceDoingCase(UserID);
        }

        /// <summary>
        /// 获取案件详情
        /// </summary>
        [OperationContract]
        [Description("获取案件详情")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultData<CaseFullyDetail> FetchCaseDetail(int caseID)
        {
            // FetchCaseDetail is called statically, so no manager object is created, unlike the
            // neighbouring case operations.
            return MobileCaseManage.FetchCaseDetail(caseID);
        }

        /// <summary>
        /// 工单阅读
        /// </summary>
        [OperationContract]
        [Description("工单阅读")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData CaseRead(int CaseID)
        {
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseRead(CaseID);
        }

        /// <summary>
        /// 工单接单
        /// </summary>
        [OperationContract]
        [Description("工单接单")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData CaseReceive(int UserID, int CaseID, string Opinion)
        {
            // UserID comes before CaseID here while CaseArrive takes CaseID first. Query binding
            // is by name, so only callers in code must mind the order.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseReceive(UserID, CaseID, Opinion);
        }

        /// <summary>
        /// 工单到场
        /// </summary>
        [OperationContract]
        [Description("工单到场")]
        [WebInvoke(UriTemplate = "CaseArrive?CaseID={CaseID}&UserID={UserID}")]
        [CityOperationInterceptor(InterceptionType.Trace)]
        ResultWithoutData CaseArrive(int CaseID, int UserID, FeedbackV2 feedback)
        {
            // WebInvoke defaults to POST. CaseID and UserID are filled from the query string
            // through the UriTemplate, while feedback, being outside the template, is deserialized
            // from the request body.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseArrive(CaseID, UserID, feedback);
        }

        /// <summary>
        /// 工单延期
        /// </summary>
        [OperationContract]
        [Description("工单延期")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData CaseDelay(int CaseID, int UserID, string ApplyFinishTime, string Opinion)
        {
            // ApplyFinishTime stays a string and is passed on unparsed.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseDelay(CaseID, UserID, ApplyFinishTime, Opinion);
        }

        /// <summary>
        /// 工单反馈
        /// </summary>
        [OperationContract]
        [Description("工单反馈")]
        [WebInvoke(UriTemplate = "CaseRepair?CaseID={CaseID}&UserID={UserID}")]
        [CityOperationInterceptor(InterceptionType.Trace)]
        ResultWithoutData CaseRepair(int CaseID, int UserID, FeedbackV2 feedback)
        {
            // Bound like CaseArrive: ids from the template query string, feedback from the POST
            // body.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseRepair(CaseID, UserID, feedback);
        }

        /// <summary>
        /// 工单完工——结案
        /// </summary>
        [OperationContract]
        [Description("工单完工")]
        [WebInvoke(UriTemplate = "CaseDone?CaseID={CaseID}&UserID={UserID}&StepID={StepID}")]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData CaseDone(int UserID, int CaseID, long StepID, FeedbackV2 feedback)
        {
            // The template lists CaseID before UserID, but binding is by name, so UserID, CaseID
            // and StepID still land in the right parameters. StepID is a long, so a value such as
            // 3000000000, beyond int range, still binds.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseDone(UserID, CaseID, StepID, feedback);
        }

        /// <summary>
        /// 工单回退
        /// </summary>
        [OperationContract]
        [Description("工单回退")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultWithoutData CaseBack(int UserID, int CaseID, long StepID, string Opinion)
        {
            // Unlike CaseDone, this is a GET with Opinion in the query string, so no body is read;
            // StepID is again a long.
            MobileCaseManage mobileManage = new MobileCaseManage();
            return mobileManage.CaseBack(UserID, CaseID, StepID, Opinion);
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        [OperationContract]
        [Description("获取查询条件")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Trace)]
        public ResultData<CaseCondition> FetchSearchCondition()
        {
            // Takes no input; the search conditions returned come wholly from MobileCaseSearch.
            return MobileCaseSearch.FetchSearchCondition();
        }

        #endregion
    }
}
