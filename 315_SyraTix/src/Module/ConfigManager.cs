/*
 * Reads the mobile client's configuration for request handlers and keeps no state between calls.
 * Map schemes come from CIV_MAP_MOBILE rows whose MapConfig column holds JSON. A user's schemes
 * are found by reading the user's mobile map roles, stripping the prefix from each role name and
 * passing the rest back to GetMapConfig. Menus are built per role from JSON files on disk and
 * merged into the first menu found. Every method reports failure through ResultCode: -100 for bad
 * input, -200 for a database error with its message, and -404 when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.OMS;
using Newtonsoft.Json;
using Robot;
using SyraTix.Entity;
using SyraTix.Util;

namespace SyraTix.Module
{
    /// <summary>
    /// The mobile client's configuration: its map schemes (CIV_MAP_MOBILE, which the OMS fills; a
    /// user's schemes are its roles named 地图_&lt;scheme&gt; of the 手持系统), its settings (the nodes
    /// under 手持参数配置 in SYSDATADICTIONARY), its coordinate transform parameters and the menus of
    /// its roles (Roles/role_&lt;role&gt;.json in the mobile service's Conf folder, which the OMS writes).
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// FLOW_GROUPS.VISIBLE is compared with this value, so only roles of the mobile system are
        /// read.
        /// </summary>
        private const string MobileSystem = "手持系统";
        /// <summary>
        /// A role whose name starts with this prefix is a map role, and the rest of its name is the
        /// scheme's Name; for example, role 地图_A gives scheme A.
        /// </summary>
        private const string MapRolePrefix = "地图_";

        /// <summary>
        /// Returns at most one scheme, because only the first matching row is read even when
        /// several client types share the name.
        /// </summary>
        public static ResultData<MapConfig> GetMapConfig(string mapRole, string client)
        {
            var result = new ResultData<MapConfig>();
            string err;
            string sql = "select Name,MapConfig,ClientType from CIV_MAP_MOBILE where Name = @name";
            // A null mapRole is bound as an empty string, so the parameter always has a value; the
            // query then finds no row and returns -404.
            var ps = new List<DbParam> { DbParam.New("name", mapRole ?? "") };
            // With no client, the client type is not filtered and any row with the name matches;
            // GetMapConfigByRole relies on this by passing an empty string.
            if (!string.IsNullOrEmpty(client))
            {
                sql += " and ClientType = @client";
                ps.Add(DbParam.New("client", client));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err, ps);
            // A null table means the query failed, and err holds the database's message.
            if (dt == null)
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            if (dt.Rows.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "未查询到地图方案：" + mapRole;
                return result;
            }
            try
            {
                DataRow row = dt.Rows[0];
                // When the JSON yields null, an empty MapConfig is used instead; Name and
                // ClientType always come from the columns and override any values in the JSON.
                MapConfig config = JsonConvert.DeserializeObject<MapConfig>(DBTool.ToString(row["MapConfig"])) ?? new MapConfig();
                config.Name = DBTool.ToString(row["Name"]);
                config.ClientType = DBTool.ToString(row["ClientType"]);
                result.DataList.Add(config);
                result.Success();
            }
            catch (Exception ex)
            {
                // Malformed JSON ends up here, and the result carries the exception instead of a
                // config.
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// Collects the schemes of all of the user's mobile map roles into one result. Only each
        /// inner call's DataList is kept, so a scheme that fails or is missing is dropped without
        /// an error.
        /// </summary>
        public static ResultData<MapConfig> GetMapConfigByRole(int userID)
        {
            var result = new ResultData<MapConfig>();
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(
                "select g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = @userID and g.类型 = 2 and g.VISIBLE = @system and g.名称 like @prefix",
                out err, DbParam.New("userID", userID), DbParam.New("system", MobileSystem), DbParam.New("prefix", MapRolePrefix + "%"));
            if (dt == null)
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                // The LIKE in the query guarantees that each name starts with the prefix, so
                // Substring never runs past the name's end.
                var one = GetMapConfig(DBTool.ToString(row[0]).Substring(MapRolePrefix.Length), "");
                result.DataList.AddRange(one.DataList);
            }
            // This -404 covers both a user with no map roles and a user whose roles' schemes could
            // not be read.
            if (result.DataList.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "该用户未关联地图方案";
                return result;
            }
            result.Success();
            return result;
        }

        /// <summary>
        /// configNames is a comma-separated list; for example, " a, ,b" gives the names a and b.
        /// The first error stops the whole call, and values already read are discarded.
        /// </summary>
        public static ResultData<MobileConfig> GetMobileConfig(string configNames)
        {
            var result = new ResultData<MobileConfig>();
            if (string.IsNullOrWhiteSpace(configNames))
            {
                result.ResultCode = -100;
                result.ResultMessage = "未指定配置名称";
                return result;
            }
            foreach (string name in configNames.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
            {
                string err;
                // DatabaseHelper.GetMobileConfig reports failure through err rather than its
                // return value, so err is checked before value is used.
                string value = DatabaseHelper.Instance.GetMobileConfig(name, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    result.ResultCode = -200;
                    result.ResultMessage = err;
                    return result;
                }
                result.DataList.Add(new MobileConfig { Name = name, Value = value });
            }
            result.Success();
            return result;
        }

        public static ResultData<MobileTransParams> GetTransParamsConfig(string userID, string isCoarseLocate)
        {
            return BizCommon.GetTransParamsConfig(userID);
        }

        /// <summary>
        /// Builds one menu from all of the user's mobile roles in 机构ID order. The first role with a
        /// readable file becomes the base, and later roles add only items whose MenuID the base
        /// lacks, so for a duplicate MenuID the earliest role's item is kept.
        /// </summary>
        public static ResultData<MobileMenu> GetUserMenuList(string UserID)
        {
            var result = new ResultData<MobileMenu>();
            int userID;
            if (!int.TryParse(UserID, out userID))
            {
                result.ResultCode = -100;
                result.ResultMessage = "用户ID无效";
                return result;
            }
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(
                "select g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = @userID and g.类型 = 2 and g.VISIBLE = @system order by g.机构ID",
                out err, DbParam.New("userID", userID), DbParam.New("system", MobileSystem));
            if (dt == null)
            {
                result.ResultCode = -200;
                result.ResultMessage = err;
                return result;
            }
            MobileMenu menu = null;
            foreach (DataRow row in dt.Rows)
            {
                string file = ResourceHelper.getFullPath("Roles\\role_" + DBTool.ToString(row[0]) + ".json");
                // A role without a file, or whose file holds JSON null, is skipped instead of
                // failing the call.
                if (!File.Exists(file))
                {
                    continue;
                }
                // Files are read with the system's default encoding, so they must be written in
                // that code page for non-ASCII names to read back intact.
                MobileMenu roleMenu = JsonConvert.DeserializeObject<MobileMenu>(File.ReadAllText(file, Encoding.Default));
                if (roleMenu == null)
                {
                    continue;
                }
                if (menu == null)
                {
                    // The first deserialized menu itself becomes the accumulator, and later merges
                    // add to its lists.
                    menu = roleMenu;
                    continue;
                }
                // Each role file is expected to supply all three lists, because Merge enumerates
                // them and adds to them directly.
                Merge(menu.MainMenus, roleMenu.MainMenus);
                Merge(menu.MapToolBars, roleMenu.MapToolBars);
                Merge(menu.MapMoreMenus, roleMenu.MapMoreMenus);
            }
            if (menu == null)
            {
                result.ResultCode = -404;
                result.ResultMessage = "该用户的角色未配置菜单";
                return result;
            }
            result.DataList.Add(menu);
            result.Success();
            return result;
        }

        public static ResultData<MobileMenu> GetUserMenuListByLoginName(string loginName)
        {
            string err;
            // Maps the login name (工号) to a user ID; only the returned value is checked, so a name
            // that is not found gives -401.
            object userID = DatabaseHelper.Instance.ExecuteScalar("select 用户ID from FLOW_USERS where 工号 = @loginName", out err, DbParam.New("loginName", loginName ?? ""));
            if (userID == null || userID == DBNull.Value)
            {
                var result = new ResultData<MobileMenu>();
                result.ResultCode = -401;
                result.ResultMessage = "未查询到该用户";
                return result;
            }
            // The ID is passed back as a string, so GetUserMenuList's parsing and checks apply
            // unchanged.
            return GetUserMenuList(Convert.ToString(userID));
        }

        /// <summary>
        /// Adds the menus of another role that the menu does not hold yet (by MenuID).
        /// </summary>
        private static void Merge(List<MobileMenuItem> menus, List<MobileMenuItem> more)
        {
            // Each item is checked against the list as it grows, so an item repeated within more
            // is added only once.
            foreach (MobileMenuItem item in more)
            {
                if (!menus.Any(m => m.MenuID == item.MenuID))
                {
                    menus.Add(item);
                }
            }
        }
    }
}
