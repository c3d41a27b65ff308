/*
 * Provides a general in-memory store of entity objects keyed by a long id, with writes and resets
 * taken under one lock object. Reads return a clone when the stored object is an MwEntityBase.
 * Every member is virtual so that EntityStepCache can extend the store with a case-to-step index.
 * RefreshOneItemInfo blanks one id and Refresh swaps in an empty table.
 */
using System;
using System.Collections;
using System.Text;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.RunData;

namespace MelveTec.WorkFlowDotNet.Cache
{
    /// <summary>
    /// 缓存对象，注意务使用null对象，通用缓存
    /// </summary>
    class EntityItemCache
    {
        /// <summary>
        /// Keys are boxed long values. Because the indexer takes a long, an int id from a caller is
        /// widened and lands on the same key.
        /// </summary>
        private Hashtable m_CacheObjects = new Hashtable();
        private object g_LockObj = new object();

        public virtual bool Refresh()
        {
            lock (g_LockObj)
            {
                m_CacheObjects = new Hashtable();
            }
            return false;
        }

        /// <summary>
        /// The key is kept with a null value, so a later read of this id behaves like a miss while
        /// Count stays the same.
        /// </summary>
        internal virtual void RefreshOneItemInfo(long id)
        {
            lock (g_LockObj)
            {
                if (m_CacheObjects.ContainsKey(id))
                {
                    m_CacheObjects[id] = null;
                }
            }
        }

        public virtual string ToString(string SplitSymbol)
        {
            if (string.IsNullOrEmpty(SplitSymbol))
                SplitSymbol = "\r\n";
            StringBuilder sb = new StringBuilder();
            if (m_CacheObjects != null && m_CacheObjects.Count > 0)
            {
                System.Collections.IEnumerator enumer = m_CacheObjects.Values.GetEnumerator();
                object first = null;
                while (first == null && enumer.MoveNext())
                    first = enumer.Current;
                // Uses the first non-null value; nulled entries are skipped.
                if (first != null)
                {
                    sb.Append("缓存数据类型为" + first.GetType());
                    sb.Append(SplitSymbol);
                }
            }
            sb.Append("缓存项总数：" + m_CacheObjects.Count);
            return sb.ToString();
        }

        public virtual int Count { get { return m_CacheObjects.Count; } }

        /// <summary>
        /// An MwEntityBase is returned as a clone. Any other object is returned as the same
        /// reference that was stored.
        /// </summary>
        public virtual Object this[long id]
        {
            get
            {
                 Object obj = m_CacheObjects[id];
                 if (obj != null && obj is MwEntityBase)
                 {
                     return ((MwEntityBase)obj).Clone();
                 }
                 else
                     return obj;
            }
            // Storing null is accepted. It adds the id to Count but reads back as a miss.
            set
            {
                lock (g_LockObj)
                {
                    m_CacheObjects[id] = value;
                }
            }
        }
    }
}
