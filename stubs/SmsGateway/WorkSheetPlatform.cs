// Route of the HTTP stand-in for the work sheet platform that 026's QDProject/GetCaseNumberByEventNo asks for the numbers of
// the orders its events were pushed as (the data dictionary's 工单对接配置/获取工单编号URL, AppKey, sourceSystem, targetSystem,
// serviceNameCaseNumber; the test names /worksheet/wsId): GET ?param=<order id> with the app key in X-AppKey and a
// serviceName header answers {code 200, data {wsId}} for an order id the test gave; another key or order: code 401 or 404
// and why, without a wsId.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers the order number of each order id given (id → number).</summary>
        public SmsGateway WorkSheetPlatform(string appKey, IDictionary<string, string> numbers)
        {
            return Route("/worksheet/wsId", (context, p, body) =>
            {
                if (context.Request.Headers["X-AppKey"] != appKey || string.IsNullOrEmpty(context.Request.Headers["serviceName"]))
                    return new JObject { ["code"] = 401, ["message"] = "应用未授权" }.ToString();
                string number;
                if (!numbers.TryGetValue(p["param"] ?? "", out number))
                    return new JObject { ["code"] = 404, ["message"] = "工单不存在" }.ToString();
                return new JObject { ["code"] = 200, ["message"] = "成功", ["data"] = new JObject { ["wsId"] = number } }.ToString();
            });
        }
    }
}
