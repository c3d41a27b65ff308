/*
 * Exposes the service operations for sale-water analysis, manual supply and sale volumes, and
 * inspection and hotline statistics. Most methods create a data-access object, pass their
 * arguments through along with out parameters for a status code and error text, and copy both into
 * the say part of the returned Results object. UpdateSupplySaleWaterVolum instead writes to the
 * SupplySaleWaterVolume table itself, which GetTableAnalysisData later reads back so that saved
 * values replace computed ones. A status code of "0000" marks success.
 */
using CityServer.Lawer;
using CityServer.MelveVel.DAL;
using CityServer.MelveVel.Model;
using System;
using System.Globalization;
using TelnoDex;

namespace CityServer.MelveVel
{
    /// <summary>
    /// 供水GIS应用系统服务接口
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// 测试数据库连接
        /// </summary>
        /// <returns>查询结果或错误信息</returns>
        public string test()
        {
            string errMsg = "";
            string sql = "select top 1 名称 from FLOW_USERS";
            // Returns the error text when the query reports one, otherwise the first 名称 value as
            // text, so a caller can see whether the database answers.
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (errMsg != "")
            {
                return errMsg;
            }
            else
            {
                return result;
            }
        }
        #region 售水分析配置
            #region 获取售水分析数据
            /// <summary>
            /// 获取售水统计表
            /// </summary>
            /// <param name="startDate"></param>
            /// <param name="endDate"></param>
            /// <param name="supplySensorIDs"></param>
            /// <returns></returns>
            public Results<TableResult> GetTableAnalysisData(string startDate, string endDate,string supplySensorIDs)
            {
                Results<TableResult> results = new Results<TableResult>();
                string statusCode = "0000";
                string errMsg = "";

                RevenueOper ro = new RevenueOper();
                // The Results created above is replaced by the one RevenueOper returns, and the
                // "0000" default is overwritten through the out parameter.
                results = ro.GetTableAnalysisData(startDate, endDate, supplySensorIDs, out statusCode, out errMsg);

                // totalRcdNum counts the date buckets RevenueOper built; they are still present
                // when a later query failed, so a failure can come with a non-zero count.
                results.totalRcdNum = results.getMe.Count;
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;

                return results;
            }

            /// <summary>
            /// 查询售水累计饼图统计数据
            /// </summary>
            /// <param name="date"></param>
            /// <returns></returns>
            public Results<SaleChartResult> GetSaleChartAnalysisData(string date)
            {
                Results<SaleChartResult> results = new Results<SaleChartResult>();
                string statusCode = "0000";
                string errMsg = "";

                RevenueOper ro = new RevenueOper();
                results = ro.GetSaleChartAnalysisData(date, out statusCode, out errMsg);

                // Always 1 here, because RevenueOper adds its single SaleChartResult before any
                // query runs.
                results.totalRcdNum = results.getMe.Count;
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;


                return results;
            }
                
            /// <summary>
            /// 查询计量表饼图统计数据
            /// </summary>
            /// <returns></returns>
            public Results<MeterChartResult> GetMeterChartAnalysisData()
            {
                Results<MeterChartResult> results = new Results<MeterChartResult>();
                string statusCode = "0000";
                string errMsg = "";

                RevenueOper ro = new RevenueOper();
                results = ro.GetMeterChartAnalysisData(out statusCode, out errMsg);

                // Likewise always 1: the MeterChartResult is added before the queries, so a failed
                // query still returns it with the seeded zeros.
                results.totalRcdNum = results.getMe.Count;
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;


                return results;
            }
            #endregion

            #region 更新供销差原始数据
            /// <summary>
            /// 更新供销差原始数据
            /// </summary>
            /// <param name="date"></param>
            /// <param name="supply"></param>
            /// <param name="sale"></param>
            /// <returns></returns>
            public Lawer.Status UpdateSupplySaleWaterVolum(string date, string supply, string sale)
            {
                Lawer.Status status = new Status();
                string errMsg = "";
                // Existence is checked on the SCADA connection on every call; a failed check
                // returns -1002 before anything is written.
                bool tableIsExist = DataBaseHelper.ExistTable("SupplySaleWaterVolume", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-1002";
                    return status;
                }
                if (!tableIsExist)
                {
                    // Creates the same three-column table that GetTableAnalysisData creates, so
                    // whichever of the two runs first sets it up; a failure returns -1003.
                    DataBaseHelper.ExecuteScalar(@"CREATE TABLE [dbo].[SupplySaleWaterVolume] (
                                [Date]       VARCHAR (50)  NOT NULL,
                                [Supply]     FLOAT         NOT NULL,
                                [Sale]       FLOAT         NOT NULL,    
                            )", ConnectionStringManager.SCADAConnectionString, out errMsg);

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-1003";
                        return status;
                    }
                }

