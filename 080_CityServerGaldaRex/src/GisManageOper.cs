/*
 * Posts a notice to a push endpoint as JSON and reports the result through out parameters.
 * MessagePush fills the nested request model and serializes it with Newtonsoft. The model's
 * constructors create each inner object, so the fields can be set at once. It writes the JSON as
 * the POST body, reads the reply as UTF-8 and parses it into the reply model. Each call is logged
 * with its parameters and the raw reply before the error code is checked.
 */
using System;
using System.Linq;
using System.Text;
using CityServer.LogManager;
using Newtonsoft.Json;

namespace CityServer.GaldaRex
{
    public partial class GisManageOper
    {
        public void MessagePush(string ID, string first, string type, string date, string region, string remark,out string statusCode,out string errMsg)
        {
            // The call starts as a success. Only a reply whose error code is not "0" changes these
            // values. Network and parse exceptions are not caught here and reach the caller.
            statusCode = "0000";
            errMsg = "";
            string url = "http://203.0.113.21:8082/rest/data";//消息推送接口
            string result = "";
            //消息结构体
            System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            request.ContentType = "application/json\t";
            request.Method = "POST";
            RequestMesModel reqBody = new RequestMesModel();
            reqBody.body.request.ID = ID;
            reqBody.body.request.first = first;
            reqBody.body.request.type = type;
            reqBody.body.request.time = date;
            reqBody.body.request.region = region;
            reqBody.body.request.remark = remark;
            // Newtonsoft writes public fields, so the body has the shape
            // {"body":{"request":{"ID":..,"first":..,"type":..,"time":..,"region":..,"remark":..}}}.
            // The date argument goes out under the name time.
            byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reqBody));
            // The length comes from the encoded byte count, not the string length, because
            // multi-byte UTF-8 characters make the two differ.
            request.ContentLength = bs.Length;
            using (System.IO.Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
            }

            using (System.IO.StreamReader sr = new System.IO.StreamReader(((System.Net.HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }
            WeChatResult weChatResult = JsonConvert.DeserializeObject<WeChatResult>(result);
            Logger.Append(DateTime.Now, "MessagePush", "GisManageOper", 0, "推送消息至微信公众号", "参数：用户号：" + reqBody.body.request.ID + ",标题：" + reqBody.body.request.first + ",类型：" + reqBody.body.request.type
                + ",停水时间："+ reqBody.body.request.time + ",区域：" + reqBody.body.request.region + ",备注：" + reqBody.body.request.remark + "；返回结果：" + result);
            // The reply model's constructor creates body in advance. A reply with no body object
            // therefore leaves errCode null, which is not "0", and the call returns EX1001.
            if (weChatResult.body.errCode != "0")
            {
                statusCode = "EX1001";
                errMsg = "发送失败，请检查微信接口！";
                return;
            }
        }
    }

    //请求体
    public class RequestMesModel
    {
        public RequestMesModel()
        {
            body = new BodyModel();
        }
        public BodyModel body ;
    }
    public class BodyModel
    {
        public BodyModel()
        {
            request = new MessageModel();
        }
        public MessageModel request;
    }
    public class MessageModel
    {
        public string ID;
        public string first;
        public string type;
        public string time;
        public string region;
        public string remark;
    }

    //接口公用请求模型
    public class RequestModel
    {
        //标准接口请求类型（0-手机 1-普通微信 2-企业微信）
        public int ReqType { get; set; }
        //接口请求参数
        public string RequestMsg { get; set; }
        //接口返回参数类型
        public int ResultObj { get; set; }
        //处理状态码
        public int ResultType { get; set; }
        //状态描述
        public string ResultMsg { get; set; }
    }

    //推送接口返回模型
    public class WeChatResult
    {
        public WeChatResult()
        {
            body = new WeChatResponse();
        }
        public WeChatResponse body;
    }
    public class WeChatResponse
    {
        public string state;
        public string errCode;
    }
}
