using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;
using SyraTix.Entity;

namespace CityServer.OMS
{
    /// <summary>
    /// The map configuration of a mobile solution (CIV_MAP_MOBILE.MapConfig): the map's start
    /// (extent, vector service, online query of it), its base maps and its other layers.
    /// </summary>
    public class MobileMapSolution
    {
        public string fullextent = "";
        public string vectorService = "";
        public string isVectorQueryOnline = "false";
        public List<MobileMapLayer> basemaps = new List<MobileMapLayer>();
        public List<MobileMapLayer> layers = new List<MobileMapLayer>();
    }

    /// <summary>
    /// A map layer of a mobile solution, as the map configuration page edits it.
    /// </summary>
    public class MobileMapLayer
    {
        public string guid;
        public string name;
        public string label;
        public string group;
        public string type;
        public string visible;
        public string config;
        public string alpha;
        public string useProxy;
        public string proxyUrl;
        public string url;
        public string imageformat;
        public string version;
        public string wkid;
        public string visiblelayers;
        public string tilematrixsetid;
        public string layerid;
        public string servicemode;
    }

    public class MobileMapConfigResult : BaseResult
    {
        public MobileMapSolution root;
    }

    public class MobileSevenParamsResult : BaseResult
    {
        public object root;
    }

    /// <summary>
    /// The OMS service's mobile map operations (M_): the solutions' map configurations
    /// (CIV_MAP_MOBILE), the handheld's transform parameters (SYSDATADICTIONARY's 手持七参数配置,
    /// which BizCommon reads, and the solutions' own) and the previews of the handheld's screens.
    /// </summary>
    public partial class REST
    {
        private const string MobileTransNode = "手持七参数配置";

