// Route of the HTTP stand-in for the provincial gas push platform that 026's ZLB/SendPatrolTaskInfo sends its daily patrol
// tasks to (the data dictionary's 推送任务配置信息/IP, appId, appSecret, entCode): under /api/gasPush/,
// app-register/enterprise/register/getAccessToken gives a token for {timeStamp, appId, sign} when sign is the MD5 (lower
// hex) of appId, the app's secret and timeStamp (code 200; code 401 and a message else); with that token in Authorization,
// gas-push-data-server/api/push/gasPatrolTask/pushData keeps the task's JSON under its code and
// .../gasPatrolItem/pushData?itemCode=&itemType=&taskCode=&lat=&lon= an item of a task it holds (msg "推送成功"; another
// token or an unknown task: msg says why).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class GasPushPlatform
    {
        public string AppId, Secret;
        /// <summary>Task code → the task as sent.</summary>
        public Dictionary<string, JObject> Tasks = new Dictionary<string, JObject>();
        /// <summary>Task code → its items' parameters as sent.</summary>
        public Dictionary<string, List<NameValueCollection>> Items = new Dictionary<string, List<NameValueCollection>>();
    }

    public partial class SmsGateway
    {
        public SmsGateway GasPush(GasPushPlatform platform)
        {
            string token = "gas-" + platform.AppId;
            Route("/api/gasPush/app-register/enterprise/register/getAccessToken", (context, p, body) =>
            {
                JObject call = JObject.Parse(body);
                string sign;
                using (var md5 = MD5.Create())
                    sign = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(platform.AppId + platform.Secret + call["timeStamp"])).Select(b => b.ToString("x2")));
                return ((string)call["appId"] == platform.AppId && (string)call["sign"] == sign
                    ? new JObject { ["code"] = 200, ["token"] = token }
                    : new JObject { ["code"] = 401, ["message"] = "签名错误" }).ToString();
            });
            return Route("/api/gasPush/gas-push-data-server/api/push/", (context, p, body) =>
            {
                if (context.Request.Headers["Authorization"] != token)
                    return new JObject { ["msg"] = "token无效" }.ToString();
                lock (platform.Tasks)
                {
                    if (context.Request.Url.AbsolutePath.EndsWith("/gasPatrolTask/pushData"))
                    {
                        JObject task = JObject.Parse(body);
                        platform.Tasks[(string)task["code"]] = task;
                        platform.Items[(string)task["code"]] = new List<NameValueCollection>();
                        return new JObject { ["msg"] = "推送成功" }.ToString();
                    }
                    if (!platform.Tasks.ContainsKey(p["taskCode"] ?? ""))
                        return new JObject { ["msg"] = "任务不存在" }.ToString();
                    platform.Items[p["taskCode"]].Add(p);
                    return new JObject { ["msg"] = "推送成功" }.ToString();
                }
            });
        }
    }
}
