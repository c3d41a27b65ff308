/*
 * Serves special report messages: a paged list and a batch add, both through a fresh
 * SpecialReportOper.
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
        #region 专报情报支持
        public Results<SpecialReport> GetAllReportMsg(string UserName, string Sender, string pageSize, string pageIndex, string sortFields, string direction, string dataFrom, string dataTo)
        {
            Results<SpecialReport> result = new Results<SpecialReport>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            SpecialReportOper smo = new SpecialReportOper();
            // dataFrom and dataTo follow the out parameters in the operation's signature.
            List<SpecialReport> specialReport = smo.GetAllReportMsg(UserName, Sender, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo, dataFrom, dataTo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe = specialReport;
            // Page metadata is set only when size and index are positive and a sort field is
            // named; for example, index "0" leaves the defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;

        }


        /// <summary>
        /// 一次添加多条专报情报
        /// </summary>
        /// <param name="srList"></param>
        /// <returns></returns>
        public Status AddReportMsg(List<SpecialReport> srList)
        {
            Status result = new Status();//返回结果
            string outMsg = "";
            SpecialReportOper msgModle = new SpecialReportOper();
            // Only an error message comes back, so statusCode stays at the Status default.
            msgModle.AddReportMsg(srList, out outMsg);
            result.errMsg = outMsg;
            return result;
        }
        #endregion
}
}
