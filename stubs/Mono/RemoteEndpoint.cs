// Stand-in for the RemoteEndpointMessageProperty that .NET's HTTP transport puts on each incoming
// message (the caller's address and port) and Mono 6.8's never does: taken from the ASP.NET request
// that Mono's hosted channel keeps in its request context (HttpRequestContext.context, an
// AspNetHttpContextInfo whose ctx is the HttpContext). ParameterInspectingInvoker adds it before
// each operation runs.
using System.Reflection;
using System.ServiceModel.Channels;
using System.Web;

namespace System.ServiceModel.Web
{
    public static class RemoteEndpoint
    {
        public static void Add(OperationContext operation)
        {
            if (operation == null || operation.RequestContext == null || operation.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name))
                return;
            HttpContext http = Field(Field(operation.RequestContext, "context"), "ctx") as HttpContext;
            if (http == null || string.IsNullOrEmpty(http.Request.UserHostAddress))
                return;
            int port;
            int.TryParse(http.Request.ServerVariables["REMOTE_PORT"], out port);
            operation.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] = new RemoteEndpointMessageProperty(http.Request.UserHostAddress, port);
        }

        private static object Field(object owner, string name)
        {
            FieldInfo field = owner == null ? null : owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? null : field.GetValue(owner);
        }
    }
}
