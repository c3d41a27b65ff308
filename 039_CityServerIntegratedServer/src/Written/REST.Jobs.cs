/*
 * Serves the integrated server's web operations: gas and supply statistics, users' consumption
 * alarms, safety inspection records, heat plant and SCADA monitoring, boosters with their assets,
 * upkeep and attached files, and water quality samples. Most methods pass their arguments to other
 * handlers (Utils.Invoke, UserAlarmOper, PeltaTra, the Common, GarteRel and DalriTra REST classes,
 * SCADAServer.Product) and return the result as it comes, reshaped, or wrapped by JsonText as a
 * JSON text Message. The rest run SQL directly through DataBaseHelper or a SqlConnection and build
 * result objects from the rows, and Rows pages a fully loaded list. Nothing is kept between calls;
 * handlers that build a Message or set the content type rely on WebOperationContext.Current, so
 * they must run inside a WCF web operation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using CityServer.IntegratedServer.supportClasses;
using CityServer.Lawer;
using Newtonsoft.Json;
using BoosterResult = CityServer.Common.BoosterResult;

// The contract's operations that no file of the part held and whose reads or writes the tree shows, written
// from them: the module's handlers of their names (PeltaTra, UserAlarmOper), the same operations of other
// parts (012's monitors, boosters and water samples, 040's dispatch table and SCADA tags, 083's areas,
// 072's daily supply, 007's event statistics) and the tables the part's own files name.
namespace CityServer.IntegratedServer
{
    public partial class REST
    {
        /// <summary>
        /// Serializes any result with Newtonsoft defaults and sends it as a raw JSON text body, so
        /// the contract's own serializer never touches it; WebOperationContext.Current is null
        /// outside a web operation, so this only works while serving a request.
        /// </summary>
        private static Message JsonText(object result)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>The items from..to (row numbers from 1, both included) of a list; no numbers: all of it.</summary>
        private static List<T> Rows<T>(List<T> items, string from, string to)
        {
            int first, last;
            // Both bounds must parse as integers; null, empty or non-numeric text for either one
            // returns the same list object, unpaged.
            if (!int.TryParse(from, out first) || !int.TryParse(to, out last))
            {
                return items;
            }
            // A first below 1 counts as 1, and the count is clamped to zero: from=3, to=5 on ten
            // items skips 2 and takes 3 (items 3 to 5); from=0, to=2 gives items 1 and 2; to below
            // from gives an empty list; a to past the end stops at the last item.
            return items.Skip(Math.Max(first, 1) - 1).Take(Math.Max(last - Math.Max(first, 1) + 1, 0)).ToList();
        }

        #region 液化气接口: the gas statistics' handlers of PeltaTra
        public Message GetTrafficData(string startDate, string endDate)
        {
            // Utils.Invoke receives _assmblyName followed by the arguments in this method's
            // parameter order, and its result is serialized whatever its type; the handlers down
            // to GetCBHS all follow this pattern and differ only in their arguments.
            var result = Utils.Invoke(_assmblyName, startDate, endDate);
            return JsonText(result);
        }

        /// <summary>
        /// The three strings go on in the order year, month, type, with no parsing here.
        /// </summary>
        public Message GetJmLargeGasData(string year, string month, string type)
        {
            var result = Utils.Invoke(_assmblyName, year, month, type);
            return JsonText(result);
        }

        public Message GetGasChargeDataNew(string startDate, string endDate, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, departName);
            return JsonText(result);
        }

        public Message GetGasUseByYear(string year, string departName)
        {
            var result = Utils.Invoke(_assmblyName, year, departName);
            return JsonText(result);
        }

        public Message GetCaseManageNum(string startDate, string endDate, string flowName, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, flowName, departName);
            return JsonText(result);
        }

        public Message GetGasmeterData(string type, string station)
        {
            var result = Utils.Invoke(_assmblyName, type, station);
            return JsonText(result);
        }

        public Message GetGasUseReportData(string year, string month, string departName)
        {
            var result = Utils.Invoke(_assmblyName, year, month, departName);
            return JsonText(result);
        }

        public Message GetScadaSupplyData(string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate);
            return JsonText(result);
        }

        public Message GetCisNumByType(string startDate, string endDate, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, departName);
            return JsonText(result);
        }

        public Message GetworkNumByStaion(string startDate, string endDate, string station)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, station);
            return JsonText(result);
        }

        public Message GetCisCount(string startDate, string endDate, string station)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, station);
            return JsonText(result);
        }

        /// <summary>
        /// userID, dpid, startTime and endTime go on unparsed, in that order.
        /// </summary>
        public Message GetCYUserGasUseData(string userID, string dpid, string startTime, string endTime)
        {
            var result = Utils.Invoke(_assmblyName, userID, dpid, startTime, endTime);
            return JsonText(result);
        }

        public Message GetCBHS(string startDate, string endDate, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, departName);
            return JsonText(result);
        }

        /// <summary>The gas of each customer kind and branch (GetGasByKhlxAndFgs), month by month from startDate to endDate.</summary>
        private static object GasByKhlxAndFgs(string startDate, string endDate)
        {
            // The month loop's results are collected here; the format error goes back with
            // statusCode -1001 and success false.
            ProductResults<XqlItem> results = new ProductResults<XqlItem>();
            DateTime start, end;
            if (!DateTime.TryParse(startDate, out start) || !DateTime.TryParse(endDate, out end))
            {
                results.success = false;
                results.statusCode = "-1001";
                results.errMsg = "时间格式不正确";
                return results;
            }
            // The loop starts on the first day of start's month and runs while that day is not
            // after end. For a start on day 15 of month 3 and an end on day 10 of month 5, it
            // fetches months 3, 4 and 5; an end before the first day of start's month fetches
            // nothing and still reports success.
            for (DateTime month = new DateTime(start.Year, start.Month, 1); month <= end; month = month.AddMonths(1))
            {
                // The cast expects PeltaTra.GetGasByKhlxAndFgs to return a
                // ProductResults<XqlItem>; year and month go as plain numbers, such as "5", not
                // "05".
                ProductResults<XqlItem> one = (ProductResults<XqlItem>)PeltaTra.GetGasByKhlxAndFgs(month.Year.ToString(), month.Month.ToString());
                if (!one.success)
                {
                    // The first failing month's own result is returned, and the months already
                    // gathered are dropped.
                    return one;
                }
                results.data.AddRange(one.data);
            }
            results.success = true;
            return results;
        }
        #endregion

        #region 用气报警: the users' monthly consumption (chanzhi_mx) and its alarms (UserAlarmOper)
        public Results<string> GetGasLimit(string nian, string yue)
        {
            // Returns the month's kept limits as they are; CalQlAlarm reads element 0 as s_rate
            // and element 1 as j_rate.
            return UserAlarmOper.GetGasLimit(nian, yue);
        }

        /// <summary>
        /// 统计长直明细: last month and this month are counted again (as the communities' Statistics_chanzhimx_xiaoqu).
        /// </summary>
        public Status Statistics_chanzhimx()
        {
            Status status = new Status();
            // Last month runs first, then the current month, and both always run. Their messages
            // are joined, so any text from either call marks the whole status -1001 with the
            // combined message.
            string message = UserAlarmOper.Statistics_chanzhimx(DateTime.Now.AddMonths(-1)) + UserAlarmOper.Statistics_chanzhimx(DateTime.Now);
            if (!string.IsNullOrEmpty(message))
            {
                status.statusCode = "-1001";
                status.errMsg = message;
            }
            return status;
        }

        public Status Statistics_chanzhimx_init()
        {
            // The Status goes back as constructed, whatever Statistics_chanzhimx_init does, unless
            // it throws.
            Status status = new Status();
            UserAlarmOper.Statistics_chanzhimx_init();
            return status;
        }

        /// <summary>
        /// 计算清零报警: the month's alarms of each kind of customer in chanzhi_mx (one user: yhh), on the rates given or,
        /// blank, the month's kept ones (GetGasLimit); the rates are kept for the month (RecordLimitVal).
        /// </summary>
        public Status CalQlAlarm(string nian, string yue, string s_rate, string j_rate, string yhh)
        {
            Status status = new Status();
            int year, month;
            // Year and month are checked before anything is recorded; month must be 1 to 12, and
            // "03" parses to 3.
            if (!int.TryParse(nian, out year) || !int.TryParse(yue, out month) || month < 1 || month > 12)
            {
                return new Status("-1001", "年月不正确");
            }
            // The kept limits are read even when both rates are given, and are used only to fill a
            // blank or whitespace rate.
            Results<string> limit = UserAlarmOper.GetGasLimit(nian, yue);
            if (string.IsNullOrWhiteSpace(s_rate)) s_rate = limit.getMe[0];
            if (string.IsNullOrWhiteSpace(j_rate)) j_rate = limit.getMe[1];
            // CalQlAlarmPre runs once, and the rates are recorded before any kind is computed, so
            // the rates stored for the month are the ones actually used, after defaulting.
            UserAlarmOper.CalQlAlarmPre();
            UserAlarmOper.RecordLimitVal(nian, yue, s_rate, j_rate);
            string msg;
            // The customer kinds come from the month's chanzhi_mx rows on the cis connection; rows
            // with no kind are left out, so they are never computed.
            DataTable kinds = DataBaseHelper.ExecuteDataTable("select distinct cust_type_name from chanzhi_mx where nian = @nian and yue = @yue and cust_type_name is not null",
                ConnectionStringManager.GetConnString("cis"), new SqlParameter[] { new SqlParameter("@nian", year), new SqlParameter("@yue", month) }, out msg);
            if (!string.IsNullOrEmpty(msg))
            {
                return new Status("-1002", msg);
            }
            // Every kind is computed with the same rates and yhh. A failing kind does not stop the
            // rest, and the status keeps the last error's message with -1002.
            foreach (DataRow kind in kinds.Rows)
            {
                // The year and month go on as the parsed numbers' text, so a yue of "03" arrives
                // as "3"; the rates are converted with DBTool.ToFloat.
                msg = UserAlarmOper.CalQlAlarm_Item(kind[0].ToString(), year.ToString(), month.ToString(), DBTool.ToFloat(s_rate), DBTool.ToFloat(j_rate), yhh);
                if (!string.IsNullOrEmpty(msg))
                {
                    status.statusCode = "-1002";
                    status.errMsg = msg;
                }
            }
            return status;
        }

        /// <summary>
        /// A branch's (fgsName, several: comma-separated) consumption year by year, month by month, of one kind of
        /// customer (type) or all.
        /// </summary>
        public Results<PeltaTra.PeltaTraData.YearData> GetHistoryAirConsumption(string fgsName, string type)
        {
            Results<PeltaTra.PeltaTraData.YearData> results = new Results<PeltaTra.PeltaTraData.YearData>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            List<string> branches = new List<string>();
            // Each non-blank, comma-separated branch name gets its own numbered parameter,
            // trimmed: "A, ,B " becomes @fgs0 = "A" and @fgs1 = "B". The names never enter the SQL
            // text.
            foreach (string fgs in (fgsName ?? "").Split(',').Where(f => !string.IsNullOrWhiteSpace(f)))
            {
                branches.Add("@fgs" + branches.Count);
                parameters.Add(new SqlParameter(branches.Last(), fgs.Trim()));
            }
            // A null, empty or comma-only fgsName stops here with -0001 before any query runs.
            if (branches.Count == 0)
            {
                results.say.statusCode = "-0001";
                results.say.errMsg = "分公司不能为空";
                return results;
            }
            // Consumption is summed across all the listed branches, one row per year and month.
            string sql = "select nian, yue, sum(ql) ql from chanzhi_mx where fgs in (" + string.Join(",", branches) + ")";
            if (!string.IsNullOrWhiteSpace(type))
            {
                sql += " and cust_type_name = @type";
                parameters.Add(new SqlParameter("@type", type));
            }
            // Ordering by year, then month, makes each year's object appear in ascending order,
            // created on that year's first row.
            sql += " group by nian, yue order by nian, yue";
            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("cis"), parameters.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "-0002";
                results.say.errMsg = errMsg;
                return results;
            }
            // For rows (y1,1,10), (y1,2,5) and (y2,1,7), the result is two YearData objects: y1
            // with Jan 10 and Feb 5, and y2 with Jan 7. Months with no row keep MonthData's
            // default value.
            foreach (DataRow row in dt.Rows)
            {
                int year = DBTool.ToInt(row["nian"]);
                PeltaTra.PeltaTraData.YearData data = results.getMe.FirstOrDefault(y => y.year == year);
                if (data == null)
                {
                    data = new PeltaTra.PeltaTraData.YearData { year = year, data = new PeltaTra.PeltaTraData.MonthData() };
                    results.getMe.Add(data);
                }
                double ql = DBTool.ToDouble(row["ql"]);
                // A month value outside 1 to 12 matches no case, and its sum is dropped.
                switch (DBTool.ToInt(row["yue"]))
                {
                    case 1: data.data.Jan = ql; break;
                    case 2: data.data.Feb = ql; break;
                    case 3: data.data.Mar = ql; break;
                    case 4: data.data.Apr = ql; break;
                    case 5: data.data.May = ql; break;
                    case 6: data.data.June = ql; break;
                    case 7: data.data.July = ql; break;
                    case 8: data.data.Aug = ql; break;
                    case 9: data.data.Sept = ql; break;
                    case 10: data.data.Oct = ql; break;
                    case 11: data.data.Nov = ql; break;
                    case 12: data.data.Dec = ql; break;
                }
            }
            // totalRcdNum counts years, not result rows.
            results.totalRcdNum = results.getMe.Count;
            return results;
        }
        #endregion

        #region 安全专项管理
        public OperResult DeleteSpecialRecord(string id)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The record is matched on 编号 in the SCADA database; a null id is sent as an
                    // empty string.
                    string sql = @"delete from 安全专项管理 where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@id", id ?? "");
                        // success is set only when exactly one row was deleted; no match, or more
                        // than one, leaves success as OperResult constructs it.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                // A connection or SQL failure returns the exception's message in msg, without
                // setting success.
                result.msg = ex.Message;
                return result;
            }
        }

        public SecurityRecordResult GetSpecialRecords(string target, string checkType, string start, string end, string from, string to)
        {
            SecurityRecordResult result = null;
            SqlConnection conn = null;
            string konghuan = "";
            // A filter is added only for a non-empty value other than the literal text "null". The
            // fragment QuickSql.AndInQuot returns goes into both the count query and the page
            // query.
            if (!string.IsNullOrEmpty(target) && target != "null")
            {
                konghuan = QuickSql.AndInQuot(target, "被检查单位");
            }
            if (!string.IsNullOrEmpty(checkType) && checkType != "null")
            {
                konghuan += QuickSql.AndInQuot(checkType, "检查类型");
            }
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string countSql = string.Format(@"select count(*) from 安全专项管理 where 检查时间 BETWEEN @start and @end {0}", konghuan);
                    // Rows are numbered from 1 by check time, newest first, and @from and @to pick
                    // an inclusive range of those numbers: from=11, to=20 gives the second page of
                    // ten.
                    string querySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.检查时间 desc) AS pageIndex,* from (select * from 安全专项管理 where 检查时间 BETWEEN @start and @end {0}) t1) t2 where t2.pageIndex BETWEEN @from and @to", konghuan);
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        result = new SecurityRecordResult();
                        // One command carries the parameters for both statements; null arguments
                        // are sent as empty strings.
                        command.Parameters.AddWithValue("@start", start ?? "");
                        command.Parameters.AddWithValue("@end", end ?? "");
                        command.Parameters.AddWithValue("@from", from ?? "");
                        command.Parameters.AddWithValue("@to", to ?? "");

                        command.CommandText = countSql;
                        // total is the number of all matching records in the time range, not the
                        // size of the page.
                        result.total = QuickConvert.ToInt32(command.ExecuteScalar(), 0);

                        command.CommandText = querySql;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            result.records = new List<SecurityRecord>();
                            while (reader.Read())
                            {
                                SecurityRecord r = new SecurityRecord()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    target = reader["被检查单位"].ToString(),
                                    checkType = reader["检查类型"].ToString(),
                                    checkInfo = reader["检查内容"].ToString(),
                                    fixInfo = reader["整改内容"].ToString(),
                                    recheckInfo = reader["复查结果"].ToString(),
                                    checkTime = reader["检查时间"].ToString(),
                                    reporter = reader["上报人"].ToString(),
                                    department = reader["上报部门"].ToString(),
                                    reportTime = reader["上报时间"].ToString()
                                };
                                result.records.Add(r);
                            }
                        }
                    }
                    conn.Close();
                }
                // success is set only after both queries have been read in full.
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                // result is still null when the failure comes before the command is created (for
                // example, on Open), so a fresh object carries the message.
                result = result ?? new SecurityRecordResult();
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion

        #region 热电厂监测PI
        public Message GetPIMSReDianChang(string stationName)
        {
            // Returns the one station's readings, serialized as GetPIMSReDianChangFunction gives
            // them.
            return JsonText(GetPIMSReDianChangFunction(stationName));
        }

        /// <summary>Every heat plant of the PIMS indexes (SelectIndex, 热电厂) with its readings.</summary>
        public Message GetPIMSReDianChangList()
        {
            string message;
            // Stations of type ID '4' in the SCADA database are matched by name to the DC column
            // of the PIMS database's SelectIndex rows marked 热电厂. The PIMS database is reached by
            // its three-part name, so both databases must be on the same server.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct t1.Name from Station t1, [PIMS].[dbo].[SelectIndex] t2
                            where StationTypeID = '4' and t2.CHQ = '热电厂' and t1.Name = t2.DC order by t1.Name", ConnectionStringManager.SCADAConnectionString, out message);
            if (!string.IsNullOrEmpty(message))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(message), "application/json; charset=utf-8");
            }
            // GetPIMSReDianChangFunction is called once per distinct station name, in name order,
            // and the results are sent as one JSON array.
            return JsonText(dt.Rows.Cast<DataRow>().Select(r => GetPIMSReDianChangFunction(r["Name"].ToString())).ToList());
        }
        #endregion

        #region 监测: the stations' readings as 012's monitoring products give them
        public Message ShuiZhiMonitor()
        {
            // Each monitoring call creates a new Common.REST and returns its Message unchanged;
            // the quality product is given null.
            return new CityServer.Common.REST().ShuiZhiMonitorProduct(null);
        }

        public Message ShuiYaMonitor()
        {
            return new CityServer.Common.REST().ShuiYaMonitorProduct();
        }

        public Message ShuiLiangMonitor()
        {
            return new CityServer.Common.REST().ShuiLiangMonitorProduct();
        }

        /// <summary>
        /// The *Product names return exactly what their shorter counterparts above return.
        /// </summary>
        public Message ShuiZhiMonitorProduct()
        {
            return new CityServer.Common.REST().ShuiZhiMonitorProduct(null);
        }

        public Message ShuiYaMonitorProduct()
        {
            return new CityServer.Common.REST().ShuiYaMonitorProduct();
        }

        public Message ShuiLiangMonitorProduct()
        {
            return new CityServer.Common.REST().ShuiLiangMonitorProduct();
        }

        #region 调度简报: the alarms' stations and data kinds (SensorAlertHistory of the sensors, as the part's alarm history reads it)
        private static List<string> AlarmNames(string column)
        {
            string message;
            // The column is spliced into the select list, the where clause and the order by, and
            // the callers pass c.Name (station) or g.Name (data kind). The left joins let alarms
            // of sensors with no type or kind through, but the null filter then removes any row
            // whose chosen column is null.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct " + column + @" Name from SensorAlertHistory a join Sensor b on a.SensorID = b.ID
                            join Station c on b.StationID = c.ID left join SensorType f on b.SensorTypeID = f.ID left join DataKind g on f.DataKindID = g.ID
                            where " + column + " is not null order by " + column, ConnectionStringManager.SCADAConnectionString, out message);
            if (!string.IsNullOrEmpty(message))
            {
                // A query error is thrown rather than returned, so the caller sees a fault and not
                // an empty list.
                throw new Exception(message);
            }
            return dt.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).ToList();
        }

        public List<string> GetAlarmInfoStationName()
        {
            return AlarmNames("c.Name");
        }

        public List<string> GetAlarmInfoDataKindName()
        {
            return AlarmNames("g.Name");
        }
        #endregion

        /// <summary>各站的液位: the stations' sensors of the type 液位 (072's clear water tanks), as 012's pressure and flow products.</summary>
        public Message YeWeiMonitorProduct()
        {
            try
            {
                // Stations that have sensors of type 液位 are projected to their identity, position
                // and address, with their ylSensor list sent as sensors. Any failure is turned
                // into a JSON fault body.
                return JsonText(CityServer.Common.REST.StationsWith("液位", null).Select(s => new { s.stationID, s.stationName, s.x, s.y, s.address, sensors = s.ylSensor }));
            }
            catch (Exception ex)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(ex.Message), "application/json; charset=utf-8");
            }
        }

        /// <summary>The sensors' current readings (072's real-time query of the sensors), in its order.</summary>
        public List<ScadaSensorItem> TableMonitoring(string sensorIDs)
        {
            string errMsg, stationName;
            // The station list is empty and the sensor IDs are given, so the query is made by
            // sensor; the station name output is not used.
            Dictionary<string, List<CityServer.DataTypes.Sensor>> stations = CityServer.SCADAServer.Product.GetRealTimeScada("", sensorIDs, out errMsg, out stationName);
            if (!string.IsNullOrEmpty(errMsg))
            {
                throw new Exception(errMsg);
            }
            // The stations' sensor groups are flattened into one list of items, converted one by
            // one.
            return stations.Values.SelectMany(s => s).SelectMany(s => s.sensorItemList).Select(ToScadaSensorItem).ToList();
        }

        private static ScadaSensorItem ToScadaSensorItem(CityServer.DataTypes.SensorItem s)
        {
            return new ScadaSensorItem
            {
                id = s.sensorID, name = s.sensorName, time = s.lastTime, value = DBTool.ToDouble(s.lastValue), unit = s.unit,
                formatValue = s.formatValue, state = ScadaHelper.GetAlarmState(s.alarm.ToString())
            };
        }

        /// <summary>
        /// Scada专题图: the stations of a station type (Station's point, scales, area and address) with their sensors'
        /// current readings by sensor type (072's real-time query of the stations, as 083 groups a category's sensors).
        /// </summary>
        public List<ScadaThematicMapData> ScadaThematicMap(string category)
        {
            string message;
            // Only stations of the named type that are not disabled (是否停用 null or 0) are selected,
            // ordered by Order, with stations that have none treated as 99999 and so placed last,
            // then by ID. A null category becomes DBNull, and the equality then matches nothing.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select s.ID, s.Name, s.X, s.Y, s.MinScale, s.MaxScale, s.areaName, s.Address from Station s join StationType t on s.StationTypeID = t.ID
                            where t.Name = @category and isnull(s.是否停用, 0) = 0 order by isnull(s.[Order], 99999), s.ID", ConnectionStringManager.SCADAConnectionString,
                new[] { new SqlParameter("@category", (object)category ?? DBNull.Value) }, out message);
            if (!string.IsNullOrEmpty(message))
            {
                throw new Exception(message);
            }
            // geometry is "X,Y" built from the two columns' text; every column goes through
            // DBTool.ToString.
            List<ScadaThematicMapData> result = dt.Rows.Cast<DataRow>().Select(r => new ScadaThematicMapData
            {
                stationID = DBTool.ToString(r["ID"]), stationName = DBTool.ToString(r["Name"]), geometry = DBTool.ToString(r["X"]) + "," + DBTool.ToString(r["Y"]),
                minScale = DBTool.ToString(r["MinScale"]), maxScale = DBTool.ToString(r["MaxScale"]), areaName = DBTool.ToString(r["areaName"]), address = DBTool.ToString(r["Address"])
            }).ToList();
            // Returns before the real-time query when no station matched, so it is never called
            // with an empty station list.
            if (result.Count == 0)
            {
                return result;
            }
            string errMsg, stationName;
            // One real-time call covers all the stations, with their IDs comma-joined; the sensor
            // list is left empty.
            var sensors = CityServer.SCADAServer.Product.GetRealTimeScada(string.Join(",", result.Select(st => st.stationID)), "", out errMsg, out stationName);
            if (!string.IsNullOrEmpty(errMsg))
            {
                throw new Exception(errMsg);
            }
            // Stations missing from the returned dictionary keep classes unset. Each sensor-type
            // group of a present station becomes one ClassesItem named by its sensorTypeName.
            foreach (ScadaThematicMapData station in result.Where(st => sensors.ContainsKey(st.stationID)))
            {
                station.classes = sensors[station.stationID].Select(c => new ClassesItem { name = c.sensorTypeName, sensors = c.sensorItemList.Select(ToScadaSensorItem).ToList() }).ToList();
            }
            return result;
        }

        /// <summary>
        /// 历史曲线: a sensor's history over the period (072's history: minutes of a day, hours of a week, days beyond) with
        /// its period and each value formatted as its data kind gives.
        /// </summary>
        public HistoryCurvResult HistoryCurvQuery(string sensorID, string dateFrom, string dateTo)
        {
            // The history query runs first with a last argument of 0, and its failure is thrown
            // with its own message.
            CityServer.DataTypes.HistoryScadaData history = CityServer.SCADAServer.Product.GetHistoryScada(sensorID, dateFrom, dateTo, 0);
            if (!history.success)
            {
                throw new Exception(history.message);
            }
            string message;
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select k.Format from Sensor b left join SensorType t on b.SensorTypeID = t.ID left join DataKind k on t.DataKindID = k.ID
                            where b.ID = @id", ConnectionStringManager.SCADAConnectionString, new[] { new SqlParameter("@id", (object)sensorID ?? DBNull.Value) }, out message);
            // The format is empty when the sensor is not found or has no data kind; GetFormatValue
            // then receives an empty format.
            string format = dt.Rows.Count > 0 ? DBTool.ToString(dt.Rows[0]["Format"]) : "";
            // period is taken from the history's minPeriod, and each point keeps its raw value
            // next to the formatted one.
            HistoryCurvResult result = new HistoryCurvResult { period = history.minPeriod };
            result.datas = history.historyItemList.Select(h => new dataItem
            {
                time = h.valueTime, value = h.value, formatValue = CityServer.SCADAServer.Product.GetFormatValue(h.value.ToString(), format)
            }).ToList();
            return result;
        }

        public List<ScadaSensorItem> TableMonitoringPost(string sensorIDs)
        {
            // The POST form takes the same sensor ID text and gives the same result as
            // TableMonitoring.
            return TableMonitoring(sensorIDs);
        }

        public Message GetIsolinePressure(string mapServerName, string vtime)
        {
            return new CityServer.Common.REST().GetIsolinePressure(mapServerName, vtime);
        }
        #endregion

        #region 二次加压: the boosters (012's), their assets (BOOSTER_PROPERTY) and their upkeep (BOOSTER_RECORD)
        public Message GetBoosterAreaList()
        {
            return new CityServer.Common.REST().GetBoosterAreaList();
        }

        public BoosterResult GetBoosterList(string area, string name, string from, string to)
        {
            // The full booster list is fetched with 0 and 0 for its paging arguments, and only
            // afterwards cut to the from..to window by Rows.
            BoosterResult result = new CityServer.Common.REST().GetBoosterList(area, name, 0, 0, "booster");
            result.boosterList = Rows(result.boosterList, from, to);
            return result;
        }

        /// <summary>加压站 of an area: the boosters whose station is in the area (012's list, as GetBoosterList gives them).</summary>
        public Message GetJiaYaZhanByArea(string area)
        {
            // All the area's boosters are sent unpaged as a bare JSON array, not a BoosterResult.
            return JsonText(new CityServer.Common.REST().GetBoosterList(area, null, 0, 0, "booster").boosterList);
        }

        public BoosterResult GetPropertyList(string boosterID, string from, string to)
        {
            string err;
            // This overload takes no connection string, so it uses DataBaseHelper's default
            // connection; a null boosterID becomes DBNull and matches no rows.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from BOOSTER_PROPERTY where BOOSTERID = @id order by ID",
                new SqlParameter[] { new SqlParameter("@id", (object)boosterID ?? DBNull.Value) }, out err);
            List<CityServer.Common.Property> properties = dt.Rows.Cast<DataRow>().Select(r => new CityServer.Common.Property
            {
                id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["NAME"]), state = DBTool.ToString(r["STATE"]),
                prevMaintainTime = DBTool.ToDateString(r["PREVMAINTAINTIME"]), nextMaintainTime = DBTool.ToDateString(r["NEXTMAINTAINTIME"])
            }).ToList();
            // totalCount is the count before paging. The other two lists are set empty, so the
            // JSON carries them as empty arrays.
            return new BoosterResult
            {
                totalCount = properties.Count, propertyList = Rows(properties, from, to),
                boosterList = new List<CityServer.Common.Booster>(), recordList = new List<CityServer.Common.Record>()
            };
        }

        public BoosterResult GetMaintainRecordList(string propertyID, string start, string end, string from, string to)
        {
            List<SqlParameter> parameters = new List<SqlParameter> { new SqlParameter("@id", (object)propertyID ?? DBNull.Value) };
            string sql = "select * from BOOSTER_RECORD where PROPERTYID = @id";
            // Each time bound is added only when given, and both are inclusive; without either,
            // all of the asset's records are returned.
            if (!string.IsNullOrEmpty(start))
            {
                sql += " and TIME >= @start";
                parameters.Add(new SqlParameter("@start", start));
            }
            if (!string.IsNullOrEmpty(end))
            {
                sql += " and TIME <= @end";
                parameters.Add(new SqlParameter("@end", end));
            }
            string err;
            // Newest first, with ID descending as the tiebreak, so records with equal times keep a
            // fixed order across pages.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by TIME desc, ID desc", parameters.ToArray(), out err);
            List<CityServer.Common.Record> records = dt.Rows.Cast<DataRow>().Select(r => new CityServer.Common.Record
            {
                id = DBTool.ToString(r["ID"]), maintainman = DBTool.ToString(r["MAINTAINMAN"]), description = DBTool.ToString(r["DESCRIPTION"]), time = DBTool.ToDateString(r["TIME"])
            }).ToList();
            return new BoosterResult
            {
                totalCount = records.Count, recordList = Rows(records, from, to),
                boosterList = new List<CityServer.Common.Booster>(), propertyList = new List<CityServer.Common.Property>()
            };
        }

        /// <summary>A booster's files: those of its folder CityTemp\方案名\Booster\站点ID\ (pictures\, as 012's booster list
        /// reads its images, and docs\).</summary>
        private static string BoosterFolder(params string[] parts)
        {
            // The booster root is CityTemp\SolutionName\Booster, and the caller's parts are
            // resolved under it by ResolveUnder.
            return ResolveUnder(Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "Booster"), parts);
        }

        public Message GetBoosterAttachment(string boosterId)
        {
            CityServer.Common.BoosterAttachment result = new CityServer.Common.BoosterAttachment();
            // A null boosterId is replaced by an empty string, so the booster root itself is
            // resolved.
            string folder = BoosterFolder(boosterId ?? "");
            // Returns file names only, sorted by the default string comparison; a missing pictures
            // or docs folder gives an empty list.
            Func<string, List<string>> files = type => Directory.Exists(Path.Combine(folder, type))
                ? Directory.GetFiles(Path.Combine(folder, type)).Select(f => Path.GetFileName(f)).OrderBy(f => f).ToList() : new List<string>();
            result.pictures = files("pictures");
            result.docs = files("docs");
            return JsonText(result);
        }

        public Stream GetBoosterAttachmentFile(string type, string boosterId, string fileName)
        {
            // The file's path is built from booster, type (pictures or docs) and file name.
            string file = BoosterFolder(boosterId, type, fileName);
            if (!File.Exists(file))
            {
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            }
            // The content type is looked up from fileName's extension, and the open file stream is
            // handed to WCF as the response body.
            WebOperationContext.Current.OutgoingResponse.ContentType = MimeMapping.GetMimeMapping(fileName);
            return File.OpenRead(file);
        }
        #endregion

        #region 水质采样: the samples of 出厂水, 管网水 and 原水 as 012's sync keeps them (WATERQUALITY_SAMPLE)
        /// <summary>The times sampled of a kind, the latest first.</summary>
        private static Message SampleTimes(string kind)
        {
            string err;
            // Times are distinct and listed latest first, each as its column value's ToString
            // text.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct SAMPLETIME from WATERQUALITY_SAMPLE where KIND = @kind order by SAMPLETIME desc",
                new SqlParameter[] { new SqlParameter("@kind", kind) }, out err);
            return JsonText(dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList());
        }

        /// <summary>The samples of a kind at a time, or of a sampling point at every time: one item a point and time
        /// (采样点, 采样时间 and its indexes' values).</summary>
        private static List<Dictionary<string, string>> Samples(string kind, string time, out string message, string point = null)
        {
            message = "";
            string err;
            // Without a point, the rows are those of one sampling time; with a point, they are all
            // the rows of that point. Both parameters are always sent, and the unused one goes
            // unused.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select POINT, SAMPLETIME, ITEM, VALUE from WATERQUALITY_SAMPLE where KIND = @kind and "
                + (point == null ? "SAMPLETIME = @time" : "POINT = @point") + " order by POINT, SAMPLETIME, ID",
                new SqlParameter[] { new SqlParameter("@kind", kind), new SqlParameter("@time", (object)time ?? DBNull.Value), new SqlParameter("@point", (object)point ?? DBNull.Value) }, out err);
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            // Rows are grouped by point and time joined with a line break, so each point-and-time
            // pair becomes one dictionary.
            foreach (var sampled in dt.Rows.Cast<DataRow>().GroupBy(r => r["POINT"].ToString() + "\n" + r["SAMPLETIME"].ToString()))
            {
                var first = sampled.First();
                Dictionary<string, string> sample = new Dictionary<string, string> { { "采样点", first["POINT"].ToString() }, { "采样时间", first["SAMPLETIME"].ToString() } };
                foreach (DataRow r in sampled)
                {
                    // Each ITEM becomes a key with VALUE as its text: rows (P1, t, pH, 7.1) and
                    // (P1, t, 浊度, 0.2) give one item with 采样点 P1, 采样时间 t, pH 7.1 and 浊度 0.2. Rows
                    // come ordered by ID, so a repeated ITEM keeps the later value.
                    sample[r["ITEM"].ToString()] = r["VALUE"].ToString();
                }
                list.Add(sample);
            }
            if (list.Count == 0)
            {
                // Only an empty list gets a message: the query's error if there is one, otherwise
                // the fixed empty-result text.
                message = string.IsNullOrEmpty(err) ? "查询结果为空" : err;
            }
            return list;
        }

        public Message ChuChangShuiCaiYangTimeList()
        {
            return SampleTimes("出厂水");
        }

        public Message ChuChangShuiCaiYangAll(string time)
        {
            ChuChangShuiCaiYangAllResult result = new ChuChangShuiCaiYangAllResult();
            // message is filled through out, and success only reports whether at least one sample
            // came back.
            result.list = Samples("出厂水", time, out result.message);
            result.success = result.list.Count > 0;
            return JsonText(result);
        }

        public Message GuanWangShuiCaiYangTimeList()
        {
            return SampleTimes("管网水");
        }

        public Message GuanWangShuiCaiYangAll(string time)
        {
            GuanWangShuiCaiYangAllResult result = new GuanWangShuiCaiYangAllResult();
            result.list = Samples("管网水", time, out result.message);
            result.success = result.list.Count > 0;
            return JsonText(result);
        }

        public Message YuanShuiCaiYangTimeList()
        {
            return SampleTimes("原水");
        }

        public Message YuanShuiCaiYangAll(string time)
        {
            YuanShuiCaiYangAllResult result = new YuanShuiCaiYangAllResult();
            result.list = Samples("原水", time, out result.message);
            result.success = result.list.Count > 0;
            return JsonText(result);
        }

        /// <summary>The sampling points of a kind (采样点 as the samples name them).</summary>
        private static Message SamplePoints(string kind)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct POINT from WATERQUALITY_SAMPLE where KIND = @kind order by POINT",
                new SqlParameter[] { new SqlParameter("@kind", kind) }, out err);
            return JsonText(dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList());
        }

        /// <summary>A sampling point's samples at every time (code: the point as the points' list gives it).</summary>
        private static Message PointSamples(string kind, string code)
        {
            ChuChangShuiCaiYangAllResult result = new ChuChangShuiCaiYangAllResult();
            // A null code becomes an empty string, so the point branch of Samples is always taken;
            // passing null would switch it to a time query. All three kinds reuse the 出厂水 result
            // type.
            result.list = Samples(kind, null, out result.message, code ?? "");
            result.success = result.list.Count > 0;
            return JsonText(result);
        }

        public Message ChuChangShuiCaiYangDian()
        {
            return SamplePoints("出厂水");
        }

        public Message GuanWangShuiCaiYangDian()
        {
            return SamplePoints("管网水");
        }

        public Message YuanShuiCaiYangDian()
        {
            return SamplePoints("原水");
        }

        public Message ChuChangShuiCaiYangTable(string code)
        {
            return PointSamples("出厂水", code);
        }

        public Message GuanWangShuiCaiYangTable(string code)
        {
            return PointSamples("管网水", code);
        }

        public Message YuanShuiCaiYangTable(string code)
        {
            return PointSamples("原水", code);
        }
        #endregion

        #region The same operations of other parts
        /// <summary>The dispatch table of the plants, secondary supply, quality, boosters and monitoring points (040's).</summary>
        public Message GetDDTableDataNew()
        {
            // Each call creates a new GarteRel REST instance and returns its Message unchanged.
            return new CityServer.IntegratedServer.GarteRel.REST().GetDDTableDataNew();
        }

        /// <summary>The areas (分区表), as 083's GetAreaList.</summary>
        public Message GetAreaList()
        {
            // Returns DalriTra's Message unchanged from a new instance.
            return new CityServer.DalriTra.REST().GetAreaList();
        }

        /// <summary>获取某段时间的日供水数据: the plants' daily supply, power and unit power (072's).</summary>
        public ProductResults<DailyData> GetDailySupplyData(string startTime, string endTime)
        {
            object data = CityServer.SCADAServer.Product.GetDailySupplyData(startTime, endTime);
            // Round-tripping through JSON turns the untyped result into ProductResults<DailyData>:
            // properties are matched by name, and those with no match are dropped by Newtonsoft's
            // defaults.
            return JsonConvert.DeserializeObject<ProductResults<DailyData>>(JsonConvert.SerializeObject(data));
        }

        /// <summary>事件信息统计: the events of a table month by month (007's EventOper/GetEventInfoStatis).</summary>
        public ProductResults<MonthDatas> GetEventInfoStatis(string dateFrom, string dateTo, string tableName, string area, string xyField, string fields, string fieldValue, string customSql, string encryption)
        {
            // Every argument goes through unchanged, including customSql and encryption.
            Results<CityServer.BizDispatch.MonthData> statis = new TaldaLor.BizDispatch.REST().GetEventInfoStatis(dateFrom, dateTo, tableName, area, xyField, fields, fieldValue, customSql, encryption);
            ProductResults<MonthDatas> result = new ProductResults<MonthDatas>();
            result.statusCode = statis.say.statusCode;
            result.errMsg = statis.say.errMsg;
            // success is true only for the status code "0000"; the code and message are copied as
            // given.
            result.success = statis.say.statusCode == "0000";
            // A null list becomes an empty one, and each month keeps its year, month and count.
            result.data = (statis.getMe ?? new List<CityServer.BizDispatch.MonthData>()).Select(m => new MonthDatas { year = m.year, month = m.month, count = m.count }).ToList();
            return result;
        }

        /// <summary>A tag's history (040's GetHistoryScada: delta 5, 60 or 1440 minutes picks the table).</summary>
        public GetHistoryScadaResult GetHistoryScada(string sensorID, string from, string to, string delta)
        {
            var history = new CityServer.IntegratedServer.GarteRel.REST().GetHistoryScada(sensorID, from, to, delta);
            // The same JSON round trip maps GarteRel's result onto this contract's
            // GetHistoryScadaResult by property name; delta goes through unchanged.
            return JsonConvert.DeserializeObject<GetHistoryScadaResult>(JsonConvert.SerializeObject(history));
        }

        /// <summary>The SCADA platform's tags (040's).</summary>
        public ScadaRealtimeData[] ScadaRealtime(string tagIDs)
        {
            return new CityServer.IntegratedServer.GarteRel.REST().ScadaRealtime(tagIDs);
        }

        public ScadaRealtimeData[] ScadaRealtimePost(Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.UTF8))
            {
                // The body is read as UTF-8 form data and URL-decoded, and only tagIDs is used; a
                // body without that key passes null.
                NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ScadaRealtime(nv["tagIDs"]);
            }
        }

        public ScadaHistoryData[] ScadaHistory(string tagIDs, string fromDate, string toDate)
        {
            // The tag IDs and dates go through unchanged, and GarteRel's array is returned as it
            // is.
            return new CityServer.IntegratedServer.GarteRel.REST().ScadaHistory(tagIDs, fromDate, toDate);
        }

        public ScadaSummaryDeltaByParamNameData[] ScadaAreaSummaryDeltaByParamName(string category, string paramName, string fromDate, string toDate)
        {
            return new CityServer.IntegratedServer.GarteRel.REST().ScadaAreaSummaryDeltaByParamName(category, paramName, fromDate, toDate);
        }
        #endregion
    }
}
