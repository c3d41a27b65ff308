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
            m_adapter = new DbAdapter(m_context.ConnectionInfo.Kind);
        }

        public DbContext DbContext { get { return m_context; } }
        public IDbAdapter DbAdapter { get { return m_adapter; } }

        public IDbConnection CreateConnection()
        {
            string cs = m_context.ConnectionInfo.ConnectionString;
            switch (m_context.ConnectionInfo.Kind)
            {
                case DbServerKind.Oracle: return new OracleConnection(cs);
                case DbServerKind.OleDb: return new OleDbConnection(cs);
                default: return new SqlConnection(cs);
            }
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
                    int i = 0;
                    do
                    {
                        DataTable table = new DataTable(i == 0 ? "Table" : "Table" + i);
                        table.Load(new SingleResultReader(reader));
                        ds.Tables.Add(table);
                        i++;
                    } while (!reader.IsClosed && reader.NextResult());
                }
                return ds;
            });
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
            DbTransactionScope scope = DbTransactionScope.Current(this);
            if (scope != null)
            {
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
            cmd.Transaction = tran;
            if (parameters != null)
            {
                foreach (IDataParameter p in parameters)
                {
                    if (p == null) continue;
                    // A parameter object belongs to one command; hand each call its own copy.
                    IDbDataParameter copy = cmd.CreateParameter();
                    copy.ParameterName = p.ParameterName;
                    copy.Value = p.Value ?? DBNull.Value;
                    if (p.Value != null && p.Value != DBNull.Value) copy.DbType = p.DbType;
                    copy.Direction = p.Direction;
                    cmd.Parameters.Add(copy);
                }
            }
            return cmd;
        }

        /// <summary>Lets DataTable.Load read one result set and leave the reader on it.</summary>
        private class SingleResultReader : IDataReader
        {
            private readonly IDataReader r;
            public SingleResultReader(IDataReader reader) { r = reader; }
            public object this[int i] { get { return r[i]; } }
            public object this[string name] { get { return r[name]; } }
            public int Depth { get { return r.Depth; } }
            public bool IsClosed { get { return r.IsClosed; } }
            public int RecordsAffected { get { return r.RecordsAffected; } }
            public int FieldCount { get { return r.FieldCount; } }
            public void Close() { }
            public void Dispose() { }
            public bool GetBoolean(int i) { return r.GetBoolean(i); }
            public byte GetByte(int i) { return r.GetByte(i); }
            public long GetBytes(int i, long o, byte[] b, int bo, int l) { return r.GetBytes(i, o, b, bo, l); }
            public char GetChar(int i) { return r.GetChar(i); }
            public long GetChars(int i, long o, char[] b, int bo, int l) { return r.GetChars(i, o, b, bo, l); }
            public IDataReader GetData(int i) { return r.GetData(i); }
            public string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
            public DateTime GetDateTime(int i) { return r.GetDateTime(i); }
            public decimal GetDecimal(int i) { return r.GetDecimal(i); }
            public double GetDouble(int i) { return r.GetDouble(i); }
            public Type GetFieldType(int i) { return r.GetFieldType(i); }
            public float GetFloat(int i) { return r.GetFloat(i); }
            public Guid GetGuid(int i) { return r.GetGuid(i); }
            public short GetInt16(int i) { return r.GetInt16(i); }
            public int GetInt32(int i) { return r.GetInt32(i); }
            public long GetInt64(int i) { return r.GetInt64(i); }
            public string GetName(int i) { return r.GetName(i); }
            public int GetOrdinal(string name) { return r.GetOrdinal(name); }
            public DataTable GetSchemaTable() { return r.GetSchemaTable(); }
            public string GetString(int i) { return r.GetString(i); }
            public object GetValue(int i) { return r.GetValue(i); }
            public int GetValues(object[] values) { return r.GetValues(values); }
            public bool IsDBNull(int i) { return r.IsDBNull(i); }
            public bool NextResult() { return false; }
            public bool Read() { return r.Read(); }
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
            if (values == null) values = new object[] { null };
            List<IDataParameter> ps = new List<IDataParameter>();
            StringBuilder sb = new StringBuilder();
            bool inQuote = false;
            int n = 0;
            foreach (char c in sql ?? "")
            {
                if (c == '\'') inQuote = !inQuote;
                if (c == '?' && !inQuote)
                {
                    if (n >= values.Length)
                        throw new ArgumentException("The SQL has more '?' markers than values: " + sql);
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
            return this;
        }

        /// <summary>
        /// Wraps the query so that only rows pageIndex*pageSize .. +pageSize (pageIndex from 0)
        /// come back, ordered by sortField (keyField when none is given).
        /// </summary>
        public ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc, IDataParameter[] parameters)
        {
            ParameterizedSQL paged = CreatePagedSQL(sql, pageIndex, pageSize, keyField, sortField, sortDesc);
            paged.Parameters = parameters ?? new IDataParameter[0];
            return paged;
        }

        public ParameterizedSQL CreatePagedSQL(string sql, int pageIndex, int pageSize, string keyField, string sortField, bool sortDesc)
        {
            string order = string.IsNullOrEmpty(sortField) ? keyField : sortField;
            if (string.IsNullOrEmpty(order)) order = "1";
            string dir = sortDesc ? " DESC" : " ASC";
            if (pageIndex < 0) pageIndex = 0;
            long first = (long)pageIndex * pageSize + 1;
            long last = (long)(pageIndex + 1) * pageSize;
            string paged;
            if (pageSize <= 0)
            {
                paged = "SELECT * FROM (" + sql + ") T_PAGE ORDER BY " + order + dir;
            }
            else if (m_kind == DbServerKind.Oracle)
            {
                paged = "SELECT * FROM (SELECT T_PAGE.*, ROWNUM RN_PAGE FROM (SELECT * FROM (" + sql + ") ORDER BY " + order + dir +
                        ") T_PAGE WHERE ROWNUM <= " + last + ") WHERE RN_PAGE >= " + first;
            }
            else
            {
                paged = "SELECT * FROM (SELECT T_PAGE.*, ROW_NUMBER() OVER (ORDER BY " + order + dir + ") AS RN_PAGE FROM (" + sql +
                        ") T_PAGE) T_PAGED WHERE RN_PAGE BETWEEN " + first + " AND " + last;
            }
            return new ParameterizedSQL(paged, new IDataParameter[0]);
        }

        public string ConvertDateTimeToSQL(DateTime dt)
        {
            string text = dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (m_kind == DbServerKind.Oracle)
                return "TO_DATE('" + text + "','YYYY-MM-DD HH24:MI:SS')";
            return "'" + text + "'";
        }

        public string CreateDateTimeSQLSegment(string fieldName, QueryOperatorEnum op, DateTime dt, bool withTime)
        {
            if (!withTime) dt = dt.Date;
            string sign;
            switch (op)
            {
                case QueryOperatorEnum.NotEqual: sign = "<>"; break;
                case QueryOperatorEnum.Greater: sign = ">"; break;
                case QueryOperatorEnum.GreaterOrEqual: sign = ">="; break;
                case QueryOperatorEnum.Less: sign = "<"; break;
                case QueryOperatorEnum.LessOrEqual: sign = "<="; break;
                default: sign = "="; break;
            }
            return fieldName + " " + sign + " " + ConvertDateTimeToSQL(dt);
        }
    }
}
