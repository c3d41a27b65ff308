using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;

namespace CityServer.OMS
{
    /// <summary>
    /// The Web4 client's menus, child websites and UI resources (W4_, W5_, Web4): all are SYSMENUTREE
    /// nodes whose VISIBLE is the client. A website's child websites are its first level nodes
    /// (PARENTID -1), its menus hang below them; the UI resources are the nodes of PARENTID -2, whose
    /// VISIBLE is 1 (pc), 2 (pad) or 3 (both). The roles they are granted to are joined by the roles'
    /// codes (SYSPURVIEW); the work is DbOper's.
    /// </summary>
    public partial class REST
    {
        private const string Web4UIParent = "-2";

        private static DataRow Web4Node(string menuID)
        {
            DataTable dt = DbOper.PatrolGetOneMenuInfo(menuID ?? "");
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        private static Web4ModuleTreeItem Web4Item(DataRow r)
        {
            bool ui = Cell(r, "PARENTID") == Web4UIParent;
            string url = Cell(r, "PAGEURL") ?? "";
            return new Web4ModuleTreeItem
            {
                id = Cell(r, "NODEID"),
                menuID = Cell(r, "NODEID"),
                parentID = Cell(r, "PARENTID"),
                text = Cell(r, "NODENAME"),
                pageUrl = ui && url.StartsWith("href:") ? url.Substring("href:".Length) : url,
                imageUrl = Cell(r, "DEFAULTIMGURL"),
                config = Cell(r, "CONFIG"),
                visible = Cell(r, "VISIBLE"),
                left = Cell(r, "LEFT"),
                top = Cell(r, "TOP"),
                right = Cell(r, "RIGHT"),
                bottom = Cell(r, "BOTTOM"),
                menuType = ui ? "pageUI" : Cell(r, "PARENTID") == "-1" ? "childWebsite" : "menuItem",
                roleList = DbOper.PatrolGetRoleByMenu(Cell(r, "NODEID")).Rows.Cast<DataRow>()
                    .Select(x => new Web4RoleItem { roleID = Cell(x, "机构ID"), roleName = Cell(x, "名称") }).ToList()
            };
        }

        /// <summary>
        /// A client's menus (its child websites and the menus below them) as a tree.
        /// </summary>
        private static List<Web4ModuleTreeItem> Web4MenuTree(string client)
        {
            var menus = DbOper.ExecuteDataTable("select * from SYSMENUTREE where VISIBLE = @client and PARENTID <> -2 order by ORDERID,NODEID",
                new[] { new System.Data.SqlClient.SqlParameter("@client", client ?? "") });
            var tree = MenuTree(menus, Web4Item, m => m.children);
            foreach (var node in Web4Flatten(tree)) node.leaf = node.children.Count == 0;
            return tree;
        }

        private static IEnumerable<Web4ModuleTreeItem> Web4Flatten(IEnumerable<Web4ModuleTreeItem> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Web4Flatten(n.children)));
        }

        /// <summary>
        /// The UI resources of a client (1 pc, 2 pad), with those of both (3).
        /// </summary>
        private static List<Web4ModuleTreeItem> Web4UIList(string client)
        {
            return DbOper.ExecuteDataTable("select * from SYSMENUTREE where PARENTID = -2 and (VISIBLE = @client or VISIBLE = '3') order by ORDERID,NODEID",
                new[] { new System.Data.SqlClient.SqlParameter("@client", client ?? "") }).Rows.Cast<DataRow>().Select(Web4Item).ToList();
        }

        #region 菜单

        public List<Web4ModuleTreeItem> Web4GetMenuList(string client)
        {
            return Web4MenuTree(client);
        }

