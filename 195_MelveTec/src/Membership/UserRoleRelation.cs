/*
 * Reads and changes the links between users and hierarchical groups kept in the FLOW_USER_ROLE and
 * FLOW_GROUPS tables, through the one database handler given to the constructor. Group codes are
 * hyphen-separated paths, and a code's descendants are matched by appending "-%" to it in a LIKE
 * clause. Lookups answer who is in a group, which groups a user is in or supervises, and which
 * codes and prefixes those groups form. RoleRelation and UserAccount are created on the same
 * handler for cross-table steps. Group deletion recurses through subgroups before it removes the
 * group's own users and row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using System.Collections;
using System.Data;
using System.Xml.Serialization;



namespace MelveTec.Membership
{
    /// <summary>
    /// Every query and write goes through the single handler passed in, so callers decide which
    /// connection and transaction the work joins.
    /// </summary>
    public class UserRoleRelation
    {
        /// <summary>
        /// Set once in the constructor and never reassigned, so no method here has to check it for
        /// null.
        /// </summary>
        private IDataBaseHandler m_handler;

        public UserRoleRelation(IDataBaseHandler handler)
        {
            // Rejecting null here spares each method its own check, since all of them dereference
            // the handler.
            if (handler == null)
                throw new ArgumentNullException();
            m_handler = handler;
        }

        #region 角色\用户和按角色查询用户

        /// <summary>
        /// 根据角色代码（可选是否包括下级角色），取得该角色下的所有用户
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <param name="IsWhole">是否包括下级角色</param>
        /// <returns>UserInfoPack,可能为null</returns>
        public UserInfoPack[] GetUsersInRole(string RoleCode, bool IsWhole)
        {
            // A null or empty code yields null rather than an empty array, and callers must handle
            // that.
            if (string.IsNullOrEmpty(RoleCode))
                return null;

            // 对可能存在的格式 类型-流程id-节点id 进行截取
            string GroupType = RoleCode.Split('-')[0];

            // Set in the hyphenated branch and used by the shared query after it; the branch
            // without a hyphen returns before reaching that query.
            ParameterizedSQL pSQL = null;
            // For a code such as "2-5", GroupType is "2"; a code with no hyphen takes the else
            // branch and is read as a whole 类型 number.
            if (RoleCode.IndexOf('-') >= 0)
            {
                if (!IsWhole) // 仅查询当前角色下的用户
                {
                    pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                       " select distinct 用户ID from FLOW_USER_ROLE where 机构id in(" +
                       " select 机构ID from FLOW_GROUPS where 类型 = ? and 编码  = ? )",
                       GroupType,RoleCode);
                }
                else // 包括当前角色和下级角色下的用户
                {
                    // With IsWhole, code "2-5" matches "2-5" itself and "2-5-1" through "2-5-%",
                    // but not "2-50", because the LIKE pattern requires the hyphen.
                    pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                       " select distinct 用户ID from FLOW_USER_ROLE where 机构id in(" +
                       " \tselect 机构ID from FLOW_GROUPS where 类型 = ? and " + 
                       " (编码  = ? or 编码 like ?  ) ) ",
                       GroupType,RoleCode, RoleCode + "-%");
               }
            }
            else
            {
                // 按类型查询该类型下所有角色的用户
                FLOW_GROUPS group = new FLOW_GROUPS();
                // A code with no hyphen must be numeric; for text such as "abc", Convert.ToInt32
                // throws a FormatException.
                group.LeiXing = Convert.ToInt32(RoleCode);
                DAO4FLOW_GROUPS groupDAO = new DAO4FLOW_GROUPS(group, m_handler);
                // The DAO is built on an entity whose only set field is LeiXing, and it returns
                // that entity's matching group rows.
                List<FLOW_GROUPS> groups = groupDAO.GetArrayList();

                List<UserInfoPack> result = new List<UserInfoPack>();
                if (groups != null)
                {
                    for (int i = 0; i < groups.Count; i++)
                    {
                        // Runs one query per group, each limited to the same GroupType and that
                        // group's BianMa.
                        pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                           " select distinct 用户ID from FLOW_USER_ROLE where 机构id in(" +
                           " select 机构ID from FLOW_GROUPS where 类型 = ? and 编码  = ? )",
                           GroupType, groups[i].BianMa);

                        FLOW_USERS groupUser = new FLOW_USERS();
                        DAO4FLOW_USERS groupUserDAO = new DAO4FLOW_USERS(groupUser, m_handler);

                        // The inner parameterized query becomes a subselect, so its parameters
                        // pass through unchanged to the user DAO.
                        string groupSQL = " 用户ID IN(" + pSQL.SQL + ") order by INDEXORDER";
                        List<FLOW_USERS> groupUsers = groupUserDAO.GetArrayList(groupSQL, pSQL.Parameters);

                        if (groupUsers != null && groupUsers.Count > 0)
                        {
                            foreach (FLOW_USERS user in groupUsers)
                            {
                                // 同一用户只加入一次
                                bool exists = false;
                                // Linear search over the users gathered so far, comparing IDs as
                                // strings; the cost grows with the number of users times the
                                // number of groups.
                                foreach (UserInfoPack info in result)
                                {
                                    if (Convert.ToString(info.UserID) == Convert.ToString(user.YongHuID))
                                    {
                                        exists = true;
                                        break;
                                    }
                                }
                                if (!exists)
                                    result.Add(new UserInfoPack(user));
                            }
                        }
                    }
                }
                // This branch returns an empty array, not null, when no users are found, unlike
                // the hyphenated branch below.
                return result.ToArray();
            }

            // 根据角色ID,查询用户列表
            FLOW_USERS oUser = new FLOW_USERS();
            DAO4FLOW_USERS uDAO = new DAO4FLOW_USERS(oUser, m_handler);


            // Users come back ordered by INDEXORDER, and the order of UserInfoPack items follows
            // it.
            string SQL = " 用户ID IN(" + pSQL.SQL + ") order by INDEXORDER";
            List<FLOW_USERS> userlist = uDAO.GetArrayList(SQL, pSQL.Parameters);

            if (userlist != null && userlist.Count > 0)
            {
                List<UserInfoPack> result = new List<UserInfoPack>();
                foreach (FLOW_USERS user in userlist)
                {
                    result.Add(new UserInfoPack(user));
                }
                return result.ToArray();
            }
            // Returns null when the hyphenated query finds no users.
            return null;
        }
        /// <summary>
        /// Gathers the distinct user IDs linked to any of the given group IDs, keeping first-seen
        /// order; a null array throws NullReferenceException when its Length is read.
        /// </summary>
        public List<int> GetUserIDByGroupID(int[] GroupID)
        {
            List<int> UserID = new List<int>();
            for (int i = 0; i <GroupID.Length; i++)
            {
                FLOW_USER_ROLE oUserRole = new FLOW_USER_ROLE();
                oUserRole.JiGouID = GroupID[i];
                DAO4FLOW_USER_ROLE oDao = new DAO4FLOW_USER_ROLE(oUserRole, this.m_handler);
                // Each group ID costs one DAO query, filtered by the JiGouID set on the entity.
                List<FLOW_USER_ROLE> roleUserArraylist = oDao.GetArrayList();
                if (roleUserArraylist != null)
                {
                    for (int j = 0; j < roleUserArraylist.Count; j++)
                    {
                        // List.Contains is a linear scan, so removing duplicates grows with the
                        // size of the result.
                        if (!UserID.Contains(roleUserArraylist[j].YongHuID))
                        {
                            UserID.Add(roleUserArraylist[j].YongHuID);
                        }
                    }
                }
            }
            return UserID;
        }


        #endregion

        #region 按用户查询角色
        /// <summary>
        /// 按用户查询其角色名称列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>可能为null</returns>
        public string[] GetUserRoles(int userId,GROUPUSER_TYPE type)
        {
            // This query has no 类型 filter and is the one used when type is GROUPUSER_TYPE.Node.
            ParameterizedSQL pSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(
                "select 编码 from FLOW_GROUPS where 机构ID in (select 机构ID from FLOW_USER_ROLE where 用户ID =?)", userId);

            // Any other type adds a 类型 condition equal to the enum's integer value, so for those
            // types only the user's groups of that type are returned.
            if (type != GROUPUSER_TYPE.Node)
            {
                pSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(
               "select 编码 from FLOW_GROUPS where 机构ID in (select 机构ID from FLOW_USER_ROLE where 用户ID =?) and 类型 =? ",
                    userId, Convert.ToInt32(type));
            }

            DataSet roleSet = m_handler.ExecuteQuery(pSQL.SQL, pSQL.Parameters);
            // Expects the query to return at least one table, and returns null when it has no
            // rows.
            if (roleSet != null && roleSet.Tables[0].Rows.Count > 0)
            {
                List<string> orgName = new List<string>();
                foreach (DataRow row in roleSet.Tables[0].Rows)
                {
                    orgName.Add(Convert.ToString(row["编码"]));
                }
                return orgName.ToArray();
            }
            return null;
        }

        /// <summary>
        /// 判断用户是否在某个角色下
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="RoleCode">角色ID</param>
        /// <returns>存在True，不存在False</returns>
        public bool IsUserInRole(int userId, string RoleCode)
        {
            // Node is the unfiltered case, so groups of every 类型 are checked.
            string[] roleCodes = GetUserRoles(userId,GROUPUSER_TYPE.Node);
            if (roleCodes == null)
                return false;

            foreach (string v in roleCodes)
            {
                // Returns true on the first of the user's codes that passes
                // RoleRelation.IsRoleInRoles against RoleCode.
                if (RoleRelation.IsRoleInRoles(v, RoleCode))
                    return true;
            }

            return false;
        }
        #endregion

        #region 按负责人查询角色和负责人的用户
        /// <summary>
        /// 按用户查询其管理的角色
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>可为null</returns>
        public string[] GetRoleCodesBySupervisorId(int UserId,GROUPUSER_TYPE gIndex)
        {
            FLOW_GROUPS group = new FLOW_GROUPS();
            group.ZhuGuanRen = UserId;
            group.LeiXing = Convert.ToInt32(gIndex);
            DAO4FLOW_GROUPS daoRole = new DAO4FLOW_GROUPS(group, m_handler);
            // The DAO filters on both ZhuGuanRen and LeiXing from the entity.
            List<FLOW_GROUPS> roles = daoRole.GetArrayList();

            if (roles != null && roles.Count > 0)
            {
                List<string> SupervisorCodes = new List<string>();
                foreach (FLOW_GROUPS role in roles)
                {
                    bool add = true;
                    // Each new code is compared with every code kept so far and either dropped as
                    // nested inside one of them or made to replace the codes nested inside it.
                    for(int i = 0; i < SupervisorCodes.Count;i++)
                    {
                        string code = SupervisorCodes[i];
                        if (RoleRelation.IsRoleInRoles(role.BianMa, code))//逐个判断当前角色是否是已存在角色的子角色
                        {//如果是子角色，就是用父角色
                            add = false;
                            break;
                        }
                        else if (RoleRelation.IsRoleInRoles(code, role.BianMa))//如果是父角色，就替换子角色
                        {
                            SupervisorCodes.RemoveAt(i);
                            // Stepping back after RemoveAt keeps the loop from skipping the
                            // element that moved into slot i.
                            i--;
                        }
                    }
                    if (add)
                        SupervisorCodes.Add(role.BianMa);
                }
                return SupervisorCodes.ToArray();
            }
            // Returns null when the user supervises no group of that type.
            return null;
        }
        /// <summary>
        /// Collects the distinct user IDs in every group, and all its subgroups, that the user
        /// supervises; IsWholeUser is only ever set to true here, never reset.
        /// </summary>
        public int[] GetUserIDBySupervisorId(int UserId,GROUPUSER_TYPE gIndex,ref bool IsWholeUser)
        {
            string[] Codes = GetRoleCodesBySupervisorId(UserId,gIndex);
            // Null means the user supervises nothing, which is not the same as the empty array
            // returned below.
            if (Codes == null || Codes.Length == 0)
                return null;
            else
            {
                List<int> UserIDList = new List<int>();
                foreach (string Code in Codes)
                {
                    // When code "1" appears, the method stops and returns only the IDs gathered
                    // from codes before it, possibly none, and the caller must read IsWholeUser.
                    if (Code == "1")//“员工管理”角色的SupervisorCode为"1"，该角色下有所有用户
                    {
                        IsWholeUser = true;
                        return UserIDList.ToArray();
                    }
                    // Matches the code and its descendants within the same type, for example "4-2"
                    // together with "4-2-9".
                    ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                      " select 用户ID from FLOW_USER_ROLE where 机构id in(" +
                      "  select 机构ID from FLOW_GROUPS where 类型 = ?  and " +
                      " (编码  = ? or 编码 like ?) ) ", Convert.ToInt32(gIndex), Code, Code + "-%");

                    DataSet ds = this.m_handler.ExecuteQuery(pSQL.SQL, pSQL.Parameters);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            int UserIDTemp = Convert.ToInt32(row["用户ID"]);
                            // Removes duplicates across codes, because one user can belong to
                            // several supervised groups.
                            if (!UserIDList.Contains(UserIDTemp))
                                UserIDList.Add(UserIDTemp);
                        }
                    }
                }
                return UserIDList.ToArray();
            }
        }
        #endregion

        #region 按用户查询其上级负责人
        /// <summary>
        /// 根据用户ID查询其上级负责人的ID列表
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns>可能为null</returns>
        public int[] GetSupervisorIdByUserId(int UserId)
        {
            // UserId is an int, so concatenating it yields only a number in the SQL text.
            string SQL = "select g.主管人 from flow_user_role r,flow_groups g "
                        + "where r.机构id=g.机构id and r.用户id=" + UserId;
            DataSet ds = m_handler.ExecuteQuery(SQL);

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                Hashtable SupervidorIds = new Hashtable();
                foreach (DataRow row in ds.Tables[0].Rows)// 遍历得到的记录表
                {
                    // Null, DBNull, unparsable and non-positive values are skipped, so a group
                    // with no valid supervisor adds nothing.
                    if (row[0] != null && row[0] != System.DBNull.Value)
                    {
                        int SupervidorId = 0;
                        // Used as a key, the ID removes duplicates; the values stay null and are
                        // never read.
                        if (int.TryParse(row[0].ToString(), out SupervidorId) && SupervidorId > 0)
                            SupervidorIds[SupervidorId] = null;
                    }
                }

                //返回Hashtable中的Key集合
                if (SupervidorIds.Keys.Count > 0)
                {
                    int[] IDs = new int[SupervidorIds.Keys.Count];
                    // Hashtable key order is not insertion order, so callers must not rely on the
                    // order of the IDs.
                    SupervidorIds.Keys.CopyTo(IDs, 0);
                    return IDs;
                }
            }
            // Reached both when the query returns no rows and when every row was skipped.
            return new int[0];
        }
        #endregion

        #region 查询一个用户的角色代码前缀，构成多级角色路径

        /// <summary>
        /// 查询一个用户的角色代码，构成多级角色路径
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        private List<string> GetUserRoleCodePath(long UserID)
        {

            // The cast truncates a long ID that does not fit in an int.
            string[] USERROLE = GetUserRoles((int)UserID, GROUPUSER_TYPE.Node);
            if(USERROLE != null && USERROLE.Length > 0)
            {
                List<string> CodePath = new List<string>();

                // 对所有角色进行遍历，并且 取多级角色的代码并且保存
                foreach (string role in USERROLE)
                {
                    // 先保存整除,如果是单角色则多级角色的包含总表没添加
                    CodePath.Add(role);

                    //如果包含多级角色，就把子级角色与父级角色补齐
                    bool hasNextRole = role.IndexOf('-') < 0;
                    string templ = role;
                    // Trims one trailing segment per pass; "3-12-7" adds "3-12" and then "3",
                    // stopping once no hyphen remains.
                    while (!hasNextRole)
                    {
                        templ = templ.Substring(0, templ.LastIndexOf('-'));
                        // Prefixes are added only when absent, so two codes sharing a parent add
                        // that parent once.
                        if (!CodePath.Contains(templ))
                            CodePath.Add(templ);
                        hasNextRole = templ.IndexOf('-') < 0;
                    }
                }

                return CodePath;
            }
            return null;
        }

        /// <summary>
        /// 查询多个用户的角色代码，构成多个角色路径
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public List<string> GetUserRoleCodePaths(string[] UserID)
        {
            // A null array throws on Length; an empty one returns null, while users with no groups
            // give an empty list.
            if (UserID.Length != 0)
            {
                List<string> sort = new List<string>();//现将用户中所有的角色放入到sort列表中，是否有父级子级角色的关系都存在于列表中
                List<string> results = new List<string>();//只留下最后的父角色 防止结果有多个角色包含和被包含关系
                for (int i = 0; i < UserID.Length; i++)
                {
                    // Each ID string must parse as an int, or Convert.ToInt32 throws a
                    // FormatException.
                    string[] Role = GetUserRoles(Convert.ToInt32(UserID[i]), GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT);
                    if (Role != null && Role.Length > 0)
                    {
                        foreach (string role in Role)
                        {
                            // 先保存整除,如果是单角色则多级角色的包含总表没添加
                            sort.Add(role);
                            //如果包含多级角色，就把子级角色与父级角色补齐
                            bool hasNextRole = role.IndexOf('-') < 0;
                            string templ = role;
                            while (!hasNextRole)
                            {
                                templ = templ.Substring(0, templ.LastIndexOf('-'));
                                if (!sort.Contains(templ))
                                    sort.Add(templ);
                                hasNextRole = templ.IndexOf('-') < 0;
                            }
                        }
                    }
                }
                // Copies sort into results and drops repeats, keeping first occurrence; a directly
                // listed code can appear twice in sort because it is added without a check.
                for (int i = 0; i < sort.Count; i++)
                {
                    if (!results.Contains(sort[i]))
                    {
                        results.Add(sort[i]);
                    }
                }
                return results;
            }
            return null;
        }

        /// <summary>
        /// 查询角色的编码
        /// </summary>
        /// <param name="RoleID">角色代码</param>
        /// <returns></returns>
        public List<string> GetCodeByRoleCode(string[] RoleID)
        {
            List<string> sort = new List<string>();//现将多个角色中所有的编码放入到sort列表中，是否有父级子级编码的关系都存在于列表中
            List<string> results = new List<string>();//只留下最后的父编码 防止结果有多个包含和被包含关系

            // Null or empty input returns null, not an empty list.
            if (RoleID != null && RoleID.Length > 0)
            {
                foreach (string role in RoleID)
                {
                    // 先保存整除,如果是单角色则多级角色的包含总表没添加
                    sort.Add(role);

                    //如果包含多级角色，就把子级角色与父级角色补齐
                    bool hasNextRole = role.IndexOf('-') < 0;
                    string templ = role;
                    while (!hasNextRole)
                    {
                        templ = templ.Substring(0, templ.LastIndexOf('-'));
                        if (!sort.Contains(templ))
                            sort.Add(templ);
                        hasNextRole = templ.IndexOf('-') < 0;
                    }
                }
                for (int i = 0; i < sort.Count; i++)
                {
                    if (!results.Contains(sort[i]))
                    {
                        results.Add(sort[i]);
                    }
                }
                return results;
            }
            return null;
        }
        #endregion


        /// <summary>
        /// Turns the user's code path into group IDs through RoleRelation.GetRoleIdByCode, and
        /// returns null when the user has no codes.
        /// </summary>
        public string[] GetUserRoleIDsPath(long UserID)
        {
            List<string> roleCodePath = GetUserRoleCodePath(UserID);
            if (roleCodePath != null && roleCodePath.Count > 0)// 代码前缀有内容
            {
                RoleRelation roleHandler = new RoleRelation(m_handler);

                return roleHandler.GetRoleIdByCode(roleCodePath.ToArray());
            }
            return null;
            
        }


        #region 增加角色\用户
        /// <summary>
        /// Returns 1 when a new link was inserted and 0 when the user was already linked to that
        /// group, so repeated calls do not duplicate rows.
        /// </summary>
        internal int AddUserRoleConnection(int userid, int RoleId)
        {
            FLOW_USER_ROLE userRoleinfo = new FLOW_USER_ROLE();
            userRoleinfo.JiGouID = RoleId;
            userRoleinfo.YongHuID = userid;

            DAO4FLOW_USER_ROLE dao = new DAO4FLOW_USER_ROLE(userRoleinfo, m_handler);
            // The existence check uses the entity's two set fields as the filter.
            FLOW_USER_ROLE userRole = dao.GetOne();
            if (userRole == null)
            {
                userRole = new FLOW_USER_ROLE();
                userRole.YongHuID = userid;
                userRole.JiGouID = RoleId;
                // A fresh entity is handed to the same DAO before Save, so the inserted row
                // carries only the two IDs.
                dao.SetEntity(userRole);
                dao.Save();
                return 1;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// Returns the number of rows deleted, which is 0 when no such link exists.
        /// </summary>
        internal int RemoveUserRoleConnection(int userid, int RoleId)
        {
            string SQL = "delete from FLOW_USER_ROLE where 用户ID=" + userid + " and 机构ID = " + RoleId;
            return m_handler.ExecuteNonQuery(SQL);
        }

        /// <summary>
        /// Removes every group link of the user, leaving the account itself in place.
        /// </summary>
        internal int RemoveUserRoleConnection(int userid)
        {
            string SQL = "delete from FLOW_USER_ROLE where 用户ID=" + userid;
            return m_handler.ExecuteNonQuery(SQL);
        }

        // 删除一个用户，以及清除其机构关系
        internal int DeleteOneUser(int UserID)
        {
            UserAccount accountHandler = new UserAccount(m_handler);
            // The account is deleted first; the link rows are removed even when that call changes
            // nothing.
            accountHandler.DeleteUser(UserID);

            string SQL = "delete from FLOW_USER_ROLE where 用户ID=" + UserID;
            m_handler.ExecuteNonQuery(SQL);

            return 1;
        }

        /// <summary>
        /// Deletes depth first: subgroups recursively, then this group's users, then the group row,
        /// and returns the summed count, in which each fully deleted user counts as 1.
        /// </summary>
        internal int DeleteOneRole(int GroupID)
        {
            int RowsAffected = 0;

            // 找出下级机构删除
            string pCode = new RoleRelation(m_handler).GetRoleCodeByID(GroupID);
            // Each child is deleted with its own ID, so the recursion ends at groups that have no
            // children.
            RoleInfoPack[] Roles = new RoleRelation(m_handler).GetOneFloorRoles(pCode);// 获得下级角色
            if (Roles != null && Roles.Length > 0)
            {
                foreach (RoleInfoPack role in Roles)
                {
                    RowsAffected += DeleteOneRole(role.RoleID);
                }
            }

            // 找出只属于机构或只有当前机构的用户进行删除
            UserInfoPack[] Users = GetUsersInRole(pCode, false);// 获取当前角色的用户
            if (Users != null && Users.Length > 0)
            {
                foreach (UserInfoPack user in Users)
                {
                    // 先判断该用户是否还属于其它机构
                    string SQL = "select count(*) from FLOW_USER_ROLE where  用户ID = " + user.UserID + " and 机构ID !=" + GroupID;
                    object objCount = m_handler.ExecuteScalar(SQL);
                    int count = Convert.ToInt32(objCount);

                    // 状况在某一机构中删除该用户
                    if (count == 0) // 没有属于其它机构的用户
                    {
                        // A user whose only link is this group loses the account as well as the
                        // link.
                        RowsAffected += DeleteOneUser(user.UserID);
                    }
                    else
                    {
                        // Users linked elsewhere keep their account and lose only the link to this
                        // group.
                        RowsAffected += RemoveUserRoleConnection(user.UserID, GroupID);
                    }
                }
            }

            // 根据当前角色的ID删除当前角色
            string sql = "delete from FLOW_GROUPS where 机构ID = " + GroupID;
            RowsAffected += m_handler.ExecuteNonQuery(sql);

            return RowsAffected;
        }

        /// <summary>
        /// Creates the account, links it to RoleID and writes a history row, and returns the new
        /// user ID; an unknown RoleID throws a DataException before anything is written.
        /// </summary>
        internal int CreateNewUser(UserInfoPack userinfo, int RoleID)
        {
            if (!new RoleRelation(m_handler).IsRoleExist(RoleID))
                throw new DataException("角色不存在[" + RoleID + "]");
             
            // Complete is reached only when the account, link and history writes all finish
            // without throwing.
            using (DbTransactionScope txScope = new DbTransactionScope(m_handler))
            {
            // 1、写入用户账号表
            UserAccount accountHandler = new UserAccount(m_handler);
            // The link and history row below both use the user ID returned here.
            int UserID = accountHandler.CreateNewUser(userinfo);

            // 2、写入用户角色表
            FLOW_USER_ROLE roleUser = new FLOW_USER_ROLE();
            roleUser.JiGouID = RoleID;
            roleUser.YongHuID = UserID;

            DAO4FLOW_USER_ROLE dao = new DAO4FLOW_USER_ROLE(roleUser, m_handler);
            dao.Save();

            //增加历史库
            SaveUserInfoToHistory(UserID, userinfo);

            txScope.Complete();

            // Returns the ID assigned just above, so it equals UserID.
            return Convert.ToInt32(roleUser.YongHuID);
            }
        }

        /// <summary>
        /// 添加用户修改历史库
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="UserData">用户实体类</param>
        private void SaveUserInfoToHistory(int userId, UserInfoPack UserData)
        {
            FLOW_USER_HISTORY userInfo = new FLOW_USER_HISTORY();
            userInfo.BeiZhu = UserData.Remark;
            userInfo.BianGengLeiXing = "信息添加";
            userInfo.BianGengShiJian = DateTime.Now;
            userInfo.GongHao = UserData.LoginName;
            userInfo.JiLuZhuangTai = 1;
            userInfo.MingCheng = UserData.UserName;
            userInfo.YongHuID = userId;
            DAO4FLOW_USER_HISTORY dao = new DAO4FLOW_USER_HISTORY(userInfo, m_handler);
            // Called within CreateNewUser's transaction scope, so it saves on the same handler and
            // inside that scope.
            dao.Save();
        }
    }
}
