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
        /// Runs the handler of the calling operation: the public static method named as the caller, with
        /// as many parameters as args, of a class of the module (assemblyName) in the caller's namespace,
        /// each argument converted to its parameter's type; its result is returned. A service's operations
        /// hand on to their module's handlers this way. No such handler: an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object Invoke(string assemblyName, params object[] args)
        {
            args = args ?? new object[0];
            System.Reflection.MethodBase caller = new System.Diagnostics.StackFrame(1, false).GetMethod();
            System.Reflection.Assembly module = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == assemblyName)
                ?? caller.DeclaringType.Assembly;
            foreach (Type type in module.GetTypes())
            {
                if (type == caller.DeclaringType || type.Namespace != caller.DeclaringType.Namespace)
                {
                    continue;
                }
                foreach (System.Reflection.MethodInfo method in type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                {
                    System.Reflection.ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name != caller.Name || parameters.Length != args.Length)
                    {
                        continue;
                    }
                    object[] values = new object[args.Length];
                    for (int i = 0; i < args.Length; i++)
                    {
                        Type target = parameters[i].ParameterType;
                        values[i] = args[i] == null || target.IsInstanceOfType(args[i])
                            ? args[i]
                            : Convert.ChangeType(args[i], Nullable.GetUnderlyingType(target) ?? target);
                    }
                    try
                    {
                        return method.Invoke(null, values);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
            throw new MissingMethodException(caller.DeclaringType.Namespace, caller.Name);
        }

        /// <summary>
        /// The rows of a table as objects of T: each property or field of T takes the value of the column of
        /// its name (any case), converted to its type; DBNull and missing columns leave it unset. No table: none.
        /// </summary>
        public static System.Collections.Generic.List<T> TableToEntity<T>(System.Data.DataTable table) where T : new()
        {
            var list = new System.Collections.Generic.List<T>();
            if (table == null)
            {
                return list;
            }
            foreach (System.Data.DataRow row in table.Rows)
            {
                T item = new T();
                foreach (System.Reflection.MemberInfo member in typeof(T).GetMembers(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                {
                    var property = member as System.Reflection.PropertyInfo;
                    var field = member as System.Reflection.FieldInfo;
                    if ((property == null || !property.CanWrite) && field == null)
                    {
                        continue;
                    }
                    int column = table.Columns.IndexOf(member.Name);
                    if (column < 0 || row.IsNull(column))
                    {
                        continue;
                    }
                    Type type = property != null ? property.PropertyType : field.FieldType;
                    type = Nullable.GetUnderlyingType(type) ?? type;
                    object value = type.IsInstanceOfType(row[column]) ? row[column] : Convert.ChangeType(row[column], type);
                    if (property != null)
                    {
                        property.SetValue(item, value, null);
                    }
                    else
                    {
                        field.SetValue(item, value);
                    }
                }
                list.Add(item);
            }
            return list;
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
