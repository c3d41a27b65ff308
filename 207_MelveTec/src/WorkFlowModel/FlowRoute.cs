/*
 * Reads, creates and deletes the lines that join the nodes of a flow, kept as FLOWTEMPRLA rows,
 * and hands them out as LineStruct copies. Lookups by activity first resolve each activity through
 * FlowActivity to its FlowID and IdInFlow. They then query lines by flow ID plus start and/or end
 * node. All database work goes through the one IDataBaseHandler given to the constructor, either
 * via DAO4FLOWTEMPRLA or raw SQL. The LineStruct lookups return null when nothing is found, never
 * an empty array or list.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowModel;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Argument;

namespace MelveTec.WorkFlowModel
{
    public class FlowRoute
    {
        private IDataBaseHandler m_handler;

        private FlowActivity m_FlowNodeCtrl;
        internal FlowRoute(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            // The activity lookup object is created with the same handler, so node and line
            // queries go through one handler.
            m_FlowNodeCtrl = WorkflowModelObjects.CreateFlowActivity(m_handler);
        }
        #region 给外面提供流程线操作功能OK

        /// <summary>
        /// 只测试了顺序流
        /// </summary>
        public LineStruct GetLineBetweenNodes(long FLowID, long start, long end)
        {
            // The entity carries flow ID and node IDs as the lookup values for the DAO.
            // Convert.ToInt32 throws OverflowException for long values outside the int range.
            FLOWTEMPRLA entity = new FLOWTEMPRLA();
            entity.LiuChengID = Convert.ToInt32(FLowID);
            entity.STNOD = Convert.ToInt32(start);
            entity.ENDNOD = Convert.ToInt32(end);
            DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);
            FLOWTEMPRLA line = dataAppLayer.GetOne();
            if (line != null)
            {
                LineStruct line2 = new LineStruct(line);
                return line2;
            }
            else
                return null;
        }

        public LineStruct GetLineBetweenNodes(int ActiveStart, int ActiveEnd)
        {
            MwFlowNode n1 = m_FlowNodeCtrl.GetActivityById(ActiveStart);
            MwFlowNode n2 = m_FlowNodeCtrl.GetActivityById(ActiveEnd);
            // Both activities must exist and belong to the same flow; otherwise null is returned
            // without querying any lines.
            if (n1 != null && n2 != null && n1.FlowID == n2.FlowID)
            {
                // Passes IdInFlow, not the activity ID, because lines store in-flow node IDs in
                // STNOD and ENDNOD.
                return GetLineBetweenNodes(Convert.ToInt64(n1.FlowID), Convert.ToInt64(n1.IdInFlow), Convert.ToInt64(n2.IdInFlow));
            }
            return null;
        }

        public LineStruct[] GetLineBeginWithNodes(int ActiveStart)
        {
            MwFlowNode n1 = m_FlowNodeCtrl.GetActivityById(ActiveStart);
            if (n1 != null)
            {
                FLOWTEMPRLA entity = new FLOWTEMPRLA();
                entity.LiuChengID = Convert.ToInt32(n1.FlowID);
                entity.STNOD = Convert.ToInt32(n1.IdInFlow);
                DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);
                // Only the flow ID and STNOD are set here, and GetArrayList is used because
                // several lines can leave one node.
                List<FLOWTEMPRLA> list = dataAppLayer.GetArrayList();
                if (list != null && list.Count > 0)
                {
                    List<LineStruct> ret = new List<LineStruct>();
                    foreach (FLOWTEMPRLA line in list)
                    {
                        LineStruct line2 = new LineStruct(line);
                        ret.Add(line2);
                    }
                    return ret.ToArray();
                }
            }
            return null;
        }

        public LineStruct[] GetLineEndWithNodes(int ActiveEnd)
        {
            MwFlowNode n1 = m_FlowNodeCtrl.GetActivityById(ActiveEnd);
            if (n1 != null)
            {
                FLOWTEMPRLA entity = new FLOWTEMPRLA();
                entity.LiuChengID = Convert.ToInt32(n1.FlowID);
                // Mirror of GetLineBeginWithNodes, with ENDNOD set instead of STNOD.
                entity.ENDNOD = Convert.ToInt32(n1.IdInFlow);
                DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);
                List<FLOWTEMPRLA> list = dataAppLayer.GetArrayList();
                if (list != null && list.Count > 0)
                {
                    List<LineStruct> ret = new List<LineStruct>();
                    foreach (FLOWTEMPRLA line in list)
                    {
                        LineStruct line2 = new LineStruct(line);
                        ret.Add(line2);
                    }
                    return ret.ToArray();
                }
            }
            return null;
        }
        #endregion

        public System.Collections.Generic.List<LineStruct> GetLinesInFlow(long FlowId)
        {
            FLOWTEMPRLA entity = new FLOWTEMPRLA();
            entity.LiuChengID = Convert.ToInt32(FlowId);
            DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);
            List<FLOWTEMPRLA> list = dataAppLayer.GetArrayList();
            // Returns null, not an empty list, when the flow has no lines, so callers must check
            // for null.
            if (list != null && list.Count > 0)
            {
                List<LineStruct> ret = new List<LineStruct>();
                for (int i = 0; i < list.Count; i++)
                {
                    ret.Add(new LineStruct(list[i]));
                }
                return ret;
            }
            else
                return null;
        }
        #region 线管理
        public FLOWTEMPRLA GetLineInfo(long flowId, long lineId)
        {
            FLOWTEMPRLA entity = new FLOWTEMPRLA();
            entity.LiuChengID = Convert.ToInt32(flowId);
            entity.XianID = Convert.ToInt32(lineId);
            DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);
            FLOWTEMPRLA line = dataAppLayer.GetOne();
            return line;
        }

        public int GetNewFlowLineCode(long flowId)
        {
            // The next line ID is the flow's highest 线ID plus one: existing IDs 1, 2 and 7 give 8.
            string sql = "SELECT MAX(线ID) FROM FLOWTEMPRLA FLOWTEMPRLA WHERE 流程ID=" + flowId;
            object v = m_handler.ExecuteScalar(sql);
            // MAX over no rows yields a database null, so the first line of a flow gets ID 1.
            if (v == null || v == DBNull.Value)
                return 1;
            return Convert.ToInt32(v) + 1;
        }

        public void DeleteFlowLines(int flowId)
        {
            // Removes every line of the flow, with no guard on flowId.
            string sql = "delete from FLOWTEMPRLA where 流程ID=" + flowId;
            m_handler.ExecuteNonQuery(sql);
        }

        public void DeleteOneLine(long flowId, int lineId)
        {
            // Non-positive IDs do nothing, so a zero or negative value never deletes a row.
            if (flowId > 0 && lineId > 0)
            {
                string sql = "delete from FLOWTEMPRLA where 流程ID=" + flowId + " and 线ID=" + lineId;
                m_handler.ExecuteNonQuery(sql);
            }
        }

        public void CreateLine(LineStruct line)
        {

            FLOWTEMPRLA entity = new FLOWTEMPRLA();
            // The line ID is drawn from GetNewFlowLineCode before saving; line.LineID is not read.
            int lineid = GetNewFlowLineCode(line.FlowId);
            entity.LiuChengID = line.FlowId;
            entity.XianID = lineid;
            entity.STNOD = line.InnerStartNodeID;
            entity.ENDNOD = line.InnerEndNodeID;
            entity.FenZu = line.Group;
            entity.GuiZeID = line.RuleID;

            entity.TuiHuiBiaoJi = line.BackFlag;
            entity.BeiZhu = line.Remark;

            DAO4FLOWTEMPRLA dataAppLayer = new DAO4FLOWTEMPRLA(entity, m_handler);

                     // Save writes the built entity through the DAO; the caller's LineStruct is
                     // not updated with the new ID.
                     dataAppLayer.Save();
        }
        #endregion
    }
}
