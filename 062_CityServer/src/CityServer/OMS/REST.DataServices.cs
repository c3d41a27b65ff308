/*
 * Keeps the published map services as JSON files in MapServersFolder, one file per service named
 * after it, with the extension giving the kind: .civs vector, .tile CIV tile or combined tile,
 * .ims IMS tile, .table table data. Publishing asks a GIS server through GISServerClient for
 * metadata and writes the file through WriteService. The listing, metadata and deletion endpoints
 * read those files back through Services, or read the MemoryCacheK9 dictionary that WriteService
 * and DeleteService reload. A service name is unique across all the kinds, since ServiceNameTaken
 * looks at every extension. The 3D scenes live apart, in one ThreeDServices.json list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// A published map service file (MapServers/name.civs, .tile or .ims) as the Lawer reads it,
    /// with what the combined tile services add: the tile services they join, each over its
    /// levels, and how many levels past the last they stretch.
    /// </summary>
    public class PublishedServiceFile : MapServiceInfoForFile
    {
        /// <summary>
        /// Set only on combined tile services; CombinedService and D_GetTileServiceListForCombined
        /// tell a combined service from a plain one by whether this is null, and WriteService
        /// leaves it out of plain files because nulls are not written.
        /// </summary>
        public List<CombinedTilePart> m_CombinedServices;
        /// <summary>
        /// Levels past the last that a combined service stretches, 0 to 5 as D_SetExtendLevel
        /// enforces; a file without it reads back as null, which D_GetExtendLevel reports as 0.
        /// </summary>
        public int? m_ExtendLevel;
    }

    /// <summary>
    /// One joined service in a combined tile service: the .tile service's name and the first and
    /// last level taken from it, both levels present in its lods when it was saved.
    /// </summary>
    public class CombinedTilePart
    {
        public string name;
        public int minLevel;
        public int maxLevel;
    }

    /// <summary>
    /// The OMS service's service publishing (D_): the GIS server's maps published as vector
    /// services (.civs, with every layer's details), as CIV tile services (.tile) and as IMS tile
    /// services (.ims); tile services combined by levels; the 3D scenes; the published
    /// services' metadata; and the table data services (.table, a database table that
    /// CivTableDataLayerOper serves). The GIS server is asked through GISServerClient; the old
    /// configuration (ConfCenter/CityInterface/Servers) follows through MapServiceExchange.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// For example, "roads" with ".civs" gives MapServersFolder\roads.civs; callers check the
        /// name for invalid file name characters first when they create a file.
        /// </summary>
        private static string ServiceFile(string serviceName, string extension)
        {
            return Path.Combine(MapServersFolder, serviceName + extension);
        }

        /// <summary>
        /// The search pattern "name.*" finds the name under any extension, and the exact name
        /// comparison drops longer names that share the prefix. So "roads" is taken by roads.civs,
        /// roads.tile, roads.ims or roads.table, whatever the kind being published. A file such as
        /// roads.bak is ignored and does not block the name. A missing folder means no name is
        /// taken.
        /// </summary>
        private static bool ServiceNameTaken(string serviceName)
        {
            return Directory.Exists(MapServersFolder) && Directory.GetFiles(MapServersFolder, serviceName + ".*")
                .Any(f => string.Equals(Path.GetFileNameWithoutExtension(f), serviceName, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".bak"));
        }

        /// <summary>
        /// Every service kind except .table is read into the same PublishedServiceFile shape;
        /// fields a kind does not use come back null.
        /// </summary>
        private static PublishedServiceFile ReadService(string file)
        {
            return JsonConvert.DeserializeObject<PublishedServiceFile>(File.ReadAllText(file, Encoding.UTF8));
        }

        /// <summary>
        /// The folder is created first so the first publish works on a fresh install. Null fields
        /// are omitted and the file is written as UTF-8 without a byte order mark.
        /// MemoryCacheK9.ReLoad runs only after the file is on disk, so the reload sees the new
        /// content.
        /// </summary>
        private static void WriteService(string file, PublishedServiceFile service)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Utility.ToolSaveFile(file);
            File.WriteAllText(file, JsonConvert.SerializeObject(service, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), new UTF8Encoding(false));
            MemoryCacheK9.ReLoad();
        }

        /// <summary>
        /// Every GIS server call carries the address of the client making the current request.
        /// </summary>
        private static GISServerClient GisClient(string ip, int port)
        {
            return new GISServerClient(ip, port, Utility.GetClientIP());
        }

        /// <summary>
        /// The names of the maps a GIS (or tile) server holds.
        /// </summary>
        private static List<string> GisMapNames(string ip, int port)
        {
            // The server answers with XML bytes; the trailing NULs, spaces and line breaks are
            // trimmed before deserializing, since trailing NUL characters would make the XML parse
            // fail.
            byte[] answer = GisClient(ip, port).GetGISServerMapList();
            return (List<string>)XmlSerialization.DeserializerXml(Encoding.UTF8.GetString(answer).Trim('\0', ' ', '\r', '\n'), typeof(List<string>));
        }

        /// <summary>
        /// Shared by the GIS, CIV tile and IMS tile map list endpoints; each map name is both the
        /// text and the value of its item.
        /// </summary>
        private static Message MapNameList(string ip, int port)
        {
            return Answer(() =>
            {
                // An empty address is refused before any connection is tried; the port is not
                // checked here.
                if (string.IsNullOrEmpty(ip)) return Refused("服务器地址不能为空");
                return new RootResult<GetVectorIPResultItem>(GisMapNames(ip, port).Select(n => new GetVectorIPResultItem { text = n, value = n }));
            });
        }

        /// <summary>
        /// The published services of a kind whose names hold the key.
        /// </summary>
        private static IEnumerable<Tuple<string, PublishedServiceFile, FileInfo>> Services(string extension, string key)
        {
            // The sequence is lazy: files are read one at a time as the caller enumerates. Any
            // exception other than a JSON one ends the enumeration with that exception.
            foreach (string file in ServiceFiles(extension))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // The key is a case-insensitive substring of the name, so "Road" keeps
                // "MainRoads"; a null or empty key keeps every service.
                if (!string.IsNullOrEmpty(key) && name.IndexOf(key, StringComparison.OrdinalIgnoreCase) < 0) continue;
                PublishedServiceFile service;
                try
                {
                    service = ReadService(file);
                }
                catch (JsonException)
                {
                    // A file that is not valid JSON is skipped, so one damaged file does not break
                    // the whole listing.
                    continue;
                }
                // Files with no m_MapServiceInfo are also skipped, which is why VectorItem and
                // TileItem can read the info without a null check.
                if (service != null && service.m_MapServiceInfo != null) yield return Tuple.Create(name, service, new FileInfo(file));
            }
        }

        /// <summary>
        /// Item1 is the service name, Item2 the parsed file and Item3 the file's FileInfo, which
        /// supplies the publish time (last write) and creation time.
        /// </summary>
        private static GetVectorServiceResultItem VectorItem(Tuple<string, PublishedServiceFile, FileInfo> s)
        {
            MapServiceInfo info = s.Item2.m_MapServiceInfo;
            Extent extent = info.fullExtent;
            // The project name falls back to the map name for files that lack it. The extent
            // coordinates are blank strings when the service has no full extent, and layers is a
            // comma-separated list of layer names.
            return new GetVectorServiceResultItem
            {
                serviceName = s.Item1, description = info.description, GISServerIP = s.Item2.m_GISServerIP, GISServerPort = s.Item2.m_GISServerPort,
                GISServerProjectName = s.Item2.m_GISServerProjectName ?? info.mapName, serverType = s.Item2.m_ServerType,
                publishTime = s.Item3.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), createTime = s.Item3.CreationTime,
                xmin = extent == null ? "" : extent.xmin.ToString(), ymin = extent == null ? "" : extent.ymin.ToString(),
                xmax = extent == null ? "" : extent.xmax.ToString(), ymax = extent == null ? "" : extent.ymax.ToString(),
                layers = info.layers == null ? "" : string.Join(",", info.layers.Select(l => l.name)), hasAnnotation = info.hasAnnotation
            };
        }

        /// <summary>
        /// The GIS server addresses (ip:port) that the published services of a kind use.
        /// </summary>
        private static Message ServerAddresses(string extension)
        {
            // Addresses are built as "ip:port" and duplicates dropped, so ten services on one
            // server give one entry; the order follows the first service seen for each address.
            return Answer(() => new RootResult<GetVectorIPResultItem>(Services(extension, null).Select(s => s.Item2.m_GISServerIP + ":" + s.Item2.m_GISServerPort)
                .Distinct().Select(a => new GetVectorIPResultItem { text = a, value = a })));
        }

        /// <summary>
        /// A map of the GIS server published as a service file of a kind: its metadata, and with
        /// layers, every layer's details. A name that a published service has is refused.
        /// </summary>
        private static BaseResult Publish(string ip, int port, string projectName, string serviceName, string description, string extension, string serverType, bool layers, Action<string> log)
        {
            // The checks run in this order: name form, then name free across every kind, then
            // server address and map name. A refusal at any of them means the GIS server is never
            // contacted.
            if (string.IsNullOrWhiteSpace(serviceName) || serviceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return Refused("服务名称不正确：" + serviceName);
            if (ServiceNameTaken(serviceName)) return Refused("服务[" + serviceName + "]已经存在");
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(projectName)) return Refused("GIS服务器地址和地图名称不能为空");
            GISServerClient client = GisClient(ip, port);
            log("获取地图[" + projectName + "]的元数据");
            // If this or a layer request below throws, nothing has been written, because the file
            // is saved only after all metadata is gathered; D_PublicVectorService turns such an
            // exception into a refusal.
            MapServiceInfo info = client.GetMapInfoFromGISServer(projectName, description);
            var service = new PublishedServiceFile
            {
                m_GISServerIP = ip, m_GISServerPort = port, m_GISServerProjectName = projectName, m_ServerType = serverType, m_MapServiceInfo = info, m_LayersDetails = new List<LayerDetails>()
            };
            // Only vector publishing passes layers as true; the tile kinds keep an empty
            // m_LayersDetails list.
            if (layers)
            {
                // One GetLayerDetails call per layer, each logged first, so the log shows which
                // layer a slow or failed publish stopped on.
                foreach (LayerInfo layer in info.layers)
                {
                    log("获取图层[" + layer.name + "]的元数据");
                    service.m_LayersDetails.Add(client.GetLayerDetails(projectName, layer.id));
                }
            }
            WriteService(ServiceFile(serviceName, extension), service);
            log("服务[" + serviceName + "]发布完成");
            return Done();
        }

        /// <summary>
        /// Callers check that the file exists before calling. The layer hidden-fields file that
        /// shares the service name is removed with it. MapServiceExchange is told to drop the
        /// service from the old configuration under oldType, which is VECTOR for .civs and TILE for
        /// both tile kinds.
        /// </summary>
        private static void DeleteService(string serviceName, string extension, string oldType)
        {
            string file = ServiceFile(serviceName, extension);
            Utility.ToolSaveFile(file);
            File.Delete(file);
            string hidden = Path.Combine(MapServersFolder, serviceName + "_LayerHideFields.json");
            if (File.Exists(hidden)) File.Delete(hidden);
            new MapServiceExchange().DelService(oldType, serviceName);
            MemoryCacheK9.ReLoad();
        }

        #region 8.2.2. 矢量服务

        public Message D_GetVectorService(string key)
        {
            // The key filters names as a case-insensitive substring; null or empty lists every
            // vector service.
            return Answer(() => new RootResult<GetVectorServiceResultItem>(Services(".civs", key).Select(VectorItem)));
        }

        public Message D_GetGISServerMapList(string GISServerIP, int GISServerPort)
        {
            return MapNameList(GISServerIP, GISServerPort);
        }

        /// <summary>
        /// Same call as the GIS map list; a tile server answers the same map list request.
        /// </summary>
        public Message D_GetTileServerTileList(string TileServerIP, int TileServerPort)
        {
            return MapNameList(TileServerIP, TileServerPort);
        }

        private static string PublishLogFile
        {
            // One log file for the latest publish; each new publish overwrites the previous record
            // from its first step.
            get { return OMSPath.RecordPublishVectorService + "PublishVectorLog.json"; }
        }

        /// <summary>
        /// A map of the GIS server published as a vector service; each step goes to the
        /// publishing log (D_GetPublishVectorLog), which ends finished with the outcome.
        /// </summary>
        public Message D_PublicVectorService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description)
        {
            // The record starts as success with empty content and finish unset, so a reader
            // polling mid-publish sees it unfinished.
            var record = new GetPublishVectorLogResult
            {
                success = true, content = "",
                input = new PublishVectorInput { GISServerIP = GISServerIP, GISServerPort = GISServerPort, projectName = projectName, serviceName = serviceName, description = description }
            };
            // Each step appends a timestamped line and rewrites the whole record to disk right
            // away, so D_GetPublishVectorLog can follow progress while Publish is still running.
            Action<string> log = line =>
            {
                record.content += DateTime.Now.ToString("HH:mm:ss") + " " + line + "\r\n";
                Directory.CreateDirectory(Path.GetDirectoryName(PublishLogFile));
                File.WriteAllText(PublishLogFile, JsonConvert.SerializeObject(record), Encoding.UTF8);
            };
            return Answer(() =>
            {
                BaseResult result;
                // Exceptions from the GIS server or the file system become a refused result here
                // so that finish, success and the closing line are always recorded.
                try
                {
                    result = Publish(GISServerIP, GISServerPort, projectName, serviceName, description, ".civs", "GISServerK9", true, log);
                }
                catch (Exception ex)
                {
                    result = Refused(ex.Message);
                }
                // finish and success are set before the last log call so that the final write to
                // disk carries them.
                record.finish = true;
                record.success = result.success;
                log(result.success ? "发布成功" : "发布失败：" + result.message);
                // Only a successful publish is copied into the old configuration; a refused or
                // failed one leaves it untouched.
                if (result.success) new MapServiceExchange().NewVectorServiceToOld(serviceName);
                return result;
            });
        }

        public Message D_GetPublishVectorLog()
        {
            // The cast to object lets the two branches of the conditional share one type.
            return Answer(() => File.Exists(PublishLogFile) ? (object)JsonConvert.DeserializeObject<GetPublishVectorLogResult>(File.ReadAllText(PublishLogFile, Encoding.UTF8)) : Refused("没有发布日志"));
        }

        public Message D_DeletePublishVectorLog()
        {
            return Answer(() =>
            {
                // Deleting when there is no log is refused rather than silently done.
                if (!File.Exists(PublishLogFile)) return Refused("没有发布日志");
                File.Delete(PublishLogFile);
                return Done();
            });
        }

        public Message D_DeleteVectorService(string serviceName)
        {
            return Answer(() =>
            {
                // A null name or a name with no .civs file is refused before DeleteService, which
                // expects the file to be there.
                if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".civs"))) return Refused("矢量服务[" + serviceName + "]不存在");
                DeleteService(serviceName, ".civs", "VECTOR");
                return Done();
            });
        }

        public Message D_GetVectorIP()
        {
            return ServerAddresses(".civs");
        }

        #endregion

        #region IMS瓦片服务

        public Message D_GetIMSTileService(string key)
        {
            return Answer(() => new RootResult<GetCIVTileServiceResultItem>(Services(".ims", key).Select(TileItem)));
        }

        public Message D_GetIMSServerTileList(string TileServerIP, int TileServerPort)
        {
            return MapNameList(TileServerIP, TileServerPort);
        }

        public Message D_PublicIMSTileService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description)
        {
            // Unlike vector publishing, no log is kept (the log action does nothing) and no layer
            // details are fetched. Nothing is copied to the old configuration on publish, though
            // deletion still removes it there under TILE.
            return Answer(() => Publish(GISServerIP, GISServerPort, projectName, serviceName, description, ".ims", "ims", false, line => { }));
        }

        public Message D_DeleteIMSTileService(string serviceName)
        {
            return Answer(() =>
            {
                // The existence check looks only at the .ims file, so a CIV tile service of the
                // same name cannot be deleted through this endpoint.
                if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".ims"))) return Refused("IMS瓦片服务[" + serviceName + "]不存在");
                DeleteService(serviceName, ".ims", "TILE");
                return Done();
            });
        }

        public Message D_GetIMSTileIP()
        {
            return ServerAddresses(".ims");
        }

        #endregion

        #region CIV瓦片服务

        /// <summary>
        /// Shared by the CIV and IMS tile listings; unlike VectorItem it carries no extent or
        /// layers, and the port is a string.
        /// </summary>
        private static GetCIVTileServiceResultItem TileItem(Tuple<string, PublishedServiceFile, FileInfo> s)
        {
            return new GetCIVTileServiceResultItem
            {
                serviceName = s.Item1, description = s.Item2.m_MapServiceInfo.description, GISServerIP = s.Item2.m_GISServerIP, GISServerPort = s.Item2.m_GISServerPort.ToString(),
                GISServerProjectName = s.Item2.m_GISServerProjectName ?? s.Item2.m_MapServiceInfo.mapName, serverType = s.Item2.m_ServerType,
                publishTime = s.Item3.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), createTime = s.Item3.CreationTime
            };
        }

        public Message D_GetCIVTileService(string key)
        {
            return Answer(() => new RootResult<GetCIVTileServiceResultItem>(Services(".tile", key).Select(TileItem)));
        }

        public Message D_PublicCIVTileService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description)
        {
            return Answer(() =>
            {
                // Published with server type civtiled; only on success is it added to the old
                // configuration as a Tile service.
                BaseResult result = Publish(GISServerIP, GISServerPort, projectName, serviceName, description, ".tile", "civtiled", false, line => { });
                if (result.success) new MapServiceExchange().NewTileServiceToOld(serviceName, "Tile");
                return result;
            });
        }

        public Message D_DeleteCIVTileService(string serviceName)
        {
            return Answer(() =>
            {
                if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".tile"))) return Refused("瓦片服务[" + serviceName + "]不存在");
                // Combined tile services are also .tile files, so this endpoint deletes them as
                // well.
                DeleteService(serviceName, ".tile", "TILE");
                return Done();
            });
        }

        public Message D_GetCIVTileIP()
        {
            return ServerAddresses(".tile");
        }

        #endregion

        #region 组合瓦片服务

        /// <summary>
        /// Returns null both when the .tile file is missing and when it is a plain tile service
        /// without m_CombinedServices, so the extend level endpoints refuse plain services as not
        /// existing.
        /// </summary>
        private static PublishedServiceFile CombinedService(string serviceName)
        {
            if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".tile"))) return null;
            PublishedServiceFile service = ReadService(ServiceFile(serviceName, ".tile"));
            return service.m_CombinedServices == null ? null : service;
        }

        public Message D_GetExtendLevel(string serviceName)
        {
            return Answer(() =>
            {
                PublishedServiceFile service = CombinedService(serviceName);
                if (service == null) return Refused("组合瓦片服务[" + serviceName + "]不存在");
                // A combined service whose extend level was never set reports 0.
                return new GetExtendLevelResult { success = true, extendLevel = service.m_ExtendLevel ?? 0 };
            });
        }

        /// <summary>
        /// How many levels past its last the combined service stretches (0 to 5).
        /// </summary>
        public Message D_SetExtendLevel(string serviceName, int extendLevel)
        {
            return Answer(() =>
            {
                // Existence is checked before the range, so an unknown service is reported as
                // missing whatever level is given.
                PublishedServiceFile service = CombinedService(serviceName);
                if (service == null) return Refused("组合瓦片服务[" + serviceName + "]不存在");
                if (extendLevel < 0 || extendLevel > 5) return Refused("延伸层级应在0到5之间");
                service.m_ExtendLevel = extendLevel;
                // The whole file is rewritten through WriteService, which also reloads
                // MemoryCacheK9.
                WriteService(ServiceFile(serviceName, ".tile"), service);
                return Done();
            });
        }

        /// <summary>
        /// The tile services that can be combined (the combined ones left out).
        /// </summary>
        public Message D_GetTileServiceListForCombined()
        {
            // Combined services are left out, so one combined service cannot be chosen as a part
            // of another through this list.
            return Answer(() => new RootResult<TileServiceListForCombinedItem>(Services(".tile", null).Where(s => s.Item2.m_CombinedServices == null)
                .Select(s => new TileServiceListForCombinedItem { text = s.Item1, value = s.Item1 })));
        }

        /// <summary>
        /// Returns null for a missing service and an empty list when the service has no tile info
        /// or no lods, so callers can tell "no such service" from "no levels".
        /// </summary>
        private static List<LOD> Levels(string serviceName)
        {
            if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".tile"))) return null;
            TileInfo tiles = ReadService(ServiceFile(serviceName, ".tile")).m_MapServiceInfo.tileInfo;
            return tiles == null || tiles.lods == null ? new List<LOD>() : tiles.lods;
        }

        public Message D_GetTileServiceLevelInfo(string serviceName)
        {
            return Answer(() =>
            {
                List<LOD> levels = Levels(serviceName);
                if (levels == null) return Refused("瓦片服务[" + serviceName + "]不存在");
                // Each level is shown as 第n级 with its number as the value, in the order the lods
                // are stored.
                return new RootResult<TileServiceLevelItem>(levels.Select(l => new TileServiceLevelItem { text = "第" + l.level + "级", value = l.level.ToString() }));
            });
        }

        /// <summary>
        /// Two tile services joined into one: the first over its levels fMin to fMax, the second
        /// over sMin to sMax, which come after the first's; each range within its service's
        /// levels.
        /// </summary>
        public Message D_PublicCombinedTileService(string fMapServerName, int fMapServerMin, int fMapServerMax, string sMapServerName, int sMapServerMin, int sMapServerMax, string combinedTileServiceName, string description)
        {
            return Answer(() =>
            {
                // Validation of the new name comes first, then every part, then the level order.
                // Nothing is written unless all of them pass.
                if (string.IsNullOrWhiteSpace(combinedTileServiceName) || combinedTileServiceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return Refused("服务名称不正确：" + combinedTileServiceName);
                if (ServiceNameTaken(combinedTileServiceName)) return Refused("服务[" + combinedTileServiceName + "]已经存在");
                var parts = new[] { Tuple.Create(fMapServerName, fMapServerMin, fMapServerMax), Tuple.Create(sMapServerName, sMapServerMin, sMapServerMax) };
                foreach (var part in parts)
                {
                    List<LOD> levels = Levels(part.Item1);
                    if (levels == null) return Refused("瓦片服务[" + part.Item1 + "]不存在");
                    // Both end levels must exist in the service's lods and the range must not be
                    // reversed; levels in between may be absent, and then they are simply not
                    // taken. For example, with lods 0 to 18 the range 3 to 12 passes, while 12 to
                    // 3 or 3 to 20 are refused.
                    if (part.Item2 > part.Item3 || !levels.Any(l => l.level == part.Item2) || !levels.Any(l => l.level == part.Item3)) return Refused("瓦片服务[" + part.Item1 + "]没有第" + part.Item2 + "到" + part.Item3 + "级");
                }
                // The second range must start above the first one's end. With fMax 10, sMin 11
                // passes and sMin 10 is refused, so the combined lods never repeat a level.
                if (sMapServerMin <= fMapServerMax) return Refused("第二个服务的层级应在第一个服务之后");
                // The combined service starts from a copy of the first service's metadata, so the
                // extent and tile scheme come from the first service; only the name, description
                // and lods are changed.
                PublishedServiceFile first = ReadService(ServiceFile(fMapServerName, ".tile"));
                MapServiceInfo info = first.m_MapServiceInfo;
                info.mapName = combinedTileServiceName;
                info.description = description;
                // The checks above guarantee the first service's tile info exists, because a
                // missing one gives no levels and is refused. For example, first 0 to 10 and
                // second 11 to 18 give the first's lods 0 to 10 followed by the second's 11 to 18.
                info.tileInfo.lods = parts.SelectMany(p => Levels(p.Item1).Where(l => l.level >= p.Item2 && l.level <= p.Item3)).ToList();
                // The combined file keeps the first service's server address and project name, has
                // server type combined, and records both parts with their level ranges; its extend
                // level is left unset.
                WriteService(ServiceFile(combinedTileServiceName, ".tile"), new PublishedServiceFile
                {
                    m_GISServerIP = first.m_GISServerIP, m_GISServerPort = first.m_GISServerPort, m_GISServerProjectName = first.m_GISServerProjectName, m_ServerType = "combined",
                    m_MapServiceInfo = info, m_LayersDetails = new List<LayerDetails>(),
                    m_CombinedServices = parts.Select(p => new CombinedTilePart { name = p.Item1, minLevel = p.Item2, maxLevel = p.Item3 }).ToList()
                });
                return Done();
            });
        }

        #endregion

        #region 三维服务

        private static string ThreeDFile
        {
            // Kept under the configuration center in a folder for the current solution name, not
            // in MapServersFolder; so 3D scene names do not share the map service name check.
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "ThreeDServices.json"); }
        }

        private static List<GetThreeDServiceResultItem> ThreeDServices()
        {
            // A missing file, or one holding JSON null, both give an empty list, so callers can
            // always add or remove items.
            return File.Exists(ThreeDFile) ? JsonConvert.DeserializeObject<List<GetThreeDServiceResultItem>>(File.ReadAllText(ThreeDFile, Encoding.UTF8)) ?? new List<GetThreeDServiceResultItem>() : new List<GetThreeDServiceResultItem>();
        }

        /// <summary>
        /// Unlike WriteService, no cache reload follows, and the folder is not created here.
        /// </summary>
        private static void SaveThreeDServices(List<GetThreeDServiceResultItem> services)
        {
            Utility.ToolSaveFile(ThreeDFile);
            File.WriteAllText(ThreeDFile, JsonConvert.SerializeObject(services, Formatting.Indented), new UTF8Encoding(false));
        }

        /// <summary>
        /// The published 3D scenes (the solution's ThreeDServices.json).
        /// </summary>
        public Message D_GetThreeDService()
        {
            return Answer(() => new RootResult<GetThreeDServiceResultItem>(ThreeDServices()));
        }

        /// <summary>
        /// A 3D scene of a scene server published under its name; a name taken is refused.
        /// </summary>
        public Message D_PublicThreeDService(string IGSServerName, string IP, string Port, string Describe, string PublishTime)
        {
            return Answer(() =>
            {
                int port;
                // The port must parse as an integer but is stored as the string given; the IP is
                // only checked for being non-blank.
                if (string.IsNullOrWhiteSpace(IGSServerName)) return Refused("服务名称不能为空");
                if (string.IsNullOrWhiteSpace(IP) || !int.TryParse(Port, out port)) return Refused("服务器地址或端口不正确");
                var services = ThreeDServices();
                // Names are compared exactly, so names differing only in case count as different
                // scenes.
                if (services.Any(s => s.IGSServerName == IGSServerName)) return Refused("三维服务[" + IGSServerName + "]已经存在");
                services.Add(new GetThreeDServiceResultItem
                {
                    IGSServerName = IGSServerName, IP = IP, Port = Port, Describe = Describe ?? "",
                    PublishTime = string.IsNullOrEmpty(PublishTime) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : PublishTime
                });
                SaveThreeDServices(services);
                return Done();
            });
        }

        public Message D_DeleteThreeDService(string IGSServerName)
        {
            return Answer(() =>
            {
                var services = ThreeDServices();
                // RemoveAll removes every scene with that name; a count of zero means nothing
                // matched, and then the file is not rewritten.
                if (services.RemoveAll(s => s.IGSServerName == IGSServerName) == 0) return Refused("三维服务[" + IGSServerName + "]不存在");
                SaveThreeDServices(services);
                return Done();
            });
        }

        #endregion

        #region 8.2.3.2. 元数据

        /// <summary>
        /// Reads the metadata cached by MemoryCacheK9 rather than the service files; a null name
        /// returns null instead of being used as a key.
        /// </summary>
        private static MapServiceInfo PublishedInfo(string serviceName)
        {
            MapServiceInfo info;
            return serviceName != null && MemoryCacheK9.mapServerDictionary.TryGetValue(serviceName, out info) ? info : null;
        }

        /// <summary>
        /// Every node starts as a leaf; callers that add children set leaf again from the child
        /// count.
        /// </summary>
        private static FileBrowser MetaNode(string id, string text, bool expanded)
        {
            return new FileBrowser { id = id, text = text, expanded = expanded, leaf = true };
        }

        /// <summary>
        /// Node ids are paths: "service/layerId" for the layer, "service/layerId/fieldName" for its
        /// fields and "service/layerId/relationship/relationshipId" for its linked tables.
        /// </summary>
        private static FileBrowser LayerNode(string serviceName, LayerDetails layer, bool expandAll)
        {
            var node = MetaNode(serviceName + "/" + layer.id, layer.name, expandAll);
            node.description = layer.geometryType;
            foreach (Field field in layer.fields ?? new List<Field>())
            {
                // The alias appears in full-width brackets only when it is set and differs from
                // the name. For example, NAME with alias 名称 and type string shows as
                // "NAME（名称）：string", while NAME with alias NAME shows as "NAME：string".
                node.children.Add(MetaNode(node.id + "/" + field.name, field.name + (string.IsNullOrEmpty(field.alias) || field.alias == field.name ? "" : "（" + field.alias + "）") + "：" + field.type, expandAll));
            }
            foreach (Relationship relationship in layer.relationships ?? new List<Relationship>())
            {
                node.children.Add(MetaNode(node.id + "/relationship/" + relationship.id, "关联表：" + relationship.name, expandAll));
            }
            // A layer without fields or relationships stays a leaf.
            node.leaf = node.children.Count == 0;
            return node;
        }

        /// <summary>
        /// A published service's metadata as a tree: the service, its layers, their fields and
        /// linked tables; all open with expandAll, else the service's node alone.
        /// </summary>
        public Message D_GetMetaDataPreview(string serviceName, bool expandAll)
        {
            return Answer(() =>
            {
                MapServiceInfo info = PublishedInfo(serviceName);
                if (info == null) return Refused("服务[" + serviceName + "]不存在");
                // The service node is always expanded and shows the description in brackets when
                // there is one; expandAll controls only the layer and field nodes below it.
                var root = MetaNode(serviceName, serviceName + (string.IsNullOrEmpty(info.description) ? "" : "（" + info.description + "）"), true);
                foreach (LayerInfo layer in info.layers ?? new List<LayerInfo>())
                {
                    LayerDetails details = info.GetLayerDetails(layer.id);
                    // A layer with no cached details still appears, as a bare leaf node with its
                    // name.
                    root.children.Add(details == null ? MetaNode(serviceName + "/" + layer.id, layer.name, expandAll) : LayerNode(serviceName, details, expandAll));
                }
                root.leaf = root.children.Count == 0;
                return new List<FileBrowser> { root };
            });
        }

        public Message D_GetLayerMetaDataPreview(string serviceName, int layerID, bool expandAll)
        {
            return Answer(() =>
            {
                MapServiceInfo info = PublishedInfo(serviceName);
                if (info == null) return Refused("服务[" + serviceName + "]不存在");
                LayerDetails details = info.GetLayerDetails(layerID);
                if (details == null) return Refused("服务[" + serviceName + "]没有图层" + layerID);
                var node = LayerNode(serviceName, details, expandAll);
                // The asked-for layer's node is always expanded, whatever expandAll says for its
                // children.
                node.expanded = true;
                return new List<FileBrowser> { node };
            });
        }

        /// <summary>
        /// The service's layers, each with the tables linked to it.
        /// </summary>
        public Message D_GetLayerList(string serviceName)
        {
            return Answer(() =>
            {
                MapServiceInfo info = PublishedInfo(serviceName);
                if (info == null) return Refused("服务[" + serviceName + "]不存在");
                var result = new GetLayerListResult { success = true };
                foreach (LayerInfo layer in info.layers ?? new List<LayerInfo>())
                {
                    LayerDetails details = info.GetLayerDetails(layer.id);
                    result.root.Add(new GetLayerListItem
                    {
                        layerID = layer.id.ToString(), layerName = layer.name,
                        relayerName = details == null || details.relationships == null ? "" : string.Join(",", details.relationships.Select(r => r.name))
                    });
                }
                // The total is the number of layers listed; there is no paging.
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        #endregion

        #region 8.2.4.3. 表格数据服务

        /// <summary>
        /// A connection to a SQL Server database of the table data services (the form that
        /// CivTableDataLayerOper opens); the password may come encrypted under keyID.
        /// </summary>
        private static string TableConnection(string ip, string dbName, string userName, string password, string keyID)
        {
            // Always SQL Server authentication, never integrated security. Null inputs become
            // empty strings, and the password is passed through RSADecrypt with the key id before
            // use.
            return new SqlConnectionStringBuilder
            {
                DataSource = ip ?? "", InitialCatalog = dbName ?? "", UserID = userName ?? "", Password = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID) ?? "", IntegratedSecurity = false
            }.ConnectionString;
        }

        private static string Bracket(string name)
        {
            // Wraps a name as a bracketed SQL Server identifier, doubling any closing bracket, so
            // "a]b" becomes "[a]]b]"; null becomes "[]".
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The published table data services whose names hold the key.
        /// </summary>
        public Message D_GetTableDataService(string key)
        {
            return Answer(() =>
            {
                var items = new List<TableDataItem>();
                // Each .table file gives one item, with the service name from the file name and
                // the connection details from its dataSource.
                foreach (string file in ServiceFiles(".table"))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (!string.IsNullOrEmpty(key) && name.IndexOf(key, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    var table = JsonConvert.DeserializeObject<TableDataResult>(File.ReadAllText(file, Encoding.UTF8));
                    var info = new FileInfo(file);
                    items.Add(new TableDataItem
                    {
                        serviceName = name, ip = table.dataSource.ip, dbName = table.dataSource.dbName, tableName = table.dataSource.tableName,
                        publishTime = info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), createTime = info.CreationTime
                    });
                }
                return new RootResult<TableDataItem>(items);
            });
        }

        /// <summary>
        /// The tables of a database.
        /// </summary>
        public Message D_GetDataBaseTableList(string ip, string dbName, string userName, string password, string keyID)
        {
            return Answer(() =>
            {
                var result = new GetTableInfoListResult { success = true };
                foreach (DataRow row in DbOper.GetDbTanleName(TableConnection(ip, dbName, userName, password, keyID)).Rows)
                {
                    // The table name is both the text and the value of each item.
                    result.root.Add(new GetTableInfoItem { text = Text(row, "name"), value = Text(row, "name") });
                }
                return result;
            });
        }

        /// <summary>
        /// The fields of a table of a database, each with its type.
        /// </summary>
        public Message D_GetTableDataFieldList(string ip, string dbName, string userName, string password, string tableName, string keyID)
        {
            return Answer(() =>
            {
                string connection = TableConnection(ip, dbName, userName, password, keyID);
                // The table name is passed as a parameter; the columns come back in their declared
                // order. A table with no columns, or none at all, gives zero rows and is refused
                // as missing.
                DataTable columns = DbOper.ExecuteDataTable("select COLUMN_NAME, DATA_TYPE from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @table order by ORDINAL_POSITION",
                    connection, new[] { new SqlParameter("@table", tableName ?? "") });
                if (columns.Rows.Count == 0) return Refused("数据表[" + tableName + "]不存在");
                var result = new GetTableInfoListResult { success = true };
                result.root.AddRange(columns.Rows.Cast<DataRow>().Select(r => new GetTableInfoItem { text = Text(r, "COLUMN_NAME"), value = Text(r, "DATA_TYPE") }));
                return result;
            });
        }

        /// <summary>
        /// The values a field of a table holds (those of a dictionary field), each once.
        /// </summary>
        public Message D_GetFieldInfo(string ip, string dbName, string userName, string password, string tableName, string fieldName, string serviceName, string keyID)
        {
            return Answer(() =>
            {
                string connection = TableConnection(ip, dbName, userName, password, keyID);
                // This parameterized lookup confirms the table and field exist before their names
                // are put into the query text below.
                DataTable columns = DbOper.ExecuteDataTable("select COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @table and COLUMN_NAME = @field",
                    connection, new[] { new SqlParameter("@table", tableName ?? ""), new SqlParameter("@field", fieldName ?? "") });
                if (columns.Rows.Count == 0) return Refused("数据表[" + tableName + "]没有字段[" + fieldName + "]");
                // Each non-null value appears once, sorted by the only column returned; the names
                // go in as bracketed identifiers.
                DataTable values = DbOper.ExecuteDataTable("select distinct " + Bracket(fieldName) + " from " + Bracket(tableName) + " where " + Bracket(fieldName) + " is not null order by 1", connection);
                var result = new GetTableInfoListResult { success = true };
                // Values are converted to strings, and each is both the text and the value.
                result.root.AddRange(values.Rows.Cast<DataRow>().Select(r => new GetTableInfoItem { text = Convert.ToString(r[0]), value = Convert.ToString(r[0]) }));
                return result;
            });
        }

        /// <summary>
        /// A table data service: its name, the database table (dataSource), its key field and
        /// fields; the table must be there with its key field.
        /// </summary>
        private static BaseResult SaveTableService(Stream requestStream, bool adding)
        {
            string text;
            // The whole body is read as UTF-8, and the reader is disposed, which also closes the
            // request stream.
            using (var reader = new StreamReader(requestStream, Encoding.UTF8)) text = reader.ReadToEnd();
            TableDataWithServiceNameResult table;
            try
            {
                table = JsonConvert.DeserializeObject<TableDataWithServiceNameResult>(text);
            }
            catch (JsonException ex)
            {
                return Refused("表格数据服务格式不正确：" + ex.Message);
            }
            // The name is checked before it is used to build the file path.
            if (table == null || string.IsNullOrWhiteSpace(table.serviceName) || table.serviceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return Refused("服务名称不正确");
            string file = ServiceFile(table.serviceName, ".table");
            // Adding needs a name free across every service kind; editing needs the .table file of
            // that name to exist, and it is then overwritten.
            if (adding && ServiceNameTaken(table.serviceName)) return Refused("服务[" + table.serviceName + "]已经存在");
            if (!adding && !File.Exists(file)) return Refused("表格数据服务[" + table.serviceName + "]不存在");
            if (string.IsNullOrEmpty(table.objectIdFieldName)) return Refused("主键字段不能为空");
            var source = table.dataSource;
            // The stored password is passed to TableConnection with no key id, unlike the browsing
            // endpoints, which pass the caller's keyID.
            DataTable columns = DbOper.ExecuteDataTable("select COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @table",
                TableConnection(source.ip, source.dbName, source.userId, source.password, null), new[] { new SqlParameter("@table", source.tableName ?? "") });
            // The key field is matched case-insensitively against the table's columns; a missing
            // table gives no columns and is refused the same way.
            if (!columns.Rows.Cast<DataRow>().Any(r => string.Equals(Text(r, "COLUMN_NAME"), table.objectIdFieldName, StringComparison.OrdinalIgnoreCase)))
                return Refused("数据表[" + source.tableName + "]没有主键字段[" + table.objectIdFieldName + "]");
            // The name is dropped from the saved JSON because the file name carries it;
            // D_GetTableDataByServiceName puts it back when reading.
            var saved = JObject.FromObject(table);
            saved.Remove("serviceName");
            // Table services are written directly rather than through WriteService, so no cache
            // reload follows.
            Directory.CreateDirectory(MapServersFolder);
            Utility.ToolSaveFile(file);
            File.WriteAllText(file, saved.ToString(Formatting.Indented), new UTF8Encoding(false));
            return Done();
        }

        public Message D_PublicTableDataService(Stream requestStream)
        {
            return Answer(() => SaveTableService(requestStream, true));
        }

        public Message D_GetTableDataByServiceName(string serviceName)
        {
            return Answer(() =>
            {
                if (serviceName == null || !File.Exists(ServiceFile(serviceName, ".table"))) return Refused("表格数据服务[" + serviceName + "]不存在");
                var table = JsonConvert.DeserializeObject<TableDataWithServiceNameResult>(File.ReadAllText(ServiceFile(serviceName, ".table"), Encoding.UTF8));
                // The file holds no serviceName, so it is filled in from the requested name.
                table.serviceName = serviceName;
                return table;
            });
        }

        public Message D_EditTableDataService(Stream requestStream)
        {
            return Answer(() => SaveTableService(requestStream, false));
        }

        public Message D_DeleteTableDataService(string serviceName)
        {
            return Answer(() =>
            {
                // A null name maps to no file and is refused in the same way as a missing one.
                string file = serviceName == null ? null : ServiceFile(serviceName, ".table");
                if (file == null || !File.Exists(file)) return Refused("表格数据服务[" + serviceName + "]不存在");
                // Unlike DeleteService, there is no old-configuration or cache step for table data
                // services.
                Utility.ToolSaveFile(file);
                File.Delete(file);
                return Done();
            });
        }

        #endregion
    }
}
