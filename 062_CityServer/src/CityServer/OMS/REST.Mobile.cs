/*
 * Serves the handheld administration pages as JSON answers built from database rows, covering
 * menus, roles, map solutions, highlight settings, versions and devices. Every public M_ method
 * hands its work to Answer, so a thrown exception comes back as a failed BaseResult rather than as
 * a fault. Calls that replace a list read a POST body through Fields and FieldOf; all others take
 * plain arguments. Rows are read through Text, which gives "" for a missing column or a null
 * value. Menus are SYSMENUTREE rows linked by NODEID and PARENTID, with "0" as the top parent, and
 * are walked recursively in memory. After changes to roles and highlight settings,
 * DBCompatibleJSON.BuildAsync runs so the handheld's JSON files follow the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyraTix.Entity;

namespace CityServer.OMS
{
    /// <summary>
    /// A list answer of the OMS service: the items in root and their count.
    /// </summary>
    public class RootResult<T> : BaseResult
    {
        /// <summary>
        /// Set once in the constructor from root.Count; items added to root afterwards do not
        /// change it.
        /// </summary>
        public int totalProperty;
        public List<T> root = new List<T>();

        /// <summary>
        /// The items are enumerated once, into root, so a lazy query passed here runs exactly once.
        /// </summary>
        public RootResult(IEnumerable<T> items)
        {
            success = true;
            root.AddRange(items);
            totalProperty = root.Count;
        }
    }

    /// <summary>
    /// The OMS service's mobile WebGIS operations (M_) on the database: the module tree, the map
    /// solutions and their users, the roles and their menus, the menus, the handheld settings
    /// (SYSDATADICTIONARY's 手持参数配置), the highlight configuration of the maps
    /// (CIV_MOBILE_METADATA), the handheld versions and the devices. The work is DbOper's,
    /// MetaDataTask's and MobileKeyValueArgsTask's; the JSON files the handheld reads are rebuilt
    /// by DBCompatibleJSON after a change.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The subsystem of the handheld (FLOW_GROUPS.VISIBLE, SYSMENUTREE.VISIBLE).
        /// </summary>
        private const string MobileSystem = "手持系统";

        /// <summary>
        /// The prefix of a map solution's group (DbOper.GetMobileMapIDList, ChooseMobileMap).
        /// </summary>
        private const string MapSolutionPrefix = "地图_";

        /// <summary>
        /// The job's answer as JSON, or a BaseResult with success false and the error's message
        /// when the job throws.
        /// </summary>
        private static Message Answer(Func<object> job)
        {
            // The Json call is inside the try as well, so a failure while serializing the job's
            // answer also becomes a failed BaseResult.
            try
            {
                return Json(job());
            }
            catch (Exception ex)
            {
                // Only the exception's message is logged, and the same text is sent back to the
                // caller.
                ErrorLoger.WriteLog("OMS|REST", ex.Message);
                return Json(new BaseResult { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// A null message becomes "", so a successful answer always carries a string; several
        /// callers put a new ID or a read value here.
        /// </summary>
        private static BaseResult Done(string message = "")
        {
            return new BaseResult { success = true, message = message ?? "" };
        }

        /// <summary>
        /// A refusal is returned, not thrown, so it skips the error log in Answer and reaches the
        /// client as success false with this message.
        /// </summary>
        private static BaseResult Refused(string message)
        {
            return new BaseResult { success = false, message = message };
        }

        /// <summary>
        /// The fields of a POST body, a JSON object or form fields (a=1&amp;b=2); names compared
        /// without case, a field that is not there reads as "".
        /// </summary>
        private static Dictionary<string, string> Fields(Stream requestStream)
        {
            string text;
            // The whole body is read as UTF-8 and trimmed, so whitespace before a leading "{"
            // still selects the JSON branch.
            using (var reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd().Trim();
            }
            // Names are matched case-insensitively, so "UserList" and "userList" are the same
            // field; a later duplicate overwrites an earlier one.
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (text.StartsWith("{"))
            {
                // A body that starts with "{" but is not valid JSON throws here, and Answer turns
                // that into a failed answer.
                foreach (var property in JObject.Parse(text).Properties())
                {
                    // Strings are kept as they are and JSON null becomes "". Any other token
                    // becomes its compact JSON text: {"roleID":5} reads as "5", and
                    // {"userList":[1,2]} reads as "[1,2]".
                    fields[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value
                        : property.Value.Type == JTokenType.Null ? "" : property.Value.ToString(Formatting.None);
                }
            }
            else
            {
                // ParseQueryString URL-decodes the values, and a repeated name comes back
                // comma-joined: "a=1&a=2" reads a as "1,2".
                var form = HttpUtility.ParseQueryString(text);
                // A part without "=" is listed under a null key; it is skipped here.
                foreach (string key in form.AllKeys.Where(k => k != null))
                {
                    fields[key] = form[key];
                }
            }
            return fields;
        }

        private static string FieldOf(Dictionary<string, string> fields, string name)
        {
            string value;
            // An absent field and a field with a null value both read as "", so callers cannot
            // tell them apart.
            return fields.TryGetValue(name, out value) ? value ?? "" : "";
        }

        private static string Text(DataRow row, string column)
        {
            // Convert.ToString turns DBNull into "", so a missing column, a null value and an
            // empty value all read as "".
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : "";
        }

        #region 5.1.1. 模块管理

        /// <summary>
        /// The module tree of the handheld: its roles by their groups (map solutions and station
        /// roles, which the other pages handle, left out), its map solutions and its menus as
        /// SYSMENUTREE nests them; the node whose id is select is expanded with its parents.
        /// </summary>
        public Message M_GetMobileModuleTree(string userMode, string select, string subSystemValue, string subSystemName)
        {
            return Answer(() =>
            {
                // Without a subsystem, the handheld's own subsystem is used, as Subsystem does for
                // the other calls.
                subSystemValue = string.IsNullOrEmpty(subSystemValue) ? MobileSystem : subSystemValue;
                // The root shows the display name when one is given; otherwise it shows the
                // subsystem value.
                var root = new MobileModuleTreeItem { id = "root", text = string.IsNullOrEmpty(subSystemName) ? subSystemValue : subSystemName, code = subSystemValue, level = "0", expanded = true };

                var roles = new MobileModuleTreeItem { id = "roles", text = "角色", level = "1", menuType = "ROLES" };
                foreach (DataRow row in DbOper.MobileGetRoleList(subSystemValue).Rows)
                {
                    string name = Text(row, "名称");
                    // Roles that the map-solution and station pages own are skipped here so they
                    // cannot be edited as ordinary roles.
                    if (SpecialRole.IsSpecialRole(name)) continue;
                    string group = Text(row, "备注");
                    // Only group nodes have a null roleID, so this finds the group already made
                    // for this 备注. Roles with the same 备注 share one group, and groups appear in
                    // the order of their first role; an empty 备注 makes a group with the id
                    // "group-".
                    var groupNode = roles.children.FirstOrDefault(g => g.group == group && g.roleID == null);
                    if (groupNode == null)
                    {
                        groupNode = new MobileModuleTreeItem { id = "group-" + group, text = group, group = group, level = "2", menuType = "GROUP", dragAttribute = group };
                        roles.children.Add(groupNode);
                    }
                    // Role, group, solution and menu ids carry different prefixes, so ExpandTo and
                    // the client cannot mix up equal numbers from different tables.
                    groupNode.children.Add(new MobileModuleTreeItem
                    {
                        id = "role-" + Text(row, "机构ID"), text = name, roleID = Text(row, "机构ID"), group = group,
                        description = Text(row, "描述"), level = "3", menuType = "ROLE", leaf = true, allowDrag = true, draggable = true
                    });
                }

                var solutions = new MobileModuleTreeItem { id = "solutions", text = "地图方案", level = "1", menuType = "SOLUTIONS" };
                foreach (DataRow row in DbOper.GetMobileMapConfigs("").Rows)
                {
                    // Each configuration row becomes a leaf; its ClientType is carried in the
                    // node's file field.
                    solutions.children.Add(new MobileModuleTreeItem
                    {
                        id = "solution-" + Text(row, "ID"), text = Text(row, "Name"), file = Text(row, "ClientType"), level = "2", menuType = "SOLUTION", leaf = true
                    });
                }

                var menus = new MobileModuleTreeItem { id = "menus", text = "菜单", level = "1", menuType = "MENUS" };
                // The subsystem's menus are read once and then nested in memory, rather than with
                // one query per level.
                DataTable menuTable = MobileMenus(subSystemValue);
                // "0" is the PARENTID of top menus; they sit at level 2, under the level-1 "menus"
                // node.
                AddMenuNodes(menus, menuTable, "0", 2, userMode);

                root.children.AddRange(new[] { roles, solutions, menus });
                // The four fixed nodes are forced to be non-leaf, so the client shows them as
                // folders even when they are empty.
                foreach (var node in new[] { root, roles, solutions, menus })
                {
                    node.leaf = false;
                }
                if (!string.IsNullOrEmpty(select))
                {
                    // Only the matched node's ancestors are expanded; see ExpandTo.
                    ExpandTo(root, select);
                }
                // The tree is answered as a list holding the single root.
                return new List<MobileModuleTreeItem> { root };
            });
        }

        private static DataTable MobileMenus(string subSystemValue)
        {
            // Siblings come out in ORDERID order, with NODEID breaking ties; AddMenuNodes and
            // RoleMenuNodes keep that order. The subsystem is passed as a parameter.
            return DbOper.MobileExecuteDataTable("select * from SYSMENUTREE where VISIBLE = @visible order by ORDERID, NODEID",
                new[] { new System.Data.SqlClient.SqlParameter("@visible", subSystemValue) });
        }

        private static void AddMenuNodes(MobileModuleTreeItem parent, DataTable menuTable, string parentID, int level, string userMode)
        {
            // The whole table is scanned for each parent, so every menu is visited once per level
            // of nesting.
            foreach (DataRow row in menuTable.Rows)
            {
                // PARENTID is compared as text, so the top level is matched by the string "0".
                if (Text(row, "PARENTID") != parentID) continue;
                // A row without PAGEURL is a menu group that holds other menus. Only the "admin"
                // user mode may drag nodes, but every menu node accepts drops.
                var node = new MobileModuleTreeItem
                {
                    id = "menu-" + Text(row, "NODEID"), menuID = Text(row, "NODEID"), text = Text(row, "NODENAME"), code = Text(row, "PAGEURL"),
                    iconCls = Text(row, "DEFAULTIMGURL"), level = level.ToString(), menuType = string.IsNullOrEmpty(Text(row, "PAGEURL")) ? "GROUP" : "MENU",
                    allowDrag = userMode == "admin", allowDrop = true, draggable = userMode == "admin", isTarget = true
                };
                // The children are built first, so leaf can be set from whether any were found.
                AddMenuNodes(node, menuTable, node.menuID, level + 1, userMode);
                node.leaf = node.children.Count == 0;
                parent.children.Add(node);
            }
        }

        /// <summary>
        /// A depth-first search that matches a node by its tree id, menu ID or role ID. It marks
        /// every ancestor of the first match as expanded, but not the match itself. For example, a
        /// select of "12" matching menu 12 under group menu 3 expands menu 3, the "menus" node and
        /// the root.
        /// </summary>
        private static bool ExpandTo(MobileModuleTreeItem node, string id)
        {
            if (node.id == id || node.menuID == id || node.roleID == id) return true;
            foreach (var child in node.children)
            {
                if (ExpandTo(child, id))
                {
                    node.expanded = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The handheld's home page theme (SYSDATADICTIONARY's HomePage, "normal" without it).
        /// </summary>
        public Message M_GetTheme()
        {
            // The theme string is sent back as the answer's message.
            return Answer(() => Done(DbOper.MobileGetTheme()));
        }

        #endregion

        #region 5.1.2. 地图方案

        /// <summary>
        /// A new map solution: its group 地图_name, which users are assigned to, and its map
        /// configuration (CIV_MAP_MOBILE, made when it is not there yet) for the client type.
        /// </summary>
        public Message M_AddMapSolution(string name, string subSystemValue, string clientType)
        {
            return Answer(() =>
            {
                // The checks run before anything is written, so a refused solution leaves no group
                // and no configuration behind.
                if (string.IsNullOrWhiteSpace(name)) return Refused("方案名称不能为空");
                if (DbOper.MobileCheckMapSolution(name)) return Refused("方案[" + name + "]已经存在");
                // The configuration table is created if it is missing, before the first insert
                // needs it.
                if (!DbOper.MobileCheckTable()) DbOper.MobileCreateTable();
                // The solution's group carries the prefix, while the configuration row below is
                // keyed by the bare name; the other solution calls keep this same pairing.
                DbOper.MobileAddMapSolution(MapSolutionPrefix + name, "", Subsystem(subSystemValue));
                // A new solution starts with the JSON of a default MobileMapSolution, and a null
                // client type is stored as "".
                DbOper.MobileAddMapSolutionNew(name, JsonConvert.SerializeObject(new MobileMapSolution()), clientType ?? "");
                return Done();
            });
        }

        /// <summary>
        /// The map solution, its users' assignment and its configuration deleted; the
        /// configuration table goes when its last solution does.
        /// </summary>
        public Message M_DeleteMapSolution(string name, string subSystemValue, string clientType)
        {
            return Answer(() =>
            {
                // Existence is checked by the bare name; the group is then deleted under its
                // prefixed name.
                if (!DbOper.MobileCheckMapSolution(name)) return Refused("方案[" + name + "]不存在");
                DbOper.MobileDeleteMapSolution(MapSolutionPrefix + name, Subsystem(subSystemValue));
                DbOper.MobileDeleteMapSolutionNew(name, clientType ?? "");
                // Runs after both deletes, so it sees the table without this solution.
                DbOper.MobileCheckIsNull();
                return Done();
            });
        }

        public Message M_EditMapSolution(string oldName, string newName, string subSystemValue, string clientType)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(newName)) return Refused("方案名称不能为空");
                if (!DbOper.MobileCheckMapSolution(oldName)) return Refused("方案[" + oldName + "]不存在");
                // Keeping the same name skips the duplicate check, so a save without a rename is
                // not refused as a clash with itself.
                if (newName != oldName && DbOper.MobileCheckMapSolution(newName)) return Refused("方案[" + newName + "]已经存在");
                // The group is renamed under its prefixed names and the configuration under its
                // bare names, so the two stay paired.
                DbOper.MobileEditMapSolution(MapSolutionPrefix + oldName, MapSolutionPrefix + newName, "", Subsystem(subSystemValue));
                DbOper.MobileEditMapSolutionName(oldName, newName, clientType ?? "");
                return Done();
            });
        }

        /// <summary>
        /// The users assigned to the map solution.
        /// </summary>
        public Message M_GetUserByMapSolution(string name, string subSystemValue)
        {
            // The users are looked up through the solution's prefixed group name.
            return Answer(() => UserItems(DbOper.MobileGetUserByMapSolution(MapSolutionPrefix + name, Subsystem(subSystemValue))));
        }

        /// <summary>
        /// The map solution's users replaced by userList (user IDs, comma-separated; a user leaves
        /// the other solutions). Body: userList, name, subSystemValue.
        /// </summary>
        public Message M_ChooseUserToMapSolution(Stream requestStream)
        {
            return Answer(() =>
            {
                var fields = Fields(requestStream);
                // Missing fields read as "", so a body without name targets the group named by the
                // bare prefix.
                DbOper.MobileChooseUserToMapSolution(FieldOf(fields, "userList"), MapSolutionPrefix + FieldOf(fields, "name"), Subsystem(FieldOf(fields, "subSystemValue")));
                return Done();
            });
        }

        private static string Subsystem(string subSystemValue)
        {
            return string.IsNullOrEmpty(subSystemValue) ? MobileSystem : subSystemValue;
        }

        /// <summary>
        /// Users of a query that names them by 用户ID and 名称.
        /// </summary>
        private static GetUserList UserItems(DataTable table)
        {
            // Only the user ID and the name are filled in; the other UserItem fields stay unset.
            var result = new GetUserList();
            foreach (DataRow row in table.Rows)
            {
                result.root.Add(new UserItem { userID = Text(row, "用户ID"), userName = Text(row, "名称") });
            }
            // Set once all users are added, so the count matches root.
            result.totalProperty = result.root.Count;
            return result;
        }

        #endregion

        #region 5.1.4. 手持参数配置

        /// <summary>
        /// The handheld settings (made from their defaults the first time).
        /// </summary>
        public Message M_GetKeyValue()
        {
            // The loaded pairs are wrapped in RootResult, so totalProperty equals their count.
            return Answer(() => new RootResult<MobileKeyValuePair>(MobileKeyValueArgsTask.LoadFromDB()));
        }

        public Message M_AddKeyValue(string label, string desc, string key, string value)
        {
            // The object that MobileKeyValueArgsTask returns is sent as the answer unchanged.
            return Answer(() => MobileKeyValueArgsTask.MobileAddKeyValue(label, desc, key, value));
        }

        public Message M_EditKeyValue(int id, string label, string desc, string key, string value)
        {
            return Answer(() => MobileKeyValueArgsTask.MobileEditKeyValue(id, label, desc, key, value));
        }

        public Message M_DeleteKeyValue(string key)
        {
            return Answer(() => MobileKeyValueArgsTask.MobileDeleteKeyValue(key));
        }

        public Message M_ResetKeyValue()
        {
            return Answer(() => MobileKeyValueArgsTask.MobileResetKeyValue());
        }

        #endregion

        #region 5.1.5. 菜单

        /// <summary>
        /// The menu (its alias is SYSMENUTREE's NODENAME, its name PAGEURL, its icon
        /// DEFAULTIMGURL) with the roles it is granted to.
        /// </summary>
        public Message M_GetMenu(string menuID)
        {
            return Answer(() =>
            {
                DataRow row = MenuRow(menuID);
                // An unknown menu ID is refused before its roles are queried.
                if (row == null) return Refused("菜单[" + menuID + "]不存在");
                // The roles are materialized once, so both joins below walk the same rows in the
                // same order. For roles (7, A) and (9, B), the lists are "7,9" and "A,B", matched
                // by position.
                var roles = DbOper.MobileGetRoleByMenu(menuID).Rows.Cast<DataRow>().ToList();
                return new RootResult<MobileGetSubMenuResultItem>(new[]
                {
                    new MobileGetSubMenuResultItem
                    {
                        menuID = Text(row, "NODEID"), parentID = Text(row, "PARENTID"), menuAlias = Text(row, "NODENAME"), menuName = Text(row, "PAGEURL"),
                        menuIcon = Text(row, "DEFAULTIMGURL"), relatedRoleList = string.Join(",", roles.Select(r => Text(r, "机构ID"))),
                        relatedRoleNameList = string.Join(",", roles.Select(r => Text(r, "名称")))
                    }
                });
            });
        }

        private static DataRow MenuRow(string menuID)
        {
            // Only the first row is used; a null menuID is queried as "".
            DataTable table = DbOper.MobileExecuteDataTable("select * from SYSMENUTREE where NODEID = @menuID",
                new[] { new System.Data.SqlClient.SqlParameter("@menuID", menuID ?? "") });
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        /// <summary>
        /// The roles' codes (FLOW_GROUPS.编码, which SYSPURVIEW grants by) of a list of role IDs
        /// or codes.
        /// </summary>
        private static string RoleCodes(string relatedRoleList)
        {
            var codes = new List<string>();
            // Empty entries are dropped and each entry is trimmed, so "3,,5 " yields lookups for
            // "3" and "5".
            foreach (string id in (relatedRoleList ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // An entry matches either a role's 机构ID as text or its 编码, so IDs and codes can be
                // mixed. The lookups run one query per entry.
                object code = DbOper.MobileExecuteScalar("select 编码 from FLOW_GROUPS where convert(varchar(20), 机构ID) = @id or 编码 = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", id.Trim()) });
                // Entries that match no role are dropped silently, so the joined list may be
                // shorter than the input.
                if (code != null) codes.Add(code.ToString());
            }
            return string.Join(",", codes);
        }

        public Message M_EditMenu(string menuID, string menuAlias, string menuName, string menuIcon, string relatedRoleList)
        {
            return Answer(() =>
            {
                // The menu must exist before the new name is checked or anything is written.
                if (MenuRow(menuID) == null) return Refused("菜单[" + menuID + "]不存在");
                if (string.IsNullOrWhiteSpace(menuAlias)) return Refused("菜单名称不能为空");
                // Grants are stored as role codes, so the ID list is converted through RoleCodes
                // first.
                DbOper.MobileEditMenu(menuID, menuAlias, menuName ?? "", menuIcon ?? "", RoleCodes(relatedRoleList));
                return Done();
            });
        }

        /// <summary>
        /// The menu and the menus under it, with their grants.
        /// </summary>
        public Message M_DeleteMenu(string menuID, string subSystemValue)
        {
            return Answer(() =>
            {
                if (MenuRow(menuID) == null) return Refused("菜单[" + menuID + "]不存在");
                // All of the subsystem's menus are loaded once, to find the descendants in memory.
                DataTable menus = MobileMenus(Subsystem(subSystemValue));
                var doomed = new List<string> { menuID };
                // doomed grows while it is being walked, so each pass adds the children of one
                // menu already listed. Deleting 5, whose children are 8 and 9, where 9 has child
                // 12, gives [5, 8, 9, 12].
                for (int i = 0; i < doomed.Count; i++)
                {
                    doomed.AddRange(menus.Rows.Cast<DataRow>().Where(r => Text(r, "PARENTID") == doomed[i]).Select(r => Text(r, "NODEID")));
                }
                // Menus are deleted in the order they were found, parents before their children.
                doomed.ForEach(DbOper.MobileDeleteMenu);
                return Done();
            });
        }

        /// <summary>
        /// A menu under parentID (0 for a top menu); the answer's message is its ID. A name that
        /// the subsystem already has is refused.
        /// </summary>
        public Message M_AddMenu(string parentID, string menuAlias, string menuName, string menuIcon, string subSystemValue, string relatedRoleList)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(menuAlias) || string.IsNullOrWhiteSpace(menuName)) return Refused("菜单名称不能为空");
                // PAGEURL must be unique across the whole subsystem, not only among siblings.
                if (MobileMenus(Subsystem(subSystemValue)).Rows.Cast<DataRow>().Any(r => Text(r, "PAGEURL") == menuName)) return Refused("菜单[" + menuName + "]已经存在");
                // An empty parent becomes "0", a top menu; the ID that MobileAddMenu returns is
                // sent as the message.
                return Done(DbOper.MobileAddMenu(string.IsNullOrEmpty(parentID) ? "0" : parentID, menuAlias, menuName, menuIcon ?? "", Subsystem(subSystemValue), RoleCodes(relatedRoleList)));
            });
        }

        /// <summary>
        /// A menu group (a menu without a page, which holds menus) under parentID; a group of the
        /// same name beside it is refused.
        /// </summary>
        public Message M_AddMenu_Group(string parentID, string menuAlias, string menuName, string menuIcon, string subSystemValue, string relatedRoleList)
        {
            return Answer(() =>
            {
                // The parent is normalized before the duplicate check, so an empty parent and "0"
                // compare as the same place.
                parentID = string.IsNullOrEmpty(parentID) ? "0" : parentID;
                if (string.IsNullOrWhiteSpace(menuAlias)) return Refused("菜单组名称不能为空");
                // Group names only need to be unique among siblings, matched by NODENAME.
                if (MobileMenus(Subsystem(subSystemValue)).Rows.Cast<DataRow>().Any(r => Text(r, "PARENTID") == parentID && Text(r, "NODENAME") == menuAlias))
                    return Refused("菜单组[" + menuAlias + "]已经存在");
                // An empty PAGEURL is what makes the new row a group wherever the menus are read.
                return Done(DbOper.MobileAddMenu(parentID, menuAlias, "", menuIcon ?? "", Subsystem(subSystemValue), RoleCodes(relatedRoleList)));
            });
        }

        /// <summary>
        /// The title of the handheld's home page (menu_setting.json's Title).
        /// </summary>
        public Message M_GetTitle()
        {
            // A null Title in the file is answered as "".
            return Answer(() => Done(MobileRoleTask.LoadMobileMenu(MobileSystem).Title ?? ""));
        }

        public Message M_SetTitle(string mobileTitle)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(mobileTitle)) return Refused("标题不能为空");
                // The whole file is loaded and only Title changes, so the other settings are
                // written back as they were read.
                MobileMenu menu = MobileRoleTask.LoadMobileMenu(MobileSystem);
                menu.Title = mobileTitle;
                SaveMenuSetting(menu);
                return Done();
            });
        }

        private static void SaveMenuSetting(MobileMenu menu)
        {
            // The folder is created first, so the write below cannot fail on a missing directory.
            Directory.CreateDirectory(Path.GetDirectoryName(MobileConfigPath.menuSettingFile));
            Utility.ToolSaveFile(MobileConfigPath.menuSettingFile);
            // The file is written in the system's default encoding and indented; readers of
            // menu_setting.json have to use the same encoding.
            File.WriteAllText(MobileConfigPath.menuSettingFile, JsonConvert.SerializeObject(menu, Formatting.Indented), Encoding.Default);
        }

        /// <summary>
        /// The subsystem's menus made again from menu_setting.json: a group for the main menus,
        /// one for the map tool bar and one for the map's "more" menu, each holding the file's
        /// menus under their IDs; the grants of the old menus go with them.
        /// </summary>
        public Message M_ResetMenu(string subSystemValue)
        {
            return Answer(() =>
            {
                subSystemValue = Subsystem(subSystemValue);
                MobileMenu menu = MobileRoleTask.LoadMobileMenu(subSystemValue);
                // An empty file is refused before anything is deleted, so a reset cannot leave the
                // subsystem with no menus.
                if (menu.MainMenus.Count + menu.MapToolBars.Count + menu.MapMoreMenus.Count == 0) return Refused("菜单配置文件中没有菜单");
                // Every menu of the subsystem is deleted one by one before the file's menus are
                // added.
                foreach (DataRow row in MobileMenus(subSystemValue).Rows)
                {
                    DbOper.MobileDeleteMenu(Text(row, "NODEID"));
                }
                // Each of the file's three lists becomes a top-level group named after its
                // property, such as "MainMenus".
                var groups = new[] { Tuple.Create("MainMenus", menu.MainMenus), Tuple.Create("MapToolBars", menu.MapToolBars), Tuple.Create("MapMoreMenus", menu.MapMoreMenus) };
                foreach (var group in groups)
                {
                    // The group's new ID becomes the parent of that list's menus.
                    string groupID = DbOper.MobileAddMenu("0", group.Item1, "", "", subSystemValue, "");
                    foreach (MobileMenuItem item in group.Item2)
                    {
                        AddMenuItem(item, groupID, subSystemValue);
                    }
                }
                return Done();
            });
        }

        /// <summary>
        /// Adds one menu from the file and then its children, recursively. The alias falls back to
        /// the name when the file gives no alias.
        /// </summary>
        private static void AddMenuItem(MobileMenuItem item, string parentID, string subSystemValue)
        {
            string id = DbOper.MobileAddMenu(parentID, item.Alias ?? item.Name, item.Name ?? "", item.Icon ?? "", subSystemValue, "");
            // The row takes the file's MenuID only when one is given, differs from the generated
            // ID, and no row already has it; otherwise the generated ID is kept. For example, a
            // generated 40 with a free MenuID of 7 is renumbered to 7.
            if (!string.IsNullOrEmpty(item.MenuID) && item.MenuID != id
                && DbOper.MobileExecuteScalar("select NODEID from SYSMENUTREE where NODEID = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", item.MenuID) }) == null)
            {
                // NODEID and ID0 are both set to the file's ID.
                DbOper.MobileExecuteNonQuery("update SYSMENUTREE set NODEID = @id, ID0 = @id where NODEID = @old",
                    new[] { new System.Data.SqlClient.SqlParameter("@id", item.MenuID), new System.Data.SqlClient.SqlParameter("@old", id) });
                id = item.MenuID;
            }
            // Children are added after any renumbering, so their PARENTID is the menu's final ID.
            foreach (MobileMenuItem child in item.children)
            {
                AddMenuItem(child, id, subSystemValue);
            }
        }

        public Message M_DragMenu(string menuList)
        {
            return Answer(() =>
            {
                // Only emptiness is checked here; the list is passed as it is to
                // DbOper.MobileDragMenu.
                if (string.IsNullOrEmpty(menuList)) return Refused("菜单列表不能为空");
                DbOper.MobileDragMenu(menuList);
                return Done();
            });
        }

        public Message M_DragMainMenu(string menuID, string newParentID, string menuList)
        {
            return Answer(() =>
            {
                // Only the moved menu is checked for existence; newParentID and menuList are
                // passed on unchecked.
                if (MenuRow(menuID) == null) return Refused("菜单[" + menuID + "]不存在");
                DbOper.MobileDragMainMenu(menuID, newParentID, menuList);
                return Done();
            });
        }

        #endregion

        #region 5.1.6. 角色

        /// <summary>
        /// The subsystem's roles, the map solutions and station roles left out.
        /// </summary>
        public Message M_GetRoleListPlain(string subSystemValue)
        {
            return Answer(() =>
            {
                // The answer's list starts empty, so a subsystem without roles answers success
                // with no items.
                var result = new MobileGetRoleListPlainResult { success = true };
                foreach (DataRow row in DbOper.MobileGetRoleList(Subsystem(subSystemValue)).Rows)
                {
                    // The same filter as in the module tree, so both pages list the same roles.
                    if (SpecialRole.IsSpecialRole(Text(row, "名称"))) continue;
                    result.list.Add(new MobileGetRoleListPlainItem { roleID = Text(row, "机构ID"), roleName = Text(row, "名称"), group = Text(row, "备注"), description = Text(row, "描述") });
                }
                return result;
            });
        }

        /// <summary>
        /// A role of the subsystem; the answer's message is its ID. A taken name, or one that
        /// starts as the map solutions and station roles do, is refused.
        /// </summary>
        public Message M_AddRole(string roleName, string group, string description, string subSystemValue)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(roleName)) return Refused("角色名称不能为空");
                // The refusal message names the special prefixes through SpecialRole, so it
                // follows whatever IsSpecialRole checks.
                if (SpecialRole.IsSpecialRole(roleName)) return Refused("角色名称不能以" + SpecialRole.GetSpecialRoleString() + "开头");
                // null is passed where M_EditRole passes the role's own ID.
                if (RoleNameTaken(roleName, Subsystem(subSystemValue), null)) return Refused("角色[" + roleName + "]已经存在");
                // The new role's ID is converted to text and sent as the message.
                return Done(DbOper.MobileAddRole(roleName, group ?? "", description ?? "", Subsystem(subSystemValue)).ToString());
            });
        }

        public Message M_EditRole(string roleID, string roleName, string group, string description)
        {
            return Answer(() =>
            {
                // One query both proves that the role exists and gives its subsystem. The "as
                // string" cast turns a missing row, or a non-text value, into null, which is
                // refused.
                string subsystem = DbOper.MobileExecuteScalar("select VISIBLE from FLOW_GROUPS where 机构ID = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", roleID ?? "") }) as string;
                if (subsystem == null) return Refused("角色[" + roleID + "]不存在");
                if (string.IsNullOrWhiteSpace(roleName)) return Refused("角色名称不能为空");
                // Name clashes are checked within the role's own subsystem, passing its ID.
                if (RoleNameTaken(roleName, subsystem, roleID)) return Refused("角色[" + roleName + "]已经存在");
                // The old name is read before the edit overwrites it, because the rebuild below
                // needs it.
                string oldName = RoleName(roleID);
                DbOper.MobileEditRole(roleID, roleName, group ?? "", description ?? "");
                // The files are rebuilt only on a rename: first for the old name with an empty ID,
                // then for the new name with the role's ID.
                if (oldName != roleName)
                {
                    DBCompatibleJSON.BuildAsync(Target.Role, oldName, "");
                    DBCompatibleJSON.BuildAsync(Target.Role, roleName, roleID);
                }
                return Done();
            });
        }

        private static string RoleName(string roleID)
        {
            // Convert.ToString(null) gives "", so an unknown role reads as an empty name, which
            // the callers treat as "does not exist".
            return Convert.ToString(DbOper.MobileExecuteScalar("select 名称 from FLOW_GROUPS where 机构ID = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", roleID ?? "") }));
        }

        /// <summary>
        /// The role with its users and grants; its menu file goes with it.
        /// </summary>
        public Message M_DeleteRole(string roleID)
        {
            return Answer(() =>
            {
                // The name is read before the delete, because it can no longer be looked up
                // afterwards.
                string roleName = RoleName(roleID);
                if (string.IsNullOrEmpty(roleName)) return Refused("角色[" + roleID + "]不存在");
                DbOper.MobileDeleteRole(roleID);
                // Runs after the database delete, so the rebuild sees the role as gone.
                DBCompatibleJSON.BuildAsync(Target.Role, roleName, roleID);
                return Done();
            });
        }

        public Message M_GetUserByRole(string roleID)
        {
            return Answer(() => UserItems(DbOper.MobileGetUserByRole(roleID)));
        }

        /// <summary>
        /// The role's users replaced by userList (user IDs, comma-separated). Body: userList,
        /// roleID.
        /// </summary>
        public Message M_ChooseUserToRole(Stream requestStream)
        {
            return Answer(() =>
            {
                var fields = Fields(requestStream);
                // Existence is proven by a non-empty name before the users are replaced.
                if (string.IsNullOrEmpty(RoleName(FieldOf(fields, "roleID")))) return Refused("角色[" + FieldOf(fields, "roleID") + "]不存在");
                DbOper.MobileChooseUserToRole(FieldOf(fields, "userList"), FieldOf(fields, "roleID"));
                return Done();
            });
        }

        /// <summary>
        /// The subsystem's menus as a tree, those granted to the role checked, with the title of
        /// the role's home page.
        /// </summary>
        public Message M_GetMenuByRole(string roleID, string roleName, string subSystemValue)
        {
            return Answer(() =>
            {
                // A set of the granted NODEIDs, so each menu's check below is a single lookup.
                var granted = new HashSet<string>(DbOper.MobileGetMenuByRole(roleID).Rows.Cast<DataRow>().Select(r => Text(r, "NODEID")));
                // A given roleName is used as it is, even "", and only a null one is looked up;
                // the title follows that name.
                var result = new MobileGetMenuByRoleResult { success = true, mobileTitle = MobileRoleTask.GetTitle(roleName ?? RoleName(roleID)) };
                DataTable menus = MobileMenus(Subsystem(subSystemValue));
                // The tree starts at the top menus, whose PARENTID is "0".
                result.root.AddRange(RoleMenuNodes(menus, "0", granted));
                return result;
            });
        }

        /// <summary>
        /// Builds the same nesting as AddMenuNodes, but as role items with a checked flag.
        /// </summary>
        private static List<MobileGetMenuByRoleItem> RoleMenuNodes(DataTable menus, string parentID, HashSet<string> granted)
        {
            var nodes = new List<MobileGetMenuByRoleItem>();
            foreach (DataRow row in menus.Rows)
            {
                if (Text(row, "PARENTID") != parentID) continue;
                var node = new MobileGetMenuByRoleItem
                {
                    id = Text(row, "NODEID"), text = Text(row, "NODENAME"), name = Text(row, "PAGEURL"), @checked = granted.Contains(Text(row, "NODEID")),
                    type = string.IsNullOrEmpty(Text(row, "PAGEURL")) ? "group" : "menu"
                };
                node.children.AddRange(RoleMenuNodes(menus, node.id, granted));
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// The role's menus replaced by menuList (menu IDs, comma-separated); the role's menu
        /// file is made again. Body: roleID, roleName, menuList.
        /// </summary>
        public Message M_SetMenuToRole(Stream requestStream)
        {
            return Answer(() =>
            {
                var fields = Fields(requestStream);
                string roleID = FieldOf(fields, "roleID");
                string roleName = RoleName(roleID);
                if (string.IsNullOrEmpty(roleName)) return Refused("角色[" + roleID + "]不存在");
                // The grants are written before the role's file is rebuilt, so the rebuild sees
                // the new menu list.
                DbOper.MobileSetMenuToRole(roleID, FieldOf(fields, "menuList"));
                DBCompatibleJSON.BuildAsync(Target.Role, roleName, roleID);
                return Done();
            });
        }

        /// <summary>
        /// The groups of the subsystem's roles.
        /// </summary>
        public Message M_GetRoleGroup(string subSystemValue, string subSystemName)
        {
            // Empty 备注 values are dropped; each group is sent with its name as both text and
            // value.
            return Answer(() => new RootResult<DataDictionaryGetOrderResultItem>(DbOper.MobileGetRoleGroup(Subsystem(subSystemValue)).Rows.Cast<DataRow>()
                .Select(r => Text(r, "备注")).Where(g => g != "").Select(g => new DataDictionaryGetOrderResultItem { text = g, value = g })));
        }

        public Message M_SetRoleGroupName(string oldName, string newName, string subSystemValue, string subSystemName)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(newName)) return Refused("组名不能为空");
                // A null old name is passed as "".
                DbOper.MobileSetRoleGroupName(oldName ?? "", newName, Subsystem(subSystemValue));
                return Done();
            });
        }

        #endregion

        #region 5.2. 高亮配置

        /// <summary>
        /// The maps with a highlight configuration (CIV_MOBILE_METADATA, filled the first time
        /// from the handheld's metadata files).
        /// </summary>
        public Message M_GetMapList()
        {
            // Each map name is sent as both text and value.
            return Answer(() => new RootResult<MobileCommonItem>(MetaDataTask.GetMapList().Select(m => new MobileCommonItem { text = m, value = m })));
        }

        public Message M_GetLayerList(string mapName)
        {
            return Answer(() =>
            {
                var result = new MobileGetLayerListResult { success = true };
                // Each layer carries its name, its equipment flag and its current highlight field.
                result.root.AddRange(MetaDataTask.GetLayerList(mapName).Select(l => new MobileGetLayerListItem { layerName = l.LayerName, isEquipment = l.IsEquipment, highlightField = l.HighlightField }));
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        public Message M_GetFieldList(string mapName, string layerName)
        {
            return Answer(() =>
            {
                // An unknown layer is refused before any field is read.
                if (!MetaDataTask.GetLayerList(mapName).Any(l => l.LayerName == layerName)) return Refused("地图[" + mapName + "]没有图层[" + layerName + "]");
                string highlight = MetaDataTask.GetLayerList(mapName).First(l => l.LayerName == layerName).HighlightField;
                var result = new MobileGetFieldListResult { success = true };
                // Empty field names are dropped. Only the field whose name equals the layer's
                // highlight field exactly is marked.
                result.root.AddRange(MetaDataTask.GetFieldList(mapName, layerName).Where(f => f != "").Select(f => new MobileGetFieldListItem { fieldName = f, isHighlight = f == highlight }));
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// Shared frame for the highlight edits. A map with no layers is refused, and so is a named
        /// layer the map lacks; a null layerName skips the layer check for whole-map jobs. The
        /// files are rebuilt only after job returns; if it throws, Answer reports the error and
        /// nothing is rebuilt.
        /// </summary>
        private static Message HighlightJob(string mapName, string layerName, Action job)
        {
            return Answer(() =>
            {
                var layers = MetaDataTask.GetLayerList(mapName);
                if (layers.Count == 0) return Refused("地图[" + mapName + "]没有高亮配置");
                if (layerName != null && !layers.Any(l => l.LayerName == layerName)) return Refused("地图[" + mapName + "]没有图层[" + layerName + "]");
                job();
                DBCompatibleJSON.BuildAsync(Target.MetaData, mapName);
                return Done();
            });
        }

        public Message M_SetHighlightField(string mapName, string layerName, string fieldName)
        {
            // A null layer becomes "", so the layer check still runs and refuses it.
            return HighlightJob(mapName, layerName ?? "", () => MetaDataTask.SetHighlightField(mapName, layerName, fieldName ?? ""));
        }

        public Message M_DeleteHighlightField(string mapName, string layerName)
        {
            return HighlightJob(mapName, layerName ?? "", () => MetaDataTask.DeleteHighlightField(mapName, layerName));
        }

        public Message M_ResetHighlightField(string mapName)
        {
            // A null layer makes this a whole-map job with no layer check.
            return HighlightJob(mapName, null, () => MetaDataTask.ResetHighlightField(mapName));
        }

        /// <summary>
        /// The layer's equipment switch turned over.
        /// </summary>
        public Message M_SetIsEquipment(string mapName, string layerName)
        {
            // The map and the layer are checked first; the flag itself is turned over by
            // MetaDataTask.
            return HighlightJob(mapName, layerName ?? "", () => MetaDataTask.SetIsEquipment(mapName, layerName));
        }

        /// <summary>
        /// The keyword made the highlight field of every layer of the map that has a field of its
        /// name.
        /// </summary>
        public Message M_HighLightBatchSet(string mapName, string keyword)
        {
            // A null keyword is passed as "".
            return HighlightJob(mapName, null, () => MetaDataTask.HighLightBatchSet(mapName, keyword ?? ""));
        }

        /// <summary>
        /// A map of a metadata file (a list of layer-name/fields pairs, as the handheld's
        /// MetaData folder holds them) added to the configuration under the file's name.
        /// </summary>
        public Message M_HighLightAddMap(string dataPath)
        {
            return Answer(() =>
            {
                // An empty path or a missing file is refused before anything is read.
                if (string.IsNullOrEmpty(dataPath) || !File.Exists(dataPath)) return Refused("文件[" + dataPath + "]不存在");
                // The map takes the file's name without its extension: "Pipe.json" becomes "Pipe".
                string mapName = Path.GetFileNameWithoutExtension(dataPath);
                // Called so the configuration is filled from the metadata files before the
                // duplicate check below counts its rows.
                MetaDataTask.GetMapList();
                if (DbOper.MobileCheckMetaData(mapName) > 0) return Refused("地图[" + mapName + "]已经配置");
                // The file is read in the system's default encoding; bad JSON throws, and Answer
                // reports the error.
                var metaData = JsonConvert.DeserializeObject<List<MobileKeyValuePair>>(File.ReadAllText(dataPath, Encoding.Default));
                MetaDataTask.HighLightAddMap(mapName, metaData);
                DBCompatibleJSON.BuildAsync(Target.MetaData, mapName);
                // The new map's name is sent as the message.
                return Done(mapName);
            });
        }

        public Message M_DeleteMapHighlightConfig(string mapName)
        {
            return HighlightJob(mapName, null, () => MetaDataTask.DeleteMapHighlightConfig(mapName));
        }

        /// <summary>
        /// The map services of the solution (MapServers) whose names hold the key and that have
        /// no highlight configuration yet.
        /// </summary>
        public Message M_GetOnlineMapList(string key)
        {
            return Answer(() =>
            {
                // The names of maps that are already configured, so they are left out of the
                // offer.
                var configured = new HashSet<string>(MetaDataTask.GetMapList());
                var result = new OnlineMapList { success = true };
                // Map services are listed in name order. The key matches anywhere in the name,
                // ignoring case, and an empty key keeps every service.
                foreach (var name in CityServer.Lawer.GISServerK9.supportClasses.MemoryCacheK9.mapServerDictionary.Keys.OrderBy(k => k))
                {
                    if (configured.Contains(name) || (!string.IsNullOrEmpty(key) && name.IndexOf(key, StringComparison.OrdinalIgnoreCase) < 0)) continue;
                    result.root.Add(new MobileCommonItem { text = name, value = name });
                }
                return result;
            });
        }

        /// <summary>
        /// A map service's layers and their fields (its MapServers file) added to the
        /// configuration.
        /// </summary>
        public Message M_HighLightAddOnlineMap(string mapName)
        {
            return Answer(() =>
            {
                CityServer.DataTypes.MapServiceInfo info;
                // A null name is refused before the lookup, together with names that have no map
                // service.
                if (mapName == null || !CityServer.Lawer.GISServerK9.supportClasses.MemoryCacheK9.mapServerDictionary.TryGetValue(mapName, out info)) return Refused("地图服务[" + mapName + "]不存在");
                // As in M_HighLightAddMap, fills the configuration before checking for the map.
                MetaDataTask.GetMapList();
                if (DbOper.MobileCheckMetaData(mapName) > 0) return Refused("地图[" + mapName + "]已经配置");
                var metaData = new List<MobileKeyValuePair>();
                foreach (var layer in info.layers)
                {
                    var details = info.GetLayerDetails(layer.id);
                    // OID and element-ID fields are left out. A layer without details or fields
                    // gets an empty field list.
                    var fields = details == null || details.fields == null ? new List<string>() : details.fields.Where(f => f.type != "civFieldTypeOID" && f.type != "civFieldTypeElemID").Select(f => f.name).ToList();
                    // Each layer becomes a name and comma-joined fields pair, the same shape as a
                    // file import.
                    metaData.Add(new MobileKeyValuePair { Key = layer.name, Value = string.Join(",", fields) });
                }
                MetaDataTask.HighLightAddMap(mapName, metaData);
                DBCompatibleJSON.BuildAsync(Target.MetaData, mapName);
                return Done(mapName);
            });
        }

        #endregion

        #region 5.4. 版本与设备

        public Message M_GetMobileVersionTopOne()
        {
            // The value is sent as the answer's message.
            return Answer(() => Done(DbOper.MobileGetVersionTopOne()));
        }

        /// <summary>
        /// The handheld versions the users have (FLOW_USERS.备注), each once.
        /// </summary>
        public Message M_GetVersionList()
        {
            // Versions are compared as text in descending order, so "2.9" lists above "2.10".
            return Answer(() => new RootResult<MobileCommonItem>(DbOper.MobileGetVersionList().Rows.Cast<DataRow>().Select(r => Text(r, "备注"))
                .Where(v => v != "").Distinct().OrderByDescending(v => v).Select(v => new MobileCommonItem { text = v, value = v })));
        }

        /// <summary>
        /// The users with a version (all users with one when version is empty), by department.
        /// </summary>
        public Message M_GetUserInfoByVersion(string version)
        {
            return Answer(() =>
            {
                var result = new GetUserList();
                // The version is passed on as it is, without a null check.
                foreach (DataRow row in DbOper.MobileGetUsersByVersion(version).Rows)
                {
                    result.root.Add(new UserItem
                    {
                        OUID = Text(row, "机构ID"), OUName = Text(row, "机构名称"), userID = Text(row, "用户ID"), userName = Text(row, "用户名称"),
                        loginName = Text(row, "loginName"), wxid = Text(row, "wxid"), ddid = Text(row, "ddid"), phone = Text(row, "phone"), email = Text(row, "email")
                    });
                }
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// The handheld users whose login or name holds the key; with type "version", the users
        /// whose version holds it.
        /// </summary>
        public Message M_GetUserByKey(string key, string type)
        {
            return Answer(() =>
            {
                var result = new MobileGetUserByKeyResult { success = true };
                // type "version" switches to the version query, which names its columns
                // differently, so two shapes of item are built below.
                DataTable table = type == "version" ? DbOper.MobileGetUsersByVersion(key ?? "") : DbOper.MobileFindUser(key ?? "");
                foreach (DataRow row in table.Rows)
                {
                    // Only the find-user query fills version; items from the version query leave
                    // it unset.
                    result.root.Add(type == "version"
                        ? new MobileFindUserResultItem { OUID = Text(row, "机构ID"), OUName = Text(row, "机构名称"), loginName = Text(row, "loginName"), userName = Text(row, "用户名称"), userID = Text(row, "用户ID") }
                        : new MobileFindUserResultItem { OUID = Text(row, "OUID"), OUName = Text(row, "OUName"), loginName = Text(row, "loginName"), userName = Text(row, "userName"), userID = Text(row, "userID"), version = Text(row, "version") });
                }
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// The handheld devices (CIV_运维_移动设备, made with the first device).
        /// </summary>
        public Message M_GetMobileInfos()
        {
            // Each device row is mapped field by field; userIds keeps the stored comma list as
            // text.
            return Answer(() => new RootResult<MobileDeviceItem>(DbOper.MobileGetMoblieInfo().Rows.Cast<DataRow>().Select(r => new MobileDeviceItem
            {
                id = Text(r, "ID"), userIds = Text(r, "用户ID"), phoneNumber = Text(r, "号码"), brand = Text(r, "品牌"), model = Text(r, "型号"), network = Text(r, "网络"), serialNumber = Text(r, "序列号")
            })));
        }

        private static bool DeviceNumberTaken(string phoneNumber, string id)
        {
            // A row with the same number but another ID counts as taken. A null id, as when
            // adding, differs from every row's text ID, so every row with that number counts.
            return DbOper.MobileGetMoblieInfo().Rows.Cast<DataRow>().Any(r => Text(r, "号码") == phoneNumber && Text(r, "ID") != id);
        }

        public Message M_AddMobileInfo(string phoneNumber, string brand, string model, string network, string serialNumber)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(phoneNumber)) return Refused("号码不能为空");
                if (DeviceNumberTaken(phoneNumber, null)) return Refused("号码[" + phoneNumber + "]已经登记");
                // A number must be present and unused before the device is added; the other fields
                // may be empty.
                DbOper.MobileAddEquitmentInfo(phoneNumber, brand ?? "", model ?? "", network ?? "", serialNumber ?? "");
                return Done();
            });
        }

        public Message M_EditMobileInfo(string id, string phoneNumber, string brand, string model, string network, string serialNumber)
        {
            return Answer(() =>
            {
                // Existence is checked by scanning every device for this ID.
                if (!DbOper.MobileGetMoblieInfo().Rows.Cast<DataRow>().Any(r => Text(r, "ID") == id)) return Refused("设备[" + id + "]不存在");
                if (string.IsNullOrWhiteSpace(phoneNumber)) return Refused("号码不能为空");
                // The device's own row is excluded, so saving its unchanged number is not refused.
                if (DeviceNumberTaken(phoneNumber, id)) return Refused("号码[" + phoneNumber + "]已经登记");
                DbOper.MobileEditEquitmentInfo(id, phoneNumber, brand ?? "", model ?? "", network ?? "", serialNumber ?? "");
                return Done();
            });
        }

        /// <summary>
        /// The device, unless users are still connected to it.
        /// </summary>
        public Message M_DeleteMobileInfo(string id)
        {
            return Answer(() =>
            {
                // Any non-empty list of connected users blocks the delete.
                if (!string.IsNullOrEmpty(DbOper.MobileGetCheckUsers(id))) return Refused("设备已绑定用户，请先解除绑定");
                DbOper.MobileDeleteEquitmentInfo(id);
                return Done();
            });
        }

        /// <summary>
        /// The users connected to the device.
        /// </summary>
        public Message M_GetUserByManage(string id)
        {
            return Answer(() =>
            {
                var result = new GetUserList();
                // One query per listed ID; IDs with no FLOW_USERS row are skipped.
                foreach (string userID in (DbOper.MobileGetCheckUsers(id) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DataTable user = DbOper.MobileExecuteDataTable("select 用户ID, 名称 from FLOW_USERS where 用户ID = @id", new[] { new System.Data.SqlClient.SqlParameter("@id", userID) });
                    if (user.Rows.Count > 0) result.root.Add(new UserItem { userID = Text(user.Rows[0], "用户ID"), userName = Text(user.Rows[0], "名称") });
                }
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// The device's users replaced by userIds (comma-separated). Body: id, userIds.
        /// </summary>
        public Message M_EditConnectUser(Stream requestStream)
        {
            return Answer(() =>
            {
                var fields = Fields(requestStream);
                string id = FieldOf(fields, "id");
                if (!DbOper.MobileGetMoblieInfo().Rows.Cast<DataRow>().Any(r => Text(r, "ID") == id)) return Refused("设备[" + id + "]不存在");
                // Leading and trailing commas are cut, so ",3,5," is stored as "3,5".
                DbOper.MobileEditConnectUser(id, FieldOf(fields, "userIds").Trim(','));
                return Done();
            });
        }

        #endregion
    }

    /// <summary>
    /// A handheld device (CIV_运维_移动设备).
    /// </summary>
    public class MobileDeviceItem
    {
        /// <summary>
        /// The device's ID as text; edits and deletes refer to the device by it.
        /// </summary>
        public string id;
        public string userIds;
        public string phoneNumber;
        public string brand;
        public string model;
        public string network;
        public string serialNumber;
    }
}
