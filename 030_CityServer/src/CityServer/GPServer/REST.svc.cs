/*
 * Runs two pipe-network analyses on a GIS server and turns the replies into JSON web responses.
 * AccidentHandling, or its form-post twin, checks the request and builds a small search box around
 * the clicked point. It passes the job to an incident client, whose '#'-separated XML sections
 * become Esri-style feature sets through ParseQueryResponse, XmlToJson and
 * FillJSonObjByQueryResult. BreakSurface sends two points or pipe IDs to a profile client and
 * splits the byte reply into two XML feature lists and an image, which it saves to a temp folder.
 * It wraps the result in a geoprocessing-style results/messages envelope. Each request builds its
 * own clients and JSON objects, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.ExportLocation;
using CityServer.Lawer.GISServerK9.supportClasses.IncidentOper;
using CityServer.Lawer.GISServerK9.supportClasses.ProfileMap;
using NetServ.Net.Json;
using CommonUtility = CityServer.Lawer.GISServerK9.supportClasses.CommonUtility;
using System.Xml;

namespace CityServer.GPServer {
    public partial class REST : IREST {
        /// <summary>
        /// Returns a null Message on any failed check: unknown service, non-point geometry, an
        /// extent without four parts, an empty imageDisplay, or a type other than "water" or "gas".
        /// Otherwise it answers with the analysis JSON as a UTF-8 stream.
        /// </summary>
        public Message AccidentHandling(string mapServerName, string layerIds, string geometryType, string geometry, string mapExtent,
            string valveNods, bool isExact, bool isExport, string imageDisplay, int sr, int tolerance, string type, string f) {
            // The service name must match a registered map service; its map name, host and port
            // drive every later call.
            MapServiceInfo curMapServerInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (curMapServerInfo == null) {
                return null;
            }

            if (geometryType != "civGeometryPoint" && geometryType != "Point") {
                return null;
            }
            MapPoint mapPoint = MapPoint.fromJSON(geometry);
            // The extent is read as xmin,ymin,xmax,ymax: parts 0 and 2 give the width below, and
            // all four go to the gas analysis in that order.
            string[] extentArr = mapExtent.Split(new char[] { ',' });
            if (extentArr.Length != 4) {
                return null;
            }
            if (string.IsNullOrEmpty(imageDisplay)) {
                return null;
            }
            string[] arrDisplay = imageDisplay.Split(new char[] { ',' });
            // Map units per screen pixel, times three, give a tolerance of three pixels. Example:
            // extent 0,0,1000,500 shown at 500 pixels wide gives 1000/500 = 2, then delta = 6, so
            // the water box runs from x-6,y-6 to x+6,y+6.
            double delta = (double.Parse(extentArr[2]) - double.Parse(extentArr[0])) / double.Parse(arrDisplay[0]);
            delta *= 3;
            // The client targets the map service's GIS host and port and also carries the caller's
            // IP.
            IncidentOperClient incidentOperClient = new IncidentOperClient(curMapServerInfo.GetGISServerIP(), curMapServerInfo.GetGISServerPort(),ClientInfo.GetClientIP());
            JsonObject resultObject = new JsonObject();
            // Water searches only the small box around the point, with isExact passed as 1 or 0.
            // Gas gets the full view extent and the isExport flag instead.
            if (type == "water") {
                //水
                SquibAnalysis_QD(curMapServerInfo.mapName, mapPoint.x - delta, mapPoint.y - delta, mapPoint.x + delta, mapPoint.y + delta, layerIds, mapPoint.x, mapPoint.y, isExact ? 1 : 0,
                    valveNods, incidentOperClient, ref resultObject);
            } else if (type == "gas") {
                SquibAnalysisForGas(curMapServerInfo.mapName, double.Parse(extentArr[0]), double.Parse(extentArr[1]), double.Parse(extentArr[2]), double.Parse(extentArr[3]), layerIds, mapPoint.x, mapPoint.y, isExport, valveNods, incidentOperClient, ref resultObject);
            }
            else {
                return null;
            }
            // Both analyses fill resultObject by ref; it is written to text once and sent back as
            // a UTF-8 JSON stream.
            JsonWriter w = new JsonWriter();
            resultObject.Write(w);
            byte[] bytes = Encoding.UTF8.GetBytes(w.ToString());
            MemoryStream stream = new MemoryStream(bytes);
            return WebOperationContext.Current.CreateStreamResponse(stream, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Reads the same parameters from a form-encoded request body and hands them to
        /// AccidentHandling, so both entry points behave alike.
        /// </summary>
        public Message AccidentHandlingPost(string mapServerName, Stream requestStream) {
            // The body is decoded with the system's default code page before
            // HttpUtility.ParseQueryString splits it into fields.
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                String content = sr.ReadToEnd();
                System.Collections.Specialized.NameValueCollection queryStrings = HttpUtility.ParseQueryString(content);
                string layerIds = queryStrings["layerIds"];
                string geometryType = queryStrings["geometryType"];
                string geometry = queryStrings["geometry"];
                string mapExtent = queryStrings["mapExtent"];
                string valveNods = queryStrings["valveNods"];
                // The flags are true only for the exact lowercase text "true"; "True", "1" or a
                // missing field all give false.
                bool isExact = queryStrings["isExact"] == "true";
                bool isExport = queryStrings["isExport"] == "true";
                string imageDisplay = queryStrings["imageDisplay"];
                // Convert.ToInt32 turns a missing field (null) into 0, but throws FormatException
                // on non-numeric text.
                int sr1 = Convert.ToInt32(queryStrings["sr"]);
                int tolerance = Convert.ToInt32(queryStrings["tolerance"]);
                string type = queryStrings["type"];
                string f = queryStrings["f"];
                return AccidentHandling(mapServerName, layerIds, geometryType, geometry, mapExtent, valveNods, isExact, isExport, imageDisplay, sr1, tolerance, type, f);
            }
        }

        /// <summary>
        /// Sends the point, box, layer list and exactness flag to the incident service and maps its
        /// reply into the keys identify, valve, user, line, area, source, center and unvalve.
        /// </summary>
        private void SquibAnalysis_QD(string mapName, double xmin, double ymin, double xmax, double ymax, string layerIds, double x, double y, int nIsExact, string valveNods, IncidentOperClient incidentOperClient, ref JsonObject resultObject) {
            PwAccidentOpr geoCell1 = new PwAccidentOpr();
            geoCell1.mapName = mapName;
            geoCell1.pntDot = new D_Dot { x = x, y = y };
            geoCell1.dRect = new D_Rect { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            geoCell1.LayerIDs = layerIds;
            geoCell1.IsExact = nIsExact;

            // The reply is expected as eight sections split by '#': seven XML fragments plus one
            // coordinate fragment, in the fixed order read below.
            string strResult = incidentOperClient.IncidentOper2(geoCell1);

            // An empty or whitespace reply becomes an Esri-style error object with code 404, and
            // no result keys are added.
            if (String.IsNullOrWhiteSpace(strResult)) {
                JsonObject errorObj = new JsonObject();
                errorObj.Add("code", 404);
                errorObj.Add("message", "not found");
                errorObj.Add("details", new JsonArray());
                resultObject.Add("error", errorObj);
            } else {
                // A reply holding no '#' at all adds nothing, so the client receives an empty JSON
                // object.
                int index = strResult.IndexOf("#");

                //查出各个xml字符串，然后解析为数组结构写到json中
                if (index >= 0) {
                    string tempStr = string.Empty;

                    //事发点(用到的点，线，或区相关信息)==========================================================
                    string xml1 = strResult.Substring(0, index);
                    // The text before the first '#' is the feature hit at the clicked spot.
                    JsonObject obj1json = XmlToJson(xml1);
                    // tempStr always holds the unread tail. Each later step cuts up to its next
                    // '#' and then drops that section and its '#'. A reply with fewer than seven
                    // '#' makes IndexOf return -1, and Substring then throws
                    // ArgumentOutOfRangeException.
                    tempStr = strResult.Substring(index + 1);
                    resultObject.Add("identify", obj1json);
                    //=====================================================================================
                    //受影响的阀门=========================
                    string xml2 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    JsonObject obj2json = XmlToJson(xml2);
                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);
                    resultObject.Add("valve", obj2json);
                    //=====================================================================================
                    //受影响的用户===========================
                    string xml3 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    JsonObject obj3json = XmlToJson(xml3);
                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);
                    resultObject.Add("user", obj3json);
                    //===================================================================================
                    //受影响的管线==
                    string xml4 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    JsonObject obj4json = XmlToJson(xml4);
                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);
                    resultObject.Add("line", obj4json);
                    //=================================================================================
                    //关阀区=====
                    string xml6 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    //清除多余的标记
                    xml6 = xml6.Replace("xmlRltStr", "");
                    // Stripping the tag names, slashes and angle brackets leaves only the
                    // coordinate text. For example,
                    // "<xmlRltStr><xyPoints>1,2,3,4</xyPoints></xmlRltStr>" becomes "1,2,3,4". Any
                    // '/' inside the values is removed as well.
                    xml6 = xml6.Replace("xyPoints", "");
                    xml6 = xml6.Replace("/", "");
                    xml6 = xml6.Replace("<", "");
                    xml6 = xml6.Replace(">", "");

                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);
                    // Unlike the other sections, the valve-closure area goes out as a plain
                    // string, not as a feature set.
                    resultObject.Add("area", xml6);

                    // 报警点
                    string xml8 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    // The sixth section is parsed into features like the others and stored under
                    // "source".
                    JsonObject obj8json = XmlToJson(xml8);
                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);
                    resultObject.Add("source", obj8json);
                    //中心点=====
                    string xml7 = tempStr.Substring(0, tempStr.IndexOf("#"));
                    JsonObject obj7json = XmlToJson(xml7);
                    tempStr = tempStr.Substring(tempStr.IndexOf("#") + 1);

                    // The seventh section, the pipe centre points, goes under "center".
                    resultObject.Add("center", obj7json);

                    // 切断管线
                    string xml5 = tempStr;
                    // Everything after the seventh '#' is the last section, so the reply needs no
                    // trailing '#'.
                    JsonObject obj5json = XmlToJson(xml5);
                    resultObject.Add("unvalve", obj5json);
                }
            }
        }
        /// <summary>
        /// Reads a plainer reply format from IncidentOperNew: seven '#'-separated parts of
        /// "layer:ids" text rather than XML. It writes plural keys (valves, users, lines, sources,
        /// centers, unvalves) beside "identify".
        /// </summary>
        private void SquibAnalysisForWater(string mapName, double xmin, double ymin, double xmax, double ymax, string layerIds, double x, double y, int nIsExact, string valveNods, IncidentOperClient incidentOperClient, ref JsonObject resultObject) {
            PwAccidentOpr geoCell1 = new PwAccidentOpr();
            geoCell1.mapName = mapName;
            geoCell1.pntDot = new D_Dot { x = x, y = y };
            geoCell1.dRect = new D_Rect { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            geoCell1.LayerIDs = layerIds;
            geoCell1.IsExact = nIsExact;

            string strResult = incidentOperClient.IncidentOperNew(geoCell1, false);
            if (String.IsNullOrWhiteSpace(strResult)) {
                JsonObject errorObj = new JsonObject();
                errorObj.Add("code", 404);
                errorObj.Add("message", "not found");
                errorObj.Add("details", new JsonArray());
                resultObject.Add("error", errorObj);
            } else {
                // Parts 0 to 6 are indexed directly, so a reply with fewer than seven parts throws
                // IndexOutOfRangeException.
                string[] resultArray = strResult.Split(new char[] { '#' });
                // The first part is "layerName:OID"; a value without ':' fails at tempArray[1].
                string[] tempArray = resultArray[0].Split(new char[] { ':' });
                JsonObject objidentiy = new JsonObject();
                objidentiy.Add("layerName", tempArray[0]);
                objidentiy.Add("OID", tempArray[1]);
                resultObject.Add("identify", objidentiy);
                //事故分析涉及的阀门
                if (!String.IsNullOrWhiteSpace(resultArray[1])) {
                    // Empty parts add no key at all, so a client must treat a missing key as an
                    // empty list.
                    tempArray = resultArray[1].Split(new char[] { '|' });
                    resultObject.Add("valves", GetSingleResult(tempArray));
                }
                //事故分析涉及的用户
                if (!String.IsNullOrWhiteSpace(resultArray[2])) {
                    tempArray = resultArray[2].Split(new char[] { '|' });
                    resultObject.Add("users", GetSingleResult(tempArray));
                }
                //事故分析涉及的管线段
                if (!String.IsNullOrWhiteSpace(resultArray[3])) {
                    tempArray = resultArray[3].Split(new char[] { '|' });
                    resultObject.Add("lines", GetSingleResult(tempArray));
                }
                //事故分析涉及的报警点
                if (!String.IsNullOrWhiteSpace(resultArray[4])) {
                    tempArray = resultArray[4].Split(new char[] { '|' });
                    resultObject.Add("sources", GetSingleResult(tempArray));
                }
                //事故分析涉及的管线中心点
                if (!String.IsNullOrWhiteSpace(resultArray[5])) {
                    tempArray = resultArray[5].Split(new char[] { '|' });
                    resultObject.Add("centers", GetSingleResult(tempArray));
                }
                //事故分析涉及关阀时断开的区域管线
                if (!String.IsNullOrWhiteSpace(resultArray[6])) {
                    tempArray = resultArray[6].Split(new char[] { '|' });
                    resultObject.Add("unvalves", GetSingleResult(tempArray));
                }
            }
        }

        private void SquibAnalysisForGas(string mapName, double xmin, double ymin, double xmax, double ymax, string layerIds, double x, double y, bool bIsExport, string valveNods, IncidentOperClient incidentOperClient, ref JsonObject resultObject) {
        }
        /// <summary>
        /// Each '|'-separated item "layer:ids" becomes an object with layerName and OIDs; the text
        /// after the first ':' is kept as one string. Example: {"Valve:1,2", "Pipe:7"} gives
        /// [{layerName:"Valve",OIDs:"1,2"},{layerName:"Pipe",OIDs:"7"}]. An item without ':'
        /// throws.
        /// </summary>
        private JsonArray GetSingleResult(string[] tempArray) {
            JsonArray array=new JsonArray();
            foreach (string t in tempArray) {
                string[] info = t.Split(new char[] { ':' });
                JsonObject obj = new JsonObject();
                obj.Add("layerName", info[0]);
                obj.Add("OIDs", info[1]);
                array.Add(obj);
            }
            return array;
        }

        //传进来为c#对象的xml字符串，转成json对象
        private JsonObject XmlToJson(string strXml) {
            // An empty fragment gives null here, which is handled below as an empty feature list.
            List<QueryFeature> features = ParseQueryResponse(strXml);

            QueryResult result = new QueryResult();
            result.features = features;
            result.hasM = false;
            result.hasZ = false;
            // The first feature's type stands for the whole set; an empty set gets an empty
            // geometry type.
            if (features == null || features.Count < 1) {
                result.geometryType = "";
                result.spatialReference = "4526";
            } else {
                string geoType = features[0].geometryType;
                result.geometryType = geoType;
                result.spatialReference = "4526";
            }

            JsonObject esriJo = FillJSonObjByQueryResult(result, true);

            return esriJo;
        }

        //解析查询操作中的loadXml格式
        private List<QueryFeature> ParseQueryResponse(string gisServerResponse) {
            // Returns null, not an empty list, for null or empty input; XmlToJson relies on this.
            if (string.IsNullOrEmpty(gisServerResponse)) return null;

            // The server sends feature elements side by side with no single root, so they are
            // wrapped in one root to make the text a well-formed document.
            gisServerResponse = "<xmlDocument>" + gisServerResponse + "</xmlDocument>";

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities named in the
            // fragment.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(gisServerResponse);
            XmlNode xmlDocDo = xmlDoc.SelectSingleNode("/xmlDocument");

            List<QueryFeature> temp = new List<QueryFeature>();
            // Every child of the wrapper is taken as one feature, and its own children as that
            // feature's fields.
            foreach (XmlNode tempFeatureNode in xmlDocDo.ChildNodes) {
                QueryFeature temp2 = new QueryFeature();
                temp2.attributes = new List<KeyValuePair<string, string>>();
                foreach (XmlNode tempFeatureAttribute in tempFeatureNode.ChildNodes) {
                    if (tempFeatureAttribute.LocalName == "GeomType") {
                        temp2.geometryType = tempFeatureAttribute.InnerText;
                        // The server's Chinese type names for point, line and area are mapped to
                        // the civGeometry names used by FillJSonObjByQueryResult. Any other value
                        // is kept unchanged and later gets an empty geometry.
                        if (temp2.geometryType == "点") {
                            temp2.geometryType = "civGeometryPoint";
                        } else if (temp2.geometryType == "线") {
                            temp2.geometryType = "civGeometryPolyline";
                        } else if (temp2.geometryType == "区") {
                            temp2.geometryType = "civGeometryPolygon";
                        }
                        continue;
                    }
                    if (tempFeatureAttribute.LocalName == "xyPoints") {
                        temp2.geometry = tempFeatureAttribute.InnerText;
                        continue;
                    }
                    // These bookkeeping fields are dropped from the attribute output.
                    if (tempFeatureAttribute.LocalName == "LayerID" || tempFeatureAttribute.LocalName == "ElemID"
                        || tempFeatureAttribute.LocalName == "mpLength" || tempFeatureAttribute.LocalName == "MediaFlag"
                        || tempFeatureAttribute.LocalName == "AuxFlag" || tempFeatureAttribute.LocalName == "CompletedPicFlag") {
                        continue;
                    }
                    // The other fields become attributes in document order; a list keeps repeated
                    // names instead of merging them.
                    temp2.attributes.Add(new KeyValuePair<string, string>(tempFeatureAttribute.LocalName, tempFeatureAttribute.InnerText));
                }
                temp.Add(temp2);
            }
            return temp;
        }
        /// <summary>
        ///     封装json对象
        /// </summary>
        /// <param name="result"></param>
        /// <param name="returnGeometry"></param>
        /// <returns></returns>
        private JsonObject FillJSonObjByQueryResult(QueryResult result, bool returnGeometry) {
            // Builds an Esri query-result shape: displayFieldName, fieldAliases, fields and, when
            // returnGeometry is set, geometryType and spatialReference, then features. A null
            // result gives an empty object.
            JsonObject resultObject = new JsonObject();
            if (result == null) return resultObject;

            resultObject.Add("displayFieldName", result.displayFieldName);
            //先处理字段别名fieldAliases，esri格式不像geodatabase那样需要整理fieldAliases
            JsonArray fieldAliases = new JsonArray();
            if (result.fieldAliases != null) {
                // Each alias is emitted as its own one-key object inside an array, not as one map.
                foreach (KeyValuePair<string, string> tempKeyValuePair in result.fieldAliases) {
                    JsonObject temp = new JsonObject();
                    temp.Add(tempKeyValuePair.Key, tempKeyValuePair.Value);
                    fieldAliases.Add(temp);
                }
            }
            resultObject.Add("fieldAliases", fieldAliases);
            //处理字段类型fields
            JsonArray fields = new JsonArray();
            if (result.fields != null) {
                foreach (Field tempField in result.fields) {
                    JsonObject temp = new JsonObject();
                    temp.Add("name", tempField.name);
                    temp.Add("type", tempField.type);
                    temp.Add("alias", tempField.alias);

                    // Only string fields carry a length entry.
                    if (tempField.type == "esriFieldTypeString") {
                        temp.Add("length", tempField.length);
                    }
                    fields.Add(temp);
                }
            }
            resultObject.Add("fields", fields);

            if (returnGeometry) {
                resultObject.Add("geometryType", result.geometryType);
                JsonObject spatialReference = new JsonObject();
                // The written wkid is the constant 4526, not a value taken from result.
                spatialReference.Add("wkid", 4526);
                resultObject.Add("spatialReference", spatialReference);
            }
            JsonArray features = new JsonArray();
            if (result.features != null) {
                foreach (QueryFeature tempFeature in result.features) {
                    JsonObject temp = new JsonObject();
                    JsonObject attributes = new JsonObject();
                    foreach (KeyValuePair<string, string> tempFeatureAttribute in tempFeature.attributes) {
                        attributes.Add(tempFeatureAttribute.Key, tempFeatureAttribute.Value);
                    }
                    temp.Add("attributes", attributes);
                    if (returnGeometry) {
                        JsonObject geometry = new JsonObject();
                        // Geometry text is a flat comma list "x,y,x,y,...". When returnGeometry is
                        // true, every feature needs it, because a null geometry fails at Split.
                        string[] geometryValues = tempFeature.geometry.Split(new char[] { ',' });
                        if (tempFeature.geometryType == "civGeometryPoint") {
                            geometry.Add("x", double.Parse(geometryValues[0]));
                            geometry.Add("y", double.Parse(geometryValues[1]));
                        } else if (tempFeature.geometryType == "civGeometryPolyline") {
                            JsonArray paths = new JsonArray();
                            JsonArray path = new JsonArray();
                            // The loop reads two values per turn, because ++i moves to the y
                            // value. Example: "1,2,3,4" gives [[1,2],[3,4]]. An odd count reads
                            // past the end and throws. All points form a single path.
                            for (int i = 0; i < geometryValues.Length; i++) {
                                JsonArray tempPoint = new JsonArray();
                                tempPoint.Add(double.Parse(geometryValues[i]));
                                tempPoint.Add(double.Parse(geometryValues[++i]));
                                path.Add(tempPoint);
                            }
                            paths.Add(path);
                            geometry.Add("paths", paths);
                        } else if (tempFeature.geometryType == "civGeometryPolygon") {
                            JsonArray rings = new JsonArray();
                            JsonArray ring = new JsonArray();
                            // Polygons are paired the same way into one ring, with no check that
                            // the ring closes.
                            for (int i = 0; i < geometryValues.Length; i++) {
                                JsonArray tempPoint = new JsonArray();
                                tempPoint.Add(double.Parse(geometryValues[i]));
                                tempPoint.Add(double.Parse(geometryValues[++i]));
                                ring.Add(tempPoint);
                            }
                            rings.Add(ring);
                            geometry.Add("rings", rings);
                        }
                        // Types that are not point, polyline or polygon still get a "geometry" key
                        // holding an empty object.
                        temp.Add("geometry", geometry);
                    }
                    features.Add(temp);
                }
            }
            resultObject.Add("features", features);
            return resultObject;
        }

        /// <summary>
        /// Runs a cross-section analysis of pipes. Type 1 uses two picked points; type 2 uses pipe
        /// object IDs and the line layer name. The reply is JSON with pipeLines, pipePoints, an
        /// image URL and the type, wrapped in a results envelope.
        /// </summary>
        public Message BreakSurface(string mapServerName, string breakSurfaceType, string geometryType,
            string geometry1, string geometry2, string objectIds, string lineSFName)
        {
            // With neither a type nor a layer name, the call is treated as a request for the
            // operation's metadata.
            if (string.IsNullOrEmpty(breakSurfaceType) && string.IsNullOrEmpty(lineSFName))
            {
                return getBreakSurfaceMetaData(mapServerName);
            }

            MapServiceInfo curMapServerInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (curMapServerInfo == null)
            {
                // A missing service gets a JSON error body with code "1001" rather than a null
                // Message.
                return WebOperationContext.Current.CreateTextResponse(
                    "{\"error\":{\"message\":\"矢量服务不存在\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
            }
            // 类型为1、从点表中取，需要加入坐标
            D_Dot pntDot0 = new D_Dot();
            D_Dot pntDot1 = new D_Dot();
            // Convert.ToInt16 gives 0 for a null type but throws for an empty or non-numeric
            // string, so a call with only lineSFName fails here.
            if (Convert.ToInt16(breakSurfaceType) == 1)
            {
                if (geometryType != "civGeometryPoint" && geometryType != "Point")
                {
                    return null;
                }
                pntDot0 = new D_Dot()
                {
                    x = MapPoint.fromJSON(geometry1).x,
                    y = MapPoint.fromJSON(geometry1).y
                };
                pntDot1 = new D_Dot()
                {
                    x = MapPoint.fromJSON(geometry2).x,
                    y = MapPoint.fromJSON(geometry2).y
                };
            }
            // 类型为2、从管线中取，需要管线ID
            else if (Convert.ToInt16(breakSurfaceType) == 2)
            {
                // 2、objectIds检查，不能为空
                if (string.IsNullOrWhiteSpace(objectIds))
                {
                    return null;
                }
                // 2、lineSFName检查，不能为空
                if (string.IsNullOrEmpty(lineSFName))
                {
                    return null;
                }
            }

            JsonObject resultObject = new JsonObject();
            PwBreakSurfaceOpr geoCell = new PwBreakSurfaceOpr();
            geoCell.mapName = curMapServerInfo.mapName;

            // Types other than 1 and 2 pass through with default (zero) points and whatever IDs
            // and layer name were given.
            geoCell.breaksurfaceType = int.Parse(breakSurfaceType);
            geoCell.pntDot0 = pntDot0;
            geoCell.pntDot1 = pntDot1;
            geoCell.nObjIDs = objectIds;
            geoCell.lineSFName = lineSFName;

            ProfileMapClient profileMapClient = new ProfileMapClient(curMapServerInfo.GetGISServerIP(), curMapServerInfo.GetGISServerPort(), ClientInfo.GetClientIP());
            byte[] bytesResult = null;
            try
            {
                // Any exception from the profile service is returned as a JSON error carrying its
                // message and code "1001".
                bytesResult = profileMapClient.ProfileMapAnly2(geoCell);
            }
            catch (System.Exception ex)
            {
                // 异常处理
                return WebOperationContext.Current.CreateTextResponse(
                    "{\"error\":{\"message\":\"" + ex.Message + "\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
            }
            // 两个xml和一个流
            if (bytesResult != null && bytesResult.Length != 0)
            {
                // The reply bytes are laid out as XML, '#', XML, '#', image. Only the first two
                // bytes of value 35 ('#') are searched for, so the image data may contain that
                // byte but the XML may not.
                int nI, NL;
                NL = bytesResult.Length;
                nI = 0;
                while (nI < NL && bytesResult[nI] != 35) nI++; // 查找字符'#'所在位置

                // The first section is decoded with the system's default code page, given a
                // declaration and one root, and turned into the pipeLines array.
                string xmlDoc = System.Text.Encoding.Default.GetString(bytesResult, 0, nI);
                xmlDoc = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + xmlDoc + "</xmlDocument>";
                JsonArray arrPipeLinesFeatures = GetJsonFeatures(xmlDoc);
                resultObject.Add("pipeLines", arrPipeLinesFeatures);

                int nI1;
                // The second scan starts just past the first '#', and the bytes between the two
                // '#' become pipePoints.
                nI1 = nI + 1;
                while (nI1 < NL && bytesResult[nI1] != 35) nI1++; // 查找字符'#'所在位置

                string strDoc1 = System.Text.Encoding.Default.GetString(bytesResult, nI + 1, nI1 - nI - 1);
                strDoc1 = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + strDoc1 + "</xmlDocument>";
                JsonArray arrPipePointsFeatures = GetJsonFeatures(strDoc1);
                resultObject.Add("pipePoints", arrPipePointsFeatures);

                // 保存图片，直接写文件然后传路径
                byte[] pngBytes = new byte[NL - nI1 - 1];
                // The image is every byte after the second '#'. Without a second '#', nI1 equals
                // NL, the array length is -1, and creating the array throws.
                Array.Copy(bytesResult, nI1 + 1, pngBytes, 0, NL - nI1 - 1);
                // A fresh GUID gives each call its own file name, so concurrent requests do not
                // overwrite each other's images.
                string imgId = Guid.NewGuid().ToString();
                string savePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\breakSurface\";
                string saveImage = savePath + imgId + @".jpg";
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // The client gets a relative "/imgs/<guid>.jpg" path, while the file is written
                // under the temp folder built above.
                String httpPath = "/imgs/" + imgId + ".jpg";

                System.IO.Stream stream = new MemoryStream(pngBytes);
                stream.Flush();
                // Image.FromStream decodes the bytes, so a reply whose tail is not a valid image
                // throws here.
                Image img = Image.FromStream(stream);
                // GDI+ saves the image under the path as it stands: its separators are the host's.
                img.Save(saveImage.Replace('\\', Path.DirectorySeparatorChar));

                resultObject.Add("imageUrl", httpPath);
            }
            else
            {
                // An empty or null reply from the profile service gives a null Message.
                return null;
            }
            // The type is echoed back as the text it arrived in, not as a number.
            resultObject.Add("breakSurfaceType", breakSurfaceType);

            JsonObject rtnJsonObject = new JsonObject();
            FillBreakSurfaceTaskResultJsonObject(resultObject, rtnJsonObject);

            JsonWriter w = new JsonWriter();
            rtnJsonObject.Write(w);
            byte[] bytes = Encoding.UTF8.GetBytes(w.ToString());
            MemoryStream stream2 = new MemoryStream(bytes);
            return WebOperationContext.Current.CreateStreamResponse(stream2, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 包装结果
        /// </summary>
        /// <param name="resultObject"></param>
        /// <param name="rtnJsonObject"></param>
        /// <returns></returns>
        private void FillBreakSurfaceTaskResultJsonObject(JsonObject resultObject, JsonObject rtnJsonObject) {
            // Produces
            // {"results":[{"paramName":"AnalyseResult","dataType":"GPDataJson","value":...}],"messages":[{"message":...}]}.
            // The message is always the fixed success text, since failures return earlier in
            // BreakSurface.
            JsonArray results = new JsonArray();
            JsonObject temp = new JsonObject();
            temp.Add("paramName", "AnalyseResult");
            temp.Add("dataType", "GPDataJson");
            temp.Add("value", resultObject);
            results.Add(temp);
            rtnJsonObject.Add("results", results);


            JsonArray messages = new JsonArray();
            JsonObject message = new JsonObject();
            message.Add("message", "断面分析成功");
            messages.Add(message);
            rtnJsonObject.Add("messages", messages);
        }


    }
}
