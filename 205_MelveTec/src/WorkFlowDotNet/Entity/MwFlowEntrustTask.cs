/*
 * Carries one activity line of an entrust. The constructor copies the entrust and activity ids
 * from a FLOW_ENTRUST_TASK row and turns its numeric flag into a bool.
 */
using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 委托内容，决定委托哪些活动
    /// </summary>
    [Serializable]
    public class MwFlowEntrustTask : MwEntityBase
    {
        /// <summary>
        /// 活动标识
        /// </summary>
        public int ActiveID;

        /// <summary>
        /// 委托标识
        /// </summary>
        public int EntrustID;

        /// <summary>
        /// 是否能委托（组织信息）
        /// </summary>
        public bool IsCanEntrust;

        internal MwFlowEntrustTask(FLOW_ENTRUST_TASK fet)
        {
            this.EntrustID = System.Convert.ToInt32( fet.WeiTuoID);
            this.ActiveID = System.Convert.ToInt32(fet.HuoDongID);
            // Only the value 1 counts as true. Zero or any other value gives false.
            this.IsCanEntrust = fet.ShiFouYouWeiTuoQuan == 1;
        }
    }
}
