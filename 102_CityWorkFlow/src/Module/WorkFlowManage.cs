/*
 * Passes flow-definition edits straight to WorkFlowSupport and turns what it returns into status
 * messages. Node and link lists are sent one item at a time, each with a running position that
 * starts at 1. Node updates also send the full list of node ids. For user bindings, the first call
 * is flagged differently from all the calls after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveTec.WorkFlowModel;
using CityWorkFlow.Util;
using CityWorkFlow.Entity;

namespace CityWorkFlow.Module
{
    public class WorkFlowManage
    {
        /// <summary>
        /// WFCreateNewFlow fills two out strings, but they are thrown away here, so the caller only
        /// gets the string WFCreateNewFlow returns.
        /// </summary>
        public static string WMCreateFlowVersion(string flowID, string flowName, string code, string type, string text, string timelimit, string prefix, string usedName, string newName)
        {
            string a, h;
            return WorkFlowSupport.WFCreateNewFlow(flowID, flowName, code, type, text, timelimit, prefix, usedName, newName, out a, out h);
        }

        public static string WMDeleteFlowVersion(string flowName)//删除流程
        {
            if (String.IsNullOrEmpty(flowName))
                return "流程名为空";
            // Only -1 counts as failure; any other count, including 0 rows deleted, is reported as
            // success.
            int iCount = WorkFlowSupport.WFDeleteFlow(flowName);
            if (iCount == -1)
            {
                return "删除失败";
            }

            else
            {
                return "删除成功";
            }
        }

        /// <summary>
        /// flowNode must hold at least one node, because element 0 is read before any loop. Every
        /// node, e.g. A, B, C, goes into nodeIds as 'A','B','C' before the first per-node call, so
        /// each call receives the full set. Count gives each node its 1-based position, and
        /// whatever non-empty text the calls return is joined and passed back in place of the
        /// success message.
        /// </summary>
        public static string WMUpdateFlowNodeList(List<NodeInfo> flowNode) //流程更新
        {
            string uResult = "";
            int Count = 1;
            string nodeIds = "'" + flowNode[0].NODEID + "'";
            for (int i = 1; i < flowNode.Count; i++)
            {
                nodeIds += ",'" + flowNode[i].NODEID + "'";
            }
            foreach (NodeInfo m in flowNode)
            {

                string result = WorkFlowSupport.WMdateFlowNodeInfo(m.NODEID, Count, m.NODENAME, m.PARENTID, m.NODEVALUE, flowNode.Count, nodeIds, m.NODECHANGE, m.DELETE, m.X, m.Y, m.Edit, m.NODEORDER);
                Count++;
                uResult += result;
            }
            if (String.IsNullOrEmpty(uResult))
                return "节点更新成功";
            else
                return uResult;
        }
        /// <summary>
        /// Links are sent in list order, each with a 1-based Count. Any text the calls return is
        /// joined together, and success is reported only when every call returns an empty string.
        /// </summary>
        public static string WMUpdateFlowInfo(List<CityWorkFlow.Entity.LinkInfo> NodeLink)
        {
            string uResult = "";
            int Count = 1;
            foreach (LinkInfo m in NodeLink)
            {
                string result = WorkFlowSupport.WMUpdateFlowNodeInfo(m.FlowID, m.STNOD, m.ENDNOD, Count, m.DELETE);
                Count++;
                uResult += result;
            }
            if (String.IsNullOrEmpty(uResult))
                return "节点更新成功";
            else
                return uResult;
        }

        /// <summary>
        /// iFirstLabel is 0 for the first role and 1 for every role after it. The call's return
        /// values are added up, so returns of 0, 0, 1 give a total of 1 and a failure message; only
        /// a total of zero counts as success.
        /// </summary>
        public static string WMUpdateFlowUserInfo(List<NodeInfo.RoleList> rolelist)
        {
            int iCount = 0;
            int iFirstLabel = 0;
            foreach (NodeInfo.RoleList m in rolelist)
            {
                int ret = WorkFlowSupport.WMUpdateFlowUserBindInfo(m.flowID, m.NodeID, m.name, m.usename, iFirstLabel, m.DELETE);
                iFirstLabel = 1;
                iCount += ret;
            }
            if (iCount == 0)
                return "用户信息更新成功";
            else
                return "用户信息更新失败";
        }

    }
}
