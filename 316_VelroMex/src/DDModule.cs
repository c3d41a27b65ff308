/*
 * Connects the workflow system to DingTalk. A static constructor loads the corp id, the corp
 * secret and per-app values from the 钉钉微应用 data dictionary entry. The methods fetch an access
 * token, call DingTalk HTTP endpoints (each URL is passed through GetUrl's optional proxy), and
 * map DingTalk users onto FLOW_USERS rows to log them in. DDDoingCaseNotification compares the
 * current pending-case ID0 set with the set from its previous call, which is kept in a static
 * list, and sends an OA message for each new case to its handler. The static fields are filled
 * once per process, while GetConfigInfo rereads the dictionary on every call.
 */
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using DingTalk.Api;
using DingTalk.Api.Request;
using DingTalk.Api.Response;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using TelnoDex;
using SyraTix.Entity;
using SyraTix.Module;

namespace VelroMex
{
    /// <summary>
    /// 钉钉相关方法
    /// </summary>
    public class DDModule
    {
        /** 字典参数Key值 */
        public static readonly string DDKEY = "钉钉微应用";
        /// <summary>
        /// Dictionary node names for the corp credentials. Both the constructor and GetConfigInfo
        /// compare them case-insensitively by upper-casing both sides.
        /// </summary>
        private static readonly string DDCORPID = "corpID";
        private static readonly string DDCORPSECRET = "corpSecret";
        /// <summary>
        /// Set only by the static constructor and left empty when not configured. In that case
        /// GetAccessToken returns empty, so the notifier reports "token获取失败".
        /// </summary>
        private static string corpid = "";
        private static string corpSecret = "";
        /// <summary>
        /// Holds every other dictionary node, keyed by its space-stripped name. This covers each
        /// app's agent id, looked up by appName, and the "通知跳转" URL prefix used in message links.
        /// </summary>
        private static Dictionary<string, string> agentidDic = new Dictionary<string, string>();
        /// <summary>
        /// ID0 values seen on the previous DDDoingCaseNotification call. A single list is shared by
        /// every call, whatever appName, flowName or nodeName is passed.
        /// </summary>
        private static List<string> preID0List = new List<string>();
        //钉钉参数
        static DDModule()
        {
            // Runs once, before the class is first used. If the dictionary entry is missing
            // (null), all fields keep their empty defaults.
            List<DataDict> ddConfig = WorkFlowSupport.getDataDict(DDKEY);
            if (ddConfig != null)
            {
                foreach (DataDict dd in ddConfig)
                {
                    // All spaces are removed from both the name and the value before matching. For
                    // example, a node named "corp ID" still matches corpID, and the value is
                    // stored compacted.
                    string ddKey = dd.NODENAME.Replace(" ", "");
                    string ddVal = dd.NODEVALUE.Replace(" ", "");
                    // A node with a blank name or a blank value is ignored entirely, so it cannot
                    // clear a value set by an earlier node.
                    if (String.IsNullOrWhiteSpace(ddVal) || String.IsNullOrWhiteSpace(ddKey))
                    {
                        continue;
                    }
                    // Case-insensitive match, so "CORPID" and "corpid" both set corpid. A later
                    // matching node overwrites an earlier one.
                    if (DDCORPID.ToUpper().Equals(ddKey.ToUpper()))
                    {
                        corpid = ddVal;
                        continue;
                    }
                    if (DDCORPSECRET.ToUpper().Equals(ddKey.ToUpper()))
                    {
                        corpSecret = ddVal;
                        continue;
                    }
                    //agentId
                    if (!agentidDic.ContainsKey(ddKey))
                    {
                        agentidDic.Add(ddKey, ddVal);
                        continue;
                    }
                    agentidDic[ddKey] = ddVal;
                }
            }
        }

