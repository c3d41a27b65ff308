/*
 * Handles buffer analysis, map printing, page layout and file download requests for a named map
 * service. For buffer analysis, a form-encoded body carries a JSON string with a geometry type,
 * coordinates and a radius. That request is sent as an edit operation to the map's GIS server, and
 * the ring strings it returns are rebuilt as JSON polygons inside a results/messages envelope that
 * matches the task metadata. PrintMap renders each page box from the map server, writes the images
 * into a new per-call folder under the temp root and zips them. FileDownload later streams files
 * from folders under that root. CalcPage either fits an extent onto one page or splits it into a
 * grid of pages at a fixed scale, and each Post method only parses form fields and delegates.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Collections.Specialized;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using Newtonsoft.Json;
using NetServ.Net.Json;
using JsonWriter = NetServ.Net.Json.JsonWriter;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer.GISServerK9.supportClasses;
using K9EditOperMirror;
using System.Text;
using CityServer.Lawer;
using CityServer.GPServer.supportClasses;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using CityServer.Lawer.GISServerK9.supportClasses.EditOper;


namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Wraps a finished analysis object in the envelope returned to the client: a "results"
        /// array with one entry whose paramName "AnalyseResult" matches the output parameter
        /// declared in getBufferAnalyseMetaData, plus a "messages" array holding one fixed success
        /// message.
        /// </summary>
        private void FillBufferAnalyseTaskResultJsonObject(JsonObject resultObject, JsonObject rtnJsonObject)
        {

            JsonArray results = new JsonArray();
            JsonObject analyseResult = new JsonObject();
            analyseResult.Add("paramName", "AnalyseResult");
            analyseResult.Add("dataType", "GPDataJson");
            analyseResult.Add("value", resultObject);
            results.Add(analyseResult);
            rtnJsonObject.Add("results", results);

            JsonArray messages = new JsonArray();
            JsonObject message = new JsonObject();
            message.Add("message", "缓冲区分析成功");
            messages.Add(message);
            rtnJsonObject.Add("messages", messages);
        }
        /// <summary>
        /// Describes the buffer task to clients: one required string input named
        /// buffer_Analyse_As_Json and one required output named AnalyseResult. The input name must
        /// stay equal to the form key read in BufferAnalyseTaskPost, or clients following this
        /// metadata will send a field that is never read.
        /// </summary>
        private Message getBufferAnalyseMetaData(string mapServerName)
        {

            TaskInfo taskInfo = new TaskInfo();
            taskInfo.name = "BufferAnalyseTask";
            taskInfo.displayName = "缓冲区分析";
            taskInfo.description = "通过选择设置缓冲区初始条件，获取空间对象缓冲区分析结果";
            taskInfo.category = "";
            taskInfo.helpUrl = "";
            taskInfo.executionType = "esriExcutionTypeSynchronous";
            taskInfo.parameters = new List<TaskInfoParameter>();

            TaskInfoParameter SearchKey = new TaskInfoParameter();
            SearchKey.name = "buffer_Analyse_As_Json";
            SearchKey.dataType = "GPString";
            SearchKey.displayName = "Buffer Analyse As Json";
            SearchKey.description = "缓冲区分析输入参数";
            SearchKey.direction = "esriGPParameterDirectionInput";
            SearchKey.defaultValue = "";
            SearchKey.parameterType = "esriGPParameterTypeRequired";
            SearchKey.category = "";


            TaskInfoParameter searchResult = new TaskInfoParameter();
            searchResult.name = "AnalyseResult";
            searchResult.dataType = "GPDataStream";
            searchResult.displayName = "缓冲区分析结果";
            searchResult.description = "分析输出结果";
            searchResult.direction = "esriGPParameterDirectionOutput";
            searchResult.defaultValue = null;
            searchResult.parameterType = "esriGPParameterTypeRequired";
            searchResult.category = "";

            taskInfo.parameters.Add(SearchKey);
            taskInfo.parameters.Add(searchResult);

            // The TaskInfo is converted to a JsonObject, written to text, encoded as UTF-8 and
            // returned as a stream, so the declared charset matches the bytes.
            JsonObject jsonObject = new JsonObject();
            FillJsonObjectByTaskInfo(taskInfo, ref jsonObject);
            JsonWriter writer = new JsonWriter();
            jsonObject.Write(writer);
            byte[] filedata = System.Text.Encoding.UTF8.GetBytes(writer.ToString());
            MemoryStream buf = new MemoryStream(filedata);
            return WebOperationContext.Current.CreateStreamResponse(buf, "application/json; charset=utf-8");


        }

        /// <summary>
        /// Reads the whole body with the system default encoding and parses it as URL-encoded form
        /// data; only the "f" field is used, and a missing field arrives as null.
        /// </summary>
        public Message BufferAnalysePost(string mapServerName, System.IO.Stream requestStream)
        {

            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postBodyParams = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string f = postBodyParams["f"];
                return BufferAnalyse(mapServerName, f);
            }

        }

        /// <summary>
        /// Same body parsing as BufferAnalysePost, also taking the JSON task string from the
        /// buffer_Analyse_As_Json field named in the task metadata.
        /// </summary>
        public Message BufferAnalyseTaskPost(string mapServerName, System.IO.Stream requestStream)
        {

            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postBodyParams = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string f = postBodyParams["f"];
                string buffer_Analyse_As_Json = postBodyParams["buffer_Analyse_As_Json"];
                return BufferAnalyseTask(mapServerName, f, buffer_Analyse_As_Json);
            }

        }

        /// <summary>
        /// Returns null rather than an error response when the map service is unknown, when the
        /// JSON is not an object, when the type is empty or not 1, 2 or 3, or when the GIS server
        /// returns no polygons.
        /// </summary>
        public Message BufferAnalyseTask(string mapServerName, string f, string bufferAnalyseAsJson)
        {

            MapServiceInfo mapInfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapInfo == null)
            {
                return null;
            }
            string bufferType = "";
            string point = "";
            double radius = 0;
            // Only a top-level JSON object is read; any other first token leaves bufferType empty,
            // which the IsNullOrEmpty check below turns into a null response. The object must
            // contain bufferAnalyseType, points and radius.
            JsonParser parser = new JsonParser(new StringReader(bufferAnalyseAsJson), true);
            JsonParser.TokenType tokenType = parser.NextToken();
            if (tokenType == JsonParser.TokenType.ObjectStart)
            {
                JsonObject bufferTaskObject = (JsonObject)parser.ParseNext();
                bufferType = bufferTaskObject["bufferAnalyseType"].ToString();
                point = bufferTaskObject["points"].ToString();
                // radius goes through double.Parse on its text form, so it follows the current
                // culture's number format.
                radius = double.Parse(bufferTaskObject["radius"].ToString());
            }
            string dots = "";
            string line = "";
            string poly = "";
            bufferType = bufferType.Trim();
            if (string.IsNullOrEmpty(bufferType))
            {
                return null;
            }
            // The coordinate string goes into exactly one of the three slots BufferCalculate
            // sends: "1" means points, "2" means a line and "3" means a region. For example, type
            // "2" with points "0,0,10,0" sends line "0,0,10,0" and empty points and region
            // strings.
            if (bufferType == "1")
            {
                dots = point;
            }
            else if (bufferType == "2")
            {
                line = point;
            }
            else if (bufferType == "3")
            {
                poly = point;
            }
            else
            {
                return null;
            }
            List<string> listBufferPolygon = BufferCalculate(mapInfo, dots, line, poly, radius);
            if (listBufferPolygon == null || listBufferPolygon.Count < 1)
            {
                return null;
            }
            // The polygons are nested under "bufferpolygons" in resultObject, and that object then
            // becomes the "value" of the AnalyseResult entry in the final envelope.
            JsonObject resultObject = new JsonObject();
            fillBufferAnalyseResult(listBufferPolygon, ref resultObject);
            JsonObject rtnJsonObject = new JsonObject();
            FillBufferAnalyseTaskResultJsonObject(resultObject, rtnJsonObject);


            JsonWriter writer = new JsonWriter();
            rtnJsonObject.Write(writer);
            byte[] filedata = System.Text.Encoding.UTF8.GetBytes(writer.ToString());
            MemoryStream buf = new MemoryStream(filedata);
            return WebOperationContext.Current.CreateStreamResponse(buf, "application/json; charset=utf-8");

        }
        /// <summary>
        /// Turns each returned string into rings: '|' separates rings and ',' separates numbers
        /// read as x,y pairs. For example, "1,2,3,4|5,6,7,8" becomes rings
        /// [[[1,2],[3,4]],[[5,6],[7,8]]]. Every ring must hold an even count of numbers, because
        /// ss[++j] reads the y of each pair and an odd count reads past the array and throws.
        /// </summary>
        private void fillBufferAnalyseResult(List<string> listBufferPolygon, ref JsonObject rtnJsonObject)
        {
            if (listBufferPolygon == null || listBufferPolygon.Count < 1)
                return;
            JsonArray bufferpolygons = new JsonArray();
            JsonObject polygon = new JsonObject();
            foreach (string bufferPolygon in listBufferPolygon)
            {
                JsonArray rings = new JsonArray();
                string[] bufferPolygonss = null;
                string[][] bufferPolygons = null;
                bufferPolygonss = bufferPolygon.Split('|');
                bufferPolygons = new string[bufferPolygonss.Length][];
                for (int i = 0; i < bufferPolygonss.Length; i++)
                {
                    bufferPolygons[i] = bufferPolygonss[i].Split(',');
                }
                for (int l = 0; l < bufferPolygonss.Length; l++)
                {
                    JsonArray ring = new JsonArray();
                    string[] ss = bufferPolygons[l];
                    for (int j = 0; j < ss.Length; j++)
                    {
                        JsonArray xyz = new JsonArray();
                        xyz.Add(double.Parse(ss[j]));
                        // The pre-increment consumes the y value, so together with the loop's own
                        // j++ the index advances by two per point.
                        xyz.Add(double.Parse(ss[++j]));
                        ring.Add(xyz);
                    }
                    rings.Add(ring);

                }

                polygon.Add("rings", rings);
            }
            bufferpolygons.Add(polygon);
            rtnJsonObject.Add("bufferpolygons", bufferpolygons);
        }
        /// <summary>
        /// Opens a client to the GIS server address and port recorded for the map, tagged with the
        /// caller's IP. It sends one CalculateBuffer operation carrying the map name, radius and
        /// the three geometry strings, and returns the server's string list as is. It returns null
        /// only when mapInfo is null.
        /// </summary>
        public List<string> BufferCalculate(MapServiceInfo mapInfo, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius)
        {
            if (mapInfo == null)
            {
                return null;
            }
            string gisServerIP = mapInfo.GetGISServerIP();

            int gisServerPort = mapInfo.GetGISServerPort();

            EditOperClient theEditOperClient = new EditOperClient(gisServerIP, gisServerPort, ClientInfo.GetClientIP());

            PwCalculateBufferOper Opera = new PwCalculateBufferOper();
            Opera.opName = "GVP_EditOper.CalculateBuffer";
            Opera.IP = ClientInfo.GetClientIP();
            Opera.mapName = mapInfo.mapName;
            Opera.dradius = dradius;
            Opera.strDotsInfo = strDotsInfo;
            Opera.strLineInfo = strLineInfo;
            Opera.strRegInfo = strRegInfo;
            List<string> Results = theEditOperClient.CalculateBuffer2(Opera);
            return Results;
        }
        /// <summary>
        /// Builds the same results/messages envelope as the overload above, filling a JsonObject
        /// passed by reference.
        /// </summary>
        private void FillBufferAnalyseTaskResultJsonObject(JsonObject resultObject, ref JsonObject rtnJsonObject)
        {
            JsonArray results = new JsonArray();
            JsonObject analyseResult = new JsonObject();
            analyseResult.Add("paramName", "AnalyseResult");
            analyseResult.Add("dataType", "GPDataJson");
            analyseResult.Add("value", resultObject);
            results.Add(analyseResult);
            rtnJsonObject.Add("results", results);

            JsonArray messages = new JsonArray();
            JsonObject message = new JsonObject();
            message.Add("message", "缓冲区分析成功");
            messages.Add(message);
            rtnJsonObject.Add("messages", messages);
        }

        /// <summary>
        /// Picks a response content type from the text after the last '.'; a name without a dot
        /// yields the whole name. Some extension and folder pairs map to fixed folders, and
        /// everything else is served from temp root\solution\subFolder\fileName. That default path
        /// is where PrintMap writes its PrintMap_&lt;guid&gt; folders. Each path goes through
        /// GetDownloadFilePath, and a missing file throws from File.Open.
        /// </summary>
        public Stream FileDownload(string mapServerName, string fileName, string subFolder)
        {
            // ToUpper on the extension makes the content-type match case-insensitive, so "a.Png"
            // and "a.PNG" both map to image/png.
            string ext = fileName.Substring(fileName.LastIndexOf('.') + 1);

            string filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\" + subFolder;

            switch (ext.ToUpper())
            {
                case "DWG":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "application/autocad";
                    break;
                case "PNG":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    break;
                case "JPG":
                case "JEPG":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpg";
                    break;

                case "GIF":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    break;
                // Offline edit task packages live outside the temp root, in the app server's task
                // folder under a subfolder named after the file without its extension. For
                // example, "t1.civproj" opens task\t1\t1.civproj.
                case "CIVPROJ":
                    if (subFolder.ToUpper() == "OFFLINEEDITTASK")
                    {
                        string taskFolder = AppServerSettings.AppServer + @"\task";
                        string taskName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        filePath = taskFolder + @"\" + taskName;
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/civproj";
                        return File.Open(GetDownloadFilePath(taskFolder, taskName + @"\" + fileName), FileMode.Open);
                    }
                    break;
                case "XLS":
                    if (subFolder.ToUpper() == "EXCELEXPORT")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport\";

                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                        // Underscores in the name become path separators, so "abc_report.xls"
                        // opens ExcelExport\abc\report.xls.
                        return File.Open(GetDownloadFilePath(filePath, fileName.Replace("_", @"\")), FileMode.Open);

                    }
                    else if (subFolder.ToUpper() == "NOTICEEXPORT")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\NoticeExport\";

                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                        return File.Open(GetDownloadFilePath(filePath, fileName), FileMode.Open);

                    }
                    else if (subFolder.ToUpper() == "INCIDENTOPERNEW")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\INCIDENTOPERNEW\";

                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                        return File.Open(GetDownloadFilePath(filePath, fileName), FileMode.Open);

                    }
                    else if (subFolder.ToUpper() == "EXPORTMAINTENANCEMAP")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExportMaintenanceMap\";

                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                        return File.Open(GetDownloadFilePath(filePath, fileName), FileMode.Open);

                    }else if(subFolder.ToUpper() == "AUXDATA"){
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport\";

                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                        // Same underscore-to-folder mapping and the same ExcelExport folder as
                        // EXCELEXPORT.
                        return File.Open(GetDownloadFilePath(filePath, fileName.Replace("_", @"\")), FileMode.Open);

                    }
                    break;
                case "TIF":
                    if (subFolder.ToUpper() == "PrintMapNew")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\PrintMapNew\";
                        return File.Open(GetDownloadFilePath(filePath, fileName), FileMode.Open);
                    }
                    break;
                case "DOC":
                    if (subFolder.ToUpper() == "GongShuiLiang")
                    {
                        filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\GongShuiLiang\";
                        return File.Open(GetDownloadFilePath(filePath, fileName), FileMode.Open);
                    }
                    break;
                default:
                    break;

            }
            // Fallback for every case that did not return above; subFolder and fileName are joined
            // under the solution's temp folder.
            return File.Open(GetDownloadFilePath(AppHome.CityTemp + @"\" + AppConfigXml.SolutionName, subFolder + @"\" + fileName), FileMode.Open);
        }

        /// <summary>
        /// Resolves baseFolder plus relativePath to an absolute path and throws
        /// UnauthorizedAccessException unless the result still starts with the base folder. For
        /// example, base C:\T\S with "..\x.png" resolves to C:\T\x.png, which lies outside C:\T\S\
        /// and is refused.
        /// </summary>
        private static string GetDownloadFilePath(string baseFolder, string relativePath)
        {
            // A single trailing separator is forced onto the root so that a sibling such as
            // C:\T\S2 cannot pass the prefix test for C:\T\S.
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(root + relativePath);
            // The comparison ignores case, matching how Windows paths usually compare.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Access to the requested file is denied.");
            }
            return fullPath;
        }

        /// <summary>
        /// Renders one image per page box returned by executeMapSize, saves the images into a new
        /// PrintMap_&lt;guid&gt; folder and zips them. Any exception inside the try comes back as
        /// IsSuccess false with its message, not as a thrown error.
        /// </summary>
        public PrintMapResult PrintMap(string mapServerName, string bbox, int bboxSR, string layers, string layerDefs, string format, string transparent, int dpi, string scale, string pageEdge, int pageDirection, string pageSize)
        {
            Double Scale = Double.NaN;
            PrintMapResult result = new PrintMapResult();
            MapServiceInfo mapInfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            MapServerClient theClient = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            try
            {
                //获取页面大小
                if (!string.IsNullOrEmpty(scale) && scale != "NaN")
                {
                    // An empty scale or the text "NaN" leaves Scale as NaN, and NaN later means
                    // each image is saved as rendered, without the paper-size canvas.
                    Scale = double.Parse(scale);
                }
                List<pxSize> pxSizes = executeMapSize(bbox, dpi, Scale, pageEdge, pageDirection, pageSize);
                string fileExt = "";
                format = format.ToLower();
                // The file extension comes from a substring test on the lower-cased format, so
                // "image/png" or "png32" both give ".png".
                if (format.IndexOf("png") > -1)
                {
                    fileExt = ".png";
                }
                else if (format.IndexOf("jpg") > -1)
                {
                    fileExt = ".jpg";
                }
                else if (format.IndexOf("gif") > -1)
                {
                    fileExt = ".gif";
                }
                else if (format.IndexOf("bmp") > -1)
                {
                    fileExt = ".bmp";
                }
                // pageSize holds two numbers in millimetres. pageDirection 0 takes the second as
                // canvas width and the first as height, and any other value swaps them.
                string[] pageSizes = pageSize.Split(',');
                double waterMarkLeft = pageDirection == 0 ? double.Parse(pageSizes[1]) : double.Parse(pageSizes[0]);
                double waterMarkTop = pageDirection == 0 ? double.Parse(pageSizes[0]) : double.Parse(pageSizes[1]);
                // Millimetres become pixels by dividing by 25.4 and multiplying by dpi, then round
                // half up. For example, "297,210" at 96 dpi with direction 0 gives 210 mm = 793.7
                // px, rounded to 794 wide, and 297 mm = 1122.5 px, rounded to 1123 high.
                double waterMarkTopPx = (waterMarkTop / 25.4) * dpi;
                double waterMarkLeftPx = (waterMarkLeft / 25.4) * dpi;
                int waterMarkTopPxInt = (waterMarkTopPx - ((int)waterMarkTopPx) >= 0.5) ? (int)(Math.Ceiling(waterMarkTopPx)) : (int)(Math.Floor(waterMarkTopPx));
                int waterMarkLeftPxInt = (waterMarkLeftPx - ((int)waterMarkLeftPx) >= 0.5) ? (int)(Math.Ceiling(waterMarkLeftPx)) : (int)(Math.Floor(waterMarkLeftPx));
                // A new GUID folder per call keeps concurrent prints from overwriting each other's
                // files. The same name, without the prefix, also names the zip.
                string subFilefolder = Guid.NewGuid().ToString();
                //获取存放文件地址！
                string filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\PrintMap_" + subFilefolder;
                result.subFolder = "PrintMap_" + subFilefolder;
                result.fileNameList = new List<string>();
                if (string.IsNullOrEmpty(format))
                {
                    format = "PNG";
                }
                // The format sent to the map server is reduced to GIF, JPG or PNG. Anything
                // unrecognised, including bmp, is requested as PNG, while the file extension
                // chosen above is kept.
                if (format.ToUpper().IndexOf("GIF") != -1)
                {
                    format = "GIF";
                }
                else if (format.ToUpper().IndexOf("JPG") != -1 || format.ToUpper().IndexOf("JPEG") != -1)
                {
                    format = "JPG";
                }
                else
                {
                    format = "PNG";
                }
                if (!System.IO.Directory.Exists(filePath))
                {
                    System.IO.Directory.CreateDirectory(filePath);
                }

                foreach (pxSize item in pxSizes)
                {
                    string fileName = item.name + fileExt;
                    Extent ext = CityServer.DataTypes.Extent.fromBoundingBox(item.box);
                    // Each page box is turned into an extent and requested at the pixel size
                    // computed for that page. transparent counts only when it equals exactly
                    // "true".
                    byte[] mapImage = theClient.GetMapEx(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax, Convert.ToInt32(item.width), Convert.ToInt32(item.height), bboxSR, layers, transparent == "true" ? 1 : 0, dpi, format, layerDefs);
                    using (System.IO.Stream buf = new System.IO.MemoryStream(mapImage))
                    {
                        buf.Seek(0, SeekOrigin.Begin);


                        using (System.Drawing.Image newMap = System.Drawing.Image.FromStream(buf))
                        {
                            // With a fixed scale the map image is drawn centered on a blank canvas
                            // of the paper pixel size. If the map is larger than the canvas, the
                            // offset is negative and its edges fall outside the canvas.
                            if (Double.IsNaN(Scale))
                            {
                                newMap.Save(filePath + @"\" + fileName);
                            }
                            else
                            {
                                using (System.Drawing.Image newIamge = new Bitmap(waterMarkLeftPxInt, waterMarkTopPxInt))
                                {
                                    using (Graphics gp = Graphics.FromImage(newIamge))
                                    {
                                        Point point = new Point((newIamge.Width - newMap.Width) / 2, (newIamge.Height - newMap.Height) / 2);
                                        gp.DrawImage(newMap, point);
                                        newIamge.Save(filePath + @"\" + fileName);
                                    }
                                }

                            }
                            result.fileNameList.Add(fileName);
                        }
                    }
                }

                // The zip is built from the names saved so far, and zipFileUrl is set only when at
                // least one page was written.
                ZipFiles(result.fileNameList, filePath, subFilefolder + ".zip");
                if (result.fileNameList.Count > 0)
                {
                    result.zipFileUrl = subFilefolder + ".zip";
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// Parses the form body; bboxSR, dpi and pageDirection go through int.Parse here, outside
        /// PrintMap's try block, so a missing or non-numeric value throws instead of returning a
        /// failed result.
        /// </summary>
        public PrintMapResult PrintMapPost(string mapServerName, System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postBodyParams = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string bbox = postBodyParams["bbox"];
                int bboxSR = int.Parse(postBodyParams["bboxSR"]);
                string layers = postBodyParams["layers"];
                string layerDefs = postBodyParams["layerDefs"];
                string format = postBodyParams["format"];
                string transparent = postBodyParams["transparent"];
                int dpi = int.Parse(postBodyParams["dpi"]);
                string scale = postBodyParams["scale"];
                string pageEdge = postBodyParams["pageEdge"];
                int pageDirection = int.Parse(postBodyParams["pageDirection"]);
                string pageSize = postBodyParams["pageSize"];
                return PrintMap(mapServerName, bbox, bboxSR, layers, layerDefs, format, transparent, dpi, scale, pageEdge, pageDirection, pageSize);
            }
        }

        /// <summary>
        /// Lays out print pages for an extent. scale -1 fits the whole extent onto one page inside
        /// the given margins. Any other scale at or below 1 is a representative fraction, such as
        /// 0.001 for 1:1000, and produces a grid of pages. The grid is returned with the top row
        /// first. A scale above 1 is refused.
        /// </summary>
        public List<List<PageMapInfo>> CalcPage(string mapServerName, string geometry, double scale, string paperSize, string margin, double dpi, string orientation)
        {
            if (scale > 1)
            {
                throw new Exception("比例尺不支持");
            }

            List<List<PageMapInfo>> result = new List<List<PageMapInfo>>();
            List<List<PageMapInfo>> rtnResult = new List<List<PageMapInfo>>();

            // PixelPerMM turns paper millimetres into pixels, and mPerPixel turns pixels back into
            // metres on paper. At 96 dpi they are about 3.78 and 0.0002646.
            double mmPerInch = 25.4;
            double PixelPerMM = dpi / mmPerInch;
            double mPerPixel =mmPerInch / dpi / 1000.0;
            Extent extent = Extent.fromJSON(geometry);
            double pixWidth;
            double pixHeight;
            int virtualPixWidth;
            int virtualPixHeight;

            // GetPaperSize supplies paper width and height in the units that are multiplied by
            // PixelPerMM below, plus optional virtual pixel sizes, where -1 means none. It returns
            // false for an unknown paper name.
            if (!GetPaperSize(paperSize, orientation, out pixWidth, out pixHeight, out virtualPixWidth, out virtualPixHeight))
            {
                throw new Exception("纸张大小未识别");
            }

            double pixWidth1 = Convert.ToInt32(pixWidth * PixelPerMM);
            double pixHeight1 = Convert.ToInt32(pixHeight * PixelPerMM);

            // margin is "left,top,right,bottom" in the same units as the paper. For example, A4
            // portrait at 96 dpi is 794x1123 px, and margins of 10 each (37.8 px) leave a 718x1047
            // area.
            if (scale == -1)
            {
                PageMapInfo vPage = new PageMapInfo();
                double left = (double.Parse(margin.Split(',')[0]) * PixelPerMM);
                double top = (double.Parse(margin.Split(',')[1]) * PixelPerMM);
                vPage.left = Convert.ToInt32(left);
                vPage.top = Convert.ToInt32(top);
                double right = (double.Parse(margin.Split(',')[2]) * PixelPerMM);
                double bottom = (double.Parse(margin.Split(',')[3]) * PixelPerMM);
                vPage.width = Convert.ToInt32(pixWidth1 - left - right);
                vPage.height = Convert.ToInt32(pixHeight1 - top - bottom);

                if (vPage.width < 1 || vPage.height < 1)
                {
                    throw new Exception("边距设置错误");
                }
                // The drawing area is shrunk on one axis to the extent's aspect ratio and centered
                // on that axis. For example, a 2000x1000 extent (ratio 2) in a 718x1047 area gets
                // height 359 and top (1123-359)/2 = 382.
                double extentRate = (extent.xmax - extent.xmin) / (extent.ymax - extent.ymin);
                if (extentRate < (vPage.width * 1.0) / (vPage.height * 1.0))
                {
                    vPage.width = Convert.ToInt32(extentRate * vPage.height);
                    vPage.left = Convert.ToInt32((pixWidth1 - vPage.width) / 2);
                }
                else
                {
                    vPage.height = Convert.ToInt32(vPage.width / extentRate);
                    vPage.top = Convert.ToInt32((pixHeight1 - vPage.height) / 2);
                }
                vPage.extent = Extent.fromJSON(geometry);
                vPage.dpi = dpi;
                vPage.paperPixWidth = Convert.ToInt32(pixWidth1);
                vPage.paperPixHeight = Convert.ToInt32(pixHeight1);
                if (virtualPixWidth != -1 && virtualPixHeight != -1)
                {
                    vPage.virtualPaperPixWidth = virtualPixWidth;
                    vPage.virtualPaperPixHeight = virtualPixHeight;
                }
                else
                {
                    vPage.virtualPaperPixWidth = Convert.ToInt32(pixWidth1);
                    vPage.virtualPaperPixHeight = Convert.ToInt32(pixHeight1);
                }
                rtnResult.Add(new List<PageMapInfo> { vPage });
                return rtnResult;
            }

            // Extent width times scale times 1000 gives the printed size in paper millimetres. For
            // example, 500 m at 0.001 is 500 mm, and on 297 mm paper that needs ceil(500/297) = 2
            // pages across.
            double dataPixWidth = (extent.xmax - extent.xmin) * scale * 1000;
            double dataPixHeight = (extent.ymax - extent.ymin) * scale * 1000;
            int pageNumWidth = Convert.ToInt32(Math.Ceiling(dataPixWidth / pixWidth));
            int pageNumHeight = Convert.ToInt32(Math.Ceiling(dataPixHeight / pixHeight));

            // The grid is filled bottom-up: row 0 starts at extent.ymin. It is reversed only at
            // the end.
            for (int i = 0; i < pageNumHeight; i++)
            {
                List<PageMapInfo> listPages = new List<PageMapInfo>();
                for (int j = 0; j < pageNumWidth; j++)
                {
                    listPages.Add(new PageMapInfo());
                }
                result.Add(listPages);
            }

            //计算基础偏移量
            int offsetX = Convert.ToInt32((pageNumWidth * pixWidth - dataPixWidth) / 2);
            int offsetY = Convert.ToInt32((pageNumHeight * pixHeight - dataPixHeight) / 2);
            double offsetXmm = offsetX * PixelPerMM;
            double offsetYmm = offsetY * PixelPerMM;

            for (int curRow = 0; curRow < pageNumHeight; curRow++)
            {
                for (int curCol = 0; curCol < pageNumWidth; curCol++)
                {
                    result[curRow][curCol].paperPixWidth = Convert.ToInt32(pixWidth1);
                    result[curRow][curCol].paperPixHeight = Convert.ToInt32(pixHeight1);
                    result[curRow][curCol].dpi = dpi;
                    //计算左页边距
                    if (pageNumWidth == 1)
                    {
                        result[curRow][curCol].left = Convert.ToInt32(offsetXmm / 2);
                    }
                    else if (curCol == 0)
                    {
                        result[curRow][curCol].left = Convert.ToInt32(offsetXmm);
                    }
                    else
                    {
                        result[curRow][curCol].left = 0;
                    }
                    //计算上页边距
                    if (pageNumHeight == 1)
                    {
                        result[curRow][curCol].top = Convert.ToInt32(offsetYmm / 2);
                    }
                    else if (curRow == pageNumHeight - 1)
                    {
                        result[curRow][curCol].top = Convert.ToInt32(offsetYmm);
                    }
                    else
                    {
                        result[curRow][curCol].top = 0;
                    }

                    //计算宽度值
                    if (curCol == 0 || curCol == pageNumWidth - 1)
                    {
                        result[curRow][curCol].width = Convert.ToInt32(pixWidth1 - offsetXmm);
                    }
                    else
                    {
                        result[curRow][curCol].width = Convert.ToInt32(pixWidth1);
                    }
                    //计算高度
                    if (curRow == 0 || curRow == pageNumHeight - 1)
                    {
                        result[curRow][curCol].height = Convert.ToInt32(pixHeight1 - offsetYmm);
                    }
                    else
                    {
                        result[curRow][curCol].height = Convert.ToInt32(pixHeight1);
                    }
                    result[curRow][curCol].extent = new Extent();

                    // Pixels times mPerPixel divided by scale gives ground metres. In the 500 m
                    // example, column 1 starts (1123-177.6) px x 0.0002646 / 0.001, about 250 m,
                    // to the right of xmin. The first and last tiles are pinned to the extent's
                    // own edges.
                    if (curCol == 0)
                        result[curRow][curCol].extent.xmin = extent.xmin;
                    else
                        result[curRow][curCol].extent.xmin = extent.xmin + (pixWidth1 - offsetXmm) * mPerPixel / scale + pixWidth1 * mPerPixel * (curCol - 1) / scale;

                    if (curCol == pageNumWidth - 1)
                        result[curRow][curCol].extent.xmax = extent.xmax;
                    else
                        result[curRow][curCol].extent.xmax = extent.xmin + (pixWidth1 - offsetXmm) * mPerPixel / scale + pixWidth1 * mPerPixel * curCol / scale;

                    if (curRow == 0)
                        result[curRow][curCol].extent.ymin = extent.ymin;
                    else
                        result[curRow][curCol].extent.ymin = extent.ymin + (pixHeight1 - offsetYmm) * mPerPixel / scale + pixHeight1 * mPerPixel * (curRow - 1) / scale;

                    if (curRow == pageNumHeight - 1)
                        result[curRow][curCol].extent.ymax = extent.ymax;
                    else
                        result[curRow][curCol].extent.ymax = extent.ymin + (pixHeight1 - offsetYmm) * mPerPixel / scale + pixHeight1 * mPerPixel * curRow / scale;

                    // Virtual paper sizes from GetPaperSize win when both are set; otherwise the
                    // real paper pixel size is repeated.
                    if (virtualPixWidth != -1 && virtualPixHeight != -1)
                    {
                        result[curRow][curCol].virtualPaperPixWidth = virtualPixWidth;
                        result[curRow][curCol].virtualPaperPixHeight = virtualPixHeight;
                    }
                    else
                    {
                        result[curRow][curCol].virtualPaperPixWidth = Convert.ToInt32(pixWidth1);
                        result[curRow][curCol].virtualPaperPixHeight = Convert.ToInt32(pixHeight1);
                    }
                }
            }
            // Rows are copied in reverse so the result reads top to bottom, matching screen order.
            for (int i = 0; i < pageNumHeight; i++)
            {
                List<PageMapInfo> rowList = new List<PageMapInfo>();
                for (int j = 0; j < pageNumWidth; j++)
                {
                    rowList.Add(result[pageNumHeight - i - 1][j]);
                }
                rtnResult.Add(rowList);
            }
            return rtnResult;
        }

        /// <summary>
        /// Parses the form body; scale and dpi go through double.Parse, so a missing field throws
        /// and the number format follows the current culture.
        /// </summary>
        public List<List<PageMapInfo>> CalcPagePost(string mapServerName, System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postBodyParams = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string geometry = postBodyParams["geometry"];
                double scale = double.Parse(postBodyParams["scale"]);
                string paperSize = postBodyParams["paperSize"];
                string margin = postBodyParams["margin"];
                double dpi = double.Parse(postBodyParams["dpi"]);
                string orientation = postBodyParams["orientation"];
                return CalcPage(mapServerName, geometry, scale, paperSize, margin, dpi, orientation);
            }
        }
    }
}
