/*
 * Counts return-visit satisfaction ratings per maintenance person in the pipe repair work-order
 * table with one SQL statement. It then turns the rows into UserSatisfactionInfo objects plus a
 * final totals row. GetUserSatisfactionInfo builds the person list and calls GetQueryTimeCondition
 * three times, once per rating. Each call gives a grouped count subquery over the same date range,
 * and left joins attach these to each person.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
namespace MapgisCity_Maintenance_GM
{
    public class StatisticManageOper
    {
        #region 回访统计
        /// <summary>
        /// 回访统计
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <returns></returns>
        public List<UserSatisfactionInfo> GetUserSatisfactionInfo(string year, string month, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // 0000 stays the status whenever rows come back. Per-row conversion errors only add to
            // errMsg.
            statusCode = "0000";
            errMsg = "";

            //支持对维修人员进行满意度统计。包括：
            //a)查询维修人员按月或者按年度回访的状况统计，统计内容包括月回访件数（次数）
            //，出非常满意、满意、不满意件数（次数）

            List<UserSatisfactionInfo> userSatisfactionInfos = new List<UserSatisfactionInfo>();

            // This person list drives the joins: a person with no visits of some rating in the
            // range still gets a row, with that count column null.
            string sql = @" select distinct 维修人员 from 管道小修事件工单表 where (维修人员 !='' and 维修人员 is not null and 维修人员!='admin')";

            //按年 month=""
            //按月 月month>0

            //非常满意
            string sqlV = GetQueryTimeCondition("非常满意", year, month, dateFrom, dateTo);
            //满意
            string sqlS = GetQueryTimeCondition("满意", year, month, dateFrom, dateTo);
            //不满意
            string sqlN = GetQueryTimeCondition("不满意", year, month, dateFrom, dateTo);

            // Each rating subquery names its COUNT(*) column after the rating text, which is why
            // t1, t2 and t3 expose columns named for the three ratings.
            string sqlAll = string.Format(@"select t.维修人员,t1.非常满意,t2.满意,t3.不满意
                                              from ({0})t left join ({1})t1 on t.维修人员=t1.维修人员
                                              left join ({2})t2 on t.维修人员=t2.维修人员
                                              left join ({3})t3 on t.维修人员=t3.维修人员 ", sql, sqlV, sqlS, sqlN);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlAll, ref errMsg);
            // No rows is treated like a failure: status 1003 and an empty list with no totals row.
            if (dt == null || errMsg != "" || dt.Rows.Count < 1)
            {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return userSatisfactionInfos;
            }

            UserSatisfactionInfo sumUserSatisfactionInfo = new UserSatisfactionInfo();
            foreach (DataRow row in dt.Rows)
            {
                // If a row fails conversion, its message is appended to errMsg and the row is left
                // out. The totals stay untouched because they are only added after every field has
                // converted.
                try
                {
                    UserSatisfactionInfo userInfo = new UserSatisfactionInfo();
                    userInfo.maintenancePerson =DBTool.ToString(row["维修人员"]);
                    userInfo.verySatisfaction = DBTool.ToInt(row["非常满意"]);
                    userInfo.Satisfaction = DBTool.ToInt(row["满意"]);
                    userInfo.noSatisfaction = DBTool.ToInt(row["不满意"]);
                    // For example, counts 2, 5 and 1 give a sum of 8. The totals row accumulates
                    // the same three counts and the sum.
                    userInfo.sum = userInfo.verySatisfaction + userInfo.Satisfaction +
                                  userInfo.noSatisfaction;

                    sumUserSatisfactionInfo.verySatisfaction += userInfo.verySatisfaction;
                    sumUserSatisfactionInfo.Satisfaction += userInfo.Satisfaction;
                    sumUserSatisfactionInfo.noSatisfaction += userInfo.noSatisfaction;
                    sumUserSatisfactionInfo.sum += userInfo.sum;
                    userSatisfactionInfos.Add(userInfo);
                }
                catch (System.Exception e)
                {
                    errMsg = errMsg + e.Message;
                }
            }
            // On this path the totals row is appended last, so the list holds one entry more than
            // the persons returned.
            sumUserSatisfactionInfo.maintenancePerson = "总计";
            userSatisfactionInfos.Add(sumUserSatisfactionInfo);
            return userSatisfactionInfos;
        }

        /// <summary>
        /// Returns a subquery that counts, per person, the rows whose visit result equals type,
        /// with the count column aliased to type.
        /// </summary>
        public string GetQueryTimeCondition(string type, string year, string month, string dateFrom, string dateTo)
        {
            string sql = "";
            sql = string.Format(@"select 维修人员, COUNT(*){0} from 管道小修事件工单表
                                  where 回访结果 = '{0}'", type);
            //按年 或者 按月
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // Reached only when year is set and both explicit dates are blank. With no month
                // the range is the whole year, so year Y runs from Y-01-01 to (Y+1)-01-01.
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = DBTool.ToDateString(year + "-01-01");
                    dateTo =DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // With a month, for example 3, the range starts on Y-3-01 and ends on the
                    // first of the next month. AddMonths carries December into the next year.
                    dateFrom = DBTool.ToDateString(year + "-" + month + "-01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // An explicit dateTo is moved one day later so that rows on the end day itself
                // fall inside the range.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            //按时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The filter is added only when both ends are known. With one end or none, the
                // subquery counts every date. BETWEEN includes both bounds.
                sql = sql + string.Format(" and 回访时间 between '{0}' and '{1}'", DBTool.ToDateString(dateFrom, "yyyy-MM-dd "), DBTool.ToDateString(dateTo, "yyyy-MM-dd"));
            }
          
            // Grouping gives one count row per person, which the outer query joins on the person
            // column.
            sql = sql + " group by 维修人员";
            return sql;
        }
        #endregion


    }
}
