/*
 * Sends SMS text by HTTP POST to a fixed gateway URL. The URL carries a timestamp and an MD5
 * signature, and the body is a serialized MessageModel. SendMessage splits a recipient list and
 * calls SendOutMessage once per phone. It gathers each failure into one error string and a log
 * entry, so one failed send does not stop the others. Status "0000" means success and "EX1001"
 * means failure.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.LogManager;

namespace CityServer.GalneBex
{
    public class SendMessageOper
    {
         public void SendOutMessage(string phone, string message, out string statusCode, out string errMsg)
         {
             statusCode = "0000";
             errMsg = "";

             string url = "http://sms-gateway.example:5001/api/SmsSend/zd";
             string responseFromServer = "";

             TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
             // Seconds since 1970 in UTC; Convert.ToInt64 rounds rather than truncates.
             string timestamp = Convert.ToInt64(ts.TotalSeconds).ToString();//获取从1970-1-1 00:00:00到现在时间的秒数

             // The signature is the MD5 hex of a fixed prefix plus this same timestamp, and both
             // are appended as path segments.
             string signature = MD5Encrypt("YOUR_SMS_SECRET" + timestamp);
             HttpWebRequest httpWebRequest = WebRequest.Create(url + "/" + timestamp + "/" + signature) as HttpWebRequest;
             httpWebRequest.ContentType = "application/json\t";
             httpWebRequest.Method = "POST";

             //请求参数
             MessageModel messageModel = new MessageModel();
             messageModel.message = message;
             messageModel.phone = phone;
             //序列化参数为Json内容
             byte[] data = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(messageModel));
             // HttpWebRequest needs ContentLength set before the request stream is opened.
             httpWebRequest.ContentLength = data.Length;

             //提交请求数据
             using (var stream = httpWebRequest.GetRequestStream())
             {
                 stream.Write(data, 0, data.Length);
                 stream.Close();
             }

             //获得返回的结果
             using (StreamReader sr = new StreamReader(httpWebRequest.GetResponse().GetResponseStream(), Encoding.UTF8))
             {
                 responseFromServer = sr.ReadToEnd();
             }

             RequestModel resultMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestModel>(responseFromServer);
             // Success is judged from ReqType in the reply body, not from the HTTP status.
             if (resultMessage.ReqType != 200)
             {
                 statusCode = "EX1001";
                 errMsg = resultMessage.RequestMsg;
             }
         }

         /// <summary>
         /// Trims the text, encodes it with Encoding.Default, and returns 32 lowercase hex
         /// characters; a byte 0x0A becomes "0a".
         /// </summary>
         public static string MD5Encrypt(string strText)
         {
             MD5 md5 = new MD5CryptoServiceProvider();
             byte[] result = md5.ComputeHash(Encoding.Default.GetBytes(strText.Trim()));
             StringBuilder hash_md5 = new StringBuilder();
             foreach (byte data in result)
             {
                 hash_md5.Append(data.ToString("x2")); 
             }
             return hash_md5.ToString();
         }

         public void SendMessage(string userInfos, string content, out string statusCode, out string errMsg)
         {
             statusCode = "0000";
             errMsg = "";

             string[] strUserInfo = userInfos.Split(',');
             foreach (string userInfo in strUserInfo)
             {
                 // Entries look like "name-phone", so "a-1,b-2" sends to phones 1 and 2. An entry
                 // without '-' throws here, outside the try.
                 string userName = userInfo.Split('-')[0];
                 string phone = userInfo.Split('-')[1];
                
                 string sstatusCode = "0000";
                 string serrMsg= "";
                 // Catching here lets the loop go on to the remaining recipients after one fails.
                 try
                 {
                     SendOutMessage(phone, content, out sstatusCode, out serrMsg);
                 }
                 catch (Exception ex)
                 {
                     sstatusCode = "EX1001";
                     serrMsg = ex.Message;
                 }

                 // A recipient counts as failed on any non-"0000" status or any error text.
                 if(sstatusCode != "0000" || !string.IsNullOrWhiteSpace(serrMsg))
                 {
                     errMsg += "用户：" + userName + ",电话：" + phone + " 短信发送失败，错误原因：" + serrMsg + ";";
                 }
             }

             // One failed recipient makes the whole call "EX1001". The log entry records the full
             // list and the collected errors.
             if (!string.IsNullOrWhiteSpace(errMsg))
             {
                 statusCode = "EX1001";
                 Logger.Append(System.DateTime.Now, "爆管分析受影响用户短信发送", "SendMessage", 1, "发送失败", "需发送用户：" + userInfos + "失败用户及错误信息：" + errMsg, DBTool.GetClientIP());
             }
         }
    }
}
