/*
 * Holds four values from a FLOW_ROLE_PURVIEW row as a serializable MwEntityBase. It is filled
 * either by hand through its properties or by the internal constructor.
 */
using System;
using MelveTec.DataTblCtrlLayer;
using System.Xml.Serialization;

namespace MelveTec.WorkFlowModel.Entity
{
    /// <summary>
    /// 节点角色权限类
    /// </summary>
    [Serializable]
    public class MwFlowRolePurview : MwEntityBase
    {
        private int m_HuoDongID;
        public int ActiveID
        {
            get { return m_HuoDongID; }
            set { m_HuoDongID = value; }
        }
        private int m_JiGouID;
        public int GroupID
        {
            get { return m_JiGouID; }
            set { m_JiGouID = value; }
        }
        private string m_MoRenChengBanRen;
        public string DefaultUnderTakeMan
        {
            get { return m_MoRenChengBanRen; }
            set { m_MoRenChengBanRen = value; }
        }
        private string m_BeiZhu;
        public string BeiZhu
        {
            get { return m_BeiZhu; }
            set { m_BeiZhu = value; }
        }

        public MwFlowRolePurview()
        {
            
        }
        /// <summary>
        /// Copies the row values one to one, taking ActiveID from HuoDongID and GroupID from
        /// JiGouID. frp is read without a null check, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        internal MwFlowRolePurview(FLOW_ROLE_PURVIEW frp)
        {
            m_HuoDongID = frp.HuoDongID;
            m_JiGouID = frp.JiGouID;
            m_MoRenChengBanRen = frp.MoRenChengBanRen;
            m_BeiZhu = frp.BeiZhu;
        }
    }
}
