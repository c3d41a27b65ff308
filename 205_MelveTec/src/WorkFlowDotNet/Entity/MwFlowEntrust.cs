using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 委托相关信息描述（委托和活动列表）
    /// </summary>
    [Serializable]
    public class MwFlowEntrust : MwEntityBase
    {
        /// <summary>
        /// 是否自动撤消
        /// </summary>
        public bool AutoCancel;

        /// <summary>
        /// 委托指定办理活动时的案件主管
        /// </summary>
        public int ChargeUserID;

        /// <summary>
        /// 被委托人标识
        /// </summary>
        public int DelegateManID;

        /// <summary>
        /// 被委托人名称
        /// </summary>
        public string DelegateManName;

        /// <summary>
        /// 委托生效日期
        /// </summary>
        public string EffectiveDate;

        /// <summary>
        /// 是否全权委托
        /// </summary>
        public bool EntrustAll;

        /// <summary>
        /// 委托取消日期
        /// </summary>
        public string EntrustCancelDate;

        /// <summary>
        /// 委托发起日期
        /// </summary>
        public string EntrustDate;

        /// <summary>
        /// 委托标识
        /// </summary>
        public int EntrustID;

        /// <summary>
        /// 委托人标识
        /// </summary>
        public int EntrustManID;

        /// <summary>
        /// 委托人名称
        /// </summary>
        public string EntrustManName;

        /// <summary>
        /// 委托状态
        /// </summary>
        public string EntrustState;

        /// <summary>
        /// 委托类型
        /// </summary>
        public string EntrustType;

        /// <summary>
        /// 委托是否需要确认
        /// </summary>
        public bool NeedConfirm;

        /// <summary>
        /// 备注
        /// </summary>
        public string ReMark;

        /// <summary>
        /// 委托信息构造函数
        /// </summary>
        protected  MwFlowEntrust()
        {
        }

        internal MwFlowEntrust(FLOW_ENTRUST fe)
        {
            // Manual cancellation flag 0 means the delegation cancels itself, so AutoCancel is its
            // inverse.
            this.AutoCancel = fe.ShiFouShouDongZhuXiao == 0;
            // Convert.ToInt32 throws OverflowException when a stored id is outside the int range.
            this.ChargeUserID =System.Convert.ToInt32( fe.ZhuGuanRenID);
            this.DelegateManID = System.Convert.ToInt32(fe.DaiLiRenID);
            this.DelegateManName = fe.DaiLiRen;
            // Date fields are kept as strings through ToString, so they follow the current
            // culture's format.
            this.EffectiveDate = fe.ShengXiaoRiQi.ToString();
            // Only the value 1 counts as true; any other value, including 2, is read as false.
            this.EntrustAll = fe.ShiFouQuanQuanWeiTuo == 1;
            this.EntrustCancelDate = fe.QuXiaoRiQi.ToString();
            this.EntrustDate = fe.WeiTuoRiQi.ToString();
            this.EntrustID = System.Convert.ToInt32(fe.WeiTuoID);
            this.EntrustManID = System.Convert.ToInt32(fe.WeiTuoRenID);
            this.EntrustManName = fe.WeiTuoRen;
            this.EntrustState = fe.ZhuangTai.ToString();
            this.EntrustType = fe.WeiTuoLeiXing;
            // As with EntrustAll, only 1 means confirmation is needed.
            this.NeedConfirm = fe.ShiFouXuYaoQueRen == 1;
            this.ReMark = fe.BeiZhu;
        }

        /// <summary>FLOW_ENTRUST.状态: 1 while the entrust is in effect (as the entrust queries read it), 0 once cancelled.</summary>
        public enum STATUS
        {
            Cancel = 0,
            Effect = 1
        }

        /// <summary>FLOW_ENTRUST.是否手动注销: 1 when only a manual cancel ends the entrust.</summary>
        public enum HANDCANCEL
        {
            No = 0,
            Yes = 1
        }
    }
}
