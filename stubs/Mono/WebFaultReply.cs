// Stand-in for the error reply of .NET's WebHttpBehavior, which Mono 6.8 lacks: Mono writes an
// operation's exception as a SOAP fault, and writing that fault through the web encoder ends the
// host process ("The namespace '' is not defined"). This error handler, which
// WebHttpTemplateOrderBehavior puts first on every endpoint, answers instead as .NET does over
// webHttpBinding: status 500 (or a WebFaultException's own status) with the exception's message
// as the body. The project's own error handlers still run after it.
using System.IO;
using System.Reflection;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;

namespace System.ServiceModel.Web
{
    public class WebFaultReplyErrorHandler : IErrorHandler
    {
        private static readonly Type RawMessageType =
            typeof(WebOperationContext).Assembly.GetType("System.ServiceModel.Dispatcher.WebMessageFormatter+RawMessage", true);

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            HttpStatusCode status = HttpStatusCode.InternalServerError;
            PropertyInfo statusCode = error.GetType().GetProperty("StatusCode");
            if (error is FaultException && statusCode != null && statusCode.PropertyType == typeof(HttpStatusCode))
            {
                status = (HttpStatusCode)statusCode.GetValue(error, null);
            }
            Message reply = (Message)Activator.CreateInstance(RawMessageType, new MemoryStream(Encoding.UTF8.GetBytes(error.Message ?? "")));
            reply.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Raw);
            HttpResponseMessageProperty response = new HttpResponseMessageProperty();
            response.StatusCode = status;
            response.Headers[HttpResponseHeader.ContentType] = "text/plain; charset=utf-8";
            // An exception without a message: no body (Mono's host throws writing a zero-length one).
            response.SuppressEntityBody = string.IsNullOrEmpty(error.Message);
            reply.Properties[HttpResponseMessageProperty.Name] = response;
            fault = reply;
        }
    }
}
