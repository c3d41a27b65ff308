// Stand-in for the SMS and WeChat helper QCloudAPI_SDK (a cloud SMS sender and the WeChat account sign-in), which no
// registry here serves: the members 067's portal calls. A verification code (six random digits) is posted as a form
// (mobile, msg) to the SMS web API at the appSettings key "QCloudSmsUrl", whose JSON reply {result, errmsg, sid, fee}
// is the result; a WeChat sign-in's code is posted (code, state) to the key "QCloudWXUserUrl", whose JSON reply is the
// account ({userid, name, avatar}, or {errcode, errmsg} when the code is refused). Neither signs its requests.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using QCloudAPI_SDK.Module;

namespace QCloudAPI_SDK
{
    public static class QCloudHelper
    {
        /// <summary>Sends a new verification code to the mobile number: the SMS API's answer (result 0 when sent).</summary>
        public static SmsSingleSenderResult SendVerificationCode(string phoneNumber)
        {
            if (phoneNumber == null || !Regex.IsMatch(phoneNumber, @"^1\d{10}$"))
            {
                return new SmsSingleSenderResult { result = 1016, errmsg = "手机号格式错误" };
            }
            byte[] random = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }
            string code = (BitConverter.ToUInt32(random, 0) % 1000000).ToString("D6");
            try
            {
                JObject answer = Post("QCloudSmsUrl", new NameValueCollection { { "mobile", phoneNumber }, { "msg", "您的验证码是" + code + "，请勿泄露。" } });
                return answer.ToObject<SmsSingleSenderResult>();
            }
            catch (Exception ex)
            {
                return new SmsSingleSenderResult { result = -1, errmsg = ex.Message };
            }
        }

        /// <summary>The WeChat account that the sign-in's code stands for; null when the API refuses the code.</summary>
        public static WXUserInfo GetWXUserInfo(string code, string state)
        {
            JObject answer = Post("QCloudWXUserUrl", new NameValueCollection { { "code", code ?? "" }, { "state", state ?? "" } });
            if (answer["errcode"] != null && (int)answer["errcode"] != 0)
            {
                return null;
            }
            return new WXUserInfo { userid = (string)answer["userid"], name = (string)answer["name"], avatar = (string)answer["avatar"] };
        }

        private static JObject Post(string setting, NameValueCollection form)
        {
            string url = ConfigurationManager.AppSettings[setting];
            if (string.IsNullOrEmpty(url))
            {
                throw new ConfigurationErrorsException("未配置" + setting);
            }
            using (var client = new WebClient())
            {
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadValues(url, form)));
            }
        }
    }
}

namespace QCloudAPI_SDK.Module
{
    /// <summary>The SMS API's answer to one message.</summary>
    public class SmsSingleSenderResult
    {
        public int result { get; set; }
        public string errmsg { get; set; }
        public string ext { get; set; }
        public string sid { get; set; }
        public int fee { get; set; }
    }

    /// <summary>A WeChat account (its id, name and picture) and, once signed in, the user and token it stands for.</summary>
    public class WXUserInfo
    {
        public int ResultCode { get; set; }
        public string ResultMessage { get; set; }
        public string userid { get; set; }
        public string name { get; set; }
        public string avatar { get; set; }
        public string CivUserID { get; set; }
        public string CivToken { get; set; }
    }
}
