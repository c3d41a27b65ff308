/*
 * Adds GCJ-02 and BD-09 longitude/latitude versions of Export and ExportDynamicAnnotation. Each
 * one turns bbox into map coordinates and then delegates to the plain method. A GCJ-02 box goes
 * straight to LonLatBoxToMap with true. A BD-09 box has each corner converted by
 * WGS84Convert.FromBaidu09 first and is then passed with false. The POST versions read the same
 * names from the form body. Only bbox is converted, and every other argument passes through
 * unchanged.
 */
using System.Collections.Specialized;
using System.IO;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map export and its dynamic annotation for a box in GCJ-02 longitude/latitude (the offset
    /// coordinates of the Gaode maps) or in BD-09 longitude/latitude (Baidu's): the corners are brought
    /// to WGS84 and into the map's own coordinates as for ExportWGS84 (REST.WebExport.cs).
    /// </summary>
    public partial class REST
    {
        public Stream ExportGCJ02(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            // The token is "", so no map-region condition is added. A non-empty annotation still
            // routes to the annotation export, which receives the box already converted.
            return Export(mapServerName, f, LonLatBoxToMap(bbox, null, true), size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        public Stream ExportGCJ02Post(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            // Missing form fields arrive as null. A null bbox would fail inside the conversion.
            return ExportGCJ02(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["layers"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["dynamicLayers"], p["gdbVersion"], p["mapScale"], p["annotation"], p["disableCache"]);
        }

        public Stream ExportBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            // The Baidu box is converted before Export sees it, so Export's annotation branch also
            // gets map coordinates.
            return Export(mapServerName, f, BaiduBoxToMap(bbox), size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        public Stream ExportBaiduPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return ExportBaidu(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["layers"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["dynamicLayers"], p["gdbVersion"], p["mapScale"], p["annotation"], p["disableCache"]);
        }

        public Stream ExportDynamicAnnotationGCJ02(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale)
        {
            // The converted box is handed to ExportDynamicAnnotation, so that method's
            // NoDynamicAnnotation check still applies.
            return ExportDynamicAnnotation(mapServerName, f, LonLatBoxToMap(bbox, null, true), size, dpi, imageSR, bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
        }

        public Stream ExportDynamicAnnotationGCJ02Post(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return ExportDynamicAnnotationGCJ02(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["layers"], p["gdbVersion"], p["mapScale"]);
        }

        public Stream ExportDynamicAnnotationBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale)
        {
            // The same conversion as ExportBaidu, followed by the annotation export.
            return ExportDynamicAnnotation(mapServerName, f, BaiduBoxToMap(bbox), size, dpi, imageSR, bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
        }

        public Stream ExportDynamicAnnotationBaiduPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            // The form field names match the GET arguments of ExportDynamicAnnotationBaidu.
            return ExportDynamicAnnotationBaidu(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["layers"], p["gdbVersion"], p["mapScale"]);
        }

        /// <summary>
        /// A BD-09 longitude/latitude box (lonmin,latmin,lonmax,latmax) in the map's coordinates.
        /// </summary>
        private static string BaiduBoxToMap(string bbox)
        {
            // bbox must hold at least four comma-separated parts. With fewer, v[3] throws
            // IndexOutOfRangeException, and a null bbox throws before the split.
            string[] v = bbox.Split(',');
            double lon1, lat1, lon2, lat2;
            // The two corners are converted separately: the first from the pair v[0], v[1] and the
            // second from v[2], v[3].
            WGS84Convert.FromBaidu09(DBTool.ToDouble(v[0]), DBTool.ToDouble(v[1]), out lon1, out lat1);
            WGS84Convert.FromBaidu09(DBTool.ToDouble(v[2]), DBTool.ToDouble(v[3]), out lon2, out lat2);
            // The converted corners are joined back in the same order. The last argument is false
            // here, while the GCJ-02 calls pass true.
            return LonLatBoxToMap(lon1 + "," + lat1 + "," + lon2 + "," + lat2, null, false);
        }
    }
}
