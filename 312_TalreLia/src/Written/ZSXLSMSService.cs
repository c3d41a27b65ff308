using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TalreLia.ZSXLSMSService
{
    // The messages and the client of the SMS web service's SOAP contract SMSSoap, which no part holds,
    // written from their callers: MailForBELLELOR posts one XML text (Post) and reads the service's answer.
    // Execute, Send and SendCustom have no caller: their messages carry nothing yet.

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
    }

    [MessageContract(WrapperName = "SendResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendResponse
    {
    }

    [MessageContract(WrapperName = "SendCustom", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendCustomRequest
    {
    }

    [MessageContract(WrapperName = "SendCustomResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SendCustomResponse
    {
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
    }
}
