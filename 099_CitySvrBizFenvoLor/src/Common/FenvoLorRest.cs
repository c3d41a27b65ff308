/*
 * Exposes WCF REST operations for project, report, check-record, attachment and event handling,
 * each of which forwards its arguments to a static method in a Module class and returns that
 * method's result. The class holds no state, so its operations can be called in any order, and any
 * sequencing between them is left to the Module methods. Query-string and path values are bound
 * through WebGet or WebInvoke, while list and entity parameters that a UriTemplate does not name
 * are read from the request body. Every operation carries a CityOperationInterceptor attribute,
 * and all but one request the Security type.
 */
namespace CitySvr_Biz_FenvoLor.Common
{
    using Newtonsoft.Json;
    using Robot;
    using CityServer.Lawer;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Peldavia.MapGISCitySvr.Lawer;
    using Peldavia.MapGISCitySvr.Lawer.Base;

    /// <summary>
    /// Because ServiceContract sits on the class itself, every method marked OperationContract
    /// belongs to the contract, the private ones included, so the access modifier does not keep any
    /// of them off the HTTP endpoint.
    /// </summary>
    [ServiceContract]
    public class FenvoLorRest
    {
        /// <summary>
        /// With no UriTemplate, WebGet exposes the operation under its method name and binds each
        /// parameter from a query-string entry of the same name. startIndex and endIndex stay
        /// strings here and are handed on without parsing or range checks.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchProsfectDoingList(string uid, string startIndex, string endIndex)
        {
            return CitySvr_Biz_FenvoLor.Module.StartProjectManage.FetchProsfectDoingList(uid, startIndex, endIndex);
        }

        /// <summary>
        /// prospectTaskID is taken from the path segment after GetProspectTask/, so a request
        /// without that segment does not match this route.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "GetProspectTask/{prospectTaskID}"), CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> GetProspectTask(string prospectTaskID)
        {
            return CitySvr_Biz_FenvoLor.Module.StartProjectManage.GetProspectTask(prospectTaskID);
        }

        /// <summary>
        /// userID is typed int, so the query-string value is converted before the call, and text
        /// that is not numeric fails conversion before this method runs.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchNeedReportList(int userID)
        {
            return CitySvr_Biz_FenvoLor.Module.ReportManage.FetchNeedReportList(userID);
        }

        /// <summary>
        /// WebInvoke without a Method defaults to POST. The four values come from the query string,
        /// and controls, which the template does not name, is deserialized from the request body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "ReportGDForm?uid={uid}&recordid={recordid}&table={table}&ID={ID}"), CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> ReportGDForm(string uid, string recordid, string table, string ID, List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            return CitySvr_Biz_FenvoLor.Module.ReportManage.ReportGDForm(uid, recordid, table, ID, controls);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<CitySvr_Biz_FenvoLor.Entity.MaintainSimpleInfo> CreateAndHandOver(string recordid, string uid, string projectID, string table)
        {
            return CitySvr_Biz_FenvoLor.Module.ReportManage.CreateAndHandOver(recordid, uid, projectID, table);
        }

        /// <summary>
        /// The third argument is fixed to false, so HTTP callers cannot choose it.
        /// CaseFinishAndChangeStateTask is a separate operation that also takes a projectID.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultWithoutData CaseFinish(string ID0, string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.CaseFinish(ID0, caseno, false);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<CitySvr_Biz_FenvoLor.Entity.NDT_entity> GetNDT_RECORDList(string projectID)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.GetNDT_RECORDList(projectID);
        }

