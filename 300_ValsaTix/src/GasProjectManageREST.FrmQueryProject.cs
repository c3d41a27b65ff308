/*
 * Serves queries for a project's material instruments, its finish settlement bill, and the cases
 * in progress or finished for a person. Each builds a fresh CaseManageOper and converts paging
 * text to integers with int.TryParse. Each returns the operation's list with the status pair, the
 * total count and the requested page index.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;


namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 项目列材料表查询
        /// <summary>
        /// userID is part of the signature but is not passed on; the lookup is by EAS code and
        /// filter only.
        /// </summary>
        public Results<MaterialInstrument> GetProjectMaterialInstrument(string userID, string easCode, string filter, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<MaterialInstrument> result = new Results<MaterialInstrument>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // Text that is not a whole number leaves the value at 0, so a pageIndex of "" is sent
            // as 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            // Materials listed as instruments for the EAS code.
            result.getMe = cmo.GetEasProjectInstruments(easCode, filter, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// All materials for the EAS code, whether listed as instruments or not, read through
        /// GetProjectAllMaterialInstrument.
        /// </summary>
        public Results<MaterialInstrument> GetProjectAllMaterialInstrument(string userID, string easCode, string filter, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<MaterialInstrument> result = new Results<MaterialInstrument>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetProjectAllMaterialInstrument(easCode, filter, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Materials not in the instrument list, read through GetEasProjectUnInstruments.
        /// </summary>
        public Results<MaterialInstrument> GetProjectMaterialUnInstrument(string userID, string easCode, string filter, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<MaterialInstrument> result = new Results<MaterialInstrument>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetEasProjectUnInstruments(easCode, filter, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Finish settlement bill rows for the EAS code. This call takes no filter argument.
        /// </summary>
        public Results<FinishSettleBill> GetProjectFinishSettleInfo(string userID, string easCode, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<FinishSettleBill> result = new Results<FinishSettleBill>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetTheProjectFinishSettleBill(easCode, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }
        #endregion

        #region 按人员查询当前进度的案件
        /// <summary>
        /// Cases still in a flow, filtered by current handler, applicant and activity name.
        /// </summary>
        public Results<ProjectCaseInfo> GetDoingFlowCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string currentTakeMan, string applyMan, string activeName)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetDoingFlowCaseList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, currentTakeMan, applyMan, activeName, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        #endregion

        #region 按人员查询已完成的案件
        /// <summary>
        /// Finished cases, with the same filters and paging as the in-progress list.
        /// </summary>
        public Results<ProjectCaseInfo> GetDoneFlowCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string currentTakeMan, string applyMan, string activeName)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetDoneFlowCaseList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, currentTakeMan, applyMan, activeName, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        #endregion
}
}
