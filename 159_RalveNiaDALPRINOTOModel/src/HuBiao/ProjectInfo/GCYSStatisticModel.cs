using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// The empty constructor assigns nothing. ID starts at 0 and the strings start null.
    /// </summary>
    public class GCYSStatisticModel
    {
         public GCYSStatisticModel()
        {
           
        }
        /// <summary>
        /// 序号
        /// </summary>
         [DataMember(Order = 1)]
         public int ID { get; set; }

        /// <summary>
        /// 受理号
        /// </summary>
        [DataMember(Order = 2)]
         public string AcceptNo { get; set; }

         /// <summary>
         /// 工程类型
         /// </summary>
         [DataMember(Order = 3)]
         public string ProjectType { get; set; }
        
        /// <summary>
        /// 工程名称
        /// </summary>
        [DataMember(Order = 4)]
         public string ProjectName { get; set; }

        /// <summary>
        /// 预算工程总价
        /// </summary>
        [DataMember(Order = 5)]
         public string YsPrjFee { get; set; }
        
        /// <summary>
        /// 扣费(扣水损,政策性减免*,区外服务费*,挖掘费*,其他*)
        /// </summary>
        [DataMember(Order = 6)]
        public string PrjFeeMinus { get; set; }
        
        /// <summary>
        /// 已收金额(不含水损)
        /// </summary>
        [DataMember(Order = 7)]
         public string GotPrjFee { get; set; }
        
        /// <summary>
        /// 水损总计
        /// </summary>
        [DataMember(Order = 8)]
         public string WaterLossSum { get; set; }
        
        /// <summary>
        /// 施工单位
        /// </summary>
        [DataMember(Order = 8)]
        public string ConsCompany { get; set; }
        
        /// <summary>
        /// 施工期限
        /// </summary>
        [DataMember(Order = 9)]
         public string ConsPeriod { get; set; }
       
        /// <summary>
        /// 应施工完成日期
        /// </summary>
        [DataMember(Order = 10)]
        public string PrjFeeForCons { get; set; }
        
        /// <summary>
        /// 预算人
        /// </summary>
        [DataMember(Order = 11)]
         public string YsMan { get; set; }
        
        /// <summary>
        /// 预算日期
        /// </summary>
        [DataMember(Order = 12)]
         public string YsDate { get; set; }
        
        /// <summary>
        /// 工程地址
        /// </summary>
        [DataMember(Order = 13)]
         public string ProjectAddr { get; set; }
       
        /// <summary>
        /// 合同签订日期
        /// </summary>
        [DataMember(Order = 14)]
         public string ContractDate { get; set; }
        
        /// <summary>
        /// 扣除红线
        /// </summary>
        [DataMember(Order = 15)]
         public string OffRedLineBudget { get; set; }
        
        /// <summary>
        /// 设计图纸费用
        /// </summary>
        [DataMember(Order = 16)]
         public string DesignFee { get; set; }
        
        /// <summary>
        /// 监督费用
        /// </summary>
        [DataMember(Order = 17)]
         public string SupervisionFee { get; set; }
    }
}
