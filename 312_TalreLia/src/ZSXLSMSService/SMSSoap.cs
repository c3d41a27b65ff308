using System.CodeDom.Compiler;
using System.ServiceModel;

namespace TalreLia.ZSXLSMSService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "ZSXLSMSService.SMSSoap")]
    public interface SMSSoap
    {
        [OperationContract(Action = "http://tempuri.org/Execute", ReplyAction = "*")]
        ExecuteResponse Execute(ExecuteRequest request);

        [OperationContract(Action = "http://tempuri.org/Post", ReplyAction = "*")]
        PostResponse Post(PostRequest request);

        [OperationContract(Action = "http://tempuri.org/Send", ReplyAction = "*")]
        SendResponse Send(SendRequest request);

        [OperationContract(Action = "http://tempuri.org/SendCustom", ReplyAction = "*")]
        SendCustomResponse SendCustom(SendCustomRequest request);
    }
}
