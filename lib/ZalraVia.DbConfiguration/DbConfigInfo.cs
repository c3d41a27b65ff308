using System;
using System.Configuration;
using ZalraVia.QuickDataBase;

namespace ZalraVia.DbConfiguration
{
    /// <summary>The database a context works with, and its handler.</summary>
    public class DataBaseContext
    {
        public DataBaseContext(IDataBaseHandler handler)
        {
            Handler = handler;
        }

        public IDataBaseHandler Handler { get; private set; }
    }

    /// <summary>
    /// The application's database, as web.config's appSettings give it: DataServerType
    /// ("SQLSERVER", "ORACLE", "OLEDB") and ConnectionString.
    /// </summary>
    public class DbConfigInfo
    {
        private static readonly object s_lock = new object();
        private static DbConfigInfo s_instance;
        private readonly DataBaseContext m_context;

        private DbConfigInfo()
        {
            string type = ConfigurationManager.AppSettings["DataServerType"];
            string cs = ConfigurationManager.AppSettings["ConnectionString"];
            if (string.IsNullOrEmpty(cs))
                throw new ConfigurationErrorsException("appSettings ConnectionString is not set");
            m_context = new DataBaseContext(new DataBaseHandler(string.IsNullOrEmpty(type) ? "SQLSERVER" : type, cs));
        }

        public static DbConfigInfo Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null) s_instance = new DbConfigInfo();
                    return s_instance;
                }
            }
        }

        public DataBaseContext DataBaseContext { get { return m_context; } }

        /// <summary>The database server's clock, so that times agree whatever the clock of this machine.</summary>
        public DateTime GetDateTimeFromDB(IDataBaseHandler handler)
        {
            string sql = handler.DbContext.ConnectionInfo.Kind == DbServerKind.Oracle ? "SELECT SYSDATE FROM DUAL" : "SELECT GETDATE()";
            return Convert.ToDateTime(handler.ExecuteScalar(sql));
        }
    }
}
