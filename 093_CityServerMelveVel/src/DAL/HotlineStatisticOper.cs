/*
 * Produces hotline report statistics from the 热线上报事件表 table: monthly counts for one year, counts
 * grouped by event type or region over a date range, and the number of rated events against the
 * total. Each public method builds SQL text, runs it through DataBaseHelper, maps the result into
 * model objects, and reports the outcome through the statusCode and errMsg out parameters. "0000"
 * means success, and "EX1001" with a null result means a detected query error. Every query skips
 * rows whose 是否删除 equals 1. Range dates pass through ToSqlDate before they are put into the SQL
 * text.
 */
using CityServer.Lawer;
using CityServer.MelveVel.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace CityServer.MelveVel.DAL
{
    /// <summary>
    /// The class has no fields, so its methods are independent and can be called in any order.
    /// </summary>
    public class HotlineStatisticOper
    {
        /// <summary>
        /// 获取年度上报事件数量
        /// </summary>
        /// <param name="year"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HotlineEventNum> GetEventNumByYear(string year, out string statusCode, out string errMsg)
        {
            // This method never sets an error code: statusCode stays "0000" and errMsg stays
            // empty, because the scalar call below takes no error output.
            statusCode = "0000";
            errMsg = "";
            List<HotlineEventNum> hotlineEventNumList = new List<HotlineEventNum>();
            // The loop always builds exactly twelve entries, for months 1 through 12, and runs one
            // count query per month.
            for (int i = 1; i < 13; i++)
            {
                HotlineEventNum hotlineEventNumModel = new HotlineEventNum();
                // Convert.ToDateTime throws a FormatException when year does not combine into a
                // parseable date.
                DateTime dateTime = Convert.ToDateTime(year + "-" + i + "-01");
                // For example, year "2024" with i=2 gives 2024-02-01, and adding a month then
                // subtracting a day gives 2024-02-29. The range therefore covers 2024-02-01
                // 00:00:00 to 2024-02-29 23:59:59.
                var lastDay = dateTime.AddMonths(1).AddDays(-1);
                string startDate = DBTool.ToDateString(dateTime, "yyyy-MM-dd") + " 00:00:00";
                string endDate = DBTool.ToDateString(lastDay, "yyyy-MM-dd") + " 23:59:59";
                int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(ID) as 数量 from 热线上报事件表 where 上报时间 >= '{0}' and 上报时间 <= '{1}' and (是否删除 != 1 or 是否删除 is NULL)", startDate, endDate)));
                // The label is the month number followed by 月, so i=2 gives "2月".
                hotlineEventNumModel.month = i + "月";
                hotlineEventNumModel.count = count;
                hotlineEventNumList.Add(hotlineEventNumModel);
            }
            
            return hotlineEventNumList;
        }

        /// <summary>
        /// 按类型或时间段统计数量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HotlineTypeNum> GetHotlineTypeNum(string type, string startDate, string endDate, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HotlineTypeNum> hotlineTypeNumList = new List<HotlineTypeNum>();
            // A type containing 类别 groups by 事件类型, and every other value groups by 反映区域. Only
            // these two fixed column names enter the SQL, never type itself. A null type throws at
            // Contains.
            string typeStr = type.Contains("类别") ? "事件类型" : "反映区域";
            string sql = "select " + typeStr + " as 名称,count(" + typeStr + ") as 数量 from 热线上报事件表 where 上报时间 >= '" + ToSqlDate(startDate) + "' and 上报时间 <= '" + ToSqlDate(endDate) + "' and (是否删除 != 1 or 是否删除 is NULL) group by " + typeStr + " order by " + typeStr;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A reported error or a null table both end the method with EX1001 and a null result
            // rather than an empty list.
            if (errMsg != "" || dt == null)
            {
                statusCode = "EX1001";
                errMsg = "查询错误，" + errMsg;
                return null;
            }
            // Rows arrive sorted by the grouping value. A range with no events gives an empty
            // list, not null.
            foreach (DataRow dr in dt.Rows)
            {
                HotlineTypeNum hotlineTypeNum = new HotlineTypeNum();
                hotlineTypeNum.name = DBTool.ToString(dr["名称"]);
                hotlineTypeNum.count = DBTool.ToInt(dr["数量"]);
                hotlineTypeNumList.Add(hotlineTypeNum);
            }
            return hotlineTypeNumList;
        }

        /// <summary>
        /// 统计满意度数量
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<SatisfactionNum> GetSatisfactionNum(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<SatisfactionNum> satisfactionNumList = new List<SatisfactionNum>();
            // count(满意度) counts only rows whose 满意度 is not NULL, so validNum is the number of
            // rated events, while the second query counts every event in the range.
            string validSql = "select count(满意度) as 数量 from 热线上报事件表 where 上报时间 >= '" + ToSqlDate(startDate) + "' and 上报时间 <= '" + ToSqlDate(endDate) + "' and (是否删除 != 1 or 是否删除 is NULL) ";
            string sql = "select count(ID) as 数量 from 热线上报事件表 where 上报时间 >= '" + ToSqlDate(startDate) + "' and 上报时间 <= '" + ToSqlDate(endDate) + "' and (是否删除 != 1 or 是否删除 is NULL) ";
            string validErrMsg;
            int validNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar(validSql, out validErrMsg));
            // The first query's error is kept in validErrMsg so both results are checked.
            int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            // A rated count above the total is impossible with consistent results, so it is also
            // treated as a query error.
            if (validErrMsg != "" || errMsg != "" || validNum > num)
            {
                statusCode = "EX1001";
                errMsg = "查询错误，" + validErrMsg + errMsg;
                return null;
            }
            // The result is always a one-element list holding both counts. For example, 30 rated
            // events out of 40 gives count 30 and totalNum 40.
            SatisfactionNum satisfactionNum = new SatisfactionNum();
            satisfactionNum.count = validNum;
            satisfactionNum.totalNum = num;
            satisfactionNumList.Add(satisfactionNum);
            return satisfactionNumList;
        }

        /// <summary>
        /// 将输入的日期转换为安全的查询日期字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToSqlDate(string value)
        {
            DateTime date;
            // Parsing uses the current culture, but the output always has the fixed invariant
            // form, so "2024-3-5" becomes "2024-03-05 00:00:00".
            if (DateTime.TryParse(value, out date))
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            // Null or unparseable input yields an empty string, which the callers place between
            // the quotes of their date comparison.
            return string.Empty;
        }
    }
}
