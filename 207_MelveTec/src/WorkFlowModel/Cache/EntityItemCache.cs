/*
 * Keeps objects keyed by integer id in a Hashtable. Values that are MwEntityBase are handed out as
 * clones rather than the stored instance. The setter, Refresh and RefreshOneItemInfo take the same
 * lock, while the getter, Count and ToString read without it. Dropping one item writes null into
 * its slot instead of removing the key. As a result, Count still includes that slot, and a later
 * read returns null, just as for an id that was never stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowModel.Cache
{
    public class EntityItemCache
    {
        private Hashtable m_CacheObjects = new Hashtable();
        internal void RefreshOneItemInfo(int id)
        {
            lock (g_LockObj)
            {
                if (m_CacheObjects.ContainsKey(id))
                    m_CacheObjects[id] = null;//把项设置为空即去掉缓存的对象
            }
        }
        private object g_LockObj = new object();
        /// <summary>
        /// Replaces the table with a new empty one instead of clearing the old one, and returns
        /// false in every case.
        /// </summary>
        public bool Refresh()
        {
            lock (g_LockObj)
            {
                m_CacheObjects = new Hashtable();
            }
            return false;
        }

        public object this[int id]
        {
            get
            {
                // Reads take no lock; writes and Refresh are locked.
                object o = m_CacheObjects[id];
                // Values of any other type come back as stored, so callers share that instance
                // with the cache. A null slot or a missing id returns null.
                if (o != null && o is MwEntityBase)
                {
                    return ((MwEntityBase)o).Clone();
                }
                return o;
            }
            set
            {
                lock (g_LockObj)
                {
                    m_CacheObjects[id] = value;
                }
            }
        }

        public int Count
        {
            get
            {
                return m_CacheObjects.Count;
            }
        }
        /// <summary>
        /// Reports the type of one arbitrary value. Null slots left by RefreshOneItemInfo are
        /// skipped.
        /// </summary>
        public string ToString(string SplitSymbol)
        {
            if (string.IsNullOrEmpty(SplitSymbol))
                SplitSymbol = "\r\n";
            StringBuilder str = new StringBuilder();
            if (m_CacheObjects != null && m_CacheObjects.Count > 0)
            {
                IEnumerator en = m_CacheObjects.Values.GetEnumerator();
                object first = null;
                // Advances past null slots and stops at the first non-null value or at the end. If
                // every slot is null, only the count line is written.
                while (en.MoveNext() && (first = en.Current) == null) { }
                if (first != null)
                {
                    str.Append("缓存数据类型为" + first.GetType());
                    str.Append(SplitSymbol);
                }
            }
            str.Append("缓存项总数：" + m_CacheObjects.Count);
            return str.ToString();
        }
    }
}
