/*
 * Serves monitoring data as JSON messages or result objects: water-quality, flow and pressure
 * products, booster stations with their assets and maintenance records, and pressure contours.
 * Every read starts from SensorRows, which flattens active stations, their active sensors and the
 * sensors' real-time values into one row per sensor. The public methods filter those rows by
 * substrings of the station type or sensor type name and group them by station ID. Booster assets
 * and records come through Query. Pressure contours use either real-time values or the day's
 * history up to a given time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.supportClasses;
using CityServer.CommonDbMethods;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Common
{
    /// <summary>
    /// 监测：监测库的站点（Station，类型 StationType）、传感器（Sensor，类型 SensorType，格式 DataKind）和实时值
    /// （SensorRealTime）。二次加压站为类型名含“加压”的站点，其资产（BOOSTER_PROPERTY）和养护记录（BOOSTER_RECORD）在主库，
    /// 图片在 CityTemp\方案名\Booster\站点ID\pictures\ 下。水质、水量、水压按传感器类型名（pH、浊度、余氯、流量、压力）区分。
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// One row of the station/sensor join. Every column except the value is kept as text from
        /// DBTool.ToString. Coordinates and limits are parsed only where a number is needed.
        /// </summary>
        private class SensorRow
        {
            public string stationID, stationName, stationTypeName, address, area, x, y;
            public string sensorID, sensorName, sensorTypeName, unit, style, format, uplimit, lowlimit;
            public double? value;
            public string time;
        }

        /// <summary>
        /// 未停用的站点和它们的传感器、实时值（没有传感器的站点 sensorID 为空）
        /// </summary>
        private static List<SensorRow> SensorRows()
        {
            // Left joins keep a station that has no active sensor as a single row with no sensor
            // columns. The ordering matters: LINQ GroupBy keeps first-occurrence order, so grouped
            // stations follow Station.Order. g.First() is the station's lowest-ordered sensor row.
            DataTable dt = new ScadaDbOper().Query(@"select s.ID stationID, s.Name stationName, s.X, s.Y, s.Address, s.areaName, st.Name stationTypeName,
                        b.ID sensorID, b.Name sensorName, b.Uplimit, b.Lowlimit, t.Name sensorTypeName, t.Unit, t.Style, k.Format, r.LastValue, r.LastTime
                    from Station s left join StationType st on s.StationTypeID = st.ID
                    left join Sensor b on b.StationID = s.ID and isnull(b.是否停用, 0) = 0
                    left join SensorType t on b.SensorTypeID = t.ID
                    left join DataKind k on t.DataKindID = k.ID
                    left join SensorRealTime r on r.SensorID = b.ID
                    where isnull(s.是否停用, 0) = 0
                    order by s.[Order], s.ID, b.[Order], b.ID");
            // A missing LastValue becomes null rather than a number. This lets Format,
            // ToSensorInfo and PressureAt tell "no reading" apart from a reading of zero.
            return dt.Rows.Cast<DataRow>().Select(r => new SensorRow
            {
                stationID = DBTool.ToString(r["stationID"]),
                stationName = DBTool.ToString(r["stationName"]),
                stationTypeName = DBTool.ToString(r["stationTypeName"]),
                address = DBTool.ToString(r["Address"]),
                area = DBTool.ToString(r["areaName"]),
                x = DBTool.ToString(r["X"]),
                y = DBTool.ToString(r["Y"]),
                sensorID = DBTool.ToString(r["sensorID"]),
                sensorName = DBTool.ToString(r["sensorName"]),
                sensorTypeName = DBTool.ToString(r["sensorTypeName"]),
                unit = DBTool.ToString(r["Unit"]),
                style = DBTool.ToString(r["Style"]),
                format = DBTool.ToString(r["Format"]),
                uplimit = DBTool.ToString(r["Uplimit"]),
                lowlimit = DBTool.ToString(r["Lowlimit"]),
                value = r["LastValue"] == DBNull.Value ? (double?)null : DBTool.ToDouble(r["LastValue"]),
                time = DBTool.ToDateString(r["LastTime"])
            }).ToList();
        }

        private static bool IsKind(SensorRow row, string kind)
        {
            // The sensorID check comes first, so station-only rows from the left join never match
            // a kind. Matching is a case-insensitive substring test, so kind "PH" matches type
            // names such as "pH" or "ph值".
            return !string.IsNullOrEmpty(row.sensorID) && row.sensorTypeName.IndexOf(kind, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string Format(double? value, string format)
        {
            // No reading yields an empty string, never "0".
            if (value == null)
            {
                return "";
            }
            try
            {
                // An empty format falls back to "0.##". For example, 1.234 gives "1.23" and 2.0
                // gives "2". InvariantCulture keeps the decimal point a dot whatever the server
                // locale is.
                return value.Value.ToString(string.IsNullOrEmpty(format) ? "0.##" : format, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                // A format string from DataKind that .NET rejects is not an error here; the value
                // is shown unformatted instead.
                return value.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static CompressorStationSensorInfo ToSensorInfo(SensorRow r)
        {
            // lastValue is the raw invariant number, while formatValue applies the DataKind
            // format. Both are empty when there is no reading.
            return new CompressorStationSensorInfo
            {
                sensorID = r.sensorID, sensorName = r.sensorName, style = r.style, format = r.format, unit = r.unit,
                lastValue = r.value == null ? "" : r.value.Value.ToString(CultureInfo.InvariantCulture), lastTime = r.time,
                formatValue = Format(r.value, r.format), uplimit = r.uplimit, lowlimit = r.lowlimit
            };
        }

        /// <summary>
        /// 有某类传感器的站点（可再限站点类型），每站带这类传感器
        /// </summary>
        internal static List<CompressorStationMonitorProductItem> StationsWith(string sensorKind, string stationKind)
        {
            // Only rows of the requested sensor kind survive the filter, so stations without such
            // a sensor are dropped entirely. A null stationKind allows every station type.
            // ylSensor holds every matching sensor of the station, in sensor order.
            return SensorRows().Where(r => IsKind(r, sensorKind) && (stationKind == null || r.stationTypeName.Contains(stationKind)))
                .GroupBy(r => r.stationID).Select(g => new CompressorStationMonitorProductItem
                {
                    stationID = g.Key, stationName = g.First().stationName, x = g.First().x, y = g.First().y, address = g.First().address,
                    ylSensor = g.Select(ToSensorInfo).ToList()
                }).ToList();
        }

        #region 二次加压

        private static List<IGrouping<string, SensorRow>> Boosters(string area, string name)
        {
            // There is no sensor filter here, unlike StationsWith, so a booster station with no
            // sensors still forms a group of one row. Area must match exactly, while name is a
            // substring match.
            return SensorRows().Where(r => r.stationTypeName.Contains("加压")
                    && (string.IsNullOrWhiteSpace(area) || r.area == area) && (string.IsNullOrWhiteSpace(name) || r.stationName.Contains(name)))
                .GroupBy(r => r.stationID).ToList();
        }

        public Message GetBoosterAreaList()
        {
            try
            {
                // Each station's area is taken from its first row. Empty areas are dropped and the
                // rest are de-duplicated and sorted.
                return Json(Boosters(null, null).Select(g => g.First().area).Where(a => !string.IsNullOrEmpty(a)).Distinct().OrderBy(a => a));
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// type 为 booster（默认）时是加压站，property 时是这些站的资产，record 时是这些资产的养护记录；
        /// pageSize 为 0 时不分页，totalCount 为分页前的条数
        /// </summary>
        public BoosterResult GetBoosterList(string area, string name, int pageSize, int pageIndex, string type)
        {
            var result = new BoosterResult { boosterList = new List<Booster>(), propertyList = new List<Property>(), recordList = new List<Record>() };
            // A negative page size, or paging with a page index below 1, returns empty lists with
            // totalCount left at 0.
            if (pageSize < 0 || (pageSize > 0 && pageIndex < 1))
            {
                return result;
            }
            // Page indexes are 1-based. With pageSize 10 and pageIndex 3, items 21–30 are
            // returned. The lambda works on IEnumerable<object> through covariance, which is why
            // each case casts back to its own type.
            Func<IEnumerable<object>, IEnumerable<object>> page = items => pageSize == 0 ? items : items.Skip((pageIndex - 1) * pageSize).Take(pageSize);
            var boosters = Boosters(area, name);
            // A type other than booster, property or record matches no case and returns the empty
            // result.
            switch (string.IsNullOrWhiteSpace(type) ? "booster" : type)
            {
                case "booster":
                    var list = boosters.Select(g =>
                    {
                        // The station's displayed value, limits and sensorID come from its first
                        // pressure sensor only. A station without one gets empty strings.
                        SensorRow first = g.First(), pressure = g.FirstOrDefault(r => IsKind(r, "压力"));
                        // Pictures are read from disk per station. The returned entries are
                        // relative forward-slash paths sorted by name, not file-system paths.
                        string folder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\Booster\\" + g.Key + "\\pictures\\";
                        return new Booster
                        {
                            id = g.Key, name = first.stationName, area = first.area, address = first.address,
                            geometry = new MapPoint { x = DBTool.ToDouble(first.x), y = DBTool.ToDouble(first.y) },
                            images = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(f => "Booster/" + g.Key + "/pictures/" + Path.GetFileName(f)).OrderBy(f => f).ToList() : new List<string>(),
                            value = pressure == null ? "" : Format(pressure.value, pressure.format),
                            uplimit = pressure == null ? "" : pressure.uplimit,
                            lowlimit = pressure == null ? "" : pressure.lowlimit,
                            sensorID = pressure == null ? "" : pressure.sensorID
                        };
                    }).ToList();
                    // totalCount is taken before paging so callers can compute the page count.
                    result.totalCount = list.Count;
                    result.boosterList = page(list).Cast<Booster>().ToList();
                    break;
                case "property":
                    var properties = BoosterProperties(boosters.Select(g => g.Key)).Select(r => new Property
                    {
                        id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["NAME"]), state = DBTool.ToString(r["STATE"]),
                        prevMaintainTime = DBTool.ToDateString(r["PREVMAINTAINTIME"]), nextMaintainTime = DBTool.ToDateString(r["NEXTMAINTAINTIME"])
                    }).ToList();
                    result.totalCount = properties.Count;
                    result.propertyList = page(properties).Cast<Property>().ToList();
                    break;
                case "record":
                    // Records are found through the assets of the filtered boosters. Their IDs are
                    // converted to int and expanded by InList into parameters collected in the
                    // list below, which must be passed with the query.
                    var propertyIds = BoosterProperties(boosters.Select(g => g.Key)).Select(r => DBTool.ToInt(r["ID"])).ToList();
                    var parameters = new List<System.Data.SqlClient.SqlParameter>();
                    // Sorting newest first with ID as a tie-break gives a stable order, so paging
                    // does not repeat or skip records that share a time.
                    var records = Query("select * from BOOSTER_RECORD where PROPERTYID" + InList("@id", propertyIds, parameters) + " order by TIME desc, ID desc", parameters.ToArray())
                        .Rows.Cast<DataRow>().Select(r => new Record
                        {
                            id = DBTool.ToString(r["ID"]), maintainman = DBTool.ToString(r["MAINTAINMAN"]), description = DBTool.ToString(r["DESCRIPTION"]), time = DBTool.ToDateString(r["TIME"])
                        }).ToList();
                    result.totalCount = records.Count;
                    result.recordList = page(records).Cast<Record>().ToList();
                    break;
            }
            return result;
        }

        private static IEnumerable<DataRow> BoosterProperties(IEnumerable<string> boosterIds)
        {
            var ids = new HashSet<string>(boosterIds);
            // Every asset row is loaded and filtered in memory. The booster IDs are compared as
            // strings with the station IDs from the monitoring rows.
            return Query("select * from BOOSTER_PROPERTY order by ID").Rows.Cast<DataRow>().Where(r => ids.Contains(DBTool.ToString(r["BOOSTERID"])));
        }

        #endregion

        #region 监测产品

        /// <summary>
        /// 水质站（类型名含“水质”）的 pH、浊度、余氯；waterQualityIndex 为 ph、zhuodu 或 yulv 时只要有该指标的站
        /// </summary>
        public Message ShuiZhiMonitorProduct(string waterQualityIndex)
        {
            // Keys are matched case-sensitively, so only lower-case ph, zhuodu or yulv are
            // accepted. Each value is the sensor-type substring passed to IsKind.
            var kinds = new Dictionary<string, string> { { "ph", "PH" }, { "zhuodu", "浊度" }, { "yulv", "余氯" } };
            // Validation runs before the try, so a bad index gives a specific fault message rather
            // than an exception text.
            if (!string.IsNullOrWhiteSpace(waterQualityIndex) && !kinds.ContainsKey(waterQualityIndex))
            {
                return Fault("水质指标应为 ph、zhuodu 或 yulv");
            }
            try
            {
                Func<IEnumerable<SensorRow>, string, List<SensorProductInfo>> sensors = (rows, kind) => rows.Where(r => IsKind(r, kind)).Select(r => new SensorProductInfo
                {
                    stationName = r.stationName, sensorID = r.sensorID, sensorName = r.sensorName, time = r.time, style = r.style, format = r.format, unit = r.unit
                }).ToList();
                // The summary value of a station uses its first sensor of that kind. The sensor
                // list below includes all of them.
                Func<IEnumerable<SensorRow>, string, string> value = (rows, kind) =>
                {
                    SensorRow r = rows.FirstOrDefault(s => IsKind(s, kind));
                    return r == null ? "" : Format(r.value, r.format);
                };
                // When an index is given, a water-quality station is kept only if it has at least
                // one sensor of that kind. Without an index, stations with no matching sensors
                // still appear with empty values and lists.
                var items = SensorRows().Where(r => r.stationTypeName.Contains("水质")).GroupBy(r => r.stationID)
                    .Where(g => string.IsNullOrWhiteSpace(waterQualityIndex) || g.Any(r => IsKind(r, kinds[waterQualityIndex])))
                    .Select(g => new ShuiZhiMonitorProductItem
                    {
                        stationID = g.Key, stationName = g.First().stationName, x = g.First().x, y = g.First().y, address = g.First().address,
                        ph = value(g, "PH"), zhuodu = value(g, "浊度"), yulv = value(g, "余氯"),
                        phSensor = sensors(g, "PH"), zhuoduSensor = sensors(g, "浊度"), yulvSensor = sensors(g, "余氯")
                    }).ToList();
                return Json(items);
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 泵站（类型名含“泵站”）的压力
        /// </summary>
        public Message CompressorStationMonitor()
        {
            try
            {
                return Json(StationsWith("压力", "泵站"));
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 各站的流量
        /// </summary>
        public Message ShuiLiangMonitorProduct()
        {
            try
            {
                // Flow readings from every station type. The anonymous type renames ylSensor to
                // sensors in the JSON.
                return Json(StationsWith("流量", null).Select(s => new { s.stationID, s.stationName, s.x, s.y, s.address, sensors = s.ylSensor }));
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 各站的压力
        /// </summary>
        public Message ShuiYaMonitorProduct()
        {
            try
            {
                return Json(StationsWith("压力", null).Select(s => new { s.stationID, s.stationName, s.x, s.y, s.address, sensors = s.ylSensor }));
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        #endregion

        #region 压力等值线

        /// <summary>
        /// Colors are assigned from the lowest isovalue to the highest. Their count fixes the
        /// maximum number of contour levels.
        /// </summary>
        private static readonly string[] ContourColors = { "#0000FF", "#00A0FF", "#00FFA0", "#A0FF00", "#FFD000", "#FF6000", "#FF0000" };

        /// <summary>
        /// 各压力传感器在某时刻的值（vtime 为空时实时值，否则取当天该时刻及以前的最后一条历史值）；
        /// 地图服务须存在，时间不对时 error 为原因
        /// </summary>
        private static List<KeyValuePair<SensorRow, double>> PressureAt(string mapServerName, string vtime, out string error)
        {
            error = null;
            try
            {
                // Only the throw matters here: an unknown map service stops the method with the
                // exception message as the error. The returned info is not used.
                GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
            // With no vtime, the current time is used only as a placeholder, because the real-time
            // branch never reads it.
            DateTime time = DateTime.Now;
            if (!string.IsNullOrWhiteSpace(vtime) && !DateTime.TryParse(vtime, out time))
            {
                error = "时间不正确：" + vtime;
                return null;
            }
            var db = new ScadaDbOper();
            var result = new List<KeyValuePair<SensorRow, double>>();
            foreach (SensorRow row in SensorRows().Where(r => IsKind(r, "压力")))
            {
                // In real-time mode, sensors without a last value are skipped rather than counted
                // as zero.
                if (string.IsNullOrWhiteSpace(vtime))
                {
                    if (row.value != null)
                    {
                        result.Add(new KeyValuePair<SensorRow, double>(row, row.value.Value));
                    }
                    continue;
                }
                // History runs from midnight of the requested day up to the requested time, and
                // the last entry returned is used. One database call is made per pressure sensor.
                var history = db.GetHistory(row.sensorID, time.Date, time);
                if (history.Count > 0)
                {
                    result.Add(new KeyValuePair<SensorRow, double>(row, history.Last().Value));
                }
            }
            if (result.Count == 0)
            {
                error = "该时刻没有压力数据";
            }
            // The error is set whenever null is returned, so callers can rely on it being non-null
            // in that case.
            return result.Count == 0 ? null : result;
        }

        /// <summary>
        /// 等值线：最小到最大压力间等分的值（最多与颜色一样多）和颜色
        /// </summary>
        private static ContourInfo Contour(List<KeyValuePair<SensorRow, double>> values)
        {
            // values is never empty here because PressureAt returns null instead of an empty list.
            double min = values.Min(v => v.Value), max = values.Max(v => v.Value);
            // When all pressures are equal, a single level is produced. Spacing over count - 1
            // would otherwise divide by zero.
            int count = min == max ? 1 : ContourColors.Length;
            var info = new ContourInfo { isovalues = new List<double>(), colors = new List<string>() };
            for (int i = 0; i < count; i++)
            {
                // Levels are evenly spaced from min to max inclusive. For example, min 0.2 and max
                // 0.5 with seven levels give 0.2, 0.25, 0.3 … 0.5, rounded to four decimals.
                info.isovalues.Add(Math.Round(count == 1 ? min : min + (max - min) * i / (count - 1), 4));
                info.colors.Add(ContourColors[count == 1 ? 0 : i]);
            }
            return info;
        }

        public ContourInfo GetContourInfo(string vtime, string mapServerName)
        {
            string error;
            var values = PressureAt(mapServerName, vtime, out error);
            // The failure reason is discarded here. Any failure yields empty isovalue and color
            // lists instead of a fault.
            return values == null ? new ContourInfo { isovalues = new List<double>(), colors = new List<string>() } : Contour(values);
        }

        /// <summary>
        /// 画压力等值线用的点（站点坐标和压力）和等值线
        /// </summary>
        public Message GetIsolinePressure(string mapServerName, string vtime)
        {
            string error;
            var values = PressureAt(mapServerName, vtime, out error);
            if (values == null)
            {
                // Unlike GetContourInfo, the reason from PressureAt is returned to the caller as
                // the fault message.
                return Fault(error);
            }
            // Points and contour come from the same values, so the contour range always spans
            // exactly the plotted points.
            return Json(new
            {
                points = values.Select(v => new { sensorID = v.Key.sensorID, stationName = v.Key.stationName, x = DBTool.ToDouble(v.Key.x), y = DBTool.ToDouble(v.Key.y), value = v.Value }),
                contour = Contour(values)
            });
        }

        #endregion
    }
}
