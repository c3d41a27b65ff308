using System.IO;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map export (REST.Export.cs) for a box given in longitude/latitude (WGS84), in web Mercator metres on
    /// the GCJ-02 offset coordinates (EPSG:3857 as the WMS service publishes it) or in web Mercator
    /// metres on WGS84 (EPSG:900913), as the WMS service (087) asks for them: the box's corners
    /// are brought into the map's own coordinates (the solution's transform, or the map's own
    /// config when one is given) and the map is exported there.
    /// </summary>
    public partial class REST
    {
        public Stream ExportWGS84(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            return Export(mapServerName, f, LonLatBoxToMap(bbox, null, false), size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        public Stream ExportWebMercator(CoorTransConfig config, string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            return Export(mapServerName, f, MercatorBoxToMap(bbox, config, true), size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        public Stream ExportWGS84WebMercator(CoorTransConfig config, string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            return Export(mapServerName, f, MercatorBoxToMap(bbox, config, false), size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        /// <summary>
        /// A web Mercator box (xmin,ymin,xmax,ymax) in the map's coordinates; gcj02: the Mercator
        /// metres are on the GCJ-02 offset coordinates.
        /// </summary>
        private static string MercatorBoxToMap(string bbox, CoorTransConfig config, bool gcj02)
        {
            string[] v = bbox.Split(',');
            double lon1, lat1, lon2, lat2;
            WGS84Convert.FromMercator(DBTool.ToDouble(v[0]), DBTool.ToDouble(v[1]), out lon1, out lat1);
            WGS84Convert.FromMercator(DBTool.ToDouble(v[2]), DBTool.ToDouble(v[3]), out lon2, out lat2);
            return LonLatBoxToMap(lon1 + "," + lat1 + "," + lon2 + "," + lat2, config, gcj02);
        }

        /// <summary>
        /// A longitude/latitude box (lonmin,latmin,lonmax,latmax) in the map's coordinates.
        /// </summary>
        private static string LonLatBoxToMap(string bbox, CoorTransConfig config, bool gcj02)
        {
            string[] v = bbox.Split(',');
            double lon1 = DBTool.ToDouble(v[0]), lat1 = DBTool.ToDouble(v[1]), lon2 = DBTool.ToDouble(v[2]), lat2 = DBTool.ToDouble(v[3]);
            if (gcj02)
            {
                WGS84Convert.FromGCJ02(lon1, lat1, out lon1, out lat1);
                WGS84Convert.FromGCJ02(lon2, lat2, out lon2, out lat2);
            }
            // CoorTransForward gives the northing (X) before the easting (Y); the map's x is the easting.
            double x1, y1, x2, y2;
            CoorTrans.CoorTransForward(lat1, lon1, out y1, out x1, config);
            CoorTrans.CoorTransForward(lat2, lon2, out y2, out x2, config);
            return x1 + "," + y1 + "," + x2 + "," + y2;
        }
    }
}
