/*
 * Exposes the OMS department and user endpoints of the partial REST class. Each public method
 * hands a lambda to Run, and the lambda returns a result object: either a refusal built by Refuse
 * with a Chinese message, or Ok or a typed result. The checks come first and then the DbOper
 * calls. Rows from DbOper's tables are read through Cell and mapped by the shared helpers
 * ToOUItem, ToUserItem, FoundUsers and RecoveryUsers. The Post variants read the same values as
 * named fields of the request body and route to the same private helpers as their query-string
 * twins. The only state kept between calls is the static QuickPasswords map, which links a quick
 * password change to its rollback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS service's departments and users (U_): FLOW_GROUPS of type 1 are the departments,
    /// FLOW_USERS the users, FLOW_USER_ROLE links a user to its department, roles and stations;
    /// the work is DbOper's.
    /// </summary>
    public partial class REST
    {
        #region 部门

        /// <summary>
        /// The departments as a tree by their codes (a child's code is its parent's code, '-', its
        /// ID); the path to selectOU is expanded.
        /// </summary>
        public Message U_GetOUTree(string selectOU)
        {
            return Run(() =>
            {
                // Builds the tree in memory from a flat table in two passes, because a child's row
                // may come before its parent's row.
                DataTable dt = DbOper.GetOUTree();
                // Nodes are keyed by department code, and parents maps each code to its parent
                // code, or to null for a top-level code.
                var nodes = new Dictionary<string, GetOUTreeResultItem>();
                var parents = new Dictionary<string, string>();
                foreach (DataRow row in dt.Rows)
                {
                    string code = Cell(row, "编码");
                    nodes[code] = new GetOUTreeResultItem
                    {
                        id = Cell(row, "机构ID"),
                        text = Cell(row, "名称"),
                        visible = Cell(row, "visible"),
                        allowDrag = true,
                        allowDrop = true,
                        draggable = true,
                        isTarget = true
                    };
                    // The parent code is everything before the last '-'. For example, "1-4-9" has
                    // the parent "1-4", while "1" has no '-' and so gets null.
                    parents[code] = code.Contains("-") ? code.Substring(0, code.LastIndexOf('-')) : null;
                }
                var roots = new List<GetOUTreeResultItem>();
                // The second pass links each node under its parent, so children keep the order of
                // the rows.
                foreach (DataRow row in dt.Rows)
                {
                    string code = Cell(row, "编码");
                    // A node becomes a root when it has no parent code or when its parent code is
                    // not among the rows. A department whose parent row is missing therefore still
                    // shows, at the top.
                    if (parents[code] != null && nodes.ContainsKey(parents[code]))
                        nodes[parents[code]].children.Add(nodes[code]);
                    else
                        roots.Add(nodes[code]);
                }
                foreach (var node in nodes.Values)
                {
                    // Leaf flags can only be set once every link is made, which is why this runs
                    // after the linking pass.
                    node.leaf = node.children.Count == 0;
                }
                foreach (var root in roots)
                {
                    // Every root is expanded, so the first level under each root is always
                    // visible.
                    root.expanded = true;
                }
                // Finds the code of the department whose ID equals selectOU. When none matches,
                // selected is null and the loop below does nothing.
                string selected = nodes.Keys.FirstOrDefault(c => nodes[c].id == selectOU);
                // Walks up from the selected node and expands each ancestor. For example, "1-4-9"
                // expands itself, then "1-4", then "1", and stops at null or at a code that has no
                // row.
                for (string code = selected; code != null && nodes.ContainsKey(code); code = parents[code])
                {
                    nodes[code].expanded = true;
                }
                return roots;
            });
        }

        /// <summary>
        /// Maps one department row to an OUItem. Both the full list and the single-department
        /// lookup use it, so a column change here reaches both.
        /// </summary>
        private static OUItem ToOUItem(DataRow row)
        {
            return new OUItem
            {
                ID = Cell(row, "机构ID"),
                OUName = Cell(row, "名称"),
                description = Cell(row, "描述"),
                comment = Cell(row, "备注"),
                OUCode = Cell(row, "编码"),
                visible = Cell(row, "visible"),
                level = Cell(row, "级别"),
                indexOrder = Cell(row, "indexorder")
            };
        }

        /// <summary>
        /// Returns every department as a flat list, in the order DbOper's table gives them.
        /// </summary>
        public Message U_GetOUList()
        {
            return Run(() =>
            {
                var result = new GetOUListResult { success = true };
                foreach (DataRow row in DbOper.GetOUList().Rows)
                {
                    result.OUList.Add(ToOUItem(row));
                }
                return result;
            });
        }

        /// <summary>
        /// A new department under pid (-1: under the top one); its name must be new.
        /// </summary>
        public Message U_AddOU(string pid, string OUName, string description, string comment)
        {
            // The name check and the handling of pid = -1 are done inside AddOU__Internal; this
            // method only wraps it in Run.
            return Run(() => AddOU__Internal(pid, OUName, description, comment));
        }

        public Message U_GetOneOUInfo(string OUID)
        {
            return Run(() =>
            {
                DataTable dt = DbOper.GetOneOUInfo(OUID);
                // An unknown ID is refused here rather than left to fail on Rows[0].
                if (dt.Rows.Count == 0)
                    return Refuse("部门不存在");
                return new GetOneOUInfoResult { success = true, info = ToOUItem(dt.Rows[0]) };
            });
        }

        /// <summary>
        /// Renames a department (and the department names the work orders hold); the new name must
        /// not be another department's.
        /// </summary>
        public Message U_EditOneOUInfo(string OUID, string OUName, string description, string comment)
        {
            return Run(() =>
            {
                // A blank name is refused before any lookup.
                if (string.IsNullOrWhiteSpace(OUName))
                    return Refuse("部门名称不能为空");
                // An empty result means no department holds the name. A match on this same
                // department is allowed, so saving a department with its name unchanged passes.
                string other = DbOper.GetOUID(OUName);
                if (other != "" && other != OUID)
                    return Refuse("部门名称已存在");
                // A null description or comment is stored as an empty string.
                DbOper.EditOneOUInfo(OUID, OUName, description ?? "", comment ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Deletes departments (IDs joined by commas); one with sub-departments or users stays.
        /// </summary>
        public Message U_DeleteOU(string OUID)
        {
            return Run(() =>
            {
                // DeleteOU's return code picks the answer: 1 means the department has
                // sub-departments, 2 means it has users, and any other value counts as success.
                switch (DbOper.DeleteOU(OUID))
                {
                    case 1: return Refuse("该部门下存在子部门，无法删除");
                    case 2: return Refuse("该部门下存在用户，无法删除");
                    default: return Ok();
                }
            });
        }

        /// <summary>
        /// The move and the new order in OUList go straight to DbOper, and no check is made here.
        /// </summary>
        public Message U_DragOU(string OUID, string newParentOUID, string OUList)
        {
            return Run(() =>
            {
                DbOper.DragOU(OUID, newParentOUID, OUList);
                return Ok();
            });
        }

        #endregion

        #region 用户

        /// <summary>
        /// Maps one user row to a UserItem. It is shared by the plain user list and the paged user
        /// list.
        /// </summary>
        private static UserItem ToUserItem(DataRow row)
        {
            return new UserItem
            {
                userID = Cell(row, "用户ID"),
                userName = Cell(row, "名称"),
                loginName = Cell(row, "工号"),
                coordinate = Cell(row, "coordinate"),
                userImage = Cell(row, "userimge"),
                phone = Cell(row, "phone"),
                email = Cell(row, "email"),
                OUID = Cell(row, "机构ID"),
                OUName = Cell(row, "机构名称"),
                ddid = Cell(row, "ddid"),
                wxid = Cell(row, "wxid"),
                mark = Cell(row, "mark"),
                index = Cell(row, "indexorder")
            };
        }

        public Message U_GetOneOUUserList(string OUID)
        {
            return Run(() =>
            {
                var result = new GetOneOUUserListResult { success = true };
                foreach (DataRow row in DbOper.GetOneOUUserList(OUID).Rows)
                {
                    result.root.Add(ToUserItem(row));
                }
                // Without paging, the total is simply the number of rows returned.
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// start and limit are passed on as strings. The total comes from a separate count, so the
        /// client can page through more users than one page holds.
        /// </summary>
        public Message U_GetOneOUUserListNew(string OUID, string start, string limit)
        {
            return Run(() =>
            {
                var result = new GetOneOUUserListResult { success = true };
                foreach (DataRow row in DbOper.GetOneOUUserListNew(OUID, start, limit).Rows)
                {
                    result.root.Add(ToUserItem(row));
                }
                result.totalProperty = DbOper.GetOneOUUserListTotalProperty(OUID);
                return result;
            });
        }

        /// <summary>
        /// Maps result tables that use the English column aliases (OUID, loginName and so on),
        /// whether they come from the key search or from the list of cancelled users.
        /// </summary>
        private static GetUserByKeyResult FoundUsers(DataTable dt)
        {
            var result = new GetUserByKeyResult { success = true };
            foreach (DataRow row in dt.Rows)
            {
                result.root.Add(new FindUserResultItem
                {
                    OUID = Cell(row, "OUID"),
                    OUName = Cell(row, "OUName"),
                    loginName = Cell(row, "loginName"),
                    userName = Cell(row, "userName"),
                    userID = Cell(row, "userID")
                });
            }
            result.totalProperty = result.root.Count;
            return result;
        }

        /// <summary>
        /// Users whose login name or name holds the key.
        /// </summary>
        public Message U_GetUserByKey(string key)
        {
            // A null key is searched as an empty string.
            return Run(() => FoundUsers(DbOper.FindUser(key ?? "")));
        }

        /// <summary>
        /// Returns only the ID, the name and the login name of each user.
        /// </summary>
        public Message U_GetUserList()
        {
            return Run(() =>
            {
                var result = new GetUserListResult { success = true };
                foreach (DataRow row in DbOper.GetUserList().Rows)
                {
                    result.userList.Add(new GetUserListResultItem { userID = Cell(row, "用户ID"), userName = Cell(row, "名称"), loginName = Cell(row, "工号") });
                }
                return result;
            });
        }

        /// <summary>
        /// A new user in department OUID; its login name must be new.
        /// </summary>
        public Message U_AddUser(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage)
        {
            // The query-string and body variants both end in AddUser, so the two always check the
            // same things.
            return Run(() => AddUser(OUID, loginName, password, userName, phone, email, ddid, wxid, mark, userImage));
        }

        public Message U_AddUserPost(Stream requestStream)
        {
            return Run(() =>
            {
                // The body is parsed once, and each argument is read from it by field name.
                var f = Body(requestStream);
                return AddUser(Field(f, "OUID"), Field(f, "loginName"), Field(f, "password"), Field(f, "userName"), Field(f, "phone"),
                    Field(f, "email"), Field(f, "ddid"), Field(f, "wxid"), Field(f, "mark"), Field(f, "userImage"));
            });
        }

        /// <summary>
        /// Checks in a fixed order: both names present, the login name free, then the department
        /// existing (CheckOUID answers "0" for none). Only then is the user inserted, with null
        /// optional values stored as empty strings. It returns the new ID and echoes wxid.
        /// </summary>
        private static BaseResult AddUser(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage)
        {
            if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(userName))
                return Refuse("登录名和用户名不能为空");
            if (!string.IsNullOrEmpty(DbOper.GetUserID(loginName)))
                return Refuse("登录名已存在");
            if (DbOper.CheckOUID(OUID) == "0")
                return Refuse("部门不存在");
            int userID = DbOper.AddUser(OUID, userImage ?? "", loginName, password ?? "", userName, phone ?? "", email ?? "", "", ddid ?? "", wxid ?? "", mark ?? "");
            return new AddUserResult { success = true, userID = userID, wxid = wxid };
        }

        /// <summary>
        /// Edits a user (and the names the patrol, work order and maintenance tables hold); a
        /// changed login name must be new.
        /// </summary>
        public Message U_EditUser(string userID, string loginName, string userName, string phone, string email, string ddid, string wxid, string oldLoginName, string mark, string userImage)
        {
            return Run(() =>
            {
                // The user row is loaded both to refuse an unknown ID and to carry the stored
                // coordinate into the edit, since coordinate is not a parameter here.
                DataTable user = DbOper.GetUserInfo(userID);
                if (user.Rows.Count == 0)
                    return Refuse("用户不存在");
                BaseResult refused = CheckLoginName(userID, loginName);
                if (refused != null)
                    return refused;
                // Passing the stored coordinate back in keeps it from being cleared by the edit.
                DbOper.EditUser(userID, userImage ?? "", loginName, userName, phone ?? "", email ?? "", Cell(user.Rows[0], "coordinate") ?? "", ddid ?? "", wxid ?? "", mark ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// Returns null when the login name is acceptable, otherwise a refusal. Taking a name that
        /// no one holds passes, and so does keeping one's own name. For example, user 7 keeping
        /// "zhang" passes, but user 8 asking for it is refused.
        /// </summary>
        private static BaseResult CheckLoginName(string userID, string loginName)
        {
            if (string.IsNullOrWhiteSpace(loginName))
                return Refuse("登录名不能为空");
            string owner = DbOper.GetUserID(loginName);
            if (!string.IsNullOrEmpty(owner) && owner != userID)
                return Refuse("登录名已存在");
            return null;
        }

        public Message U_EditUserSource(string userID, string loginName, string userName, string phone, string email, string ddid, string wxid)
        {
            return Run(() => EditUserSource(userID, loginName, userName, phone, email, ddid, wxid));
        }

        public Message U_EditUserSourcePost(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                return EditUserSource(Field(f, "userID"), Field(f, "loginName"), Field(f, "userName"), Field(f, "phone"), Field(f, "email"), Field(f, "ddid"), Field(f, "wxid"));
            });
        }

        /// <summary>
        /// Like U_EditUser, but with no mark. The stored image and coordinate are written back
        /// unchanged, so this edit never touches them.
        /// </summary>
        private static BaseResult EditUserSource(string userID, string loginName, string userName, string phone, string email, string ddid, string wxid)
        {
            DataTable user = DbOper.GetUserInfo(userID);
            if (user.Rows.Count == 0)
                return Refuse("用户不存在");
            BaseResult refused = CheckLoginName(userID, loginName);
            if (refused != null)
                return refused;
            DataRow row = user.Rows[0];
            DbOper.EditUserSource(userID, Cell(row, "userimge") ?? "", loginName, userName, phone ?? "", email ?? "", Cell(row, "coordinate") ?? "", ddid ?? "", wxid ?? "");
            return Ok();
        }

        /// <summary>
        /// A user's new password (the client's digest); loginName must be that user's.
        /// </summary>
        public Message U_UpdatePassword(string userID, string newPassword, string loginName)
        {
            return Run(() =>
            {
                // GetUserID looks up the ID by login name. An unknown login name, or one that
                // belongs to another user, does not equal userID and is refused.
                if (DbOper.GetUserID(loginName ?? "") != userID)
                    return Refuse("用户不存在");
                return UpdatePassword(userID, newPassword);
            });
        }

        /// <summary>
        /// This variant and its Post twin go straight to UpdatePassword, which only checks that the
        /// password is non-empty and that the user exists.
        /// </summary>
        public Message U_UpdatePwd(string userID, string newPassword)
        {
            return Run(() => UpdatePassword(userID, newPassword));
        }

        public Message U_UpdatePwdPost(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                return UpdatePassword(Field(f, "userID"), Field(f, "newPassword"));
            });
        }

        private static BaseResult UpdatePassword(string userID, string newPassword)
        {
            // IsNullOrEmpty refuses a null or empty password, but a whitespace-only one is
            // accepted.
            if (string.IsNullOrEmpty(newPassword))
                return Refuse("密码不能为空");
            if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                return Refuse("用户不存在");
            DbOper.UpdatePassword(userID, newPassword);
            return Ok();
        }

        /// <summary>
        /// Sets a password by login name at once; with rollback, the password that the last such
        /// change replaced is put back.
        /// </summary>
        public Message U_UpdatePasswordQuick(string loginName, string newPassword, bool rollback)
        {
            return Run(() =>
            {
                // Both the rollback path and the set path require the login name to resolve to a
                // user.
                string userID = DbOper.GetUserID(loginName ?? "");
                if (string.IsNullOrEmpty(userID))
                    return Refuse("用户不存在");
                if (rollback)
                {
                    string old;
                    // Rollback is refused when no password is held for this login name. The entry
                    // is removed after the restore, so a second rollback in a row is refused too.
                    if (!QuickPasswords.TryGetValue(loginName, out old))
                        return Refuse("没有可回退的密码");
                    DbOper.UpdatePasswordQuick(loginName, old);
                    QuickPasswords.Remove(loginName);
                    return Ok();
                }
                if (string.IsNullOrEmpty(newPassword))
                    return Refuse("密码不能为空");
                DataTable user = DbOper.GetUserInfo(userID);
                // The current password is saved before it is overwritten. A later quick change
                // overwrites this saved entry, so after A→B→C a rollback restores B, not A.
                QuickPasswords[loginName] = user.Rows.Count > 0 ? Cell(user.Rows[0], "password") ?? "" : "";
                DbOper.UpdatePasswordQuick(loginName, newPassword);
                return Ok();
            });
        }

        /// <summary>
        /// The passwords that U_UpdatePasswordQuick replaced, by login name, until rolled back.
        /// </summary>
        private static readonly Dictionary<string, string> QuickPasswords = new Dictionary<string, string>();

        /// <summary>
        /// Deletes a user: what it was (its department, roles, stations, maps) is kept in the
        /// recycle bin first, then the user and its links go. loginName must be that user's.
        /// </summary>
        public Message U_DeleteUser(string userID, string ouID, string loginName)
        {
            return Run(() =>
            {
                // Both checks must pass: the user must exist, and the given login name must map to
                // this same ID.
                if (DbOper.GetUserInfo(userID).Rows.Count == 0 || DbOper.GetUserID(loginName ?? "") != userID)
                    return Refuse("用户不存在");
                // The recycle-bin record, with the user's relation IDs, is written first, while
                // the links still exist. After DeleteUserRelation there would be nothing left to
                // record.
                DbOper.AddRecoveryUser(userID, RelationIds(userID));
                // A null ouID is passed as an empty string.
                DbOper.RemoveUserFromExtend(userID, ouID ?? "");
                DbOper.DeleteUserRelation(userID);
                DbOper.DeleteUser(userID);
                return Ok();
            });
        }

        /// <summary>
        /// Marks a user as gone (离职); the user stays in the tables.
        /// </summary>
        public Message U_CancelUser(string userID)
        {
            return Run(() =>
            {
                if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                    return Refuse("用户不存在");
                // Only the user's state changes. Rows and links stay, so U_RecoveryCancelUser can
                // bring the user back.
                DbOper.CancelUser(userID);
                return Ok();
            });
        }

        public Message U_GetCancelUsers()
        {
            return Run(() => FoundUsers(DbOper.GetCancelUsers()));
        }

        public Message U_RecoveryCancelUser(string userID)
        {
            return Run(() =>
            {
                // The ID is passed straight to DbOper, with no existence check at this level.
                DbOper.RecoveryCancelUser(userID);
                return Ok();
            });
        }

        /// <summary>
        /// Moves a user from one department to another (which must exist).
        /// </summary>
        public Message U_JumpToAnotherOU(string userID, string oldOUID, string newOUID)
        {
            return Run(() =>
            {
                // Only the target department is checked. oldOUID is passed through as given.
                if (DbOper.CheckOUID(newOUID) == "0")
                    return Refuse("部门不存在");
                DbOper.JumpToAnotherOU(userID, oldOUID, newOUID);
                return Ok();
            });
        }

        public Message U_GetVersion()
        {
            // The version string is returned as the payload of an Ok result.
            return Run(() => Ok(OMSVersion.GetVersion()));
        }

        /// <summary>
        /// The users whose login name or name holds the key, with their failed logins and the time
        /// their lock ends; a user whose lock has not ended is locked.
        /// </summary>
        public Message U_GetLockUsers(string key)
        {
            return Run(() =>
            {
                var result = new GeLockUserListResult { success = true };
                foreach (DataRow row in DbOper.GetLockUserList(key ?? "").Rows)
                {
                    var item = new GeLockUserList
                    {
                        OUID = Cell(row, "OUID"),
                        OUName = Cell(row, "OUName"),
                        loginName = Cell(row, "loginName"),
                        userName = Cell(row, "userName"),
                        userID = Cell(row, "userID"),
                        failNumber = Cell(row, "failNumber"),
                        openTime = Cell(row, "openTime")
                    };
                    DateTime open;
                    // openTime is parsed with the current culture. A value that does not parse, or
                    // that is not later than now, leaves isLocked and lockTime at their defaults.
                    // A lock ending ten minutes from now shows as locked, with lockTime written as
                    // "yyyy-MM-dd HH:mm:ss".
                    if (DateTime.TryParse(item.openTime, out open) && open > DateTime.Now)
                    {
                        item.isLocked = "是";
                        item.lockTime = open.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    result.root.Add(item);
                }
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        public Message U_ClearLock(string userID)
        {
            return Run(() =>
            {
                // Clears the failed-login state for the ID as DbOper does it. No existence check
                // is made here.
                DbOper.ClearLock(userID);
                return Ok();
            });
        }

        #endregion

        #region 回收站

        /// <summary>
        /// Loads the current users once, then flags each recycled row: whether its old department
        /// still exists (one CheckOUID call per row), and whether its login name or name is now
        /// held by a current user. Each of those two checks scans the full list. The totalProperty
        /// is left to the caller.
        /// </summary>
        private static GetRecoveryUserResult RecoveryUsers(DataTable dt)
        {
            var result = new GetRecoveryUserResult { success = true };
            var names = DbOper.GetUserList().Rows.Cast<DataRow>().ToList();
            foreach (DataRow row in dt.Rows)
            {
                string loginName = Cell(row, "工号"), userName = Cell(row, "名称");
                result.root.Add(new GetRecoveryUserItem
                {
                    ID = Cell(row, "ID"),
                    userID = Cell(row, "用户ID"),
                    userName = userName,
                    loginName = loginName,
                    OUID = Cell(row, "机构ID"),
                    OUName = Cell(row, "机构名称"),
                    OUExist = DbOper.CheckOUID(Cell(row, "机构ID")) != "0",
                    loginNameExist = names.Any(u => Cell(u, "工号") == loginName),
                    userNameExist = names.Any(u => Cell(u, "名称") == userName),
                    deleteTime = Cell(row, "插入时间")
                });
            }
            return result;
        }

        public Message U_GetRecoveryUser()
        {
            return Run(() =>
            {
                var result = RecoveryUsers(DbOper.GetRecoveryUser());
                // Unpaged, so the total is the number of rows built.
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        public Message U_GetRecoveryUserNew(string start, string limit)
        {
            return Run(() =>
            {
                var result = RecoveryUsers(DbOper.GetRecoveryUserNew(start, limit));
                // Paged, so the total comes from a separate count of the recycle bin, not from the
                // page.
                result.totalProperty = DbOper.GetRecoveryUserCount();
                return result;
            });
        }

        public Message U_HideRecoveryUser(string ID)
        {
            return Run(() =>
            {
                // Hides the entry by ID through DbOper. It is not restored, and no check is made
                // here.
                DbOper.HideRecoveryUser(ID);
                return Ok();
            });
        }

        /// <summary>
        /// Brings a deleted user back (into OUID when given, else into its old department), unless
        /// its login name or name has been taken since; with a site, it joins that site's company.
        /// </summary>
        public Message U_RecoveryUser(string ID, string OUID, string loginName, string site)
        {
            return Run(() =>
            {
                // The entry must still be in the recycle table.
                if (DbOper.GetUserInfoFromRT(ID).Rows.Count == 0)
                    return Refuse("该用户不在回收站中");
                // CheckUserIsExists answers with an empty string when the user can come back; any
                // other text is the reason and is returned as the refusal.
                string msg = DbOper.CheckUserIsExists(ID);
                if (msg != "")
                    return Refuse(msg);
                // A given target department must exist. An empty or null OUID skips this check and
                // leaves the choice to RecoveryUser.
                if (!string.IsNullOrEmpty(OUID) && DbOper.CheckOUID(OUID) == "0")
                    return Refuse("部门不存在");
                UserInfoForRecovery info = DbOper.RecoveryUser(ID, OUID ?? "");
                // The site link is only added after the user is back, using the restored ID and
                // mark.
                if (!string.IsNullOrEmpty(site))
                    DbOper.AddUserToExtendTable(info.userID, site, info.mark ?? "");
                // The restored user's ID is the payload, so the caller can refer to the user
                // again.
                return Ok(info.userID);
            });
        }

        #endregion
    }
}
