using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class GCSSSLStatisticModel
    {
         /// <summary>
         /// The empty constructor assigns nothing.
         /// </summary>
         public GCSSSLStatisticModel()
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
        /// 施工单位
        /// </summary>
        [DataMember(Order = 4)]
         public string 施工单位 { get; set; }

        /// <summary>
        /// 损失水量
        /// </summary>
        [DataMember(Order = 5)]
        public string 损失水量 { get; set; }

        /// <summary>
        /// 水损单价
        /// </summary>
        [DataMember(Order = 6)]
        public string 水损单价 { get; set; }
        
        /// <summary>
        /// 水损总价
        /// </summary>
        [DataMember(Order = 7)]
         public string 水损总价 { get; set; }
         
         /// <summary>
         /// 受理日期
         /// </summary>
         [DataMember(Order = 8)]
         public string 受理日期 { get; set; }
  
        /// <summary>
        /// 工程地址
        /// </summary>
        [DataMember(Order = 9)]
         public string 工程地址 { get; set; }
    }
}
