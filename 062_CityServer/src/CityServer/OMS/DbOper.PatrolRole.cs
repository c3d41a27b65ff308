/*
 * Reads and rewrites the permission tables behind the WebGIS and patrol subsystems: menu-to-role
 * links, layer roles with their layers and users, role and station groups, and the role permission
 * and menu tree rows. Most writers follow a replace pattern: delete every existing link for one
 * key, then split a comma list and insert one row per non-empty entry, so an empty list leaves the
 * key with no links. New IDs come from GetMaxPlusOne before the insert, and
 * CompatibleSYSSEQUENCETBL runs after it. Every query is first stored in the shared sql member and
 * then run, which is why the catch blocks can log the statement that failed. Renaming a role or
 * station also rewrites the old name in every configuration and patrol table that has the matching
 * column.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.OMS
{
    /// <summary>
    /// 泛布巡检数据库连接
    /// </summary>
    public partial class DbOper
    {
        #region WebGIS 对象操作
        /// <summary>
        /// 给菜单授权角色
        /// </summary>
        /// <param name="menuID">菜单ID</param>
        /// <param name="relatedRoleList">角色列表</param>
        public static void WebGISSetRoleToMenu(string menuID, string relatedRoleList)
        {
            // The array has two slots, but only the menu ID is set for the delete; slot 1 is
            // filled and then replaced on each pass of the loop below.
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@menuID", menuID);

            // Every existing role link for the menu is removed first, so the list passed in
            // becomes the complete set of roles for the menu rather than an addition to it.
            ExecuteNonQuery("delete from civrolemenu where 菜单ID = @menuID", oleParms);

            // TrimEnd strips every trailing comma before Split, so "3,5,," gives ["3","5"]; an
            // input of "" gives [""], which the empty check skips, leaving the menu with no roles.
            string[] roleIDs = relatedRoleList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
            for (int i = 0; i < roleIDs.Length; i++)
            {
                // Empty entries come from doubled commas in the middle of the list, such as
                // "3,,5", and are skipped rather than inserted as blank role IDs.
                if (!string.IsNullOrEmpty(roleIDs[i]))
                {
                    oleParms[1] = new SqlParameter("@roleID", roleIDs[i]);
                    sql = "insert into civrolemenu (角色ID, 菜单ID) values(@roleID,@menuID)";
                    ExecuteNonQuery(sql, oleParms);
                }
            }
        }

        /// <summary>
        /// 根据角色获取角色下的用户
        /// </summary>
        /// <param name="roleID">角色ID</param>
        /// <returns></returns>
        public static DataTable WebGISGetUserByRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // Role membership is stored in the 机构ID column of FLOW_USER_ROLE, and only users whose
            // 状态 is '正常' are returned; users with any other status are left out even when they are
            // linked to the role.
            sql = "select t2.用户ID,t2.名称 from FLOW_USER_ROLE t1,FLOW_USERS t2 where 机构ID = @roleID and t1.用户ID = t2.用户ID and t2.状态 = '正常'";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 授权用户的角色
        /// </summary>
        /// <param name="userList">用户列表</param>
        /// <param name="roleID">角色ID</param>
        public static void WebGISChooseUserToRole(string userList, string roleID)
        {
            // The list is trimmed, split and de-duplicated through GroupBy in one step:
            // "u1,u2,u1," becomes ["u1","u2"], so each user is inserted once.
            string[] userArray = userList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' }).GroupBy(p => p).Select(p => p.Key).ToArray();
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // Deleting every member of the role first makes userList the role's full membership;
            // users missing from the list lose the role.
            sql = "delete from flow_user_role where 机构ID = @roleID";
            ExecuteNonQuery(sql, oleParms);

            for (int i = 0; i < userArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(userArray[i]))
                {
                    oleParms[1] = new SqlParameter("@user", userArray[i]);
                    // PreChooseRole is called for each user before that user's membership row is
                    // inserted.
                    PreChooseRole(userArray[i], roleID);

                    sql = "insert into flow_user_role(用户ID,机构ID) values(@user,@roleID)";
                    ExecuteNonQuery(sql, oleParms);
                }
            }
        }

        /// <summary>
        /// 删除菜单，同步删除其角色关系表
        /// </summary>
        /// <param name="menuID"></param>
        public static void WebGISDeleteMenu(string menuID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@menuID", menuID);

            // Only the role links in CIVROLEMENU are deleted by this statement; no other table is
            // touched here.
            ExecuteNonQuery("delete from CIVROLEMENU where 菜单ID = @menuID", oleParms);
        }

        /// <summary>
        /// 根据菜单获取角色
        /// </summary>
        /// <param name="menuID">菜单ID</param>
        /// <returns></returns>
        public static DataTable WebGISGetRoleByMenu(string menuID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@menuID", menuID);

            // The role ID stored in CIVROLEMENU.角色ID is matched against FLOW_GROUPS.机构ID to return
            // the role name along with its ID.
            sql = "select 机构ID,名称 from FLOW_GROUPS t1, CIVROLEMENU t2 where t2.菜单ID = @menuID and t1.机构ID = t2.角色ID";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取所有图层角色
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllLayerRoleList()
        {
            // Sorting by visible first groups the layer roles by subsystem, then by ID within each
            // subsystem.
            sql = string.Format("select * from LayerRole_Info order by visible,LayerRoleID");
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取图层角色
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable WebGISGetLayerRoleList(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);

            // Only layer roles whose visible column equals the subsystem value are returned;
            // WebGISAddLayerRole writes that same value when it creates a role.
            sql = "select * from LayerRole_Info where visible = @subSystemValue order by LayerRoleID";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 新增图层角色
        /// </summary>
        /// <param name="roleName">角色名</param>
        /// <param name="description">角色描述</param>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static int WebGISAddLayerRole(string roleName, string description, string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[3];
            oleParms[0] = new SqlParameter("@roleName", roleName);
            oleParms[1] = new SqlParameter("@description", description);
            oleParms[2] = new SqlParameter("@subSystemValue", subSystemValue);

            // The ID is obtained before the insert and written as a literal, so the same number is
            // both stored in LayerRoleID and returned to the caller.
            int newRoleID = GetMaxPlusOne("LayerRole_Info", "LayerRoleID");

            // The integer ID is formatted into the statement as a quoted literal, and the
            // subsystem value goes into visible, which is the column WebGISGetLayerRoleList
            // filters on.
            sql = string.Format("insert into LayerRole_Info(LayerRoleID,LayerRoleName,description,visible) values('{0}',@roleName,@description,@subSystemValue)", newRoleID);
            ExecuteNonQuery(sql, oleParms);

            return newRoleID;
        }

        /// <summary>
        /// 编辑图层角色
        /// </summary>
        /// <param name="roleID">角色ID</param>
        /// <param name="roleName">角色名 </param>
        /// <param name="description">描述</param>
        public static void WebGISEditLayerRole(string roleID, string roleName, string description)
        {
            SqlParameter[] oleParms = new SqlParameter[3];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            oleParms[1] = new SqlParameter("@roleName", roleName);
            oleParms[2] = new SqlParameter("@description", description);

            sql = "update LayerRole_Info set LayerRoleName = @roleName,description = @description where LayerRoleID = @roleID";
            ExecuteNonQuery(sql, oleParms);
        }

        /// <summary>
        /// 删除图层角色，同时删除图层角色和用户，图层角色和图层的关系
        /// </summary>
        /// <param name="roleID"></param>
        public static void WebGISDeleteLayerRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // The role row, its user links and its layer links are all keyed by the same
            // LayerRoleID, so the single @roleID parameter serves all three deletes.
            ExecuteNonQuery("delete from LayerRole_Info where LayerRoleID = @roleID", oleParms);
            ExecuteNonQuery("delete from LayerRole_User_LayerRole where LayerRoleID = @roleID", oleParms);
            ExecuteNonQuery("delete from LayerRole_Role_Layer where LayerRoleID = @roleID", oleParms);
        }

        /// <summary>
        /// 查询图层角色拥有的图层
        /// </summary>
        /// <param name="roleID">图层角色ID</param>
        /// <returns></returns>
        public static DataTable WebGISGetLayerByLayerRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // Each row pairs a map service name with a layer name, the same two values
            // WebGISSetLayerToLayerRole inserts.
            sql = string.Format("select MapServerName,LayerName from LayerRole_Role_Layer where LayerRoleID = @roleID");
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 重置角色下的图层，即清空
        /// </summary>
        /// <param name="roleID">角色ID</param>
        public static void WebGISClearLayer(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // Clears every layer of the role on every map service, not just one service.
            sql = "delete from LayerRole_Role_Layer where LayerRoleID = @roleID";
            ExecuteNonQuery(sql, oleParms);
        }

        /// <summary>
        /// 给图层角色分配图层
        /// </summary>
        /// <param name="roleID">图层角色ID</param>
        /// <param name="mapServerName"></param>
        /// <param name="layerNameList">图层列表</param>
        public static void WebGISSetLayerToLayerRole(string roleID, string mapServerName, string layerNameList)
        {
            SqlParameter[] oleParms = new SqlParameter[3];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            oleParms[1] = new SqlParameter("@mapServerName", mapServerName);
            // This method only inserts, so replacing a role's layers needs WebGISClearLayer first;
            // each call covers a single map service, so layers from several services take one call
            // per service.
            string[] layerArray = layerNameList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
            for (int i = 0; i < layerArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(layerArray[i]))
                {
                    oleParms[2] = new SqlParameter("@layerName", layerArray[i]);
                    // The role and map service parameters stay fixed while slot 2 is replaced for
                    // each layer, so "L1,L2" inserts two rows that share the same role and
                    // service.
                    sql = "insert into LayerRole_Role_Layer (LayerRoleID, MapServerName, LayerName) values(@roleID, @mapServerName, @layerName)";
                    ExecuteNonQuery(sql, oleParms);
                }
            }
        }

        /// <summary>
        /// 查询图层角色下的用户
        /// </summary>
        /// <param name="roleID">图层角色ID</param>
        /// <returns></returns>
        public static DataTable WebGISGetUserByLayerRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // Layer role membership keeps the user in UserID, which is joined to FLOW_USERS.用户ID;
            // only users with 状态 '正常' are returned.
            sql = "select t2.用户ID,t2.名称 from LayerRole_User_LayerRole t1,FLOW_USERS t2 where  t1.LayerRoleID = @roleID and t1.UserID = t2.用户ID and t2.状态 = '正常'";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 给图层角色分配用户
        /// </summary>
        /// <param name="userList">用户列表</param>
        /// <param name="roleID">图层角色ID</param>
        public static void WebGISChooseUserToLayerRole(string userList, string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            // This list is not de-duplicated, so a user ID that appears twice in userList is
            // inserted twice.
            string[] userArray = userList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
            // Clearing the role's users before the loop makes the list the role's complete
            // membership; an empty list removes every user.
            ExecuteNonQuery("delete from LayerRole_User_LayerRole where LayerRoleID = @roleID", oleParms);
            for (int i = 0; i < userArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(userArray[i]))
                {
                    oleParms[1] = new SqlParameter("@userID", userArray[i]);
                    sql = "insert into LayerRole_User_LayerRole(UserID,LayerRoleID) values(@userID,@roleID)";
                    ExecuteNonQuery(sql, oleParms);
                }
            }
        }

        /// <summary>
        /// 新增菜单后，为所有角色添加新菜单的访问权限，需要再次分配
        /// </summary>
        /// <param name="menuID">菜单ID</param>
        /// <param name="subSystemValue"></param>
        public static void WebGISAddMenuToAllRole(int menuID, string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@menuID", menuID);
            oleParms[1] = new SqlParameter("@subSystemValue", subSystemValue);

            // Only groups whose visible column exactly equals the subsystem are selected; groups
            // marked 'all', which PatrolGetRoleList does include, get no link here.
            sql = string.Format("select 机构ID from flow_groups where visible = @subSystemValue");
            DataTable dtRole = ExecuteDataTable(sql, oleParms);
            for (int i = 0; i < dtRole.Rows.Count; i++)
            {
                // The role ID read from the row is written into the statement text, while the menu
                // ID stays a parameter; one row is inserted for each selected role, and existing
                // links are not cleared first.
                sql = string.Format("insert into civrolemenu(角色ID,菜单ID) values({0},@menuID)", dtRole.Rows[i]["机构ID"].ToString());
                ExecuteNonQuery(sql, oleParms);
            }
        }
        #endregion

        #region 分组管理/站点管理
        /// <summary>
        /// 获取角色列表（不包含所有角色，机构类型：2）
        /// </summary>
        /// <returns></returns>
        public static DataTable PatrolGetRoleList(string subSystemValue)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@subSystemValue", subSystemValue);
            // Only groups of 类型 2 are returned, taken from the given subsystem or marked 'all';
            // sorting by 备注 first keeps roles of the same group together, since PatrolAddRole
            // stores the group name in 备注.
            sql = "select * from FLOW_GROUPS where 类型 = 2 and (visible = @subSystemValue or visible='all') order by 备注,indexorder,机构ID";
            return ExecuteDataTable(sql, sqlParams);
        }

        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <returns></returns>
        public static DataTable PatrolGetStationList(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);

            // In SQL Server the brackets make the underscore literal, so the LIKE pattern matches
            // names that start with "站点_": "站点_东区" matches, but "站点东区" does not.
            sql = "select * from FLOW_GROUPS where 类型 = 2 and 名称 like '站点[_]%' and visible = @subSystemValue order by indexorder,机构ID";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllStationList()
        {
            // Applies the same "站点_" name rule across every subsystem, sorted by visible so the
            // stations of each subsystem appear together.
            sql = string.Format("select * from FLOW_GROUPS where 类型 = 2 and 名称 like '站点[_]%' order by visible,机构ID");
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleName">角色名称</param>
        /// <param name="group">角色分组</param>
        /// <param name="description">角色描述</param>
        /// <returns></returns>
        public static int PatrolAddRole(string roleName, string group, string description, string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[4];
            oleParms[0] = new SqlParameter("@roleName", roleName);
            oleParms[1] = new SqlParameter("@group", group);
            oleParms[2] = new SqlParameter("@description", description);
            oleParms[3] = new SqlParameter("@subSystemValue", subSystemValue);

            // The new ID is fetched before the insert, and the same value is written to 机构ID, used
            // to build 编码 and returned to the caller.
            int newRoleID = GetMaxPlusOne("flow_groups", "机构ID");

            // Only placeholders {0}, {2}, {3}, {5} and {7} appear in the text; the name,
            // description and group go in as parameters. For newRoleID 15 the row gets 类型 '2', 编码
            // '2-15', 级别 '1' and indexorder '0'. The 编码 value is the key that SYSPURVIEW.ROLECODE
            // and PatrolGetMenuByRole join on.
            sql = string.Format("insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) values('{0}',@roleName,'{2}','{3}',@description,'{5}',@group,'{7}',@subSystemValue)",
                                    newRoleID, roleName, "2", "2-" + newRoleID, description, "1", group, "0");
            ExecuteNonQuery(sql, oleParms);

            // Called only after the insert has run, with the same table, column and ID used for
            // the new row.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", newRoleID);
            return newRoleID;
        }

        /// <summary>
        /// 编辑角色
        /// </summary>
        /// <param name="roleID">角色ID</param>
        /// <param name="roleName">角色名</param>
        /// <param name="group">角色组</param>
        /// <param name="description">角色描述</param>
        public static void PatrolEditRole(string roleID, string roleName, string group, string description)
        {
            SqlParameter[] oleParms = new SqlParameter[4];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            oleParms[1] = new SqlParameter("@roleName", roleName);
            oleParms[2] = new SqlParameter("@group", group);
            oleParms[3] = new SqlParameter("@description", description);

            // The old name has to be read before the update, because the rename steps below search
            // the other tables for it, and after the update flow_groups no longer holds it.
            string oldStationName = ExecuteScalar("select 名称 from flow_groups where 机构ID = @roleID", oleParms);

            // Only the name, description and group are changed; 机构ID and 编码 stay the same, so the
            // role's user and permission links still match.
            sql = "update flow_groups set 名称 = @roleName,描述 = @description,备注 = @group where 机构ID = @roleID";
            ExecuteNonQuery(sql, oleParms);

            #region 更新其他流转关系

            //工单事件配置表
            if (ExistField("工单事件配置表", "事件权限"))
            {
                // Each dependent table is checked with ExistField and updated in its own try
                // block, so a missing column is skipped and a failed rewrite is only logged; the
                // flow_groups update has already run and is kept either way.
                try
                {
                    sql = FixNameSQL("工单事件配置表", "事件权限", oldStationName, roleName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditRole-1-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //工单事件流程配置表
            if (ExistField("工单事件流程配置表", "流程权限"))
            {
                try
                {
                    sql = FixNameSQL("工单事件流程配置表", "流程权限", oldStationName, roleName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditRole-2-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //工单表字段配置表
            if (ExistField("工单表字段配置表", "配置信息"))
            {
                try
                {
                    // The appended condition narrows the rewrite to rows whose 形态 is '人员选择器', so
                    // station picker rows that happen to hold the same name are left as they are.
                    sql = FixNameSQL("工单表字段配置表", "配置信息", oldStationName, roleName) + " and 形态 = '人员选择器'";
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditRole-3-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //设备养护配置表
            if (ExistField("设备养护配置表", "养护人员角色"))
            {
                try
                {
                    sql = FixNameSQL("设备养护配置表", "养护人员角色", oldStationName, roleName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditRole-4-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            #endregion
        }

        /// <summary>
        /// 编辑站点
        /// </summary>
        /// <param name="stationID">站点ID</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="group">站点分组</param>
        /// <param name="description">站点描述</param>
        public static void PatrolEditStation(string stationID, string stationName, string group, string description)
        {
            SqlParameter[] oleParms = new SqlParameter[4];
            oleParms[0] = new SqlParameter("@stationID", stationID);
            oleParms[1] = new SqlParameter("@stationName", stationName);
            oleParms[2] = new SqlParameter("@group", group);
            oleParms[3] = new SqlParameter("@description", description);

            // As with roles, the old station name is read before the update so that every table
            // that references it can be rewritten.
            string oldStationName = ExecuteScalar("select 名称 from flow_groups where 机构ID = @stationID", oleParms);

            sql = "update flow_groups set 名称 = @stationName,描述 = @description,备注 = @group where 机构ID = @stationID";
            ExecuteNonQuery(sql, oleParms);

            #region 更新其他流转关系

            //工单事件配置表
            if (ExistField("工单事件配置表", "事件权限"))
            {
                try
                {
                    sql = FixNameSQL("工单事件配置表", "事件权限", oldStationName, stationName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-1-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //工单事件流程配置表
            if (ExistField("工单事件流程配置表", "流程权限"))
            {
                try
                {
                    sql = FixNameSQL("工单事件流程配置表", "流程权限", oldStationName, stationName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-2-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //工单表字段配置表
            if (ExistField("工单表字段配置表", "配置信息"))
            {
                try
                {
                    // Here the rewrite is limited to '站点选择器' rows, the station counterpart of the
                    // person picker condition used in PatrolEditRole.
                    sql = FixNameSQL("工单表字段配置表", "配置信息", oldStationName, stationName) + " and 形态 = '站点选择器'";
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-3-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //CIV_PATROL_PLAN
            if (ExistField("CIV_PATROL_PLAN", "station"))
            {
                // The patrol plan, area and task tables each hold the station name in their
                // station column, and each one is rewritten under its own existence check and try
                // block.
                try
                {
                    sql = FixNameSQL("CIV_PATROL_PLAN", "station", oldStationName, stationName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-4-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //CIV_PATROL_AREA
            if (ExistField("CIV_PATROL_AREA", "station"))
            {
                try
                {
                    sql = FixNameSQL("CIV_PATROL_AREA", "station", oldStationName, stationName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-5-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //CIV_PATROL_TASK
            if (ExistField("CIV_PATROL_TASK", "station"))
            {
                try
                {
                    sql = FixNameSQL("CIV_PATROL_TASK", "station", oldStationName, stationName);
                    ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    ErrorLoger.WriteLog("SQL|PatrolEditStation-6-Error", sql + "，错误信息是：" + ex.Message);
                }
            }
            //设备养护配置表
            if (ExistField("设备养护配置表", "设备任务表"))
            {
                // 设备任务表 holds table names, so each row names a further table whose 所属站点 column has
                // to be rewritten as well.
                DataTable dtPeriodtask = ExecuteDataTable("select 设备任务表 from 设备养护配置表");
                for (int i = 0; i < dtPeriodtask.Rows.Count; i++)
                {
                    // The named table is checked for 所属站点 on every row, so rows naming a table
                    // without that column are skipped quietly.
                    if (ExistField(dtPeriodtask.Rows[i]["设备任务表"].ToString(), "所属站点"))
                    {
                        try
                        {
                            sql = FixNameSQL(dtPeriodtask.Rows[i]["设备任务表"].ToString(), "所属站点", oldStationName, stationName);
                            ExecuteNonQuery(sql);
                        }
                        catch (Exception ex)
                        {
                            // The row index goes into the log key, so with three task tables a
                            // failure in the second one is logged as
                            // "PatrolEditStation-7-1-Error".
                            ErrorLoger.WriteLog("SQL|PatrolEditStation-7-" + i.ToString() + "-Error", sql + "，错误信息是：" + ex.Message);
                        }
                    }
                }
            }//设备台账表
            if (ExistField("设备养护配置表", "设备台账表"))
            {
                // The same walk is repeated for the ledger tables named in 设备台账表, each under its
                // own check and try block.
                DataTable dtPeriodtask = ExecuteDataTable("select 设备台账表 from 设备养护配置表");
                for (int i = 0; i < dtPeriodtask.Rows.Count; i++)
                {
                    if (ExistField(dtPeriodtask.Rows[i]["设备台账表"].ToString(), "所属站点"))
                    {
                        try
                        {
                            sql = FixNameSQL(dtPeriodtask.Rows[i]["设备台账表"].ToString(), "所属站点", oldStationName, stationName);
                            ExecuteNonQuery(sql);
                        }
                        catch (Exception ex)
                        {
                            ErrorLoger.WriteLog("SQL|PatrolEditStation-8-" + i.ToString() + "-Error", sql + "，错误信息是：" + ex.Message);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 删除角色及角色下用户，式样，权限。
        /// </summary>
        /// <param name="oldRoleID">角色ID集合</param>
        public static void PatrolDeleteRole(string oldRoleID)
        {
            // The input is split on commas with no trimming, and each entry runs the full sequence
            // of deletes for one role.
            string[] roleArray = oldRoleID.Split(new char[] { ',' });
            for (int j = 0; j < roleArray.Length; j++)
            {
                string roleID = roleArray[j];

                SqlParameter[] oleParms = new SqlParameter[1];
                oleParms[0] = new SqlParameter("@roleID", roleID);

                // The code is read before anything is deleted, because SYSPURVIEW is keyed by the
                // role's 编码 rather than its ID, and the flow_groups row that holds the code is
                // removed last.
                string rolecode = ExecuteScalar("select 编码 from flow_groups where 机构ID = @roleID", oleParms);
                ExecuteNonQuery("delete from flow_user_role where 机构ID =  @roleID", oleParms);
                SqlParameter[] codeParms = new SqlParameter[1];
                // When no group matches, the code falls back to an empty string so the parameter
                // still carries a value; ADO.NET treats a parameter whose value is null as not
                // supplied.
                codeParms[0] = new SqlParameter("@roleCode", rolecode ?? string.Empty);
                ExecuteNonQuery("delete from SYSPURVIEW where ROLECODE = @roleCode", codeParms);
                // The group row goes last, after its memberships and permissions have been
                // removed.
                ExecuteNonQuery("delete from flow_groups where 机构ID =  @roleID", oleParms);

            }
        }

        /// <summary>
        /// 获取角色菜单
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public static DataTable PatrolGetMenuByRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            // A role's menus are found through its 编码: FLOW_GROUPS.编码 matches SYSPURVIEW.ROLECODE,
            // and SYSPURVIEW.RESID matches SYSMENUTREE.NODEID. The result is ordered as
            // PatrolGetAllMenu orders it.
            sql = string.Format(@"select t3.* from FLOW_GROUPS t1, SYSPURVIEW t2, SYSMENUTREE t3
                                  where t1.编码 = t2.ROLECODE and t2.RESID = t3.NODEID
                                  and t1.机构ID = @roleID order by t3.ORDERID,t3.NODEID", roleID);

            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 分配角色菜单
        /// </summary>
        /// <param name="roleID">角色ID</param>
        /// <param name="menuNameList">选中所有菜单列表</param>
        public static void PatrolSetMenuToRole(string roleID, string menuNameList)
        {
            SqlParameter[] oleParms = new SqlParameter[3];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            // Permissions are stored against the role code, so it is looked up from the ID first.
            string roleCode = ExecuteScalar(string.Format(@"select 编码 from flow_groups where 机构ID = @roleID", roleID), oleParms);
            // Slot 2 holds the code while slot 1 is left empty until the loop; the empty-string
            // fallback keeps the parameter carrying a value when the role is not found.
            oleParms[2] = new SqlParameter("@roleCode", roleCode ?? string.Empty);

            // Every permission row for the code is removed first, so menuNameList becomes the
            // role's full menu set.
            ExecuteNonQuery("delete from SYSPURVIEW where RoleCode = @roleCode", oleParms);

            // A single base ID is fetched once and then incremented locally, rather than looked up
            // again for each row.
            int maxID = GetMaxPlusOne("SYSPURVIEW", "ID0");
            // Menu IDs are trimmed, split and de-duplicated, so "4,7,4," inserts rows for 4 and 7
            // only.
            string[] menuArray = menuNameList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' }).GroupBy(p => p).Select(p => p.Key).ToArray();
            for (int i = 0; i < menuArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(menuArray[i]))
                {
                    oleParms[1] = new SqlParameter("@RESID", menuArray[i]);
                    // RESTYPE, ROLETYPE and PURVIEW are fixed at '1', '1' and '0'; only ID0, RESID
                    // and ROLECODE change from row to row.
                    sql = string.Format("insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@RESID,'{2}',@roleCode,'{4}','{5}')",
                        maxID, menuArray[i], "1", roleCode, "1", "0");
                    ExecuteNonQuery(sql, oleParms);
                    // ID0 moves up only when a row is actually inserted, so skipped empty entries
                    // leave no gaps: starting at 100 with menus "4,7" gives IDs 100 and 101.
                    maxID++;
                }
            }
            // After the loop maxID is one past the last ID used, 102 in the example above; when
            // nothing is inserted it stays at the starting value.
            CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", maxID);
        }

        /// <summary>
        /// 根据角色获取角色下的用户
        /// </summary>
        /// <param name="roleID">角色ID</param>
        /// <returns></returns>
        public static DataTable PatrolGetUserByRole(string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@roleID", roleID);

            sql = string.Format(@"select t2.用户ID,t2.名称 from FLOW_USER_ROLE t1,FLOW_USERS t2 where 机构ID = @roleID and t1.用户ID = t2.用户ID and t2.状态 = '正常'", roleID);
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 授权用户的角色
        /// </summary>
        /// <param name="userList">用户列表</param>
        /// <param name="roleID">角色ID</param>
        public static void PatrolChooseUserToRole(string userList, string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            // User IDs are de-duplicated the same way as in WebGISChooseUserToRole, so each user
            // is handled once.
            string[] userArray = userList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' }).GroupBy(p => p).Select(p => p.Key).ToArray();

            ExecuteNonQuery("delete from flow_user_role where 机构ID = @roleID", oleParms);

            for (int i = 0; i < userArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(userArray[i]))
                {
                    // PreChooseRole runs for each user before the membership row is inserted, the
                    // same order that WebGISChooseUserToRole uses.
                    PreChooseRole(userArray[i], roleID);
                    oleParms[1] = new SqlParameter("@user", userArray[i]);
                    sql = "insert into flow_user_role(用户ID,机构ID) values(@user,@roleID)";
                    ExecuteNonQuery(sql, oleParms);
                }
            }
        }

        /// <summary>
        /// 授权传感器给角色
        /// </summary>
        /// <param name="sensorList">传感器列表</param>
        /// <param name="roleID">角色ID</param>
        public static void PatrolChooseSensorToRole(string sensorList, string roleID)
        {
            SqlParameter[] oleParms = new SqlParameter[2];
            oleParms[0] = new SqlParameter("@roleID", roleID);
            string[] sensorArray = sensorList.TrimEnd(new char[] { ',' }).Split(new char[] { ',' }).GroupBy(p => p).Select(p => p.Key).ToArray();
            string strSql = "";

            string tblName = "";
            // The link table may not exist yet, so it is created on first use; otherwise the
            // delete below would run against a missing table.
            bool bExistTable = CityServer.Lawer.DataBaseHelper.ExistTable("flow_sensor_role", out tblName);
            if (!bExistTable)
            {
                // The new table stores sensor IDs as varchar(100) alongside the integer role ID in
                // 机构ID.
                strSql = @"CREATE TABLE [dbo].[FLOW_SENSOR_ROLE](
	                            [SensorID] [varchar](100) NOT NULL,
	                            [机构ID] [int] NOT NULL)";

                CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql);
            }
            // Clearing the role's sensor links first makes the list the role's complete sensor
            // set; an empty list removes all of them.
            ExecuteNonQuery("delete from flow_sensor_role where 机构ID = @roleID", oleParms);

            for (int i = 0; i < sensorArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(sensorArray[i]))
                {
                    // PreChooseRole is called with the sensor ID in the position where the other
                    // methods pass a user ID.
                    PreChooseRole(sensorArray[i], roleID);
                    oleParms[1] = new SqlParameter("@sensor", sensorArray[i]);
                    strSql = "insert into flow_sensor_role(SensorID,机构ID) values(@sensor,@roleID)";
                    ExecuteNonQuery(strSql, oleParms);
                }
            }
        }
        #endregion

        #region 菜单管理
        /// <summary>
        /// 获取角色组
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable PatrolGetRoleGroup(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);
            // Returns each distinct 备注 value in the subsystem, which is how roles are grouped;
            // PatrolSetRoleGroupName renames these values.
            sql = string.Format("select distinct 备注 from FLOW_GROUPS where VISIBLE = @subSystemValue", subSystemValue);
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 修改角色组名称
        /// </summary>
        /// <param name="oldName">原名称</param>
        /// <param name="newName">新名称</param>
        /// <param name="subSystemValue"></param>
        public static void PatrolSetRoleGroupName(string oldName, string newName, string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[3];
            oleParms[0] = new SqlParameter("@oldName", oldName);
            oleParms[1] = new SqlParameter("@newName", newName);
            oleParms[2] = new SqlParameter("@subSystemValue", subSystemValue);
            // Renames the group on every role in the subsystem that carries the old group name, so
            // all of them move to the new name together.
            sql = string.Format("update flow_groups set 备注 = @newName where 备注 = @oldName and visible = @subSystemValue", newName, oldName, subSystemValue);
            ExecuteNonQuery(sql, oleParms);
        }

        /// <summary>
        /// 查询所有菜单父节点及子节点列表
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable PatrolGetAllMenu(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);
            sql = string.Format(@"select * from SYSMENUTREE where visible = @subSystemValue order by ORDERID,NODEID", subSystemValue);
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取父级菜单
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable PatrolGetFirstLevelMenu(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);
            // A parentid of -1 marks a top-level node; the result is sorted by ORDERID with NODEID
            // breaking ties.
            sql = string.Format(@"select * from SYSMENUTREE where visible = @subSystemValue and parentid = -1 order by ORDERID,NODEID", subSystemValue);
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取二级菜单
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable PatrolGetSecondLevelMenu(string subSystemValue)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@subSystemValue", subSystemValue);
            // Second-level nodes are those whose parent is a top-level node of the same subsystem;
            // deeper nodes are not included.
            sql = "select * from SYSMENUTREE where visible = @subSystemValue and parentid in (select nodeid from SYSMENUTREE where visible = @subSystemValue and parentid = -1) order by ORDERID,NODEID";
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取三级菜单
        /// </summary>
        /// <returns></returns>
        public static DataTable PatrolGetThirdLevelMenu(string subSystemValue)
        {
            // Third-level entries come from 工单功能集成配置表 rather than SYSMENUTREE and are read for all
            // subsystems, ordered by group name and then display order.
            sql = string.Format(@"select * from 工单功能集成配置表 order by 组名,显示顺序");
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取菜单详细信息
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        public static DataTable PatrolGetOneMenuInfo(string menuID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@menuID", menuID);
            // Matches on NODEID, the same key that SYSPURVIEW.RESID refers to, so at most the rows
            // with that single node ID are returned.
            sql = string.Format(@"select * from SYSMENUTREE where NODEID = @menuID", menuID);
            return ExecuteDataTable(sql, oleParms);
        }

        /// <summary>
        /// 获取第三级菜单详细信息
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        public static DataTable PatrolGetThirdMenuInfo(string menuID)
        {
            SqlParameter[] oleParms = new SqlParameter[1];
            oleParms[0] = new SqlParameter("@menuID", menuID);
            // Third-level entries are looked up by the ID column of 工单功能集成配置表, the same table
            // PatrolGetThirdLevelMenu lists.
            sql = string.Format(@"select * from 工单功能集成配置表 where ID = @menuID", menuID);
            return ExecuteDataTable(sql, oleParms);
        }
        #endregion
    }
}
