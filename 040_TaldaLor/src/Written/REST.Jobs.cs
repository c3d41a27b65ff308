/*
 * Serves the SCADA readings, the daily report form and the station alarm bounds over the SCADA
 * connection. Each reading builds a parameter list, splices TagList's numbered placeholders into
 * its SQL, runs it through Select and maps the rows to result objects, with TimeText formatting
 * the times. Boundaries reads CIV_MONITOR_BOUNDARY into a station-to-parameter map that both bound
 * readers return. SaveBoundaryForWQMS takes that same JSON shape back, resolves every pair to a
 * tag first, and only then writes one row per tag over a single connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.ServiceModel.Web;
using System.Web;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using CityServer.Lawer;

// The contract's operations whose reads the part's files show (the SCADA platform's tables CIV_DIC_STATION,
// CIV_MONITOR_TAG, CIV_MONITOR_REALTIMEDATA and CIV_MONITOR_HISTORYDATA as GetDDTableDataNew and VillageSupply
// read them, the report forms' CIV_REPORTFORM_DATA as the daily forms read it), written from them.
namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST
    {
        /// <summary>The tags of a comma-separated list of IDs; one that is not a number throws.</summary>
        private static string TagList(string tagIDs, List<SqlParameter> parameters)
        {
            // The list's Count gives the next index, so "1, 2;3" yields @tag0, @tag1 and @tag2
            // bound to 1, 2 and 3, and the method returns "(@tag0,@tag1,@tag2)".
            List<string> names = new List<string>();
            // Commas and semicolons both separate IDs, and RemoveEmptyEntries drops the gaps in
            // ",,". A null list yields no IDs.
            foreach (string id in (tagIDs ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                names.Add("@tag" + names.Count);
                // int.Parse throws on text such as "a", so the request fails before any query
                // runs. Each ID reaches SQL only as a parameter value.
                parameters.Add(new SqlParameter(names.Last(), int.Parse(id.Trim())));
            }
            // With no IDs, "in (null)" is still valid SQL but matches no row, since nothing
            // compares equal to null, so the caller gets an empty array.
            return names.Count == 0 ? "(null)" : "(" + string.Join(",", names) + ")";
        }

        private static DataTable Select(string sql, List<SqlParameter> parameters)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out err);
            // The error text from ExecuteDataTable's out parameter becomes an exception, so
            // callers never map the table of a failed query.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        private static string TimeText(object value)
        {
            // A DBNull time becomes "". Other times use the 24-hour "HH" form with seconds, so 2
            // p.m. reads as 14.
            return value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 获取最新标签数据: each tag's row of CIV_MONITOR_REALTIMEDATA (its time and value).
        /// </summary>
        public ScadaRealtimeData[] ScadaRealtime(string tagIDs)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Rows come out in TagID order, and a tag with no realtime row is simply absent from
            // the result.
            DataTable dt = Select("select TagID, Time, PV from CIV_MONITOR_REALTIMEDATA where TagID in " + TagList(tagIDs, parameters) + " order by TagID", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new ScadaRealtimeData
            {
                TagID = Convert.ToInt32(r["TagID"]),
                Time = TimeText(r["Time"]),
                PV = QuickConvert.ToDouble(r["PV"], 0)
            }).ToArray();
        }

        /// <summary>
        /// 获取指定标签的历史数据: the tags' rows of CIV_MONITOR_HISTORYDATA from fromDate to toDate, in time order.
        /// </summary>
        public ScadaHistoryData[] ScadaHistory(string tagIDs, string fromDate, string toDate)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            string tags = TagList(tagIDs, parameters);
            // The dates go to SQL Server as strings for it to convert. Both ends of the range are
            // inclusive.
            parameters.Add(new SqlParameter("@from", fromDate ?? ""));
            parameters.Add(new SqlParameter("@to", toDate ?? ""));
            DataTable dt = Select("select TagID, Time, PV from CIV_MONITOR_HISTORYDATA where TagID in " + tags + " and Time >= @from and Time <= @to order by TagID, Time", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new ScadaHistoryData
            {
                TagID = Convert.ToInt32(r["TagID"]),
                Time = TimeText(r["Time"]),
                PV = QuickConvert.ToDouble(r["PV"], 0)
            }).ToArray();
        }

        /// <summary>
        /// 按参数名称查询历史数据差值: the period's growth (last less first reading) of the tags of one parameter at the
        /// stations of one category, summed by the stations' area (as VillageSupply sums the monitoring points' flow).
        /// </summary>
        public ScadaSummaryDeltaByParamNameData[] ScadaAreaSummaryDeltaByParamName(string category, string paramName, string fromDate, string toDate)
        {
            List<SqlParameter> parameters = new List<SqlParameter>
            {
                new SqlParameter("@category", category ?? ""), new SqlParameter("@paramName", paramName ?? ""),
                new SqlParameter("@from", fromDate ?? ""), new SqlParameter("@to", toDate ?? "")
            };
            // For each tag of the parameter at stations of the category with an area, the inner
            // query finds its first and last times in the range. The CTE takes max(pv) minus
            // min(pv) over the rows at those two times, and the outer query sums that per area.
            // With readings 100 then 130 on one tag and 5 then 25 on another in the same area,
            // Delta is 30 + 20 = 50. A tag with a single reading gives 0.
            string sql = @"with t as(select max(pv)-min(pv) pvCount,temp.TagID  from CIV_MONITOR_HISTORYDATA a,(select min(time) minTime,max(time) maxTime,a.TagID  from CIV_MONITOR_HISTORYDATA a,CIV_MONITOR_TAG b,CIV_DIC_STATION c 
where  Time>=@from and Time<=@to and a.TagID=b.TagID and b.ParamName=@paramName and b.StationID=c.StationID and c.StationCategory=@category and c.StationArea is not null
group by a.TagID
) temp 
where a.TagID=temp.TagID and (a.Time=temp.minTime or a.Time=temp.maxTime) group by temp.TagID)
select StationArea, a.ParamName, SUM(pvCount) as Delta, a.ParamUnit from t,CIV_MONITOR_TAG a,CIV_DIC_STATION b where t.TagID=a.TagID and a.StationID=b.StationID group by StationArea, ParamName, ParamUnit";
            return Select(sql, parameters).Rows.Cast<DataRow>().Select(r => new ScadaSummaryDeltaByParamNameData
            {
                StationArea = QuickConvert.ToStringSafe(r["StationArea"], ""),
                ParamName = QuickConvert.ToStringSafe(r["ParamName"], ""),
                Delta = QuickConvert.ToDouble(r["Delta"], 0),
                ParamUnit = QuickConvert.ToStringSafe(r["ParamUnit"], "")
            }).ToArray();
        }

        /// <summary>
        /// 获取水厂生产日报表: the form's values of a station (CIV_REPORTFORM_DATA) from dateFrom to dateTo, one row a time
        /// with each parameter's value.
        /// </summary>
        public FormRowData[] GetWaterWorksReportForm(string dateFrom, string dateTo, string FormType, string StationName)
        {
            List<SqlParameter> parameters = new List<SqlParameter>
            {
                new SqlParameter("@dateFrom", dateFrom ?? ""), new SqlParameter("@dateTo", dateTo ?? ""),
                new SqlParameter("@FormType", FormType ?? ""), new SqlParameter("@StationName", StationName ?? "")
            };
            // Ordering by Time, then ID, keeps the rows of one time together for the grouping
            // below.
            DataTable dt = Select("select ParamName, Value, Time from CIV_REPORTFORM_DATA where Time>=@dateFrom and Time<=@dateTo and FormType=@FormType and StationName=@StationName order by Time, ID", parameters);
            List<FormRowData> rows = new List<FormRowData>();
            foreach (DataRow r in dt.Rows)
            {
                string time = TimeText(r["Time"]);
                // A new form row starts whenever the formatted time changes. Because the query is
                // time-ordered, each distinct time gives exactly one FormRowData. Three parameters
                // at 08:00 and two at 09:00 give two rows.
                if (rows.Count == 0 || rows.Last().Time != time)
                {
                    rows.Add(new FormRowData { Time = time });
                }
                // If one parameter name appears twice at the same time, the later value overwrites
                // the earlier one.
                rows.Last().Row[QuickConvert.ToStringSafe(r["ParamName"], "")] = QuickConvert.ToStringSafe(r["Value"], "");
            }
            return rows.ToArray();
        }

        /// <summary>
        /// The alarm bounds of the stations' tags (CIV_MONITOR_BOUNDARY, as the dispatch table reads them: day dLow/dHigh,
        /// night nLow/nHigh), by station ID and parameter; of one station category, or of all stations when none is given.
        /// </summary>
        private static Dictionary<string, Dictionary<string, BoundaryBase>> Boundaries(string stationType)
        {
            // A null category is sent as DBNull, so "@stationType is null" lets every station
            // through. GetStationBoundary turns null into "", which takes the category branch, so
            // only GetBoundaryForWQMS reads all stations.
            List<SqlParameter> parameters = new List<SqlParameter> { new SqlParameter("@stationType", (object)stationType ?? DBNull.Value) };
            DataTable dt = Select(@"select c.StationID, b.ParamName, a.dLow, a.dHigh, a.nLow, a.nHigh from CIV_MONITOR_BOUNDARY a, CIV_MONITOR_TAG b, CIV_DIC_STATION c
where a.TagID=b.TagID and b.StationID=c.StationID and (@stationType is null or c.StationCategory=@stationType) order by c.StationID, b.ParamName", parameters);
            Dictionary<string, Dictionary<string, BoundaryBase>> result = new Dictionary<string, Dictionary<string, BoundaryBase>>();
            foreach (DataRow r in dt.Rows)
            {
                string station = QuickConvert.ToStringSafe(r["StationID"], "");
                // A station's inner map is created on its first row.
                if (!result.ContainsKey(station))
                {
                    result[station] = new Dictionary<string, BoundaryBase>();
                }
                // If a station and parameter pair repeats, the later row replaces the earlier one.
                result[station][QuickConvert.ToStringSafe(r["ParamName"], "")] = new BoundaryBase
                {
                    dMin = QuickConvert.ToStringSafe(r["dLow"], ""), dMax = QuickConvert.ToStringSafe(r["dHigh"], ""),
                    nMin = QuickConvert.ToStringSafe(r["nLow"], ""), nMax = QuickConvert.ToStringSafe(r["nHigh"], "")
                };
            }
            return result;
        }

        /// <summary>获取所有的站点边界: the bounds of the stations of a category.</summary>
        public Dictionary<string, Dictionary<string, BoundaryBase>> GetStationBoundary(string stationType)
        {
            return Boundaries(stationType ?? "");
        }

        /// <summary>获取所有的站点边界，采用json格式返回</summary>
        public System.ServiceModel.Channels.Message GetBoundaryForWQMS()
        {
            // The serialized map goes out as a raw text body, so clients receive plain JSON rather
            // than a JSON string literal wrapping it.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(Boundaries(null)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 保存站点边界: the bounds in GetBoundaryForWQMS's JSON (station ID, parameter, day dMin/dMax, night nMin/nMax; a blank
        /// bound is none) set on CIV_MONITOR_BOUNDARY for the station's tag of that parameter; nothing is saved when one is unknown.
        /// </summary>
        public string SaveBoundaryForWQMS(string value)
        {
            Dictionary<string, Dictionary<string, BoundaryBase>> bounds;
            try
            {
                bounds = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, BoundaryBase>>>(value ?? "");
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                // A malformed body returns a message instead of throwing.
                return "边界格式不正确：" + ex.Message;
            }
            // A null map, or one where every station is null or empty, means there is nothing to
            // save.
            if (bounds == null || bounds.Values.All(p => p == null || p.Count == 0))
            {
                return "无数据保存";
            }
            Dictionary<int, BoundaryBase> tags = new Dictionary<int, BoundaryBase>();
            // All tag lookups finish before the connection below opens. An unknown station or
            // parameter returns early, and nothing is written.
            foreach (var station in bounds.Where(s => s.Value != null))
            {
                foreach (var param in station.Value)
                {
                    DataTable dt = Select("select TagID from CIV_MONITOR_TAG where StationID=@StationID and ParamName=@ParamName",
                        new List<SqlParameter> { new SqlParameter("@StationID", station.Key), new SqlParameter("@ParamName", param.Key) });
                    if (dt.Rows.Count == 0)
                    {
                        return station.Key + "站点无参数" + param.Key;
                    }
                    // Keying by TagID means two entries that resolve to the same tag keep the last
                    // one. A null bound set is replaced by a new BoundaryBase.
                    tags[Convert.ToInt32(dt.Rows[0]["TagID"])] = param.Value ?? new BoundaryBase();
                }
            }
            // A blank or whitespace bound is written as SQL NULL. Any other text is passed as a
            // string for the server to convert.
            Func<string, object> bound = b => string.IsNullOrWhiteSpace(b) ? (object)DBNull.Value : b;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                foreach (var tag in tags)
                {
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.Parameters.AddWithValue("@TagID", tag.Key);
                        command.Parameters.AddWithValue("@dLow", bound(tag.Value.dMin));
                        command.Parameters.AddWithValue("@dHigh", bound(tag.Value.dMax));
                        command.Parameters.AddWithValue("@nLow", bound(tag.Value.nMin));
                        command.Parameters.AddWithValue("@nHigh", bound(tag.Value.nMax));
                        command.CommandText = "update CIV_MONITOR_BOUNDARY set dLow=@dLow, dHigh=@dHigh, nLow=@nLow, nHigh=@nHigh where TagID=@TagID";
                        // The update runs first. Zero affected rows means the tag has no bound row
                        // yet, so the same command and parameters are reused for an insert.
                        if (command.ExecuteNonQuery() == 0)
                        {
                            command.CommandText = "insert into CIV_MONITOR_BOUNDARY(TagID, dLow, dHigh, nLow, nHigh) values(@TagID, @dLow, @dHigh, @nLow, @nHigh)";
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            // This message is returned only after every tag has been written. A database failure
            // throws instead.
            return "保存成功";
        }
    }
}
