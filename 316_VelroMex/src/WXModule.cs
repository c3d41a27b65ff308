/*
 * Connects the workflow system to WeChat Work (qyapi.weixin.qq.com). The static constructor reads
 * the corp ID and per-app settings from a data dictionary once, into shared static fields. Every
 * public method depends on those fields to request access tokens, push news-card notices for newly
 * pending work orders, log users in from an OAuth code, and copy department members into a mapping
 * table. Each remote call builds a query-string URL, passes it through DDModule.GetUrl, sends GET
 * or POST with a JSON content type, reads the whole body and deserializes it with Json.NET. An
 * empty body gives null. Most calls take an access_token, so GetWXToken runs first in each flow,
 * and preID0List carries notification state from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using SyraTix.Entity;
using TelnoDex;

namespace VelroMex
{
    /// <summary>
    /// All members are static, so the configuration and the notification snapshot are shared by
    /// every caller in the process.
    /// </summary>
    public class WXModule
    {
        /// <summary>
        /// Data-dictionary key whose entries configure this module; the static constructor reads
        /// every entry under it.
        /// </summary>
        public static readonly string DDKEY = "微信微应用";

        /// <summary>
        /// Entry name that carries the corp ID instead of an app setting. It is compared
        /// case-insensitively after spaces are removed, so "corp ID" also matches.
        /// </summary>
        private static readonly string DDCORPID = "corpID";
        /// <summary>
        /// Stays empty if no corpID entry exists. WXDoingCaseNotification and GetWXUserUserBean
        /// check it before asking for a token.
        /// </summary>
        private static string corpid = "";
        /// <summary>
        /// Maps an app name to "agentid,corpsecret". Any other non-corpID entry also lands here,
        /// including the "通知跳转" link prefix read by WXDoingCaseNotification.
        /// </summary>
        private static Dictionary<string, string> agentidDic = new Dictionary<string, string>();
        /// <summary>
        /// Sorted ID0 values seen on the last notification run. An empty list marks the first run.
        /// </summary>
        private static List<string> preID0List = new List<string>();


        /// <summary>
        /// Runs once, before the first use of any member. If getDataDict returns null, corpid stays
        /// empty and agentidDic stays empty, so later methods return their "not configured"
        /// messages.
        /// </summary>
        static WXModule()
        {
            List<CityWorkFlow.Entity.DataDict> list = CityWorkFlow.Module.WorkFlowSupport.getDataDict(DDKEY);
            if (list != null)
            {
                foreach (var item in list)
                {
                    // Removes every space, inside the text too, so a value such as "1000002, abc"
                    // becomes "1000002,abc" and splits cleanly into two parts.
                    string nName = item.NODENAME.Replace(" ", "");
                    string nValue = item.NODEVALUE.Replace(" ", "");
                    if (string.IsNullOrWhiteSpace(nValue) || string.IsNullOrWhiteSpace(nName))
                    {
                        continue;
                    }
                    if (DDCORPID.ToUpper().Equals(nName.ToUpper()))
                    {
                        corpid = nValue;
                        continue;
                    }
                    // For a duplicate name the later entry overwrites the earlier one, so the last
                    // one in the list wins.
                    if (!agentidDic.ContainsKey(nName))
                    {
                        agentidDic.Add(nName, nValue);
                    }
                    else
                    {
                        agentidDic[nName] = nValue;
                    }

                }
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null passes through unchanged.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        #region 微应用再核查

        /// <summary>
        /// Calls agent/get for one app. It returns null only on an empty body. An HTTP error status
        /// makes GetResponse throw a WebException, which reaches the caller.
        /// </summary>
        public static WAppInfo GetWAppInfo(string token, string agentid)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/agent/get?access_token=" + token + "&agentid=" + agentid;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WAppInfo)) as WAppInfo;
        }

        /// <summary>
        /// 微信工单通知
        /// </summary>
        /// <param name="flowName">空格分割的工作流名称</param>
        /// <param name="nodeName">空格分割的环节名称</param>
        public static string WXDoingCaseNotification(string appName, string flowName, string nodeName)
        {
            // Polls the pending-case box and notifies handlers only about cases that were not in
            // the previous snapshot. It returns "" when there is nothing to send, an error message
            // when a step fails, or the joined error text from the SendMsg calls.
            string err = "";

            // sqlTj is a subquery built from the flow and node names. It is used twice: first to
            // list every ID0, then to load full rows for only the new IDs.
            string sqlTj = EventMethod.GetDoingBoxSqlByNodeName2("", "", "", "", "", flowName, "", "", "", nodeName);

            string sql = "SELECT ID0 FROM ({0}) T ORDER BY ID0 ASC";
            sql = string.Format(sql, sqlTj);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (dt == null)
            {
                return err;
            }
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            List<string> srcIDs = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                srcIDs.Add(DBTool.ToString(dr["ID0"]));
            }

            // Finds the new IDs. Example: previous {1,2,3} and current {2,3,4,5} give diff {4,5}.
            // When diff is empty the snapshot is left as it is, so previous {1,2,3} and current
            // {2,3} keep {1,2,3}.
            List<string> diff = srcIDs.Except(preID0List).ToList();
            if (diff == null || diff.Count == 0)
            {
                return string.Empty;
            }
            // On the first run every ID would count as new. The method seeds the snapshot and
            // sends nothing, so the existing backlog is never announced.
            if (preID0List.Count == 0)
            {
                preID0List.AddRange(srcIDs);
                return string.Empty;
            }
            // The snapshot is replaced before the configuration, token and app checks. If one of
            // those checks fails, these IDs are not treated as new on the next call.
            preID0List.Clear();
            preID0List.AddRange(srcIDs);

            if (!agentidDic.ContainsKey(appName))
            {
                return "请先配置" + appName + "微应用corpid和corpsecret";
            }
            string ids = agentidDic[appName];
            // The app setting must split into exactly two comma-separated parts, agentid first and
            // corpsecret second.
            string[] idArray = ids.Split(new char[] { ',' });
            if (idArray.Length != 2)
            {
                return "配置格式：agentid,corpsecret";
            }
            if (string.IsNullOrWhiteSpace(corpid))
            {
                return "corpid未配置";
            }
            string agentid = idArray[0];
            string corpsecret = idArray[1];
            WXToken tokenInfo = WXModule.GetWXToken(corpid, corpsecret);
            if (tokenInfo == null)
            {
                return "获取token失败";
            }
            string token = tokenInfo.access_token;
            if (string.IsNullOrWhiteSpace(token))
            {
                return "获取token失败";
            }
            //检查微应用
            WAppInfo info = GetWAppInfo(token, agentid);
            if (info == null)
            {
                return "微应用不存在";
            }
            // An app with close equal to 1 is reported as disabled, and no message is sent.
            if (info.close == 1)
            {
                return info.name + "微应用被禁用";
            }

            // The prefix is joined directly to "DoingCaseDetail?...". A prefix "X/" gives
            // "X/DoingCaseDetail?uid=7&eventCode=E1&caseNo=C1", so the prefix has to end with its
            // own separator.
            string uriPrefix = "";
            if (agentidDic.ContainsKey("通知跳转"))
            {
                uriPrefix = agentidDic["通知跳转"];

            }
            if (string.IsNullOrWhiteSpace(uriPrefix))
            {
                return "请配置通知跳转地址前缀";
            }


            // The new IDs are joined without quotes, e.g. diff {4,5} gives "ID0 in (4,5)".
            sql = "select * from ({0}) T where ID0 in ({1})";
            sql = string.Format(sql, sqlTj, string.Join(",", diff));

            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (dt == null)
            {
                return err;
            }
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }


            List<string> uIDs = new List<string>();
            List<string> wUids = new List<string>();
            Dictionary<string, List<string>> uIDMsgDic = new Dictionary<string, List<string>>();

            // Groups one article per row under the handler's ID (承办人ID), so a handler with three
            // new cases gets one request carrying three articles. wUids collects each handler
            // once.
            foreach (DataRow dr in dt.Rows)
            {
                string cbrID = DBTool.ToString(dr["承办人ID"]);
                if (!wUids.Contains(cbrID))
                {
                    wUids.Add(cbrID);
                }
                string preCbrID = DBTool.ToString(dr["前承办人"]);
                string eventCode = DBTool.ToString(dr["事件编号"]);
                string caseNo = DBTool.ToString(dr["案件编号"]);
                string nodeNm = DBTool.ToString(dr["活动名称"]);
                string title = DBTool.ToString(dr["流程名称"]) + "-" + nodeNm;
                string desc = "您有新[" + nodeNm + "]工单，请尽快办理！";
                string pUrl = "";
                string url = uriPrefix + "DoingCaseDetail?uid=" + cbrID + "&eventCode=" + eventCode + "&caseNo=" + caseNo;

                // Builds one news-article JSON object by joining strings. SendMsg later joins
                // these objects with commas inside the articles array.
                string m = "{ \"title\" : \"" + title + "\","
                + "\"description\" : \"" + desc + "\","
                + "\"url\" : \"" + url + "\","
                + "\"picurl\" : \"" + pUrl + "\"}";

                if (uIDMsgDic.ContainsKey(cbrID))
                {

                    List<string> ls = uIDMsgDic[cbrID];
                    ls.Add(m);
                    uIDMsgDic[cbrID] = ls;
                }
                else
                {
                    List<string> ls = new List<string>();
                    ls.Add(m);
                    uIDMsgDic.Add(cbrID, ls);
                }
            }

            // Maps internal handler IDs to WeChat IDs through the wxid column. The handler IDs go
            // into the IN list without quotes.
            sql = "select * from [FLOW_USERS] where [用户ID] in ({0})";
            sql = string.Format(sql, string.Join(",", wUids));

            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (dt == null)
            {
                return err;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string wUId = DBTool.ToString(dr["wxid"]);
                // Handlers without a wxid are skipped, so they get no notice.
                if (string.IsNullOrWhiteSpace(wUId))
                {
                    continue;
                }
                string uID = DBTool.ToString(dr["用户ID"]);

                if (!uIDMsgDic.ContainsKey(uID))
                {
                    continue;
                }
                // Each WeChat user gets a separate request. Error text is appended to err, and
                // empty or null results add nothing.
                uIDs = new List<string>();
                uIDs.Add(wUId);
                var msgs = uIDMsgDic[uID];
                err += WXModule.SendMsg(uIDs, msgs, agentid, token);
            }
            return err;
        }

        /// <summary>
        /// Checks all four inputs first and returns a message on the first one that is missing. It
        /// returns "" on success, errmsg when errcode is non-zero, "消息发送失败" when the reply cannot
        /// be parsed, and null on an empty body.
        /// </summary>
        public static string SendMsg(List<string> wUids, List<string> msgs, string agentid, string access_token)
        {
            if (wUids == null || wUids.Count == 0)
            {
                return "微信用户不能为空";
            }
            if (msgs == null || msgs.Count == 0)
            {
                return "消息不能为空";
            }
            if (string.IsNullOrWhiteSpace(agentid))
            {
                return "agentid不能为空";
            }
            if (string.IsNullOrWhiteSpace(access_token))
            {
                return "access_token不能为空";
            }

            string url = "https://qyapi.weixin.qq.com/cgi-bin/message/send?access_token=" + access_token;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "POST";
            webrequest.ContentType = "application/json";

            // Recipients are joined with "|", e.g. ["a","b"] gives "a|b". Articles are joined with
            // "," to form the JSON array body.
            string uIds = string.Join("|", wUids);
            string wUMsgs = string.Join(",", msgs);

            string mstr = "{\"touser\" : \"" + uIds + "\","
                        + "\"msgtype\" : \"news\","
                        + "\"agentid\" : \"" + agentid + "\","
                        + "\"news\" : {\"articles\" : [" + wUMsgs + "]}}";
            byte[] requestbuffer = Encoding.UTF8.GetBytes(mstr);
            webrequest.ContentLength = requestbuffer.Length;
            using (Stream stream = webrequest.GetRequestStream())
            {
                stream.Write(requestbuffer, 0, requestbuffer.Length);
            }

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            var responseData = JsonConvert.DeserializeObject(responseStr, typeof(WXMsgRet)) as WXMsgRet;

            if (responseData == null)
            {
                // On failure both the request body and the raw reply are logged. On success only
                // the request body is logged.
                CityServer.LogManager.Logger.Append(DateTime.Now, "SendMsg", "VelroMex.dll"
                    , 1, "微信企业号工单推送失败", mstr, DBTool.GetClientIP());
                CityServer.LogManager.Logger.Append(DateTime.Now, "SendMsg", "VelroMex.dll"
                    , 1, "微信企业号工单推送失败", responseStr, DBTool.GetClientIP());
                return "消息发送失败";
            }
            else if (responseData.errcode != 0)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "SendMsg", "VelroMex.dll"
                    , 1, "微信企业号工单推送失败", mstr, DBTool.GetClientIP());
                CityServer.LogManager.Logger.Append(DateTime.Now, "SendMsg", "VelroMex.dll"
                    , 1, "微信企业号工单推送失败", responseStr, DBTool.GetClientIP());
                return responseData.errmsg;
            }
            CityServer.LogManager.Logger.Append(DateTime.Now, "SendMsg", "VelroMex.dll"
                , 1, "微信企业号工单推送成功", mstr, DBTool.GetClientIP());
            return string.Empty;
        }

        /// <summary>
        /// Looks up an app name from its agentid: it returns the first key whose first setting part
        /// equals the trimmed agentId, or "" if none does. Values that do not split into exactly
        /// two parts, such as a plain link prefix, are skipped.
        /// </summary>
        public static string GetAppNameById(string agentId)
        {
            foreach (string key in agentidDic.Keys)
            {
                string bean = agentidDic[key];
                string[] beanArray = bean.Split(new char[] { ',' });
                if (beanArray.Length != 2)
                {
                    continue;
                }
                if (agentId.Trim() == beanArray[0])
                {
                    return key;
                }
            }
            return "";
        }

        /// <summary>
        /// An unknown agentId gives "". That then fails the ContainsKey check inside
        /// GetWXUserUserBean and comes back as an error ResultData.
        /// </summary>
        public static ResultData<UserBean> GetWXUserUserBeanV2(string code, string agentId)
        {
            string appName = GetAppNameById(agentId);
            return GetWXUserUserBean(code, appName);
        }

        public static ResultData<UserBean> GetWXUserUserBean(string code, string appName)
        {
            // Every failure in the try block, including ones thrown by the calls it makes, is
            // caught and returned through rrn.Exception, so callers always get a ResultData and
            // never an exception.
            var rrn = new ResultData<UserBean>();
            try
            {
                if (!agentidDic.ContainsKey(appName))
                {
                    throw new Exception("请先配置" + appName + "微应用corpid和corpsecret");
                }
                string bean = agentidDic[appName];
                string[] beanArray = bean.Split(new char[] { ',' });
                if (beanArray.Length != 2)
                {
                    throw new Exception("配置格式：agentid,corpsecret");
                }
                if (string.IsNullOrWhiteSpace(corpid))
                {
                    throw new Exception("corpid未配置");
                }
                string agentid = beanArray[0];
                string corpsecret = beanArray[1];
                WXToken tokenInfo = WXModule.GetWXToken(corpid, corpsecret);
                string err = "";
                // Exchanges the OAuth code for the member's WeChat UserId. The out string receives
                // the raw body, which is not used here.
                WXSimpleUser userSimpleInfo = WXModule.GetWXSimpleUser(tokenInfo.access_token, code, out err);
                string wuid = userSimpleInfo.UserId;
                if (string.IsNullOrWhiteSpace(wuid))
                {
                    throw new Exception("微信服务获取用户ID失败");
                }
                string sql = "";
                // Adds a varchar(50) wxid column to FLOW_USERS the first time it is missing,
                // before the query below refers to that column.
                bool exist = DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "wxid", ref sql);
                if (!exist)
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "FLOW_USERS" }, new string[] { "wxid" }, new string[] { "varchar(50)" }, ref sql);
                }
                // Matches on either wxid or 工号, so an account whose 工号 equals the WeChat UserId is
                // found even when its wxid is empty.
                sql = "SELECT [工号] FROM [FLOW_USERS] WHERE wxid='{0}' or 工号='{0}'";
                sql = string.Format(sql, SqlEscape(wuid));

                string uid = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                // If no account matches, the member's details are fetched and a user is created
                // through ThreeCommon.AddNewUser. The first DataList entry becomes the login ID.
                if (string.IsNullOrWhiteSpace(uid))
                {
                    WXUserInfo userInfo = WXModule.GetWXUserDetailInfoByUserID(tokenInfo.access_token, wuid);
                    if (userInfo == null)
                    {
                        throw new Exception("微信服务获取用户信息失败");
                    }
                    ResultData<string> userRr = ThreeCommon.AddNewUser("第三方用户", wuid, userInfo.name, userInfo.mobile, userInfo.email, "", wuid);
                    if (userRr.ResultCode <= 0)
                    {
                        throw new Exception(userRr.ResultMessage);
                    }
                    uid = userRr.DataList[0];
                }
                // Logs in with the password stored in AppSettings under "ThreePartLoginPassword",
                // the same one for every user signed in this way.
                string password = System.Configuration.ConfigurationManager.AppSettings["ThreePartLoginPassword"];
                ResultData<UserBean> rr = new SyraTix.Module.LoginOrOut().UserLogin(uid, password, "", "", "", "");
                return rr;

            }
            catch (Exception ex)
            {
                rrn.Exception(ex);
                return rrn;
            }
        }

        /// <summary>
        /// Calls gettoken with corp ID and secret. Each call makes a new request, because nothing
        /// in this class keeps the token or reads expires_in.
        /// </summary>
        public static WXToken GetWXToken(string corpid, string corpsecret)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid=" + corpid + "&corpsecret=" + corpsecret;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WXToken)) as WXToken;
        }

        /// <summary>
        /// Resolves an OAuth code to full member details. It tries the UserId from the simple
        /// response, then a UserId read from the same body as WXAdminInfo, then the user_ticket
        /// route. err is set to "网络请求失败" when the body is empty and to "非企业成员不允许登录" when no ticket
        /// is present.
        /// </summary>
        public static WXUserInfo GetWXUserDetail(string access_token, string code, out string err)
        {
            err = "";
            string responseStr;
            // The raw body comes back through the out parameter so it can be parsed again in a
            // second shape below.
            var userSimpleInfo = GetWXSimpleUser(access_token, code, out responseStr);

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                err = "网络请求失败";
                return null;
            }

            string userid = "";
            if (userSimpleInfo == null)
            {
                // Parses the same body again as WXAdminInfo to read its UserId.
                WXAdminInfo adminInfo = JsonConvert.DeserializeObject(responseStr, typeof(WXAdminInfo)) as WXAdminInfo;
                if (adminInfo != null || adminInfo.errcode == 0)
                {
                    userid = adminInfo.UserId;
                }
            }
            if (userSimpleInfo.errcode != 0)
            {
                WXAdminInfo adminInfo = JsonConvert.DeserializeObject(responseStr, typeof(WXAdminInfo)) as WXAdminInfo;
                if (adminInfo != null || adminInfo.errcode == 0)
                {
                    userid = adminInfo.UserId;
                }
            }
            // A UserId from the WXAdminInfo parse takes precedence over the simple response's
            // UserId.
            if (!string.IsNullOrWhiteSpace(userid) || !string.IsNullOrWhiteSpace(userSimpleInfo.UserId))
            {
                string user_id = string.IsNullOrWhiteSpace(userid) ? userSimpleInfo.UserId : userid;
                return WXModule.GetWXUserDetailInfoByUserID(access_token, user_id);
            }

            // Without any UserId, the user_ticket route through getuserdetail is the only
            // remaining lookup.
            string user_ticket = userSimpleInfo.user_ticket;
            if (string.IsNullOrWhiteSpace(user_ticket))
            {
                err = "非企业成员不允许登录";
                return null;
            }
            return GetWXUserInfo(access_token, user_ticket);
        }

        /// <summary>
        /// Calls user/get for one member ID. It returns null on an empty body.
        /// </summary>
        public static WXUserInfo GetWXUserDetailInfoByUserID(string token, string uid)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/user/get?access_token=" + token + "&userid=" + uid;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WXUserInfo)) as WXUserInfo;
        }

        /// <summary>
        /// Calls getuserinfo for an OAuth code. The out parameter gets the raw body, or "" when the
        /// body is empty, so callers can parse it again.
        /// </summary>
        public static WXSimpleUser GetWXSimpleUser(string access_token, string code, out string responseStr)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo?access_token=" + access_token + "&code=" + code;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr1 = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr1 = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr1))
            {
                responseStr = "";
                return null;
            }
            responseStr = responseStr1;
            return JsonConvert.DeserializeObject(responseStr1, typeof(WXSimpleUser)) as WXSimpleUser;
        }

        /// <summary>
        /// POSTs the user_ticket as a one-field JSON body to getuserdetail.
        /// </summary>
        public static WXUserInfo GetWXUserInfo(string access_token, string user_ticket)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserdetail?access_token=" + access_token;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "POST";
            webrequest.ContentType = "application/json";

            string mstr = "{\"user_ticket\":\"" + user_ticket + "\"}";
            byte[] requestbuffer = Encoding.UTF8.GetBytes(mstr);
            webrequest.ContentLength = requestbuffer.Length;
            using (Stream stream = webrequest.GetRequestStream())
            {
                stream.Write(requestbuffer, 0, requestbuffer.Length);
            }

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WXUserInfo)) as WXUserInfo;
        }
        #endregion 微应用再核查

        /// <summary>
        /// Mapping table that links internal users to WeChat and DingTalk identities. WXUserSync
        /// fills only the internal and WeChat columns.
        /// </summary>
        private static string threeUserTable = "三方用户表";

        /// <summary>
        /// 同步微信用户
        /// </summary>
        public static string WXUserSync()
        {
            // Creates the mapping table if it is missing, then walks each configured app's
            // departments and members and upserts one row per WeChat user ID. It returns "" when
            // it finishes, or the first table-creation, token or permission error, which stops the
            // whole sync.
            string err = "";
            if (!DatabaseHelper.Instance.ExistTable(threeUserTable, out err))
            {
                // ID is an identity key. Every other column is a nullable varchar(50).
                string sql = "create table {0}(ID bigint identity(1,1) not null,\r\n                                                        内部用户ID varchar(50) null,\r\n                                                        内部用户名 varchar(50) null,\r\n                                                        微信用户ID varchar(50) null,\r\n                                                        微信用户名 varchar(50) null,\r\n                                                        微信微应用ID varchar(50) null,\r\n                                                        微信微应用名 varchar(50) null,\r\n                                                        钉钉用户ID varchar(50) null,\r\n                                                        钉钉用户名 varchar(50) null,\r\n                                                        钉钉微应用ID varchar(50) null,\r\n                                                        钉钉微应用名 varchar(50) null)";
                sql = string.Format(sql, threeUserTable);

                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return err;
                }

            }

            foreach (var appName in agentidDic.Keys)
            {
                // Skips entries that are not app settings. The link-prefix entry is skipped by
                // name.
                if (appName.ToLower().Equals("corpid"))
                {
                    continue;
                }
                if (appName.ToLower().Equals("通知跳转"))
                {
                    continue;
                }
                var appInfo = agentidDic[appName];
                if (string.IsNullOrWhiteSpace(appInfo))
                {
                    continue;
                }
                string[] appIDs = appInfo.Split(new char[] { ',' });
                if (appIDs.Length != 2)
                {
                    continue;
                }
                // appIDs[1] is the second setting part, the slot WXDoingCaseNotification treats as
                // corpsecret, and it is passed to GetWXToken in that position.
                string agentid = appIDs[1];

                WXToken tokenInfo = WXModule.GetWXToken(corpid, agentid);
                if (tokenInfo == null)
                {
                    // A token failure for one app returns at once, so apps later in the dictionary
                    // are not synced.
                    return "获取token失败";
                }
                string token = tokenInfo.access_token;
                if (string.IsNullOrWhiteSpace(token))
                {
                    return "获取token失败";
                }
                WXDepartRet departsInfo = WXModule.GetWXDeparts(token);
                if (departsInfo == null)
                {
                    return "微应用权限不够";
                }
                if (departsInfo.department == null || departsInfo.department.Count == 0)
                {
                    return "微应用权限不够";
                }
                List<WXDepartRet.WXDepart> departs = departsInfo.department;
                foreach (WXDepartRet.WXDepart depart in departs)
                {
                    // Every department is listed and members are fetched with fetch_child=1, so
                    // one person can appear under both a parent and a child department. The exists
                    // check below turns the repeat into an update.
                    string departid = depart.id.ToString();
                    WXDepartUserRet departUsers = WXModule.GetWXDepartUsers(token, departid);
                    if (departUsers == null)
                    {
                        continue;
                    }
                    if (departUsers.userlist == null || departUsers.userlist.Count == 0)
                    {
                        continue;
                    }
                    List<WXDepartUserRet.WxDepartUser> ls = departUsers.userlist;
                    foreach (var user in ls)
                    {
                        string tName = user.name;
                        if (string.IsNullOrWhiteSpace(tName))
                        {
                            continue;
                        }
                        // Matches an internal user by display name and takes the first result.
                        // With no match, a new empty UserBean supplies whatever default UserID and
                        // TrueName it has.
                        var rr = DDModule.GetUserInfoByTrueName(tName, out err);
                        UserBean ubean = new UserBean();
                        if (rr != null && rr.ResultCode > 0)
                        {
                            ubean = rr.DataList[0];
                        }
                        string wUId = user.userid;
                        string sql = "select count(*) from {0} where 微信用户ID='{1}'";
                        sql = string.Format(sql, threeUserTable, SqlEscape(wUId));
                        bool exist = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0;
                        // The insert is built first and replaced by an update when a row with this
                        // 微信用户ID already exists. The update writes 内部用户ID without quotes.
                        sql = "insert into {0}(内部用户ID,内部用户名,微信用户ID,微信用户名) values('{1}','{2}','{3}','{4}')";
                        sql = string.Format(sql, threeUserTable, ubean.UserID, SqlEscape(ubean.TrueName), SqlEscape(wUId), SqlEscape(tName));

                        if (exist)
                        {
                            sql = "update {0} set 内部用户ID={1}, 内部用户名='{2}',微信用户名='{3}' where 微信用户ID='{4}'";
                            sql = string.Format(sql, threeUserTable, ubean.UserID, SqlEscape(ubean.TrueName), SqlEscape(tName), SqlEscape(wUId));
                        }
                        int num = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                    }

                }

            }

            return "";
        }

        /// <summary>
        /// If no token is passed in, it requests one with the literal arguments shown. It returns
        /// an error ResultData when the token is empty, the body is empty or errcode is non-zero.
        /// Otherwise the ticket is the single DataList item.
        /// </summary>
        internal static ResultData<string> GetJSTicket(string access_token)
        {
            ResultData<string> rd = new ResultData<string>();
            if (string.IsNullOrWhiteSpace(access_token))
            {
                var tJson = GetWXToken("YOUR_CORP_ID", "YOUR_CORP_SECRET");
                if (tJson != null)
                {
                    access_token = tJson.access_token;
                }
            }
            if (string.IsNullOrWhiteSpace(access_token))
            {
                rd.Exception(new Exception("token获取错误"));
                return rd;
            }
            string url = "https://qyapi.weixin.qq.com/cgi-bin/get_jsapi_ticket?access_token=" + access_token;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                rd.Exception(new Exception("ticket获取错误"));
                return rd;
            }
            var tickJson = JsonConvert.DeserializeObject(responseStr, typeof(WXJSTicket)) as WXJSTicket;
            if (tickJson == null || tickJson.errcode != 0)
            {
                rd.Exception(new Exception("ticket获取错误"));
                return rd;
            }
            rd.Success();
            rd.DataList.Add(tickJson.ticket);
            return rd;
        }

        /// <summary>
        /// Calls department/list. It returns null on an empty body, and WXUserSync treats a null or
        /// empty department list as missing permission.
        /// </summary>
        public static WXDepartRet GetWXDeparts(string access_token)
        {
            string url = "https://qyapi.weixin.qq.com/cgi-bin/department/list?access_token=" + access_token;
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WXDepartRet)) as WXDepartRet;
        }

        /// <summary>
        /// fetch_child=1 asks for members of the department and of its subdepartments as well.
        /// </summary>
        public static WXDepartUserRet GetWXDepartUsers(string access_token, string departid)
        {
            //https://qyapi.weixin.qq.com/cgi-bin/user/simplelist?access_token=ACCESS_TOKEN&department_id=DEPARTMENT_ID&fetch_child=FETCH_CHILD
            string url = "https://qyapi.weixin.qq.com/cgi-bin/user/simplelist?access_token=" + access_token + "&department_id=" + departid + "&fetch_child=1";
            url = DDModule.GetUrl(url);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;

            webrequest.Method = "GET";
            webrequest.ContentType = "application/json";

            string responseStr = "";

            using (HttpWebResponse webresponse = webrequest.GetResponse() as HttpWebResponse)
            {
                StreamReader responsestreamreader = new StreamReader(webresponse.GetResponseStream());
                responseStr = responsestreamreader.ReadToEnd();
            }

            if (string.IsNullOrWhiteSpace(responseStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(responseStr, typeof(WXDepartUserRet)) as WXDepartUserRet;
        }
    }

    /// <summary>
    /// Shared reply fields. Callers in this class treat errcode 0 as success.
    /// </summary>
    public class WXRet
    {
        public int errcode;
        public string errmsg;

    }
    /// <summary>
    /// Adds the invaliduser and invalidparty fields of a send reply. SendMsg checks only errcode
    /// and errmsg.
    /// </summary>
    public class WXMsgRet : WXRet
    {
        public string invaliduser;
        public string invalidparty;
    }

    /// <summary>
    /// expires_in is deserialized but never read in this class.
    /// </summary>
    public class WXToken
    {
        public string access_token;
        public int expires_in;

    }
    /// <summary>
    /// Json.NET matches these field names to the reply's keys when deserializing, ignoring case.
    /// </summary>
    public class WXUserInfo
    {
        public string userid;
        public string name;
        public int[] department;
        public string position;
        public string mobile;
        public int gender;
        public string email;
        public string avatar;
    }
    /// <summary>
    /// UserId identifies a member. user_ticket is the fallback GetWXUserDetail uses when no UserId
    /// is found.
    /// </summary>
    public class WXSimpleUser : WXRet
    {
        public string UserId;
        public string DeviceId;
        public string user_ticket;
        public int expires_in;
    }

}
