/*
 * Declares the WCF REST contract for pipe-line projects. A POST approves a project and starts a
 * case, and GET endpoints issue a project number and page through the in-progress and finished
 * case boxes. POST workflow endpoints hand a case on, hand it back, finish it, or list the users
 * for the next step. Path and query values all arrive as strings, so the implementing class parses
 * the paging numbers itself. Every operation carries CityOperationInterceptorAttribute; only the
 * approval uses InterceptionType.After, and the rest use Vidicon.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapGisCity_PRINOTO_PipeLineManager.Code;

namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    /// <summary>
    /// The Namespace given here sets the XML namespace of the contract, so changing it changes the
    /// contract's identity for clients already built against it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IPipeLineMgrREST
    {
        /// <summary>
        /// 审批项目并发起流程
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PipeLine/{userID}/PipeProjectApproval",
            RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(InterceptionType.After)]  
      
        Results<int> createCaseAndProjectApproval(string userID, RalveNia.DAL.PRINOTO_Model.PipeLine.PipeProjectApproval ppa);

        /// <summary>
        /// The generated number comes back as the only item in the result list, with the outcome in
        /// the Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/GainProjectNo?projectType={projectType}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        Results<string> GainProjectNoDynamic(string userID, string projectType);

        /// <summary>
        /// Paging and sort values stay strings in the template; the implementation parses pageSize
        /// and pageIndex and falls back to 0 when they do not parse.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/DoingBox?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetDonigPipeLineCaseInfo(string userID, string projectName,
            string projectNo, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Mirrors the DoingBox template parameter for parameter, but reads the finished cases.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/DoneBox?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"
            )]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName,
            string projectNo, string pageSize, string pageIndex, string sortFields, string direction);

        #region 流程操作
        /// <summary>
        /// The workflow operations take the whole case in the request body and return the data
        /// layer's reply directly, not wrapped in Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        string CaseHandOver(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        string CaseHandBack(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        /// <summary>
        /// Same body shape as handover and hand-back, so one CaseInfo object from the client can
        /// drive any of the three.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        string CaseFinish(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        /// <summary>
        /// 获取流程下一步骤的办理用户
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        [CityOperationInterceptorAttribute(InterceptionType.Vidicon)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo);

        #endregion
    }
}
