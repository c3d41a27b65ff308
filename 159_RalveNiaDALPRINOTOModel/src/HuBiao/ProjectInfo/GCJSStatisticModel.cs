using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class GCJSStatisticModel
    {
         /// <summary>
         /// The empty constructor assigns nothing.
         /// </summary>
         public GCJSStatisticModel()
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
        /// 建设单位未清缴金额
        /// </summary>
        [DataMember(Order = 5)]
         public string Builder { get; set; }

         /// <summary>
         /// 施工图预算合计(含专管费)
         /// </summary>
         [DataMember(Order = 5)]
        public string PlanSuredTotal { get; set; }

        /// <summary>
        /// 预算中应收建设费用
        /// </summary>
        [DataMember(Order = 5)]
        public string PAYDETAIL { get; set; }

        /// <summary>
        /// 决算工程总价
        /// </summary>
        [DataMember(Order = 5)]
        public string FinalFee { get; set; }
        
        /// <summary>
        /// 决算主材费
        /// </summary>
        public string RealMaterialFee { get; set; }
        
        /// <summary>
        /// 决算表具费
        /// </summary>
        public string RealWatermeterFee { get; set; }
        
        /// <summary>
        /// 决算水损费
        /// </summary>
        public string SumWaterLoss { get; set; }
        
        /// <summary>
        /// 决算专管费
        /// </summary>
        public string ManageFee { get; set; }
        
        /// <summary>
        /// 决算已缴费用
        /// </summary>
        public string SumPaiedFee { get; set; }
        
        /// <summary>
        /// 决算其他费用
        /// </summary>
        public string OtherFee { get; set; }
        
        /// <summary>
        /// 决算其他费用说明
        /// </summary>
        public string OtherFeeRemark { get; set; }
        
        /// <summary>
        /// 查决算补交费(-退费)
        /// </summary>
        public string JsFee { get; set; }
        
        /// <summary>
        /// 结余
        /// </summary>
        public string Balance { get; set; }

        /// <summary>
        /// 结算人
        /// </summary>
        [DataMember(Order = 11)]
        public string JsMan { get; set; }
        
        /// <summary>
        /// 结算日期
        /// </summary>
        [DataMember(Order = 12)]
         public string JsDate { get; set; }

        /// <summary>
        /// 工程地址
        /// </summary>
        [DataMember(Order = 13)]
         public string ProjectAddr { get; set; }
        
        /// <summary>
        /// 收费未清原因
        /// </summary>
        [DataMember(Order = 14)]
        public string JsdCode { get; set; }
    }
}
