/*
 * Keeps one lazily created EntityItemCache per entity type in a static dictionary shared by the
 * whole process. The two properties create and register the cache for their type on first read.
 * RefreshByType and ToString only act on caches that are already registered: for a type that was
 * never requested through a property, they do nothing or return an empty string.
 */
using System;
using System.Collections.Generic;

using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowModel.Cache
{
    public class CachePool
    {
        /// <summary>
        /// Keyed by entity type. Entries are only added by the property getters and are never
        /// removed, so a cache lives for the life of the process once created.
        /// </summary>
        private static Dictionary<Type, EntityItemCache> Caches = new Dictionary<Type, EntityItemCache>();


        private static EntityItemCache GetCacheByType(Type t)
        {
            // A null type and an unregistered type both give null, which the getters treat as
            // "create it now" and the other methods treat as "nothing to do".
            return (t != null && Caches.ContainsKey(t)) ? Caches[t] : null;
        }

        #region 除特殊业务类型外的实体



        public static EntityItemCache FlowInfoCache
        {
            get
            {
                // First read creates and stores the cache, so later reads return the same
                // instance.
                EntityItemCache cache = GetCacheByType(typeof(MwFlowInfo));
                if (cache == null)
                {
                    cache = new EntityItemCache();
                    Caches[typeof(MwFlowInfo)] = cache;
                }
                return cache;
            }
        }


        public static EntityItemCache ActivityCache
        {
            get
            {
                EntityItemCache Cache = GetCacheByType(typeof(MwFlowNode));
                if (Cache == null)
                {
                    Cache = new EntityItemCache();
                    Caches[typeof(MwFlowNode)] = Cache;
                }
                return Cache;
            }
        }

        #endregion


        /// <summary>
        /// 刷新某个缓存的数据
        /// </summary>
        /// <param name="type"></param>
        public static void RefreshByType(Type type)
        {
            EntityItemCache cache = GetCacheByType(type);
            if (cache != null)
            {
                // A type whose cache was never created through a property is skipped silently, so
                // refreshing it is a no-op rather than an error.
                cache.Refresh();
            }
        }

        /// <summary>
        /// 获取指定缓存的数据字符串
        /// </summary>
        /// <param name="t"></param>
        /// <param name="splitStr">拼接的字符串</param>
        /// <returns></returns>
        public static string ToString(Type t, string splitStr)
        {
            EntityItemCache cache = GetCacheByType(t);
            if (cache != null)
            {
                return cache.ToString(splitStr);
            }
            else
            {
                return "";
            }
        }
    }
}
