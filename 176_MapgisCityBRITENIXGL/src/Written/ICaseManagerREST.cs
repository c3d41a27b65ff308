/*
 * Declares the REST contract that WCF's web HTTP binding maps onto the case service's methods.
 * Each UriTemplate placeholder is filled from the query string and converted to the parameter's
 * type. An int or long that fails to parse is rejected before the service method runs, while an
 * absent query value arrives as the type's default. In POST operations the single object parameter
 * is read from the JSON body as it stands, not wrapped, because no BodyStyle is set.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Entity.CaseManageEntity;

namespace MapgisCity_BRITENIX_GL
{
    /// <summary>
    /// The contract of 176's case service (CaseManagerREST), which no part holds: one operation for each
    /// public method of the service class, at Services/MapgisCity_BRITENIX_GL/REST/CaseManagerREST.svc/&lt;method&gt;.
    /// Parameters of a plain type go in the query; an object parameter is the POST body (JSON).
    /// </summary>
    [ServiceContract]
    public interface ICaseManagerREST
    {
        /// <summary>
        /// Opinion travels as free text in the query, so callers must URL-encode it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseReceive?UserID={UserID}&CaseID={CaseID}&Opinion={Opinion}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseReceive(int UserID, int CaseID, string Opinion);

        /// <summary>
        /// Uses both channels: CaseID and UserID come from the query, and the FeedbackV2 object is
        /// the whole JSON body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseArrive?CaseID={CaseID}&UserID={UserID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseArrive(int CaseID, int UserID, FeedbackV2 feedback);

        /// <summary>
        /// ApplyFinishTime is a string, so WCF does not check its date format and leaves that to
        /// the service.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseDelay?CaseID={CaseID}&UserID={UserID}&ApplyFinishTime={ApplyFinishTime}&Opinion={Opinion}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseDelay(int CaseID, int UserID, string ApplyFinishTime, string Opinion);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseRepair?CaseID={CaseID}&UserID={UserID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseRepair(int CaseID, int UserID, FeedbackV2 feedback);

        /// <summary>
        /// StepID is a long, unlike the int case and user ids; a value such as 3000000000 fits here
        /// but would fail for CaseID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseDone?UserID={UserID}&CaseID={CaseID}&StepID={StepID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseDone(int UserID, int CaseID, long StepID, FeedbackV2 feedback);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBack?UserID={UserID}&CaseID={CaseID}&StepID={StepID}&Opinion={Opinion}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseBack(int UserID, int CaseID, long StepID, string Opinion);

        /// <summary>
        /// Takes no query values; the whole TaskDispatchMessage comes from the POST body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "NewMessage", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData NewMessage(TaskDispatchMessage info);

        /// <summary>
        /// Like FinishEvent and HandOverFinishCase, this is a GET with no inputs, so every request
        /// makes the same call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseCreateUnAccepted", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseCreateUnAccepted();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseCreateByTaskCode?taskCode={taskCode}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseCreateByTaskCode(string taskCode);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchFeedbackDic", ResponseFormat = WebMessageFormat.Json)]
        ResultData<MapgisCity_BRITENIX_GL.Code.DAL.LevelItem> FetchFeedbackDic();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseFeedback", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseFeedback(MapgisCity_BRITENIX_GL.Code.DAL.FeedbackInfo info);

        /// <summary>
        /// CaseID is a string here, so a non-numeric id reaches the service instead of being
        /// rejected at binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GongDanInfo?CaseID={CaseID}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> GongDanInfo(string CaseID);

        /// <summary>
        /// The lowercase uid from the query and the ReportInfo body are bound separately, and WCF
        /// does not parse uid.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreatedlAndpq?uid={uid}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CreatedlAndpq(string uid, MapgisCity_BRITENIX_GL.Code.Model.ReportInfo reportInfo);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchGroupDic?group={group}", ResponseFormat = WebMessageFormat.Json)]
        ResultData<string> FetchGroupDic(string group);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FinishEvent", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData FinishEvent();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "HandOverFinishCase", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData HandOverFinishCase();

        /// <summary>
        /// Shares its signature with ConvertUserInfoXYV2; only the route decides which method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ConvertUserInfoXY?oid={oid}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData ConvertUserInfoXY(string oid);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ConvertUserInfoXYV2?oid={oid}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData ConvertUserInfoXYV2(string oid);
    }
}
