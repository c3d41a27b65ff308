/*
 * Exposes the map plug-in's members as REST operations. Each handler turns query-string values or
 * a posted body into the filter or input object a base MapService member takes and calls that
 * member. For finds and exported images, it then passes the result through LimitTool so features
 * and pixels outside a given limit polygon are cut. Posted forms are read by Form and converted by
 * Int, Double and Bool, which fall back to 0 or false; download and query posts are instead
 * decoded by PostTranTool from the raw Body. printMap does the most work itself: PrintPages splits
 * the box into page-sized tiles, each tile is exported and written to a new folder, and the
 * folder's images are zipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// The map service class of the contract IMapREST, which no part holds, written from its contract and the
    /// service base it stands on: each operation builds the input its MapService member takes (FILTER_CON,
    /// ExportInputCon, DownloadInputCon, SCHEME_CON, ModifyAttInfo, Filter_Con_Geom) from the query values or the
    /// posted form and hands it to the plug-in that Assembly.xml names for "Map". A limit polygon (limitPolygon,
    /// limitType, limitSR) keeps a query's features inside it (LimitTool.AreaLimitToFind) and blanks an exported
    /// map outside it (LimitTool.AreaLimitToImage). printMap, for which no member exists, prints the map on pages
    /// as 030's map service does, through the plug-in's map export.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MapREST : MapService, IMapREST
    {
        /// <summary>
        /// Reads the whole body as UTF-8 and parses it into form fields. A key the client leaves
        /// out reads as null, which Int, Double and Bool turn into 0 or false.
        /// </summary>
        private static NameValueCollection Form(Stream stream)
        {
            return Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
        }

        /// <summary>
        /// Same read as Form but without parsing, for posts whose layout PostTranTool decodes
        /// itself.
        /// </summary>
        private static string Body(Stream stream)
        {
            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>
        /// Null, empty or non-numeric text gives 0 rather than an error, so a missing or bad value
        /// goes on as 0; for example, inSR "abc" is sent to the service as 0.
        /// </summary>
        private static int Int(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        /// <summary>
        /// Parses with the invariant culture, so "2.5" reads as 2.5 on any server locale and
        /// exponent forms such as "1e3" are accepted; anything else gives 0.
        /// </summary>
        private static double Double(string value)
        {
            double result;
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Only "true" or "false", in any letter case, parse; "1", "yes" and null all give false.
        /// </summary>
        private static bool Bool(string value)
        {
            bool result;
            return bool.TryParse(value, out result) && result;
        }

        /// <summary>
        /// A null find result passes through as null. Any other result is handed to LimitTool with
        /// the type, polygon and spatial reference, whatever limitPolygon holds.
        /// </summary>
        private static FindResult Limit(FindResult result, string limitPolygon, string limitType, int limitSR)
        {
            return result == null ? null : LimitTool.AreaLimitToFind(result, limitType, limitPolygon, limitSR);
        }

        /// <summary>
        /// The image is clipped against the export's own box only when a polygon is given and an
        /// image came back; otherwise the stream is returned as it is.
        /// </summary>
        private static Stream Limit(Stream image, ExportInputCon con, string limitPolygon, string limitType, int limitSR)
        {
            return string.IsNullOrEmpty(limitPolygon) || image == null ? image : LimitTool.AreaLimitToImage(image, con.Bbox, limitType, limitPolygon, limitSR);
        }

        public FindResult QuryMapLayerFeaturesSpaceInfo(string mapServerName, string layerId, string geometryType, string geometry, string rcdFlg, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string customfields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR)
        {
            FILTER_CON filter = new FILTER_CON(mapServerName, layerId, geometryType, geometry, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f);
            short record;
            // rcdFlg overrides the filter's flag only when it parses as a short; null, "" or "abc"
            // leave the value FILTER_CON set.
            if (short.TryParse(rcdFlg, out record)) filter.bRcdFlg = record;
            // Calls the base overload that also takes the custom fields, then clips its result to
            // the limit polygon.
            return Limit(QuryMapLayerFeaturesSpaceInfo(filter, customfields), limitPolygon, limitType, limitSR);
        }

        public FindResult QuryMapLayerFeaturesSpaceInfoPost(string mapServerName, string layerId, Stream stream)
        {
            // The posted form names each value as the query string does, while the service and
            // layer come from the path; a form without limitPolygon passes null on.
            NameValueCollection p = Form(stream);
            return QuryMapLayerFeaturesSpaceInfo(mapServerName, layerId, p["geometryType"], p["geometry"], p["rcdFlg"], Int(p["inSR"]), Double(p["bufdistance"]), p["text"], p["where"], p["spatialRel"],
                Bool(p["returnGeometry"]), Int(p["outSR"]), p["outFields"], p["customfields"], p["paging"], p["orderby"], p["f"], p["limitPolygon"], p["limitType"], Int(p["limitSR"]));
        }

        public MapInfo GetMapInfo(string mapServerName, string userid = "")
        {
            return _GetMapInfo(mapServerName, userid);
        }

        /// <summary>
        /// Same call as GetMapInfo: both go to _GetMapInfo with the same arguments.
        /// </summary>
        public MapInfo GetMapInfo2(string mapServerName, string userid = "")
        {
            return _GetMapInfo(mapServerName, userid);
        }

        public MapInfo GetMapInfo_Limit(string mapServerName, string limitPolygon, string limitType, string limitSR)
        {
            return _GetMapInfo(mapServerName);
        }

        public LayerInfo GetLayerInfo(string mapServerName, string layerID, string f, string limitPolygon, string limitType, int limitSR)
        {
            ExportEnum type;
            // f is matched to ExportEnum case-insensitively, and null, empty or unknown values
            // fall back to json. A non-numeric layerID reaches _GetLayerInfo as 0 through Int.
            if (!Enum.TryParse(f ?? "", true, out type)) type = ExportEnum.json;
            return _GetLayerInfo(mapServerName, Int(layerID), type);
        }

        public Stream MapExport(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState)
        {
            // The box, sizes and spatial references stay as text; ExportInputCon receives them
            // exactly as the client sent them.
            ExportInputCon con = new ExportInputCon(mapServerName, bbox, bboxSR, layers, layerdefs, size, imageSR, format, transparent, dpi, f);
            // con is handed to Limit as well, so the clip uses the same box the image was drawn
            // for.
            return Limit(_MapExport(con, themeState), con, limitPolygon, limitType, limitSR);
        }

        public Stream MapExport2(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState)
        {
            ExportInputCon con = new ExportInputCon(mapServerName, bbox, bboxSR, layers, layerdefs, size, imageSR, format, transparent, dpi, f);
            // Differs from MapExport only in calling _MapExport2, the member printMap also uses
            // for its pages.
            return Limit(_MapExport2(con, themeState), con, limitPolygon, limitType, limitSR);
        }

        /// <summary>
        /// The map of the box printed on pages as 030's map service prints it: at the scale (paper metres a map unit; 0
        /// or none fits the box to one page) on pages of pageSize ("width,height" in mm, turned by pageDirection 0)
        /// less their edges (pageEdge "left,right,top,bottom" in mm), each page's map drawn (with the dynamic
        /// annotations when layers for them are given) into a folder of its own under the download folder
        /// (PrintMap\&lt;guid&gt;) and the pages zipped there.
        /// </summary>
        public PrintMapResult printMap(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string format, bool transparent, int dpi, string f, double scale, string pageEdge, int pageDirection, string pageSize, string reduce, string dynamicAnnotationLayers)
        {
            // Starts as a failure. IsSuccess is set only after every page is written and zipped,
            // so an early return or an exception leaves it false with Msg set.
            PrintMapResult result = new PrintMapResult();
            try
            {
                // A new GUID folder for each call keeps concurrent prints from sharing files; the
                // same GUID also names the zip.
                string folder = Guid.NewGuid().ToString();
                // The download path is joined by plain concatenation, so it must end with a
                // backslash for the folder to land inside it.
                string filePath = EnvironmentTool.OutFilesDownloadPath + @"PrintMap\" + folder + @"\";
                Directory.CreateDirectory(filePath);
                // The extension is chosen by substring. A format containing jpg or jpeg gives
                // .jpg, gif gives .gif, bmp gives .bmp, and anything else, null included, gives
                // .png; for example, "image/jpeg" gives .jpg.
                string type = (format ?? "").ToLower();
                string ext = type.Contains("jpg") || type.Contains("jpeg") ? ".jpg" : type.Contains("gif") ? ".gif" : type.Contains("bmp") ? ".bmp" : ".png";
                // A scale of 0 or less becomes NaN, which tells PrintPages to fit the whole box on
                // one page.
                foreach (pxSize page in PrintPages(bbox, dpi, scale > 0 ? scale : double.NaN, pageEdge, pageDirection, pageSize))
                {
                    // The page's own box replaces the request box and page.ToString() is passed as
                    // the size. bboxSR is also used as the image reference, so the page is drawn
                    // in the box's own coordinates.
                    ExportInputCon con = new ExportInputCon(mapServerName, page.box, bboxSR, layers, layerdefs, page.ToString(), bboxSR, format, transparent, dpi, f);
                    con.dynamicAnnotationLayers = dynamicAnnotationLayers ?? "";
                    // Page exports always pass an empty themeState.
                    Stream image = _MapExport2(con, "");
                    // One failed page ends the call with an error message; pages already written
                    // stay in the folder and no zip is made.
                    if (image == null)
                    {
                        result.Msg = "地图输出失败";
                        return result;
                    }
                    // Both the exported stream and the file are closed when the copy ends, even if
                    // it throws.
                    using (image)
                    using (FileStream file = File.Create(filePath + page.name + ext))
                    {
                        image.CopyTo(file);
                    }
                    // Only the file name is listed, relative to the folder returned in filePath.
                    result.fileNameList.Add(page.name + ext);
                }
                // The zip is not recursive, and its filter is a regular expression matching the
                // chosen extension at the end of a name (for example \.png$). So the zip, written
                // into the same folder, collects only the page images and not itself.
                new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(filePath + folder + ".zip", filePath, false, @"\" + ext + "$");
                // Both returned paths are relative to the download folder.
                result.filePath = @"PrintMap\" + folder;
                result.zipFileUrl = @"PrintMap\" + folder + @"\" + folder + ".zip";
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                // Any exception, from a malformed pageSize to a disk error, becomes the message;
                // nothing is thrown to the client.
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>The pages of the box: one when it fits the page at the scale, else the page-sized parts of the box
        /// from its top left, named "row-column", each with its size in pixels at the dpi.</summary>
        private static List<pxSize> PrintPages(string bbox, int dpi, double scale, string pageEdge, int pageDirection, string pageSize)
        {
            // All three lists go through Double, so a bad number reads as 0. Fewer than four edge
            // or box values, or fewer than two paper values, throws an index error, which printMap
            // reports as its message.
            double[] edge = pageEdge.Split(',').Select(Double).ToArray();
            double[] paper = pageSize.Split(',').Select(Double).ToArray();
            double[] box = bbox.Split(',').Select(Double).ToArray();
            // With pageDirection 0 the second paper value becomes the printable width and the
            // first the height, turning the page; any other value keeps them as given. For
            // example, pageSize "210,297" with direction 0 and pageEdge "10,10,10,10" gives 277 by
            // 190 mm.
            double edgeW = (pageDirection == 0 ? paper[1] : paper[0]) - edge[0] - edge[1];
            double edgeH = (pageDirection == 0 ? paper[0] : paper[1]) - edge[2] - edge[3];
            double xmin = box[0], ymin = box[1], xmax = box[2], ymax = box[3];
            if (double.IsNaN(scale))
            {
                // Fitting takes the smaller of the width and height ratios, in paper metres per
                // map unit, so the box fits both ways. A box 1000 by 500 units on 277 by 190 mm
                // gives min(0.000277, 0.00038) = 0.000277.
                scale = Math.Min(edgeW / (xmax - xmin) / 1000, edgeH / (ymax - ymin) / 1000);
            }
            // Converts map length to pixels: units times scale gives metres, times 1000 gives mm,
            // divided by 25.4 gives inches, times dpi gives pixels. At scale 0.000277 and 96 dpi,
            // 1000 units is about 1047 px.
            Func<double, double> pixels = length => length * scale * 1000 / 25.4 * dpi;
            List<pxSize> pages = new List<pxSize>();
            // The tolerance is one pixel at 96 dpi, in mm, so a box that overhangs the page by
            // less than that still counts as fitting and a fitted scale is not split by rounding.
            double eps = 25.4 / 96;
            // When the box at this scale fits inside both printable sides, a single page named
            // printMap covers the whole original box.
            if (edgeW - (xmax - xmin) * scale * 1000 > -eps && edgeH - (ymax - ymin) * scale * 1000 > -eps)
            {
                pages.Add(new pxSize { name = "printMap", width = pixels(xmax - xmin), height = pixels(ymax - ymin), box = bbox });
                return pages;
            }
            // These are the map units one printable page covers; at scale 0.001 with 277 by 190 mm
            // they are 277 by 190 units.
            double stepX = edgeW / 1000 / scale, stepY = edgeH / 1000 / scale;
            int row = 1;
            // Rows run downward from ymax and columns rightward from xmin, both numbered from 1.
            // The 1000 by 500 box at those steps gives rows at y 500, 310 and 120 and columns at x
            // 0, 277, 554 and 831: twelve pages, named 1-1 to 3-4.
            for (double y = ymax; y > ymin; y -= stepY, row++)
            {
                int column = 1;
                for (double x = xmin; x < xmax; x += stepX, column++)
                {
                    // The last row and column are cut at the box edge, so their pages are smaller;
                    // the fourth column above is 169 units wide. The box text uses the invariant
                    // culture so decimals keep a dot.
                    double x1 = Math.Min(x + stepX, xmax), y0 = Math.Max(y - stepY, ymin);
                    pages.Add(new pxSize { name = row + "-" + column, width = pixels(x1 - x), height = pixels(y - y0), box = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", x, y0, x1, y) });
                }
            }
            return pages;
        }

        public Downloadlist MapDownload(string mapServerName, string geometryType, string geometry, int bboxSR, string direction, string layers, string papersize, string pageedge, string paperscale, int printSR, int dpi, string printtype, string dScale, bool isUnzip, string format, string tempvar, string tileserverurl, string screensize, string imgsize, string framevar, ExportEnum f, string limitPolygon, string limitType, int limitSR, bool bRapidOut, string classificationField)
        {
            string limitedType, limited;
            // The requested geometry is first cut by the limit polygon, and only the limited
            // geometry and its type reach DownloadInputCon, so the download is built from the
            // limited shape, not the original.
            LimitTool.AreaLimitToGeo(geometryType, geometry, bboxSR, limitType, limitPolygon, limitSR, out limitedType, out limited);
            return _MapDownload(new DownloadInputCon(mapServerName, limitedType, limited, bboxSR, direction, layers, papersize, pageedge, paperscale, printSR, dpi, printtype, dScale, isUnzip, format,
                tempvar, tileserverurl, screensize, imgsize, framevar, f, bRapidOut, classificationField));
        }

        public Downloadlist MapDownloadPost(string mapServerName, Stream stream)
        {
            string geometryType, geometry, direction, layers, papersize, pageedge, paperscale, printtype, dScale, format, tempvar, tileserverurl, screensize, imgsize, framevar, limitPolygon, limitType, classificationField;
            int bboxSR, printSR, dpi, limitSR;
            bool isUnzip, bRapidOut;
            ExportEnum f;
            // PostTranTool reads every value out of the raw body. The call then goes through
            // MapDownload, so the limit is applied the same way as for a query-string request.
            PostTranTool.MapDownloadPostTran(Body(stream), out geometryType, out geometry, out bboxSR, out direction, out layers, out papersize, out pageedge, out paperscale, out printSR, out dpi, out printtype,
                out dScale, out isUnzip, out format, out tempvar, out tileserverurl, out screensize, out imgsize, out framevar, out f, out limitPolygon, out limitType, out limitSR, out bRapidOut, out classificationField);
            return MapDownload(mapServerName, geometryType, geometry, bboxSR, direction, layers, papersize, pageedge, paperscale, printSR, dpi, printtype, dScale, isUnzip, format, tempvar, tileserverurl,
                screensize, imgsize, framevar, f, limitPolygon, limitType, limitSR, bRapidOut, classificationField);
        }

        public FindResult MapConAsk(string mapServerName, string layers, string geometryType, string geometry, int inSR, string searchText, bool contains, string searchFields, bool returnGeometry, int outSR, string paging, string orderby, string outFields, string f, string limitPolygon, string limitType, int limitSR)
        {
            // Uses the search form of FILTER_CON, built from searchText, contains and
            // searchFields, with a buffer of 0.
            FILTER_CON filter = new FILTER_CON(mapServerName, layers, geometryType, geometry, inSR, 0, searchText, contains, searchFields, returnGeometry, paging, orderby, f);
            return Limit(_MapConAsk(filter), limitPolygon, limitType, limitSR);
        }

        public FindResult[] MulLayerQuery(string mapServerName, string layerIds, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR)
        {
            FILTER_CON filter = new FILTER_CON(mapServerName, layerIds, geometryType, geometry, inSR, 0, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f);
            // A null array passes through as null; otherwise each layer's result is clipped
            // separately, and null entries stay null through Limit.
            FindResult[] results = _MulLayerQuery(filter);
            return results == null ? null : results.Select(r => Limit(r, limitPolygon, limitType, limitSR)).ToArray();
        }

        public FindResult[] MulLayerQueryPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Form(stream);
            return MulLayerQuery(mapServerName, p["layerIds"], p["geometryType"], p["geometry"], Int(p["inSR"]), p["text"], p["where"], p["spatialRel"], Bool(p["returnGeometry"]), Int(p["outSR"]),
                p["outFields"], p["paging"], p["orderby"], p["f"], p["limitPolygon"], p["limitType"], Int(p["limitSR"]));
        }

        public FindResult MapQueryLayerPost(string mapServerName, string layerId, Stream stream)
        {
            string geometryType, geometry, text, where, spatialRel, outFields, paging, orderby, f, limitPolygon, limitType;
            int inSR, outSR, limitSR;
            double bufdistance;
            bool returnGeometry;
            PostTranTool.MapQueryLayerPostTran(Body(stream), out geometryType, out geometry, out inSR, out bufdistance, out text, out where, out spatialRel, out returnGeometry, out outSR, out outFields,
                out paging, out orderby, out f, out limitPolygon, out limitType, out limitSR);
            // The post carries no sort type or export flag, so null and 0 are sent on.
            return MapQueryLayer(mapServerName, layerId, geometryType, geometry, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, null, f, limitPolygon, limitType, limitSR, 0);
        }

        public FindResult MapQueryLayer(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f, string limitPolygon, string limitType, int limitSR, short ExportFlag)
        {
            // This FILTER_CON overload takes sortType after orderby, unlike the one used by the
            // other queries.
            FILTER_CON filter = new FILTER_CON(mapServerName, layerId, geometryType, geometry, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, sortType, f);
            return Limit(_MapQueryLayer(filter), limitPolygon, limitType, limitSR);
        }

        public ExportResult QueryExportToExcel(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR)
        {
            string limitedType, limited;
            // As in MapDownload, the query geometry is limited before the filter is built, so the
            // Excel export draws from the limited shape instead of clipping results afterwards.
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out limitedType, out limited);
            return _QueryExportToExcel(new FILTER_CON(mapServerName, layerId, limitedType, limited, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f));
        }

        public ExportResult QueryExportToExcelPost(string mapServerName, string layerId, Stream stream)
        {
            string geometryType, geometry, text, where, spatialRel, outFields, paging, orderby, f, limitPolygon, limitType;
            int inSR, outSR, limitSR;
            double bufdistance;
            bool returnGeometry;
            PostTranTool.MapQueryLayerPostTran(Body(stream), out geometryType, out geometry, out inSR, out bufdistance, out text, out where, out spatialRel, out returnGeometry, out outSR, out outFields,
                out paging, out orderby, out f, out limitPolygon, out limitType, out limitSR);
            // Reuses the query-layer body layout, then goes through QueryExportToExcel so the
            // limit is applied exactly once.
            return QueryExportToExcel(mapServerName, layerId, geometryType, geometry, inSR, bufdistance, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f, limitPolygon, limitType, limitSR);
        }

        public SnapResult MapIdentify(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr, bool returnGeometry, string f, string limitPolygon, string limitType, int limitSR)
        {
            return _MapIdentify(new FILTER_CON(mapServerName, layers, geometryType, geometry, mapExtent, imageDisplay, tolerance, sr, returnGeometry, f));
        }

        public SchemeResult[] MapScheme(string mapServerName, string layers, bool limitvalue, string f)
        {
            return _MapScheme(new SCHEME_CON(mapServerName, layers, limitvalue, f));
        }

        public ModifyAttResult _ModifyAtt(string ServerName, string layerid, string tag, string fieldkey, string fieldvalue, string f)
        {
            return _ModifyAtt(new ModifyAttInfo(ServerName, layerid, tag, fieldkey, fieldvalue));
        }

        public ModifyAttResult _ModifyAttPost(string ServerName, Stream stream)
        {
            NameValueCollection p = Form(stream);
            return _ModifyAtt(ServerName, p["layerid"], p["tag"], p["fieldkey"], p["fieldvalue"], p["f"]);
        }

        public string HideColumns(string mapServerName, string layerName, string columns, string oper, string f)
        {
            return _HideColumns(mapServerName, layerName, columns, oper, f);
        }

        public FindResult MapQueryLayerByOID(string mapServerName, string layerId, string OIDs, bool space, bool record)
        {
            return _MapQueryLayerByOID(mapServerName, layerId, OIDs, space, record);
        }

        public FindResult MapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys)
        {
            return _MapQueryLayerByOIDList(mapServerName, layerId, OIDs, space, record, propertys);
        }

        public FindResult MapQueryLayerByOIDListPost(string mapServerName, string layerId, Stream stream)
        {
            NameValueCollection p = Form(stream);
            // space and record come from the form through Bool, so anything but "true" reads as
            // false.
            return _MapQueryLayerByOIDList(mapServerName, layerId, p["OIDs"], Bool(p["space"]), Bool(p["record"]), p["propertys"]);
        }

        public ExportExcelResult ExportMapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys)
        {
            return _ExportMapQueryLayerByOIDList(mapServerName, layerId, OIDs, space, record, propertys);
        }

        public ExportExcelResult ExportMapQueryLayerByOIDListPost(string mapServerName, string layerId, Stream stream)
        {
            NameValueCollection p = Form(stream);
            return _ExportMapQueryLayerByOIDList(mapServerName, layerId, p["OIDs"], Bool(p["space"]), Bool(p["record"]), p["propertys"]);
        }

        public FindResult[] LineQuery(string mapServerName, string strLayerID, string strOID)
        {
            return _LineQuery(mapServerName, strLayerID, strOID);
        }

        public string EquipmentCollect(string mapServerName, long nLayerID, string geometryType, string geometry, int inSR)
        {
            // Only the geometry type, the geometry and inSR come from the call; the geometry
            // filter's other slots are set to empty strings and 0.
            return _EquipmentCollect(mapServerName, nLayerID, new Filter_Con_Geom(geometryType, geometry, "", "", 0, inSR));
        }

        public string EquipmentCollectPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Form(stream);
            long layer;
            // A missing or non-numeric nLayerID leaves layer at 0, the value TryParse assigns on
            // failure.
            long.TryParse(p["nLayerID"], out layer);
            return EquipmentCollect(mapServerName, layer, p["geometryType"], p["geometry"], Int(p["inSR"]));
        }

        public string DesignatedDeviceCollect(string MapServerName, string LayerIDs, string GeometryType, string Geometry, int InSR)
        {
            return _DesignatedDeviceCollect(MapServerName, LayerIDs, new Filter_Con_Geom(GeometryType, Geometry, "", "", 0, InSR));
        }

        public string DesignatedDeviceCollects(string MapServerName, Stream stream)
        {
            NameValueCollection p = Form(stream);
            return DesignatedDeviceCollect(MapServerName, p["LayerIDs"], p["GeometryType"], p["Geometry"], Int(p["InSR"]));
        }

        public string SingleDeviceCollect(string MapServerName, int LayerID, string GeometryType, string Geometry, int InSR, string LayerFilter)
        {
            return _SingleDeviceCollect(MapServerName, LayerID, LayerFilter, new Filter_Con_Geom(GeometryType, Geometry, "", "", 0, InSR));
        }

        public string SingleDeviceCollectPost(string MapServerName, Stream stream)
        {
            NameValueCollection p = Form(stream);
            return SingleDeviceCollect(MapServerName, Int(p["LayerID"]), p["GeometryType"], p["Geometry"], Int(p["InSR"]), p["LayerFilter"]);
        }

        public OperateQueryWhereStrResult InsertQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName, string whereStr)
        {
            return _InsertQueryWhereStr(mapServerName, layerName, isNet, loginUserName, whereStr);
        }

        public GetQueryWhereStrResult GetQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            return _GetQueryWhereStr(mapServerName, layerName, isNet, loginUserName);
        }

        public OperateQueryWhereStrResult DeleteQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            return _DeleteQueryWhereStr(mapServerName, layerName, isNet, loginUserName);
        }

        public GetDispLabelOperResult GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width)
        {
            return _GetDispLabel(mapServerName, layerID, bbox, height, width);
        }

        public GetThemeListOperResult GetThemeList(string mapServerName, string userid)
        {
            return _GetThemeList(mapServerName, userid);
        }

        public GetDynamicAnnotationListOperResult GetDynamicAnnotationList(string mapServerName, string userid)
        {
            return _GetDynamicAnnotationList(mapServerName, userid);
        }

        public Stream DynamicAnnotationMapExport(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState)
        {
            ExportInputCon con = new ExportInputCon(mapServerName, bbox, bboxSR, layers, layerdefs, size, imageSR, format, transparent, dpi, f);
            // Annotation exports are clipped against the limit polygon the same way as plain
            // exports.
            return Limit(_DynamicAnnotationMapExport(con, themeState), con, limitPolygon, limitType, limitSR);
        }

        public Stream IsobarExport(string mapServerName, string bbox, string size, string layers, string fieldNames)
        {
            return _IsobarExport(mapServerName, bbox, size, layers, fieldNames);
        }

        public string RefreshMapServiceCache()
        {
            // Returns SUCCESS once RealRefresh returns; if it throws, the fault reaches the client
            // instead.
            SvrTool.RealRefresh();
            return "SUCCESS";
        }
    }
}
