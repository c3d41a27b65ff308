/*
 * Every analysis here follows the same path: look up the map service with SvrTool, fill in one of
 * the GIS server's operation objects, send it with a GisSeverClient set up from the map's data
 * source, and split the UTF-8 reply on '#' into groups of "layer:oid,oid|...". Some callers return
 * the groups as raw strings. Others send each group through Features to get map features, or write
 * the groups to an .xls with NPOI. The water analysis (_AccidentSearch) is kept in the static
 * Accidents store under its guid until _AccReport reads it or the scheduled delete job removes it.
 * Sent results go into the PIPEACCIDENT_RESULT table and are read back by time range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.PipeAccident;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 323's pipe accident plug-in (the "PipeAccident" group of the services' Assembly.xml), which no part holds: the
    /// valves to close for a broken pipe, found by the GIS server's closed-valve analysis (GVP_IncidentOper.IncidentOperNew,
    /// with 262's PwAccidentOpr) round the point clicked, as its reply's '#'-separated groups of "layer:oid,oid|...".
    /// The users of the devices cut off and their records (GVP_QueryOper.QueryByOIDSX, QueryExportSX), as 030's GP service
    /// asks them. The analysis with its features (accident: each group's features as the map plug-in finds them by OID),
    /// kept by its guid for an hour (262's DeleteTemp and Accidentdelete) for the report of it (accidentreport); the gas
    /// analysis (GVP_IncidentOper.MidPressOperEx with 262's PwMidPressOpr, its twelve groups as 048's MidPressOperEx
    /// names them); and the results sent for the pressure office (PIPEACCIDENT_RESULT), which it reads back by time.
    /// </summary>
    public class PipeAccident : IPipeAccidentFactory
    {
        /// <summary>
        /// MemberwiseClone makes a shallow copy. The class has no instance fields, and the
        /// Accidents store is static, so every clone shares the same stored accidents.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Runs the plain water analysis: no valves forced open or closed, IsOpenFlg 0 and no
        /// barrier.
        /// </summary>
        public AccidentResultNew _AccidentSearchNew(PipeAccientInfo info)
        {
            return _AccidentSearchSX(info, "", "", 0, "");
        }

        /// <summary>
        /// Returns a failed AccidentResultNew with a message when the point or the analysis is bad.
        /// Throws a FaultException only when the map service does not exist.
        /// </summary>
        public AccidentResultNew _AccidentSearchSX(PipeAccientInfo info, string openValves, string closeValves, int IsOpenFlg, string barrier)
        {
            MapInfo map = SvrTool.GetMapInfo(info.mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            MapPoint point;
            double distance;
            // GetQueryPoint fails unless the query geometry is a single point with a tolerance
            // greater than zero.
            if (!info.GeomCon.GetQueryPoint(out point, out distance))
            {
                return new AccidentResultNew("爆管点须是一个点，且容差大于0");
            }
            PwAccidentOpr operation = new PwAccidentOpr();
            operation.opName = "GVP_IncidentOper.IncidentOperNew";
            operation.mapName = map.LayersInfo.MapDataSource.Aux2;
            operation.pntDot.x = point.X;
            operation.pntDot.y = point.Y;
            // The search box is a square of side 2×distance centred on the point. For example,
            // point (100, 200) with distance 5 gives xmin 95, ymin 195, xmax 105, ymax 205.
            operation.dRect.xmin = point.X - distance;
            operation.dRect.ymin = point.Y - distance;
            operation.dRect.xmax = point.X + distance;
            operation.dRect.ymax = point.Y + distance;
            int[] layerIds = info.LayerCon.GetLayerIDs(map.LayersInfo);
            // A null layer list is sent as "", and ids 3 and 7 are sent as "3,7".
            operation.LayerIDs = layerIds == null ? "" : string.Join(",", layerIds);
            // The server expects the exact-search flag as the text "1" or "0", not as a bool.
            operation.IsExact = info.IsExactAcc ? "1" : "0";
            operation.strExtPara = info.valveNods ?? "";
            operation.strOpenValves = openValves;
            operation.strClosedValves = closeValves;
            operation.IsOpenFlg = IsOpenFlg;
            operation.Barrier = barrier;

            GisSeverClient client = new GisSeverClient();
            // The data source's DSN and its Aux1 field, parsed as an integer, set up the client. A
            // non-numeric Aux1 makes int.Parse throw a FormatException. Aux2 is the map name given
            // to the operation.
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo reply = client.SendRequest(operation);
            // An ErrFlag other than 1 counts as failure, and the server's ErrDisc text becomes the
            // message.
            if (reply.ErrFlag != 1)
            {
                return new AccidentResultNew(reply.ErrDisc);
            }
            // The broken pipe, the valves to close, the users and pipes cut off, the region, the loading points, the
            // sources cut off, the failed valves passed, the valves to open, the assisting valves, the valves already closed.
            string[] groups = System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length).Split('#');
            // At least 11 groups are needed because indexes up to 10 are read below. An empty
            // first group (no broken pipe found) is reported with the nearby-pipe message. Any
            // groups after index 10 are ignored.
            if (groups.Length < 11 || groups[0] == "")
            {
                return new AccidentResultNew("爆管点附近没有管段");
            }
            AccidentResultNew result = new AccidentResultNew();
            result.IdentifyResult = groups[0];
            result.ValveResult = groups[1];
            result.UserResult = groups[2];
            result.LineResult = groups[3];
            result.CenterResult = groups[5];
            result.SourceResult = groups[6];
            result.UnValveResult = groups[7];
            result.OffValveResult = groups[8];
            result.auxValveResult = groups[9];
            result.ClosedValveResult = groups[10];
            result.IsSuccess = true;
            // Each analysis gets a new guid. _AccidentSearch uses it as the key in the Accidents
            // store.
            result.guid = Guid.NewGuid().ToString();
            return result;
        }

        /// <summary>The accidents analysed by accident, by their guid, until their report (accidentreport); each is dropped after an hour.</summary>
        private static readonly DeleteTemp Accidents = new DeleteTemp();

        /// <summary>
        /// Builds on _AccidentSearchNew, then turns eight of its string groups into features. The
        /// closed-valve and assisting-valve groups are not carried into the AccidentResult.
        /// </summary>
        public AccidentResult _AccidentSearch(PipeAccientInfo info)
        {
            AccidentResultNew found = _AccidentSearchNew(info);
            if (!found.IsSuccess)
            {
                return new AccidentResult(found.ErrorMsg);
            }
            // The map has already been found by _AccidentSearchNew, which would have thrown if the
            // service did not exist.
            MapInfo map = SvrTool.GetMapInfo(info.mapServerName);
            AccidentResult result = new AccidentResult();
            result.IdentifyResult = Features(info.mapServerName, map, found.IdentifyResult);
            result.ValveResult = Features(info.mapServerName, map, found.ValveResult);
            result.OffValveResult = Features(info.mapServerName, map, found.OffValveResult);
            result.UserResult = Features(info.mapServerName, map, found.UserResult);
            result.LineResult = Features(info.mapServerName, map, found.LineResult);
            result.SourceResult = Features(info.mapServerName, map, found.SourceResult);
            result.CenterResult = Features(info.mapServerName, map, found.CenterResult);
            result.UnValveResult = Features(info.mapServerName, map, found.UnValveResult);
            result.guid = found.guid;
            // The dictionary is locked here and in _AccReport because requests may run at the same
            // time. The indexer overwrites any entry with the same guid.
            lock (Accidents)
            {
                Accidents.dic[result.guid] = result;
            }
            // Schedules a one-time job an hour from now. Its parameter is a new DeleteTemp that
            // points at the same dictionary, so the job can remove this guid from the shared
            // store.
            Accidentdelete drop = new Accidentdelete(new ScheduleExecutionOnce(DateTime.Now.AddHours(1)));
            drop.JobParam = new DeleteTemp { dic = Accidents.dic, guid = result.guid };
            new TaskCenter().StartTask(drop);
            return result;
        }

        /// <summary>The features of a group "layer:oid,oid|layer:oid" (the layer by name or id), as the map plug-in finds them, in one result.</summary>
        private static FindResult Features(string mapServerName, MapInfo map, string group)
        {
            // An empty or null group gives an empty FindResult with zero features.
            FindResult result = new FindResult();
            List<Feature> features = new List<Feature>();
            // Empty pieces between '|' separators are skipped. For example, "Valve:1,2|Pipe:5"
            // makes two pieces and two queries.
            foreach (string part in (group ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] layerAndOids = part.Split(':');
                // The layer's name or id must match the text before ':' exactly.
                FeatureLayer layer = map.LayersInfo.Layers.Find(l => l.FeatureName == layerAndOids[0] || l.ID == layerAndOids[0]);
                // A piece whose layer is unknown, or which has no ':' part with OIDs, is skipped
                // silently.
                if (layer == null || layerAndOids.Length < 2)
                {
                    continue;
                }
                // The OIDs go to the map plug-in as the comma-separated text they arrived in.
                FindResult found = new Map()._MapQueryLayerByOIDList(mapServerName, layer.ID, layerAndOids[1], true, true, "*");
                // The first query result is kept as the result object, along with its other
                // fields, for as long as no features have been gathered. If the first layer
                // returns nothing, the next layer's result replaces it.
                if (features.Count == 0)
                {
                    result = found;
                }
                features.AddRange(found.Features ?? new Feature[0]);
            }
            // Features from all layers are merged. For the example above, if each OID is found,
            // Features holds 3 items and totalRcdNum is 3.
            result.Features = features.ToArray();
            result.totalRcdNum = features.Count;
            return result;
        }

        /// <summary>
        /// Returns the gas analysis groups as raw strings. Groups 10 and 11 (the failed valves and
        /// regulators) are not copied, and group 5 becomes a polygon.
        /// </summary>
        public AccidentForGasResultHF _AccidentSearchForGas(PipeGasAccInfo info)
        {
            MapInfo map;
            string[] groups;
            // A non-null string means the analysis failed. map and groups should only be used when
            // it returns null.
            string error = MidPress(info, out map, out groups);
            if (error != null)
            {
                return new AccidentForGasResultHF(error);
            }
            AccidentForGasResultHF result = new AccidentForGasResultHF();
            result.IdentifyResult = groups[0];
            result.ValveResult = groups[1];
            result.AuxValveResult = groups[2];
            result.StattionResult = groups[3];
            result.AuxStattionResult = groups[4];
            result.AreaPolygon = Region(groups[5]);
            result.OffStattionResult = groups[6];
            result.OffUserResult = groups[7];
            result.OffBigUserResult = groups[8];
            result.OffLineResult = groups[9];
            result.guid = Guid.NewGuid().ToString();
            // The export is built only when bIsExport is exactly 1. The same flag is also passed
            // to the GIS server in MidPress.
            if (info.bIsExport == 1)
            {
                result.ExportXlsUrl = ExportGroups(groups);
            }
            return result;
        }

        /// <summary>
        /// Same as _AccidentSearchForGas, but each group is first turned into map features through
        /// Features, so one call makes up to nine map-plug-in lookups.
        /// </summary>
        public AccidentForGasResult _AccidentSearchForGas2(PipeGasAccInfo info)
        {
            MapInfo map;
            string[] groups;
            string error = MidPress(info, out map, out groups);
            if (error != null)
            {
                return new AccidentForGasResult(error);
            }
            AccidentForGasResult result = new AccidentForGasResult();
            result.IdentifyResult = Features(info.mapServerName, map, groups[0]);
            result.ValveResult = Features(info.mapServerName, map, groups[1]);
            result.AuxValveResult = Features(info.mapServerName, map, groups[2]);
            result.StattionResult = Features(info.mapServerName, map, groups[3]);
            result.AuxStattionResult = Features(info.mapServerName, map, groups[4]);
            result.AreaPolygon = Region(groups[5]);
            result.OffStattionResult = Features(info.mapServerName, map, groups[6]);
            result.OffUserResult = Features(info.mapServerName, map, groups[7]);
            result.OffBigUserResult = Features(info.mapServerName, map, groups[8]);
            result.OffLineResult = Features(info.mapServerName, map, groups[9]);
            result.guid = Guid.NewGuid().ToString();
            if (info.bIsExport == 1)
            {
                result.ExportXlsUrl = ExportGroups(groups);
            }
            return result;
        }

        /// <summary>
        /// The gas closed-valve analysis round the point clicked (GVP_IncidentOper.MidPressOperEx): its twelve groups (the broken
        /// pipe, the valves, assisting valves, regulators and assisting regulators to close, the region, the regulators, the
        /// domestic and commercial users and the pipes cut off, the failed valves and regulators), or the error.
        /// </summary>
        private static string MidPress(PipeGasAccInfo info, out MapInfo map, out string[] groups)
        {
            // groups stays null on every early return, so callers must check the returned error
            // before reading it.
            groups = null;
            map = SvrTool.GetMapInfo(info.mapServerName);
            if (map == null)
            {
                // A missing map service throws instead of returning an error string, just as in
                // _AccidentSearchSX.
                throw new FaultException("服务不存在");
            }
            MapPoint point;
            double distance;
            if (!info.GeomCon.GetQueryPoint(out point, out distance))
            {
                return "爆管点须是一个点，且容差大于0";
            }
            PwMidPressOpr operation = new PwMidPressOpr();
            operation.opName = "GVP_IncidentOper.MidPressOperEx";
            operation.mapName = map.LayersInfo.MapDataSource.Aux2;
            operation.pntDot.x = point.X;
            operation.pntDot.y = point.Y;
            // Builds the same square search box as the water analysis: the point ± distance on
            // each axis.
            operation.dRect.xmin = point.X - distance;
            operation.dRect.ymin = point.Y - distance;
            operation.dRect.xmax = point.X + distance;
            operation.dRect.ymax = point.Y + distance;
            int[] layerIds = info.LayerCon.GetLayerIDs(map.LayersInfo);
            operation.LayerIDs = layerIds == null ? "" : string.Join(",", layerIds);
            operation.strExtPara = info.valveNods ?? "";
            operation.bIsExport = info.bIsExport;
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo reply = client.SendRequest(operation);
            if (reply.ErrFlag != 1)
            {
                return reply.ErrDisc;
            }
            // groups is assigned before it is checked, so a wrong group count still leaves the
            // split array in the out parameter.
            groups = System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length).Split('#');
            // Exactly 12 groups are required here, whereas the water analysis accepts 11 or more.
            // With any other count, or an empty first group, the nearby-pipe message is returned.
            if (groups.Length != 12 || groups[0] == "")
            {
                return "爆管点附近没有管段";
            }
            return null;
        }

        /// <summary>The region of "&lt;xyPoints&gt;x,y,x,y...&lt;/xyPoints&gt;" as one ring; none when it is empty.</summary>
        private static Polygon Region(string xyPoints)
        {
            // The wrapping tags are removed and the text is split on ','. Empty entries are
            // dropped, so a trailing comma is harmless.
            string[] values = xyPoints.Replace("<xyPoints>", "").Replace("</xyPoints>", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than two numbers cannot make even one point, so the region is null.
            if (values.Length < 2)
            {
                return null;
            }
            Polygon region = new Polygon();
            PointCollection ring = new PointCollection();
            // Numbers are read in x,y pairs, and a trailing odd value is ignored.
            // "<xyPoints>1,2,3,4,5,6</xyPoints>" gives the ring (1,2), (3,4), (5,6).
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                // InvariantCulture makes "." the decimal point whatever the server's culture is. A
                // value that is not a number makes double.Parse throw.
                ring.Add(new MapPoint(double.Parse(values[i], System.Globalization.CultureInfo.InvariantCulture), double.Parse(values[i + 1], System.Globalization.CultureInfo.InvariantCulture)));
            }
            // The ring is used exactly as the points arrive, with no closing point added.
            region.Rings.Add(ring);
            return region;
        }

        /// <summary>The gas analysis's groups as an .xls (a row a feature: its group's name, its layer and OID) under OutFiles/DownLoadFiles, and its address.</summary>
        private static string ExportGroups(string[] groups)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("燃气爆管分析");
            IRow header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("类别");
            header.CreateCell(1).SetCellValue("图层");
            header.CreateCell(2).SetCellValue("OID");
            // Row 0 is the header. The counter is incremented before each use, so the first data
            // row is row 1.
            int row = 0;
            for (int g = 0; g < groups.Length; g++)
            {
                // Group 5 holds the region's coordinates, not "layer:oid" pieces, so it is left
                // out of the sheet.
                if (g == 5)
                {
                    continue;
                }
                foreach (string part in groups[g].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] layerAndOids = part.Split(':');
                    // A piece with no ':' adds no rows. Otherwise each OID gets its own row. For
                    // example, "Valve:7,8" in group 1 adds two rows with the same category and
                    // layer.
                    foreach (string oid in layerAndOids.Length < 2 ? new string[0] : layerAndOids[1].Split(','))
                    {
                        IRow line = sheet.CreateRow(++row);
                        // The category column is the name CivFeatureMetaType gives for the group's
                        // index g.
                        line.CreateCell(0).SetCellValue(global::CityServer.DataTypes.CivFeatureMetaType.GetMidPressOperMetaTypeName(g));
                        line.CreateCell(1).SetCellValue(layerAndOids[0]);
                        line.CreateCell(2).SetCellValue(oid);
                    }
                }
            }
            // The millisecond timestamp keeps files from different exports apart. The directory
            // path and the name are joined by plain concatenation, not Path.Combine.
            string name = "燃气爆管分析 - " + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xls";
            Directory.CreateDirectory(EnvironmentTool.OutFilesDownloadPath);
            using (FileStream file = File.Create(EnvironmentTool.OutFilesDownloadPath + name))
            {
                book.Write(file);
            }
            // The returned address is a web path under /BufFile, not the file's path on disk.
            return "/BufFile/OutFiles/DownLoadFiles/" + name;
        }

        /// <summary>
        /// The report of an accident analysed (its guid): the analysis as JSON, with the time, the user, the points and the other
        /// information given; an accident not analysed, or dropped after its hour, is reported unsuccessful.
        /// </summary>
        public AccReportResult _AccReport(string mapServerName, string guid, string datetime, string userid, string point, string addiinfo, string type, ExportEnum f)
        {
            // A report is always returned, and it carries the caller's fields whether or not the
            // accident is found.
            everyAccReRusult report = new everyAccReRusult();
            report.Guid = guid;
            report.Datetime = datetime;
            report.Userid = userid;
            report.Point = point;
            report.Additionalinformation = addiinfo;
            AccidentResult found = null;
            lock (Accidents)
            {
                // A null guid is checked first because a Dictionary throws on a null key.
                if (guid != null && Accidents.dic.ContainsKey(guid))
                {
                    found = Accidents.dic[guid];
                }
            }
            if (found == null)
            {
                report.Success = "false";
                report.Message = "爆管结果" + guid + "不存在或已过期";
            }
            else
            {
                report.Success = "true";
                report.Message = "";
                // Serialises the AccidentResult stored by _AccidentSearch, features included.
                report.Json = Tools.ToJsJson(found);
            }
            AccReportResult result = new AccReportResult();
            // The result always holds exactly one report.
            result.accreportresult.Add(report);
            return result;
        }

        /// <summary>A result sent for the pressure office (sendStr: an AccResult as JSON, sendText: its task's description), kept with the time it came.</summary>
        public Rnt _SendAccidentResult(string mapServerName, string sendStr, string sendText)
        {
            Rnt rnt = new Rnt();
            AccResult sent;
            try
            {
                // Json.NET returns null for an empty string, so a null or empty sendStr is caught
                // by the null check below rather than by this catch.
                sent = Newtonsoft.Json.JsonConvert.DeserializeObject<AccResult>(sendStr ?? "");
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                rnt.Msg = "爆管结果格式不对：" + ex.Message;
                return rnt;
            }
            if (sent == null)
            {
                rnt.Msg = "没有爆管结果";
                return rnt;
            }
            string error;
            // The raw sendStr is stored, not a re-serialised copy, so _queryAccidentResult reads
            // back exactly what was sent. SENDTIME is the server's local time when the row is
            // inserted.
            int added = global::Robot.DatabaseHelper.Instance.ExecuteNonQuery("INSERT INTO PIPEACCIDENT_RESULT (RESULTNAME, SENDTIME, RESULT, SENDTEXT) VALUES (@name, @time, @result, @text)", out error,
                new global::Robot.DbParam("name", sent.resultName ?? ""), new global::Robot.DbParam("time", DateTime.Now), new global::Robot.DbParam("result", sendStr), new global::Robot.DbParam("text", sendText ?? ""));
            // Success means at least one row was inserted. Otherwise the message is the database
            // helper's error text.
            rnt.IsSuccess = added > 0;
            rnt.Msg = added > 0 ? "" : error;
            return rnt;
        }

        /// <summary>The results sent within the times (either may be empty), in the order they came; each one's code is its record's.</summary>
        public QueryAccResult _queryAccidentResult(string mapServerName, string startTime, string endTime)
        {
            QueryAccResult result = new QueryAccResult();
            DateTime start = DateTime.MinValue, end = DateTime.MaxValue;
            // && binds tighter than ||, so the call fails only when a time is given and cannot be
            // parsed. An empty time leaves its open bound in place.
            if (!string.IsNullOrEmpty(startTime) && !DateTime.TryParse(startTime, out start) || !string.IsNullOrEmpty(endTime) && !DateTime.TryParse(endTime, out end))
            {
                result.Msg = "时间格式不对";
                return result;
            }
            string error;
            // Ties on SENDTIME are ordered by ID, so the order is stable.
            System.Data.DataTable rows = global::Robot.DatabaseHelper.Instance.ExecuteDataTable("SELECT ID, RESULT, SENDTEXT FROM PIPEACCIDENT_RESULT WHERE SENDTIME >= @start AND SENDTIME <= @end ORDER BY SENDTIME, ID", out error,
                new global::Robot.DbParam("start", start == DateTime.MinValue ? new DateTime(1753, 1, 1) : start), new global::Robot.DbParam("end", end == DateTime.MaxValue ? new DateTime(9999, 12, 31) : end));
            if (rows == null)
            {
                result.Msg = error;
                return result;
            }
            foreach (DataRow row in rows.Rows)
            {
                // Each stored RESULT is parsed back into an AccResult. Its resultCode is then
                // overwritten with the row's ID.
                AccResult sent = Newtonsoft.Json.JsonConvert.DeserializeObject<AccResult>(row["RESULT"].ToString());
                sent.resultCode = row["ID"].ToString();
                // An empty SENDTEXT leaves the TaskDesc that was inside the stored JSON.
                if (row["SENDTEXT"].ToString() != "")
                {
                    sent.TaskDesc = row["SENDTEXT"].ToString();
                }
                result.resultList.Add(sent);
            }
            result.IsSuccess = true;
            return result;
        }

        /// <summary>The records of the users' table linked to the devices IDs of the layer (GVP_QueryOper.QueryByOIDSX), as "oid,oid".</summary>
        public SXUserIdsResult _QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs)
        {
            SXUserIdsResult result = new SXUserIdsResult();
            // No field list is sent, because this call asks only for the linked record ids.
            BaseResultInfo reply = SendAux(MapServerName, "GVP_QueryOper.QueryByOIDSX", LayerID, AuxTableName, IDs, null);
            if (reply.ErrFlag != 1)
            {
                // On failure the message is the reply's RtnCode, not its ErrDisc.
                result.Msg = reply.RtnCode;
                return result;
            }
            // The whole reply is returned as the id text, decoded as UTF-8.
            result.IDs = System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length);
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// The users' records IDs with the fields asked (GVP_QueryOper.QueryExportSX), each a field-to-value dictionary; with
        /// ExportFlag 1 an .xls of them (without the GIS server's own columns) under OutFiles/DownLoadFiles, and its address.
        /// </summary>
        public SXUserInfosResult _QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag)
        {
            SXUserInfosResult result = new SXUserInfosResult();
            BaseResultInfo reply = SendAux(MapServerName, "GVP_QueryOper.QueryExportSX", LayerID, AuxTableName, IDs, Fields);
            if (reply.ErrFlag != 1)
            {
                result.Msg = reply.RtnCode;
                return result;
            }
            DataSet set;
            // The reply is XML that is read into a DataSet. Only its first table is used, and an
            // empty table stands in when there is none.
            Tools.GetDSFromXML(System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length), out set);
            DataTable table = set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
            if (ExportFlag != 1)
            {
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, string> user = new Dictionary<string, string>();
                    foreach (DataColumn column in table.Columns)
                    {
                        // Each value is turned into a string, so database nulls become "". Column
                        // names are the dictionary keys, so each column appears once per user.
                        user.Add(column.ColumnName, row[column].ToString());
                    }
                    result.UserInfos.Add(user);
                }
                result.IsSuccess = true;
                return result;
            }
            // These four columns belong to the GIS server, not the users' table, and are dropped
            // from the spreadsheet only. The non-export branch above keeps them.
            foreach (string own in new[] { "OID", "LayerID", "ElemID", "GeomType" })
            {
                if (table.Columns.Contains(own))
                {
                    table.Columns.Remove(own);
                }
            }
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("爆管影响用户");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                // Data rows start at 1, below the header, and follow the order of the table's rows
                // and columns.
                IRow line = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    line.CreateCell(c).SetCellValue(table.Rows[r][c].ToString());
                }
            }
            // Named and placed the same way as the gas export, with a millisecond timestamp in the
            // name.
            string name = "爆管影响用户 - " + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xls";
            Directory.CreateDirectory(EnvironmentTool.OutFilesDownloadPath);
            using (FileStream file = File.Create(EnvironmentTool.OutFilesDownloadPath + name))
            {
                book.Write(file);
            }
            result.ExportURL = "/BufFile/OutFiles/DownLoadFiles/" + name;
            result.IsSuccess = true;
            return result;
        }

        /// <summary>A request about a layer's users' table (249's PwQueryAuxAttOpr) sent to the map's GIS server.</summary>
        private static BaseResultInfo SendAux(string mapServerName, string opName, string layerId, string auxTableName, string ids, string fields)
        {
            // A missing map service throws a FaultException rather than returning a reply.
            MapInfo map = SvrTool.GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            PwQueryAuxAttOpr operation = new PwQueryAuxAttOpr();
            operation.opName = opName;
            operation.mapName = map.LayersInfo.MapDataSource.Aux2;
            // Convert.ToInt32 turns a null layerId into 0 and throws a FormatException on text
            // that is not a number.
            operation.nLayerID = Convert.ToInt32(layerId);
            operation.strAuxTableName = auxTableName;
            operation.strAuxIDs = ids;
            // The field list is null for the id query and the requested fields for the export
            // query.
            operation.strDisplayFld = fields;
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            return client.SendRequest(operation);
        }
    }
}
