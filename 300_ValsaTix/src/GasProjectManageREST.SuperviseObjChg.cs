/*
 * Handles supervision-station state changes: paged task lists for gas state changes and old pipe
 * deletions, saving old-pipe-deletion feedback, and reading stored feedback. Everything goes
 * through a fresh GasStateChangeOper.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 监督站状态变更需求
        public Results<GasStateChangeModel> GetGasStateChangeTaskList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<GasStateChangeModel> result = new Results<GasStateChangeModel>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            GasStateChangeOper cmo = new GasStateChangeOper();
            // Gas state change tasks, filtered and paged.
            result.getMe = cmo.GetGasStateChangeTask(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }
        public Results<OldPipeDeleteModel> GetOldPipeDeleteTaskList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<OldPipeDeleteModel> result = new Results<OldPipeDeleteModel>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            GasStateChangeOper cmo = new GasStateChangeOper();
            // Old pipe deletion tasks, with the same filters and paging.
            result.getMe = cmo.GetOldPipeDeleteTask(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        public Status SaveOldPipeDelFeedback(string userID, string projectID, string caseNO, string taskCode, string feedbackType, string saveType, string isOldPipeDel, string description)
        {
            Status result = new Status();
            string outCode = "";
            string outInfo = "";
            GasStateChangeOper cmo = new GasStateChangeOper();
            // All eight fields go through as text; only the status pair comes back.
            cmo.SaveOldPipeDelFeedback(userID, projectID, caseNO, taskCode,feedbackType,saveType,isOldPipeDel,description, out outCode, out outInfo);
            result.statusCode = outCode;
            result.errMsg = outInfo;
            return result;
        }

        public OldPipeDelFeedbackModel GetStoredFeedback(string userID, string feedbackType, string projectID)
        {
            OldPipeDelFeedbackModel result = new OldPipeDelFeedbackModel();
            string outCode = "";
            string outInfo = "";
            GasStateChangeOper cmo = new GasStateChangeOper();
            // The stored feedback model is returned bare, and its status is discarded.
            result = cmo.GetStoredFeedback(userID, feedbackType, projectID, out outCode, out outInfo);
            return result;
        }
        #endregion
    }
}
