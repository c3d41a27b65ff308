/*
 * Runs the portal's enterprise and membership operations as SQL text against
 * DatabaseHelper.Instance. Three tables are chained: a site resource (站点资源表) is claimed by one
 * enterprise through 站点ID, and users join enterprises through rows in the user extension table
 * keyed by 所属企业ID. Most lookups walk this chain from a site code. Every method first sets
 * statusCode to "0000" and errMsg to empty, and on failure overwrites both and returns 0 or null.
 * ChangeGroup stamps the 登陆时间 that GetAllGroupsInfoForUser later sorts on.
 */
using CityServer.Lawer;
using CityServer.OMS;
using CityWorkFlow.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.Portal
{
   /// <summary>
   /// Has no fields, so every call works only through DatabaseHelper.Instance and its own
   /// arguments.
   /// </summary>
   public class AuthorityManageOper
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding '...' literal, e.g.
        /// O'Hara becomes O''Hara. Null returns null, which string.Format and concatenation then
        /// render as empty text, giving ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 添加企业信息
        /// </summary>
        public int AddEnterpriseInfo(string userID,string userName,string enterpriseName,string type,string  inviter,string site,string city, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int groupsID = 0;
            string sql = "";
            // An empty inviter creates a new enterprise on a free site with the caller as admin.
            // Otherwise the caller joins an enterprise that already holds the given site.
            if (string.IsNullOrWhiteSpace(inviter))
            {
                // Takes any one site resource still flagged available. With no ORDER BY, which
                // free row comes back is not fixed.
                sql = "select top 1 ID,站点代码 from [CIV_门户_站点资源表] where 是否可用 =1";
                DataTable sitedt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (sitedt.Rows.Count == 0 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001:暂无多余可用站点资源，请联系DBA！";
                    return 0;
                }
                int num = DBTool.ToInt(sitedt.Rows[0]["ID"]);
                string code = DBTool.ToString(sitedt.Rows[0]["站点代码"]);
                // SELECT @@IDENTITY runs in the same batch, so the scalar returned is the new
                // enterprise ID, and that becomes groupsID. DateTime.Now is formatted by
                // string.Format in the current culture.
                sql = "insert into [CIV_门户_企业信息表](管理员ID,企业名称,注册时间,企业类型,所属城市,站点ID,企业代码) values" + string.Format("('{0}','{1}','{2}','{3}','{4}','{5}','{6}');SELECT @@IDENTITY;", EscapeSql(userID), EscapeSql(enterpriseName), DateTime.Now, EscapeSql(type), EscapeSql(city), num, EscapeSql(code));
                groupsID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    errMsg = "EX1002：企业信息添加失败";
                    return 0;
                }
                // Flags the claimed site as unavailable so the free-site query above no longer
                // returns it. Fewer than one affected row counts as failure 1003.
                sql = string.Format("update [CIV_门户_站点资源表] set 是否可用=0 where ID={0};", num);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003:分配站点资源失败，请联系DBA！";
                    return 0;
                }

                // Records the caller as admin (是否为管理员 = 1) of the new enterprise, with channel
                // '前端' and both join and login time set to now.
                sql = string.Format("insert into [CIV_门户_用户信息扩展表](用户ID,加入企业时间,申请渠道,所属企业ID,是否为管理员,登陆时间) values('{0}','{1}','前端','{2}',1,'{3}')", EscapeSql(userID), DateTime.Now, groupsID, DateTime.Now);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:认证通过，但是插入用户信息扩展表失败，请联系DBA！";
                    return 0;

                }
                else
                {

                    // Copies the relations of the FLOW_USERS account whose 工号 is 'enterpriseAdmin'
                    // onto the new user: checked roles, stations, head images and mobile maps.
                    CityServer.OMS.REST rest = new CityServer.OMS.REST();
                    string roles = "";
                    string stations = "";
                    string headerImgs = "";
                    string mobileMaps = "";
                    // If no such account exists, all four lists stay empty.
                    // U_SetUserRelationList_Internal is still called, with empty strings.
                    string enterpriseAdmin = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 用户ID from FLOW_USERS where 工号='enterpriseAdmin'"));
                    if (!string.IsNullOrEmpty(enterpriseAdmin))
                    {
                        CityServer.OMS.GetUserRelationListResult result = rest.W4_GetUserRelationList_Internal(enterpriseAdmin);
                        // Each list holds groups of items, and only items with isChecked set are
                        // kept, each followed by a comma. For example, checked roles 3 and 7 give
                        // "3,7,".
                        result.roleList.ForEach(rs => rs.roleList.ForEach(rr => { if (rr.isChecked) roles += rr.roleID + ","; }));
                        result.stationList.ForEach(s => s.stationList.ForEach(ss => { if (ss.isChecked) stations += ss.stationID + ","; }));
                        result.headList.ForEach(h => h.headList.ForEach(hh => { if (hh.isChecked) headerImgs += hh.headID + ","; }));
                        result.mobileMapList.ForEach(m => m.mobileMapList.ForEach(mm => { if (mm.isChecked) mobileMaps += mm.solutionID + ","; }));
                    }
                    // Only headerImgs loses its trailing comma. Roles, stations and mobileMaps are
                    // passed on with theirs.
                    headerImgs = headerImgs.TrimEnd(',');
                    rest.U_SetUserRelationList_Internal(userID.ToString(), roles, stations, headerImgs, mobileMaps);
                }

            }
            else
            {
                //使用该站点资源的企业中取一个
                sql = "SELECT t1.* FROM [CIV_门户_用户信息扩展表] t1 " +
                            "LEFT JOIN [CIV_门户_企业信息表] t2 ON t1.[所属企业ID] = t2.ID " +
                            "LEFT JOIN [CIV_门户_站点资源表] t3 ON t3.ID = t2.[站点ID] " +
                            "WHERE  t3.[站点代码]='" + EscapeSql(site) + "'";
                // Every membership row on the site comes back, but only the first row's 所属企业ID is
                // used below.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt == null || dt.Rows.Count == 0 || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：获取企业信息列表失败";
                    // groupsID is still 0 here.
                    return groupsID;
                }
                 // Joins the caller as a non-admin (是否为管理员 = 0). No check for an existing
                 // membership is made on this path.
                 sql = string.Format("insert into [CIV_门户_用户信息扩展表](用户ID,加入企业时间,申请渠道,所属企业ID,是否为管理员,登陆时间) values('{0}','{1}','前端','{2}',0,'{3}')", EscapeSql(userID), DateTime.Now, DBTool.ToInt(dt.Rows[0]["所属企业ID"]), DateTime.Now);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:插入用户信息扩展表失败，请联系DBA！";
                    return 0;
                }
                groupsID = DBTool.ToInt(dt.Rows[0]["所属企业ID"]);
            }
            return groupsID;
        }

        /// <summary>
        /// First refuses users who already have a membership row in an enterprise on this site
        /// (1001). Otherwise it inserts a non-admin membership in that site's enterprise and
        /// returns the insert's affected-row count.
        /// </summary>
        public int InvitedJoinGroup(string site, string userID,string inviter, string userName,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only the row count of this result is used. The selected 名称 column is not read.
            string sql = "select 名称 from [CIV_门户_用户信息扩展表] t1 LEFT JOIN [CIV_门户_企业信息表] t2 on t1.[所属企业ID] =t2.ID LEFT JOIN [CIV_门户_站点资源表] t3 on t3.ID=t2.[站点ID] where t3.[站点代码]='" + EscapeSql(site) + "' and t1.[用户ID]='" + EscapeSql(userID) + "';";
            int result = 0;
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dataTable.Rows.Count > 0)
            {
                statusCode = "1001";
               
                errMsg =   "你已加入该企业，无需重复加入";
                return 0;
            }
            // Any membership row on the site supplies the enterprise ID. With no members yet, the
            // site yields no rows and the call ends with 1002.
            sql = "select * from" +
          "[CIV_门户_用户信息扩展表] t1 " +
          "LEFT JOIN" +
          "[CIV_门户_企业信息表] t2 " +
          "on t1.[所属企业ID] = t2.ID " +
          "LEFT JOIN" +
          "[CIV_门户_站点资源表] t3 " +
          "on t3.ID = t2.[站点ID] " +
          "where t3.[站点代码]='" + EscapeSql(site) + "';";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows.Count == 0 || errMsg != "")
            {
                statusCode = "1002";
                errMsg = "获取企业信息列表失败";
                return result;
            }
             // Unlike AddEnterpriseInfo, this insert also stores userName in 名称.
             sql = string.Format("insert into [CIV_门户_用户信息扩展表](用户ID,名称,加入企业时间,申请渠道,所属企业ID,是否为管理员,登陆时间) values('{0}','{1}','{2}','前端','{3}',0,'{4}')", EscapeSql(userID), EscapeSql(userName), DateTime.Now, DBTool.ToInt(dt.Rows[0]["所属企业ID"]), DateTime.Now);
             result = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // A failed insert shows up through errMsg. The method then returns 1003 together with
            // whatever count came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "插入企业信息列表失败";
                return result;
            }
            return result;


        }

        /// <summary>
        ///  获取站点对应的企业信息(单个)
        /// </summary>
        public EnterpriseInfoModel GetGroupsInfo(string site, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            EnterpriseInfoModel enterpriseInfo = new EnterpriseInfoModel { };
            // The LEFT JOIN to FLOW_USERS on 管理员ID supplies the admin's 名称 as 注册人姓名.
            string sql = "SELECT T1.ID,U.名称 AS 注册人姓名,T1.注册时间,T1.企业名称 FROM [CIV_门户_企业信息表] T1 LEFT JOIN [CIV_门户_站点资源表] T2 ON T1.站点ID=T2.ID LEFT JOIN FLOW_USERS U ON T1.管理员ID=U.用户ID WHERE T2.站点代码='" + EscapeSql(site) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取企业信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                enterpriseInfo.ID = DBTool.ToInt(dr["ID"]);
                enterpriseInfo.verfiyMan = DBTool.ToString(dr["注册人姓名"]);
                enterpriseInfo.verfiyTime = DBTool.ToDateString(dr["注册时间"]);
                enterpriseInfo.EnterpriseShortName = DBTool.ToString(dr["企业名称"]);
               

            }
            return enterpriseInfo;
        }

        /// <summary>
        /// Keeps "no enterprise on this site" (0001, null, errMsg empty) apart from a query error
        /// (1004, null). It fills EnterpriseNo and RegisterTime where GetGroupsInfo fills
        /// verfiyTime.
        /// </summary>
        public EnterpriseInfoModel queryEnterpriseInfo(string userID,string siteCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "SELECT T1.*,U.名称 AS 注册人姓名 FROM [CIV_门户_企业信息表] T1 LEFT JOIN [CIV_门户_站点资源表] T2 ON T1.站点ID=T2.ID LEFT JOIN FLOW_USERS U ON T1.管理员ID=U.用户ID WHERE T2.站点代码='" + EscapeSql(siteCode) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // The empty-without-error test runs before the error test, so an empty result that has
            // an error falls through to 1004.
            if (dt.Rows.Count == 0 && errMsg == "")
            {
                statusCode = "0001";
                return null;
            }
            if (errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取企业信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            EnterpriseInfoModel enterpriseInfo = new EnterpriseInfoModel { };
            foreach (DataRow dr in dt.Rows)
            {

                enterpriseInfo.ID = DBTool.ToInt(dr["ID"]);
                enterpriseInfo.verfiyMan = DBTool.ToString(dr["注册人姓名"]);
                enterpriseInfo.EnterpriseShortName = DBTool.ToString(dr["企业名称"]);
                enterpriseInfo.EnterpriseNo = DBTool.ToString(dr["企业代码"]);
                enterpriseInfo.RegisterTime = DBTool.ToDateString(dr["注册时间"]);

            }
            return enterpriseInfo;
        }
        /// <summary>
        /// 根据站点代码获取企业名称
        /// </summary>
        public string GetOUNameBystationNo(string stationNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "select t1.企业名称  FROM CIV_门户_企业信息表 t1 left join [CIV_门户_站点资源表] t2 on t1.站点ID=t2.ID where t2.站点代码='" + EscapeSql(stationNo) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt.Rows.Count == 0 && errMsg == "")
            {
                statusCode = "0001";
                return null;
            }
            if (errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取企业名称失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return DBTool.ToString(dt.Rows[0]["企业名称"]);
        }
        /// <summary>
        /// Sets the user's membership row in that group to the current login time. Because
        /// GetAllGroupsInfoForUser sorts by this time descending, the switched-to group is listed
        /// first. If no row matches, errMsg may still be empty, so the message becomes just
        /// "EX1001：".
        /// </summary>
        public int ChangeGroup(string groupID, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = string.Format("update [CIV_门户_用户信息扩展表] set 登陆时间='{0}'  where 用户ID='{1}' and 所属企业ID='{2}'", DateTime.Now, EscapeSql(userID), EscapeSql(groupID));
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            if (num < 1 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：" + errMsg;
                return 0;
            }
            return num;
        }
        /// <summary>
        /// 获取用户所有企业
        /// </summary>
        public List<GroupsInfoModel> GetAllGroupsInfoForUser(string userID,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<GroupsInfoModel> result = new List<GroupsInfoModel>();
            string sql = "SELECT t2.[企业名称],t3.[所属企业ID],t1.[服务器地址],t1.[服务器端口号],t1.[站点代码] FROM [CIV_门户_站点资源表] t1 LEFT JOIN" +
                "[CIV_门户_企业信息表] t2 ON t1.ID = t2.[站点ID] " +
                "LEFT JOIN[CIV_门户_用户信息扩展表] t3 on t3.[所属企业ID] = t2.ID " +
                "where t1.[是否可用]=0 and t3.[用户ID]= '" + EscapeSql(userID) + "' " +
                "and (t2.是否已释放=0 or t2.是否已释放 is null)" +
                "order BY t3.[登陆时间] desc";
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return result;
            }
            // DataRowCollection enumerates as object, so each row is cast back to DataRow.
            foreach (var row in dataTable.Rows)
            {
                GroupsInfoModel model = new GroupsInfoModel { };
                model.groupName= DBTool.ToString((row as DataRow)["企业名称"]);
                model.stationIP = DBTool.ToString((row as DataRow)["服务器地址"]);
                model.stationPort = DBTool.ToString((row as DataRow)["服务器端口号"]);
                model.site = DBTool.ToString((row as DataRow)["站点代码"]);
                model.groupID= DBTool.ToString((row as DataRow)["所属企业ID"]);
                result.Add(model);

            }
            return result;
        }
        /// <summary>
        ///  解除微信号与私家织图的绑定
        /// </summary>
        public int UnBindWeChat(string userID,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string username = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            string sql = "update [FLOW_USERS] set wxid='' where  名称='" + EscapeSql(username) + "'";
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            if (num < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：解绑微信失败，请联系DBA！";
                return 0;
            }
            REST rest = new REST();
            ResultWithoutData resul = rest.SyncUserWXId2SonSite(userID, "");
            // If the sync fails, the database change stays, 0 is returned, and statusCode and
            // errMsg remain "0000" and empty.
            if (resul == null || resul.ResultCode <= 0)
            {
                  return 0;
            }
            return num;
        }

        /// <summary>
        /// Works as the reverse of GetOUNameBystationNo, mapping an enterprise ID to its site code.
        /// The ID is written as a quoted literal, e.g. t1.ID='12'.
        /// </summary>
        public string GetstationNoByID (int ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = string.Format("select t2.站点代码  FROM CIV_门户_企业信息表 t1 left join [CIV_门户_站点资源表] t2 on t1.站点ID=t2.ID where t1.ID='{0}'",ID);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt.Rows.Count == 0 && errMsg == "")
            {
                statusCode = "0001";
                return null;
            }
            if (errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取企业站点代码失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return DBTool.ToString(dt.Rows[0]["站点代码"]);
        }
    }
}
