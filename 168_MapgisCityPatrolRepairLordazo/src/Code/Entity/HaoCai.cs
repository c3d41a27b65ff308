/*
 * Holds records of operations on a case: HaoCaiBean carries the case number, flow code, operation
 * type, success flag, time and operator. CaiGouOrderBean adds SAPBean code/name pairs for GongSi,
 * GongChang, ChenBenCenter and GongYinShang. WuLiaoOrderBean adds a list of WuLiaoBean items and a
 * YuLiuHao.
 */
using System.Collections.Generic;
using System.Web;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Entity
{
    public class HaoCaiBean
    {
        public int ID { get; set; }
        public string CaseNo { get; set; }
        public string FlowCode { get; set; }
        public string OperType { get; set; }
        public int IsSuccess { get; set; }
        public string OperTime { get; set; }
        public string OperMan { get; set; }
    }

    public class CaiGouOrderBean : HaoCaiBean
    {
        public SAPBean GongSi { get; set; }
        public SAPBean GongChang { get; set; }
        public SAPBean ChenBenCenter { get; set; }
        public SAPBean GongYinShang { get; set; }
        /// <summary>
        /// This is a double, while WuLiaoBean.Num is an int.
        /// </summary>
        public double Num { get; set; }
        public string ShuiMa { get; set; }
        public string OrderNo { get; set; }
        public string PinZhen { get; set; }
        public int IsDel { get; set; }
    }

    public class WuLiaoOrderBean : HaoCaiBean
    {
        /// <summary>
        /// Each WuLiaoBean item also has its own YuLiuHao and OperType, separate from the ones on
        /// the order.
        /// </summary>
        public List<WuLiaoBean> WuLiaoList { get; set; }
        public string YuLiuHao { get; set; }
        public int IsSendFailed { get; set; }
    }

}
