/*
 * A single process-wide Hashtable for reusable objects, keyed by strings compared
 * case-insensitively; the private constructor makes Cache the only instance.
 */
using System;
using System.Collections;

namespace ZalraVia.Commons.NamedObject
{
    /// <summary>
    /// 主要用于存放 某些重复利用的对象
    /// </summary>
    class ObjectCache:Hashtable
    {
        private static ObjectCache m_Instance = new ObjectCache();

        public static ObjectCache Cache
        {
            get { return ObjectCache.m_Instance; }
        }

        private ObjectCache() : base(StringComparer.CurrentCultureIgnoreCase)
        { }
    }
}
