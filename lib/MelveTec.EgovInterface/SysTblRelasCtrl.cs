using System;
using System.Collections.Generic;
using MelveTec.WebComponents.DataLayer;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.WebComponents
{
    /// <summary>
    /// Works on the tables that SYSTABLERELASTION declares as children of another table (each
    /// child's INDEXFIELD holds the parent's PRTTBLINDEXNAME value; PRTTBLFILTER/PRTTBLFLTVALUE,
    /// when set, limit a relation to parent rows of that kind).
    /// </summary>
    public class SysTblRelasCtrl
    {
        private readonly IDataBaseHandler m_handler;

        public SysTblRelasCtrl()
        {
            m_handler = DbConfigInfo.Instance.DataBaseContext.Handler;
        }

        /// <summary>
        /// Deletes the rows keyed by indexValue from the child tables of parentTable, then the
        /// parent's own rows with that key (limited to filterField = filterValue), in one transaction.
        /// </summary>
        public bool DeleteRelastionTbl(string parentTable, string indexValue, string filterField, string filterValue)
        {
            SYSTABLERELASTION condition = new SYSTABLERELASTION();
            condition.PARENTTBLNAME = parentTable;
            List<SYSTABLERELASTION> relations = new DAO4SYSTABLERELASTION(condition, m_handler).GetArrayList();
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                string parentKey = null;
                foreach (SYSTABLERELASTION r in relations)
                {
                    if (!string.IsNullOrEmpty(r.PRTTBLFILTER) &&
                        !(string.Equals(r.PRTTBLFILTER.Trim(), filterField, StringComparison.OrdinalIgnoreCase) && string.Equals((r.PRTTBLFLTVALUE ?? "").Trim(), filterValue)))
                        continue;
                    ParameterizedSQL child = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                        "DELETE FROM " + r.TABLENAME.Trim() + " WHERE " + r.INDEXFIELD.Trim() + " = ?", indexValue);
                    m_handler.ExecuteNonQuery(child.SQL, child.Parameters);
                    parentKey = r.PRTTBLINDEXNAME.Trim();
                }
                if (parentKey != null)
                {
                    ParameterizedSQL parent = string.IsNullOrEmpty(filterField)
                        ? m_handler.DbAdapter.AdaptSQLAnonymousParams("DELETE FROM " + parentTable + " WHERE " + parentKey + " = ?", indexValue)
                        : m_handler.DbAdapter.AdaptSQLAnonymousParams("DELETE FROM " + parentTable + " WHERE " + parentKey + " = ? AND " + filterField + " = ?", indexValue, filterValue);
                    m_handler.ExecuteNonQuery(parent.SQL, parent.Parameters);
                }
                scope.Complete();
                return parentKey != null;
            }
        }
    }
}
