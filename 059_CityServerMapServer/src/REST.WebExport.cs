using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map export: the GIS server draws the map's layers (layers: all, or show:/hide: ids) in the box
    /// (bbox, the map's coordinates) at the size asked (size "width,height"), the features of a layer
    /// limited by its condition (layerDefs "id:condition;..."; for a token whose user has map regions
    /// when the dictionary's 启动地图分区 is 1, by the regions too, as 043's export of this service does);
    /// with annotation (or the header X-Map-Annotation) the annotation layers only. A WMTS tile is the
    /// export of the tile's box, worked out from the map service's tiles (tileInfo: origin, size and
    /// each level's resolution).
    /// And the map export for a box given in longitude/latitude (WGS84), in web Mercator metres on
    /// the GCJ-02 offset coordinates (EPSG:3857 as the WMS service publishes it) or in web Mercator
    /// metres on WGS84 (EPSG:900913), as the WMS service (087) asks for them: the box's corners
    /// are brought into the map's own coordinates (the solution's transform, or the map's own
    /// config when one is given) and the map is exported there.
    /// </summary>
    public partial class REST
    {
        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {
            string annoHeader = WebOperationContext.Current.IncomingRequest.Headers["X-Map-Annotation"];
            if (MapRegionManager.IsMapRegionEnable && !string.IsNullOrWhiteSpace(token))
            {
                var mapRegionId = MapRegionManager.GetUserMapRegion(token, mapServerName);
                if (!string.IsNullOrWhiteSpace(mapRegionId))
                {
                    layerDefs = MapRegionManager.AppendRegionLayerDef(mapServerName, mapRegionId, layerDefs, layers);
                }
            }
            if (!string.IsNullOrEmpty(annotation) || !string.IsNullOrEmpty(annoHeader))
            {
                return ExportDynamicAnnotation(mapServerName, f, bbox, size, "96", imageSR, bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
            }
            Lawer.GISServerK9.MapServerClient stub = new Lawer.GISServerK9.MapServerClient(mapServerName, ClientInfo.GetClientIP());
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            format = ExportImageFormat(format);
            byte[] map_bytes = stub.GetMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax, screenSize.width, screenSize.height,
                1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs, disableCache);
            if (map_bytes == null || map_bytes.Length < 10)
            {
                return null;
            }
            return new MemoryStream(map_bytes);
        }

        public Stream ExportDynamicAnnotation(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale)
        {
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            format = ExportImageFormat(format);
            Lawer.GISServerK9.MapServerClient stub = new Lawer.GISServerK9.MapServerClient(mapServerName, ClientInfo.GetClientIP());
            byte[] dyn_map_bytes = stub.GetDynamicAnnotationMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax,
                screenSize.width, screenSize.height, 1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs);
            if (dyn_map_bytes == null || dyn_map_bytes.Length < 10)
            {
                return null;
            }
            return new MemoryStream(dyn_map_bytes);
        }

        /// <summary>
        /// The image format the GIS server is asked for (GIF, JPG or PNG), the reply's content type set to it.
        /// </summary>
        private static string ExportImageFormat(string format)
        {
            string upper = (format ?? "").ToUpper();
            if (upper.IndexOf("GIF") != -1)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                return "GIF";
            }
            if (upper.IndexOf("JPG") != -1 || upper.IndexOf("JPEG") != -1)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                return "JPG";
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return "PNG";
        }

        /// <summary>
        /// A tile (row, column) of a level (tileMatrix, the level or "...:level") of the map service's tiles.
        /// </summary>
        public Stream GetTileWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix)
        {
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string level = (tileMatrix ?? "").Split(':').Last();
            LOD lod = info.tileInfo == null ? null : info.tileInfo.lods.FirstOrDefault(l => l.level.ToString() == level);
            int row, col;
            if (lod == null || !int.TryParse(tileRow, out row) || !int.TryParse(tileCol, out col))
            {
                throw new Exception("地图服务" + mapServerName + "没有该级切片：" + tileMatrix);
            }
            double width = info.tileInfo.cols * lod.resolution, height = info.tileInfo.rows * lod.resolution;
            double xmin = info.tileInfo.origin.x + col * width, ymax = info.tileInfo.origin.y - row * height;
            string bbox = xmin + "," + (ymax - height) + "," + (xmin + width) + "," + ymax;
            return Export(mapServerName, "image", bbox, info.tileInfo.cols + "," + info.tileInfo.rows, "96", "", "", "png", "", "", "true", "", "", "", "", "", "", "", "");
        }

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
