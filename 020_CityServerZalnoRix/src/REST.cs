/*
 * Exposes the IREST service endpoints. Most methods create a RevenueOper, EventManageOper or
 * CaseManageOper, call it with the request strings, and copy the returned status code and error
 * message into a Results or Status envelope. A few methods run SQL directly through DataBaseHelper
 * instead. Results carries the payload list in getMe plus a say block holding statusCode and
 * errMsg. "0000" marks success, and a negative code identifies the step that failed. The class has
 * no fields, so nothing is kept between calls.
 */
using CityServer.Lawer;
using TelnoDex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace CityServer.ZalnoRix
{
    public class REST : IREST
    {
        /// <summary>
        /// Uses the ExecuteScalar overload that takes no connection string and returns either the
        /// error text or the queried value as the same string, so a caller cannot tell them apart
        /// by type.
        /// </summary>
        public string test()
        {
            string errMsg = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg != "")
                return errMsg;

            return result;
        }

        /// <summary>
        /// Delegates to RevenueOper, then sets totalRcdNum to the number of month rows. The out
        /// values replace the "0000" defaults, so a failure code arrives together with whatever
        /// rows were filled before the failing step.
        /// </summary>
        public Results<TableResult> GetTableAnalysisData(string startDate, string endDate, string supplySensorIDs)
        {
            Results<TableResult> results = new Results<TableResult>();

            string statusCode = "0000";
            string errMsg = "";
            var reOper = new RevenueOper();
            var result = reOper.GetTableAnalysisData(startDate, endDate, supplySensorIDs,out statusCode,out errMsg);
            result.totalRcdNum = result.getMe.Count;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// RevenueOper puts one SaleChartResult into getMe before running any query, so totalRcdNum
        /// here is 1 even when a query failed.
        /// </summary>
        public Results<SaleChartResult> GetSaleChartAnalysisData(string date)
        {
            Results<SaleChartResult> results = new Results<SaleChartResult>();

            string statusCode = "0000";
            string errMsg = "";
            var reOper = new RevenueOper();
            var result = reOper.GetSaleChartAnalysisData(date,out statusCode, out errMsg);
            result.totalRcdNum = result.getMe.Count;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// As with the sale chart, getMe holds one MeterChartResult, so totalRcdNum is 1 whether or
        /// not the four queries succeeded.
        /// </summary>
        public Results<MeterChartResult> GetMeterChartAnalysisData()
        {
            Results<MeterChartResult> results = new Results<MeterChartResult>();

            string statusCode = "0000";
            string errMsg = "";
            var reOper = new RevenueOper();
            var result = reOper.GetMeterChartAnalysisData(out statusCode, out errMsg);
            result.totalRcdNum = result.getMe.Count;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// totalRcdNum equals the number of detail rows returned for the chosen IsHB group.
        /// </summary>
        public Results<SaleDetail> GetSaleAnalysisDetailData(string date,bool isHB)
        {
            Results<SaleDetail> results = new Results<SaleDetail>();

            string statusCode = "0000";
            string errMsg = "";
            var reOper = new RevenueOper();
            var result = reOper.GetSaleAnalysisDetailData(date, isHB, out statusCode, out errMsg);
            result.totalRcdNum = result.getMe.Count;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Stores a manual supply and sale figure under one date key, which GetTableAnalysisData
        /// later uses in place of its computed values for the matching month. The codes are -1002
        /// when the table check fails, -1003 when creating the table fails, and -1004 for either a
        /// non-numeric input or a failed MERGE.
        /// </summary>
        public Status UpdateSupplySaleWaterVolum(string date,string supply,string sale)
        {
            Status status = new Status();
            bool userExit = DataBaseHelper.ExistTable("SupplySaleWaterVolume", ConnectionStringManager.SCADAConnectionString,out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "-1002";
                return status;
            }
            // Creates the table on first use with the same definition that GetTableAnalysisData
            // uses, so whichever path runs first creates it.
            if (!userExit)
            {
                //创建自定义录入表
                DataBaseHelper.ExecuteScalar($@"CREATE TABLE [dbo].[SupplySaleWaterVolume] (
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
            // The MERGE below upserts by date. An existing row with the same date string gets its
            // supply and sale overwritten; otherwise a new row is inserted, so repeated calls for
            // one date never add a second row. Numbers are written with the "R" format and
            // invariant culture, so the decimal mark is '.' and the value reads back unchanged.
            // The date goes through EscapeSql, which doubles any quote in it.
            double supplyValue;
            double saleValue;
            // Both inputs are parsed with the invariant culture, so "1234.5" is accepted on any
            // server locale. Only the parsed numbers, not the raw request text, are placed into
            // the statement.
            if (!double.TryParse(supply, NumberStyles.Float, CultureInfo.InvariantCulture, out supplyValue)
                || !double.TryParse(sale, NumberStyles.Float, CultureInfo.InvariantCulture, out saleValue))
            {
                status.errMsg = "supply或sale不是有效数字";
                status.statusCode = "-1004";
                return status;
            }
            //更改
            DataBaseHelper.ExecuteScalar($@"merge into SupplySaleWaterVolume local
                     using (select {supplyValue.ToString("R", CultureInfo.InvariantCulture)} supply ,{saleValue.ToString("R", CultureInfo.InvariantCulture)} sale,'{RevenueOper.EscapeSql(date)}' date)remote
                     on local.date = remote.date
                     when matched then update set 
                         supply = remote.supply,
                         sale = remote.sale
                     when not matched then insert(date,supply,sale)
                     values(remote.date,remote.supply,remote.sale);", ConnectionStringManager.SCADAConnectionString, out errMsg);
            // This -1004 is shared with the parse failure above, so only errMsg tells the two
            // cases apart.
            if (!string.IsNullOrEmpty(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "-1004";
                return status;
            }
            status.statusCode = "0000";
            return status;
        }
        /// <summary>
        /// Returns today's total, yesterday's total and this month's daily average of plant flow,
        /// in that fixed order. The three items are seeded with 0 and then matched by the Type text
        /// of each query row, so a period with no row still comes back as 0. If several monthly
        /// rows match yesterday, each overwrites the same item and the last one read is kept.
        /// </summary>
        public Results<CommonItem> WaterSupplyStatistic()
        {
            Results<CommonItem> results = new Results<CommonItem>();
            // datediff(day, …) = 0 selects the current calendar day and = 1 the previous one,
            // while datediff(month, …) = 0 selects the current calendar month.
            string sqlString = @"select 1 AS ID, '今日供水总量' as Type,SUM(isnull(总累计流量,0)) as Value from [水厂流量日报数据] where datediff(day,时间,getdate()) = 0
                    UNION
                    select 2 AS ID,'昨日供水总量' as Type,总累计流量 as Value from [水厂流量月报数据] where datediff(day,日期,getdate()) = 1
                    UNION
                    select 3 AS ID,'本月日均供水量' as Type,AVG(isnull(总累计流量,0)) as Value from [水厂流量月报数据] where datediff(month,日期,getdate()) = 0";
            string errMsg = "";
            var dt = DataBaseHelper.ExecuteDataTable(sqlString, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-1004";
                return results;
            }
            results.getMe.Add(new CommonItem
            {
                name = "今日供水总量",
                value = 0
            });
            results.getMe.Add(new CommonItem
            {
                name = "昨日供水总量",
                value = 0
            });
            results.getMe.Add(new CommonItem
            {
                name = "本月日均供水量",
                value = 0
            });
            foreach (DataRow dr in dt.Rows)
            {
                CommonItem item = results.getMe.Find(g => g.name == dr["Type"].ToString());
                if (item != null)
                {
                    // Rounds to whole units, so 1234.6 becomes 1235.
                    item.value = Math.Round(DBTool.ToDouble(dr["Value"]), 0);
                }
            }
            results.say.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Builds a flat list of named counts from two sources. First come four fixed categories
        /// counted by B2 from WaterMeterData on the SCADA connection. After them comes one item per
        /// 用水性质 value from MA81 on the GDB connection, counting only rows whose 接管状态 is '已接管'.
        /// Equal names from the two sources are not merged.
        /// </summary>
        public Results<CommonItem> UserStatistic()
        {
            Results<CommonItem> results = new Results<CommonItem>();
            // B2 values C and E are counted together in one item. The fourth select yields one
            // constant row per table row, and UNION collapses these into a single row with value
            // 0. That item therefore appears only when WaterMeterData has at least one row.
            string sqlString = @"select 1 AS ID,'居民用户' as Type, COUNT(1) as Value from WaterMeterData WHERE B2 IN ('C','E')
                        UNION
                        select 2 AS ID,'非居民用户' as Type, COUNT(1) as Value from WaterMeterData WHERE B2 = 'A'
                        UNION
                        select 3 AS ID,'学校用户' as Type, COUNT(1) as Value from WaterMeterData WHERE B2 = 'S'
                        UNION
                        select 4 AS ID,'特种用户' as Type, 0 as Value from WaterMeterData";
            string errMsg = "";
            var dt = DataBaseHelper.ExecuteDataTable(sqlString, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-1004";
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.getMe.Add(new CommonItem()
                {
                    name = dr["Type"].ToString(),
                    value = Math.Round(Convert.ToDouble(dr["Value"]), 0),
                });
            }
            dt = DataBaseHelper.ExecuteDataTable("select DISTINCT 用水性质 as Type, count(1) as Value from MA81 where 接管状态 = '已接管' group by 用水性质", ConnectionStringManager.GDBConnectionString, out errMsg);
            // A failure here returns -1004 with the first four items already in getMe.
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-1004";
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.getMe.Add(new CommonItem()
                {
                    name = dr["Type"].ToString(),
                    value = Math.Round(Convert.ToDouble(dr["Value"]), 0),
                });
            }
            results.say.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Forwards the request to EventManageOper and returns only the status code and message it
        /// sets.
        /// </summary>
        public Status EditEventState(string eventMainTable, string eventCode, string eventStatus, string opinion)
        {
            Status status = new Status();
            var evtOper = new EventManageOper();
            string statusCode = "0000";
            string errMsg = "";
            evtOper.EditEventState(eventMainTable, eventCode, eventStatus, opinion, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// CaseManageOper's out parameters take errMsg first and statusCode second, the reverse of
        /// the other operations. Swapping them would put the message into the code field.
        /// </summary>
        public Status CaseInfoSendOut()
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            var caseOper = new CaseManageOper();
            caseOper.CaseInfoSendOut(out errMsg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        public Status EventInfoSendOut()
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            var caseOper = new CaseManageOper();
            caseOper.EventInfoSendOut(out errMsg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        
        #region 事件上报模块
        /// <summary>
        /// A page size or index that fails to parse becomes 0. The empty string passed after
        /// eventInfo fills one positional parameter of the operation, so that position must be kept
        /// if the argument list changes.
        /// </summary>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            var results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            int pageSizeInt = 0;
            int currentPageIndexInt = 0;
            Int32.TryParse(pageSize, out pageSizeInt);
            Int32.TryParse(pageIndex, out currentPageIndexInt);
            var evtOper = new EventManageOper();
            List<EventItem> eventList = evtOper.GetEventBoxWithPaging(pageSizeInt, currentPageIndexInt, sortFields, direction,
                userID, businessType, eventState, eventName, eventInfo, "", reportDepart, reporter, dateFrom,dateTo,area,sysType,timeType, out totalRcdNum,out statusCode,out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = eventList;
            // currentPageIndex and totalRcdNum are set only for a paged, sorted request: size and
            // index above 0 and a non-blank sortFields. Otherwise they are left unset.
            if (pageSizeInt > 0 && currentPageIndexInt>0 && !string.IsNullOrWhiteSpace(sortFields))
			{
                results.currentPageIndex = currentPageIndexInt;
                results.totalRcdNum = totalRcdNum;
            }
            return results;
        }

        /// <summary>
        /// 获取事件列表，返回每种事件状态的事件数目
        /// </summary>
        public Results<EventItemState> GetEventBoxStateNum(string userID,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType)
        {
            var results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            var evtOper = new EventManageOper();
            // The list comes back as the operation built it, with no count or paging fields set on
            // the envelope.
            List<EventItemState> eventList = evtOper.GetEventBoxStateNum(userID,
            businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = eventList;
            return results;
        }

        /// <summary>
        /// The operation's return value becomes getMe as a whole, whereas ExportEventBoxInfo
        /// appends its single result to the existing list.
        /// </summary>
        public Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID,
            string sysType, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string exludeStates, string area, string timeType)
        {
            var results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            var evtOper = new EventManageOper();
            var url = evtOper.ExportEventBoxInfoByType(sortFields, direction, userID,
                sysType, businessType, eventState, eventName, eventInfo, "", reportDepart, reporter,
                dateFrom, dateTo, exludeStates, area, timeType,
                out statusCode, out errMsg);
            results.getMe = url;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID,
            string sysType, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom,
            string dateTo, string exludeStates, string area, string timeType)
        {
            var results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            var evtOper = new EventManageOper();
            var url = evtOper.ExportEventBoxInfo(sortFields, direction, userID,
                sysType, businessType, eventState, eventName, eventInfo, "", reportDepart, reporter,
                dateFrom, dateTo, exludeStates, area, timeType,
                out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The single value from the operation is appended, so getMe holds one entry.
            results.getMe.Add(url);
            return results;
        }
        #endregion

    }
}
