// Stand-in for what .NET's WCF web dispatch does and Mono 6.8's does not:
// - a query value is split from its name at the first '=' and then URL-decoded; Mono decodes the
//   whole query first and drops a value that holds '=' or '&' (e.g. the padding of a base64 value);
// - a query variable that the request leaves out binds as null, or a value type's default; Mono binds
//   the body to it instead, and throws on a Stream body;
// - a Stream that an operation hands back (returned, or through CreateStreamResponse) is closed
//   once read; Mono leaves it open, so a proxied HttpWebResponse keeps its connection for good.
//   Mono's host buffers each reply anyway, so the stream is read whole before the reply is written;
// - an empty body, or a null Stream (which Mono writes as "null"), goes out as an empty reply;
//   Mono's host throws writing a zero-length buffer, which ends the process, so an empty body is
//   sent as none (SuppressEntityBody);
// - a void operation answers with no body, as .NET does; Mono writes a zero-length body and throws;
// - an operation that answers with a null Message sends an empty reply (202 Accepted); Mono throws,
//   and the fault it then writes ends the host process;
// - a wrapped reply holds the operation's out parameters beside its result, and a wrapped request body
//   its several parameters (WrappedReply.cs).
// WebHttpTemplateOrderBehavior puts WebDispatchFormatter round each of Mono's formatters and
// EmptyReplyInvoker round the invoker of each operation that answers with a Message.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    internal class WebDispatchFormatter : IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter inner;
        // Query name in the URI template, and the position of the operation parameter its variable binds to.
        private readonly Dictionary<string, int> queryParts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private MessagePartDescriptionCollection parts;
        private readonly bool returnsStream;
        private readonly bool returnsVoid;
        private readonly QueryStringConverter converter = new QueryStringConverter();
        // An operation with out parameters answers them beside its result (WrappedReply.cs).
        private readonly WrappedReply wrapped;
        private readonly WrappedRequest wrappedRequest;

        public WebDispatchFormatter(IDispatchMessageFormatter inner, OperationDescription od)
        {
            this.inner = inner;
            wrapped = WrappedReply.For(od);
            wrappedRequest = WrappedRequest.For(od);
            returnsStream = od.Messages.Count > 1 && od.Messages[1].Body.ReturnValue != null && od.Messages[1].Body.ReturnValue.Type == typeof(Stream);
            returnsVoid = od.Messages.Count > 1 && (od.Messages[1].Body.ReturnValue == null || od.Messages[1].Body.ReturnValue.Type == typeof(void));
            WebGetAttribute get = od.Behaviors.Find<WebGetAttribute>();
            WebInvokeAttribute invoke = od.Behaviors.Find<WebInvokeAttribute>();
            string template = get != null ? get.UriTemplate : invoke != null ? invoke.UriTemplate : null;
            // A WebGet without a template takes each parameter from the query value of its own name.
            if (template == null && get != null && od.Messages.Count > 0)
                template = od.Name + "?" + string.Join("&", od.Messages[0].Body.Parts.Select(p => p.Name + "={" + p.Name + "}"));
            int q = template == null ? -1 : template.IndexOf('?');
            if (q < 0 || od.Messages.Count == 0)
                return;
            foreach (string pair in template.Substring(q + 1).Split('&'))
            {
                string[] nv = pair.Split(new[] { '=' }, 2);
                if (nv.Length < 2 || !nv[1].StartsWith("{") || !nv[1].EndsWith("}"))
                    continue;
                string variable = nv[1].Substring(1, nv[1].Length - 2);
                parts = od.Messages[0].Body.Parts;
                for (int i = 0; i < parts.Count; i++)
                    if (string.Equals(parts[i].Name, variable, StringComparison.OrdinalIgnoreCase))
                        queryParts[nv[0]] = i;
            }
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            if (wrappedRequest != null && !message.IsEmpty)
            {
                wrappedRequest.Deserialize(message, parameters);
                return;
            }
            // A query variable missing from the request binds as null (a value type as its default) in .NET;
            // Mono takes the operation's parameter for the body instead (and throws on a Stream body), so the
            // missing names are handed to Mono with a default value and set back afterwards.
            Uri sent = message.Headers.To;
            var missing = sent == null ? new List<string>() : queryParts.Keys.Where(n => !sent.Query.TrimStart('?').Split('&')
                .Any(p => string.Equals(WebUtility.UrlDecode(p.Split('=')[0]), n, StringComparison.OrdinalIgnoreCase))).ToList();
            if (missing.Count > 0)
                message.Headers.To = new Uri(sent.AbsoluteUri + (sent.Query.Length > 1 ? "&" : sent.Query.Length == 1 ? "" : "?")
                    + string.Join("&", missing.Select(n => n + "=" + Uri.EscapeDataString(DefaultText(parts[queryParts[n]].Type)))));
            inner.DeserializeRequest(message, parameters);
            message.Headers.To = sent;
            foreach (string name in missing)
                parameters[queryParts[name]] = parts[queryParts[name]].Type.IsValueType ? Activator.CreateInstance(parts[queryParts[name]].Type) : null;
            Uri to = message.Headers.To;
            if (to == null || queryParts.Count == 0)
                return;
            foreach (string pair in to.Query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                int i;
                if (eq > 0 && queryParts.TryGetValue(WebUtility.UrlDecode(pair.Substring(0, eq)), out i))
                    parameters[i] = converter.ConvertStringToValue(WebUtility.UrlDecode(pair.Substring(eq + 1)), parts[i].Type);
            }
        }

        private string DefaultText(Type type)
        {
            return type.IsValueType ? converter.ConvertValueToString(Activator.CreateInstance(type), type) : "";
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            if (wrapped != null)
                return wrapped.Serialize(inner.SerializeReply(messageVersion, parameters, result), parameters, result);
            if (returnsVoid)
            {
                Message empty = inner.SerializeReply(messageVersion, parameters, result);
                object response;
                if (!empty.Properties.TryGetValue(HttpResponseMessageProperty.Name, out response))
                    empty.Properties[HttpResponseMessageProperty.Name] = response = new HttpResponseMessageProperty();
                ((HttpResponseMessageProperty)response).SuppressEntityBody = true;
                return empty;
            }
            Stream stream = result as Stream;
            // An operation that set OutgoingResponse's format to Json answers in JSON (OutgoingWebResponseFormat.cs).
            if (stream == null && result != null && WebOperationContext.Current != null && WebOperationContext.Current.OutgoingResponse.GetFormat() == WebMessageFormat.Json)
            {
                MemoryStream json = new MemoryStream();
                new System.Runtime.Serialization.Json.DataContractJsonSerializer(result.GetType()).WriteObject(json, result);
                json.Position = 0;
                return WebOperationContext.Current.CreateStreamResponse(json, "application/json; charset=utf-8");
            }
            if (stream == null && !(returnsStream && result == null))
                return inner.SerializeReply(messageVersion, parameters, result);
            MemoryStream body = ReadWhole(stream ?? Stream.Null);
            Message reply = inner.SerializeReply(messageVersion, parameters, body);
            object property;
            if (body.Length == 0 && reply.Properties.TryGetValue(HttpResponseMessageProperty.Name, out property))
                ((HttpResponseMessageProperty)property).SuppressEntityBody = true;
            return reply;
        }

        /// <summary>The rest of a stream, read into memory; the stream is closed.</summary>
        internal static MemoryStream ReadWhole(Stream source)
        {
            MemoryStream body = new MemoryStream();
            using (source)
                source.CopyTo(body);
            body.Position = 0;
            return body;
        }
    }

    internal class EmptyReplyInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker inner;

        public EmptyReplyInvoker(IOperationInvoker inner)
        {
            this.inner = inner;
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            return inner.Invoke(instance, inputs, out outputs) ?? EmptyReply();
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return inner.InvokeEnd(instance, out outputs, result) ?? EmptyReply();
        }

        private static Message EmptyReply()
        {
            Message reply = WebOperationContext.Current.CreateStreamResponse(new MemoryStream(), "");
            ((HttpResponseMessageProperty)reply.Properties[HttpResponseMessageProperty.Name]).StatusCode = HttpStatusCode.Accepted;
            return reply;
        }

        public object[] AllocateInputs() { return inner.AllocateInputs(); }
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) { return inner.InvokeBegin(instance, inputs, callback, state); }
        public bool IsSynchronous { get { return inner.IsSynchronous; } }
    }
}
