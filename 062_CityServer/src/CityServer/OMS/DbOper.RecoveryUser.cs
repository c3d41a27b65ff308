/*
 * Manages users' links to map configurations, roles, stations and org units in the workflow
 * tables, rearranges the org-unit tree, and keeps a recovery table from which deleted users can be
 * restored. ID lists arrive as comma-separated strings, which are trimmed and split before any row
 * is touched. Each method writes its statement into the shared sql field and then runs it through
 * ExecuteDataTable, ExecuteScalar or ExecuteNonQuery, so the field only holds the most recent
 * statement. For recovery, AddRecoveryUser stores a JSON snapshot while the user is still active.
 * CheckUserIsExists and the RT lookups inspect pending entries, and RecoveryUser rebuilds the user
 * from the snapshot and marks the entry as recovered. The WebGIS region keeps type-2 FLOW_GROUPS
 * rows as roles and links them to menus in CIVROLEMENU.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Windows.Forms;

using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// 操作数据库
    /// </summary>
    public partial class DbOper
    {
        /// <summary>
        /// 设置系统管理员和数据用户管理员
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="solution"></param>
        public static void ChooseWebMap(string userID, string solution)
        {
            // Trailing commas are removed first, so "3,5," splits into ["3","5"]. An empty
            // solution splits into [""], which matches no non-empty map ID, so the loop removes
            // the user from every map.
            solution = solution.TrimEnd(',');
            string[] solutionArray = solution.Split(',');

            //判断是否存在CIV_MAPCONFIGS表 
            if (!ExistTable("CIV_MAPCONFIGS"))
                return;

            // When the table does not exist, the method has already returned, so this query only
            // runs against an existing CIV_MAPCONFIGS.
            sql = string.Format("select * from {0}", "CIV_MAPCONFIGS");

            DataTable dt = ExecuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 关联用户 stores user IDs wrapped in commas, such as ",4,7,". Trimming both ends
                // before splitting gives ["4","7"], and an empty column gives [""].
                string[] relateUserArray = dt.Rows[i]["关联用户"].ToString().TrimStart(',').TrimEnd(',').Split(',');
                string ID = dt.Rows[i]["ID"].ToString();
                string name = dt.Rows[i]["Title"].ToString();

                // Maps listed in solution gain userID and maps outside it lose userID. After the
                // loop, the user's map links therefore match the list exactly, and each map is
                // updated only when its list actually changes.
                if (solutionArray.Contains(ID))
                {
                    if (!relateUserArray.Contains(userID))
                    {
                        List<string> relateUserList = relateUserArray.ToList();
                        relateUserList.Add(userID);

                        // The stored value keeps the comma wrapping. If the column was empty, the
                        // list is ["","7"], which is written as ",,7,", and the next read trims it
                        // back to ["7"].
                        SqlParameter[] spResult = new SqlParameter[] 
                        { 
                            new SqlParameter("@result",   "," + string.Join(",", relateUserList.ToArray()) + ","),
                            new SqlParameter("@id",       ID)     
                        };

                        string updateSql = string.Format("update {0} set 关联用户=@result where ID=@id", "CIV_MAPCONFIGS");

                        ExecuteNonQuery(updateSql, spResult);
                    }
                }
                else
                {
                    if (relateUserArray.Contains(userID))
                    {
                        List<string> relateUserList = relateUserArray.ToList();
                        // List.Remove drops only the first occurrence of userID, so a value listed
                        // twice in 关联用户 leaves one copy behind.
                        relateUserList.Remove(userID);

                        SqlParameter[] spResult = new SqlParameter[] 
                        { 
                            new SqlParameter("@result",  relateUserList.Count>0?("," + string.Join(",", relateUserList.ToArray()) + ","):""),
                            new SqlParameter("@id",      ID)     
                        };

                        string updateSql = string.Format("update {0} set 关联用户=@result where ID=@id", "CIV_MAPCONFIGS");

                        ExecuteNonQuery(updateSql, spResult);
                    }
                }
            }
        }

        /// <summary>
        /// 获取所有特别角色列表（包括系统管理员和用户管理员）
        /// </summary>
        /// <returns></returns>
        public static string GetSpecialRoleIDList()
        {
            string returnValue = "";

            // Roles are FLOW_GROUPS rows with 类型 = 2. Each is kept only if
            // SpecialRole.IsSpecialRole accepts its 名称, and the IDs are joined as "12,15,". A
            // trailing comma is trimmed at the end, and the result is "" when no role qualifies.
            sql = string.Format("select * from FLOW_GROUPS where 类型 = 2");
            DataTable dt = ExecuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (SpecialRole.IsSpecialRole(dt.Rows[i]["名称"].ToString()))
                    returnValue += dt.Rows[i]["机构ID"].ToString() + ",";
            }

            return returnValue.TrimEnd(',');
        }

        /// <summary>
        /// 获取所有站点列表
        /// </summary>
        /// <returns></returns>
        public static string GetAllStationIDList()
        {
            string returnValue = "";

            // In the LIKE pattern, [_] matches a literal underscore. Only roles whose names begin
            // with "站点_" are returned, comma-joined, or "" when there are none.
            sql = string.Format("select * from FLOW_GROUPS where 类型 = 2 and 名称 like '站点[_]%'");
            DataTable dt = ExecuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                returnValue += dt.Rows[i]["机构ID"].ToString() + ",";
            }

            return returnValue.TrimEnd(',');
        }

        /// <summary>
        /// 获取手机地图列表
        /// </summary>
        /// <returns></returns>
        public static string GetMobileMapIDList()
        {
            string returnValue = "";

            // Same pattern as GetAllStationIDList, but for names beginning with "地图_", and only
            // those whose visible column is '手持系统'.
            sql = string.Format("select * from FLOW_GROUPS where 类型 = 2 and 名称 like '地图[_]%' and visible = '手持系统'");
            DataTable dt = ExecuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                returnValue += dt.Rows[i]["机构ID"].ToString() + ",";
            }

            return returnValue.TrimEnd(',');
        }

        /// <summary>
        /// 设置为巡检员（巡查人）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="roleIDList"></param>
        public static void PreChooseRole(string userID, string roleIDList)
        {
            // Wrapping the list in commas lets CHARINDEX match whole IDs only. For ",3,12,", role
            // 12 is found through ",12,", but role 2 is not, because ",2," does not occur.
            roleIDList = roleIDList.TrimEnd(',');

            SqlParameter[] sp = new SqlParameter[] 
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@roleIDList", ("," + roleIDList + ","))
            };

            // An empty role list leaves PATROLMAN untouched.
            if (roleIDList.Length > 0)
            {
                sql = "select COUNT(*) from FLOW_GROUPS where CHARINDEX(',' + convert(varchar(100),机构ID) + ',',@roleIDList,0) > 0 and VISIBLE = '手持系统'";
                // A PATROLMAN entry is only managed when at least one listed role is visible to
                // '手持系统'.
                if (Convert.ToInt32(ExecuteScalar(sql, sp)) > 0)
                {
                    sql = "select COUNT(*) from PATROLMAN where USERID = @userID";

                    int count = Convert.ToInt32(ExecuteScalar(sql, sp));
                    // With more than one row for the user, all of them are deleted and none is
                    // added in this call. A later call sees count 0 and inserts a single row.
                    if (count > 1)
                    {
                        ExecuteNonQuery("delete from PATROLMAN where USERID = @userID", sp);
                    }
                    if (count == 0)
                    {
                        //计算电话ID，添加到电话列表
                        ExecuteNonQuery("insert into PATROL_PHONE(PHONE_NUMBER) values('0000')");
                        // A placeholder phone row '0000' is inserted first. MAX(PHONE_ID) is then
                        // taken as that new row's ID, which relies on PHONE_ID growing with each
                        // insert.
                        object obj = ExecuteScalar("select MAX(PHONE_ID) from PATROL_PHONE");
                        if (obj == null)
                            obj = "";

                        // The phone ID is concatenated into the SQL text rather than passed as a
                        // parameter, while the user ID is still bound through @userID in sp.
                        ExecuteNonQuery("insert into PATROLMAN(USERID,PHONE_ID) values(@userID," + (obj == null ? null : obj.ToString()) + ")", sp);
                    }
                }
            }
        }
        
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetUserListForBatchOper()
        {
            // Joins org units (类型 = 1) to users with 状态 '正常' through FLOW_USER_ROLE, so a user in
            // two units appears twice. orderField is the constant 2 in every row, so the effective
            // order is by 机构ID, then 用户ID.
            sql = @"select t1.机构ID,t1.名称 机构名称,t3.用户ID,t3.工号,t3.名称 用户名称,2 as orderField
                                    from FLOW_GROUPS t1,FLOW_USER_ROLE t2,FLOW_USERS t3
                                    where t1.类型 = 1 and t1.机构ID = t2.机构ID and t2.用户ID = t3.用户ID and t3.状态 = '正常'
                                    order by orderField,t1.机构ID,t3.用户ID";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetRoleListForBatchOper()
        {
            // Returns every role, type 2, ordered by subsystem visibility and then ID, before the
            // special roles are filtered out.
            sql = "select * from FLOW_GROUPS where 类型 = 2 order by VISIBLE,机构ID";
            DataTable dt = ExecuteDataTable(sql);

            // The loop walks backwards so that RemoveAt does not shift rows that have not been
            // checked yet.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                if (SpecialRole.IsSpecialRole(dt.Rows[i]["名称"].ToString()))
                    dt.Rows.RemoveAt(i);
            }

            return dt;
        }

        /// <summary>
        /// 给多个用户 增加角色 (用户列表的批量操作)
        /// </summary>
        /// <param name="userList">用户机构ID列表，逗号分隔，可能包括重复</param>
        /// <param name="roleList">角色机构ID列表，逗号分隔，可能包括重复</param>
        public static void AddRoleToMuchUser(string userList, string roleList)
        {
            // GroupBy followed by taking each Key removes duplicates and keeps first-seen order,
            // so "5,3,5," becomes ["5","3"].
            string[] userArray = userList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
            string[] roleArray = roleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();

            SqlParameter[] sp = new SqlParameter[2];

            for (int i = 0; i < userArray.Length; i++)
            {
                if (userArray[i] != "")
                {
                    // PreChooseRole receives the whole raw roleList once per user, before any role
                    // row is inserted, so the PATROLMAN check does not depend on the roles this
                    // loop adds.
                    PreChooseRole(userArray[i], roleList);

                    for (int j = 0; j < roleArray.Length; j++)
                    {
                        if (roleArray[j] != "")
                        {
                            //先判断该角色是否已被指定给用户
                            sp[0] = new SqlParameter("@user", userArray[i]);
                            sp[1] = new SqlParameter("@role", roleArray[j]);
                            sql = "select COUNT(*) from flow_user_role where 用户ID = @user and 机构ID = @role";

                            // The insert happens only when the (user, role) pair is absent, so
                            // repeated calls add no duplicate links.
                            int count = Convert.ToInt32(ExecuteScalar(sql, sp));
                            if (count <= 0)
                            {
                                if (!string.IsNullOrEmpty(roleArray[j]))
                                {
                                    sql = "insert into flow_user_role(用户ID,机构ID) values(@user,@role)";
                                    ExecuteNonQuery(sql, sp);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stations are stored in the same flow_user_role table as roles. This mirrors
        /// AddRoleToMuchUser, including deduplication and check-before-insert, but never touches
        /// PATROLMAN.
        /// </summary>
        public static void AddStationToMuchUser(string userList, string stationList)
        {
            string[] userArray = userList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
            string[] stationArray = stationList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();

            SqlParameter[] sp = new SqlParameter[2];

            for (int i = 0; i < userArray.Length; i++)
            {
                if (userArray[i] != "")
                {
                    for (int j = 0; j < stationArray.Length; j++)
                    {
                        if (stationArray[j] != "")
                        {
                            //先判断该角色是否已被指定给用户
                            sp[0] = new SqlParameter("@user", userArray[i]);
                            sp[1] = new SqlParameter("@station", stationArray[j]);
                            sql = "select COUNT(*) from flow_user_role where 用户ID = @user and 机构ID = @station";

                            int count = Convert.ToInt32(ExecuteScalar(sql, sp));
                            if (count <= 0)
                            {
                                if (!string.IsNullOrEmpty(stationArray[j]))
                                {
                                    sql = "insert into flow_user_role(用户ID,机构ID) values(@user,@station)";
                                    ExecuteNonQuery(sql, sp);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 给多个用户 删除角色 (用户列表的批量操作)
        /// </summary>
        /// <param name="userList">用户机构ID列表，逗号分隔，可能包括重复</param>
        /// <param name="roleList">角色机构ID列表，逗号分隔，可能包括重复</param>
        public static void DeleteRoleToMuchUser(string userList, string roleList)
        {
            // No deduplication is needed here: deleting an already removed pair affects nothing. A
            // single delete also removes every duplicate row of that pair.
            string[] userArray = userList.TrimEnd(',').Split(',');
            string[] roleArray = roleList.TrimEnd(',').Split(',');

            SqlParameter[] sp = new SqlParameter[2];

            for (int i = 0; i < userArray.Length; i++)
            {
                for (int j = 0; j < roleArray.Length; j++)
                {
                    // Empty entries produced by leading or doubled commas are skipped, on the user
                    // side as well as the role side.
                    if (!string.IsNullOrEmpty(userArray[i]) && !string.IsNullOrEmpty(roleArray[j]))
                    {
                        //直接删除，确保不保留重复
                        sp[0] = new SqlParameter("@user", userArray[i]);
                        sp[1] = new SqlParameter("@role", roleArray[j]);
                        sql = "delete from flow_user_role where 用户ID = @user and 机构ID = @role";
                        ExecuteNonQuery(sql, sp);
                    }
                }
            }
        }

        /// <summary>
        /// Station counterpart of DeleteRoleToMuchUser, deleting from the same flow_user_role
        /// table.
        /// </summary>
        public static void DeleteStationToMuchUser(string userList, string stationList)
        {
            string[] userArray = userList.TrimEnd(',').Split(',');
            string[] stationArray = stationList.TrimEnd(',').Split(',');

            SqlParameter[] sp = new SqlParameter[2];

            for (int i = 0; i < userArray.Length; i++)
            {
                for (int j = 0; j < stationArray.Length; j++)
                {
                    if (!string.IsNullOrEmpty(userArray[i]) && !string.IsNullOrEmpty(stationArray[j]))
                    {
                        //直接删除，确保不保留重复
                        sp[0] = new SqlParameter("@user", userArray[i]);
                        sp[1] = new SqlParameter("@station", stationArray[j]);
                        sql = "delete from flow_user_role where 用户ID = @user and 机构ID = @station";
                        ExecuteNonQuery(sql, sp);
                    }
                }
            }
        }

        /// <summary>
        /// 获取用户详细信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static DataTable GetUserInfo(string userID)
        {
            SqlParameter[] sp = new SqlParameter[] { new SqlParameter("@userID", userID) };

            // Only users with 状态 '正常' are returned. A missing or inactive user gives an empty
            // table.
            sql = "select * from flow_users where 用户ID = @userID and 状态 = '正常'";

            return ExecuteDataTable(sql, sp);
        }

        public static void DragOU(string OUID, string newParentOUID, string OUList)
        {
            // A parent ID of "-1" is mapped to "1", which is used as the root.
            if (newParentOUID == "-1")
                newParentOUID = "1";

            // One five-slot array is passed to every statement, and slots 2 to 4 are filled in
            // only when the step that uses them is reached.
            SqlParameter[] sp = new SqlParameter[5];
            sp[0] = new SqlParameter("@OUID", OUID);
            sp[1] = new SqlParameter("@newParentOUID", newParentOUID);

            sql = "select 编码 from flow_groups where 机构ID = @newParentOUID";
            // 编码 is a dash-joined path of IDs ending in the unit's own ID. Under parent code
            // "1-4", unit 9 gets "1-4-9".
            string parentCode = ExecuteScalar(sql, sp);

            sql = "select 编码 from flow_groups where 机构ID = @OUID";
            string oldCode = ExecuteScalar(sql, sp);

            // When the unit already has the code it would get under this parent, the recoding
            // steps are skipped and only the reordering below runs.
            if (oldCode != parentCode + "-" + OUID)//给的确保有变化才继续
            {
                sp[2] = new SqlParameter("@编码", parentCode + "-" + OUID);
                sql = "update flow_groups set 编码 = @编码 where 机构ID = @OUID";
                ExecuteNonQuery(sql, sp);

                sp[4] = new SqlParameter("@oldCodePrefix", oldCode + "-");
                // Descendants keep the part of their code after the old prefix. With old code
                // "1-2-9" and new code "1-4-9", the prefix "1-2-9-" has length 6. For the child
                // "1-2-9-13", SUBSTRING from position 6 is "-13", so the child becomes "1-4-9-13".
                sql = string.Format("update flow_groups set 编码 = @编码 + SUBSTRING(编码,{0},LEN(编码)) where SUBSTRING(编码,1,{1}) = @oldCodePrefix",
                                                               (oldCode + "-").Length, (oldCode + "-").Length);
                ExecuteNonQuery(sql, sp);

                // 级别 is recomputed for every row in the table as the number of dashes, so
                // "1-4-9-13" gets level 3.
                sql = "update flow_groups set 级别 = LEN(编码)-LEN( REPLACE(编码,'-',''))";
                ExecuteNonQuery(sql);
            }

            if (!string.IsNullOrEmpty(OUList))
            {
                //重新给行政区排序（这个是给行政区树状图进行拖动设置的情况的时候）注意，这里就不会带上特别角色了，所以不会有报错产生

                string[] list = OUList.TrimEnd(',').Split(',');

                // Each listed unit gets indexorder equal to its 1-based position, so the first ID
                // gets 1.
                for (int i = 0; i < list.Length; i++)
                {
                    sp[3] = new SqlParameter("@OUListItem", list[i]);

                    sql = string.Format("update flow_groups set indexorder = {0} where 机构ID = @OUListItem", i + 1);
                    ExecuteNonQuery(sql, sp);
                }
            }
        }

        #region 用户恢复（删除的用户需要时候可以恢复  20181217）

        /// <summary>
        /// 添加恢复用户
        /// </summary>
        /// <param name="userID">被删用户ID</param>
        public static void AddRecoveryUser(string userID, GetUserRelationListIds ids)
        {
            // Must run while the user still has an active flow_users row. Rows[0] throws when the
            // user is missing or inactive, and also when the user belongs to no org unit (类型 = 1).
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@userID", userID);

            CityServer.Lawer.DataBaseManager.CheckWorkflowDataBaseV3();


            DataTable dtUsers = ExecuteDataTable(@"select * from flow_users where 用户ID = @userID and 状态 = '正常'", sp);
            DataTable dtUserRoles = ExecuteDataTable(@"select * from flow_user_role where 用户ID = @userID", sp);
            DataTable dtUserLayer = ExecuteDataTable(@"select * from LayerRole_User_LayerRole where userID = @userID", sp);
            // If the user is in several org units, only the first returned row supplies OUID and
            // OUName.
            DataTable dtRoleOU = ExecuteDataTable(@"select t1.* from FLOW_GROUPS t1, FLOW_USER_ROLE t2 where t1.机构ID = t2.机构ID and t2.用户ID = @userID and t1.类型 = 1", sp);


            UserInfoForRecovery info = new UserInfoForRecovery();
            info.userID = userID;
            info.userName = dtUsers.Rows[0]["名称"].ToString();
            info.loginName = dtUsers.Rows[0]["工号"].ToString();

            info.beizhu = dtUsers.Rows[0]["备注"].ToString();
            info.password = dtUsers.Rows[0]["password"].ToString();
            info.indexorder = dtUsers.Rows[0]["indexorder"].ToString();
            info.userimge = dtUsers.Rows[0]["userimge"].ToString();
            info.coordinate = dtUsers.Rows[0]["coordinate"].ToString();
            info.phone = dtUsers.Rows[0]["phone"].ToString();
            info.email = dtUsers.Rows[0]["email"].ToString();
            info.token = dtUsers.Rows[0]["token"].ToString();
            info.tokenexpiration = dtUsers.Rows[0]["tokenexpiration"].ToString();

            //有些表没有ddid这个字段，必须特殊处理一下
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='ddid'";
            object objDdid = ExecuteScalar(sql);

            if (int.Parse(objDdid.ToString()) > 0)
                info.ddid = dtUsers.Rows[0]["ddid"].ToString();

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='wxid'";
            objDdid = ExecuteScalar(sql);

            if (int.Parse(objDdid.ToString()) > 0)
                info.wxid = dtUsers.Rows[0]["wxid"].ToString();

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='mark'";
            objDdid = ExecuteScalar(sql);

            if (int.Parse(objDdid.ToString()) > 0)
                info.mark = dtUsers.Rows[0]["mark"].ToString();

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='状态'";
            objDdid = ExecuteScalar(sql);

            if (int.Parse(objDdid.ToString()) > 0)
                info.state = dtUsers.Rows[0]["状态"].ToString();

            info.OUID = dtRoleOU.Rows[0]["机构ID"].ToString();
            info.OUName = dtRoleOU.Rows[0]["名称"].ToString();

            info.flow_user_role = new List<string>();
            for (int i = 0; i < dtUserRoles.Rows.Count; i++)
            {
                info.flow_user_role.Add(dtUserRoles.Rows[i]["机构ID"].ToString());
            }

            info.LayerRole_User_LayerRole = new List<string>();
            for (int i = 0; i < dtUserLayer.Rows.Count; i++)
            {
                info.LayerRole_User_LayerRole.Add(dtUserLayer.Rows[i]["LayerRoleID"].ToString());
            }


            // When the extension table exists, extendUserInfo is created even if the user has no
            // row in it. In that case its fields stay null, and RecoveryUser still inserts an
            // extension row with empty strings.
            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                info.extendUserInfo = new ExtendUserInfo();
                sql = @"select * from CIV_门户_用户信息扩展表 where 用户ID = @userID";

                DataTable dtExtend = ExecuteDataTable(sql, sp);

                if (dtExtend.Rows.Count > 0)
                {
                    info.extendUserInfo.time = dtExtend.Rows[0]["加入企业时间"].ToString();
                    info.extendUserInfo.applicationWay = dtExtend.Rows[0]["申请渠道"].ToString();
                    info.extendUserInfo.EID = dtExtend.Rows[0]["所属企业ID"].ToString();
                    info.extendUserInfo.isManager = dtExtend.Rows[0]["是否为管理员"].ToString();
                    info.extendUserInfo.mark = dtExtend.Rows[0]["备注"].ToString();
                }
            }

            info.relationIds = new GetUserRelationListIds();
            // The caller's ids object replaces the one created on the previous line and is
            // serialized as it is.
            info.relationIds = ids;

            // The full snapshot goes into 用户信息 as JSON, which is the only part RecoveryUser reads
            // back. The other columns repeat key fields for listing and lookup.
            SqlParameter[] spInsert = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@loginName", info.loginName),
                new SqlParameter("@userName", info.userName),
                new SqlParameter("@OUID", info.OUID),
                new SqlParameter("@OUName", info.OUName),
                new SqlParameter("@userInfo", JsonConvert.SerializeObject(info))
            };

            // 隐藏 and 已恢复 start at '0', which makes the entry visible to the list, count and lookup
            // queries below.
            sql = @"insert into recoveryuser(用户ID,工号,名称,机构ID,机构名称,用户信息,隐藏,插入时间,已恢复,恢复时间) 
                                    values(@userID,@loginName,@userName,@OUID,@OUName,@userInfo,'0',GETDATE(),'0','')";
            ExecuteNonQuery(sql, spInsert);
        }

        /// <summary>
        /// 获取可恢复用户列表
        /// </summary>
        public static DataTable GetRecoveryUser()
        {
            CityServer.Lawer.DataBaseManager.CheckWorkflowDataBaseV3();

            // All pending entries, neither hidden nor recovered, ordered by the table's ID.
            sql = string.Format("select * from RECOVERYUSER where 隐藏 = 0 and 已恢复 = 0 order by ID");
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取可恢复用户列表V1.0.0.1 2019年12月7日20:19:08
        /// </summary>
        public static DataTable GetRecoveryUserNew(string start, string limit)
        {
            SqlParameter[] sp = new SqlParameter[2];
            sp[0] = new SqlParameter("@start", start);
            sp[1] = new SqlParameter("@limit", limit);

            CityServer.Lawer.DataBaseManager.CheckWorkflowDataBaseV3();

            // Paging numbers the pending rows by 插入时间 and skips the first @start. With start 20
            // and limit 10, it returns rows 21 to 30. The order here is by insertion time, whereas
            // GetRecoveryUser orders by ID.
            sql = "SELECT TOP (@limit) * FROM (SELECT *,ROW_NUMBER()OVER(ORDER BY 插入时间 ASC)num FROM RECOVERYUSER WHERE 隐藏 = 0 AND 已恢复 = 0) t WHERE t.[num] > @start";
            return ExecuteDataTable(sql, sp);
        }

        /// <summary>
        /// 获取可恢复用户总个数V1.0.0.1
        /// </summary>
        public static int GetRecoveryUserCount()
        {
            // Uses the same filter as GetRecoveryUserNew, so it gives the total needed for paging.
            sql = "SELECT COUNT(*) FROM RECOVERYUSER WHERE 隐藏 = 0 AND 已恢复 = 0";
            return Convert.ToInt32(ExecuteScalar(sql));
        }

        /// <summary>
        /// 隐藏可恢复用户
        /// </summary>
        /// <param name="ID">被删用户信息中间表自增ID</param>
        public static void HideRecoveryUser(string ID)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@ID", ID);

            // Hiding keeps the row but removes it from the lists, the count and the RT lookups.
            sql = string.Format("update RecoveryUser set 隐藏 = 1 where ID = @ID");
            ExecuteNonQuery(sql, sp);
        }

        /// <summary>
        /// 恢复并返回相应的被删用户的详细信息
        /// </summary>
        /// <param name="ID">被删用户信息中间表自增ID</param>
        public static UserInfoForRecovery RecoveryUser(string ID, string OUID)
        {
            SqlParameter[] sp = new SqlParameter[3];
            sp[0] = new SqlParameter("@ID", ID);
            sp[1] = new SqlParameter("@OUID", OUID);

            sql = string.Format("select 用户信息 from recoveryuser where ID = @ID");
            // The user is rebuilt only from the JSON snapshot. The summary columns of recoveryuser
            // are not read here.
            UserInfoForRecovery info = JsonConvert.DeserializeObject<UserInfoForRecovery>(ExecuteScalar(sql, sp));

            sp[2] = new SqlParameter("@userID", info.userID);

            //因为会恢复该删除用户所有的角色信息，所以该用户在该删除前仅保留的角色变为不会恢复的角色，这里就属于异常了
            //为了确保这种情况不出现，要先给该用户删除关联的所有权限项

            ExecuteNonQuery(@"delete from flow_user_role where 用户ID = @userID", sp);
            ExecuteNonQuery(@"delete from LayerRole_User_LayerRole where USERID = @userID", sp);
            // The flow_users row for the same 用户ID is also deleted, so the insert below does not
            // meet an existing row for this user.
            ExecuteNonQuery(@"delete from flow_users where 用户ID = @userID", sp);

            //目的是将移动端更新的规则正常化（如果该用户恢复了，那么移动端如果存在可能会无法正常工作，将这个规则归置于比较正常的角度上）
            sql = @"update patrolman set exist = 1 where userid = @userID";
            ExecuteNonQuery(sql, sp);


            //最早的时候，必须要保证给的这些字段都有，数据库里必须有，不然会报错
            //ddid,wxid,mark,状态

            //后来发现必须特殊对待，关系不大，有则有否则无，不影响全局测试，没有关系的，关系不大的

            string strColumns = "";
            string strColValues = "";

            // Null snapshot fields are sent as "", because ADO.NET treats a parameter whose value
            // is null as not supplied.
            List<SqlParameter> spUser = new List<SqlParameter>
            {
                new SqlParameter("@userID", info.userID),
                new SqlParameter("@userName", info.userName ?? ""),
                new SqlParameter("@loginName", info.loginName ?? ""),
                new SqlParameter("@beizhu", info.beizhu ?? ""),
                new SqlParameter("@password", info.password ?? ""),
                new SqlParameter("@indexorder", info.indexorder ?? ""),
                new SqlParameter("@userimge", info.userimge ?? ""),
                new SqlParameter("@coordinate", info.coordinate ?? ""),
                new SqlParameter("@phone", info.phone ?? ""),
                new SqlParameter("@email", info.email ?? ""),
                new SqlParameter("@token", info.token ?? ""),
                new SqlParameter("@tokenexpiration", info.tokenexpiration ?? "")
            };

            // Optional columns are appended only when the snapshot holds a value, which happens
            // only when the column existed at snapshot time. With only wxid set, {0} is ",wxid"
            // and {1} is ",@wxid".
            if (!string.IsNullOrEmpty(info.ddid))
            {
                strColumns += ",ddid";
                strColValues += ",@ddid";
                spUser.Add(new SqlParameter("@ddid", info.ddid));
            }

            if (!string.IsNullOrEmpty(info.wxid))
            {
                strColumns += ",wxid";
                strColValues += ",@wxid";
                spUser.Add(new SqlParameter("@wxid", info.wxid));
            }

            if (!string.IsNullOrEmpty(info.mark))
            {
                strColumns += ",mark";
                strColValues += ",@mark";
                spUser.Add(new SqlParameter("@mark", info.mark));
            }

            if (!string.IsNullOrEmpty(info.state))
            {
                strColumns += ",状态";
                strColValues += ",@state";
                spUser.Add(new SqlParameter("@state", info.state));
            }

            sql = string.Format(@"insert into flow_users(用户ID,名称,工号,备注,password,indexorder,userimge,coordinate,phone,email,token,tokenexpiration{0})
                                    values(@userID,@userName,@loginName,@beizhu,@password,@indexorder,@userimge,@coordinate,@phone,@email,@token,@tokenexpiration{1})",
                             strColumns, strColValues);
            ExecuteNonQuery(sql, spUser.ToArray());

            // Every link recorded in the snapshot is reinserted, org units and roles alike, before
            // the optional OUID override and the cleanup below.
            for (int i = 0; i < info.flow_user_role.Count; i++)
            {
                SqlParameter[] spRole = new SqlParameter[]
                {
                    new SqlParameter("@userID", info.userID),
                    new SqlParameter("@roleID", info.flow_user_role[i] ?? "")
                };

                sql = @"insert into flow_user_role(用户ID,机构ID)
                                    values(@userID,@roleID)";
                ExecuteNonQuery(sql, spRole);
            }

            for (int i = 0; i < info.LayerRole_User_LayerRole.Count; i++)
            {
                SqlParameter[] spLayer = new SqlParameter[]
                {
                    new SqlParameter("@userID", info.userID),
                    new SqlParameter("@layerRoleID", info.LayerRole_User_LayerRole[i] ?? "")
                };

                sql = @"insert into LayerRole_User_LayerRole(UserID,LayerRoleID)
                                    values(@userID,@layerRoleID)";
                ExecuteNonQuery(sql, spLayer);
            }

            //如果选择了为用户重设角色或者功能权限，那么删除掉上面从临时表里复制的对应角色信息形成的数据
            //并将所属行政区的信息OUID附加到之前删除的系统功能的角色信息里
            if (!string.IsNullOrEmpty(OUID))
            {
                sql = "delete from flow_user_role where 用户ID = @userID and 机构ID in (select 机构ID from flow_groups where 类型 = 1)";
                ExecuteNonQuery(sql, sp);

                sql = @"insert into flow_user_role(用户ID,机构ID) values(@userID,@OUID)";
                ExecuteNonQuery(sql, sp);
            }

            if (info.extendUserInfo != null)
            {
                // Recreates the extension row whenever the snapshot had the extension object,
                // using "" for any field that was null.
                SqlParameter[] spExtend = new SqlParameter[]
                {
                    new SqlParameter("@userID", info.userID),
                    new SqlParameter("@userName", info.userName ?? ""),
                    new SqlParameter("@time", info.extendUserInfo.time ?? ""),
                    new SqlParameter("@applicationWay", info.extendUserInfo.applicationWay ?? ""),
                    new SqlParameter("@EID", info.extendUserInfo.EID ?? ""),
                    new SqlParameter("@isManager", info.extendUserInfo.isManager ?? ""),
                    new SqlParameter("@mark", info.extendUserInfo.mark ?? "")
                };

                sql = @"insert into CIV_门户_用户信息扩展表([用户ID],[名称],[加入企业时间],[申请渠道],[所属企业ID],[是否为管理员],[备注]) 
                            values(@userID,@userName,@time,@applicationWay,
                            @EID,@isManager,@mark)";
                ExecuteNonQuery(sql, spExtend);
            }

            //因为系统功能是没有角色的，所以无法应用于上面的insert into语句产生不存在的多余重复的角色列
            //处理过程为：
            //遍历角色列，与所有的角色ID列判断，如果没有，则删除

            //这个作用：插入的角色都是有效的，不会出现多余的角色；
            //相对应来说，在DeleteUser那个里面也给出了容错，要删除的只能是有效的而不能是无效的

            sql = @"delete from flow_user_role where 用户ID = @userID and 机构ID not in (select 机构ID from flow_groups)";
            ExecuteNonQuery(sql, sp);

            sql = @"delete from LayerRole_User_LayerRole where UserID = @userID and LayerRoleID not in (select LayerRoleID from LayerRole_Info)";
            ExecuteNonQuery(sql, sp);

            // Marking the entry recovered takes it out of every pending query, so the same
            // snapshot is not offered again.
            sql = @"update recoveryuser set 已恢复 = 1,恢复时间 = GETDATE() where ID = @ID";
            ExecuteNonQuery(sql, sp);

            return info;
        }

        /// <summary>
        /// 检查恢复用户是否符合实际情况
        /// </summary>
        /// <param name="ID">被删用户信息中间表自增ID</param>
        public static string CheckUserIsExists(string ID)
        {
            SqlParameter[] sp = new SqlParameter[2];
            sp[0] = new SqlParameter("@ID", ID);

            // An empty string means the entry can be recovered. Otherwise it holds the reason it
            // cannot.
            string msg = "";//这个是不允许的，当且不可恢复用户

            // The check compares only against active users, and only while the entry is still
            // pending. A hidden or recovered entry never produces a message.
            sql = @"select count(*) from recoveryuser t1,flow_users t2 where t1.ID = @ID and t1.工号 = t2.工号 and t1.隐藏 = 0 and t1.已恢复 = 0 and t2.状态 = '正常'";
            if (Convert.ToInt32(ExecuteScalar(sql, sp)) > 0)
                msg = "用户登录名已被占用，无法恢复";
            // The name check runs second, so when both the login name and the user name collide,
            // the name message is the one returned.
            sql = @"select count(*) from recoveryuser t1,flow_users t2 where t1.ID = @ID and t1.名称 = t2.名称 and t1.隐藏 = 0 and t1.已恢复 = 0 and t2.状态 = '正常'";
            if (Convert.ToInt32(ExecuteScalar(sql, sp)) > 0)
                msg = "用户姓名已被占用，无法恢复";

            return msg;
        }


        /// <summary>
        /// Returns the entry only while it is pending. Hidden or recovered IDs give an empty table.
        /// </summary>
        public static DataTable GetUserInfoFromRT(string ID)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@ID", ID);

            sql = @"select * from recoveryuser where ID = @ID and 隐藏 = 0 and 已恢复 = 0";

            return ExecuteDataTable(sql, sp);
        }

        /// <summary>
        /// Several pending entries can share one login name if that user was deleted more than
        /// once, so this may return more than one row.
        /// </summary>
        public static DataTable GetUserInfoFromRTByLoginName(string loginName)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@loginName", loginName);

            sql = @"select * from recoveryuser where 工号 = @loginName and 隐藏 = 0 and 已恢复 = 0";

            return ExecuteDataTable(sql, sp);
        }


        /// <summary>
        /// Maps a site code to the enterprise's 机构ID through the site resource table. The result is
        /// whatever ExecuteScalar returns for an unknown site.
        /// </summary>
        public static string GetOUIDbYSite(string site)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@site", site);

            sql = @"select t1.机构ID from CIV_门户_企业信息表 t1,CIV_门户_站点资源表 t2 where t1.站点ID = t2.ID and t2.站点代码 = @site";

            return ExecuteScalar(sql, sp);
        }
        #endregion
        #region 为WebGIS平台子系统的角色RBAC服务（111111）


        /// <summary>
        /// 获取角色可选列表
        /// </summary>
        /// <returns></returns>
        public static DataTable WebGISGetRoleList(string subSystemValue)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@subSystemValue", subSystemValue);

            // Roles shown for a subsystem are those whose visible column matches it, plus those
            // marked 'all'.
            sql = @"select * from FLOW_GROUPS where 类型 = 2 and (visible = @subSystemValue or visible='all') order by indexorder,机构ID";

            return ExecuteDataTable(sql, sp);
        }

        /// <summary>
        /// 增加角色
        /// </summary>
        public static int WebGISAddRole(string roleName, string description, string subSystemValue)
        {
            // The new ID comes from GetMaxPlusOne. The row gets 类型 2, 编码 "2-" plus the ID, 级别 "1"
            // and indexorder 0, so ID 57 gets 编码 "2-57". The ID is passed to
            // CompatibleSYSSEQUENCETBL after the insert and returned to the caller.
            int roleID = GetMaxPlusOne("flow_groups", "机构ID");

            SqlParameter[] sp = new SqlParameter[3];
            sp[0] = new SqlParameter("@roleName", roleName);
            sp[1] = new SqlParameter("@description", description);
            sp[2] = new SqlParameter("@subSystemValue", subSystemValue);

            sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                  values('{0}',@roleName,'{1}','{2}',@description,'{3}','{4}','{5}',@subSystemValue)",
                                     roleID, 2, "2-" + roleID, "1", "", 0);
            ExecuteNonQuery(sql, sp);

            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", roleID);

            return roleID;
        }

        /// <summary>
        /// 修改角色
        /// </summary>
        public static void WebGISEditRole(string roleID, string roleName, string description)
        {
            SqlParameter[] sp = new SqlParameter[3];
            sp[0] = new SqlParameter("@roleID", roleID);
            sp[1] = new SqlParameter("@roleName", roleName);
            sp[2] = new SqlParameter("@description", description);

            // Only the three bound parameters reach the statement. The arguments to string.Format
            // have no placeholders to fill.
            sql = string.Format(@"update flow_groups set 名称 = @roleName,描述 = @description where 机构ID = @roleID", roleName, description, roleID);
            ExecuteNonQuery(sql, sp);
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        public static void WebGISDeleteRole(string roleID)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@roleID", roleID);

            // The role's user links and menu links are removed before the FLOW_GROUPS row itself.
            ExecuteNonQuery(@"delete from flow_user_role where 机构ID = @roleID", sp);
            ExecuteNonQuery(@"delete from CIVROLEMENU where 角色ID = @roleID", sp);
            ExecuteNonQuery(@"delete from flow_groups where 机构ID = @roleID", sp);
        }

        /// <summary>
        /// 获取该角色选择的功能菜单
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public static DataTable WebGISGetMenuByRole(string roleID)
        {
            SqlParameter[] sp = new SqlParameter[1];
            sp[0] = new SqlParameter("@roleID", roleID);


            // Returns one row per menu linked to the role, with only the 菜单ID column.
            sql = @"select 菜单ID from CIVROLEMENU where 角色ID = @roleID";

            return ExecuteDataTable(sql, sp);
        }

        /// <summary>
        /// 设置角色的菜单
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="menuNameList"></param>
        public static void WebGISSetMenuToRole(string roleID, string menuNameList)
        {
            SqlParameter[] sp = new SqlParameter[2];
            sp[0] = new SqlParameter("@roleID", roleID);

            // All of the role's menus are cleared first, so the final set equals the list. An
            // empty list leaves the role with no menus.
            ExecuteNonQuery(@"delete from civrolemenu where 角色ID = @roleID", sp);
            //相比之下往往add要多一些，所以先清空，再添加

            string[] arrayList = menuNameList.TrimEnd(',').Split(',');

            for (int i = 0; i < arrayList.Length; i++)
            {
                if (!string.IsNullOrEmpty(arrayList[i]))
                {
                    // Slot 1 of the shared array is replaced for each menu, while slot 0 keeps the
                    // role ID.
                    sp[1] = new SqlParameter("@menuName", arrayList[i]);

                    sql = @"insert into civrolemenu (角色ID, 菜单ID) values(@roleID,@menuName)";
                    ExecuteNonQuery(sql, sp);
                }
            }
        }
        #endregion
    }
}
