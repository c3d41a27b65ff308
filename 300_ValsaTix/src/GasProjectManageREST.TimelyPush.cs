/*
 * Serves instant push messages: a paged list for a user, changing remarks, and deleting one or
 * many messages, all through a fresh TimelyMsgOper. Only the list is wrapped.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 即时推送
        public Results<TimelyMsg> GetAllTimelyMsg(string userID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<TimelyMsg> result = new Results<TimelyMsg>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            TimelyMsgOper smo = new TimelyMsgOper();
            List<TimelyMsg> TimelyMsg = smo.GetAllTimelyMsg(userID, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe = TimelyMsg;
            // Page metadata is set only for a positive size and index with a sort field named; for
            // example, size "0" leaves the defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }
        public int changeReMark(List<TimelyMsg> timelyMsg)
        {
            TimelyMsgOper msgModle = new TimelyMsgOper();
            // Changes remarks on a batch of messages and returns the operation's integer bare.
            return msgModle.changeReMark(timelyMsg);
        }

        /// <summary>
        ///  删除封装方法
        /// </summary>
        /// <param name="TimelyMsgID"></param>
        /// <returns></returns>
        public int DeleteTimelyMsg(string TimelyMsgID)
        {
            TimelyMsgOper msgModle = new TimelyMsgOper();
            // Deletes one message by ID text.
            return msgModle.DeleteTimelyMsg(TimelyMsgID);
        }


        public int oneKeyDelete(List<TimelyMsg> TimelyMsgList) {

            TimelyMsgOper msgModle = new TimelyMsgOper();
           // Deletes the given list of messages in one call.
           return msgModle.oneKeyDelete(TimelyMsgList);          
        }

        #endregion
}
}
