using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;

namespace CityServer.OMS
{
    /// <summary>
    /// What a user is linked to (U_): its roles (FLOW_GROUPS of type 2, by sub-system), stations
    /// (roles named 站点_), head image, handheld maps (roles named 地图_ of 手持系统) and web maps
    /// (CIV_MAPCONFIGS' 关联用户), one user at a time or many; and the company sites a user joins.
    /// </summary>
    public partial class REST
    {
        private static List<string> IdList(string list)
        {
            return (list ?? "").Split(',').Where(s => s != "").ToList();
        }

        /// <summary>
        /// The IDs of what the user is linked to, as U_SetUserRelationList takes them.
        /// </summary>
        private static GetUserRelationListIds RelationIds(string userID)
        {
            GetUserRelationListResult list = RelationList(userID);
            return new GetUserRelationListIds
            {
                roleList = string.Join(",", list.roleList.SelectMany(g => g.roleList).Where(r => r.isChecked).Select(r => r.roleID)),
                stationList = string.Join(",", list.stationList.SelectMany(g => g.stationList).Where(r => r.isChecked).Select(r => r.stationID)),
                headList = string.Join(",", list.headList.SelectMany(g => g.headList).Where(r => r.isChecked).Select(r => r.headID)),
                mobileMapList = string.Join(",", list.mobileMapList.SelectMany(g => g.mobileMapList).Where(r => r.isChecked).Select(r => r.solutionName))
            };
        }

