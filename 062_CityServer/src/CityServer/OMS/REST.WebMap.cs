using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.OMS
{
    /// <summary>
    /// The map of a web client's configuration file, which the WebGIS sub-systems (W_: their
    /// config.xml) and the Web4 client (W4_: Web4Config.xml) keep alike: /configuration/map with
    /// its start extent (initialextent) and its base maps and operational layers, each a layer
    /// element with label, servicename, type, visible, alpha, url, proxyurl, icon and, for an
    /// operational layer, annotation; the pipe network's layer is the operational layer of type
    /// pipenet (as the Lawer's CivTableDataIsolineOper reads it).
    /// </summary>
    public partial class REST
    {
        private const string BaseMaps = "basemaps";
        private const string OperationalLayers = "operationallayers";
        private static readonly string[] MapLayerAttributes = { "label", "servicename", "type", "visible", "alpha", "url", "proxyurl", "icon", "annotation" };

        /// <summary>
        /// A configuration file of the solution's configuration centre, its name checked to stay in it.
        /// </summary>
        private static string SolutionFile(params string[] parts)
        {
            string root = Path.GetFullPath(SolutionFolder.Replace('\\', '/'));
            string file = Path.GetFullPath(Path.Combine(new[] { root }.Concat(parts.Select(p => (p ?? "").Replace('\\', '/'))).ToArray()));
            if (parts.Any(string.IsNullOrWhiteSpace) || !file.StartsWith(root + Path.DirectorySeparatorChar))
                throw new Exception("文件名不可用：" + string.Join("/", parts));
            return file;
        }

        private static XmlDocument LoadXml(string file)
        {
            if (!File.Exists(file))
                throw new Exception("配置文件不存在：" + Path.GetFileName(file));
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        private static void SaveXml(XmlDocument doc, string file)
        {
            Utility.ToolSaveFile(file);
            doc.Save(file);
        }

        private static XmlElement Child(XmlElement parent, string name)
        {
            var child = parent.SelectSingleNode(name) as XmlElement;
            if (child == null)
            {
                child = parent.OwnerDocument.CreateElement(name);
                parent.AppendChild(child);
            }
            return child;
        }

        private static XmlElement MapElement(XmlDocument doc)
        {
            return Child(doc.DocumentElement, "map");
        }

        private static List<XmlElement> MapLayerElements(XmlDocument doc, string group)
        {
            return Child(MapElement(doc), group).SelectNodes("layer").Cast<XmlElement>().ToList();
        }

        private static List<Dictionary<string, string>> MapLayers(XmlDocument doc, string group)
        {
            return MapLayerElements(doc, group).Select(e => MapLayerAttributes.Where(e.HasAttribute).ToDictionary(a => a, e.GetAttribute)).ToList();
        }

        /// <summary>
        /// Adds a layer (oldLabel empty) or changes the layer labelled oldLabel; labels are unique
        /// in the group.
        /// </summary>
        private static BaseResult MapSetLayer(XmlDocument doc, string group, string oldLabel, Dictionary<string, string> values)
        {
            string label = values["label"];
            if (string.IsNullOrWhiteSpace(label))
                return Refuse("图层名称不能为空");
            var layers = MapLayerElements(doc, group);
            XmlElement layer = null;
            if (!string.IsNullOrEmpty(oldLabel))
            {
                layer = layers.FirstOrDefault(e => e.GetAttribute("label") == oldLabel);
                if (layer == null)
                    return Refuse("图层不存在：" + oldLabel);
            }
            if (layers.Any(e => e != layer && e.GetAttribute("label") == label))
                return Refuse("图层名称已存在：" + label);
            if (layer == null)
            {
                layer = doc.CreateElement("layer");
                Child(MapElement(doc), group).AppendChild(layer);
            }
            foreach (var pair in values.Where(p => p.Value != null))
                layer.SetAttribute(pair.Key, pair.Value);
            return null;
        }

        private static BaseResult MapDeleteLayer(XmlDocument doc, string group, string label)
        {
            XmlElement layer = MapLayerElements(doc, group).FirstOrDefault(e => e.GetAttribute("label") == label);
            if (layer == null)
                return Refuse("图层不存在：" + label);
            layer.ParentNode.RemoveChild(layer);
            return null;
        }

        /// <summary>
        /// Orders the group's layers as multiselect (their labels joined by commas) gives them;
        /// layers it does not name follow in their old order.
        /// </summary>
        private static BaseResult MapOrderLayers(XmlDocument doc, string group, string multiselect)
        {
            var layers = MapLayerElements(doc, group);
            var order = IdList(multiselect);
            string unknown = order.FirstOrDefault(l => layers.All(e => e.GetAttribute("label") != l));
            if (unknown != null)
                return Refuse("图层不存在：" + unknown);
            XmlElement parent = Child(MapElement(doc), group);
            foreach (var layer in layers.OrderBy(e => order.Contains(e.GetAttribute("label")) ? order.IndexOf(e.GetAttribute("label")) : order.Count + layers.IndexOf(e)))
                parent.AppendChild(layer);
            return null;
        }

        /// <summary>
        /// Makes the labelled operational layer the pipe network's (type pipenet); the layer that
        /// was it becomes a dynamic layer again.
        /// </summary>
        private static BaseResult MapSetPipeNet(XmlDocument doc, string label)
        {
            var layers = MapLayerElements(doc, OperationalLayers);
            XmlElement layer = layers.FirstOrDefault(e => e.GetAttribute("label") == label);
            if (layer == null)
                return Refuse("图层不存在：" + label);
            foreach (var e in layers.Where(e => e.GetAttribute("type") == "pipenet"))
                e.SetAttribute("type", "dynamic");
            layer.SetAttribute("type", "pipenet");
            return null;
        }

        private static string MapPipeNetService(XmlDocument doc)
        {
            XmlElement layer = MapLayerElements(doc, OperationalLayers).LastOrDefault(e => e.GetAttribute("type") == "pipenet");
            return layer == null ? "" : layer.GetAttribute("servicename");
        }

        private static BaseResult MapSetAnnotation(XmlDocument doc, string label, string annotation)
        {
            XmlElement layer = MapLayerElements(doc, OperationalLayers).FirstOrDefault(e => e.GetAttribute("label") == label);
            if (layer == null)
                return Refuse("图层不存在：" + label);
            if (annotation != "true" && annotation != "false")
                return Refuse("注记状态应为true或false");
            layer.SetAttribute("annotation", annotation);
            return null;
        }

        /// <summary>
        /// An extent as the clients write it: xmin ymin xmax ymax, by spaces or commas.
        /// </summary>
        private static BaseResult MapSetExtent(XmlDocument doc, string mapExtent)
        {
            var values = (mapExtent ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            double v;
            if (values.Length != 4 || values.Any(s => !double.TryParse(s, out v)))
                return Refuse("地图范围应为xmin ymin xmax ymax四个数");
            MapElement(doc).SetAttribute("initialextent", string.Join(" ", values));
            return null;
        }

        private static object MapExtent(XmlDocument doc)
        {
            XmlElement map = MapElement(doc);
            return new { success = true, message = "", initialextent = map.GetAttribute("initialextent"), fullextent = map.GetAttribute("fullextent") };
        }

        /// <summary>
        /// The extent a map service gives itself (its full extent, else its start extent).
        /// </summary>
        private static object ServiceExtent(string serviceName)
        {
            var extent = GISServerK9ClientUtils.GetMapServiceInfoByName(serviceName ?? "");
            var e = extent.fullExtent ?? extent.initialExtent;
            if (e == null)
                return Refuse("地图服务没有范围：" + serviceName);
            return new { success = true, message = "", initialextent = string.Join(" ", e.xmin, e.ymin, e.xmax, e.ymax), fullextent = string.Join(" ", e.xmin, e.ymin, e.xmax, e.ymax) };
        }

        /// <summary>
        /// The map services of the solution (ConfCenter/solution/MapServers): the vector services
        /// (*.civs) or the tile services (*.tile, *.ims).
        /// </summary>
        private static object MapServices(bool tile)
        {
            string folder = SolutionFile("MapServers");
            var names = !Directory.Exists(folder) ? new List<string>() :
                Directory.GetFiles(folder).Where(f => tile ? f.EndsWith(".tile") || f.EndsWith(".ims") : f.EndsWith(".civs"))
                    .Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();
            return new { success = true, message = "", root = names.Select(n => new GetVectorIPResultItem { text = n, value = n }).ToList(), totalProperty = names.Count };
        }

        private static Dictionary<string, string> MapLayerValues(string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon)
        {
            return new Dictionary<string, string>
            {
                { "label", label }, { "servicename", servicename ?? "" }, { "type", type ?? "" }, { "visible", visible ?? "true" },
                { "alpha", alpha ?? "1" }, { "url", url ?? "" }, { "proxyurl", proxyurl ?? "" }, { "icon", icon ?? "" }
            };
        }

        /// <summary>
        /// Changes the map of a configuration file by the job, which answers a refusal or null.
        /// </summary>
        private static object MapJob(string file, Func<XmlDocument, BaseResult> job)
        {
            XmlDocument doc = LoadXml(file);
            BaseResult refused = job(doc);
            if (refused != null)
                return refused;
            SaveXml(doc, file);
            return Ok();
        }
    }
}
