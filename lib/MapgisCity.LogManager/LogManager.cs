using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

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

        /// <summary>
        /// The patrol modules' log entries (this log's and the patrol log's) of a day (yyyy-MM-dd) between two times (HH:mm,
        /// either empty for the whole day), from the program's log database (213's Log/CityServerLog.db, table MAIN).
        /// </summary>
        public static DataTable GetLogMessage(string day, string startTime, string endTime)
        {
            DateTime date = DateTime.Parse(day);
            DateTime from = string.IsNullOrEmpty(startTime) ? date : DateTime.Parse(day + " " + startTime);
            DateTime to = string.IsNullOrEmpty(endTime) ? date.AddDays(1) : DateTime.Parse(day + " " + endTime);
            string path = Path.Combine(Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName, "Log", "CityServerLog.db");
            DataTable log = new DataTable("Log");
            using (SQLiteConnection connection = CityServer.LogManager.Logger.OpenDbConnection(path))
            using (SQLiteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT 请求时间, 操作名, 模块名, 日志类型, 描述 FROM MAIN WHERE 模块名 IN ('MapgisCity.LogManager', 'MapgisCity.PatrolPlan') AND 请求时间 >= @from AND 请求时间 < @to ORDER BY 请求时间";
                command.Parameters.AddWithValue("@from", (long)(from.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds);
                command.Parameters.AddWithValue("@to", (long)(to.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds);
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    adapter.Fill(log);
                }
            }
            return log;
        }
    }
}
