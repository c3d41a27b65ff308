/*
 * Serves group messages: sending, reading sent messages, and a paged message list per project and
 * case, all through a fresh ProjectMessageOper with the status pair copied.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 报送群发消息和查看群发消息
        public Results<string> SendMultiMessage(string UserID)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            List<ProjectMessageInfo> listMessage = new List<ProjectMessageInfo>();
            ProjectMessageOper pmo = new ProjectMessageOper();
            // The operation receives a newly created message list, and its string result is
            // wrapped in getMe.
            string returnValue = pmo.SendMultiMessage(listMessage, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        public Results<ProjectMessageInfo> GetSentMessage(string UserID)
        {
            Results<ProjectMessageInfo> result = new Results<ProjectMessageInfo>();
            string outCode = "";
            string outInfo = "";
            ProjectMessageOper pmo = new ProjectMessageOper();
            // Sent messages for the user; the operation's list replaces getMe.
            result.getMe = pmo.GetSentMessage(UserID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<ProjectMessageInfo> GetProjectMessageListWithPaging(string UserID, string projectID, string caseNO, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectMessageInfo> result = new Results<ProjectMessageInfo>();
            int TotalCount = 0;
            int currentIndex = 0, currentPageSize = 0;
            int.TryParse(pageIndex, out currentIndex);
            int.TryParse(pageSize, out currentPageSize);
            int.TryParse(UserID, out TotalCount);
            string outCode = "";
            string outInfo = "";
            ProjectMessageOper pmo = new ProjectMessageOper();
            // This operation takes the page index before the page size. The total count returns
            // through TotalCount and is reported as totalRcdNum.
            result.getMe = pmo.GetProjectMessageListWithPaging(UserID, projectID, caseNO, currentIndex, currentPageSize, sortFields, direction, out TotalCount, out outCode, out outInfo);
            result.currentPageIndex = currentIndex;
            result.totalRcdNum = TotalCount;
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion

    }

}
