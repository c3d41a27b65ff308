/*
 * Copies data from several outside services into local tables: water users, meter readings,
 * monthly billing, sensor values and states, flow-meter and household-meter readings, and it also
 * sends WeChat template messages. Calls to the revenue system go through RevenueApi, which gets a
 * token once and then adds it as a header on every later call. Most table writes first try an
 * update and fall back to an insert when no row was changed. Readings go to ScadaDbOper through
 * SaveReadings or SaveValues, and per-user water use goes to tables split by year. Each public
 * method checks its arguments first and returns Failed on bad input before any remote call is
 * made; the remote work then runs inside Sync.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CityServer.Common.supportClasses;
using CityServer.CommonDbMethods;
using CityServer.Lawer;
using CityServer.SelveLia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.Common
{
    /// <summary>
    /// 营收系统（RevenueParamResult：令牌、口径、水表、抄表、月度销账、微信号和微信模板消息）来的用水户（YHXX）、
    /// 抄表（WATERMETER_USE）、月用水（WATERMETER_MONTHUSE）和按年的用水表（设置 WaterUseTablePrefix 加年份，与 003 的用水量查询同表）；
    /// 微信推送；zalnorix 的监测接口（MonParam）；汇中水表服务（WebServiceHelper）。
    /// </summary>
    public partial class REST
    {
        #region 营收系统

        /// <summary>
        /// Holds one session with the revenue system. Building it costs one token request, so each
        /// sync method that creates one logs in once and reuses the headers for all of its calls.
        /// </summary>
        private class RevenueApi
        {
            /// <summary>
            /// Endpoint URLs and login parameters for the given source name. Call, Meters and the
            /// sync methods read their URLs from here.
            /// </summary>
            public RevenueParamResult p;
            /// <summary>
            /// Carries only the token header. It is passed to every call made through this session.
            /// </summary>
            public Dictionary<string, string> headers;

            public RevenueApi(string source)
            {
                p = OuterApi.Config<RevenueParamResult>(source);
                RevenueBaseInfo token = OuterApi.PostJson<RevenueBaseInfo>(p.url_GetToken, p.param);
                // A null reply, a false State or an empty Data value all count as failure. In that
                // case no headers are set and the constructor throws.
                if (token == null || !token.State || string.IsNullOrEmpty(token.Data))
                {
                    throw new Exception("取令牌失败：" + (token == null ? "" : token.MessageText));
                }
                headers = new Dictionary<string, string> { { "token", token.Data } };
            }

            /// <summary>
            /// Posts the body as JSON and parses the whole reply before mapping it to T. That way
            /// the State flag can be checked on any reply shape.
            /// </summary>
            public T Call<T>(string url, object body)
            {
                string reply = OuterApi.Post(url, JsonConvert.SerializeObject(body), "application/json; charset=utf-8", headers);
                JObject result = JObject.Parse(reply);
                // A reply with no State field is read as false, so it throws with the MessageText,
                // which may be empty.
                if (!(bool)(result["State"] ?? false))
                {
                    throw new Exception("营收系统：" + (string)result["MessageText"]);
                }
                return result.ToObject<T>();
            }

            /// <summary>
            /// 全部水表（按页取完）
            /// </summary>
            public List<WaterMeterData> Meters()
            {
                // Gets pages of 500 until the count collected reaches RecordCount. For example,
                // 1200 records take three calls, returning 500, 500 and 200.
                var meters = new List<WaterMeterData>();
                int pageIndex = 1, total;
                do
                {
                    // pageIndex++ sends the current page number and then moves on to the next one,
                    // so the first request asks for page 1.
                    WaterMeterResult page = Call<WaterMeterResult>(p.url_SBZKList, new { pageIndex = pageIndex++, pageSize = 500 });
                    meters.AddRange(page.EntityList);
                    total = page.PageCacheEntity.RecordCount;
                    // An empty page ends the loop even if RecordCount says more records exist.
                    // This stops an endless loop when the total is larger than the data returned.
                    if (page.EntityList.Count == 0)
                    {
                        break;
                    }
                }
                while (meters.Count < total);
                return meters;
            }
        }

        /// <summary>
        /// 同步水表（用水户）到 YHXX：口径按口径表换成口径值，已删除的删掉；info 为写入的户数
        /// </summary>
        public Status GetWaterMeterData_zalnorix()
        {
            return Sync("GetWaterMeterData_zalnorix", () =>
            {
                var api = new RevenueApi("zalnorix");
                // Maps each caliber table ID to its caliber value, leaving out deleted entries.
                // ToDictionary throws on a duplicate ID, and that ends the whole sync.
                Dictionary<int, int> calibers = api.Call<KouJingReault>(api.p.url_KoujingWHBList, new { }).EntityList.Where(k => !k.isDeleted).ToDictionary(k => k.ID, k => k.KouJing);
                int count = 0;
                // Meters with a blank GS are skipped, because GS is the key for every write and
                // delete below.
                foreach (WaterMeterData m in api.Meters().Where(m => !string.IsNullOrWhiteSpace(m.GS)))
                {
                    // A meter marked as deleted in the revenue system removes its YHXX row and is
                    // not counted.
                    if (m.isDeleted)
                    {
                        Execute("delete from YHXX where GS=@gs", P("@gs", m.GS));
                        continue;
                    }
                    int caliber;
                    // The caliber ID is swapped for its value when it is found in the map.
                    // Otherwise the raw KJ number is stored unchanged.
                    var parameters = new[]
                    {
                        P("@gs", m.GS), P("@bm", m.BM), P("@hm", m.HM), P("@mp", m.MP), P("@kj", calibers.TryGetValue(m.KJ, out caliber) ? caliber : m.KJ), P("@sblx", m.SBLX),
                        P("@lxdh", m.LXDH), P("@lxdh1", m.LXDH1), P("@lon", m.GpsLongitude), P("@lat", m.GpsLatitude), P("@rq", m.ChaoBiaoRQ), P("@zd", m.DangQianZhidu)
                    };
                    // Updates by GS first. Zero rows affected means this user is new.
                    if (Execute("update YHXX set BM=@bm,HM=@hm,MP=@mp,KJ=@kj,SBLX=@sblx,LXDH=@lxdh,LXDH1=@lxdh1,GPSLONGITUDE=@lon,GPSLATITUDE=@lat,CHAOBIAORQ=@rq,DANGQIANZHIDU=@zd where GS=@gs", parameters) == 0)
                    {
                        // The parameters are rebuilt with P so that the insert gets its own
                        // SqlParameter objects rather than the ones already attached to the update
                        // command.
                        Execute("insert into YHXX(GS,BM,HM,MP,KJ,SBLX,LXDH,LXDH1,GPSLONGITUDE,GPSLATITUDE,CHAOBIAORQ,DANGQIANZHIDU) values (@gs,@bm,@hm,@mp,@kj,@sblx,@lxdh,@lxdh1,@lon,@lat,@rq,@zd)",
                            parameters.Select(x => P(x.ParameterName, x.Value)).ToArray());
                    }
                    count++;
                }
                return count.ToString();
            });
        }

        /// <summary>
        /// YHXX 中各户的抄表数据，按户号和抄表时间写入或更新 WATERMETER_USE
        /// </summary>
        public Status GetWaterMeterUseData_zalnorix()
        {
            return Sync("GetWaterMeterUseData_zalnorix", () =>
            {
                // The GS list from YHXX decides which users' readings are requested. It is built
                // from a full scan of YHXX ordered by GS.
                List<string> gs = Query("select GS from YHXX order by GS").Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["GS"])).ToList();
                // With no users in YHXX, the method returns without creating a RevenueApi, so no
                // token is requested.
                if (gs.Count == 0)
                {
                    return "0";
                }
                var api = new RevenueApi("zalnorix");
                // All user numbers go in a single request, joined by commas.
                WaterMeterUseResult result = api.Call<WaterMeterUseResult>(api.p.url_ChaoBiaoSJLSBListByGSList, new { GSList = string.Join(",", gs) });
                foreach (WaterMeterUse u in result.EntityList)
                {
                    var parameters = new[]
                    {
                        P("@gs", u.ChaoBiaoHM), P("@sj", u.ChaobiaoSJ), P("@zd", u.Zhidu), P("@tx", u.TongxinSJ), P("@yl", u.Yali), P("@zt", u.YibiaoZT), P("@yc", u.YichangZT)
                    };
                    // A reading is identified by user number and read time. A repeat sync
                    // overwrites the value columns instead of adding duplicate rows.
                    if (Execute("update WATERMETER_USE set ZHIDU=@zd,TONGXINSJ=@tx,YALI=@yl,YIBIAOZT=@zt,YICHANGZT=@yc where GS=@gs and CHAOBIAOSJ=@sj", parameters) == 0)
                    {
                        Execute("insert into WATERMETER_USE(GS,CHAOBIAOSJ,ZHIDU,TONGXINSJ,YALI,YIBIAOZT,YICHANGZT) values (@gs,@sj,@zd,@tx,@yl,@zt,@yc)", parameters.Select(x => P(x.ParameterName, x.Value)).ToArray());
                    }
                }
                return result.EntityList.Count.ToString();
            });
        }

        /// <summary>
        /// 某年各户各月的销账水量和金额，替换 WATERMETER_MONTHUSE 中该年的
        /// </summary>
        public Status GetWaterMeterMonthUseData_zalnorix(string year)
        {
            // Only exactly four digits pass, so a two-digit or empty year fails before any request
            // is made.
            if (!Regex.IsMatch(year ?? "", @"^\d{4}$"))
            {
                return Failed("年份不正确");
            }
            return Sync("GetWaterMeterMonthUseData_zalnorix", () =>
            {
                var api = new RevenueApi("zalnorix");
                // Posted directly with the session headers, and the reply is deserialized into the
                // month-use type. Its State is then checked here rather than in Call.
                string reply = OuterApi.Post(api.p.url_FP_DZListByGS, JsonConvert.SerializeObject(new { year = year }), "application/json; charset=utf-8", api.headers);
                WaterMeterMonthUseResult result = JsonConvert.DeserializeObject<WaterMeterMonthUseResult>(reply);
                if (!result.State)
                {
                    throw new Exception("营收系统：" + result.MessageText);
                }
                // The delete runs only after the State check has passed, so a rejected reply
                // leaves that year's existing rows in place. The year is then refilled from the
                // reply alone.
                Execute("delete from WATERMETER_MONTHUSE where YEAR=@year", P("@year", year));
                foreach (WaterMeterMonthUse u in result.Data)
                {
                    // R1 from the reply is stored as the month.
                    Execute("insert into WATERMETER_MONTHUSE(YEAR,MONTH,GS,HM,MP,KJ,XZSL,XZJE,XZRQ) values (@year,@month,@gs,@hm,@mp,@kj,@sl,@je,@rq)",
                        P("@year", year), P("@month", u.R1), P("@gs", u.GS), P("@hm", u.HM), P("@mp", u.MP), P("@kj", u.KJ), P("@sl", u.XZSL), P("@je", u.XZJE), P("@rq", u.XZRQ));
                }
                return result.Data.Count.ToString();
            });
        }

        #endregion

        #region 微信推送

        /// <summary>
        /// 微信模板消息：发给 openIDs（逗号隔开）和户号 gsList（逗号隔开，经营收系统查出其微信号）的每个人。
        /// 全部发出时成功；info 为“发出数/人数”
        /// </summary>
        public Status SendWXTempleMsg_zalnorix(string gsList, string openIDs, string tuiSongContent, string type)
        {
            if (string.IsNullOrWhiteSpace(tuiSongContent))
            {
                return Failed("推送内容不能为空");
            }
            return Sync("SendWXTempleMsg_zalnorix", () =>
            {
                var api = new RevenueApi("zalnorix");
                // Open IDs from the argument are split on commas and trimmed. A null argument
                // gives an empty list.
                var receivers = (openIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToList();
                if (!string.IsNullOrWhiteSpace(gsList))
                {
                    // User numbers are turned into WeChat open IDs by the revenue system. Entries
                    // with no open ID are dropped.
                    receivers.AddRange(api.Call<WXOpenIDResult>(api.p.url_SBZK_KZBList, new { GSList = gsList }).EntityList
                        .Where(e => !string.IsNullOrWhiteSpace(e.WXOpenID)).Select(e => e.WXOpenID));
                }
                // Duplicates are removed, so a person given both by open ID and by user number
                // gets one message.
                receivers = receivers.Distinct().ToList();
                if (receivers.Count == 0)
                {
                    // Throws when neither source gives a receiver.
                    throw new Exception("没有接收人");
                }
                var failed = new List<string>();
                foreach (string openID in receivers)
                {
                    // Each message gets a new GUID in "N" format, which is 32 hex digits with no
                    // hyphens. The type string is used as both the title and the state in the
                    // payload.
                    var message = new SendWXData
                    {
                        XiaoXiID = Guid.NewGuid().ToString("N"), FaSongFS = "微信", JieShouZheID = openID, FaSongSJ = Now(), TuiSongBT = type,
                        TuiSongMS = tuiSongContent, TuiSongLX = type,
                        FaSongXML = JsonConvert.SerializeObject(new FaSongXML { Message = tuiSongContent, State = type, Remark = "" })
                    };
                    // Each send is tried even after an earlier one fails. Failures are collected
                    // together with the reply message.
                    RevenueBaseInfo sent = OuterApi.PostJson<RevenueBaseInfo>(api.p.url_SendWXTempleMsg, message, api.headers);
                    if (sent == null || !sent.State)
                    {
                        failed.Add(openID + (sent == null ? "" : "：" + sent.MessageText));
                    }
                }
                // One failed receiver makes the whole call throw, with every failure listed in the
                // message.
                if (failed.Count > 0)
                {
                    throw new Exception("发送失败 " + string.Join("；", failed));
                }
                // This point is reached only when every send succeeded, so both sides of the ratio
                // are the receiver count.
                return receivers.Count + "/" + receivers.Count;
            });
        }

        /// <summary>
        /// 把状态不正常（不为 1）的设备（tb_SensorData）推送给 openIDs；没有不正常的设备时不推送
        /// </summary>
        public Status SendMonitorData(string openIDs)
        {
            if (string.IsNullOrWhiteSpace(openIDs))
            {
                return Failed("接收人不能为空");
            }
            // Maps state codes to text. A code not in the map is shown as the raw code.
            var states = new Dictionary<string, string>
            {
                { "-1", "不能上传压力数据" }, { "0", "离线" }, { "2", "压力过低或者过高" }, { "3", "更换电池" }, { "4", "光线遮住" }, { "5", "探头被淹没" }, { "6", "超出量程" },
                { "7", "波位被遮住" }, { "8", "泵边堵塞" }, { "9", "通讯中断" }, { "10", "电压不足" }, { "101", "遥信变位" }, { "102", "遥信故障" }, { "103", "对点失败" }, { "104", "低功耗" }
            };
            DataTable dt;
            try
            {
                // Selects every sensor whose STATE is not '1'.
                dt = Query("select SENSORID, STATE from tb_SensorData where STATE <> '1' order by SENSORID");
            }
            catch (Exception ex)
            {
                // A query error is returned as Failed with the exception message.
                return Failed(ex.Message);
            }
            // With no sensors in an abnormal state, nothing is sent and the info is "0".
            if (dt.Rows.Count == 0)
            {
                return new Status { info = "0" };
            }
            // Builds one message listing every sensor as ID and state text, joined with full-width
            // semicolons. For example, two sensors in states 0 and 3 give "ID1：离线；ID2：更换电池".
            string content = string.Join("；", dt.Rows.Cast<DataRow>().Select(r =>
            {
                string state = DBTool.ToString(r["STATE"]), text;
                return DBTool.ToString(r["SENSORID"]) + "：" + (states.TryGetValue(state, out text) ? text : state);
            }));
            // An empty gsList means only the given open IDs receive the message.
            return SendWXTempleMsg_zalnorix("", openIDs, content, "设备状态");
        }

        #endregion

        #region zalnorix 监测接口

        /// <summary>
        /// 实时值（TAGNAME 为传感器ID，写给已有的传感器）和设备状态（MonitorData，写入 tb_SensorData）
        /// </summary>
        public Status SyncSensorRealTimeData_zalnorix()
        {
            return Sync("SyncSensorRealTimeData_zalnorix", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("zalnorix_scada");
                RealTimeValueResult_tz values = OuterApi.GetJson<RealTimeValueResult_tz>(p.url_GetSensorRealTimeData, p.headers);
                // A Code other than "0" counts as failure and stops the sync before anything is
                // written.
                if (values.Code != "0")
                {
                    throw new Exception(values.Message);
                }
                // Values that are not numbers are dropped. TAGNAME is used as the sensor ID.
                // Values are saved before the states are fetched, so a failed state request still
                // leaves the values written.
                string saved = SaveValues(new ScadaDbOper(), values.Data.Where(v => IsNumber(v.VALUE)).Select(v => new Reading { sensorID = v.TAGNAME, value = ToNumber(v.VALUE), time = ToDateTime(v.TIMESTAMP) }));
                List<MonitorData> states = OuterApi.GetJson<List<MonitorData>>(p.url_GetSensors, p.headers);
                // Entries with a blank sensorID are skipped, because sensorID is the key of
                // tb_SensorData.
                foreach (MonitorData s in states.Where(s => !string.IsNullOrWhiteSpace(s.sensorID)))
                {
                    // Upserts the state by SENSORID and stamps the current time. The insert calls
                    // Now() separately.
                    if (Execute("update tb_SensorData set STATE=@state, UPDATETIME=@time where SENSORID=@id", P("@state", s.state), P("@time", Now()), P("@id", s.sensorID)) == 0)
                    {
                        Execute("insert into tb_SensorData(SENSORID,STATE,UPDATETIME) values (@id,@state,@time)", P("@id", s.sensorID), P("@state", s.state), P("@time", Now()));
                    }
                }
                return saved;
            });
        }

        /// <summary>
        /// Turns each station row that has a GPRS number into up to three readings: instant flow,
        /// forward total and reverse total. Each reading has the sensor ID GPRSNo_name, such as
        /// "G01_瞬时流量". Values that are not numbers are left out. The sequence is lazy, so callers
        /// use ToList to run it once.
        /// </summary>
        private static IEnumerable<Reading> FlowMeterReadings(TableData table)
        {
            return table.Table.Where(t => !string.IsNullOrWhiteSpace(t.GPRSNo)).SelectMany(t => new[]
            {
                new KeyValuePair<string, string>("瞬时流量", t.InstantFlow), new KeyValuePair<string, string>("正向累计", t.TotalFlowF), new KeyValuePair<string, string>("反向累计", t.TotalFlowR)
            }.Where(v => IsNumber(v.Value)).Select(v => new Reading
            {
                stationNo = t.GPRSNo, stationName = t.StationName, stationType = "流量计", sensorID = t.GPRSNo + "_" + v.Key, sensorName = v.Key, sensorType = v.Key,
                value = ToNumber(v.Value), time = ToDateTime(t.DataTime)
            }));
        }

        /// <summary>
        /// 流量计的最新读数（站点为GPRS号）
        /// </summary>
        public Status SyncFlowMeterData_zalnorix()
        {
            return Sync("SyncFlowMeterData_zalnorix", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("zalnorix_scada");
                // Reads the current station table and saves one set of readings per station.
                return SaveReadings(new ScadaDbOper(), FlowMeterReadings(OuterApi.GetJson<TableData>(p.url_GetStations, p.headers)).ToList());
            });
        }

        /// <summary>
        /// 一台流量计一段时间的读数
        /// </summary>
        public Status SyncNewFlowMeterData_zalnorix(string stationNo, string startTime, string endTime)
        {
            DateTime start, end;
            // Rejects a blank station number, dates that cannot be parsed, or an end time earlier
            // than the start. Start and end may be equal.
            if (string.IsNullOrWhiteSpace(stationNo) || !DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                return Failed("流量计编号或起止时间不正确");
            }
            return Sync("SyncNewFlowMeterData_zalnorix", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("zalnorix_scada");
                // The station number and both times are URL-escaped. The times are sent as
                // yyyy-MM-dd HH:mm:ss.
                TableData table = OuterApi.GetJson<TableData>(p.url_GetHistroyData + "?stationNo=" + Uri.EscapeDataString(stationNo)
                    + "&startTime=" + Uri.EscapeDataString(start.ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=" + Uri.EscapeDataString(end.ToString("yyyy-MM-dd HH:mm:ss")), p.headers);
                // The readings are filtered again on the client side to this station and to the
                // inclusive time range, whatever the service returns.
                return SaveReadings(new ScadaDbOper(), FlowMeterReadings(table).Where(r => r.stationNo == stationNo && r.time >= start && r.time <= end).ToList());
            });
        }

        #endregion

        #region 用户与用水数据

        /// <summary>
        /// 某年的用水表（没有则建），列与 003 的用水量查询读的相同
        /// </summary>
        private static string WaterUseTable(int year)
        {
            // The table name is the configured prefix, or "YS" when none is set, followed by the
            // year. The name is placed directly into the SQL text.
            string table = (ConfigurationManager.AppSettings["WaterUseTablePrefix"] ?? "YS") + year;
            string err;
            // Runs on every write, so the first record of a new year creates that year's table.
            if (!DataBaseHelper.ExistTable(table, out err))
            {
                Execute("CREATE TABLE " + table + "(ID int IDENTITY(1,1) NOT NULL, USERID nvarchar(50), USERNAME nvarchar(100), READDATE datetime, WATERVOLUME float, READER nvarchar(50), STARTMARK float, ENDMARK float)");
            }
            return table;
        }

        /// <summary>
        /// 写一条用水记录（同一户同一抄表时间的替换）
        /// </summary>
        private static void SaveWaterUse(string userID, string userName, DateTime readDate, double volume, string reader, double startMark, double endMark)
        {
            // The table is chosen by the year of the read date.
            string table = WaterUseTable(readDate.Year);
            // Delete-then-insert on user and read time formatted to the second makes a repeat
            // write replace the earlier record.
            Execute("delete from " + table + " where USERID=@user and READDATE=@date", P("@user", userID), P("@date", readDate.ToString("yyyy-MM-dd HH:mm:ss")));
            Execute("insert into " + table + "(USERID,USERNAME,READDATE,WATERVOLUME,READER,STARTMARK,ENDMARK) values (@user,@name,@date,@volume,@reader,@start,@end)",
                P("@user", userID), P("@name", userName), P("@date", readDate.ToString("yyyy-MM-dd HH:mm:ss")), P("@volume", volume), P("@reader", reader), P("@start", startMark), P("@end", endMark));
        }

        /// <summary>
        /// 营收系统的用水户写入主库的辅助表（按户号 GS 写入或更新表中有的列）
        /// </summary>
        public Status GetUserInfo(string auxTableName)
        {
            // The table name is checked before it is put into any SQL text, because it cannot be
            // passed as a parameter.
            if (!IsSafeName(auxTableName))
            {
                return Failed("辅助表名无效");
            }
            string err;
            // Only columns that really exist in the auxiliary table are written. A read error or
            // an empty column set means the table is treated as missing.
            HashSet<string> columns = DataBaseHelper.GetTableColumnNames(auxTableName, out err);
            if (!string.IsNullOrEmpty(err) || columns == null || columns.Count == 0)
            {
                return Failed("辅助表不存在：" + auxTableName);
            }
            // GS is required, because it is the key for both update and insert. Case is ignored.
            if (!columns.Contains("GS", StringComparer.OrdinalIgnoreCase))
            {
                return Failed("辅助表没有户号（GS）列");
            }
            return Sync("GetUserInfo", () =>
            {
                // Uses the "torrotia" source, not "zalnorix", so the token and URLs come from that
                // configuration.
                var api = new RevenueApi("torrotia");
                int count = 0;
                foreach (WaterMeterData m in api.Meters().Where(m => !m.isDeleted && !string.IsNullOrWhiteSpace(m.GS)))
                {
                    // Keeps only the fixed fields whose column exists, matched without regard to
                    // case. For example, a table with only GS and HM gets just HM written.
                    var values = new Dictionary<string, object>
                    {
                        { "HM", m.HM }, { "MP", m.MP }, { "BM", m.BM }, { "KJ", m.KJ }, { "SBLX", m.SBLX }, { "LXDH", m.LXDH }, { "GPSLONGITUDE", m.GpsLongitude }, { "GPSLATITUDE", m.GpsLatitude }
                    }.Where(v => columns.Contains(v.Key, StringComparer.OrdinalIgnoreCase)).ToList();
                    // A factory is used so that each Execute gets new parameter objects. @GS is
                    // always added at the end.
                    Func<System.Data.SqlClient.SqlParameter[]> parameters = () => values.Select(v => P("@" + v.Key, v.Value)).Concat(new[] { P("@GS", m.GS) }).ToArray();
                    // When no columns match, the update is skipped and only a GS row is inserted.
                    if (values.Count == 0 || Execute("update " + auxTableName + " set " + string.Join(",", values.Select(v => v.Key + "=@" + v.Key)) + " where GS=@GS", parameters()) == 0)
                    {
                        Execute("insert into " + auxTableName + "(GS" + string.Concat(values.Select(v => "," + v.Key)) + ") values (@GS" + string.Concat(values.Select(v => ",@" + v.Key)) + ")", parameters());
                    }
                    count++;
                }
                return count.ToString();
            });
        }

        /// <summary>
        /// 某天的抄表数据写入按年的用水表：起码为该户上一次的止码，用水量为止码减起码
        /// </summary>
        public Status GetWaterUseData(string date)
        {
            DateTime day;
            if (!DateTime.TryParse(date, out day))
            {
                return Failed("日期不正确");
            }
            return Sync("GetWaterUseData", () =>
            {
                var api = new RevenueApi("torrotia");
                WaterMeterUseResult result = api.Call<WaterMeterUseResult>(api.p.url_ChaoBiaoSJLSBListByGSList, new { date = day.ToString("yyyy-MM-dd") });
                // Readings are sorted by read time, so an earlier reading of the same user on this
                // day is saved first and becomes the start mark of the next one.
                foreach (WaterMeterUse u in result.EntityList.OrderBy(u => ToDateTime(u.ChaobiaoSJ)))
                {
                    DateTime readDate = ToDateTime(u.ChaobiaoSJ);
                    string table = WaterUseTable(readDate.Year);
                    // The start mark is the latest end mark stored before this read time, searched
                    // only in the same year's table.
                    DataTable last = Query("select ENDMARK from " + table + " where USERID=@user and READDATE<@date order by READDATE desc", P("@user", u.ChaoBiaoHM), P("@date", readDate.ToString("yyyy-MM-dd HH:mm:ss")));
                    // With no earlier record, the start mark is 0 and the volume equals the full
                    // meter reading.
                    double start = last.Rows.Count == 0 ? 0 : DBTool.ToDouble(last.Rows[0]["ENDMARK"]);
                    DataTable user = Query("select HM from YHXX where GS=@gs", P("@gs", u.ChaoBiaoHM));
                    // Volume is the end mark minus the start mark, rounded to 3 places. For
                    // example, 123.75 − 120.5 gives 3.25. The user name comes from YHXX, or is
                    // empty when that user is not there.
                    SaveWaterUse(u.ChaoBiaoHM, user.Rows.Count == 0 ? "" : DBTool.ToString(user.Rows[0]["HM"]), readDate, Math.Round(u.Zhidu - start, 3), "", start, u.Zhidu);
                }
                return result.EntityList.Count.ToString();
            });
        }

        /// <summary>
        /// 登录后按用户名查用水户，写入 YHXX（户号为 userNumber）
        /// </summary>
        public Status GetWaterUserData_normeno(string name)
        {
            return Sync("GetWaterUserData_normeno", () =>
            {
                LoginInfo p = OuterApi.Config<LoginInfo>("normeno");
                // Logs in on every call and sends the returned value as the Cookie header. The
                // name is escaped, and null is sent as an empty name.
                userData users = OuterApi.GetJson<userData>(p.url + "?name=" + Uri.EscapeDataString(name ?? ""), new Dictionary<string, string> { { "Cookie", Login(p) } });
                // success is compared as the string "true". Any other value throws with the
                // service message.
                if (users.success != "true")
                {
                    throw new Exception(users.message);
                }
                // Rows with a blank userNumber are skipped, because it becomes GS.
                foreach (data u in users.data.Where(u => !string.IsNullOrWhiteSpace(u.userNumber)))
                {
                    var parameters = new[] { P("@gs", u.userNumber), P("@hm", u.userName), P("@mp", u.userAddress), P("@bm", u.meterCode), P("@sblx", u.meterType) };
                    if (Execute("update YHXX set HM=@hm, MP=@mp, BM=@bm, SBLX=@sblx where GS=@gs", parameters) == 0)
                    {
                        Execute("insert into YHXX(GS,HM,MP,BM,SBLX) values (@gs,@hm,@mp,@bm,@sblx)", parameters.Select(x => P(x.ParameterName, x.Value)).ToArray());
                    }
                }
                // The count covers every returned row, including those skipped for a blank
                // userNumber.
                return users.data.Count.ToString();
            });
        }

        /// <summary>
        /// 登录后查某用户某年某月的用水（root 数组，每项 userNumber、userName、readDate、waterVolume、reader、startMark、endMark），写入按年的用水表
        /// </summary>
        public Status GetWaterUseData_normeno(string name, string year, string month)
        {
            int y, m;
            // The year must be between 1900 and 9999 and the month between 1 and 12. Both must be
            // integers.
            if (!int.TryParse(year, out y) || y < 1900 || y > 9999 || !int.TryParse(month, out m) || m < 1 || m > 12)
            {
                return Failed("年份或月份不正确");
            }
            return Sync("GetWaterUseData_normeno", () =>
            {
                LoginInfo p = OuterApi.Config<LoginInfo>("normeno");
                SensorRealDataItem data = OuterApi.GetJson<SensorRealDataItem>(p.urlData + "?name=" + Uri.EscapeDataString(name ?? "") + "&year=" + y + "&month=" + m,
                    new Dictionary<string, string> { { "Cookie", Login(p) } });
                // Each row in root is read by field name. Its read date decides which year table
                // it goes to.
                foreach (JToken row in data.root)
                {
                    SaveWaterUse((string)row["userNumber"], (string)row["userName"], ToDateTime((string)row["readDate"]), ToNumber((string)row["waterVolume"]),
                        (string)row["reader"], ToNumber((string)row["startMark"]), ToNumber((string)row["endMark"]));
                }
                return data.root.Count.ToString();
            });
        }

        #endregion

        #region 汇中水表

        /// <summary>
        /// Makes one reading for each of the five values that is a number. Each has the sensor ID
        /// meterCode_name and the collect time as its timestamp.
        /// </summary>
        private static IEnumerable<Reading> HZReadings(string meterCode, string userName, string collectTime, string flowSpeed, string cumFlow, string zCumFlow, string fCumFlow, string press)
        {
            var values = new Dictionary<string, string> { { "瞬时流量", flowSpeed }, { "累计流量", cumFlow }, { "正累积流量", zCumFlow }, { "反累积流量", fCumFlow }, { "压力", press } };
            return values.Where(v => IsNumber(v.Value)).Select(v => new Reading
            {
                stationNo = meterCode, stationName = userName, stationType = "户表", sensorID = meterCode + "_" + v.Key, sensorName = v.Key, sensorType = v.Key,
                value = ToNumber(v.Value), time = ToDateTime(collectTime)
            });
        }

        /// <summary>
        /// 汇中水表：全部水表作为站点（类型“户表”），写入采集时间在起止时间内的实时数据
        /// </summary>
        public Status SyncHZData_selvelia(string startTime, string endTime)
        {
            DateTime start, end;
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                return Failed("起止时间不正确");
            }
            return Sync("SyncHZData_selvelia", () =>
            {
                var helper = new WebServiceHelper();
                HZ_MeterInfo_Result meters = HZMeters(helper);
                var db = new ScadaDbOper();
                // Every meter is saved as a station, including meters with a blank code, before
                // any readings are fetched.
                SaveStations(db, meters.data.Select(m => new StationData { no = m.meterCode, name = m.userName, type = "户表", address = m.userAddress }));
                var readings = new List<Reading>();
                foreach (HZ_MeterInfo meter in meters.data.Where(m => !string.IsNullOrWhiteSpace(m.meterCode)))
                {
                    HZ_MeterRealTimeValue_Result real = helper.GetRealTimeData_HZ(meter.meterCode);
                    // A meter whose real-time reply is missing or not successful is skipped
                    // without stopping the others.
                    if (real != null && real.success == "true")
                    {
                        // Only data whose collect time lies within the inclusive start and end is
                        // kept.
                        readings.AddRange(real.data.Where(v => ToDateTime(v.collectTime) >= start && ToDateTime(v.collectTime) <= end)
                            .SelectMany(v => HZReadings(meter.meterCode, meter.userName, v.collectTime, v.flowSpeed, v.cumFlow, v.zCumFlow, v.fCumFlow, v.press)));
                    }
                }
                // Info has the form meter count, a slash, then what SaveReadings returns.
                return meters.data.Count + "/" + SaveReadings(db, readings);
            });
        }

        /// <summary>
        /// 汇中水表的全部水表，没有回复或不成功时抛出异常
        /// </summary>
        private static HZ_MeterInfo_Result HZMeters(WebServiceHelper helper)
        {
            // Used by both HZ syncs so they handle a failed meter list in the same way.
            HZ_MeterInfo_Result meters = helper.GetUserData_HZ();
            if (meters == null || meters.success != "true")
            {
                throw new Exception(meters == null ? "水表服务没有回复" : meters.message);
            }
            return meters;
        }

        /// <summary>
        /// 汇中水表：各表一段时间的历史数据（每表按页取完），表作为站点（类型“户表”）
        /// </summary>
        public Status SyncHZDataFromHis_selvelia(string startTime, string endTime)
        {
            DateTime start, end;
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                return Failed("起止时间不正确");
            }
            return Sync("SyncHZDataFromHis_selvelia", () =>
            {
                var helper = new WebServiceHelper();
                var readings = new List<Reading>();
                const int pageSize = 100;
                foreach (HZ_MeterInfo meter in HZMeters(helper).data.Where(m => !string.IsNullOrWhiteSpace(m.meterCode)))
                {
                    // Requests pages of 100 for each meter until the last page.
                    for (int page = 1; ; page++)
                    {
                        HZ_MeterHistoryValue_Result his = helper.GetHistoryData_HZ(meter.meterCode, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), page.ToString(), pageSize.ToString());
                        if (his == null || his.success != "true")
                        {
                            // One failed page throws and ends the whole sync. The readings
                            // collected so far are not saved, because saving happens only at the
                            // end.
                            throw new Exception("水表" + meter.meterCode + "：" + (his == null ? "没有回复" : his.message));
                        }
                        readings.AddRange(his.data.SelectMany(v => HZReadings(meter.meterCode, meter.userName, v.collectTime, v.flowSpeed, v.cumFlow, v.zCumFlow, v.fCumFlow, v.press)));
                        // Stops on a short page or once the pages cover the total. For example, a
                        // total of 250 gives pages of 100, 100 and 50, and the third page ends the
                        // loop.
                        if (his.data.Count < pageSize || page * pageSize >= DBTool.ToInt(his.total))
                        {
                            break;
                        }
                    }
                }
                // All meters' readings are saved together in one call.
                return SaveReadings(new ScadaDbOper(), readings);
            });
        }

        #endregion
    }
}
