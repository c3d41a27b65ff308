/*
 * Plugs into WCF's dispatch pipeline. Applied to an operation, the attribute replaces its request
 * formatter with a wrapper. The wrapper lets the original formatter fill the parameters first,
 * then fills the ones still null from the request's query string. Replies pass through the
 * original formatter unchanged, and the other behavior hooks do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace CityServer.Lawer
{
    /// <summary>
    /// 指定WCF过滤器，使操作能够支持Query参数: an operation parameter that its URI template does not
    /// bind (left null after the request is read) is taken from the query string value of the
    /// same name (names compared without case), converted to the parameter's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ParameOperatorBehaviorAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // The existing formatter is wrapped, not discarded, so URI template and body binding
            // still run first.
            dispatchOperation.Formatter = new QueryParameterFormatter(dispatchOperation.Formatter, operationDescription);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        private class QueryParameterFormatter : IDispatchMessageFormatter
        {
            private readonly IDispatchMessageFormatter inner;
            private readonly MessagePartDescriptionCollection parts;
            private readonly QueryStringConverter converter = new QueryStringConverter();

            public QueryParameterFormatter(IDispatchMessageFormatter inner, OperationDescription operation)
            {
                this.inner = inner;
                // Messages[0] supplies the body parts, which are paired with the parameters array
                // by index.
                this.parts = operation.Messages[0].Body.Parts;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                this.inner.DeserializeRequest(message, parameters);
                // Without a current web operation context or a URI template match there is no
                // query to read, so the parameters stay as the inner formatter left them.
                UriTemplateMatch match = WebOperationContext.Current == null ? null : WebOperationContext.Current.IncomingRequest.UriTemplateMatch;
                if (match == null)
                {
                    return;
                }
                for (int i = 0; i < this.parts.Count && i < parameters.Length; i++)
                {
                    // Only parameters still null are filled, and only when QueryStringConverter
                    // can convert to the parameter's type.
                    if (parameters[i] != null || !this.converter.CanConvert(this.parts[i].Type))
                    {
                        continue;
                    }
                    foreach (string key in match.QueryParameters.AllKeys)
                    {
                        // Keys are compared without case, so ?PlanId=5 fills planID; null keys are
                        // skipped and the first matching key wins.
                        if (key != null && string.Equals(key, this.parts[i].Name, StringComparison.OrdinalIgnoreCase))
                        {
                            parameters[i] = this.converter.ConvertStringToValue(match.QueryParameters[key], this.parts[i].Type);
                            break;
                        }
                    }
                }
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                return this.inner.SerializeReply(messageVersion, parameters, result);
            }
        }
    }
}
