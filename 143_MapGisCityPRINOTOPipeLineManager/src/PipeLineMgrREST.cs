/*
 * Implements the pipe-line REST contract as a thin adapter. Each project operation creates a fresh
 * business-layer PipeLineMgr, copies its status-code and error-message out parameters into the
 * Status of a new Results, and puts the data into getMe. The box queries also copy back the page
 * index and the total record count. Workflow operations skip the wrapper: they pass the case
 * straight to static methods of the data-layer PipeLineMgr and return its string or tree
 * unchanged. No state is kept between calls.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapGisCity_PRINOTO_PipeLineManager;
using RalveNia.BLL.PRINOTO_PipeLineProject;

namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets calls run at the same time on one instance; the methods below
    /// keep all their state in locals, so they never touch shared fields.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehaviorAttribute(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PipeLineMgrREST : IPipeLineMgrREST
    {
        /// <summary>
        /// 审批项目并发起流程
        /// </summary>
        public Results<int> createCaseAndProjectApproval(string userID, RalveNia.DAL.PRINOTO_Model.PipeLine.PipeProjectApproval ppa)
        {
            Results<int> re = new Results<int>();
            string statusCode = ""; string errorMsg = "";
            PipeLineMgr projM = new PipeLineMgr();
            // The case id is added whatever the outcome, so callers must read say.statusCode, not
            // the list, to judge success.
            int caseid = projM.approvalProject(ppa, userID, out statusCode, out errorMsg);
            re.getMe.Add(caseid);
            re.say.statusCode = statusCode;
            re.say.errMsg = errorMsg;
            return re;
        }

        public Results<string> GainProjectNoDynamic(string userID, string projectType)
        {
            Results<string> re = new Results<string>();
            PipeLineMgr projM = new PipeLineMgr();
            string statusCode;
            string errorMsg;
            // statusCode and errorMsg are left unassigned here; as out parameters they must be set
            // by the call before they are copied below.
            string newProjNo = projM.GetPipeLineApprovalNumber(projectType, out statusCode, out errorMsg);
            re.say.errMsg = errorMsg;
            re.say.statusCode = statusCode;
            re.getMe.Add(newProjNo);
            
            return re;
        }

        public Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetDonigPipeLineCaseInfo(string userID, string projectName, 
            string projectNo, string pageSize, string pageIndex, string sortFields,string direction)
        {
            Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> re = new Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo>();
            string statusCode = ""; string errorMsg = "";
            int totalRcdNum = 0; int pageSizeInt = 0;int pageIndexInt=0;
            // TryParse writes 0 on failure, so a missing or non-numeric value reaches the query as
            // 0; for example, pageIndex "abc" becomes 0.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            RalveNia.BLL.PRINOTO_PipeLineProject.PipeLineMgr projM = new RalveNia.BLL.PRINOTO_PipeLineProject.PipeLineMgr();
            // The argument order is pageIndex before pageSize, the reverse of this method's own
            // parameters; swapping them would page wrongly without any error.
            re.getMe = projM.GetPipeLineProjectDoingBox(userID, projectName,projectNo, pageIndexInt, pageSizeInt, 
                sortFields, direction, out totalRcdNum, out statusCode, out errorMsg);
              
            re.say.statusCode = statusCode;
            re.say.errMsg= errorMsg;
            // Echoes the parsed index, not the raw string, so the client sees the 0 it fell back
            // to.
            re.currentPageIndex = pageIndexInt;
            re.totalRcdNum = totalRcdNum;
            return re;
        }
        public Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName,
            string projectNo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> re = new Results<RalveNia.DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo>();
            string statusCode = ""; string errorMsg = "";
            int totalRcdNum = 0; int pageSizeInt = 0; int pageIndexInt = 0;
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            RalveNia.BLL.PRINOTO_PipeLineProject.PipeLineMgr projM = new RalveNia.BLL.PRINOTO_PipeLineProject.PipeLineMgr();
            // The done-box counterpart, with the same parsing and the same index-before-size
            // argument order.
            re.getMe = projM.GetPipeLineProjectDoneBox(userID, projectName, projectNo, pageIndexInt, pageSizeInt,
                sortFields, direction, out totalRcdNum, out statusCode, out errorMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errorMsg;
            re.currentPageIndex = pageIndexInt;
            re.totalRcdNum = totalRcdNum;
            return re;
        }
        #region 流程操作
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo)
        {
            // Reads stepID, direction and nextActiveID straight off the case, so a null caseInfo
            // throws here, before the data layer is reached.
            return RalveNia.DAL.SoldeNex.PipeLineMgr.GetHandoverTree((long)caseInfo.stepID, (long)caseInfo.direction, caseInfo.nextActiveID);
        }
        public string CaseHandOver(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo)
        {
            // No checks happen here; the string from the data layer is sent back to the client as
            // it is.
            return RalveNia.DAL.SoldeNex.PipeLineMgr.CaseHandOver(caseInfo);
        }
        public string CaseFinish(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo)
        {
            return RalveNia.DAL.SoldeNex.PipeLineMgr.CaseFinish(caseInfo);
        }
        public string CaseHandBack(RalveNia.DAL.PRINOTO_Model.CaseInfo.CaseInfo caseInfo)
        {
            return RalveNia.DAL.SoldeNex.PipeLineMgr.CaseHandBack(caseInfo);
        }

        #endregion
    }
}
