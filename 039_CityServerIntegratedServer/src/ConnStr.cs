/*
 * Holds connection details plus table, clause and year as plain strings; nothing here opens or
 * checks a connection.
 */
namespace CityServer.IntegratedServer
{
    #region 记录类
    public class ConnStr
    {
        public string server;
        public string database;
        public string user;
        public string password;
        public string tableName;
        public string clause;
        public string year;
    }
    #endregion
}
