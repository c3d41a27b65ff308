/*
 * Declares the WCF web contract of the service: each operation binds an HTTP verb and a relative
 * URI template to a method, and every response is serialized as JSON. Query-string variables in a
 * template are matched to parameters by name and converted to the parameter's type, so a
 * non-numeric value for an int or float parameter, such as the paging values of GetWorkSoreList,
 * is rejected before the method runs. POST operations take one further parameter that is not in
 * the template and is filled from the request body. An implementing class must supply every
 * operation declared here.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.MelraVel.Model;

namespace CityServer.MelraVel
{
    /// <summary>
    /// 说明: REST方申明文件
    /// </summary>
    [ServiceContract(Namespace = "http://www.civ-platform.example/civ")]
    public interface IREST
    {


        /// <summary>
        /// Takes no inputs and is reached under the CaseManage path, unlike the other operations;
        /// the returned string is written as a JSON string value, so clients receive it quoted.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        ///     分派业务类型
        /// </summary>
        /// <param name="eventid"></param>
        /// <param name="userName"></param>
        /// <param name="AssignTypeModal"></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddAssignType?eventid={eventid}&userName={userName}", Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        Status AddAssignType(string eventid, string userName, List<AssignTypeModal> AssignTypeModal);

        /// <summary>
        /// The body has the same shape as in AddAssignType, a list of AssignTypeModal read from the
        /// POST body. The query also carries eventNo, and all three query values arrive as strings
        /// with no type conversion.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ClearAndAddAssignType?eventid={eventid}&eventNo={eventNo}&userName={userName}", Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        Status ClearAndAddAssignType(string eventid, string eventNo, string userName, List<AssignTypeModal> assignTypes);

        /// <summary>
        ///     获取维修地址单列表
        /// </summary>
        /// <param name="eventNo">事件NO</param>
        /// <param name="pageSize">每页显示个数</param>
        /// <param name="pageIndex">页数</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRepairTypeList?eventNo={eventNo}&pageSize={pageSize}&pageIndex={pageIndex}",
            Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Results<AssignTypeModal> GetRepairTypeList(string eventNo, string pageSize, string pageIndex);

        /// <summary>
        ///     获取维修地址单列表
        /// </summary>
        /// <param name="eventNo">事件NO</param>
        /// <param name="pageSize">每页显示个数</param>
        /// <param name="pageIndex">页数</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRepairTypesByEventNo?eventNo={eventNo}&pageSize={pageSize}&pageIndex={pageIndex}",
            Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Results<AssignTypeModal> GetRepairTypesByEventNo(string eventNo, string pageSize, string pageIndex);

        /// <summary>
        /// Every input, including the float score, comes from the query string of a GET request; a
        /// score that does not parse as a float fails at binding and never reaches the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateRepairScore?id={id}&person={person}&score={score}", Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Status UpdateRepairScore(string id, string person, float score);

        /// <summary>
        /// Person is taken once from the query string, separately from the list of BaseModel sent
        /// as the POST body, so one request carries many entries under a single person value.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BatchUpdateRepairScore?person={person}", Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        Status BatchUpdateRepairScore(string person, List<BaseModel> scoreList);

        /// <summary>
        ///     通过案件号获取相关维修平单
        /// </summary>
        /// <param name="caseNo">案件号</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRepairPersonList?caseNo={caseNo}", Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Results<RepairPersonModal> GetRepairPersonList(string caseNo);

        /// <summary>
        /// The POST body is a list of RepairPersonModal, the same element type that
        /// GetRepairPersonList returns, so clients can send back items they read there; person
        /// comes from the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateRepairPersonScore?person={person}", Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        Status UpdateRepairPersonScore(string person, List<RepairPersonModal> score);


        /// <summary>
        /// 获取评分表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="timeType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWorkSore?pageSize={pageSize}&pageIndex={pageIndex}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        Results<WorkSore> GetWorkSoreList(int pageSize, int pageIndex, string department, string dateFrom,
            string dateTo, string timeType);
        
        /// <summary>
        /// 导出评分表
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="timeType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportWorkSore?department={department}&dateFrom={dateFrom}&dateTo={dateTo}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportWorkSore( string department, string dateFrom,
            string dateTo, string timeType);

        /// <summary>
        /// All five filters, including isChange and the date range, are bound as plain strings, so
        /// parsing and validation of their formats are left to the implementation rather than the
        /// binding layer.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWorkSoreItemInfo?dateFrom={dateFrom}&dateTo={dateTo}&isChange={isChange}&name={name}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        Results<WorkSoreItem> GetWorkSoreItemInfo(string  dateFrom,  string dateTo, string isChange, string name, string timeType);

        /// <summary>
        /// The template names its variable jobnum while the parameter is jobNum; UriTemplate
        /// variable matching ignores case, so the value still binds. Like ExportWorkSore, the
        /// result type is Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportWorkSoreItemInfo?dateFrom={dateFrom}&dateTo={dateTo}&isChange={isChange}&name={name}&jobNum={jobnum}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportWorkSoreItemInfo(string dateFrom, string dateTo, string isChange, string name, string jobNum, string timeType);

        /// <summary>
        /// Looks up by a single worknum query value, bound as a string, and returns
        /// Results&lt;WorkSoreNum&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWorkSoreNumInfo?worknum={worknum}", ResponseFormat = WebMessageFormat.Json)]
        Results<WorkSoreNum> GetWorkSoreNumInfo(string worknum);

        /// <summary>
        /// 获取组织机构列表
        /// </summary>
        /// <param name="level"></param>
        /// <param name="faterCode"></param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepartment?level={level}&faterCode={faterCode}", ResponseFormat = WebMessageFormat.Json)]
        Results<LevelCode> GetDepartment(string level, string faterCode);

        

        #region 轨迹聚类报表提交
        /// <summary>
        /// 轨迹聚类报表提交
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ClusterTrace?userID={userID}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ResultData<ClusterPointNew> ClusterTrace(int userID, string startTime, string endTime);
        #endregion
    }
}
