/*
 * Serves the main page statistics and message reminders: counts of pending actions per menu, and a
 * paged list of a user's unread messages, both through DispManageOper.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 主页所有的统计信息
        public List<MenuParams> GetMainPageDoingActionNum(List<MenuParams> menus)
        {
            List<MenuParams> result = new List<MenuParams>();
            DispManageOper dmo = new DispManageOper();
            // The menus list is passed in and the operation returns the list that is sent back; no
            // status is reported.
            result = dmo.GetMenuNumForDoingAction(menus);
            return result;
        }

        #endregion

        #region 消息提醒
        public Results<ShortMessage> GetUsersUnReadMessages(string userID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ShortMessage> result = new Results<ShortMessage>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // A parse failure leaves 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            DispManageOper dmo = new DispManageOper();
            // Unread messages for the user, paged and sorted as requested.
            result.getMe = dmo.GetUserUnReadMeassages(userID, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        #endregion
}
}
