namespace CityServer.OMS
{
    /// <summary>
    /// The users', departments' and links' jobs as 067's portal calls them from the server side: their results as
    /// objects (the operations answer them as messages). A login name that is taken gives back the user holding it.
    /// </summary>
    public partial class REST
    {
        public AddOUResult AddOU__Internal(string pid, string OUName, string description, string comment)
        {
            if (string.IsNullOrWhiteSpace(OUName))
                return new AddOUResult { message = "部门名称不能为空" };
            if (DbOper.GetOUID(OUName) != "")
                return new AddOUResult { message = "部门名称已存在" };
            if (DbOper.CheckOUID(pid == "-1" ? "1" : pid) == "0")
                return new AddOUResult { message = "上级部门不存在" };
            return new AddOUResult { success = true, OUID = DbOper.AddOU(pid, OUName, description ?? "", comment ?? "") };
        }

        /// <summary>
        /// A new user in department OUID; a taken login name is refused with the ID of its user.
        /// </summary>
        public AddUserResult U_AddUser_Internal(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage)
        {
            if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(userName))
                return new AddUserResult { message = "登录名和用户名不能为空" };
            string owner = DbOper.GetUserID(loginName);
            if (!string.IsNullOrEmpty(owner))
                return new AddUserResult { message = "登录名称已被占用", userID = int.Parse(owner) };
            if (DbOper.CheckOUID(OUID) == "0")
                return new AddUserResult { message = "部门不存在" };
            int userID = DbOper.AddUser(OUID, userImage ?? "", loginName, password ?? "", userName, phone ?? "", email ?? "", "", ddid ?? "", wxid ?? "", mark ?? "");
            return new AddUserResult { success = true, userID = userID, wxid = wxid };
        }

        public AddUserResult U_AddUser_Single(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage)
        {
            return U_AddUser_Internal(OUID, loginName, password, userName, phone, email, ddid, wxid, mark, userImage);
        }

        /// <summary>
        /// The user of the login name gets the name, phone, mail and accounts given.
        /// </summary>
        public BaseResult U_EditUser_Internal(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage)
        {
            string userID = DbOper.GetUserID(loginName ?? "");
            if (string.IsNullOrEmpty(userID))
                return Refuse("用户不存在");
            System.Data.DataRow user = DbOper.GetUserInfo(userID).Rows[0];
            DbOper.EditUser(userID, userImage ?? Cell(user, "userimge") ?? "", loginName, userName, phone ?? "", email ?? "", Cell(user, "coordinate") ?? "", ddid ?? "", wxid ?? "", mark ?? "");
            return Ok();
        }

        /// <summary>
        /// Deletes a user as U_DeleteUser does; the login name, when given, must be the user's.
        /// </summary>
        public BaseResult U_DeleteUser_Internal(string userID, string ouID, string loginName)
        {
            if (DbOper.GetUserInfo(userID).Rows.Count == 0 || (!string.IsNullOrEmpty(loginName) && DbOper.GetUserID(loginName) != userID))
                return Refuse("用户不存在");
            DbOper.AddRecoveryUser(userID, RelationIds(userID));
            DbOper.RemoveUserFromExtend(userID, ouID ?? "");
            DbOper.DeleteUserRelation(userID);
            DbOper.DeleteUser(userID);
            return Ok();
        }

        /// <summary>
        /// The user of the login name joins the enterprise of the site (the portal's user extension).
        /// </summary>
        public void U_AddUserToExtendTable(string loginName, string site)
        {
            string userID = DbOper.GetUserID(loginName ?? "");
            if (!string.IsNullOrEmpty(userID))
                DbOper.AddUserToExtendTable(userID, site, "");
        }

        public GetUserRelationListResult W4_GetUserRelationList_Internal(string userID)
        {
            if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                return new GetUserRelationListResult { message = "用户不存在" };
            return RelationList(userID);
        }

        /// <summary>
        /// Sets the user's roles, stations, head and mobile maps (comma lists of IDs); a list not given stays.
        /// </summary>
        public BaseResult U_SetUserRelationList_Internal(string userID, string roleList, string stationList, string headList, string mobileMapList)
        {
            if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                return Refuse("用户不存在");
            if (roleList != null) DbOper.ChooseRole(userID, roleList);
            if (stationList != null) DbOper.ChooseStation(userID, stationList);
            if (headList != null) DbOper.ChooseHead(userID, headList);
            if (mobileMapList != null) DbOper.ChooseMobileMap(userID, mobileMapList);
            return Ok();
        }
    }
}
