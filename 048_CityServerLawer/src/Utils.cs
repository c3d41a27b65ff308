using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using Newtonsoft.Json.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// What the services' plumbing asks about the call in hand. Inside a WCF operation the
    /// request is reached through OperationContext/WebOperationContext (HttpContext.Current is null
    /// there); elsewhere (handlers, pages) through HttpContext.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The caller's address: the first X-Forwarded-For entry when a proxy set one, else the
        /// remote end of the connection; "" when there is no request.
        /// </summary>
        public static string GetClientIP()
        {
            OperationContext operation = OperationContext.Current;
            if (operation != null)
            {
                if (WebOperationContext.Current != null)
                {
                    string forwarded = WebOperationContext.Current.IncomingRequest.Headers["X-Forwarded-For"];
                    if (!string.IsNullOrWhiteSpace(forwarded))
                    {
                        return forwarded.Split(',')[0].Trim();
                    }
                }
                object property;
                if (operation.IncomingMessageProperties != null
                    && operation.IncomingMessageProperties.TryGetValue(RemoteEndpointMessageProperty.Name, out property)
                    && property is RemoteEndpointMessageProperty)
                {
                    return (property as RemoteEndpointMessageProperty).Address;
                }
            }
            if (HttpContext.Current != null)
            {
                return HttpContext.Current.Request.UserHostAddress ?? "";
            }
            return "";
        }

        /// <summary>
        /// The name of the DLL the running service was built in. Each service was built in a DLL
        /// named as its namespace (CityServer.AlSMSService, CityServer.Services, ...), so this is
        /// the namespace of the service's class; "" outside a WCF operation.
        /// </summary>
        public static string GetOperationDllName()
        {
            OperationContext operation = OperationContext.Current;
            if (operation == null || operation.Host == null || operation.Host.Description == null || operation.Host.Description.ServiceType == null)
            {
                return "";
            }
            return operation.Host.Description.ServiceType.Namespace ?? "";
        }

        /// <summary>
        /// Milliseconds from 1970-01-01 UTC; local times are converted to UTC first.
        /// </summary>
        public static double ToMilliseconds1970(DateTime time)
        {
            return (time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// The JSON fault body the services answer with: {"error":{"message":"..."}}.
        /// </summary>
        public static string ToJSONFault(string message)
        {
            return new JObject(new JProperty("error", new JObject(new JProperty("message", message)))).ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The fault body with the lines that tell more (a stack trace's): {"error":{"message":"...","details":["...",...]}}.
        /// </summary>
        public static string ToJSONFault(string message, string[] details)
        {
            return new JObject(new JProperty("error", new JObject(new JProperty("message", message), new JProperty("details", new JArray(details ?? new string[0]))))).ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The JSON success body beside ToJSONFault's: {"success":{"message":"..."}}.
        /// </summary>
        public static string ToJSONSuccess(string message)
        {
            return new JObject(new JProperty("success", new JObject(new JProperty("message", message)))).ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>
    /// Names of signed-in users, keyed by client IP: set when a token is generated, read to say who
    /// called in the logs.
    /// </summary>
    public static class MemoryCache
    {
        public static System.Collections.Generic.Dictionary<string, string> loginUsers = new System.Collections.Generic.Dictionary<string, string>();
    }
}
