/*
 * Pairs a connection string with a database type name.
 */
namespace CityServer.Lawer
{
    /// <summary>
    /// 连接
    /// </summary>
    public class ConnectionItem
    {
        public string connString;
        public string dbType;

    }
}
