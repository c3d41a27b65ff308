/*
 * Stores and reads configuration for a city server's mobile client and role administration, using
 * SQL tables for menu permissions, role membership, map solutions, mobile devices, roles and a
 * tree-shaped data dictionary. Every method writes its statement into the shared static sql member
 * of DbOper and runs it through ExecuteNonQuery, ExecuteScalar or ExecuteDataTable, passing user
 * input as SqlParameter values. New keys for SYSPURVIEW, flow_groups and SYSDATADICTIONARY come
 * from GetMaxPlusOne, and CompatibleSYSSEQUENCETBL is then told the ID reached. The CIV_MAP_MOBILE
 * and CIV_运维_移动设备 tables may not exist, so readers first count the table in sys.all_objects, and
 * the device insert creates its table on demand. Membership and permission updates replace whole
 * sets: they delete the old rows, then insert the new ones.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Windows;


namespace CityServer.OMS
{
    public partial class DbOper
    {
        #region 移动端菜单指定

        /// <summary>
        /// 将菜单指定赋予用户角色
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="menuNameList"></param>
        public static void MobileSetMenuToRole(string roleID, string menuNameList)
        {
            // Slot 0 holds @roleID for the lookup and is later overwritten with @RESID for each
            // insert; slot 1 is never filled here.
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@roleID", roleID);
            // The role's 编码 column, not its 机构ID, is the key SYSPURVIEW uses, so the role code is
            // looked up once before any permission rows change.
            string roleCode = ExecuteScalar(string.Format(@"select 编码 from flow_groups where 机构ID = @roleID", roleID), ps);

            //先删除原角色的所有权限, 再添加新权限
            ExecuteNonQuery(string.Format(@"delete from SYSPURVIEW where RoleCode = '{0}'", roleCode));

            // Seeds consecutive ID0 values for the rows inserted below; the loop advances it once
            // per entry.
            int nID = GetMaxPlusOne("SYSPURVIEW", "ID0");

            //menuNameList 不可以出现菜单名称(nodename)相同的菜单
            string[] menuNames = menuNameList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
            // Example: "a,b,a," trims to "a,b,a", splits to [a,b,a] and groups to [a,b]; with nID
            // starting at 10, a gets ID0 10 and b gets 11.
            for (int i = 0; i < menuNames.Length; i++)
            {
                // An empty list, or one like "a,,b", yields empty entries; these are skipped
                // without an insert.
                if (!string.IsNullOrEmpty(menuNames[i]))
                {
                    ps[0] = new SqlParameter("@RESID", menuNames[i]);
                    // Placeholder {1} is absent from the template because the menu name goes in
                    // through @RESID; RESTYPE and ROLETYPE are always "1" and PURVIEW is always
                    // "0".
                    sql = string.Format(@"insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@RESID,'{2}','{3}','{4}','{5}')",
                        nID, menuNames[i], "1", roleCode, "1", "0");
                    ExecuteNonQuery(sql, ps);
                }
                // The counter also advances for skipped empty entries, so ID0 values can have
                // gaps.
                nID++;
            }

            // After the loop nID is one past the last ID0 handed out, and that value is what is
            // passed on.
            CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", nID);
        }

        /// <summary>
        /// 通过角色ID查询关联的用户
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public static DataTable MobileGetUserByRole(string roleID)
        {
            // Same query as CSGetUserByRole: only users whose 状态 is '正常' are returned.
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@roleID", roleID);
            sql = string.Format(@"select t2.用户ID,t2.名称 from FLOW_USER_ROLE t1,FLOW_USERS t2 where 机构ID = @roleID and t1.用户ID = t2.用户ID and t2.状态 = '正常'", roleID);
            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// 角色选择用户
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="roleID"></param>
        public static void MobileChooseUserToRole(string userList, string roleID)
        {
            // Slot 0 carries @roleID for both the delete and every insert; slot 1 is replaced with
            // each user's @userID.
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@roleID", roleID);
            // Duplicate IDs collapse here, so "u1,u2,u1," produces exactly two membership rows.
            string[] userIDs = userList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
            // The role's whole membership is cleared before re-adding, so any user not in userList
            // is removed from the role.
            ExecuteNonQuery("delete from flow_user_role where 机构ID = @roleID", ps);

            for (int i = 0; i < userIDs.Length; i++)
            {
                if (!string.IsNullOrEmpty(userIDs[i]))
                {
                    ps[1] = new SqlParameter("@userID", userIDs[i]);
                    // PreChooseRole runs for each user before that user's link row is inserted.
                    PreChooseRole(userIDs[i], roleID);
                    sql = @"insert into flow_user_role(用户ID,机构ID) values(@userID,@roleID)";
                    ExecuteNonQuery(sql, ps);
                }
            }
        }

        #endregion

        #region 移动端数据源管理

        /// <summary>
        /// 移动端获取元数据的表里是否有此条数据
        /// </summary>
        /// <param name="mapName"></param>
        /// <returns></returns>
        public static int MobileCheckMetaData(string mapName)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@mapName", mapName);
            sql = @"SELECT COUNT(*) FROM CIV_MOBILE_METADATA WHERE MapName = @mapName";
            // Returns the number of metadata rows with this MapName; callers can treat 0 as "not
            // present".
            return Convert.ToInt32(ExecuteScalar(sql, ps));
        }

        #endregion

        #region 拖拽菜单

        /// <summary>
        /// Rewrites sibling order from the list's sequence.
        /// </summary>
        public static void MobileDragMenu(string menuList)
        {
            SqlParameter[] ps = new SqlParameter[1];
            if (!string.IsNullOrEmpty(menuList))
            {
                // Example: "5,3,9," sets orderid 1 for node 5, 2 for node 3 and 3 for node 9; a
                // repeated ID ends with its last position.
                string[] nodeIDs = menuList.TrimEnd(',').Split(',');
                for (int i = 0; i < nodeIDs.Length; i++)
                {
                    ps[0] = new SqlParameter("@nodeid", nodeIDs[i]);
                    // The position is formatted straight into the SQL as an integer, while the
                    // node ID goes through @nodeid.
                    sql = string.Format(@"update sysmenutree set orderid = {0} where nodeid = @nodeid", i + 1, nodeIDs[i]);
                    ExecuteNonQuery(sql, ps);
                }
            }
        }

        #endregion

        #region 拖拽功能区

        /// <summary>
        /// Moves a menu under a new parent, then renumbers the order of the nodes in menuList,
        /// which presumably are the new siblings.
        /// </summary>
        public static void MobileDragMainMenu(string menuID, string newParentID, string menuList)
        {
            // All three parameters are sent with every statement; each statement uses only the
            // ones it names.
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@menuID", menuID);
            ps[1] = new SqlParameter("@newParentID", newParentID);
            // The parent change happens first and unconditionally; the reordering below is skipped
            // when menuList is null or empty.
            sql = string.Format(@"update sysmenutree set parentid = @newParentID where nodeid = @menuID", newParentID, menuID);
            ExecuteNonQuery(sql, ps);

            if (!string.IsNullOrEmpty(menuList))
            {
                string[] nodeIDs = menuList.TrimEnd(',').Split(',');
                for (int i = 0; i < nodeIDs.Length; i++)
                {
                    ps[2] = new SqlParameter("@nodeid", nodeIDs[i]);
                    sql = string.Format(@"update sysmenutree set orderid = {0} where nodeid = @nodeid", i + 1, nodeIDs[i]);
                    ExecuteNonQuery(sql, ps);
                }
            }
        }

        #endregion

        #region 移动端地图配置

        /// <summary>
        /// OBJECT_ID yields NULL for a missing table, so the count is 0 or 1 and the result is true
        /// only when CIV_MAP_MOBILE exists.
        /// </summary>
        public static bool MobileCheckTable()
        {
            sql = @"select COUNT(*) from sys.all_objects where object_id = OBJECT_ID(N'CIV_MAP_MOBILE')";
            string num = ExecuteScalar(sql);
            return int.Parse(num) > 0;
        }

        /// <summary>
        /// 创建移动端地图存储数据的表
        /// </summary>
        public static void MobileCreateTable()
        {
            // ID is an identity column with no key constraint, so Name is not unique; rows are
            // addressed by Name plus ClientType. TransParamConfig is the only nullable column and
            // is filled later by MobileEditTransParamConfig.
            sql = @"create Table CIV_MAP_MOBILE(
                            [ID] INT IDENTITY(1,1) NOT NULL,
                            [Name] VARCHAR(100) NOT NULL,
                            [MapConfig] VARCHAR(MAX) NOT NULL,
                            [ClientType] VARCHAR(20) NOT NULL,
                            [TransParamConfig] varchar(1500) NULL
                        )";
            ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Drops CIV_MAP_MOBILE when it holds no rows, so MobileCheckTable returns false afterwards
        /// and the readers fall back to empty results.
        /// </summary>
        public static void MobileCheckIsNull()
        {
            sql = @"select count(*) from CIV_MAP_MOBILE";
            // The count query fails if the table is absent, so this assumes the table exists.
            if (Convert.ToInt32(ExecuteScalar(sql)) == 0)
            {
                sql = @"drop table CIV_MAP_MOBILE";
                ExecuteScalar(sql);
            }
        }

        /// <summary>
        /// 将方案新增到CIV_MAP_MOBILE表中
        /// </summary>
        /// <param name="name">保存到服务器的名字</param>
        /// <param name="config">地图配置json</param>
        /// <param name="clientType">移动端类型</param>
        public static void MobileAddMapSolutionNew(string name, string config, string clientType)
        {
            // The insert does not check for an existing name; MobileCheckMapSolution answers that
            // question separately.
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@name", name);
            ps[1] = new SqlParameter("@config", config);
            ps[2] = new SqlParameter("@clientType", clientType);

            sql = string.Format(@"insert into CIV_MAP_MOBILE(Name,MapConfig,ClientType) values(@name,@config,@clientType)", name, config, clientType);
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 修改数据库中方案的名称
        /// </summary>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        /// <param name="clientType">客户端类型</param>
        public static void MobileEditMapSolutionName(string oldName, string newName, string clientType)
        {
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@oldName", oldName);
            ps[1] = new SqlParameter("@newName", newName);
            ps[2] = new SqlParameter("@clientType", clientType);

            // Only the row for the given client type is renamed; a solution with the same name
            // under another ClientType keeps its name.
            sql = string.Format(@"update CIV_MAP_MOBILE set Name = @newName where Name = @oldName and ClientType = @clientType", newName, oldName, clientType);
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 删除数据库中方案
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="clientType">客户端类型</param>
        public static void MobileDeleteMapSolutionNew(string name, string clientType)
        {
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@name", name);
            ps[1] = new SqlParameter("@clientType", clientType);

            // Deletes every row matching both name and client type, including duplicates added by
            // repeated inserts.
            sql = string.Format(@"delete from CIV_MAP_MOBILE where Name = @name and ClientType = @clientType", name, clientType);
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 获取所有地图配置的方案名称列表
        /// </summary>
        /// <returns>数据列表</returns>
        public static DataTable GetMobileMapConfigs(string clientType)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@clientType", clientType);
            // Repeats the MobileCheckTable existence test inline; a missing table yields an empty
            // DataTable with no columns.
            sql = @"select COUNT(*) from sys.all_objects where object_id = OBJECT_ID(N'CIV_MAP_MOBILE')";
            string num = ExecuteScalar(sql);
            if (int.Parse(num) > 0)
            {
                sql = @"select ID,Name,MapConfig,ClientType from CIV_MAP_MOBILE where 1=1 ";
                // An empty clientType lists solutions for every client type; @clientType is still
                // passed but not referenced.
                if (!string.IsNullOrEmpty(clientType))
                    sql += string.Format(" and ClientType = @clientType ", clientType);
                // The filter ends with a trailing space, so the ORDER BY appends cleanly in both
                // cases.
                sql += @"order by ID,ClientType";
                return ExecuteDataTable(sql, ps);
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// 检测数据库内方案名称是否存在
        /// </summary>
        /// <param name="name">方案名称</param>
        /// <returns></returns>
        public static bool MobileCheckMapSolution(string name)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@name", name);
            // The name check ignores ClientType, so a name used by any client type counts as
            // existing.
            if (MobileCheckTable())
            {
                sql = @"select count(*) from CIV_MAP_MOBILE where 1=1 ";
                // With a null or empty name the count covers all rows, so the result is true
                // whenever any solution is stored.
                if (!string.IsNullOrEmpty(name))
                    sql += string.Format(" and Name = @name", name);

                return Convert.ToInt32(ExecuteScalar(sql,ps)) > 0;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取数据库指定方案名称的配置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DataTable MobileGetMapConfig(string name)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@name", name);
            if (MobileCheckTable())
            {
                // select * also returns TransParamConfig, which GetMobileMapConfigs leaves out.
                sql = @"select * from CIV_MAP_MOBILE where 1=1 ";
                // The "1=1 " prefix ends in a space, which keeps the appended "and" clause valid.
                if (!string.IsNullOrEmpty(name))
                    sql += string.Format("and Name = @name", name);
                return ExecuteDataTable(sql, ps);
            }
            else
                return new DataTable();
        }
        /// <summary>
        /// 修改CIV_MAP_MOBILE表中方案的地图配置
        /// </summary>
        /// <param name="mapConfig">地图配置json</param>
        /// <param name="name">保存到服务器的名字</param>
        public static void MobileEditMapConfig(string mapConfig, string name)
        {
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@mapConfig", mapConfig);
            ps[1] = new SqlParameter("@name", name);
            // Matches on Name only, so every row with that name gets the new config, whatever its
            // ClientType.
            sql = string.Format(@"update CIV_MAP_MOBILE set MapConfig = @mapConfig where Name = @name", mapConfig, name);
            ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// Sets the nullable TransParamConfig column for every row with the given name, whatever
        /// its ClientType.
        /// </summary>
        public static void MobileEditTransParamConfig(string transParam, string name)
        {
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@transParam", transParam);
            ps[1] = new SqlParameter("@name", name);
            sql = string.Format(@"update CIV_MAP_MOBILE set TransParamConfig = @transParam where Name = @name", transParam, name);
            ExecuteDataTable(sql, ps);
        }
        #endregion

        #region 移动端用户功能

        /// <summary>
        /// 获取用户备注中的版本列表
        /// </summary>
        /// <returns></returns>
        public static DataTable MobileGetVersionList()
        {
            // No DISTINCT: one row is returned per active user with a non-null 备注, so repeated
            // versions appear repeatedly.
            sql = @"select 备注 from FLOW_USERS where 备注 is not null and 状态 = '正常'";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取用户备注中值不完全符合的版本列表(预留)
        /// </summary>
        /// <returns></returns>
        public static DataTable MobileGetVersionWithLength(string remarks)
        {
            SqlParameter[] ps = new SqlParameter[1];
            // The value is wrapped in % for a substring match; an empty remarks gives '%%', which
            // matches every non-null 备注.
            ps[0] = new SqlParameter("@remarks", "%" + remarks + "%");

            sql = string.Format(@"select 备注 from FLOW_USERS where 备注 like @remarks and 状态 = '正常'", remarks);
            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// 获取用户备注中一条版本数据
        /// </summary>
        /// <returns></returns>
        public static string MobileGetVersionTopOne()
        {
            // The descending sort compares the text, so between '1.9' and '1.10' the value '1.9'
            // comes first.
            sql = @"select top 1 备注 from FLOW_USERS where 备注 is not null and 状态 = '正常' order by 备注 desc";
            // With no matching user there is no row, and the method returns "" instead.
            object result = ExecuteScalar(sql);
            if (result != null)
                return result.ToString();
            else
                return "";
        }

        /// <summary>
        /// 通过用户版本查询用户
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static DataTable MobileGetUsersByVersion(string version)
        {
            SqlParameter[] ps = new SqlParameter[1];
            // @version is always attached, but it is only referenced when the condition below is
            // added.
            ps[0] = new SqlParameter("@version", "%" + version + "%");
            string condition = string.Empty;
            // With a null or empty version no filter is applied, and every active user in a type-1
            // group is returned.
            if (!string.IsNullOrEmpty(version))
            {
                condition = "and t1.备注 like @version";
            }
            // Users are joined through FLOW_USER_ROLE to groups of 类型 1, so a user belonging to
            // several such groups appears once per group.
            sql = string.Format(@"select 
                                        t3.名称 机构名称,t3.机构ID,t1.用户ID,t1.名称 用户名称, t1.工号 loginName,t1.wxid,t1.ddid,t1.phone,t1.email
                                    from
                                        FLOW_USERS t1,FLOW_USER_ROLE t2, FLOW_GROUPS t3
                                    where t1.用户ID = t2.用户ID
                                    and t2.机构ID = t3.机构ID
                                    and t3.类型 = 1
                                    {0} and t1.状态 = '正常'
                                    order by t3.名称", condition);

            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// 查询用户(关键字：工号 or 名称)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static DataTable MobileFindUser(string key)
        {
            // key must not be null, because Replace is called on it directly.
            key = key.Replace("'", "''");//替换关键文字，防止sql注入

            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@key", "%" + key + "%");
            // Only active users with a non-null 备注 in type-1 groups are matched, on 工号 or 名称 by
            // substring.
            sql = string.Format(@"select t3.机构ID OUID,t3.名称 OUName,t1.工号 loginName,t1.名称 userName,t1.用户ID userID,t1.备注 version
                            from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                            where (t1.工号 like @key or t1.名称 like @key)
                            and t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1
                            and t1.备注 is not null and t1.状态 = '正常'
                            order by OUID,userID", key);
            return ExecuteDataTable(sql, ps);
        }

        #endregion
        #region 移动端设备管理

        /// <summary>
        /// 获取移动端设备列表
        /// </summary>
        /// <returns></returns>
        public static DataTable MobileGetMoblieInfo()
        {
            // The table is not created here; a missing device table reads as an empty DataTable
            // with no columns.
            sql = @"select COUNT(*) from sys.all_objects where object_id = OBJECT_ID(N'CIV_运维_移动设备')";
            string num = ExecuteScalar(sql);
            if (int.Parse(num) == 0)
            {
                return new DataTable();
            }

            sql = @"select * from CIV_运维_移动设备 order by id";
            return ExecuteDataTable(sql);
        }
        /// <summary>
        /// 创建移动端设备表
        /// </summary>
        public static void MobileCreateEquipmentTable()
        {
            // 用户ID is a wide varchar because it holds the whole userIds string written by
            // MobileEditConnectUser, not one ID.
            sql = @"CREATE TABLE [dbo].[CIV_运维_移动设备](
	                    [ID] [int] IDENTITY(1,1) NOT NULL,
	                    [用户ID] [varchar](2000) NULL,
	                    [号码] [varchar](50) NOT NULL,
	                    [品牌] [varchar](50) NULL,
	                    [型号] [varchar](50) NULL,
	                    [网络] [varchar](50) NULL,
	                    [序列号] [varchar](50) NULL
                    ) ON [PRIMARY]";
            ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 增加移动端设备信息
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="brand"></param>
        /// <param name="model"></param>
        /// <param name="network"></param>
        /// <param name="serialNumber"></param>
        public static void MobileAddEquitmentInfo(string phoneNumber, string brand, string model, string network, string serialNumber)
        {
            SqlParameter[] ps = new SqlParameter[5];
            ps[0] = new SqlParameter("@phoneNumber", phoneNumber);
            ps[1] = new SqlParameter("@brand", brand);
            ps[2] = new SqlParameter("@model", model);
            ps[3] = new SqlParameter("@network", network);
            ps[4] = new SqlParameter("@serialNumber", serialNumber);

            // The table is created on first use, so the insert below always has a target.
            sql = @"select COUNT(*) from sys.all_objects where object_id = OBJECT_ID(N'CIV_运维_移动设备')";
            string num = ExecuteScalar(sql);
            if (int.Parse(num) == 0)
            {
                MobileCreateEquipmentTable();
            }

            // 用户ID is left null on insert; users are bound to the device later through
            // MobileEditConnectUser.
            sql = @"insert into CIV_运维_移动设备(号码,品牌,型号,网络,序列号) values(@phoneNumber,@brand,@model,@network,@serialNumber);";
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 修改移动端设备信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="brand"></param>
        /// <param name="model"></param>
        /// <param name="network"></param>
        /// <param name="serialNumber"></param>
        public static void MobileEditEquitmentInfo(string id, string phoneNumber, string brand, string model, string network, string serialNumber)
        {
            SqlParameter[] ps = new SqlParameter[6];
            ps[0] = new SqlParameter("@id", id);
            ps[1] = new SqlParameter("@phoneNumber", phoneNumber);
            ps[2] = new SqlParameter("@brand", brand);
            ps[3] = new SqlParameter("@model", model);
            ps[4] = new SqlParameter("@network", network);
            ps[5] = new SqlParameter("@serialNumber", serialNumber);

            // All five descriptive columns are overwritten, so values the caller leaves out are
            // replaced instead of kept.
            sql = @"update CIV_运维_移动设备 set 号码 = @phoneNumber,品牌 = @brand,型号 = @model,网络 = @network,序列号 = @serialNumber where ID = @id";
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 检测移动端用户与设备是否绑定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string MobileGetCheckUsers(string id)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@id", id);

            // Returns the device's stored 用户ID string, which is empty or null when no user is
            // bound.
            sql = string.Format(@"select 用户ID from CIV_运维_移动设备 where ID = @id", id);
            return ExecuteScalar(sql, ps);
        }

        /// <summary>
        /// 修改移动端设备绑定的用户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userIds"></param>
        public static void MobileEditConnectUser(string id, string userIds)
        {
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@id", id);
            ps[1] = new SqlParameter("@userIds", userIds);

            // The whole binding string is replaced; adding a user means passing the full new list.
            sql = @"update CIV_运维_移动设备 set 用户ID = @userIds where ID = @id";
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 删除移动端设备信息
        /// </summary>
        /// <param name="id"></param>
        public static void MobileDeleteEquitmentInfo(string id)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@id", id);

            sql = @"delete from CIV_运维_移动设备 where ID = @id";
            ExecuteNonQuery(sql, ps);
        }
        #endregion

        #region 角色管理

        /// <summary>
        /// 从数据库获取角色列表
        /// </summary>
        /// <returns>数据库数据表</returns>
        public static DataTable CSGetRoleList(string subSystemValue)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@subSystemValue", subSystemValue);
            // Left join, so a role without a CIV_OUTPUT_AUTHORITY row still appears, with a null
            // area; only groups of 类型 2 whose visible equals subSystemValue are listed.
            sql = string.Format(@"select t1.*,t2.area from FLOW_GROUPS t1 left join CIV_OUTPUT_AUTHORITY t2 on t1.机构ID = t2.roleid where t1.类型 = 2 and t1.visible = @subSystemValue order by t1.indexorder,t1.机构ID", subSystemValue);
            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleName">角色名称</param>
        /// <param name="description">描述</param>
        public static int CSAddRole(string roleName, string region, string description, string subSystemValue)
        {
            SqlParameter[] ps = new SqlParameter[4];
            ps[0] = new SqlParameter("@roleName", roleName);
            ps[1] = new SqlParameter("@region", region);
            ps[2] = new SqlParameter("@description", description);
            ps[3] = new SqlParameter("@subSystemValue", subSystemValue);
            // The new role's 机构ID is taken from GetMaxPlusOne and also forms its 编码.
            int nID = GetMaxPlusOne("flow_groups", "机构ID");
            // Example: nID 37 gives 编码 "2-37", 类型 2, 级别 "1", an empty 备注 and indexorder 0;
            // placeholders {1}, {4} and {8} are absent because those values go in as parameters.
            sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                    values('{0}',@roleName,'{2}','{3}',@description,'{5}','{6}','{7}',@subSystemValue)", nID, roleName, 2, "2-" + nID.ToString(), description, "1", "", 0, subSystemValue);
            ExecuteNonQuery(sql, ps);

            // The same parameter array is reused; only @region is referenced, and the role ID is
            // formatted in directly.
            sql = string.Format(@"insert into CIV_OUTPUT_AUTHORITY(ROLEID,AREA) values('{0}',@region)", nID, region);
            ExecuteNonQuery(sql, ps);

            // Unlike MobileSetMenuToRole, the value passed here is the ID just used, not the one
            // after it.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", nID);
            return nID;
        }

        /// <summary>
        /// 修改角色信息
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="roleName"></param>
        /// <param name="region"></param>
        /// <param name="description"></param>
        public static void CSEditRole(string roleID, string roleName, string region, string description)
        {
            SqlParameter[] ps = new SqlParameter[4];
            ps[0] = new SqlParameter("@roleID", roleID);
            ps[1] = new SqlParameter("@roleName", roleName);
            ps[2] = new SqlParameter("@region", region);
            ps[3] = new SqlParameter("@description", description);
            sql = string.Format(@"update flow_groups set 名称 = @roleName,描述 = @description where 机构ID = @roleID", roleName, description, roleID);
            ExecuteNonQuery(sql, ps);

            // Counting first makes the area update an upsert: it updates an existing row or
            // inserts one.
            int number = Convert.ToInt32(ExecuteScalar(string.Format(@"select count(*) from CIV_OUTPUT_AUTHORITY where roleid = @roleID", roleID), ps));

            if(number > 0)
            {
                sql = string.Format(@"update CIV_OUTPUT_AUTHORITY set area = @region where roleid = @roleID", region, roleID);
                ExecuteNonQuery(sql, ps);
            }

            else if(number == 0)
            {
                sql = string.Format(@"insert into CIV_OUTPUT_AUTHORITY(area,roleid) values(@region,@roleID)", region, roleID);
                ExecuteNonQuery(sql, ps);
            }
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="roleID">角色ID</param>
        public static void CSDeleteRole(string roleID)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@roleID", roleID);

            // Removes the role, then its user links, then its area row; the three deletes are
            // independent statements.
            sql = string.Format(@"delete from flow_groups where 机构ID = @roleID", roleID);
            ExecuteNonQuery(sql, ps);

            sql = string.Format(@"delete from flow_user_role where 机构ID = @roleID", roleID);
            ExecuteNonQuery(sql, ps);

            sql = string.Format(@"delete from CIV_OUTPUT_AUTHORITY where roleid = @roleID", roleID);
            ExecuteNonQuery(sql, ps);
        }

        /// <summary>
        /// 通过角色ID查询关联的用户
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public static DataTable CSGetUserByRole(string roleID)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@roleID", roleID);
            sql = string.Format(@"select t2.用户ID,t2.名称 from FLOW_USER_ROLE t1,FLOW_USERS t2 where 机构ID = @roleID and t1.用户ID = t2.用户ID and t2.状态 = '正常'", roleID);
            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// 角色选择用户
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="roleID"></param>
        public static void CSChooseUserToRole(string userList, string roleID)
        {
            // Mirrors MobileChooseUserToRole: it clears the role's membership, then inserts each
            // distinct non-empty user ID.
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@roleID", roleID);
            // Example: "u1,u2,u1," becomes [u1,u2] after TrimEnd, Split and GroupBy.
            string[] userIDs = userList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
            sql = @"delete from flow_user_role where 机构ID = @roleID";
            ExecuteNonQuery(sql, ps);

            for (int i = 0; i < userIDs.Length; i++)
            {
                if (!string.IsNullOrEmpty(userIDs[i]))
                {
                    PreChooseRole(userIDs[i], roleID);
                    ps[1] = new SqlParameter("@userID", userIDs[i]);
                    sql = @"insert into flow_user_role(用户ID,机构ID) values(@userID,@roleID)";
                    ExecuteNonQuery(sql, ps);
                }
            }
        }
        #endregion

        #region 数据源管理

        /// <summary>
        /// 数据字典查询
        /// </summary>
        /// <param name="nodeID">父节点ID，-1为根节点</param>
        /// <returns></returns>
        public static DataTable DataDictionaryGetList(string nodeID)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@nodeID", nodeID);
            sql = @"select * from SYSDATADICTIONARY where parentid = @nodeID order by orderid,nodeid";

            // For the root, "通用配置" is forced first through orderCol 1, and other root nodes whose
            // value is '隐藏' are excluded.
            if (nodeID == "-1")
                sql = @"select * from (
                        select *,1 as orderCol from SYSDATADICTIONARY where parentid = '-1' and NODENAME = '通用配置'
                        union all
                        select *,2 as orderCol from SYSDATADICTIONARY where parentid = '-1' and nodevalue <> '隐藏' and NODENAME <> '通用配置') t
                        order by orderCol,orderid,nodeid";

            return ExecuteDataTable(sql, ps);
        }

        /// <summary>
        /// Returns the first root node in the same order as DataDictionaryGetList("-1"), or "" when
        /// there are no rows.
        /// </summary>
        public static string DataDictionaryGetTopOne()
        {
            sql = @"select top 1 nodeid from (
                    select *,1 as orderCol from SYSDATADICTIONARY where parentid = '-1' and NODENAME = '通用配置'
                    union all
                    select *,2 as orderCol from SYSDATADICTIONARY where parentid = '-1' and nodevalue <> '隐藏' and NODENAME <> '通用配置') t
                    order by orderCol,orderid,nodeid";
            object result = ExecuteScalar(sql);
            if (result != null)
                return result.ToString();
            else
                return "";
        }

        /// <summary>
        /// Returns every dictionary node flat, in sibling order, with no hierarchy applied and no
        /// hidden nodes filtered.
        /// </summary>
        public static DataTable DataDictionaryGetList()
        {
            sql = @"select * from SYSDATADICTIONARY order by orderid,nodeid";

            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// Leaves RESERVE1 and RESERVE2 as they are; the five-argument overload also overwrites
        /// them.
        /// </summary>
        public static void DataDictionaryEdit(string nodeID, string nodeName, string nodeValue)
        {
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@nodeID", nodeID);
            ps[1] = new SqlParameter("@nodeName", nodeName);
            ps[2] = new SqlParameter("@nodeValue", nodeValue);
            sql = @"update SYSDATADICTIONARY set nodeName = @nodeName,nodeValue = @nodeValue where nodeID = @nodeID";

            ExecuteNonQuery(sql, ps);
        }

        public static void DataDictionaryEdit(string nodeID, string nodeName, string nodeValue,string reserve1,string reserve2)
        {
            SqlParameter[] ps = new SqlParameter[5];
            ps[0] = new SqlParameter("@nodeID", nodeID);
            ps[1] = new SqlParameter("@nodeName", nodeName);
            ps[2] = new SqlParameter("@nodeValue", nodeValue);
            ps[3] = new SqlParameter("@reserve1", reserve1);
            ps[4] = new SqlParameter("@reserve2", reserve2);
            sql = @"update SYSDATADICTIONARY set nodeName = @nodeName,nodeValue = @nodeValue,RESERVE1 = @reserve1,RESERVE2 = @reserve2 where nodeID = @nodeID";

            ExecuteNonQuery(sql, ps);
        }

        public static int DataDictionaryAdd(string parentID, string nodeName, string nodeValue)
        {
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@parentID", parentID);
            ps[1] = new SqlParameter("@nodeName", nodeName);
            ps[2] = new SqlParameter("@nodeValue", nodeValue);

            // ID0 and nodeID are each computed separately as their own maximum plus one, so the
            // two values can differ.
            int nID = GetMaxPlusOne("SYSDATADICTIONARY", "ID0");
            int nodeID = GetMaxPlusOne("SYSDATADICTIONARY", "nodeID");

            // The new node gets orderid '999' and empty reserve columns; the returned nodeID can
            // serve as the parentID for children.
            sql = @"insert into SYSDATADICTIONARY(ID0,NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID,RESERVE1,RESERVE2) values('" + nID.ToString() + "','" + nodeID.ToString() + "',@nodeName,@nodeValue,@parentID,'999','','')";

            ExecuteNonQuery(sql, ps);

            return nodeID;
        }

        /// <summary>
        /// 检测数据字典里是否存在MongoDB文件服务器的配置
        /// </summary>
        /// <returns></returns>
        public static bool CheckDataDictionaryForMongoDB()
        {
            // Looks for a "文件服务器" entry with value "MongoDB" directly under the node chosen by
            // DataDictionaryGetTopOne.
            sql = string.Format("select count(*) from SYSDATADICTIONARY where nodeName = '{0}' and nodeValue = '{1}' and parentid = '{2}'",
                "文件服务器", "MongoDB", DataDictionaryGetTopOne());
            return int.Parse(ExecuteScalar(sql)) > 0;
        }

        /// <summary>
        /// Differs from the three-argument overload in storing the reserve values and using orderid
        /// '0' instead of '999'.
        /// </summary>
        public static int DataDictionaryAdd(string parentID, string nodeName, string nodeValue, string reserve1, string reserve2)
        {
            SqlParameter[] ps = new SqlParameter[5];
            ps[0] = new SqlParameter("@parentID", parentID);
            ps[1] = new SqlParameter("@nodeName", nodeName);
            ps[2] = new SqlParameter("@nodeValue", nodeValue);
            ps[3] = new SqlParameter("@reserve1", reserve1);
            ps[4] = new SqlParameter("@reserve2", reserve2);

            int nID = GetMaxPlusOne("SYSDATADICTIONARY", "ID0");
            int nodeID = GetMaxPlusOne("SYSDATADICTIONARY", "nodeID");

            sql = @"insert into SYSDATADICTIONARY(ID0,NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID,RESERVE1,RESERVE2) values('" + nID.ToString() + "','" + nodeID.ToString() + "',@nodeName,@nodeValue,@parentID,'0',@reserve1,@reserve2)";

            ExecuteNonQuery(sql, ps);

            return nodeID;
        }

        /// <summary>
        /// Removal reaches one level down: the node and its direct children go, but rows whose
        /// parentid is a child's nodeid remain.
        /// </summary>
        public static void DataDictionaryDelete(string nodeID)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@nodeID", nodeID);

            sql = @"delete SYSDATADICTIONARY where nodeid = @nodeID";

            ExecuteNonQuery(sql, ps);

            sql = @"delete SYSDATADICTIONARY where parentid = @nodeID";

            ExecuteNonQuery(sql, ps);
        }

        public static DataTable DataDictionaryFindItem(string key)
        {
            SqlParameter[] ps = new SqlParameter[1];
            ps[0] = new SqlParameter("@key", "%" + key + "%");
            // Matches names or values by substring, excluding root nodes valued '隐藏' and their
            // direct children.
            sql = string.Format(@"select * from SYSDATADICTIONARY where 
              (nodename like @key or nodevalue like @key)
              and (nodeid not in (select nodeid from SYSDATADICTIONARY where (NODEVALUE = '隐藏' and parentid = '-1') or PARENTID in (select NODEID from SYSDATADICTIONARY where NODEVALUE = '隐藏' and parentid = '-1')))
              order by orderid,nodeid", key);

            return ExecuteDataTable(sql, ps);
        }

        #endregion
    }
}
