/*
 * Supplies Oracle-specific ADO.NET objects and SQL fragments behind the IDefaultOperation
 * contract, so callers can build connections, commands, adapters and typed parameters as base Db
 * types without touching the Oracle client directly. The command and adapter overloads cast their
 * base-typed arguments back to Oracle types, so they expect objects that this class created.
 */
using System;
using System.Data.Common;
using System.Data.OracleClient;

namespace RENRILIN.DatabaseDAL
{
    internal class OracleOperation : IDefaultOperation
    {
        #region IDefaultOperation 成员

        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new OracleDataAdapter(sql, connString);
        }

        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }

        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // The connection must come from GetDefaultConnection; the as cast turns any other
            // DbConnection type into null instead of throwing.
            return new OracleCommand(sql, conn as OracleConnection);
        }

        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }

        public DbParameter GetStringDbParameter(string name, int size)
        {
            // size sets the declared VarChar length of the parameter.
            return new OracleParameter(name, OracleType.VarChar, size);
        }

        public DbParameter GetIntDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Int32);
        }

        public DbParameter GetImageDbParameter(string name)
        {
            // Binary content such as images is bound as an Oracle Blob.
            return new OracleParameter(name, OracleType.Blob);
        }

        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.DateTime);
        }



        /// <summary>
        /// 返回转换后的时间格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string ConvertDate(DateTime time)
        {
            // Returns an Oracle expression rather than a bare literal, so it can be pasted
            // straight into SQL text; the .NET pattern and the Oracle mask describe the same
            // 24-hour layout, and fractional seconds are dropped.
            return "To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
        }

        /// <summary>
        /// 返回数据库时间
        /// </summary>
        /// <returns></returns>
        public string GetDbSystemDate()
        {
            // Returned as SQL text so that the database clock, not the client clock, supplies the
            // time when the fragment runs.
            return "sysdate";
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public string GetDbParameter(string arg)
        {
            // Oracle binds named parameters with a colon prefix, so arg "ID" gives ":ID".
            return ":" + arg;
        }

        #endregion
    }
}
