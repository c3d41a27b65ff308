/*
 * Keeps case records in memory, keyed by case number. Writes and resets take one lock object.
 * Reads go through the indexer, which returns a clone of the stored MwCaseInfo, so a caller can
 * edit what it gets without changing the cached copy. RefreshOneItemInfo blanks a single entry,
 * Refresh replaces the whole table, and ToString reports the stored type and the entry count.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using MelveTec.WorkFlowDotNet.Entity;

namespace MelveTec.WorkFlowDotNet.Cache
{
    /// <summary>
    /// 事项事件的缓存
    /// </summary>
    class EntityCaseCache
    {
        /// <summary>
        /// Keys are case-number strings. A null value marks an entry blanked by RefreshOneItemInfo,
        /// and that entry still counts toward Count.
        /// </summary>
        private Hashtable m_CacheObjects =  new Hashtable();
        private object g_LockObj = new object();

        public bool Refresh()
        {
            lock (g_LockObj)
            {
                // A new table replaces the old one instead of being cleared in place. The method
                // returns false in every case.
                m_CacheObjects = new Hashtable();
            }
            return false;
        }

        internal void RefreshOneItemInfo(string CaseNo)
        {
            lock (g_LockObj)
            {
                if (m_CacheObjects.ContainsKey(CaseNo))
                {
                    // The key stays in the table with a null value. Count is therefore unchanged,
                    // and the next read of this case returns null, as if it had never been cached.
                    m_CacheObjects[CaseNo] = null;
                }
            }
        }

        public string ToString(string SplitSymbol)
        {
            if (string.IsNullOrEmpty(SplitSymbol))
                SplitSymbol = "\r\n";
            StringBuilder sb = new StringBuilder();
            if (m_CacheObjects != null && m_CacheObjects.Count > 0)
            {
                System.Collections.IEnumerator enumer = m_CacheObjects.Values.GetEnumerator();
                // The type is taken from the first value that is not a null left by
                // RefreshOneItemInfo.
                object first = null;
                while (first == null && enumer.MoveNext())
                    first = enumer.Current;
                if (first != null)
                {
                    sb.Append("缓存数据类型为" + first.GetType());
                    sb.Append(SplitSymbol);
                }
            }
            // The total counts blanked entries as well as filled ones.
            sb.Append("缓存项总数：" + m_CacheObjects.Count);
            return sb.ToString();
        }

        public int Count
        {
            get
            {
                return m_CacheObjects.Count;
            }
        }

        public MwCaseInfo this[string CaseNo]
        {
            get
            {
                // The getter takes no lock. A blanked entry, or anything that is not an
                // MwCaseInfo, reads as null.
                MwCaseInfo obj = m_CacheObjects[CaseNo] as MwCaseInfo;
                if (obj != null)
                    return obj.Clone() as MwCaseInfo;
                return null;
            }
            set
            {
                lock (g_LockObj)
                {
                    m_CacheObjects[CaseNo] = value;
                }
            }
        }
    }
}
