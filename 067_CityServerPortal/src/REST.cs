/*
 * Runs the portal's REST endpoints: it registers users, links WeChat identities to accounts, joins
 * users to enterprises and forwards work-order and join-request notices to WeChat. Most changes go
 * to the local database through string-built SQL on DataBaseHelper. When a change must also reach
 * an enterprise's own site, the code reads that site's 服务器地址 and 服务器端口号 and calls the same
 * Portal.svc there over HTTP GET through GetUrlResponse. So this one class both sends requests as
 * the main site and receives them as a child (UpdateUserWXId, UpdateSonUserBaseInfo,
 * AddUser_Single, AddUserSimple). WeChat login runs in two steps: SimulateWxScanCode stores the
 * scanned user as JSON in CIV_TEMP_DIC under a state key, and later polls read it back through
 * SimulateWxScanCodeAfterLogin or GetWXUserBaseInfo. WXDoingPush diffs today's doing-box case IDs
 * against the static preID0List kept from the previous call and sends a template message for each
 * new case.
 */
using System;
using System.Json;
using System.IO;
using System.Net;
using System.Text;
using CityServer.Lawer;
using CityServer.Lawer.Redis;
using QCloudAPI_SDK;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Data;
using System.Collections.Generic;
using CityServer.OMS;
using CityWorkFlow.Module;
using System.Linq;
using System.Collections;
using VelroMex;
using TelnoDex;
using CityServer.Portal.Model;
using Robot;
using System.Configuration;
using CityServer.Portal;
using QCloudAPI_SDK.Module;
// The WeChat account of the QCloud helper (316's VelroMex holds a WeChat Work user of the same name).
using WXUserInfo = QCloudAPI_SDK.Module.WXUserInfo;
// The Lawer's record parameters and hash (Robot and the OMS hold others of the same names).
using DbPara = CityServer.Lawer.DbPara;
using EncryptHelper = CityServer.Lawer.EncryptHelper;
using CityServer.LogManager;

namespace CityServer.Portal
{
    // The OMS's helpers (the namespace CityServer.Utility, which other parts import, would hide them).
    using Utility = CityServer.OMS.Utility;
    /// <summary>
    /// portal为本平台提供服务，主要接口为企业站点管理接口（创建，解散，升级）
    /// 本接口聚合其他xx接口供门户功能调用
    /// 注意：本接口存在于所有站点，需要控制只有平台对应站点的访问
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Writes the current local time as text into Cache under the key wuhantime and reads it
        /// straight back, so the reply shows what Cache.GetT yields for a value that was just
        /// inserted.
        /// </summary>
        public string MyTest()
        {
            Cache.InsertT<string>("wuhantime", DateTime.Now.ToString());
            return Cache.GetT<string>("wuhantime");
        }
        /// <summary>
        /// Hands the site code to SiteManager.InitChildSite and returns its result as it comes
        /// back; no check on the code is made here.
        /// </summary>
        public ResultWithoutData InitChildSite(string siteCode)
        {
            return SiteManager.InitChildSite(siteCode);
        }

        /// <summary>
        /// Passes the phone number to QCloudHelper.SendVerificationCode and returns the SMS result
        /// unchanged; any format check on the number happens there.
        /// </summary>
        public SmsSingleSenderResult SendVerificationCode(string phoneNumber)
        {
            return QCloudHelper.SendVerificationCode(phoneNumber);
        }

        /// <summary>
        /// 交给登陆方法统一生成token
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GenerateToken(int userID)
        {
            string errMsg = "";
            // Reads 工号, token and tokenexpiration for the user and passes them to
            // TokenManager.GetToken, with an empty second argument, returning only the token field
            // of its result. Rows[0] throws IndexOutOfRangeException when no FLOW_USERS row has
            // this 用户ID. This method is reached from AddUserV2, AddUser, SimulateWxScanCode,
            // SimulateWxScanCodeAfterLogin and CheckWxService, each with an ID it has just read or
            // created.
            var user = DataBaseHelper.ExecuteDataTable("select 工号,token,tokenexpiration from flow_users where 用户ID = " + userID, out errMsg).Rows[0];
            string loginName = DBTool.ToString(user["工号"]);
            string token = DBTool.ToString(user["token"]);
            string tokenExpiration = DBTool.ToString(user["tokenexpiration"]);
            return TokenManager.GetToken(loginName, "", token, tokenExpiration).token;
        }

        /// <summary>
        /// Returns the code query value unchanged and ignores state, so whatever code is passed to
        /// this endpoint can be read back in the reply.
        /// </summary>
        public string ShowWxCode(string code,string state)
        {
            return code;
        }
       
