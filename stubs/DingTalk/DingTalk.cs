// Stand-in for the DingTalk server SDK (the TOP API client, which no registry here serves): the members
// 316's DDModule calls. The request is posted as a form (method, session, the request's fields) to the
// server address given, and the JSON reply's result is read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using DingTalk.Api.Request;
using Newtonsoft.Json.Linq;

namespace DingTalk.Api
{
    public interface IDingTalkClient
    {
        T Execute<T>(BaseDingTalkRequest<T> request, string session) where T : DingTalkResponse, new();
    }

    public abstract class DingTalkResponse
    {
        public string Body { get; set; }
        internal abstract void Read(JObject reply);
    }

    public abstract class BaseDingTalkRequest<T> where T : DingTalkResponse
    {
        public abstract string GetApiName();
        public abstract IDictionary<string, string> GetParameters();
    }

    public class DefaultDingTalkClient : IDingTalkClient
    {
        private readonly string serverUrl;

        public DefaultDingTalkClient(string serverUrl)
        {
            this.serverUrl = serverUrl;
        }

        public T Execute<T>(BaseDingTalkRequest<T> request, string session) where T : DingTalkResponse, new()
        {
            var form = new StringBuilder("method=" + Uri.EscapeDataString(request.GetApiName()) + "&format=json&v=2.0&session=" + Uri.EscapeDataString(session ?? ""));
            // Each parameter goes into the form even when its value is null, as an empty value.
            // The SDK's client leaves out parameters whose value is null or empty, so an unset
            // field such as agent_id reaches the server from this stub as an empty field.
            foreach (var p in request.GetParameters())
                form.Append("&" + p.Key + "=" + Uri.EscapeDataString(p.Value ?? ""));
            var web = (HttpWebRequest)WebRequest.Create(serverUrl);
            web.Method = "POST";
            web.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            byte[] data = Encoding.UTF8.GetBytes(form.ToString());
            using (Stream s = web.GetRequestStream()) s.Write(data, 0, data.Length);
            string body;
            using (var reply = (HttpWebResponse)web.GetResponse())
            using (var reader = new StreamReader(reply.GetResponseStream(), Encoding.UTF8))
                body = reader.ReadToEnd();
            T response = new T { Body = body };
            response.Read(JObject.Parse(body));
            return response;
        }
    }
}

namespace DingTalk.Api.Request
{
    using DingTalk.Api.Response;

    public class CorpMessageCorpconversationAsyncsendRequest : BaseDingTalkRequest<CorpMessageCorpconversationAsyncsendResponse>
    {
        public string Msgtype { get; set; }
        public long? AgentId { get; set; }
        public string UseridList { get; set; }
        public string DeptIdList { get; set; }
        public bool? ToAllUser { get; set; }
        public string Msgcontent { get; set; }

        public override string GetApiName() { return "dingtalk.corp.message.corpconversation.asyncsend"; }

        public override IDictionary<string, string> GetParameters()
        {
            // When ToAllUser is unset, this stub sends to_all_user as "false", where the SDK would
            // leave the parameter out.
            return new Dictionary<string, string>
            {
                { "msgtype", Msgtype }, { "agent_id", AgentId?.ToString() }, { "userid_list", UseridList },
                { "dept_id_list", DeptIdList }, { "to_all_user", ToAllUser == true ? "true" : "false" }, { "msgcontent", Msgcontent },
            };
        }
    }
}

namespace DingTalk.Api.Response
{
    public class CorpMessageCorpconversationAsyncsendResponse : DingTalkResponse
    {
        public DingOpenResultDomain Result { get; set; }

        internal override void Read(JObject reply)
        {
            JToken r = reply.First is JProperty p ? p.Value["result"] : null;
            JToken error = reply["error_response"];
            Result = new DingOpenResultDomain
            {
                Success = r != null && (bool?)r["success"] == true,
                ErrorMsg = r != null ? (string)r["error_msg"] : (string)error?["msg"] ?? reply.ToString(),
            };
        }

        public class DingOpenResultDomain
        {
            public bool Success { get; set; }
            public string ErrorMsg { get; set; }
        }
    }
}

namespace DingTalk.Api.Request
{
    using DingTalk.Api.Response;
    using Newtonsoft.Json;

    /// <summary>The work notice of the newer API (090's event notices): the agent, the users and the message (JSON).</summary>
    public class OapiMessageCorpconversationAsyncsendV2Request : BaseDingTalkRequest<OapiMessageCorpconversationAsyncsendV2Response>
    {
        public long? AgentId { get; set; }
        public string UseridList { get; set; }
        public MsgDomain Msg_ { get; set; }

        public override string GetApiName() { return "dingtalk.oapi.message.corpconversation.asyncsend_v2"; }

        public override IDictionary<string, string> GetParameters()
        {
            return new Dictionary<string, string>
            {
                { "agent_id", AgentId?.ToString() }, { "userid_list", UseridList },
                { "msg", Msg_ == null ? null : JsonConvert.SerializeObject(new { msgtype = Msg_.Msgtype, text = Msg_.Text == null ? null : new { content = Msg_.Text.Content } }) },
            };
        }

        public class MsgDomain
        {
            public string Msgtype { get; set; }
            public TextDomain Text { get; set; }
        }

        public class TextDomain
        {
            public string Content { get; set; }
        }
    }
}

namespace DingTalk.Api.Response
{
    public class OapiMessageCorpconversationAsyncsendV2Response : DingTalkResponse
    {
        public long Errcode { get; set; }
        public string Errmsg { get; set; }

        internal override void Read(JObject reply)
        {
            Errcode = (long?)reply["errcode"] ?? -1;
            Errmsg = (string)reply["errmsg"] ?? reply.ToString();
        }
    }
}
