/*
 * Wraps a single MongoDBDataDictionary in a BaseResult and creates it in the constructor, so root
 * is never null.
 */
using CityServer.DataTypes;

namespace CityServer.OMS
{
    /// <summary>
    /// GetMongoDBDataDictionary 的摘要说明
    /// </summary>
    public class GetMongoDBDataDictionary:BaseResult
    {
        /// <summary>
        /// 集合标识
        /// </summary>
        public MongoDBDataDictionary root;

        public GetMongoDBDataDictionary()
        {
            this.root = new MongoDBDataDictionary();
        }
    }
}
