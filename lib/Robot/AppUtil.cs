using System.Configuration;
using CityServer.LogManager;

namespace Robot
{
    /// <summary>
    /// The error log that the parts write as Robot.AppUtil (the call log of 213).
    /// </summary>
    public static class AppUtil
    {
        public static void WriteLog(string message)
        {
            Logger.Append("Robot", "Robot", 0, "err", message, "");
        }

        /// <summary>The same log, with the message's kind (082's SMS sends log their steps as well as their errors).</summary>
        public static void WriteLog(string message, bool isError)
        {
            Logger.Append("Robot", "Robot", 0, isError ? "err" : "info", message, "");
        }

        /// <summary>
        /// The address of the server whose OGCProxy/proxy.ashx forwards the outside web APIs' requests
        /// (316's DingTalk and WeChat calls): the setting OGCProxyAddr; none, and they go direct.
        /// </summary>
        public static string GetOGCProxyAddr()
        {
            return ConfigurationManager.AppSettings["OGCProxyAddr"];
        }
    }
}
