/*
 * Keeps a lazily loaded function-list table in a static field and exposes refresh and dump helpers
 * for the holiday, flow and case caches held by the shared SysObjects members. Reading
 * WorkFlowTaskCache loads the table on first use. Calling RefreshWorkFlowTaskCache(true) replaces
 * it.
 */
namespace MelveTec.EgovInterface
{
    using MelveTec.WorkFlowDotNet;
    using MelveTec.WorkFlowDotNet.Entity;
    using MelveTec.WorkFlowModel;
    using MelveTec.WorkFlowModel.Entity;
    using System;
    using System.Collections;
    using System.Web;

    public class CacheBlock
    {
        /// <summary>
        /// Shared by every caller in the process; it stays null until the first refresh or the
        /// first read of WorkFlowTaskCache.
        /// </summary>
        private static Hashtable m_WorkFlowTaskCache = null;

        [Obsolete("本方法已经过时，请使用RefreshWorkFlowTaskCache方法")]
        public static void EnSureAppFuncLibCode(HttpApplicationState Application, bool ForceUpdate)
        {
            // The Application argument is ignored; only ForceUpdate is passed on.
            RefreshWorkFlowTaskCache(ForceUpdate);
        }

        public static void RefreshWorkFlowTaskCache(bool ForceUpdate)
        {
            // With ForceUpdate false, the table loads only while the field is null, so if
            // FillPageFunctionList returns null, the next call tries again.
            if ((m_WorkFlowTaskCache == null) || ForceUpdate)
            {
                m_WorkFlowTaskCache = FunctionCodeLibCtrl.FillPageFunctionList();
            }
        }

        public static void RefreshHolidayCache()
        {
            SysObjects.workDay.RefreshHolidayCache();
        }

        public static void RefreshFlowInfoCache()
        {
            SysObjects.ModelEntityObject.RefreshCache(typeof(MwFlowInfo));
            SysObjects.ModelEntityObject.RefreshCache(typeof(MwFlowNode));
        }

        public static void RefreshCaseInfoCache()
        {
            // Case data is refreshed through entityManager, while flow data goes through
            // ModelEntityObject.
            SysObjects.entityManager.RefreshCache(typeof(MwCaseInfo));
            SysObjects.entityManager.RefreshCache(typeof(MwCaseStep));
        }

        public static string FlowCacheToString()
        {
            return SysObjects.ModelEntityObject.GetCacheString(typeof(MwFlowInfo), "\r\n");
        }

        public static string FlowNodeCacheToString()
        {
            return SysObjects.ModelEntityObject.GetCacheString(typeof(MwFlowNode), "\r\n");
        }

        public static string CaseCacheToString()
        {
            return SysObjects.entityManager.GetCacheString(typeof(MwCaseInfo), "\r\n");
        }

        public static string CaseStepCacheToString()
        {
            return SysObjects.entityManager.GetCacheString(typeof(MwCaseStep), "\r\n");
        }

        public static Hashtable WorkFlowTaskCache
        {
            get
            {
                // A false flag reloads nothing once the table is filled, so repeated reads return
                // the same instance.
                RefreshWorkFlowTaskCache(false);
                return m_WorkFlowTaskCache;
            }
        }
    }
}
