/*
 * Runs SQL against SQL Server, Oracle or an OleDb source through ADO.NET, and builds the dialect
 * pieces of SQL that callers need. A DataBaseHandler is built from a provider name and a
 * connection string. ConnectionInfo.Kind maps that name to a DbServerKind, which picks both the
 * connection class and the DbAdapter. Every Execute call goes through Run, which either uses the
 * connection and transaction of the DbTransactionScope current for this handler or opens a
 * connection for that one command, and Prepare copies the caller's parameters onto the new
 * command. DbAdapter rewrites '?' markers into provider parameters and builds paging, date-literal
 * and date-comparison SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using ZalraVia.QuickDataBase.Common;

namespace ZalraVia.QuickDataBase
{
    /// <summary>
    /// Which database a connection speaks to. The name written in settings ("SQLSERVER", "ORACLE",
    /// "OLEDB", "MYSQL") picks the provider and the SQL dialect.
    /// </summary>
    public enum DbServerKind
    {
        SqlServer,
        Oracle,
        OleDb
    }

    /// <summary>The provider and connection string one handler works with.</summary>
    public class ConnectionInfo
    {
        public ConnectionInfo(string dataServerType, string connectionString)
        {
            DataServerType = dataServerType;
            ConnectionString = connectionString;
        }

        public string DataServerType { get; private set; }
        public string ConnectionString { get; private set; }

        public DbServerKind Kind
        {
            get
            {
                // The name is matched by substring after upper-casing, so "ORACLE9" or "MSACCESS"
                // are recognised; null and any name holding none of ORACLE, OLEDB or ACCESS give
                // SqlServer.
                string t = (DataServerType ?? "").ToUpperInvariant();
                if (t.Contains("ORACLE")) return DbServerKind.Oracle;
                if (t.Contains("OLEDB") || t.Contains("ACCESS")) return DbServerKind.OleDb;
                return DbServerKind.SqlServer;
            }
        }
    }

    /// <summary>The connection settings a handler was made from.</summary>
    public class DbContext
    {
        public DbContext(ConnectionInfo info)
        {
            ConnectionInfo = info;
        }

        public ConnectionInfo ConnectionInfo { get; private set; }
    }

    /// <summary>A SQL text and the parameters its markers stand for.</summary>
    public class ParameterizedSQL
    {
        public ParameterizedSQL(string sql, IDataParameter[] parameters)
        {
            SQL = sql;
            // A null array becomes an empty one, so Parameters can always be enumerated without a
            // null check.
            Parameters = parameters ?? new IDataParameter[0];
        }

        public string SQL { get; set; }
        public IDataParameter[] Parameters { get; set; }
    }

    public enum QueryOperatorEnum
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }

    /// <summary>Builds the dialect-specific pieces of SQL the callers ask for.</summary>
    public interface ISQLGenerator
    {
        ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc);
        ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc, IDataParameter[] parameters);
        string ConvertDateTimeToSQL(DateTime dt);
        string CreateDateTimeSQLSegment(string fieldName, QueryOperatorEnum op, DateTime dt, bool withTime);
    }

    /// <summary>Turns the callers' SQL with anonymous '?' markers into the provider's form.</summary>
    public interface IDbAdapter
    {
        ParameterizedSQL AdaptSQLAnonymousParams(string sql, params object[] values);
        string AdaptParameterName(string name);
        ISQLGenerator GetSQLGenerator();
        IDataParameter CreateParameter(string name, object value);
    }

    /// <summary>Runs SQL against one database.</summary>
    public interface IDataBaseHandler
    {
        DbContext DbContext { get; }
        IDbAdapter DbAdapter { get; }
        DataSet ExecuteQuery(string sql);
        DataSet ExecuteQuery(string sql, IDataParameter[] parameters);
        int ExecuteNonQuery(string sql);
        int ExecuteNonQuery(string sql, IDataParameter[] parameters);
        object ExecuteScalar(string sql);
        object ExecuteScalar(string sql, IDataParameter[] parameters);
        IDbConnection CreateConnection();
    }

    /// <summary>
    /// The handler over ADO.NET: SqlClient for SQL Server, OracleClient for Oracle, OleDb otherwise.
    /// Each call opens and closes its own connection, unless a DbTransactionScope is open on this
    /// handler in the calling thread, in which case it runs on that scope's connection and transaction.
    /// </summary>
    public class DataBaseHandler : IDataBaseHandler
    {
        private readonly DbContext m_context;
        private readonly IDbAdapter m_adapter;

        public DataBaseHandler(string dataServerType, string connectionString)
        {
            m_context = new DbContext(new ConnectionInfo(dataServerType, connectionString));
            // The adapter's dialect is fixed here from Kind; neither the handler nor its adapter
            // changes provider afterwards.
            m_adapter = new DbAdapter(m_context.ConnectionInfo.Kind);
        }

        public DbContext DbContext { get { return m_context; } }
        public IDbAdapter DbAdapter { get { return m_adapter; } }

        /// <summary>
        /// The connection is returned unopened; Run opens it and disposes it when no transaction
        /// scope supplies one.
        /// </summary>
        public virtual IDbConnection CreateConnection()
        {
            string cs = m_context.ConnectionInfo.ConnectionString;
            switch (m_context.ConnectionInfo.Kind)
            {
                case DbServerKind.Oracle: return new OracleConnection(cs);
                case DbServerKind.OleDb: return new OleDbConnection(cs);
                // Only the SQL Server connection string passes through NoAmbientEnlist; Oracle and
                // OleDb strings are used exactly as given.
                default: return new SqlConnection(NoAmbientEnlist(cs));
            }
        }

        /// <summary>
        /// The handler keeps its own transactions (DbTransactionScope), so a SQL Server connection
        /// does not join an ambient System.Transactions transaction. Under Mono a WCF service host
        /// whose help page is on leaves one behind on the thread that opened it, uncompleted
        /// (TransactionChannelListener.OnOpen), and work joined to it would never be committed.
        /// </summary>
        private static string NoAmbientEnlist(string cs)
        {
            // Any occurrence of "Enlist", whatever its value, leaves the string untouched, so an
            // explicit setting wins. TrimEnd avoids a doubled separator: "Server=a;Database=b;"
            // becomes "Server=a;Database=b;Enlist=false".
            if (string.IsNullOrEmpty(cs) || cs.IndexOf("Enlist", StringComparison.OrdinalIgnoreCase) >= 0) return cs;
            return cs.TrimEnd(';') + ";Enlist=false";
        }

        public DataSet ExecuteQuery(string sql) { return ExecuteQuery(sql, null); }
        public int ExecuteNonQuery(string sql) { return ExecuteNonQuery(sql, null); }
        public object ExecuteScalar(string sql) { return ExecuteScalar(sql, null); }

        public DataSet ExecuteQuery(string sql, IDataParameter[] parameters)
        {
            return Run(sql, parameters, cmd =>
            {
                DataSet ds = new DataSet();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // The do-while reads the current result before asking for the next, so at
                    // least one table is always added, even for a statement that returns no rows
                    // or columns.
                    int i = 0;
                    do
                    {
                        // Tables are named as a data adapter names them: a batch of three SELECTs
                        // gives "Table", "Table1" and "Table2".
                        ds.Tables.Add(ReadTable(reader, i == 0 ? "Table" : "Table" + i));
                        i++;
                    } while (reader.NextResult());
                }
                return ds;
            });
        }

        /// <summary>
        /// Copies the current result set into a table, as a data adapter fills one: no constraints,
        /// a repeated column name numbered (Name1, Name2...).
        /// </summary>
        private static DataTable ReadTable(IDataReader reader, string name)
        {
            DataTable table = new DataTable(name);
            for (int c = 0; c < reader.FieldCount; c++)
            {
                string column = reader.GetName(c);
                // A column with no name, such as an unaliased COUNT(*), gets "Column" plus its
                // 1-based position.
                if (string.IsNullOrEmpty(column)) column = "Column" + (c + 1);
                string unique = column;
                // Suffixes are tried from 1 upward until one is free: three columns all named Id
                // become Id, Id1 and Id2.
                for (int n = 1; table.Columns.Contains(unique); n++) unique = column + n;
                table.Columns.Add(unique, reader.GetFieldType(c) ?? typeof(object));
            }
            // One buffer is filled by GetValues for every row, so it is sized once to the field
            // count.
            object[] values = new object[reader.FieldCount];
            // BeginLoadData suspends notifications, index upkeep and constraint checks while rows
            // load; passing true to LoadDataRow leaves each row Unchanged.
            table.BeginLoadData();
            while (reader.Read())
            {
                reader.GetValues(values);
                table.LoadDataRow(values, true);
            }
            table.EndLoadData();
            return table;
        }

        public int ExecuteNonQuery(string sql, IDataParameter[] parameters)
        {
            return Run(sql, parameters, cmd => cmd.ExecuteNonQuery());
        }

        public object ExecuteScalar(string sql, IDataParameter[] parameters)
        {
            return Run(sql, parameters, cmd => cmd.ExecuteScalar());
        }

        private T Run<T>(string sql, IDataParameter[] parameters, Func<IDbCommand, T> work)
        {
            // With a non-null scope the command joins the scope's connection and transaction, and
            // the connection is left open because the scope holds it; otherwise a connection lives
            // only for this one call.
            DbTransactionScope scope = DbTransactionScope.Current(this);
            if (scope != null)
            {
                // The work runs inside the using, so ExecuteQuery's reader is fully read before
                // the command is disposed.
                using (IDbCommand cmd = Prepare(scope.Connection, scope.Transaction, sql, parameters))
                    return work(cmd);
            }
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                using (IDbCommand cmd = Prepare(conn, null, sql, parameters))
                    return work(cmd);
            }
        }

        private static IDbCommand Prepare(IDbConnection conn, IDbTransaction tran, string sql, IDataParameter[] parameters)
        {
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // Outside a scope the transaction is null, so the command runs on its own.
            cmd.Transaction = tran;
            if (parameters != null)
            {
                foreach (IDataParameter p in parameters)
                {
                    // Null entries in the array are skipped, not passed to the provider.
                    if (p == null) continue;
                    // A parameter object belongs to one command; hand each call its own copy.
                    IDbDataParameter copy = cmd.CreateParameter();
                    copy.ParameterName = p.ParameterName;
                    // A null value is sent as DBNull.
                    copy.Value = p.Value ?? DBNull.Value;
                    // DbType is copied only for a real value; for a null or DBNull value the copy
                    // keeps the provider's default type.
                    if (p.Value != null && p.Value != DBNull.Value) copy.DbType = p.DbType;
                    copy.Direction = p.Direction;
                    cmd.Parameters.Add(copy);
                }
            }
            return cmd;
        }
    }

    /// <summary>SQL dialect work for one provider.</summary>
    public class DbAdapter : IDbAdapter, ISQLGenerator
    {
        private readonly DbServerKind m_kind;

        public DbAdapter(DbServerKind kind)
        {
            m_kind = kind;
        }

        public string AdaptParameterName(string name)
        {
            // Leading '@', ':' and '?' are stripped first, so a name in any dialect's form is
            // normalised: "@id" becomes ":id" on Oracle and stays "@id" on SQL Server. OleDb
            // always gets "?" because it binds by position.
            name = (name ?? "").TrimStart('@', ':', '?');
            switch (m_kind)
            {
                case DbServerKind.Oracle: return ":" + name;
                case DbServerKind.OleDb: return "?";
                default: return "@" + name;
            }
        }

        public IDataParameter CreateParameter(string name, object value)
        {
            if (value == null) value = DBNull.Value;
            // OleDb parameters keep the name as given, since position and not name binds them; the
            // others get the prefixed form, so "p0" becomes "@p0" or ":p0".
            string pname = m_kind == DbServerKind.OleDb ? name : AdaptParameterName(name);
            switch (m_kind)
            {
                case DbServerKind.Oracle: return new OracleParameter(pname, value);
                case DbServerKind.OleDb: return new OleDbParameter(pname, value);
                default: return new SqlParameter(pname, value);
            }
        }

        /// <summary>
        /// Replaces each '?' outside quoted text, in order, by a named parameter holding the next value.
        /// </summary>
        public ParameterizedSQL AdaptSQLAnonymousParams(string sql, params object[] values)
        {
            // Passing a single null to the params array arrives as a null array; it is taken as
            // one null value, so "a = ?" binds DBNull.
            if (values == null) values = new object[] { null };
            List<IDataParameter> ps = new List<IDataParameter>();
            StringBuilder sb = new StringBuilder();
            bool inQuote = false;
            int n = 0;
            foreach (char c in sql ?? "")
            {
                // Each single quote flips the state, so an escaped '' flips twice and the state is
                // unchanged. In "WHERE a='?' AND b=?" only the second marker is replaced, giving
                // "WHERE a='?' AND b=@p0".
                if (c == '\'') inQuote = !inQuote;
                if (c == '?' && !inQuote)
                {
                    // Too few values throw; values left over after the last marker are ignored.
                    if (n >= values.Length)
                        throw new ArgumentException("The SQL has more '?' markers than values: " + sql);
                    // Names follow marker position: p0, p1, and so on.
                    string name = "p" + n;
                    sb.Append(m_kind == DbServerKind.OleDb ? "?" : AdaptParameterName(name));
                    ps.Add(CreateParameter(name, values[n]));
                    n++;
                    continue;
                }
                sb.Append(c);
            }
            return new ParameterizedSQL(sb.ToString(), ps.ToArray());
        }

        public ISQLGenerator GetSQLGenerator()
        {
            // The adapter serves as its own SQL generator.
            return this;
        }

        /// <summary>
        /// Wraps the query so that only rows pageIndex*pageSize .. +pageSize (pageIndex from 0)
        /// come back, ordered by sortField (keyField when none is given).
        /// </summary>
        public ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc, IDataParameter[] parameters)
        {
            ParameterizedSQL paged = CreatePagedSQL(sql, pageIndex, pageSize, keyField, sortField, sortDesc);
            // The paged text keeps the inner query's markers unchanged, so the caller's parameters
            // still match it.
            paged.Parameters = parameters ?? new IDataParameter[0];
            return paged;
        }

        public ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc)
        {
            string order = string.IsNullOrEmpty(sortField) ? keyField : sortField;
            // With neither a sort field nor a key field, the ordering text falls back to "1".
            if (string.IsNullOrEmpty(order)) order = "1";
            string dir = sortDesc ? " DESC" : " ASC";
            // A negative page index is treated as the first page.
            if (pageIndex < 0) pageIndex = 0;
            // The products are computed in long so they cannot overflow int. For pageIndex 2 and
            // pageSize 10, first is 21 and last is 30.
            long first = (long)pageIndex * pageSize + 1;
            long last = (long)(pageIndex + 1) * pageSize;
            string paged;
            // A page size of zero or less returns every row, only sorted.
            if (pageSize <= 0)
            {
                paged = "SELECT * FROM (" + sql + ") T_PAGE ORDER BY " + order + dir;
            }
            else if (m_kind == DbServerKind.Oracle)
            {
                // The inner query sorts, the middle level numbers the rows with ROWNUM and cuts at
                // last, and only the outer level can filter on RN_PAGE >= first, because ROWNUM is
                // assigned as rows pass the filter. For rows 21–30, 30 rows come from the middle
                // level and the outer level keeps the last 10.
                paged = "SELECT * FROM (SELECT T_PAGE.*, ROWNUM RN_PAGE FROM (SELECT * FROM (" + sql + ") ORDER BY " + order + dir +
                        ") T_PAGE WHERE ROWNUM <= " + last + ") WHERE RN_PAGE >= " + first;
            }
            else
            {
                // ROW_NUMBER numbers the rows in the requested order and BETWEEN is inclusive at
                // both ends. The RN_PAGE column appears in the result along with the query's own
                // columns.
                paged = "SELECT * FROM (SELECT T_PAGE.*, ROW_NUMBER() OVER (ORDER BY " + order + dir + ") AS RN_PAGE FROM (" + sql +
                        ") T_PAGE) T_PAGED WHERE RN_PAGE BETWEEN " + first + " AND " + last;
            }
            return new ParameterizedSQL(paged, new IDataParameter[0]);
        }

        public string ConvertDateTimeToSQL(DateTime dt)
        {
            // The invariant culture keeps the digits and separators independent of the thread's
            // culture; fractional seconds are dropped.
            string text = dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (m_kind == DbServerKind.Oracle)
                return "TO_DATE('" + text + "','YYYY-MM-DD HH24:MI:SS')";
            return "'" + text + "'";
        }

        public string CreateDateTimeSQLSegment(string fieldName, QueryOperatorEnum op, DateTime dt, bool withTime)
        {
            // Without the time, the value is cut to midnight, so 15:30 on a day compares as 00:00
            // of that day.
            if (!withTime) dt = dt.Date;
            string sign;
            switch (op)
            {
                case QueryOperatorEnum.NotEqual: sign = "<>"; break;
                case QueryOperatorEnum.Greater: sign = ">"; break;
                case QueryOperatorEnum.GreaterOrEqual: sign = ">="; break;
                case QueryOperatorEnum.Less: sign = "<"; break;
                case QueryOperatorEnum.LessOrEqual: sign = "<="; break;
                // Equal, and any value not listed, maps to "=".
                default: sign = "="; break;
            }
            // The field name is inserted exactly as given, and the date as a literal rather than a
            // parameter.
            return fieldName + " " + sign + " " + ConvertDateTimeToSQL(dt);
        }
    }
}
