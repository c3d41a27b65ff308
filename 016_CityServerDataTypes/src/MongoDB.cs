/*
 * Holds three MongoDB document shapes: a stored connection url with its edit time, an operation
 * log entry, and a data-dictionary entry with key, value and order. Each _id is a BSON ObjectId,
 * which the driver maps to the document id. Times are kept as strings.
 */
using MongoDB.Bson;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 数据库连接存储模型
    /// </summary>
    public class MongoDBConStr
    {
        public string operType;
        public string url;
        public string editTime;
        public string editDate;
    }

    /// <summary>
    /// 操作日志数据模型
    /// </summary>
    public class MongoOperation
    {
        public ObjectId _id;
        public string ID;
        public string logType;
        public string LogTime;
        public string IP;
        public string Function;
        public string Label;
        public string ShortInfo;
        public string Info;
        public string stack;
    }

    /// <summary>
    /// 数据字典
    /// </summary>
    public class MongoDBDataDictionary
    {
        public ObjectId _id;
        public int oid;
        public string Label;
        public string Description;
        public string Key;
        public string Value;
        public int Orderid;
    }
}
