/*
 * Holds what is needed to reach one database table: server address, database, credentials, table
 * name.
 */
namespace CityServer.DataTypes
{
    /// <summary>
    /// Civ数据表数据源定义
    /// </summary>
    public class CivTableDataLayerSource
    {
        public string ip;
        public string dbName;
        public string userId;
        public string password;
        public string tableName;
    }
}
