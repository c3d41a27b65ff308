// Stand-in for JavascriptCallbackBehaviorAttribute (.NET's System.ServiceModel.Web), which Mono's
// System.ServiceModel.Web does not have: it names the query value that carries a JSONP callback. .NET
// wraps a reply in that callback only on a binding with crossDomainScriptAccessEnabled, which web.config
// sets on none, so here, as there, the replies go out unwrapped.
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavascriptCallbackBehaviorAttribute : Attribute, IContractBehavior
    {
        public string UrlParameterName { get; set; } = "callback";

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime) { }
        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint) { }
    }
}
