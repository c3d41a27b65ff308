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
    }
}
