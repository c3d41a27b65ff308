/*
 * Builds the data behind a performance-evaluation dashboard: area lists, leakage-index and
 * water-balance series, daily flow, alarms, and leak-detection, repair and patrol records. Each
 * public method builds a SQL string from its filters, passing text values through EscapeSql or
 * EscapeIdentifier, and runs it through DataBaseHelper against one of the static connection
 * strings or the helper's parameterless overloads. Rows are then mapped into model objects with
 * DBTool converters. The time-series methods fill in a default range when a bound is blank and
 * then walk it by day or by month, issuing one query per step so that every step yields an entry
 * even when it has no data. Failures are mostly reported through an out error string, and only
 * GetLeakageList wraps its work in a try block.
 */
using CityServer.DMA2.Model;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace CityServer.DMA2.DAL
{
    public class EvaluationOper
    {
        /// <summary>
        /// Looked up once when the type is first used and shared by every instance; connect serves
        /// the area, balance, index and alarm tables, and scada serves the sensor and raw history
        /// tables.
        /// </summary>
        public static string connect = ConnectionStringManager.GetConnString("dma");
        public static string scada = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// 70、建立绩效大屏评估_服务  获取责任区域列表
        /// </summary>
        public List<AreaAndStationModal> GetAreaList(string level, bool isDMA, string userId, out string errMsg, out int num)
        {
            // Gives the user's allowed areas, filtered by level or by the DMA flag, sorted by
            // name; num equals the number of entries returned.
            errMsg = "";
            num = 0;
            List<AreaAndStationModal> list = new List<AreaAndStationModal>();
            // A NULL IsDel counts as not deleted, so only rows explicitly marked '1' are excluded.
            string sql = "select * from CIV_DMA2_AREA where (IsDel is NULL or IsDel <> '1')";
            // The DMA flag takes precedence: when isDMA is true the level argument is ignored
            // entirely.
            if (!string.IsNullOrWhiteSpace(level) && !isDMA)
            {
                sql += " and AreaLevel = '" + EscapeSql(level) + "'";
            }
            else if (isDMA)
            {
                sql += " and ISDMAArea = '1'";
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                // Collects the names of the user's station groups through the user-role-group
                // joins; only group names matching the like pattern are kept.
                DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct C.名称 from FLOW_USERS A join FLOW_USER_ROLE B on A.用户ID = B.用户ID join 
                                          FLOW_GROUPS C on C.机构ID = B.机构ID and C.名称 like '站点_%' and A.用户ID = '" + EscapeSql(userId) + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Builds an OR of substring matches on blSite, so an area is kept if its site
                    // text contains any of the user's group names. With groups G1 and G2 this
                    // appends " and ( blSite like '%G1%' or  blSite like '%G2%')".
                    sql += " and (";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Only the last term omits the trailing "or", which keeps the
                        // parenthesised condition well formed.
                        if (i < dt.Rows.Count - 1)
                        {
                            sql += " blSite like '%" + dt.Rows[i]["名称"].ToString() + "%' or ";
                        }
                        else
                        {
                            sql += " blSite like '%" + dt.Rows[i]["名称"].ToString() + "%'";
                        }
                    }
                    sql += ")";
                }
                else
                {
                    // A user with no matching group gets an empty list and this message, and the
                    // area query is never run.
                    errMsg = "该用户没有配置站点！";
                    return list;
                }
            }
            // CHINESE_PRC_CI_AS is a SQL Server collation that orders Chinese text
            // case-insensitively and accent-sensitively.
            sql += " order by AreaName collate CHINESE_PRC_CI_AS";
            // errMsg is overwritten here by the query's message, so a successful run clears
            // nothing set earlier but reports only this query's outcome.
            DataTable dtArea = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            foreach (DataRow drArea in dtArea.Rows)
            {
                AreaAndStationModal m = new AreaAndStationModal();
                m.areaName = DBTool.ToString(drArea["AreaName"]);
                m.station = DBTool.ToString(drArea["blSite"]);
                m.areaPos = DBTool.ToString(drArea["AreaPos"]);
                m.areaId = DBTool.ToString(drArea["ID"]);
                m.areaLevel = DBTool.ToString(drArea["AreaLevel"]);
                m.areaState = DBTool.ToString(drArea["AreaState"]);
                // business is always set to an empty string here.
                m.business = "";
                list.Add(m);
            }
            num = list.Count;
            return list;
        }
        
        /// <summary>
        /// 71、建立绩效大屏评估_服务 获取管网漏损指数列表
        /// </summary>
        public List<StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<StockLeakageModal> list = new List<StockLeakageModal>();
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                // Default range: if run on day D, endTime is D-1 and startTime is D-7, giving
                // seven daily entries. If either bound is blank, both are replaced.
                endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00";
                startTime = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd") + " 00:00:00";
            }
            // Only the date parts are compared, so any time of day in the inputs is ignored; both
            // ends are inclusive, and a start after the end yields an empty list.
            for (DateTime i = Convert.ToDateTime(startTime), j = Convert.ToDateTime(endTime); i.Date <= j.Date; i = i.AddDays(1))
            {
                StockLeakageModal m = new StockLeakageModal();
                m.time = i.ToString("yyyy-MM-dd");
                string sql = @"select B.* from CIV_DMA2_AREA A join CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS B on A.ID = B.AreaID
                                where (A.IsDel is NULL or A.IsDel <> '1')";
                // History rows are matched on an exact midnight IndexTime, one query per day.
                sql += " and B.IndexTime = '" + i.ToString("yyyy-MM-dd") + " 00:00:00'";
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    sql += " and A.AreaName = '" + EscapeSql(areaName) + "'";
                }
                // err is overwritten on every day, so only the last day's message survives.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out err);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // With a blank areaName, rows for all areas match, and later rows overwrite
                    // earlier ones with the same index name, so the day shows whichever row came
                    // last.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Only these two index names are recognised; other rows are ignored, and a
                        // day with no rows keeps the model's default values.
                        if (dr["IndexName"].ToString() == "单位管长夜间净流量")
                        {
                            m.netflowAmount = DBTool.ToDouble(dr["IndexVal"]);
                        }
                        else if (dr["IndexName"].ToString() == "夜间最小流量/日平均流量")
                        {
                            m.minAmount = DBTool.ToDouble(dr["IndexVal"]);
                        }
                    }
                }
                // Every day in the range is added, including days with no data, so the series has
                // no gaps.
                list.Add(m);
            }
            num = list.Count;
            return list;
        }

        /// <summary>
        /// 72、建立绩效大屏评估_服务  获取供售水信息
        /// </summary>
        public List<WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<WaterSupplyAndSaleModal> list = new List<WaterSupplyAndSaleModal>();
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                // Default range is twelve months: run in month M, the end is the first of M-1 and
                // the start is eleven months before that.
                endTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01");
                startTime = Convert.ToDateTime(endTime).AddYears(-1).AddMonths(1).ToString("yyyy-MM") + "-01";
            }
            // AddMonths keeps the day of month, but the query below uses only year and month, so a
            // start that is not on the 1st still hits each month's record.
            for (DateTime i = Convert.ToDateTime(startTime), j = Convert.ToDateTime(endTime); i <= j; i = i.AddMonths(1))
            {
                WaterSupplyAndSaleModal m = new WaterSupplyAndSaleModal();
                m.supplyVolume = 0;
                m.salesVolume = 0;
                // Turns the month number into a label without a leading zero, e.g. "03" becomes 3
                // and then "3月". The year is dropped, so a range longer than twelve months repeats
                // labels.
                m.month = DBTool.ToInt(i.ToString("yyyy-MM-dd").Split('-')[1]) + "月";
                string sql = @"select B.* from CIV_DMA2_AREA A join CIV_DMA2_AREA_WATER_BALANCE B on A.ID = B.AreaID
                            where (A.IsDel is NULL or A.IsDel <> '1')";
                // Balance rows are keyed by the first day of the month at midnight.
                sql += " and B.年月 = '" + i.ToString("yyyy-MM") + "-01 00:00:00'";
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    sql += " and A.AreaName = '" + EscapeSql(areaName) + "'";
                }
                else
                {
                    // Without an area name, only areas whose ParentId is '-1' are included in the
                    // monthly totals.
                    sql += " and A.ParentId = '-1'";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out err);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Sums across all matched rows; sales are the billed-metered column plus
                        // the billed-unmetered column.
                        m.supplyVolume += DBTool.ToDouble(dr["供水总量"]);
                        m.salesVolume += DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                    }
                }
                list.Add(m);
            }
            num = list.Count;
            return list;
        }

        /// <summary>
        /// 73、建立绩效大屏评估_服务  获取流量数据
        /// </summary>
        public List<FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<FlowDataModal> list = new List<FlowDataModal>();
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                // Default range is the seven days before today; the loop's end is exclusive, so
                // today is never included.
                startTime = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd 00:00:00");
                endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            }

            for (DateTime i = Convert.ToDateTime(startTime), j = Convert.ToDateTime(endTime); i < j; i = i.AddDays(1))
            {
                FlowDataModal m = new FlowDataModal();
                m = GetFlowAmountByDay(areaName, i.ToString("yyyy-MM-dd"), out err);
                // Stops at the first day whose lookup reports an error; the earlier days are still
                // returned, the failing day is not, and err keeps its message.
                if (err != "")
                {
                    break;
                }
                // The day label is set here because GetFlowAmountByDay does not fill it.
                m.day = i.ToString("yyyy-MM-dd");
                list.Add(m);
            }
            return list;
        }

        /// <summary>
        /// Reads the precomputed daily record for an area. flowAmount is the average flow times 24,
        /// e.g. AveFlow 12.5 gives 300, and minFlowAmount copies MNF. If no row is found, a zeroed
        /// model comes back with err set only by the query.
        /// </summary>
        public FlowDataModal GetFlowAmountByDay(string areaName, string day,out string err)
        {
            FlowDataModal m = new FlowDataModal();
            err = "";
            // A blank areaName is not treated as "all areas"; it is compared literally against the
            // stored name.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select A.* from CIV_DMA2_Day_HIS A join CIV_DMA2_AREA B on A.AreaId = B.ID where B.AreaName = '"+EscapeSql(areaName)+"' and A.DayTime = '"+EscapeSql(day)+" 00:00:00'", connect, out err);
            if (dt == null || dt.Rows.Count < 1)
            {
                return m;
            }
            // If several rows match, only the first is used.
            DataRow dr = dt.Rows[0];
            m.flowAmount = DBTool.ToDouble(dr["AveFlow"]) * 24;
            m.minFlowAmount = DBTool.ToDouble(dr["MNF"]);
            return m;
        }

        /// <summary>
        /// Derives a day's flow from raw sensor samples rather than the daily table. It first finds
        /// the inlet and outlet stations of the area, then each station's instantaneous-flow
        /// sensors. It then pivots their samples into one net value per timestamp from which the
        /// total and the night minimum are taken.
        /// </summary>
        public FlowDataModal GetFlowAmountByDayOld(string areaName, string day, out string err)
        {
            FlowDataModal m = new FlowDataModal();
            err = "";
            string histTable = "HIS";
            // Raw history is split into one table per day, named "HIS" plus yyyyMMdd; a missing
            // table ends the call with a message and a zeroed model.
            string tbName = histTable + Convert.ToDateTime(day).ToString("yyyyMMdd");
            if (!DataBaseHelper.ExistTable(tbName, scada, out err))
            {
                err = "未检测到指标历史记录表：" + tbName;
                return m;
            }
            string sql = @"select A.StationId,A.MeterPosition from CIV_DMA2_AREA_SENSOR A join CIV_DMA2_AREA B on A.AreaId = B.ID
                            where (B.IsDel is NULL or B.IsDel <> '1') and (A.MeterPosition = '入口' or A.MeterPosition = '出口')";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and B.AreaName = '" + EscapeSql(areaName) + "'";
            }
            DataTable dtPosition = DataBaseHelper.ExecuteDataTable(sql, connect, out err);//获取调压阀配置的出入口
            List<string> sqlV = new List<string>();
            List<string> subsensor = new List<string>();
            if (dtPosition != null && dtPosition.Rows.Count > 0)
            {
                foreach (DataRow dr in dtPosition.Rows)
                {
                    //获取流量计的入口和出口
                    DataTable dtFl = DataBaseHelper.ExecuteDataTable(@"select A.ID from Sensor A join SensorType B on A.SensorTypeID = B.ID join DataKind C on B.DataKindID = C.ID
                            where C.Name = '瞬时流量' and A.StationID = '" + dr["StationId"].ToString() + "'", scada, out err);
                    foreach (DataRow drFl in dtFl.Rows)
                    {
                        //如果是出口方向流量取反计算
                        int chargeFlagFl = 1;
                        // Outlet sensors are multiplied by -1 so the summed expression is net
                        // inflow.
                        if (dr["MeterPosition"].ToString() == "出口")
                        {
                            chargeFlagFl = -1;
                        }
                        // Each term picks one sensor's PV at a timestamp and becomes 0 when that
                        // sensor has no sample. Joined with "+", the terms give V; e.g. inlet 10
                        // and outlet 3 give 10 + (-3) = 7.
                        sqlV.Add("ISNULL(MAX(case SensorID when '" + drFl["ID"].ToString() + "' then PV*" + chargeFlagFl + " else null end),0) ");
                        subsensor.Add("SensorID='" + drFl["ID"].ToString() + "'");
                    }
                }
            }
            // No inlet or outlet flow sensor was found, so a zeroed model is returned.
            if (sqlV.Count < 1)
            {
                return m;
            }
            string stime = day + " 00:00:00";
            string etime = day + " 23:59:59";
            // Grouping by PT yields one net row per timestamp, in ascending time order.
            DataTable dtValue = DataBaseHelper.ExecuteDataTable("select PT," + String.Join("+", sqlV) + " V from " + tbName + " where PT>='" + stime + @"' and PT<='" + etime + @"' 
                            and (" + String.Join(" or ", subsensor) + ") group by PT order by PT", scada, out err);

            bool minflagine = false;
            if (dtValue.Rows.Count > 0)
            {
                // The night window runs from StartMNFTime on the given day to EndMNFTime on the
                // following day.
                string startNightTime = day + " " + BaseParam.StartMNFTime;
                string endNightTime = Convert.ToDateTime(day).AddDays(1).ToString("yyyy-MM-dd") + " " + BaseParam.EndMNFTime;
                for (int i = 0; i < dtValue.Rows.Count; i++)
                {
                    DataRow dr = dtValue.Rows[i];
                    // Each sample is rounded to two decimals before being added, so flowAmount is
                    // the plain sum of sampled values, not a time-weighted volume.
                    double amount = Math.Round(DBTool.ToDouble(dr["V"]), 2);
                    m.flowAmount += amount;
                    m.flowAmount = Math.Round(m.flowAmount, 2);
                    string timeStr = dr["PT"].ToString();
                    if (Convert.ToDateTime(startNightTime) <= Convert.ToDateTime(timeStr) && Convert.ToDateTime(endNightTime) >= Convert.ToDateTime(timeStr))
                    {
                        // The first sample inside the window seeds the minimum, and later ones
                        // replace it when lower or equal; with no sample in the window,
                        // minFlowAmount keeps its default.
                        if (!minflagine)
                        {
                            m.minFlowAmount = amount;
                            minflagine = true;
                        }
                        else
                        {
                            if (amount <= m.minFlowAmount)
                            {
                                m.minFlowAmount = amount;
                            }
                        }
                    }
                }
            }
            return m;
        }


        /// <summary>
        /// 74、建立绩效大屏评估_服务  获取单区域水量平衡
        /// </summary>
        public WaterSupplyAndSaleModal2 GetWaterSupplyAndSaleByAreaList(string areaName, string startTime, string endTime, out string errMsg, out int num)
        {
            errMsg = "";
            num = 0;
            WaterSupplyAndSaleModal2 m = new WaterSupplyAndSaleModal2();
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                // Default is the single previous month, with both bounds set to its first day at
                // midnight.
                startTime = endTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01 00:00:00";
            }
            if (string.IsNullOrWhiteSpace(areaName))
            {
                errMsg = "区域名称不能为空！";
                return m;
            }
            // The area's own ID is needed to tell its own balance row apart from its children's
            // rows in the result set.
            string imAreaId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from CIV_DMA2_AREA where (IsDel is NULl or IsDel <> 1) and AreaName = '" + EscapeSql(areaName) + "'", connect, out errMsg));

            // Returns balance rows for the area itself and for its direct children within the
            // range, each joined with the area name.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select A.*,B.AreaName from CIV_DMA2_AREA_WATER_BALANCE A join CIV_DMA2_AREA B on A.AreaID = B.ID
                            where (B.IsDel is NULl or B.IsDel <> 1) and A.年月 <= '" + EscapeSql(endTime) + "' and A.年月 >= '" + EscapeSql(startTime) + @"' and (B.ParentId = (select ID from CIV_DMA2_AREA where 
                            AreaName = '" + EscapeSql(areaName) + "' and IsDel<>1 ) or B.AreaName = '" + EscapeSql(areaName) + "')", connect, out errMsg);
            // A non-empty message is treated as failure, even if a table came back.
            if (dt == null || errMsg != "")
            {
                errMsg = "获取数据失败！" + errMsg;
                return m;
            }
            m.supply = new List<KeyValue>();
            m.sale = new List<KeyValue>();
            double subSale = 0;
            double subSupply = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The area's own row sets the totals by assignment, so over a multi-month range
                // the last such row wins. Every child row becomes its own entry, one per child per
                // month.
                if (dr["AreaID"].ToString() == imAreaId)
                {
                    m.saleSum = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                    m.supplySum = DBTool.ToDouble(dr["供水总量"]);
                }
                else
                {
                    KeyValue km = new KeyValue();
                    KeyValue ks = new KeyValue();
                    km.key = DBTool.ToString(dr["AreaName"]);
                    ks.key = DBTool.ToString(dr["AreaName"]);
                    km.value = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                    ks.value = DBTool.ToDouble(dr["供水总量"]);
                    subSale += km.value;
                    subSupply += ks.value;
                    m.sale.Add(km);
                    m.supply.Add(ks);
                }
            }
            // Whatever the children don't account for is shown as a remainder entry. E.g. a parent
            // with sales of 1000 and children with 600 and 300 adds an entry of 100; a zero or
            // negative remainder is left out.
            if (m.saleSum > 0)
            {
                KeyValue kv = new KeyValue();
                kv.key = "其他售水";
                kv.value = m.saleSum - subSale;
                if (kv.value > 0)
                {
                    m.sale.Add(kv);
                }
            }
            if (m.supplySum > 0)
            {
                KeyValue kv = new KeyValue();
                kv.key = "其他供水";
                kv.value = m.supplySum - subSupply;
                if (kv.value>0)
                {
                    m.supply.Add(kv);
                }
            }
            return m;
        }

        /// <summary>
        /// 76、建立绩效大屏评估_服务  获取报警记录信息
        /// </summary>
        public AlarmDataModal GetAlarmDataByArea(string areaName, string startTime, string endTime, out string errMsg, out int num)
        {
            errMsg = "";
            num = 0;
            // Date-only inputs are widened to whole days. The time filters below apply only when
            // both bounds are given; otherwise alarms from all dates are returned.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                startTime += " 00:00:00";
                endTime += " 23:59:59";
            }
            AlarmDataModal m = new AlarmDataModal();
            // Only DMA areas are scanned, optionally narrowed to one name; each area adds three
            // kinds of alarm to the same list.
            string sql = "select AreaName from CIV_DMA2_AREA where (IsDel is NULl or IsDel <> 1) and ISDMAArea = '1'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and AreaName='" + EscapeSql(areaName) + "'";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
            List<AlarmModal> list = new List<AlarmModal>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string name = dt.Rows[i]["AreaName"].ToString();
                // The returned station-ID text is placed directly inside the IN list below.
                string idStr = CommonOper.GetStationIdByArea(name, "");

                sql = "select A.* from SensorAlertHistory A join Sensor B on A.SensorID = B.ID where B.StationID in (" + idStr + ")";
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    // Equipment alarms are kept only if they both start and end inside the range.
                    sql += " and A.StartTime >= '" + EscapeSql(startTime) + "' and A.EndTime <= '" + EscapeSql(endTime) + "'";
                }
                DataTable dtScada = DataBaseHelper.ExecuteDataTable(sql, scada, out errMsg);
                foreach (DataRow dr in dtScada.Rows)
                {
                    AlarmModal alarm = new AlarmModal();
                    alarm.type = "equip";
                    alarm.areaName = name;
                    alarm.date = Convert.ToDateTime(dr["StartTime"].ToString()).ToString("yyyy-MM-dd");
                    alarm.value = DBTool.ToString(dr["Value"]);
                    // Flags 0 to 3 map to level labels; any other flag leaves level unset.
                    int flag = DBTool.ToInt(dr["Flag"]);
                    if (flag == 0)
                    {
                        alarm.level = "正常";
                    }
                    else if (flag == 1)
                    {
                        alarm.level = "超上限";
                    }
                    else if (flag == 2)
                    {
                        alarm.level = "超下限";
                    }
                    else if (flag == 3)
                    {
                        alarm.level = "超时";
                    }
                    list.Add(alarm);
                }


                // Minimum-night-flow alarms come from the dma database; level carries the
                // AreaMNFMax value and value carries the measured MNF.
                string sqlMin = @"select A.* from CIV_DMA2_MNF_ALARM A join CIV_DMA2_AREA B on A.AreaID = B.ID where B.AreaName = '" + EscapeSql(name) + "'";
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    sqlMin += " and A.Date >= '" + EscapeSql(startTime) + "' and A.Date <= '" + EscapeSql(endTime) + "'";
                }
                DataTable dtMin = DataBaseHelper.ExecuteDataTable(sqlMin, connect, out errMsg);
                foreach (DataRow dr in dtMin.Rows)
                {
                    AlarmModal alarm = new AlarmModal();
                    alarm.areaName = name;
                    alarm.type = "min";
                    alarm.date = Convert.ToDateTime(DBTool.ToString(dr["Date"])).ToString("yyyy-MM-dd");
                    alarm.level = DBTool.ToString(dr["AreaMNFMax"]);
                    alarm.value = DBTool.ToString(dr["MNF"]);
                    list.Add(alarm);
                }
                // Leakage-index records with score 'C' are reported as stock alarms, with the
                // score as level.
                string sqlStock = @"select A.* from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS A join CIV_DMA2_AREA B on A.AreaId = B.ID where B.AreaName = '" + EscapeSql(name) + @"' 
                                   and A.score = 'C'";
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    sqlStock += " and A.IndexTime >= '" + EscapeSql(startTime) + "' and A.IndexTime <= '" + EscapeSql(endTime) + "'";
                }
                DataTable dtStock = DataBaseHelper.ExecuteDataTable(sqlStock, connect, out errMsg);
                foreach (DataRow dr in dtStock.Rows)
                {
                    AlarmModal alarm = new AlarmModal();
                    alarm.type = "stock";
                    alarm.areaName = name;
                    alarm.date = Convert.ToDateTime(DBTool.ToString(dr["IndexTime"])).ToString("yyyy-MM-dd");
                    alarm.level = DBTool.ToString(dr["score"]);
                    alarm.value = DBTool.ToString(dr["IndexVal"]);
                    list.Add(alarm);
                }
            }
            m.data = list;
            // Per-type counts are taken from the combined list; num is the total across all three
            // types.
            m.equipAlarmCount = list.Count > 0 ? list.FindAll(item => item.type == "equip").Count : 0;
            m.minFlowAlarmCount = list.Count > 0 ? list.FindAll(item => item.type == "min").Count : 0;
            m.stockAlarmCount = list.Count > 0 ? list.FindAll(item => item.type == "stock").Count : 0;
            num = list.Count;
            return m;
        }

        /// <summary>
        /// 77、建立绩效大屏评估_服务 获取检漏信息
        /// </summary>
        public List<LeakRecord> GetleakageTable(string station, string type, string startTime, string endTime, out string err, out int num, out string info)
        {
            err = "";
            info = "";
            num = 0;
            List<LeakRecord> list = new List<LeakRecord>();
            // The event table is chosen by type inside brackets; EscapeIdentifier doubles any ']'
            // so the value cannot close the bracket early.
            string sql = "select 降低漏失量,坐标位置,确认点地址,检漏公司,上报时间 from [检漏_" + EscapeIdentifier(type) + @"事件表] where (是否删除 is NULL or 是否删除 <> '1')";
            string sqlWhere = "";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // DMA分区 is matched as a comma-delimited list, so ",X," only matches whole entries:
                // ",A1,B2," matches station B2 but not B.
                sqlWhere += " and DMA分区 like '%," + EscapeSql(station) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sqlWhere += " and 上报时间 >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sqlWhere += " and 上报时间 <= '" + EscapeSql(endTime) + "'";
            }
            sql += sqlWhere;
            // Runs through DataBaseHelper's overload without a connection string and without an
            // error out parameter, so err is never filled here.
            DataTable dtLeak = DataBaseHelper.ExecuteDataTable(sql);
            num = dtLeak.Rows.Count;
            foreach (DataRow dr in dtLeak.Rows)
            {
                LeakRecord model = new LeakRecord();
                model.address = DBTool.ToString(dr["确认点地址"]);
                model.company = DBTool.ToString(dr["检漏公司"]);
                model.coordinate = DBTool.ToString(dr["坐标位置"]);
                model.feakage = DBTool.ToFloat(dr["降低漏失量"]);
                model.reportTime = DBTool.ToString(dr["上报时间"]);
                list.Add(model);
            }
            // The same filter is reused for the sum, so info is the total reduction over exactly
            // the rows listed.
            sql = "select SUM((convert(float,降低漏失量)))  from [检漏_" + EscapeIdentifier(type) + @"事件表] where (是否删除 is NULL or 是否删除 <> '1')";
            sql += sqlWhere;
            info = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            return list;
        }

        /// <summary>
        /// 78、建立绩效大屏评估_服务  获取检漏修复信息
        /// </summary>
        public List<RepairRecord> GetRepairTable(string station, string type, string startTime, string endTime, out string err, out int num, out string info)
        {
            err = "";
            info = "";
            num = 0;
            List<RepairRecord> list = new List<RepairRecord>();
            string sql = "select 上报时间,上报人名称,详细地址,坐标位置,维修队,事件状态 from 维修_抢维修事件工单表 where (是否删除 is NULL or 是否删除 <> '1')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and DMA分区 like '%," + EscapeSql(station) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sql += " and 上报时间 >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and 上报时间 <= '" + EscapeSql(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                // type filters on event status rather than choosing a table, unlike
                // GetleakageTable.
                sql += " and 事件状态 = '" + EscapeSql(type) + "'";
            }
            DataTable dtLeak = DataBaseHelper.ExecuteDataTable(sql);
            num = dtLeak.Rows.Count;
            foreach (DataRow dr in dtLeak.Rows)
            {
                RepairRecord model = new RepairRecord();
                model.address = DBTool.ToString(dr["详细地址"]);
                model.company = DBTool.ToString(dr["维修队"]);
                model.coordinate = DBTool.ToString(dr["坐标位置"]);
                model.reportMan = DBTool.ToString(dr["上报人名称"]);
                model.reportTime = DBTool.ToString(dr["上报时间"]);
                list.Add(model);
            }
            // info counts the processed events among the filtered rows. If type already named
            // another status, both conditions cannot hold and info is "0".
            sql = sql + " and 事件状态 = '已处理'";
            dtLeak = DataBaseHelper.ExecuteDataTable(sql);
            info = dtLeak.Rows.Count.ToString();
            return list;
        }

        /// <summary>
        /// 79、建立绩效大屏评估_服务  获取应急巡检信息
        /// </summary>
        public List<PartolRecord> GetPartolTable(string station, string table, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<PartolRecord> list = new List<PartolRecord>();
            // The caller picks the feedback table, which is joined to patrol task points by
            // FeedbackID. The columns read below must exist in whichever table is named.
            string sql = "SELECT A.* FROM [" + EscapeIdentifier(table) + "] A join civ_patrol_task_point B on A.ID = B.FeedbackID where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and A.DMA分区 like '%," + EscapeSql(station) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // The date filters apply to the point's arrival time, not to a column of the
                // feedback table.
                sql += " and B.ArriveTime >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and B.ArriveTime <= '" + EscapeSql(endTime) + "'";
            }
            DataTable dtLeak = DataBaseHelper.ExecuteDataTable(sql);
            num = dtLeak.Rows.Count;
            foreach (DataRow dr in dtLeak.Rows)
            {
                PartolRecord model = new PartolRecord();
                model.FieldValue = DBTool.ToString(dr["GIS编号"]);
                model.isIntact = DBTool.ToString(dr["是否完好"]);
                model.photoStr = DBTool.ToString(dr["拍照"]);
                model.coordinate = DBTool.ToString(dr["GIS坐标"]);
                model.state = DBTool.ToString(dr["状态"]);
                model.remarks = DBTool.ToString(dr["备注"]);
                model.feedCoord = DBTool.ToString(dr["反馈坐标"]);
                model.feedDistance = DBTool.ToString(dr["反馈距离"]);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 80、建立绩效大屏评估_服务  获取全部区域产销差率
        /// </summary>
        public List<LeakageModal> GetLeakageList(string starTime, string endTime, string areaName, string isDMA,string onlyHasSon, out string errMsg, out int num)
        {
            List<LeakageModal> list = new List<LeakageModal>();
            errMsg = "";
            num = 0;
            try
            {
                // Only when both bounds are blank do they default to the previous month. An empty
                // or whitespace bound alone fails to parse, and that exception lands in errMsg
                // through the catch.
                if (string.IsNullOrWhiteSpace(starTime) && string.IsNullOrWhiteSpace(endTime))
                {
                    starTime = endTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01";
                }

                // Both bounds are normalised to midnight so they line up with the first-of-month
                // keys in the balance table.
                string starTimeStr = Convert.ToDateTime(starTime).ToString("yyyy-MM-dd") + " 00:00:00";
                string endTimeStr = Convert.ToDateTime(endTime).ToString("yyyy-MM-dd") + " 00:00:00";
                string sql = @"select A.*,B.AreaName from CIV_DMA2_AREA_WATER_BALANCE A join CIV_DMA2_AREA B on A.AreaID = B.ID
                            where (B.IsDel is NULl or B.IsDel <> 1) 
                            and A.年月 >='" + starTimeStr + "' and A.年月 <='" + endTimeStr + "'";
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    if (!string.IsNullOrWhiteSpace(onlyHasSon))
                    {
                        // onlyHasSon restricts the result to the direct children of the named
                        // area.
                        sql += " and B.ParentId = (select ID from CIV_DMA2_AREA where AreaName = '" + EscapeSql(areaName) + "' and (IsDel is NULL or IsDel <> '1'))";
                    }
                    else
                    {
                        string parentId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from CIV_DMA2_AREA where AreaName = '" + EscapeSql(areaName) + "' and (IsDel<>1 or IsDel is null)", connect, out errMsg));
                        // Otherwise the child IDs come from CommonOper using the isDMA filter; an
                        // empty result returns an empty list.
                        string areaWhere = CommonOper.GetChildAreaID(parentId, isDMA);
                        if (string.IsNullOrWhiteSpace(areaWhere))
                        {
                            return list;
                        }
                        sql += " and B.ID in (" + areaWhere + ")";
                    }
                }
                else
                {
                    // Without an area name, every DMA area is included.
                    sql += " and B.ISDMAArea = '1'";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out errMsg);
                if (dt == null)
                {
                    errMsg = "获取数据失败";
                    return list;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    LeakageModal item = new LeakageModal();
                    item.name = DBTool.ToString(dr["AreaName"]);
                    item.sum = DBTool.ToDouble(dr["供水总量"]);
                    item.quantitySum = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                    item.leakageSum = item.sum - item.quantitySum;

                    // Rows of the same area across months are merged. leakageSum holds the
                    // absolute loss until the loop below converts it, and month keeps the first
                    // row's month only.
                    int index = list.FindIndex(it => it.name == item.name);//将同一区域的数据相加求和
                    if (index >= 0)
                    {
                        list[index].quantitySum += item.quantitySum;
                        list[index].sum += item.sum;
                        list[index].leakageSum = list[index].sum - list[index].quantitySum;
                    }
                    else
                    {
                        item.month = Convert.ToDateTime(DBTool.ToString(dr["年月"])).ToString("yyyy-MM");
                        list.Add(item);
                    }
                }
                num = list.Count;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // Runs even after a caught exception, converting each area's loss into a percentage of
            // supply: supply 1000 and sales 850 give 15.00. Zero or negative supply gives 0.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].sum > 0)
                {
                    list[i].leakageSum = Math.Round((list[i].sum - list[i].quantitySum) / list[i].sum * 100, 2);
                }
                else
                {
                    list[i].leakageSum = 0;
                }
            }
            // Sorts by loss rate, highest first.
            list.Sort(delegate(LeakageModal x, LeakageModal y)
            {
                return y.leakageSum.CompareTo(x.leakageSum);
            });
            return list;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a '...' SQL literal, e.g. a'b becomes
        /// a''b; null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets so the value stays inside a [...] name, e.g. a]b becomes a]]b;
        /// null passes through unchanged.
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }
    }
}
