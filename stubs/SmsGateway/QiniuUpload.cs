// Route of the HTTP stand-in for the Qiniu storage upload host that the Qiniu SDK stand-in
// (stubs/Qiniu) posts to (POST <QiniuUpHost>, multipart form: token, key, file). It checks the
// upload token (access key, HMAC-SHA1 of the encoded put policy by the secret key the test gives,
// the policy; its deadline not passed), keeps the file's text under its key and answers the key and
// the file's SHA-1; a token of other keys, or one out of date, gets 401.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway QiniuUpload(string pathPrefix, string accessKey, string secretKey, IDictionary<string, string> files)
        {
            return Route(pathPrefix, (context, parameters, body) =>
            {
                string boundary = "--" + Regex.Match(context.Request.ContentType ?? "", "boundary=(.+)$").Groups[1].Value;
                var form = new Dictionary<string, string>();
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    Match m = Regex.Match(part, "^\r\nContent-Disposition: form-data; name=\"([^\"]+)\"[^\r]*\r\n(?:[^\r]+\r\n)*\r\n(.*)\r\n$", RegexOptions.Singleline);
                    if (m.Success) form[m.Groups[1].Value] = m.Groups[2].Value;
                }
                string[] token = (form.ContainsKey("token") ? form["token"] : "").Split(':');
                string sign;
                using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secretKey)))
                    sign = token.Length == 3 ? Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(token[2]))).Replace('+', '-').Replace('/', '_') : null;
                if (token.Length != 3 || token[0] != accessKey || token[1] != sign
                    || (long)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(token[2].Replace('-', '+').Replace('_', '/'))))["deadline"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    context.Response.StatusCode = 401;
                    return "{\"error\":\"bad token\"}";
                }
                string key = form["key"], content = form["file"];
                lock (files) files[key] = content;
                using (var sha1 = SHA1.Create())
                    return "{\"hash\":\"" + BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(content))).Replace("-", "") + "\",\"key\":\"" + key + "\"}";
            });
        }
    }
}
