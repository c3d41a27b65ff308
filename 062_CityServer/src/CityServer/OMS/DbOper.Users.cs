/*
 * Static data-access routines for user accounts, roles, stations, map solutions and portal site
 * users, all sharing the class-level sql member and the ExecuteNonQuery, ExecuteScalar and
 * ExecuteDataTable helpers. Accounts live in flow_users, keyed by 用户ID. A user's org unit, roles,
 * stations and map solutions are all rows in flow_user_role pointing at flow_groups 机构ID, so each
 * Choose* method deletes only its own slice of those rows before inserting the new set. Portal
 * users are linked through the CIV_门户 tables, whose presence is checked at run time, and some
 * methods add missing columns before writing. Renaming a user also rewrites the stored display
 * name in every table and field known to hold user names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.OracleClient;

namespace CityServer.OMS
{
    public partial class DbOper
    {
        #region 用户管理方法

        /// <summary>
        /// 添加用户基本信息
        /// </summary>
        /// <param name="OUID">用户所属机构编号</param>
        /// <param name="userImage">用户头像</param>
        /// <param name="loginName">用户登陆名或工号</param>
        /// <param name="password">用户密码</param>
        /// <param name="userName">姓名</param>
        /// <param name="phone">手机号</param>
        /// <param name="email">邮箱</param>
        /// <param name="coordinate">用户坐标</param>
        /// <param name="ddid">钉钉用户ID</param>
        /// <param name="wxid">微信用户ID</param>
        /// <param name="mark">备注</param>
        /// <returns>用户ID</returns>
        public static int AddUser(string OUID, string userImage, string loginName, string password, string userName, string phone, string email, string coordinate, string ddid, string wxid, string mark)
        {
            // The new id comes from GetMaxPlusOne on flow_users.用户ID, so the insert below writes
            // the id explicitly instead of relying on an identity column. The same id is later
            // passed to CompatibleSYSSEQUENCETBL.
            int userID = GetMaxPlusOne("flow_users", "用户ID");

            // The id is formatted into the text because it is a local int; every caller-supplied
            // value goes through a parameter. indexorder always starts at 0.
            sql = string.Format(@"insert into flow_users(用户ID,名称,工号,password,indexorder,userimge,coordinate,phone,email,ddid,wxid,mark)
                     values({0}, @userName, @loginName, @password, 0, @userImage, @coordinate, @phone, @email, @ddid, @wxid, @mark)", userID);
            // The array also carries @OUID, which this insert does not use, so the same array can
            // serve the flow_user_role insert below.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@OUID", OUID),
                new SqlParameter("@userName", userName),
                new SqlParameter("@loginName", loginName),
                new SqlParameter("@password", password),
                new SqlParameter("@userImage", userImage),
                new SqlParameter("@coordinate", coordinate),
                new SqlParameter("@phone", phone),
                new SqlParameter("@email", email),
                new SqlParameter("@ddid", ddid),
                new SqlParameter("@wxid", wxid),
                new SqlParameter("@mark", mark)
            };
            ExecuteNonQuery(sql, parm);

            // Any flow_user_role rows already keyed to the new id are cleared first, so the user
            // starts with exactly one membership row: the org unit given by OUID.
            sql = string.Format("delete flow_user_role where 用户ID = " + userID);
            ExecuteNonQuery(sql);

            sql = string.Format("insert into flow_user_role(用户ID,机构ID) values({0}, @OUID)", userID);
            ExecuteNonQuery(sql, parm);

            // Runs only after both inserts, with the same table, column and id that produced
            // userID.
            CompatibleSYSSEQUENCETBL("FLOW_USERS", "用户ID", userID);

            return userID;

        }

        /// <summary>
        /// 编辑用户信息
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="userImage">用户头像</param>
        /// <param name="loginName">用户登陆名或工号</param>
        /// <param name="userName">姓名</param>
        /// <param name="phone">手机号</param>
        /// <param name="email">邮箱</param>
        /// <param name="coordinate">用户坐标</param>
        /// <param name="ddid">钉钉用户ID</param>
        /// <param name="wxid">微信用户ID</param>
        /// <param name="mark">备注</param>
        public static void EditUser(string userID, string userImage, string loginName, string userName, string phone, string email, string coordinate, string ddid, string wxid, string mark)
        {
            // One parameter set serves both the name lookup and the update, so both statements
            // must use the same parameter names.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@userName", userName),
                new SqlParameter("@loginName", loginName),
                new SqlParameter("@userImage", userImage),
                new SqlParameter("@coordinate", coordinate),
                new SqlParameter("@phone", phone),
                new SqlParameter("@email", email),
                new SqlParameter("@ddid", ddid),
                new SqlParameter("@wxid", wxid),
                new SqlParameter("@mark", mark)
            };

            // The old name must be read before the update below, because once 名称 is overwritten
            // this query would return the new name and no rename could be propagated. Only users
            // whose 状态 is '正常' are found.
            sql = string.Format("select 名称 from flow_users where 用户ID = @userID and 状态 = '正常'", userID);
            string oldName = ExecuteScalar(sql, parm);

            // The password is left alone here; UpdatePassword and UpdatePasswordQuick change it
            // separately.
            sql = @"update flow_users set 
                        名称 = @userName,
                        工号 = @loginName,
                        userImge = @userImage,
                        phone = @phone,
                        email = @email,
                        coordinate = @coordinate,
                        ddid = @ddid,
                        wxid = @wxid,
                        mark = @mark
                    where 用户ID = @userID";
            ExecuteNonQuery(sql, parm);

            // Collects (table, field) pairs whose stored text holds user display names. Each pair
            // is later rewritten from oldName to userName.
            List<TableFieldName> listTableFieldName = new List<TableFieldName>();

            // These fixed patrol and case-handling fields are always included. Whether each one
            // exists is checked later by ExistField.
            listTableFieldName.Add(new TableFieldName("civ_patrol_area", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_plan", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_task", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_plan", "Creator"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_task", "Creator"));

            listTableFieldName.Add(new TableFieldName("FLOWDOINGCASE", "承办人"));

            //增加设备养护
            try
            {
                // Every row of 设备养护配置表 names an equipment ledger table and a task table, which add
                // their 养护人 and 任务养护人 fields to the list.
                sql = string.Format("select 设备台账表,设备任务表 from 设备养护配置表");
                DataTable dtEquip = ExecuteDataTable(sql);
                for (int i = 0; i < dtEquip.Rows.Count; i++)
                {
                    // Each column read has its own try, so one bad configuration row is logged and
                    // skipped without losing the rest.
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dtEquip.Rows[i]["设备台账表"].ToString(), "养护人"));
                    }
                    catch (Exception e)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-1-" + i.ToString() + "-Error", e.Message);
                    }
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dtEquip.Rows[i]["设备任务表"].ToString(), "任务养护人"));
                    }
                    catch (Exception e)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-2-" + i.ToString() + "Error", e.Message);
                    }                    
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("SQL|EditUser-3-Error", ex.Message);
            }


            //增加表单人员
            try
            {
                // Form fields configured as a person picker (人员选择器) or the current user's name
                // (本人姓名) also store display names, so every such 表名/字段名 pair is added.
                sql = string.Format("select 表名,字段名 from 工单表字段配置表 where 形态 = '人员选择器' or 形态 = '本人姓名'");
                DataTable dt = ExecuteDataTable(sql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dt.Rows[i]["表名"].ToString(), dt.Rows[i]["字段名"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-4-" + i.ToString() + "-Error", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("SQL|EditUser-5-Error", ex.Message);
            }
            
            // Pairs whose table or field is absent are skipped. A failing rewrite is logged
            // together with its SQL text, and the loop moves on to the next pair. For example,
            // with no rows in 设备养护配置表 and 工单表字段配置表, only the six fixed pairs are tried.
            for (int i = 0; i < listTableFieldName.Count; i++)
            {
                if (ExistField(listTableFieldName[i].tableName, listTableFieldName[i].fieldName))
                {
                    // FixNameSQL builds the statement from the table, field, old name and new
                    // name. It runs without parameters.
                    sql = FixNameSQL(listTableFieldName[i].tableName, listTableFieldName[i].fieldName, oldName, userName);
                    try
                    {
                        ExecuteNonQuery(sql);
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-6-" + i.ToString() + "-Error", sql + "，错误信息是：" + ex.Message);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 单位编辑用户信息
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="userImage">用户头像</param>
        /// <param name="loginName">用户登陆名或工号</param>
        /// <param name="userName">姓名</param>
        /// <param name="phone">手机号</param>
        /// <param name="email">邮箱</param>
        /// <param name="coordinate">用户坐标</param>
        /// <param name="ddid">钉钉用户ID</param>
        /// <param name="wxid">微信用户ID</param>
        public static void EditUserSource(string userID, string userImage, string loginName, string userName, string phone, string email, string coordinate, string ddid, string wxid)
        {
            // Same flow as EditUser, except that mark is neither passed nor updated, so the
            // 备注-style mark column is left unchanged.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@userName", userName),
                new SqlParameter("@loginName", loginName),
                new SqlParameter("@userImage", userImage),
                new SqlParameter("@coordinate", coordinate),
                new SqlParameter("@phone", phone),
                new SqlParameter("@email", email),
                new SqlParameter("@ddid", ddid),
                new SqlParameter("@wxid", wxid)
            };

            // Read before the update for the same reason as in EditUser; the lookup only finds
            // users with 状态 '正常'.
            sql = string.Format("select 名称 from flow_users where 用户ID = @userID and 状态 = '正常'", userID);
            string oldName = ExecuteScalar(sql, parm);

            // Unlike EditUser, this update does not touch mark.
            sql = @"update flow_users set 
                        名称 = @userName,
                        工号 = @loginName,
                        userImge = @userImage,
                        phone = @phone,
                        email = @email,
                        coordinate = @coordinate,
                        ddid = @ddid,
                        wxid = @wxid
                    where 用户ID = @userID";
            ExecuteNonQuery(sql, parm);

            // Builds the same list of name-holding fields as EditUser, so a rename here propagates
            // just as widely.
            List<TableFieldName> listTableFieldName = new List<TableFieldName>();

            listTableFieldName.Add(new TableFieldName("civ_patrol_area", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_plan", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_task", "UserNames"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_plan", "Creator"));
            listTableFieldName.Add(new TableFieldName("civ_patrol_task", "Creator"));

            listTableFieldName.Add(new TableFieldName("FLOWDOINGCASE", "承办人"));

            //增加设备养护
            try
            {
                // Error log tags in this method are the same as EditUser's, so log entries do not
                // show which of the two methods wrote them.
                sql = string.Format("select 设备台账表,设备任务表 from 设备养护配置表");
                DataTable dtEquip = ExecuteDataTable(sql);
                for (int i = 0; i < dtEquip.Rows.Count; i++)
                {
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dtEquip.Rows[i]["设备台账表"].ToString(), "养护人"));
                    }
                    catch (Exception e)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-1-" + i.ToString() + "-Error", e.Message);
                    }
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dtEquip.Rows[i]["设备任务表"].ToString(), "任务养护人"));
                    }
                    catch (Exception e)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-2-" + i.ToString() + "Error", e.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("SQL|EditUser-3-Error", ex.Message);
            }


            //增加表单人员
            try
            {
                // Person-picker and own-name form fields are collected exactly as in EditUser.
                sql = string.Format("select 表名,字段名 from 工单表字段配置表 where 形态 = '人员选择器' or 形态 = '本人姓名'");
                DataTable dt = ExecuteDataTable(sql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        listTableFieldName.Add(new TableFieldName(dt.Rows[i]["表名"].ToString(), dt.Rows[i]["字段名"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-4-" + i.ToString() + "-Error", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("SQL|EditUser-5-Error", ex.Message);
            }

            // Each existing field is rewritten from oldName to userName; failures are logged and
            // skipped.
            for (int i = 0; i < listTableFieldName.Count; i++)
            {
                if (ExistField(listTableFieldName[i].tableName, listTableFieldName[i].fieldName))
                {
                    sql = FixNameSQL(listTableFieldName[i].tableName, listTableFieldName[i].fieldName, oldName, userName);
                    try
                    {
                        ExecuteNonQuery(sql);
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("SQL|EditUser-6-" + i.ToString() + "-Error", sql + "，错误信息是：" + ex.Message);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="newPassword"></param>
        public static void UpdatePassword(string userID, string newPassword)
        {
            //在用户表中增加字段lastPwdModifyTime
            string info;

            // The update below sets lastPwdModifyTime, so the column is created as datetime first
            // on databases that lack it; otherwise the update would fail.
            if (!CityServer.Lawer.DataBaseHelper.ExistColumn("FLOW_USERS", "lastPwdModifyTime", out info))
            {
                CityServer.Lawer.DataBaseHelper.InsertColumn(new string[] { "FLOW_USERS" }, new string[] { "lastPwdModifyTime" }, new string[] { "datetime" }, out info);
            }

            // After this call the user row records the new password and the database server's
            // current time from getdate().
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@newPassword", newPassword)
            };

            sql = @"update flow_users set password = @newPassword,lastPwdModifyTime = getdate() where 用户ID = @userID";
            ExecuteNonQuery(sql, parm);
        }


        /// <summary>
        /// Matches on 工号 (login name) instead of 用户ID, so every row with that login name gets the
        /// new password. Unlike UpdatePassword, it does not set lastPwdModifyTime.
        /// </summary>
        public static void UpdatePasswordQuick(string loginName, string newPassword)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@loginName", loginName),
                new SqlParameter("@newPassword", newPassword)
            };

            sql = @"update flow_users set password = @newPassword where 工号 = @loginName";
            ExecuteNonQuery(sql, parm);
        }

        /// <summary>
        /// Returns the 工号 (login name) for a 用户ID. The match is not limited to 状态 '正常'.
        /// </summary>
        public static string GetUserWID(string userID)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };

            sql = @"select 工号 from FLOW_USERS where 用户ID = @userID";
            return ExecuteScalar(sql, parm).ToString();
        }

        #region 增加对DataTable导入支持

        /// <summary>
        /// 获取用户ID
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static string GetUserID(string loginName)
        {
            // Reverse of GetUserWID: looks up 用户ID by 工号, without any 状态 filter.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@loginName", loginName),
            };

            sql = @"select 用户ID from FLOW_USERS where 工号 = @loginName";
            return ExecuteScalar(sql, parm);
        }

        #endregion

        /// <summary>
        /// 根据微信ID获取用户ID
        /// </summary>
        /// <param name="wxid">微信UserId</param>
        /// <returns>用户ID</returns>
        public static string GetUserIDByWxid(string wxid)
        {
            // Only users with 状态 '正常' match, so a disabled account is not found by its WeChat id.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@wxid", wxid)
            };

            sql = @"select 用户ID from FLOW_USERS where wxid = @wxid and 状态 = '正常'";
            return ExecuteScalar(sql, parm).ToString();
        }

        /// <summary>
        /// 通过UserID获取站点信息表,用于单位登陆获取单位信息表
        /// </summary>
        /// <param name="userID">userID</param>
        /// <returns>站点信息表</returns>
        public static DataTable GetSiteInfo(string userID)
        {
            // The result is an empty DataTable unless the user extension table exists.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };

            DataTable dt = new DataTable();
            // The table name is a fixed literal. A sysobjects row of type 'U' means a user table
            // with that name exists.
            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                // Joins extension row, company, site and user. The rows come back newest 登陆时间
                // first, so a caller reading row 0 gets the most recent login record.
                sql = "select t3.*,t2.机构ID,t4.* from CIV_门户_用户信息扩展表 t1,CIV_门户_企业信息表 t2,CIV_门户_站点资源表 t3,flow_users t4 where t1.所属企业ID = t2.ID and t2.站点ID = t3.ID and t1.用户ID = t4.用户ID and t1.用户ID = @userID and t4.状态 = '正常' ORDER BY t1.[登陆时间] desc";
                dt = ExecuteDataTable(sql, parm);
            }
                
            return dt;
        }

        /// <summary>
        /// 通过站点获取站点信息表
        /// </summary>
        /// <param name="site">site</param>
        /// <returns>站点信息表</returns>
        public static DataTable GetSiteInfoBySite(string site)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@site", site)
            };

            // Existence is checked on the user extension table, not the site table. When it is
            // absent, an empty table is returned without querying 站点资源表.
            DataTable dt = new DataTable();
            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                sql = "select * from CIV_门户_站点资源表 where 站点代码 = @site";
                dt = ExecuteDataTable(sql, parm);
            }

            return dt;
        }

        #region 从数据字典中获取站点代码

        /// <summary>
        /// 从数据字典中获取站点代码
        /// </summary>
        /// <returns></returns>
        public static string GetSiteFromDataDictionary()
        {
            // Stays "" when the data dictionary has no top-level node.
            string site = "";
            string topID = DataDictionaryGetTopOne();
            /* 获取最顶级的ID值 */
            if (!string.IsNullOrEmpty(topID))
            {
                SqlParameter[] parm = new SqlParameter[]
                {
                    new SqlParameter("@topID", topID)
                };
                // Reads the 站点代码 child directly under the top-level node.
                sql = "select nodevalue from SYSDATADICTIONARY where parentid = @topID and NODENAME = '站点代码'";
                site = ExecuteScalar(sql, parm);
            }
            return site;
        }

        #endregion

        /// <summary>
        /// 不再推荐使用的方法。删除用户，注意：将会把该用户的记录一并删除
        /// </summary>
        public static void DeleteUser(string userID)
        {
            // Links to the user are cleared in order before the flow_users row is deleted: the
            // patrolman entry is flagged with exist = 0, group 主管人 references are nulled, and role
            // and layer-role rows are removed.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };

            ExecuteNonQuery("update patrolman set exist = 0 where userid = @userID", parm);

            ExecuteNonQuery("update flow_groups set 主管人 = NULL where 主管人 = @userID", parm);

            ExecuteNonQuery("delete flow_user_role where 用户ID = @userID", parm);

            ExecuteNonQuery("delete LayerRole_User_LayerRole where UserID = @userID", parm);

            ExecuteNonQuery("delete flow_users where 用户ID = @userID", parm);
        }

        /// <summary>
        /// 不再推荐使用的方法，用户跳转到另外一个OU
        /// </summary>
        public static void JumpToAnotherOU(string userID, string oldOUID, string newOUID)
        {
            // All three values travel as parameters; the extra string.Format arguments below do
            // not change the SQL text.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@oldOUID", oldOUID),
                new SqlParameter("@newOUID", newOUID)
            };

            // The user stops being 主管人 of every group, not only the old unit.
            ExecuteNonQuery(string.Format("update flow_groups set 主管人 = NULL where 主管人 = @userID", userID), parm);

            // Only the membership row for oldOUID is moved. If the user has no row with that 机构ID,
            // nothing changes.
            sql = string.Format("update flow_user_role set 机构ID = @newOUID where 用户ID = @userID and 机构ID = @oldOUID", newOUID, userID, oldOUID);
            ExecuteNonQuery(sql, parm);
        }

        /// <summary>
        /// Returns the match count as text, so "0" means no flow_groups row has that 机构ID.
        /// </summary>
        public static string CheckOUID(string ouid)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@ouid", ouid)
            };

            sql = @"select count(*) from flow_groups where 机构ID = @ouid";
            return ExecuteScalar(sql, parm).ToString();
        }

        /// <summary>
        /// Returns the 机构ID of the group named 一般用户.
        /// </summary>
        public static string GetCommonUserUID()
        {
            sql = @"select 机构ID from flow_groups where 名称 = '一般用户'";
            return ExecuteScalar(sql);
        }

        #region 站点用户

        /// <summary>
        /// 添加新用户到扩展表(批量导入需判断)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="site"></param>
        /// <param name="mark">备注</param>
        public static void AddUserToExtendTable(string userID, string site, string mark)
        {
            // The same parameter array is used for the company lookup, the name lookup, the
            // existence check and the delete.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@site", site),
                new SqlParameter("@mark", mark)
            };

            /* 判断是否存在“是否为管理员”列，若不存在则增加 */
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[CIV_门户_用户信息扩展表]') and name='是否为管理员'";
            // The extension table gets 是否为管理员 and 备注 on demand, because the insert at the end
            // writes both columns.
            object cnt = ExecuteScalar(sql);
            if (int.Parse(cnt.ToString()) == 0)
            {
                sql = "alter table [dbo].[CIV_门户_用户信息扩展表] add 是否为管理员 int;";
                ExecuteNonQuery(sql);
            }

            /* 判断是否存在“备注”列，若不存在则增加 */
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[CIV_门户_用户信息扩展表]') and name='备注'";
            cnt = ExecuteScalar(sql);
            if (int.Parse(cnt.ToString()) == 0)
            {
                sql = "alter table [dbo].[CIV_门户_用户信息扩展表] add 备注 varchar(500);";
                ExecuteNonQuery(sql);
            }

            // Resolves the company 所属企业ID from the site code. If no company is linked to that
            // site, the method writes nothing at all.
            sql = "select t2.ID from CIV_门户_企业信息表 t2,CIV_门户_站点资源表 t3 where t2.站点ID = t3.ID and t3.站点代码 = @site ";
            string gsid = ExecuteScalar(sql, parm);
            if (!string.IsNullOrEmpty(gsid))
            {
                sql = "select 名称 from flow_users where 用户ID = @userID and 状态 = '正常'";
                // Only users with 状态 '正常' return a name; otherwise the insert below stores "" as
                // 名称.
                string yhm = ExecuteScalar(sql, parm);

                sql = "select count(*) from CIV_门户_用户信息扩展表 where 用户ID = @userID";
                // Existing extension rows for the user are removed first, so after this call the
                // user belongs to exactly one company: the one resolved from site.
                if (Convert.ToInt32(ExecuteScalar(sql, parm)) > 0)
                {
                    sql = "delete from CIV_门户_用户信息扩展表 where 用户ID = @userID";
                    ExecuteScalar(sql, parm);
                }

                // A separate array is used because the insert needs @yhm and @gsid, which the
                // lookups above do not carry.
                SqlParameter[] insertParm = new SqlParameter[]
                {
                    new SqlParameter("@userID", userID),
                    new SqlParameter("@yhm", yhm ?? ""),
                    new SqlParameter("@gsid", gsid),
                    new SqlParameter("@mark", mark)
                };
                // New members always start as non-administrators (是否为管理员 '0'), with 申请渠道 '前端' and
                // 加入企业时间 set to the server time.
                sql = "insert into CIV_门户_用户信息扩展表 (用户ID,名称,加入企业时间,申请渠道,所属企业ID,是否为管理员,备注) values(@userID,@yhm,getdate(),'前端',@gsid,'0',@mark)";
                ExecuteNonQuery(sql, insertParm);

            }

        }

        /// <summary>
        /// 根据WXID判断用户是否存在
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string CheckUserIsExistByWXid(string wxid)
        {
            // Returns the count as text; only users with 状态 '正常' are counted.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@wxid", wxid)
            };

            sql = @"select count(*) from flow_users where wxid = @wxid and 状态 = '正常'";
            return ExecuteScalar(sql, parm);
        }

        /// <summary>
        /// 根据WXID判断是否为站点扩展表中的用户
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string CheckUserIsCommonByWXid(string wxid)
        {
            // Counts active users with this WeChat id that also have a portal extension row. "0"
            // means the user, if any, is not a site user.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@wxid", wxid)
            };

            sql = @"select count(*) from flow_users t1,CIV_门户_用户信息扩展表 t2 where t1.用户ID = t2.用户ID  and t1.wxid = @wxid and t1.状态 = '正常'";
            return ExecuteScalar(sql, parm);
        }

        /// <summary>
        /// 根据WXID获取站点信息
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string GetSiteByWXid(string wxid)
        {
            // Follows extension row to company to site to return the site code of the active user
            // with this WeChat id.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@wxid", wxid)
            };

            sql = @"select t3.站点代码 from CIV_门户_用户信息扩展表 t1,CIV_门户_企业信息表 t2,CIV_门户_站点资源表 t3,flow_users t4 where t1.所属企业ID = t2.ID and t2.站点ID = t3.ID and t1.用户ID = t4.用户ID and t4.wxid = @wxid and t4.状态 = '正常'";
            return ExecuteScalar(sql, parm);
        }

        #endregion

        #endregion

        #region 角色管理方法

        /// <summary>
        /// 根据类型批量获取角色列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllRoleList()
        {
            // Groups with 类型 = 2 are roles. They are sorted by visible, then 机构ID.
            DataTable dt = ExecuteDataTable(string.Format("select * from FLOW_GROUPS where 类型 = 2 order by visible,机构ID"));
            // Walks from the end so RemoveAt does not shift rows not yet visited. With three rows
            // where rows 2 and 1 are special, row 2 is removed, then row 1, and row 0 stays at its
            // index.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                if (SpecialRole.IsSpecialRole(dt.Rows[i]["名称"].ToString()))
                    dt.Rows.RemoveAt(i);
            }
            return dt;
        }

        /// <summary>
        /// 根据用户ID获取用户角色列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static DataTable GetUserRoleList(string userID)
        {
            // Joins membership to groups, so only role rows (类型 = 2) of the user come back, not
            // org units or other memberships.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };

            sql = @"select * from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID = t2.机构ID and t2.类型 = 2 and t1.用户ID = @userID";
            return ExecuteDataTable(sql, parm);
        }

        /// <summary>
        /// 检查运维管理登录权限是否存在，不存在增加
        /// </summary>
        public static void CheckOMSRole()
        {
            // Looks for the role by name, role type 2 and visible '运维管理' together. A group with
            // the same name but another visible value does not count.
            string sql = string.Format("select count(*) from FLOW_GROUPS where 类型 = 2 and 名称 = '运维管理登录权限' and visible = '{0}'", "运维管理");
            int cnt = 0;
            cnt = Convert.ToInt32(ExecuteScalar(sql));
            if (cnt == 0)
            {
                // Example: if GetMaxPlusOne gives 57, the inserted role gets 机构ID 57 and 编码
                // "2-57".
                int id = GetMaxPlusOne("flow_groups", "机构ID");

                sql = string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",
                    id, "运维管理登录权限", 2, "2-" + id, "", "1", "", 0, "运维管理");

                // Uses a local sql variable that shadows the shared member. The insert runs
                // through ExecuteScalar and its result is ignored.
                ExecuteScalar(sql);

                CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", id);
            }
        }
        #endregion

        #region 用户管理

        /// <summary>
        /// 删除有关该用户的全部关联数据
        /// </summary>
        /// <param name="userID"></param>
        public static void DeleteUserRelation(string userID)
        {
            // Only the portal extension rows are removed here, and only if that table exists.
            // flow_users and flow_user_role are left untouched.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };


            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                ExecuteNonQuery("delete from CIV_门户_用户信息扩展表 where 用户ID = @userID", parm);
            }

        }

        /// <summary>
        /// 获取该用户的所在机构
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string GetOUIdByUserID(string userID)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID)
            };

            // flow_user_role also holds role, station and map rows for the same user (see
            // ChooseRole), so several rows can match this query.
            sql = @"select 机构ID from FLOW_USER_ROLE where 用户ID = @userID ";
            return ExecuteScalar(sql, parm);
        }

        /// <summary>
        /// 通过站点获取OU
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public static string GetOUIdBySite(string site)
        {
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@site", site)
            };

            // Returns the 机构ID of the company linked to the site with this code.
            sql = @"select t1.机构ID from [CIV_门户_企业信息表] t1,[CIV_门户_站点资源表] t2 where t1.站点ID = t2.ID and t2.站点代码 = @site";
            return ExecuteScalar(sql, parm);
        }

        /// <summary>
        /// 从扩展表中删除该用户
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="ouID">机构ID</param>
        public static void RemoveUserFromExtend(string userID, string ouID)
        {
            // Deletes only extension rows whose 所属企业ID equals the given ouID, so the user's links
            // to other companies stay.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@ouID", ouID),
            };

            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                sql = "delete from CIV_门户_用户信息扩展表 where 用户ID = @userID and 所属企业ID = @ouID";
                ExecuteScalar(sql, parm);
            }
        }

        /// <summary>
        /// 从扩展表中删除该用户
        /// </summary>
        /// <param name="userID"></param>
        public static void RemoveUsersFromExtend(string userID)
        {
            // Deletes all of the user's extension rows, whatever the company.
            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
            };

            sql = string.Format("select count(*) from sysobjects where name = '{0}' and type = 'U'", "CIV_门户_用户信息扩展表");
            if (int.Parse(ExecuteScalar(sql)) > 0)
            {
                sql = "delete from CIV_门户_用户信息扩展表 where 用户ID = @userID";
                ExecuteScalar(sql, parm);
            }
        }

        /// <summary>
        /// 为用户选择角色
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="roleIDList">角色列表</param>
        public static void ChooseRole(string userID, string roleIDList)
        {
            // A trailing comma from the caller is removed. Example: "3,5,3," becomes "3,5,3".
            roleIDList = roleIDList.TrimEnd(',');

            //预处理方法
            DbOper.PreChooseRole(userID, roleIDList);

            // Special roles must survive the reset below, so their IDs are collected as a
            // comma-separated list for a NOT IN clause.
            string roleIDs = GetSpecialRoleIDList();

            // The second slot is filled with @roleID for each insert.
            SqlParameter[] parm = new SqlParameter[2]
                       {
                           new SqlParameter("@userID", userID),
                           null
                       };

            // Removes every type-2 role of the user except special ones. Org-unit and other
            // non-role memberships stay.
            sql = @"delete flow_user_role where 用户id = @userID and 机构ID in (select 机构ID from flow_groups where 类型 =2 and 机构ID not in(" + roleIDs + "))";

            // With no special roles, the NOT IN list would be empty and would not form valid SQL,
            // so a plain delete of all type-2 roles is used instead.
            if (string.IsNullOrEmpty(roleIDs))
            {
                sql = @"delete flow_user_role where 用户id = @userID and 机构ID in (select 机构ID from flow_groups where 类型 = 2)";
            }

            ExecuteNonQuery(sql, parm);

            // An empty list after trimming means the user ends up with only special roles.
            if (roleIDList.Length > 0)
            {
                // Duplicates are dropped. Example: "3,5,3" yields {"3","5"}, so each role is
                // inserted once.
                string[] roleIDs1 = (from p in roleIDList.Split(',')
                                     group p by p into g
                                     select g.Key).ToArray();

                for (int i = 0; i < roleIDs1.Length; i++)
                {
                    // Empty entries such as the one from "3,,5" are skipped, as is everything when
                    // userID is empty.
                    if (!string.IsNullOrEmpty(userID) && !string.IsNullOrEmpty(roleIDs1[i]))
                    {
                        parm[1] = new SqlParameter("@roleID", roleIDs1[i]);
                        sql = @"insert into flow_user_role(用户id,机构id) values(@userID,@roleID)";
                        ExecuteNonQuery(sql, parm);
                    }

                }
            }
        }
        #endregion

        #region 小程序

        /// <summary>
        /// 为用户选择岗位
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="stationList">岗位列表</param>
        public static void ChooseStation(string userID, string stationList)
        {
            // Works like ChooseRole for stations: the station slice of flow_user_role is cleared,
            // then the given list is inserted.
            stationList = stationList.TrimEnd(',');

            SqlParameter[] parm = new SqlParameter[2]
            {
                new SqlParameter("@userID", userID),
                null
            };

            // If no station IDs are known, the method does nothing: existing rows stay and nothing
            // is inserted.
            string stationIDs = GetAllStationIDList();
            if (!string.IsNullOrEmpty(stationIDs))
            {
                sql = @"delete flow_user_role where 用户id = @userID and 机构ID in (" + stationIDs + ")";
                ExecuteNonQuery(sql, parm);

                if (stationList.Length > 0)
                {
                    // Duplicate station IDs are collapsed and empty entries skipped, as in
                    // ChooseRole.
                    string[] se = (from p in stationList.Split(',')
                                   group p by p into g
                                   select g.Key).ToArray();

                    for (int i = 0; i < se.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(userID) && !string.IsNullOrEmpty(se[i]))
                        {
                            parm[1] = new SqlParameter("@stationid", se[i]);
                            sql = @"insert into flow_user_role(用户id,机构id) values(@userID,@stationid)";
                            ExecuteNonQuery(sql, parm);
                        }

                    }
                }

            }
           
        }

        /// <summary>
        /// 为用户选择头像
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="head"></param>
        public static void ChooseHead(string userID, string head)
        {
            // A trailing comma is stripped before storing. Example: "a.png," is stored as "a.png".
            head = head.TrimEnd(',');

            SqlParameter[] parm = new SqlParameter[]
            {
                new SqlParameter("@userID", userID),
                new SqlParameter("@head", head)
            };

            // Only userimge changes; the extra Format arguments do not alter the SQL text.
            sql = string.Format("update flow_users set userimge = @head where 用户ID = @userID", userID, head);
            ExecuteNonQuery(sql, parm);
        }
        #endregion

        #region 方案

        /// <summary>
        /// 为用户选择方案
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="solution">方案Name</param>
        public static void ChooseMobileMap(string userID, string solution)
        {
            // solution is a comma-separated list of map names without their 地图_ prefix.
            solution = solution.TrimEnd(',');

            SqlParameter[] parm = new SqlParameter[2]
            {
               new SqlParameter("@userID", userID),
               null
            };

            // An empty list removes all of the user's map-solution memberships and adds none.
            if (string.IsNullOrEmpty(solution))//删除
            {
                string mobilemapIDs = GetMobileMapIDList();
                if (!string.IsNullOrEmpty(mobilemapIDs))
                {
                    // Local sql shadows the shared member within this block.
                    string sql = string.Format(@"delete flow_user_role where 用户id = @userID and 机构ID in ({0})", mobilemapIDs);
                    ExecuteNonQuery(sql, parm);
                }
            }
            else//增加
            {
                // Existing map memberships are cleared first, so the result matches the given
                // list.
                string deleteSql = "delete flow_user_role where 用户id = @userID";
                string mobilemapIDs = GetMobileMapIDList();
                if (!string.IsNullOrEmpty(mobilemapIDs))
                    ExecuteNonQuery(deleteSql + " and 机构ID in (" + mobilemapIDs + ")", parm);

                // Each name is prefixed and looked up. Example: "巡检" becomes "地图_巡检" and must
                // match a type-2 group with visible '手持系统'.
                string[] solutions = solution.Split(',');
                for (int i = 0; i < solutions.Length; i++)
                {
                    solution = solutions[i];

                    int ouID = -1;

                    solution = "地图_" + solution;
                    parm[1] = new SqlParameter("@solution", solution);
                    sql = string.Format("select 机构ID from flow_groups where 名称 = @solution and visible = '{0}' and 类型 = 2", "手持系统");
                    object obj = ExecuteScalar(sql, parm);
                    // Names with no matching group are skipped without error.
                    if (obj == null)
                        continue;
                    else
                        ouID = Convert.ToInt32(obj.ToString());

                    // The 机构ID was converted to int, so it is formatted straight into the text;
                    // @userID still comes from the parameter.
                    sql = string.Format(@"insert into flow_user_role(用户id,机构id) values(@userID,'{0}')", ouID);

                    ExecuteNonQuery(sql, parm);
                }
            }
        }
        #endregion
    }
}
