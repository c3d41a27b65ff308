// Route of the HTTP stand-in: the patrol robot's server that 077's SyncRobotPatrolTaskData reads at the data dictionary's
// 机器人巡检接口配置 (请求Url): a token for the user and his password's hash (POST /token/getToken, {username, password}),
// then, with the token as Authorization, the tasks started in a period (/waterService/findTaskByTime, {startTime, endTime})
// and a task's details (/waterService/findStructuredDataByTaskid, {taskid}), each {sequence, data, status {code, msg,
// succeed}}, from the tasks the test gives (their details with taskid and starttime). A wrong password gets no token, a
// request without the token status 401 with the reason in msg.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway PatrolRobot(string user, string passwordHash, IList<JObject> tasks)
        {
            string token = "r" + Guid.NewGuid().ToString("N");
            Func<int, string, JToken, string> reply = (code, msg, data) =>
                new JObject { ["sequence"] = Guid.NewGuid().ToString("N"), ["data"] = data, ["status"] = new JObject { ["code"] = code, ["msg"] = msg, ["succeed"] = code == 200 } }.ToString();
            return Route("/token/getToken", (context, p, body) =>
                {
                    JObject request = JObject.Parse(body);
                    return (string)request["username"] == user && (string)request["password"] == passwordHash ? reply(200, "", token) : reply(500, "用户名或密码错误", null);
                })
                .Route("/waterService/findTaskByTime", (context, p, body) => context.Request.Headers["Authorization"] != token ? reply(401, "token无效", null)
                    : reply(200, "", new JArray(tasks.Where(t => string.CompareOrdinal((string)t["starttime"], (string)JObject.Parse(body)["startTime"]) >= 0
                        && string.CompareOrdinal((string)t["starttime"], (string)JObject.Parse(body)["endTime"]) <= 0)
                        .Select(t => new JObject { ["taskid"] = t["taskid"], ["taskname"] = t["taskname"], ["taskstartdatetime"] = t["starttime"], ["taskstate"] = t["taskstate"], ["taskstateValue"] = t["taskstateValue"] }))))
                .Route("/waterService/findStructuredDataByTaskid", (context, p, body) => context.Request.Headers["Authorization"] != token ? reply(401, "token无效", null)
                    : tasks.FirstOrDefault(t => (string)t["taskid"] == (string)JObject.Parse(body)["taskid"]) is JObject task ? reply(200, "", task) : reply(404, "任务不存在", null));
        }
    }
}
