// Route of the HTTP stand-in for the WeChat business hall's state callback (GET /WaterService/WXCallBack?applyNo=&status=),
// which 006's and 170's flow hooks call by the host names their code gives when a case that came from the WeChat
// account moves on (SyncState2WX); the app reaches it through its proxy setting (web.config system.net defaultProxy,
// 127.0.0.1:8121), so the test starts the stand-in with the prefix http://*:8121/. It keeps each state it is given and
// answers errMsg 成功 for an application number the test gives it (or one its test knows), the hall's refusal for any other.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Takes the states of the applications named; each state taken is added to states (application number, state).</summary>
        public SmsGateway WeiXinCallBack(ICollection<string> applyNos, List<KeyValuePair<string, string>> states)
        {
            return WeiXinCallBack(applyNos.Contains, states);
        }

        /// <summary>Takes the states of the applications the hall knows (an application made in the test, whose number it learns then).</summary>
        public SmsGateway WeiXinCallBack(Func<string, bool> known, List<KeyValuePair<string, string>> states)
        {
            return Route("/WaterService/WXCallBack", (context, p, body) =>
            {
                string applyNo = p["applyNo"] ?? "";
                if (!known(applyNo) || string.IsNullOrEmpty(p["status"]))
                    return JsonConvert.SerializeObject(new { errMsg = "申请编号不存在" });
                lock (states) states.Add(new KeyValuePair<string, string>(applyNo, p["status"]));
                return JsonConvert.SerializeObject(new { errMsg = "成功" });
            });
        }
    }
}
