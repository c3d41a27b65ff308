/*
 * Calls the service account's HTTP API through Request, which sends a GET when there is no body
 * and a UTF-8 JSON POST otherwise, and returns the raw response text. The access token is shared
 * through a file under the city temp folder: SaveToken writes it, and GetToken reads it again on
 * every call, so an empty token is sent if none was saved. Followers are read page by page, and
 * text messages are sent one follower at a time, with failures collected as text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Json;
using System.Net;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;

namespace VelroMex
{
    /// <summary>
    /// 微信服务号：保存的 access_token（由取得它的程序用 SaveToken 交来），关注者与标签成员，模板消息与文本消息的推送。
    /// 服务号接口的地址是设置 WXServiceApiUrl（没有时为微信的地址），经 DDModule.GetUrl 的代理。
    /// </summary>
    public static class FWHModule
    {
        private static string ApiUrl
        {
            get
            {
                // The setting may be given with or without a trailing slash; either way the result
                // ends in one, so paths such as user/get can be appended directly.
                string url = ConfigurationManager.AppSettings["WXServiceApiUrl"];
                if (string.IsNullOrWhiteSpace(url)) url = "https://api.weixin.qq.com/cgi-bin/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        private static string TokenFile
        {
            // The file is kept per solution, so solutions that share the temp folder keep separate
            // tokens.
            get { return Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "FWH", "access_token.txt"); }
        }

        /// <summary>
        /// 保存服务号的 access_token
        /// </summary>
        public static string SaveToken(string msg)
        {
            if (string.IsNullOrWhiteSpace(msg)) return "token不能为空";
            Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
            // The token is trimmed on save and again on read, so a pasted newline never reaches
            // the URL.
            File.WriteAllText(TokenFile, msg.Trim());
            return "保存成功";
        }

        /// <summary>
        /// 保存的 access_token，没有时为空
        /// </summary>
        public static string GetToken()
        {
            return File.Exists(TokenFile) ? File.ReadAllText(TokenFile).Trim() : "";
        }

        private static string Request(string path, string body)
        {
            string url = DDModule.GetUrl(ApiUrl + path);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = body == null ? "GET" : "POST";
            request.ContentType = "application/json";
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            // An HTTP error status makes GetResponse throw a WebException, which reaches the
            // caller; API errors returned with a success status come back as text.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// 服务号的全部关注者（openid）
        /// </summary>
        public static List<string> GetAllUser()
        {
            List<string> users = new List<string>();
            // An empty next_openid asks for the first page. The loop stops when a reply has no
            // openid list or an empty next_openid.
            string next = "";
            do
            {
                JObject ret = JObject.Parse(Request("user/get?access_token=" + GetToken() + "&next_openid=" + next, null));
                JToken ids = ret["data"] == null ? null : ret["data"]["openid"];
                if (ids == null) break;
                foreach (JToken id in ids) users.Add((string)id);
                // The next_openid from each reply is sent with the request for the following page.
                next = (string)ret["next_openid"] ?? "";
            } while (next != "");
            return users;
        }

        /// <summary>
        /// 标签下的关注者（openid），没有这个标签时为空
        /// </summary>
        public static List<string> GetAllTagUser(string tagName)
        {
            List<string> users = new List<string>();
            JObject tags = JObject.Parse(Request("tags/get?access_token=" + GetToken(), null));
            // A reply without tags, such as an error reply, gives an empty list instead of
            // throwing.
            foreach (JToken tag in (JArray)tags["tags"] ?? new JArray())
            {
                // Names are compared exactly, and every tag with that name adds its members, so
                // tags that share a name are merged.
                if ((string)tag["name"] != tagName) continue;
                // next_openid is always empty here, so one request is made per matching tag.
                JObject body = new JObject { ["tagid"] = tag["id"], ["next_openid"] = "" };
                JObject ret = JObject.Parse(Request("user/tag/get?access_token=" + GetToken(), body.ToString()));
                JToken ids = ret["data"] == null ? null : ret["data"]["openid"];
                if (ids != null) foreach (JToken id in ids) users.Add((string)id);
            }
            return users;
        }

        /// <summary>
        /// 发送模板消息（touser、template_id、data、url），返回接口的应答
        /// </summary>
        public static string FWHPushMsg(string token, JsonObject jo)
        {
            // Uses the token passed in rather than the saved one, and returns the reply unparsed.
            return Request("message/template/send?access_token=" + token, jo.ToString());
        }

        private static string SendText(string openId, string text)
        {
            JObject body = new JObject { ["touser"] = openId, ["msgtype"] = "text", ["text"] = new JObject { ["content"] = text } };
            JObject ret = JObject.Parse(Request("message/custom/send?access_token=" + GetToken(), body.ToString()));
            // A reply without errcode counts as a failure with -1; for example, errcode 1 with
            // errmsg bad gives "openid:bad;".
            int code = (int?)ret["errcode"] ?? -1;
            return code == 0 ? "" : openId + ":" + (string)ret["errmsg"] + ";";
        }

        /// <summary>
        /// 消息推送测试：一条文本消息，成功为空，否则为 openid:错误;
        /// </summary>
        public static string MsgPushTest(string openId)
        {
            return SendText(openId, "消息推送测试");
        }

        /// <summary>
        /// 工单消息推送测试
        /// </summary>
        public static string MsgPushGDTest(string openId)
        {
            return SendText(openId, "工单消息推送测试");
        }

        /// <summary>
        /// 把 msg 推送给全部关注者，成功为空，否则为失败者与原因
        /// </summary>
        public static string MsgPushForCheckWXService(string msg)
        {
            if (string.IsNullOrWhiteSpace(msg)) return "消息不能为空";
            StringBuilder result = new StringBuilder();
            // Failures are appended in follower order, so the result is empty only when every send
            // succeeded; an exception from a request stops the loop and is not caught here.
            foreach (string openId in GetAllUser()) result.Append(SendText(openId, msg));
            return result.ToString();
        }
    }
}