        /// <summary>
        /// 获取主站服务器地址
        /// </summary>
        /// <returns></returns>
        public string GetMainserver()
        {
            string mainserver = "";
            // Builds the path ConfigCenter\SolutionName\ConnectionString.xml and scans only the
            // root's direct children. The first element whose local name is mainserver wins and
            // the loop stops. A file without such an element yields an empty string.
            // XDocument.Load throws when the file cannot be read, and nothing here catches that.
            XDocument xDoc = XDocument.Load(AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\" + "ConnectionString.xml");
            var rootitem = xDoc.Root;
            foreach (XElement item in rootitem.Elements())
            {
                if ("mainserver" == item.Name.LocalName)
                {
                    mainserver = item.Value;
                    break;
                }
            }
            return mainserver;
        }
        /// <summary>
        /// 发送url请求得到返回结果
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <returns>返回结果</returns>
        public string GetUrlResponse(string url)
        {
            // Starts empty, so a reply whose status is not 200 comes back as an empty string.
            // Callers such as SyncUserWXId2SonSite, UpdateUserBaseInfo and AddUserV2 test for
            // exactly that value.
            string et = "";
            HttpWebRequest httpWQ = (HttpWebRequest)WebRequest.Create(url);
            // Sends a fixed browser-style User-Agent with a plain GET. The URL, query values
            // included, is used exactly as the caller put it together.
            httpWQ.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";
            httpWQ.Method = "GET";
            // GetResponse throws a WebException for error statuses such as 404 or 500, so those
            // never reach the status test below; the exception goes to the caller.
            HttpWebResponse httpWR = (HttpWebResponse)httpWQ.GetResponse();//响应结果  
            if (httpWR.StatusCode == HttpStatusCode.OK)
            {
                using (StreamReader mystreamreder = new StreamReader(httpWR.GetResponseStream()))
                {
                    et = mystreamreder.ReadToEnd();
                }
            }
            return et;
        }
        //checkWXRequest
        public Stream CheckWXRequest( string signature, string timestamp,
                                     string nonce, string echostr,
                                     string ToUserName, string FromUserName, string CreateTime,
                                     string MsgType, string Event)
        {
            // Answers WeChat's server URL check by sending echostr back as the body. signature,
            // timestamp and nonce go to the log, and the follow or unfollow event fields are
            // logged in a second entry.
            try
            {
                Logger.Append(DateTime.Now, "CheckWXRequest", "CityServer.Portal", 1, "响应微信验证", signature + "---" + timestamp+"---"+nonce+"---"+ echostr, DBTool.GetClientIP());
                Logger.Append(DateTime.Now, "CheckWXRequest", "CityServer.Portal", 1, "关注-取消事件", ToUserName + "---" + FromUserName + "---" + CreateTime + "---" + MsgType + "---" + Event, DBTool.GetClientIP());

                // The bytes depend on Encoding.Default of the runtime. A null echostr makes
                // GetBytes throw ArgumentNullException, and the catch logs it and returns a null
                // stream.
                return new MemoryStream(Encoding.Default.GetBytes(echostr));
            }
            catch(Exception ex)
            {
                Logger.Append(DateTime.Now, "CheckWXRequest", "CityServer.Portal", 1, "响应微信验证", ex.Message, DBTool.GetClientIP());
                return null;
            }          
        }


        #region 调用旧用户接口。 给前端调用---2020-4-26 29-30号修改
        /// <summary>
        /// 判断DMA用户是否通过审核
        /// </summary>
        /// <returns></returns>
        public int GetCheckUserApplyState(string applyerId)
        {
            string err = "";
            DataTable data = DataBaseHelper.ExecuteDataTable
                ("select * from [CIV_门户_用户信息扩展表] where [用户ID]=" + DBTool.ToInt(applyerId), out err);
            return 0;
        }

        public Results<ApplyUserModel> GetUserModel(string applyerId)
        {
            Results<ApplyUserModel> res = new Results<ApplyUserModel>();
            string errCode = "0000";
            string errMsg = "";
            // Starts from the extension table and left joins FLOW_USERS and the enterprise table.
            // A user with extension rows in several enterprises therefore yields one model per
            // row, each with its own 企业名称. applyerId passes through DBTool.ToInt before it is
            // placed in the SQL.
            string sql = $@"select T1.用户ID,T1.名称,T1.备注,T2.工号,T2.USERIMGE ,T3.[企业名称]
                         from [CIV_门户_用户信息扩展表] T1 left join [FLOW_USERS] T2 on T1.用户ID=T2.用户ID
                         left join [CIV_门户_企业信息表] T3 on T1.[所属企业ID]=T3.[ID]
                         where T1.[用户ID]={DBTool.ToInt(applyerId)}";
            DataTable data = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table and any error text both count as failure, returning 1004 with no data.
            // On success the code stays 0000 and errMsg stays empty.
            if (data == null || errMsg != "")
            {
                errCode = "1004";
                errMsg = "EX1004：获取用户申请列表失败，可能需要更新数据库，请联系DBA";
                res.say = new Status() { statusCode = errCode, errMsg = errMsg };
                return res;
            }
            else
            {
                List<ApplyUserModel> sitelist = new List<ApplyUserModel>();
                foreach (DataRow r in data.Rows)
                {
                    ApplyUserModel sm = new ApplyUserModel();
                    sm.userID = DBTool.ToInt(r["用户ID"]);
                    sm.userName = DBTool.ToString(r["名称"]);
                    sm.userNo = DBTool.ToString(r["工号"]);
                    sm.userMark = DBTool.ToString(r["备注"]);
                    sm.userImg = DBTool.ToString(r["USERIMGE"]);
                    sm.companyName = DBTool.ToString(r["企业名称"]);

                    sitelist.Add(sm);
                }
                res.say = new Status() { statusCode = errCode, errMsg = errMsg };
                res.getMe = sitelist;
                return res;
            }
        }
        #endregion


        /// <summary>
        /// 解散组织
        /// </summary>
        /// <param name="siteCode">站点编号</param>
        /// <returns>解散结果</returns>
        public ResultWithoutData DismissTeam(string siteCode)
        {
            ResultWithoutData resultWithoutData = new ResultWithoutData();
            try
            {
                // Runs in two steps: the site row is found by 站点代码, then the enterprise that
                // points at that site is marked as released, with the current server time and a
                // fixed reason. Rows are only flagged, not deleted.
                string errMsg = "";
                //通过siteCode获取到站点的ID
                String siteID = Convert.ToString(DataBaseHelper.ExecuteScalar("SELECT ID FROM CIV_门户_站点资源表 WHERE 站点代码 = '" + SqlText(siteCode) + "'", out errMsg));
                //根据siteID解散站点
                if (DataBaseHelper.ExecuteNonQuery("UPDATE CIV_门户_企业信息表 SET 是否已释放 = 1,请求释放时间 = GETDATE(),释放原因='用户主动释放' WHERE 站点ID = " + siteID, out errMsg) <= 0)
                {
                    // Zero rows updated means no enterprise references the site. That happens, for
                    // example, when the code matches no site and siteID is an empty string. The
                    // exception text carries the database error, and the catch turns it into
                    // ResultCode -200.
                    throw new Exception("解散企业失败[" + errMsg + "]");
                }
                // 200 with a message and -200 with the exception text are the two outcomes callers
                // read.
                resultWithoutData.ResultCode = 200;
                resultWithoutData.ResultMessage = "企业已解散";
            }
            catch (Exception ex)
            {
                resultWithoutData.ResultCode = -200;
                resultWithoutData.ResultMessage = ex.Message;
            }
            return resultWithoutData;
        }

        /// <summary>
        /// 转移组织
        /// </summary>
        /// <param name="oldUserID">旧负责人</param>
        /// <param name="newUserID">新负责人</param>
        /// <param name="ouID">企业ID</param>
        /// <returns>转移结果</returns>
        public ResultData<string> TransferTeam(string oldUserID, string newUserID, string ouID)
        {
            ResultData<string> res = new ResultData<string>();
            if (string.IsNullOrEmpty(ouID))
            {
                // When no enterprise ID is given, the old owner's first extension row supplies it.
                // This lookup sits before the try, so an exception here reaches the caller
                // directly instead of becoming -200.
                var userdt = DataBaseHelper.ExecuteDataTable("select [所属企业ID] from [CIV_门户_用户信息扩展表] where 用户ID = " + DBTool.ToInt(oldUserID));
                ouID = userdt.Rows[0]["所属企业ID"].ToString();
            }
            try
            {
                // Clears the admin flag for the old owner first and then sets it for the new one,
                // both limited to the same 所属企业ID. An update that matches no row changes nothing
                // and is not reported.
                DataBaseHelper.ExecuteScalar("update [CIV_门户_用户信息扩展表] set 是否为管理员 = 0 where 用户ID = " + DBTool.ToInt(oldUserID) + " and 所属企业ID = " + DBTool.ToInt(ouID));
                //更新个人扩展信息
                DataBaseHelper.ExecuteScalar("update [CIV_门户_用户信息扩展表] set 是否为管理员 = 1 where 用户ID = " + DBTool.ToInt(newUserID) + " and 所属企业ID = " + DBTool.ToInt(ouID));
            }
            catch (Exception ex)
            {
                res.ResultCode = -200;
                res.ResultMessage = ex.Message;
                return res;
            }
            // Success carries code 200 and no message.
            res.ResultCode = 200;
            return res;
        }

        /// <summary>
        /// 更新DMA用户是最否绑定了微信
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public ResultWithoutData UpdateUserWXId(string loginName, string wxid)
        {
            ResultWithoutData res = new ResultWithoutData();
            try
            {
                // Child-side endpoint: SyncUserWXId2SonSite calls it on each child site with the
                // user's 工号, so the row is matched by 工号, not by 用户ID. An empty wxid clears the
                // binding, which UnBindAndBindWX relies on when it pushes an empty ID to former
                // holders.
                if (string.IsNullOrWhiteSpace(loginName))
                {
                    throw new Exception("用户loginName不能为空");
                }

                string err = "";
                // Any error text from the update becomes an exception. An update that matches no
                // row is not an error here and still ends in Success.
                DataBaseHelper.ExecuteNonQuery($"update [FLOW_USERS] set [wxid]='{SqlText(wxid)}' where [工号]='{SqlText(loginName)}'", out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    throw new Exception(err);
                }
                res.Success();
                return res;
            }
            catch (Exception ex)
            {
                // Only the message is wrapped in a new exception before it is handed to
                // res.Exception, so the original stack trace is not passed along.
                res.Exception(new Exception(ex.Message));
                return res;
            }
        }

        /// <summary>
        /// 微信用户绑定系统账户
        /// </summary>
        /// <returns></returns>
        public ResultWithoutData BindWX(string uid, string code)
        {
            ResultWithoutData res = new ResultWithoutData();
            string errMsg = "";
            try
            {
               
                // The checks run in order: uid present, code present, user exists, user not yet
                // bound, code exchanged for a WeChat user, that WeChat user not bound to anyone.
                // The first exception ends the call through the catch.
                if (string.IsNullOrWhiteSpace(uid))
                {
                    throw new Exception("uid参数未填写");
                }
                if (string.IsNullOrWhiteSpace(code))
                {
                    throw new Exception("微信授权失败");
                }

                // uid goes through DBTool.ToInt both here and in every later query, so a
                // non-numeric uid is looked up as whatever ID that conversion yields.
                if(DBTool.ToInt( DataBaseHelper.ExecuteScalar($"select count(*) from [FLOW_USERS] where [用户ID]={DBTool.ToInt(uid)}",out errMsg))<=0)
                {
                    throw new Exception("用户不存在，请先注册");
                }

                if (!string.IsNullOrWhiteSpace(DBTool.ToString(DataBaseHelper.ExecuteScalar($"select wxid from [FLOW_USERS] where [用户ID]={DBTool.ToInt(uid)}", out errMsg))))
                {
                    throw new Exception("当前用户已绑定微信账户");
                }

                // Exchanges the one-time authorization code for the WeChat user. The state
                // argument is passed empty, since this binding flow keeps nothing under a state
                // key.
                QCloudAPI_SDK.Module.WXUserInfo resWX = QCloudHelper.GetWXUserInfo(code, "");
                if (resWX == null||string.IsNullOrWhiteSpace(resWX.userid))
                {
                    throw new Exception("微信授权失败");
                }
                string wxId = resWX.userid;
                // A WeChat ID already bound to an account is not an exception. It returns code 500
                // and puts the WeChat ID in ResultMessage, and nothing is written.
                if(DBTool.ToInt (DataBaseHelper.ExecuteScalar($"select count(*) from [FLOW_USERS] where [wxid]='{SqlText(wxId)}'", out errMsg)) >0)
                {
                    res.ResultCode = 500;
                    res.ResultMessage = wxId;
                    return res;
                }

                string sql_bind = $@"update [FLOW_USERS] set [wxid]='{SqlText(wxId)}' where [用户ID]={DBTool.ToInt(uid)}";

                // The third-party account row for this WeChat ID is deleted and inserted again
                // with the current name, avatar and time, so repeated binds keep a single row per
                // 帐号ID. The three statements run as one transaction, so the binding and the
                // account row change together or not at all.
                string sql_delexi = $@"delete CIV_门户_第三方帐号表 where [帐号ID]='{SqlText(wxId)}'";
                string sql_addNew = $@"insert into [CIV_门户_第三方帐号表]
                                ([帐号ID]
                                ,[帐号昵称]
                                ,[帐号头像]
                                ,[帐号来源]
                                ,[关联时间]) values('{SqlText(wxId)}','{SqlText(resWX.name)}','{SqlText(resWX.avatar)}','微信','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}')";
                ArrayList alsql = new ArrayList() { sql_bind, sql_delexi, sql_addNew };
                if (!DataBaseHelper.ExecuteTransation(alsql))
                {
                    throw new Exception("用户绑定失败");
                }
                #region 同步到从站

                // Runs after the local transaction commits, pushing the new ID to the site rows
                // OMS.DbOper.GetSiteInfo returns for this user. A failure there is returned even
                // though the local binding already stands.
                return SyncUserWXId2SonSite(uid, wxId);

                #endregion
            }
            catch (Exception ex)
            {
                res.Exception(new Exception(ex.Message));
                return res;
            }
        }

        public ResultWithoutData BindWXV2(string uid,string wxid)
        {
            ResultWithoutData res = new ResultWithoutData();
            try
            {
                // Binds like BindWX, but the caller already holds the WeChat ID. So there is no
                // code exchange and no third-party account row, and the user row is not read
                // first; the update simply overwrites FLOW_USERS.wxid.
                if (string.IsNullOrWhiteSpace(wxid))
                {
                    throw new Exception("微信授权失败");
                }
                if(string.IsNullOrWhiteSpace(uid))
                {
                    throw new Exception("用户id获取失败");
                }

                string errMsg;
                // The 500 result fires when any account holds this WeChat ID, the same uid
                // included. UnBindAndBindWX clears the ID everywhere before calling here, so that
                // this check passes.
                if (DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select count(*) from [FLOW_USERS] where [wxid]='{SqlText(wxid)}'", out errMsg)) > 0)
                {
                    res.ResultCode = 500;
                    res.ResultMessage = wxid;
                    return res;
                }
                else
                {
                    // A uid that matches no row updates nothing and still goes on to the
                    // child-site sync. Only error text from the update stops the call.
                    DataBaseHelper.ExecuteNonQuery($"update [FLOW_USERS] set [wxid]='{SqlText(wxid)}' where [用户ID]={DBTool.ToInt(uid)}", out errMsg );
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    return SyncUserWXId2SonSite(uid, wxid);
                }
            }
            catch (Exception ex)
            {
                res.Exception(new Exception(ex.Message));
                return res;
            }
        }

        public ResultWithoutData UnBindAndBindWX(string uid, string wxid)
        {
            ResultWithoutData res = new ResultWithoutData();
            try
            {
                if (string.IsNullOrWhiteSpace(wxid))
                {
                    throw new Exception("微信授权失败");
                }
                if (string.IsNullOrWhiteSpace(uid))
                {
                    throw new Exception("用户id获取失败");
                }

                string errMsg;

                #region 先解绑
                // Collects every account currently holding this WeChat ID before the clear below,
                // because after that update they can no longer be found by wxid. A null table
                // means the query failed, and its error text is thrown.
                DataTable users= DataBaseHelper.ExecuteDataTable($"select 用户ID from FLOW_USERS where wxid='{SqlText(wxid)}'",out errMsg);
                List<string> uidsGot = new List<string>();
                if (users == null)
                {
                    throw new Exception(errMsg);
                }

                #region 查询绑定用户id
                // uidsGot keeps each user ID once, so an ID that appears in several rows gets a
                // single child-site sync.
                foreach (DataRow item in users.Rows)
                {
                    string _uid = DBTool.ToString(item["用户ID"]);
                    if (!uidsGot.Contains(_uid))
                    {
                        uidsGot.Add(_uid);
                    }
                }
                #endregion

                #region 清空当前数据绑定
                // Clears the ID on all local accounts in one statement. Each former holder then
                // has an empty wxid pushed to its child sites, and the results of those syncs are
                // not read.
                DataBaseHelper.ExecuteNonQuery($"update FLOW_USERS set wxid='' where wxid='{SqlText(wxid)}'", out errMsg);

                #region 同步到从站
                foreach (var item in uidsGot)
                {
                    SyncUserWXId2SonSite(item, "");
                }
                #endregion

                #endregion


                #endregion


                #region 绑定新用户


                // BindWXV2 now finds no holder of the ID, binds it to uid and runs that user's own
                // child-site sync; its result becomes this call's result. Example: ID held by
                // users 7 and 9, uid 12 → 7 and 9 are cleared locally and on their sites, then 12
                // is bound and synced.
                return BindWXV2(uid, wxid);

                #endregion
            }
            catch (Exception ex)
            {
                res.Exception(new Exception(ex.Message));
                return res;
            }
        }
        public ResultWithoutData SyncUserWXId2SonSite(string uid,string wid)
        {
            ResultWithoutData res = new ResultWithoutData();

            // OMS.DbOper.GetSiteInfo supplies the sites to reach, with 服务器地址 and 服务器端口号 on each
            // row. A null table is treated as nothing to sync and reported as success.
            DataTable allsite = OMS.DbOper.GetSiteInfo(uid);
            if (allsite == null)
            {
                res.Success();
                return res;
            }

            string err = "";

            // The child site matches by 工号, so the local 工号 is read once and sent with every
            // request.
            string loginName = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select [工号] from FLOW_USERS where [用户ID]={DBTool.ToInt(uid)}", out err));

            foreach (DataRow item in allsite.Rows)
            {
                string serverAddr = DBTool.ToString(item["服务器地址"]);
                string serverPort = DBTool.ToString(item["服务器端口号"]);
                // An empty wid sends wxid= with no value, which makes the child's UpdateUserWXId
                // clear its binding.
                string url = $"http://{serverAddr}:{serverPort}/Cityinterface/rest/services/Portal.svc/UpdateUserWXId?loginName={loginName}&wxid={wid}";
                string resText = GetUrlResponse(url);
                // An empty reply is skipped without failing. A reply that deserializes to a result
                // object counts as delivered whatever its ResultCode, and only a JSON null stops
                // the loop with an error. Reply text that is not JSON makes JsonConvert throw;
                // with no try in this method, that exception and any from GetUrlResponse go to the
                // caller.
                if (!string.IsNullOrEmpty(resText))
                {
                    ResultWithoutData sonRes= JsonConvert.DeserializeObject<ResultWithoutData>(resText);
                    if(sonRes == null)
                    {
                        res.Exception(new Exception("信息同步到子站失败"));
                        return res;
                    }

                }
            }
            res.Success();
            return res;
        }

        /// <summary>
        /// 用户自主修改企业名称
        /// </summary>
        /// <param name="ouNewName"></param>
        /// <param name="oldOUID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultWithoutData UpdateOU(string ouNewName, string oldOUID, String userID)
        {
            ResultWithoutData res = new ResultWithoutData();
            string ouID = "0";
            // Names are kept unique among type-1 groups in FLOW_GROUPS: any existing group ID
            // above 0 with this name returns 101 and nothing is created.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select [机构ID] from [FLOW_GROUPS] where [名称]='" + SqlText(ouNewName) + "' and [类型]=1")) > 0)
            {
                res.ResultCode = 101;
                res.ResultMessage = "企业名称已存在";
            }
            else
            {
                // A new group is created under parent -1 through OMS AddOU__Internal, and the user
                // is moved from oldOUID to the new group ID with U_JumpToAnotherOU. A failed
                // creation returns 102.
                OMS.REST rest = new OMS.REST();
                AddOUResult result = rest.AddOU__Internal("-1", ouNewName, "", "");
                if (result.success)
                {
                    ouID = result.OUID.ToString();
                    rest.U_JumpToAnotherOU(userID, oldOUID, ouID);
                }
                else
                {
                    res.ResultCode = 102;
                    res.ResultMessage = "创建新的企业失败";
                }
            }
            return res;
        }

        public ResultWithoutData UpdateSonUserBaseInfo(string name, string tel, string password,  string wxid)
        {
            ResultWithoutData res = new ResultWithoutData();
            string err = "";
            try
            {
                // Child-side half of UpdateUserBaseInfo. tel is both a value to set and the 工号
                // that finds the row, so it is required. The password arrives already hashed by
                // the main site and is stored as received.
                if (string.IsNullOrWhiteSpace(tel))
                {
                    throw new Exception("子站工号不能未空");
                }

                List<string> values = new List<string>();

                if (!string.IsNullOrWhiteSpace(name))
                {
                    values.Add($"名称='{SqlText(name)}'");
                }
               
                if (!string.IsNullOrWhiteSpace(tel))
                {
                    values.Add($"PHONE='{SqlText(tel)}'");
                }
                if (!string.IsNullOrWhiteSpace(password))
                {
                    values.Add($"password='{SqlText(password)}'");
                }
                if (!string.IsNullOrWhiteSpace(wxid))
                {
                    values.Add($"wxid='{SqlText(wxid)}'");
                }

                if (values.Count == 0)
                {
                    res.Success();
                    return res;
                }

                // Only fields with content are written, joined by commas. A user whose 工号 differs
                // from tel is not matched, and an update that matches nothing still ends in
                // Success.
                DataBaseHelper.ExecuteNonQuery($" update [FLOW_USERS] set " +
                    $"{String.Join(",", values)} where 工号='{SqlText(tel)}' ", out err);

                if (!string.IsNullOrWhiteSpace(err))
                {
                    throw new Exception(err);
                }
            }
            catch (Exception ex)
            {
                res.Exception(ex);
                return res;
            }
            res.Success();
            return res;
        }

        public ResultWithoutData UpdateUserBaseInfo(string userID, string name, string tel, string password, string wxid,string site)
        {
            ResultWithoutData res = new ResultWithoutData();
            string err = "";
            try
            {
                // userID must convert to a positive number. An empty or non-numeric value fails
                // here whenever DBTool.ToInt yields 0 or less for it.
                if (DBTool.ToInt(userID) <= 0)
                {
                    throw new Exception("用户ID不能未空");
                }
                List<string> values = new List<string>();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    values.Add($"名称='{SqlText(name)}'");
                }
                // A new phone number also replaces the login name 工号, keeping the two equal.
                // UpdateSonUserBaseInfo then finds the child row by that same value.
                if (!string.IsNullOrWhiteSpace(tel))
                {
                    values.Add($"工号='{SqlText(tel)}'");
                    values.Add($"PHONE='{SqlText(tel)}'");
                }
                if (!string.IsNullOrWhiteSpace(password))
                {
                    // The password is hashed once here. From then on the hash, not the plain text,
                    // is both stored locally and forwarded to the children.
                    password = EncryptHelper.SHA_EncryptHash(password);
                    values.Add($"password='{SqlText(password)}'");
                }
                if (!string.IsNullOrWhiteSpace(wxid))
                {
                    values.Add($"wxid='{SqlText(wxid)}'");
                }

                // Nothing to change returns Success right away, before the site's login time is
                // stamped, even when site is given.
                if (values.Count == 0)
                {
                    res.Success();
                    return res;
                }

                //第一步更新本站数据
                ArrayList alsql = new ArrayList();
                string sql_mainsite = $" update [FLOW_USERS] set " +
                    $"{String.Join(",", values)} where [用户ID]={DBTool.ToInt(userID)} ";
                alsql.Add(sql_mainsite);
                string _curtime= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //若修改了名称，则扩展信息也需要修改
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The display name is kept in both FLOW_USERS and every extension row of this
                    // user, so the extension rows get the new 名称 in the same transaction.
                    string sql_extendName = $@"update [CIV_门户_用户信息扩展表] set [名称] ='{SqlText(name)}'  where [用户ID] ={DBTool.ToInt(userID)}";
                    alsql.Add(sql_extendName);
                }

                if (!string.IsNullOrWhiteSpace(site))
                {
                    // site selects the enterprise whose extension row has its 登陆时间 stamped with
                    // now. GetLoginName later picks the enterprise with the latest 登陆时间 as the
                    // user's current site. A code that matches no site leaves OUId at whatever
                    // DBTool.ToInt gives for no result, and the update then matches no row.
                    int OUId = DBTool.ToInt (DataBaseHelper.ExecuteScalar(@"select ID from [CIV_门户_企业信息表]
                                        where
                                        [站点ID] = (select[ID] from[CIV_门户_站点资源表] where[站点代码] = '"+SqlText(site)+"')", out err));
                    string sql_extendLoginTime = string.Format(@"update [CIV_门户_用户信息扩展表] set [登陆时间]='{0}'  where [用户ID] ={1} and [所属企业ID]={2}", _curtime, DBTool.ToInt(userID), OUId);
                    alsql.Add(sql_extendLoginTime);
                }
                // All local statements run in one transaction, so the name, the extension rows and
                // the login time change together.
                if( !DataBaseHelper.ExecuteTransation(alsql))
                {
                    throw new Exception("更新主站用户信息失败");
                }

                //第二步：将用户信息分发到对应的子站
                DataTable sites = DataBaseHelper.ExecuteDataTable(@"  
                                    select* from[CIV_门户_站点资源表]
                                    where ID in (select[站点ID] from[CIV_门户_企业信息表]
                                    where ID in (select[所属企业ID] from[CIV_门户_用户信息扩展表] where[用户ID] = " + DBTool.ToInt(userID) +" ))", out err);

                // The child sites are those of every enterprise the user has an extension row in.
                // No such site means there is nothing to forward, and the call succeeds.
                if (sites == null || sites.Rows.Count == 0)
                {
                    res.Success();
                    return res;
                }
                // Without tel the child rows cannot be located, since UpdateSonUserBaseInfo
                // requires it as the 工号. The call returns here, so name, password or wxid changes
                // stay on this site.
                if (string.IsNullOrWhiteSpace(tel))
                {
                    res.Success();//刷新时间操作可能会到这里
                    return res;
                }

                foreach (DataRow site0 in sites.Rows)
                {
                    string url = "http://" + DBTool.ToString(site0["服务器地址"]) + ":" + DBTool.ToString(site0["服务器端口号"])
                         + "/Cityinterface/rest/services/Portal.svc/UpdateSonUserBaseInfo?";
                    // The values go on the query string as they are, and password here is the hash
                    // computed above.
                    url += $"name={name}&tel={tel}&password={password}&wxid={wxid}";
                    string jsonRes = GetUrlResponse(url);
                    if (string.IsNullOrWhiteSpace(jsonRes))
                    {
                        res.ResultCode = -200;
                        res.ResultMessage = "用户信息分发失败";
                        ErrorLoger.WriteLog("E-2", res.ResultMessage);
                        return res;
                    }
                    // Each child's reply replaces res. A ResultCode of 0 or below stops at that
                    // site and is returned, so earlier sites keep the change and later ones are
                    // not called. Example: three sites and the second answers -1 → site one
                    // updated, site three untouched, -1 returned.
                    res = JsonConvert.DeserializeObject<ResultWithoutData>(jsonRes);
                    if (res.ResultCode <= 0)
                    {
                        ErrorLoger.WriteLog("E-3", res.ResultMessage);
                        return res;
                    }
                }

            }
            catch (Exception ex)
            {
                res.Exception(ex);
                return res;
            }
            res.Success();
            return res;
        }
        /// <summary>
        /// 审核用户身份，发送到子站
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="id"></param>
        /// <param name="ouName"></param>
        /// <returns></returns>
        public ResultWithoutData UpdateOUID(int userID, int id, string ouName)
        {
            ResultWithoutData res = new ResultWithoutData();
            string sql = "";
            // Only checks that the user exists locally. A missing user returns -203 and no child
            // is contacted.
            sql = string.Format("select * from flow_users where 用户ID = '{0}'", userID);
            if (Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows.Count > 0)
            {
                #region 如果已经审核通过，则为新企业创建新用户
                string rootUrl = "";
                // SiteManager.GetSiteInfo returns a row that carries the site address next to the
                // user's 工号, password, 名称, phone, email, ddid and wxid. Only its first row is
                // used.
                DataTable dtSite = SiteManager.GetSiteInfo(userID, id);
                if (dtSite.Rows.Count > 0)
                {
                    rootUrl = string.Format("http://{0}:{1}/", dtSite.Rows[0]["服务器地址"].ToString(), dtSite.Rows[0]["服务器端口号"].ToString());
                    // ouID is sent empty so the child resolves or creates its group by ouName. The
                    // password goes across exactly as read from the row.
                    string item = string.Format("{0}/Cityinterface/rest/services/Portal.svc/{1}?ouID={2}&ouName={3}&ouRemark={4}&loginName={5}&password={6}&userName={7}&phone={8}&email={9}&ddid={10}&wxid={11}", rootUrl, "AddUser_Single", "", ouName, "", dtSite.Rows[0]["工号"],
                    dtSite.Rows[0]["password"], dtSite.Rows[0]["名称"], dtSite.Rows[0]["phone"], dtSite.Rows[0]["email"], dtSite.Rows[0]["ddid"], dtSite.Rows[0]["wxid"]);
                    string data = GetUrlResponse(item);
                    // An empty reply is treated as success, and only a reply whose success flag is
                    // false returns -202. With no site row the call ends in 200 without contacting
                    // any child.
                    if (!string.IsNullOrEmpty(data))
                    {
                        AddUserResult addUserResult = Newtonsoft.Json.JsonConvert.DeserializeObject<AddUserResult>(data);
                        if (!addUserResult.success)
                        {
                            res.ResultCode = -202;
                            res.ResultMessage = addUserResult.message;
                            ErrorLoger.WriteLog("E-1", res.ResultMessage);
                            return res;
                        }
                    }
                }
                #endregion
            }
            else
            {
                res.ResultCode = -203;
                res.ResultMessage = "审核企业信息失败，请联系DBA！";
                return res;
            }
            res.ResultCode = 200;
            return res;
        }

        /// <summary>
        /// 前端调用 - A接口添加用户。 平台调用的方的话，不要使用本方法，而使用无ouID参数的方法
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="wxid"></param>
        /// <param name="site">邀请者所在站点代码，为空则不加入企业</param>
        /// <returns></returns>
        public AddUserResult AddUserV2(string loginName, string password, string userName, string phone, string wxid, string site)
        {
            AddUserResult re = new AddUserResult();
            try
            {
                re.wxid = wxid;
                // Registers the person on this site first, copying permissions from the guest
                // account. Any failure there ends the call before a child site is touched.
                re = AddUserSimple(loginName, password, userName, phone, wxid, "guest");
                if (re == null)
                {
                    throw new Exception("网络异常");
                }
                if (!re.success)
                {
                    throw new Exception(re.message);
                }
                int uid = re.userID;

                #region 整合信息
                // With a site code, the same person is also registered on that enterprise's own
                // server through its AddUserSimple, using 企业一般用户模板 as the permission source. The
                // person is then joined to the enterprise here through an extension row.
                if (!string.IsNullOrWhiteSpace(site))
                {
                    DataTable parentSiteDt = DataBaseHelper.ExecuteDataTable($"select * from [CIV_门户_站点资源表] where [站点代码]='{SqlText(site)}'");
                    // Exactly one site row must match the code; none or several both stop the
                    // join.
                    if (parentSiteDt == null || parentSiteDt.Rows.Count != 1)
                    {
                        throw new Exception("邀请者企业信息异常，未加入成功");
                    }
                    DataRow rowParentSite = parentSiteDt.Rows[0];
                    string serverAddr = DBTool.ToString(rowParentSite["服务器地址"]);
                    string serverPort = DBTool.ToString(rowParentSite["服务器端口号"]);

                    string url = $@"http://{serverAddr}:{serverPort}/CityInterface/rest/services/portal.svc/AddUserSimple";
                    // The plain password is sent, so the child hashes it itself, as AddUserSimple
                    // does locally.
                    url += $@"?loginName={loginName}&password={password}&userName={userName}&phone={phone}&wxid={wxid}&role=企业一般用户模板";

                    string res = GetUrlResponse(url);
                    if (string.IsNullOrWhiteSpace(res))
                    {
                        throw new Exception("网络异常");
                    }
                    AddUserResult childRes = JsonConvert.DeserializeObject<AddUserResult>(res);
                    if (childRes == null)
                    {
                        throw new Exception("网络异常");
                    }
                    if (!childRes.success)
                    {
                        throw new Exception(childRes.message);
                    }

                    // The enterprise is found through its 站点ID. 0 or below means there is no
                    // enterprise row for the site.
                    int ouID = DBTool.ToInt(DataBaseHelper.ExecuteScalar($@"select [ID] from [CIV_门户_企业信息表] 
                                             where [站点ID]=(select ID from [CIV_门户_站点资源表] 
                                             where [站点代码]='{SqlText(site)}')"));
                    if (ouID <= 0)
                    {
                        throw new Exception("获取企业id失败");
                    }

                    string curtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The row marks the user as non-admin, joined through 微信, with join and login
                    // time both set to now. Exactly one inserted row counts as success. A failure
                    // from here on leaves the local and child accounts already created.
                    if (DataBaseHelper.ExecuteNonQuery(
                         string.Format(@"insert into CIV_门户_用户信息扩展表 
                                   (用户ID,名称,加入企业时间,申请渠道,所属企业ID,是否为管理员,备注,[登陆时间])
                                   values('{0}','{1}','{2}','微信','{3}','0','','{4}')", uid, SqlText(userName), curtime, ouID, curtime)) != 1)
                    {
                        throw new Exception("维护用户信息扩展表失败");
                    }
                }

                #endregion

                // The token is issued only once every step above has succeeded; before that, the
                // catch returns success false and the exception text.
                re.token = GenerateToken(uid);

                re.success = true;
                re.message = "";
            }
            catch (Exception ex)
            {
                re.success = false;
                re.message = ex.Message;
            }
            return re;
        }


        /// <summary>
        /// 前端调用 - A接口添加用户。--更改自由注册为--标准模板注册。 平台调用的方的话，不要使用本方法，而使用无ouID参数的方法
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="wxid"></param>
        /// <param name="role">作为权限模板的账户工号</param>
        /// <returns></returns>
        public AddUserResult AddUserSimple( string loginName, string password, string userName, string phone, string wxid, string role)
        {
            AddUserResult re = new AddUserResult();
            try
            {
                #region 参数格式验证
                // Every self-registered user lands in the type-1 group 一般用户, which is created
                // under parent -1 when it does not exist yet.
                string ouName = "一般用户";
                if (string.IsNullOrWhiteSpace(phone))
                {
                    throw new Exception("手机号码不能为空");
                }
                // Accepts 1 to 15 characters; the blank check above already rules out length 0.
                if (phone.Length < 0 || phone.Length > 15)
                {
                    throw new Exception("手机号码长度必须在0到25之间，当前长度：" + phone.Length);
                }
                // A blank login name falls back to the phone number, which must then also pass the
                // 20-character and character checks below. Example: an 11-digit phone with no
                // login name gives an 11-digit login name.
                if (string.IsNullOrWhiteSpace(loginName))
                {
                    loginName = phone;
                }
                if (string.IsNullOrWhiteSpace(loginName))
                {
                    throw new Exception("登陆名不能为空");
                }
                if (string.IsNullOrWhiteSpace(userName))
                {
                    throw new Exception("用户名不能为空");
                }
                // A blank password is replaced by a fixed default before the strength check, so
                // the strength rule applies to that default too.
                if(string.IsNullOrWhiteSpace(password))
                {
                    password = "3.1415926";
                }
                if ( userName.Length <= 0 || userName.Length > 20)
                {
                    throw new Exception("用户名称长度必须在1到20之间，当前长度：" + userName.Length);
                }
                //包含特殊字符则返回
                if (!ValidChar.isValidChar(userName))
                {
                    throw new Exception("用户名称" + ValidChar.invalidCharString);
                }
                if ( loginName.Length <= 0 || loginName.Length > 20)
                {
                    throw new Exception("登录名称长度必须在1到20之间，当前长度：" + loginName.Length);
                }
                if (!ValidChar.isValidChar(loginName))
                {
                    throw new Exception("登录名称" + ValidChar.invalidCharString);
                }
                // The strength rule of Utility.UserPasswordValid is enforced only when
                // OMSState.state["UserPasswordSolution"] equals "1"; otherwise any password
                // passes.
                if (!Utility.UserPasswordValid(password) && OMSState.state["UserPasswordSolution"] == "1")
                {
                    throw new Exception("登陆密码要求至少8位，且包含大写字母、小写字母、数字或特殊符号中的三个");
                }
                #endregion

                #region 在本站注册身份识别用户
                OMS.REST client = new OMS.REST();
                string ouID = DBTool.ToString(DataBaseHelper.ExecuteScalar("select [机构ID] from [FLOW_GROUPS] where [名称]='" + ouName + "' and [类型]=1"));
                if (string.IsNullOrWhiteSpace(ouID))
                {
                    AddOUResult addouRes = client.AddOU__Internal("-1", ouName, "", "");
                    if (addouRes == null || !addouRes.success)
                    {
                        throw new Exception("部门初始化失败");
                    }
                    ouID = DBTool.ToString(addouRes.OUID);
                }


                // The password is hashed with SHA_EncryptHash before OMS stores it, and the new
                // user is placed in the group ID found or created above.
                re = client.U_AddUser_Single(ouID, loginName, EncryptHelper.SHA_EncryptHash(password), userName, phone, "", "", wxid, "", "");
                if (re == null)
                {
                    throw new Exception("网络异常");
                }
                if (!re.success)
                {
                    #region 如果登陆账户已被占用
                    // Any of three taken-name messages counts as a clash. The existing user ID
                    // must be present, its current wxid is returned in re.wxid, and messageEx is
                    // set to -100. The catch below keeps these fields and overwrites only success
                    // and message.
                    if (re.message == "登录名称已被占用" || re.message == "登录名称占用" || re.message == "用户名已被占用")
                    {
                        int uid = re.userID;
                        if (uid <= 0)
                        {
                            throw new Exception("用户注册失败");
                        }

                        string _oldwxid = DBTool.ToString(DataBaseHelper.ExecuteScalar("select wxid from FLOW_USERS where 用户id=" + uid));
                        if (!string.IsNullOrWhiteSpace(_oldwxid))
                        {
                            re.wxid = _oldwxid;
                        }

                        re.messageEx = "-100";
                        throw new Exception(re.message);
                    }
                    #endregion
                }
                //旧用户-新的wxid-登陆账户相同 则wxid会与绑定不一致，登陆之前需要手动去账户管理绑定
                if (re.userID <= 0)
                {
                    throw new Exception("注册用户Id不正确");
                }
                Logger.Append(DateTime.Now, "AddUserSimple", "CityServer.Portal", 1, "用户注册成功", re.userID.ToString(), DBTool.GetClientIP());
                // role names the account whose permissions are copied, such as guest or 企业一般用户模板.
                // When no such account exists the new user copies from itself, and
                // SetUserPermission then takes every listed item instead of only the checked ones.
                int srcUid = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 工号='" + SqlText(role) + "'"));//默认按查询到的服务|模板管理员执行权限操作
                if (srcUid <= 0)
                {
                    srcUid = re.userID;
                }

                // A null result or success false from the copy both fail the registration, though
                // the account was already created above.
                BaseResult permissionRes = SetUserPermission(srcUid.ToString(), re.userID.ToString());

                if (permissionRes == null || !permissionRes.success)
                {
                    throw new Exception("用户权限赋值失败");
                }
                Logger.Append(DateTime.Now, "AddUserSimple", "CityServer.Portal", 1, "用户关联权限成功", re.userID.ToString(), DBTool.GetClientIP());

                #endregion

                re.success = true;
                re.message = "";
            }
            catch (Exception ex)
            {
                re.success = false;
                re.message = ex.Message;
            }
            return re;
        }

        BaseResult SetUserPermission(string fromUid, string toUid)
        {
            OMS.REST c = new OMS.REST();
            // Reads the source user's relation lists from OMS. Each list holds groups of items,
            // and each item carries an ID and an isChecked flag. A failed read returns null, which
            // AddUserSimple treats as failure.
            GetUserRelationListResult relationRes = c.W4_GetUserRelationList_Internal(fromUid);
            if (relationRes == null || !relationRes.success)
            {
                return null;
            }
            List<string> roles = new List<string>();
            List<string> stations = new List<string>();
            List<string> headerImgs = new List<string>();
            List<string> mobileMaps = new List<string>();
            relationRes.roleList.ForEach(r =>
            {
                r.roleList.ForEach(rr =>
                {
                    // Copying to oneself takes every item, checked or not, while copying from
                    // another user takes only checked ones. The IDs are compared as strings.
                    // Example: role A checked, role B unchecked → B is copied only when fromUid
                    // equals toUid.
                    if (fromUid == toUid)
                    {
                        roles.Add(rr.roleID);
                    }
                    else
                    {
                        if (rr.isChecked) roles.Add(rr.roleID);
                    }

                });
            });
            relationRes.stationList.ForEach(s =>
            {
                s.stationList.ForEach(ss =>
                {
                    if (fromUid == toUid)
                    {
                        stations.Add(ss.stationID);
                    }
                    else
                    {
                        if (ss.isChecked) stations.Add(ss.stationID);
                    }

                });
            });

            relationRes.headList.ForEach(h =>
            {
                h.headList.ForEach(hh =>
                {
                    if (fromUid == toUid)
                    {
                        headerImgs.Add(hh.headID);
                    }
                    else
                    {
                        if (hh.isChecked) headerImgs.Add(hh.headID);
                    }

                });
            });

            relationRes.mobileMapList.ForEach(m =>
            {
                m.mobileMapList.ForEach(mm =>
                {
                    if (fromUid == toUid)
                    {
                        mobileMaps.Add(mm.solutionID);
                    }
                    else
                    {
                        if (mm.isChecked) mobileMaps.Add(mm.solutionID);
                    }

                });
            });

            // The four lists are joined with commas and no trailing comma.
            // U_SetUserRelationList_Internal then applies them to toUid, and its result is
            // returned as is.
            string sRoleID = String.Join(",", roles);
            string sStaionID = String.Join(",", stations);
            string sHeaderImgID = String.Join(",", headerImgs);
            string sMobileMapID = String.Join(",", mobileMaps);
            return c.U_SetUserRelationList_Internal(toUid, sRoleID, sStaionID, sHeaderImgID, sMobileMapID);
        }
        /// <summary>
        /// A接口添加用户。 平台调用的方的话，不要使用本方法
        /// </summary>
        /// <param name="ouID"></param>
        /// <param name="ouName"></param>
        /// <param name="ouRemark"></param>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <param name="inviterID">如果为空，说明不是平台使用，则ouname要存在，否则直接在该对应部门注册</param>
        /// <returns></returns>
        public AddUserResult AddUser(string ouID, string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string inviterID, string registerType)
        {
            AddUserResult result = new AddUserResult();
            try
            {
                Logger.Append(DateTime.Now, "AddUser", "CityServer.Portal", 1, "开始添加", loginName, DBTool.GetClientIP());

                bool isNew = true;
                // With no ouID but a name, the name is looked up among type-1 groups; the scalar
                // read there is the group's ID, which is reused on a hit. registerType "0" without
                // an inviter treats a hit as a taken enterprise name and stops.
                if (string.IsNullOrEmpty(ouID) && !string.IsNullOrEmpty(ouName))
                {
                    int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select [机构ID] from [FLOW_GROUPS] where [名称]='" + SqlText(ouName) + "' and [类型]=1"));
                    if (count > 0)
                    {
                        ouID = Convert.ToString(count);
                        if (registerType == "0" && string.IsNullOrEmpty(inviterID))
                        {
                            result.success = false;
                            result.message = "企业名称被占用";
                            return result;
                        }
                    }
                    else
                    {
                        // No group with that name sets isNew to false; further down, a group of
                        // that name is then created when there is no inviter.
                        isNew = false;
                    }
                }
                // The login name falls back to the phone, then to the user name.
                if (string.IsNullOrEmpty(loginName))
                {
                    if (!string.IsNullOrEmpty(phone))
                    {
                        loginName = phone;
                    }
                    else
                    {
                        loginName = userName;
                    }

                }

                OMS.REST clinet = new OMS.REST();
                if (string.IsNullOrEmpty(inviterID) && !isNew)
                {
                    AddOUResult addResult = clinet.AddOU__Internal("-1", ouName, "", "");
                    if (addResult.success)
                    {
                        ouID = addResult.OUID.ToString();
                    }
                    else
                    {
                        result.success = false;
                        result.message = addResult.message;
                        return result;
                    }
                }

                // The password goes to OMS as received, without the hashing AddUserSimple applies.
                result = clinet.U_AddUser_Internal(ouID, loginName, password, userName, phone, email, ddid, wxid, "", "");

                if (!result.success)
                {
                    // On a taken name with a wxid supplied, an account that already has a wxid
                    // keeps it, and it is reported in result.wxid. An account with none is edited
                    // through U_EditUser_Internal to carry this wxid, and the edit's success
                    // becomes the call's success. The flow then goes on with the userID the failed
                    // add returned.
                    if (result.message == "登录名称已被占用" || result.message == "用户名已被占用")
                    {
                        if (!string.IsNullOrEmpty(wxid))
                        {
                            string _oldwxid = DBTool.ToString(DataBaseHelper.ExecuteScalar("select wxid from FLOW_USERS where 用户id=" + result.userID));
                            result.wxid = _oldwxid;
                            if (string.IsNullOrEmpty(_oldwxid))
                            {
                                BaseResult bindres = clinet.U_EditUser_Internal(ouID, loginName, password, userName, phone, email, ddid, wxid, "", "");
                                result.success = bindres.success;
                            }
                        }
                    }
                }

                if (!result.success)
                {
                    return result;
                }
                else
                {
                    int userid = result.userID;
                    string err = "";
                    string curtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The extension row's 所属企业ID is filled from inviterID. Join time comes from
                    // the database's getdate() and login time from this server's clock.
                    DataBaseHelper.ExecuteNonQuery(
                        string.Format("insert into CIV_门户_用户信息扩展表 (用户ID,名称,加入企业时间,申请渠道,所属企业ID,是否为管理员,备注,[登陆时间]) " +
                        "values('{0}','{1}',getdate(),'微信','{2}','0','','{3}')", userid, SqlText(DBTool.ToString(userName)), SqlText(inviterID), curtime), out err);

                    // The token is issued for the user ID OMS returned, whether the account was
                    // new or the edited existing one.
                    result.token = GenerateToken(userid);

                    string uid = Convert.ToString(userid);
                    Logger.Append(DateTime.Now, "AddUser", "CityServer.Portal", 1, "开始关联权限和站点", uid, DBTool.GetClientIP());

                    string roles = "";
                    string stations = "";
                    string headerImgs = "";
                    string mobileMaps = "";

                    // Permissions come from the guest account when it exists, taking only checked
                    // items. Otherwise the new user's own roles and stations are taken in full.
                    // The lists are built as comma-terminated strings, for example 3,5, for
                    // checked roles 3 and 5.
                    string loginName0 = "guest";
                    string srcUserID = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 用户ID from FLOW_USERS where 工号='{loginName0}'"));
                    if (!string.IsNullOrEmpty(srcUserID))
                    {
                        GetUserRelationListResult relationRes = clinet.W4_GetUserRelationList_Internal(srcUserID);
                        relationRes.roleList.ForEach(r =>
                        {
                            r.roleList.ForEach(rr =>
                            {
                                if (rr.isChecked) roles += rr.roleID + ",";
                            });
                        });
                        relationRes.stationList.ForEach(s =>
                        {
                            s.stationList.ForEach(ss =>
                            {
                                if (ss.isChecked) stations += ss.stationID + ",";

                            });
                        });

                        relationRes.headList.ForEach(h =>
                        {
                            h.headList.ForEach(hh =>
                            {
                                if (hh.isChecked) headerImgs += hh.headID + ",";

                            });
                        });

                        relationRes.mobileMapList.ForEach(m =>
                        {
                            m.mobileMapList.ForEach(mm =>
                            {
                                if (mm.isChecked) mobileMaps += mm.solutionID + ",";

                            });
                        });
                    }
                    else
                    {
                        GetUserRelationListResult relationRes = clinet.W4_GetUserRelationList_Internal(uid);
                        relationRes.roleList.ForEach(r =>
                        {
                            r.roleList.ForEach(rr =>
                            {
                                roles += rr.roleID + ",";
                            });
                        });
                        relationRes.stationList.ForEach(s =>
                        {
                            s.stationList.ForEach(ss =>
                            {
                                stations += ss.stationID + ",";

                            });
                        });
                    }

                    // Only headerImgs has its trailing comma trimmed before the relation call;
                    // roles, stations and mobileMaps are passed as built.
                    headerImgs = headerImgs.TrimEnd(',');

                    BaseResult setres = clinet.U_SetUserRelationList_Internal(uid, roles, stations, headerImgs, mobileMaps);
                    Logger.Append(DateTime.Now, "AddUserWX", "CityServer.Portal", 1, "完成新用户处理", setres.message, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        public AddUserResult AddUser_Single(string ouID, string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string site)
        {
            AddUserResult result = new AddUserResult();
            try
            {
                Logger.Append(DateTime.Now, "AddUserWX", "CityServer.Portal", 1, "开始添加", loginName, DBTool.GetClientIP());
                OMS.REST clinet = new OMS.REST();

                #region 用户验证
                // Child-side entry, reached over HTTP from UpdateOUID, InviteNewUser and
                // InviteExistUser. A site code takes precedence and maps to a group ID through
                // OMS.DbOper.GetOUIdBySite; otherwise the type-1 group named ouName is reused or
                // created under parent -1.
                if (!string.IsNullOrEmpty(site))
                {
                    ouID = OMS.DbOper.GetOUIdBySite(site);
                }
                else
                {
                    if (string.IsNullOrEmpty(ouID) && !string.IsNullOrEmpty(ouName))
                    {
                        int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select [机构ID] from [FLOW_GROUPS] where [名称]='" + SqlText(ouName) + "' and [类型]=1"));
                        if (count > 0)
                        {
                            ouID = Convert.ToString(count);
                        }
                        else
                        {

                            AddOUResult addResult = clinet.AddOU__Internal("-1", string.IsNullOrEmpty(ouName) ? "一般用户" : ouName, "", "");
                            if (addResult.success)
                            {
                                ouID = addResult.OUID.ToString();
                            }
                            else
                            {
                                result.success = false;
                                result.message = addResult.message;
                                return result;
                            }
                        }
                    }
                }
                if (string.IsNullOrEmpty(loginName))
                {
                    if (!string.IsNullOrEmpty(phone))
                    {
                        loginName = phone;
                    }
                    else
                    {
                        loginName = userName;
                    }

                }
                #endregion

               
                //第一步：对应站点创建用户账户
                result = clinet.U_AddUser_Single(ouID, loginName, password, userName, phone, email, ddid, wxid, "", "");

                // This clash message differs from the ones AddUser and AddUserSimple test. On a
                // match with a wxid supplied, an existing account without a wxid is edited to
                // carry it, and the call goes on as a success with the returned userID.
                if (!result.success)
                {
                    if (result.message == "登录名称或用户名已被占用")
                    {
                        if(!string.IsNullOrEmpty(wxid))
                        {
                            string oldWxId= DBTool.ToString(DataBaseHelper.ExecuteScalar("select wxid from FLOW_USERS where 用户id=" + result.userID));
                            if (string.IsNullOrEmpty(oldWxId)) //登陆名称已被占用，但是原始账户微信未绑定
                            {
                                result.success = clinet.U_EditUser_Internal(ouID, loginName, password, userName, phone, email, ddid, wxid, "", "").success; //原始账户绑定微信
                            }
                        }                      
                    }
                }

                if (!result.success)
                {
                    return result;
                }

                // Adds the extension record through OMS by login name and site code, after the
                // account itself exists.
                clinet.U_AddUserToExtendTable(loginName, site);
                if(!result.success)
                    return result;

                #region 关联权限
                string uid = Convert.ToString(result.userID);

                Logger.Append(DateTime.Now, "AddUserWX", "CityServer.Portal", 1, "开始关联权限和站点", uid, DBTool.GetClientIP());

                string roles = "";
                string stations = "";
                string headerImgs = "";
                string mobileMaps = "";
                // Child sites copy permissions from the 企业一般用户模板 account, the role AddUserV2 also
                // asks for. Without that account, the user's own roles and stations are taken in
                // full.
                string loginName0 = "企业一般用户模板";
                string srcUserID = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 用户ID from FLOW_USERS where 工号='{loginName0}'"));
                if (!string.IsNullOrEmpty(srcUserID))
                {
                    GetUserRelationListResult relationRes = clinet.W4_GetUserRelationList_Internal(srcUserID);
                    relationRes.roleList.ForEach(r =>
                    {
                        r.roleList.ForEach(rr =>
                        {
                            if (rr.isChecked) roles += rr.roleID + ",";
                        });
                    });
                    relationRes.stationList.ForEach(s =>
                    {
                        s.stationList.ForEach(ss =>
                        {
                            if (ss.isChecked) stations += ss.stationID + ",";

                        });
                    });

                    relationRes.headList.ForEach(h =>
                    {
                        h.headList.ForEach(hh =>
                        {
                            if (hh.isChecked) headerImgs += hh.headID + ",";

                        });
                    });

                    relationRes.mobileMapList.ForEach(m =>
                    {
                        m.mobileMapList.ForEach(mm =>
                        {
                            if (mm.isChecked) mobileMaps += mm.solutionID + ",";

                        });
                    });
                }
                else
                {
                    GetUserRelationListResult relationRes = clinet.W4_GetUserRelationList_Internal(uid);
                    relationRes.roleList.ForEach(r =>
                    {
                        r.roleList.ForEach(rr =>
                        {
                            roles += rr.roleID + ",";
                        });
                    });
                    relationRes.stationList.ForEach(s =>
                    {
                        s.stationList.ForEach(ss =>
                        {
                            stations += ss.stationID + ",";

                        });
                    });
                }



                headerImgs = headerImgs.TrimEnd(',');

                // The OMS result of the relation call is only logged, and the AddUserResult from
                // account creation is what the method returns.
                BaseResult setres = clinet.U_SetUserRelationList_Internal(uid, roles, stations, headerImgs, mobileMaps);
                Logger.Append(DateTime.Now, "AddUserWX", "CityServer.Portal", 1, "完成新用户处理", setres.message, DBTool.GetClientIP());

                #endregion
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 被邀请人走完注册流程时，将新用户关联到被邀请人所属企业--为废弃代码，功能会集成到AddUser中
        /// </summary>
        /// <param name="ouID"></param>
        /// <param name="ouName"></param>
        /// <param name="ouRemark"></param>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="userName"></param>
        /// <param name="phone"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <returns></returns>
        public ResultWithoutData InviteNewUser(string ouID, string ouName, string ouRemark, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string site)
        {
            ResultWithoutData res = new ResultWithoutData();
            string err = "";
            try
            {
                // site overrides ouID. AddUser then runs with no inviter and an empty
                // registerType, so an existing group named ouName is reused and a missing one is
                // created.
                if (!string.IsNullOrEmpty(site))
                {
                    ouID = OMS.DbOper.GetOUIdBySite(site);
                }

                AddUserResult res0 = AddUser(ouID, ouName, ouRemark, loginName, password, userName, phone, email, ddid, wxid, "", "");
                if (!res0.success)
                {
                    res.ResultCode = -201;
                    res.ResultMessage = res0.message;
                    return res;
                }
                // err carries the new user ID as text from here on; it is the first argument to
                // SiteManager.GetSiteInfo below.
                err = res0.userID.ToString();

                // Adds the extension row through OMS.DbOper.AddUserToExtendTable with the site
                // code and an empty third argument.
                OMS.DbOper.AddUserToExtendTable(res0.userID.ToString(), site, "");

            }
            catch (Exception ex)
            {
                res.ResultCode = -202;
                res.ResultMessage = ex.Message;
                return res;
            }

            try
            {
                #region 若被邀请人账户在新子站加载

                string rootUrl = "";
                // The second try lets child-site failures report -203 or -204, where local
                // failures reported -201 or -202. The local user already exists when these happen.
                DataTable dtSite = SiteManager.GetSiteInfo(err, site);
                if (dtSite.Rows.Count > 0)
                {
                    rootUrl = string.Format("http://{0}:{1}/", dtSite.Rows[0]["服务器地址"].ToString(), dtSite.Rows[0]["服务器端口号"].ToString());
                    string item = string.Format("{0}/Cityinterface/rest/services/Portal.svc/{1}?ouID={2}&ouName={3}&ouRemark={4}&loginName={5}&password={6}&userName={7}&phone={8}&email={9}&ddid={10}&wxid={11}", rootUrl, "AddUser_Single", "", "一般用户", "", dtSite.Rows[0]["工号"],
                    dtSite.Rows[0]["password"], dtSite.Rows[0]["名称"], dtSite.Rows[0]["phone"], dtSite.Rows[0]["email"], dtSite.Rows[0]["ddid"], dtSite.Rows[0]["wxid"]);
                    string data = GetUrlResponse(item);
                    // An empty reply is treated as success, as in UpdateOUID. Only success false
                    // returns -203.
                    if (!string.IsNullOrEmpty(data))
                    {
                        AddUserResult addUserResult = JsonConvert.DeserializeObject<AddUserResult>(data);
                        if (!addUserResult.success)
                        {
                            res.ResultCode = -203;
                            res.ResultMessage = addUserResult.message;
                            ErrorLoger.WriteLog("E-1", res.ResultMessage);
                            return res;
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                res.ResultCode = -204;
                res.ResultMessage = ex.Message;
                return res;
            }

            res.ResultCode = 200;
            return res;
        }
        public ResultWithoutData InviteExistUser(string wxid, string site)
        {
            ResultWithoutData res = new ResultWithoutData();

            try
            {
                // The WeChat ID picks the existing local account. If userDtbUserInfo ends up with
                // no rows, Rows[0] below throws and the catch returns -200.
                string string_uid = OMS.DbOper.GetUserIDByWxid(wxid);

                string err = "";
                DataTable userDtbUserInfo = DataBaseHelper.ExecuteDataTable($"select * from [FLOW_USERS] where [用户ID]={DBTool.ToInt(string_uid)}", out err);
                

                DataTable siteDt = DataBaseHelper.ExecuteDataTable($"select * from [CIV_门户_站点资源表] where [站点代码]='{SqlText(site)}'", out err);
                if (siteDt == null || siteDt.Rows.Count == 0)
                {
                    res.ResultCode = -200;
                    res.ResultMessage = "企业站点不可用";
                    ErrorLoger.WriteLog("E-1", res.ResultMessage);
                    return res;
                }
                
                DataRow r = siteDt.Rows[0];
                DataRow rUserInfo= userDtbUserInfo.Rows[0];


                // The enterprise is the one whose 站点ID is the site row's ID. 0 or below means the
                // two tables do not match.
                int OUPID = DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select ID from [CIV_门户_企业信息表] where [站点ID]={DBTool.ToInt(r["ID"])}", out err));

                if (OUPID <= 0)
                {
                    res.ResultCode = -200;
                    res.ResultMessage = "企业和站点信息不匹配，请联系管理员";
                    ErrorLoger.WriteLog("E-1", res.ResultMessage);
                    return res;
                }

                #region 创建子站账户
                string rootUrl = $"http://{r["服务器地址"].ToString()}:{r["服务器端口号"].ToString()}/";
                // The child receives the account fields as stored in FLOW_USERS, password value
                // included. ouID stays empty, and the group 一般用户 is used by name.
                string item = $"{rootUrl}/Cityinterface/rest/services/Portal.svc/AddUser_Single?ouID=&ouName={"一般用户"}&ouRemark=&loginName={DBTool.ToString(rUserInfo["工号"])}&password={DBTool.ToString(rUserInfo["password"])}&userName={DBTool.ToString(rUserInfo["名称"])}&phone={DBTool.ToString(rUserInfo["phone"])}&email={DBTool.ToString(rUserInfo["email"])}&ddid={DBTool.ToString(rUserInfo["ddid"])}&wxid={DBTool.ToString(rUserInfo["wxid"])}";
                string data = GetUrlResponse(item);
                if (string.IsNullOrWhiteSpace(data))
                {
                    res.ResultCode = -200;
                    res.ResultMessage = "用户信息分发失败";
                    ErrorLoger.WriteLog("E-2", res.ResultMessage);
                    return res;
                }
                AddUserResult newRes = JsonConvert.DeserializeObject<AddUserResult>(data);
                if (!newRes.success)
                {
                    res.ResultCode = -200;
                    res.ResultMessage = newRes.message;
                    ErrorLoger.WriteLog("E-3", res.ResultMessage);
                    return res;
                }

                #endregion

                #region 维护新的用户信息扩展表
                string curtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The local extension row is written only after the child account exists. Each
                // failing step logs under its own tag, E-1 to E-4, but returns the same code -200.
                DataBaseHelper.ExecuteNonQuery(
                    string.Format("insert into CIV_门户_用户信息扩展表 (用户ID,名称,加入企业时间,申请渠道,所属企业ID,是否为管理员,备注,[登陆时间]) values('{0}','{1}',getdate(),'微信','{2}','0','','{3}')",
                     DBTool.ToInt(string_uid), SqlText(DBTool.ToString(rUserInfo["名称"])), OUPID, curtime), out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    res.ResultCode = -200;
                    res.ResultMessage = err;
                    ErrorLoger.WriteLog("E-4", res.ResultMessage);
                    return res;
                }

                #endregion
            }
            catch (Exception ex)
            {
                res.ResultCode = -200;
                res.ResultMessage = ex.Message;
                return res;
            }

            res.ResultCode = 200;
            return res;
        }
        /// <summary>
        /// 通过code换取用户的微信登陆名称
        /// </summary>
        /// <param name="code"></param>
        /// <returns>
        /// DataList[0]=工号
        /// DataList[1]=站点代码
        /// DataList[2]=UID
        /// </returns>
        public ResultData<string> GetLoginName(string code)
        {
            ResultData<string> res = new ResultData<string>();
            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    throw new Exception("code不能位空");
                }
                QCloudAPI_SDK.Module.WXUserInfo data = QCloudHelper.GetWXUserInfo(code, "");
                if (data != null)
                {
                    #region 本站获取
                    string loginName = "";
                    string siteNo = "";
                    // Looks up the local account bound to the WeChat user that this code was
                    // exchanged for.
                    string sql = $@"SELECT 用户ID,工号 FROM FLOW_USERS WHERE WXID='{SqlText(data.userid)}'";

                    DataTable user = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (user == null)
                    {
                        throw new Exception("用户查询异常");
                    }

                    // No bound account is still a success, with DataList holding two empty
                    // strings. A bound account yields three entries, the third being the user ID,
                    // so the two cases differ in count.
                    if (user.Rows.Count == 0)
                    {
                        res.DataList.Add(loginName);
                        res.DataList.Add(siteNo);
                        res.Success();
                        return res;
                    }

                    DataRow dr = user.Rows[0];
                    loginName = DBTool.ToString(dr["工号"]);
                    int uid= DBTool.ToInt (dr["用户ID"]);

                    // The site code comes from the enterprise of the extension row with the latest
                    // 登陆时间, the value UpdateUserBaseInfo stamps when given a site. A user with no
                    // extension row gets an empty site code.
                    string sql1 = $@" select [站点代码] from [CIV_门户_站点资源表] 
                                    where [ID] in
                                        ( select [站点ID] from [CIV_门户_企业信息表] 
                                                    where [ID]  in 
                                                    (
                                                    select top(1) [所属企业ID] from [CIV_门户_用户信息扩展表]
                                                     where [用户ID]={uid} order by [登陆时间] desc
                                                    )
                                        )";
                    siteNo = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql1));

                    res.DataList.Add(loginName);
                    res.DataList.Add(siteNo);
                    res.DataList.Add(uid.ToString());
                    res.Success();
                    return res;
                    #endregion
                }
                else
                {
                    throw new Exception("微信服务器放回结果异常");
                }
            }
            catch (Exception ex)
            {
                res.Exception(ex);
                return res;
            }

        }

        /// <summary>
        /// 获取微信状态二合一时，获取微信nickName
        /// </summary>
        /// <param name="code"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public WXUserInfo GetWXUserInfo(string code, string state)
        {
            WXUserInfo data = new WXUserInfo();
            try
            {
                // state is the CIV_TEMP_DIC key under which the WeChat result is stored and read,
                // so both paths below need it.
                if (string.IsNullOrEmpty(state))
                {
                    throw new Exception("state参数为空");
                }
                string errMsg = "";
                // CIV_TEMP_DIC is created on first use with KeyName as primary key, so one state
                // holds at most one row. SimulateWxScanCode deletes before inserting for that
                // reason.
                if (!DataBaseHelper.ExistTable("CIV_TEMP_DIC", out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("CREATE TABLE [dbo].[CIV_TEMP_DIC](" +
                                                    "[ID] [int] IDENTITY(1,1) NOT NULL," +
                                                    "[KeyName] [varchar](500) NOT NULL," +
                                                    "[KeyValue] [varchar](8000) NULL," +
                                                    "[CacheType] [varchar](50) NULL," +
                                                    "[CacheTime] [datetime] NULL," +
     " CONSTRAINT [PK_CIV_TEMP_DIC] PRIMARY KEY CLUSTERED " +
    "(" +
       " [KeyName] ASC" +
    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]" +
    ") ON [PRIMARY]", out errMsg);

                }
                // Error text from either the existence check or the create stops the call.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }

                // The stored record for state is read back and, when an account is bound,
                // completed with its user ID and a fresh token.
                if (string.IsNullOrWhiteSpace(code))
                {//多次轮询获取微信验证状态过程
                    return SimulateWxScanCodeAfterLogin(state);
                }

                // With a code, the WeChat user is fetched with this state and then stored under it
                // by SimulateWxScanCode, whose result is returned.
                WXUserInfo account = QCloudHelper.GetWXUserInfo(code, state);
                if (account == null)
                {
                    throw new Exception("微信服务器返回异常");
                }
                data = account;
                return SimulateWxScanCode(data.userid,state,data);

            }
            catch (Exception ex)
            {
                data.ResultCode = -200;
                data.ResultMessage = ex.Message;
            }
            return data;
        }

        public ResultWithoutData QueryUserBindState(string site, string wxid)
        {
            ResultWithoutData res = new ResultWithoutData();
            try
            {
                string err = "";
                #region 参数合理性判断
                //step1 微信信息是否失效---已在其外侧判断
                //step2 微信是否已注册账户
                int srcWXuid= DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select 用户ID from FLOW_USERS where wxid = '{SqlText(wxid)}'", out err));
                // The outcomes are tested in order, and the first match returns: 101 no account
                // has this WeChat ID; 104 the account belongs to the site's enterprise; 102 it has
                // no enterprise at all; 103 it belongs only to other enterprises. Example: user in
                // enterprises 4 and 6 → 104 when the site maps to 6, 103 when it maps to 8.
                if(srcWXuid<=0)
                {
                    res.ResultCode = 101;
                    res.ResultMessage = "未注册过的全新用户";
                    return res;
                }

               
                //step3 微信是否已绑定到指定站点
                int targetOUId= DBTool.ToInt (DataBaseHelper.ExecuteScalar($"select ID from [CIV_门户_企业信息表] where [站点ID]=(select ID from [CIV_门户_站点资源表] where [站点代码]='{SqlText(site)}')", out err));
                // A site code that matches nothing leaves targetOUId at whatever DBTool.ToInt
                // gives for no result, so this count then finds no row unless an extension row
                // uses that ID.
                if(DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select count(*) from [CIV_门户_用户信息扩展表] where 所属企业ID={targetOUId} and [用户ID]={srcWXuid} ",out err))>0)
                {
                    res.ResultCode = 104;
                    res.ResultMessage = "已经是目标企业的用户";
                    return res;
                }

                //step4 微信是否已被注册，但是是一般用户
                if (DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select count(*) from [CIV_门户_用户信息扩展表] where [用户ID]={srcWXuid} ", out err))==0)
                {
                    res.ResultCode = 102;
                    res.ResultMessage = "已经注册过的一般用户";
                    return res;
                }
                //step5 微信是否已绑定到非指定站点
                res.ResultCode = 103;
                res.ResultMessage = "已经是别的企业的用户";
                    return res;

                #endregion
            }
            catch(Exception ex)
            {
                // Only an exception gives -200; the positive codes above are answers, not errors.
                res.ResultCode = -200;
                res.ResultMessage = ex.Message;
            }
            return res;
        }
        /// <summary>
        /// 前端调用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public ResultData<string> GetWXid(string code)
        {
            ResultData<string> out0 = new ResultData<string>();
            // Starts as a failure so every early return reports the authorization failure. The
            // result is switched to success only once the WeChat ID is added to DataList.
            out0.Exception(new Exception("微信授权失败"));
            QCloudAPI_SDK.Module.WXUserInfo res = QCloudHelper.GetWXUserInfo(code, "");
            if (res == null || string.IsNullOrWhiteSpace(res.userid))
            {
                return out0;
            }
            string opttime = DateTime.Now.ToString("yyyy-MM-dd HH-mm:ss");
            // Replaces any third-party account row for this ID with a fresh one holding the
            // current name and avatar. The transaction's outcome does not change the result.
            string istrsql = $@"delete CIV_门户_第三方帐号表 where 帐号ID='{SqlText(res.userid)}'";
            string istrsql2 = @"insert into [CIV_门户_第三方帐号表] ([帐号ID]
                        ,[帐号昵称]
                        ,[帐号头像]
                        ,[帐号来源]
                        ,[关联时间]) values('" + SqlText(res.userid) + "','" + SqlText(res.name) + "','" + SqlText(res.avatar) + "','微信','" + opttime + "')";
            ArrayList arraylist = new ArrayList();
            arraylist.Add(istrsql);
            arraylist.Add(istrsql2);
            DataBaseHelper.ExecuteTransation(arraylist);
            if (res != null && !string.IsNullOrWhiteSpace(res.userid))
            {
                out0.DataList.Add(res.userid);
                out0.Success();

            }
            return out0;
        }
        /// <summary>
        /// 已审批的DMA客户企业列表
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ResultData<string> FetchExistDMAGroups(string name)
        {
            ResultData<string> res = new ResultData<string>();
            try
            {
                string err = "";
                // Matches top-level type-1 groups marked DMA客户 whose name contains the text. An
                // empty or null name matches them all, since the pattern becomes %%. A null table
                // makes the loop throw, and the catch returns -200.
                DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT 名称 FROM FLOW_GROUPS WHERE 类型=1 AND 级别=1 AND 备注='DMA客户' AND 名称 LIKE '%" + SqlText(name) + "%'", out err);
                foreach (DataRow r in dt.Rows)
                {
                    res.DataList.Add(Convert.ToString(r["名称"]));
                }
                res.ResultCode = 200;
                res.ResultMessage = "获取成功";
                return res;
            }
            catch (Exception ex)
            {
                res.ResultCode = -200;
                res.ResultMessage = ex.Message;
                return res;
            }

        }
        /// <summary>
        /// 获取微信账户信息
        /// </summary>
        /// <param name="state">state</param>
        /// <returns></returns>
        public QCloudAPI_SDK.Module.WXUserInfo GetWXUserBaseInfo(string state)
        {
            QCloudAPI_SDK.Module.WXUserInfo data = new QCloudAPI_SDK.Module.WXUserInfo();
            try
            {
                if (string.IsNullOrEmpty(state))
                {
                    throw new Exception("state参数为空");
                }
                string err = "";
                // Reads the JSON that SimulateWxScanCode stored under state. Unlike
                // SimulateWxScanCodeAfterLogin, it neither looks up the local account nor issues a
                // token, so it returns the record exactly as stored.
                string strwx = Convert.ToString(DataBaseHelper.ExecuteScalar(@"SELECT KEYVALUE FROM CIV_TEMP_DIC WHERE KEYNAME='" + SqlText(state) + "'", out err));
                if (string.IsNullOrEmpty(strwx))
                {
                    throw new Exception("没有对应的数据库记录信息");
                }

                data = JsonConvert.DeserializeObject<QCloudAPI_SDK.Module.WXUserInfo>(strwx);
                if (data == null)
                {
                    throw new Exception("解析用户信息失败");
                }
                data.ResultCode = 200;
                data.ResultMessage = "获取成功";
                data.ResultCode = 200;
                data.ResultMessage = "";
                return data;
            }
            catch (Exception ex)
            {
                data.ResultCode = -200;
                data.ResultMessage = ex.Message;
            }
            return data;
        }

        public string SimulationWXLogin(string wxid,string state)
        {
            // Runs the scan step and then the polling step for a given WeChat ID without a real
            // scan. It returns an empty string on success and the first failure message otherwise.
            try
            {
                
                if (string.IsNullOrEmpty(state))
                {
                    throw new Exception("state参数为空");
                }
                if (string.IsNullOrEmpty(wxid))
                {
                    throw new Exception("wxid参数为空");
                }
                
                WXUserInfo data = SimulateWxScanCode(wxid, state, null);
                if (data == null)
                {
                    return "微信扫码失败";
                }
                if (data.ResultCode <= 0)
                {
                    return data.ResultMessage;
                }

                // The scan step must have found a bound local account; without one there is
                // nothing to log in as.
                if (string.IsNullOrWhiteSpace(data.CivUserID))
                {
                    return "模拟微信id未绑定账户，无法模拟登陆";
                }

                // The polling step reads back what the scan step just stored under the same state,
                // and it must yield a user ID again.
                data = SimulateWxScanCodeAfterLogin(state);
                if (data == null)
                {
                    return "微信扫码后前端轮询失败";
                }
                if (data.ResultCode <= 0)
                {
                    return data.ResultMessage;
                }
                if(string.IsNullOrWhiteSpace(data.CivUserID))
                {
                    return "微信扫码后前端轮询失败";
                }

            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return "";
        }

        public WXUserInfo SimulateWxScanCodeAfterLogin(string state)
        {
            WXUserInfo data = new WXUserInfo();
            try
            {
                if (string.IsNullOrEmpty(state))
                {
                    throw new Exception("state参数为空");
                }

                string err;
                // Reads the scan record for state. A missing record means nothing was stored under
                // that state yet, and the call returns -200.
                string strwx = Convert.ToString(DataBaseHelper.ExecuteScalar(@"SELECT KEYVALUE FROM CIV_TEMP_DIC WHERE KEYNAME='" + SqlText(state) + "'", out err));
                if (string.IsNullOrEmpty(strwx))
                {
                    throw new Exception("没有对应的数据库记录信息");
                }

                data = JsonConvert.DeserializeObject<QCloudAPI_SDK.Module.WXUserInfo>(strwx);
                if (data == null)
                {
                    throw new Exception("解析用户信息失败");
                }
                // A record stored before the WeChat ID was bound to an account has no CivUserID,
                // so the user is looked up again by WXID. The lookup result is not written back to
                // CIV_TEMP_DIC.
                if (string.IsNullOrEmpty(data.CivUserID))
                {
                    string sql = $"SELECT 用户ID FROM FLOW_USERS WHERE WXID='{SqlText(data.userid)}'";
                    string userid = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                    data.CivUserID = userid;
                }
                if (!string.IsNullOrEmpty(data.CivUserID))
                {
                    // Convert.ToInt32 throws on a non-numeric ID and GenerateToken throws when the
                    // user row is gone; both end in -200 through the catch.
                    data.CivToken = GenerateToken(Convert.ToInt32(data.CivUserID));
                }
                data.ResultCode = 200;
                data.ResultMessage = "获取成功";
            }
            catch (Exception ex)
            {
                data.ResultCode = -200;
                data.ResultMessage = ex.Message;
            }
            return data;
        }
        /// <summary>
        /// 获取微信账户信息
        /// </summary>
        /// <param name="wxid">微信id</param>
        /// <param name="state">state</param>
        /// <param name="data">已获取的微信信息，可为空</param>
        /// <returns></returns>
        public WXUserInfo SimulateWxScanCode(string wxid, string state, WXUserInfo data)
        {
            // data may already carry the WeChat name and avatar, as GetWXUserInfo passes it.
            // SimulationWXLogin passes null, so the stored record then has no name or avatar.
            if (data == null)
            {
                data = new WXUserInfo();
            }
            try
            {
                if (string.IsNullOrEmpty(state))
                {
                    throw new Exception("state参数为空");
                }
                if (string.IsNullOrEmpty(wxid))
                {
                    throw new Exception("wxid参数为空");
                }

                #region 删除一年前数据

                string err = "";
                // Each scan first purges USER cache rows older than one year, comparing CacheTime
                // with now minus one year written as yyyy-MM-dd HH:mm:ss.
                string sql = @"DELETE FROM CIV_TEMP_DIC WHERE CACHETYPE='USER' AND CACHETIME<'";
                DateTime date = DateTime.Now;
                date = date.AddYears(-1);
                DataBaseHelper.ExecuteNonQuery(sql + date.ToString("yyyy-MM-dd HH:mm:ss") + "'", out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    throw new Exception(err);
                }
                
                #endregion

                #region 查询微信id
                // A bound account sets CivUserID and a fresh token in the record. An unbound
                // WeChat ID is stored without them, and a later poll looks the account up again.
                string userid = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT 用户ID FROM FLOW_USERS WHERE WXID='" + SqlText(wxid) + "'"));
                if (!string.IsNullOrWhiteSpace(userid))
                {
                    data.CivUserID = userid;
                    data.CivToken = GenerateToken(Convert.ToInt32(data.CivUserID));
                }

                data.userid = wxid;
                #endregion

                #region 存储微信登陆信息
                // The third-party account write has its own try, so a failure there is only logged
                // and the state record is still stored.
                try
                {
                    int cnt = Convert.ToInt32(DataBaseHelper.ExecuteScalar("SELECT COUNT(*) FROM CIV_门户_第三方帐号表 WHERE 帐号ID='" + SqlText(data.userid) + "' AND 帐号来源='微信'", out err));
                    // A count of 0 inserts a new account row with the current time. A count above
                    // 0 refreshes only name and avatar and keeps the existing 关联时间.
                    if (cnt == 0)
                    {
                        DataBaseHelper.Insert("CIV_门户_第三方帐号表",
                            DbPara.New("帐号ID", data.userid),
                             DbPara.New("帐号昵称", data.name),
                             DbPara.New("帐号头像", data.avatar),
                             DbPara.New("帐号来源", "微信"),
                             DbPara.New("关联时间", DateTime.Now));
                    }
                    else if (cnt > 0)
                    {
                        DataBaseHelper.Update("CIV_门户_第三方帐号表", "帐号ID='" + SqlText(data.userid) + "'",
                         DbPara.New("帐号昵称", data.name),
                         DbPara.New("帐号头像", data.avatar));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "GetWXUserInfo", "CityServer.Portal", 1, "第三方帐号表", ex.Message, DBTool.GetClientIP());
                }

                #endregion

                // The whole object, CivUserID and CivToken included, is serialized as the state
                // value. The old row is deleted first because KeyName is the primary key.
                string dataJson = JsonConvert.SerializeObject(data);
                DataBaseHelper.ExecuteNonQuery("DELETE FROM CIV_TEMP_DIC WHERE KEYNAME='" + SqlText(state) + "'", new DbPara[] { });
                int insert = DataBaseHelper.Insert("CIV_TEMP_DIC", DbPara.New("KEYNAME", state),
                             DbPara.New("KEYVALUE", dataJson),
                             DbPara.New("CacheType", "USER"),
                             DbPara.New("CacheTime", DateTime.Now));
                // Exactly one inserted row is required, and anything else returns -200, even
                // though the purge and account writes above have already run.
                if (insert != 1)
                {
                    throw new Exception("CIV_TEMP_DIC存储微信信息失败");
                }
                Logger.Append(DateTime.Now, "GetWXUserInfo", "CityServer.Portal", 1, "获取微信ID", data.userid, DBTool.GetClientIP());
                data.ResultCode = 200;
                data.ResultMessage = "获取成功";

                return data;
            }
            catch (Exception ex)
            {
                data.ResultCode = -200;
                data.ResultMessage = ex.Message;
                return data;
            }
        }
        public string CheckWxService()
        {
            try
            {
                // Checks that the fixed test WeChat ID is bound to a local account and that
                // GenerateToken returns a non-empty token for it. An empty string means both held,
                // anything else is the failure text, and both outcomes are logged.
                string wxid = "test-wxid-0000";
                string engID = DBTool.ToString (DataBaseHelper.ExecuteScalar("SELECT 用户ID FROM FLOW_USERS WHERE WXID='" + wxid + "'"));
                if(string.IsNullOrWhiteSpace(engID))
                {
                    throw new Exception ( "模拟微信登陆账户丢失:test-wxid-0000");
                }
                if(string.IsNullOrWhiteSpace(GenerateToken(Convert.ToInt32 ( engID ) )))
                {
                    throw new Exception("登陆获取token失败");
                }
                Logger.Append(DateTime.Now, "GetWXUserInfo", "CityServer.Portal", 1, "第三方帐号表", "模拟微信登陆成功", DBTool.GetClientIP());
                return "";
            }
            catch(Exception ex)
            {
                Logger.Append(DateTime.Now, "GetWXUserInfo", "CityServer.Portal", 1, "第三方帐号表", "模拟微信失败:"+ex.Message, DBTool.GetClientIP());
                return ex.Message;
            }
        }

        public string CheckUserJoinApply()
        {
            string err = "";
            // A join request counts as pending while no row of CIV_门户_消息推送中心表 has a 消息来源ID equal
            // to the extension row's ID. The push recorded below carries that ID as msgSourceId.
            DataTable unpushDtb = DataBaseHelper.ExecuteDataTable( @"select T1.*,T2.[消息来源ID] from [CIV_门户_用户信息扩展表] T1
                           left join [CIV_门户_消息推送中心表] T2 on T1.ID=T2.[消息来源ID]
                           where T2.[消息来源ID] is null"
                           ,out err );
            if(unpushDtb==null)
            {
                return err;
            }
            foreach(DataRow unpushmsg in unpushDtb.Rows)
            {
                int uae_id = DBTool.ToInt(unpushmsg["ID"]);  
                string uae_uid= DBTool.ToString (unpushmsg["用户ID"]);
                string user_name = DBTool.ToString(unpushmsg["名称"]);
                string join_ou_time = DBTool.ToString(unpushmsg["加入企业时间"]);
                string ou_name = "";
                int ou_id= DBTool.ToInt(unpushmsg["所属企业ID"]);
                // The recipients are the enterprise's 认证发起人ID, when exactly one enterprise row
                // matches and the ID is above 0, plus every admin of the enterprise, each user ID
                // once.
                string sql_search_ouinfo = string.Format ( @"select [认证发起人ID],[企业名称] from [CIV_门户_企业信息表] where ID={0}",ou_id);
                string sql_search_administractor = string.Format(@"select [用户ID] from [CIV_门户_用户信息扩展表] where [所属企业ID]={0} and [是否为管理员]=1", ou_id);
                List<int> dataList = new List<int>();//用户账户id
                DataTable ouInfoDt= DataBaseHelper.ExecuteDataTable(sql_search_ouinfo,out err);
                // Any failed query returns its error at once and leaves the remaining requests
                // unprocessed.
                if(ouInfoDt==null)
                {
                    return err;
                }
                if(ouInfoDt.Rows.Count==1)
                {
                    int user_uid = DBTool.ToInt(ouInfoDt.Rows[0]["认证发起人ID"]);
                    if(user_uid> 0)
                    {
                        dataList.Add(user_uid);
                    }
                    ou_name = DBTool.ToString(ouInfoDt.Rows[0]["企业名称"]);
                }

                DataTable managerInfo = DataBaseHelper.ExecuteDataTable(sql_search_administractor, out err);
                if (managerInfo != null)
                {
                    foreach (DataRow itemmanager in managerInfo.Rows)
                    {
                        int user_uid = DBTool.ToInt(itemmanager["用户ID"]);
                        if (!dataList.Contains(user_uid))
                        {
                            dataList.Add(user_uid);
                        }

                    }

                }

                // A request with no recipient is skipped. It stays pending and is looked at again
                // on every later call.
                if (dataList.Count == 0)
                {
                    continue;
                }


                DataTable userInfoRes = DataBaseHelper.ExecuteDataTable($"select [wxid],用户ID from [FLOW_USERS] where [用户ID] in ({string.Join(",", dataList)})", out err);
                if (userInfoRes == null)
                {
                    return err;
                }
                foreach (DataRow item in userInfoRes.Rows)
                {
                    string _wxid = DBTool.ToString(item["wxid"]);
                    int _uid = DBTool.ToInt(item["用户ID"]);
                    // Only recipients with a bound WeChat ID get a push. The message names the
                    // applicant and the enterprise, its link carries the applicant's user ID as
                    // applyId, and senderUid 1 is passed as is.
                    if (!string.IsNullOrWhiteSpace(_wxid))
                    {
                        PushMsgInfo pusInfo = new PushMsgInfo
                        {
                            msgJson = MsgPushOper.CreateMsgJO(user_name + "申请加入" + ou_name + "，请您审核！", "请点击审核或前往Web端审核!", new List<string>() { user_name, join_ou_time }).ToString(),
                            senderUid = 1,
                            receiverId = _wxid,
                            receiverUid = _uid,
                            msgSource = "CIV_门户_消息推送中心表",
                            msgSourceId = uae_id,
                            url= "http://portal-host.example/web4/mobile/index_evteza.html#/CheckUserJoin?applyId="+uae_uid
                        };
                        MsgPushOper.RecordMsgPush(MsgPushType.用户申请加入企业通知, pusInfo);
                    }
                }

            }
            return "";
        }
        /// <summary>
        /// 微信工单推送成功回调
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public string CheckWXCallBack(string response)
        {
            // Ignores the callback body and always answers success.
            return "success";
        }
        /// <summary>
        /// 微信推送服务入口
        /// </summary>
        /// <returns>错误echo</returns>
        public string WXDoingPush()
        {
            // Compares today's doing-box IDs with the list kept from the previous call, and
            // replaces that list before pushing, so a case whose push fails is not offered again.
            // On the first call after the process starts the kept list is empty, so every current
            // ID counts as new. Example: previous 5,7 and current 5,7,9 → only 9 is pushed.
            List<string> nowID0List = GetCurDoingID0List();
            List<string> newID0List = GetNewID0List(nowID0List, preID0List);
            SetPreDoingID0List(nowID0List);

            //首次为空
            if (newID0List.Count == 0)
            {
                //无需更新
                return "";
            }

            // The IDs go into an IN list as they are; they come from the ID0 column read by
            // GetCurDoingID0List.
            string ID0Str = string.Join(",", newID0List);
            List<CaseMsgInfo> newGDMsgInfoList = GetNewGDDetail(ID0Str);
            if (newGDMsgInfoList.Count == 0)
            {
                return "";
            }
            // The token is fetched only when there is at least one case message to send.
            string wxToken = GetWXToken();
            if (string.IsNullOrWhiteSpace(wxToken))
            {
                return "获取微信token失败";
            }
            string err = StartPush(newGDMsgInfoList, wxToken);
            if (!string.IsNullOrWhiteSpace(err))
            {
                // Push errors are logged with this site's code and also returned to the caller.
                Logger.Append("WXDoingPush", "CityServer.Portal.dll", 0, "err", err, GetSiteCode());
            }
           
            return err;
        }

        public string StartPush(List<CaseMsgInfo> newGDMsgInfoList, string wxToken)
        {
            string err = "";
            // Each case becomes one template message. first and remark are fixed texts, and
            // keyword1 to keyword5 carry case number, type, handler, dispatcher and handle time in
            // that order, all in one colour. The message goes to the handler's WeChat ID with the
            // page link built by CreatPushUrl.
            foreach (var item in newGDMsgInfoList)
            {
                JsonObject contentJo = new JsonObject();

                #region 使用标准城管模板
                //将会使用我们已给新的微信模板---就是http请求中各参数的名称会变，值个数一样。
                JsonObject data = new JsonObject();
                JsonObject first = new JsonObject();
                first["value"] = "您收到了一个新的工作任务";
                data["first"] = first;

                JsonObject keyword1 = new JsonObject();
                keyword1["value"] = item.caseNo;
                keyword1["color"] = "#173177";
                data["keyword1"] = keyword1;

                JsonObject keyword2 = new JsonObject();
                keyword2["value"] = item.caseType;
                keyword2["color"] = "#173177";
                data["keyword2"] = keyword2;

                JsonObject keyword3 = new JsonObject();
                keyword3["value"] = item.doMan;
                keyword3["color"] = "#173177";
                data["keyword3"] = keyword3;

                JsonObject keyword4 = new JsonObject();
                keyword4["value"] = item.dispactMan;
                keyword4["color"] = "#173177";
                data["keyword4"] = keyword4;

                JsonObject keyword5 = new JsonObject();
                keyword5["value"] = item.dispactTime;
                keyword5["color"] = "#173177";
                data["keyword5"] = keyword5;

                JsonObject remark = new JsonObject();
                remark["value"] = "点击办理";
                data["remark"] = remark;

                contentJo["touser"] = item.wxId;
                contentJo["template_id"] = tplId;
                //微信菜单下网页设置的根url+点击后要跳转拼接的url
                contentJo["url"] = item.url;

                contentJo["data"] = data;

                #endregion

                // Errors from all messages are appended to one string without separators. The loop
                // goes on after a failure, so every case is tried.
                string res = FWHModule.FWHPushMsg(wxToken, contentJo);

                if (string.IsNullOrWhiteSpace(res))
                {
                    err += "网络异常";
                }
                else
                {
                    WXPushRet pushRet = JsonConvert.DeserializeObject<WXPushRet>(res);
                    if (pushRet == null)
                    {
                        err += "微信返回结果解析异常";
                    }
                    else
                    {
                        // errcode 0 is success. Any other code adds errmsg to the result and logs
                        // the full content.
                        if (pushRet.errcode != 0)//errcode 42001-access token 过期
                        {
                            err += pushRet.errmsg;
                            Logger.Append("FWHPushMsg", "CityServer.Portal.dll", 0, "error", "content:" +contentJo.ToString()
                                                                      + ",err:" + pushRet.errmsg, DBTool.GetClientIP());
                        }
                        else
                        {
                            Logger.Append("FWHPushMsg", "CityServer.Portal.dll", 0, "工单推送成功", "content:" + contentJo.ToString(), DBTool.GetClientIP());
                        }
                    }
                }
            }
            return err;
        }
        /// <summary>
        /// 通过数据字典获取站点号
        /// </summary>
        /// <returns></returns>
        public string GetSiteCode()
        {
            // Reads 站点代码 from the workflow data dictionary and turns null or whitespace into an
            // empty string.
            string siteNo = WorkFlowSupport.getDataDictValue("站点代码");
            if (string.IsNullOrWhiteSpace(siteNo))
            {
                siteNo = "";
            }
            return siteNo;
        }

        /// <summary>
        /// 协定通过案件ID0生成可以用于H5业务指定的站点推送
        /// </summary>
        /// <param name="siteNo"></param>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public string CreatPushUrl(string siteNo, string loginName, string eventCode, string caseNo)
        {
            // Builds the mobile case-detail link on the main service, with code always 1 and the
            // other values appended as given. A space in any value survives until GetNewGDDetail
            // removes all spaces from the link.
            string rootUrl = GetMainServiceUrl();
            string setcode = "1";
            return rootUrl + "/web4/mobile/index_evteza_gd.html#/DoingCaseDetail_evteza_wxmsg?hasRirectNewUrl=1&code=" + setcode + "&site=" + siteNo + "&loginName=" + loginName+"&eventCode="+eventCode+"&caseNo="+caseNo;
        }
        public string GetMainServiceUrl()
        {
            // Tries ConnectionStringManager.MainServerUrl, then the MainServerUrl app setting,
            // then a built-in default, taking the first that is not blank.
            string url = ConnectionStringManager.MainServerUrl;
            if(string.IsNullOrWhiteSpace(url))
            {
                url = ConfigurationManager.AppSettings["MainServerUrl"];
                if(string.IsNullOrWhiteSpace(url))
                {
                    url = "https://portal-host.example";
                }
            }
            return url;
        }
        /// <summary>
        /// 准备sql
        /// </summary>
        /// <returns></returns>
        public string GetCaseNumSql()
        {
            // Only the date part is kept, and it is compared against 承办时间. So only tasks taken on
            // after the start of the current day are included, and tasks from earlier days never
            // enter the push comparison.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // The doing-box query is built by EventMethod with all ten filter arguments empty.
            string sql = EventMethod.GetDoingBoxSqlByNodeName2("","","","","","","","","","");
            string sqlRes = $"{sql} and 承办时间>'{today}'";
            return sqlRes;
        }
        /// <summary>
        /// 获取自承办时间开始以来的任务信息
        /// </summary>
        /// <param name="ID0Str"></param>
        /// <returns></returns>
        public List<CaseMsgInfo> GetNewGDDetail(string ID0Str)
        {
            List<CaseMsgInfo> ret = new List<CaseMsgInfo>();
            string sql = GetCaseNumSql();
            // Wraps the doing-box query and keeps only rows whose ID0 is in the new list.
            DataTable dtGd = DataBaseHelper.ExecuteDataTable("select * from ("+sql+") T where ID0 in (" + ID0Str + ")");
            if (dtGd == null)
            {
                return ret;
            }
            string siteNo = GetSiteCode();

            #region 整理登陆账户
            // Collects each handler ID once, so one FLOW_USERS query fetches all their WeChat IDs.
            // Handlers without a wxid are left out by that query.
            List<int> accounts = new List<int>();
            foreach (DataRow itemGd in dtGd.Rows)
            {
                int now_uid = DBTool.ToInt(itemGd["承办人ID"]);
                if (!accounts.Contains(now_uid))
                {
                    accounts.Add(now_uid);
                }
            }

            #endregion
            DataTable dtUserInfo = DataBaseHelper.ExecuteDataTable($"select 用户ID, [工号] ,wxid from [FLOW_USERS] where wxid is not null and wxid<>'' and [用户ID] in ({string.Join(",", accounts)})", new DbPara[] { });
            if (dtUserInfo == null || dtUserInfo.Rows.Count == 0)
            {
                return ret;
            }
            foreach (DataRow gd in dtGd.Rows)
            {
                #region 案件消息

                CaseMsgInfo c = new CaseMsgInfo();
                string eventCode = DBTool.ToString(gd["事件编号"]);
                string caseNo= DBTool.ToString(gd["案件编号"]);

                int now_uid = DBTool.ToInt(gd["承办人ID"]);
                // DataTable.Select finds the handler's row in memory. A handler missing there, or
                // with a blank WeChat ID, is logged and the case skipped, so it produces no
                // message.
                var now_user = dtUserInfo.Select("用户ID=" + now_uid);//当前承办人账户
                if (now_user == null||now_user.Length==0)
                {
                    Logger.Append("WXDoingPush", "CityServer.Portal.dll", 0, "err", eventCode+"-"+caseNo+ "未获取到承办人wxid,无法推送", GetSiteCode());
                    continue;
                }
                var now_user0 = now_user[0];
                string now_wxid = DBTool.ToString(now_user0["wxid"]);
                if(string.IsNullOrWhiteSpace(now_wxid))
                {
                    Logger.Append("WXDoingPush", "CityServer.Portal.dll", 0, "err", eventCode + "-" + caseNo + "未获取到承办人wxid,无法推送", GetSiteCode());
                    continue;
                }
                c.wxId = now_wxid;
                string now_loginName= DBTool.ToString(now_user0["工号"]);//主要用于昵称，非唯一标识符
                c.loginName = now_loginName;

                string runUrl = CreatPushUrl(siteNo, now_loginName,eventCode, caseNo);
                c.url = runUrl.Replace(" ", "");

                c.caseNo = caseNo; //"工单编号";9

                string caseType0= DBTool.ToString(gd["活动名称"]);
                string caseType1 = DBTool.ToString(gd["流程名称"]);

                c.caseType = caseType1 + "-" + caseType0;// "业务类型";7

                string preDoMan = DBTool.ToString(gd["前承办人"]);
                // 移交方向 above 0 means a forward hand-over, 0 or below a return. Example: 前承办人 X
                // with 移交方向 1 gives X移交, and with -1 gives X回退.
                int type = DBTool.ToInt(gd["移交方向"])>0?1:2;//2退回
                string transOrder = type == 1 ? "移交" : "回退";
                c.dispactMan = preDoMan + transOrder;// "转派人";13

                c.dispactTime = DBTool.ToString(gd["承办时间"]);//"承办时间";8
                c.doMan = DBTool.ToString(gd["承办人"]);//"承办人"

                #endregion

                ret.Add(c);
            }


            return ret;
        }

        public List<string> GetNewID0List(List<string> curID0List, List<string> prID0List)
        {
            // Set difference: IDs in the current list but not in the previous one, each once.
            // Example: current 3,3,4 and previous 4 → 3.
            return curID0List.Except(prID0List).ToList();
        }

        public string GetWXTokenFromDB()
        {
            string err = "";
            // Reads the stored access token for one fixed APPID. Non-main sites reach this method
            // over HTTP through GetWXToken.
            return Convert.ToString (DBTool.ToString(DataBaseHelper.ExecuteScalar("select [TOKEN] from [沃海服务号信息] where [APPID]='YOUR_WX_APPID'", out err)));
        }

        public void SetPreDoingID0List(List<string> ID0List)
        {
            // Refills the static list in place, so the next WXDoingPush on any instance in this
            // process compares against it.
            preID0List.Clear();
            preID0List.AddRange(ID0List);
        }
        /// <summary>
        /// 获取当前正在办理的任务信息，以数据表项的ID0进行标识
        /// </summary>
        /// <returns></returns>
        public List<string> GetCurDoingID0List()
        {
            List<string> ret = new List<string>();
            string sql = GetCaseNumSql();
            // A null table yields an empty list. The stored list then becomes empty, which makes
            // every ID count as new on the following call.
            DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT ID0 FROM ("+sql+") T ORDER BY ID0 ASC", new DbPara[] { });
            if(dt==null)
            {
                return ret;
            }
            foreach(DataRow r in dt.Rows)
            {
                ret.Add(DBTool.ToString(r["ID0"]));
            }

            return ret;

        }
        /// <summary>
        /// 是否为主站
        /// </summary>
        /// <returns></returns>
        public bool isMainSite()
        {
            // A site with no main-server URL configured counts as the main site.
            return string.IsNullOrWhiteSpace(ConnectionStringManager.MainServerUrl);
        }

        public string GetWXToken()
        {
            string token = "";
            try
            {
                if (isMainSite())
                {
                    token = GetWXTokenFromDB();
                }
                else
                {
                    // Non-main sites ask the main site's GetWXTokenFromDB over HTTP. That endpoint
                    // answers with a JSON string, hence the trimming below.
                    string url = GetMainServiceUrl() + "/CityInterface/rest/services/portal.svc/GetWXTokenFromDB";
                    token = GetUrlResponse(url);
                }
            }
            catch (Exception ex)
            {
                // On an exception, the message text is returned in place of the token.
                return ex.Message;
            }

            // Strips slashes, then backslashes, then double quotes from both ends. Example: a body
            // of abc wrapped in double quotes comes out as abc.
            token = token.Trim('/');
            token = token.Trim('\\');
            token = token.Trim('"');
            return token;
        }
        public string test()
        {
            string err = "";
            // Returns the 名称 of one FLOW_USERS row, or the error text, so the reply shows whether
            // the database answers.
            string ret = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out err));
            if(err!="")
            {
                return err;
            }
            return ret;
        }

        public string TestMsgCreate()
        {
            // This endpoint and the three after it hand straight to MsgPushOper and return its
            // text unchanged.
            return MsgPushOper.TestMsgCreate();
        }

        public string MsgPush()
        {
            return MsgPushOper.MsgPush();
        }

        public string ProbationEndTipMsg()
        {
            return MsgPushOper.ProbationEndTipMsg();
        }

        public string PortReleaseTipMsg()
        {
            return MsgPushOper.PortReleaseTipMsg();
        }

        public Results<EnterpriseInfoModel> queryEnterpriseInfo(string userID, string siteCode)
        {
            Results<EnterpriseInfoModel> res = new Results<EnterpriseInfoModel>();
            string errCode = "";
            string errMsg = "";
            // AuthorityManageOper does the lookup. Its code and message are copied into say, and
            // the single model it returns is wrapped in a one-item list even when it reports an
            // error.
            AuthorityManageOper oper = new AuthorityManageOper();
            List<EnterpriseInfoModel> list = new List<EnterpriseInfoModel>();
            EnterpriseInfoModel info = oper.queryEnterpriseInfo(userID, siteCode, out errCode, out errMsg);
            list.Add(info);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        public Status AddEnterpriseInfo(string userID, string userName, string enterpriseName, string type, string inviter, string site, string city)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // The new enterprise's ID from AuthorityManageOper comes back as text in info, next to
            // its code and message.
            int id = oper.AddEnterpriseInfo(userID, userName, enterpriseName, type, inviter, site, city, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = Convert.ToString(id);
            return status;
        }

        public Status InvitedJoinGroup(string site, string userID, string inviter, string userName)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // The operation's integer result is returned as text in info, next to its code and
            // message.
            int ret = oper.InvitedJoinGroup(site, userID, inviter, userName, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = Convert.ToString(ret);
            return status;
        }

        public Results<EnterpriseInfoModel> GetGroupsInfo(string site)
        {
            Results<EnterpriseInfoModel> res = new Results<EnterpriseInfoModel>();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            EnterpriseInfoModel info = oper.GetGroupsInfo(site, out errCode, out errMsg);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe.Add(info);
            return res;
        }

        public Results<GroupsInfoModel> GetAllGroupsInfoForUser(string userID)
        {
            Results<GroupsInfoModel> res = new Results<GroupsInfoModel>();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            List<GroupsInfoModel> list = oper.GetAllGroupsInfoForUser(userID, out errCode, out errMsg);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        public Status ChangeGroup(string groupID, string userID)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // Only the code and message from the switch are returned; info is not set.
            oper.ChangeGroup(groupID, userID, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            return status;
        }

        public Status GetOUNameBystationNo(string stationNo)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // The enterprise name found for the station number travels back in info.
            string ouName = oper.GetOUNameBystationNo(stationNo, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = ouName;
            return status;
        }

        public Status GetstationNoByID(int id)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // The station number found for the ID travels back in info.
            string stationNo = oper.GetstationNoByID(id, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = stationNo;
            return status;
        }

        public Status UnBindWeChat(string id)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            AuthorityManageOper oper = new AuthorityManageOper();
            // Unbinding goes through AuthorityManageOper; no child site is called from this
            // method.
            oper.UnBindWeChat(id, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            return status;
        }

        public Results<StationEntityOverView> GetStationEntites(string userID, string serverID, string serverIP, string queryKey, string inUse)
        {
            Results<StationEntityOverView> res = new Results<StationEntityOverView>();
            string errCode = "";
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            List<StationEntityOverView> list = new List<StationEntityOverView>();
            // The single overview object is wrapped in a one-item list.
            StationEntityOverView overView = oper.GetStationEntites(userID, serverID, serverIP, queryKey, inUse, out errCode, out errMsg);
            list.Add(overView);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        public Results<ServerInfo> GetServers(string userID, string serverID, string serverIP, string queryKey, bool getSource)
        {
            Results<ServerInfo> res = new Results<ServerInfo>();
            string errCode = "";
            string errMsg = "";
            int usedCount = 0;
            OMManageOper oper = new OMManageOper();
            List<ServerInfo> list = oper.GetServers(userID, serverID, serverIP, queryKey, getSource, out usedCount, out errCode, out errMsg);
            res.totalRcdNum = list.Count;
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            // info holds the used share in percent: usedCount × 100 / server count as float text,
            // or 0 when no server is listed. Example: 3 used of 4 → 75.
            res.say.info = list.Count == 0 ? "0" : (usedCount * 1f / list.Count * 100f).ToString();
            return res;
        }

        public Results<StationEntityMembers> GetEntitesMembers(string userID, string sortby, string sort, string queryKey, string getMemberList)
        {
            Results<StationEntityMembers> res = new Results<StationEntityMembers>();
            string errCode = "";
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            int totalCount = 0;
            // Only the exact text true asks for member lists; True or 1 does not.
            bool needMemberList = getMemberList == "true";
            List<StationEntityMembers> list = oper.GetEntitesMembers(userID, sortby, sort, queryKey, needMemberList, out totalCount, out errCode, out errMsg);
            res.totalRcdNum = totalCount;
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        public Results<EnterpriseUserItem> GetUserListByEnterpriseID(string userID, string enterpriseID, string queryKey)
        {
            Results<EnterpriseUserItem> res = new Results<EnterpriseUserItem>();
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            List<EnterpriseUserItem> list = oper.GetUserListByEnterpriseID(userID, enterpriseID, queryKey, out errMsg);
            // This operation reports no error code, so the status is derived here: 0000 for no
            // error text, 2001 otherwise.
            if (string.IsNullOrEmpty(errMsg))
            {
                res.say.statusCode = "0000";
            }
            else
            {
                res.say.statusCode = "2001";
            }
            res.say.errMsg = errMsg;
            res.totalRcdNum = list.Count;
            res.getMe = list;
            return res;
        }

        public Status CreateSite(string userID, string server)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            // Site creation happens in OMManageOper; its info text comes back with the code and
            // message.
            string info = oper.CreateSite(userID, server, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = info;
            return status;
        }

        public Status DestroySite(string userID, string entityName, string server)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            // Teardown of the named site happens in OMManageOper; its info text comes back with
            // the code and message.
            string info = oper.DestroySite(userID, entityName, server, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            status.info = info;
            return status;
        }

        public Results<ServerSourceHistory> GetServerSourceHistory(string userID, string hostID, string timeFrom, string timeTo, string keys)
        {
            Results<ServerSourceHistory> res = new Results<ServerSourceHistory>();
            string errCode = "";
            string errMsg = "";
            OMManageOper oper = new OMManageOper();
            List<ServerSourceHistory> list = oper.GetServerSourceHistory(userID, hostID, timeFrom, timeTo, keys, out errCode, out errMsg);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            // totalRcdNum is the number of history entries returned.
            res.totalRcdNum = list.Count;
            res.getMe = list;
            return res;
        }

        public Results<GroupStatisticsItem> GetGroupMembersStatistics()
        {
            Results<GroupStatisticsItem> res = new Results<GroupStatisticsItem>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;
            OMManageOper oper = new OMManageOper();
            List<GroupStatisticsItem> list = oper.GetGroupMembersStatistics(out totalCount, out errCode, out errMsg);
            res.say.statusCode = errCode;
            res.say.errMsg = errMsg;
            // totalRcdNum comes from the operation's own total, not from the list length.
            res.totalRcdNum = totalCount;
            res.getMe = list;
            return res;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; a'b
            // becomes a''b. null stays null, which concatenation and interpolation render as
            // nothing, giving '' in the SQL.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// WeChat template ID used in every message StartPush builds.
        /// </summary>
        private string tplId = "YOUR_WX_TEMPLATE_ID";

        /// <summary>
        /// Static, so the previous doing-box ID list outlives each REST instance and is shared by
        /// all instances in the process. It starts empty when the process starts.
        /// </summary>
        private static List<string> preID0List = new List<string>();
    }
}