        /// <summary>
        /// 钉钉 待办通知
        /// </summary>
        /// <param name="appName">应用名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static string DDDoingCaseNotification(string appName, string flowName, string nodeName)
        {
            // Collects the out-message from each query and, later, the send errors. The method
            // returns it, so an empty string means there was nothing to send or no error was
            // reported.
            string errMsg = "";
            if (String.IsNullOrWhiteSpace(appName))
            {
                return "请指明接收推送消息的应用名";
            }
            //获得待办SQL
            string sql = EventMethod.GetDoingBoxSqlByNodeName2("", "", "", "", "", flowName, "", "", "", nodeName);
            // Wraps the pending-box query as a subquery so that only the sorted ID0 column is read
            // for the comparison.
            string tempsql = "SELECT ID0 FROM ({0}) T ORDER BY ID0 ASC";
            tempsql = String.Format(tempsql, sql);
            // A null table signals a query failure, and errMsg carries the reason. An empty table
            // returns early and leaves preID0List unchanged.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(tempsql, out errMsg);
            if (dt == null)
            {
                return errMsg;
            }
            if (dt.Rows.Count == 0)
            {
                return String.Empty;
            }
            List<string> nowID0List = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                nowID0List.Add(DBTool.ToString(dr["ID0"]));
            }
            // Set difference against the previous call. For example, previous {1,2,3} and now
            // {2,3,4} gives {4}. Except also removes duplicates.
            List<string> newIDList = nowID0List.Except(preID0List).ToList();
            if (newIDList == null || newIDList.Count == 0)
            {
                return String.Empty;
            }
            //如果新增ID列表为初始化数据则不发送
            if (preID0List.Count == 0)
            {
                // On the first call that returns rows, the IDs are only recorded as the baseline.
                // For example, a first result of {1,2} is stored and nothing is sent.
                preID0List.AddRange(nowID0List);
                return String.Empty;
            }
            // The snapshot is replaced before the agent id, URL prefix and token checks. If one of
            // those returns early, the new IDs still count as seen and are not picked up as new on
            // the next call.
            preID0List.Clear();
            preID0List.AddRange(nowID0List);
            //获取应用配置信息
            string agentID = "";
            // Exact key lookup. The constructor stripped spaces from the keys, so an appName that
            // contains spaces finds no agent id.
            if (agentidDic.ContainsKey(appName))
            {
                agentID = agentidDic[appName];
            }
            if (String.IsNullOrWhiteSpace(agentID))
            {
                return "请在OMS中配置" + appName + "agnetid";
            }
            string notificationUrlPrefix = "";
            // The "通知跳转" node supplies the base address that each message's detail link is built
            // on.
            if (agentidDic.ContainsKey("通知跳转"))
            {
                notificationUrlPrefix = agentidDic["通知跳转"];
            }
            if (String.IsNullOrWhiteSpace(notificationUrlPrefix))
            {
                return "请配置通知跳转地址前缀";
            }
            //钉钉token
            string token = GetAccessToken(corpid, corpSecret);
            // A token is requested on every call using the credentials loaded by the constructor.
            // Nothing is cached.
            if (String.IsNullOrWhiteSpace(token))
            {
                return "token获取失败";
            }
            //获取待办数据
            tempsql = "select * from ({0}) T where ID0 in ({1})";
            // Reruns the pending query, limited to the new IDs joined with commas and inserted
            // unquoted. For example, {4,7} gives "ID0 in (4,7)".
            tempsql = String.Format(tempsql, sql, String.Join(",", newIDList));
            DataTable allCaseDealDt = DatabaseHelper.Instance.ExecuteDataTable(tempsql, out errMsg);
            if (allCaseDealDt == null)
            {
                return errMsg;
            }
            if (allCaseDealDt.Rows.Count == 0)
            {
                return String.Empty;
            }
            List<string> uidList = new List<string>();
            Dictionary<string, List<string>> uidMsgListDic = new Dictionary<string, List<string>>();
            // Groups the messages by handler (承办人ID). A handler with three new cases gets three
            // separate messages, and uidList keeps each handler once for the user lookup.
            foreach (DataRow dr in allCaseDealDt.Rows)
            {
                string uid = DBTool.ToString(dr["承办人ID"]);
                if (!uidList.Contains(uid))
                {
                    uidList.Add(uid);
                }
                string preDealName = DBTool.ToString(dr["前承办人"]);
                string eventCode = DBTool.ToString(dr["事件编号"]);
                string caseCode = DBTool.ToString(dr["案件编号"]);
                string activityName = DBTool.ToString(dr["活动名称"]);
                // The title is flow name plus activity. For example, flow 巡查 and activity 审核 give
                // "巡查-审核", which appears in both the head and the body.
                string title = DBTool.ToString(dr["流程名称"]) + "-" + activityName;
                string message = "您有新[" + activityName + "]工单，请尽快办理！";
                string detailUrl = notificationUrlPrefix + "DoingCaseDetail?uid=" + uid + "&eventCode=" + eventCode + "&caseNo=" + caseCode;
                // Builds the OA message JSON by string concatenation. message_url points to
                // DoingCaseDetail under the configured prefix, carrying uid, eventCode and caseNo.
                // The author shown is the previous handler.
                String markdowm = "{\"message_url\": \"" + detailUrl + "\",\"head\": {\"bgcolor\": \"FFBBBBBB\",\"text\": \"" + title + "\"},\"body\": {\"title\": \"" + title + "\",\"content\": \"" + message + "\",\"image\": \"@lADOADmaWMzazQKA\",\"author\": \"" + preDealName + " \"}}";
                if (uidMsgListDic.ContainsKey(uid))
                {
                    List<string> tempMsgList = uidMsgListDic[uid];
                    tempMsgList.Add(markdowm);
                    uidMsgListDic[uid] = tempMsgList;
                }
                else
                {
                    List<string> tempMsgList = new List<string>();
                    tempMsgList.Add(markdowm);
                    uidMsgListDic.Add(uid, tempMsgList);
                }
            }
            // Looks up the handlers' FLOW_USERS rows to get their DingTalk user ids from the ddid
            // column.
            tempsql = "select * from [FLOW_USERS] where [用户ID] in ({0})";
            tempsql = String.Format(tempsql, String.Join(",", uidList));
            DataTable userDt = DatabaseHelper.Instance.ExecuteDataTable(tempsql, out errMsg);
            if (userDt == null)
            {
                return errMsg;
            }
            // The SDK client is built on the REST router address, which also goes through GetUrl's
            // proxy wrapping.
            IDingTalkClient client = new DefaultDingTalkClient(GetUrl("https://eco.taobao.com/router/rest"));
            foreach (DataRow dr in userDt.Rows)
            {
                string dduid = DBTool.ToString(dr["ddid"]);
                // Handlers with no ddid recorded are skipped silently, and so are rows whose 用户ID
                // has no queued messages.
                if (String.IsNullOrWhiteSpace(dduid))
                {
                    continue;
                }
                string uid = DBTool.ToString(dr["用户ID"]);
                if (!uidMsgListDic.ContainsKey(uid))
                {
                    continue;
                }
                List<string> markdowmList = uidMsgListDic[uid];
                // Sends one asynchronous corp-conversation request per message, addressed only to
                // this user's DingTalk id.
                foreach (string markdowm in markdowmList)
                {
                    CorpMessageCorpconversationAsyncsendRequest request = new CorpMessageCorpconversationAsyncsendRequest();
                    request.Msgtype = "oa";
                    // The configured agent id must be numeric, because long.Parse throws
                    // otherwise.
                    request.AgentId = long.Parse(agentID);
                    request.UseridList = dduid;
                    request.DeptIdList = "";
                    request.ToAllUser = false;
                    request.Msgcontent = markdowm;
                    CorpMessageCorpconversationAsyncsendResponse response = client.Execute(request, token);
                    // A failed send does not stop the loop. Its error text is appended to errMsg
                    // with no separator.
                    if (!response.Result.Success)
                    {
                        errMsg += response.Result.ErrorMsg;
                    }
                }
            }
            // Send errors are appended to whatever the user query left in errMsg.
            return errMsg;
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <returns>The token.</returns>
        public static string GetAccessToken(string corpid, string corpsecret)
        {
            // A missing corp id or secret returns empty without any network call. Every caller
            // treats empty as "token获取失败".
            if (String.IsNullOrWhiteSpace(corpid))
            {
                return String.Empty;
            }
            if (String.IsNullOrWhiteSpace(corpsecret))
            {
                return String.Empty;
            }
            // The credentials travel in the query string, and the URL is wrapped by GetUrl when a
            // proxy is configured.
            string url = "https://oapi.dingtalk.com/gettoken?corpid=" + corpid + "&corpsecret=" + corpsecret;
            url = GetUrl(url);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/json";
            var result = "";
            // HTTP failures surface as exceptions from GetResponse, which are not caught here and
            // reach the caller.
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            {
                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                result = reader.ReadToEnd();
            }
            if (String.IsNullOrWhiteSpace(result))
            {
                return String.Empty;
            }
            DDToken respone = JsonConvert.DeserializeObject(result, typeof(DDToken)) as DDToken;
            // DingTalk reports failure through errcode. Any nonzero value is turned into an empty
            // token.
            if (respone.errcode != 0)
                return String.Empty;
            return respone.access_token;
        }

