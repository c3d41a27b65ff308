/*
 * Serves print-related requests for a gas project: a pre-acceptance report, the step list of a
 * case, a project's attachments, a paged project list, and a one-key print that yields a list of
 * strings. Each method creates a fresh operation object, passes the caller's arguments to it, and
 * wraps what comes back in a Results envelope whose getMe list carries the rows. Only the paged
 * query also fills the status code, error text, total row count and current page. The other four
 * leave those fields at whatever a new Results holds.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 预验收表打印
        /// <summary>
        /// 预验收表打印方法
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        public Results<PreAcceptanceReport> PreAcceptanceReport(int ProjectID)
        {
            // A new operation object is built for every call, so no state is shared between
            // requests.
            PreAcceptanceReportOper apo = new PreAcceptanceReportOper();
            Results<PreAcceptanceReport> result = new Results<PreAcceptanceReport>();
            // The list from the operation replaces getMe outright rather than being appended to
            // the list the envelope started with.
            List<PreAcceptanceReport> returnValue = apo.PreAcceptanceReport(ProjectID);
            result.getMe = returnValue;
            return result;
        }
        #endregion
        #region 专门查表打印案件步骤
        /// <summary>
        /// 案件步骤表打印方法
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        public Results<ProjectCaseProcedure> ProjectCaseProcedure(string CaseNO)
        {
            ProjectCaseProcedureOper apo = new ProjectCaseProcedureOper();
            Results<ProjectCaseProcedure> result = new Results<ProjectCaseProcedure>();
            // The steps read are the answer (they were read and left out of it).
            result.getMe = apo.ProjectCaseProcedure(CaseNO);
            return result;
        }
        #endregion
        #region 根据工程Id查询所有附件信息
        /// <summary>
        /// 根据工程Id查询所有附件
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        public Results<Attachment> GetFileInfoByRrojectId(int ProjectID)
        {
            // The attachment lookup follows the same pattern as the report: one operation call,
            // with its list becoming the whole answer.
            GetFileInfoByRrojectIdOper apo = new GetFileInfoByRrojectIdOper();
            Results<Attachment> result = new Results<Attachment>();
            List<Attachment> returnValue = apo.GetFileInfoByRrojectId(ProjectID);
            result.getMe = returnValue;
            return result;
        }
        /// <summary>
        /// This is the only paged query here: page size and index arrive as text and are turned
        /// into integers before the operation runs.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllProjectMsg(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // int.TryParse leaves 0 when the text is not a whole number, so a pageIndex of "abc"
            // or "" reaches the query as 0 and is echoed back as currentPageIndex 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            GetAllProjectMsgOper cmo = new GetAllProjectMsgOper();
            // The total row count and both status strings come back through out parameters and are
            // copied into the envelope below.
            result.getMe = cmo.GetAllProjectMsg(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            // currentPageIndex echoes the parsed request value; the query does not send back a
            // page number of its own.
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion
        #region 项目批量打印pdf
        /// <summary>
        /// 接收打印数组后生成pdf方法
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Results<string> OneKeyPrint(int ProjectID, string flag)
        {
            OneKeyPrintOper apo = new OneKeyPrintOper();
            Results<string> result = new Results<string>();
            // flag is passed through unchanged, and each string the operation returns becomes one
            // element of getMe.
            List<string> returnValue = apo.OneKeyPrint(ProjectID, flag);
            result.getMe = returnValue;
            return result;
        }
        #endregion
}
}
