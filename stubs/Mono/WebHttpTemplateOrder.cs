// Stand-in for the URI template precedence of .NET's WCF web programming model, which Mono's
// WebHttpDispatchOperationSelector lacks: Mono takes the first operation whose template matches,
// .NET prefers literal path segments to variables ("Test" before "{mapServerName}"). The web.config
// endpoint behaviors use <webHttpTemplateOrder/> in place of <webHttp/> to get it. It also puts the
// dispatch pieces of WebDispatch.cs (query values, returned streams, null replies as .NET has them)
// round Mono's own.
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace System.ServiceModel.Web
{
    public class WebHttpTemplateOrderBehavior : WebHttpBehavior
    {
        // Mono's host keeps two pool threads of each opened service waiting for its next request (its channel listener's
        // accept and dequeue); with some hundreds of services the pool's minimum is soon all waiting there, and other work
        // (the reply of a request the program makes, a timer) waits for the pool to grow, slowly, beyond it: under load past
        // the gateway's timeout. So the minimum leaves each service its waiters, as the threads of IIS's host are not taken.
        static WebHttpTemplateOrderBehavior()
        {
            int workers, ports, maxWorkers, maxPorts;
            Threading.ThreadPool.GetMinThreads(out workers, out ports);
            Threading.ThreadPool.GetMaxThreads(out maxWorkers, out maxPorts);
            Threading.ThreadPool.SetMinThreads(Math.Max(workers, Math.Min(1000, maxWorkers)), ports);
        }

        // Mono's dispatcher never calls the operations' parameter inspectors, and its fault
        // replies end the host: have the inspectors run around each operation's invoker
        // (ParameterInspectingInvoker) and answer errors as .NET's web behavior does
        // (WebFaultReplyErrorHandler); a null Message reply goes out empty (EmptyReplyInvoker).
        public override void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // The class's non-public operations, which Mono's description leaves out (NonPublicOperations.cs).
            NonPublicOperations.Add(endpoint);
            base.AddBindingParameters(endpoint, bindingParameters);
        }

        public override void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            base.ApplyDispatchBehavior(endpoint, endpointDispatcher);
            ParameterInspectingInvoker.Apply(endpointDispatcher.DispatchRuntime);
            // A new service instance for each call (PerCallInstance.cs).
            ServiceHostBase host = endpointDispatcher.ChannelDispatcher == null ? null : endpointDispatcher.ChannelDispatcher.Host;
            if (host != null && host.Description != null && host.Description.ServiceType != null)
                PerCallInstanceInvoker.Apply(endpointDispatcher.DispatchRuntime, host.Description.ServiceType);
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                if (!operation.SerializeReply)
                    operation.Invoker = new EmptyReplyInvoker(operation.Invoker);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Insert(0, new WebFaultReplyErrorHandler());
        }

        protected override WebHttpDispatchOperationSelector GetOperationSelector(ServiceEndpoint endpoint)
        {
            return new TemplateOrderSelector(endpoint);
        }

        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new WebDispatchFormatter(base.GetRequestDispatchFormatter(operationDescription, endpoint), operationDescription);
        }

        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new WebDispatchFormatter(base.GetReplyDispatchFormatter(operationDescription, endpoint), operationDescription);
        }

        private class TemplateOrderSelector : WebHttpDispatchOperationSelector
        {
            private readonly Uri baseUri;
            private readonly List<KeyValuePair<UriTemplate, OperationDescription>> operations = new List<KeyValuePair<UriTemplate, OperationDescription>>();

            public TemplateOrderSelector(ServiceEndpoint endpoint) : base(endpoint)
            {
                baseUri = endpoint.Address.Uri;
                foreach (OperationDescription od in endpoint.Contract.Operations)
                {
                    WebGetAttribute get = od.Behaviors.Find<WebGetAttribute>();
                    WebInvokeAttribute invoke = od.Behaviors.Find<WebInvokeAttribute>();
                    string template = get != null ? get.UriTemplate : invoke != null ? invoke.UriTemplate : null;
                    operations.Add(new KeyValuePair<UriTemplate, OperationDescription>(new UriTemplate(template ?? od.Name), od));
                }
                // More literal path segments first; the declaration order stays among equals.
                // A template ending in a wildcard ("upload/*") comes after those without one.
                operations = operations.OrderByDescending(p => p.Key.PathSegmentVariableNames.Count == 0 ? int.MaxValue : LiteralSegments(p.Key))
                    .ThenBy(p => p.Key.ToString().Split('?')[0].EndsWith("*")).ToList();
            }

            // Mono matches a wildcard template's last literal as a prefix ("upload/*" takes "uploadBigFile/a"):
            // each literal segment must be a whole segment of the request.
            private bool WholeSegments(UriTemplate template, Uri to)
            {
                string[] segments = template.ToString().Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                string[] sent = to.AbsolutePath.Substring(Math.Min(to.AbsolutePath.Length, baseUri.AbsolutePath.TrimEnd('/').Length)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < segments.Length && segments[i] != "*"; i++)
                    if (!segments[i].Contains("{") && (i >= sent.Length || !string.Equals(segments[i], Uri.UnescapeDataString(sent[i]), StringComparison.OrdinalIgnoreCase)))
                        return false;
                return true;
            }

            // Mono matches a template's literal query value ("?request=GetCapabilities") whatever the request gives for it;
            // .NET takes the template only when the request's query holds that value.
            private static bool QueryLiterals(UriTemplate template, Uri to)
            {
                string[] parts = template.ToString().Split(new[] { '?' }, 2);
                if (parts.Length < 2) return true;
                var sent = to.Query.TrimStart('?').Split('&').Select(q => q.Split(new[] { '=' }, 2))
                    .Select(q => new KeyValuePair<string, string>(Uri.UnescapeDataString(q[0]), q.Length > 1 ? Uri.UnescapeDataString(q[1].Replace('+', ' ')) : "")).ToList();
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] nv = pair.Split(new[] { '=' }, 2);
                    if (nv.Length < 2 || nv[1].Contains("{")) continue;
                    if (!sent.Any(q => string.Equals(q.Key, nv[0], StringComparison.OrdinalIgnoreCase) && string.Equals(q.Value, nv[1], StringComparison.OrdinalIgnoreCase)))
                        return false;
                }
                return true;
            }

            private static bool SamePath(UriTemplate a, UriTemplate b)
            {
                return string.Equals(a.ToString().Split('?')[0], b.ToString().Split('?')[0], StringComparison.OrdinalIgnoreCase);
            }

            private static int NamedQuery(UriTemplate template, Uri to)
            {
                var sent = to.Query.TrimStart('?').Split('&').Select(q => Uri.UnescapeDataString(q.Split('=')[0]));
                return template.QueryValueVariableNames.Count(n => sent.Contains(n, StringComparer.OrdinalIgnoreCase));
            }

            private static int LiteralSegments(UriTemplate template)
            {
                string path = template.ToString().Split('?')[0];
                return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Count(s => !s.Contains("{") && s != "*");
            }

            private static string Method(OperationDescription od)
            {
                if (od.Behaviors.Find<WebGetAttribute>() != null) return "GET";
                WebInvokeAttribute invoke = od.Behaviors.Find<WebInvokeAttribute>();
                return invoke != null && invoke.Method != null ? invoke.Method : "POST";
            }

            protected override string SelectOperation(ref Message message, out bool uriMatched)
            {
                object value;
                HttpRequestMessageProperty request = message.Properties.TryGetValue(HttpRequestMessageProperty.Name, out value) ? value as HttpRequestMessageProperty : null;
                Uri to = message.Headers.To;
                if (request != null && to != null)
                {
                    KeyValuePair<UriTemplate, OperationDescription>? chosen = null;
                    UriTemplateMatch chosenMatch = null;
                    foreach (var p in operations)
                    {
                        string method = Method(p.Value);
                        if (method != "*" && !string.Equals(method, request.Method, StringComparison.OrdinalIgnoreCase))
                            continue;
                        UriTemplateMatch match = p.Key.Match(baseUri, to);
                        if (match != null && WholeSegments(p.Key, to) && QueryLiterals(p.Key, to))
                        {
                            // Of the templates with the same path, the one whose query variables the request names
                            // (131's "dictionaryValues" and "dictionaryValues?nodeName=&parentNodeName=").
                            if (chosen == null || (SamePath(chosen.Value.Key, p.Key) && NamedQuery(p.Key, to) > NamedQuery(chosen.Value.Key, to)))
                            {
                                chosen = p;
                                chosenMatch = match;
                            }
                        }
                    }
                    if (chosen != null)
                    {
                        uriMatched = true;
                        message.Properties["UriTemplateMatchResults"] = chosenMatch;
                        return chosen.Value.Value.Name;
                    }
                }
                return base.SelectOperation(ref message, out uriMatched);
            }
        }
    }

    public class WebHttpTemplateOrderElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(WebHttpTemplateOrderBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new WebHttpTemplateOrderBehavior();
        }
    }
}