        /// <summary>
        /// 获得跨域代理
        /// </summary>
        /// <param name="url">Url.</param>
        public static string GetUrl(string url)
        {
            // With no proxy configured, the URL is returned unchanged.
            string proxyUrl = AppUtil.GetOGCProxyAddr();
            if (String.IsNullOrWhiteSpace(proxyUrl))
            {
                return url;
            }
            // Adds a trailing slash only when one is missing. LastIndexOf returns -1 when there is
            // no slash, which is below Length-1, so the slash is added. A proxy ending in '/' has
            // its index equal to Length-1 and is left alone.
            if (proxyUrl.LastIndexOf('/') < proxyUrl.Length - 1)
            {
                proxyUrl += "/";
            }
            // The target URL becomes the raw query string of proxy.ashx, unencoded, so the proxy
            // receives the entire DingTalk URL including its own parameters.
            url = proxyUrl + "OGCProxy/proxy.ashx?" + url;
            return url;
        }

        /// <summary>
        /// 获得机构列表
        /// </summary>
        /// <returns>The all depart.</returns>
        public static DDDepart GetAllDepart(string token)
        {
            // A blank token returns null without a request. GetDDAllUserInfo treats null as total
            // failure.
            if (String.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            string url = "https://oapi.dingtalk.com/department/list?access_token=" + token;
            url = GetUrl(url);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/json";
            var result = "";
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            {
                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                result = reader.ReadToEnd();
            }
            if (String.IsNullOrWhiteSpace(result))
            {
                return null;
            }
            // The deserialized result is returned even when errcode is nonzero, so callers must
            // check errcode themselves, as GetDDAllUserInfo does.
            DDDepart obj = JsonConvert.DeserializeObject(result, typeof(DDDepart)) as DDDepart;
            return obj;
        }

        /// <summary>
        /// 获取部门成员
        /// </summary>
        /// <returns>The depart mans.</returns>
        /// <param name="token">Token.</param>
        /// <param name="departid">Departid.</param>
        public static DDUserInfo GetDepartMans(string token, string departid)
        {
            if (String.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            // Requests the simple member list of one department, with departid appended as given.
            string url = "https://oapi.dingtalk.com/user/simplelist?access_token=" + token + "&department_id=" + departid;
            url = GetUrl(url);

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/json";
            var result = "";
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            {
                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                result = reader.ReadToEnd();
            }
            if (String.IsNullOrWhiteSpace(result))
            {
                return null;
            }
            // As with GetAllDepart, the errcode is left for the caller to inspect.
            DDUserInfo obj = JsonConvert.DeserializeObject(result, typeof(DDUserInfo)) as DDUserInfo;
            return obj;
        }

        /// <summary>
        /// 获得所有机构的所有成员
        /// </summary>
        /// <returns>The DD all user info.</returns>
        /// <param name="token">Token.</param>
        public static List<SimpleUserInfo> GetDDAllUserInfo(string token)
        {
            // Makes one request for the department list, then one member request per department. A
            // failed department list returns null.
            DDDepart departInfos = GetAllDepart(token);
            if (departInfos == null)
            {
                return null;
            }
            if (departInfos.errcode != 0)
            {
                return null;
            }
            List<SimpleDepart> depart = departInfos.department;
            if (depart == null || depart.Count == 0)
            {
                return null;
            }
            List<SimpleUserInfo> users = new List<SimpleUserInfo>();
            foreach (SimpleDepart dd in depart)
            {
                int departid = dd.id;
                DDUserInfo usersObj = GetDepartMans(token, departid.ToString());
                // A department whose member request fails or returns no list is skipped, so the
                // result may be partial rather than null.
                if (usersObj == null)
                {
                    continue;
                }
                if (usersObj.errcode != 0)
                {
                    continue;
                }
                List<SimpleUserInfo> tempUsers = usersObj.userlist;
                if (tempUsers == null)
                {
                    continue;
                }
                // Users are appended per department without removing duplicates. Someone in two
                // departments appears twice.
                users.AddRange(tempUsers);
            }
            return users;
        }

        /// <summary>
        /// 获取门票
        /// </summary>
        /// <returns>The ticket.</returns>
        /// <param name="token">Token.</param>
        public static string getTicket(string token)
        {
            // Fetches the JS-API ticket for the given token. An empty body or a nonzero errcode
            // yields an empty string.
            string url = "https://oapi.dingtalk.com/get_jsapi_ticket?access_token=" + token;
            url = GetUrl(url);

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/json";
            var result = "";
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            {
                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                result = reader.ReadToEnd();
            }
            if (String.IsNullOrWhiteSpace(result))
            {
                return String.Empty;
            }
            DDTicket obj = JsonConvert.DeserializeObject(result, typeof(DDTicket)) as DDTicket;
            if (obj.errcode != 0)
                return String.Empty;
            return obj.ticket;
        }

        /// <summary>
        /// 获得钉钉相关参数
        /// </summary>
        /// <returns>The dd param.</returns>
        public static string GetConfigInfo(string appName, out string corpID, out string corpSecret, out string agentID)
        {
            corpID = String.Empty;
            corpSecret = String.Empty;
            agentID = String.Empty;
            // Rereads the dictionary on every call instead of using the static fields. An absent
            // or empty entry returns an error message, and all three outs stay empty.
            List<DataDict> ddConfig = WorkFlowSupport.getDataDict(DDModule.DDKEY);
            if (ddConfig == null || ddConfig.Count == 0)
            {
                return "请先在数据字典中配置钉钉微应用参数";
            }
            foreach (DataDict dd in ddConfig)
            {
                // Unlike the constructor, names and values are not stripped of spaces. The
                // credential matches ignore case, but the appName match is exact and
                // case-sensitive. If several nodes match, the last one wins.
                if (DDModule.DDCORPID.ToUpper().Equals(dd.NODENAME.ToUpper()))
                {
                    corpID = dd.NODEVALUE;
                }
                if (DDModule.DDCORPSECRET.ToUpper().Equals(dd.NODENAME.ToUpper()))
                {
                    corpSecret = dd.NODEVALUE;
                }
                // With the String.Empty appName that GetWUserUserBean passes, agentID is set only
                // by a node whose name is empty.
                if (dd.NODENAME.Equals(appName))
                {
                    agentID = dd.NODEVALUE;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// 获取微应用用户信息
        /// </summary>
        /// <returns>The W user info.</returns>
        /// <param name="token">Token.</param>
        /// <param name="code">Code.</param>
        /// <param name="err">Err.</param>
        public static DDWUserInfo getWUserInfo(string token, string code, out string err)
        {
            err = string.Empty;
            if (String.IsNullOrWhiteSpace(token))
            {
                err = "token不能为空";
                return null;
            }
            if (String.IsNullOrWhiteSpace(code))
            {
                err = "code不能为空";
                return null;
            }
            // Exchanges the code for the DingTalk user info. Both the token and the code must be
            // non-blank, or err explains which one is missing.
            string url = "https://oapi.dingtalk.com/user/getuserinfo?access_token=" + token + "&code=" + code;
            url = GetUrl(url);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/json";
            var result = "";
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            {
                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                result = reader.ReadToEnd();
            }
            if (String.IsNullOrWhiteSpace(result))
            {
                err = "钉钉获取用户信息失败";
                return null;
            }
            DDWUserInfo respone = JsonConvert.DeserializeObject(result, typeof(DDWUserInfo)) as DDWUserInfo;
            // errcode 0 means success and clears err. Otherwise DingTalk's errmsg is copied into
            // err and null is returned.
            if (respone.errcode == 0)
            {
                err = string.Empty;
                return respone;
            }
            err = respone.errmsg;
            return null;
        }

        /// <summary>
        /// 获得微应用用户登陆用户对象
        /// </summary>
        /// <returns>The W user user bean.</returns>
        /// <param name="code">Code.</param>
        /// <param name="errMsg">Error message.</param>
        public static ResultData<UserBean> GetWUserUserBean(string code, out string errMsg)
        {
            //根据微应用配置信息获取用户信息
            string corpID = String.Empty;
            string corpSecret = String.Empty;
            string agentID = String.Empty;
            // Reads fresh credentials from the dictionary. A non-empty return means the entry is
            // missing, and that message becomes errMsg.
            errMsg = GetConfigInfo(String.Empty, out corpID, out corpSecret, out agentID);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                return null;
            }
            if (String.IsNullOrWhiteSpace(corpID))
            {
                errMsg = "请先在数据字典中配置钉钉微应用参数(corpID)";
                return null;
            }
            if (String.IsNullOrWhiteSpace(corpSecret))
            {
                errMsg = "请先在数据字典中配置钉钉微应用参数(corpSecret)";
                return null;
            }
            string token = GetAccessToken(corpID, corpSecret);
            if (String.IsNullOrWhiteSpace(token))
            {
                errMsg = "token获取失败";
                return null;
            }
            // getWUserInfo sets errMsg itself, so a null result is returned with its reason
            // already filled in.
            DDWUserInfo userInfo = getWUserInfo(token, code, out errMsg);
            if (userInfo == null)
            {
                return null;
            }
            string ddid = userInfo.userid;
            if (String.IsNullOrWhiteSpace(ddid))
            {
                // A response with no userid is raised as an exception rather than returned through
                // errMsg.
                throw new Exception("钉钉服务获取用户ID失败");
            }
            //ddid获取用户
            string dbName = "";
            // Ensures FLOW_USERS has a varchar(50) ddid column, adding it on first use. This must
            // happen before the SELECT below, which filters on ddid.
            bool isExist = DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "ddid", ref dbName);
            if (!isExist)
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "FLOW_USERS" }, new string[] { "ddid" }, new string[] { "varchar(50)" }, ref dbName);
            }

            string sql = "SELECT [工号] FROM [FLOW_USERS] WHERE ddid='{0}'";
            // Doubles single quotes so the DingTalk id stays inside the quoted SQL literal.
            sql = string.Format(sql, ddid.Replace("'", "''"));
            string jobNum = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            // No local user is bound to this DingTalk id, so the details are fetched from DingTalk
            // and a local user is registered.
            if (String.IsNullOrWhiteSpace(jobNum))
            {
                //获取钉钉用户详情信息
                string url = "https://oapi.dingtalk.com/user/get?access_token=" + token + "&userid=" + ddid;
                url = GetUrl(url);
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                request.ContentType = "application/json";
                var result = "";
                using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream());
                    result = reader.ReadToEnd();
                }
                if (String.IsNullOrWhiteSpace(result))
                {
                    errMsg = "钉钉获取用户信息失败";
                    return null;
                }
                DDUserDetail obj = JsonConvert.DeserializeObject(result, typeof(DDUserDetail)) as DDUserDetail;
                if (obj == null)
                {
                    errMsg = "钉钉获取用户信息失败";
                    return null;
                }
                if (obj.errcode != 0)
                {
                    errMsg = obj.errmsg;
                    return null;
                }
                //进行本地用户注册
                string trueName = String.IsNullOrWhiteSpace(obj.jobnumber) ? obj.name : obj.jobnumber;
                string phone = String.IsNullOrWhiteSpace(obj.mobile) ? obj.tel : obj.mobile;
                ResultData<string> localUser = ThreeCommon.AddNewUser("第三方用户", trueName, obj.name, phone, obj.email, ddid, "");
                // A ResultCode of zero or below is thrown as an exception. On success, DataList[0]
                // is taken as the new 工号.
                if (localUser.ResultCode <= 0)
                {
                    throw new Exception(localUser.ResultMessage);
                }
                jobNum = localUser.DataList[0];
            }
            //用户登陆
            string deviceId = System.Configuration.ConfigurationManager.AppSettings["ThreePartLoginPassword"];
            // Logs in by 工号, using the ThreePartLoginPassword app setting as the second argument.
            // The login result is returned as-is.
            return new LoginOrOut().UserLogin(jobNum, deviceId, "", "", "", "");
        }

        /// <summary>
        /// 根据指定姓名获得用户对象
        /// </summary>
        /// <returns>The user info by true name.</returns>
        /// <param name="trueName">True name.</param>
        /// <param name="errMsg">Error message.</param>
        public static ResultData<UserBean> GetUserInfoByTrueName(string trueName, out string errMsg)
        {
            if (String.IsNullOrWhiteSpace(trueName))
            {
                errMsg = "用户名获取错误";
                return null;
            }
            // Exact match on the 名称 column, with single quotes doubled.
            string sql = "SELECT [工号] FROM [FLOW_USERS] WHERE [名称]='{0}'";
            sql = String.Format(sql, trueName.Replace("'", "''"));
            DataTable users = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (users == null || users.Rows == null)
            {
                errMsg = "用户不存在";
                return null;
            }
            int count = users.Rows.Count;
            if (count <= 0)
            {
                errMsg = "用户不存在";
                return null;
            }
            // Exactly one matching row is required. A name shared by two users is rejected as
            // "用户重复" rather than picking one.
            if (count > 1)
            {
                errMsg = "用户重复";
                return null;
            }
            string jobNum = DBTool.ToString(users.Rows[0]["工号"]);
            if (String.IsNullOrWhiteSpace(jobNum))
            {
                // If the query reported an error, that message is kept. Otherwise a generic
                // "当前用户不存在" is used.
                errMsg = String.IsNullOrWhiteSpace(errMsg) ? "当前用户不存在" : errMsg;
                return null;
            }
            errMsg = "";
            // Same login step as GetWUserUserBean, keyed by the resolved 工号.
            string deviceId = System.Configuration.ConfigurationManager.AppSettings["ThreePartLoginPassword"];
            return new LoginOrOut().UserLogin(jobNum, deviceId, "", "", "", "");
        }

        /// <summary>
        /// 根据用户ID获得用户登录信息
        /// </summary>
        /// <returns>The user info by uid.</returns>
        /// <param name="uid">Uid.</param>
        /// <param name="errMsg">Error message.</param>
        public static ResultData<UserBean> GetUserInfoByUid(string uid, out string errMsg)
        {
            if (String.IsNullOrWhiteSpace(uid))
            {
                errMsg = "用户名获取错误";
                return null;
            }
            long uidValue;
            // The uid must parse as a long after trimming. For example, " 42 " becomes 42, while
            // "4a" is reported as "用户不存在".
            if (!long.TryParse(uid.Trim(), out uidValue))
            {
                errMsg = "用户不存在";
                return null;
            }
            // The parsed number, not the raw input, is formatted into the SQL.
            string sql = "SELECT [工号] FROM [FLOW_USERS] WHERE [用户ID]={0}";
            sql = String.Format(sql, uidValue);
            DataTable users = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (users == null || users.Rows == null)
            {
                errMsg = "用户不存在";
                return null;
            }
            int count = users.Rows.Count;
            if (count <= 0)
            {
                errMsg = "用户不存在";
                return null;
            }
            if (count > 1)
            {
                errMsg = "用户重复";
                return null;
            }
            string jobNum = DBTool.ToString(users.Rows[0]["工号"]);
            if (String.IsNullOrWhiteSpace(jobNum))
            {
                errMsg = String.IsNullOrWhiteSpace(errMsg) ? "当前用户不存在" : errMsg;
                return null;
            }
            errMsg = "";
            string deviceId = System.Configuration.ConfigurationManager.AppSettings["ThreePartLoginPassword"];
            return new LoginOrOut().UserLogin(jobNum, deviceId, "", "", "", "");
        }
    }
}
