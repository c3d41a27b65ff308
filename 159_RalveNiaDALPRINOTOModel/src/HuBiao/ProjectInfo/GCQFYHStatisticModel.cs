using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class GCQFYHStatisticModel
    {
         /// <summary>
         /// The empty constructor assigns nothing.
         /// </summary>
         public GCQFYHStatisticModel()
        {
           
        }
        /// <summary>
        /// 序号
        /// </summary>
         [DataMember(Order = 0)]
         public int ID { get; set; }

        /// <summary>
        /// 受理号
        /// </summary>
        [DataMember(Order = 1)]
         public string 受理号 { get; set; }

         /// <summary>
         /// 工程类型
         /// </summary>
         [DataMember(Order = 2)]
         public string 工程类型 { get; set; }
 
        /// <summary>
        /// 工程名称
        /// </summary>
        [DataMember(Order = 3)]
         public string 工程名称 { get; set; }
        
        /// <summary>
        /// 客户名称
        /// </summary>
        [DataMember(Order = 4)]
         public string 客户名称 { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        [DataMember(Order = 5)]
        public string 联系人 { get; set; }

        /// <summary>
        /// 预算总金额
        /// </summary>
        [DataMember(Order = 6)]
        public string 预算总金额 { get; set; }
        
        /// <summary>
        /// 收费总金额
        /// </summary>
        [DataMember(Order = 7)]
         public string 收费总金额 { get; set; }
         
         /// <summary>
         /// 欠费总金额
         /// </summary>
         [DataMember(Order = 8)]
         public string 欠费总金额 { get; set; }
         
         /// <summary>
         /// 状态
         /// </summary>
         [DataMember(Order = 9)]
         public string 状态 { get; set; }
         
         /// <summary>
         /// 挂起备注
         /// </summary>
         [DataMember(Order = 10)]
         public string 挂起备注 { get; set; }
         
         /// <summary>
         /// 受理日期
         /// </summary>
         [DataMember(Order = 11)]
         public string 受理日期 { get; set; }
  
        /// <summary>
        /// 工程地址
        /// </summary>
        [DataMember(Order = 12)]
         public string 工程地址 { get; set; }
        
        /// <summary>
        /// 是否派工
        /// </summary>
        [DataMember(Order = 13)]
        public string 是否派工 { get; set; }
    }
}
