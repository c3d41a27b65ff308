/*
 * Declares a provider-neutral contract for creating ADO.NET connections, commands, data adapters
 * and typed parameters, plus string helpers for dates, so callers depend only on the
 * System.Data.Common base types.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

namespace RENRILIN.DatabaseDAL
{
    public interface IDefaultOperation
    {
        DbDataAdapter GetDefaultDataAdapter(string sql, string connString);
        DbConnection GetDefaultConnection(string connString);
        /// <summary>
        /// Takes an existing connection rather than a connection string, unlike the string-based
        /// adapter overload.
        /// </summary>
        DbCommand GetDefaultCommand(string sql, DbConnection conn);
        DbDataAdapter GetDefaultDataAdapter(DbCommand command);
        DbParameter GetStringDbParameter(string name, int size);
        DbParameter GetIntDbParameter(string name);
        DbParameter GetImageDbParameter(string name);
        DbParameter GetDatetimeDbParameter(string name);
        string ConvertDate(DateTime time);
        string GetDbSystemDate();
        string GetDbParameter(string arg);
    }
}
