/*
 * Serves and edits a patrol sub-system's client configuration XML under the solution folder, with
 * one REST operation per setting, each wrapped by Run. Reads go through LoadClientConfig, which
 * gives null for a missing file or a rejected folder name, so each getter refuses instead of
 * throwing. Writes go through EditClientConfig, which loads the document and hands it to a lambda
 * that validates and changes the tree. Only when that lambda reports success is the old file
 * backed up and the new one saved, so a refused edit leaves the file as it was. LayerAttributes
 * fixes the order in which layer attributes are read, written and passed to SetLayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Xml.Linq;
using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// The patrol WebGIS sub-systems' configuration (P_): a sub-system's client configuration is
    /// ConfCenter/solution/folder/config.xml, the file the configuration centre serves (its
    /// title, theme and the path of the service that new facilities are reported to; its map:
    /// the initial and full extents, logo and main service, and the base and operational map
    /// layers); the map services it may name are the solution's (MapServers/*.civs, the tile
    /// services of Servers/ServiceConfig.xml).
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Returns null unless folder is a single plain name: empty, "..", anything with a
        /// backslash, or anything with a directory part is rejected. For example "a/b" gives "b"
        /// from GetFileName, which differs from the input, so it yields null, while "patrol" yields
        /// SolutionFolder/patrol/config.xml.
        /// </summary>
        private static string ClientConfig(string folder)
        {
            if (string.IsNullOrEmpty(folder) || folder != Path.GetFileName(folder) || folder.Contains("\\") || folder == "..")
                return null;
            return Path.Combine(SolutionFolder, folder, "config.xml");
        }

        /// <summary>
        /// Reads a client configuration, does the work and writes it back, keeping the text it had
        /// among the file backups.
        /// </summary>
        private static BaseResult EditClientConfig(string folder, string functionName, Func<XDocument, BaseResult> edit)
        {
            string file = ClientConfig(folder);
            // A rejected folder name and an absent file both produce the same refusal.
            if (file == null || !File.Exists(file))
                return Refuse("配置文件不存在");
            XDocument doc = XDocument.Load(file);
            BaseResult result = edit(doc);
            // The backup is taken before doc.Save overwrites the file, so the saved copy holds the
            // text from before this edit; a refused edit neither backs up nor saves.
            if (result.success)
            {
                OMSBackup.SaveFile(file, functionName);
                doc.Save(file);
            }
            return result;
        }

        private static XDocument LoadClientConfig(string folder)
        {
            string file = ClientConfig(folder);
            return file == null || !File.Exists(file) ? null : XDocument.Load(file);
        }

        /// <summary>
        /// Returns the first child with this name, or appends a new empty one. In the read-only
        /// getters the added element lives only in memory, because they never save.
        /// </summary>
        private static XElement Child(XElement parent, string name)
        {
            XElement child = parent.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                parent.Add(child);
            }
            return child;
        }

        /// <summary>
        /// Sets a setting of the configuration's root (title, theme, pointpath) when it still has
        /// the old value the console showed (an empty old value: whatever it has).
        /// </summary>
        private static BaseResult SetRootValue(XDocument doc, string name, string newValue, string oldValue)
        {
            XElement element = Child(doc.Root, name);
            // Stale-edit check: if the console showed "A" but the file now holds "B", the edit is
            // refused. An element just created by Child has an empty value, so any non-empty old
            // value is refused for it.
            if (!string.IsNullOrEmpty(oldValue) && element.Value != oldValue)
                return Refuse("配置已被修改，请刷新后重试");
            // A null new value is stored as an empty element rather than removing it.
            element.Value = newValue ?? "";
            return Ok(element.Value);
        }

        /// <summary>
        /// The sub-system's title, theme and the facility service path.
        /// </summary>
        public Message P_GetInitConfig(string subSystemValue, string subSystemName, string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                if (doc == null)
                    return Refuse("配置文件不存在");
                // Casting a missing XElement to string gives null, so absent settings come back as
                // "". The two sub-system arguments are echoed back unchanged.
                return new
                {
                    success = true,
                    message = "",
                    subSystemValue,
                    subSystemName,
                    title = (string)doc.Root.Element("title") ?? "",
                    theme = (string)doc.Root.Element("theme") ?? "",
                    pointPath = (string)doc.Root.Element("pointpath") ?? ""
                };
            });
        }

        public Message P_GetPointPath(string subSystemValue, string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                return doc == null ? Refuse("配置文件不存在") : Ok((string)doc.Root.Element("pointpath") ?? "");
            });
        }

        public Message P_SetPointPath(string subSystemValue, string newPath, string oldPath, string folder)
        {
            // Passing oldPath makes the point path subject to the same stale-value check as the
            // title and theme.
            return Run(() => EditClientConfig(folder, "P_SetPointPath", doc => SetRootValue(doc, "pointpath", newPath, oldPath)));
        }

        public Message P_SetSystemTitle(string subSystemValue, string newSystemTitle, string oldSystemTitle, string pointPath, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_SetSystemTitle", doc =>
            {
                // Whitespace-only titles are refused before the stale check runs; the theme and
                // point path have no such rule.
                if (string.IsNullOrWhiteSpace(newSystemTitle))
                    return Refuse("标题不能为空");
                return SetRootValue(doc, "title", newSystemTitle, oldSystemTitle);
            }));
        }

        public Message P_GetSystemTheme(string subSystemValue, string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                return doc == null ? Refuse("配置文件不存在") : Ok((string)doc.Root.Element("theme") ?? "");
            });
        }

        public Message P_SetSystemTheme(string subSystemValue, string newSystemTheme, string oldSystemTheme, string pointPath, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_SetSystemTheme", doc => SetRootValue(doc, "theme", newSystemTheme, oldSystemTheme)));
        }

        /// <summary>
        /// The map's settings: logo, initial extent (xy), full extent and main service.
        /// </summary>
        public Message P_GetMapInit(string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                if (doc == null)
                    return Refuse("配置文件不存在");
                // When the config has no map element, all three map attributes read as "". Logo is
                // a child of the root, not of map.
                XElement map = Child(doc.Root, "map");
                return new
                {
                    success = true,
                    message = "",
                    logo = (string)doc.Root.Element("logo") ?? "",
                    xy = (string)map.Attribute("initialextent") ?? "",
                    fullextent = (string)map.Attribute("fullextent") ?? "",
                    mainService = (string)map.Attribute("mainservice") ?? ""
                };
            });
        }

        public Message P_EditMapInit(string logo, string xy, string fullextent, string mainService, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_EditMapInit", doc =>
            {
                // Each non-empty extent must split on spaces or commas into exactly four numbers.
                // For example "0,0 100 100" gives four parts and passes, while "0 0 100" gives
                // three and is refused. An empty extent is skipped here and written as "".
                foreach (string extent in new[] { xy, fullextent })
                {
                    if (!string.IsNullOrEmpty(extent) && (extent.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Length != 4
                        || extent.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Any(v => !double.TryParse(v, out double d))))
                        return Refuse("范围应为四个数值：xmin ymin xmax ymax");
                }
                // The writes happen only after both extents pass, so a bad extent changes none of
                // the four settings.
                XElement map = Child(doc.Root, "map");
                Child(doc.Root, "logo").Value = logo ?? "";
                map.SetAttributeValue("initialextent", xy ?? "");
                map.SetAttributeValue("fullextent", fullextent ?? "");
                map.SetAttributeValue("mainservice", mainService ?? "");
                return Ok();
            }));
        }

        /// <summary>
        /// The layer list of the map: basemaps when baseflag is true, else operationallayers.
        /// </summary>
        private static XElement LayerList(XDocument doc, string baseflag)
        {
            // Creates map and the chosen list on demand, so callers always get an element to
            // search or add to.
            return Child(Child(doc.Root, "map"), IsBase(baseflag) ? "basemaps" : "operationallayers");
        }

        private static bool IsBase(string baseflag)
        {
            // Only "true" and "basemaps" (in any case) and "1" select the base maps; null or any
            // other value selects operationallayers.
            return string.Equals(baseflag, "true", StringComparison.OrdinalIgnoreCase) || baseflag == "1" || string.Equals(baseflag, "basemaps", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Positional contract: SetLayer's values must follow exactly this order. Note that url is
        /// eleventh here, although it comes second among P_AddMapConfig's parameters.
        /// </summary>
        private static readonly string[] LayerAttributes =
        {
            "guid", "name", "label", "group", "type", "visible", "config", "alpha", "useproxy", "proxyurl", "url", "imageformat", "version",
            "wkid", "visiblelayers", "tilematrixsetid", "layerid", "servicemode"
        };

        private static Dictionary<string, string> LayerInfo(XElement layer, bool isBase)
        {
            // Every listed attribute is present in the result, with "" when it is missing.
            // baseflag is added as "true" or "false" from the list the layer was read from.
            var info = LayerAttributes.ToDictionary(a => a, a => (string)layer.Attribute(a) ?? "");
            info["baseflag"] = isBase.ToString().ToLower();
            return info;
        }

        private static void SetLayer(XElement layer, params string[] values)
        {
            // Null values become "", because SetAttributeValue with null would remove the
            // attribute. This way every layer keeps the full attribute set.
            for (int i = 0; i < LayerAttributes.Length; i++)
            {
                layer.SetAttributeValue(LayerAttributes[i], values[i] ?? "");
            }
        }

        /// <summary>
        /// The map's layers, the base maps first.
        /// </summary>
        public Message P_GetMapConfig(string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                if (doc == null)
                    return Refuse("配置文件不存在");
                // Base maps come first, then operational layers, each in document order;
                // totalProperty is the combined count.
                var layers = LayerList(doc, "true").Elements("layer").Select(l => LayerInfo(l, true))
                    .Concat(LayerList(doc, "false").Elements("layer").Select(l => LayerInfo(l, false))).ToList();
                return new { success = true, message = "", root = layers, totalProperty = layers.Count };
            });
        }

        /// <summary>
        /// The names of the base maps (basemap true) or operational layers, in their order.
        /// </summary>
        public Message P_GetLayerOrder(string basemap, string folder)
        {
            return Run(() =>
            {
                XDocument doc = LoadClientConfig(folder);
                if (doc == null)
                    return Refuse("配置文件不存在");
                // Returns names in document order; a layer without a name shows as "".
                return new { success = true, message = "", root = LayerList(doc, basemap).Elements("layer").Select(l => (string)l.Attribute("name") ?? "").ToList() };
            });
        }

        /// <summary>
        /// Orders the layers of a list by the names given (multiselect, joined by commas); the
        /// names must be the list's.
        /// </summary>
        public Message P_ChangeLayerOrder(string multiselect, string basemap, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_ChangeLayerOrder", doc =>
            {
                XElement list = LayerList(doc, basemap);
                List<XElement> layers = list.Elements("layer").ToList();
                // Empty entries are dropped, so "a,,b" becomes [a, b].
                List<string> names = (multiselect ?? "").Split(',').Where(n => n != "").ToList();
                // The given names must match the list one to one. With layers a, b and c, "c,a,b"
                // passes, while "c,a" is refused because the counts differ. A name held by two
                // layers in the file also fails, since it must match exactly one.
                if (names.Count != layers.Count || names.Any(n => layers.Count(l => (string)l.Attribute("name") == n) != 1))
                    return Refuse("图层列表与配置不一致");
                // All layers are detached, then appended back in the requested order. Any
                // non-layer children of the list therefore end up ahead of the layers.
                layers.ForEach(l => l.Remove());
                list.Add(names.Select(n => layers.First(l => (string)l.Attribute("name") == n)));
                return Ok();
            }));
        }

        public Message P_AddMapConfig(string baseflag, string url, string name, string label, string group, string type, string visible, string config, string alpha, string useProxy, string proxyUrl, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_AddMapConfig", doc =>
            {
                // The name must be unique only within the chosen list; the other list may hold a
                // layer with the same name.
                if (string.IsNullOrWhiteSpace(name))
                    return Refuse("图层名称不能为空");
                XElement list = LayerList(doc, baseflag);
                if (list.Elements("layer").Any(l => (string)l.Attribute("name") == name))
                    return Refuse("图层名称已存在");
                var layer = new XElement("layer");
                // A fresh guid is always assigned and returned, so the console can address the new
                // layer in later edits.
                string guid = Guid.NewGuid().ToString();
                SetLayer(layer, guid, name, label, group, type, visible, config, alpha, useProxy, proxyUrl, url, imageformat, version, wkid, visiblelayers, tilematrixsetid, layerid, servicemode);
                list.Add(layer);
                return Ok(guid);
            }));
        }

        /// <summary>
        /// Edits the layer guidpm of the list baseflagpm; with another baseflag it moves to that
        /// list. A layer that goes through the proxy needs the proxy's address.
        /// </summary>
        public Message P_EditMapConfig(string guid, string guidpm, string name, string label, string group, string type, string visible, string config, string alpha, string baseflag, string baseflagpm, string useProxy, string proxyUrl, string url, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_EditMapConfig", doc =>
            {
                // The layer is looked up by guidpm in the list named by baseflagpm, falling back
                // to guid and baseflag when these are null. For example, guidpm "x" with
                // baseflagpm "true" searches basemaps for guid "x".
                XElement layer = LayerList(doc, baseflagpm ?? baseflag).Elements("layer").FirstOrDefault(l => (string)l.Attribute("guid") == (guidpm ?? guid));
                if (layer == null)
                    return Refuse("图层不存在");
                if (string.IsNullOrWhiteSpace(name))
                    return Refuse("图层名称不能为空");
                // IsTrue accepts only "true" (in any case) or "1", so other values skip the proxy
                // requirement.
                if (IsTrue(useProxy) && string.IsNullOrWhiteSpace(proxyUrl))
                    return Refuse("使用代理时代理地址不能为空");
                XElement target = LayerList(doc, baseflag);
                // Uniqueness is checked in the destination list, ignoring the layer being edited,
                // so keeping its own name is allowed.
                if (target.Elements("layer").Any(l => l != layer && (string)l.Attribute("name") == name))
                    return Refuse("图层名称已存在");
                // An empty guid keeps the layer's current guid; a non-empty one replaces it.
                SetLayer(layer, string.IsNullOrEmpty(guid) ? (string)layer.Attribute("guid") : guid, name, label, group, type, visible, config, alpha, useProxy, proxyUrl, url, imageformat, version, wkid, visiblelayers, tilematrixsetid, layerid, servicemode);
                // A layer whose flag changed is moved and appended at the end of the other list.
                if (layer.Parent != target)
                {
                    layer.Remove();
                    target.Add(layer);
                }
                return Ok();
            }));
        }

        private static bool IsTrue(string value)
        {
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        public Message P_DeleteMapConfig(string baseflag, string name, string folder)
        {
            return Run(() => EditClientConfig(folder, "P_DeleteMapConfig", doc =>
            {
                // Deletes only the first layer with this name in the chosen list.
                XElement layer = LayerList(doc, baseflag).Elements("layer").FirstOrDefault(l => (string)l.Attribute("name") == name);
                if (layer == null)
                    return Refuse("图层不存在");
                layer.Remove();
                return Ok();
            }));
        }

        /// <summary>
        /// The map services a sub-system's map may use, by name: those of the solution's map
        /// servers (MapServers/*.civs) and the old services (ServiceConfig.xml).
        /// </summary>
        public Message P_GetServices(string folder)
        {
            return Run(() =>
            {
                // The config must exist even though the service names come from elsewhere, so an
                // unknown folder is refused.
                if (LoadClientConfig(folder) == null)
                    return Refuse("配置文件不存在");
                // Vector names come first, then tile names, each sorted by ServiceNames.
                var services = ServiceNames("vector").Select(n => new { name = n, type = "vector" })
                    .Concat(ServiceNames("tile").Select(n => new { name = n, type = "tile" })).ToList();
                return new { success = true, message = "", root = services, totalProperty = services.Count };
            });
        }

        /// <summary>
        /// The names of the map services of a kind: vector (the solution's MapServers/*.civs and
        /// the old vector services) or tile (the old tile services).
        /// </summary>
        private static List<string> ServiceNames(string type)
        {
            var names = new List<string>();
            // Only the vector kind includes the .civs files, listed by file name without
            // extension.
            if (string.Equals(type, "vector", StringComparison.OrdinalIgnoreCase))
            {
                string servers = Path.Combine(SolutionFolder, "MapServers");
                if (Directory.Exists(servers))
                    names.AddRange(Directory.GetFiles(servers, "*.civs").Select(Path.GetFileNameWithoutExtension));
            }
            string old = EnvironmentTool.ServersPath + "ServiceConfig.xml";
            if (File.Exists(old))
            {
                // Elements are matched by local name, so a namespace on the file does not hide
                // them. A server with no ServiceType counts as vector, and one whose type contains
                // "TILE" in any case counts as tile.
                foreach (XElement server in XDocument.Load(old).Root.Elements().Where(e => e.Name.LocalName == "Server"))
                {
                    string name = server.Elements().Where(e => e.Name.LocalName == "ServiceName").Select(e => e.Value).FirstOrDefault();
                    string kind = server.Elements().Where(e => e.Name.LocalName == "ServiceType").Select(e => e.Value).FirstOrDefault() ?? "Vector";
                    bool tile = kind.ToUpper().Contains("TILE");
                    // A name that is already present, such as a .civs name repeated in
                    // ServiceConfig.xml, is listed once.
                    if (!string.IsNullOrEmpty(name) && tile == string.Equals(type, "tile", StringComparison.OrdinalIgnoreCase) && !names.Contains(name))
                        names.Add(name);
                }
            }
            return names.OrderBy(n => n).ToList();
        }

        /// <summary>
        /// The map service names of a kind (vector, tile), for the layer's map type.
        /// </summary>
        public Message P_GetServiceName(string type)
        {
            return Run(() =>
            {
                // The type is compared in lower case, so "Vector" and "TILE" are accepted.
                if (!new[] { "vector", "tile" }.Contains((type ?? "").ToLower()))
                    return Refuse("服务类型应为vector或tile");
                return new { success = true, message = "", root = ServiceNames(type) };
            });
        }

        /// <summary>
        /// A map service's address on this server: a vector service's map server
        /// (rest/services/mapserver.svc/name), a tile service's (the tile service's REST address).
        /// </summary>
        public Message P_GetUrl(string type, string name)
        {
            return Run(() =>
            {
                // Only names that ServiceNames lists for this type get an address.
                if (string.IsNullOrEmpty(name) || !new[] { "vector", "tile" }.Contains((type ?? "").ToLower()) || !ServiceNames(type).Contains(name))
                    return Refuse("服务不存在");
                Uri request = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri;
                string site = request.GetLeftPart(UriPartial.Authority) + "/" + request.AbsolutePath.TrimStart('/').Split('/')[0];
                // Tile services are addressed under the tile service's REST path, and vector
                // services under mapserver.svc; in both cases the service name is appended.
                return Ok(string.Equals(type, "tile", StringComparison.OrdinalIgnoreCase)
                    ? site + "/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + name
                    : site + "/rest/services/mapserver.svc/" + name);
            });
        }
    }
}
