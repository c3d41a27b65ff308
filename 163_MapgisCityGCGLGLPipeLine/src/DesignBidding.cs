/*
 * Holds the design-bidding contract for a whole project, with no bid section field. It holds the
 * total and advance amounts, the design company and its contact, the award time and the last
 * operator.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 设计招投标
    /// </summary>
    public class DesignBidding
    {
        /// <summary>
        /// All eight properties start as empty strings; money and time values stay text, so callers
        /// must parse them if they need numbers or dates.
        /// </summary>
        public DesignBidding()
        {
            ProjectID = "";
            TotalMoney = "";
            AdvancedMoney = "";
            DesignCompany = "";
            PhoneNO = "";
            BiddingTime = "";
            OperateMan = "";
            OperateTime = "";
        }


        public string ProjectID { get; set; }
        /// <summary>
        ///合同总价
        /// </summary>
        public string TotalMoney { get; set; }
        /// <summary>
        /// 预付款
        /// </summary>
        public string AdvancedMoney { get; set; }
        /// <summary>
        /// 设计单位
        /// </summary>
        public string DesignCompany { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string PhoneNO { get; set; }
        /// <summary>
        /// 中标时间
        /// </summary>
        public string BiddingTime { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateMan { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperateTime { get; set; }
    }
}
