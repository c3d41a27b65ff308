/*
 * Exposes the network-analysis REST operations and forwards each one to a GIS server client, then
 * reshapes the reply for the caller. The operations cover water flow paths, route planning, region
 * connectivity, accident valve-closure analysis, offline-edit map clipping and point-to-point
 * connectivity. Each Post variant reads a URL-encoded form body with Encoding.Default and passes
 * the parsed fields to the method it pairs with. Most operations first look up the map service
 * metadata by name and pass the caller's IP to the client. Click-based analyses turn a pixel
 * tolerance into map units using the current map extent and image width, then build a square
 * search box around the clicked point. Several GIS replies are '#'-delimited strings or byte
 * arrays that the code splits by position, so the order of their fields matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using System.Collections.Specialized;
using System.Text;
using Newtonsoft.Json;
using System.ServiceModel.Activation;
using System.Data.SqlClient;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.IncidentOper;
using CityServer.GPServer.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using System.Drawing;
using CityServer.Lawer.GISServerK9.supportClasses.TalmeRelOper;
using CityServer.GPServer.supportClasses.v2;
using CityServer.Lawer;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.Xml;
using NetServ.Net.Json;
using CityServer.Lawer.GISServerK9.supportClasses.ProfileMap;
using NPOI.HSSF.UserModel;
using CityServer.ExportExcel.ProfileData;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using CityServer.ExportExcel;
using Path = System.IO.Path;

namespace CityServer.GPServer
{

    public partial class REST : IREST
    {
        /// <summary>
        /// Runs a flow-path analysis for one feature, given its layer and object ID, and returns
        /// the server's reply as text. Failure is reported through success and message rather than
        /// by throwing. A missing service comes first, then a non-empty server message, then a null
        /// payload.
        /// </summary>
        public CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult WaterFlowPathAnly(string mapServerName, string layerID, int OID)
        {
            CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult waterFlowPathAnlyResult = new CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult();
            // The client is created before the metadata check, so it exists even when the lookup
            // below fails.
            CityServer.Lawer.GISServerK9.TalmeRelOperClient talmeRelOperClient = new CityServer.Lawer.GISServerK9.TalmeRelOperClient(mapServerName, CityServer.GPServer.supportClasses.ClientInfo.GetClientIP());
            CityServer.DataTypes.MapServiceInfo mapServiceInfoByName = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapServiceInfoByName == null)
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = "地图服务元数据未找到";
                return waterFlowPathAnlyResult;
            }
            PwWaterFlowPathAnlyOpr pwWaterFlowPathAnlyOpr = new PwWaterFlowPathAnlyOpr();
            pwWaterFlowPathAnlyOpr.mapName = mapServiceInfoByName.mapName;
            // Convert.ToInt32 turns a null layerID into 0 and throws on text that is not a number.
            pwWaterFlowPathAnlyOpr.nLayerID = Convert.ToInt32(layerID);
            pwWaterFlowPathAnlyOpr.nOID = OID;
            string returnMessage = "";
            byte[] array = talmeRelOperClient.RensaNorFlowPathAnly(pwWaterFlowPathAnlyOpr, out returnMessage);
            // A non-empty returnMessage counts as failure even when bytes were also returned, so
            // the message takes precedence over the payload.
            if (!string.IsNullOrEmpty(returnMessage))
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = returnMessage;
                return waterFlowPathAnlyResult;
            }
            if (array == null)
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = "GIS服务器返回数据错误";
                return waterFlowPathAnlyResult;
            }
            // The payload is decoded with the machine's default code page, the same encoding used
            // to read the POST bodies.
            waterFlowPathAnlyResult.result = Encoding.Default.GetString(array, 0, array.Length);
            waterFlowPathAnlyResult.success = true;
            return waterFlowPathAnlyResult;
        }

        public CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult WaterFlowPathAnlyPost(string mapServerName, string layerID, Stream requestStream)
        {
            // The body is expected in form form, for example "OID=15", and is parsed with
            // ParseQueryString.
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                string s = streamReader.ReadToEnd();
                NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(s);
                // A missing OID field gives Convert.ToInt32(null), which is 0, so the analysis
                // runs for object 0 rather than failing here.
                return this.WaterFlowPathAnly(mapServerName, layerID, Convert.ToInt32(nameValueCollection["OID"]));
            }
        }

        /// <summary>
        /// Mirrors WaterFlowPathAnly step for step; the only difference is that the request goes to
        /// RensaNorFlowPathAnlyNew.
        /// </summary>
        public CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult WaterFlowPathAnlyNew(string mapServerName, string layerID, int OID)
        {
            CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult waterFlowPathAnlyResult = new CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult();
            CityServer.Lawer.GISServerK9.TalmeRelOperClient talmeRelOperClient = new CityServer.Lawer.GISServerK9.TalmeRelOperClient(mapServerName, CityServer.GPServer.supportClasses.ClientInfo.GetClientIP());
            CityServer.DataTypes.MapServiceInfo mapServiceInfoByName = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapServiceInfoByName == null)
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = "地图服务元数据未找到";
                return waterFlowPathAnlyResult;
            }
            PwWaterFlowPathAnlyOpr pwWaterFlowPathAnlyOpr = new PwWaterFlowPathAnlyOpr();
            pwWaterFlowPathAnlyOpr.mapName = mapServiceInfoByName.mapName;
            pwWaterFlowPathAnlyOpr.nLayerID = Convert.ToInt32(layerID);
            pwWaterFlowPathAnlyOpr.nOID = OID;
            string returnMessage = "";
            byte[] array = talmeRelOperClient.RensaNorFlowPathAnlyNew(pwWaterFlowPathAnlyOpr, out returnMessage);
            if (!string.IsNullOrEmpty(returnMessage))
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = returnMessage;
                return waterFlowPathAnlyResult;
            }
            if (array == null)
            {
                waterFlowPathAnlyResult.success = false;
                waterFlowPathAnlyResult.message = "GIS服务器返回数据错误";
                return waterFlowPathAnlyResult;
            }
            waterFlowPathAnlyResult.result = Encoding.Default.GetString(array, 0, array.Length);
            waterFlowPathAnlyResult.success = true;
            return waterFlowPathAnlyResult;
        }

        public CityServer.GPServer.supportClasses.WaterFlowPathAnlyResult WaterFlowPathAnlyNewPost(string mapServerName, string layerID, Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                string s = streamReader.ReadToEnd();
                NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(s);
                // As in WaterFlowPathAnlyPost, a missing OID field becomes 0.
                return this.WaterFlowPathAnlyNew(mapServerName, layerID, Convert.ToInt32(nameValueCollection["OID"]));
            }
        }

        #region 路径分析相关功能

        //路径分析
        public Message RoutePlaning(string mapServerName, string nLayerId, string nOID, string personLocationPnt, string accidentLocationPnt)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(null),
                "application/json; charset=utf-8");
        }


        //路径分析
        public Message RoutePlaningPost(string mapServerName, Stream requestStream)
        {
            // The reader is not wrapped in using, so the request stream is left open once the body
            // has been read.
            var rp = new StreamReader(requestStream, Encoding.Default);
            var queryParamsStr = rp.ReadToEnd();
            var queryParams = HttpUtility.ParseQueryString(queryParamsStr);
            // Only these four named form fields are passed on; any other fields in the body are
            // ignored.
            return RoutePlaning(mapServerName, queryParams["nLayerId"],
                queryParams["nOID"], queryParams["personLocationPnt"], queryParams["accidentLocationPnt"]);
        }

        //路径分析2
        public Message RoutePlaning2(string mapServerName, string personLocationPnt, string accidentLocationPnt)
        {
            // The route is worked out by RoutePlaningClient2 from the two location strings alone;
            // mapServerName is not passed to it.
            RoutePlaningClient2 r2 = new RoutePlaningClient2(personLocationPnt, accidentLocationPnt);
            GalleryPathAnlyResult analyResult = r2.GetPaths();

            // The analysis result is serialized with Json.NET and returned as a UTF-8 JSON text
            // message.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(analyResult),
                "application/json; charset=utf-8");
        }

        #endregion

        #region 燃气专题功能

        //1.8按区域查询
        public Message SelRegConnectionAnly(string mapServerName, int layerId, int objectId, string geometry, string useValveState)
        {
            // The metadata object is passed to ProfileMapClient both at construction and in the
            // call below.
            var mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            var c = new ProfileMapClient(mapInfo, ClientInfo.GetClientIP());
            bool nUseValveState = false;
            // Only the exact lowercase string "true" turns valve-state use on; "True", "1" or a
            // missing value all leave it false.
            if (!string.IsNullOrEmpty(useValveState) && useValveState == "true")
            {
                nUseValveState = true;
            }
            // The geometry JSON is parsed into a Geometry before the call, so malformed JSON fails
            // here, before any server request.
            SelRegConnectionAnlyResult result = c.SelRegConnectionAnly(mapInfo, layerId, objectId,
                Geometry.fromJSON(geometry), nUseValveState);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result),
                "application/json; charset=utf-8");
        }

        //1.8按区域查询
        public Message SelRegConnectionAnlyPost(string mapServerName, Stream requestStream)
        {
            using (var rp = new StreamReader(requestStream, Encoding.Default))
            {
                var queryParamsStr = rp.ReadToEnd();
                var queryParams = HttpUtility.ParseQueryString(queryParamsStr);
                // int.Parse throws when layerId or objectId is missing or not numeric, so both
                // fields are required in the body.
                return this.SelRegConnectionAnly(mapServerName, int.Parse(queryParams["layerId"]), int.Parse(queryParams["objectId"]), queryParams["geometry"], queryParams["useValveState"]);
            }
        }

        #endregion

        #region 事故处理

        //1.3 事故应急分析(新)
        public CityServer.GPServer.supportClasses.v2.AccidentResultNew AccidentSearchSX(string mapServerName,
            string layers, string geometryType, string geometry, string valveNods, string f, int inSR, int outSR,
            string imageDisplay, string mapExtent, int tolerance, string isexactAcc, string limitPolygon,
            string limitType, int limitSR, string openValves, string closeValves, int IsOpenFlg)
        {
            // Every validation failure returns null, not a result object, so callers cannot tell
            // which check failed.
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapInfo == null)
                return null;
            if (geometryType != "civGeometryPoint" && geometryType != "Point")
                return null;
            MapPoint mp = MapPoint.fromJSON(geometry);
            // mapExtent is a comma list xmin,ymin,xmax,ymax; only the xmin and xmax entries are
            // used below.
            string[] extentArray = mapExtent.Split(',');
            if (extentArray.Length != 4)
                return null;
            if (string.IsNullOrEmpty(imageDisplay))
                return null;
            string[] displayArray = imageDisplay.Split(',');
            // Map units per pixel come from the extent width over the image width, the first entry
            // of imageDisplay. That value is tripled to give a fixed three-pixel search radius;
            // the tolerance argument is not used. Example: extent 0,0,1000,800 with display
            // 500,400 gives 2 units per pixel, so the search box reaches 6 units either side of
            // the point.
            double lengthPerScreenPoint = (double.Parse(extentArray[2]) - double.Parse(extentArray[0])) / double.Parse(displayArray[0]);
            lengthPerScreenPoint = lengthPerScreenPoint * 3;
            IncidentOperClient ic = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            JsonObject valveNodesJsonObj = new JsonObject();
            if (string.IsNullOrEmpty(layers))
            {
                // With no layers given, the search covers every layer listed in the service
                // metadata.
                layers = mapInfo.GetLayerIds();
            }
            // The box is the square of half-width lengthPerScreenPoint centred on the clicked
            // point, and the exact-accident flag is 1 only for "true".
            return SquibAnalysis_SX(mapInfo.mapName, mp.x - lengthPerScreenPoint, mp.y - lengthPerScreenPoint, mp.x + lengthPerScreenPoint,
                mp.y + lengthPerScreenPoint, layers, mp.x, mp.y, isexactAcc == "true" ? 1 : 0, valveNods, openValves, closeValves, IsOpenFlg, ic);
        }

        /// <summary>
        /// Sends the accident request and splits the server's '#'-separated reply into result
        /// lists. Each section is read with GetResultIDs, which takes the text up to the next '#',
        /// and the code then moves past that '#'.
        /// </summary>
        private AccidentResultNew SquibAnalysis_SX(string mapName, double xmin, double ymin, double xmax, double ymax, string layerIds,
              double x, double y, int nIsExact, string valveNods, string openValves, string closeValves, int IsOpenFlg,
              CityServer.Lawer.GISServerK9.IncidentOperClient incidentOperClient)
        {
            AccidentResultNew result = new AccidentResultNew();
            PwAccidentOpr paO = new PwAccidentOpr();
            paO.mapName = mapName;
            paO.pntDot = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot() { x = x, y = y };
            paO.dRect = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect
            {
                xmin = xmin,
                ymin = ymin,
                xmax = xmax,
                ymax = ymax
            };
            paO.LayerIDs = layerIds;
            paO.IsExact = nIsExact;
            paO.strExtPara = valveNods;
            paO.IsOpenFlg = IsOpenFlg;
            paO.strOpenValves = openValves;
            paO.strClosedValves = closeValves;
            //把关阀ID值传入webservice，关阀ID值以逗号分开，输出结果将设备ID值和其关阀ID值显示
            string rMessage = incidentOperClient.IncidentOperNew(paO, false);
            if (string.IsNullOrWhiteSpace(rMessage))
            {
                result.IsSuccess = false;
                return result;
            }
            string elemIds = "";
            string gasElemIds = "";//如果分析出的设备都是气源点设备ID串
            string reducerMessage = string.Empty;//减压站设备信息(减压站: 图层|ID|减压站名称#减压站1:图层1|ID1|减压站1名称 实际省略了层级 图层ID值一致)
            int xIndex = rMessage.IndexOf("#");
            // The sections are parsed only when the first '#' is past index 0. A reply without
            // '#', or one that begins with '#', skips parsing, so IsSuccess is never set true and
            // only the guid is filled in.
            if (xIndex > 0)
            {
                // Section order in the reply is identify, valve, user, line, reducer station,
                // element IDs, gas-source element IDs, unvalve, off-valve and then the remaining
                // tail. For example, "1,2#3#4#5#R#6#7#8#9#aux" puts "1,2" into IdentifyResult and
                // "aux" into auxValveResult.
                string unSearchArea = rMessage;
                result.IdentifyResult = this.GetResultIDs(unSearchArea);
                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                result.ValveResult = this.GetResultIDs(unSearchArea);

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                result.UserResult = this.GetResultIDs(unSearchArea);

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                result.LineResult = this.GetResultIDs(unSearchArea);

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                int pointIndex = unSearchArea.IndexOf("#");
                // The reducer section is kept only when it is non-empty, meaning the next '#' is
                // past index 0; an empty section leaves reducerMessage as string.Empty.
                if (pointIndex > 0)
                {
                    reducerMessage = unSearchArea.Substring(0, pointIndex);
                }

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                elemIds = this.GetResultIDs(unSearchArea);

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                gasElemIds = this.GetResultIDs(unSearchArea);
                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                result.UnValveResult = this.GetResultIDs(unSearchArea);

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                result.OffValveResult = this.GetResultIDs(unSearchArea);//关断阀门

                unSearchArea = unSearchArea.Substring(unSearchArea.IndexOf("#") + 1);
                // The last field takes whatever text is left after the ninth '#', so it may itself
                // contain '#' characters.
                result.auxValveResult = unSearchArea;//有辅助信息无法关断阀门

                result.IsSuccess = true;
            }
            // A new guid is assigned on every call that gets a non-empty reply, whether or not
            // parsing succeeded.
            result.guid = Guid.NewGuid().ToString();
            return result;
        }

        private string GetResultIDs(string resultString)
        {
            // The string must contain '#'. If it does not, IndexOf gives -1 and Substring throws
            // ArgumentOutOfRangeException, so every section the caller reads needs a '#' after it.
            return resultString.Substring(0, resultString.IndexOf('#'));
        }

        #endregion

        #region 离线编辑、上传

        /// <summary>
        /// 裁剪地图服务，创建civproj文件供离线地图编辑
        /// </summary>
        public Message ClipMap2Civproj(string mapServerName, string userName, string geometry, string geometryType, string caseNO, string taskName, string quyu)
        {
            // The task name becomes a folder and file name on the server, so it is validated
            // before any path is built from it.
            if (!IsValidTaskName(taskName))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("该任务名称无效"),
                    "application/json; charset=utf-8");
            }
            // An existing task folder means the name is taken. This check and the later
            // CreateDirectory are separate steps, not one atomic operation.
            if (Directory.Exists(AppServerSettings.AppServer + "\\task\\" + taskName))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("该任务名称已被占用"),
                    "application/json; charset=utf-8");
            }
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            EditOperClient c = new EditOperClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), ClientInfo.GetClientIP());
            // The GIS server clips every layer of the service to the given geometry and returns
            // one buffer laid out as prjguid#…#file body.
            byte[] result = c.G_CreateTaskEx(mapInfo.mapName, mapInfo.GetLayerIds(), geometryType, GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), userName, taskName, caseNO, quyu);
            // A null or empty buffer throws, unlike the validation failures above, which return
            // JSON fault responses.
            if (result == null || result.Length < 1)
            {
                throw new Exception("GIS服务器裁剪数据失败");
            }
            //解析prjguid
            int splitIndex = Array.IndexOf(result, (byte)'#');
            // If the buffer has no '#', splitIndex is -1, so the server reply must contain at
            // least one '#' before this line runs. Example: "{ab}#x#DATA" gives splitIndex 4, so
            // prjguidBytes holds "{ab}" and the braces are removed on the next lines.
            byte[] prjguidBytes = new byte[splitIndex];
            Array.Copy(result, 0, prjguidBytes, 0, prjguidBytes.Length);
            string prjguid = Encoding.Default.GetString(prjguidBytes);
            prjguid = prjguid.Replace("{", "").Replace("}", "");
            //解析文件体
            splitIndex = Array.IndexOf(result, (byte)'#', splitIndex + 1);
            byte[] filebuffer = new byte[result.Length - splitIndex - 1];
            Array.Copy(result, splitIndex + 1, filebuffer, 0, filebuffer.Length);

            //写物理文件
            if (!Directory.Exists(AppServerSettings.AppServer + "\\task\\" + taskName)) { Directory.CreateDirectory(AppServerSettings.AppServer + "\\task\\" + taskName); }
            File.WriteAllBytes(AppServerSettings.AppServer + "\\task\\" + taskName + "\\" + taskName + ".civproj", filebuffer);
            // Two copies are written: a fixed name that the response points to, and a copy stamped
            // yyMMddHHmmss that does not overwrite earlier snapshots.
            File.WriteAllBytes(AppServerSettings.AppServer + "\\task\\" + taskName + "\\" + DateTime.Now.ToString("yyMMddHHmmss") + "_" + taskName + ".civproj", filebuffer); //这里给个时间副本，防止离线端再次下载该

            using (var sqlcon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                sqlcon.Open();
                using (var sqlcom = sqlcon.CreateCommand())
                {
                    // The project guid is stored wrapped in braces, while the response below
                    // returns it without them.
                    sqlcom.CommandText = "update CIV_TASK_INFO set prjguid = @prjguid where CASEID = @caseId";
                    sqlcom.Parameters.AddWithValue("@prjguid", "{" + prjguid + "}");
                    sqlcom.Parameters.AddWithValue("@caseId", caseNO ?? string.Empty);

                    // Exactly one row must match the case number. Zero or several matches throw,
                    // and by then both .civproj files are already on disk.
                    if (sqlcom.ExecuteNonQuery() != 1)
                    {
                        throw new Exception("CIV_TASK_INFO写入失败");
                    }
                }
            }
            // The JSON reply is built by string concatenation and includes taskName as given,
            // which IsValidTaskName has already checked.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + taskName + ".civproj\", \"subFolder\":\"OfflineEditTask\", \"prjguid\":\"" + prjguid + "\"}",
                "application/json; charset=utf-8");
        }

        private static bool IsValidTaskName(string taskName)
        {
            // Rejects null or empty names, names with characters invalid in a file name, and names
            // made only of dots and spaces, such as "." or "..".
            if (string.IsNullOrEmpty(taskName) || taskName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || taskName.Trim('.', ' ').Length == 0)
            {
                return false;
            }
            // GetFullPath normalizes the root, so the prefix comparison below works on resolved
            // paths.
            string taskRoot = Path.GetFullPath(AppServerSettings.AppServer + "\\task\\");
            string taskDir = Path.GetFullPath(taskRoot + taskName);
            // The resolved folder must lie strictly inside the task root. For example, "a"
            // resolves to root\a, which is longer than the root and starts with it, so it is
            // accepted; a name that resolved to the root itself would fail the length test.
            return taskDir.Length > taskRoot.Length && taskDir.StartsWith(taskRoot, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 裁剪地图服务，创建civproj文件供离线地图编辑
        /// </summary>
        public Message ClipMap2CivprojPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                // All fields are passed as strings; any that are missing arrive as null, and
                // ClipMap2Civproj then rejects a null taskName.
                NameValueCollection paraMeters = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ClipMap2Civproj(mapServerName, paraMeters["userName"], paraMeters["geometry"], paraMeters["geometryType"],
                    paraMeters["caseNO"], paraMeters["taskName"], paraMeters["quyu"]);
            }
        }

        #endregion

        #region 连通性判断
        /// <summary>
        /// Checks whether two clicked points are connected through the network. Each point gets a
        /// square search box sized from the pixel tolerance, and the GIS reply is written out as a
        /// JSON stream.
        /// </summary>
        public Message ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, string imageDisplay, string mapExtent, int tolerance)
        {
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapInfo == null)
                return null;
            if (geometryType != "civGeometryPoint" && geometryType != "Point")
                return null;
            // Each geometry string is parsed twice, once for x and once for y.
            CityServer.Lawer.GISServerK9.supportClasses.D_Dot point1 = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot { x = MapPoint.fromJSON(geometry1).x, y = MapPoint.fromJSON(geometry1).y };
            CityServer.Lawer.GISServerK9.supportClasses.D_Dot point2 = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot { x = MapPoint.fromJSON(geometry2).x, y = MapPoint.fromJSON(geometry2).y };
            string[] extentArray = mapExtent.Split(',');
            if (extentArray.Length != 4)
                return null;
            if (string.IsNullOrEmpty(imageDisplay))
                return null;
            string[] displayArray = imageDisplay.Split(',');
            // Takes the larger of the horizontal and vertical map units per pixel, so the box
            // covers the tolerance in both directions. Example: extent 0,0,1000,400 with display
            // 500,400 gives max(2, 1) = 2 units per pixel. With tolerance 5, each box extends 10
            // units either side of its point.
            double lengthPerScreenPoint = Math.Max((double.Parse(extentArray[2]) - double.Parse(extentArray[0])) / int.Parse(displayArray[0]), (double.Parse(extentArray[3]) - double.Parse(extentArray[1])) / int.Parse(displayArray[1]));
            CityServer.Lawer.GISServerK9.supportClasses.D_Rect box1 = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect { xmin = point1.x - double.Parse((lengthPerScreenPoint * tolerance).ToString()), ymin = point1.y - double.Parse((lengthPerScreenPoint * tolerance).ToString()), xmax = point1.x + double.Parse((lengthPerScreenPoint * tolerance).ToString()), ymax = point1.y + double.Parse((lengthPerScreenPoint * tolerance).ToString()) };
            CityServer.Lawer.GISServerK9.supportClasses.D_Rect box2 = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect { xmin = point2.x - double.Parse((lengthPerScreenPoint * tolerance).ToString()), ymin = point2.y - double.Parse((lengthPerScreenPoint * tolerance).ToString()), xmax = point2.x + double.Parse((lengthPerScreenPoint * tolerance).ToString()), ymax = point2.y + double.Parse((lengthPerScreenPoint * tolerance).ToString()) };
            // getConnectionJudge returns an empty JSON object when the server reply is empty, so
            // the caller still gets "{}" rather than null.
            JsonObject resultSet = getConnectionJudge(mapInfo, point1, point2, box1, box2);
            NetServ.Net.Json.JsonWriter resultWriter = new NetServ.Net.Json.JsonWriter();
            resultSet.Write(resultWriter);
            byte[] resultBytes = Encoding.UTF8.GetBytes(resultWriter.ToString());
            // The JSON text is encoded as UTF-8 and returned as a stream response, unlike the text
            // responses used by the other methods.
            MemoryStream rMS = new MemoryStream(resultBytes);
            return WebOperationContext.Current.CreateStreamResponse(rMS, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Parses the connectivity reply, whose '#'-separated fields are: connected flag,
        /// comma-separated object IDs, a line name, and an XML fragment of features. The fragment
        /// becomes an array of attribute and geometry objects.
        /// </summary>
        protected JsonObject getConnectionJudge(MapServiceInfo mapInfo, CityServer.Lawer.GISServerK9.supportClasses.D_Dot point1, CityServer.Lawer.GISServerK9.supportClasses.D_Dot point2, CityServer.Lawer.GISServerK9.supportClasses.D_Rect box1, CityServer.Lawer.GISServerK9.supportClasses.D_Rect box2)
        {

            PwConnectionJudgeOpr pcjo = new PwConnectionJudgeOpr();
            pcjo.mapName = mapInfo.mapName;
            pcjo.pntDot1 = point1;
            pcjo.pntDot2 = point2;
            pcjo.dRect1 = box1;
            pcjo.dRect2 = box2;
            var c = new ProfileMapClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), ClientInfo.GetClientIP());
            string resultString = c.ConnectionJudge(pcjo);
            JsonObject js = new JsonObject();
            if (!string.IsNullOrEmpty(resultString))
            {
                // At least four '#' fields are needed, or the index reads below throw
                // IndexOutOfRangeException. The first field must parse as a boolean, such as
                // "True" or "false".
                string[] allString = resultString.Split('#');
                js.Add("isConnected", Convert.ToBoolean(allString[0]));
                JsonArray objectIDs = new JsonArray();
                foreach (string item in allString[1].Split(','))
                {
                    objectIDs.Add(item);
                }
                js.Add("objectIds", objectIDs);
                js.Add("lineSFName", Convert.ToString(allString[2]));
                JsonArray jsonValidPorperty = new JsonArray();
                //将几何图形返回到html页面中
                string validProperty = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xmlDocument>" + allString[3] + "</xmlDocument>";
                XmlDocument xmlValidPro = new XmlDocument();
                xmlValidPro.LoadXml(validProperty);
                XmlNode rootProperty = xmlValidPro.SelectSingleNode("/xmlDocument");
                // These two values are declared outside the feature loop. A feature missing
                // GeomType or xyPoints therefore reuses the values from the feature before it.
                string strGmType = "";
                string strXYPoints = "";
                foreach (XmlNode xmlNode in rootProperty.ChildNodes)
                {
                    JsonObject jsonAttributes = new JsonObject();
                    JsonObject jsonAtt = new JsonObject();
                    foreach (XmlNode item in xmlNode.ChildNodes)
                    {
                        if (item.LocalName == "GeomType")
                        {
                            strGmType = item.InnerText;
                        }
                        else if (item.LocalName == "xyPoints")
                        {
                            strXYPoints = item.InnerText;
                        }
                        else if (item.LocalName == "LayerID" || item.LocalName == "ElemID" || item.LocalName == "mpLength" || item.LocalName == "MediaFlag" || item.LocalName == "AuxFlag" || item.LocalName == "CompletedPicFlag")
                        {
                            continue;
                        }
                        else
                        {
                            jsonAtt.Add(item.LocalName, item.InnerText);
                        }
                    }
                    jsonAttributes.Add("attributes", jsonAtt);
                    JsonObject jsonGeometry = new JsonObject();
                    string[] XYArray = strXYPoints.Split(',');
                    // The "点" (point) type reads the first two coordinates, "线" (line) builds one
                    // path, and any other type leaves geometry as an empty object.
                    if (strGmType == "点")
                    {
                        jsonGeometry.Add("x", Double.Parse(XYArray[0]));
                        jsonGeometry.Add("y", Double.Parse(XYArray[1]));
                    }
                    else if (strGmType == "线")
                    {
                        JsonArray jsonPaths = new JsonArray();
                        JsonArray jsonPoints = new JsonArray();
                        // The loop reads values in x,y pairs, advancing i twice each time, so the
                        // coordinate count must be even. For example, "1,2,3,4" gives
                        // [[1,2],[3,4]].
                        for (int i = 0; i < XYArray.Length; i++)
                        {
                            JsonArray jsonPoint = new JsonArray();
                            jsonPoint.Add(Double.Parse(XYArray[i]));
                            jsonPoint.Add(Double.Parse(XYArray[++i]));
                            jsonPoints.Add(jsonPoint);
                        }
                        jsonPaths.Add(jsonPoints);
                        jsonGeometry.Add("paths", jsonPaths);
                    }
                    jsonAttributes.Add("geometry", jsonGeometry);
                    jsonValidPorperty.Add(jsonAttributes);
                }
                js.Add("validProperty", jsonValidPorperty);
            }
            return js;
        }
        /// <summary>
        /// 连通性判断(新)
        /// </summary>
        public Message ConnectionJudgePost(string mapServerName, Stream requestStream)
        {
            // The tolerance is converted with Convert.ToInt32, so a missing field gives 0 and both
            // boxes shrink to the points themselves.
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection paraMeters = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ConnectionJudge(mapServerName, paraMeters["geometryType"], paraMeters["geometry1"],
                    paraMeters["geometry2"], paraMeters["imageDisplay"], paraMeters["mapExtent"],
                    Convert.ToInt32(paraMeters["tolerance"]));
            }
        }
        #endregion

        #region 事故分析(新)
        //1.3 事故应急分析(新)
        public List<IncidentResult> IncidentOperNew(string mapServerName, string geometry, string imageDisplay, string mapExtent,
            string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier, string layerIDs)
        {
            // Unlike AccidentSearchSX, this method does not check for missing metadata; mapInfo is
            // passed straight to the client.
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient ic = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            MapPoint mp = MapPoint.fromJSON(geometry);

            // Here mapExtent is an extent JSON object, not the comma list that AccidentSearchSX
            // and ConnectionJudge expect.
            Extent extent = Extent.fromJSON(mapExtent);
            string[] displayArray = imageDisplay.Split(',');
            // Example: an extent 2000 units wide shown in an image 1000 pixels wide gives 2 units
            // per pixel, and a tolerance of 4 then gives an 8-unit box half-width around the
            // point.
            double mapUnitPerPixel = (extent.xmax - extent.xmin) / double.Parse(displayArray[0]);
            double toleranceLength = mapUnitPerPixel * tolerance;

            CityServer.DataTypes.Extent extentTolerance = new CityServer.DataTypes.Extent()
            {
                xmin = mp.x - toleranceLength,
                ymin = mp.y - toleranceLength,
                xmax = mp.x + toleranceLength,
                ymax = mp.y + toleranceLength
            };

            // As in AccidentSearchSX, only the string "true" selects exact mode.
            int nIsExact = isexactAcc == "true" ? 1 : 0;
            return ic.IncidentOperNew(mapInfo, mp, extentTolerance, invalidateValves, nIsExact, isOpenFlg, barrier, layerIDs);
        }

        //1.3 事故应急分析(新)
        public List<IncidentResult> IncidentOperNew(string mapServerName, string geometry, string imageDisplay, string mapExtent,
            string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier)
        {
            // This overload passes an empty layer list, so layer selection is left to
            // IncidentOperClient.
            return IncidentOperNew(mapServerName, geometry, imageDisplay, mapExtent, isexactAcc, tolerance, invalidateValves, isOpenFlg, barrier, "");
        }

        //1.3 事故应急分析(新)
        public List<IncidentResult> IncidentOperNewPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection paramters = HttpUtility.ParseQueryString(sr.ReadToEnd());

                // tolerance and isOpenFlg go through int.Parse and must be present and numeric;
                // layerIDs may be missing and then arrives as null, not the empty string used by
                // the shorter overload.
                return IncidentOperNew(mapServerName, paramters["geometry"], paramters["imageDisplay"], paramters["mapExtent"],
                    paramters["isexactAcc"], int.Parse(paramters["tolerance"]), paramters["invalidateValves"],
                    int.Parse(paramters["isOpenFlg"]), paramters["barrier"],paramters["layerIDs"]);
            }
        }

        #endregion
    }
}
