/*
 * Holds process-wide caches for workflow entities such as meetings, supervision records and steps.
 * Each one is created lazily by its property on first access. The property-created caches are
 * registered in a dictionary keyed by entity type, so RefreshByType and ToString can find them by
 * type. The case cache is held in its own field and is never put in that dictionary.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet.Entity;
namespace MelveTec.WorkFlowDotNet.Cache
{
    /// <summary>
    /// 工作流执行对象数据的缓存池
    /// 如步骤，案件，会议，督办等
    /// </summary>
    class WorkflowCachePool
    {
        /// <summary>
        /// Holds one cache per entity type. Entries are added only by the property getters below.
        /// </summary>
        static Dictionary<Type, EntityItemCache> Caches = new Dictionary<Type, EntityItemCache>();

        /// <summary>
        /// 根据对象类型获取对象的缓存
        /// </summary>
        private static EntityItemCache GetCacheByType(Type t)
        {
            // A null type, or a type whose property has not yet been read, yields null.
            if (t != null && Caches.ContainsKey(t))
                return Caches[t];
            return null;
        }

        /// <summary>
        /// Calling RefreshByType(typeof(MwCaseMeeting)) before CaseMeetingCache has ever been read
        /// finds no entry and does nothing.
        /// </summary>
        public static void RefreshByType(Type type)
        {
            EntityItemCache eic = GetCacheByType(type);
            if (eic != null)
                eic.Refresh();
        }

        public static string ToString(Type t, string splitStr)
        {
            EntityItemCache eic = GetCacheByType(t);
            if (eic != null)
                return eic.ToString(splitStr);
            // An empty string is returned when no cache is registered for the type.
            return "";
        }
        /// <summary>
        /// The case cache lives outside Caches, so RefreshByType and ToString by type never reach
        /// it.
        /// </summary>
        private static EntityCaseCache m_EntityCaseCache = null;
        /// <summary>
        /// 案件信息的Entity类型的缓存
        /// </summary>
        public static EntityCaseCache CaseEntityCache
        {
            get
            {
                if (m_EntityCaseCache == null)
                {
                    m_EntityCaseCache = new EntityCaseCache();
                }
                return m_EntityCaseCache;
            }
        }
        /// <summary>
        /// 会议信息的缓存
        /// </summary>
        public static EntityItemCache CaseMeetingCache
        {
            get
            {
                EntityItemCache cache = GetCacheByType(typeof(MwCaseMeeting));
                if (cache == null)
                {
                    cache = new EntityItemCache();
                    // The new cache is registered under the entity type so that later lookups by
                    // type find this same instance.
                    Caches[typeof(MwCaseMeeting)] = cache;
                }
                return cache;
            }
        }
        /// <summary>
        /// 监督信息的缓存
        /// </summary>
        public static EntityItemCache CaseSuperviseCache
        {
            get
            {
                EntityItemCache cache = GetCacheByType(typeof(MwCaseSupervise));
                if (cache == null)
                {
                    cache = new EntityItemCache();
                    Caches[typeof(MwCaseSupervise)] = cache;
                }
                return cache;
            }
        }

        /// <summary>
        /// 步骤信息的缓存，在内存中间缓存那些指向步骤的关系信息
        /// </summary>
        public static EntityStepCache StepEntityCache
        {
            get
            {
                // Because of the as cast, an entry under MwCaseStep that is not an EntityStepCache
                // reads as null and is replaced by a new EntityStepCache.
                EntityStepCache cache = GetCacheByType(typeof(MwCaseStep)) as EntityStepCache;
                if (cache == null)
                {
                    cache = new EntityStepCache();
                    Caches[typeof(MwCaseStep)] = cache;
                }
                return cache;
            }
        }
    }
}
