namespace PelraRel
{
    /// <summary>
    /// 缴费管理
    /// </summary>
    public class PaymentManage
    {

        /// <summary>
        /// Identifier kept as a string.
        /// </summary>
        public string ID;
        public string caseNO;// 案卷号
        public string paymentType; // 缴费类型
        public string getMoneyUnit; //收款单位
        public string getMoneyMan; //收款人
        public string getMoneyManTel; //收款人电话
        /// <summary>
        /// Payment amount kept as a string; parse it before any sum.
        /// </summary>
        public string payMoneyNum; // 缴费金额
        public string payMoneyRemark;// 缴费备注
        /// <summary>
        /// Payment detail attachment or data, held as text.
        /// </summary>
        public string payMoneyExcel; // 缴费明细
    }
}
