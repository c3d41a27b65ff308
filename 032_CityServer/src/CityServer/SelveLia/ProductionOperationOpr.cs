/*
 * Builds water-supply statistics from the SG_PRODUCE_QSGS table. It gives per-plant totals with
 * their shares over a day range, and combined totals per month or per year. Each method fills
 * missing bounds from the current date and normalises them to text. It then splices them into SQL,
 * runs that through DataBaseHelper.ExecuteDataTable and maps the rows into a Results list. Month
 * and year figures are built as one SELECT per period joined with UNION, so a single query returns
 * every period. Status codes are strings: 0000 on success, -1001 when the query reports an error,
 * and -1003 when an exception is caught.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace CityServer.SelveLia
{
    class ProductionOperationOpr
    {
        /// <summary>
        /// 制水厂出水统计
        /// </summary>
        /// <param name="startTime">开始日期</param>
        /// <param name="endTime">结束日期</param>
        public Results<FactoryWaterSupplyData> GetFactoryWaterSupplyData(string startTime, string endTime, out string statusCode, out string errMsg)
        {
            Results<FactoryWaterSupplyData> result = new Results<FactoryWaterSupplyData>();
            // Maps each plant's display name to its column in the query. The entries returned are
            // driven by these keys, so a plant added here also needs its column selected below.
            Dictionary<string, string> factoryDic = new Dictionary<string, string>
            {
                { "瓦窑水厂", "WY_GS" },
                { "东江水厂", "DJ_GS" },
                { "东镇路水厂", "DZ_GS" },
                { "城北水厂", "CB_GS" }
            };

            errMsg = "";
            statusCode = "0000";
            if(string.IsNullOrEmpty(startTime))
            {
                startTime = DateTime.Now.ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = DateTime.Now.ToString("yyyy-MM-dd");
            }
            //开始
            startTime = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd");
            //结束
            endTime = Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd");

            // This method has no try block, so an unparseable date above throws to the caller.
            // Aggregates without GROUP BY yield exactly one row, and ISNULL turns an empty range
            // into zeros.
            var dt = DataBaseHelper.ExecuteDataTable(@"SELECT                             
                              ISNULL(Sum(ISNULL([CB_GS],0)),0) CB_GS
                              ,ISNULL(Sum(ISNULL([DZ_GS],0)),0) DZ_GS
                              ,ISNULL(Sum(ISNULL([DJ_GS],0)),0) DJ_GS
                              ,ISNULL(Sum(ISNULL([WY_GS],0)),0) WY_GS
                              ,ISNULL(Sum(ISNULL([CB_GS],0))+Sum(ISNULL([DZ_GS],0))+Sum(ISNULL([DJ_GS],0))+Sum(ISNULL([WY_GS],0)),0) total 
                          FROM [SG_PRODUCE_QSGS] where dTime > '" + startTime + "' and dTime <= '" + endTime + "'", out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // Errors are written straight into result.say, and no rows are added.
                result.say.statusCode = "-1001";
                result.say.errMsg = errMsg;
                return result;
            }
            foreach(DataRow dr in dt.Rows)
            {
                // Shares are taken against the combined total. For example, a plant with 30 out of
                // a total of 120 gets rate 0.25. A zero total gives every plant rate 0 instead of
                // dividing by zero.
                double total = Convert.ToDouble(dr["total"]);
                foreach(string key in factoryDic.Keys)
                {
                    result.getMe.Add(new FactoryWaterSupplyData
                    {
                        stationName = key,
                        supplyWater = Convert.ToDouble(dr[factoryDic[key]]),
                        rate = total == 0 ? 0 : Convert.ToDouble(dr[factoryDic[key]]) / total
                    });
                }
            }
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取月供水量统计
        /// </summary>
        /// <param name="startTime">开始月（格式 YYYY-MM）</param>
        /// <param name="endTime">结束月（格式 YYYY-MM）</param>
        public Results<TimeValue> GetMonthSupplyWater(string startTime, string endTime, out string statusCode, out string errMsg)
        {
            Results<TimeValue> result = new Results<TimeValue>();
            errMsg = "";
            statusCode = "0000";
            try
            {
                if (string.IsNullOrEmpty(startTime))
                {
                    startTime = DateTime.Now.ToString("yyyy-MM")+"-01";
                }
                if (string.IsNullOrEmpty(endTime))
                {
                    // The default end is the last day of the current month, found as the first of
                    // next month minus one day. Only its month is kept below, so the default range
                    // is just the current month.
                    endTime = Convert.ToDateTime(DateTime.Now.AddMonths(1).ToString("yyyy-MM")+"-01").AddDays(-1).ToString("yyyy-MM-dd");
                }
                var dta = Convert.ToDateTime(startTime).ToString("yyyy-MM");
                var dtb = Convert.ToDateTime(endTime).ToString("yyyy-MM");
                List<string> paras = new List<string>();
                // Month strings in yyyy-MM are zero-padded, so string comparison follows calendar
                // order. If the start month is after the end month, no SELECT is added and the
                // UNION below gets an empty subquery.
                while (string.Compare(dta,dtb) <= 0)
                {
                    // A month's window runs from the 21st of the previous month (exclusive) to the
                    // 21st of the month itself (inclusive). So month M covers dTIME after (M-1)-21
                    // through M-21.
                    var dt = Convert.ToDateTime(dta+"-01").AddMonths(-1);
                    var start = dt.ToString("yyyy-MM") + "-21";
                    var end = dta + "-21";
                    paras.Add("select '"+dta+"' yn,ISNULL(Sum(ISNULL(CB_GS,0))+Sum(ISNULL(DZ_GS,0))+Sum(ISNULL(DJ_GS,0))+Sum(ISNULL(WY_GS,0))+Sum(ISNULL(EC_GS,0)),0) supply from SG_PRODUCE_QSGS where dTIME>'"+start+"' and dTIME<='"+end+"'");
                    // The step parses the first of the month and adds one month, so December rolls
                    // over into January of the next year.
                    dta = Convert.ToDateTime(dta+"-01").AddMonths(1).ToString("yyyy-MM");
                }
                // Each SELECT carries a distinct month label, so UNION drops no periods, and
                // ordering by yn returns them chronologically.
                var dt2 = DataBaseHelper.ExecuteDataTable("select * from (" + string.Join(" union ", paras)+ ") t order by t.yn", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    // Only statusCode needs setting here, because errMsg already holds the message
                    // from the query call.
                    statusCode = "-1001";
                    return result;
                }
                foreach(DataRow dr in dt2.Rows)
                {
                    result.getMe.Add(new TimeValue
                    {
                        time =DBTool.ToString(dr["yn"]),
                        value = DBTool.ToDouble(dr["supply"])
                    });
                }
            }catch(Exception e)
            {
                // Date-parsing failures from the bounds above end up here, with an empty result.
                errMsg = e.Message;
                statusCode = "-1003";
            }
            return result;
        }
        /// <summary>
        /// 年供水量
        /// </summary>
        public Results<TimeValue> GetYearSupplyWater(string startYear, string endYear, out string statusCode, out string errMsg)
        {
            Results<TimeValue> result = new Results<TimeValue>();
            errMsg = "";
            statusCode = "0000";
            try
            {
                if (string.IsNullOrEmpty(startYear))
                {
                    startYear = DateTime.Now.ToString("yyyy");
                }
                if (string.IsNullOrEmpty(endYear))
                {
                    endYear = DateTime.Now.ToString("yyyy");
                }
                List<string> paras = new List<string>();
                // Years compare as numbers; an end year that is not a number throws and is
                // reported as -1003.
                while (Convert.ToInt32(startYear) <= Convert.ToInt32(endYear))
                {
                    // Year Y covers dTIME after (Y-1)-12-21 through Y-12-21, matching the monthly
                    // cut-off on the 21st.
                    int num = Convert.ToInt32(startYear) - 1;
                    var start = num.ToString() + "-12-21";
                    var end = startYear.ToString() + "-12-21";
                    paras.Add("select '" + startYear + "' year,ISNULL(Sum(ISNULL(CB_GS,0))+Sum(ISNULL(DZ_GS,0))+Sum(ISNULL(DJ_GS,0))+Sum(ISNULL(WY_GS,0))+Sum(ISNULL(EC_GS,0)),0) supply from SG_PRODUCE_QSGS where dTIME>'" + start + "' and dTIME<='" + end + "'");
                    // startYear doubles as the loop counter and is rewritten on each pass, so the
                    // loop ends once it passes endYear.
                    num = Convert.ToInt32(startYear) + 1;
                    startYear = num.ToString();
                }
                // Four-digit year labels sort correctly as text, so ordering by year gives
                // chronological order.
                var dt2 = DataBaseHelper.ExecuteDataTable("select * from (" + string.Join(" union ", paras) + ") t order by t.year", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1001";
                    return result;
                }
                foreach (DataRow dr in dt2.Rows)
                {
                    result.getMe.Add(new TimeValue
                    {
                        time = DBTool.ToString(dr["year"]),
                        value = DBTool.ToDouble(dr["supply"])
                    });
                }
            }
            catch (Exception e)
            {
                // Besides non-numeric years, this catches any other exception thrown while
                // building or running the query.
                errMsg = e.Message;
                statusCode = "-1003";
            }
            return result;
        }
    }
}