        private static BaseResult Web4AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList)
        {
            if (string.IsNullOrWhiteSpace(menuName))
                return Refuse("菜单名称不能为空");
            if (string.IsNullOrWhiteSpace(subSystemValue))
                return Refuse("请选择站点");
            if (parentID != "-1" && Web4Node(parentID) == null)
                return Refuse("上级菜单不存在");
            return new CSAddRoleResult { success = true, roleID = DbOper.Web4AddMenu(parentID, menuName, pageUrl ?? "", imageUrl ?? "", config ?? "", subSystemValue, relatedRoleList ?? "") };
        }

        private static BaseResult Web4EditMenu(string menuID, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string config, string relatedRoleList)
        {
            DataRow menu = Web4Node(menuID);
            if (menu == null || Cell(menu, "PARENTID") == Web4UIParent)
                return Refuse("菜单不存在");
            if (string.IsNullOrWhiteSpace(menuName))
                return Refuse("菜单名称不能为空");
            DbOper.Web4EditMenu(menuID, menuName, pageUrl ?? "", oldPageUrl ?? Cell(menu, "PAGEURL") ?? "", imageUrl ?? "", config ?? "", relatedRoleList ?? "");
            return Ok();
        }

        /// <summary>
        /// A new menu below a child website or menu (parentID -1: a child website of the client
        /// subSystemValue); relatedRoleList are the codes of the roles granted it.
        /// </summary>
        public Message W4_AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList)
        {
            return Run(() => Web4AddMenu(parentID, menuName, pageUrl, imageUrl, config, subSystemValue, relatedRoleList));
        }

        /// <summary>
        /// Edits a menu; its grants become relatedRoleList (visible, the client, stays).
        /// </summary>
        public Message W4_EditMenu(string menuID, string visible, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string config, string relatedRoleList)
        {
            return Run(() => Web4EditMenu(menuID, menuName, pageUrl, oldPageUrl, imageUrl, config, relatedRoleList));
        }

        /// <summary>
        /// The V5 forms of W4_AddMenu and W4_EditMenu: their values as a JSON body.
        /// </summary>
        public Message W5_AddMenu(Stream stream)
        {
            return Run(() =>
            {
                var f = Body(stream);
                return Web4AddMenu(Field(f, "parentID"), Field(f, "menuName"), Field(f, "pageUrl"), Field(f, "imageUrl"), Field(f, "config"), Field(f, "subSystemValue"), Field(f, "relatedRoleList"));
            });
        }

        public Message W5_EditMenu(Stream stream)
        {
            return Run(() =>
            {
                var f = Body(stream);
                return Web4EditMenu(Field(f, "menuID"), Field(f, "menuName"), Field(f, "pageUrl"), Field(f, "oldPageUrl"), Field(f, "imageUrl"), Field(f, "config"), Field(f, "relatedRoleList"));
            });
        }

        /// <summary>
        /// Deletes a menu and the menus below it, with their grants.
        /// </summary>
        public Message W4_DeleteMenu(string menuID, string subSystemValue)
        {
            return Run(() =>
            {
                if (Web4Node(menuID) == null)
                    return Refuse("菜单不存在");
                Web4DeleteBranch(menuID);
                return Ok();
            });
        }

        private static void Web4DeleteBranch(string menuID)
        {
            foreach (DataRow child in DbOper.ExecuteDataTable("select NODEID from SYSMENUTREE where PARENTID = @menuID",
                new[] { new System.Data.SqlClient.SqlParameter("@menuID", menuID) }).Rows)
            {
                Web4DeleteBranch(Cell(child, "NODEID"));
            }
            DbOper.PatrolDeleteMenu(menuID);
        }

        /// <summary>
        /// The client's menus as a tree, those granted to the role checked.
        /// </summary>
        public Message W4_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName)
        {
            return P_GetMenuByRoleWithLevel(roleID, subSystemValue, subSystemName);
        }

        #endregion

        #region 子站点

        /// <summary>
        /// A child website of a client: a first level menu whose page is its sub-system catalogue.
        /// </summary>
        public Message W4_AddChildWebsite(string webSiteName, string icon, string subSystemCatalog, string client)
        {
            return Run(() => Web4AddMenu("-1", webSiteName, subSystemCatalog, icon, "", client, ""));
        }

        public Message W4_GetChildrenWebsiteInfo(string childrenWebsiteID)
        {
            return Run(() =>
            {
                DataRow site = Web4Node(childrenWebsiteID);
                if (site == null || Cell(site, "PARENTID") != "-1")
                    return Refuse("子站点不存在");
                return new { success = true, message = "", root = Web4Item(site) };
            });
        }

        public Message W4_UpdateChildWebsite(string childrenWebsiteID, string webSiteName, string icon, string subSystemCatalog, string client, string oldPageUrl, string relatedRoleList)
        {
            return Run(() =>
            {
                DataRow site = Web4Node(childrenWebsiteID);
                if (site == null || Cell(site, "PARENTID") != "-1")
                    return Refuse("子站点不存在");
                return Web4EditMenu(childrenWebsiteID, webSiteName, subSystemCatalog, oldPageUrl, icon, Cell(site, "CONFIG"), relatedRoleList);
            });
        }

        /// <summary>
        /// Orders the child websites (or the menus of one level) as menuList (their IDs) gives them.
        /// </summary>
        public Message W4_DragChildWebsite(string menuList)
        {
            return Run(() =>
            {
                if (IdList(menuList).Any(id => Web4Node(id) == null))
                    return Refuse("菜单不存在");
                DbOper.Web4DragChildWebsite(menuList);
                return Ok();
            });
        }

        #endregion

        #region UI资源

        /// <summary>
        /// Adds a UI resource: label and page url, its place (left, top, right, bottom; a pad's
        /// width and height as left and top), client 1 pc, 2 pad, 3 both, the roles granted it.
        /// </summary>
        private static BaseResult Web4AddPageUI(string label, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList, string imageUrl)
        {
            if (string.IsNullOrWhiteSpace(label))
                return Refuse("UI资源名称不能为空");
            if (!new[] { "1", "2", "3" }.Contains(client))
                return Refuse("客户端类型应为1(pc)、2(平板)或3(pc和平板)");
            if (new[] { left, top, right, bottom }.Any(v => !string.IsNullOrEmpty(v) && !int.TryParse(v, out _)))
                return Refuse("位置应为整数");
            return new CSAddRoleResult { success = true, roleID = DbOper.Web4AddPageUI(label, url ?? "", left, top, right, bottom, client, config ?? "", relatedRoleList ?? "", imageUrl ?? "") };
        }

        private static BaseResult Web4EditPageUI(string menuID, string label, string url, string left, string top, string right, string bottom, string config, string relatedRoleList, string imageUrl)
        {
            DataRow ui = Web4Node(menuID);
            if (ui == null || Cell(ui, "PARENTID") != Web4UIParent)
                return Refuse("UI资源不存在");
            if (string.IsNullOrWhiteSpace(label))
                return Refuse("UI资源名称不能为空");
            if (new[] { left, top, right, bottom }.Any(v => !string.IsNullOrEmpty(v) && !int.TryParse(v, out _)))
                return Refuse("位置应为整数");
            DbOper.Web4EditPageUI(menuID, label, url ?? "", left, top, right, bottom, config ?? "", relatedRoleList ?? "", imageUrl ?? "");
            return Ok();
        }

        public Message W4_AddPageUI(string label, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList)
        {
            return Run(() => Web4AddPageUI(label, url, left, top, right, bottom, client, config, relatedRoleList, ""));
        }

        public Message W4_GetPageUIInfo(string menuID)
        {
            return Run(() =>
            {
                DataRow ui = Web4Node(menuID);
                if (ui == null || Cell(ui, "PARENTID") != Web4UIParent)
                    return Refuse("UI资源不存在");
                return new { success = true, message = "", root = Web4Item(ui) };
            });
        }

        public Message W4_EditPageUI(string menuID, string label, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList)
        {
            return Run(() =>
            {
                DataRow ui = Web4Node(menuID);
                return Web4EditPageUI(menuID, label, url, left, top, right, bottom, config, relatedRoleList, ui == null ? "" : Cell(ui, "DEFAULTIMGURL"));
            });
        }

        public Message W4_DeletePageUI(string menuID)
        {
            return Run(() =>
            {
                DataRow ui = Web4Node(menuID);
                if (ui == null || Cell(ui, "PARENTID") != Web4UIParent)
                    return Refuse("UI资源不存在");
                DbOper.PatrolDeleteMenu(menuID);
                return Ok();
            });
        }

        /// <summary>
        /// The V5 forms of W4_AddPageUI and W4_EditPageUI (with an image): a JSON body.
        /// </summary>
        public Message W5_AddPageUI(Stream stream)
        {
            return Run(() =>
            {
                var f = Body(stream);
                return Web4AddPageUI(Field(f, "label"), Field(f, "url"), Field(f, "left"), Field(f, "top"), Field(f, "right"), Field(f, "bottom"), Field(f, "client"), Field(f, "config"), Field(f, "relatedRoleList"), Field(f, "imageUrl"));
            });
        }

        public Message W5_EditPageUI(Stream stream)
        {
            return Run(() =>
            {
                var f = Body(stream);
                return Web4EditPageUI(Field(f, "menuID"), Field(f, "label"), Field(f, "url"), Field(f, "left"), Field(f, "top"), Field(f, "right"), Field(f, "bottom"), Field(f, "config"), Field(f, "relatedRoleList"), Field(f, "imageUrl"));
            });
        }

        public List<Web4ModuleTreeItem> Web4GetUIList(string client)
        {
            return Web4UIList(client);
        }

        #endregion

        #region 角色、驻守地与用户

        /// <summary>
        /// The roles a client's menus may be granted to: those of the client and of all, without
        /// the site and map roles; code is what relatedRoleList takes.
        /// </summary>
        public List<Web4ModuleTreeItem> Web4GetRoleList(string client)
        {
            return DbOper.PatrolGetRoleList(client ?? "").Rows.Cast<DataRow>().Where(r => !SpecialRole.IsSpecialRole(Cell(r, "名称")))
                .Select(r => new Web4ModuleTreeItem { id = Cell(r, "机构ID"), text = Cell(r, "名称"), code = Cell(r, "编码"), visible = Cell(r, "visible"), description = Cell(r, "描述"), menuType = "roleItem", leaf = true })
                .ToList();
        }

        /// <summary>
        /// The stations of a client and those of all clients.
        /// </summary>
        public List<Web4ModuleTreeItem> Web4GetStationList(string client)
        {
            return DbOper.GetAllStationList().Rows.Cast<DataRow>().Where(r => Cell(r, "visible") == client || Cell(r, "visible") == "all")
                .Select(r => new Web4ModuleTreeItem { id = Cell(r, "机构ID"), text = Cell(r, "名称").Substring(StationPrefix.Length), code = Cell(r, "编码"), visible = Cell(r, "visible"), description = Cell(r, "描述"), menuType = "stationItem", leaf = true })
                .ToList();
        }

        /// <summary>
        /// A station of all the clients (a role named 站点_ and the name).
        /// </summary>
        public Message W4_AddStation(string stationName, string description)
        {
            return P_AddStation(stationName, description, "all");
        }

        public Message W4_GetUserRelationList(string userID)
        {
            return U_GetUserRelationList(userID);
        }

        public Message W4_GetMuchUserRelationList()
        {
            return U_GetMuchUserRelationList();
        }

        #endregion
    }

    /// <summary>
    /// A node of the Web4 client's trees: a menu, child website, UI resource, role or station.
    /// </summary>
    public partial class Web4ModuleTreeItem
    {
        public string id;
        public string text;
        public string code;
        public string menuID;
        public string parentID;
        public string pageUrl;
        public string imageUrl;
        public string config;
        public string visible;
        public string left;
        public string top;
        public string right;
        public string bottom;
        public string description;
        public string menuType;
        public bool expanded;
        public bool leaf;
        public List<Web4RoleItem> roleList = new List<Web4RoleItem>();
        public List<Web4ModuleTreeItem> children = new List<Web4ModuleTreeItem>();
    }

    public class Web4RoleItem
    {
        public string roleID;
        public string roleName;
    }
}
