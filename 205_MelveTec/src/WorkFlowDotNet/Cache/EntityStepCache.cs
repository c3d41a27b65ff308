/*
 * Extends the id-keyed store for case steps and adds an index from case number to the step ids
 * stored for that case. The indexer setter keeps the index in step with the base table.
 * RefreshAllStepInOneCase uses the index to blank every cached step of one case. Refresh empties
 * both the base table and the index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Cache;
using MelveTec.RunData;

namespace MelveTec.WorkFlowDotNet.Cache
{
    internal class EntityStepCache:EntityItemCache
    { 
        /// <summary>
        /// Maps a case number to a List&lt;long&gt; of step ids. AddStepToCase checks Contains
        /// before adding, so each id appears at most once per case.
        /// </summary>
        private Hashtable m_CaseStepRelation = new Hashtable();

        /// <summary>
        /// 将一个步骤添加到案件中去
        /// </summary>
        /// <param name="StepId"></param>
        /// <param name="CaseNo"></param>
        private void AddStepToCase(long StepId, string CaseNo)
        {
            lock (g_LockObj)
            {
                List<long> steps = GetStepListInCase(CaseNo);
                if (!steps.Contains(StepId))
                    steps.Add(StepId);
            }
        }

        /// <summary>
        /// 获取某个案件的所有步骤列表
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        private List<long> GetStepListInCase(string CaseNo)
        {
            // An unknown case gets an empty list created and stored, so even a lookup adds an
            // entry. Callers hold g_LockObj around this call.
            List<long> steps = m_CaseStepRelation[CaseNo] as List<long>;
            if (steps == null)
            {
                steps = new List<long>();
                m_CaseStepRelation[CaseNo] = steps;
            }
            return steps;
        }

        /// <summary>
        /// This lock is separate from the base class's private lock of the same name. It guards
        /// only m_CaseStepRelation.
        /// </summary>
        private object g_LockObj = new object();

        public override bool Refresh()
        {
            // The base table is reset under the base lock before the index is reset under this
            // one.
            base.Refresh();
            lock (g_LockObj)
            {
                m_CaseStepRelation = new Hashtable();
            }
            return false;
        }

        internal bool RefreshAllStepInOneCase(string CaseNO)
        {
            List<long> steps;
            lock (g_LockObj)
            {
                // The id list is copied under this lock, and each step is then blanked outside it
                // through the base lock. For example, a case indexed with steps 5 and 9 ends with
                // both ids reading null, while the index still lists them.
                steps = new List<long>(GetStepListInCase(CaseNO));
            }
            foreach (long l in steps)
            {
                this.RefreshOneItemInfo(l);
            }
            return true;
        }

        public override Object this[long id]
        {
            get
            {
                return base[id];
            }
            set
            {
                // Values that are not MwCaseStep, null included, are dropped without being stored
                // or indexed.
                if ((value is MwCaseStep))
                {
                    AddStepToCase(id, ((MwCaseStep)value).CaseNo);
                    base[id] = value;
                }
            }
        }
    }
}
