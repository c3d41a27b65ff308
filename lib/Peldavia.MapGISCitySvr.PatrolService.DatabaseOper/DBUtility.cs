/*
 * Static ADO.NET helpers that run SQL Server and Oracle commands. Each overload chain goes from
 * command text on the default connection string, to a connection string (a new connection disposed
 * after the call), to a given connection. At that last step, Run opens the connection if needed,
 * builds the command with its parameters, runs the passed delegate and clears the parameters. It
 * closes the connection only if it opened it. ExecuteReader instead hands the connection to the
 * returned reader.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility
{
    /// <summary>
    /// The SQL Server commands of the patrol service's SqlServerDAL (297): text or stored procedures with their parameters,
    /// on the program's database (the ConnectionString setting). A connection handed in closed is opened for the command and
    /// closed after it.
    /// </summary>
    public abstract class SqlHelper
    {
        /// <summary>
        /// Read once by the static initializer, so later changes to the setting aren't seen; a
        /// missing setting gives null, and opening the connection then throws.
        /// </summary>
        public static readonly string ConnectionStringLocalTransaction = ConfigurationManager.AppSettings["ConnectionString"];

        public static int ExecuteNonQuery(string cmdText)
        {
            return ExecuteNonQuery(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            // The result is returned before the using disposes the connection that Run has already
            // closed.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                return ExecuteNonQuery(conn, cmdType, cmdText, commandParameters);
            }
        }

        public static int ExecuteNonQuery(SqlConnection connection, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(connection, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }

        public static SqlDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            // Not in a using, because the returned reader must outlive this method;
            // CommandBehavior.CloseConnection closes the connection when the caller closes the
            // reader.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = PrepareCommand(conn, cmdType, cmdText, commandParameters);
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                // On failure before the reader is handed out, nobody else would close the
                // connection, so it is closed here and the exception is rethrown.
                conn.Close();
                throw;
            }
        }

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return ExecuteDataSet(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static DataSet ExecuteDataSet(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                return Run(conn, cmdType, cmdText, commandParameters, cmd =>
                {
                    DataSet ds = new DataSet();
                    // The connection is already open from PrepareCommand, and Fill leaves a
                    // connection in the state it found it, so Run is what closes it; Fill adds one
                    // table per result set.
                    new SqlDataAdapter(cmd).Fill(ds);
                    return ds;
                });
            }
        }

        public static object ExecuteScalar(string cmdText)
        {
            return ExecuteScalar(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                return ExecuteScalar(conn, cmdType, cmdText, commandParameters);
            }
        }

        public static object ExecuteScalar(SqlConnection connection, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            // Returns the first column of the first row: null when there are no rows, DBNull when
            // that value is a database null.
            return Run(connection, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteScalar());
        }

        private static T Run<T>(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] commandParameters, Func<SqlCommand, T> run)
        {
            // Records whether this call opens the connection, so a connection the caller passed in
            // open is still open afterwards.
            bool opened = conn.State != ConnectionState.Open;
            try
            {
                SqlCommand cmd = PrepareCommand(conn, cmdType, cmdText, commandParameters);
                T result = run(cmd);
                // Clearing detaches each SqlParameter from this command, so the same parameter
                // objects can be added to another command; after an exception they stay attached.
                cmd.Parameters.Clear();
                return result;
            }
            finally
            {
                // E.g. a closed connection passed in is opened in PrepareCommand and closed here,
                // while an open one is left as it was.
                if (opened)
                    conn.Close();
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
                conn.Open();
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // A null array, as from an explicit null argument, adds nothing; each given parameter
            // is added as the same object.
            if (cmdParms != null)
                foreach (SqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            return cmd;
        }
    }

    /// <summary>
    /// The Oracle commands of the patrol service's OracleDAL (296), as SqlHelper does them, on Mono's Oracle client, on the
    /// Oracle database of the OracleConnectionString setting.
    /// </summary>
    public abstract class OracleHelper
    {
        /// <summary>
        /// Read once by the static initializer, like SqlHelper's setting.
        /// </summary>
        public static readonly string ConnectionStringLocalTransaction = ConfigurationManager.AppSettings["OracleConnectionString"];

        public static int ExecuteNonQuery(string cmdText)
        {
            return ExecuteNonQuery(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                return ExecuteNonQuery(conn, cmdType, cmdText, commandParameters);
            }
        }

        public static int ExecuteNonQuery(OracleConnection connection, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            return Run(connection, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return ExecuteDataSet(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static DataSet ExecuteDataSet(string connectionString, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                return Run(conn, cmdType, cmdText, commandParameters, cmd =>
                {
                    DataSet ds = new DataSet();
                    new OracleDataAdapter(cmd).Fill(ds);
                    return ds;
                });
            }
        }

        public static object ExecuteScalar(string cmdText)
        {
            return ExecuteScalar(ConnectionStringLocalTransaction, CommandType.Text, cmdText);
        }

        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            using (OracleConnection conn = new OracleConnection(connectionString))
            {
                return ExecuteScalar(conn, cmdType, cmdText, commandParameters);
            }
        }

        public static object ExecuteScalar(OracleConnection connection, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            return Run(connection, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteScalar());
        }

        /// <summary>
        /// The first value of the first row that a procedure gives back in its cursor (an output parameter).
        /// </summary>
        public static object ExecuteNewScalar(OracleConnection connection, CommandType cmdType, string cmdText, params OracleParameter[] commandParameters)
        {
            return Run(connection, cmdType, cmdText, commandParameters, cmd =>
            {
                // The reader is disposed before Run clears the parameters and closes the
                // connection; no row gives null rather than DBNull.
                using (OracleDataReader reader = cmd.ExecuteReader())
                    return reader.Read() ? reader.GetValue(0) : null;
            });
        }

        private static T Run<T>(OracleConnection conn, CommandType cmdType, string cmdText, OracleParameter[] commandParameters, Func<OracleCommand, T> run)
        {
            // Unlike SqlHelper, the open happens here rather than in a separate prepare step, but
            // the same open/close rule holds.
            bool opened = conn.State != ConnectionState.Open;
            try
            {
                if (opened)
                    conn.Open();
                OracleCommand cmd = new OracleCommand(cmdText, conn);
                cmd.CommandType = cmdType;
                if (commandParameters != null)
                    foreach (OracleParameter parm in commandParameters)
                        cmd.Parameters.Add(parm);
                T result = run(cmd);
                // Cleared for the same reason as in SqlHelper.Run: so the parameter objects can be
                // attached to another command.
                cmd.Parameters.Clear();
                return result;
            }
            finally
            {
                if (opened)
                    conn.Close();
            }
        }
    }
}
