/*
 * Row model for the water-loss statistics table. It has an integer ID plus ten string columns,
 * among them lost volume, unit price, total price, acceptance date and branch centre. DataMember
 * Order runs from 0 to 10 in declaration order.
 */
using System.Runtime.Serialization;

namespace CityServer.Maintenance.LORROVEX.Model.SsslStaticModel
{
    /// <summary>
    /// 损失水量统计表Model类
    /// </summary>
    public class SSSLStatisticModel
    {
        /// <summary>
        /// Empty constructor; ID starts at 0 and the strings start as null.
        /// </summary>
        public SSSLStatisticModel() { }
        [DataMember(Order = 0)]
        public int ID { get; set; }

        [DataMember(Order = 1)]
        public string 受理号 { get; set; }

        [DataMember(Order = 2)]
        public string 工程类型 { get; set; }

        [DataMember(Order = 3)]
        public string 工程名称 { get; set; }

        [DataMember(Order = 4)]
        public string 施工单位 { get; set; }

        [DataMember(Order = 5)]
        public string 损失水量 { get; set; }

        [DataMember(Order = 6)]
        public string 水损单价 { get; set; }


        /// <summary>
        /// The total is a separate column; volume times unit price is not computed here.
        /// </summary>
        [DataMember(Order = 7)]
        public string 水损总价 { get; set; }

        [DataMember(Order = 8)]
        public string 受理日期 { get; set; }

        [DataMember(Order = 9)]
        public string 工程地址 { get; set; }

        [DataMember(Order = 10)]
        public string 所属分中心 { get; set; }
    }
}
