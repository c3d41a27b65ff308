/*
 * Serves the WebGIS sub-system administration calls: roles and layer roles, the menu tree, base
 * and operational maps, raw configuration files, the program's images and widgets, and the frame
 * and login settings. A sub-system's config.xml is read through WebGISRead, or changed through
 * WebGISJob, which saves it only when the job did not refuse. Menus are XML elements numbered by
 * their ID attribute, while their grants to roles live in the database through DbOper under the
 * same IDs, so adding, moving and deleting menus has to keep both in step. Files of the program
 * folder are resolved through WebGISProgram and checked to stay inside it. Single settings are
 * written by SetText, which loads a file, replaces one element's text and saves it.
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
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.OMS
{
    /// <summary>
    /// The WebGIS sub-systems (W_). A sub-system (subSystemValue) is configured by its config.xml in
    /// the solution's configuration centre (ConfCenter/solution/subSystemValue/config.xml, the file
    /// the configuration centre serves its client): the title, logo and images of its frame, its
    /// map, its menus (widget groups and widgets in widgetcontainer; a widget group or widget of
    /// parent -1 stands in widgetcontainer itself) and its UI resources (the widgets of the frame,
    /// parent -2, directly in configuration), each numbered by its ID attribute. Its program
    /// (folder, beside the service) holds the icons (assets/images), the widgets (widgets/) and its
    /// login page's settings (appconfigs/configlogin.xml). Roles are FLOW_GROUPS of type 2 whose
    /// VISIBLE is the sub-system, granted menus by their IDs (CIVROLEMENU); layer roles
    /// (LayerRole_Info) grant the layers of a map service; the work is DbOper's.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Parent IDs for the two levels that are not widget groups: WebGISParentID reports them
        /// and WebGISParent turns them back into elements.
        /// </summary>
        private const string WebGISContainer = "-1";
        private const string WebGISUI = "-2";

        private static string WebGISConfigFile(string subSystemValue)
        {
            return SubSystemFile(subSystemValue, "config.xml");
        }

        /// <summary>
        /// A file of the sub-system's configuration folder, its name checked to stay in it.
        /// </summary>
        private static string SubSystemFile(string subSystemValue, string fileName)
        {
            // Both paths come from SolutionFile. A name whose path does not lie under the folder
            // plus a separator is refused, so a name that resolves outside the folder, or to the
            // folder itself, never reaches a read or a write.
            string folder = SolutionFile(subSystemValue), file = SolutionFile(subSystemValue, fileName);
            if (!file.StartsWith(folder + Path.DirectorySeparatorChar))
                throw new Exception("文件名不可用：" + fileName);
            return file;
        }

        /// <summary>
        /// The sub-system's program folder beside the service.
        /// </summary>
        private static string WebGISProgram(string folder)
        {
            // Backslashes become slashes before GetFullPath, so both separators resolve the same
            // way. For example, a folder of "..\x" resolves outside root, fails the StartsWith
            // test and throws.
            string root = Path.GetFullPath(OMSPath.pathRoot.Replace('\\', '/'));
            string app = Path.GetFullPath(Path.Combine(root, (folder ?? "").Replace('\\', '/')));
            // A blank folder is refused outright rather than resolving to the root itself.
            if (string.IsNullOrWhiteSpace(folder) || !app.StartsWith(root) || !Directory.Exists(app))
                throw new Exception("子系统程序目录不存在：" + folder);
            return app;
        }

        private static IEnumerable<XmlElement> WebGISMenus(XmlDocument doc)
        {
            // The union yields widget groups and widgets at any depth inside widgetcontainer, plus
            // widgets placed directly under the root (the UI resources), all in document order.
            // Widget groups directly under the root are not included.
            return doc.SelectNodes("/configuration/widgetcontainer//widgetgroup | /configuration/widgetcontainer//widget | /configuration/widget").Cast<XmlElement>();
        }

        private static XmlElement WebGISMenu(XmlDocument doc, string menuID, string kind)
        {
            // Both the ID and the element name must match, so a widget and a widget group that
            // share a number are told apart. The first match in document order wins.
            return WebGISMenus(doc).FirstOrDefault(e => e.GetAttribute("ID") == menuID && e.Name == kind);
        }

        private static string WebGISParentID(XmlElement e)
        {
            var parent = (XmlElement)e.ParentNode;
            // A parent that is neither a widget group nor widgetcontainer can only be the root
            // here, since WebGISMenus yields nothing else. Its children are therefore reported as
            // "-2".
            return parent.Name == "widgetgroup" ? parent.GetAttribute("ID") : parent.Name == "widgetcontainer" ? WebGISContainer : WebGISUI;
        }

        private static XmlElement WebGISParent(XmlDocument doc, string parentID, bool group)
        {
            // A group flag of true keeps widget groups off the UI level: with "-2" and group, the
            // lookup falls through to a widget group whose ID is "-2", which normally does not
            // exist, so the result is null and callers refuse.
            if (parentID == WebGISContainer)
                return Child(doc.DocumentElement, "widgetcontainer");
            if (parentID == WebGISUI && !group)
                return doc.DocumentElement;
            return WebGISMenu(doc, parentID, "widgetgroup");
        }

        private static int WebGISNextID(XmlDocument doc)
        {
            // The next ID is the largest numeric ID plus one; non-numeric IDs are ignored, and a
            // config with no menus gives 1. For example, IDs 3, 7 and "x" give 8. After the menu
            // holding the highest ID is deleted, that number can be handed out again.
            int id, max = 0;
            foreach (var e in WebGISMenus(doc))
                if (int.TryParse(e.GetAttribute("ID"), out id) && id > max) max = id;
            return max + 1;
        }

        private static object WebGISMenuValues(XmlElement e)
        {
            // XmlElement.GetAttribute returns "" for a missing attribute, so every field is a
            // string and never null.
            return new
            {
                menuID = e.GetAttribute("ID"),
                parentID = WebGISParentID(e),
                label = e.GetAttribute("label"),
                icon = e.GetAttribute("icon"),
                url = e.GetAttribute("url"),
                config = e.GetAttribute("config"),
                preload = e.GetAttribute("preload"),
                left = e.GetAttribute("left"),
                top = e.GetAttribute("top"),
                right = e.GetAttribute("right"),
                bottom = e.GetAttribute("bottom")
            };
        }

        /// <summary>
        /// The sub-system's config.xml changed by the job, which answers a refusal or its result.
        /// </summary>
        private static Message WebGISJob(string subSystemValue, Func<XmlDocument, object> job)
        {
            // The document is loaded, changed and saved within one call. Every call rereads the
            // file, so no parsed copy is kept between requests.
            return Run(() =>
            {
                string file = WebGISConfigFile(subSystemValue);
                XmlDocument doc = LoadXml(file);
                object result = job(doc);
                var answer = result as BaseResult;
                // A refusal leaves the file as it was, even if the job had already changed the
                // document in memory. Results that are not a BaseResult (anonymous objects, lists)
                // count as success and are saved.
                if (answer == null || answer.success)
                    SaveXml(doc, file);
                // A job that returns null still answers with Ok().
                return result ?? Ok();
            });
        }

        private static Message WebGISRead(string subSystemValue, Func<XmlDocument, object> job)
        {
            // Read-only counterpart of WebGISJob: the document is never saved.
            return Run(() => job(LoadXml(WebGISConfigFile(subSystemValue))));
        }

        #region 模块树

        /// <summary>
        /// The sub-system's module tree: its roles, layer roles, menus and UI resources; the node
        /// select is expanded with its parents.
        /// </summary>
        public Message W_GetWebGISModuleTree(string userMode, string select, string subSystemValue, string subSystemName)
        {
            return WebGISRead(subSystemValue, doc =>
            {
                var roles = Node("roleManage", "角色管理", "role");
                // Role nodes use the raw role ID as their id, while menu nodes carry a "menu-"
                // prefix and layer roles a "layerRole-" prefix, so the ids in the one tree do not
                // collide.
                foreach (DataRow r in DbOper.WebGISGetRoleList(subSystemValue).Rows)
                {
                    if (SpecialRole.IsSpecialRole(Cell(r, "名称"))) continue;
                    var role = Node(Cell(r, "机构ID"), Cell(r, "名称"), "roleItem");
                    role.roleID = role.id;
                    role.description = Cell(r, "描述");
                    roles.children.Add(role);
                }
                var layerRoles = Node("layerRoleManage", "图层权限管理", "layerRole");
                // A layer role belongs to this sub-system when its visible value is exactly
                // subSystemValue or starts with subSystemValue plus "_". For example, "city"
                // matches "city" and "city_pipe", but not "city2".
                foreach (DataRow r in DbOper.GetAllLayerRoleList().Rows.Cast<DataRow>().Where(r => Cell(r, "visible") == subSystemValue || Cell(r, "visible").StartsWith(subSystemValue + "_")))
                {
                    var role = Node("layerRole-" + Cell(r, "LayerRoleID"), Cell(r, "LayerRoleName"), "layerRoleItem");
                    role.roleID = Cell(r, "LayerRoleID");
                    role.visible = Cell(r, "visible");
                    role.description = Cell(r, "description");
                    layerRoles.children.Add(role);
                }
                var menus = Node("menuManage", "菜单管理", "menu");
                // Only widgetcontainer's contents go under the menu node; widgets directly under
                // the root go under the UI node below.
                menus.children.AddRange(WebGISMenuNodes(Child(doc.DocumentElement, "widgetcontainer")));
                var ui = Node("uiManage", "UI资源管理", "ui");
                ui.children.AddRange(doc.DocumentElement.SelectNodes("widget").Cast<XmlElement>().Select(WebGISMenuNode));
                var tree = new List<MobileModuleTreeItem> { roles, layerRoles, menus, ui };
                // The select node and its parents are expanded before leaf flags are set. The leaf
                // flag is computed over every node of the finished tree, so an empty group such as
                // a role list with no roles also counts as a leaf.
                Expand(tree, select);
                foreach (var node in Flatten(tree)) node.leaf = node.children.Count == 0;
                return tree;
            });
        }

        private static MobileModuleTreeItem WebGISMenuNode(XmlElement e)
        {
            // The node type is chosen by element and place: a widget group gives menuGroupItem, a
            // widget directly under the root gives uiItem, and any other widget gives menuItem.
            var node = Node("menu-" + e.GetAttribute("ID"), e.GetAttribute("label"), e.Name == "widgetgroup" ? "menuGroupItem" : e.ParentNode.Name == "configuration" ? "uiItem" : "menuItem");
            node.menuID = e.GetAttribute("ID");
            node.iconCls = e.GetAttribute("icon");
            node.file = e.GetAttribute("url");
            // Everything can be dragged, but only widget groups accept drops, which matches
            // WebGISParent only resolving groups (and the two fixed levels) as targets.
            node.allowDrag = node.draggable = true;
            node.allowDrop = node.isTarget = e.Name == "widgetgroup";
            node.children.AddRange(WebGISMenuNodes(e));
            return node;
        }

        private static IEnumerable<MobileModuleTreeItem> WebGISMenuNodes(XmlElement parent)
        {
            // Child elements of other names are skipped. ToList fixes the list before the
            // recursive caller adds it to its children.
            return parent.ChildNodes.OfType<XmlElement>().Where(c => c.Name == "widgetgroup" || c.Name == "widget").Select(WebGISMenuNode).ToList();
        }

        #endregion

        #region 角色

        private static DataRow WebGISRole(string roleID)
        {
            DataRow role = Group(roleID);
            // Only groups of type "2" count as WebGIS roles. Any other group ID is treated as
            // missing, so the edit, delete and grant calls cannot touch groups of another kind.
            return role == null || Cell(role, "类型") != "2" ? null : role;
        }

        /// <summary>
        /// The sub-system's roles (and those of all sub-systems), without the site and map roles.
        /// </summary>
        public Message W_GetRoleListPlain(string subSystemValue)
        {
            return Run(() => new
            {
                success = true,
                message = "",
                list = DbOper.WebGISGetRoleList(subSystemValue).Rows.Cast<DataRow>().Where(r => !SpecialRole.IsSpecialRole(Cell(r, "名称")))
                    .Select(r => new { roleID = Cell(r, "机构ID"), roleName = Cell(r, "名称"), description = Cell(r, "描述"), visible = Cell(r, "visible") })
            });
        }

        public Message W_AddRole(string roleName, string description, string subSystemValue)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(roleName))
                    return Refuse("角色名称不能为空");
                // A special role's name is refused as well as one already used in the sub-system;
                // a null exceptID excludes no role from the duplicate check.
                if (SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, subSystemValue, null))
                    return Refuse("角色名称已存在或不可用");
                // The new role's ID is returned in roleID.
                return new CSAddRoleResult { success = true, roleID = DbOper.WebGISAddRole(roleName, description ?? "", subSystemValue) };
            });
        }

        public Message W_EditRole(string roleID, string roleName, string description)
        {
            return Run(() =>
            {
                DataRow role = WebGISRole(roleID);
                if (role == null)
                    return Refuse("角色不存在");
                // Name uniqueness is checked within the role's own sub-system (its visible value),
                // leaving the role itself out, so saving a role under its unchanged name passes.
                if (string.IsNullOrWhiteSpace(roleName) || SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, Cell(role, "visible"), roleID))
                    return Refuse("角色名称已存在或不可用");
                DbOper.WebGISEditRole(roleID, roleName, description ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes a role with its users' links and its menus.
        /// </summary>
        public Message W_DeleteRole(string roleID)
        {
            return Run(() =>
            {
                // The type check runs first, so a group of another type is refused rather than
                // deleted.
                if (WebGISRole(roleID) == null)
                    return Refuse("角色不存在");
                DbOper.WebGISDeleteRole(roleID);
                return Ok();
            });
        }

        /// <summary>
        /// The sub-system's menus as a tree (widget groups and widgets), those the role has checked.
        /// </summary>
        public Message W_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName)
        {
            return WebGISRead(subSystemValue, doc =>
            {
                if (WebGISRole(roleID) == null)
                    return Refuse("角色不存在");
                // Grants are matched by menu ID only; the tree is built from the live config, so a
                // grant whose ID no longer exists in the XML is simply never shown.
                var granted = new HashSet<string>(DbOper.WebGISGetMenuByRole(roleID).Rows.Cast<DataRow>().Select(r => Cell(r, "菜单ID")));
                var result = new MobileGetMenuByRoleResult { success = true };
                // Only menus under widgetcontainer are offered; UI resources directly under the
                // root are not part of role grants here.
                result.root.AddRange(WebGISRoleMenus(Child(doc.DocumentElement, "widgetcontainer"), granted));
                return result;
            });
        }

        private static IEnumerable<MobileGetMenuByRoleItem> WebGISRoleMenus(XmlElement parent, HashSet<string> granted)
        {
            return parent.ChildNodes.OfType<XmlElement>().Where(c => c.Name == "widgetgroup" || c.Name == "widget").Select(e =>
            {
                // Each node is checked when the role holds its ID, whether it is a group or a
                // widget, and children are built recursively with the same granted set.
                var item = new MobileGetMenuByRoleItem { id = e.GetAttribute("ID"), text = e.GetAttribute("label"), name = e.GetAttribute("url"), type = e.Name == "widgetgroup" ? "group" : "menu", @checked = granted.Contains(e.GetAttribute("ID")) };
                item.children.AddRange(WebGISRoleMenus(e, granted));
                return item;
            }).ToList();
        }

        /// <summary>
        /// Grants a role exactly the menus {roleID, menuNameList: menu IDs joined by commas}.
        /// </summary>
        public Message W_SetMenuToRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (WebGISRole(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                // Every entry of the list must parse as an integer before anything is written, so
                // a bad list changes no grants.
                if (IdList(Field(f, "menuNameList")).Any(id => !int.TryParse(id, out _)))
                    return Refuse("菜单ID应为整数");
                // A missing list is sent as "", so the role is left with no menus.
                DbOper.WebGISSetMenuToRole(Field(f, "roleID"), Field(f, "menuNameList") ?? "");
                return Ok();
            });
        }

        public Message W_GetUserByRole(string roleID)
        {
            return Run(() => Users(DbOper.WebGISGetUserByRole(roleID)));
        }

        /// <summary>
        /// The role gets exactly the users {roleID, userList}.
        /// </summary>
        public Message W_ChooseUserToRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (WebGISRole(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                // A missing user list is passed as "", leaving the role with no users.
                DbOper.WebGISChooseUserToRole(Field(f, "userList") ?? "", Field(f, "roleID"));
                return Ok();
            });
        }

        #endregion

        #region 图层角色

        private static DataRow WebGISLayerRole(string roleID)
        {
            // The whole layer role table is read and scanned in memory on each lookup.
            return DbOper.GetAllLayerRoleList().Rows.Cast<DataRow>().FirstOrDefault(r => Cell(r, "LayerRoleID") == roleID);
        }

        private static bool LayerRoleNameTaken(string name, string visible, string exceptID)
        {
            // Names are unique per visible value (sub-system and map service), not globally. With
            // a null exceptID, no row is excluded.
            return DbOper.GetAllLayerRoleList().Rows.Cast<DataRow>().Any(r => Cell(r, "LayerRoleName") == name && Cell(r, "visible") == visible && Cell(r, "LayerRoleID") != exceptID);
        }

        /// <summary>
        /// A layer role of the sub-system's map (subSystemValue: the sub-system, _ and the map service).
        /// </summary>
        public Message W_AddLayerRole(string roleName, string description, string subSystemValue)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(roleName))
                    return Refuse("角色名称不能为空");
                // Unlike W_AddRole, layer role names are not checked against the special role
                // names.
                if (LayerRoleNameTaken(roleName, subSystemValue, null))
                    return Refuse("角色名称已存在");
                return new CSAddRoleResult { success = true, roleID = DbOper.WebGISAddLayerRole(roleName, description ?? "", subSystemValue) };
            });
        }

        public Message W_EditLayerRole(string roleID, string roleName, string description)
        {
            return Run(() =>
            {
                DataRow role = WebGISLayerRole(roleID);
                if (role == null)
                    return Refuse("角色不存在");
                // The check is scoped to the role's own visible value and leaves out the role
                // itself.
                if (string.IsNullOrWhiteSpace(roleName) || LayerRoleNameTaken(roleName, Cell(role, "visible"), roleID))
                    return Refuse("角色名称已存在或为空");
                DbOper.WebGISEditLayerRole(roleID, roleName, description ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes a layer role with its users and layers.
        /// </summary>
        public Message W_DeleteLayerRole(string roleID)
        {
            return Run(() =>
            {
                if (WebGISLayerRole(roleID) == null)
                    return Refuse("角色不存在");
                DbOper.WebGISDeleteLayerRole(roleID);
                return Ok();
            });
        }

        /// <summary>
        /// The layers of the map service that subSystemValue names after its first _, as a tree
        /// under the service, those the role holds checked; a map whose layers repeat a name is
        /// refused.
        /// </summary>
        public Message W_GetLayerByLayerRole(string roleID, string subSystemValue, string subSystemName)
        {
            return Run(() =>
            {
                if (WebGISLayerRole(roleID) == null)
                    return Refuse("角色不存在");
                // subSystemValue is the sub-system, "_" and the map service. The name is taken
                // from after the first "_" up to the next one. For example, "city_pipe_2" gives
                // "pipe", and "city" with no "_" is refused.
                int cut = (subSystemValue ?? "").IndexOf('_');
                if (cut < 0)
                    return Refuse("请选择地图服务");
                string mapServerName = subSystemValue.Substring(cut + 1).Split('_')[0];
                MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // Grants are stored and matched by layer name, so a service with two layers of one
                // name could not be shown or set unambiguously, and it is refused with the first
                // repeated name.
                string repeated = mapService.layers.GroupBy(l => l.name).Where(g => g.Count() > 1).Select(g => g.Key).FirstOrDefault();
                if (repeated != null)
                    return Refuse(string.Format("地图服务 {0} 中有重复名称的图层：{1}，请调整", mapServerName, repeated));
                // Only this role's rows for this map service decide which layers are checked.
                DataRow[] selectedRows = DbOper.WebGISGetLayerByLayerRole(roleID).Rows.Cast<DataRow>().Where(r => Cell(r, "MapServerName") == mapServerName).ToArray();
                var service = new WebGISGetLayerByLayerRoleItem { id = mapServerName + "|group|" + mapServerName, text = mapServerName, type = "group" };
                // Every layer listed as some layer's sub-layer is left out of the top level, so
                // only root layers hang directly under the service node and the rest appear
                // through recursion.
                var children = new HashSet<int>(mapService.layers.Where(l => l.subLayerIds != null).SelectMany(l => l.subLayerIds));
                foreach (var layer in mapService.layers.Where(l => !children.Contains(l.id)))
                    service.children.Add(GetLayerByLayerRole(mapServerName, mapService, layer, selectedRows));
                // The service node is checked only when it has children and all of them are
                // checked; an empty service stays unchecked.
                service.isChecked = service.children.Count > 0 && service.children.All(c => c.isChecked);
                var result = new WebGISGetLayerByLayerRoleResult { success = true };
                result.root.Add(service);
                return result;
            });
        }

        /// <summary>
        /// A layer of the map service as a node of the layer role's tree: a group layer with its
        /// sub-layers, checked when the role holds the layer (by map service and layer name).
        /// </summary>
        public WebGISGetLayerByLayerRoleItem GetLayerByLayerRole(string mapServerName, MapServiceInfo mapService, LayerInfo layer, DataRow[] selectedRows)
        {
            // A layer counts as a group only with a non-empty sub-layer list; a null or empty list
            // gives a plain layer.
            bool group = layer.subLayerIds != null && layer.subLayerIds.Count > 0;
            var item = new WebGISGetLayerByLayerRoleItem
            {
                id = mapServerName + (group ? "|group|" : "|layer|") + layer.name,
                text = layer.name,
                type = group ? "group" : "layer",
                isChecked = selectedRows.Any(r => Cell(r, "LayerName") == layer.name)
            };
            if (group)
            {
                foreach (int id in layer.subLayerIds)
                {
                    // Sub-layer IDs with no matching layer in the service are skipped.
                    LayerInfo sub = mapService.layers.FirstOrDefault(l => l.id == id);
                    if (sub != null)
                        item.children.Add(GetLayerByLayerRole(mapServerName, mapService, sub, selectedRows));
                }
            }
            return item;
        }

        /// <summary>
        /// The role holds exactly the layers {roleID, mapServerName, layerNameList: layer names
        /// joined by commas} of the map service.
        /// </summary>
        public Message W_SetLayerToLayerRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                string roleID = Field(f, "roleID"), mapServerName = Field(f, "mapServerName");
                if (WebGISLayerRole(roleID) == null)
                    return Refuse("角色不存在");
                MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName ?? "");
                // Every requested name must exist in the service before anything is written. The
                // first unknown name is reported and the role's layers stay as they were.
                string unknown = IdList(Field(f, "layerNameList")).FirstOrDefault(n => mapService.layers.All(l => l.name != n));
                if (unknown != null)
                    return Refuse("图层不存在：" + unknown);
                // The role's existing layers of this one service are removed first, so the list
                // then written becomes exactly what it holds there; its layers of other services
                // are untouched. The values go in as SQL parameters.
                DbOper.ExecuteNonQuery("delete from LayerRole_Role_Layer where LayerRoleID = @roleID and MapServerName = @mapServerName",
                    new[] { new System.Data.SqlClient.SqlParameter("@roleID", roleID), new System.Data.SqlClient.SqlParameter("@mapServerName", mapServerName) });
                // A missing list is passed as "", leaving the role with no layers of this service.
                DbOper.WebGISSetLayerToLayerRole(roleID, mapServerName, Field(f, "layerNameList") ?? "");
                return Ok();
            });
        }

        public Message W_GetUserByLayerRole(string roleID)
        {
            return Run(() => Users(DbOper.WebGISGetUserByLayerRole(roleID)));
        }

        /// <summary>
        /// The layer role gets exactly the users {roleID, userList}.
        /// </summary>
        public Message W_ChooseUserToLayerRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (WebGISLayerRole(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                DbOper.WebGISChooseUserToLayerRole(Field(f, "userList") ?? "", Field(f, "roleID"));
                return Ok();
            });
        }

        #endregion

        #region 底图与专题图

        public Message W_GetBaseMapConfig(string token, string subSystemValue)
        {
            // Base maps and operational layers share the same helpers and differ only in the
            // BaseMaps or OperationalLayers selector they pass.
            return WebGISRead(subSystemValue, doc => new { success = true, message = "", root = MapLayers(doc, BaseMaps) });
        }

        public Message W_GetTileList(string token)
        {
            // The true argument selects tile services; W_GetVectorList passes false.
            return Run(() => MapServices(true));
        }

        /// <summary>
        /// Adds a base map (oldLabel empty) or changes the one labelled oldLabel.
        /// </summary>
        public Message W_SetBaseMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token, string subSystemValue)
        {
            // Map changes go through MapJob with the config path rather than WebGISJob; the
            // layer's attributes are gathered by MapLayerValues.
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapSetLayer(doc, BaseMaps, oldLabel, MapLayerValues(label, servicename, type, visible, alpha, url, proxyurl, icon))));
        }

        public Message W_DeleteBaseMapLayer(string label, string token, string subSystemValue)
        {
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapDeleteLayer(doc, BaseMaps, label)));
        }

        /// <summary>
        /// The base maps in their order (label and service).
        /// </summary>
        public Message W_GetBaseMapLayer(string token, string subSystemValue)
        {
            // Each layer is looked up by attribute name; a layer without servicename gets "" as
            // its value.
            return WebGISRead(subSystemValue, doc => new { success = true, message = "", root = MapLayers(doc, BaseMaps).Select(l => new { text = l["label"], value = l.ContainsKey("servicename") ? l["servicename"] : "" }) });
        }

        public Message W_ChangeBaseMapLayerOrder(string multiselect, string token, string subSystemValue)
        {
            // multiselect carries the new order, applied by MapOrderLayers.
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapOrderLayers(doc, BaseMaps, multiselect)));
        }

        public Message W_GetOperationalMapConfig(string token, string subSystemValue)
        {
            return WebGISRead(subSystemValue, doc => new { success = true, message = "", root = MapLayers(doc, OperationalLayers) });
        }

        public Message W_GetVectorList(string token)
        {
            return Run(() => MapServices(false));
        }

        public Message W_SetOperationalMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token, string subSystemValue)
        {
            // Same flow as W_SetBaseMapConfig, on the operational layers.
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapSetLayer(doc, OperationalLayers, oldLabel, MapLayerValues(label, servicename, type, visible, alpha, url, proxyurl, icon))));
        }

        public Message W_DeleteOperationalMapLayer(string label, string token, string subSystemValue)
        {
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapDeleteLayer(doc, OperationalLayers, label)));
        }

        public Message W_GetOperationalMapLayer(string token, string subSystemValue)
        {
            return WebGISRead(subSystemValue, doc => new { success = true, message = "", root = MapLayers(doc, OperationalLayers).Select(l => new { text = l["label"], value = l.ContainsKey("servicename") ? l["servicename"] : "" }) });
        }

        public Message W_ChangeOperationalMapLayerOrder(string multiselect, string token, string subSystemValue)
        {
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapOrderLayers(doc, OperationalLayers, multiselect)));
        }

        public Message W_SetPipeNetLayer(string label, string subSystemValue)
        {
            // The label names the operational layer to be marked as the pipe network's layer.
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapSetPipeNet(doc, label)));
        }

        /// <summary>
        /// The map service of the pipe network's layer ("" when no layer is it).
        /// </summary>
        public Message W_GetOperationalVector(string subSystemValue)
        {
            return WebGISRead(subSystemValue, doc => Ok(MapPipeNetService(doc)));
        }

        public Message W_ChangeAnnotation(string label, string annotation, string subSystemValue)
        {
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapSetAnnotation(doc, label, annotation)));
        }

        public Message W_GetMapExtent(string subSystemValue, string subSystemName)
        {
            // MapExtent reads the extent from the loaded document and nothing is saved.
            return WebGISRead(subSystemValue, MapExtent);
        }

        public Message W_GetMapExtentByServiceName(string serviceName, string subSystemValue, string subSystemName)
        {
            // The extent comes from the named service, not from the sub-system's config.
            return Run(() => ServiceExtent(serviceName));
        }

        public Message W_SetMapExtent(string mapExtent, string subSystemValue, string subSystemName)
        {
            return Run(() => MapJob(WebGISConfigFile(subSystemValue), doc => MapSetExtent(doc, mapExtent)));
        }

        #endregion

        #region 配置文件

        /// <summary>
        /// A configuration file of the sub-system (its config.xml, or one of its widgetconfigs).
        /// </summary>
        public Message W_GetConfigContent(string fileName, string subSystemValue)
        {
            return Run(() =>
            {
                // The name goes through SubSystemFile, so only files inside the sub-system's
                // configuration folder can be read.
                string file = SubSystemFile(subSystemValue, fileName);
                if (!File.Exists(file))
                    return Refuse("配置文件不存在：" + fileName);
                return Ok(File.ReadAllText(file, Encoding.UTF8));
            });
        }

        /// <summary>
        /// Replaces a configuration file of the sub-system by the body (an XML file must stay XML);
        /// the old one is kept beside it.
        /// </summary>
        public Message W_SaveConfigContent(string fileName, string subSystemValue, Stream requestStream)
        {
            return Run(() =>
            {
                string file = SubSystemFile(subSystemValue, fileName);
                // Only an existing file can be replaced; this call never creates a new one.
                if (!File.Exists(file))
                    return Refuse("配置文件不存在：" + fileName);
                return SaveConfigText(file, requestStream);
            });
        }

        private static BaseResult SaveConfigText(string file, Stream requestStream)
        {
            string text;
            // The whole body is read as UTF-8 before any check, and the using block disposes the
            // reader (and the request stream with it).
            using (var reader = new StreamReader(requestStream, Encoding.UTF8))
                text = reader.ReadToEnd();
            try
            {
                // XML and JSON files must parse before they are written, so a malformed body
                // leaves the file as it was and answers with the parser's message. Files of other
                // extensions are written unchecked.
                if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    new XmlDocument().LoadXml(text);
                else if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    Newtonsoft.Json.Linq.JToken.Parse(text);
            }
            catch (Exception ex)
            {
                return Refuse("配置内容格式不正确：" + ex.Message);
            }
            // Utility.ToolSaveFile runs before the overwrite, while the old content is still on
            // disk.
            Utility.ToolSaveFile(file);
            // The text is written as UTF-8 without a byte order mark.
            File.WriteAllText(file, text, new UTF8Encoding(false));
            return Ok();
        }

        #endregion

        #region 菜单

        public Message W_AddMenuGroup(string parentMenuID, string label, string icon, string subSystemValue, string subSystemName, string folder)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                if (string.IsNullOrWhiteSpace(label))
                    return Refuse("菜单组名称不能为空");
                // A missing parent means the container (-1). The true flag keeps groups out of the
                // UI level.
                XmlElement parent = WebGISParent(doc, parentMenuID ?? WebGISContainer, true);
                if (parent == null)
                    return Refuse("上级菜单组不存在");
                XmlElement group = doc.CreateElement("widgetgroup");
                // The new ID is taken across all menus and groups of the config, so groups and
                // widgets share one numbering.
                int id = WebGISNextID(doc);
                group.SetAttribute("ID", id.ToString());
                group.SetAttribute("label", label);
                group.SetAttribute("icon", icon ?? "");
                parent.AppendChild(group);
                // The new group's ID is returned in roleID. No role is granted a new group here.
                return new CSAddRoleResult { success = true, roleID = id };
            });
        }

        public Message W_GetMenuGroupInfo(string menuID, string subSystemValue, string subSystemName)
        {
            return WebGISRead(subSystemValue, doc =>
            {
                XmlElement group = WebGISMenu(doc, menuID, "widgetgroup");
                if (group == null)
                    return Refuse("菜单组不存在");
                return new { success = true, message = "", info = WebGISMenuValues(group) };
            });
        }

        public Message W_EditMenuGroup(string menuID, string label, string icon, string subSystemValue, string subSystemName, string folder)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                XmlElement group = WebGISMenu(doc, menuID, "widgetgroup");
                if (group == null)
                    return Refuse("菜单组不存在");
                if (string.IsNullOrWhiteSpace(label))
                    return Refuse("菜单组名称不能为空");
                group.SetAttribute("label", label);
                // Only label and icon change; a null icon is stored as "", unlike widgets, where
                // an empty value removes the attribute.
                group.SetAttribute("icon", icon ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes a menu group with the groups and menus in it, and their grants.
        /// </summary>
        public Message W_DeleteMenuGroup(string menuID, string subSystemValue, string subSystemName)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                XmlElement group = WebGISMenu(doc, menuID, "widgetgroup");
                if (group == null)
                    return Refuse("菜单组不存在");
                // The grants of the group and of every element with an ID inside it are deleted
                // before the group leaves the document. The node list is taken while the subtree
                // is still attached.
                foreach (XmlElement e in group.SelectNodes("descendant-or-self::*[@ID]"))
                    DbOper.WebGISDeleteMenu(e.GetAttribute("ID"));
                // Removing the group takes its whole subtree with it, and WebGISJob saves the file
                // afterwards.
                group.ParentNode.RemoveChild(group);
                return Ok();
            });
        }

        private static BaseResult WebGISSetMenu(XmlElement menu, string label, string url, string icon, string config, string top, string bottom, string left, string right, string preload)
        {
            // Label and URL are required. A non-null result is a refusal the caller returns, and
            // null means the menu was filled.
            if (string.IsNullOrWhiteSpace(label))
                return Refuse("菜单名称不能为空");
            if (string.IsNullOrWhiteSpace(url))
                return Refuse("菜单的组件地址不能为空");
            var values = new Dictionary<string, string> { { "label", label }, { "url", url }, { "icon", icon }, { "config", config }, { "preload", preload }, { "left", left }, { "top", top }, { "right", right }, { "bottom", bottom } };
            foreach (var pair in values)
            {
                // Empty optional values remove their attribute rather than store "", so clearing a
                // field on edit deletes it. For example, left "" removes left. Label and url are
                // never removed, since both passed the blank checks above.
                if (!string.IsNullOrEmpty(pair.Value))
                    menu.SetAttribute(pair.Key, pair.Value);
                else if (pair.Key != "label" && pair.Key != "url")
                    menu.RemoveAttribute(pair.Key);
            }
            return null;
        }

        /// <summary>
        /// Adds a menu (a widget) to a menu group, to the container (-1) or to the frame as a UI
        /// resource (-2); relatedRoleList (role IDs) are granted it, or, when empty, all the
        /// sub-system's roles.
        /// </summary>
        public Message W_AddMenu(string parentMenuID, string label, string url, string icon, string config, string top, string bottom, string left, string right, string preload, string subSystemValue, string subSystemName, string relatedRoleList, string folder)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                // A missing parent becomes "", which matches only a widget group whose ID is empty
                // or absent, so in practice it is refused. Widgets may go to -1, a group or -2
                // (the UI level).
                XmlElement parent = WebGISParent(doc, parentMenuID ?? "", false);
                if (parent == null)
                    return Refuse("上级菜单组不存在");
                XmlElement menu = doc.CreateElement("widget");
                // The ID is assigned before validation; a refusal means the element is never
                // appended and the file is not saved.
                int id = WebGISNextID(doc);
                menu.SetAttribute("ID", id.ToString());
                BaseResult refused = WebGISSetMenu(menu, label, url, icon, config, top, bottom, left, right, preload);
                if (refused != null)
                    return refused;
                parent.AppendChild(menu);
                // Grants are written before WebGISJob saves the file. With no role list, every
                // role of the sub-system gets the new menu; otherwise only the listed roles do.
                if (string.IsNullOrEmpty(relatedRoleList))
                    DbOper.WebGISAddMenuToAllRole(id, subSystemValue);
                else
                    DbOper.WebGISSetRoleToMenu(id.ToString(), relatedRoleList);
                // The new widget's ID is returned in roleID.
                return new CSAddRoleResult { success = true, roleID = id };
            });
        }

        public Message W_GetMenuInfo(string menuID, string subSystemValue, string subSystemName)
        {
            return WebGISRead(subSystemValue, doc =>
            {
                // Only widgets match, so a group's ID is answered as a missing menu.
                XmlElement menu = WebGISMenu(doc, menuID, "widget");
                if (menu == null)
                    return Refuse("菜单不存在");
                return new
                {
                    success = true,
                    message = "",
                    info = WebGISMenuValues(menu),
                    roleList = DbOper.WebGISGetRoleByMenu(menuID).Rows.Cast<DataRow>().Select(r => new { roleID = Cell(r, "机构ID"), roleName = Cell(r, "名称") })
                };
            });
        }

        public Message W_EditMenu(string menuID, string label, string url, string icon, string config, string top, string bottom, string left, string right, string preload, string subSystemValue, string subSystemName, string relatedRoleList, string folder)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                XmlElement menu = WebGISMenu(doc, menuID, "widget");
                if (menu == null)
                    return Refuse("菜单不存在");
                BaseResult refused = WebGISSetMenu(menu, label, url, icon, config, top, bottom, left, right, preload);
                if (refused != null)
                    return refused;
                // A null role list keeps the menu's grants. Any other value, even "", is passed to
                // WebGISSetRoleToMenu.
                if (relatedRoleList != null)
                    DbOper.WebGISSetRoleToMenu(menuID, relatedRoleList);
                return Ok();
            });
        }

        public Message W_DeleteMenu(string menuID, string subSystemValue, string subSystemName)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                XmlElement menu = WebGISMenu(doc, menuID, "widget");
                if (menu == null)
                    return Refuse("菜单不存在");
                // Only a widget is removed here, and its grants go with it; groups are deleted
                // through W_DeleteMenuGroup.
                menu.ParentNode.RemoveChild(menu);
                DbOper.WebGISDeleteMenu(menuID);
                return Ok();
            });
        }

        /// <summary>
        /// Moves a menu group, menu or UI resource under newParentID (a group, -1 or, for UI
        /// resources, -2) and orders that level as menuList (IDs joined by commas) gives it.
        /// </summary>
        private static Message WebGISDrag(string kind, string menuID, string newParentID, string menuList, string subSystemValue)
        {
            return WebGISJob(subSystemValue, doc =>
            {
                XmlElement menu = WebGISMenu(doc, menuID, kind);
                if (menu == null)
                    return Refuse("菜单不存在");
                // Widget groups may not go to the UI level (the true flag), while widgets may go
                // to a group, -1 or -2.
                XmlElement parent = WebGISParent(doc, newParentID ?? "", kind == "widgetgroup");
                // The target may not be the menu itself or lie inside it, which would cut the
                // subtree out of the document or loop it into itself.
                if (parent == null || menu.SelectNodes("descendant-or-self::*").Cast<XmlNode>().Contains(parent))
                    return Refuse("目标菜单组不存在");
                // AppendChild first detaches the node from its old parent, so this moves the menu
                // and places it last in the new level.
                parent.AppendChild(menu);
                var order = IdList(menuList);
                var level = parent.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "widgetgroup" || e.Name == "widget").ToList();
                // IDs found in menuList come first in its order, and the rest follow in their
                // current order, since OrderBy is stable. For example, children 1, 2, 3 with
                // menuList "3,1" end as 3, 1, 2: the keys are 1, 3 (Count 2 plus index 1) and 0.
                // Appending each in turn rebuilds the level in that order.
                foreach (var e in level.OrderBy(e => order.Contains(e.GetAttribute("ID")) ? order.IndexOf(e.GetAttribute("ID")) : order.Count + level.IndexOf(e)))
                    parent.AppendChild(e);
                return Ok();
            });
        }

        public Message W_DragMenuGroup(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName)
        {
            return WebGISDrag("widgetgroup", menuID, newParentID, menuList, subSystemValue);
        }

        public Message W_DragMenu(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName)
        {
            return WebGISDrag("widget", menuID, newParentID, menuList, subSystemValue);
        }

        public Message W_DragUI(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName)
        {
            // newParentID is ignored: the widget always goes to the UI level (-2).
            return WebGISDrag("widget", menuID, WebGISUI, menuList, subSystemValue);
        }

        #endregion

        #region 图标与组件

        /// <summary>
        /// The files of the program's folder (relative to it, with / between folders), of the
        /// given extensions and at most maxLength KB (no limit when 0), by name or by their
        /// folders' time.
        /// </summary>
        private static object ProgramFiles(string folder, string under, string[] extensions, float maxLength, bool byTime, bool excludeKept)
        {
            var items = ProgramFileList(folder, under, extensions, maxLength, byTime, excludeKept);
            // totalProperty repeats the number of items returned.
            return new { success = true, message = "", root = items, totalProperty = items.Count };
        }

        private static List<GetFileListByDirectoryItem> ProgramFileList(string folder, string under, string[] extensions, float maxLength, bool byTime, bool excludeKept)
        {
            string app = WebGISProgram(folder);
            string dir = Path.Combine(app, under);
            // A missing folder gives an empty list rather than an error. Extensions are compared
            // in lower case. maxLength is in KB and 0 or less means no limit, so 50 keeps files up
            // to 51200 bytes.
            var files = !Directory.Exists(dir) ? new List<FileInfo>() : new DirectoryInfo(dir).GetFiles("*", SearchOption.AllDirectories)
                .Where(f => extensions.Contains(f.Extension.ToLower()) && (maxLength <= 0 || f.Length <= maxLength * 1024)).ToList();
            var excluded = EnumCollection.webGISMenuIconExclusionList;
            // Names are relative to the program folder with "/" between folders, e.g.
            // "assets/images/a.png".
            var items = files.Select(f => new { file = f, name = f.FullName.Substring(app.Length).TrimStart('/', '\\').Replace('\\', '/') })
                .Where(f => !excludeKept || !excluded.Any(e => e.EndsWith("/*") ? f.name.StartsWith(e.Substring(0, e.Length - 1)) && !f.name.Substring(e.Length - 1).Contains("/") : f.name == e))
                .OrderBy(f => byTime ? f.file.Directory.LastWriteTime : DateTime.MinValue).ThenBy(f => f.name)
                .Select(f => new GetFileListByDirectoryItem { name = f.name, type = f.file.Extension.TrimStart('.'), size = (f.file.Length / 1024.0).ToString("0.##") + "KB", sizeOrgin = f.file.Length, lastWriteTime = f.file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), fullName = folder + "/" + f.name })
                .ToList();
            return items;
        }

        private static readonly string[] ImageTypes = { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

        /// <summary>
        /// A file of the program's folder as a stream of the given type (404 outside it or of
        /// another type).
        /// </summary>
        private static Stream ProgramFile(string folder, string path, params string[] extensions)
        {
            string file;
            try
            {
                string app = WebGISProgram(folder);
                // The path is resolved to a full path under the program folder, with either
                // separator and no leading slash.
                file = Path.GetFullPath(Path.Combine(app, (path ?? "").Replace('\\', '/').TrimStart('/')));
                // The file must lie inside the folder, have one of the allowed extensions and
                // exist. Any failure, including one thrown by WebGISProgram, ends as a 404 rather
                // than an error message.
                if (!file.StartsWith(app + Path.DirectorySeparatorChar) || !extensions.Contains(Path.GetExtension(file).ToLower()) || !File.Exists(file))
                    file = null;
            }
            catch (Exception)
            {
                file = null;
            }
            if (file == null)
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            string ext = Path.GetExtension(file).ToLower();
            // The content type is chosen from the extension: .png and .gif get their own types,
            // and every other allowed extension is sent as image/jpeg.
            WebOperationContext.Current.OutgoingResponse.ContentType = ext == ".png" ? "image/png" : ext == ".gif" ? "image/gif" : "image/jpeg";
            // The whole file is read into memory and returned as a fresh stream.
            return new MemoryStream(File.ReadAllBytes(file));
        }

        /// <summary>
        /// The icons a menu may take: the images of the program's assets/images outside the
        /// folders and files it keeps for other uses.
        /// </summary>
        public Message W_GetAllImageForMenu(string subSystemValue, string subSystemName, string folder)
        {
            // The last argument turns on the exclusion list, so images kept for other uses are not
            // offered as icons.
            return Run(() => ProgramFiles(folder, "assets/images", ImageTypes, 0, false, true));
        }

        public Stream W_GetImageForMenu(string imagePath, string subSystemValue, string subSystemName, string folder)
        {
            return ProgramFile(folder, imagePath, ".png", ".jpg", ".jpeg");
        }

        public Stream W_GetImageForMenu2(string imagePath, string subSystemValue, string subSystemName, string folder)
        {
            // GIF images are served by this separate call; W_GetImageForMenu serves png and jpeg.
            return ProgramFile(folder, imagePath, ".gif");
        }

        public Message W_GetAllSwfForMenu(string subSystemValue, string subSystemName, string folder)
        {
            return Run(() => ProgramFiles(folder, "assets/images", new[] { ".swf" }, 0, false, true));
        }

        /// <summary>
        /// The widgets (widgets/*/*.swf) of the program, by their folders' time.
        /// </summary>
        public Message W_GetWidgetOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder)
        {
            // Widgets are ordered by their folders' time, and maxLength caps their size in KB.
            return Run(() => ProgramFiles(folder, "widgets", new[] { ".swf" }, maxLength, true, false));
        }

        /// <summary>
        /// The widgets of the program, those the sub-system's menus use first (in the menus'
        /// order), then the others by name.
        /// </summary>
        public Message W_GetWidgetOrderByName(float maxLength, string subSystemValue, string subSystemName, string folder)
        {
            return Run(() =>
            {
                // The URLs of every menu and UI resource are taken in document order; menus
                // without a URL are left out.
                var used = WebGISMenus(LoadXml(WebGISConfigFile(subSystemValue))).Select(e => e.GetAttribute("url")).Where(u => u != "").ToList();
                // A widget whose name some menu's URL equals sorts by its first use, and the rest
                // follow by name. For example, with used URLs "widgets/b/b.swf" then
                // "widgets/a/a.swf", those two come first in that order and "widgets/c/c.swf"
                // after them.
                var items = ProgramFileList(folder, "widgets", new[] { ".swf" }, maxLength, false, false).OrderBy(i => used.Contains(i.name) ? used.IndexOf(i.name) : used.Count).ThenBy(i => i.name).ToList();
                return new { success = true, message = "", root = items, totalProperty = items.Count };
            });
        }

        public Message W_GetImageOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder)
        {
            return Run(() => ProgramFiles(folder, "assets/images", ImageTypes, maxLength, true, true));
        }

        /// <summary>
        /// The images the login page may show (assets/images/login).
        /// </summary>
        public Message W_GetAllImageForLogin(string subSystemValue, string subSystemName, string folder)
        {
            return Run(() => ProgramFiles(folder, "assets/images/login", ImageTypes, 0, false, false));
        }

        public Stream W_GetImage(string imagePath, string subSystemValue, string subSystemName, string folder)
        {
            return ProgramFile(folder, imagePath, ".png", ".jpg", ".jpeg");
        }

        #endregion

        #region 参数配置

        private static string LoginConfigFile(string folder)
        {
            // The login settings live in the program folder, not in the configuration centre, so
            // they are located through folder rather than subSystemValue.
            return Path.Combine(WebGISProgram(folder), "appconfigs", "configlogin.xml");
        }

        private static string XmlText(XmlDocument doc, string name)
        {
            // The name is an XPath relative to the root, so only a direct child element is read; a
            // missing one gives "".
            var node = doc.DocumentElement.SelectSingleNode(name);
            return node == null ? "" : node.InnerText;
        }

        /// <summary>
        /// The frame's settings (config.xml: title, subtitle, logo, title image, flag icon,
        /// background image, logo and title box tolerances) and the login page's (clientappname,
        /// title, widgetskin).
        /// </summary>
        public Message W_GetInitConfig(string subSystemValue, string subSystemName, string folder)
        {
            return Run(() =>
            {
                // Both files are loaded on each call, from the configuration centre and from the
                // program folder.
                XmlDocument config = LoadXml(WebGISConfigFile(subSystemValue)), login = LoadXml(LoginConfigFile(folder));
                return new
                {
                    success = true,
                    message = "",
                    title = XmlText(config, "title"),
                    subtitle = XmlText(config, "subtitle"),
                    logo = XmlText(config, "logo"),
                    titleImg = XmlText(config, "titleimg"),
                    flagIcon = XmlText(config, "flagicon"),
                    backImg = XmlText(config, "backimg"),
                    percentHeightAndWidth = XmlText(config, "percentheightandwidth"),
                    clientAppName = XmlText(login, "clientappname"),
                    webGISTitle = XmlText(login, "title"),
                    widgetSkin = XmlText(login, "widgetskin")
                };
            });
        }

        private static Message SetText(Func<string> configFile, string name, string value, Func<string, string> check = null)
        {
            return Run(() =>
            {
                // The check sees null as "" and runs before any file is opened, so a refused value
                // never touches the file. A check returns a message to refuse or null to accept.
                string refused = check == null ? null : check(value ?? "");
                if (refused != null)
                    return Refuse(refused);
                // The path is built only here, inside Run, so a bad program folder fails within
                // the call rather than before it.
                string file = configFile();
                XmlDocument doc = LoadXml(file);
                // A null value is stored as empty text.
                Child(doc.DocumentElement, name).InnerText = value ?? "";
                SaveXml(doc, file);
                return Ok();
            });
        }

        private static Message SetFrameText(string subSystemValue, string name, string value, Func<string, string> check = null)
        {
            return SetText(() => WebGISConfigFile(subSystemValue), name, value, check);
        }

        private static Message SetLoginText(string folder, string name, string value, Func<string, string> check = null)
        {
            return SetText(() => LoginConfigFile(folder), name, value, check);
        }

        private static string NotEmpty(string value)
        {
            // Matches SetText's check contract: a message refuses the value and null accepts it.
            return string.IsNullOrWhiteSpace(value) ? "内容不能为空" : null;
        }

        public Message W_SetClientAppName(string clientAppName, string subSystemValue, string subSystemName, string folder)
        {
            return SetLoginText(folder, "clientappname", clientAppName, NotEmpty);
        }

        public Message W_SetTitleImg(string titleImg, string subSystemValue, string subSystemName)
        {
            // Image settings take no check, so an empty value clears them.
            return SetFrameText(subSystemValue, "titleimg", titleImg);
        }

        public Message W_SetFlagIcon(string flagIcon, string subSystemValue, string subSystemName)
        {
            return SetFrameText(subSystemValue, "flagicon", flagIcon);
        }

        public Message W_SetBackImg(string backImg, string subSystemValue, string subSystemName)
        {
            return SetFrameText(subSystemValue, "backimg", backImg);
        }

        /// <summary>
        /// The tolerances of the logo and the title box: two numbers (percent of height and of
        /// width) joined by a comma.
        /// </summary>
        public Message W_SetPercentHeightAndWidth(string percentHeightAndWidth, string subSystemValue, string subSystemName)
        {
            return SetFrameText(subSystemValue, "percentheightandwidth", percentHeightAndWidth, v =>
            {
                var parts = v.Split(',');
                double d;
                // The value must be exactly two numbers split by a comma. For example, "0.8,1.2"
                // passes, while "0.8" and "a,1" are refused.
                return parts.Length == 2 && parts.All(p => double.TryParse(p, out d)) ? null : "容忍系数应为以逗号分隔的两个数";
            });
        }

        public Message W_SetTitle(string title, string subSystemValue, string subSystemName)
        {
            // The frame title must not be blank, unlike the frame's image settings.
            return SetFrameText(subSystemValue, "title", title, NotEmpty);
        }

        public Message W_SetLogo(string logo, string subSystemValue, string subSystemName)
        {
            return SetFrameText(subSystemValue, "logo", logo);
        }

        public Message W_SetWidgetSkin(string widgetSkin, string subSystemValue, string subSystemName, string folder)
        {
            return SetLoginText(folder, "widgetskin", widgetSkin, NotEmpty);
        }

        public Message W_EditWebGISTitle(string subSystemValue, string subSystemName, string newTitle, string folder)
        {
            // Sets the login page's title in configlogin.xml, not the frame's title in config.xml.
            return SetLoginText(folder, "title", newTitle, NotEmpty);
        }

        #endregion
    }

    /// <summary>
    /// The layers a layer role may hold, as a tree (W_GetLayerByLayerRole).
    /// </summary>
    public class WebGISGetLayerByLayerRoleResult : BaseResult
    {
        /// <summary>
        /// The list starts empty and is never null, so the single service node can be added
        /// directly.
        /// </summary>
        public List<WebGISGetLayerByLayerRoleItem> root = new List<WebGISGetLayerByLayerRoleItem>();
    }

    /// <summary>
    /// A node of the layer role's tree: the map service, a group layer or a layer, with its
    /// sub-layers in children.
    /// </summary>
    public class WebGISGetLayerByLayerRoleItem
    {
        /// <summary>
        /// Takes the form service, "|group|" or "|layer|", and name; the service node uses
        /// "|group|" and repeats the service name.
        /// </summary>
        public string id;
        public string text;
        public string type;
        public bool isChecked;
        public List<WebGISGetLayerByLayerRoleItem> children = new List<WebGISGetLayerByLayerRoleItem>();
    }
}
