using System.Data.Common;

namespace CityServer.Lawer.Database
{
    /// <summary>
    /// 数据库默认操作类接口：DatabaseDAL的接口，CityServer.Lawer的数据库操作类实现它。
    /// </summary>
    public interface IDefaultOperation : DatabaseDAL.IDefaultOperation
    {
        DbParameter GetTextDbParameter(string name);

        /// <summary>
        /// The parameter prefix of the database's SQL (@ for SQL Server, : for Oracle).
        /// </summary>
        string GetDbParameter();

        DbParameter GetDbParameter(string name, object value);
    }
}
