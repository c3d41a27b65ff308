/*
 * Reads and updates FLOWTEMPRNA rows through the IDataBaseHandler given at construction, which
 * every method shares. Each lookup builds a FLOWTEMPRNA, sets LiuChengID and, where needed,
 * JieDianID, wraps it in DAO4FLOWTEMPRNA and asks for one row or a list. Single rows come back as
 * MwFlowTempRNA. The ActiveID overload first resolves the activity to its flow and in-flow IDs,
 * then reuses the ID-pair overload.
 */
using System;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using System.Collections.Generic;
using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// 流程控制模块扩展服务。
    /// 此类不会在服务器和客户端之间传送。
    /// </summary>
    public class FlowActivityEx
    {
        private IDataBaseHandler m_handler;

        internal FlowActivityEx(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 获取流程活动参数
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="IDInFlow"></param>
        /// <returns></returns>
        public MwFlowTempRNA GetFlowTempRNAInfo(long FlowID, long IDInFlow)
        {
            FLOWTEMPRNA entity = new FLOWTEMPRNA();
            // Convert.ToInt32 throws OverflowException for a long outside the int range, for
            // example 3000000000.
            entity.LiuChengID = Convert.ToInt32(FlowID);
            entity.JieDianID = Convert.ToInt32(IDInFlow);
            DAO4FLOWTEMPRNA idm = new DAO4FLOWTEMPRNA(entity, m_handler);
            FLOWTEMPRNA ft = idm.GetOne();
            // A missing row yields null, not an empty MwFlowTempRNA.
            return ft == null ? null : new MwFlowTempRNA(ft);
        }

        /// <summary>
        /// 获取流程活动参数
        /// </summary>
        public MwFlowTempRNA GetFlowTempRNAInfo(int ActiveID)
        {
            MwFlowNode mwFlowNode = WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityById(ActiveID);
            if (mwFlowNode != null)
            {
                return GetFlowTempRNAInfo(Convert.ToInt64( mwFlowNode.FlowID), Convert.ToInt64(mwFlowNode.IdInFlow));
            }
            return null;
        }

        /// <summary>
        /// 保存流程活动参数数据实体
        /// </summary>
        /// <param name="entity"></param>
        public void SaveData(MwFlowTempRNA entity)
        {
            // This method only updates rows and never inserts them. Both IDs must be positive and
            // a matching row must already exist; otherwise the call returns without doing
            // anything.
            if (entity.FlowID > 0 && entity.NodeSequenceID > 0)
            {
                FLOWTEMPRNA theEntity = new FLOWTEMPRNA();
                theEntity.LiuChengID = Convert.ToInt32(entity.FlowID);
                theEntity.JieDianID = Convert.ToInt32(entity.NodeSequenceID);
                DAO4FLOWTEMPRNA idm = new DAO4FLOWTEMPRNA(theEntity, m_handler);
                FLOWTEMPRNA en = idm.GetOne();
                if (en != null)
                {
                    en.X = (int)entity.X;
                    en.Y = (int)entity.Y;
                    en.JieDianMingCheng = entity.NodeName;
                    en.ZhengChangTuXiangYuan = entity.NormalImgBinary;
                    // The loaded row itself is handed back before Save, so only X, Y, the node
                    // name and the image are changed on it. Its other properties keep their loaded
                    // values.
                    idm.SetEntity(en);
                    idm.Save();
                }
            }
        }

        /// <summary>
        /// 获取流程的全部活动参数
        /// </summary>
        public List<FLOWTEMPRNA> GetFlowTempRNAs(long FlowId)
        {            
            FLOWTEMPRNA entity = new FLOWTEMPRNA();
            entity.LiuChengID = Convert.ToInt32(FlowId);          
            DAO4FLOWTEMPRNA idm = new DAO4FLOWTEMPRNA(entity, m_handler);
            List<FLOWTEMPRNA> ft = idm.GetArrayList();
            return ft;
        }

    }
}
