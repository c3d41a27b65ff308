/*
 * Signs mobile users in and out against a T-SQL user store, with optional LDAP, SMS-code and
 * reflection-loaded custom login paths. UserLogin can replace its credentials from a Basic
 * Authorization header, then hands off to a custom login object if one is configured, may bind
 * against LDAP, and finally calls the shared Login. The two SMS flows compare a code cached under
 * "SmsVerificationCode_Login_" plus the phone number and also end in Login, removing the key only
 * on success. Login delegates the password check to SecurityREST, applies password-policy,
 * single-login and device-binding rules, gathers roles, and starts LoginBackThread to record
 * online state and patrol statistics without waiting for it. All state passes through the
 * database, the Redis cache, TemporaryPasswordManager and settings read from SYSDATADICTIONARY or
 * the mobile dictionary cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer;
using Robot;
using RalveNia.DAL.Common_Model.Security;
using SyraTix.Util;

namespace SyraTix.Module
{
    /// <summary>
    /// Has no instance fields, only constants, so any state one method leaves for another goes
    /// through the database, the Redis cache or TemporaryPasswordManager.
    /// </summary>
    public class LoginOrOut
    {

        //需要修改登陆密码的状态码（这些状态码对安卓和IOS是有作用的，请勿修改）。
        private const int RC_SIMPLE_PSW_MODIFY_REQUIRED = -301;//必须修改密码的状态码
        private const int RC_FIRST_LOGIN_PSW_MODIFY_REQUIRED = -302;//必须修改密码的状态码
        private const int RC_PSW_EXPIRED_MODIFY_REQUIRED = -303;//密码已过期，必须先修改密码

        /// <summary>
        /// Returned only by UserLogin, when a Basic Authorization header is present but
        /// DecodeByAuthorization cannot turn it into a user name and password.
        /// </summary>
        private const int RC_DECODE_FAILD = -304;//登录凭证解析失败

        /// <summary>
        /// UserLogin compares the LDAP result with this value, both SMS flows compare Login's
        /// result with it before deleting the cached code, and ChangePwd reports success with it.
        /// </summary>
        private const int RC_LOGIN_SUCCESS = 200;//登录成功

        /// <summary>
        /// Shared failure code for Login, the SMS flows, ChangePwd, UploadUserIcoAndUpdate and
        /// CheckSingleLogin; the message text is what tells the failures apart.
        /// </summary>
        private const int RC_LOGIN_FAILED = -400;//登录失败
        private const int RC_LOGIN_FAILED_LOCKED = -450;//账号已锁定


        /// <summary>
        /// 更新登陆失败信息
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="failCount">必须比数据库中的值大</param>
        /// <param name="unlockTime"></param>
        private void updateLoginFailureInfo(string loginName, int failCount, string unlockTime)
        {
            // A null unlock time becomes the SQL literal null, which clears openTime; any other
            // value is wrapped in quotes, for example the yyyy-MM-dd HH:mm:ss text built by
            // UpdateFailureCountInfo.
            unlockTime = unlockTime == null ? "null" : string.Format("'{0}'", unlockTime);
            // failCount is written as given, so the caller must pass the new total and not an
            // increment. Only rows whose 状态 is '正常' change; a disabled or unknown login name
            // updates nothing and raises no error.
            string sql = string.Format("update flow_users set failNumber = {0}, openTime = {1} where 工号 = '{2}' and 状态 = '正常'", failCount, unlockTime,
                                       EscapeSql(loginName));
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 账号是否暂时锁定(登陆被禁用)
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        private bool isAccountLockedTemporary(string loginName, ref int failNumber, ref string openTimeStr, out bool isUserExist )
        {
            // Reads the stored failure count and unlock time for the active account with this
            // login name.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format("select failNumber,openTime from flow_users where 工号 = '{0}' and 状态 = '正常'", EscapeSql(loginName)));
            // When no active row is found, isUserExist is false and failNumber and openTimeStr
            // keep whatever the caller passed in through ref.
            if (dt == null || dt.Rows.Count == 0)
            {
                isUserExist = false;
            }
            else
            {
                isUserExist = true;
                var failNumberInt = DBTool.ToInt(dt.Rows[0]["failNumber"]);
                // A stored count at or below zero is reported as 0.
                failNumber = failNumberInt > 0 ? failNumberInt : 0;

                // An empty openTime means no lock has been recorded, so the method returns false
                // with the stored count.
                openTimeStr = DBTool.ToDateString(dt.Rows[0]["openTime"]);
                if (!string.IsNullOrWhiteSpace(openTimeStr))
                {
                    DateTime temporaryDateTime = Convert.ToDateTime(openTimeStr);
                    // The lock holds while the unlock time is still in the future; failNumber then
                    // keeps the stored count.
                    if (temporaryDateTime > DateTime.Now)
                    {
                        return true;//异常标记：账号被锁定的，不需要继续验证
                    }
                    else
                    {
                        // Once the unlock time has passed, the count is reset only in the ref
                        // variable; the database keeps the old count until something writes it
                        // again.
                        failNumber = 0;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 用户登录至手机系统
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="devideid"></param>
        /// <param name="serialnumber"></param>
        ///  <param name="deviceInfo"></param>
        /// <returns></returns>
        public ResultData<Entity.UserBean> UserLogin(string userName, string password, string devideid, string serialnumber, string deviceInfo = "" ,String token="")
        {
            var result = new ResultData<Entity.UserBean>();
            
            // Needs a current WCF WebOperationContext; the header is read here only to decide
            // whether the credentials in the parameters should be replaced.
            var authorization = WebOperationContext.Current.IncomingRequest.Headers[System.Net.HttpRequestHeader.Authorization];
            // Without a header that contains "Basic ", the userName and password parameters are
            // used exactly as the caller passed them.
            if (!string.IsNullOrEmpty(authorization) && authorization.Contains("Basic "))
            {
                // DecodeByAuthorization reads the header again by itself and overwrites both
                // parameters through out, even when it fails.
                bool isOK = DecodeByAuthorization(out userName, out password);
                if (!isOK)
                {
                    result.ResultCode = RC_DECODE_FAILD;
                    result.ResultMessage = "用户名密码解析失败";
                    return result;
                }
            }

            // isCustormLogin gives back an object built by reflection, or null. dynamic dispatch
            // finds CustromLogin at run time, so the loaded type must have a matching
            // four-argument method whose result converts to ResultData<Entity.UserBean>.
            dynamic obj = isCustormLogin();
            if (obj != null)
            {
                // A custom login skips LDAP and Login entirely; deviceInfo and token are not
                // passed on.
                return obj.CustromLogin(userName, password, devideid, serialnumber);//自定义登录验证
            }

            var ldap = new Entity.LDAP();
            // When LDAP is enabled, ldap is filled from the JSON stored in the dictionary;
            // otherwise this whole block is skipped and the request goes straight to Login.
            if (NeedLDAPAuthenticate(ref ldap))
            {
                ResultWithoutData resultAuthenticate = Authenticate(userName, password, ldap);
                // On LDAP success the SHA hash of the password the directory just accepted is
                // written to flow_users before Login runs, so the stored hash matches that
                // password.
                if (resultAuthenticate.ResultCode == RC_LOGIN_SUCCESS)//验证成功时修改数据库中的登录密码
                {
                    try
                    {
                        // Unlike the other user queries here, this update has no 状态 filter, so it
                        // also changes rows for accounts that are not '正常'.
                        string sql = "update flow_users set PASSWORD = '" + Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash(password) + "' where 工号 = '" + EscapeSql(userName) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    }
                    catch (Exception ex)
                    {
                        // A failure while storing the hash stops the login with -200 and the
                        // exception message, even though LDAP accepted the user.
                        result.ResultCode = -200;
                        result.ResultMessage = ex.Message;
                        return result;
                    }

                }
                else//若验证失败则根据后台中的配置查看是否需要进行数据库验证
                {
                    // After an LDAP failure the request goes on to Login only if the dictionary
                    // flag allows database checking; otherwise it returns -300 with the LDAP error
                    // appended.
                    if (!VerificationInDataBase())
                    {
                        result.ResultCode = -300;
                        result.ResultMessage = "LADP登录验证失败，" + resultAuthenticate.ResultMessage;
                        return result;
                    }
                }

            }
            // Every path that is not custom ends here: LDAP off, LDAP success, or LDAP failure
            // with the database fallback allowed.
            return Login(userName, password, devideid, serialnumber, deviceInfo ,token);
        }


        /// <summary>
        /// Expects a header of the form "Basic " plus base64 text whose UTF-8 decoding is
        /// "user:encrypted password"; the part after the colon is decrypted with
        /// AESUtill.doDecryptAES.
        /// </summary>
        private bool DecodeByAuthorization(out string userName, out string password)
        {
            // Both outputs are set to null first so that every return path, including the catch,
            // leaves them assigned.
            userName = null;
            password = null;
            try
            {
                string authorization =
                    WebOperationContext.Current.IncomingRequest.Headers[System.Net.HttpRequestHeader.Authorization];

                if (string.IsNullOrEmpty(authorization) || authorization.Length == 0 ||
                    !authorization.Contains("Basic "))
                {
                    return false;
                }
                // The substring begins at the first space and so keeps that space;
                // Convert.FromBase64String skips white space. Base64Decode returns null instead of
                // throwing on bad input.
                string GUID = Base64Decode(authorization.Substring(authorization.IndexOf(" ")));
                if (GUID == null)
                {
                    return false;
                }
                // Splits on every colon but uses only the first two parts, so text after a second
                // colon is dropped. With no colon, values[1] throws and the catch returns false.
                string[] values = GUID.Split(new char[] { ':' });


                userName = values[0];
                password = AESUtill.doDecryptAES(values[1]);
                return true;
            }
            catch (Exception es)
            {
                // userName may already be filled here if the AES decryption was the step that
                // threw.
                CityServer.LogManager.Logger.Append("UserLogin", "MobileBase", 1, "err", userName + "登录失败，错误原因：" + es.Message, "");
                return false;
            }
        }

        /// <summary>
        /// Only fills in the result; the caller still has to return it.
        /// </summary>
        private void LoginFailed(ResultData<Entity.UserBean> result, string message)
        {
            result.ResultCode = RC_LOGIN_FAILED;
            result.ResultMessage = message;
        }


        /// <summary>
        /// Logs in with a phone number and an SMS code alone; the account's password is not
        /// involved.
        /// </summary>
        public ResultData<Entity.UserBean> SmsVerificationCodeLogin(string phoneNumber, string verificationCode, string devideid, string serialnumber, string deviceInfo = "")
        {
            var result = new ResultData<Entity.UserBean>();
            // Blank or white-space arguments are rejected before any database or cache access.
            if (string.IsNullOrWhiteSpace(phoneNumber) || string.IsNullOrWhiteSpace(verificationCode))
            {
                LoginFailed(result, "请求参数不能为空");
                return result;
            }

            string realUserName = "";
            string sqlError = "";
            // ExecuteScalar gives the first column of the first row, so if several active users
            // share a phone number, whichever row the database returns first decides the account.
            object t1 = DatabaseHelper.Instance.ExecuteScalar(string.Format("SELECT 工号 FROM FLOW_USERS WHERE PHONE = '{0}' AND 状态 = '正常'", EscapeSql(phoneNumber)), ref sqlError);
            if (!string.IsNullOrWhiteSpace(sqlError))
            {
                LoginFailed(result, sqlError);
                return result;
            }
            // realUserName is assigned inside the condition; an empty or null login name counts as
            // "not registered".
            if (t1 ==null || string.IsNullOrWhiteSpace(realUserName = DBTool.ToString(t1)))
            {
                LoginFailed(result, "该手机号未注册");
                return result;
            }


            // The same key format is used by UserPwdAndSmsLogin, so one code issued for a phone
            // number is accepted by either flow.
            string cacheKey = "SmsVerificationCode_Login_" + phoneNumber;
            string cacheValue = CityServer.Lawer.Redis.Cache.GetT<string>(cacheKey);
            // A missing or expired cache entry reads as empty and is reported as timed out.
            if (string.IsNullOrWhiteSpace(cacheValue))
            {
                LoginFailed(result, "验证码超时或无效");
                return result;
            }
            // The code must match the cached text exactly, using an ordinal, case-sensitive
            // comparison.
            if (!cacheValue.Equals(verificationCode))
            {
                LoginFailed(result, "验证码错误");
                return result;
            }

            //让Token管理器记录有权限登录的账号
            string allowLoginPassword = Guid.NewGuid().ToString();
            // A fresh GUID is registered for realUserName with TemporaryPasswordManager and then
            // handed to Login as the password, so the user's stored password is not needed on this
            // path.
            TemporaryPasswordManager.TemporaryPassword tempPassword = new TemporaryPasswordManager.TemporaryPassword(realUserName, allowLoginPassword);
            TemporaryPasswordManager.GetInstance().SetTemporaryPassword(realUserName, tempPassword);
            var resultUserLogin = Login(realUserName, allowLoginPassword, devideid, serialnumber, deviceInfo , "");
            // The cached code is removed only when Login returns 200, so after a failure such as a
            // device-binding refusal the same code can be tried again until it expires.
            if (resultUserLogin.ResultCode == RC_LOGIN_SUCCESS)
            {
                CityServer.Lawer.Redis.Cache.Remove(cacheKey);
            }
            return resultUserLogin;
        }


        /// <summary>
        /// Needs both the Basic header credentials and an SMS code sent to the phone stored on the
        /// account; there is no fallback to credentials passed as parameters.
        /// </summary>
        public ResultData<Entity.UserBean> UserPwdAndSmsLogin(string verificationCode, string devideid, string serialnumber, string deviceInfo = "")
        {
            var result = new ResultData<Entity.UserBean>();
            string userName, password;
            if (!DecodeByAuthorization(out userName, out password))
            {
                LoginFailed(result, "登录凭证解析失败");
                return result;
            }
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(verificationCode))
            {
                LoginFailed(result, "请求参数不能为空");
                return result;
            }

            string strError = "";
            // The user row is looked up by the trimmed login name, but Login below receives the
            // untrimmed name.
            DataTable dtUser = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT TOP 1 用户ID, PHONE FROM FLOW_USERS WHERE 工号 = '{0}' AND 状态 = '正常'", EscapeSql(userName.Trim())), ref strError);
            if (!string.IsNullOrWhiteSpace(strError))
            {
                LoginFailed(result, strError);
                return result;
            }
            if (dtUser == null || dtUser.Rows.Count == 0)
            {
                LoginFailed(result, "当前用户不存在");
                return result;
            }

            // The phone comes from the account row, so the code must have been cached for that
            // exact number.
            string phoneNumber = DBTool.ToString(dtUser.Rows[0]["PHONE"]);
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                LoginFailed(result, "获取当前用户的手机号码失败，请确定该用户是否绑定手机！");
                return result;
            }
            string cacheKey = "SmsVerificationCode_Login_" + phoneNumber;
            string cacheValue = CityServer.Lawer.Redis.Cache.GetT<string>(cacheKey);
            if (string.IsNullOrWhiteSpace(cacheValue))
            {
                LoginFailed(result, "验证码超时或无效");
                return result;
            }
            if (!cacheValue.Equals(verificationCode))
            {
                LoginFailed(result, "验证码错误");
                return result;
            }


            // Unlike the SMS-only flow, the decoded real password goes to Login, so both the
            // password and the code are checked.
            var resultUserLogin = Login(userName, password, devideid, serialnumber, deviceInfo , "");
            if (resultUserLogin.ResultCode == RC_LOGIN_SUCCESS)
            {
                CityServer.Lawer.Redis.Cache.Remove(cacheKey);
            }
            return resultUserLogin;
        }


        #region 登陆共用方法
        /// <summary>
        /// The shared core of every login path; any exception in it is turned into -600 by the
        /// outer catch.
        /// </summary>
        private ResultData<Entity.UserBean> Login(string userName, string password, string devideid, string serialnumber, string deviceInfo,String token="")
        {
            var result = new ResultData<Entity.UserBean>();
            try
            {
                var isPatrolControl = false;
                // The active-account check runs only when FLOW_USERS has a 状态 column; a null
                // result table also skips it and lets SecurityREST decide.
                if (CheckTableFieldExist("FLOW_USERS", new string[] { "状态" }))//2018-6-21：用户表新增了状态字段
                {
                    var dtt = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT * FROM FLOW_USERS WHERE 工号 = '{0}' AND 状态 = '正常'", EscapeSql(userName)));
                    if (dtt != null && dtt.Rows.Count == 0)//当前用户名不存在
                    {
                        result.ResultCode = RC_LOGIN_FAILED;
                        result.ResultMessage = "账号不存在或被禁用";
                        return result;
                    }
                }

                // IsSafe "0" and SystemType "手持系统" are fixed for every mobile login; token is
                // whatever UserLogin passed, or empty from the SMS flows.
                var userLogin = new RalveNia.DAL.Common_Model.Security.UserLogin()
                {
                    UserName = userName,
                    Password = password,
                    IsSafe = "0",
                    SystemType = "手持系统",
                    token=token
                };

                // A null answer gives -500, while a negative answer passes the service's own
                // message through with -400.
                var loginResult = new MapgisCity_Security.Code.Common.SecurityREST().UserLogin(userLogin);
                if (loginResult == null)
                {
                    result.ResultCode = -500;
                    result.ResultMessage = "账号密码匹配失败";
                    return result;
                }
                if (!loginResult.success)
                {
                    result.ResultCode = RC_LOGIN_FAILED;
                    result.ResultMessage = loginResult.msg;
                    return result;
                }
                // The token set here may be replaced further down by the token column of
                // FLOW_USERS.
                var user = CreateUserBean(loginResult.userInfo);
                user.Token = loginResult.token;

                // When SecurityREST reports a new login, the background thread is told not to
                // increase LOADCOUNT and the password-policy codes below are checked.
                bool wouldIncreaseLoginCount = true;
                if (loginResult.isNewLogin)
                {
                    wouldIncreaseLoginCount = false;
                    #region 验证密码强度
                    // Only codes "1015", "1012" and "1013" stop the login; any other non-empty
                    // code is ignored and the login goes on.
                    if (!string.IsNullOrWhiteSpace(loginResult.resultCode))
                    {
                        switch (loginResult.resultCode)
                        {
                            // Each of these three branches returns before the role, device and
                            // single-login checks, and before LoginBackThread starts, so no online
                            // bookkeeping happens for them.
                            case "1015":
                                result.DataList.Add(user);
                                result.ResultMessage = loginResult.msg;
                                result.ResultCode = RC_SIMPLE_PSW_MODIFY_REQUIRED;
                                return result;
                            case "1012":
                                result.DataList.Add(user);
                                result.ResultMessage = loginResult.msg;
                                result.ResultCode = RC_FIRST_LOGIN_PSW_MODIFY_REQUIRED;
                                return result;

                            case "1013":
                                result.DataList.Add(user);
                                result.ResultMessage = loginResult.msg;
                                result.ResultCode = RC_PSW_EXPIRED_MODIFY_REQUIRED;
                                return result;
                        }
                    }
                    #endregion
                }

                var userId = user.UserID;
                // DBTool.ToInt turns the service's user ID into an int; zero or less means no
                // usable account.
                if (userId <= 0)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = "当前用户名无效";
                    return result;
                }
                // Single login is on only when the mobile dictionary value IsSingleLogin is
                // exactly "1".
                bool enableSingleLogin = checkSingleLoginConfig();
                if (enableSingleLogin)
                {
                    // Creates CIV_MOBILE_SINGLE_LOGIN if it is missing, so the query below does
                    // not fail on a fresh database.
                    checkSingleLoginTableExist();

                    // Finds an online single-login row for this login name; only the first row is
                    // checked.
                    string checksingleloginsql = "select * from CIV_MOBILE_SINGLE_LOGIN where LoginUserName='{0}'and isOnline=1";
                    DataTable bindSerialNumDataTable = DatabaseHelper.Instance.ExecuteDataTable(string.Format(checksingleloginsql, EscapeSql(userName)));
                    if (bindSerialNumDataTable != null && bindSerialNumDataTable.Rows.Count > 0)
                    {
                        string bindSerialNum = Convert.ToString(bindSerialNumDataTable.Rows[0]["bindSerialNum"]);
                        string UserID = Convert.ToString(bindSerialNumDataTable.Rows[0]["UserID"]);
                        // If another device serial is bound while the user is online, login stops
                        // with -9527 and the bound serial as the message; the same serial passes.
                        if (!bindSerialNum.Equals(serialnumber))
                        {
                            result.ResultCode = -9527;
                            result.ResultMessage = bindSerialNum;
                            return result;
                        }
                    }

                }
                //需要验证设备
                bool wouldCheckDevice = verifyUserDeviceBind(userId, serialnumber, deviceInfo);
                // verifyUserDeviceBind also returns false after any internal exception, which
                // surfaces here as the same "not bound" message.
                if (!wouldCheckDevice)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = "当前用户暂未与该设备绑定，请联系管理员处理";
                    return result;
                }


                string strError = "";
                // userId is an int, so only digits go into this query. Only groups of 类型 2 linked
                // through flow_user_role count as mobile-system roles.
                string s = "select g.名称 from flow_user_role r join flow_groups g on r.机构ID=g.机构ID " +
                           " where r.用户ID=" + userId + " and g.类型=2";
                var dtRoleName = DatabaseHelper.Instance.ExecuteDataTable(s, ref strError);
                // Only a null table is treated as a query error; an empty table is handled by the
                // role count check below.
                if (dtRoleName == null)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = strError;
                    return result;
                }

                List<string> txtExamList = new List<string>();
                foreach (DataRow drow in dtRoleName.Rows)
                {
                    txtExamList.Add(Convert.ToString(drow["名称"]));
                }
                if (txtExamList.Count == 0)
                {
                    result.ResultCode = RC_LOGIN_FAILED;
                    result.ResultMessage = "该用户未关联到有效的<手持系统>角色";
                    return result;
                }

                // Role names are joined with commas, for example two roles A and B give "A,B".
                user.FullRole = string.Join(",", txtExamList);
                user.Department = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(userId);//添加所属部门
                // PatrolPlanID is always sent as 0 from this method.
                user.PatrolPlanID = 0;

                //用户登录信息
                var infoLog = GetLastLoginInfo(userName);
                user.LoginCount = infoLog.loginCount;
                user.LoginTime = infoLog.loginTime;
                user.IsOnline = infoLog.isOnline;

                // Reads the full user row again by ID; a missing token column makes the indexer
                // throw, which the outer catch turns into -600.
                var dtUserState = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT * FROM FLOW_USERS WHERE 用户ID = {0}", userId));
                if (dtUserState != null && dtUserState.Rows.Count > 0)
                {
                    user.Token = DBTool.ToString(dtUserState.Rows[0]["token"]);

                    //查询密码过期时间
                    if (dtUserState.Columns.Contains("lastPwdModifyTime"))
                    {
                        string lastPswModifyTime = DBTool.ToString(dtUserState.Rows[0]["lastPwdModifyTime"]);
                        // The first time an empty lastPwdModifyTime is seen, the current time is
                        // stored and returned, which starts the password-age clock at this login.
                        if (string.IsNullOrWhiteSpace(lastPswModifyTime))
                        {
                            lastPswModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            DatabaseHelper.Instance.ExecuteNonQuery(string.Format("UPDATE FLOW_USERS SET {0} = '{1}' WHERE 用户ID = {2}", "lastPwdModifyTime", lastPswModifyTime, userId));
                        }
                        else
                        {
                            // A stored value is normalized to yyyy-MM-dd HH:mm:ss before it is
                            // returned.
                            lastPswModifyTime = Convert.ToDateTime(lastPswModifyTime).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        user.LastPwdModifyTime = lastPswModifyTime;
                    }
                }


                // Copies everything the background thread needs, because it runs after this method
                // has returned.
                LoginThreadBean threadBean = new LoginThreadBean()
                {
                    userName = userName,
                    userId = userId,
                    serialnumber = serialnumber,
                    LoginCount = user.LoginCount,
                    increaseLoginCount = wouldIncreaseLoginCount,
                    devideid = devideid,
                    enableSingleLogin = enableSingleLogin,
                };


                // A new thread for each login; the response does not wait for the bookkeeping, and
                // failures there are only logged and never reach the caller.
                System.Threading.Thread threadLoginBack = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(LoginBackThread));
                threadLoginBack.Start(threadBean);

                //查询是否有分析区，若有需要则进行查询权限。
                try
                {
                    // Counts the columns of MAP_REGION_PLAN; any count above zero means the table
                    // exists and region permissions are loaded.
                    string qrsql = "select count(*) from syscolumns where id=object_id('MAP_REGION_PLAN')";
                    if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(qrsql)) > 0) isPatrolControl = true;
                    if (isPatrolControl)
                    {
                        user.regions = new List<Entity.RegionPower>();
                        // Because of the LEFT JOIN, an assignment without a matching plan yields
                        // empty fields, which the check below skips.
                        string sql = string.Format(@"SELECT m.* FROM REGION_USER_CONTACT r
                                                                LEFT JOIN MAP_REGION_PLAN m
                                                                    ON r.planID = m.ID
                                                                WHERE r.userID = {0}", user.UserID);
                        DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                        foreach (DataRow dr in dt.Rows)
                        {
                            Entity.RegionPower region = new Entity.RegionPower();
                            // DBNull.ToString gives an empty string, so null columns reach the
                            // empty-string check instead of throwing.
                            region.mapName = dr["mapName"].ToString();
                            region.regionRange = dr["regionRange"].ToString();
                            if (string.IsNullOrEmpty(region.mapName) || string.IsNullOrEmpty(region.regionRange))
                                continue;
                            user.regions.Add(region);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Region loading failures are only logged; the login still succeeds, possibly
                    // with a partly filled region list.
                    CityServer.LogManager.Logger.Append("UserLogin", "MobileBase", 1, "err", userName + "获取地图分区失败：" + ex.Message, "");
                }



                result.ResultCode = RC_LOGIN_SUCCESS;
                result.ResultMessage = "登录成功";
                result.DataList.Add(user);
                // The authorization cookie uses the LoginName returned by SecurityREST, not the
                // name the client sent.
                CityServer.Lawer.AuthorizationOper.AddAuthorizationCookie(user.LoginName);
                return result;
            }
            catch (Exception ex)
            {
                // Any exception earlier in the method, including one from SecurityREST, gives -600
                // and is logged with the user name.
                result.ResultCode = -600;
                result.ResultMessage = "出现异常，可能原因:\n" + ex.Message;
                CityServer.LogManager.Logger.Append("UserLogin", "MobileBase", 1, "err", userName + "登录失败，错误原因：" + ex.Message, "");
                return result;
            }
        } 
        #endregion


        /// <summary>
        /// Copies the fields the mobile client needs from the security service's UserInfo; the user
        /// ID is converted to int with DBTool.ToInt.
        /// </summary>
        private Entity.UserBean CreateUserBean(UserInfo userInfo)
        {
            var user = new Entity.UserBean();
            user.UserID = DBTool.ToInt(userInfo.UserID);
            user.Role = userInfo.Role;
            user.TrueName = userInfo.TrueName;
            user.LoginName = userInfo.LoginName;
            user.Icon = userInfo.userIcoUrl;
            user.TelPhone = userInfo.Phone;
            return user;
        }



        /// <summary>
        /// Values from USERLOGINFO as they were before the current login is recorded.
        /// </summary>
        private class LoginInfo
        {
            public int loginCount;
            public string loginTime;
            public Boolean isOnline;
        }
        private LoginInfo GetLastLoginInfo(string userLoginName)
        {


            LoginInfo info = new LoginInfo();
            // Joins login history to users by login name; only the first matching row is used.
            string sqlSting = string.Format("SELECT LOADCOUNT, LINEDATE, LINE from USERLOGINFO log JOIN FLOW_USERS users ON log.USERID = users.用户ID WHERE users.工号 = '{0}'", EscapeSql(userLoginName.Trim()));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSting);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                info.loginCount = DBTool.ToInt(dr["LOADCOUNT"]);
                info.loginTime = DBTool.ToDateString(dr["LINEDATE"]);
                // LINE is read through DBTool.ToDateString, and only the text "1" counts as
                // online.
                info.isOnline = DBTool.ToDateString(dr["LINE"]) == "1";
            }
            else
            {
                // With no history the user is reported as never logged in: count 0, empty time,
                // offline.
                info.loginCount = 0;
                info.loginTime = "";
                info.isOnline = false;
            }
            return info;
        }


        /// <summary>
        /// Runs on its own thread after a successful Login. Every step sits in one try, so the
        /// first failure stops all the steps after it and is only logged.
        /// </summary>
        private void LoginBackThread(object argu)
        {
            try
            {
                string sql = "";
                string strError = "";
                // The as cast gives null for any other argument type, and the next line then
                // throws into the logging catch.
                LoginThreadBean originalDic = argu as LoginThreadBean;
                int userId = originalDic.userId;
                int loginCount = originalDic.LoginCount;
                // For example a previous LoadCount of 5 is written as 6, unless SecurityREST
                // reported a new login, in which case 5 is written again.
                if (originalDic.increaseLoginCount)
                {
                    loginCount++;
                }
                bool enableSingleLogin = originalDic.enableSingleLogin;
                string devideid = originalDic.devideid;
                string userName = originalDic.userName;
                string serialnumber = originalDic.serialnumber;

                sql = "update USERLOGINFO set LINE = 1, LINEDATE='{0}', LOADCOUNT = '{1}' where USERID = ";
                sql = sql + userId;
                // The placeholders are filled after userId has been appended; DateTime.Now is
                // formatted with the server's current culture.
                sql = string.Format(sql, System.DateTime.Now, loginCount.ToString());
                var effect = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                // When no history row exists, one is inserted with ID0 = max + 1. The updlock and
                // holdlock hints keep a concurrent insert from reading the same maximum, and
                // LOADCOUNT starts at 1.
                if (effect == 0)
                {

                    sql = "insert into USERLOGINFO(ID0,USERID, LINE, LINEDATE, LOADCOUNT) select isnull(max(ID0),0)+1,{0}, {1}, '{2}', '{3}' from USERLOGINFO with (updlock, holdlock) ";
                    sql = string.Format(sql, userId, 1, System.DateTime.Now, 1);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }

                sql = "SELECT COUNT(*) FROM WORKTIMESET";
                // Ensures WORKTIMESET has at least one row, defaulting to the whole day.
                if (Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)) == "0")
                {
                    sql = "INSERT INTO WORKTIMESET(TIMESTART,TIMEEND,REMARK) VALUES('00:00','23:59','默认全天')";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }
                //成功登录，则尝试将自己设置为可用
                DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userId + " AND STATE = 0");

                string dateStr = DateTime.Now.ToString("yyyy-MM-dd");
                // Keeps one PATROLSTATISTICS row per user per day, using the application server's
                // date.
                int exist = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM PATROLSTATISTICS WHERE 用户编号=" + userId + " AND 在线日期='" + dateStr + "'"));
                if (exist == 0)
                {
                    DatabaseHelper.Instance.ExecuteNonQuery("INSERT INTO PATROLSTATISTICS(用户编号,在线日期) VALUES(" + userId + ",'" + dateStr + "')");
                }
                // Sets the previous time to now and clears the previous coordinate on that day's
                // row.
                sql = string.Format("UPDATE PATROLSTATISTICS set 前一时间='{0}',前一坐标='' where 用户编号={1} and 在线日期='{2}'", DateTime.Now.ToString(), userId, dateStr);
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                // 登录时间 is set only while it is still null, so it keeps the first login of the day.
                // The date here comes from the database clock, while dateStr above comes from the
                // application server.
                sql = "UPDATE PATROLSTATISTICS SET 登录时间=GETDATE() WHERE 用户编号= " + userId + " AND 在线日期=CONVERT(DATE,GETDATE()) AND 登录时间 IS NULL";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                sql = "INSERT INTO PATROLMANLOG VALUES(" + userId + ",GETDATE(),'login')";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                // Closes all of today's patrol history rows for this patroller.
                sql = "UPDATE PATROLHISTORY SET ISOVER=1 WHERE PATROLERID=" + userId + " AND CONVERT(DATE,PATROLTIME)=CONVERT(DATE,GETDATE())";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                if (enableSingleLogin)
                {
                    #region 如果是第一次则insert，如果已经存在数据，则update。
                    // Upserts the single-login row by UserID: insert when none exists, otherwise
                    // rebind the serial, mark online and reset offLineType to 0.
                    var checkusersqlstatment = string.Format(@"select count(UserID) from CIV_MOBILE_SINGLE_LOGIN where UserID='{0}'", userId);
                    var checkusersqlstatmentresault = DatabaseHelper.Instance.ExecuteScalar(checkusersqlstatment);
                    var checkusersqlstatmentresault_int = DBTool.ToInt(checkusersqlstatmentresault);
                    if (checkusersqlstatmentresault_int == 0)
                    {
                        sql = @"INSERT INTO CIV_MOBILE_SINGLE_LOGIN (LoginUserName,BindSerialNum,SocketOfflineTime,UserID,LastGetNotificationTime,isOnline) VALUES('{0}','{1}','{2}',{3},'{4}',{5})";
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, EscapeSql(userName), EscapeSql(serialnumber), DateTime.Now.ToString(), userId, DateTime.Now.ToString(), 1), out strError);
                    }
                    else
                    {
                        sql = "update CIV_MOBILE_SINGLE_LOGIN set BindSerialNum='{0}',LastGetNotificationTime='{1}', isOnline=1 ,offLineType = 0 where UserID={2}";
                        sql = string.Format(sql, EscapeSql(serialnumber), DateTime.Now.ToString(), userId);
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);
                    }
                    #endregion
                }

                // Keeps 备注 as "slot0|slot1". A devideid that splits into three parts on '.' (two
                // dots) goes to slot 0 and keeps slot 1; any other value keeps slot 0 and goes to
                // slot 1.
                if (!string.IsNullOrEmpty(devideid))
                {
                    DataTable importuserInfoDataTable = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT * FROM FLOW_USERS WHERE 用户ID = {0}", userId));
                    // Assumes the user row exists; a missing row throws and is logged, skipping
                    // the remark update.
                    string importuserInfo = DBTool.ToString(importuserInfoDataTable.Rows[0]["备注"]);
                    var importuserInfo_split = importuserInfo.Split('|');
                    var isIP = devideid.Split('.').Length == 3;
                    List<string> newimportuserInfoArray = new List<string>();
                    // Example: with 备注 "X|Y", "a.b.c" gives "a.b.c|Y" and "abc" gives "X|abc";
                    // with an empty 备注 they give "a.b.c" and "|abc".
                    if (isIP)
                    {
                        newimportuserInfoArray.Add(devideid);
                        if (importuserInfo_split.Length > 1)
                        {
                            newimportuserInfoArray.Add(importuserInfo_split[1]);
                        }
                    }
                    else
                    {
                        if (importuserInfo_split.Length > 0)
                        {
                            newimportuserInfoArray.Add(importuserInfo_split[0]);
                        }
                        else
                        {
                            newimportuserInfoArray.Add("");
                        }
                        newimportuserInfoArray.Add(devideid);
                    }
                    sql = "UPDATE FLOW_USERS SET 备注='" + EscapeSql(string.Join("|", newimportuserInfoArray)) + "' WHERE 用户ID=" + userId + "";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the LoginBackThread name and are not passed back to any
                // caller.
                CityServer.LogManager.Logger.Append("LoginBackThread", "MobileBase", 1, "err", ex.Message, "");
            }

        }









        /// <summary>
        /// 连续登录失败超过最大次数后账号应锁定一段时间，这段时间内拒绝登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="maxFailNumber"></param>
        /// <param name="lockTime"></param>
        /// <param name="failNumber">失败次数</param>
        private string UpdateFailureCountInfo(string userName, int maxFailNumber, int lockTime, int failNumber)
        {
            // Example with maxFailNumber 5: a failNumber of 3 clears the unlock time and reports 2
            // chances left; a failNumber of 5 or more sets the unlock time to now plus lockTime
            // minutes.
            string openTimeToWrite;
            string returnStr;
            if (failNumber < maxFailNumber)
            {
                openTimeToWrite = null;
                returnStr = string.Format("密码错误，您还有{0}次机会，超过后账号将被禁用！", maxFailNumber - failNumber);
            }
            else
            {
                DateTime openTime = DateTime.Now;
                openTime = openTime.AddMinutes(lockTime);
                openTimeToWrite = openTime.ToString("yyyy-MM-dd HH:mm:ss");
                returnStr = "错误次数超限账号已被暂时禁用，请于'" + openTimeToWrite + "'之后再登录";
            }
            // The new count is written in both cases, so it keeps growing past the maximum until
            // something resets it.
            updateLoginFailureInfo(userName, failNumber, openTimeToWrite);
            return returnStr;
        }

        /// <summary>
        /// 用户在AD域中验证失败时是否进行数据库验证
        /// </summary>
        /// <returns></returns>
        public bool VerificationInDataBase()
        {
            // Reads the "use database when the user is missing from AD" flag under the
            // general-settings root node.
            bool flag = false;
            try
            {
                // Prefers the root node named 通用配置 (orderCol 1); without one it takes the first
                // visible root node by orderid and then nodeid.
                string sql = @"select top 1 nodeid from (
                                                select *,1 as orderCol from SYSDATADICTIONARY where parentid = '-1' and NODENAME = '通用配置'
                                                union all
                                                select *,2 as orderCol from SYSDATADICTIONARY where parentid = '-1' and nodevalue <> '隐藏' and NODENAME <> '通用配置') t
                                            order by orderCol,orderid,nodeid";
                // If no root node is found, ExecuteScalar's null makes ToString throw, and the
                // catch returns false.
                string nodeid_ = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();//获取"通用配置"标准父级节点ID

                sql = "select count(*) from SYSDATADICTIONARY where parentid = '" + nodeid_ + "' and NODENAME = '用户在AD域中不存在时进行数据库验证' and NODEVALUE = '是'";
                object obj = DatabaseHelper.Instance.ExecuteScalar(sql);
                // True only when at least one matching entry has the value '是'.
                if (obj == null || string.IsNullOrEmpty(obj.ToString()) || DBTool.ToInt(obj) <= 0) flag = false;
                else flag = true;
            }
            catch
            {
                return false;
            }

            return flag;
        }
        /// <summary>
        /// 是否需要LDAP验证
        /// </summary>
        /// <returns></returns>
        public bool NeedLDAPAuthenticate(ref Entity.LDAP ldap)
        {
            // Same root-node lookup as VerificationInDataBase; the LDAP settings are stored as
            // JSON in RESERVE1 of the enabled 'LDAP验证' entry.
            bool flag = false;
            try
            {
                string sql = @"select top 1 nodeid from (
                                                select *,1 as orderCol from SYSDATADICTIONARY where parentid = '-1' and NODENAME = '通用配置'
                                                union all
                                                select *,2 as orderCol from SYSDATADICTIONARY where parentid = '-1' and nodevalue <> '隐藏' and NODENAME <> '通用配置') t
                                            order by orderCol,orderid,nodeid";
                string nodeid_ = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();//获取"通用配置"标准父级节点ID

                sql = "select RESERVE1 from SYSDATADICTIONARY where parentid = '" + nodeid_ + "' and NODENAME = 'LDAP验证' and NODEVALUE = '是'";
                object obj = DatabaseHelper.Instance.ExecuteScalar(sql);
                if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                {
                    // When LDAP is off, the caller gets a fresh empty settings object.
                    ldap = new Entity.LDAP();
                    flag = false;
                }
                else
                {
                    ldap = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.LDAP>(obj.ToString());
                    flag = true;
                }
            }
            catch
            {
                // If deserialization throws, ldap keeps the value the caller passed in and the
                // method reports LDAP as not needed.
                return false;
            }

            return flag;
        }
        /// <summary>
        /// LDAP认证
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public ResultWithoutData Authenticate(string userName, string pwd, Entity.LDAP ldap)
        {
            // Binds twice: first with the configured service account to find the user's entry,
            // then as that entry with the supplied password.
            var result = new ResultWithoutData();
            System.DirectoryServices.SearchResult searchResult = null;
            System.DirectoryServices.DirectoryEntry dcEntryMgr = null;
            try
            {
                dcEntryMgr = new System.DirectoryServices.DirectoryEntry("LDAP://" + ldap.ip + (string.IsNullOrEmpty(ldap.port) ? "" : ":" + ldap.port) + "/" + ldap.filters, ldap.userName, ldap.password, System.DirectoryServices.AuthenticationTypes.None);
                // Reading NativeObject forces the bind, so bad host, port or service credentials
                // fail here with -100.
                object obj = dcEntryMgr.NativeObject; //激活系统管理账号以判断IP、端口等是否正确
            }
            catch (Exception ex)
            {
                result.ResultCode = -100;
                result.ResultMessage = "LDAP验证失败，" + ex.Message;
                return result;
            }
            try
            {
                System.DirectoryServices.DirectorySearcher search = new System.DirectoryServices.DirectorySearcher(dcEntryMgr);
                // Builds "(&(attribute=value))"; the user name is escaped by
                // LDAPHelper.EscapeLdapFilter before it goes into the filter.
                search.Filter = string.Format("(&({0}={1}))", ldap.userAttribute, MapgisCity_PatrolRepair_Lordazo.Code.Module.LDAPHelper.EscapeLdapFilter(userName));
                // FindOne returns null when nothing matches; reading Path on null then throws, and
                // the inner catch returns code 102.
                searchResult = search.FindOne();
                string strPath = "";
                int i;
                try
                {
                    strPath = searchResult.Path;
                    i = strPath.LastIndexOf("/");
                    // A path with no slash after position 0 is treated as "user not found", code
                    // -101.
                    if (i <= 0)
                    {
                        result.ResultCode = -101;
                        result.ResultMessage = "用户不存在";
                        return result;
                    }

                }
                catch (Exception ex)
                {
                    result.ResultCode = 102;
                    result.ResultMessage = "验证失败:" + ex.Message;
                    return result;
                }
                strPath = strPath.Substring(i + 1, (strPath.Length - (i + 1)));
                dcEntryMgr = new System.DirectoryServices.DirectoryEntry(searchResult.Path, strPath, pwd, System.DirectoryServices.AuthenticationTypes.None);
                // A wrong password or any other bind failure is caught below and returned as -103
                // with the directory's message.
                var nativeObject = dcEntryMgr.NativeObject;//激活指定账号以验证账号信息是否正确
            }
            catch (Exception ex)
            {
                result.ResultCode = -103;
                result.ResultMessage = ex.Message;
                return result;
            }
            result.Success();
            return result;
        }
        private bool verifyUserDeviceBind(int userId, string deviceSerialNumber, string deviceInfo)
        {
            try
            {
                // Binding is enforced only when the mobile setting UserDeviceBind is "1" or "2";
                // any other value accepts every device. Only "1" lets unknown devices be
                // registered automatically.
                string v = GetMobileDictValueByName("UserDeviceBind");
                if (!"1".Equals(v) && !"2".Equals(v))
                {
                    return true;
                }
                var isAutoBind = "1".Equals(v);

                // The user list is stored comma-separated; wrapping both sides in commas makes
                // 用户ID "3,17" match user 17 but not user 7. Disabled devices are excluded.
                string sqlSting = string.Format(@"SELECT 序列号 FROM CIV_运维_移动设备 WHERE (禁用设备 = 0 OR 禁用设备 IS NULL) AND CHARINDEX(',{0},', ','+ 用户ID +',') > 0", userId);
                DataTable binds = DatabaseHelper.Instance.ExecuteDataTable(sqlSting);
                // When the user already has an enabled device, the request serial must be one of
                // them, and no automatic binding happens.
                if (binds != null && binds.Rows.Count > 0)
                {
                    foreach (DataRow bind in binds.Rows)
                    {
                        if (deviceSerialNumber.Equals(DBTool.ToString(bind["序列号"])))
                        {
                            return true;
                        }
                    }
                    return false;
                }

                // Reached only when the user has no enabled device; the serial is then looked up
                // whether or not it is disabled.
                string sql = string.Format("select top 1 * from CIV_运维_移动设备 where 序列号 = '{0}'", EscapeSql(deviceSerialNumber));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // An unregistered serial is added only in auto-bind mode; in mode "2" it falls
                // through to false.
                if (dt == null || dt.Rows.Count == 0)//还没登记,自动绑定
                {
                    if (isAutoBind)
                    {
                        string manufacturer = "";
                        string model = "";
                        string telNumber = "";
                        // deviceInfo looks like "key/value|key/value". Any missing key, duplicate
                        // key or part without a slash throws, and then manufacturer, model and
                        // phone number all stay empty, because they are assigned only after every
                        // lookup succeeds.
                        if (!string.IsNullOrWhiteSpace(deviceInfo))
                        {
                            try
                            {
                                var deviceInfoArray = deviceInfo.Split('|');
                                Dictionary<string, string> deviceInfoDic = new Dictionary<string, string>();
                                foreach (var info in deviceInfoArray)
                                {
                                    var keyValue = info.Split('/');
                                    deviceInfoDic.Add(keyValue[0], keyValue[1]);
                                }
                                var brand = deviceInfoDic["manufacturer"];
                                var mBrand = deviceInfoDic["brand"];
                                var mModel = deviceInfoDic["model"];
                                var imei = deviceInfoDic["imei"];
                                var phoneNo = deviceInfoDic["phoneNo"];

                                // Identical manufacturer and brand are written once, for example
                                // "X"; different ones are joined, for example "X-Y".
                                manufacturer = brand.Equals(mBrand) ? brand : brand + "-" + mBrand;
                                model = mModel;
                                telNumber = phoneNo;
                            }
                            catch (Exception)
                            {
                                //ignore
                            }
                        }

                        // The new device belongs to this user alone and starts enabled.
                        sql =
                            string.Format(
                                @"insert into CIV_运维_移动设备(用户ID, 序列号, 号码, 品牌, 型号, 创建时间, 修改时间, 禁用设备)
                                values('{0}', '{1}', '{2}', '{3}', '{4}', getdate(), getdate(), 0)", userId, EscapeSql(deviceSerialNumber), EscapeSql(telNumber), EscapeSql(manufacturer), EscapeSql(model));

                        int res = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        // Succeeds only if the insert actually added a row.
                        if (res > 0)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    DataRow deviceRecord = dt.Rows[0];
                    // A disabled device is refused even if this user is on its list.
                    if (DBTool.ToInt(deviceRecord["禁用设备"]) == 1)//已被禁用
                    {
                        return false;
                    }

                    string userIds = DBTool.ToString(deviceRecord["用户ID"]);
                    if (!string.IsNullOrEmpty(userIds))
                    {
                        // Same comma wrapping as above: a list "4,9" becomes ",4,9,", which
                        // accepts user 9 and rejects user 94.
                        userIds = "," + userIds + ",";
                        if (userIds.Contains("," + userId + ","))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
            // Also reached after any exception, so errors count as "not bound".
            return false;
        }

        /// <summary>
        /// Loads a custom login handler named by the DLL and ClASS entries under the '手持自定义登录'
        /// dictionary node.
        /// </summary>
        public object isCustormLogin()
        {
            try
            {
                string sql = @"select [NODEVALUE] from [SYSDATADICTIONARY] where [PARENTID]=(select top(1) [NODEID] from [SYSDATADICTIONARY] where  [NODENAME]='手持自定义登录') and ([NODENAME]='DLL' or [NODENAME]='ClASS')";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Needs exactly two rows. The query has no ORDER BY, so taking the first row as
                // the assembly name and the second as the type name depends on the order the
                // database returns them.
                if (dt != null && dt.Rows.Count == 2)
                {
                    string dll = Convert.ToString(dt.Rows[0][0]);
                    string obj = Convert.ToString(dt.Rows[1][0]);
                    if (!string.IsNullOrEmpty(dll) && !string.IsNullOrEmpty(obj))
                    {
                        // Assembly.CreateInstance returns null for an unknown type name, and
                        // UserLogin then goes on with the normal flow.
                        return System.Reflection.Assembly.Load(dll).CreateInstance(obj);
                    }
                }
            }
            catch
            {

            }



            // Any failure, including a load error, also means no custom login.
            return null;
        }

        /// <summary>
        /// 向服务器发送注销请求
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public ResultWithoutData UserLogOut(int UserID, string deviceid)
        {
            // Reports 0 for success and 1 for failure, unlike the 200-based codes of the login
            // methods.
            var result = new ResultWithoutData();
            string strError = "";
            try
            {
                // Clears the runtime session first; the database updates below run even if the
                // member runtime had no session.
                MelveTec.Security.MemberRuntime.UserLogOut(UserID, "");
                MelveTec.Security.MemberRuntime.SetUserOffLine(UserID);

                string sql = "UPDATE PATROLMAN SET STATE = 0 WHERE USERID = " + UserID + " AND STATE = 1";
                // Each statement overwrites strError and none is checked, so only an exception
                // changes the result code.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                // Without a device ID every history row of the user goes offline; with one, only
                // the row whose ATT3 matches.
                sql = "UPDATE USERLOGINFO SET LINE = 0,ATT2='0' WHERE USERID = " + UserID + (string.IsNullOrEmpty(deviceid) ? "" : " and ATT3='" + EscapeSql(deviceid) + "'");
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                // Clears today's previous time and coordinate, then stamps the logout time, both
                // on the database server's date.
                sql = "UPDATE PATROLSTATISTICS SET 前一时间='',前一坐标= '' WHERE 用户编号= " + UserID + " AND 在线日期=CONVERT(DATE,GETDATE())";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                sql = "UPDATE PATROLSTATISTICS SET 登出时间=GETDATE() WHERE 用户编号= " + UserID + " AND 在线日期=CONVERT(DATE,GETDATE())";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                sql = "INSERT INTO PATROLMANLOG VALUES(" + UserID + ",GETDATE(),'logout')";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                sql = "UPDATE PATROLHISTORY SET ISOVER=1 WHERE PATROLERID=" + UserID + " AND CONVERT(DATE,PATROLTIME)=CONVERT(DATE,GETDATE())";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

                // offLineType 1 marks an explicit logout, compared with 0 written at login and 2
                // written by CheckLoginState.
                if (checkSingleLoginConfig())
                {
                    // 将单点登录表的用户设置为掉线
                    sql = "update CIV_MOBILE_SINGLE_LOGIN set isOnline=0 ,offLineType=1 where UserID=" + UserID;
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);
                }

                result.ResultCode = 0;
                result.ResultMessage = "";
            }
            catch (Exception ex)
            {
                result.ResultCode = 1;
                result.ResultMessage = "出现异常，可能原因:\n" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Repeats LoginBackThread's online bookkeeping synchronously, but lets SQL add one to
        /// LOADCOUNT and skips the single-login and device-remark updates. There is no try, so
        /// exceptions reach the caller even though Success is already set.
        /// </summary>
        public ResultWithoutData SetUserOnline(int userId)
        {   
            var result = new ResultWithoutData();
            result.Success();
            string sql = "";
            string strError = "";
            sql = "update USERLOGINFO set LINE = 1, LINEDATE='{0}', LOADCOUNT =LOADCOUNT+1 where USERID = ";
            sql = sql + userId;
            // Only {0} is present, so just the timestamp is filled in.
            sql = string.Format(sql, System.DateTime.Now);
            var effect = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if (effect == 0)
            {
                // Same insert as in LoginBackThread: a new row starts with LOADCOUNT 1 and ID0 =
                // max + 1.
                sql = "insert into USERLOGINFO(ID0,USERID, LINE, LINEDATE, LOADCOUNT) select isnull(max(ID0),0)+1,{0}, {1}, '{2}', '{3}' from USERLOGINFO with (updlock, holdlock) ";
                sql = string.Format(sql, userId, 1, System.DateTime.Now, 1);
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }

            sql = "SELECT COUNT(*) FROM WORKTIMESET";
            if (Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)) == "0")
            {
                sql = "INSERT INTO WORKTIMESET(TIMESTART,TIMEEND,REMARK) VALUES('00:00','23:59','默认全天')";
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            //成功登录，则尝试将自己设置为可用
            DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userId + " AND STATE = 0");

            string dateStr = DateTime.Now.ToString("yyyy-MM-dd");
            // Same once-per-day PATROLSTATISTICS row as in LoginBackThread, keyed by the
            // application server's date.
            int exist = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM PATROLSTATISTICS WHERE 用户编号=" + userId + " AND 在线日期='" + dateStr + "'"));
            if (exist == 0)
            {
                DatabaseHelper.Instance.ExecuteNonQuery("INSERT INTO PATROLSTATISTICS(用户编号,在线日期) VALUES(" + userId + ",'" + dateStr + "')");
            }
            sql = string.Format("UPDATE PATROLSTATISTICS set 前一时间='{0}',前一坐标='' where 用户编号={1} and 在线日期='{2}'", DateTime.Now.ToString(), userId, dateStr);
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

            sql = "UPDATE PATROLSTATISTICS SET 登录时间=GETDATE() WHERE 用户编号= " + userId + " AND 在线日期=CONVERT(DATE,GETDATE()) AND 登录时间 IS NULL";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

            sql = "INSERT INTO PATROLMANLOG VALUES(" + userId + ",GETDATE(),'login')";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);

            sql = "UPDATE PATROLHISTORY SET ISOVER=1 WHERE PATROLERID=" + userId + " AND CONVERT(DATE,PATROLTIME)=CONVERT(DATE,GETDATE())";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);


            return result;
        }
        /// <summary>
        /// 确认登录的计划ID
        /// </summary>
        /// <param name="dt"></param>
        private void checkPatrolPlanId(DataTable dt)
        {
            try
            {
                DataRow[] rows = dt.Select("key='PatrolPlanID'");
                DataRow row = null;
                string value = "巡检计划";

                if (rows.Length > 0)
                {
                    //存在
                    row = rows[0];
                    value = Convert.ToString(row["value"]);

                    long pid = 0;
                    // A value that already parses as a long is left unchanged.
                    if (long.TryParse(value, out pid))
                        return;//已经是值了，无需处理
                }
                else
                {
                    //需要插入新行
                    row = dt.NewRow();
                    row["key"] = "PatrolPlanID";
                    // The new row is added before the lookup, so if the lookup fails it stays in
                    // the table without a value.
                    dt.Rows.Add(row);
                }

                // If no flow has that name, the [0] index throws and the catch leaves the value as
                // it was.
                row["value"] = MelveTec.EgovInterface.FlowManage.GetFlowNameIDCollection().Table.Select("流程名称='" + value + "'")[0]["流程ID"];
            }
            catch
            {
                //ignore
            }
        }


        /// <summary>
        /// Opens and closes the default connection once; 200 means the database was reachable and
        /// -200 is logged with the exception message.
        /// </summary>
        public static ResultWithoutData TestDB()
        {
            var result = new ResultWithoutData();

            System.Data.IDbConnection conUserDataBase = DatabaseHelper.Instance.DefaultConnection;
            try
            {
                conUserDataBase.Open();
                conUserDataBase.Close();
                conUserDataBase.Dispose();
                result.ResultCode = 200;
                result.ResultMessage = "网络和数据库连接测试通过";
            }
            catch (Exception ex)
            {
                conUserDataBase.Close();
                conUserDataBase.Dispose();
                result.ResultCode = -200;
                result.ResultMessage = "网络测试通过,打开数据库连接失败";
                CityServer.LogManager.Logger.Append("TestDB", "MobileBase", 1, "err", ex.Message, "");
            }
            return result;
        }

        /// <summary>
        /// 获取服务器系统时间，若是数据库获取的时间则判断时间差别是否在5分钟以上
        /// </summary>
        /// <returns></returns>
        static public ResultData<string> SystemCurrentTime()
        {
            var result = new ResultData<string>();
            try
            {

                DateTime time1 = DateTime.Now;
                string sqlSystemTime = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT GETDATE()"));
                DateTime time2 = DateTime.Now;
                if (!string.IsNullOrEmpty(sqlSystemTime))
                {
                    // time2 is reused as the parse target. An empty or unparsable database time
                    // skips the comparison and still reports success.
                    if (DateTime.TryParse(sqlSystemTime, out time2))
                    {
                        // Example: 10:00 on the server against 10:07 in the database gives 7
                        // minutes, which is more than 5, so an error is returned.
                        if (Math.Abs((time1 - time2).TotalMinutes) > 5)
                            throw new Exception("服务器时间与数据库时间不一致");
                    }
                } result.ResultCode = 200;
                result.ResultMessage = "获取服务时间成功";

                result.DataList.Add(time1.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            catch (Exception ex) { result.ResultCode = -200; result.ResultMessage = ex.Message; }

            return result;
        }

        /// <summary>
        /// 上次用户头像并更新用户
        /// </summary>
        /// <param name="ub"></param>
        /// <returns></returns>
        static public ResultWithoutData UploadUserIcoAndUpdate(Entity.UserBean ub)
        {
            // Assumes success and downgrades to -400 only when the update reports an error text;
            // an update that matches no user still reports success.
            var result = new ResultWithoutData();
            result.ResultCode = 200;
            result.ResultMessage = "更新用户头像成功！";
            string strError = "";
            string sql = string.Format("update [FLOW_USERS] set [USERIMGE]='{0}'  where [用户ID]={1}", EscapeSql(ub.Icon), ub.UserID);
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out strError);
            if (!string.IsNullOrEmpty(strError))
            {
                result.ResultCode = RC_LOGIN_FAILED;
                result.ResultMessage = strError;

            }
            return result;
        }

        /// <summary>
        /// Follows PATROLMAN.PHONE_ID to PATROL_PHONE.PHONE_NUMBER and returns -404 when either
        /// step finds no row.
        /// </summary>
        static public ResultData<string> GetPhoneNum(int UserID)
        {
            var result = new ResultData<string>();
            string sql = "select PHONE_ID from PATROLMAN where USERID = " + UserID;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "未查询到关联手机phone_id";
                return result;
            }

            // int.Parse throws on a null or non-numeric PHONE_ID, and there is no catch, so the
            // exception reaches the caller.
            sql = "select PHONE_NUMBER from PATROL_PHONE where PHONE_ID = " + int.Parse(dt.Rows[0][0].ToString());
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "未查询到关联手机phone_number";
                return result;
            }

            result.ResultCode = 200;
            result.ResultMessage = "查询成功";
            result.DataList.Add(dt.Rows[0][0].ToString());
            return result;

        }
        static public ResultData<string> GetDepartID(string DepartCode)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                string err = "", sqlTxt = "select top(1) [机构ID] from [FLOW_GROUPS] where [编码]='{0}'";
                // A non-null table with no rows makes Rows[0] throw, which the catch turns into an
                // exception result.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sqlTxt, EscapeSql(DepartCode)), ref err);
                if (dt != null)
                {
                    result.Success();
                    // Adding "" turns a DBNull ID into an empty string.
                    result.DataList.Add(dt.Rows[0][0] + "");
                }
                else
                    result.Exception(new Exception(err));
            }
            catch (Exception e)
            {
                result.Exception(e);
            }

            return result;
        }


        //查询该用户是否在线
        static public ResultData<string> IsOnline(int UserID, string deviceid)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // ATT2 for the user on the given device; a null ATT2 is reported as "0", and no
                // row at all ends in the exception path.
                string err = "", sqlTxt = "select top(1) ATT2  from [USERLOGINFO] where [USERID]=" + UserID + " and [ATT3]='" + EscapeSql(deviceid) + "'";//返回在线（1）禁止（0）
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTxt, ref err);
                if (dt != null)
                {
                    result.Success();
                    result.DataList.Add(dt.Rows[0][0] == DBNull.Value ? "0" : Convert.ToString(dt.Rows[0][0]));
                }
                else
                    result.Exception(new Exception(err));
            }
            catch (Exception e)
            {
                result.Exception(e);
            }

            return result;
        }

        public static ResultWithoutData ChangePwd(string userLoginName, string originalPwd, string newPwd)
        {
            // No 状态 filter here, so a disabled account can still change its password.
            string sql = string.Format(@"SELECT 用户ID FROM FLOW_USERS WHERE 工号 = '{0}'", EscapeSql(userLoginName));
            var uid = DatabaseHelper.Instance.ExecuteScalar(sql);
            int userID = 0;
            if (uid == null || (userID = DBTool.ToInt(uid.ToString())) <= 0)//当前用户名不存在
            {
                ResultData<Entity.MobileMenu> result = new ResultData<Entity.MobileMenu>();
                result.ResultCode = -401;
                result.ResultMessage = "未查询到该用户";
                return result;
            }
            //原密码须与库中密码（SHA）一致
            if (DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = " + userID)) != ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(originalPwd))
            {
                return new ResultWithoutData { ResultCode = RC_LOGIN_FAILED, ResultMessage = "原密码不正确" };
            }
            // Passes the raw new password on; the complexity check and hashing happen in the
            // overload below.
            return ChangePwd(userID, newPwd);
        }




        static public ResultWithoutData ChangePwd(int userID, string pwd)
        {
            var result = new ResultWithoutData();
            try
            {
                string message = "";
                // Complexity is enforced only when TokenManager requires it; the rejection text
                // comes from IsComplexPassword.
                if (TokenManager.NeedComplexPassword() && !TokenManager.IsComplexPassword(pwd, out message))
                {
                    result.ResultCode = RC_LOGIN_FAILED;
                    result.ResultMessage = message;
                    return result;
                }

                string newPwd = ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(pwd);
                string sqlEditPwd;
                //修改时间信息
                if (ExistPswModifyTimeField())
                    sqlEditPwd = "UPDATE FLOW_USERS SET PASSWORD='" + newPwd + "', lastPwdModifyTime = getdate() WHERE 用户ID=" + userID + "";
                else
                    sqlEditPwd = "UPDATE FLOW_USERS SET PASSWORD='" + newPwd + "' WHERE 用户ID=" + userID + "";
                string strError = "";
                int count = DatabaseHelper.Instance.ExecuteNonQuery(sqlEditPwd, out strError);
                // An error text or zero changed rows are both turned into exceptions and reported
                // as -400 with the message.
                if (!string.IsNullOrEmpty(strError)) throw new Exception(strError);
                if (count <= 0) throw new Exception("修改密码失败");
                result.ResultCode = RC_LOGIN_SUCCESS;
                result.ResultMessage = "修改密码成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = RC_LOGIN_FAILED;
                result.ResultMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 是否有修改密码的字段
        /// </summary>
        /// <returns></returns>
        static private bool ExistPswModifyTimeField()
        {
            // True only when flow_users has the lastPwdModifyTime column.
            return CheckTableFieldExist("flow_users", new string[] { "lastPwdModifyTime" });
        }


        /// <summary>
        /// 验证单点登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        static public ResultWithoutData CheckSingleLogin(string username, string password, string serialnumber)
        {
            // Ignores its arguments and returns -400 with the fixed message "服务测试".
            var result = new ResultWithoutData();
            result.ResultCode = RC_LOGIN_FAILED;
            result.ResultMessage = "服务测试";
            return result;
        }


        private void checkSingleLoginTableExist()
        {
            string sqlUpdate = "";
            string redundanceInfo = "";
            // Creates the single-login table with an identity id and isOnline and offLineType
            // defaulting to 0; errors from the create go into redundanceInfo and are not checked.
            if (!DatabaseHelper.Instance.ExistTable("CIV_MOBILE_SINGLE_LOGIN", ref redundanceInfo))
            {
                sqlUpdate = @"create table CIV_MOBILE_SINGLE_LOGIN
                    (
                        LoginUserName     varchar(256),
                        BindSerialNum     varchar(256),
                        SocketOfflineTime datetime,
                        UserID            int,
                        id                int identity,
                        LastGetNotificationTime datetime,
                        isOnline          int  DEFAULT 0,
                        offLineType          int  DEFAULT 0,
                    )";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate, out redundanceInfo);
            }
        }

        private bool checkSingleLoginConfig()
        {
            // Only the exact string "1" enables single login; a missing setting disables it.
            string v = GetMobileDictValueByName("IsSingleLogin");
            return "1".Equals(v);
        }

        private bool IsOnline(string userID)
        {
            // Convert.ToString gives an empty string for a null result, so a user without a
            // PATROLMAN row is reported offline.
            object o = DatabaseHelper.Instance.ExecuteScalar(string.Format("SELECT STATE FROM PATROLMAN WHERE USERID = {0}", userID));
            string s = Convert.ToString(o).Trim();
            return "1".Equals(s);
        }

        private static string GetMobileDictValueByName(string dictName)
        {
            // Setting values come from MobileDictCacheManeger rather than a direct database read.
            return VelmeTec.Module.MobileDictCacheManeger.INSTANCE.GetMobileDictValueByName(dictName);
        }




        /// <summary>
        /// 是否启动登录失败锁定功能
        /// </summary>
        private static bool IsLockWhenLoginFailedMultiTimesEnable()
        {
            // Failure locking counts as enabled only when flow_users has both failNumber and
            // openTime.
            return CheckTableFieldExist("flow_users", new string[] { "failNumber", "openTime" });
        }

        /// <summary>
        /// The names and table go into the SQL unescaped; every caller in this file passes string
        /// literals.
        /// </summary>
        private static bool CheckTableFieldExist(string tableName, string[] fieldNames)
        {
            string whereString = "";
            for (int i = 0; i < fieldNames.Length; i++)
            {
                if (i > 0)
                {
                    whereString += " OR ";
                }
                whereString += string.Format("name = '{0}'", fieldNames[i]);
            }
            string sql = string.Format(@"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'{0}') and ({1})", tableName, whereString);
            object res = DatabaseHelper.Instance.ExecuteScalar(sql);
            // Counts matching columns across the OR conditions; for example
            // {"failNumber","openTime"} with both present gives 2, which is at least 2, so the
            // result is true.
            return res != null && DBTool.ToInt(res) >= fieldNames.Length;
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes, so O'Neil becomes O''Neil; null stays null, and string.Format
            // then writes it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 检查各个用户的是否超出一定时间没及时更新数据。如果超出了阈值时间则认定为掉线。
        /// </summary>
        /// <param name="onlineStateInterval"></param>
        public void CheckLoginState(int onlineStateInterval)
        {
            // Zero means the threshold is derived from newContentDetectInterval: seconds times 2
            // plus 60. An unparsable value leaves 0, giving 60.
            if (onlineStateInterval == 0)
            {
                int.TryParse(GetMobileDictValueByName("newContentDetectInterval"), out onlineStateInterval);
                //需要融合前端间隔设置和服务器判段规则 目前是前端间隔（秒为单位） 再乘X。
                onlineStateInterval = onlineStateInterval * 2 + 60;//由于手持前端有60秒延迟机制 所以扩大服务器判断需求 2个
            }
            // Example: 90 seconds gives 240, which is raised to 360; 200 seconds gives 460, which
            // is kept.
            if (onlineStateInterval < 360)//阈值太低时正常的延迟也会被判定为掉线，最低按360秒处理
            {
                onlineStateInterval = 360;
            }
            //从数据库中查找超过一定时间没更新的。
            //将其isOnline修改为0。
            string updateString = @"update  CIV_MOBILE_SINGLE_LOGIN set isOnline = 0 ,offLineType=2 where isOnline = 1 and datediff(SS,LastGetNotificationTime,GetDate()) > " + onlineStateInterval + "";
            DatabaseHelper.Instance.ExecuteDataTable(updateString);
        }



        /// <summary>
        /// Decodes base64 text as UTF-8 and returns null instead of throwing when the input is not
        /// valid base64.
        /// </summary>
        public static string Base64Decode(string result)
        {
            string _result = string.Empty;
            try
            {
                byte[] outputb = Convert.FromBase64String(result);
                _result = Encoding.UTF8.GetString(outputb);
            }
            catch (Exception ex)
            {
                string ss = ex.Message;
                _result = null;
            }
            return _result;
        }
    }
}
