/*
 * Implements the WCF REST contract. Each operation runs a StatisticManageOper query and packs the
 * returned list, status code and error text into a Results envelope for the caller.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_Maintenance_GM
{
    public class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// Returns a fixed string, so a GET on the test route can be checked without touching the
        /// database.
        /// </summary>
        public string test()
        {

            return "success";
        }
       
        /// <summary>
        /// 回访统计
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">截止时间</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<UserSatisfactionInfo> GetUserSatisfactionInfo( string year, string month, string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<UserSatisfactionInfo> results = new Results<UserSatisfactionInfo>();
            string statusCode = "";
            string errMsg = "";
            StatisticManageOper op = new StatisticManageOper();
            // statusCode and errMsg come back through out parameters and are copied into
            // results.say, so a caller sees code 1003 even when getMe is an empty list.
            var userInfoList = op.GetUserSatisfactionInfo(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = userInfoList;
            return results;
        }



    }
}