        /// <summary>
        /// Seven values are bound from the query string, and controls is read from the POST body,
        /// the same split that ReportGDForm uses.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "ReportFeedback?testNumber={testNumber}&projectID={projectID}&ID0={ID0}&caseNo={caseNo}&flowName={flowName}&stepName={stepName}&tableName={tableName}"), CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> ReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.ReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultWithoutData TestNumberAdd(string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.TestNumberAdd(caseno);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> ProjectIsHandover(string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.ProjectIsHandover(caseno);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultWithoutData CaseFinishAndChangeStateTask(string ID0, string caseno, string projectID)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.CaseFinishAndChangeStateTask(ID0, caseno, projectID);
        }

        /// <summary>
        /// The operation name that clients call differs from the module method it reaches,
        /// FetchGCQRDNeedQCLXDList, so renaming that method leaves the exposed URI unchanged.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchNeedGCLXDList(string projectid)
        {
            return CitySvr_Biz_FenvoLor.Module.ReportManage.FetchGCQRDNeedQCLXDList(projectid);
        }

        /// <summary>
        /// Both query values are forwarded to CommonModule, and the result carries a GDFormBean
        /// rather than a string.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<MapgisCity_WorkFlowForm.Code.Entity.GD.GDFormBean> GetFromValueByCaseno(string CaseNo, string source)
        {
            return CitySvr_Biz_FenvoLor.Module.CommonModule.GetFromValueByCaseno(CaseNo, source);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> FetchAttachmentList(string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.CommonModule.FetchAttachmentList(caseno);
        }

        /// <summary>
        /// The method is explicitly POST: projectID comes from the query string and caseInfo from
        /// the body. Unlike most operations, it returns a TreeNodeSerializable directly instead of
        /// wrapping it in ResultData.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree?projectID={projectID}"), CityOperationInterceptor(InterceptionType.Security)]
        private MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(string projectID, MapgisCity_WorkFlow.Code.Entity.CaseInfo caseInfo)
        {
            return CitySvr_Biz_FenvoLor.Module.CommonModule.GetHandoverTree(projectID, caseInfo);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> FetchNDTTestList(string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.FetchNDTTestList(caseno);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultWithoutData SetIsInsite(string caseno, string inInsite)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.SetIsInsite(caseno, inInsite);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> GetTestNumber(string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.GetTestNumber(caseno);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> FetchPreCheckRecord(string projectID, string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.FetchPreCheckRecord(projectID, caseno);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> FetchCompositeCheckRecord(string projectID, string caseno)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.FetchCompositeCheckRecord(projectID, caseno);
        }

        /// <summary>
        /// radius is converted from the query string to double before the call, while loaction is
        /// passed on as raw text.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchNearByProject(string loaction, double radius, string uid)
        {
            return CitySvr_Biz_FenvoLor.Module.CommonModule.FetchNearByProject(loaction, radius, uid);
        }

        /// <summary>
        /// The POST has no query parameters, so the whole EventAndLogItem is deserialized from the
        /// body, and the reply uses a Result type from another namespace instead of ResultData.
        /// </summary>
        [OperationContract, WebInvoke(Method="POST",UriTemplate="ReportEventAndLog"), CityOperationInterceptor(InterceptionType.Security)]
        private MapgisCity_BRITENIX_GL_Mobile.Result<string> ReportEventAndLog(CitySvr_Biz_FenvoLor.Entity.EventAndLogItem item)
        {
            return CitySvr_Biz_FenvoLor.Module.EventAndLog.ReportEventAndLog(item);
        }

        /// <summary>
        /// A WebInvoke with Method GET is bound like WebGet. This is the only operation that
        /// requests the QueryCache interceptor instead of Security.
        /// </summary>
        [OperationContract, WebInvoke(Method="GET",UriTemplate="GetEventType?uid={uid}"), CityOperationInterceptor(InterceptionType.QueryCache)]
        private MapgisCity_BRITENIX_GL_Mobile.Result<MapgisCity_BRITENIX_GL_Mobile.EventType> GetEventType(string uid)
        {
            return CitySvr_Biz_FenvoLor.Module.EventAndLog.GetEventType(uid);
        }

        /// <summary>
        /// The signature and string paging arguments match FetchProsfectDoingList, but the call
        /// goes to the HasSendProject module.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchHasSendProject(string uid, string startIndex, string endIndex)
        {
            return CitySvr_Biz_FenvoLor.Module.HasSendProject.FetchHasSendProject(uid, startIndex, endIndex);
        }

        /// <summary>
        /// The call follows the same uid, startIndex and endIndex pattern, delegating to the
        /// LeadAttention module.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        public ResultData<string> FetchLeadAttentionProject(string uid, string startIndex, string endIndex)
        {
            return CitySvr_Biz_FenvoLor.Module.LeadAttention.FetchLeadAttentionProject(uid, startIndex, endIndex);
        }

        /// <summary>
        /// Both caseno and nodeName are forwarded from the query string to ProjectManage without
        /// being checked here.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Security)]
        private ResultData<string> GetGCXLDContent(string caseno, string nodeName)
        {
            return CitySvr_Biz_FenvoLor.Module.ProjectManage.GetGCXLDContent(caseno, nodeName);
        }
    }
}
