/*
 * Exposes project fund-confirmation audit operations as a WCF REST service. The interface maps GET
 * and POST URI templates to operations, and the implementing class forwards each call to a new
 * FundsConfirm business object. Every operation reads the auditConfirmFlow app setting. The three
 * paged box queries split that setting on commas into flow names and convert the string paging
 * arguments. They then call a list method that fills a where clause by ref, and reuse that clause
 * for the total count. Paged results travel back in projectAuditDoingBox, and Rnt is a plain
 * success and message pair.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Peldavia.RalteTecCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.RalteTecCitySvr.Lawer.Base.Fault;
using System.Runtime.Serialization;
using System.Web;
using System.Configuration;
// RaltetecCity.* is the RalveNia libraries' former name (274's BLL, 284's models, 113's FlowCase).
using RaltetecCity = RalveNia;
namespace Peldavia.RalteTecCitySvr.CityServer_ProjectAudit_CALDEMEX
{
    /** 服务合约接口，包含REST的描述 */  
    [ServiceContract(Namespace = "http://www.city-services.example/civ")]
    public interface IProjectAuditREST
    {           
        /// <summary>
        /// This GET and the POST below share one URI template, and WCF tells them apart only by
        /// HTTP method; the POST body is deserialized into the info parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectAudit/{userid}/ConfirmForm/{prjNum}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo getConfirmInfo(string userid, string prjNum);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectAudit/{userid}/ConfirmForm/{prjNum}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        int updateConfirmInfo(string userid, string prjNum, RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo info);

        /// <summary>
        /// projectNo is bound from the query string rather than the path, so a request without it
        /// reaches the method with projectNo as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectAudit/{userid}/AuditConfirmStart/?projectNo={projectNo}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        int projectConfirmStart(string userid, string projectNo);


        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectAudit/{userid}/getConfirmCaseList/")]
        [CityOperationInterceptor(InterceptionType.Need)]
        List<RaltetecCity.DAL.Model.FlowCase> getConfirmCaseList(string userid);

        /// <summary>
        /// Paging and sorting values arrive as query-string text. The implementation turns omitted
        /// pageSize or pageIndex into 0 and omitted sortFields or direction into empty strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
               UriTemplate = "ProjectAudit/{userid}/contactCostConfirm?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        projectAuditDoingBox getProjectAuditConfirm(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);

        [OperationContract]
        [WebInvoke(Method = "GET",
               UriTemplate = "ProjectAudit/{userid}/currentUserDoneBox?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        projectAuditDoingBox getProjectAuditCurrentUserDone(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);

        [OperationContract]
        [WebInvoke(Method = "GET",
               UriTemplate = "ProjectAudit/{userid}/gatherFile?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Need)]
        projectAuditDoingBox projectContactCostAuditConfirmGatherFile(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);

    }
    /// <summary>
    /// With Multiple concurrency WCF may run calls in parallel on one instance; each method below
    /// works only with locals and builds its own business object per call.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode =AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectAuditREST : ProjectAuditService, IProjectAuditREST
    {
        public int projectConfirmStart(string userid, string projectNo)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            // The setting is passed unsplit here, while the list queries split the same value on
            // commas.
            string auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"];
            return FundsConfirmBll.fundsConfirmStart(userid, projectNo, auditName);
        }

        public List<RaltetecCity.DAL.Model.FlowCase> getConfirmCaseList(string userid)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            // Split is called on the setting directly, so the key must be present; a value such as
            // "A,B" becomes the two flow names "A" and "B".
            string[] auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"].Split(',');
            List<RaltetecCity.DAL.Model.FlowCase> doingCaseList = new List<RaltetecCity.DAL.Model.FlowCase>();
            // The fixed empty string and the two zeros go unchanged to getFlowDoingBox, and its
            // result replaces the list allocated just above.
            doingCaseList = FundsConfirmBll.getFlowDoingBox(userid, auditName, "", 0,0);
            return doingCaseList;
        }

        public projectAuditDoingBox getProjectAuditConfirm(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            projectAuditDoingBox projectAuditDBox = new projectAuditDoingBox();
            string[] auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"].Split(',');
            // Null sort arguments are normalized to empty strings, so the business layer always
            // receives non-null text for sorting.
            if (sortFields == null)
            {
                sortFields = "";
            }
            if (direction == null)
            {
                direction = "";
            }
            // Convert.ToInt32 maps a null string to 0 and throws FormatException for non-numeric
            // text. With pageSize "20" and pageIndex "3" the call gets 20 and 3, and the box
            // reports currentPage 3.
            int _pageSize = Convert.ToInt32(pageSize);
            int _pageIndex = Convert.ToInt32(pageIndex);
            string sqlWhere = "";
            projectAuditDBox.currentPage = _pageIndex;
            // The list call must run first because it writes the where clause it built into
            // sqlWhere. The count on the next line reuses that clause, so totalRecords reflects
            // the whole filter rather than one page.
            projectAuditDBox.doingCaseList = FundsConfirmBll.getProjectAuditConfirmList(ref sqlWhere,userid,auditName,projectName, projectNum, _pageSize, _pageIndex, sortFields, direction);
            projectAuditDBox.totalRecords = FundsConfirmBll.getProjectBaseInfoCount(sqlWhere);
            return projectAuditDBox;
        }

        public projectAuditDoingBox getProjectAuditCurrentUserDone(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            projectAuditDoingBox projectAuditDBox = new projectAuditDoingBox();
            string[] auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"].Split(',');
            if (sortFields == null)
            {
                sortFields = "";
            }
            if (direction == null)
            {
                direction = "";
            }
            // The paging conversion and currentPage echo work exactly as in
            // getProjectAuditConfirm.
            int _pageSize = Convert.ToInt32(pageSize);
            int _pageIndex = Convert.ToInt32(pageIndex);
            string sqlWhere = "";
            projectAuditDBox.currentPage = _pageIndex;
            // Only the list source differs from getProjectAuditConfirm; this call also writes the
            // where clause it used into sqlWhere for the count that follows.
            projectAuditDBox.doingCaseList = FundsConfirmBll.getCurrentUserDoneBox(ref sqlWhere,userid, auditName, projectName, projectNum, _pageSize, _pageIndex, sortFields, direction);
            projectAuditDBox.totalRecords = FundsConfirmBll.getProjectBaseInfoCount(sqlWhere);
            return projectAuditDBox;
        }

        public projectAuditDoingBox projectContactCostAuditConfirmGatherFile(string userid, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            projectAuditDoingBox projectAuditDBox = new projectAuditDoingBox();
            string[] auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"].Split(',');
            if (sortFields == null)
            {
                sortFields = "";
            }
            if (direction == null)
            {
                direction = "";
            }
            int _pageSize = Convert.ToInt32(pageSize);
            int _pageIndex = Convert.ToInt32(pageIndex);
            string sqlWhere = "";
            projectAuditDBox.currentPage = _pageIndex;
            // getContactCostAuditGatherFile fills sqlWhere like the other box queries, and the
            // shared getProjectBaseInfoCount then counts against that clause.
            projectAuditDBox.doingCaseList = FundsConfirmBll.getContactCostAuditGatherFile(ref sqlWhere,userid, auditName, projectName, projectNum, _pageSize, _pageIndex, sortFields, direction);
            projectAuditDBox.totalRecords = FundsConfirmBll.getProjectBaseInfoCount(sqlWhere);
            return projectAuditDBox;
        }

        public RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo getConfirmInfo(string userid, string prjNum)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            string auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"];
            RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo confirmInfo = new RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo();
            // Only prjNum reaches the business layer; userid and the flow setting read above are
            // not passed on.
            return FundsConfirmBll.getConfirmInfo(prjNum);
        }

        public int updateConfirmInfo(string userid, string prjNum, RaltetecCity.DAL.CALDEMEX.Model.FundsConfirmInfo info)
        {
            RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm FundsConfirmBll = new RaltetecCity.BLL.ProjectAudit.CALDEMEX.FundsConfirm();
            string auditName = System.Configuration.ConfigurationManager.AppSettings["auditConfirmFlow"];
            // The int returned by the business layer's updateConfirmInfo is sent to the client
            // unchanged as the POST response.
            return FundsConfirmBll.updateConfirmInfo(userid, prjNum, info);
        }
    }

    /// <summary>
    /// Serialized with success first and msg second. A new instance starts as a failure with an
    /// empty message, so a caller must set success to report one.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            success = false;
            msg = "";
        }

        [DataMember(Order = 1)]
        public bool success
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string msg
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This is the response envelope for the paged queries. currentPage echoes the requested index,
    /// totalRecords comes from the count over the shared where clause, and doingCaseList holds the
    /// rows the list call returned.
    /// </summary>
    [DataContract]
    public class projectAuditDoingBox
    {
        [DataMember(Order = 1)]
        public int currentPage;

        [DataMember(Order = 2)]
        public int totalRecords;

        [DataMember(Order = 3)]
        public List<RaltetecCity.DAL.CALDEMEX.Model.projectAuditConfirm> doingCaseList;

        /// <summary>
        /// The list is created up front, so a box whose list is never assigned serializes it as
        /// empty instead of null.
        /// </summary>
        public projectAuditDoingBox()
        {

            doingCaseList = new List<RaltetecCity.DAL.CALDEMEX.Model.projectAuditConfirm>();
        }
    }

}
