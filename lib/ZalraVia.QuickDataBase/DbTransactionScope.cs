using System;
using System.Collections.Generic;
using System.Data;

namespace ZalraVia.QuickDataBase.Common
{
    /// <summary>
    /// Opens a transaction on the handler's database for the calling thread. Every call made through
    /// the same handler inside the scope runs in that transaction; a scope opened inside another on
    /// the same handler joins it. Complete() on the outermost scope commits; leaving it without
    /// Complete() rolls the work back.
    /// </summary>
    public class DbTransactionScope : IDisposable
    {
        [ThreadStatic]
        private static Dictionary<IDataBaseHandler, DbTransactionScope> t_open;

        private readonly IDataBaseHandler m_handler;
        private readonly DbTransactionScope m_outer;
        private bool m_completed;
        private bool m_disposed;
        private bool m_failed;

        public DbTransactionScope(IDataBaseHandler handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            m_handler = handler;
            if (t_open == null) t_open = new Dictionary<IDataBaseHandler, DbTransactionScope>();
            DbTransactionScope outer;
            if (t_open.TryGetValue(handler, out outer))
            {
                m_outer = outer;
                Connection = outer.Connection;
                Transaction = outer.Transaction;
                return;
            }
            Connection = handler.CreateConnection();
            Connection.Open();
            Transaction = Connection.BeginTransaction();
            t_open[handler] = this;
        }

        public IDbConnection Connection { get; private set; }
        public IDbTransaction Transaction { get; private set; }

        internal static DbTransactionScope Current(IDataBaseHandler handler)
        {
            DbTransactionScope s;
            if (t_open != null && t_open.TryGetValue(handler, out s)) return s;
            return null;
        }

        public void Complete()
        {
            m_completed = true;
        }

        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            if (m_outer != null)
            {
                if (!m_completed) m_outer.m_failed = true;
                return;
            }
            t_open.Remove(m_handler);
            try
            {
                if (m_completed && !m_failed) Transaction.Commit();
                else Transaction.Rollback();
            }
            finally
            {
                Connection.Close();
                Connection.Dispose();
            }
        }
    }
}
