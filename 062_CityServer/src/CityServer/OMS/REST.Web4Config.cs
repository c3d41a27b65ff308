/*
 * Serves the Web4 client's configuration over REST, backed by the solution's Web4Config.xml, the
 * initconfig.json of the Web4 program folder, the SYSMENUTREE and SYSPURVIEW tables, and the
 * module files under OMS/Web4Module. Read endpoints load the XML through Web4ConfigRead. Changing
 * endpoints pass a job to Web4ConfigJob; the job returns null when it is done, or a Refuse result
 * that stops it. Website elements are found by their client or title child values, which
 * WebsiteValue reads. Menus and UI resources leave as a JSON tree of Web4ExportItem, carrying role
 * codes. They come back through Web4Import, which deletes the client's current entries and then
 * adds the imported ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Xml;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// The Web4 client's configuration (W4_, W5_, Web4): its websites and map in the solution's
    /// Web4Config.xml (a website element per client: client, title, mapSelect, transParams,
    /// cityName... as the services read them; the map as REST.WebMap.cs keeps it), its program
    /// beside the service (Web4: assets/images, themes, the login pages login*.html, the patrol
    /// settings initconfig.json), the solutions of the configuration centre and the menus' and UI
    /// resources' import and export (module files under the solution's OMS/Web4Module/name/:
    /// menu.json, ui.json).
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Path of the solution's Web4Config.xml. It is worked out again from SolutionFile on every
        /// access, so after W4_ChangeSolution the new solution's file is used.
        /// </summary>
        private static string Web4ConfigFile
        {
            get { return SolutionFile("Web4Config.xml"); }
        }

        /// <summary>
        /// The Web4 program's folder beside the service (Web4).
        /// </summary>
        private const string Web4Program = "Web4";

        /// <summary>
        /// Only the direct website children of the root element, in document order. The result is a
        /// list, so callers can compare entries and take the first or last one.
        /// </summary>
        private static List<XmlElement> Websites(XmlDocument doc)
        {
            return doc.DocumentElement.SelectNodes("website").Cast<XmlElement>().ToList();
        }

        /// <summary>
        /// A missing child element gives "", never null. Values are trimmed, so " A " and "A" match
        /// the same website.
        /// </summary>
        private static string WebsiteValue(XmlElement site, string name)
        {
            var node = site.SelectSingleNode(name);
            return node == null ? "" : node.InnerText.Trim();
        }

        /// <summary>
        /// One entry per child element: the name maps to its trimmed text. If an element name
        /// repeats, the later element's text overwrites the earlier one.
        /// </summary>
        private static Dictionary<string, string> WebsiteValues(XmlElement site)
        {
            var values = new Dictionary<string, string>();
            foreach (XmlElement e in site.ChildNodes.OfType<XmlElement>())
                values[e.Name] = e.InnerText.Trim();
            return values;
        }

        /// <summary>
        /// All changing endpoints send their job through MapJob on Web4ConfigFile. The job returns
        /// null to go on, or a BaseResult to refuse.
        /// </summary>
        private static Message Web4ConfigJob(Func<XmlDocument, BaseResult> job)
        {
            return Run(() => MapJob(Web4ConfigFile, job));
        }

        /// <summary>
        /// Reads load the file with LoadXml and hand the document to the job. The job's object is
        /// the answer, and MapJob is not involved.
        /// </summary>
        private static Message Web4ConfigRead(Func<XmlDocument, object> job)
        {
            return Run(() => job(LoadXml(Web4ConfigFile)));
        }

        #region 模块树

        /// <summary>
        /// The Web4 module tree: the websites (each with its child websites and their menus) and
        /// the UI resources; the node select is expanded with its parents.
        /// </summary>
        public Message W4_GetWeb4ModuleTree(string userMode, string select)
        {
            // Builds two root nodes: the websites under "websiteManage" and the UI resources under
            // "uiManage".
            return Web4ConfigRead(doc =>
            {
                var sites = new Web4ModuleTreeItem { id = "websiteManage", text = "站点管理", menuType = "website" };
                foreach (XmlElement site in Websites(doc))
                {
                    string client = WebsiteValue(site, "client");
                    // The title is shown when it is set, otherwise the client. visible carries the
                    // client, so a node can be traced back to its website.
                    var node = new Web4ModuleTreeItem { id = "website-" + client, text = WebsiteValue(site, "title") == "" ? client : WebsiteValue(site, "title"), visible = client, menuType = "websiteItem" };
                    node.children.AddRange(Web4MenuTree(client));
                    sites.children.Add(node);
                }
                var ui = new Web4ModuleTreeItem { id = "uiManage", text = "UI资源管理", menuType = "ui" };
                // UI resources are the SYSMENUTREE rows with PARENTID -2, ordered by ORDERID and
                // then NODEID.
                ui.children.AddRange(DbOper.ExecuteDataTable("select * from SYSMENUTREE where PARENTID = -2 order by ORDERID,NODEID").Rows.Cast<DataRow>().Select(Web4Item));
                var tree = new List<Web4ModuleTreeItem> { sites, ui };
                // Runs after the whole tree is built, so leaf and expanded reflect the final
                // children of every node.
                foreach (var node in Web4Flatten(tree))
                {
                    node.leaf = node.children.Count == 0;
                    // A node opens when it is the selected one or holds it below. For example,
                    // with select "website-A", "websiteManage" opens through its child and
                    // "website-A" opens itself, while "uiManage" stays closed.
                    node.expanded = node.id == select || Web4Flatten(node.children).Any(c => c.id == select);
                }
                return tree;
            });
        }

        #endregion

        #region 方案

        /// <summary>
        /// The solutions: the folders of the configuration centre but its own (BufFile,
        /// CityInterface, OMS, Projects); the one in use marked.
        /// </summary>
        public Message W4_GetSolutionList()
        {
            // Lists the folders directly under ConfigCenter, leaving out the excluded names,
            // sorted by name. current is an exact, case-sensitive match with
            // AppConfigXml.SolutionName.
            return Run(() => new
            {
                success = true,
                message = "",
                root = Directory.GetDirectories(AppHome.ConfigCenter.Replace('\\', '/')).Select(Path.GetFileName)
                    .Where(n => !EnumCollection.solutionNameExclusionList.Contains(n)).OrderBy(n => n)
                    .Select(n => new { text = n, value = n, current = n == AppConfigXml.SolutionName }).ToList()
            });
        }

        /// <summary>
        /// Makes the solution the one in use (ConfCenter/app.xml); the map services are read again.
        /// </summary>
        public Message W4_ChangeSolution(string solution)
        {
            return Run(() =>
            {
                // Refuses an empty name, an excluded name, and any name containing '/', '\' or
                // '.'. This keeps the solution a single folder name directly under ConfigCenter.
                // The folder must also exist.
                if (string.IsNullOrWhiteSpace(solution) || EnumCollection.solutionNameExclusionList.Contains(solution)
                    || solution.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !Directory.Exists(Path.Combine(AppHome.ConfigCenter.Replace('\\', '/'), solution)))
                    return Refuse("方案不存在：" + solution);
                // The solution is switched before MemoryCacheK9.ReLoad, so the reload reads the
                // map services of the new solution.
                AppConfigXml.SetSolution(solution);
                MemoryCacheK9.ReLoad();
                return Ok(solution);
            });
        }

        /// <summary>
        /// Checks the solution in use: its Web4Config.xml, its map services and the transform of
        /// each website; what is wrong is refused, one line each.
        /// </summary>
        public Message W4_CheckSolution()
        {
            return Run(() =>
            {
                var problems = new List<string>();
                XmlDocument doc = null;
                try
                {
                    // A file that fails to load is recorded as a problem instead of thrown, so the
                    // map service check still runs. The website checks are then skipped because
                    // doc stays null.
                    doc = LoadXml(Web4ConfigFile);
                }
                catch (Exception ex)
                {
                    problems.Add("Web4Config.xml：" + ex.Message);
                }
                string services = SolutionFile("MapServers");
                // Passes when MapServers holds at least one file ending in .civs, .tile or .ims.
                // The extension test is case-sensitive.
                if (!Directory.Exists(services) || !Directory.GetFiles(services).Any(f => f.EndsWith(".civs") || f.EndsWith(".tile") || f.EndsWith(".ims")))
                    problems.Add("没有地图服务（MapServers）");
                if (doc != null)
                {
                    foreach (XmlElement site in Websites(doc))
                    {
                        string trans = WebsiteValue(site, "transParams");
                        // A non-empty transParams must name trans_params/<value>.json in the
                        // solution. For example, transParams "bj" needs trans_params/bj.json.
                        if (trans != "" && !File.Exists(SolutionFile("trans_params", trans + ".json")))
                            problems.Add("站点" + WebsiteValue(site, "client") + "的投影转换参数不存在：" + trans);
                    }
                }
                // Every problem found goes into one refusal, one per line. With none, the answer
                // carries the current solution's name.
                return problems.Count == 0 ? Ok(AppConfigXml.SolutionName) : Refuse(string.Join("\n", problems));
            });
        }

        /// <summary>
        /// Initializes or upgrades the database: the console's own job (S_InitDBv4).
        /// </summary>
        public Message W4_InitDBv4(string ip, string dbName, string userName, string password, string keyID)
        {
            // Hands the request to S_InitDBv4 unchanged.
            return S_InitDBv4(ip, dbName, userName, password, keyID);
        }

        #endregion

        #region 站点

        /// <summary>
        /// Adds a website: a JSON body of its values (client, title, mapSelect, transParams,
        /// cityName...), client and title unique.
        /// </summary>
        public Message W4_AddWebsite(Stream requestStream)
        {
            // Shares Web4WebsiteJob with the edit, with add true: title becomes required, and an
            // existing client is refused.
            return Web4WebsiteJob(requestStream, true);
        }

        /// <summary>
        /// Changes the website of the body's client: the values the body gives.
        /// </summary>
        public Message W4_EditWebsite(Stream requestStream)
        {
            return Web4WebsiteJob(requestStream, false);
        }

        /// <summary>
        /// f is declared outside the job, and the body is read only on the first call. A request
        /// stream can be read once, so any further call of the same job reuses the dictionary.
        /// </summary>
        private static Message Web4WebsiteJob(Stream requestStream, bool add)
        {
            Dictionary<string, string> f = null;
            return Web4ConfigJob(doc =>
            {
                f = f ?? Body(requestStream);
                string client = Field(f, "client");
                // Client is always required. Title is required only when adding, so an edit may
                // leave the title out and keep it as it is.
                if (string.IsNullOrWhiteSpace(client) || string.IsNullOrWhiteSpace(add ? Field(f, "title") : "x"))
                    return Refuse("站点的客户端和标题不能为空");
                var sites = Websites(doc);
                // Websites are identified by client. The first match wins.
                XmlElement site = sites.FirstOrDefault(s => WebsiteValue(s, "client") == client);
                if (add && site != null)
                    return Refuse("站点已存在：" + client);
                if (!add && site == null)
                    return Refuse("站点不存在：" + client);
                // The title's uniqueness is tested only when the body gives one. The website
                // itself is excluded, so an edit that keeps its own title passes. On add, site is
                // null and every website is compared.
                if (Field(f, "title") != null && sites.Any(s => s != site && WebsiteValue(s, "title") == Field(f, "title")))
                    return Refuse("站点标题已存在：" + Field(f, "title"));
                if (site == null)
                {
                    site = doc.CreateElement("website");
                    // New websites go after the last existing one. With none, InsertAfter with a
                    // null reference node puts the element first among the root's children.
                    doc.DocumentElement.InsertAfter(site, sites.LastOrDefault());
                }
                // Only keys with a non-null value are written, so an edit changes just the values
                // it sends.
                foreach (var pair in f.Where(p => p.Value != null))
                {
                    // XmlConvert.EncodeLocalName rewrites characters that cannot appear in an
                    // element name, for example "a b" becomes "a_x0020_b". A key that changes is
                    // refused because it cannot be an element name.
                    if (XmlConvert.EncodeLocalName(pair.Key) != pair.Key)
                        return Refuse("站点的配置项不可用：" + pair.Key);
                    Child(site, pair.Key).InnerText = pair.Value;
                }
                return null;
            });
        }

        /// <summary>
        /// Looks a website up by title, not by client. The first match is returned with all of its
        /// values as a name-to-text map.
        /// </summary>
        public Message W4_GetWebsite(string title)
        {
            return Web4ConfigRead(doc =>
            {
                XmlElement site = Websites(doc).FirstOrDefault(s => WebsiteValue(s, "title") == title);
                if (site == null)
                    return Refuse("站点不存在：" + title);
                return new { success = true, message = "", root = WebsiteValues(site) };
            });
        }

        /// <summary>
        /// The websites of Web4Config.xml, in their order.
        /// </summary>
        public Message W4_GetInitConfig()
        {
            // One value map per website, in document order.
            return Web4ConfigRead(doc => new { success = true, message = "", root = Websites(doc).Select(WebsiteValues).ToList() });
        }

        /// <summary>
        /// Deletes the website of the client and its child websites (childIDs, joined by commas)
        /// with their menus.
        /// </summary>
        public Message W4_DeleteWebsite(string client, string childIDs)
        {
            return Web4ConfigJob(doc =>
            {
                // The website must exist before anything is deleted.
                XmlElement site = Websites(doc).FirstOrDefault(s => WebsiteValue(s, "client") == client);
                if (site == null)
                    return Refuse("站点不存在：" + client);
                // childIDs are deleted only when their row's VISIBLE equals this client, so ids of
                // another client's nodes or unknown ids are skipped silently.
                foreach (string id in IdList(childIDs))
                {
                    DataRow child = Web4Node(id);
                    if (child != null && Cell(child, "VISIBLE") == client)
                        Web4DeleteBranch(id);
                }
                // The XML element is removed after the menu branches, within the same job.
                site.ParentNode.RemoveChild(site);
                return null;
            });
        }

        /// <summary>
        /// Moves the website of client after that of afterClient (to the front when empty).
        /// </summary>
        public Message Web4_DragSingleWebsite(string client, string afterClient)
        {
            return Web4ConfigJob(doc =>
            {
                var sites = Websites(doc);
                XmlElement site = sites.FirstOrDefault(s => WebsiteValue(s, "client") == client);
                XmlElement after = sites.FirstOrDefault(s => WebsiteValue(s, "client") == afterClient);
                // Refuses a missing website, a non-empty afterClient that matches none, or a
                // website placed after itself. The message names whichever client was not found.
                if (site == null || (!string.IsNullOrEmpty(afterClient) && after == null) || site == after)
                    return Refuse("站点不存在：" + (site == null ? client : afterClient));
                // The element is taken out first, so the later lookups and InsertAfter see the
                // list without it.
                doc.DocumentElement.RemoveChild(site);
                if (after == null)
                    doc.DocumentElement.InsertBefore(site, Websites(doc).FirstOrDefault());
                else
                    doc.DocumentElement.InsertAfter(site, after);
                return null;
            });
        }

        #endregion

        #region 地图

        /// <summary>
        /// The map of Web4Config.xml: its extents, base maps, operational layers and the pipe
        /// network's service.
        /// </summary>
        public Message W4_GetMapInit()
        {
            return Web4ConfigRead(doc =>
            {
                // Extents and city are attributes of the map element. They come back as stored,
                // and an absent attribute reads as "".
                XmlElement map = MapElement(doc);
                return new
                {
                    success = true,
                    message = "",
                    initialextent = map.GetAttribute("initialextent"),
                    fullextent = map.GetAttribute("fullextent"),
                    city = map.GetAttribute("city"),
                    pipeNetService = MapPipeNetService(doc),
                    basemaps = MapLayers(doc, BaseMaps),
                    operationallayers = MapLayers(doc, OperationalLayers)
                };
            });
        }

        /// <summary>
        /// Starts the map of Web4Config.xml from the solution's vector services: one operational
        /// layer for each that it lacks (the first the pipe network's when none is), the extent of
        /// the first with one when it has none.
        /// </summary>
        public Message W4_InitMap()
        {
            // Only .civs files count as vector services here, sorted by name, although
            // W4_CheckSolution also accepts .tile and .ims.
            return Web4ConfigJob(doc =>
            {
                string folder = SolutionFile("MapServers");
                var names = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.civs").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList() : new List<string>();
                if (names.Count == 0)
                    return Refuse("没有地图服务（MapServers）");
                var layers = MapLayerElements(doc, OperationalLayers);
                // A service is skipped when any operational layer already has it as servicename or
                // as label. For example, with services a and b and an existing layer labelled "a",
                // only b is added.
                foreach (string name in names.Where(n => layers.All(l => l.GetAttribute("servicename") != n && l.GetAttribute("label") != n)))
                {
                    // A null oldLabel is passed to add a new layer. The arguments are label,
                    // servicename, type "dynamic", visible "true", alpha "1", a relative url under
                    // rest/services/mapserver.svc/, and empty proxyurl and icon.
                    MapSetLayer(doc, OperationalLayers, null, MapLayerValues(name, name, "dynamic", "true", "1", "rest/services/mapserver.svc/" + name, "", ""));
                }
                if (MapPipeNetService(doc) == "")
                    MapLayerElements(doc, OperationalLayers)[0].SetAttribute("type", "pipenet");
                // An extent already set is never overwritten.
                if (MapElement(doc).GetAttribute("initialextent") == "")
                {
                    foreach (string name in names)
                    {
                        // Services are taken in sorted-name order. The first one in MemoryCacheK9
                        // that has a full extent, or failing that an initial extent, supplies both
                        // map extents.
                        var service = MemoryCacheK9.mapServerDictionary.ContainsKey(name) ? MemoryCacheK9.mapServerDictionary[name] : null;
                        var e = service == null ? null : service.fullExtent ?? service.initialExtent;
                        if (e != null)
                        {
                            // Written as "xmin ymin xmax ymax" separated by spaces. For example,
                            // 0, 0, 100, 50 becomes "0 0 100 50", the same for initialextent and
                            // fullextent.
                            MapElement(doc).SetAttribute("initialextent", string.Join(" ", e.xmin, e.ymin, e.xmax, e.ymax));
                            MapElement(doc).SetAttribute("fullextent", string.Join(" ", e.xmin, e.ymin, e.xmax, e.ymax));
                            break;
                        }
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// Points the map's layers at the GIS server of the site (CIV_门户_站点资源表's address and
        /// port of the site code): each layer's url keeps its path on that server.
        /// </summary>
        public Message W4_InitServerName(string siteCode)
        {
            return Web4ConfigJob(doc =>
            {
                // A null site code is looked up as "". No GIS address for the code means the site
                // is refused.
                string ip = DbOper.GetGisIP(siteCode ?? ""), port = DbOper.GetGisPort(siteCode ?? "");
                if (string.IsNullOrEmpty(ip))
                    return Refuse("站点不存在：" + siteCode);
                string host = "http://" + ip + (string.IsNullOrEmpty(port) ? "" : ":" + port);
                foreach (var layer in MapLayerElements(doc, BaseMaps).Concat(MapLayerElements(doc, OperationalLayers)))
                {
                    string url = layer.GetAttribute("url");
                    Uri uri;
                    string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.PathAndQuery : "/" + url.TrimStart('/');
                    // Layers with no url stay empty rather than getting a bare host.
                    if (url != "")
                        layer.SetAttribute("url", host + path);
                }
                return null;
            });
        }

        public Message W4_GetTileList(string token)
        {
            return W_GetTileList(token);
        }

        public Message W4_SetBaseMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token)
        {
            // oldLabel names the base map layer being replaced. The new values are given in
            // MapLayerValues' order.
            return Web4ConfigJob(doc => MapSetLayer(doc, BaseMaps, oldLabel, MapLayerValues(label, servicename, type, visible, alpha, url, proxyurl, icon)));
        }

        public Message W4_DeleteBaseMapLayer(string label, string token)
        {
            return Web4ConfigJob(doc => MapDeleteLayer(doc, BaseMaps, label));
        }

        public Message W4_GetBaseMapLayer(string token)
        {
            return Web4ConfigRead(doc => new { success = true, message = "", root = MapLayers(doc, BaseMaps) });
        }

        public Message W4_ChangeBaseMapLayerOrder(string multiselect, string token)
        {
            // multiselect carries the new order of the base map layers for MapOrderLayers.
            return Web4ConfigJob(doc => MapOrderLayers(doc, BaseMaps, multiselect));
        }

        public Message W4_GetOperationalMapConfig(string token)
        {
            return Web4ConfigRead(doc => new { success = true, message = "", root = MapLayers(doc, OperationalLayers) });
        }

        public Message W4_GetVectorList(string token)
        {
            return W_GetVectorList(token);
        }

        public Message W4_SetOperationalMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token)
        {
            // The operational counterpart of W4_SetBaseMapConfig, with the same argument order.
            return Web4ConfigJob(doc => MapSetLayer(doc, OperationalLayers, oldLabel, MapLayerValues(label, servicename, type, visible, alpha, url, proxyurl, icon)));
        }

        public Message W4_DeleteOperationalMapLayer(string label, string token)
        {
            return Web4ConfigJob(doc => MapDeleteLayer(doc, OperationalLayers, label));
        }

        public Message W4_GetOperationalMapLayer(string token)
        {
            return Web4ConfigRead(doc => new { success = true, message = "", root = MapLayers(doc, OperationalLayers) });
        }

        public Message W4_ChangeOperationalMapLayerOrder(string multiselect, string token)
        {
            return Web4ConfigJob(doc => MapOrderLayers(doc, OperationalLayers, multiselect));
        }

        public Message W4_GetOperationalVector(string subSystemValue)
        {
            // Answers with the pipe network service name that MapPipeNetService finds in the map.
            // subSystemValue plays no part.
            return Web4ConfigRead(doc => Ok(MapPipeNetService(doc)));
        }

        public Message W4_ChangeAnnotation(string label, string annotation)
        {
            return Web4ConfigJob(doc => MapSetAnnotation(doc, label, annotation));
        }

        public Message W4_SetPipeNetLayer(string label)
        {
            // MapSetPipeNet chooses the pipe network layer by label.
            return Web4ConfigJob(doc => MapSetPipeNet(doc, label));
        }

        public Message W4_GetMapExtent()
        {
            return Web4ConfigRead(doc =>
            {
                XmlElement map = MapElement(doc);
                return new { success = true, message = "", initialextent = map.GetAttribute("initialextent"), fullextent = map.GetAttribute("fullextent"), city = map.GetAttribute("city") };
            });
        }

        public Message W4_GetMapExtentByServiceName(string serviceName)
        {
            // Reads no XML. The extent comes from ServiceExtent for the named service.
            return Run(() => ServiceExtent(serviceName));
        }

        /// <summary>
        /// Sets the map's start extent and its city.
        /// </summary>
        public Message W4_SetMapExtent(string mapExtent, string city)
        {
            return Web4ConfigJob(doc =>
            {
                // The city is written only when the extent was accepted and a city is given. A
                // null city keeps the stored one.
                BaseResult refused = MapSetExtent(doc, mapExtent);
                if (refused == null && city != null)
                    MapElement(doc).SetAttribute("city", city);
                return refused;
            });
        }

        #endregion

        #region 巡查设施服务路径

        private static string Web4InitConfigFile
        {
            // Lives in the Web4 program folder beside the service, not in the solution, so it does
            // not change with W4_ChangeSolution.
            get { return Path.Combine(WebGISProgram(Web4Program), "initconfig.json"); }
        }

        private static JObject Web4InitConfig()
        {
            string file = Web4InitConfigFile;
            // A missing file reads as an empty object. Getters then answer "", and the first set
            // creates the file.
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file, Encoding.UTF8)) : new JObject();
        }

        private static Message GetPointPath(string key)
        {
            // A missing key, or a null value, answers "".
            return Run(() => Ok((string)Web4InitConfig()[key] ?? ""));
        }

        /// <summary>
        /// Sets the patrol's service path of new facilities (initconfig.json's key); oldPath, when
        /// given, must be the path it replaces.
        /// </summary>
        private static Message SetPointPath(string key, string newPath, string oldPath)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(newPath))
                    return Refuse("服务路径不能为空");
                JObject config = Web4InitConfig();
                // When oldPath is given, it must equal the stored value, with a missing key
                // counting as "". Otherwise the request is refused and the message shows the
                // current value, so two editors cannot silently overwrite each other.
                if (oldPath != null && ((string)config[key] ?? "") != oldPath)
                    return Refuse("原服务路径已改变：" + (string)config[key]);
                config[key] = newPath;
                Utility.ToolSaveFile(Web4InitConfigFile);
                // Written as indented JSON in UTF-8 without a byte order mark.
                File.WriteAllText(Web4InitConfigFile, config.ToString(), new UTF8Encoding(false));
                return Ok();
            });
        }

        public Message W4_GetPointPath()
        {
            return GetPointPath("pointpath");
        }

        public Message W4_SetPointPath(string newPath)
        {
            // pointpath is set without any oldPath check. Only pointpath3 gets one.
            return SetPointPath("pointpath", newPath, null);
        }

        public Message W4_GetPointPathFor3()
        {
            return GetPointPath("pointpath3");
        }

        public Message W4_SetPointPathFor3(string newPath, string oldPath)
        {
            return SetPointPath("pointpath3", newPath, oldPath);
        }

        #endregion

        #region 图片与主题

        public Message W4_GetAllImageForIcon()
        {
            return Run(() => ProgramFiles(Web4Program, "assets/images/icon", ImageTypes, 0, false, false));
        }

        public Message W4_GetAllImageForLogo()
        {
            return Run(() => ProgramFiles(Web4Program, "assets/images/logo", ImageTypes, 0, false, false));
        }

        public Message W4_GetAllImageForBg()
        {
            return Run(() => ProgramFiles(Web4Program, "assets/images/bg", ImageTypes, 0, false, false));
        }

        public Message W4_GetAllImageForChildStationIcon()
        {
            return Run(() => ProgramFiles(Web4Program, "assets/images/ImageStationIcon", ImageTypes, 0, false, false));
        }

        public Stream W4_GetImage(string imagePath)
        {
            // Only .png, .jpg and .jpeg are served here. .gif goes through W4_GetImage2.
            return ProgramFile(Web4Program, imagePath, ".png", ".jpg", ".jpeg");
        }

        public Stream W4_GetImage2(string imagePath)
        {
            return ProgramFile(Web4Program, imagePath, ".gif");
        }

        /// <summary>
        /// The images of a folder of the Web4 program, of at most maxLength KB, by their folders'
        /// time.
        /// </summary>
        public Message W4_GetImageOrderByFile(float maxLength, string path)
        {
            return Run(() =>
            {
                string app = WebGISProgram(Web4Program);
                // Backslashes become '/', and leading slashes are trimmed, so Path.Combine keeps
                // the path under app instead of treating it as rooted. GetFullPath then resolves
                // any "..".
                string dir = Path.GetFullPath(Path.Combine(app, (path ?? "").Replace('\\', '/').TrimStart('/')));
                // Both sides get a trailing '/' before the prefix test, so a sibling folder such
                // as "Web4x" does not pass as being inside "Web4", and "../x" is refused.
                if (!(dir + "/").StartsWith(app + "/") || !Directory.Exists(dir))
                    return Refuse("图片目录不存在：" + path);
                // The folder is passed on relative to the program folder, with maxLength.
                return ProgramFiles(Web4Program, dir.Substring(app.Length).TrimStart('/'), ImageTypes, maxLength, true, false);
            });
        }

        public Message W5_GetImageOrderByFile(float maxLength, string path)
        {
            return W4_GetImageOrderByFile(maxLength, path);
        }

        /// <summary>
        /// The login pages of the Web4 program (login*.html).
        /// </summary>
        public Message W4_GetLoginPage()
        {
            return Run(() =>
            {
                // Only top-level .html files whose names begin with "login", in any case, sorted
                // by name. totalProperty is their count.
                var pages = Directory.GetFiles(WebGISProgram(Web4Program), "*.html").Select(Path.GetFileName)
                    .Where(n => n.StartsWith("login", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n).ToList();
                return new { success = true, message = "", root = pages.Select(p => new { text = p, value = p }).ToList(), totalProperty = pages.Count };
            });
        }

        /// <summary>
        /// The themes of the Web4 program (the folders of its themes).
        /// </summary>
        public Message W4_GetThemes()
        {
            return Run(() =>
            {
                string themes = Path.Combine(WebGISProgram(Web4Program), "themes");
                // A missing themes folder gives an empty list instead of an error.
                var names = Directory.Exists(themes) ? Directory.GetDirectories(themes).Select(Path.GetFileName).OrderBy(n => n).ToList() : new List<string>();
                return new { success = true, message = "", root = names.Select(n => new { text = n, value = n }).ToList() };
            });
        }

        /// <summary>
        /// The place of each child website: x and y of its settings (CONFIG, key=value pairs joined
        /// by ; (；, as the services' parameter check passes it on) or &amp;).
        /// </summary>
        public Message W4_GetChildStationLocation()
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = DbOper.ExecuteDataTable("select * from SYSMENUTREE where PARENTID = -1 order by VISIBLE,ORDERID,NODEID").Rows.Cast<DataRow>().Select(r =>
                {
                    // Pairs with exactly one '=' are kept, keys are trimmed, and the first value
                    // of a repeated key wins. For example, "x=1;y=2&x=3" gives x "1" and y "2",
                    // while "a=b=c" is dropped.
                    var config = (Cell(r, "CONFIG") ?? "").Split(';', '；', '&').Select(p => p.Split('=')).Where(p => p.Length == 2).GroupBy(p => p[0].Trim()).ToDictionary(g => g.Key, g => g.First()[1].Trim());
                    return new { id = Cell(r, "NODEID"), text = Cell(r, "NODENAME"), client = Cell(r, "VISIBLE"), icon = Cell(r, "DEFAULTIMGURL"), x = config.ContainsKey("x") ? config["x"] : "", y = config.ContainsKey("y") ? config["y"] : "" };
                }).ToList()
            });
        }

        #endregion

        #region 配置文件

        /// <summary>
        /// The solution's configuration files that the console edits (those of
        /// EnumCollection.serviceInitNameList_Web5 that the solution holds), with their labels.
        /// </summary>
        public Message W4_GetAllConfigName()
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = Directory.GetFiles(SolutionFolder.Replace('\\', '/'))
                    .Select(Path.GetFileName).Where(n => EnumCollection.serviceInitNameList_Web5.ContainsKey(n.ToLower())).OrderBy(n => n)
                    .Select(n => new { text = EnumCollection.serviceInitNameList_Web5[n.ToLower()], value = n }).ToList()
            });
        }

        /// <summary>
        /// Throws instead of refusing, for both the read and the save. The file must be listed in
        /// serviceInitNameList_Web5 and must exist in the solution, so only those files can be
        /// reached.
        /// </summary>
        private static string Web4EditableFile(string fileName)
        {
            if (!EnumCollection.serviceInitNameList_Web5.ContainsKey((fileName ?? "").ToLower()))
                throw new Exception("该配置文件不可编辑：" + fileName);
            string file = SolutionFile(fileName);
            if (!File.Exists(file))
                throw new Exception("配置文件不存在：" + fileName);
            return file;
        }

        public Message W4_GetConfigContent(string fileName)
        {
            // Read as UTF-8 and returned as the message of Ok.
            return Run(() => Ok(File.ReadAllText(Web4EditableFile(fileName), Encoding.UTF8)));
        }

        public Message W4_SaveConfigContent(string fileName, Stream requestStream)
        {
            return Run(() => SaveConfigText(Web4EditableFile(fileName), requestStream));
        }

        #endregion

        #region 菜单与UI资源的导入导出

        private static string Web4ModuleFolder
        {
            get { return SolutionFile("OMS", "Web4Module"); }
        }

        /// <summary>
        /// A client's menus (or the UI resources) as their export file holds them: the tree, each
        /// node with the codes of the roles granted it.
        /// </summary>
        private static List<Web4ExportItem> Web4Export(string client, bool ui)
        {
            // Each node costs one SYSPURVIEW query for the role codes granted on its NODEID.
            Func<DataRow, Web4ExportItem> make = r => new Web4ExportItem
            {
                name = Cell(r, "NODENAME"),
                pageUrl = Cell(r, "PAGEURL"),
                imageUrl = Cell(r, "DEFAULTIMGURL"),
                config = Cell(r, "CONFIG"),
                visible = Cell(r, "VISIBLE"),
                left = Cell(r, "LEFT"),
                top = Cell(r, "TOP"),
                right = Cell(r, "RIGHT"),
                bottom = Cell(r, "BOTTOM"),
                roles = DbOper.ExecuteDataTable("select ROLECODE from SYSPURVIEW where RESID = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", Cell(r, "NODEID")) })
                    .Rows.Cast<DataRow>().Select(x => Convert.ToString(x[0])).ToList()
            };
            if (ui)
                return Web4UIList(client).Select(u => make(Web4Node(u.id))).ToList();
            // Menus are the client's rows except the UI resources (PARENTID -2). MenuTree nests
            // them through each item's children list.
            var menus = DbOper.ExecuteDataTable("select * from SYSMENUTREE where VISIBLE = @client and PARENTID <> -2 order by ORDERID,NODEID",
                new[] { new System.Data.SqlClient.SqlParameter("@client", client ?? "") });
            return MenuTree(menus, make, m => m.children);
        }

        /// <summary>
        /// Puts the exported menus (or UI resources) in place of the client's own; the grants of
        /// roles that are not there are left out.
        /// </summary>
        private static BaseResult Web4Import(string client, bool ui, string json)
        {
            // The client is required because every imported row is stored under it.
            if (string.IsNullOrWhiteSpace(client))
                return Refuse("请选择站点");
            List<Web4ExportItem> items;
            try
            {
                // Malformed JSON is refused with the parser's message. Nothing has been deleted at
                // this point.
                items = JsonConvert.DeserializeObject<List<Web4ExportItem>>(json);
            }
            catch (JsonException ex)
            {
                return Refuse("导入文件格式不正确：" + ex.Message);
            }
            if (items == null || items.Count == 0)
                return Refuse("导入文件中没有内容");
            // Role codes that exist are the 编码 values of FLOW_GROUPS with 类型 2.
            var codes = new HashSet<string>(DbOper.ExecuteDataTable("select 编码 from FLOW_GROUPS where 类型 = 2").Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])));
            // Keeps only the granted codes that exist, joined by commas. For example, roles
            // ["A","X"] where only A exists gives "A". Null roles give "".
            Func<Web4ExportItem, string> roles = i => string.Join(",", (i.roles ?? new List<string>()).Where(codes.Contains));
            if (ui)
            {
                // Only the client's own UI resources are removed before adding. Entries of
                // Web4UIList with another visible stay.
                foreach (var old in Web4UIList(client).Where(u => u.visible == client))
                    DbOper.PatrolDeleteMenu(old.id);
                foreach (var i in items)
                {
                    // A "href:" prefix is dropped from the page url, so "href:page.html" is stored
                    // as "page.html". A null url becomes "".
                    string url = (i.pageUrl ?? "").StartsWith("href:") ? i.pageUrl.Substring("href:".Length) : i.pageUrl ?? "";
                    DbOper.Web4AddPageUI(i.name ?? "", url, i.left, i.top, i.right, i.bottom, client, i.config ?? "", roles(i), i.imageUrl ?? "");
                }
                // The answer's message is the number of UI resources added.
                return Ok(items.Count.ToString());
            }
            // The client's whole menu tree is deleted before any imported menu is added, so the
            // import replaces it.
            foreach (var old in Web4MenuTree(client))
                Web4DeleteBranch(old.id);
            int count = 0;
            // Declared as null first so the lambda can call itself for each level of children.
            Action<string, List<Web4ExportItem>> add = null;
            add = (parent, level) =>
            {
                foreach (var i in level)
                {
                    // The new row's id becomes the parent of that item's children. The top level
                    // goes under "-1", the same parent as child websites.
                    int id = DbOper.Web4AddMenu(parent, i.name ?? "", i.pageUrl ?? "", i.imageUrl ?? "", i.config ?? "", client, roles(i));
                    // Counts nodes at every depth. For example, two top-level menus with three
                    // children between them give "5".
                    count++;
                    add(id.ToString(), i.children ?? new List<Web4ExportItem>());
                }
            };
            add("-1", items);
            return Ok(count.ToString());
        }

        private static Stream Web4ExportFile(string client, bool ui)
        {
            // Marks the answer as a download named menu.json or ui.json, the same names the module
            // folders use.
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = "application/octet-stream";
            response.Headers["Content-Disposition"] = "attachment; filename=" + (ui ? "ui.json" : "menu.json");
            // Serialized as indented JSON in UTF-8 without a byte order mark, the same encoding
            // SetPointPath writes.
            return new MemoryStream(new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(Web4Export(client, ui), Newtonsoft.Json.Formatting.Indented)));
        }

        public Stream W4_ExportMenus(string client)
        {
            return Web4ExportFile(client, false);
        }

        public Stream W4_ExportPageUI(string client)
        {
            return Web4ExportFile(client, true);
        }

        /// <summary>
        /// Imports the uploaded export file (the body; path is its name as the browser gave it).
        /// </summary>
        public Message W4_ImportMenus(string path, string client, Stream requestStream)
        {
            return Run(() => Web4Import(client, false, ReadBody(requestStream)));
        }

        public Message W4_ImportPageUI(string path, string client, Stream requestStream)
        {
            return Run(() => Web4Import(client, true, ReadBody(requestStream)));
        }

        /// <summary>
        /// The V5 import: type menu or ui.
        /// </summary>
        public Message W5_ImportMenus(string client, string type, Stream requestStream)
        {
            // Only "menu" and "ui" are accepted. Any other type is refused before the body is
            // read.
            return Run(() => type == "menu" || type == "ui" ? Web4Import(client, type == "ui", ReadBody(requestStream)) : Refuse("导入类型应为menu或ui"));
        }

        private static object Web4Modules(string file)
        {
            string folder = Web4ModuleFolder;
            // Lists only the module folders that hold the file, sorted by folder name. A missing
            // Web4Module folder gives an empty list.
            var names = Directory.Exists(folder) ? Directory.GetDirectories(folder).Where(d => File.Exists(Path.Combine(d, file))).Select(Path.GetFileName).OrderBy(n => n).ToList() : new List<string>();
            return new { success = true, message = "", root = names.Select(n => new { text = n, value = n }).ToList() };
        }

        private static BaseResult Web4ImportModule(string path, string client, string file)
        {
            // path must be a single folder name. Slashes and ".." are refused, so the file read
            // stays under Web4Module.
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(new[] { '/', '\\' }) >= 0 || path.Contains(".."))
                return Refuse("模块不存在：" + path);
            string module = Path.Combine(Web4ModuleFolder, path, file);
            if (!File.Exists(module))
                return Refuse("模块不存在：" + path);
            // The file name chooses the mode: "ui.json" imports UI resources, and anything else
            // imports menus.
            return Web4Import(client, file == "ui.json", File.ReadAllText(module, Encoding.UTF8));
        }

        /// <summary>
        /// The modules whose menus may be imported (the folders of OMS/Web4Module holding menu.json).
        /// </summary>
        public Message W4_GetMenusImportModuleList()
        {
            return Run(() => Web4Modules("menu.json"));
        }

        public Message W4_ImportMenusFromModule(string path, string client)
        {
            return Run(() => Web4ImportModule(path, client, "menu.json"));
        }

        /// <summary>
        /// The modules whose UI resources may be imported (holding ui.json).
        /// </summary>
        public Message W4_GetImportModuleList()
        {
            return Run(() => Web4Modules("ui.json"));
        }

        public Message W4_ImportPageUIFromModule(string path, string client)
        {
            return Run(() => Web4ImportModule(path, client, "ui.json"));
        }

        #endregion
    }

    /// <summary>
    /// A menu or UI resource as the export files hold it.
    /// </summary>
    public class Web4ExportItem
    {
        /// <summary>
        /// Matches NODENAME. Import stores "" when it is null.
        /// </summary>
        public string name;
        /// <summary>
        /// Matches PAGEURL. On UI import a leading "href:" is removed.
        /// </summary>
        public string pageUrl;
        public string imageUrl;
        /// <summary>
        /// Matches CONFIG, the key=value settings W4_GetChildStationLocation parses.
        /// </summary>
        public string config;
        /// <summary>
        /// Matches VISIBLE. It is exported but never read on import, which uses the target client
        /// instead.
        /// </summary>
        public string visible;
        /// <summary>
        /// left, top, right and bottom are used only by UI resources and are passed to
        /// Web4AddPageUI as they are.
        /// </summary>
        public string left;
        public string top;
        public string right;
        public string bottom;
        /// <summary>
        /// Initialized so that a node with no grants exports as []. An explicit JSON null is
        /// handled where roles are joined.
        /// </summary>
        public List<string> roles = new List<string>();
        /// <summary>
        /// Used only by menus. A null from JSON is replaced with an empty list during import.
        /// </summary>
        public List<Web4ExportItem> children = new List<Web4ExportItem>();
    }
}
