/*
 * Sends SMS through an HTTP push API. SendMessage first calls Gettoken, which reads the token host
 * and client credentials from the workflow data dictionary and posts a client-credentials request.
 * The secret in that request is the SHA-256 hex of client_id and client_secret joined by "$".
 * SendMessage then posts a JSON array holding one sms message with the content, eventCode, a
 * millisecond send time and the phone numbers. Failures surface only as Logger entries or in
 * errMsg, never as exceptions, so callers cannot tell whether a message was sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using CityServer.LogManager;
using CityWorkFlow.Module;
using Newtonsoft.Json;

namespace CitySvr_Biz_VELRONIA.DAL
{
    public class MessageOper
    {
        /// <summary>
        /// phone is a comma-separated list, and every entry goes into one message. The method
        /// returns nothing and catches every exception.
        /// </summary>
        public void SendMessage(string eventCode,string content, string phone)
        {
            Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "开始发送短信", "参数：" + content + "," + phone);
            try
            {
                var messageUrl = "http://203.0.113.10:8801/msg-api/push";
                String message = "";
                var templateId =WorkFlowSupport.getDataDictValue("隐患短信模板ID");
                string errMsg = "";
                var token = Gettoken(out errMsg);
                // A failed token lookup ends the call before any request goes to the push API.
                if (!string.IsNullOrWhiteSpace(errMsg)) return;
                HttpWebRequest webRequest = WebRequest.Create(messageUrl) as HttpWebRequest;
                webRequest.ContentType = "application/json";
                webRequest.Method = @"POST";//必须大写
                //在请求头里添加token令牌
                webRequest.Headers.Add("uniwater_utoken", token);

                List<MessageParams> messageList = new List<MessageParams>();
                MessageParams messageParams = new MessageParams();
                messageParams.push = "sms";//发送短信的固定值 必须是sms
                // This counts milliseconds since 1970-01-01 08:00 local time, which on a UTC+8
                // host equals Unix epoch milliseconds.
                DateTime dt1970 = new DateTime(1970, 1, 1, 8, 0, 0);
                long unixTime = Convert.ToInt64((DateTime.Now.Subtract(dt1970)).TotalMilliseconds);
                messageParams.sendTime = unixTime;
                messageParams.@params.content = content;
                messageParams.@params.eventCode = eventCode;
                //设置短信平台的短信模板id
                if (string.IsNullOrWhiteSpace(templateId)) return;
                messageParams.templateId = templateId;
                // Entries are not trimmed or deduplicated. "a,,a" adds three phones, including an
                // empty one, and a null phone throws, which the catch below logs.
                string[] telStr = phone.Split(',');
                foreach (var item in telStr)
                {
                    messageParams.users.phone.Add(item);
                }
                messageList.Add(messageParams);
                // The API takes an array, so the single message is wrapped in a one-element list.
                byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageList));
                webRequest.ContentLength = bs.Length;
                using (var reqStream = webRequest.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();
                }
                using (var sr = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    message = sr.ReadToEnd();
                }
                var messageObj=JsonConvert.DeserializeObject<MessageResult>(message);
                // A code of 0 means success. Any other code is logged with the API's msg.
                if (messageObj.code != 0)
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "短信发送失败！", "错误信息：" + messageObj.msg);
                    return;
                }
                CityServer.LogManager.Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "短信发送成功！","");
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "SendMessage", "SendMessage", 0, "接口抛出异常！", "异常信息：" + ex.Message);
            }
        }

        #region  短信接口
        /// <summary>
        /// 获取token
        /// </summary>
        /// <returns></returns>
        public string Gettoken(out string errMsg)
        {
            errMsg = "";
            string IP = "";
            string client_id = "";
            string client_secret = "";
            string tokenResult = "";
            // When a node name appears more than once, the last value wins.
            foreach (var item in WorkFlowSupport.getDataDict("短信请求配置"))
            {
                if (item.NODENAME=="IP")
                {
                    IP = item.NODEVALUE;
                }
                if (item.NODENAME=="client_id")
                {
                    client_id = item.NODEVALUE;
                }
                if (item.NODENAME == "client_secret")
                {
                    client_secret = item.NODEVALUE;
                }
            }
            // If any of the three settings is empty, no request is sent and an empty token is
            // returned.
            if (string.IsNullOrEmpty(IP) || string.IsNullOrEmpty(client_id) || string.IsNullOrEmpty(client_secret))
            {
                errMsg = "请检查短信请求配置";
                return "";
            }

            HttpWebRequest webRequest = WebRequest.Create("http://" + IP + "//hdl/oauth/v1.0/access.json") as HttpWebRequest;
            webRequest.ContentType = "application/json";
            webRequest.Method = @"POST";//必须大写
            TokenParams tokenParams = new TokenParams();
            tokenParams.grant_type = "client_credentials";
            tokenParams.client_id = client_id;
            // Only a hash is sent, not the raw secret. For client_id "a" and secret "b", the value
            // is the SHA-256 of "a$b".
            tokenParams.client_secret = SHA256EncryptString(client_id + "$" + client_secret);
            try
            {
                byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(tokenParams));
                webRequest.ContentLength = bs.Length;
                using (var reqStream = webRequest.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();
                }
                using (var sr = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    tokenResult = sr.ReadToEnd();
                }
                //解析结果
                var tokenObj = JsonConvert.DeserializeObject<TokenResult>(tokenResult.ToString());
                // A reply without access_token counts as failure, even if the HTTP call itself
                // succeeded.
                if (string.IsNullOrEmpty(tokenObj.access_token))
                {
                    errMsg = "获取 token 失败，请检查第三方接口";
                    return "";
                }
                return tokenObj.access_token;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return "";
            }
            
        }

        /// <summary>
        /// SHA256加密方法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string SHA256EncryptString(string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);

            byte[] hash = SHA256.Create().ComputeHash(bytes);

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each of the 32 hash bytes becomes two lowercase hex digits (0x0A gives "0a"), so
                // the result is always 64 characters long.
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString();
        }
        #endregion
    }
}
