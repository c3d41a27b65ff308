/*
 * Serves map images as streams. Export may first add the caller's map-region condition to
 * layerDefs, then either hands the request to ExportDynamicAnnotation or asks the GIS server to
 * draw the map. Each POST variant reads the same names from the form body through PostParams and
 * calls its GET form. ImageFormat writes the content type onto the current WCF response, so these
 * methods rely on a live WebOperationContext. A missing or too-short image gives a null stream.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.MapServer.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map images: the GIS server draws the map (its layers as the caller shows or hides them,
    /// a layer's features as its condition selects them, the user's map region added to them) or
    /// its dynamic annotation in the box and size asked.
    /// </summary>
    public partial class REST
    {
        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {
            // Annotation can be requested by the annotation argument or by this header. Either one
            // being non-empty takes the annotation path.
            String annoHeader = WebOperationContext.Current.IncomingRequest.Headers["X-Map-Annotation"];
            // The region condition applies only when the feature is on and a token is given.
            // ExportforOpenLayers passes "" and so never gets it.
            if (MapRegionManager.IsMapRegionEnable && !string.IsNullOrWhiteSpace(token))
            {
                var mapRegionId = MapRegionManager.GetUserMapRegion(token, mapServerName);
                if (!string.IsNullOrWhiteSpace(mapRegionId))
                {
                    // This runs before the annotation branch, so the annotation image is limited
                    // to the region as well.
                    layerDefs = MapRegionManager.AppendRegionLayerDef(mapServerName, mapRegionId, layerDefs, layers);
                }
            }
            if (!String.IsNullOrEmpty(annotation) || !String.IsNullOrEmpty(annoHeader))
            {
                // Only the arguments the annotation export takes are passed on. disableCache and
                // dynamicLayers do not reach it, and layers moves to a later position in its
                // parameter list.
                return ExportDynamicAnnotation(mapServerName, f, bbox, size, "96", imageSR,
                        bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
            }

            // The client is created with the caller's IP, which ClientInfo.GetClientIP supplies.
            MapServerClient stub = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            format = ImageFormat(format);
            // The GIS server receives a fixed 1 and 96. transparent becomes 1 only for exactly
            // "true", so "TRUE" is drawn opaque.
            byte[] map_bytes = stub.GetMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax, screenSize.width, screenSize.height,
                                           1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs, disableCache);
            return ImageStream(map_bytes);
        }

        public Stream ExportPost(string mapServerName, Stream requestStream)
        {
            // The form fields use the same names as the query arguments. A missing field reaches
            // Export as null.
            NameValueCollection p = PostParams(requestStream);
            return Export(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["layers"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["dynamicLayers"], p["gdbVersion"], p["mapScale"], p["annotation"], p["disableCache"], p["token"]);
        }

        public Stream ExportforOpenLayers(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            // The same as Export with an empty token, so no map-region condition is ever added.
            return Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
        }

        /// <summary>The map drawn by the GIS server's extended drawing (GetMapEx), which takes no layer conditions.</summary>
        public Stream ExportEx(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string token)
        {
            MapServerClient stub = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            format = ImageFormat(format);
            // Unlike Export, this method has no region step and no annotation branch, and it does
            // not pass disableCache.
            byte[] map_bytes = stub.GetMapEx(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax, screenSize.width, screenSize.height,
                                             1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs);
            return ImageStream(map_bytes);
        }

        public Stream ExportExPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return ExportEx(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["layers"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["dynamicLayers"], p["gdbVersion"], p["mapScale"], p["annotation"], p["token"]);
        }

        /// <summary>The dynamic annotation of the layers asked, unless the data dictionary's NoDynamicAnnotation is 1.</summary>
        public Stream ExportDynamicAnnotation(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale)
        {
            // The check comes first, so with the flag set neither the GIS server nor ImageFormat
            // is called.
            if (1 == NoDynamicAnnotation)
            {
                return null;
            }
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            // The content type is set before drawing, so it stays set even when the image turns
            // out null.
            format = ImageFormat(format);
            MapServerClient stub = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            byte[] dyn_map_bytes = stub.GetDynamicAnnotationMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax,
                screenSize.width, screenSize.height, 1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs);
            return ImageStream(dyn_map_bytes);
        }

        public Stream ExportDynamicAnnotationPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return ExportDynamicAnnotation(mapServerName, p["f"], p["bbox"], p["size"], p["dpi"], p["imageSR"], p["bboxSR"], p["format"], p["layerDefs"], p["transparent"],
                p["time"], p["layerTimeOptions"], p["layers"], p["gdbVersion"], p["mapScale"]);
        }

        /// <summary>The image type the GIS server is asked for (PNG, JPG or GIF), with the reply's content type set to it.</summary>
        private static string ImageFormat(string format)
        {
            // A null or empty format falls back to PNG.
            if (String.IsNullOrEmpty(format))
            {
                format = "PNG";
            }
            // The test is a case-insensitive substring match checked in order: "image/gif" gives
            // GIF, "jpeg" gives JPG, and anything unrecognised, such as "bmp", gives PNG.
            if (format.ToUpper().IndexOf("GIF") != -1)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                return "GIF";
            }
            if (format.ToUpper().IndexOf("JPG") != -1 || format.ToUpper().IndexOf("JPEG") != -1)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                return "JPG";
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return "PNG";
        }

        /// <summary>The image the GIS server drew; null (an empty reply) when it drew none.</summary>
        private static Stream ImageStream(byte[] image)
        {
            // A null array, or one shorter than 10 bytes, is treated as no image, and the reply is
            // empty.
            if (image == null || image.Length < 10)
            {
                return null;
            }
            // The MemoryStream wraps the array at position 0, so the whole image is read back.
            Stream ms = new MemoryStream(image);
            ms.Flush();
            return ms;
        }
    }
}
