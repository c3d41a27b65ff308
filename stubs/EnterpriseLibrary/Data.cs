// Stand-in for the data access block of Microsoft's Enterprise Library (Microsoft.Practices.EnterpriseLibrary.Data,
// which no registry here serves): the members 160's and 161's plan data classes call. A Database is a connection
// string with its ADO.NET provider; DatabaseFactory makes the one the "dataConfiguration" section names
// (defaultDatabase, an entry of <connectionStrings> with its providerName), as the block does. Commands are
// run each on a connection of their own, opened and closed around the call.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory factory;

        public Database(string connectionString, DbProviderFactory factory)
        {
            this.connectionString = connectionString;
            this.factory = factory;
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandText = query;
            command.CommandType = CommandType.Text;
            return command;
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand command = GetSqlStringCommand(storedProcedureName);
            command.CommandType = CommandType.StoredProcedure;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            AddParameter(command, name, dbType, 0, ParameterDirection.Input, value);
        }

        public void AddOutParameter(DbCommand command, string name, DbType dbType, int size)
        {
            AddParameter(command, name, dbType, size, ParameterDirection.Output, DBNull.Value);
        }

        private static void AddParameter(DbCommand command, string name, DbType dbType, int size, ParameterDirection direction, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            if (size > 0) parameter.Size = size;
            parameter.Direction = direction;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public object GetParameterValue(DbCommand command, string name)
        {
            return command.Parameters[name].Value;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            return Run(command, c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar(DbCommand command)
        {
            return Run(command, c => c.ExecuteScalar());
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            DataSet dataSet = new DataSet();
            LoadDataSet(command, dataSet, "Table");
            return dataSet;
        }

        /// <summary>The command's rows into the set's table of that name (made when it is not there).</summary>
        public void LoadDataSet(DbCommand command, DataSet dataSet, string tableName)
        {
            Run(command, c =>
            {
                using (DbDataAdapter adapter = factory.CreateDataAdapter())
                {
                    adapter.SelectCommand = c;
                    return adapter.Fill(dataSet, tableName);
                }
            });
        }

        private T Run<T>(DbCommand command, Func<DbCommand, T> work)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                try
                {
                    return work(command);
                }
                finally
                {
                    command.Connection = null;
                }
            }
        }
    }

    public static class DatabaseFactory
    {
        /// <summary>The database the "dataConfiguration" section names as its default.</summary>
        public static Database CreateDatabase()
        {
            var settings = ConfigurationManager.GetSection("dataConfiguration") as Configuration.DatabaseSettings;
            if (settings == null || string.IsNullOrEmpty(settings.DefaultDatabase))
                throw new ConfigurationErrorsException("The dataConfiguration section names no default database.");
            return CreateDatabase(settings.DefaultDatabase);
        }

        /// <summary>The database of that entry of &lt;connectionStrings&gt;.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings entry = ConfigurationManager.ConnectionStrings[name];
            if (entry == null)
                throw new ConfigurationErrorsException("The connection string \"" + name + "\" is not configured.");
            return new Database(entry.ConnectionString, DbProviderFactories.GetFactory(string.IsNullOrEmpty(entry.ProviderName) ? "System.Data.SqlClient" : entry.ProviderName));
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    /// <summary>The "dataConfiguration" section: the name of the default database.</summary>
    public class DatabaseSettings : ConfigurationSection
    {
        [ConfigurationProperty("defaultDatabase", IsRequired = false)]
        public string DefaultDatabase
        {
            get { return (string)this["defaultDatabase"]; }
            set { this["defaultDatabase"] = value; }
        }
    }
}
