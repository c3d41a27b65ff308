// Stand-in for WebOperationContext.GetUriTemplate(operationName), which Mono's
// System.ServiceModel.Web does not have: the URI template of the named operation of the
// endpoint in hand, as its WebGet/WebInvoke gives it, or the default one (the operation's name,
// and for a GET each parameter as a query value).
using System.Linq;
using System.ServiceModel.Description;

namespace System.ServiceModel.Web
{
    public static class WebOperationContextUriTemplate
    {
        public static UriTemplate GetUriTemplate(this WebOperationContext context, string operationName)
        {
            OperationContext operation = OperationContext.Current;
            ServiceEndpoint endpoint = operation.Host.Description.Endpoints.FirstOrDefault(e =>
                e.Contract.Name == operation.EndpointDispatcher.ContractName && e.Contract.Namespace == operation.EndpointDispatcher.ContractNamespace);
            OperationDescription description = endpoint == null ? null : endpoint.Contract.Operations.Find(operationName);
            if (description == null)
            {
                throw new ArgumentException("operationName");
            }
            WebGetAttribute get = description.Behaviors.Find<WebGetAttribute>();
            WebInvokeAttribute invoke = description.Behaviors.Find<WebInvokeAttribute>();
            string template = get != null ? get.UriTemplate : invoke != null ? invoke.UriTemplate : null;
            if (template == null)
            {
                template = operationName;
                if (get != null && description.Messages.Count > 0 && description.Messages[0].Body.Parts.Count > 0)
                {
                    template += "?" + string.Join("&", description.Messages[0].Body.Parts.Select(p => p.Name + "={" + p.Name + "}"));
                }
            }
            return new UriTemplate(template);
        }
    }
}