                double supplyValue;
                double saleValue;
                // Both values are parsed with the invariant culture: "1200.5" and "1e3" pass, but
                // "1,200" fails because Float style allows no thousands separator. Either failure
                // returns -1004 without touching the table.
                if (!double.TryParse(supply, NumberStyles.Float, CultureInfo.InvariantCulture, out supplyValue)
                    || !double.TryParse(sale, NumberStyles.Float, CultureInfo.InvariantCulture, out saleValue))
                {
                    status.errMsg = "供水量或售水量格式错误";
                    status.statusCode = "-1004";
                    return status;
                }

                // Upserts one row keyed by the date text: a row whose Date string matches exactly
                // gets the new supply and sale; otherwise a row is inserted. The numbers are
                // written in invariant form so the decimal point is always '.', quotes in date are
                // doubled, and a null date is stored as an empty string.
                string sql = @"merge into SupplySaleWaterVolume local
                     using (select " + supplyValue.ToString(CultureInfo.InvariantCulture) + " supply ," + saleValue.ToString(CultureInfo.InvariantCulture) + " sale,'" + (date ?? "").Replace("'", "''") + @"' date)remote
                     on local.date = remote.date
                     when matched then update set 
                         supply = remote.supply,
                         sale = remote.sale
                     when not matched then insert(date,supply,sale)
                     values(remote.date,remote.supply,remote.sale);";

                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                // The merge failure shares -1004 with the parse failure; only errMsg tells the two
                // apart.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-1004";
                    return status;
                }

                status.statusCode = "0000";
                return status;
            }
            #endregion
        #endregion
        #region 巡检上报配置
        /// <summary>
        /// 根据用户名+时间段查询统计巡检人上报的事件并返回统计数据
        /// </summary>
        /// <param name="userName">根据当前登录人用户名传递查询参数</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        public Results<TelnoDex.EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo)
        {
            Results<EventTypeStatModel> results = new Results<EventTypeStatModel>();
            string statusCode = "";
            string errMsg = "";

            StatisticManage sm = new StatisticManage();
            // StatisticManage returns the list directly, and unlike the revenue methods this one
            // leaves totalRcdNum unset. A run with no matching events comes back with code 2002
            // and an empty list.
            results.getMe = sm.QueryOnePersonDetailEventInfo(userName, dateFrom, dateTo,out statusCode,out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion

        #region 热线事件统计接口

        /// <summary>
        /// 查询一年内每月的热线事件数量
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<HotlineEventNum> GetEventNumByYear(string year)
        {
            Results<HotlineEventNum> results = new Results<HotlineEventNum>();
            string statusCode = "";
            string errMsg = "";

            HotlineStatisticOper hso = new HotlineStatisticOper();
            // HotlineStatisticOper supplies the list and both status values; totalRcdNum is not
            // set.
            results.getMe = hso.GetEventNumByYear(year, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        /// <summary>
        /// 查询热线事件类型数量，上门维修量、上门维护量、咨询量、投诉量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Results<HotlineTypeNum> GetHotlineTypeNum(string type,string startDate,string endDate)
        {
            Results<HotlineTypeNum> results = new Results<HotlineTypeNum>();
            string statusCode = "";
            string errMsg = "";

            HotlineStatisticOper hso = new HotlineStatisticOper();
            // Same pass-through as GetEventNumByYear, with type and the date range forwarded
            // unchanged.
            results.getMe = hso.GetHotlineTypeNum(type,startDate,endDate,out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        /// <summary>
        /// 查询满意度比率
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Results<SatisfactionNum> GetSatisfactionNum(string startDate, string endDate)
        {
            Results<SatisfactionNum> results = new Results<SatisfactionNum>();
            string statusCode = "";
            string errMsg = "";

            HotlineStatisticOper hso = new HotlineStatisticOper();
            // The returned items carry count and totalNum as HotlineStatisticOper filled them;
            // this method only copies the status.
            results.getMe = hso.GetSatisfactionNum(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion
    }
}
