// Stand-in for IncomingWebRequestContext.CheckConditionalRetrieve(DateTime), which Mono's
// System.ServiceModel.Web does not have: when the request's If-Modified-Since is at or after the
// resource's last change, the reply is 304 Not Modified (thrown as a WebFaultException, as .NET
// does); otherwise the call returns and the operation goes on.
using System.Globalization;
using System.Net;

namespace System.ServiceModel.Web
{
    public static class IncomingWebRequestConditional
    {
        public static void CheckConditionalRetrieve(this IncomingWebRequestContext request, DateTime lastModified)
        {
            string since = request.Headers[HttpRequestHeader.IfModifiedSince];
            DateTime sinceDate;
            if (!string.IsNullOrEmpty(since) && DateTime.TryParse(since, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out sinceDate)
                && lastModified.ToUniversalTime() <= sinceDate.AddSeconds(1))
            {
                throw new WebFaultException(HttpStatusCode.NotModified);
            }
        }
    }
}
