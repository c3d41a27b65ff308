/*
 * Builds dashboard statistics for water-network areas by concatenating SQL text and running it
 * through DataBaseHelper against three connection strings held in static fields. Leakage figures
 * come from a monthly water-balance table: a rate is (供水总量 − 计费计量用水量 − 计费未计量用水量) / 供水总量 × 100,
 * rounded to two places, and 0 when supply is not positive. GetMonthlyAverageLeakagList and
 * GetAreaBaseInfoList build on CalculateLeakage, which gives one month's pair of totals, and
 * CalculateLeakage2, which gives a rate over a date range. Other methods count meters by user
 * type, areas by build state, index scores, stations and leak events, and per-day leak-event
 * totals. Caller-supplied area names go through EscapeSql before being embedded in the SQL.
 */
using CityServer.Lawer;
using CityServer.DMA2.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.DMA2.DAL
{
    public class HomeOper
    {
        /// <summary>
        /// Read once when the type initializes. In this class, connect is used for the CIV_DMA2
        /// area and balance tables, scada for the Station tables, and usercharge for
        /// WaterMeterInfo.
        /// </summary>
        public static string connect = ConnectionStringManager.GetConnString("dma");
        public static string scada = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. A null input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取漏损统计
        /// </summary>
        public List<LeakageModal> GetLeakageList(string starTime,string endTime,string areaName,string isDMA,string onlyHasSon, out string errMsg, out int num)
        {
            List<LeakageModal> list = new List<LeakageModal>();
            errMsg = "";
            num = 0;
            try
            {
                // The default applies only when both bounds are blank. If today is in month M,
                // both bounds become the first day of month M−1, so exactly that one month is
                // selected.
                if (string.IsNullOrWhiteSpace(starTime) && string.IsNullOrWhiteSpace(endTime))
                {
                    starTime = endTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01";
                }
               // Both bounds are reduced to midnight of their day so they compare against the
               // month-start values stored in 年月. Both ends of the range are inclusive.
               string lastStarTime =  Convert.ToDateTime(starTime).ToString("yyyy-MM-dd") + " 00:00:00";
               string lastEndTime =  Convert.ToDateTime(endTime).ToString("yyyy-MM-dd") + " 00:00:00";

                string sql = @"select A.*,B.AreaName from CIV_DMA2_AREA_WATER_BALANCE A join CIV_DMA2_AREA B on A.AreaID = B.ID
                            where (B.IsDel is NULl or B.IsDel <> 1) 
                            and A.年月 >='" + lastStarTime + "' and A.年月 <='" + lastEndTime + "'";
                // There are three filters. A name with onlyHasSon selects the named live area's
                // direct children. A name without it selects the IDs from
                // CommonOper.GetChildAreaID. No name selects only areas flagged ISDMAArea.
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    if (!string.IsNullOrWhiteSpace(onlyHasSon))
                    {
                        sql += " and B.ParentId = (select ID from CIV_DMA2_AREA where AreaName = '"+ EscapeSql(areaName) + "' and (IsDel is NULL or IsDel <> '1'))";
                    }
                    else
                    {
                        // This scalar lookup of the area's ID does not filter on IsDel. The ID and
                        // isDMA go to GetChildAreaID, whose result becomes the body of an IN list.
                        var IDs = CommonOper.GetChildAreaID(DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select ID from CIV_DMA2_AREA where AreaName = '" + EscapeSql(areaName) + "'", connect, out errMsg)), isDMA);
                        if (string.IsNullOrWhiteSpace(IDs))
                        {
                            // An empty child list returns an empty result with num 0 instead of
                            // running the query with an empty IN list.
                            return list;
                        }
                        sql += " and B.ID in (" + IDs + ")";
                    }
                }
                else
                {
                    sql += " and B.ISDMAArea = '1'";
                }
                // A null table counts as failure. The helper's errMsg is then replaced with a
                // fixed message.
                DataTable table = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
                if (table == null)
                {
                    errMsg = "获取数据失败";
                    return list;
                }
                foreach (DataRow item in table.Rows)
                {
                    LeakageModal model = new LeakageModal();
                    model.name = DBTool.ToString(item["AreaName"]);
                    model.sum = DBTool.ToDouble(item["供水总量"]);
                    model.quantitySum = DBTool.ToDouble(item["计费计量用水量"]) + DBTool.ToDouble(item["计费未计量用水量"]);
                    model.leakageSum = model.sum - model.quantitySum;

                    // Rows are merged by area name, so a multi-month range gives one entry per
                    // area. Example: months with sum 100/quantity 80 and sum 50/quantity 45 merge
                    // to sum 150, quantity 125, leakageSum 25. The month shown is that of the
                    // first row met.
                    int index = list.FindIndex(it => it.name == model.name);
                    if (index > -1)
                    {
                        
                        list[index].quantitySum += model.quantitySum;
                        list[index].sum += model.sum;
                        list[index].leakageSum = list[index].sum - list[index].quantitySum;
                    }
                    else
                    {
                        model.month = Convert.ToDateTime(DBTool.ToString(item["年月"])).ToString("yyyy-MM");
                        list.Add(model);
                    }
                }
                // Sorts in descending order of absolute leakage volume. num is the count of
                // distinct area names, not of rows.
                list.Sort((x,y)=>y.leakageSum.CompareTo(x.leakageSum));
                num = list.Count;
            }
            catch (Exception ex)
            {

                // The list is still returned and may hold rows merged before the exception.
                errMsg = ex.Message;
            }
            
            return list;
        }

        /// <summary>
        /// 获取月均漏损
        /// </summary>
        public List<MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName,string onlyOneMonth,out string errMsg,out int num)
        {
            errMsg = "";
            num = 0;
            List<MonthlyAverageLeakageModal> list = new List<MonthlyAverageLeakageModal>();
            // Uses the year of the previous month, so in January the whole report refers to the
            // prior year.
            int year = DBTool.ToInt(DateTime.Now.AddMonths(-1).ToString("yyyy-MM").Split('-')[0]);
            // With onlyOneMonth blank, thisSum and lastyearSum are cumulative rates from January 1
            // through month i of this year and last year. Otherwise all three values are
            // single-month rates. lastmonthSum is always a single-month rate for the month before
            // i.
            if (string.IsNullOrWhiteSpace(onlyOneMonth))
            {
                for (int i = 1; i <= 12; i++)
                {
                    MonthlyAverageLeakageModal model = new MonthlyAverageLeakageModal();
                    // Zero-pads the month so the literal matches the stored month-start text, e.g.
                    // 3 becomes "03".
                    string s = i < 10 ? "0" + i : i.ToString();
                    string lasttime = year +"-"+s+ "-01 00:00:00";
                    string lastyeartime = (year - 1) + "-" + s + "-01 00:00:00";
                    string lastmonthtime = i == 1 ? (year - 1) + "-12-01 00:00:00" : (year) + "-" + (i - 1) + "-01 00:00:00";
                    model.thisSum = CalculateLeakage2(areaName, year + "-01-01 00:00:00", lasttime);
                    model.lastyearSum = CalculateLeakage2(areaName, (year - 1) + "-01-01 00:00:00", lastyeartime);
                    var temp = CalculateLeakage(areaName, lastmonthtime);
                    // CalculateLeakage returns [supply, billed]. For example, [200, 150] gives
                    // (200 − 150) / 200 × 100 = 25. A zero supply yields 0 rather than a division
                    // by zero.
                    model.lastmonthSum = temp[0] > 0 ? Math.Round((temp[0] - temp[1]) / temp[0] * 100,2) : 0;
                    model.month = i + "月";
                    list.Add(model);
                }
            }
            else
            {
                for (int i = 1; i <= 12; i++)
                {
                    MonthlyAverageLeakageModal model = new MonthlyAverageLeakageModal();
                    string s = i < 10 ? "0" + i : i.ToString();
                    string lasttime = year + "-" + s + "-01 00:00:00";
                    string lastyeartime = (year - 1) + "-" + s + "-01 00:00:00";
                    string lastmonthtime = i == 1 ? (year - 1) + "-12-01 00:00:00" : (year) + "-" + (i - 1) + "-01 00:00:00";
                    var temp = CalculateLeakage(areaName, lasttime);
                    model.thisSum = temp[0] > 0 ? Math.Round((temp[0] - temp[1]) / temp[0] * 100, 2) : 0;
                    var temp2 = CalculateLeakage(areaName, lastyeartime);
                    model.lastyearSum = temp2[0] > 0 ? Math.Round((temp2[0] - temp2[1]) / temp2[0] * 100, 2) : 0;
                    var temp3 = CalculateLeakage(areaName, lastmonthtime);
                    model.lastmonthSum = temp3[0] > 0 ? Math.Round((temp3[0] - temp3[1]) / temp3[0] * 100, 2) : 0;
                    model.month = i + "月";
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns a two-element list: 供水总量 and the sum of the two billed volumes for the exact
        /// month given. Only the first matching row is used. With no name, the filter is AreaLevel
        /// 1 and still only the first row counts. Any failure, including no matching row, gives [0,
        /// 0], so callers can always read indexes 0 and 1.
        /// </summary>
        public List<double> CalculateLeakage(string areaName,string time)
        {
            string errMsg = "";
            List<double> list = new List<double>();
            var sql = @"select A.* from CIV_DMA2_AREA_WATER_BALANCE A join CIV_DMA2_AREA B on A.AreaID = B.ID
                            where (B.IsDel is NULl or B.IsDel <> 1) and A.年月 = '" + time + "'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and B.AreaName = '"+ EscapeSql(areaName) + "'";
            }
            else
            {
                sql += " and B.AreaLevel = '1'";
            }
            try
            {
                // Rows[0] throws when nothing matches. The empty catch then leaves the list empty,
                // and the [0, 0] fallback below handles it.
                DataRow table = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg).Rows[0];
                list.Add(DBTool.ToDouble(table["供水总量"]));
                list.Add(DBTool.ToDouble(DBTool.ToDouble(table["计费计量用水量"]) + DBTool.ToDouble(table["计费未计量用水量"])));
            }
            catch (Exception)
            {
            }
            // Guarantees the two-element shape whether the query failed or returned nothing.
            if (list.Count == 0)
            {
                list.Add(0);
                list.Add(0);
            }
            return list;
        }

        /// <summary>
        /// Unlike CalculateLeakage, this sums every balance row between start and time inclusive,
        /// then turns the totals into a single rate. With no name it covers all AreaLevel 1 areas
        /// together. It returns 0 on any exception or when the supply total is not positive.
        /// </summary>
        public double CalculateLeakage2(string areaName, string start,string time)
        {
            string errMsg = "";
            double sum = 0;
            var sql = @"select A.* from CIV_DMA2_AREA_WATER_BALANCE A join CIV_DMA2_AREA B on A.AreaID = B.ID
                            where (B.IsDel is NULl or B.IsDel <> 1) and A.年月 <='" + time + "' and A.年月 >= '"+ start + "'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                // Rows where IsDel is NULL count as live, and the subquery must return at
                // most one ID or the comparison fails and 0 is returned.
                var IDs = @"select ID from CIV_DMA2_AREA where AreaName = '" + EscapeSql(areaName) + "' and (IsDel is NULL or IsDel <>1)";
                sql += " and (B.ID = ("+ IDs + ") )";
            }
            else
            {
                sql += " and B.AreaLevel = '1'";
            }

            double sumLeak = 0;
            double sumSal = 0;

            try
            {
                var value = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
                foreach (DataRow item in value.Rows)
                {
                    sumLeak += DBTool.ToDouble(item["供水总量"]);
                    sumSal += (DBTool.ToDouble(item["计费计量用水量"]) + DBTool.ToDouble(item["计费未计量用水量"]));
                }
                if (sumLeak > 0)
                {
                    // Example: supply 300 and billed 240 over the range give (300 − 240) / 300 ×
                    // 100 = 20.
                    sum = Math.Round((sumLeak - sumSal) / sumLeak * 100, 2);
                }
            }
            catch (Exception)
            {
            }
           
            return sum;
        }

        /// <summary>
        /// 获取用户占比情况
        /// </summary>
        public List<UserProportionModal> GetUserProportionList(string areaName,out string errMsg)
        {
            errMsg = "";
            List<UserProportionModal> list = new List<UserProportionModal>();
            string sql = "select count(OID) as count,用户类型 from [dbo].[WaterMeterInfo] t left join CIV_DMA2_AREA_WATERMETER t1 on t.用户号=t1.WmUserNo  where 1=1" ;
            string sql2 = "select Count(OID) from [dbo].[WaterMeterInfo] t left join CIV_DMA2_AREA_WATERMETER t1 on t.用户号=t1.WmUserNo where 1=1";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                DataTable area = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA where AreaName='" + EscapeSql(areaName) + "'and (IsDel<>1 or isDel is null)", connect, out errMsg);
                // A failed lookup or an unknown or deleted name returns an empty list.
                if (!string.IsNullOrWhiteSpace(errMsg) || area.Rows.Count == 0)
                {
                    return list;
                }
                // Both queries get the same area and LinkState=1 filter, so the per-type counts
                // add up to the total used as the denominator.
                sql += " and t1.AreaId='" + DBTool.ToString(area.Rows[0]["ID"]) + "' and t1.LinkState=1";
                sql2 += "and t1.AreaId='" + DBTool.ToString(area.Rows[0]["ID"]) + "' and t1.LinkState=1";
            }
            sql += " group by 用户类型";
            
            // The scalar's errMsg is overwritten by the next call. Only the grouped query's error
            // is checked below.
            var total =DBTool.ToInt( DataBaseHelper.ExecuteScalar(sql2, usercharge, out errMsg));
            DataTable ds = DataBaseHelper.ExecuteDataTable(sql,usercharge, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return list;
            }

            foreach (DataRow item in ds.Rows)
            {
                UserProportionModal model = new UserProportionModal();
                model.name = DBTool.ToString(item["用户类型"]);
                // The proportion is a formatted string. Example: 25 meters of a type out of 200
                // gives "12.5%".
                model.proportion = Math.Round((DBTool.ToDouble(item["count"]) / total)*100,2) + "%";
                model.count = DBTool.ToInt(item["count"]);
                list.Add(model);
            }

            return list;
        }


        /// <summary>
        /// 获取片区建设情况
        /// </summary>
        /// <returns></returns>
        public List<BuildStatusModal> GetBuildStatusList(string areaName, out string errMsg)
        {
            errMsg = "";
            List<BuildStatusModal> list = new List<BuildStatusModal>();
            string sql = "select count(*) as count,AreaState,AreaLevel from CIV_DMA2_AREA where (IsDel is NULL or IsDel <> 1) and [ISDMAArea]=0";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and [BusinessOffice] like '" + EscapeSql(areaName) + "'";
            }
            sql += " group by AreaLevel,AreaState order by AreaLevel";
            // Neither result is null-checked or error-checked. Rows come back ordered by AreaLevel
            // for the non-DMA part.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            foreach (DataRow item in dt.Rows)
            {
                BuildStatusModal m = new BuildStatusModal();
                m.status = DBTool.ToString(item["AreaState"]);
                m.level = DBTool.ToString(item["AreaLevel"]);
                m.count = DBTool.ToInt(item["count"]);
                list.Add(m);
            }

            sql = "select count(*) as count,AreaState from CIV_DMA2_AREA where (IsDel is NULL or IsDel <> 1)  and [ISDMAArea]=1";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and [BusinessOffice] = '" + EscapeSql(areaName) + "'";
            }
            sql += " group by AreaState";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            foreach (DataRow item in dt2.Rows)
            {
                BuildStatusModal m = new BuildStatusModal();
                m.status = DBTool.ToString(item["AreaState"]);
                m.level = "DMA";
                m.count = DBTool.ToInt(item["count"]);
                list.Add(m);
            }

            return list;
        }

        /// <summary>
        /// 获取片区基本信息
        /// </summary>
        public List<AreaBaseInfoModal> GetAreaBaseInfoList(string areaName, out string errMsg,out double totalsum,out double totalSalesum)
        {
            errMsg = "";
            totalsum = 0;
            totalSalesum = 0;
            List<AreaBaseInfoModal> list = new List<AreaBaseInfoModal>();
            // Both values are month-start timestamps. For example, if the current month is M, they
            // are the first of M−1 this year and the first of M−1 a year before.
            var lastMonthTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01 00:00:00";
            var lastYearTime = DateTime.Now.AddMonths(-1).AddYears(-1).ToString("yyyy-MM") + "-01 00:00:00";

            // The left join keeps areas with no balance row for that month. Their volumes convert
            // to 0, giving a rate of 0.
            string sql = @"select A.*,B.供水总量,B.计费计量用水量,B.计费未计量用水量 from CIV_DMA2_AREA A 
                            left join (select * from CIV_DMA2_AREA_WATER_BALANCE where 年月 = '" + lastMonthTime + "') B " +
                            "on A.ID = B.AreaID where (A.IsDel is NULL or A.IsDel <> 1)";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and A.AreaName = '" + EscapeSql(areaName) + "'";
            }
            else
            {
                // With no name, only root areas are listed, those whose ParentId is −1.
                sql += " and A.[ParentId] = -1";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            foreach (DataRow item in dt.Rows)
            {
                AreaBaseInfoModal m = new AreaBaseInfoModal();
                m.name = DBTool.ToString(item["AreaName"]);
                m.regionalArea = DBTool.ToDouble(item["AreaSize"]);
                m.userCount = DBTool.ToInt(item["AreaUserCount"]);
                m.lineLen = DBTool.ToDouble(item["AreaLineLen"]);
                m.level = DBTool.ToString(item["AreaLevel"]);
                var sum = DBTool.ToDouble(item["供水总量"]);
                var saleSum = DBTool.ToDouble(item["计费计量用水量"]) + DBTool.ToDouble(item["计费未计量用水量"]);
                totalsum += sum;
                totalSalesum += saleSum;
                if (sum>0)
                {
                    m.leakageEfficiency = Math.Round((sum - saleSum) / sum * 100, 2);
                }
                else
                {
                    m.leakageEfficiency = 0;
                }
                // The previous-year rate is looked up by each row's own name.
                var temp = CalculateLeakage(m.name, lastYearTime);
                // When last year's supply is 0, lastYearLeakageEfficiency keeps the model's
                // default value.
                if (temp.Count > 0 && temp[0] > 0)
                {
                    m.lastYearLeakageEfficiency = Math.Round((temp[0] - temp[1]) / temp[0] * 100, 2);
                }
                list.Add(m);
            }

            return list;
        }

        /// <summary>
        /// 获取漏损指数统计
        /// </summary>
        public List<IndexStatisticsModal> GetIndexStatisticsList(string areaName,string level,string date,out string errMsg,out int num)
        {
            errMsg = "";
            num = 0;
            var list = new List<IndexStatisticsModal>();

            // A blank date, or one not earlier than now, becomes today. A bare past date parses as
            // midnight, so it is kept.
            if (string.IsNullOrWhiteSpace(date) || Convert.ToDateTime(date) >= DateTime.Now)
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            

            string sql = @"select count(A.ID) as count,A.score,A.IndexName from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS A join CIV_DMA2_AREA B on A.AreaId = B.ID 
                            where (B.IsDel is NULL or B.IsDel <> 1) and B.ISDMAArea = '1' and A.IndexTime >= '" + date + " 00:00:00' and A.IndexTime <= '" + date + " 23:59:59'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                // Wrapping the name in commas and % matches it as one whole entry in blSite's
                // comma-separated list.
                sql += " and B.blSite like '%," + EscapeSql(areaName) + ",%'";
            }
            sql += " group by A.score,A.IndexName order by A.IndexName";
            DataTable ds = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return list;
            }
            foreach (DataRow item in ds.Rows)
            {
                IndexStatisticsModal model = new IndexStatisticsModal();
                model.count = DBTool.ToInt(item["count"]);
                model.evaluate = DBTool.ToString(item["score"]);
                model.name = DBTool.ToString(item["IndexName"]);
                num += model.count;
                list.Add(model);
            }

            return list;
        }

        /// <summary>
        /// 获取设备统计
        /// </summary>
        public SensorCountModal GetSensorGJNum(string areaName,out string errMsg,out int num)
        {
            num = 0;
            errMsg = "";
            var sensorModal = new SensorCountModal();
            List<SensorItemModal> model = new List<SensorItemModal>();
            List<SensorItemModal> model2 = new List<SensorItemModal>();
            List<SensorItemModal> model3= new List<SensorItemModal>();
            // A blank name is retried with "1" as the second argument. A blank ID string skips the
            // station query entirely.
            string areaId = CommonOper.GetStationIdByArea(areaName,"");
            if (string.IsNullOrWhiteSpace(areaName))
            {
                areaId = CommonOper.GetStationIdByArea("", "1");
            }
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                // The ID string is placed directly inside the IN list.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select A.*,B.Name as type from Station A join StationType B on A.StationTypeID = B.ID where A.ID in (" + areaId + ")", scada, out errMsg);
                foreach (DataRow item in dt.Rows)
                {
                    string type = DBTool.ToString(item["type"]);
                    SensorItemModal m = new SensorItemModal();
                    // Only stations whose type name is 流量计 (flow) or 压力计 (pressure) are kept.
                    // Every other type is dropped.
                    if (type == "流量计")
                    {
                        m.name = DBTool.ToString(item["Name"]);
                        // Position is the X and Y values converted to doubles and joined by a
                        // comma.
                        m.position = DBTool.ToDouble(item["X"]) + "," + DBTool.ToDouble(item["Y"]);
                        model2.Add(m);
                    }
                    else if (type == "压力计")
                    {
                        m.name = DBTool.ToString(item["Name"]);
                        m.position = DBTool.ToDouble(item["X"]) + "," + DBTool.ToDouble(item["Y"]);
                        model.Add(m);
                    }

                }
            }
            string startTime = DateTime.Now.ToString("yyyy") + "-01-01 00:00:00";
            string endTime = DateTime.Now.ToString("yyyy") + "-12-31 00:00:00";
            // UNION, unlike UNION ALL, removes duplicate address and coordinate pairs across both
            // tables. Rows with null or empty 坐标位置 are excluded.
            string sql = "select 确认点地址,坐标位置 from 检漏_明漏事件表 where (上报时间 >='" + startTime + "' and 上报时间<= '" + endTime + "') and (坐标位置 is not null and 坐标位置 <>'')\r\n                                union select 确认点地址,坐标位置 from 检漏_暗漏事件表 where (上报时间 >='" + startTime + "' and 上报时间<= '" + endTime + "') and (坐标位置 is not null and 坐标位置 <>'')";
            if (!(string.IsNullOrWhiteSpace(areaName)))
            {
                // The % wildcards let the name, wrapped in commas, match anywhere in the
                // DMA分区 list.
                sql = "select 确认点地址,坐标位置 from 检漏_明漏事件表 where DMA分区 like '%," + EscapeSql(areaName) + ",%' and (上报时间 >='" + startTime + "' and 上报时间<= '" + endTime + "') and (坐标位置 is not null and 坐标位置 <>'')\r\n                             union select 确认点地址,坐标位置 from 检漏_暗漏事件表 where DMA分区 like '%," + EscapeSql(areaName) + ",%' and (上报时间 >='" + startTime + "' and 上报时间<= '" + endTime + "') and (坐标位置 is not null and 坐标位置 <>'')";

            }


            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow item in dt2.Rows)
            {
                SensorItemModal m = new SensorItemModal();
                m.name = DBTool.ToString(item["确认点地址"]);
                m.position = DBTool.ToString(item["坐标位置"]);
                model3.Add(m);
            }

            // press holds pressure gauges, flow holds flow meters, and leak holds event locations.
            sensorModal.press = model;
            sensorModal.flow = model2;
            sensorModal.leak = model3;

            return sensorModal;
        }

        /// <summary>
        /// 获取漏点和异常分析
        /// </summary>
        public List<LDAndLLModal> GetLDAndLSL(string areaName,string startTime,string endTime,out string errMsg,out int num)
        {
            errMsg = "";
            num = 0;
            var list = new List<LDAndLLModal>();
            // Today's midnight anchors the defaults. The ToString() values use the current
            // culture, and Convert.ToDateTime parses them back in that same culture.
            var start = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");
            startTime = string.IsNullOrWhiteSpace(startTime) ? start.AddDays(-7).ToString() : startTime;
            endTime = string.IsNullOrWhiteSpace(endTime) ? start.AddDays(-1).ToString() : endTime;

            // Inclusive day loop. If startTime is later than endTime, the result is an empty list.
            while (Convert.ToDateTime(startTime) <= Convert.ToDateTime(endTime))
            {
                var st = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd") + " 00:00:00";
                var et = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd") + " 23:59:59";
                // UNION ALL keeps every event row from both tables, so ldCount is a count of
                // events, not of distinct values.
                string sql = @"select 降低漏失量 from 检漏_暗漏事件表 where DMA分区 like '%," + EscapeSql(areaName) + ",%' and 上报时间 >= '" + st + @"'
                                and 上报时间 <= '" + et + @"' and (是否删除 is NULL or 是否删除 <> '1') union all select 降低漏失量 from 检漏_明漏事件表
                                where DMA分区 like '%," + EscapeSql(areaName) + ",%' and 上报时间 <= '" + et + @"' and (是否删除 is NULL or 是否删除 <> '1')
                                and 上报时间 >= '" + st + @"' and 上报时间 <= '" + et + "'";
                // With no name, the area filter is dropped. Kept, it would require ",," inside
                // DMA分区.
                if (string.IsNullOrWhiteSpace(areaName))
                {
                     sql = @"select 降低漏失量 from 检漏_暗漏事件表 where 上报时间 >= '" + st + @"'
                                and 上报时间 <= '" + et + @"' and (是否删除 is NULL or 是否删除 <> '1') union all select 降低漏失量 from 检漏_明漏事件表
                                where 上报时间 <= '" + et + @"' and (是否删除 is NULL or 是否删除 <> '1')
                                and 上报时间 >= '" + st + @"' and 上报时间 <= '" + et + "'";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                LDAndLLModal m = new LDAndLLModal();
                // A day with no events still produces an entry, with ldCount 0 and lsl 0.
                m.ldCount = dt.Rows.Count;
                foreach (DataRow item in dt.Rows)
                {
                    m.lsl += DBTool.ToDouble(item["降低漏失量"]);
                }
                m.time = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd");
                list.Add(m);
                // Advances one day by going through a string, which is parsed again at the top of
                // the loop.
                startTime = Convert.ToDateTime(startTime).AddDays(1).ToString();
            }
            return list;
        }
    }
}
