using System.Collections;
using System.Linq;

namespace MapgisCity.LogManager
{
    /// <summary>The level of a patrol module's log entry.</summary>
    public enum EnumLogLevel
    {
        信息,
        警告,
        错误
    }
}

namespace Data
{
    /// <summary>
    /// The patrol modules' fault log (160's patrol men): a failure with the database's message, the message the
    /// caller answered and where it happened (module, class, function and the call's values), written to the
    /// program's log (213's Logger).
    /// </summary>
    public static class DataHelper
    {
        public static void InsertPatrolLog(MapgisCity.LogManager.EnumLogLevel level, string dbMessage, string message, Hashtable where)
        {
            string place = where == null ? "" : string.Join(", ", where.Cast<DictionaryEntry>().Select(e => e.Key + "=" + e.Value));
            CityServer.LogManager.Logger.Append(where != null && where.ContainsKey("Function") ? (string)where["Function"] : "",
                "MapgisCity.PatrolPlan", 0, level == MapgisCity.LogManager.EnumLogLevel.错误 ? "error" : "tip", message + " (" + dbMessage + ") " + place);
        }
    }
}
