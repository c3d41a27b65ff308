namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class BillInfo
    {
        public BillInfo()
        {
            // ID is 0 until it is assigned. All the other fields start as "".
            this.ID = 0;                        //系统标识字段，自动生成
            this.AcceptNO = "";                 //受理编号
            this.BillNO = "";                   //票据编号
            this.BillDepartment = "";           //收款单位 
            this.BankAccount = "";              //银行账号
            // The bill amount is a string, so no arithmetic is done on it here.
            this.BillSumValue = "";             //票据金额
            this.RegisterMan = "";              //登记人
            // All three dates are strings, so their format is whatever the caller writes.
            this.RegisterTime = "";             //登记日期
            this.MakeBillTime = "";             //开票日期
            this.State = "";                    //状态
            this.PaymentTime = "";              //付款日期
            this.Remark = "";                   //备注
        }

        /// <summary>
        /// 系统标识字段，自动生成
        /// </summary>
        public int ID { get; set; }             

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNO { get; set; }

        /// <summary>
        /// 票据编号
        /// </summary>
        public string BillNO { get; set; }
        
        /// <summary>
        /// 收款单位
        /// </summary>
        public string BillDepartment { get; set; }

        /// <summary>
        /// 银行账号
        /// </summary>
        public string BankAccount { get; set; }
        
        /// <summary>
        /// 票据金额
        /// </summary>
        public string BillSumValue { get; set; }
        
        /// <summary>
        /// 登记人
        /// </summary>
        public string RegisterMan { get; set; }
        
        /// <summary>
        /// 登记日期
        /// </summary>
        public string RegisterTime { get; set; }
        
        /// <summary>
        /// 开票日期
        /// </summary>
        public string MakeBillTime { get; set; }
        
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        
        /// <summary>
        /// 付款日期
        /// </summary>
        public string PaymentTime { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
