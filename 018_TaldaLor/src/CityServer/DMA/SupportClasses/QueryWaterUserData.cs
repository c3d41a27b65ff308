/*
 * Wraps a user query reply: a status code, an error text, a count, and rows held as
 * string-to-string dictionaries.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class QueryWaterUserData
    {
        public string statusCode;//状态码
        public string errMsg;//错误信息
        /// <summary>
        /// Set on its own; nothing here keeps it equal to userData.Count.
        /// </summary>
        public int total;//查询条数
        public List<Dictionary<string, string>> userData;

        public QueryWaterUserData()
        {
            // A new reply starts with this code, a zero count and no rows; errMsg stays null until
            // it is set.
            this.statusCode = "0000";
            this.total = 0;
            this.userData = new List<Dictionary<string, string>>();
        }
    }
}
