/*
 * Builds the data behind layer-role and user-role authorisation screens.
 * GetLayerGroupRoleByMapName lists the layer roles whose visible column equals "AllSystem_"
 * followed by a map name. W_GetLayerByLayerRole takes the map service name from a subsystem value
 * and rejects services that have duplicate layer names. It then returns one group node whose
 * children are the service's top-level layers, each built by REST().GetLayerByLayerRole from the
 * role's rows for that service. W_GetUserByLayerRole reads the unit tree, the full user list and
 * the role's users once, and passes the same tables down through FindChildren and FindUserList.
 * FindChildren nests units by code prefix and level, and FindUserList attaches each unit's users,
 * marked checked when the role holds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CityServer.OMSNew.Model;
using CityServer.OMSNew.DAL;
using CityServer.OMS;
using System.Data.SqlClient;
using System.Data;
using CityServer.Lawer;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using CityWorkFlow.CITY;
using CityServer.OMS.CaseManager;


namespace CityServer.OMSNew.DAL
{
    public class UserLayerOper
    {
        public List<UserLayerModal> GetLayerGroupRoleByMapName(string mapName)
        {
            List<UserLayerModal> models = new List<UserLayerModal>();
            // Single quotes in mapName are doubled so the name stays inside the SQL literal, and a
            // null mapName is treated as an empty string.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from LayerRole_Info where visible =  'AllSystem_" + (mapName ?? "").Replace("'", "''") + "'");
            foreach (DataRow row in dt.Rows)
            {
                UserLayerModal model = new UserLayerModal();
                model.title = row["LayerRoleName"].ToString();
                // title and key both carry LayerRoleName. Convert.ToInt32 throws if LayerRoleID is
                // DBNull.
                model.key = row["LayerRoleName"].ToString();
                model.id = Convert.ToInt32(row["LayerRoleID"]);
                models.Add(model);
            }
            return models;
        }

        public WebGISGetLayerByLayerRoleResult W_GetLayerByLayerRole(
          string roleID, string subSystemValue)
        {
            WebGISGetLayerByLayerRoleResult LayerByRollResult = new WebGISGetLayerByLayerRoleResult();
            string[] MapServiceName = subSystemValue.Split('_');
            // The map service name is the second '_'-separated segment, so "X_Y_Z" gives "Y". The
            // value must contain at least one '_'.
            string mapServerNames = MapServiceName[1];
            // The role's rows are filtered in memory to this map service. Quotes are doubled for
            // the DataTable filter expression.
            DataRow[] selectedRows = DbOper.WebGISGetLayerByLayerRole(roleID).Select("MapServerName = '" + mapServerNames.Replace("'", "''") + "'");
            try
            {
                LayerByRollResult.root = new List<WebGISGetLayerByLayerRoleItem>();
                var mapService = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerNames);
                // 先判断有没有重名的图层，若有，则直接抛出异常
                if (mapService != null)
                {
                    // This pairwise comparison returns at the first repeated name, with success
                    // false and a message naming the service and the layer, before any node is
                    // built.
                    for (int i = 0; i < mapService.layers.Count; i++)
                    {
                        for (int j = i + 1; j < mapService.layers.Count; j++)
                        {
                            if (mapService.layers[i].name == mapService.layers[j].name)
                            {
                                LayerByRollResult.success = false;
                                LayerByRollResult.message = string.Format("地图服务 {0} 中有重复名称的图层：{1}，请调整", mapServerNames,
                                    mapService.layers[i].name);
                                return LayerByRollResult;
                            }
                        }
                    }

                    WebGISGetLayerByLayerRoleItem MapService = new WebGISGetLayerByLayerRoleItem();
                    // The group id repeats the service name around "|group|", so the service
                    // "Pipe" gives "Pipe|group|Pipe".
                    MapService.id = mapServerNames + "|group|" + mapServerNames;
                    MapService.isChecked = false;
                    MapService.text = mapServerNames;
                    MapService.type = "group";

                    for (int i = 0; i < mapService.layers.Count; i++)
                    {
                        // Only layers with parentLayerId -1 are added directly here. Each one is
                        // passed along with the whole service and the filtered role rows.
                        if (mapService.layers[i].parentLayerId == -1)
                        {
                            MapService.children.Add(new REST().GetLayerByLayerRole(mapServerNames, mapService, mapService.layers[i], selectedRows));
                        }
                    }
                    LayerByRollResult.root.Add(MapService);
                }
            }
            catch (Exception ex)
            {
                // An exception raised inside the try block is logged under "E-3" and returned as
                // success false with the exception message. The success true below is reached only
                // when nothing threw, including when mapService is null and root stays empty.
                LayerByRollResult.success = false;
                LayerByRollResult.message = ex.Message;
                ErrorLoger.WriteLog("E-3", ex.Message);
                return LayerByRollResult;
            }
            LayerByRollResult.success = true;
            return LayerByRollResult;
        }

        #region 用户图层角色(用户角色授权)

        public List<UserByLayerRoleModal> W_GetUserByLayerRole(
          string roleID)
        {
            List<UserByLayerRoleModal> UserByRollResult = new List<UserByLayerRoleModal>();
            DataTable dtAll = new DataTable();
            // FixTables runs before any table is read for the tree.
            DbOper.FixTables();

            dtAll = DbOper.GetOUTree();
            string code = "1";
            // Code "1" and level 1 select the top units: rows whose 编码 starts with "1-" and whose
            // 级别 is 1. Their partentID is set to "-1".
            int level = 1;

            DataTable tbUserList = new DataTable();
            tbUserList = DbOper.GetUserListForBatchOper();
            DataTable checkedUserList = new DataTable();
            // The user list and the role's checked users are loaded once and shared by every level
            // of the recursion, instead of being queried for each unit.
            checkedUserList = DbOper.WebGISGetUserByLayerRole(roleID);

            for (int i = 0; i < dtAll.Rows.Count; i++)
            {
                if (dtAll.Rows[i]["编码"].ToString().StartsWith(code + "-") && Convert.ToInt32(dtAll.Rows[i]["级别"]) == level)
                {
                    UserByLayerRoleModal model = new UserByLayerRoleModal();
                    model.OUID = dtAll.Rows[i]["机构ID"].ToString();
                    model.OUName = dtAll.Rows[i]["名称"].ToString();
                    model.partentID = "-1";
                    #region 递归 
                    model.children = FindChildren(dtAll, dtAll.Rows[i]["机构ID"].ToString(), dtAll.Rows[i]["编码"].ToString(), level + 1, tbUserList, checkedUserList);
                    #endregion
                    model.userList = FindUserList(tbUserList, checkedUserList, model.OUID);
                    UserByRollResult.Add(model);
                }
            }
            return UserByRollResult;
        }

        /// <summary>
        /// Every call scans all rows of dt, so the cost grows with rows times units. Recursion
        /// stops at a unit for which no row matches. For example, code "1-2" at level 3 matches
        /// "1-2-5" but not "1-2-5-1", which the level check leaves for the next call.
        /// </summary>
        public List<UserByLayerRoleModal> FindChildren(DataTable dt, string id, string code, int level, DataTable allUserList, DataTable checkedUserList)
        {
            List<UserByLayerRoleModal> list = new List<UserByLayerRoleModal>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["编码"].ToString().StartsWith(code + "-") && Convert.ToInt32(dt.Rows[i]["级别"]) == level)
                {
                    UserByLayerRoleModal model = new UserByLayerRoleModal();
                    model.OUID = dt.Rows[i]["机构ID"].ToString();
                    model.OUName = dt.Rows[i]["名称"].ToString();
                    model.partentID = id;
                    #region 递归 
                    model.children = FindChildren(dt, dt.Rows[i]["机构ID"].ToString(), dt.Rows[i]["编码"].ToString(), level + 1, allUserList, checkedUserList);
                    #endregion
                    model.userList = FindUserList(allUserList, checkedUserList, model.OUID);
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// Users belong to a unit when their 机构ID text equals deparentId exactly. A user listed
        /// under several units appears in each of them.
        /// </summary>
        public List<UserItem> FindUserList(DataTable allT, DataTable checkT, string deparentId)
        {
            List<UserItem> list = new List<UserItem>();
            foreach (DataRow r in allT.Rows)
            {
                if (r["机构ID"].ToString() == deparentId)
                {
                    string departName = r["机构名称"].ToString();
                    string userID = r["用户ID"].ToString();
                    string loginName = r["工号"].ToString();
                    string userName = r["用户名称"].ToString();

                    UserItem m = new UserItem()
                    {
                        userID = userID,
                        loginName = loginName,
                        userName = userName,
                        isChecked = (checkT.Select("用户ID=" + userID).Length == 0) ? false : true
                    };
                    list.Add(m);
                }
            }
            return list;
        }

        #endregion
    }
}
