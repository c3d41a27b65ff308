/*
 * Handles a mobile client's login request and returns a ResultData of UserBean whose ResultCode
 * tells the caller the outcome: 200 for success, negative codes for each kind of refusal or for an
 * exception. CustromLogin runs a fixed sequence of checks, and any failing check returns at once.
 * The checks are: an optional device serial check, a credential check, a user ID lookup and a
 * blacklist check. It then records the login in USERLOGINFO, optionally verifies handheld
 * membership and role, and writes patrol status, daily statistics and a log row. Every query is
 * built as a string, with caller text passed through SqlEscape first.
 */
namespace CitySvr_Biz_FenvoLor.Module
{
    using RalveNia.DAL.Common_DatabaseDAL;
    using RalveNia.DAL.Common_Model.Security;
    using MelveTec.EgovInterface;
    using MelveTec.Security;
    using MelveTec.WebSysModule;
    using ZalraVia.Commons.Security;
    using Robot;
    using CityServer.Lawer;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Reflection;
    using SyraTix.Entity;
    using UserInfo = MelveTec.WebSysModule.UserInfo;

    public class MobileLogin
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal without
        /// ending it; null passes through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public ResultData<UserBean> CustromLogin(string userName, string password, string devideid, string serialnumber)
        {
            ResultData<UserBean> data = new ResultData<UserBean>();
            // The serial check runs only when the client sends a serial number. The stored value
            // is a comma-separated list and is compared exactly, with no trimming and with case
            // sensitivity: stored "A1,B2" accepts "B2" but not " B2". An empty stored value lets
            // any serial through. This block sits outside the try, so an exception here reaches
            // the caller instead of becoming -600.
            if (!string.IsNullOrEmpty(serialnumber))
            {
                string msg = "";
                string serialNmuber = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 工作电话 from FLOW_USER_HISTORY where [工号]='" + SqlEscape(userName) + "'", ref msg));
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    data.ResultCode = -100;
                    data.ResultMessage = msg;
                    return data;
                }
                if (!string.IsNullOrWhiteSpace(serialNmuber))
                {
                    string[] serialArray = serialNmuber.Split(',');
                    bool match = false;
                    foreach (string serialItem in serialArray)
                    {
                        if (serialnumber.Equals(serialItem))
                        {
                            match = true;
                            break;
                        }
                    }
                    if (!match)
                    {
                        data.ResultCode = -100;
                        data.ResultMessage = "用户和设备序列号不匹配，不允许登录！";
                        return data;
                    }
                }
            }
            try
            {
                UserBean bean = new UserBean(new UserInfo());
                // The password is hashed before the comparison because FLOW_USERS.PASSWORD is
                // matched against the hash. The fallback check at 68 receives the unhashed
                // password.
                string pwdCode = ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(password);
                string sql = "select * from FLOW_USERS where 工号 = '" + SqlEscape(userName) + "' and PASSWORD='" + SqlEscape(pwdCode) + "'";
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                UserObject userObject = new UserObject();
                // When no local row matches, a second check decides; only a result of -1 rejects
                // the login. The profile fields at 100 are then read from userObject, the object
                // passed to that check.
                if (dt.Rows.Count <= 0)
                {
                    if (new Security().VeldaNiaPrjCustomLoginCheck(userObject, userName, password) == -1)
                    {
                        data.ResultCode = -500;
                        data.ResultMessage = "账号密码匹配失败";
                        return data;
                    }
                }
                int userID = MemberQuery.GetUserIDByLoginName(userName);
                int endID = 0;
                if (userID <= 0)
                {
                    data.ResultCode = -100;
                    data.ResultMessage = "当前用户名无效";
                    return data;
                }

                // A blacklist row counts as active when EXIST is 1 or null.
                if (Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select count(*) from [CIV_RENTELIN_PROJECT_BLACKLIST] where USERID=" + userID + " and ([EXIST]=1 or [EXIST] is null)")) > 0)
                {
                    data.ResultCode = -100;
                    data.ResultMessage = "您已被管理员拉黑，无法登录！";
                    return data;
                }
                if (dt.Rows.Count > 0)
                {
                    bean.TrueName = dt.Rows[0]["名称"].ToString();
                    bean.LoginName = userName;
                    bean.UserID = userID;
                    bean.Icon = Convert.ToString(dt.Rows[0]["USERIMGE"]);
                    bean.TelPhone = Convert.ToString(dt.Rows[0]["PHONE"]);
                }
                else
                {
                    bean.TrueName = userObject.userInfo.TrueName;
                    bean.LoginName = userName;
                    bean.UserID = userID;
                    bean.Icon = userObject.userInfo.userIcoUrl;
                    bean.TelPhone = userObject.userInfo.Phone;
                }

                #region 用户历史登录信息
                // With a device ID, each user keeps one USERLOGINFO row per device, keyed by ATT3.
                if (!string.IsNullOrEmpty(devideid))
                {
                    // The first login from a new device inserts a row that copies LOADCOUNT from
                    // the user's most recent row (highest ID0). The update at 131 then adds one to
                    // that count. Example: the latest row holds 4, so the new row is inserted with
                    // 4, read back as 4, and stored as 5.
                    if (Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select count(LOADCOUNT) from USERLOGINFO  where USERID = " + userID + " and ATT3='" + SqlEscape(devideid) + "'")) == 0)
                    {
                        object obj = Robot.DatabaseHelper.Instance.ExecuteScalar("select top(1) LOADCOUNT from USERLOGINFO  where USERID = " + userID + " order by ID0 DESC");
                        int loginNum = obj == DBNull.Value ? 0 : Convert.ToInt32(obj);
                        // ID0 is computed as max+1 inside the insert. The updlock and holdlock
                        // hints make concurrent logins wait on the table, so two inserts do not
                        // compute the same ID0.
                        string InsertSql = "insert into USERLOGINFO(ID0,USERID, LINE, LINEDATE, LOADCOUNT,ATT2,ATT3) select isnull(max(ID0),0)+1,{0}, {1}, '{2}', '{3}','{4}','{5}' from USERLOGINFO with (updlock, holdlock) ";
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format(InsertSql, userID, 1, DateTime.Now, loginNum, 1, SqlEscape(devideid)));
                    }
                    string query = "select * from USERLOGINFO where USERID = " + userID + " and ATT3='" + SqlEscape(devideid) + "'";
                    DataTable olDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(query);
                    if (olDt != null && olDt.Rows.Count > 0)
                    {
                        bean.LoginCount = olDt.Rows[0]["LOADCOUNT"] == DBNull.Value ? 0 : Convert.ToInt32(olDt.Rows[0]["LOADCOUNT"]);
                        bean.LoginTime = Convert.ToString(olDt.Rows[0]["LINEDATE"]);
                        bean.IsOnline = Convert.ToString(olDt.Rows[0]["ATT2"]) == "1";
                    }
                    else
                    {
                        bean.LoginCount = 0;
                        bean.LoginTime = "";
                        bean.IsOnline = false;
                    }
                    // The device ID is embedded before string.Format runs, so its braces are
                    // doubled. Otherwise a brace in the device ID would be read as a format
                    // placeholder and Format would throw.
                    string updateSql = "update USERLOGINFO set LINE = 1, LINEDATE='{0}', LOADCOUNT = '{1}',ATT2='1',ATT3='{2}' where USERID = " + userID + " and ATT3='" + SqlEscape(devideid).Replace("{", "{{").Replace("}", "}}") + "'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format(updateSql, DateTime.Now, ((bean.LoginCount + 1).ToString()), SqlEscape(devideid)));
                    endID = Convert.ToInt32(olDt.Rows[0]["ID0"]);
                    // Marks every other row of this user offline, so only the current device's row
                    // shows as online.
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update USERLOGINFO set ATT2=0,LINE = 0 where USERID={0} and ID0<>{1}", userID, endID));

                }
                else
                {
                    // Without a device ID, the login count, time and online flag come from the
                    // user's first row. Here the online flag is read from LINE, not ATT2.
                    string query = "select * from USERLOGINFO where USERID = " + userID;
                    DataTable olDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(query);
                    if (olDt.Rows.Count > 0)
                    {
                        bean.LoginCount = olDt.Rows[0]["LOADCOUNT"] == DBNull.Value ? 0 : Convert.ToInt32(olDt.Rows[0]["LOADCOUNT"]);
                        bean.LoginTime = Convert.ToString(olDt.Rows[0]["LINEDATE"]);
                        bean.IsOnline = Convert.ToString(olDt.Rows[0]["LINE"]) == "1";
                    }
                    else
                    {
                        bean.LoginCount = 0;
                        bean.LoginTime = "";
                        bean.IsOnline = false;
                    }
                    // This update has no device filter, so it touches every USERLOGINFO row of the
                    // user.
                    string updateSql = "update USERLOGINFO set LINE = 1, LINEDATE='{0}', LOADCOUNT = '{1}' where USERID = " + userID + "";
                    updateSql = string.Format(updateSql, DateTime.Now, (bean.LoginCount + 1).ToString());
                    int rowEffect = Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
                    // No rows updated means the user has no login history yet, so a first row is
                    // created with LOADCOUNT 1.
                    if (rowEffect == 0)
                    {
                        //保存信息
                        string InsertSql = "insert into USERLOGINFO(ID0,USERID, LINE, LINEDATE, LOADCOUNT) select isnull(max(ID0),0)+1,{0}, {1}, '{2}', '{3}' from USERLOGINFO with (updlock, holdlock) ";
                        InsertSql = string.Format(InsertSql, userID, 1, DateTime.Now, 1);
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(InsertSql);
                    }
                }
                #endregion

                // Setting MobileNoCheck to any non-empty value skips the handheld, workflow and
                // role checks. In that case PatrolPlanID and Role are left unset on the returned
                // bean.
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["MobileNoCheck"]))
                {
                    if (Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROLMAN where USERID = " + userID + " and EXIST>0")) <= 0)
                    {
                        data.ResultCode = -200;
                        data.ResultMessage = "当前用户不是手持用户";
                        return data;
                    }
                    //获取巡检计划工作流信息
                    DataRow[] drs = FlowManage.GetFlowNameIDCollection().Table.Select("流程名称='巡检计划'");
                    if (drs.Length == 0)
                    {
                        data.ResultCode = -300;
                        data.ResultMessage = "工作流中未检测到<巡检计划>流程";
                        return data;
                    }
                    // Takes the name of a type-2 group whose VISIBLE value matches the handheld
                    // system. If more than one group matches, the database picks which name
                    // ExecuteScalar returns.
                    object _endate = Robot.DatabaseHelper.Instance.ExecuteScalar("select g.名称 from flow_user_role r,flow_groups g where r.机构ID=g.机构ID and r.用户ID=" + userID + " and g.类型=2 and g.VISIBLE='手持系统'");
                    if (_endate == null || _endate.Equals(DBNull.Value))
                    {
                        data.ResultCode = -400;
                        data.ResultMessage = "该用户未关联到有效的<手持系统>角色";
                        return data;
                    }
                    bean.PatrolPlanID = Convert.ToInt32(drs[0]["流程ID"]);
                    bean.Role = Convert.ToString(_endate);
                }

                //修改登录状态
                Robot.DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userID + " AND STATE = 0");

