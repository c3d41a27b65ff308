using CityServer.LogManager;

namespace VelmeTec.Module
{
    /// <summary>
    /// The mobile push's log (the call log of 213).
    /// </summary>
    public static class AppUtil
    {
        public static void WriteLog(string message)
        {
            Logger.Append("MobilePush", "VelmeTec", 0, "err", message, "");
        }
    }
}
