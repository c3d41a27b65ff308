/*
 * Runs SQL for the older data layer over ADO.NET and picks the provider from a DataServerType,
 * which DataServerConvert reads from a setting text. BaseDataHelper.Run is the one path for
 * scalar, non-query and table queries. It takes the connection from a given transaction or makes
 * its own, binds the parameters, runs the work and closes only a connection it made.
 * BaseTransaction opens a connection and a transaction, and callers pass its Transaction to the
 * helpers so that several statements share them. The other classes shape names, parameter markers,
 * next keys and the table list for each database kind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace MelveTec.DBBase
{
    /// <summary>
    /// The database kinds of the older data layer. The several names each caller family uses for
    /// one kind are the same value.
    /// </summary>
    public enum DataServerType
    {
        /// <summary>
        /// GetDataServerType gives None for blank or unknown text, and CreateConnection throws
        /// NotSupportedException for it.
        /// </summary>
        None = 0,
        none = None,
        SqlServer = 1,
        Sql = SqlServer,
        Sql2000 = SqlServer,
        DataServerSQLServer = SqlServer,
        Oracle = 2,
        ORACLE = Oracle,
        DataServerOracle = Oracle,
        OleDB = 3,
        /// <summary>
        /// MYSQL has a quoting rule in BaseTblStruHelper but no provider in CreateConnection, so
        /// SQL run through BaseDataHelper for it throws NotSupportedException.
        /// </summary>
        MYSQL = 4
    }

    /// <summary>Reads the DataServerType setting ("SQLSERVER", "ORACLE", "OLEDB", "MYSQL").</summary>
    public class DataServerConvert
    {
        /// <summary>
        /// Trims and upper-cases the text, then tests it in this order, and the first hit wins. For
        /// example, " sqlserver " becomes "SQLSERVER" and only the last test, StartsWith("SQL"),
        /// takes it to SqlServer, while "MS Access" gives OleDB.
        /// </summary>
        public static DataServerType GetDataServerType(string text)
        {
            string t = (text ?? "").Trim().ToUpperInvariant();
            if (t.Length == 0) return DataServerType.None;
            if (t.Contains("ORACLE")) return DataServerType.Oracle;
            if (t.Contains("MYSQL")) return DataServerType.MYSQL;
            if (t.Contains("OLEDB") || t.Contains("ACCESS")) return DataServerType.OleDB;
            if (t.StartsWith("SQL")) return DataServerType.SqlServer;
            return DataServerType.None;
        }
    }

    /// <summary>Parameter markers as each database writes them.</summary>
    public class WebDataParameter
    {
        public static string GetAdaptParameter(string name, DataServerType type)
        {
            name = (name ?? "").TrimStart('@', ':', '?');
            switch (type)
            {
                case DataServerType.Oracle: return ":" + name;
                case DataServerType.OleDB: return "?";
                default: return "@" + name;
            }
        }
    }

    /// <summary>
    /// SQL run on a connection string for a database kind. A transaction, when given, brings its
    /// own connection; otherwise each call opens and closes one.
    /// </summary>
    public class BaseDataHelper
    {
        /// <summary>
        /// Returns an unopened connection that the caller must open and dispose.
        /// </summary>
        public static IDbConnection CreateConnection(DataServerType type, string connectionString)
        {
            switch (type)
            {
                case DataServerType.Oracle: return new OracleConnection(connectionString);
                case DataServerType.OleDB: return new OleDbConnection(connectionString);
                case DataServerType.SqlServer: return new SqlConnection(connectionString);
                default: throw new NotSupportedException("no data provider for " + type);
            }
        }

        public static string GetAdaptParameter(string name, DataServerType type)
        {
            return WebDataParameter.GetAdaptParameter(name, type);
        }

        /// <summary>
        /// Shared body of ExecuteScalarBase, ExecuteNonQuery and ExecuteQuery. The work delegate
        /// gets a command with its text, transaction and parameters already set, and it decides how
        /// the command is run.
        /// </summary>
        private static T Run<T>(DataServerType type, string sql, string connectionString, IDbTransaction tran, IDataParameter[] parameters, Func<IDbCommand, T> work)
        {
            // With a transaction, the command must run on the transaction's own connection, and
            // type and connectionString are not used for it.
            IDbConnection conn = tran != null ? tran.Connection : CreateConnection(type, connectionString);
            try
            {
                // A transaction's connection is already open, so only a connection made here gets
                // opened.
                if (conn.State != ConnectionState.Open) conn.Open();
                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Transaction = tran;
                    // Null entries in the params array are skipped rather than added.
                    if (parameters != null)
                        foreach (IDataParameter p in parameters)
                            if (p != null) cmd.Parameters.Add(p);
                    T result = work(cmd);
                    // Detaches the parameter objects from this command so the same instances can
                    // be given to a later call, because an ADO.NET parameter sits in only one
                    // collection at a time.
                    cmd.Parameters.Clear();
                    return result;
                }
            }
            finally
            {
                // Only a connection made here is disposed. A transaction's connection stays open
                // for its later statements until BaseTransaction closes it.
                if (tran == null) conn.Dispose();
            }
        }

        /// <summary>
        /// Gives the first column of the first row, and BaseMySequence reads its keys through this
        /// method.
        /// </summary>
        public static object ExecuteScalarBase(DataServerType type, string sql, string connectionString, IDbTransaction tran, params IDataParameter[] parameters)
        {
            return Run(type, sql, connectionString, tran, parameters, cmd => cmd.ExecuteScalar());
        }

        public static int ExecuteNonQuery(DataServerType type, string sql, string connectionString)
        {
            // The null binds to tran, and parameters becomes an empty array.
            return ExecuteNonQuery(type, sql, connectionString, null);
        }

        public static int ExecuteNonQuery(DataServerType type, string sql, string connectionString, IDbTransaction tran, params IDataParameter[] parameters)
        {
            return Run(type, sql, connectionString, tran, parameters, cmd => cmd.ExecuteNonQuery());
        }

        public static DataSet ExecuteQuery(DataServerType type, string sql, string connectionString, string tableName)
        {
            DataSet ds;
            // Returns the data set itself rather than the row count.
            ExecuteQuery(out ds, type, sql, connectionString, tableName, null);
            return ds;
        }

        /// <summary>Fills the data set with the query's rows (one table, named tableName) and gives the number of rows.</summary>
        public static int ExecuteQuery(out DataSet ds, DataServerType type, string sql, string connectionString, string tableName, IDbTransaction tran, params IDataParameter[] parameters)
        {
            DataSet result = new DataSet();
            // Builds the table by hand from a data reader, so the same code serves every
            // provider's IDbCommand.
            Run(type, sql, connectionString, tran, parameters, cmd =>
            {
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // A null or empty tableName names the table "Table".
                    DataTable table = new DataTable(string.IsNullOrEmpty(tableName) ? "Table" : tableName);
                    for (int c = 0; c < reader.FieldCount; c++)
                    {
                        string name = reader.GetName(c), unique = name;
                        // Repeated column names, as a join can give, get a number suffix so each
                        // one can be added: two columns named ID become ID and ID1, and a third
                        // becomes ID2.
                        for (int n = 1; table.Columns.Contains(unique); n++) unique = name + n;
                        // A provider that reports no field type gets an object column.
                        table.Columns.Add(unique, reader.GetFieldType(c) ?? typeof(object));
                    }
                    // One buffer of FieldCount values is refilled for each row.
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    // Marks the loaded rows as unchanged, so the caller receives no pending
                    // inserts.
                    table.AcceptChanges();
                    result.Tables.Add(table);
                }
                // Run needs a result, but the real results are the data set and its row count.
                return 0;
            });
            ds = result;
            return result.Tables[0].Rows.Count;
        }

        public static SqlDataReader ExecuteReaderOfSql(string sql, string connectionString)
        {
            return ExecuteReaderOfSql(CommandType.Text, sql, connectionString, null);
        }

        /// <summary>A reader over the query; closing the reader closes the connection it opened.</summary>
        public static SqlDataReader ExecuteReaderOfSql(CommandType commandType, string sql, string connectionString, SqlTransaction tran, params IDataParameter[] parameters)
        {
            // With a transaction, the reader uses that transaction's connection and
            // connectionString is ignored.
            SqlConnection conn = tran != null ? tran.Connection : new SqlConnection(connectionString);
            if (conn.State != ConnectionState.Open) conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn, tran);
            cmd.CommandType = commandType;
            if (parameters != null) foreach (IDataParameter p in parameters) if (p != null) cmd.Parameters.Add(p);
            // CloseConnection is used only for a connection made here, so disposing the reader
            // closes it, while a transaction's connection is left open. The caller must dispose
            // the reader.
            return cmd.ExecuteReader(tran == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
        }

        public static OracleDataReader ExecuteReaderOfOra(string sql, string connectionString)
        {
            return ExecuteReaderOfOra(CommandType.Text, sql, connectionString, null);
        }

        /// <summary>
        /// Same steps as ExecuteReaderOfSql, with the Oracle client classes and an
        /// OracleTransaction.
        /// </summary>
        public static OracleDataReader ExecuteReaderOfOra(CommandType commandType, string sql, string connectionString, OracleTransaction tran, params IDataParameter[] parameters)
        {
            OracleConnection conn = tran != null ? tran.Connection : new OracleConnection(connectionString);
            if (conn.State != ConnectionState.Open) conn.Open();
            OracleCommand cmd = new OracleCommand(sql, conn, tran);
            cmd.CommandType = commandType;
            if (parameters != null) foreach (IDataParameter p in parameters) if (p != null) cmd.Parameters.Add(p);
            return cmd.ExecuteReader(tran == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
        }

        /// <summary>Adds the column to the table unless the table has it already.</summary>
        public static void AddFldToTbl(string table, string field, string typeDefinition, string connectionString, DataServerType type)
        {
            DataSet ds;
            // WHERE 1 = 0 returns no rows but the full column list, which is all this check needs.
            ExecuteQuery(out ds, type, "SELECT * FROM " + table + " WHERE 1 = 0", connectionString, table, null);
            if (ds.Tables[0].Columns.Contains(field)) return;
            // typeDefinition goes into the statement as written, so it must follow the target
            // database's syntax.
            ExecuteNonQuery(type, "ALTER TABLE " + table + " ADD " + field + " " + typeDefinition, connectionString, null);
        }
    }

    /// <summary>The next key of a table: one more than its largest, or an Oracle sequence's next value.</summary>
    public class BaseMySequence
    {
        public static long GetMySequenceSql(string table, string field, string connectionString)
        {
            return GetMySequenceSql(table, field, connectionString, null);
        }

        /// <summary>
        /// Reads MAX(field) and adds one. An empty table gives NULL, read as 0, so the first key is
        /// 1, and a largest value of 41 gives 42. It always runs as SqlServer.
        /// </summary>
        public static long GetMySequenceSql(string table, string field, string connectionString, IDbTransaction tran)
        {
            object max = BaseDataHelper.ExecuteScalarBase(DataServerType.SqlServer, "SELECT MAX(" + field + ") FROM " + table, connectionString, tran);
            return (max == null || max == DBNull.Value ? 0 : Convert.ToInt64(max)) + 1;
        }

        public static long GetMySequenceOra(string table, string field, string sequence, string connectionString)
        {
            return GetMySequenceOra(table, field, sequence, connectionString, null);
        }

        public static long GetMySequenceOra(string table, string field, string sequence, string connectionString, IDbTransaction tran)
        {
            // With a sequence name, the value is that sequence's NEXTVAL. Without one it is
            // NVL(MAX(field), 0) + 1, so an empty table again gives 1.
            string sql = string.IsNullOrEmpty(sequence) ? "SELECT NVL(MAX(" + field + "), 0) + 1 FROM " + table : "SELECT " + sequence + ".NEXTVAL FROM DUAL";
            return Convert.ToInt64(BaseDataHelper.ExecuteScalarBase(DataServerType.Oracle, sql, connectionString, tran));
        }
    }

    /// <summary>A transaction of the older data layer, on a connection it opens itself.</summary>
    public class BaseTransaction
    {
        /// <summary>
        /// Chooses the provider in StartTransaction. The parameterless constructor leaves it None,
        /// for which CreateConnection throws.
        /// </summary>
        protected DataServerType m_dataServerType;

        public BaseTransaction() { }

        public BaseTransaction(DataServerType type)
        {
            m_dataServerType = type;
        }

        public IDbTransaction Transaction { get; private set; }

        /// <summary>
        /// Must be called before Commit, which reads Transaction without a null check. The
        /// connection opened here belongs to this object, and Commit or Dispose closes it.
        /// </summary>
        public IDbTransaction StartTransaction(string connectionString)
        {
            IDbConnection conn = BaseDataHelper.CreateConnection(m_dataServerType, connectionString);
            conn.Open();
            Transaction = conn.BeginTransaction();
            return Transaction;
        }

        /// <summary>Commits the work and closes the transaction's connection.</summary>
        public void Commit()
        {
            // Takes the connection before committing, because an ADO.NET transaction reports a
            // null connection once it has been committed or rolled back.
            IDbConnection conn = Transaction.Connection;
            Transaction.Commit();
            Dispose(conn);
        }

        /// <summary>Undoes the work, if the transaction is still open.</summary>
        public void Rollback()
        {
            // A finished transaction reports no connection, so this call does nothing after Commit
            // or an earlier Rollback. The connection stays open until Dispose.
            if (Transaction != null && Transaction.Connection != null)
                Transaction.Rollback();
        }

        /// <summary>Closes the transaction's connection.</summary>
        public void Dispose()
        {
            // Does nothing if no transaction was started.
            Dispose(Transaction == null ? null : Transaction.Connection);
        }

        private void Dispose(IDbConnection conn)
        {
            if (Transaction != null)
                Transaction.Dispose();
            if (conn != null)
                conn.Close();
        }
    }

    /// <summary>Table and field names as each database writes them.</summary>
    public abstract class BaseTblStruHelper
    {
        /// <summary>The table's name, qualified with the owner on Oracle.</summary>
        public static string GetTableName(DataServerType type, string table, string owner)
        {
            // Adds the owner only on Oracle, only when an owner is given, and only when the table
            // has no dot yet: ORDERS with owner APP becomes APP.ORDERS, while APP.ORDERS comes
            // back unchanged.
            if (type == DataServerType.Oracle && !string.IsNullOrEmpty(owner) && table.IndexOf('.') < 0)
                return owner + "." + table;
            return table;
        }

        /// <summary>The field's name quoted for the database ([name], "name" or `name`), unless it is quoted already.</summary>
        public static string FixFieldNameInSql(DataServerType type, string field, string table)
        {
            // A name that already starts with a quote is returned as it is, without the table
            // prefix.
            if (string.IsNullOrEmpty(field) || field.StartsWith("[") || field.StartsWith("\"") || field.StartsWith("`")) return field;
            string name = type == DataServerType.Oracle ? "\"" + field + "\"" : type == DataServerType.MYSQL ? "`" + field + "`" : "[" + field + "]";
            // Only the field is quoted, not the table: CaseNO with table T gives T.[CaseNO] on SQL
            // Server and T."CaseNO" on Oracle.
            return string.IsNullOrEmpty(table) ? name : table + "." + name;
        }
    }

    /// <summary>A table row of the older data layer, and the parameters its SQL is given.</summary>
    public abstract class BaseTableClass
    {
        /// <summary>
        /// Kept for subclasses: whether the row is still to be inserted, and the connection string
        /// and database kind its SQL runs on.
        /// </summary>
        protected bool m_IsNewRecord;
        protected string m_ConnectionString;
        protected DataServerType m_DataServerType;

        protected BaseTableClass() { }

        protected BaseTableClass(bool isNewRecord, string connectionString, DataServerType type)
        {
            m_IsNewRecord = isNewRecord;
            m_ConnectionString = connectionString;
            m_DataServerType = type;
        }

        /// <summary>The named parameter values of one statement, made for the database kind.</summary>
        public class TblStru
        {
            private readonly DataServerType m_type;
            private readonly List<IDataParameter> m_parameters = new List<IDataParameter>();

            public TblStru() : this(DataServerType.SqlServer) { }

            public TblStru(DataServerType type)
            {
                m_type = type;
            }

            /// <summary>
            /// Each read copies the list into a new array, ready for the params argument of the
            /// BaseDataHelper methods.
            /// </summary>
            public IDataParameter[] Parameters { get { return m_parameters.ToArray(); } }

            public void AddQueryParameterValue(string name, object value)
            {
                // Null becomes DBNull.Value, which providers send as SQL NULL.
                object v = value ?? DBNull.Value;
                switch (m_type)
                {
                    case DataServerType.Oracle: m_parameters.Add(new OracleParameter(name, v)); break;
                    case DataServerType.OleDB: m_parameters.Add(new OleDbParameter(name, v)); break;
                    // SQL Server, MySQL and None all get a SqlParameter whose name has exactly one
                    // leading @, so "ID" and "@ID" both become "@ID". Oracle and OleDb names are
                    // used as passed.
                    default: m_parameters.Add(new SqlParameter("@" + name.TrimStart('@'), v)); break;
                }
            }
        }
    }

    /// <summary>What the database holds: its tables (column TABLE_NAME).</summary>
    public class BaseDBSchemaClass
    {
        public static DataTable GetAllTables(DataServerType type, string owner, string connectionString)
        {
            // On Oracle, the owner is upper-cased and its quotes are doubled so that it stays
            // inside the literal. Other kinds read INFORMATION_SCHEMA.TABLES with no owner filter.
            string sql = type == DataServerType.Oracle
                ? "SELECT TABLE_NAME FROM ALL_TABLES" + (string.IsNullOrEmpty(owner) ? "" : " WHERE OWNER = '" + owner.Replace("'", "''").ToUpperInvariant() + "'")
                : "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            // Returns the single table of the set, named TABLES.
            return BaseDataHelper.ExecuteQuery(type, sql, connectionString, "TABLES").Tables[0];
        }
    }

    /// <summary>Facts about the machine the code runs on.</summary>
    public class WinSys
    {
        /// <summary>The folder of the running framework's assemblies.</summary>
        public static string GetCORSystemDirectory()
        {
            // Gives the directory of the common language runtime that loaded the process.
            return RuntimeEnvironment.GetRuntimeDirectory();
        }
    }
}
