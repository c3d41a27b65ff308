/*
 * Keeps two menu trees in SQL Server, one for a patrol home page and one for a mobile map module,
 * together with the roles, role groups and user links they depend on. Menu nodes live in
 * sysmenutree, with VISIBLE holding a subsystem value. Access lives in SYSPURVIEW rows that link
 * RESID (a node id) to ROLECODE, which matches FLOW_GROUPS.编码. Third-level patrol items sit in
 * 工单功能集成配置表, keyed by a 组名 taken from the parent node's pageurl after '='. Each method fills a
 * SqlParameter array, writes its statement into the class-level sql member and runs it through
 * ExecuteNonQuery, ExecuteScalar or ExecuteDataTable; new keys come from GetMaxPlusOne, and the
 * values used are passed on to CompatibleSYSSEQUENCETBL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public partial class DbOper
    {
        #region 首页智能巡检模块
        /// <summary>
        /// 编辑
        /// </summary>
        public static void PatrolEditMenu(string menuID, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string relatedRoleList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[6];
            // Every statement in this method shares this one array. Slots 0–3 are set here, slot 4
            // is reused for each role code and later for the old group name, and slot 2 is swapped
            // for the bare group name near the end, so the sysmenutree update must run before that
            // swap.
            parameters[0] = new SqlParameter("@menuID", menuID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);
            parameters[3] = new SqlParameter("@imageUrl", imageUrl);

            //编辑菜单
            sql = string.Format(@"update sysmenutree set nodename=@menuName,pageurl=@pageUrl,defaultimgurl=@imageUrl where nodeid=@menuID", menuID, menuName, pageUrl, imageUrl);
            ExecuteNonQuery(sql, parameters);

            //删除对应关系
            sql = "delete from syspurview where resid = @menuID";
            // The node's existing permission rows are removed and then rebuilt from
            // relatedRoleList below. When relatedRoleList is null or empty, the node is left with
            // no SYSPURVIEW rows at all.
            ExecuteNonQuery(sql, parameters);
            //建立对应关系
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                // ID starts at the value GetMaxPlusOne gives for SYSPURVIEW.ID0 and advances once
                // per entry of roleCodeList, whether or not that entry is inserted.
                int ID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                // Example: "R1,R2,R1," loses its trailing comma, splits into [R1,R2,R1], and
                // GroupBy keeps first-seen order, giving [R1,R2]. Entries are FLOW_GROUPS.编码
                // values, the key PatrolGetRoleByMenu joins on.
                string[] roleCodeList = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray(); // 去掉重复值 方法(1)
                for (int i = 0; i < roleCodeList.Length; i++)
                {
                    // Input such as "R1,,R2" yields an empty middle entry. It is skipped but still
                    // uses up an ID, so with a starting ID of 10 the rows get 10 and 12.
                    if (!string.IsNullOrEmpty(roleCodeList[i]))
                    {
                        parameters[4] = new SqlParameter("@ROLECODE", roleCodeList[i]);
                        // Only ID and the constants are formatted into the text (RESTYPE 1,
                        // ROLETYPE 1, PURVIEW 0); the menu id and role code go in as parameters.
                        sql =
                            string.Format(
                                "insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@menuID,'{2}',@ROLECODE,'{4}','{5}')"
                                , ID, menuID, 1, roleCodeList[i], 1, 0);
                        ExecuteNonQuery(sql, parameters);
                    }
                        ID++;
                }
                // ID is now one past the last number reached; in the "R1,,R2" example starting at
                // 10 it is 13 here.
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", ID);
            }

            //编辑到【工单功能集成配置表】
            if (!string.IsNullOrEmpty(pageUrl) && pageUrl.StartsWith("./Product/Maintenance/baseVersion3.0/CaseTool/views/FunctionBoxView|groupName=")
                && !string.IsNullOrEmpty(oldPageUrl) && oldPageUrl.Contains("="))
            {
                // The text after the first '=' is the group name, so
                // "...FunctionBoxView|groupName=A" gives "A", and a value with a second '=' keeps
                // only the part between the two. Rows whose 组名 equals the old group name are
                // renamed, which keeps the items PatrolGetSubThirdMenu lists attached to the
                // edited node.
                parameters[2] = new SqlParameter("@pageUrl", pageUrl.Split('=')[1]);
                // This block runs only when oldPageUrl also contains '=', so [1] exists.
                // Slot 4 held @ROLECODE and is free once the role loop has ended.
                parameters[4] = new SqlParameter("@oldPageUrl", oldPageUrl.Split('=')[1]);
                sql = string.Format(@"update 工单功能集成配置表 set 组名 = @pageUrl where 组名 = @oldPageUrl", pageUrl.Split('=')[1], oldPageUrl.Split('=')[1]);
                ExecuteNonQuery(sql, parameters);
            }
        }

        /// <summary>
        /// 三级菜单编辑
        /// </summary>
        public static void PatrolEditThirdMenu(string menuID, string menuName, string pageUrl)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[3];
            // Third-level items are rows of 工单功能集成配置表 addressed by ID; menuName goes to 标签名称 and
            // pageUrl to 视图模块, the same columns PatrolAddThirdMenu fills.
            parameters[0] = new SqlParameter("@menuID", menuID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);

            //编辑
            sql = string.Format(@"update 工单功能集成配置表 set 标签名称=@menuName,视图模块=@pageUrl where ID=@menuID", menuID, menuName, pageUrl);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="menuName"></param>
        /// <param name="pageUrl"></param>
        public static void PatrolAddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[7];
            // Slots 0–5 are fixed here, and slot 6 takes each role code in the loop below.
            parameters[0] = new SqlParameter("@parentID", parentID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);
            parameters[3] = new SqlParameter("@imageUrl", imageUrl);
            parameters[4] = new SqlParameter("@config", config);
            parameters[5] = new SqlParameter("@subSystemValue", subSystemValue);

            // The single number from GetMaxPlusOne is written as ID0, NODEID and ORDERID, so a new
            // node's order value equals its id until PatrolDragMenu renumbers its siblings from 1.
            int nodeid = GetMaxPlusOne("sysmenutree", "NODEID");//菜单的新节点号
            // VISIBLE stores subSystemValue, which PatrolGetSubMenu filters on, so a node added
            // under one subsystem value is listed only for that value.
            sql =
                   string.Format(
                       @"insert into sysmenutree(ID0,NODEID,NODENAME,PARENTID,PAGEURL,ORDERID,DEFAULTIMGURL,CONFIG,VISIBLE) 
                                    values ('{0}','{1}',@menuName,@parentID,@pageUrl,'{5}',@imageUrl,@config,@subSystemValue)", nodeid,
                       nodeid, menuName, parentID, pageUrl, nodeid, imageUrl, config, subSystemValue);

            ExecuteNonQuery(sql, parameters);
            //删除对应关系
            sql = "delete from syspurview where resid = " + nodeid;
            // Any SYSPURVIEW rows already pointing at the new node number are cleared before
            // insertion, so the node's permissions come only from relatedRoleList.
            ExecuteNonQuery(sql);

            //建立对应关系
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                int ID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                // Deduplicated as in PatrolEditMenu; here RESID is the new nodeid formatted into
                // the text rather than passed as a parameter.
                string[] roleCodeList = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray(); // 去掉重复值 方法(1)
                for (int i = 0; i < roleCodeList.Length; i++)
                {
                    if (!string.IsNullOrEmpty(roleCodeList[i]))
                    {
                        parameters[6] = new SqlParameter("@ROLECODE", roleCodeList[i]);
                        sql =
                            string.Format(
                                "insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}','{1}','{2}',@ROLECODE,'{4}','{5}')"
                                , ID, nodeid, 1, roleCodeList[i], 1, 0);
                        ExecuteNonQuery(sql, parameters);
                    }
                    ID++;
                }
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", ID);
            }
            //兼容顺序表
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "ID0", nodeid);
            // ID0 and NODEID both received nodeid, so the same value is handed over for each
            // column.
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "NODEID", nodeid);
        }

        /// <summary>
        /// 添加三级菜单
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="menuName"></param>
        /// <param name="pageUrl"></param>
        public static void PatrolAddThirdMenu(string parentID, string menuName, string pageUrl)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[4];
            // Slot 3 stays empty until the parent's group name has been read, since the select
            // below needs only @parentID.
            parameters[0] = new SqlParameter("@parentID", parentID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);

            // iMaxNo places the new item after the existing ones in 显示顺序 until PatrolDragThirdMenu
            // renumbers the group.
            int iMaxNo = GetMaxPlusOne("工单功能集成配置表", "显示顺序");//菜单的新节点号

            //获取父节点对应的组名
            sql = string.Format(@"select pageurl from SYSMENUTREE where nodeid = @parentID", parentID);
            // The parent's pageurl must carry its group name after '=':
            // "...FunctionBoxView|groupName=A" gives "A". A pageurl with no '=' makes [1] throw
            // IndexOutOfRangeException before anything is inserted.
            string groupName = ExecuteScalar(sql, parameters).Split('=')[1];
            parameters[3] = new SqlParameter("@groupName", groupName);

            sql = string.Format(@"insert into 工单功能集成配置表(组名,标签名称,视图模块,显示顺序) values (@groupName,@menuName,@pageUrl,'{3}')",groupName, menuName, pageUrl, iMaxNo);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="menuID"></param>
        public static void PatrolDeleteMenu(string menuID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Permission rows go first, then the node itself. Rows whose PARENTID equals menuID
            // and items in 工单功能集成配置表 are not touched here.
            parameters[0] = new SqlParameter("@menuID", menuID);

            //执行SQL 
            ExecuteNonQuery(string.Format(@"delete from SYSPURVIEW where resid = @menuID", menuID), parameters);//删除权限表中的菜单
            ExecuteNonQuery(string.Format(@"delete from sysmenutree where NODEID = @menuID", menuID), parameters);     //删除菜单表中的菜单
        }

        /// <summary>
        /// 三级菜单删除
        /// </summary>
        /// <param name="menuID"></param>
        public static void PatrolDeleteThirdMenu(string menuID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Removes one third-level item by ID. The remaining items keep their 显示顺序 values, gaps
            // included, until the next drag renumbers them.
            parameters[0] = new SqlParameter("@menuID", menuID);

            //执行SQL 
            sql = string.Format(@"delete from 工单功能集成配置表 where ID = @menuID", menuID);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 获取子菜单
        /// </summary>
        /// <param name="menuID"></param>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable PatrolGetSubMenu(string menuID, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[2];
            // Returns direct children only, limited to the subsystem value stored in VISIBLE and
            // sorted by ORDERID, which PatrolAddMenu sets to the node id and PatrolDragMenu
            // rewrites.
            parameters[0] = new SqlParameter("@menuID", menuID);
            parameters[1] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(@"select * from SYSMENUTREE where PARENTID = @menuID and visible = @subSystemValue order by ORDERID", menuID, subSystemValue);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 获取子菜单
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static DataTable PatrolGetSubThirdMenu(string groupName)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Items are found by the group name that PatrolAddThirdMenu takes from the parent's
            // pageurl. No ORDER BY is given, so 显示顺序 is not applied here.
            parameters[0] = new SqlParameter("@groupName", groupName);

            sql = string.Format(@"select * from 工单功能集成配置表 where 组名 = @groupName", groupName);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 获取某个菜单对应的角色
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        public static DataTable PatrolGetRoleByMenu(string menuID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Roles are joined through their code, FLOW_GROUPS.编码 = SYSPURVIEW.ROLECODE, so a role
            // that MobileAddRole created with 机构ID 15 matches rows whose ROLECODE is "2-15".
            parameters[0] = new SqlParameter("@menuID", menuID);

            sql =
                string.Format(
                    @"select 机构ID,名称 from FLOW_GROUPS t1, SYSPURVIEW t2 where t2.RESID = @menuID and t1.编码 = t2.ROLECODE order by indexorder,机构ID",
                    menuID);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 获取某个用户列表下的有效用户
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public static DataTable PatrolGetUserByHead(string head)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // userimge holds the list key that PatrolChooseUserToHead writes; only users whose 状态
            // is '正常' are returned.
            parameters[0] = new SqlParameter("@head", head);

            sql =
                string.Format(
                    @"select 用户ID,名称 from FLOW_USERS where userimge = @head and 状态 = '正常'",
                    head);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 把所有用户关联到某个用户列表
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="head"></param>
        /// <returns></returns>
        public static void PatrolChooseUserToHead(string userList, string head)
        {
            // A null userList throws here. A trailing comma is dropped, so "3,7," becomes "3,7".
            userList = userList.TrimEnd(',');

            //组装参数
            SqlParameter[] parameters = new SqlParameter[2];
            // Wrapping in commas lets the CHARINDEX test below match whole ids: ",3,7," contains
            // ",3," and ",7," but not ",13,", so user 13 is not caught by 3.
            parameters[0] = new SqlParameter("@userList", "," + userList + ",");
            // A null head becomes an empty string, so the clear step then targets users whose
            // userimge is already ''.
            parameters[1] = new SqlParameter("@head", (object)head ?? "");

            //清空原信息
            ExecuteNonQuery(@"update flow_users set userimge = '' where userimge = @head", parameters);

            // The clear step above always runs, so an empty list detaches every user from this
            // head; reassignment runs only when ids remain.
            if (!string.IsNullOrEmpty(userList))
            {
                //重新赋值信息
                sql = @"update flow_users set userimge = @head where CHARINDEX(',' + convert(varchar(100),用户ID) + ',',@userList,0) > 0";
                // Each 用户ID is converted to varchar(100) and wrapped in commas before the search,
                // matching the format built for @userList.
                ExecuteNonQuery(sql, parameters);
            }
        }


        /// <summary>
        /// 拖动菜单 注意数据库字段是否允许修改
        /// </summary>
        /// <param name="menuID"></param>
        /// <param name="newParentID"></param>
        /// <param name="menuList"></param>
        public static void PatrolDragMenu(string menuID, string newParentID, string menuList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[3];
            // The node is moved under newParentID first; menuList then carries the sibling ids in
            // their new order.
            parameters[0] = new SqlParameter("@menuID", menuID);
            parameters[1] = new SqlParameter("@newParentID", newParentID);

            sql = string.Format(@"update sysmenutree set parentid = @newParentID where nodeid = @menuID", newParentID, menuID);
            ExecuteNonQuery(sql, parameters);

            //找到它下方的所有同级节点依次修改顺序
            if (!string.IsNullOrEmpty(menuList))
            {
                // Example: "5,9,2," gives orderid 1 to node 5, 2 to node 9 and 3 to node 2.
                string[] idList = menuList.TrimEnd(',').Split(',');
                for (int i = 0; i < idList.Length; i++)
                {
                    // Slot 2 is replaced on every pass; the position number is formatted into the
                    // text, while the id goes in as @nodeid.
                    parameters[2] = new SqlParameter("@nodeid", idList[i]);
                    sql = string.Format(@"update sysmenutree set orderid = {0} where nodeid = @nodeid", (i + 1), idList[i]);
                    ExecuteNonQuery(sql, parameters);
                }
            }
        }

        /// <summary>
        /// 三级菜单拖动 注意数据库字段是否允许修改
        /// </summary>
        /// <param name="menuName"></param>
        /// <param name="groupName"></param>
        /// <param name="menuNameList"></param>
        public static void PatrolDragThirdMenu(string menuName, string groupName, string menuNameList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[3];
            // Items are matched by 标签名称, not ID, so every row carrying that label moves to
            // groupName, and rows sharing a label in menuNameList get the same 显示顺序.
            parameters[0] = new SqlParameter("@menuName", menuName);
            parameters[1] = new SqlParameter("@groupName", groupName);

            //更新菜单组
            sql = string.Format(@"update 工单功能集成配置表 set 组名 = @groupName where 标签名称 = @menuName", groupName, menuName);
            ExecuteNonQuery(sql, parameters);

            if (!string.IsNullOrEmpty(menuNameList))
            {
                //更新顺序
                string[] idList = menuNameList.TrimEnd(',').Split(',');
                for (int i = 0; i < idList.Length; i++)
                {
                    parameters[2] = new SqlParameter("@标签名称", idList[i]);
                    // Renumbers as PatrolDragMenu does: "a,b," sets 显示顺序 1 for label a and 2 for
                    // label b.
                    sql = string.Format(@"update 工单功能集成配置表 set 显示顺序 = {0} where 标签名称 = @标签名称", (i + 1), idList[i]);
                    ExecuteNonQuery(sql, parameters);
                }
            }
        }
        #endregion
        #region 手机地图模块
        /// <summary>
        /// 获取首页主题
        /// </summary>
        /// <returns></returns>
        public static string MobileGetTheme()
        {
            // A local sql is declared here, so the class-level sql member is left untouched. The
            // method returns "normal" whenever ExecuteScalar gives null.
            string sql = @"select nodevalue from SYSDATADICTIONARY where nodename = 'HomePage'";
            object value = ExecuteScalar(sql);
            if (value != null)
                return value.ToString();
            return "normal";
        }

        /// <summary>
        /// 添加地图方案
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static int MobileAddMapSolution(string name, string description, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[3];
            // A map solution is stored as a FLOW_GROUPS role: 类型 2, 编码 "2-" plus the new id (for
            // example "2-15" for 机构ID 15), 级别 "1", empty 备注, indexorder 0 and visible set to
            // subSystemValue.
            parameters[0] = new SqlParameter("@name", name);
            parameters[1] = new SqlParameter("@description", description);
            parameters[2] = new SqlParameter("@subSystemValue", subSystemValue);

            int roleid = GetMaxPlusOne("flow_groups", "机构ID");//获取新的角色ID
            //新建地图方案
            sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                    values('{0}',@name,'{2}','{3}',@description,'{5}','{6}','{7}',@subSystemValue)",
                     roleid, name, 2, "2-" + roleid.ToString(), description, "1", "", 0, subSystemValue);
            ExecuteNonQuery(sql, parameters);
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", roleid);
            // GetMapSolutionRoleIDList counts this role as a map solution only if its name starts
            // with "地图_".
            return roleid;
        }

        /// <summary>
        /// 编辑地图方案
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="description"></param>
        /// <param name="subSystemValue"></param>
        public static void MobileEditMapSolution(string oldName, string newName, string description, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[4];
            // The row is found by its old name within the subsystem, so a name that occurs twice
            // in one subsystem updates both rows.
            parameters[0] = new SqlParameter("@oldName", oldName);
            parameters[1] = new SqlParameter("@newName", newName);
            parameters[2] = new SqlParameter("@description", description);
            parameters[3] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(@"update flow_groups set 名称 = @newName,描述 = @description where 名称 = @oldName and visible = @subSystemValue", newName, description, oldName, subSystemValue);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 删除地图方案  只有名称非常明确才允许删除
        /// </summary>
        /// <param name="name"></param>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static void MobileDeleteMapSolution(string name, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[2];
            // The id is looked up by name and subsystem; when no row matches, nothing is deleted.
            parameters[0] = new SqlParameter("@name", name);
            parameters[1] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(@"select 机构ID from flow_groups where 名称 = @name and visible = @subSystemValue", name, subSystemValue);
            object roleIDObj = ExecuteScalar(sql, parameters);
            if (roleIDObj != null)
            {
                string roleId = roleIDObj.ToString();
                // roleId comes straight from the 机构ID column just read. User links are removed
                // before the group row, and SYSPURVIEW rows are not cleared here as
                // MobileDeleteRole does.
                sql = string.Format(@"delete from flow_user_role where 机构ID = {0}", roleId);
                ExecuteNonQuery(sql);
                sql = string.Format(@"delete from flow_groups where 机构ID = {0}", roleId);
                ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 获取关联的用户
        /// </summary>
        /// <param name="name"></param>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable MobileGetUserByMapSolution(string name, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[2];
            // Walks FLOW_GROUPS to FLOW_USER_ROLE to FLOW_USERS by 机构ID and 用户ID, keeping only
            // users whose state is '正常'.
            parameters[0] = new SqlParameter("@name", name);
            parameters[1] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(
                @"select t3.用户ID,t3.名称 from FLOW_GROUPS t1,FLOW_USER_ROLE t2,FLOW_USERS t3 
                                    where t1.机构ID = t2.机构ID and t2.用户ID = t3.用户ID and t1.名称 = @name and t1.visible = @subSystemValue and t3.状态 = '正常'",
                name, subSystemValue);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 把用户关联到地图方案
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="name"></param>
        /// <param name="subSystemValue"></param>
        public static void MobileChooseUserToMapSolution(string userList, string name, string subSystemValue)
        {
            //参数
            SqlParameter[] parameters = new SqlParameter[3];
            // Slot 2 stays empty during the role lookup and is set to each user id in the loop.
            parameters[0] = new SqlParameter("@name", name);
            parameters[1] = new SqlParameter("@subSystemValue", subSystemValue);
            // For example "4,4,8," gives ["4","8"]. An empty userList gives [""], which the loop
            // skips, so the role ends up with no users.
            string[] userIDList = userList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray(); // 去掉重复值 方法(1)

            //获取编码
            sql = string.Format(@"select 机构ID from flow_groups where 名称 = @name and visible = @subSystemValue", name, subSystemValue);
            object roleObj = ExecuteScalar(sql, parameters);
            // A missing role stops the method before anything is deleted.
            if (roleObj == null)
            {
                throw new Exception("给用户关联手持地图配置方案时遇到错误，不存在角色：" + name);
            }
            // Convert.ToInt32 throws FormatException if the stored 机构ID text is not an integer.
            int roleId = Convert.ToInt32(roleObj.ToString());

            //清空角色下的用户
            sql = string.Format(@"delete from flow_user_role where 机构ID = {0}", roleId);
            // Every current member of this role is removed, so userList replaces the role's users
            // instead of adding to them.
            ExecuteNonQuery(sql);

            for (int i = 0; i < userIDList.Length; i++)
            {
                if (!string.IsNullOrEmpty(userIDList[i]))
                {
                    //添加用户与角色的关系
                    parameters[2] = new SqlParameter("@用户ID", userIDList[i]);
                    //先清空之前的地图方案
                    string mapRoleIDList = GetMapSolutionRoleIDList(subSystemValue);
                    // mapRoleIDList is a comma list such as "12,15" of every type-2 "地图_" role in
                    // the subsystem. Removing the user from all of them before inserting leaves
                    // each listed user in this role and no other such map role. Nothing in the
                    // loop changes FLOW_GROUPS, so the list is the same for every user.
                    if (!string.IsNullOrEmpty(mapRoleIDList))
                    {
                        sql = string.Format(@"delete from flow_user_role where 机构ID in ({0}) and 用户ID = @用户ID", mapRoleIDList, userIDList[i]);
                        ExecuteNonQuery(sql, parameters);
                    }
                    //关联
                    sql = @"insert into flow_user_role(用户ID,机构ID) values(@用户ID,'" + roleId + "')";
                    // roleId is an int and enters the text as digits; the user id goes in as
                    // @用户ID.
                    ExecuteNonQuery(sql, parameters);
                }
            }
        }

        /// <summary>
        /// 获取所有角色方案
        /// </summary>
        /// <returns></returns>
        private static string GetMapSolutionRoleIDList(string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Loads every type-2 group of the subsystem and keeps those whose 名称 starts with
            // "地图_".
            parameters[0] = new SqlParameter("@subSystemValue", subSystemValue);
            string roleIDList = "";
            sql = string.Format(@"select * from FLOW_GROUPS where 类型 = 2 and visible = @subSystemValue", subSystemValue);
            DataTable dt = ExecuteDataTable(sql, parameters);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["名称"].ToString().StartsWith("地图_"))
                    roleIDList += dt.Rows[i]["机构ID"].ToString() + ",";
            }
            // Matches with ids 12 and 15 build "12,15," and return "12,15". No match returns "",
            // which the caller checks before putting the text inside IN (...).
            return roleIDList.TrimEnd(',');
        }

        /// <summary>
        /// 执行SQL返回第一行第几列的值
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static object MobileExecuteScalar(string sql)
        {
            // Forwards unchanged to ExecuteScalar. This wrapper and the other Mobile-prefixed
            // Execute wrappers below add no checks, so the SELECT and non-SELECT notes in their
            // summaries are not enforced.
            return ExecuteScalar(sql);
        }

        /// <summary>
        /// 执行SQL返回第一行第几列的值
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static object MobileExecuteScalar(string sql, SqlParameter[] sqlParameters)
        {
            return ExecuteScalar(sql, sqlParameters);
        }

        /// <summary>
        /// 执行SQL返回表 只能是SELECT
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DataTable MobileExecuteDataTable(string sql)
        {
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 执行SQL返回表 只能是SELECT
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static DataTable MobileExecuteDataTable(string sql, SqlParameter[] sqlParameters)
        {
            return ExecuteDataTable(sql, sqlParameters);
        }

        /// <summary>
        /// 执行SQL返回影响行数
        /// 只能是非SELECT
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int MobileExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 执行SQL返回影响行数
        /// 只能非是SELECT
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static int MobileExecuteNonQuery(string sql, SqlParameter[] sqlParameters)
        {
            return ExecuteNonQuery(sql, sqlParameters);
        }

        /// <summary>
        /// 获取所有角色
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable MobileGetRoleList(string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Lists type-2 groups of the subsystem, ordered by indexorder (0 for roles created in
            // this class) and then 机构ID.
            parameters[0] = new SqlParameter("@subSystemValue", subSystemValue);
            sql = string.Format(@"select * from FLOW_GROUPS where 类型 = 2 and visible = @subSystemValue order by indexorder,机构ID", subSystemValue);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 获取所有分组
        /// </summary>
        /// <param name="subSystemValue"></param>
        /// <returns></returns>
        public static DataTable MobileGetRoleGroup(string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Group names are the distinct 备注 values taken from groups of every 类型 in the
            // subsystem, not only type 2; map solutions add an empty 备注.
            parameters[0] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(@"select distinct 备注 from FLOW_GROUPS where VISIBLE = @subSystemValue", subSystemValue);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 重命名分组
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="subSystemValue"></param>
        public static void MobileSetRoleGroupName(string oldName, string newName, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[3];
            // Renaming a group rewrites 备注 on every row of the subsystem that carries the old
            // name.
            parameters[0] = new SqlParameter("@oldName", oldName);
            parameters[1] = new SqlParameter("@newName", newName);
            parameters[2] = new SqlParameter("@subSystemValue", subSystemValue);
            sql = string.Format(@"update flow_groups set 备注 = @newName where 备注 = @oldName and visible = @subSystemValue", newName, oldName, subSystemValue);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 编辑菜单
        /// </summary>
        /// <param name="menuID">菜单ID</param>
        /// <param name="menuName">菜单名称</param>
        /// <param name="pageUrl">视图URL或HTML</param>
        /// <param name="menuIcon">菜单图标</param>
        /// <param name="relatedRoleList">关联的角色列表</param>
        public static void MobileEditMenu(string menuID, string menuName, string pageUrl, string menuIcon, string relatedRoleList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[5];
            // Slots 0–3 are fixed here, and slot 4 takes each role code.
            parameters[0] = new SqlParameter("@menuID", menuID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);
            parameters[3] = new SqlParameter("@menuIcon", menuIcon);

            //编辑菜单
            sql = string.Format(@"update sysmenutree set nodename=@menuName,pageurl=@pageUrl, DEFAULTIMGURL=@menuIcon where nodeid=@menuID", menuID, menuName, pageUrl, menuIcon);
            ExecuteNonQuery(sql, parameters);

            //删除对应关系	
            sql = "delete from syspurview where resid = @menuID";
            ExecuteNonQuery(sql, parameters);
            //建立对应关系
            int ID = GetMaxPlusOne("SYSPURVIEW", "ID0");
            // relatedRoleList is used without a null or empty check: null throws at TrimEnd, and
            // "" gives one empty entry that is skipped.
            string[] roleCodeList = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray(); // 去掉重复值 方法(1)
            for (int i = 0; i < roleCodeList.Length; i++)
            {
                if (!string.IsNullOrEmpty(roleCodeList[i]))
                {
                    parameters[4] = new SqlParameter("@ROLECODE", roleCodeList[i]);
                    sql =
                        string.Format(
                            "insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@menuID,'{2}',@ROLECODE,'{4}','{5}')"
                            , ID, menuID, 1, roleCodeList[i], 1, 0);
                    ExecuteNonQuery(sql, parameters);
                }
                ID++;
            }
            // With an empty list and GetMaxPlusOne returning 10, the loop runs once for the empty
            // entry, so 11 is passed here.
            CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", ID);
        }

        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="menuName"></param>
        /// <param name="pageUrl"></param>
        public static string MobileAddMenu(string parentID, string menuName, string pageUrl, string menuIcon, string subSystemValue, string relatedRoleList)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[6];
            // Same layout as PatrolAddMenu without a CONFIG column; slot 5 takes each role code.
            parameters[0] = new SqlParameter("@parentID", parentID);
            parameters[1] = new SqlParameter("@menuName", menuName);
            parameters[2] = new SqlParameter("@pageUrl", pageUrl);
            parameters[3] = new SqlParameter("@menuIcon", menuIcon);
            parameters[4] = new SqlParameter("@subSystemValue", subSystemValue);

            // nodeid fills ID0, NODEID and ORDERID, as in PatrolAddMenu.
            int nodeid = GetMaxPlusOne("sysmenutree", "NODEID");//菜单的新节点号
            sql = string.Format(@"insert into sysmenutree(ID0,NODEID,NODENAME,PARENTID,PAGEURL,ORDERID,DEFAULTIMGURL,VISIBLE) 
                                values('{0}','{1}',@menuName,@parentID,@pageUrl,'{5}',@menuIcon ,@subSystemValue)", nodeid
                , nodeid, menuName, parentID, pageUrl, nodeid, menuIcon, subSystemValue);
            ExecuteNonQuery(sql, parameters);
            //删除对应关系
            sql = "delete from syspurview where resid = " + nodeid;
            ExecuteNonQuery(sql);

            //建立对应关系
            int ID = GetMaxPlusOne("SYSPURVIEW", "ID0");
            string[] roleCodeList = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray(); // 去掉重复值 方法(1)
            for (int i = 0; i < roleCodeList.Length; i++)
            {
                if (!string.IsNullOrEmpty(roleCodeList[i]))
                {
                    parameters[5] = new SqlParameter("@ROLECODE", roleCodeList[i]);
                    sql =
                        string.Format(
                            "insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}','{1}','{2}',@ROLECODE,'{4}','{5}')"
                            , ID, nodeid, 1, roleCodeList[i], 1, 0);
                    ExecuteNonQuery(sql, parameters);
                }
                ID++;
            }
            CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", ID);
            //兼容顺序表
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "ID0", nodeid);
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "NODEID", nodeid);

            // The new node number is returned as text.
            return nodeid.ToString();
        }

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="menuID"></param>
        public static void MobileDeleteMenu(string menuID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Permission rows are removed before the node; the node's children are not touched.
            parameters[0] = new SqlParameter("@menuID", menuID);

            sql = string.Format(@"delete from SYSPURVIEW where resid = @menuID", menuID);
            ExecuteNonQuery(sql, parameters);
            sql = string.Format(@"delete from sysmenutree where NODEID = @menuID", menuID);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 获取某个菜单对应的角色
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        public static DataTable MobileGetRoleByMenu(string menuID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Joins on 编码 = ROLECODE, the same as PatrolGetRoleByMenu.
            parameters[0] = new SqlParameter("@menuID", menuID);

            sql =
                string.Format(
                    @"select 机构ID,名称 from FLOW_GROUPS t1, SYSPURVIEW t2 where t2.RESID = @menuID and t1.编码 = t2.ROLECODE order by indexorder,机构ID",
                    menuID);
            return ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleName"></param>
        /// <param name="description"></param>
        public static int MobileAddRole(string roleName, string group, string description, string subSystemValue)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[4];
            // Built like MobileAddMapSolution, except that 备注 holds the group name, which
            // MobileGetRoleGroup lists and MobileSetRoleGroupName renames.
            parameters[0] = new SqlParameter("@roleName", roleName);
            parameters[1] = new SqlParameter("@group", group);
            parameters[2] = new SqlParameter("@description", description);
            parameters[3] = new SqlParameter("@subSystemValue", subSystemValue);

            int roleid = GetMaxPlusOne("flow_groups", "机构ID");//获取新的角色ID
            sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                  values('{0}',@roleName,'{2}','{3}',@description,'{5}',@group,'{7}',@subSystemValue)", roleid, roleName, 2, "2-" + roleid.ToString(), description, "1", group, 0, subSystemValue);
            ExecuteNonQuery(sql, parameters);
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", roleid);
            return roleid;
        }

        /// <summary>
        /// 编辑角色
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="roleName"></param>
        /// <param name="group"></param>
        /// <param name="description"></param>
        public static void MobileEditRole(string roleID, string roleName, string group, string description)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[4];
            // Updates name, description and group by 机构ID. 编码 is left as it is, so SYSPURVIEW rows
            // keyed on it still apply.
            parameters[0] = new SqlParameter("@roleID", roleID);
            parameters[1] = new SqlParameter("@roleName", roleName);
            parameters[2] = new SqlParameter("@group", group);
            parameters[3] = new SqlParameter("@description", description);

            sql = string.Format(@"update flow_groups set 名称 = @roleName,描述 = @description,备注 = @group where 机构ID = @roleID", roleName, description, group, roleID);
            ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="roleID"></param>
        public static void MobileDeleteRole(string roleID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@roleID", roleID);

            // The role's 编码 must be read before the flow_groups row is deleted, because SYSPURVIEW
            // rows refer to the role by that code and not by 机构ID.
            string roleCode = ExecuteScalar(string.Format(@"select 编码 from flow_groups where 机构ID = @roleID", roleID), parameters);
            //删除该角色对应的所有用户
            ExecuteNonQuery(string.Format(@"delete from flow_user_role where 机构ID = @roleID", roleID), parameters);
            //清空菜单相关
            SqlParameter[] roleCodeParameters = new SqlParameter[1];
            // A null code is replaced by "", so the SYSPURVIEW delete then matches rows whose
            // ROLECODE is empty.
            roleCodeParameters[0] = new SqlParameter("@roleCode", (object)roleCode ?? "");
            ExecuteNonQuery(@"delete from SYSPURVIEW where ROLECODE = @roleCode", roleCodeParameters);
            //删除该角色
            ExecuteNonQuery(string.Format(@"delete from flow_groups where 机构ID = @roleID", roleID), parameters);
        }

        /// <summary>
        /// 获取某个角色的菜单
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public static DataTable MobileGetMenuByRole(string roleID)
        {
            //组装参数
            SqlParameter[] parameters = new SqlParameter[1];
            // Follows the code join the other way: role id to 编码, to SYSPURVIEW.RESID, to
            // SYSMENUTREE.NODEID. All menu columns are returned, ordered by ORDERID and then
            // NODEID.
            parameters[0] = new SqlParameter("@roleID", roleID);
            sql = string.Format(@"select t3.* from FLOW_GROUPS t1, SYSPURVIEW t2, SYSMENUTREE t3
                                    where t1.编码 = t2.ROLECODE and t2.RESID = t3.NODEID
                                    and t1.机构ID = @roleID order by t3.ORDERID,t3.NODEID", roleID);
            return ExecuteDataTable(sql, parameters);
        }
        #endregion
    }
}
