/*
 * Adds call logging and reply-format negotiation to WCF service operations. The attribute is read
 * when the dispatcher is built and, according to the bits set in its InterceptionType, replaces
 * the operation's invoker with CityOperationInvoker and its formatter with JsonXmlReplyFormatter.
 * Each wrapper keeps the original and delegates to it. At call time, the invoker times the
 * synchronous call and writes one log entry. After the operation returns, the formatter decides
 * whether to re-serialize the result in the format the request asked for.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Operation behavior of the services of every family (CityServer.*, Peldavia.*): it wraps the
    /// operation's invoker so that the call is logged (LogInvoke), and its reply formatter so that
    /// the answer comes in JSON or XML as the request asks (JsonXml); All does both, None nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CityOperationInterceptorAttribute : Attribute, IOperationBehavior
    {
        public CityOperationInterceptorAttribute(InterceptionType interceptionType)
        {
            this.InterceptionType = interceptionType;
        }

        public InterceptionType InterceptionType { get; private set; }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // The flags are tested with &, so a value with both bits installs both wrappers, and
            // each wraps whatever invoker or formatter is already in place.
            if ((this.InterceptionType & InterceptionType.LogInvoke) != 0)
            {
                dispatchOperation.Invoker = new CityOperationInvoker(dispatchOperation.Invoker, operationDescription.Name);
            }
            if ((this.InterceptionType & InterceptionType.JsonXml) != 0)
            {
                dispatchOperation.Formatter = new JsonXmlReplyFormatter(dispatchOperation.Formatter, operationDescription);
            }
        }

        public void Validate(OperationDescription operationDescription)
        {
        }
    }

    /// <summary>
    /// Logs each call through CityServer.LogManager.Logger: operation, service (dll) name, time
    /// taken, client IP, the request's URL and method and the parameters; a failing call is logged
    /// as "error" with its message and still fails.
    /// </summary>
    internal class CityOperationInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker inner;
        private readonly string operationName;

        public CityOperationInvoker(IOperationInvoker inner, string operationName)
        {
            this.inner = inner;
            this.operationName = operationName;
        }

        public bool IsSynchronous
        {
            get { return this.inner.IsSynchronous; }
        }

        public object[] AllocateInputs()
        {
            return this.inner.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            // DateTime.Now stamps the entry's start time, while the Stopwatch measures elapsed
            // milliseconds independently of clock adjustments.
            DateTime startTime = DateTime.Now;
            Stopwatch stopWatch = Stopwatch.StartNew();
            string dllName = Utils.GetOperationDllName();
            string clientIP = Utils.GetClientIP();
            // Parameters are serialized before the call, so the log shows them as received even if
            // the operation later changes those objects.
            string comment = Describe(inputs);
            try
            {
                object result = this.inner.Invoke(instance, inputs, out outputs);
                stopWatch.Stop();
                Logger.Append(startTime, this.operationName, dllName, stopWatch.ElapsedMilliseconds, "operation", comment, clientIP);
                return result;
            }
            catch (Exception ex)
            {
                stopWatch.Stop();
                Logger.Append(startTime, this.operationName, dllName, stopWatch.ElapsedMilliseconds, "error", comment + "\r\n\r\n" + ex.Message, clientIP);
                // throw; rethrows the same exception with its stack trace, so WCF still sees the
                // failure after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// The asynchronous path is passed straight through, so only calls made via Invoke are
        /// logged.
        /// </summary>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return this.inner.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return this.inner.InvokeEnd(instance, out outputs, result);
        }

        private static string Describe(object[] inputs)
        {
            StringBuilder comment = new StringBuilder();
            WebOperationContext context = WebOperationContext.Current;
            // UriTemplateMatch is null outside web dispatch, so the URL and method are added only
            // for web requests. The URL is unescaped so it reads as typed.
            if (context != null && context.IncomingRequest.UriTemplateMatch != null)
            {
                comment.Append("请求网址：").Append(Uri.UnescapeDataString(context.IncomingRequest.UriTemplateMatch.RequestUri.OriginalString));
                comment.Append("\r\n\r\n请求方法：").Append(context.IncomingRequest.Method);
            }
            try
            {
                // A request body handed over as a Stream is not read here: the operation reads it.
                object[] shown = (inputs ?? new object[0]).Select(i => i is Stream ? "(stream)" : i).ToArray();
                // For inputs {5, "abc", a Stream} this appends [5,"abc","(stream)"]. If
                // serialization throws, the exception is dropped and the entry keeps only the URL
                // part.
                comment.Append("\r\n\r\n参数：").Append(JsonConvert.SerializeObject(shown));
            }
            catch (Exception)
            {
            }
            return comment.ToString();
        }
    }

    /// <summary>
    /// Answers in the format the request asks for: the query parameter f (or format) set to json
    /// or xml, else an Accept header naming only one of the two. Without such a request, and for
    /// operations that build their own Message or Stream, the operation's own format stands.
    /// </summary>
    internal class JsonXmlReplyFormatter : IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter inner;
        private readonly WebMessageFormat declaredFormat;

        public JsonXmlReplyFormatter(IDispatchMessageFormatter inner, OperationDescription operation)
        {
            this.inner = inner;
            WebGetAttribute get = operation.Behaviors.Find<WebGetAttribute>();
            WebInvokeAttribute invoke = operation.Behaviors.Find<WebInvokeAttribute>();
            // WebGet wins over WebInvoke, and with neither the declared format is Xml, which is
            // WCF's default for web responses. SerializeReply compares against this value so it
            // never redoes what the inner formatter already produces.
            this.declaredFormat = get != null ? get.ResponseFormat : invoke != null ? invoke.ResponseFormat : WebMessageFormat.Xml;
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            this.inner.DeserializeRequest(message, parameters);
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            WebMessageFormat? requested = RequestedFormat();
            // The inner formatter handles the reply unless a different format was asked for
            // explicitly and the result is an ordinary object. On the rewrite path, only result
            // goes into the body; parameters are used only when the inner formatter handles the
            // reply.
            if (requested == null || requested.Value == this.declaredFormat || result == null || result is Message || result is Stream)
            {
                return this.inner.SerializeReply(messageVersion, parameters, result);
            }
            using (MemoryStream body = new MemoryStream())
            {
                string contentType;
                if (requested.Value == WebMessageFormat.Json)
                {
                    // The serializers are built from the runtime type, so a derived result is
                    // written as itself. The bytes are UTF-8 and are decoded back to text for
                    // CreateTextResponse.
                    new DataContractJsonSerializer(result.GetType()).WriteObject(body, result);
                    contentType = "application/json; charset=utf-8";
                }
                else
                {
                    new DataContractSerializer(result.GetType()).WriteObject(body, result);
                    contentType = "application/xml; charset=utf-8";
                }
                return WebOperationContext.Current.CreateTextResponse(Encoding.UTF8.GetString(body.ToArray()), contentType);
            }
        }

        private static WebMessageFormat? RequestedFormat()
        {
            WebOperationContext context = WebOperationContext.Current;
            if (context == null)
            {
                return null;
            }
            string asked = null;
            if (context.IncomingRequest.UriTemplateMatch != null)
            {
                // f takes precedence over format when both are given.
                asked = context.IncomingRequest.UriTemplateMatch.QueryParameters["f"] ?? context.IncomingRequest.UriTemplateMatch.QueryParameters["format"];
            }
            // Recognised values match case-insensitively (JSON, PJSON, Xml). Any other value, such
            // as f=html, returns null at once, and the Accept header is then not consulted.
            if (!string.IsNullOrEmpty(asked))
            {
                asked = asked.ToLowerInvariant();
                if (asked == "json" || asked == "pjson")
                {
                    return WebMessageFormat.Json;
                }
                if (asked == "xml")
                {
                    return WebMessageFormat.Xml;
                }
                return null;
            }
            string accept = (context.IncomingRequest.Accept ?? "").ToLowerInvariant();
            bool json = accept.Contains("json");
            bool xml = accept.Contains("xml");
            if (json != xml)
            {
                return json ? WebMessageFormat.Json : WebMessageFormat.Xml;
            }
            return null;
        }
    }
}