                //用户登录位置
                string dateNow = DateTime.Now.ToString("yyyy-MM-dd");
                string sErrMsg = "";
                // PATROLSTATISTICS holds one row per user per day, keyed by a yyyy-MM-dd date
                // string. The row is created if missing, so the update after it always has a
                // target.
                if (Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM PATROLSTATISTICS WHERE 用户编号=" + userID + " AND 在线日期='" + dateNow + "'")) == 0)
                {
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery("INSERT INTO PATROLSTATISTICS(用户编号,在线日期) VALUES(" + userID + ",'" + dateNow + "')");
                }
                string strSQLInsert = string.Format("UPDATE PATROLSTATISTICS set [前一时间] = '{0}', [前一坐标] = '' where 用户编号= {1} and 在线日期 = '{2}'", DateTime.Now.ToString(), userID, dateNow);
                // Errors from this update and the log insert come back through sErrMsg, which is
                // never read. A failure in these two statements therefore does not change the
                // success result.
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQLInsert, out sErrMsg);
                strSQLInsert = "INSERT INTO PATROLMANLOG VALUES(" + userID + ",GETDATE(),'login')";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQLInsert, out sErrMsg);

                data.ResultCode = 200;
                data.ResultMessage = "登录成功";
                data.DataList.Add(bean);
                return data;
            }
            catch (Exception ex)
            {
                // Any exception after the serial check ends here with -600, and the exception
                // message is appended to the reply.
                data.ResultCode = -600;
                data.ResultMessage = "出现异常，可能原因:\n" + ex.Message;
                return data;
            }
        }
    }
}
