/*
 * Holds one deposit record for a case as public fields. They are filled either by the public
 * parameterless constructor or by the internal constructor that copies a FLOW_DEPOIST record. The
 * class gets a shallow Clone from MwEntityBase.
 */
using System;
using MelveTec.DataBase;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.DataEntities;
using MelveTec.WorkFlowDotNet.Service;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 流件件搁置类。
    /// </summary>
    [Serializable]
    public class MwCaseDeposit : MwEntityBase
    {
        public long CaseRcd;                    //案件RCD
        public int DepositDayNum;               //搁置天数
        public int DepositManID;                //搁置人ID
        public string DepositOpinion;           //搁置意见
        public DateTime DepositTime;            //搁置时间
        public bool IsDepositForever;           //是否永久搁置
        public string sRemark;

        public MwCaseDeposit()
        {
        }
        /// <summary>
        /// A null record leaves every field at its default, so CaseRcd and DepositDayNum are 0, the
        /// strings are null and IsDepositForever is false.
        /// </summary>
        internal MwCaseDeposit(FLOW_DEPOIST ft)
        {
            if (ft != null)
            {
                CaseRcd = Convert.ToInt64(ft.ChenDianID);
                DepositDayNum = Convert.ToInt32(ft.ChenDianTianShu);
                DepositManID = Convert.ToInt32(ft.ChenDianRen);
                DepositOpinion = ft.ChenDianYiJian;
                DepositTime = ft.ChenDianShiJian;
                // Only the exact value 1 counts as permanent; 0, 2 or any other value gives false.
                IsDepositForever = ft.ShiFouYongJiuChenDian == 1;
                sRemark = ft.BeiZhu;
            }
        }
    }
}
