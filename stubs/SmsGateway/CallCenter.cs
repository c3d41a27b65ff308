// Route of the HTTP stand-in for the hotline interface that 316's CallCenterREST posts to (its dictionary's 绍兴热线_IPAddr,
// 绍兴热线_Token, 绍兴热线_Key; POST <address>GetUndoingCaseTable, SetCaseDone, GetUndoingCaseNum with {Ticket, Token, Sign, Data}).
// A request whose Sign is not the MD5 of Ticket, Token and key the test gives is refused (Code 0). From the work orders the test
// gives (the hotline's fields, each with the userId it is sent to) it answers a user's undone (operate_type 0) or done (1) orders
// and their count ("未匹配到该工号" for a user it has none for); a step set on an order it knows is kept in Steps (order, operate
// type) with Ret 2, an order done at operate_type 3; an unknown order gets Ret 0 and "工单不存在".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public class CallCenterHotline
    {
        public string Token = "", Key = "";
        public List<JObject> Orders = new List<JObject>();
        public List<KeyValuePair<int, int>> Steps = new List<KeyValuePair<int, int>>();
    }

    public partial class SmsGateway
    {
        public SmsGateway CallCenter(string pathPrefix, CallCenterHotline hotline)
        {
            return Route(pathPrefix, (context, p, body) =>
            {
                JObject request = JObject.Parse(body);
                string sign;
                using (MD5 md5 = MD5.Create())
                    sign = string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes((string)request["Ticket"] + hotline.Token + hotline.Key)).Select(b => b.ToString("X2")));
                if ((string)request["Token"] != hotline.Token || (string)request["Sign"] != sign)
                    return new JObject { ["Code"] = 0, ["Message"] = "签名错误" }.ToString();
                JObject data = (JObject)request["Data"];
                string job = context.Request.Url.AbsolutePath.Substring(pathPrefix.Length);
                lock (hotline.Orders)
                {
                    if (job == "SetCaseDone")
                    {
                        JObject order = hotline.Orders.FirstOrDefault(o => (int)o["work_task_seq"] == (int)data["caseNo"]);
                        if (order == null) return new JObject { ["Code"] = 1, ["Data"] = new JObject { ["Ret"] = 0, ["Memo"] = "工单不存在" } }.ToString();
                        hotline.Steps.Add(new KeyValuePair<int, int>((int)data["caseNo"], (int)data["operate_type"]));
                        if ((int)data["operate_type"] == 3) order["done"] = true;
                        return new JObject { ["Code"] = 1, ["Data"] = new JObject { ["Ret"] = 2, ["Memo"] = "成功" } }.ToString();
                    }
                    var mine = hotline.Orders.Where(o => (string)o["userId"] == (string)data["userId"]).ToList();
                    if (job == "GetUndoingCaseNum")
                        return (mine.Count == 0 ? new JObject { ["Code"] = 0, ["Message"] = "未匹配到该工号" }
                            : new JObject { ["Code"] = 1, ["Data"] = new JObject { ["ret"] = 0, ["UndoingNum"] = mine.Count(o => !((bool?)o["done"] ?? false)), ["ApproveNum"] = 0 } }).ToString();
                    bool done = (int)data["operate_type"] == 1;
                    return new JObject { ["Code"] = 1, ["Data"] = new JArray(mine.Where(o => ((bool?)o["done"] ?? false) == done)) }.ToString();
                }
            });
        }
    }
}
