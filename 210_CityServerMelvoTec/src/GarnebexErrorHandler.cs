/*
 * Logs service faults: ProvideFault looks up the user name stored for the caller's IP, puts it in
 * front of the exception message and stack trace, and appends an error log entry. HandleError
 * always returns false, so the error is reported as not fully handled.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using CityServer.LogManager;
using CityServer.Lawer;

namespace CityServer.MelvoTec
{
    /// <summary>
    /// GarnebexErrorHandler :错误处理
    /// </summary>
    public class GarnebexErrorHandler : IErrorHandler
    {
        #region IErrorHandler 成员

        /// <summary>
        ///  处理操作时发生的错误。 返回 BOOLEAN:错误是否已被完全处理，和不应影响通道和服务的运行时行为。
        /// </summary>
        public bool HandleError(Exception error)
        {
            return false;
        }

        /// <summary>
        /// 导致异常的故障数据返回到调用方。
        /// </summary>
        /// <param name="error">异常的故障数据</param>
        /// <param name="version">消息版本</param>
        /// <param name="fault">消息返回数据</param>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // The fault parameter is never assigned, so the logged error does not change what the
            // caller receives.
            string loginUserName = "";
            //获取登录用户信息
            MemoryCache.loginUsers.TryGetValue(Utils.GetClientIP(), out loginUserName);

            string comment = "";
            // This check covers both null and empty, so an IP with no stored name is logged
            // without a caller line.
            if (!string.IsNullOrEmpty(loginUserName))
            {
                comment = "调用者:" + loginUserName + "\r\n";
            }

            // The message and the stack trace are joined with no separator between them.
            comment = comment + error.Message + error.StackTrace;

            //保存错误日志
            Logger.Append(DateTime.Now, error.TargetSite.Name, Utils.GetOperationDllName(), 0, "error", comment, Utils.GetClientIP());
        }
        #endregion
    }
}
