// Route of the HTTP stand-in: the master data service that 026's QDProject/SyncGroups fetches the organisations from by its
// own host name (POST /mdm-api/open-api/data/fetch, form systemCode=&params=, params being the AES (ECB, PKCS7, base64) of
// the JSON {updateTime, dataCode, pageNo, pageSize} under the system's key); the app reaches it through its proxy setting
// (web.config defaultProxy, 127.0.0.1:8121), so the test starts the stand-in with the prefix http://*:8121/. For the system
// code and key the test gives and dataCode "organize" it answers code 200 and, URL-encoded, the AES of {total, records}: the
// page of the records the test gives; another system or key, or another data code: code 401 or 404 and why.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway MasterData(string systemCode, string key, List<JObject> organisations)
        {
            Func<bool, byte[], byte[]> aes = (encrypt, data) =>
            {
                using (var a = Aes.Create())
                {
                    a.Key = Encoding.UTF8.GetBytes(key);
                    a.Mode = CipherMode.ECB;
                    a.Padding = PaddingMode.PKCS7;
                    using (var t = encrypt ? a.CreateEncryptor() : a.CreateDecryptor())
                        return t.TransformFinalBlock(data, 0, data.Length);
                }
            };
            return Route("/mdm-api/open-api/data/fetch", (context, p, body) =>
            {
                JObject query;
                try
                {
                    query = JObject.Parse(Encoding.UTF8.GetString(aes(false, Convert.FromBase64String(p["params"] ?? ""))));
                }
                catch (Exception)
                {
                    query = null;
                }
                if (p["systemCode"] != systemCode || query == null)
                    return new JObject { ["code"] = 401, ["msg"] = "系统未授权" }.ToString();
                if ((string)query["dataCode"] != "organize")
                    return new JObject { ["code"] = 404, ["msg"] = "数据编码不存在" }.ToString();
                int size = (int)query["pageSize"], page = (int)query["pageNo"];
                var data = new JObject { ["total"] = organisations.Count, ["records"] = new JArray(organisations.Skip((page - 1) * size).Take(size)) };
                return new JObject { ["code"] = 200, ["success"] = true, ["data"] = WebUtility.UrlEncode(Convert.ToBase64String(aes(true, Encoding.UTF8.GetBytes(data.ToString())))) }.ToString();
            });
        }
    }
}
