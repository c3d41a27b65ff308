/*
 * Serves the cross-section ("break surface") analysis endpoints of the REST service, plus
 * CAD-export log queries and an isolated-point check. Each *Post method reads a form-encoded body
 * and passes its fields to the matching GET-style method, so both routes share one code path. The
 * task methods unpack a JSON parameter blob and route type "3" to ConnectionJudge2; every other
 * type goes to BreakSurface or TalmeRelBreakSurface. TalmeRelBreakSurface calls the GIS server and
 * splits its byte reply into two XML feature lists and a JPEG. It saves the image under the temp
 * breakSurface folder, which BreakSurfaceImgs later reads back by file name. The CAD log methods
 * query the workflow database directly with SqlClient.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Xml;
using CityServer.DataTypes;
using CityServer.DataTypes.db;
using CityServer.DataTypes.DB;
using CityServer.ExportExcel.Utilities;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.Controls;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.CommonOper;
using CityServer.Lawer.GISServerK9.supportClasses.DataManager;
using CityServer.Lawer.GISServerK9.supportClasses.ExportIndoorCad;
using CityServer.Lawer.GISServerK9.supportClasses.TalmeRelOper;
using CityServer.Lawer.GISServerK9.supportClasses.TalmeRelOper.DataManager;
using CityServer.Lawer.GPServerK9.GPUtils;
using CityServer.Lawer.GPServerK9.GPUtils.GPModels;
using CityServer.Lawer.MobileServers.supportClasses;
using CityServer.Lawer.OA;
using CityServer.Lawer.Utilities;
using CityServer.Lawer.Utilities.ServiceController.supportClasses;
using Newtonsoft.Json;
using NetServ.Net.Json;
using NPOI.HSSF.Util;
using JsonWriter = NetServ.Net.Json.JsonWriter;

namespace CityServer.GPServer {
    public partial class REST : IREST {

        /// <summary>
        /// Builds the task description that a client fetches before running the analysis: one
        /// required GPString input holding the JSON parameters and one GPDataStream output.
        /// FillJsonObjectByTaskInfo turns the description into a JsonObject, which is written as
        /// UTF-8 bytes so they match the charset named in the content type. TalmeRelBreakSurface
        /// returns this when it gets neither a type nor a line layer name.
        /// </summary>
        private Message getBreakSurfaceMetaData(string mapServerName) {
            TaskInfo taskInfo = new TaskInfo();
            taskInfo.name = "BreakSurfaceTask";
            taskInfo.displayName = "断面图分析";
            taskInfo.description = "通过选择设置断面图类型,包括横断面和纵断面，设置断面输入参数，获取断面分析结果";
            taskInfo.category = "";
            taskInfo.helpUrl = "";
            taskInfo.executionType = "esriExcutionTypeSynchronous";

            taskInfo.parameters = new List<TaskInfoParameter>();
            TaskInfoParameter para = new TaskInfoParameter();
            para.name = "break_Surface_As_Json";
            para.dataType = "GPString";
            para.displayName = "Break Surface As Json";
            para.description = "断面图输入参数";
            para.direction = "esriGPParameterDirectionInput";
            para.defaultValue = "";
            para.parameterType = "esriGPParameterTypeRequired";
            para.category = "";

            TaskInfoParameter resultPara = new TaskInfoParameter();
            resultPara.name = "AnalyseResult";
            resultPara.dataType = "GPDataStream";
            resultPara.displayName = "断面分析结果";
            resultPara.description = "分析输出结果";
            resultPara.direction = "esriGPParameterDirectionOutput";
            resultPara.defaultValue = null;
            resultPara.parameterType = "esriGPParameterTypeRequired";
            resultPara.category = "";

            taskInfo.parameters.Add(para);
            taskInfo.parameters.Add(resultPara);

            JsonObject jsonObject = new JsonObject();
            FillJsonObjectByTaskInfo(taskInfo, ref jsonObject);

            JsonWriter jWriter = new JsonWriter();
            jsonObject.Write(jWriter);
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(jWriter.ToString());

            MemoryStream memoryStream = new MemoryStream(buffer);
            return WebOperationContext.Current.CreateStreamResponse(memoryStream, "application/json; charset=utf-8");
        }

        /// <summary>
        /// The body is decoded with Encoding.Default and parsed as a query string, so any field
        /// missing from the form arrives as null in BreakSurface.
        /// </summary>
        public Message BreakSurfacePost(string mapServerName, Stream requestStream) {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default)) {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string breakSurfaceType = parameters["breakSurfaceType"];
                string geometryType = parameters["geometryType"];
                string geometry1 = parameters["geometry1"];
                string geometry2 = parameters["geometry2"];
                string objectIds = parameters["objectIds"];
                string lineSFName = parameters["lineSFName"];

                return BreakSurface(mapServerName, breakSurfaceType, geometryType, geometry1, geometry2, objectIds, lineSFName);
            }
        }

        /// <summary>
        /// Converting backslashes to slashes before Path.GetFileName keeps only the last path
        /// segment, so "sub\\a.jpg" becomes "a.jpg" inside the breakSurface temp folder. That is
        /// the same folder TalmeRelBreakSurface writes its GUID-named images to. The response is
        /// always labelled image/jpeg, and File.OpenRead throws if no such file exists.
        /// </summary>
        public Stream BreakSurfaceImgs(string mapServerName,string fileName) {
            string tempPath = AppHome.CityTemp + "\\" +
                           AppConfigXml.SolutionName +
                           "\\breakSurface\\" + Path.GetFileName(fileName.Replace('\\', '/'));

            FileStream fileStream = File.OpenRead(tempPath);
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            fileStream.Flush();

            return fileStream;
        }

        /// <summary>
        /// Converts an XML string whose root is xmlDocument into a JSON array of features. Each
        /// child of the root is one feature, and its child elements become attributes, except for
        /// the geometry fields and the listed flag and ID fields. Only point ("点") and line ("线")
        /// geometries are filled; any other GeomType yields an empty geometry object.
        /// </summary>
        private JsonArray GetJsonFeatures(string resultString) {
            JsonArray jFeaturesArray = new JsonArray();

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(resultString);
            XmlNode featuresNode = xDoc.SelectSingleNode("/xmlDocument");
            // Both values are declared outside the feature loop, so a feature that lacks GeomType
            // or xyPoints keeps the value read for the feature before it.
            string geomType = "";
            string xyPoints = "";
            foreach (XmlNode fNode in featuresNode.ChildNodes) {
                JsonObject jFea = new JsonObject();
                JsonObject jAttr = new JsonObject();

                foreach (XmlNode fChildNode in fNode.ChildNodes) {
                    if (fChildNode.LocalName == "GeomType") {
                        geomType = fChildNode.InnerText;
                    } else if (fChildNode.LocalName == "xyPoints") {
                        xyPoints = fChildNode.InnerText;
                    } else if (fChildNode.LocalName != "LayerID" &&
                               fChildNode.LocalName != "ElemID" &&
                                fChildNode.LocalName != "mpLength" &&
                                fChildNode.LocalName != "MediaFlag" &&
                                   fChildNode.LocalName != "AuxFlag" &&
                                   fChildNode.LocalName != "CompletedPicFlag"  //完成情况图标，不需要返回
                            ) {
                        jAttr.Add(fChildNode.LocalName, fChildNode.InnerText);
                    }
                }


                jFea.Add("attributes", jAttr);

                JsonObject jGeom = new JsonObject();
                // xyPoints is a flat comma-separated list x1,y1,x2,y2,... For a point only the
                // first pair is used. For a line, "1,2,3,4" becomes paths [[[1,2],[3,4]]], a
                // single path.
                string[] xyArray = xyPoints.Split(',');
                if (geomType == "点") {
                    jGeom.Add("x", double.Parse(xyArray[0]));
                    jGeom.Add("y", double.Parse(xyArray[1]));
                } else if (geomType == "线") {

                    JsonArray jPaths = new JsonArray();
                    JsonArray jPath = new JsonArray();
                    for (int i = 0; i < xyArray.Length; i++) {
                        JsonArray jXY = new JsonArray();
                        jXY.Add(double.Parse(xyArray[i]));
                        // The pre-increment takes the y value inside the same iteration, so i
                        // moves by two per pass. The list must hold an even number of values,
                        // because with an odd count the last ++i indexes past the array.
                        jXY.Add(double.Parse(xyArray[++i]));

                        jPath.Add(jXY);
                    }
                    jPaths.Add(jPath);

                    jGeom.Add("paths", jPaths);
                }


                jFea.Add("geometry", jGeom);

                jFeaturesArray.Add(jFea);
            }

            return jFeaturesArray;
        }



        /// <summary>
        /// Unpacks the JSON parameter object into strings and numbers, then dispatches on
        /// breakSurfaceType. The object is expected to carry breakSurfaceType, point1, point2,
        /// mapExtent, viewWidth, viewHeight, objectIds and lineSFName. geometryType is fixed to
        /// civGeometryPoint here because the endpoints always arrive as point objects.
        /// </summary>
        public Message BreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson) {

            // An empty or missing blob returns a JSON error body with code 1001 as plain text
            // instead of throwing.
            if (string.IsNullOrEmpty(breakSurfaceAsJson))
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"参数不正确\",\"code\":\"1001\"}}",
                                                                                "application/json; charset=utf-8");

            string breakSurfaceType = "1";
            string geometryType = "civGeometryPoint";
            string geometry1 = "";
            string geometry2 = "";
            double viewWidth = 0;
            double viewHeight = 0;
            Extent mapExtent = new Extent();
            string objectIds = "";
            string lineSFName = "";

            // The blob is parsed only when its first token opens an object. Otherwise the defaults
            // stand: type "1" with empty geometries is passed on to BreakSurface.
            JsonParser jParser = new JsonParser(new StringReader(breakSurfaceAsJson), true);
            JsonParser.TokenType tokenType = jParser.NextToken();
            if (tokenType == JsonParser.TokenType.OBJECT_START) {
                JsonObject jsonObject = (JsonObject)jParser.ParseNext();

                breakSurfaceType = jsonObject["breakSurfaceType"].ToString();
                JsonObject mPoint1 = (jsonObject["point1"] as JsonObject);
                JsonObject mPoint2 = (jsonObject["point2"] as JsonObject);
                JsonObject extentJson = (jsonObject["mapExtent"] as JsonObject);
                viewWidth = double.Parse(jsonObject["viewWidth"].ToString());
                viewHeight = double.Parse(jsonObject["viewHeight"].ToString());

                objectIds = jsonObject["objectIds"].ToString();
                lineSFName = jsonObject["lineSFName"].ToString();

                // The point and extent objects are written back out to JSON text because
                // MapPoint.fromJSON and Extent.fromJSON take strings.
                JsonWriter jWriter2 = new JsonWriter();
                mPoint1.Write(jWriter2);
                geometry1 = jWriter2.ToString();

                JsonWriter jWriter3 = new JsonWriter();
                mPoint2.Write(jWriter3);
                geometry2 = jWriter3.ToString();

                JsonWriter jWriter4 = new JsonWriter();
                extentJson.Write(jWriter4);
                mapExtent = Extent.fromJSON(jWriter4.ToString());
            }
            // Type "3" needs the view size and extent to size its search boxes. The other types
            // use the two points or the object IDs with the line layer name.
            if (breakSurfaceType == "3") {
                return ConnectionJudge2(mapServerName, geometry1, geometry2, viewWidth, viewHeight, mapExtent);
            } else
            return BreakSurface(mapServerName, breakSurfaceType, geometryType, geometry1, geometry2, objectIds, lineSFName);
        }
        /// <summary>
        /// Builds a search square around each clicked point and asks getConnectionJudge about the
        /// pair. minLength is the map units per pixel, taking the larger of the two axes. For
        /// example, an extent 1000 units wide over 500 px gives 2, and 600 units high over 400 px
        /// gives 1.5, so minLength is 2. Each box then reaches 4 × 2 = 8 units from its point, an
        /// area 16 units square, which is about eight pixels across on screen.
        /// </summary>
        public Message ConnectionJudge2(string mapServerName, string point1, string point2, double viewWidth, double viewHeight, Extent mapExtent) {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            double minLength = Math.Max((mapExtent.xmax - mapExtent.xmin) / viewWidth, (mapExtent.ymax - mapExtent.ymin) / viewHeight);

            CityServer.Lawer.GISServerK9.supportClasses.D_Dot startPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot();
            CityServer.Lawer.GISServerK9.supportClasses.D_Dot endPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot();


            MapPoint civDotPoint = MapPoint.fromJSON(point1);
            startPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot() {
                x = civDotPoint.x,
                y = civDotPoint.y
            };


            MapPoint civDotPoint2 = MapPoint.fromJSON(point2);
            endPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot() {
                x = civDotPoint2.x,
                y = civDotPoint2.y
            };

            CityServer.Lawer.GISServerK9.supportClasses.D_Rect startExtent = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect() {
                xmin = startPoint.x - double.Parse((minLength * 4).ToString()),
                ymin = startPoint.y - double.Parse((minLength * 4).ToString()),
                xmax = startPoint.x + double.Parse((minLength * 4).ToString()),
                ymax = startPoint.y + double.Parse((minLength * 4).ToString())
            };

            CityServer.Lawer.GISServerK9.supportClasses.D_Rect endExtent = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect() {
                xmin = endPoint.x - double.Parse((minLength * 4).ToString()),
                ymin = endPoint.y - double.Parse((minLength * 4).ToString()),
                xmax = endPoint.x + double.Parse((minLength * 4).ToString()),
                ymax = endPoint.y + double.Parse((minLength * 4).ToString())
            };
            
            // The type tag is added before the result is wrapped, so the response of this path
            // carries "3" just as TalmeRelBreakSurface's responses carry their type.
            JsonObject jsonObject = getConnectionJudge(mapService, startPoint, endPoint, startExtent, endExtent);
            jsonObject.Add("breakSurfaceType", "3");

            JsonObject jFeaturesObject = new JsonObject();
            FillBreakSurfaceTaskResultJsonObject(jsonObject, jFeaturesObject);

            JsonWriter jWriter = new JsonWriter();
            jFeaturesObject.Write(jWriter);

            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(jWriter.ToString());
            MemoryStream memoryStream = new MemoryStream(buffer);
            return WebOperationContext.Current.CreateStreamResponse(memoryStream, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Form-encoded version of BreakSurfaceTask. It reads the f and breakSurfaceAsJson fields
        /// and forwards them unchanged.
        /// </summary>
        public Message BreakSurfaceTaskPost(string mapServerName, Stream requestStream) {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default)) {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string f = parameters["f"];
                string breakSurfaceAsJson = parameters["breakSurfaceAsJson"];



                return BreakSurfaceTask(mapServerName, f, breakSurfaceAsJson);
            }
        }

        /// <summary>
        /// Parses the same parameter object as BreakSurfaceTask, but sends non-"3" types to
        /// TalmeRelBreakSurface, and its empty-input error uses a different message. Changes to the
        /// expected JSON keys must be made in both methods.
        /// </summary>
        public Message TalmeRelBreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson) {

            if (string.IsNullOrEmpty(breakSurfaceAsJson))
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                "application/json; charset=utf-8");

            string breakSurfaceType = "1";
            string geometryType = "civGeometryPoint";
            string geometry1 = "";
            string geometry2 = "";
            double viewWidth = 0;
            double viewHeight = 0;
            Extent mapExtent = new Extent();
            string objectIds = "";
            string lineSFName = "";

            JsonParser jParser = new JsonParser(new StringReader(breakSurfaceAsJson), true);
            JsonParser.TokenType tokenType = jParser.NextToken();
            if (tokenType == JsonParser.TokenType.OBJECT_START) {
                JsonObject jsonObject = (JsonObject)jParser.ParseNext();

                breakSurfaceType = jsonObject["breakSurfaceType"].ToString();
                JsonObject mPoint1 = (jsonObject["point1"] as JsonObject);
                JsonObject mPoint2 = (jsonObject["point2"] as JsonObject);
                JsonObject extentJson = (jsonObject["mapExtent"] as JsonObject);
                viewWidth = double.Parse(jsonObject["viewWidth"].ToString());
                viewHeight = double.Parse(jsonObject["viewHeight"].ToString());

                objectIds = jsonObject["objectIds"].ToString();
                lineSFName = jsonObject["lineSFName"].ToString();

                JsonWriter jWriter2 = new JsonWriter();
                mPoint1.Write(jWriter2);
                geometry1 = jWriter2.ToString();

                JsonWriter jWriter3 = new JsonWriter();
                mPoint2.Write(jWriter3);
                geometry2 = jWriter3.ToString();

                JsonWriter jWriter4 = new JsonWriter();
                extentJson.Write(jWriter4);
                mapExtent = Extent.fromJSON(jWriter4.ToString());
            }
            if (breakSurfaceType == "3") {
                return ConnectionJudge2(mapServerName, geometry1, geometry2, viewWidth, viewHeight, mapExtent);
            } else
            return TalmeRelBreakSurface(mapServerName, breakSurfaceType, geometryType, geometry1, geometry2, objectIds, lineSFName);
        }

        /// <summary>
        /// Form-encoded version of TalmeRelBreakSurfaceTask, with the same field names as
        /// BreakSurfaceTaskPost.
        /// </summary>
        public Message TalmeRelBreakSurfaceTaskPost(string mapServerName, Stream requestStream) {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default)) {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string f = parameters["f"];
                string breakSurfaceAsJson = parameters["breakSurfaceAsJson"];


                return TalmeRelBreakSurfaceTask(mapServerName, f, breakSurfaceAsJson);
            }
        }

        /// <summary>
        /// Runs the cross-section on the GIS server and returns pipe lines, pipe points and a saved
        /// section image as JSON. All validation failures return the same code 1001 error text, so
        /// callers cannot tell the causes apart from the response.
        /// </summary>
        public Message TalmeRelBreakSurface(string mapServerName, string breakSurfaceType, string geometryType, string geometry1, string geometry2, string objectIds, string lineSFName) {
            // A call with neither a type nor a line layer name is treated as a request for the
            // task description rather than an analysis.
            if (string.IsNullOrEmpty(breakSurfaceType) && string.IsNullOrEmpty(lineSFName))
                return getBreakSurfaceMetaData(mapServerName);

            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

            if (mapService == null)
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                                "application/json; charset=utf-8");

            CityServer.Lawer.GISServerK9.supportClasses.D_Dot startPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot();
            CityServer.Lawer.GISServerK9.supportClasses.D_Dot endPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot();
            // Type 1 is a section between two points: geometryType must be civGeometryPoint or
            // Point, and geometry1 and geometry2 are point JSON. Type 2 needs object IDs and a
            // line layer name, and leaves both points at their default D_Dot values. Other numeric
            // types pass through without checks.
            if (Convert.ToInt16(breakSurfaceType) == 1) {
                if (geometryType != "civGeometryPoint" && geometryType != "Point")
                    return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                                "application/json; charset=utf-8");

                MapPoint civDotPoint = MapPoint.fromJSON(geometry1);
                startPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot() {
                    x = civDotPoint.x,
                    y = civDotPoint.y
                };


                MapPoint civDotPoint2 = MapPoint.fromJSON(geometry2);
                endPoint = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot() {
                    x = civDotPoint2.x,
                    y = civDotPoint2.y
                };
            } else if (Convert.ToInt16(breakSurfaceType) == 2) {
                if (string.IsNullOrWhiteSpace(objectIds))
                    return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                                    "application/json; charset=utf-8");
                if (string.IsNullOrEmpty(lineSFName))
                    return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                                "application/json; charset=utf-8");
            }



            JsonObject jsonObject = new JsonObject();

            // Everything the server needs travels in this one operation object. The client
            // connects to the GIS server address registered for the map service and passes the
            // caller's IP.
            PwTalmeRelSurfaceOpr pwTalmeRelSurfaceOpr = new PwTalmeRelSurfaceOpr();
            pwTalmeRelSurfaceOpr.mapName = mapService.mapName;
            pwTalmeRelSurfaceOpr.breaksurfaceType = int.Parse(breakSurfaceType);
            pwTalmeRelSurfaceOpr.pntDot0 = startPoint;
            pwTalmeRelSurfaceOpr.pntDot1 = endPoint;
            pwTalmeRelSurfaceOpr.nObjIDs = objectIds;
            pwTalmeRelSurfaceOpr.lineSFName = lineSFName;
            TalmeRelOperClient talmeRelOperClient = new TalmeRelOperClient(mapService.GetGISServerIP(),
                                                                         mapService.GetGISServerPort(),
                                                                         ClientInfo.GetClientIP());
            byte[] resultResponse = talmeRelOperClient.TalmeRelProfileMapAnly(pwTalmeRelSurfaceOpr);
            // The reply is laid out as [line features XML]#[point features XML]#[image bytes],
            // split on the first two '#' bytes. For a 100-byte reply with '#' at 30 and 70, the
            // lines take bytes 0–29, the points take bytes 31–69 (70 − 30 − 1 = 39 bytes) and the
            // image takes bytes 71–99 (100 − 70 − 1 = 29 bytes). Both separators must be present,
            // because with fewer the image length goes negative.
            if (resultResponse != null && resultResponse.Length > 0) {
                int count1 = 0;
                int totalLength = resultResponse.Length;

                while (count1 < totalLength) {
                    if (resultResponse[count1] == '#') {
                        break;
                    }
                    count1++;
                }

                // The text parts are decoded with Encoding.Default, the same encoding used to read
                // request bodies here.
                string resultString = System.Text.Encoding.Default.GetString(resultResponse, 0, count1);

                // The server sends bare sibling feature elements, so they are wrapped in an
                // xmlDocument root to form one loadable document with the root that
                // GetJsonFeatures selects.
                resultString = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + resultString + "</xmlDocument>";
                JsonArray jAryFeatures1 = GetJsonFeatures(resultString);
                jsonObject.Add("pipeLines", jAryFeatures1);

                int count2 = count1 + 1;
                while (count2 < totalLength) {
                    if (resultResponse[count2] == '#') {
                        break;
                    }
                    count2++;
                }
                string resultString2 = System.Text.Encoding.Default.GetString(resultResponse, count1 + 1, count2 - count1 - 1);

                resultString2 = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + resultString2 + "</xmlDocument>";
                JsonArray jAryFeatures2 = GetJsonFeatures(resultString2);
                jsonObject.Add("pipePoints", jAryFeatures2);

                byte[] imageData = new byte[totalLength - count2 - 1];
                Array.Copy(resultResponse, count2 + 1, imageData, 0, totalLength - count2 - 1);
                // A new GUID per request gives each image a unique name, so concurrent analyses
                // never overwrite one another's file.
                string bsImageId = Guid.NewGuid().ToString();
                string imageSavePath = AppHome.CityTemp + "\\" +
                               AppConfigXml.SolutionName +
                               "\\breakSurface\\";


                string outImagePath = imageSavePath + bsImageId + ".jpg";
                // The folder is created on first use, since a fresh temp root may not have it yet.
                if (!Directory.Exists(imageSavePath))
                    Directory.CreateDirectory(imageSavePath);

                // Only the relative URL with the GUID file name goes back to the client.
                // BreakSurfaceImgs keeps just the file name part and looks it up in the same
                // folder.
                string imageUrl = "/imgs/" + bsImageId + ".jpg";
                Stream stream = new MemoryStream(imageData);
                stream.Flush();
                // Decoding through System.Drawing checks that the bytes form an image before
                // saving. Image.FromStream throws on data it cannot read, which ends the request
                // before any JSON is built.
                System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
                img.Save(outImagePath);

                jsonObject.Add("imageUrl", imageUrl);
            } else
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"断面分析失败\",\"code\":\"1001\"}}",
                                                                                                    "application/json; charset=utf-8");

            // The type is echoed so the client can tell which kind of section the wrapped result
            // describes.
            jsonObject.Add("breakSurfaceType", breakSurfaceType);

            JsonObject jFeaturesObject = new JsonObject();
            FillBreakSurfaceTaskResultJsonObject(jsonObject, jFeaturesObject);

            JsonWriter jWriter = new JsonWriter();
            jFeaturesObject.Write(jWriter);

            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(jWriter.ToString());
            MemoryStream memoryStream = new MemoryStream(buffer);
            return WebOperationContext.Current.CreateStreamResponse(memoryStream, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Form-encoded version of TalmeRelBreakSurface, reading the same six fields as
        /// BreakSurfacePost.
        /// </summary>
        public Message TalmeRelBreakSurfacePost(string mapServerName, Stream requestStream)
    {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default)) {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string breakSurfaceType = parameters["breakSurfaceType"];
                string geometryType = parameters["geometryType"];
                string geometry1 = parameters["geometry1"];
                string geometry2 = parameters["geometry2"];
                string objectIds = parameters["objectIds"];
                string lineSFName = parameters["lineSFName"];

                return TalmeRelBreakSurface(mapServerName, breakSurfaceType, geometryType, geometry1, geometry2, objectIds, lineSFName);
            }
}

/// <summary>
/// Both services write to and read from the same breakSurface folder, so image serving is shared.
/// </summary>
public Stream TalmeRelBreakSurfaceImgs(string mapServerName, string fileName) {
            return this.BreakSurfaceImgs(mapServerName, fileName);
        }

        /// <summary>
        /// Lists CAD export records joined to active users. The department is the name of the first
        /// FLOW_GROUPS row for the user, ordered by 类型. The where argument is formatted in directly
        /// after the alias t, so it must be a complete clause including the where keyword, or
        /// empty. String.Format turns a null argument into an empty string, which returns all rows.
        /// </summary>
        public List<CADLog> getCADLog(string where)
        {
            List<CADLog> cadLogList = new List<CADLog>();

            using (SqlConnection flowConnection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                flowConnection.Open();
                string selectUesrSql = string.Format("select * from (select *,机构名称 = (select top 1 t3.名称 from FLOW_GROUPS t3,FLOW_USER_ROLE t4 where t5.用户ID = t4.用户ID and t3.机构ID = t4.机构ID ORDER BY t3.类型) from (select t1.*,t2.名称 as 名字,t2.工号 from (select * from 导出CAD记录表) t1,FLOW_USERS t2 where t1.用户ID = t2.用户ID and t2.状态 = '正常') t5) t {0}", where);
                using (SqlCommand flowCommand = new SqlCommand(selectUesrSql, flowConnection))
                {
                    SqlDataReader flowReader = flowCommand.ExecuteReader();
                    while (flowReader.Read())
                    {
                        // Column names are the Chinese headers of the joined tables; 名字 and 工号
                        // come from FLOW_USERS, and 机构名称 from the correlated subquery.
                        CADLog cadLog = new CADLog()
                        {
                            ID = int.Parse(flowReader["ID"].ToString()),
                            userID = flowReader["用户ID"].ToString(),
                            fullName = flowReader["名字"].ToString(),
                            loginName = flowReader["工号"].ToString(),
                            department = flowReader["机构名称"].ToString(),
                            mapServerName = flowReader["地图服务名"].ToString(),
                            layerNames = flowReader["导出图层"].ToString(),
                            geometry = flowReader["范围"].ToString(),
                            exportTime = flowReader["导出时间"].ToString(),
                            fileName = flowReader["文件名"].ToString(),
                            recieverName = flowReader["接收人"].ToString(),
                            recieverDepart = flowReader["接收人部门"].ToString(),
                            recieverPhone = flowReader["接收人电话"].ToString(),
                            usage = flowReader["用途"].ToString()
                        };

                        cadLogList.Add(cadLog);
                    }
                }
            }

            return cadLogList;
        }

        /// <summary>
        /// Reads only the where field from the form body and passes it through as text.
        /// </summary>
        public List<CADLog> getCADLogPost(Stream requestStream) {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default)) {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string where = parameters["where"];

                return getCADLog(where);
            }
        }

        /// <summary>
        /// Runs the filtered query twice. The first pass reads every matching row to count the
        /// total and collect the distinct user and department names. The second pass wraps the same
        /// query to return one page of records. Only groups of 类型 1 are joined, so a user without
        /// such a group is filtered out, and a user with several such groups produces several rows.
        /// </summary>
        public CADLogResult getCADLogNew(string startDate, string endDate, string user, string departName, int pageIndex, int pageSize) {
            CADLogResult cadLogs = new CADLogResult();

            string where = "";
            string addrWhere = "";

            string selectUesrSql = @"select 
                                    t1.ID,t1.用户ID,t1.导出时间,t1.文件名,t1.范围,t2.名称 ,t2.工号,t4.名称 机构名称,IP地址,
                                    row_number() over (order by 导出时间 desc) r
                               from 导出CAD记录表 t1
                               left join FLOW_USERS t2 on t1.用户ID = t2.用户ID
                               left join FLOW_USER_ROLE t3 on t2.用户ID = t3.用户ID
                               left join FLOW_GROUPS t4 on t3.机构ID = t4.机构ID
                               where t2.状态 = '正常' and t4.类型 = 1 {0}";

            // Each filter is added only when its value is given, and AddCADLogParameters adds
            // exactly the matching parameters. The two lists must stay in step, because a
            // placeholder without its parameter makes the command fail.
            if (!string.IsNullOrEmpty(startDate))
                where += " and 导出时间 >= @startDate";
            if (!string.IsNullOrEmpty(endDate))
                where += " and 导出时间 <= @endDate";
            if (!string.IsNullOrEmpty(user))
                where += " and t2.名称 like @user";
            if (!string.IsNullOrEmpty(departName))
                where += " and t4.名称 like @departName";

            using (SqlConnection flowConnection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                flowConnection.Open();
                using (SqlCommand flowCommand = new SqlCommand(string.Format(selectUesrSql, where), flowConnection))
                {
                    AddCADLogParameters(flowCommand, startDate, endDate, user, departName);
                    SqlDataReader flowReader = flowCommand.ExecuteReader();
                    while (flowReader.Read())
                    {
                        String name = flowReader["名称"].ToString();
                        String departName1 = flowReader["机构名称"].ToString();
                        // Names are deduplicated with List.Contains, so they keep the order of
                        // first appearance, newest export first.
                        if (!cadLogs.userList.Contains(name))
                            cadLogs.userList.Add(name);
                        if (!cadLogs.departNameList.Contains(departName1))
                            cadLogs.departNameList.Add(departName1);
                        cadLogs.total++;
                    }
                }
            }
            // pageIndex is zero-based and row numbers r start at 1. For example, pageIndex 2 with
            // pageSize 10 keeps r from 21 up to but excluding 31, that is rows 21–30 of the list
            // sorted by export time, newest first. A pageSize of zero or less leaves addrWhere
            // empty, so all rows come back.
            if (pageSize > 0)
                addrWhere += string.Format("where t.r >= {0} and t.r < {1}", pageIndex * pageSize + 1, (pageIndex + 1) * pageSize + 1);

            using (SqlConnection flowConnection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                flowConnection.Open();
                // The unformatted template, with its {0} placeholder still in place, is wrapped as
                // a derived table. Formatting then fills {0} with the same filters and {1} with
                // the row-number range.
                selectUesrSql = string.Format(@"select * from(" + selectUesrSql + ")t {1}", where, addrWhere);
                using (SqlCommand flowCommand = new SqlCommand(selectUesrSql, flowConnection))
                {
                    // Parameters belong to a single SqlCommand, so the second command needs its
                    // own copy of the filter values.
                    AddCADLogParameters(flowCommand, startDate, endDate, user, departName);
                    SqlDataReader flowReader = flowCommand.ExecuteReader();
                    while (flowReader.Read())
                    {
                        cadLogs.data.Add(new CADLog()
                        {
                            ID = int.Parse(flowReader["ID"].ToString()),
                            userID = flowReader["用户ID"].ToString(),
                            fullName = flowReader["名称"].ToString(),
                            loginName = flowReader["工号"].ToString(),
                            department = flowReader["机构名称"].ToString(),
                            geometry = flowReader["范围"].ToString(),
                            exportTime = flowReader["导出时间"].ToString(),
                            fileName = flowReader["文件名"].ToString(),
                            IP=flowReader["IP地址"].ToString()
                        });
                    }
                }
            }


            return cadLogs;
        }

        /// <summary>
        /// User and department filters match any substring by wrapping the value in % wildcards.
        /// The date strings are sent as given and are converted by SQL Server when compared with
        /// 导出时间.
        /// </summary>
        private static void AddCADLogParameters(SqlCommand command, string startDate, string endDate, string user, string departName) {
            if (!string.IsNullOrEmpty(startDate))
                command.Parameters.AddWithValue("@startDate", startDate);
            if (!string.IsNullOrEmpty(endDate))
                command.Parameters.AddWithValue("@endDate", endDate);
            if (!string.IsNullOrEmpty(user))
                command.Parameters.AddWithValue("@user", "%" + user + "%");
            if (!string.IsNullOrEmpty(departName))
                command.Parameters.AddWithValue("@departName", "%" + departName + "%");
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for a missing field, so a request without paging fields
        /// returns every row, and a missing pageIndex means the first page. Non-numeric values
        /// throw FormatException.
        /// </summary>
        public CADLogResult getCADLogNewPost(Stream requestStream) {
            using (StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string postStr = streamReader.ReadToEnd();
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(postStr);

                string startDate = parameters["startDate"];
                string endDate = parameters["endDate"];
                string user = parameters["user"];
                string departName = parameters["departName"];
                int pageIndex = Convert.ToInt32(parameters["pageIndex"]);
                int pageSize = Convert.ToInt32(parameters["pageSize"]);

                return getCADLogNew(startDate, endDate, user, departName, pageIndex, pageSize);
            }
        }

        /// <summary>
        /// Parses the geometry JSON and asks CheckiIsolatedPntClient for the IDs of isolated points
        /// in the given layer. The ID list is returned as a JSON array of strings serialized with
        /// Json.NET.
        /// </summary>
        public Message CheckiIsolatedPnt(string mapServerName, string nlayerId, string geometry) {
            CheckiIsolatedPntClient checkiIsolatedPnt = new CheckiIsolatedPntClient(mapServerName);
            List<String> pntIds = checkiIsolatedPnt.CheckiIsolatedPnt(mapServerName, nlayerId, Geometry.fromJSON(geometry));

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(pntIds), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Reads nlayerId and geometry from the form body and forwards them with the map service
        /// name.
        /// </summary>
        public Message CheckiIsolatedPntPost(string mapServerName, Stream requestStream) {
            StreamReader streamReader = new StreamReader(requestStream, System.Text.Encoding.Default);
            NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());

            string nlayerId = parameters["nlayerId"];
            string geometry = parameters["geometry"];

            return CheckiIsolatedPnt(mapServerName,nlayerId, geometry);
        }
    }
}
