// Stand-in for WebOperationContext.CreateTextResponse and CreateStreamResponse, which Mono's
// System.ServiceModel.Web does not have. The project compiles against Mono's assembly, so the
// services' calls bind to these extension methods; each writes the body raw with its content type
// and, as .NET does, closes the stream once it is read (see WebDispatch.cs).
using System.IO;
using System.ServiceModel.Channels;
using System.Text;

namespace System.ServiceModel.Web
{
    public static class WebOperationContextExtensions
    {
        public static Message CreateTextResponse(this WebOperationContext context, string text, string contentType)
        {
            return CreateStreamResponse(context, new MemoryStream(Encoding.UTF8.GetBytes(text ?? "")), contentType);
        }

        public static Message CreateStreamResponse(this WebOperationContext context, Stream stream, string contentType)
        {
            context.OutgoingResponse.ContentType = contentType;
            // Mono's encoder writes a raw body only from its own raw message class.
            MemoryStream body = WebDispatchFormatter.ReadWhole(stream);
            Message message = (Message)Activator.CreateInstance(RawMessageType, body);
            message.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Raw);
            HttpResponseMessageProperty response = new HttpResponseMessageProperty();
            // As .NET does, the status and headers the operation set on the outgoing response go out with the body.
            response.StatusCode = context.OutgoingResponse.StatusCode;
            foreach (string header in context.OutgoingResponse.Headers.AllKeys)
            {
                response.Headers[header] = context.OutgoingResponse.Headers[header];
            }
            response.Headers[System.Net.HttpResponseHeader.ContentType] = contentType;
            response.SuppressEntityBody = body.Length == 0;
            message.Properties[HttpResponseMessageProperty.Name] = response;
            return message;
        }

        private static readonly Type RawMessageType =
            typeof(WebOperationContext).Assembly.GetType("System.ServiceModel.Dispatcher.WebMessageFormatter+RawMessage", true);
    }
}
