/*
 * Returns a list of MongoDBDataDictionary objects with a count; root starts as an empty list and
 * the count is set separately.
 */
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.OMS
{
    /// <summary>
    /// GetMongoDBDataDictionaryList 的摘要说明
    /// </summary>
    public class GetMongoDBDataDictionaryList:BaseResult
    {
        public int totalProperty;
        public List<MongoDBDataDictionary> root;

        public GetMongoDBDataDictionaryList()
        {
            this.root = new List<MongoDBDataDictionary>();
        }
    }
}
