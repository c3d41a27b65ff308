using System.Data;
using Newtonsoft.Json;

namespace Robot
{
    /// <summary>
    /// A query's rows as the JSON that the paged and free-SQL queries answer (225's MiscSqlOperate; 330's dt.ToJson()).
    /// </summary>
    public static class ConvertToJson
    {
        /// <summary>
        /// The table as a JSON array with one object per row, its columns by name.
        /// </summary>
        public static string ToJson(this DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }
    }
}
