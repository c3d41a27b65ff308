using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TalreLia.ZSXLSMSService
{
    // The messages and the client of the SMS web service's SOAP contract SMSSoap, which no part holds,
    // written from their callers: MailForBELLELOR posts one XML text (Post) and reads the service's answer; the
    // other projects' senders (MailSenders.cs) send a text to comma-separated numbers (Send), or with the users'
    // names beside them (SendCustom). Execute has no caller: its messages carry nothing yet.

    [MessageContract(WrapperName = "Post", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PostRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string xml;
    }

    [MessageContract(WrapperName = "PostResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PostResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string PostResult;
    }

    [MessageContract(WrapperName = "Execute", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ExecuteRequest
    {
    }

    [MessageContract(WrapperName = "ExecuteResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ExecuteResponse
    {
    }

    [MessageContract(WrapperName = "Send", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string mobiles;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public string content;
    }

    [MessageContract(WrapperName = "SendResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string SendResult;
    }

    [MessageContract(WrapperName = "SendCustom", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendCustomRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string mobiles;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public string content;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public string names;
    }

    [MessageContract(WrapperName = "SendCustomResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendCustomResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string SendCustomResult;
    }

    public class SMSSoapClient : ClientBase<SMSSoap>
    {
        public SMSSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>Posts the XML text and returns the service's answer.</summary>
        public string Post(string xml)
        {
            return Channel.Post(new PostRequest { xml = xml }).PostResult;
        }

        /// <summary>Sends the content to the comma-separated numbers and returns the service's answer.</summary>
        public string Send(string mobiles, string content)
        {
            return Channel.Send(new SendRequest { mobiles = mobiles, content = content }).SendResult;
        }

        /// <summary>Sends the content to the comma-separated numbers, each with its user's name (comma-separated, in
        /// the same order), and returns the service's answer.</summary>
        public string SendCustom(string mobiles, string content, string names)
        {
            return Channel.SendCustom(new SendCustomRequest { mobiles = mobiles, content = content, names = names }).SendCustomResult;
        }
    }
}
