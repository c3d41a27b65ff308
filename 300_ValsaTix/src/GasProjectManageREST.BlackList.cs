/*
 * Serves a paged person list and a de-friend action, both delegating to a fresh BlackListOper; the
 * list call reports page metadata only when paging was actually requested.
 */
using System.Collections.Generic;
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 通讯录查询
        public Results<BlackListModel> GetAllPerson(string pageSize, string pageIndex, string sortFields, string direction, string name, string dept)
        {
            Results<BlackListModel> result = new Results<BlackListModel>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            BlackListOper blackListModel = new BlackListOper();
            // The name and dept filters come after the out parameters in the operation's
            // signature, so they sit at the end of the argument list.
            List<BlackListModel> BlackListModel = blackListModel.GetAllPerson(intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo, name, dept);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe = BlackListModel;
            // Page metadata is set only when size and index are both positive and a sort field is
            // named. For example, size "20" and index "1" with a blank sortFields leave
            // currentPageIndex and totalRcdNum at their Results defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }

        public int DeFriend(string userID, string remark)
        {
            BlackListOper blackListModel = new BlackListOper();
            // The operation's integer comes back bare, with no envelope or status strings.
            return blackListModel.DeFriend(userID, remark);
        }
        #endregion
    }
}
