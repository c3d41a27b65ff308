// Stand-in for .NET's System.ServiceModel.Web.WebFaultException, which Mono 6.8 lacks: a fault
// that carries the HTTP status of the reply. WebFaultReplyErrorHandler answers it with that
// status and the status text as the body.
using System.Net;

namespace System.ServiceModel.Web
{
    public class WebFaultException : FaultException
    {
        public WebFaultException(HttpStatusCode statusCode)
            : base(System.Web.HttpWorkerRequest.GetStatusDescription((int)statusCode))
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