        private static DataRow SolutionRow(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            DataTable table = DbOper.MobileGetMapConfig(name);
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        private static MobileMapSolution SolutionConfig(DataRow row)
        {
            string text = Text(row, "MapConfig");
            return (string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<MobileMapSolution>(text)) ?? new MobileMapSolution();
        }

        /// <summary>
        /// The solution's map configuration changed by the job (which answers a refusal or null).
        /// </summary>
        private static Message SolutionJob(string name, Func<MobileMapSolution, BaseResult> job)
        {
            return Answer(() =>
            {
                DataRow row = SolutionRow(name);
                if (row == null) return Refused("方案[" + name + "]不存在");
                MobileMapSolution config = SolutionConfig(row);
                BaseResult refused = job(config);
                if (refused != null) return refused;
                DbOper.MobileEditMapConfig(JsonConvert.SerializeObject(config), name);
                return Done();
            });
        }

        private static List<MobileMapLayer> LayersOf(MobileMapSolution config, string baseflag)
        {
            return string.Equals(baseflag, "true", StringComparison.OrdinalIgnoreCase) || baseflag == "1" ? config.basemaps : config.layers;
        }

        #region 地图范围

        /// <summary>
        /// The start of each solution's map (of the named one only when a name is given).
        /// </summary>
        public Message M_GetMapInit(string name)
        {
            return Answer(() =>
            {
                var result = new MobileMapInitResult { success = true };
                foreach (DataRow row in DbOper.MobileGetMapConfig(name).Rows)
                {
                    MobileMapSolution config = SolutionConfig(row);
                    result.results.Add(new MobileMapInitItem { name = Text(row, "Name"), fullextent = config.fullextent, vectorService = config.vectorService, isVectorQueryOnline = config.isVectorQueryOnline });
                }
                return result;
            });
        }

        /// <summary>
        /// The start of the solution's map; a vector service that the solution's map services do
        /// not hold is refused.
        /// </summary>
        public Message M_EditMapInit(string name, string fullextent, string vectorService, string isVectorQueryOnline)
        {
            return SolutionJob(name, config =>
            {
                if (!string.IsNullOrEmpty(vectorService) && !MemoryCacheK9.mapServerDictionary.ContainsKey(vectorService)) return Refused("矢量服务[" + vectorService + "]不存在");
                config.fullextent = fullextent ?? "";
                config.vectorService = vectorService ?? "";
                config.isVectorQueryOnline = string.IsNullOrEmpty(isVectorQueryOnline) ? "false" : isVectorQueryOnline;
                return null;
            });
        }

        #endregion

        #region 底图

        public Message M_GetMapConfig(string name)
        {
            return Answer(() =>
            {
                DataRow row = SolutionRow(name);
                if (row == null) return Refused("方案[" + name + "]不存在");
                return new MobileMapConfigResult { success = true, root = SolutionConfig(row) };
            });
        }

        /// <summary>
        /// The solution's map services of a type: vector (.civs), tile (.tile) or image (.ims),
        /// as the MapServers folder holds them; all of them without a type.
        /// </summary>
        public Message M_GetServiceName(string type)
        {
            return Answer(() =>
            {
                var extensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "vector", ".civs" }, { "tile", ".tile" }, { "ims", ".ims" } };
                string extension = null;
                if (!string.IsNullOrEmpty(type) && !extensions.TryGetValue(type, out extension)) return Refused("不支持的地图类型：" + type);
                var result = new OnlineMapList { success = true };
                string folder = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "MapServers");
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder).OrderBy(f => f))
                    {
                        string ext = Path.GetExtension(file);
                        if (extension == null ? extensions.ContainsValue(ext.ToLower()) : string.Equals(ext, extension, StringComparison.OrdinalIgnoreCase))
                        {
                            string service = Path.GetFileNameWithoutExtension(file);
                            result.root.Add(new MobileCommonItem { text = service, value = service });
                        }
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// A layer of the solution's map changed: the one whose guid is guidpm (guid when empty)
        /// among the base maps (baseflagpm true) or the other layers goes, with the new values,
        /// to the list that baseflag names, in its place when it stays in its list.
        /// </summary>
        public Message M_EditMapConfig(string solutionName, string guid, string guidpm, string name, string label, string group, string type, string visible, string config, string alpha, string baseflag, string baseflagpm, string useProxy, string proxyUrl, string url, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode)
        {
            return SolutionJob(solutionName, map =>
            {
                string oldGuid = string.IsNullOrEmpty(guidpm) ? guid : guidpm;
                List<MobileMapLayer> from = LayersOf(map, string.IsNullOrEmpty(baseflagpm) ? baseflag : baseflagpm);
                int index = from.FindIndex(l => l.guid == oldGuid);
                if (index < 0) return Refused("图层[" + oldGuid + "]不存在");
                List<MobileMapLayer> to = LayersOf(map, baseflag);
                if (to.Any(l => l.name == name && l.guid != oldGuid)) return Refused("图层[" + name + "]已经存在");
                from.RemoveAt(index);
                var layer = new MobileMapLayer
                {
                    guid = string.IsNullOrEmpty(guid) ? oldGuid : guid, name = name, label = label, group = group, type = type, visible = visible, config = config, alpha = alpha,
                    useProxy = useProxy, proxyUrl = proxyUrl, url = url, imageformat = imageformat, version = version, wkid = wkid, visiblelayers = visiblelayers,
                    tilematrixsetid = tilematrixsetid, layerid = layerid, servicemode = servicemode
                };
                to.Insert(to == from ? index : to.Count, layer);
                return null;
            });
        }

        /// <summary>
        /// A layer added to the solution's base maps (baseflag true) or other layers, under a new
        /// guid; a name the list already has is refused.
        /// </summary>
        public Message M_AddMapConfig(string solutionName, string baseflag, string url, string name, string label, string group, string type, string visible, string config, string alpha, string useProxy, string proxyUrl, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode)
        {
            return SolutionJob(solutionName, map =>
            {
                if (string.IsNullOrWhiteSpace(name)) return Refused("图层名称不能为空");
                List<MobileMapLayer> list = LayersOf(map, baseflag);
                if (list.Any(l => l.name == name)) return Refused("图层[" + name + "]已经存在");
                list.Add(new MobileMapLayer
                {
                    guid = Guid.NewGuid().ToString(), name = name, label = label, group = group, type = type, visible = visible, config = config, alpha = alpha,
                    useProxy = useProxy, proxyUrl = proxyUrl, url = url, imageformat = imageformat, version = version, wkid = wkid, visiblelayers = visiblelayers,
                    tilematrixsetid = tilematrixsetid, layerid = layerid, servicemode = servicemode
                });
                return null;
            });
        }

        public Message M_DeleteMapConfig(string solutionName, string baseflag, string name)
        {
            return SolutionJob(solutionName, map => LayersOf(map, baseflag).RemoveAll(l => l.name == name) == 0 ? Refused("图层[" + name + "]不存在") : null);
        }

        /// <summary>
        /// The base maps (basemap true) or other layers put in the order of multiselect (their
        /// guids, comma-separated); those it does not name keep their order after them.
        /// </summary>
        public Message M_ChangeLayerOrder(string name, string multiselect, string basemap)
        {
            return SolutionJob(name, map =>
            {
                List<MobileMapLayer> list = LayersOf(map, basemap);
                var order = (multiselect ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (order.Any(g => !list.Any(l => l.guid == g))) return Refused("图层列表中有不存在的图层");
                var sorted = order.Select(g => list.First(l => l.guid == g)).Concat(list.Where(l => !order.Contains(l.guid))).ToList();
                list.Clear();
                list.AddRange(sorted);
                return null;
            });
        }

        public Message M_GetLayerOrder(string name, string basemap)
        {
            return Answer(() =>
            {
                DataRow row = SolutionRow(name);
                if (row == null) return Refused("方案[" + name + "]不存在");
                var result = new MobileGetLayerOrderResult { success = true };
                result.root.AddRange(LayersOf(SolutionConfig(row), basemap).Select(l => new MobileGetLayerOrderItem { guid = l.guid, name = l.name, label = l.label }));
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        #endregion

        #region 七参数

        /// <summary>
        /// The solution's own transform parameters (CIV_MAP_MOBILE.TransParamConfig).
        /// </summary>
        public Message M_SetMobileSevenParamsConfig(string solutionName, MobileTransParams transParam)
        {
            return Answer(() =>
            {
                if (SolutionRow(solutionName) == null) return Refused("方案[" + solutionName + "]不存在");
                if (transParam == null) return Refused("转换参数不能为空");
                DbOper.MobileEditTransParamConfig(JsonConvert.SerializeObject(transParam), solutionName);
                return Done();
            });
        }

        /// <summary>
        /// The solution's transform parameters, or the handheld's when it has none of its own.
        /// </summary>
        public Message M_GetMobileSevenParamsConfig(string solutionName)
        {
            return Answer(() =>
            {
                DataRow row = SolutionRow(solutionName);
                if (row == null) return Refused("方案[" + solutionName + "]不存在");
                string own = Text(row, "TransParamConfig");
                object root = string.IsNullOrWhiteSpace(own) ? MobileSevenParamsTask.LoadTransParams() : JsonConvert.DeserializeObject<MobileTransParams>(own);
                return new MobileSevenParamsResult { success = true, root = root };
            });
        }

        /// <summary>
        /// The handheld's transform parameters (their defaults while none are set).
        /// </summary>
        public Message M_GetSevenParams()
        {
            return Answer(() => new MobileSevenParamsResult { success = true, root = MobileSevenParamsTask.LoadTransParams() });
        }

        /// <summary>
        /// The parameters of one transform type: 1 four, 2 six, 3 seven (with two), 4 seven (with
        /// four), 5 two parameters.
        /// </summary>
        public Message M_GetSevenParamsByTransType(string transType)
        {
            return Answer(() =>
            {
                MobileTransParams all = MobileSevenParamsTask.LoadTransParams();
                object param;
                switch (transType)
                {
                    case "1": param = all.four_param; break;
                    case "2": param = all.six_param; break;
                    case "3": param = all.seven_two; break;
                    case "4": param = all.seven_four; break;
                    case "5": param = all.two_param; break;
                    default: return Refused("不支持的转换类型：" + transType);
                }
                return new MobileSevenParamsResult { success = true, root = param };
            });
        }

        /// <summary>
        /// The handheld's transform parameters (a MobileTransParams as JSON) kept as the children
        /// of 手持七参数配置, in the forms BizCommon reads; the handheld's trans_params.json is made
        /// again.
        /// </summary>
        public Message M_SetSevenParams(Stream requestStream)
        {
            return Answer(() =>
            {
                string text;
                using (var reader = new StreamReader(requestStream, Encoding.UTF8)) text = reader.ReadToEnd();
                MobileTransParams p;
                try
                {
                    p = JsonConvert.DeserializeObject<MobileTransParams>(text);
                }
                catch (JsonException ex)
                {
                    return Refused("转换参数格式不正确：" + ex.Message);
                }
                if (p == null) return Refused("转换参数不能为空");
                object node = DbOper.MobileExecuteScalar("select NODEID from SYSDATADICTIONARY where NODENAME = @name", new[] { new SqlParameter("@name", MobileTransNode) });
                string nodeID = node == null ? DbOper.DataDictionaryAdd("-1", MobileTransNode, "隐藏").ToString() : node.ToString();
                var values = new Dictionary<string, string>
                {
                    { "ellipseType", p.ellipseType.ToString() }, { "middleLine", p.middleLine.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { "transType", p.transType.ToString() }, { "rev", p.rev.ToString() },
                    { "four_param", p.four_param.ToString() }, { "six_param", p.six_param.ToString() }, { "seven_two", p.seven_two.ToString() },
                    { "seven_four", p.seven_four.ToString() }, { "two_param", p.two_param.ToString() }, { "seven_two_rev", p.seven_two_rev.ToString() },
                    { "altitudeCorrect", p.height_param.h_correct.ToString(System.Globalization.CultureInfo.InvariantCulture) }, { "altitudeFitting", p.height_param.h_fitting_params ?? "" }
                };
                DataTable children = DbOper.DataDictionaryGetList(nodeID);
                foreach (var value in values)
                {
                    DataRow child = children.Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(Text(r, "NODENAME"), value.Key, StringComparison.OrdinalIgnoreCase));
                    if (child == null) DbOper.DataDictionaryAdd(nodeID, value.Key, value.Value);
                    else DbOper.DataDictionaryEdit(Text(child, "NODEID"), value.Key, value.Value);
                }
                DBCompatibleJSON.BuildAsync(Target.TransPara);
                return Done();
            });
        }

        /// <summary>
        /// The handheld's transform parameters as a JSON file.
        /// </summary>
        public Stream M_GetSevenParamsExport()
        {
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MobileSevenParamsTask.LoadTransParams(), Formatting.Indented));
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = "application/octet-stream";
            response.Headers["Content-Disposition"] = "attachment; filename=trans_params.json";
            return new MemoryStream(data);
        }

        #endregion

        #region 预览

        /// <summary>
        /// The handheld's home page: its title bar and a page (mainPage, from 1) of the main menus
        /// in a grid of three by four.
        /// </summary>
        public Stream M_GetPreview(string theme, string update, int mainPage, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue)
        {
            return Preview(theme, "MainMenus", Math.Max(mainPage, 1), 12, mobileTitle, update, newcheckmenu, roleID, width, height, subSystemValue);
        }

        /// <summary>
        /// The map page's tool bar: the map tool menus in one row at its foot.
        /// </summary>
        public Stream M_GetToolBarPreview(string theme, string update, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue)
        {
            return Preview(theme, "MapToolBars", 1, 5, mobileTitle, update, newcheckmenu, roleID, width, height, subSystemValue);
        }

        /// <summary>
        /// The map page's folded "more" menu, a page (morePage, from 1) of its menus.
        /// </summary>
        public Stream M_GetMoreBarPreview(string theme, int morePage, string update, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue)
        {
            return Preview(theme, "MapMoreMenus", Math.Max(morePage, 1), 8, mobileTitle, update, newcheckmenu, roleID, width, height, subSystemValue);
        }

        /// <summary>
        /// A PNG of one of the handheld's screens: the menus under the group (a top menu of the
        /// subsystem, as M_ResetMenu makes them) that the role has, or, when update is true, those
        /// newcheckmenu names (menu IDs, comma-separated); their icons from the handheld's
        /// drawable folder, the colours by the theme (dark or the normal one).
        /// </summary>
        private static Stream Preview(string theme, string group, int page, int perPage, string title, string update, string checkedMenus, string roleID, string width, string height, string subSystemValue)
        {
            int w, h;
            if (!int.TryParse(width, out w) || w < 100 || w > 2000) w = 360;
            if (!int.TryParse(height, out h) || h < 100 || h > 4000) h = 640;
            DataTable menus = MobileMenus(Subsystem(subSystemValue));
            DataRow groupRow = menus.Rows.Cast<DataRow>().FirstOrDefault(r => Text(r, "PARENTID") == "0" && Text(r, "NODENAME") == group);
            var chosen = string.Equals(update, "true", StringComparison.OrdinalIgnoreCase)
                ? new HashSet<string>((checkedMenus ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                : new HashSet<string>(DbOper.MobileGetMenuByRole(roleID ?? "").Rows.Cast<DataRow>().Select(r => Text(r, "NODEID")));
            var items = groupRow == null ? new List<DataRow>() : menus.Rows.Cast<DataRow>()
                .Where(r => Text(r, "PARENTID") == Text(groupRow, "NODEID") && chosen.Contains(Text(r, "NODEID"))).Skip((page - 1) * perPage).Take(perPage).ToList();

            bool dark = string.Equals(theme, "dark", StringComparison.OrdinalIgnoreCase);
            using (var bitmap = new Bitmap(w, h))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 11, GraphicsUnit.Pixel))
            using (var titleFont = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var back = new SolidBrush(dark ? Color.FromArgb(34, 34, 34) : Color.White))
            using (var bar = new SolidBrush(dark ? Color.Black : Color.FromArgb(33, 150, 243)))
            using (var ink = new SolidBrush(dark ? Color.White : Color.Black))
            {
                g.FillRectangle(back, 0, 0, w, h);
                int barHeight = h / 12;
                g.FillRectangle(bar, 0, 0, w, barHeight);
                g.DrawString(string.IsNullOrEmpty(title) ? MobileRoleTask.LoadMobileMenu(MobileSystem).Title ?? "" : title, titleFont, Brushes.White, 8, (barHeight - 16) / 2);
                int columns = group == "MapToolBars" ? perPage : group == "MapMoreMenus" ? 4 : 3;
                int cell = w / columns;
                int top = group == "MapToolBars" ? h - cell : barHeight + 8;
                for (int i = 0; i < items.Count; i++)
                {
                    int x = (i % columns) * cell, y = top + (i / columns) * cell;
                    string icon = MobileConfigPath.drawableDir + Text(items[i], "DEFAULTIMGURL");
                    if (Text(items[i], "DEFAULTIMGURL") != "" && File.Exists(icon))
                    {
                        using (var image = Image.FromFile(icon)) g.DrawImage(image, x + cell / 4, y + 4, cell / 2, cell / 2);
                    }
                    else
                    {
                        g.FillEllipse(bar, x + cell / 4, y + 4, cell / 2, cell / 2);
                    }
                    var label = new RectangleF(x, y + cell / 2 + 8, cell, cell / 2 - 8);
                    g.DrawString(Text(items[i], "NODENAME"), font, ink, label, new StringFormat { Alignment = StringAlignment.Center });
                }
                var png = new MemoryStream();
                bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                return png;
            }
        }

        #endregion
    }
}
