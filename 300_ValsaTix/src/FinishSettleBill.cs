/*
 * Holds one row of a finished-work settlement bill as plain strings and has no behaviour beyond
 * construction. The constructor sets all nineteen properties to the empty string, so a new
 * instance returns no null from any getter unless a caller assigns null.
 */
namespace ValsaTix
{
    /// <summary>
    /// 完工结算单视图
    /// </summary>
    public class FinishSettleBill
    {
        /// <summary>
        /// A property added without a matching line here would stay null by default, unlike the
        /// rest.
        /// </summary>
        public FinishSettleBill() {
             EasCode = "";
             ProjectName = "";
             CustomerName = "";
             CreateProjectTime = "";
             ProjectPlace = "";
             UseGasType = "";
             UseGasEquipment = "";
             WorkAmount = "";
             RealWorkAmount = "";
             BillCode = "";
             SettleMount = "";
             PayCreateTime = "";
             PayItem = "";
             ConstructionDept = "";
             ApplyPay = "";
             RealPay = "";
             MinusMount = "";
             ApplyPayTotal = "";
             Remark = "";
        }
        public string EasCode { get; set; }
        public string ProjectName { get; set; }
        public string CustomerName { get; set; }  
        public string CreateProjectTime { get; set; }
        public string ProjectPlace { get; set; }
        public string UseGasType { get; set; }
        public string UseGasEquipment { get; set; }
        /// <summary>
        /// WorkAmount, RealWorkAmount and the payment amounts below are text, so a caller must
        /// parse them before any arithmetic; an empty string is the unset value, not zero.
        /// </summary>
        public string WorkAmount { get; set; }
        public string RealWorkAmount { get; set; }
        public string BillCode { get; set; }
        public string SettleMount { get; set; }
        public string PayCreateTime { get; set; }
        public string PayItem { get; set; }
        public string ConstructionDept { get; set; }
        public string ApplyPay { get; set; }
        public string RealPay { get; set; }
        public string MinusMount { get; set; }
        public string ApplyPayTotal { get; set; }
        public string Remark { get; set; }
    }


}
