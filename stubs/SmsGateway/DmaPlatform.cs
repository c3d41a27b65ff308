// Route of the HTTP stand-in: the DMA platform whose areas' evaluations 041's SynDailyDmaEvalInfo takes (GET
// /openapi/getgeofq.php?bumen=&lv_SSID=&pj=, at the data dictionary's DMA接口配置/地址, its 授权码 the lv_SSID). From the
// authorisation code and the areas the test gives (each with its status under each of the five evaluations pj 1-5)
// it answers the areas of the department asked, each with its status in the evaluation pj asks for, their number
// (sum) and how many are offline (status 0); a wrong authorisation code is refused (403).
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>An area: id, name, qx, qy, house, mnf, riqi, daysum, avgpress, its department (bumen) and its status
        /// under each evaluation (status, an array of five, pj 1 first).</summary>
        public SmsGateway DmaPlatform(string ssid, JArray areas)
        {
            return Route("/openapi/getgeofq.php", (context, p, body) =>
            {
                if (p["lv_SSID"] != ssid)
                {
                    context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    return "授权码无效";
                }
                int pj = int.Parse(p["pj"]);
                var fq = areas.Where(a => (string)a["bumen"] == p["bumen"]).Select(a =>
                {
                    var area = (JObject)a.DeepClone();
                    area.Remove("bumen");
                    area["status"] = a["status"][pj - 1];
                    return area;
                }).ToList();
                return new JObject { ["sum"] = fq.Count, ["lixian"] = fq.Count(a => (int)a["status"] == 0), ["fq"] = new JArray(fq) }.ToString();
            });
        }
    }
}
