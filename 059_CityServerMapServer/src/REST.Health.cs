using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;
using PipeNetHealthLevels = CityServer.GPServer.supportClasses.PipeNetHealthLevels;
using PipeNetHealthStatting = CityServer.GPServer.supportClasses.PipeNetHealthStatting;

namespace CityServer.MapServer
{
    /// <summary>
    /// The pipe network health map: the pipes of the map's water (else gas) pipe layers in the box, each
    /// drawn in the colour of its grade, as 030's health statistics grade them (the grading rules
    /// PipeNetHealthSettings01.json: the score's expression condition over the layer's class
    /// "&lt;layer&gt;健康检查结果" of the GIS database, a pipe by its GUID, and the grades by their maxValue).
    /// </summary>
    public partial class REST
    {
        public Stream ExportPipeNetHealth(string mapServerName, string mapExtent, int width, int height)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string settingsPath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            PipeNetHealthStatting settings = File.Exists(settingsPath) ? JsonConvert.DeserializeObject<PipeNetHealthStatting>(File.ReadAllText(settingsPath)) : null;
            if (settings == null || string.IsNullOrEmpty(settings.condition) || settings.indexLevels.Count == 0)
                throw new WebFaultException(HttpStatusCode.BadRequest);
            return DrawPipeNetLayers(msi, mapExtent, width, height, (db, layerName) =>
            {
                Dictionary<string, Color> colours = new Dictionary<string, Color>();
                string table = db.GetTableName(layerName + "健康检查结果");
                if (string.IsNullOrEmpty(table))
                    return colours;
                foreach (DataRow row in db.Query(string.Format("select GUID, ({0}) result from {1}", settings.condition, table)).Tables[0].Rows)
                {
                    if (row["result"] == DBNull.Value)
                        continue;
                    double score = Convert.ToDouble(row["result"]);
                    PipeNetHealthLevels level = settings.indexLevels.FirstOrDefault(l => score <= l.maxValue) ?? settings.indexLevels.Last();
                    colours[row["GUID"].ToString()] = ColorTranslator.FromHtml(level.color);
                }
                return colours;
            });
        }

        public Stream ExportPipeNetHealthForWeb4(string mapServerName, string bbox, string size)
        {
            ScreenSize screenSize = ScreenSize.fromString(size);
            return ExportPipeNetHealth(mapServerName, bbox, screenSize.width, screenSize.height);
        }

        /// <summary>
        /// A PNG of the box: the pipes that the GIS server finds in it on the map's water (else gas) pipe
        /// layers, those that colours gives a colour (by their GUID, from the GIS database for the layer's
        /// name) drawn in it. A map without such a layer, or a bad box or size, is refused.
        /// </summary>
        private static Stream DrawPipeNetLayers(MapServiceInfo msi, string mapExtent, int width, int height, Func<GisDataHelp, string, Dictionary<string, Color>> colours)
        {
            List<LayerInfo> layers = msi.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (layers == null || layers.Count < 1)
                layers = msi.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            Extent extent = Extent.fromBoundingBox(mapExtent);
            if (layers == null || layers.Count < 1 || width <= 0 || height <= 0 || extent.xmax <= extent.xmin || extent.ymax <= extent.ymin)
                throw new WebFaultException(HttpStatusCode.BadRequest);

            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                using (GisDataHelp db = new GisDataHelp())
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    foreach (LayerInfo layer in layers)
                    {
                        LayerDetails details = msi.GetLayerDetails(layer.id);
                        Dictionary<string, Color> colourOf = colours(db, details.name);
                        if (colourOf.Count == 0)
                            continue;
                        foreach (Feature pipe in qoc.AttQuery(msi.mapName, layer.id, details.geometryType, null, new List<Field> { new Field { name = "GUID" } }, "civGeometryEnvelope", extent, true))
                        {
                            Color colour;
                            Polyline line = pipe.geometry as Polyline;
                            if (line == null || !colourOf.TryGetValue(Convert.ToString(pipe.attributes["GUID"]), out colour))
                                continue;
                            using (Pen pen = new Pen(colour, 3))
                            {
                                foreach (List<List<double>> path in line.paths.Where(p => p.Count > 1))
                                {
                                    g.DrawLines(pen, path.Select(p => new PointF((float)((p[0] - extent.xmin) / (extent.xmax - extent.xmin) * width),
                                        (float)((extent.ymax - p[1]) / (extent.ymax - extent.ymin) * height))).ToArray());
                                }
                            }
                        }
                    }
                }
                MemoryStream image = new MemoryStream();
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
                image.Position = 0;
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                return image;
            }
        }
    }
}
