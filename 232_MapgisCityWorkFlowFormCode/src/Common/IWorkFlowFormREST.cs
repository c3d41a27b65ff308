/*
 * Declares the WCF REST contract for the workflow form service. Read operations (form layouts,
 * saved form values, case details, departments, users, case counts and lists, flow steps, time
 * axis, patrol event types, node ids, default and dictionary values) are GET requests whose
 * arguments arrive in the query string. Write operations (report, save, update, feedback, delay
 * and back applications) are POST requests whose form controls or application bean arrive in the
 * request body. Every reply is wrapped in a ResultData<T> or ResultWithoutData envelope that
 * carries a code and a message. WorkFlowFormREST implements each operation, mostly by passing the
 * arguments to a manager class.
 */
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using MapgisCity_WorkFlowForm.Code.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using MapgisCity_WorkFlowForm.Code.Entity.Users;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_WorkFlowForm.Code.Common
{
    /// <summary>
    /// A WebGet with no UriTemplate maps to a GET on the method's own name, with each parameter
    /// read from the query string under its own name, e.g.
    /// GetGDFormByFlowStep?flow=...&amp;step=.... A bare WebInvoke is a POST on the method name,
    /// and its single bean parameter is the body. Where a template is given, only the names it
    /// lists come from the query, and the remaining List&lt;GDControlBase&gt; is read from the
    /// body. Template keys may differ from parameter names, as in GetDepartment?UserID={userID}. An
    /// int parameter such as id must parse from its query text before the operation runs. Every
    /// operation carries CityOperationInterceptor with InterceptionType.ACTION.
    /// </summary>
    [ServiceContract]
    interface IWorkFlowFormREST
    {
        /// <summary>
        /// 根据活动名称和环节ID获取表单
        /// </summary>
        /// <param name="flow"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDFormByFlowStep(string flow, string step);

        /// <summary>
        /// 根据caseno获取表单数据
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<List<FeedItem>> GetGDFormValueByCaseNo(string CaseNo, string tableName);

        /// <summary>
        /// 根据案件来源获取表单
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDFormBySource(string source);

        /// <summary>
        /// 上报表单
        /// </summary>
        /// <param name="table"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportGDForm?table={table}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> ReportGDForm(string table, List<GDControlBase> controls);

        /// <summary>
        ///  根据案件号获取案件信息表单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDDetailByCaseNo(string caseNo);

        /// <summary>
        ///  根据案件号获取事件信息表单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetCurrentGDDetailByCaseNo(string caseNo);

        /// <summary>
        ///  根据案件号和来源获取案件表单
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDDetailByCaseNoAndSource(string CaseNo, string source);

        /// <summary>
        ///  根据source和id获取案件表单
        /// </summary>
        /// <param name="id"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDDetailByIDAndSource(int id, string source);

        /// <summary>
        ///  来源上报案件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="id"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> EventSourceToCaseList(string source, int id, string flowName);

        /// <summary>
        ///  办结案件
        ///  回退“保存”按钮逻辑，改为市中心自行调用保存接口
        /// </summary>
        /// <param name="table"></param>
        /// <param name="id"></param>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveGDCaseInfo?table={table}&id={id}&flowName={flowName}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> SaveGDCaseInfo(string table, int id, string flowName, int userID, List<GDControlBase> controls);

        /// <summary>
        ///  办结案件
        ///  回退“保存”按钮逻辑，改为市中心自行调用保存接口
        /// </summary>
        /// <param name="table"></param>
        /// <param name="caseno"></param>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveGDCaseInfoByCaseno?table={table}&caseno={caseno}&flowName={flowName}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> SaveGDCaseInfoByCaseno(string table, string caseno, string flowName, int userID, List<GDControlBase> controls);

        /// <summary>
        ///  更新案件编号和案件流程名称
        /// </summary>
        /// <param name="table"></param>
        /// <param name="id"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateGDCaseBaseInfo?table={table}&id={id}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> UpdateGDCaseBaseInfo(string table, int id, List<GDControlBase> controls);

        /// <summary>
        /// Reads the list view of one case by its number. As a plain WebGet its address is
        /// GetGDListInfoByCaseNo?caseNo=..., and the implementing class answers it through
        /// CaseListManager.GetGDListInfoByCaseNo. It returns the same GDFormBean envelope as the
        /// other detail reads, so a client can treat every form-returning operation alike. Unlike
        /// SaveGDCaseInfo and UpdateGDCaseBaseInfo, which take the case by integer id and carry
        /// controls in a POST body, this call needs only the case number and sends no body.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<GDFormBean> GetGDListInfoByCaseNo(string caseNo);

        /// <summary>
        ///  反馈
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Feedback?caseNo={caseNo}&flowName={flowName}&stepName={stepName}&tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> Feedback(string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls);

        /// <summary>
        /// 申请延时办理
        /// </summary>
        /// <param name="bean">案件延时申请信息</param>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<int> ApplicateCaseDelay(CaseDelayBean bean);

        /// <summary>
        /// 申请退单
        /// </summary>
        /// <param name="bean">案件退单申请信息</param>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultWithoutData ApplicateCaseBack(CaseBackBean bean);

        /// <summary>
        ///  根据UserID获取部门信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetDepartment?UserID={userID}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<DeptInfo> GetDepartment(int userID);

        /// <summary>
        ///  根据User_TYPE，岗位对应的所有人员
        /// </summary>
        /// <param name="curUserID"></param>
        /// <param name="userIDs"></param>
        /// <param name="userTypes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserPosition?CurUserID={curUserID}&UserIDs={userIDs}&UserTypes={userTypes}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<UserInfo> GetUserPosition(string curUserID, string userIDs, string userTypes);

        /// <summary>
        ///  任务
        /// </summary>
        /// <param name="curUserID"></param>
        /// <param name="userIDs"></param>
        /// <param name="userTypes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserCaseNum?CurUserID={curUserID}&UserIDs={userIDs}&UserTypes={userTypes}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<UserCaseInfo> GetUserCaseNum(string curUserID, string userIDs, string userTypes);

        /// <summary>
        /// 获取当前用户的在办件和已办件
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserCaseList?UserID={userID}")]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<UserCaseInfo> GetUserCaseList(string userID);

        /// <summary>
        /// 获取流经环节
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> GetThroughFlowSteps(string caseNo, string parallelingStep);

        /// <summary>
        /// 获取时间节点
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<MapgisCity_WorkFlowForm.Code.Entity.GD.TimeAxis> GetTimeAxis(string caseNo);

        /// <summary>
        /// 获取事件类型
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<PatrolEvent> GetPatrolEventList();
    /// <summary>
    /// 根据节点名称获取节点ID
    /// </summary>
    /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> GetNodeIdByNodeName(string nodename);

        /// <summary>
        /// 根据用户ID 和sql获取默认值
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> GetDefaultValuesBySQL(string sql,string uid);

        /// <summary>
        /// 根据用户ID 和sql获取字典值
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultData<string> GetDictValuesBySQL(string sql, string uid);

        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.ACTION)]
        ResultWithoutData MyTest();
    }
}
