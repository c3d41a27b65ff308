/*
 * Holds one service log record for MongoDB, with a BSON ObjectId key and its time, duration and
 * details as strings.
 */
using MongoDB.Bson;

namespace CityServer.DataTypes
{
    public class ServiceLogItemForMongo
    {
        public ObjectId _id;
        public string logTime;
        public string IP;
        public string operation;
        public string module;
        public string useTime;
        public string logType;
        public string type;
        public string description;
    }
}
