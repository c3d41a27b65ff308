/*
 * Writes every service exception to the log as an error entry tagged with the client IP and
 * operation assembly name. It prefixes the entry with the caller entry stored for that IP, if
 * there is one, and leaves the fault message WCF returns as it is.
 */
namespace CityServer.MelvoTecSql
{
    using System;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using CityServer.LogManager;
    using CityServer.Lawer;

    public class CivErrorHandler : IErrorHandler
    {
        //处理异常的返回值，当该方法返回的是 true，就会忽略当前的异常，如果返回 false 则会引发异常
        public bool HandleError(Exception error)
        {
            return false;
        }

        //通过 ProvideFault 方法可以返回异常的自定义描述
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var message = "";
            MemoryCache.loginUsers.TryGetValue(Utils.GetClientIP(), out message);
            if(!string.IsNullOrEmpty(message)) {
                message = "调用者:" + message + "\r\n";
            }
            message = message + error.Message + error.StackTrace;
            Logger.Append(DateTime.Now, error.TargetSite.Name, Utils.GetOperationDllName(), 0, "error", message, Utils.GetClientIP());
        }
    }
}