        private static GetUserRelationListResult RelationList(string userID)
        {
            var result = new GetUserRelationListResult { success = true };
            var linked = new HashSet<string>(DbOper.ExecuteDataTable("select 机构ID from flow_user_role where 用户ID = @userID",
                new[] { new System.Data.SqlClient.SqlParameter("@userID", userID ?? "") }).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])));

            foreach (var group in DbOper.GetAllRoleList().Rows.Cast<DataRow>().GroupBy(r => Cell(r, "visible")))
            {
                var roles = new GetUserRoleListResult { visibleTitle = group.Key, visibleValue = group.Key };
                roles.roleList.AddRange(group.Select(r => new GetUserRoleListItem { roleID = Cell(r, "机构ID"), roleName = Cell(r, "名称"), isChecked = linked.Contains(Cell(r, "机构ID")) }));
                result.roleList.Add(roles);
            }
            foreach (var group in DbOper.GetAllStationList().Rows.Cast<DataRow>().GroupBy(r => Cell(r, "visible")))
            {
                var stations = new GetUserStationListResult { visibleTitle = group.Key, visibleValue = group.Key };
                stations.stationList.AddRange(group.Select(r => new GetUserStationListItem { stationID = Cell(r, "机构ID"), stationName = Cell(r, "名称").Substring("站点_".Length), isChecked = linked.Contains(Cell(r, "机构ID")) }));
                result.stationList.Add(stations);
            }

            DataTable user = DbOper.GetUserInfo(userID);
            string head = user.Rows.Count > 0 ? Cell(user.Rows[0], "userimge") : "";
            string headDir = OMSConfig.basicConfig.UserImge;
            var heads = new GetUserHeadListResult { visibleTitle = "头像", visibleValue = "head" };
            if (!string.IsNullOrEmpty(headDir) && Directory.Exists(headDir))
            {
                foreach (string file in Directory.GetFiles(headDir).OrderBy(f => f))
                {
                    string name = Path.GetFileName(file);
                    heads.headList.Add(new GetUserHeadListItem { headID = name, headName = Path.GetFileNameWithoutExtension(file), headUrl = file, headType = Path.GetExtension(file).TrimStart('.'), isChecked = name == head });
                }
            }
            result.headList.Add(heads);

            var mobileMaps = new GetUserMobileMapListResult { visibleTitle = "手持系统", visibleValue = "手持系统" };
            foreach (DataRow r in DbOper.ExecuteDataTable("select * from FLOW_GROUPS where 类型 = 2 and 名称 like '地图[_]%' and visible = '手持系统' order by 机构ID").Rows)
            {
                string name = Cell(r, "名称").Substring("地图_".Length);
                mobileMaps.mobileMapList.Add(new GetUserMobileMapListItem { solutionID = Cell(r, "机构ID"), solutionName = name, chkName = name, isChecked = linked.Contains(Cell(r, "机构ID")) });
            }
            result.mobileMapList.Add(mobileMaps);

            if (DbOper.ExistTable("CIV_MAPCONFIGS"))
            {
                foreach (DataRow r in DbOper.ExecuteDataTable("select * from CIV_MAPCONFIGS order by ID").Rows)
                {
                    result.mapList.Add(new GetUserMobileMapListItem
                    {
                        solutionID = Cell(r, "ID"),
                        solutionName = Cell(r, "Title"),
                        chkName = Cell(r, "Title"),
                        isChecked = IdList(Cell(r, "关联用户")).Contains(userID)
                    });
                }
            }
            return result;
        }

        public Message U_GetUserRelationList(string userID)
        {
            return Run(() =>
            {
                if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                    return Refuse("用户不存在");
                return RelationList(userID);
            });
        }

        /// <summary>
        /// Sets what a user is linked to: {userID, roleList, stationList, headList, mobileMapList,
        /// mapList}, each a comma list of IDs (map solutions by name); a list that is not given stays.
        /// </summary>
        public Message U_SetUserRelationList(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                string userID = Field(f, "userID");
                if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                    return Refuse("用户不存在");
                if (Field(f, "roleList") != null) DbOper.ChooseRole(userID, Field(f, "roleList"));
                if (Field(f, "stationList") != null) DbOper.ChooseStation(userID, Field(f, "stationList"));
                if (Field(f, "headList") != null) DbOper.ChooseHead(userID, Field(f, "headList"));
                if (Field(f, "mobileMapList") != null) DbOper.ChooseMobileMap(userID, Field(f, "mobileMapList"));
                if (Field(f, "mapList") != null) DbOper.ChooseWebMap(userID, Field(f, "mapList"));
                return Ok();
            });
        }

        /// <summary>
        /// The users of a department (all departments when OUID is empty), grouped by department.
        /// </summary>
        private static List<GetUserListForBatchOperResult> UsersByOU(string OUID)
        {
            var groups = new List<GetUserListForBatchOperResult>();
            foreach (var ou in DbOper.GetUserListForBatchOper().Rows.Cast<DataRow>().GroupBy(r => Cell(r, "机构ID")))
            {
                if (!string.IsNullOrEmpty(OUID) && ou.Key != OUID)
                    continue;
                var group = new GetUserListForBatchOperResult { OUID = ou.Key, OUName = Cell(ou.First(), "机构名称") };
                group.userList.AddRange(ou.Select(r => new UserItem { userID = Cell(r, "用户ID"), loginName = Cell(r, "工号"), userName = Cell(r, "用户名称"), OUID = ou.Key, OUName = group.OUName }));
                groups.Add(group);
            }
            return groups;
        }

        public Message U_GetUserListForBatchOper(string OUID)
        {
            return Run(() => UsersByOU(OUID));
        }

        /// <summary>
        /// For batch work: the users by department and the roles by sub-system.
        /// </summary>
        public Message U_GetMuchUserRelationList()
        {
            return Run(() =>
            {
                var roles = new List<GetRoleListForBatchOperResult>();
                foreach (var group in DbOper.GetRoleListForBatchOper().Rows.Cast<DataRow>().GroupBy(r => Cell(r, "visible")))
                {
                    var item = new GetRoleListForBatchOperResult { visibleTitle = group.Key, visibleValue = group.Key };
                    item.roleList.AddRange(group.Select(r => new RoleItem { roleID = Cell(r, "机构ID"), roleName = Cell(r, "名称"), description = Cell(r, "描述"), visible = group.Key }));
                    roles.Add(item);
                }
                return new { success = true, message = "", userList = UsersByOU(""), roleList = roles };
            });
        }

        /// <summary>
        /// Each of the users {userList} gets exactly the roles {roleList} (and, when given, the
        /// stations {stationList}).
        /// </summary>
        public Message U_SetMuchUserRelationList(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                List<string> users = IdList(Field(f, "userList"));
                if (users.Count == 0)
                    return Refuse("请选择用户");
                foreach (string user in users)
                {
                    DbOper.ChooseRole(user, Field(f, "roleList") ?? "");
                    if (Field(f, "stationList") != null)
                        DbOper.ChooseStation(user, Field(f, "stationList"));
                }
                return Ok();
            });
        }

        /// <summary>
        /// The users {userList} get the roles {roleList} and stations {stationList} besides theirs.
        /// </summary>
        public Message U_AddMuchUserRelationList(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (IdList(Field(f, "userList")).Count == 0)
                    return Refuse("请选择用户");
                DbOper.AddRoleToMuchUser(Field(f, "userList"), Field(f, "roleList") ?? "");
                DbOper.AddStationToMuchUser(Field(f, "userList"), Field(f, "stationList") ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// The users {userList} lose the roles {roleList} and stations {stationList}.
        /// </summary>
        public Message U_DeleteMuchUserRelationList(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                if (IdList(Field(f, "userList")).Count == 0)
                    return Refuse("请选择用户");
                DbOper.DeleteRoleToMuchUser(Field(f, "userList"), Field(f, "roleList") ?? "");
                DbOper.DeleteStationToMuchUser(Field(f, "userList"), Field(f, "stationList") ?? "");
                return Ok();
            });
        }

        /// <summary>
        /// A user joins the company of a site (CIV_门户_站点资源表's 站点代码): it is recorded in
        /// the user extension table and linked to the company's department.
        /// </summary>
        public Message U_JoinOrganization(string userID, string site, string mark)
        {
            return Run(() =>
            {
                if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                    return Refuse("用户不存在");
                string ouID = DbOper.GetOUIdBySite(site ?? "");
                if (string.IsNullOrEmpty(ouID))
                    return Refuse("站点不存在");
                DbOper.AddUserToExtendTable(userID, site, mark ?? "");
                DbOper.AddStationToMuchUser(userID, ouID);
                return Ok(ouID);
            });
        }

        /// <summary>
        /// Whether a user belongs to the main server's site (the data dictionary's 站点代码): the
        /// message is "true" when one of the user's company sites is that site.
        /// </summary>
        public Message CheckMainServer(string userID)
        {
            return Run(() =>
            {
                if (DbOper.GetUserInfo(userID).Rows.Count == 0)
                    return Refuse("用户不存在");
                string main = DbOper.GetSiteFromDataDictionary() ?? "";
                bool isMain = DbOper.GetSiteInfo(userID).Rows.Cast<DataRow>().Any(r => Cell(r, "站点代码") == main);
                return Ok(isMain.ToString().ToLower());
            });
        }
    }
}
