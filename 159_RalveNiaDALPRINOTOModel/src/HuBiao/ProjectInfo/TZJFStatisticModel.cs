namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class TZJFStatisticModel
    {
         /// <summary>
         /// These are plain properties with no initial values. ID starts at 0 and the strings start
         /// null.
         /// </summary>
         public TZJFStatisticModel()
        {
           
        }
        /// <summary>
        /// 序号
        /// </summary>
        public int ID { get; set; }
 
        /// <summary>
        /// 受理号
        /// </summary>
        public string AcceptNo { get; set; }
 
        /// <summary>
        /// 工程类型
        /// </summary>
        public string ProjectType { get; set; }
 
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }
        
        /// <summary>
        /// 通知书编号
        /// </summary>
        public string FeeNo { get; set; }
        
        /// <summary>
        /// 工程费
        /// </summary>
        public string ProjectFee { get; set; }
        
        /// <summary>
        /// 设计费
        /// </summary>
        public string DesignFee { get; set; }
        
        /// <summary>
        /// 监理费
        /// </summary>
        public string ConstructionFee { get; set; }
        
        /// <summary>
        /// 补差资金
        /// </summary>
        public string FixFee { get; set; }
        
        /// <summary>
        /// 水损费
        /// </summary>
        public string WaterLoss { get; set; }
        
        /// <summary>
        /// 剩余工程款
        /// </summary>
        public string Sum { get; set; }
        
        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate { get; set; }
        
        /// <summary>
        /// 通知日期
        /// </summary>
        public string NoticeDate { get; set; }
        
        /// <summary>
        /// 付款日期
        /// </summary>
        public string PayDate { get; set; }
        
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        
        /// <summary>
        /// 通知人
        /// </summary>
        public string Noticer { get; set; }
        
        /// <summary>
        /// 工程地址
        /// </summary>
        public string ProjectAddr { get; set; }
    }
}
