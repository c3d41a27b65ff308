/*
 * Serves the patrol and console role, station, menu, head-image and icon requests over REST, each
 * inside Run, answering through Refuse or Ok. Most writes first look up the target group or menu
 * row through DbOper and refuse with a message when it is missing, then pass the work to a DbOper
 * call. Stations are type 2 groups too: this code adds the 站点_ prefix when saving a name and
 * strips it when listing. The trees are built from flat SYSMENUTREE rows by MenuTree. Expand then
 * opens the path to the selected node, and Flatten visits every node so leaf flags can be reset
 * once children are attached. Icon listing and serving both resolve paths under OMSPath.pathRoot,
 * so the names P_GetImageOrderByFile returns can be fed back to P_GetImageForMenu2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.OMS
{
    /// <summary>
    /// The patrol WebGIS sub-systems' roles, stations, menus and heads (P_), the console's role
    /// management (C_, CP_DragRole) and the menu lists of a client: roles and stations are
    /// FLOW_GROUPS of type 2 whose VISIBLE is the sub-system (a station's name starts 站点_), menus
    /// are SYSMENUTREE nodes granted to roles through SYSPURVIEW (by the role's code), the third
    /// level menus are 工单功能集成配置表's items of a group; the work is DbOper's.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// A station is a type 2 group whose name begins with this prefix. StationName adds it on
        /// save, the module tree cuts it off by its length for display, and the station edit,
        /// delete and user calls refuse any group whose name lacks it.
        /// </summary>
        private const string StationPrefix = "站点_";

        /// <summary>
        /// Looks up one group row by ID, turning a null ID into an empty string. It returns the
        /// first row, or null when there is none, and every caller treats null as "does not exist".
        /// </summary>
        private static DataRow Group(string id)
        {
            DataTable dt = DbOper.GetOneOUInfo(id ?? "");
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// True when another type 2 group with the same VISIBLE already has exactly this name.
        /// exceptID skips the row being edited, so renaming role 12 from A to A finds only row 12
        /// and is not refused. With exceptID null, any match counts, and a null sub-system is
        /// compared as an empty string.
        /// </summary>
        private static bool RoleNameTaken(string name, string subSystemValue, string exceptID)
        {
            return DbOper.ExecuteDataTable("select 机构ID from FLOW_GROUPS where 类型 = 2 and 名称 = @name and visible = @visible",
                new[] { new System.Data.SqlClient.SqlParameter("@name", name), new System.Data.SqlClient.SqlParameter("@visible", subSystemValue ?? "") })
                .Rows.Cast<DataRow>().Any(r => Convert.ToString(r[0]) != exceptID);
        }

        /// <summary>
        /// Each row becomes one item, with 用户ID as userID, 名称 as userName and 工号 as loginName. An
        /// empty table still gives success with no items.
        /// </summary>
        private static GetUserListResult Users(DataTable dt)
        {
            var result = new GetUserListResult { success = true };
            foreach (DataRow row in dt.Rows)
            {
                result.userList.Add(new GetUserListResultItem { userID = Cell(row, "用户ID"), userName = Cell(row, "名称"), loginName = Cell(row, "工号") });
            }
            return result;
        }

        /// <summary>
        /// Every node starts collapsed and marked as a leaf; Parent or a later pass over Flatten
        /// corrects the leaf flag once children are known.
        /// </summary>
        private static MobileModuleTreeItem Node(string id, string text, string menuType)
        {
            return new MobileModuleTreeItem { id = id, text = text, menuType = menuType, expanded = false, leaf = true };
        }

        /// <summary>
        /// A head or group node counts as a leaf only while it has no children, so an empty group
        /// shows without an expander.
        /// </summary>
        private static MobileModuleTreeItem Parent(MobileModuleTreeItem node)
        {
            node.leaf = node.children.Count == 0;
            return node;
        }

        /// <summary>
        /// A sub-system's menus (SYSMENUTREE) as a tree, each node made by the function given.
        /// </summary>
        private static List<T> MenuTree<T>(DataTable menus, Func<DataRow, T> make, Func<T, List<T>> children)
        {
            // First pass: one node per row, keyed by NODEID, so NODEID must be unique in the table
            // or ToDictionary throws.
            var nodes = menus.Rows.Cast<DataRow>().ToDictionary(r => Cell(r, "NODEID"), r => make(r));
            var roots = new List<T>();
            // Second pass, in table row order: a row whose PARENTID names another row of the table
            // is attached to that node. Any other row becomes a root, for example a top-level menu
            // whose parent is not in the table. Rows 1 (parent -1) and 2 (parent 1) give root 1
            // with child 2.
            foreach (DataRow row in menus.Rows)
            {
                string parent = Cell(row, "PARENTID");
                // A row naming itself as parent is made a root; otherwise it would become its own
                // child and Flatten and Expand would recurse without end.
                if (nodes.ContainsKey(parent) && parent != Cell(row, "NODEID"))
                    children(nodes[parent]).Add(nodes[Cell(row, "NODEID")]);
                else
                    roots.Add(nodes[Cell(row, "NODEID")]);
            }
            return roots;
        }

        #region 模块树

        /// <summary>
        /// The patrol sub-system's module tree: its roles by group, its stations and its menus;
        /// the node select is expanded with its parents.
        /// </summary>
        public Message P_GetPatrolModuleTree(string userMode, string select, string subSystemValue, string subSystemName)
        {
            return Run(() =>
            {
                var roles = Node("roleManage", "角色管理", "role");
                // Special roles are left out, and the rest are grouped by 备注. A null and an empty
                // 备注 fall in the same group with key "", and GroupBy keeps the order in which each
                // group first appears.
                foreach (var group in DbOper.PatrolGetRoleList(subSystemValue).Rows.Cast<DataRow>()
                    .Where(r => !SpecialRole.IsSpecialRole(Cell(r, "名称"))).GroupBy(r => Cell(r, "备注") ?? ""))
                {
                    // The group node's ID carries the roleGroup- prefix and the group name, which
                    // is the form CP_DragRole takes as newParentID; the unnamed group is shown as
                    // 未分组.
                    var groupNode = Node("roleGroup-" + group.Key, group.Key == "" ? "未分组" : group.Key, "roleGroup");
                    foreach (DataRow r in group)
                    {
                        var role = Node(Cell(r, "机构ID"), Cell(r, "名称"), "roleItem");
                        role.roleID = Cell(r, "机构ID");
                        role.group = group.Key;
                        role.description = Cell(r, "描述");
                        // Role items can be dragged and group nodes accept drops, so the client
                        // can move a role between groups.
                        role.allowDrag = role.draggable = true;
                        groupNode.children.Add(role);
                    }
                    groupNode.allowDrop = groupNode.isTarget = true;
                    roles.children.Add(Parent(groupNode));
                }
                var stations = Node("stationManage", "驻守地管理", "station");
                foreach (DataRow r in DbOper.PatrolGetStationList(subSystemValue).Rows)
                {
                    // The displayed name drops the first StationPrefix.Length characters, so 站点_北区
                    // shows as 北区; the rows are expected to start with the prefix, and the node ID
                    // stays the bare 机构ID.
                    var station = Node(Cell(r, "机构ID"), Cell(r, "名称").Substring(StationPrefix.Length), "stationItem");
                    station.roleID = Cell(r, "机构ID");
                    station.description = Cell(r, "描述");
                    stations.children.Add(station);
                }
                var menus = Node("menuManage", "菜单管理", "menu");
                // Menu node IDs carry the menu- prefix while roles and stations use the bare 机构ID,
                // so to open a menu the select value must be menu- followed by its NODEID.
                menus.children.AddRange(MenuTree(DbOper.PatrolGetAllMenu(subSystemValue), r =>
                {
                    var menu = Node("menu-" + Cell(r, "NODEID"), Cell(r, "NODENAME"), "menuItem");
                    menu.menuID = Cell(r, "NODEID");
                    menu.file = Cell(r, "PAGEURL");
                    menu.iconCls = Cell(r, "DEFAULTIMGURL");
                    menu.allowDrag = menu.allowDrop = menu.draggable = menu.isTarget = true;
                    return menu;
                }, m => m.children));
                var tree = new List<MobileModuleTreeItem> { Parent(roles), Parent(stations), Parent(menus) };
                // Opens the node whose id equals select and every ancestor of it; nothing opens
                // when no node matches.
                Expand(tree, select);
                // Menu nodes were made as leaves before MenuTree gave them children, so every
                // node's leaf flag is reset here over the whole tree.
                foreach (var node in Flatten(tree)) node.leaf = node.children.Count == 0;
                return tree;
            });
        }

        /// <summary>
        /// Yields nodes in pre-order (a node, then its subtrees), lazily and recursively.
        /// </summary>
        private static IEnumerable<MobileModuleTreeItem> Flatten(IEnumerable<MobileModuleTreeItem> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Flatten(n.children)));
        }

        /// <summary>
        /// Returns true when select is found in this list or below it. It keeps looping after a
        /// match, so every matching node and all its ancestors expand. With select menu-7 under
        /// menu-3 under menuManage, menu-7 opens, the call over menu-3's children returns true so
        /// menu-3 opens, and then menuManage opens.
        /// </summary>
        private static bool Expand(List<MobileModuleTreeItem> nodes, string select)
        {
            bool found = false;
            foreach (var node in nodes)
            {
                // Because of the short-circuit, the children of a node that matches itself are not
                // searched and stay collapsed.
                if (node.id == select || Expand(node.children, select))
                {
                    node.expanded = true;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// The console's module tree of a sub-system's roles (C_), each with the area its output
        /// may cover (CIV_OUTPUT_AUTHORITY).
        /// </summary>
        public Message C_GetCSModuleTree(string userMode, string select, string subSystemValue, string subSystemName)
        {
            return Run(() =>
            {
                // The console tree has a single root that is always expanded, with roles listed
                // directly under it and no grouping.
                var roles = new CSModuleTreeItem { id = "roleManage", text = "角色管理", menuType = "role", expanded = true };
                foreach (DataRow r in DbOper.CSGetRoleList(subSystemValue).Rows)
                {
                    if (SpecialRole.IsSpecialRole(Cell(r, "名称")))
                        continue;
                    // Each role is a leaf that can be dragged. Its ID fills id, nodeID and roleID
                    // alike, and only the role whose ID equals select is expanded.
                    roles.children.Add(new CSModuleTreeItem
                    {
                        id = Cell(r, "机构ID"),
                        nodeID = Cell(r, "机构ID"),
                        roleID = Cell(r, "机构ID"),
                        text = Cell(r, "名称"),
                        code = Cell(r, "编码"),
                        description = Cell(r, "描述"),
                        level = Cell(r, "级别"),
                        visible = Cell(r, "visible"),
                        region = Cell(r, "area"),
                        menuType = "roleItem",
                        leaf = true,
                        allowDrag = true,
                        draggable = true,
                        expanded = Cell(r, "机构ID") == select
                    });
                }
                // The root shows as a leaf only when every role was special or the sub-system has
                // none.
                roles.leaf = roles.children.Count == 0;
                return new List<CSModuleTreeItem> { roles };
            });
        }

        #endregion

        #region 角色

        /// <summary>
        /// A sub-system's roles (and those of all sub-systems), without the site and map roles.
        /// </summary>
        public Message P_GetRoleListPlain(string subSystemValue)
        {
            // Same filtering as the module tree, but flat, with each role's group (备注) and visible
            // carried as fields.
            return Run(() => new
            {
                success = true,
                message = "",
                list = DbOper.PatrolGetRoleList(subSystemValue).Rows.Cast<DataRow>().Where(r => !SpecialRole.IsSpecialRole(Cell(r, "名称")))
                    .Select(r => new { roleID = Cell(r, "机构ID"), roleName = Cell(r, "名称"), group = Cell(r, "备注"), description = Cell(r, "描述"), visible = Cell(r, "visible") })
            });
        }

        public Message P_AddRole(string roleName, string group, string description, string subSystemValue)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(roleName))
                    return Refuse("角色名称不能为空");
                // A new name must not be blank, must not be a special role name, and must not
                // already be used by a type 2 group of the same sub-system.
                if (SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, subSystemValue, null))
                    return Refuse("角色名称已存在或不可用");
                // Null group and description are stored as empty strings, and the new role's ID is
                // returned to the client.
                return new CSAddRoleResult { success = true, roleID = DbOper.PatrolAddRole(roleName, group ?? "", description ?? "", subSystemValue) };
            });
        }

        /// <summary>
        /// Renames a role (and the role names the work order and maintenance tables hold).
        /// </summary>
        public Message P_EditRole(string roleID, string roleName, string group, string description)
        {
            return Run(() =>
            {
                // The role is fetched first so the uniqueness check uses the role's own VISIBLE
                // rather than a sub-system the caller sends.
                DataRow role = Group(roleID);
                if (role == null)
                    return Refuse("角色不存在");
                // Passing roleID as exceptID lets a role keep its current name while its group or
                // description changes.
                if (string.IsNullOrWhiteSpace(roleName) || SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, Cell(role, "visible"), roleID))
                    return Refuse("角色名称已存在或不可用");
                DbOper.PatrolEditRole(roleID, roleName, group ?? "", description ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes roles (IDs joined by commas) with their users' links and menu grants.
        /// </summary>
        public Message P_DeleteRole(string roleID)
        {
            return Run(() =>
            {
                // roleID is passed on unchanged with no existence check, so it may hold several
                // IDs.
                DbOper.PatrolDeleteRole(roleID);
                return Ok();
            });
        }

        /// <summary>
        /// The sub-system's menus as a tree, those granted to the role checked.
        /// </summary>
        public Message P_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName)
        {
            return Run(() =>
            {
                if (Group(roleID) == null)
                    return Refuse("角色不存在");
                // The NODEIDs granted to the role, held in a set so each menu row's check is a
                // single lookup.
                var granted = new HashSet<string>(DbOper.PatrolGetMenuByRole(roleID).Rows.Cast<DataRow>().Select(r => Cell(r, "NODEID")));
                var result = new MobileGetMenuByRoleResult { success = true };
                // The whole sub-system menu tree is returned, with checked set on exactly the
                // nodes whose NODEID is granted.
                result.root.AddRange(MenuTree(DbOper.PatrolGetAllMenu(subSystemValue), r => new MobileGetMenuByRoleItem
                {
                    id = Cell(r, "NODEID"),
                    text = Cell(r, "NODENAME"),
                    name = Cell(r, "PAGEURL"),
                    type = "menu",
                    @checked = granted.Contains(Cell(r, "NODEID"))
                }, m => m.children));
                return result;
            });
        }

        /// <summary>
        /// Grants a role exactly the menus {roleID, menuNameList: menu IDs joined by commas}.
        /// </summary>
        public Message P_SetMenuToRole(Stream requestStream)
        {
            return Run(() =>
            {
                // Body and Field read the posted fields; the role must exist before any grant is
                // written.
                var f = Body(requestStream);
                if (Group(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                // An absent menuNameList is sent as an empty string.
                DbOper.PatrolSetMenuToRole(Field(f, "roleID"), Field(f, "menuNameList") ?? "");
                return Ok();
            });
        }

        public Message P_GetUserByRole(string roleID)
        {
            // Users of the role, as Users shapes them.
            return Run(() => Users(DbOper.PatrolGetUserByRole(roleID)));
        }

        /// <summary>
        /// The role gets exactly the users {roleID, userList}.
        /// </summary>
        public Message P_ChooseUserToRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (Group(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                DbOper.PatrolChooseUserToRole(Field(f, "userList") ?? "", Field(f, "roleID"));
                return Ok();
            });
        }

        /// <summary>
        /// The sensors of a role (FLOW_SENSOR_ROLE).
        /// </summary>
        public Message P_GetSensorByRole(string roleID)
        {
            return Run(() =>
            {
                var sensors = new List<string>();
                // FLOW_SENSOR_ROLE is optional; when it is missing the answer is an empty list
                // with totalProperty 0 rather than an error.
                if (DbOper.ExistTable("FLOW_SENSOR_ROLE"))
                {
                    sensors.AddRange(DbOper.ExecuteDataTable("select SensorID from FLOW_SENSOR_ROLE where 机构ID = @roleID",
                        new[] { new System.Data.SqlClient.SqlParameter("@roleID", roleID ?? "") }).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])));
                }
                return new { success = true, message = "", root = sensors, totalProperty = sensors.Count };
            });
        }

        /// <summary>
        /// The role gets exactly the sensors {roleID, sensorList}.
        /// </summary>
        public Message P_ChooseSensorToRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (Group(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                // A missing sensorList is passed as an empty string once the role has been
                // confirmed to exist.
                DbOper.PatrolChooseSensorToRole(Field(f, "sensorList") ?? "", Field(f, "roleID"));
                return Ok();
            });
        }

        /// <summary>
        /// The role groups of a sub-system.
        /// </summary>
        public Message P_GetRoleGroup(string subSystemValue, string subSystemName)
        {
            // The first column of each row is taken as the group name, and empty names, which
            // belong to ungrouped roles, are dropped.
            return Run(() => new
            {
                success = true,
                message = "",
                root = DbOper.PatrolGetRoleGroup(subSystemValue).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])).Where(g => g != "").ToList()
            });
        }

        public Message P_SetRoleGroupName(string oldName, string newName, string subSystemValue, string subSystemName)
        {
            return Run(() =>
            {
                // Only the new name is checked; a null old name is passed as an empty string.
                if (string.IsNullOrWhiteSpace(newName))
                    return Refuse("角色组名称不能为空");
                DbOper.PatrolSetRoleGroupName(oldName ?? "", newName, subSystemValue);
                return Ok();
            });
        }

        /// <summary>
        /// Moves a role into a group (newParentID roleGroup-name) or out of any, and orders the
        /// roles of roleList.
        /// </summary>
        public Message CP_DragRole(string roleID, string newParentID, string roleList)
        {
            return Run(() =>
            {
                // Only the dragged role is checked to exist. A null newParentID becomes an empty
                // string, and roleList is passed on as sent.
                if (Group(roleID) == null)
                    return Refuse("角色不存在");
                DbOper.CommonDragRole(roleID, newParentID ?? "", roleList);
                return Ok();
            });
        }

        public Message C_AddRole(string roleName, string region, string description, string subSystemValue)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(roleName))
                    return Refuse("角色名称不能为空");
                // The same naming rules as P_AddRole; the console's role carries a region instead
                // of a group.
                if (SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, subSystemValue, null))
                    return Refuse("角色名称已存在或不可用");
                return new CSAddRoleResult { success = true, roleID = DbOper.CSAddRole(roleName, region ?? "", description ?? "", subSystemValue) };
            });
        }

        public Message C_EditRole(string roleID, string roleName, string region, string description)
        {
            return Run(() =>
            {
                DataRow role = Group(roleID);
                if (role == null)
                    return Refuse("角色不存在");
                // As in P_EditRole, the uniqueness check uses the stored VISIBLE and skips the
                // role itself.
                if (string.IsNullOrWhiteSpace(roleName) || SpecialRole.IsSpecialRole(roleName) || RoleNameTaken(roleName, Cell(role, "visible"), roleID))
                    return Refuse("角色名称已存在或不可用");
                DbOper.CSEditRole(roleID, roleName, region ?? "", description ?? "");
                return Ok();
            });
        }

        public Message C_DeleteRole(string roleID)
        {
            return Run(() =>
            {
                // Unlike P_DeleteRole, this takes one ID and refuses it when the group does not
                // exist.
                if (Group(roleID) == null)
                    return Refuse("角色不存在");
                DbOper.CSDeleteRole(roleID);
                return Ok();
            });
        }

        public Message C_GetUserByRole(string roleID)
        {
            // Users of the role from the console's query, shaped by Users.
            return Run(() => Users(DbOper.CSGetUserByRole(roleID)));
        }

        public Message C_ChooseUserToRole(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (Group(Field(f, "roleID")) == null)
                    return Refuse("角色不存在");
                // The role must exist; a missing userList is sent as an empty string.
                DbOper.CSChooseUserToRole(Field(f, "userList") ?? "", Field(f, "roleID"));
                return Ok();
            });
        }

        #endregion

        #region 驻守地

        /// <summary>
        /// Adds the prefix only when it is missing, so 北区 and 站点_北区 both give 站点_北区 and the client
        /// may send either form.
        /// </summary>
        private static string StationName(string name)
        {
            return name.StartsWith(StationPrefix) ? name : StationPrefix + name;
        }

        /// <summary>
        /// A new station (a role named 站点_ and the name) of the sub-system.
        /// </summary>
        public Message P_AddStation(string stationName, string description, string subSystemValue)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(stationName))
                    return Refuse("驻守地名称不能为空");
                // Uniqueness is checked on the prefixed name within the sub-system, and the
                // station is then created as a role with an empty group.
                if (RoleNameTaken(StationName(stationName), subSystemValue, null))
                    return Refuse("驻守地名称已存在");
                return new CSAddRoleResult { success = true, roleID = DbOper.PatrolAddRole(StationName(stationName), "", description ?? "", subSystemValue) };
            });
        }

        /// <summary>
        /// Renames a station (and the station names that patrol plans, areas, tasks, work orders
        /// and maintenance tables hold).
        /// </summary>
        public Message P_EditStation(string stationID, string stationName, string description)
        {
            return Run(() =>
            {
                DataRow station = Group(stationID);
                // Only a group whose name has the prefix counts as a station, so a plain role's ID
                // is refused here.
                if (station == null || !Cell(station, "名称").StartsWith(StationPrefix))
                    return Refuse("驻守地不存在");
                // The new name is compared in its prefixed form against the station's own VISIBLE,
                // skipping the station itself.
                if (string.IsNullOrWhiteSpace(stationName) || RoleNameTaken(StationName(stationName), Cell(station, "visible"), stationID))
                    return Refuse("驻守地名称已存在");
                // The station keeps its stored 备注 as its group; only the name and description
                // change.
                DbOper.PatrolEditStation(stationID, StationName(stationName), Cell(station, "备注") ?? "", description ?? "");
                return Ok();
            });
        }

        public Message P_DeleteStation(string stationID)
        {
            return Run(() =>
            {
                DataRow station = Group(stationID);
                if (station == null || !Cell(station, "名称").StartsWith(StationPrefix))
                    return Refuse("驻守地不存在");
                // A station is deleted through the role delete, once the prefix check has shown it
                // is a station.
                DbOper.PatrolDeleteRole(stationID);
                return Ok();
            });
        }

        public Message P_GetUserByStation(string stationID)
        {
            // Stations share the role query, since a station is a role.
            return Run(() => Users(DbOper.PatrolGetUserByRole(stationID)));
        }

        /// <summary>
        /// The station gets exactly the users {stationID, userList}.
        /// </summary>
        public Message P_ChooseUserToStation(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                // The station ID comes from the body's stationID field, and the same prefix check
                // as edit and delete applies.
                DataRow station = Group(Field(f, "stationID"));
                if (station == null || !Cell(station, "名称").StartsWith(StationPrefix))
                    return Refuse("驻守地不存在");
                DbOper.PatrolChooseUserToRole(Field(f, "userList") ?? "", Field(f, "stationID"));
                return Ok();
            });
        }

        #endregion

        #region 菜单

        /// <summary>
        /// A menu and the roles it is granted to.
        /// </summary>
        public Message P_GetMenuInfo(string menuID)
        {
            return Run(() =>
            {
                // Only the first matching row is used.
                DataTable dt = DbOper.PatrolGetOneMenuInfo(menuID);
                if (dt.Rows.Count == 0)
                    return Refuse("菜单不存在");
                DataRow r = dt.Rows[0];
                return new
                {
                    success = true,
                    message = "",
                    info = new { menuID = Cell(r, "NODEID"), parentID = Cell(r, "PARENTID"), menuName = Cell(r, "NODENAME"), pageUrl = Cell(r, "PAGEURL"), imageUrl = Cell(r, "DEFAULTIMGURL"), config = Cell(r, "CONFIG"), visible = Cell(r, "VISIBLE") },
                    roleList = DbOper.PatrolGetRoleByMenu(menuID).Rows.Cast<DataRow>().Select(x => new { roleID = Cell(x, "机构ID"), roleName = Cell(x, "名称") })
                };
            });
        }

        public Message P_GetThirdMenuInfo(string menuID)
        {
            return Run(() =>
            {
                // A third level item is read from its own table, by its ID.
                DataTable dt = DbOper.PatrolGetThirdMenuInfo(menuID);
                if (dt.Rows.Count == 0)
                    return Refuse("菜单不存在");
                DataRow r = dt.Rows[0];
                return new { success = true, message = "", info = new { menuID = Cell(r, "ID"), groupName = Cell(r, "组名"), menuName = Cell(r, "标签名称"), pageUrl = Cell(r, "视图模块"), order = Cell(r, "显示顺序") } };
            });
        }

        /// <summary>
        /// Edits a menu; relatedRoleList (role codes joined by commas) replaces its grants, and a
        /// function box menu's group follows its new page.
        /// </summary>
        public Message P_EditMenu(string menuID, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string relatedRoleList)
        {
            return Run(() =>
            {
                // The menu must exist before its name is checked; null page, old page and image
                // values become empty strings.
                if (DbOper.PatrolGetOneMenuInfo(menuID).Rows.Count == 0)
                    return Refuse("菜单不存在");
                if (string.IsNullOrWhiteSpace(menuName))
                    return Refuse("菜单名称不能为空");
                DbOper.PatrolEditMenu(menuID, menuName, pageUrl ?? "", oldPageUrl ?? "", imageUrl ?? "", relatedRoleList);
                return Ok();
            });
        }

        public Message P_EditThirdMenu(string menuID, string menuName, string pageUrl)
        {
            return Run(() =>
            {
                // The item must exist and its new name must not be blank.
                if (DbOper.PatrolGetThirdMenuInfo(menuID).Rows.Count == 0)
                    return Refuse("菜单不存在");
                if (string.IsNullOrWhiteSpace(menuName))
                    return Refuse("菜单名称不能为空");
                DbOper.PatrolEditThirdMenu(menuID, menuName, pageUrl ?? "");
                return Ok();
            });
        }

        public Message P_AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList)
        {
            return Run(() =>
            {
                if (string.IsNullOrWhiteSpace(menuName))
                    return Refuse("菜单名称不能为空");
                // A parentID of -1 adds a top-level menu and skips the lookup. Any other parent
                // must exist, so a null parentID is looked up as an empty string and refused.
                if (parentID != "-1" && DbOper.PatrolGetOneMenuInfo(parentID ?? "").Rows.Count == 0)
                    return Refuse("上级菜单不存在");
                DbOper.PatrolAddMenu(parentID, menuName, pageUrl ?? "", imageUrl ?? "", config ?? "", subSystemValue, relatedRoleList);
                return Ok();
            });
        }

        /// <summary>
        /// A third level item in the group that its parent (a function box menu) opens.
        /// </summary>
        public Message P_AddThirdMenu(string parentID, string menuName, string pageUrl)
        {
            return Run(() =>
            {
                DataTable parent = DbOper.PatrolGetOneMenuInfo(parentID ?? "");
                // The parent must exist and its PAGEURL must contain =, which this code takes as
                // the mark of a function box menu; a null PAGEURL counts as empty and is refused.
                if (parent.Rows.Count == 0 || !(Cell(parent.Rows[0], "PAGEURL") ?? "").Contains("="))
                    return Refuse("上级菜单不是功能集成菜单");
                if (string.IsNullOrWhiteSpace(menuName))
                    return Refuse("菜单名称不能为空");
                DbOper.PatrolAddThirdMenu(parentID, menuName, pageUrl ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes a menu that has no sub-menus, with its grants and, for a function box menu
        /// (groupName), the items of its group.
        /// </summary>
        public Message P_DeleteMenu(string menuID, string groupName, string subSystemValue)
        {
            return Run(() =>
            {
                if (DbOper.PatrolGetOneMenuInfo(menuID).Rows.Count == 0)
                    return Refuse("菜单不存在");
                // Any sub-menu blocks the delete, and the check comes before anything is removed,
                // so a refused delete changes nothing.
                if (DbOper.PatrolGetSubMenu(menuID, subSystemValue).Rows.Count > 0)
                    return Refuse("该菜单下存在子菜单，无法删除");
                DbOper.PatrolDeleteMenu(menuID);
                // groupName comes from the caller, not from the menu row. When it is given, each
                // item of that group is then deleted one by one, after the menu itself.
                if (!string.IsNullOrEmpty(groupName))
                {
                    foreach (DataRow item in DbOper.PatrolGetSubThirdMenu(groupName).Rows)
                        DbOper.PatrolDeleteThirdMenu(Cell(item, "ID"));
                }
                return Ok();
            });
        }

        public Message P_DeleteThirdMenu(string menuID, string subSystemValue)
        {
            return Run(() =>
            {
                // Deleted directly, with no existence check.
                DbOper.PatrolDeleteThirdMenu(menuID);
                return Ok();
            });
        }

        public Message P_DragMenu(string menuID, string newParentID, string menuList)
        {
            return Run(() =>
            {
                // Only the moved menu is checked to exist; newParentID and menuList are passed on
                // unchanged.
                if (DbOper.PatrolGetOneMenuInfo(menuID).Rows.Count == 0)
                    return Refuse("菜单不存在");
                DbOper.PatrolDragMenu(menuID, newParentID, menuList);
                return Ok();
            });
        }

        public Message P_DragThirdMenu(string menuName, string groupName, string menuNameList)
        {
            return Run(() =>
            {
                // Passed on unchanged; nothing is checked here.
                DbOper.PatrolDragThirdMenu(menuName, groupName, menuNameList);
                return Ok();
            });
        }

        /// <summary>
        /// A sub-system's menus as a tree (the mobile client's list).
        /// </summary>
        public List<MobileModuleTreeItem> MobileGetMenuList(string subSystemValue)
        {
            // The same tree as the module tree's menu branch, but with bare NODEIDs as IDs, each
            // node's VISIBLE carried, and no drag flags.
            var tree = MenuTree(DbOper.PatrolGetAllMenu(subSystemValue), r => new MobileModuleTreeItem
            {
                id = Cell(r, "NODEID"),
                menuID = Cell(r, "NODEID"),
                text = Cell(r, "NODENAME"),
                file = Cell(r, "PAGEURL"),
                iconCls = Cell(r, "DEFAULTIMGURL"),
                visible = Cell(r, "VISIBLE"),
                menuType = "menuItem"
            }, m => m.children);
            // Leaf flags are reset over the whole tree after MenuTree has attached the children.
            foreach (var node in Flatten(tree)) node.leaf = node.children.Count == 0;
            return tree;
        }

        /// <summary>
        /// The menus of a client (SYSMENUTREE's VISIBLE), in order, with the roles granted each.
        /// </summary>
        public List<MapMenuInfo> GetMapMenuInfo(string client)
        {
            // A flat list in table order, with parentId kept so the client can rebuild the tree. A
            // null client becomes an empty string, and one role query runs per menu.
            return DbOper.PatrolGetAllMenu(client ?? "").Rows.Cast<DataRow>().Select(r => new MapMenuInfo
            {
                id = Cell(r, "NODEID"),
                parentId = Cell(r, "PARENTID"),
                name = Cell(r, "NODENAME"),
                url = Cell(r, "PAGEURL"),
                icon = Cell(r, "DEFAULTIMGURL"),
                config = Cell(r, "CONFIG"),
                roles = DbOper.PatrolGetRoleByMenu(Cell(r, "NODEID")).Rows.Cast<DataRow>().Select(x => Cell(x, "名称")).ToList()
            }).ToList();
        }

        #endregion

        #region 负责人与图标

        public Message P_GetUserByHead(string head)
        {
            // A null head becomes an empty string before the query.
            return Run(() => Users(DbOper.PatrolGetUserByHead(head ?? "")));
        }

        /// <summary>
        /// Exactly the users {head, userList} carry the head image.
        /// </summary>
        public Message P_ChooseUserToHead(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                // The head is required; a missing userList is sent as an empty string.
                if (string.IsNullOrEmpty(Field(f, "head")))
                    return Refuse("请选择头像");
                DbOper.PatrolChooseUserToHead(Field(f, "userList") ?? "", Field(f, "head"));
                return Ok();
            });
        }

        /// <summary>
        /// The icons a menu may take: the images under the sub-system's assets/images (folder, beside
        /// the service), of at most maxLength KB, outside the folders and files kept for other uses
        /// (EnumCollection.webGISMenuIconExclusionList), by their folders' time.
        /// </summary>
        public Message P_GetImageOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder)
        {
            return Run(() =>
            {
                // The sub-system folder is resolved under pathRoot, with backslashes turned into
                // slashes before GetFullPath normalises the path; app is the prefix cut from each
                // file's full name below.
                string app = Path.GetFullPath(Path.Combine(OMSPath.pathRoot.Replace('\\', '/'), folder ?? ""));
                string images = Path.Combine(app, "assets", "images");
                // Refused both when no folder is given and when its assets/images directory is
                // missing.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(images))
                    return Refuse("图标目录不存在");
                var excluded = EnumCollection.webGISMenuIconExclusionList;
                // Searches every subdirectory, keeping the five image extensions whatever their
                // letter case.
                var files = new DirectoryInfo(images).GetFiles("*", SearchOption.AllDirectories)
                    .Where(f => new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Contains(f.Extension.ToLower()))
                    .Where(f => maxLength <= 0 || f.Length <= maxLength * 1024)
                    .Select(f => new { file = f, name = f.FullName.Substring(app.Length).TrimStart('/', '\\').Replace('\\', '/') })
                    .Where(f => !excluded.Any(e => e.EndsWith("/*") ? f.name.StartsWith(e.Substring(0, e.Length - 1)) && !f.name.Substring(e.Length - 1).Contains("/") : f.name == e))
                    .OrderBy(f => f.file.Directory.LastWriteTime).ThenBy(f => f.name)
                    .Select(f => new GetFileListByDirectoryItem { name = f.name, type = f.file.Extension.TrimStart('.'), size = (f.file.Length / 1024.0).ToString("0.##") + "KB", sizeOrgin = f.file.Length, lastWriteTime = f.file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), fullName = (folder + "/" + f.name) })
                    .ToList();
                return new { success = true, message = "", root = files, totalProperty = files.Count };
            });
        }

        /// <summary>
        /// An icon (png or jpeg) by its path beside the service, as P_GetImageOrderByFile names it.
        /// </summary>
        public Stream P_GetImageForMenu2(string imagePath, string subSystemValue, string subSystemName)
        {
            // The root is normalised the same way as the requested path, so the prefix comparison
            // below compares like with like.
            string root = Path.GetFullPath(OMSPath.pathRoot.Replace('\\', '/'));
            // The leading slash is trimmed so Path.Combine does not treat the request as a rooted
            // path and drop the root.
            string file = Path.GetFullPath(Path.Combine(root, (imagePath ?? "").Replace('\\', '/').TrimStart('/')));
            // Any extension other than .png is answered with the JPEG content type.
            string type = Path.GetExtension(file).ToLower() == ".png" ? "image/png" : "image/jpeg";
            // A path that resolves outside the root, has another extension, or does not exist is
            // answered with 404.
            if (!file.StartsWith(root) || !new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(file).ToLower()) || !File.Exists(file))
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            // The content type is set on the current WCF web response before the body is returned.
            WebOperationContext.Current.OutgoingResponse.ContentType = type;
            // The whole file is read into memory, so no file handle stays open while the response
            // streams.
            return new MemoryStream(File.ReadAllBytes(file));
        }

        #endregion
    }
}

namespace CityServer.OMS
{
    /// <summary>
    /// One menu of a client, as GetMapMenuInfo lists it.
    /// </summary>
    public partial class MapMenuInfo
    {
        public string id;
        /// <summary>
        /// The PARENTID of the SYSMENUTREE row, kept so the client can rebuild the hierarchy from
        /// this flat list.
        /// </summary>
        public string parentId;
        public string name;
        public string url;
        public string icon;
        public string config;
        /// <summary>
        /// The names, not the IDs, of the roles granted this menu, from PatrolGetRoleByMenu.
        /// </summary>
        public List<string> roles;
    }
}
