/*
 * Answers layer queries of a map service as JSON messages. Most methods look up the MapServiceInfo
 * by service name, open a QueryOperClient to the GIS server it names, and turn the request into a
 * query there. Each POST variant reads its body through PostParams into a NameValueCollection and
 * passes the fields, by name, to the GET method of the same operation, so both forms share one
 * code path. Query hands its work to QueryOfString, while QueryBy1LikeCondition and
 * QueryPointGeometrys first build their own condition or field list and then call Query. QueryAll
 * and QueryAdjoinLine build their feature sets from the layer's LayerDetails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.MapServer
{
    /// <summary>
    /// The queries of a layer (QueryOfString: statistics, ids, by ids, by condition and area), the
    /// feature at a clicked point (identify), and the queries over several layers by condition or
    /// element ids.
    /// </summary>
    public partial class REST
    {
        public Message Query(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType)
        {
            // All thirty parameters pass unchanged to QueryOfString, which does the work; since
            // every one is a string, the argument order here must match its parameter list
            // exactly.
            string result = QueryOfString(mapServerName, layerId, f, text, geometry, geometryType, inSR, spatialRel, relationParam, where, objectIds, time, outFields, returnGeometry,
                maxAllowableOffset, geometryPrecision, outSR, returnIdsOnly, returnCountOnly, orderByFields, outStatistics, groupByFieldsForStatistics, subsectionFieldsForStatistics,
                returnZ, returnM, gdbVersion, returnDistinctValues, encryption, getAll, sortType);
            // A null from QueryOfString is sent as an empty body rather than failing, and the
            // content type is JSON whatever f asks for.
            return WebOperationContext.Current.CreateTextResponse(result ?? "", "application/json; charset=utf-8");
        }

        public Message QueryPost(string mapServerName, string layerId, Stream requestStream)
        {
            // PostParams parses the request body into name/value pairs, so a field absent from the
            // body reaches Query as null.
            NameValueCollection p = PostParams(requestStream);
            return Query(mapServerName, layerId, p["f"], p["text"], p["geometry"], p["geometryType"], p["inSR"], p["spatialRel"], p["relationParam"], p["where"], p["objectIds"],
                p["time"], p["outFields"], p["returnGeometry"], p["maxAllowableOffset"], p["geometryPrecision"], p["outSR"], p["returnIdsOnly"], p["returnCountOnly"], p["orderByFields"],
                p["outStatistics"], p["groupByFieldsForStatistics"], p["subsectionFieldsForStatistics"], p["returnZ"], p["returnM"], p["gdbVersion"], p["returnDistinctValues"],
                p["encryption"], p["getAll"], p["sortType"]);
        }

        /// <summary>
        /// Every feature the query selects, read from the layer's class table in the GIS database
        /// (not the GIS server's first records only); a page of them (pageIndex from 1, pageSize)
        /// when both are given.
        /// </summary>
        public Message QueryAll(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, int pageIndex, int pageSize, string dataSource)
        {
            // A page index or page size of zero or below falls back to QueryOfString with getAll
            // "true" and sortType null, so the whole result comes back in one answer instead of a
            // page.
            if (pageIndex <= 0 || pageSize <= 0)
            {
                return WebOperationContext.Current.CreateTextResponse(QueryOfString(mapServerName, layerId, f, text, geometry, geometryType, inSR, spatialRel, relationParam, where, objectIds, time, outFields, returnGeometry,
                    maxAllowableOffset, geometryPrecision, outSR, returnIdsOnly, returnCountOnly, orderByFields, outStatistics, groupByFieldsForStatistics, subsectionFieldsForStatistics,
                    returnZ, returnM, gdbVersion, returnDistinctValues, encryption, "true", null) ?? "", "application/json; charset=utf-8");
            }
            // With encryption "1", the condition arrives Base64-encoded: it is decoded from
            // Base64, read as UTF-8, URL-decoded, and each occurrence of the given two-byte
            // sequence is replaced by a space. Invalid Base64 throws FormatException from
            // Convert.FromBase64String before any check is made. An empty condition is left as it
            // is.
            if ("1" == encryption && !string.IsNullOrEmpty(where))
            {
                where = HttpUtility.UrlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(where))).Replace(Encoding.UTF8.GetString(new byte[] { 194, 160 }), " ");
            }
            // The check runs after decoding, so it sees the same text that is passed to
            // AttQueryAll; a false result answers 400 Bad Request.
            if (!DBTool.ProcessSqlStr(where, ""))
            {
                throw new WebFaultException(System.Net.HttpStatusCode.BadRequest);
            }
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            // layerId must parse as Int32; otherwise Int32.Parse throws before any query is sent.
            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // Only the fields that outFields selects go into both the field list and the alias
            // map; ToDictionary throws if two selected fields share a name.
            List<Field> pFieldList = GISServerK9ClientUtils.GetFieldsByFilter(outFields, pLayerDetail.fields);
            FeatureSet pFeats = new FeatureSet();
            pFeats.fieldAliases = pFieldList.ToDictionary(fie => fie.name, fie => fie.alias);
            pFeats.fields = pFieldList;
            pFeats.layerId = pLayerDetail.id;
            pFeats.layerName = pLayerDetail.name;
            pFeats.displayFieldName = pLayerDetail.displayField;
            // The spatial reference is a fixed value and is not read from the layer or the
            // request.
            pFeats.spatialReference = new SpatialReference() { wkid = 4526 };
            pFeats.geometryType = pLayerDetail.geometryType;
            // The page index and page size go straight to AttQueryAll. Geometry is returned unless
            // returnGeometry is exactly "false", so null or any other value keeps it.
            pFeats.features = qoc.AttQueryAll(msi.mapName, pLayerDetail.id, pLayerDetail.name, pLayerDetail.geometryType, where, pFieldList, geometryType,
                GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), returnGeometry != "false", pageIndex, pageSize);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(pFeats), "application/json; charset=utf-8");
        }

        /// <summary>The features that meet the condition in the area and have records in a linked table: {"objectIds", "layerid"}.</summary>
        public Message QueryIdsOnlyHasAux(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            string outsql = where;
            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // A non-empty text replaces the where condition. It is matched exactly against the
            // display field, with single quotes doubled so it stays one SQL literal; for example,
            // text a'b with display field NAME gives NAME = 'a''b'. Without a display field, a
            // whole number such as "12" gives "OID = 12", and any other text gives "1 = 0", which
            // selects nothing.
            if (!string.IsNullOrEmpty(text))
            {
                long oid;
                outsql = !string.IsNullOrEmpty(pLayerDetail.displayField) ? pLayerDetail.displayField + " = '" + text.Replace("'", "''") + "'"
                    : long.TryParse(text, out oid) ? "OID = " + oid : "1 = 0";
            }
            // Geometry is converted from JSON according to geometryType before it is sent along
            // with the condition.
            List<long> ids = qoc.QueryDataIDsHasAux(msi.mapName, Int32.Parse(layerId), outsql, geometryType, GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType));
            // The JSON is built by hand, and layerId is inserted as received; it has already
            // parsed as Int32 above, so it is written as a number.
            return WebOperationContext.Current.CreateTextResponse("{\"objectIds\":" + JsonConvert.SerializeObject(ids) + ", \"layerid\":" + layerId + "}", "application/json; charset=utf-8");
        }

        /// <summary>
        /// The pipes of the layer that meet, at one of their ends' points, the pipes the condition and area select
        /// (the selected ones left out): a feature set of the layer.
        /// </summary>
        public Message QueryAdjoinLine(string mapServerName, string layerId, string where, string geometry, string geometryType)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // The first query fetches the selected pipes with their geometry (last argument true),
            // because their end points drive the search below.
            List<Feature> picked = qoc.AttQuery(msi.mapName, pLayerDetail.id, pLayerDetail.geometryType, where, pLayerDetail.fields, geometryType,
                GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), true);
            // Selected pipes are keyed by the string form of their OID attribute, and the
            // neighbour check below uses the same form.
            HashSet<string> pickedIds = new HashSet<string>(picked.Select(fea => Convert.ToString(fea.attributes["OID"])));
            Dictionary<string, Feature> adjoin = new Dictionary<string, Feature>();
            // Each non-empty path of each selected polyline yields its first and last vertex, and
            // features whose geometry is not a Polyline yield none. For example, a polyline with
            // two paths gives four end points, each searched separately.
            foreach (List<double> end in picked.Select(fea => fea.geometry as Polyline).Where(line => line != null && line.paths != null)
                .SelectMany(line => line.paths.Where(path => path.Count > 0).SelectMany(path => new[] { path[0], path[path.Count - 1] })))
            {
                // A square reaching 0.001 map units on each side of the end point is queried as an
                // envelope; the end point (100, 200) gives xmin 99.999, xmax 100.001, ymin
                // 199.999, ymax 200.001.
                Extent box = new Extent { xmin = end[0] - 0.001, ymin = end[1] - 0.001, xmax = end[0] + 0.001, ymax = end[1] + 0.001 };
                // This query has no condition of its own, so the original where does not limit the
                // neighbours; one server call runs per end point.
                foreach (Feature fea in qoc.AttQuery(msi.mapName, pLayerDetail.id, pLayerDetail.geometryType, "", pLayerDetail.fields, "esriGeometryEnvelope", box, true))
                {
                    string oid = Convert.ToString(fea.attributes["OID"]);
                    // Selected pipes are excluded, and a neighbour reached from several end points
                    // is kept once, from its first hit.
                    if (!pickedIds.Contains(oid) && !adjoin.ContainsKey(oid))
                        adjoin.Add(oid, fea);
                }
            }
            FeatureSet pFeats = new FeatureSet();
            pFeats.fieldAliases = pLayerDetail.fields.ToDictionary(fie => fie.name, fie => fie.alias);
            pFeats.fields = pLayerDetail.fields;
            pFeats.layerId = pLayerDetail.id;
            pFeats.layerName = pLayerDetail.name;
            pFeats.displayFieldName = pLayerDetail.displayField;
            pFeats.spatialReference = new SpatialReference() { wkid = 4526 };
            pFeats.geometryType = pLayerDetail.geometryType;
            pFeats.features = adjoin.Values.ToList();
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(pFeats), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The pipes that lead from the pipe picked at one point to the pipe picked at the other (mapPoint0, mapPoint1:
        /// {"x","y"}; picked within 5 pixels of the display, mapExtent over imageDisplay), as the GP service's
        /// connection judgement gives them: {"isConnected", "objectIds", "lineSFName", ...}.
        /// </summary>
        public Message QueryFollowLine(string mapServerName, string mapPoint0, string mapPoint1, string mapExtent, string imageDisplay)
        {
            // The GP service's ConnectionJudge does the work in-process, with geometry type
            // "Point" and a pick tolerance of 5. It receives imageDisplay before mapExtent, the
            // reverse of this method's parameter order, so keep that order if either signature
            // changes.
            return new CityServer.GPServer.REST().ConnectionJudge(mapServerName, "Point", mapPoint0, mapPoint1, imageDisplay, mapExtent, 5);
        }

        public Message QueryFollowLinePost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return QueryFollowLine(mapServerName, p["mapPoint0"], p["mapPoint1"], p["mapExtent"], p["imageDisplay"]);
        }

        /// <summary>
        /// The feature nearest the point (geometry: {"x","y"} or "x,y") among the layers asked
        /// ("all:0,1", "visible:..." or "top:..."; every layer for none), within the tolerance in
        /// pixels at the display's scale (mapExtent over imageDisplay's width): {"results": [...]}.
        /// </summary>
        public Message Identify(string mapServerName, string f, string geometry, string geometryType, int sr, string layerDefs, string time, string layerTimeOptions, string layers, int tolerance, string mapExtent, string imageDisplay, string returnGeometry, string dynamicLayers, string returnZ, string returnM, string gdbVersion, string callback)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // A geometry that starts with "{" after leading whitespace is parsed as a JSON point;
            // anything else, including null, is read in the "x,y" form.
            MapPoint point = (geometry ?? "").TrimStart().StartsWith("{") ? MapPoint.fromJSON(geometry) : null;
            double x, y;
            if (point != null) { x = point.x; y = point.y; }
            else
            {
                string[] xy = (geometry ?? "").Split(',');
                // The comma form needs at least two parts that parse as doubles, and any extra
                // parts are ignored; for example, "512.5,300,0" gives x 512.5 and y 300. A failure
                // answers 400.
                if (xy.Length < 2 || !double.TryParse(xy[0], out x) || !double.TryParse(xy[1], out y))
                    throw new WebFaultException(System.Net.HttpStatusCode.BadRequest);
            }
            // Only the text after the first colon is kept, so "visible:1,2" and "top:1,2" both
            // become "1,2". A value that starts with a non-digit and has no colon, such as "all",
            // becomes empty, and an empty or blank list means every layer of the service.
            string layerIds = layers ?? "";
            if (layerIds.Contains(":"))
                layerIds = layerIds.Substring(layerIds.IndexOf(':') + 1);
            else if (layerIds.Length > 0 && !char.IsDigit(layerIds[0]))
                layerIds = "";
            if (string.IsNullOrWhiteSpace(layerIds))
                layerIds = msi.GetLayerIds();
            // The extent and display feed the scale below. For example, an extent 1000 map units
            // wide shown over 500 pixels with tolerance 10 gives 500 / 1000 * 5 / 10 = 0.25. A
            // tolerance of 0 or less counts as 1, which gives 2.5 here.
            Extent extent = Extent.fromBoundingBox(mapExtent);
            ScreenSize display = ScreenSize.fromString(imageDisplay);
            // The GIS server finds the feature within 5 pixels at the scale it is given (pixels per map unit).
            double scale = display.width / (extent.xmax - extent.xmin) * 5 / Math.Max(tolerance, 1);
            List<IdentifyResult> results = new List<IdentifyResult>();
            // A GISServerException from the point query is answered with an empty results array
            // instead of an error; other exception types still propagate.
            try
            {
                // This client is built from the service name, not from the server IP and port used
                // elsewhere; PntQuerOpr gives one result or null, so results holds at most one
                // entry.
                IdentifyResult result = new QueryOperClient(mapServerName, ClientInfo.GetClientIP()).PntQuerOpr(mapServerName, x, y, layerIds, scale);
                if (result != null)
                {
                    // Only the exact string "false" drops the geometry; null or any other value
                    // keeps it.
                    if (returnGeometry == "false")
                        result.geometry = null;
                    results.Add(result);
                }
            }
            catch (GISServerException)
            {
            }
            // The serialized JSON and the callback go to JsonOrJsonp, which builds the response.
            return JsonOrJsonp(JsonConvert.SerializeObject(new { results = results }), callback);
        }

        public Message IdentifyPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            int sr, tolerance;
            // A sr or tolerance that is missing or not an integer becomes 0 through TryParse, and
            // Identify's scale computation then treats a tolerance of 0 as 1.
            int.TryParse(p["sr"], out sr);
            int.TryParse(p["tolerance"], out tolerance);
            return Identify(mapServerName, p["f"], p["geometry"], p["geometryType"], sr, p["layerDefs"], p["time"], p["layerTimeOptions"], p["layers"], tolerance, p["mapExtent"],
                p["imageDisplay"], p["returnGeometry"], p["dynamicLayers"], p["returnZ"], p["returnM"], p["gdbVersion"], p["callback"]);
        }

        /// <summary>The feature at the point among every layer of the service, at the scale 100.</summary>
        public Message Identify2(string mapServerName, string x, string y)
        {
            string layerIds = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName).GetLayerIds();
            QueryOperClient queryOperClient = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
            // x and y must parse as doubles, or Double.Parse throws. Every layer id of the service
            // is passed with a fixed scale of 100, and a null result is sent as JSON null.
            IdentifyResult result = queryOperClient.PntQuerOpr(mapServerName, Double.Parse(x), Double.Parse(y), layerIds, 100.0);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The features of several layers, each layer's those of the element ids given or those
        /// that meet the condition: a feature set a layer, or with returnIdsOnly true each layer's
        /// element ids ({"layerId", "elementIds"}).
        /// </summary>
        public Message MutiLayerQuery(string mapServerName, string layerIds, string where, string outFields, string returnIdsOnly, string elementIds)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            List<object> results = new List<object>();
            // Ids are split on commas with empty entries dropped, and each must parse as Int32. An
            // id the service does not describe is skipped and gets no entry in the answer.
            foreach (string id in (layerIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                LayerDetails details = msi.GetLayerDetails(Int32.Parse(id));
                if (details == null)
                    continue;
                // Given elementIds are used alike for every layer, and where is then not
                // consulted; otherwise each layer is asked for the element ids that meet where,
                // joined by commas.
                string ids = !string.IsNullOrEmpty(elementIds) ? elementIds : string.Join(",", qoc.QueryDataElemIDs(msi.mapName, id, where));
                if (returnIdsOnly == "true")
                {
                    // Each id must parse as long. Select is lazy, so a bad id throws while
                    // JsonConvert serializes the results rather than here.
                    results.Add(new { layerId = details.id, elementIds = ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse) });
                    continue;
                }
                // An empty outFields or "*" is expanded to every field name of the layer, so
                // QueryAttByElemIDs always gets an explicit list.
                string fields = string.IsNullOrEmpty(outFields) || outFields == "*" ? string.Join(",", details.fields.Select(fd => fd.name)) : outFields;
                FeatureSet set = new FeatureSet { layerId = details.id, layerName = details.name, geometryType = details.geometryType, displayFieldName = details.displayField };
                // An empty id list gives an empty feature list without a server call. This set
                // carries no fields, aliases or spatial reference, unlike QueryAll's.
                set.features = ids == "" ? new List<Feature>() : qoc.QueryAttByElemIDs(msi.mapName, details.id, ids, fields);
                results.Add(set);
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        public Message MutiLayerQueryPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return MutiLayerQuery(mapServerName, p["layerIds"], p["where"], p["outFields"], p["returnIdsOnly"], p["elementIds"]);
        }

        /// <summary>
        /// The features of a layer in the area whose field (fieldName) holds the text, or with exmatch
        /// true equals it, with all their fields and geometry.
        /// </summary>
        public Message QueryBy1LikeCondition(string mapServerName, string layerId, string geometry, string geometryType, string fieldName, string text, string exmatch)
        {
            string value = (text ?? "").Replace("'", "''");
            // Quotes are doubled so the text stays one literal, and with no fieldName the
            // condition is empty. For example, field NAME with text ab'c gives NAME like
            // '%ab''c%', or NAME = 'ab''c' when exmatch is "true".
            string where = string.IsNullOrEmpty(fieldName) ? "" : fieldName + (exmatch == "true" ? " = '" + value + "'" : " like '%" + value + "%'");
            // All fields and the geometry are requested with f "json"; every other query option is
            // null.
            return Query(mapServerName, layerId, "json", null, geometry, geometryType, null, null, null, where, null, null, "*", "true",
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }

        public Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return QueryBy1LikeCondition(mapServerName, layerId, p["geometry"], p["geometryType"], p["fieldName"], p["text"], p["exmatch"]);
        }

        /// <summary>The ids of the layer's features in the area that have media files, as the GIS server keeps them: {"layerId", "objectIds"}.</summary>
        public Message QueryMediaInfo(string mapServerName, string layerId, string geometry, string geometryType)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            // layerId must parse as Int32, here and again when the answer is built.
            List<long> ids = qoc.QueryMediaEqMentIDs(msi.mapName, Int32.Parse(layerId), geometryType, GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(new { layerId = Int32.Parse(layerId), objectIds = ids }), "application/json; charset=utf-8");
        }

        public Message QueryMediaInfoPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return QueryMediaInfo(mapServerName, layerId, p["geometry"], p["geometryType"]);
        }

        /// <summary>The damaged pipes' places (the table DamagePipe), as queryDamagePointCoordinate answers the damage points'.</summary>
        public Message queryDamagePipeCoordinate(string mapServerName, string area)
        {
            // getRowList reads the rows for the table name, and they are sent as a JSON array of
            // strings.
            List<string> result = getRowList("DamagePipe");
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The fields that all the layers named (comma-separated) have, in the first one's order; a name the
        /// service does not know is skipped, and none in common answers "未查询到公共字段!" as
        /// QueryPipeNetToalFields does.
        /// </summary>
        public Message QueryPublicFields(string mapServerName, string layerNames)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<string> results = null;
            foreach (string name in (layerNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Layers are looked up by name here, not by id, and a name the service lacks is
                // skipped.
                LayerDetails details = msi.GetLayerDetails(name);
                if (details == null)
                    continue;
                List<string> names = details.fields.Select(fd => fd.name).ToList();
                // results stays null until the first known layer seeds it with that layer's field
                // names; each later layer is narrowed against it through GetInterSect.
                results = results == null ? names : GetInterSect(results, names);
            }
            // No known layer and an empty intersection give the same plain-text answer, which is
            // labelled as JSON.
            if (results == null || results.Count < 1)
                return WebOperationContext.Current.CreateTextResponse("未查询到公共字段!", "application/json; charset=utf-8");
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The features of a point layer (layerId: its name or id) in the area, with the fields asked
        /// (comma-separated) and their coordinates; a layer the service lacks is not found, one of lines or areas is refused.
        /// </summary>
        public Message QueryPointGeometrys(string mapServerName, string layerId, string geometry, string geometryType, string fields)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            int id;
            // A layerId that parses as an integer is taken as an id and anything else as a name,
            // so a layer whose name is all digits cannot be reached by name.
            LayerDetails details = int.TryParse(layerId, out id) ? msi.GetLayerDetails(id) : msi.GetLayerDetails(layerId);
            if (details == null)
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            // Only the exact geometry type "civGeometryPoint" passes; every other type answers
            // 400.
            if (details.geometryType != "civGeometryPoint")
                throw new WebFaultException(System.Net.HttpStatusCode.BadRequest);
            // The resolved numeric id is passed on, so a layer given by name is queried by its id;
            // empty fields asks for all of them.
            return Query(mapServerName, details.id.ToString(), "json", null, geometry, geometryType, null, null, null, null, null, null, string.IsNullOrEmpty(fields) ? "*" : fields, "true",
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }
    }
}
