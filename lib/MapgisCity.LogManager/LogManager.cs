using System;

namespace MapgisCity.LogManager
{
    /// <summary>
    /// The patrol modules' error log (160's plan queries, 001's handlers): a failed call, with its parameters and
    /// the error's message or exception, written to the program's log (213's Logger).
    /// </summary>
    public static class LogManager
    {
        public static void LogError(Exception error, string method, string parameters, string message)
        {
            string text = method + "(" + parameters + "): " + (error != null ? error.Message : message);
            CityServer.LogManager.Logger.Append(method, "MapgisCity.LogManager", 0, "error", text);
        }
    }
}
