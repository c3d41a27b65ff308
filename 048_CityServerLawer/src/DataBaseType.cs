/*
 * String constants naming database kinds, which configured type values such as
 * ConnectionStringManager.WorkflowDbType are compared against.
 */
namespace CityServer.Lawer
{
    /// <summary>
    /// 数据库的类型
    /// </summary>
    public class DataBaseType
    {
        public const string SQLSERVER = "sqlserver";
        public const string ORACLE = "oracle";
        public const string SQLITE = "sqlite";
        public const string MONGODB = "mongodb";
        public const string URL = "url";
    }
}
