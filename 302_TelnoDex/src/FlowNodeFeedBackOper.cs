/*
 * Fetches the user's in-progress cases for a flow and node, then keeps only the first row per case
 * number, preserving order.
 */
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MyToos;
using Robot;
using System;
using System.Collections.Generic;
using System.Linq;


namespace TelnoDex
{
    class FlowNodeFeedBackOper
    {
        /// <summary>
        /// 外部项目接口：【简版】按流程环节过滤工作池工单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <returns></returns>
        public static List<CaseItem> GetFlowNodePojBox(string userID, string flowName, string flowNodeName, string sortField, string direction, out string errMsg, out string statusCode)
        {
            int caseCount = 0;
            // statusCode and errMsg are filled by this call and reach the caller unchanged,
            // including on success.
            List<CaseItem> caseItemList = new EventManageOper().GetCurrentUserDoingBoxSimple(userID, flowName, flowNodeName, sortField, direction, out caseCount, out statusCode, out errMsg);
            if (caseItemList == null)
            {
                // Null signals a failed lookup; it is passed back with the callee's statusCode and
                // errMsg unchanged.
                return caseItemList;
            }
            else
            {
                List<string> eventCodeList = new List<string>();
                List<CaseItem> retList = new List<CaseItem>();
                foreach (var item in caseItemList)
                {                    
                    // First occurrence wins, so case numbers A, B, A yield A, B; caseCount from
                    // the lookup is ignored.
                    if (eventCodeList.Contains(item.CaseNo))
                    {
                        continue;
                    }
                    else
                    {
                        eventCodeList.Add(item.CaseNo);
                        retList.Add(item);
                    }
                }
                return retList;
            }
        }
    }
}
