/*
 * Row model for the settlement statistics table. It has an integer ID followed by 21 string
 * columns named in Chinese. The columns cover project details, contract and settlement amounts,
 * profit or loss, and who settled it and when. Each property carries a DataMember Order from 0 to
 * 21, numbered in declaration order.
 */
using System.Runtime.Serialization;

namespace CityServer.Maintenance.LORROVEX.Model.JsstatisticModel
{
    /// <summary>
    /// 结算管理统计表Model类
    /// </summary>
    public class JSStatisticModel
    {
        /// <summary>
        /// Empty constructor, so ID starts at 0 and every string column starts as null.
        /// </summary>
        public JSStatisticModel() { }
        [DataMember(Order = 0)]
        public int ID { get; set; }

        [DataMember(Order = 1)]
        public string 受理号 { get; set; }

        [DataMember(Order = 2)]
        public string 工程类型 { get; set; }

        [DataMember(Order = 3)]
        public string 工程名称 { get; set; }

        [DataMember(Order = 4)]
        public string 工程地址 { get; set; }

        [DataMember(Order = 5)]
        public string 施工单位 { get; set; }

        /// <summary>
        /// Money columns are kept as strings, so this class does no numeric parsing or arithmetic.
        /// </summary>
        [DataMember(Order = 6)]
        public string 签订合同工程款 { get; set; }

        [DataMember(Order = 7)]
        public string 拟标协议价 { get; set; }

        [DataMember(Order = 8)]
        public string 用户结算金额 { get; set; }

        [DataMember(Order = 9)]
        public string 实收用户工程总价 { get; set; }

        [DataMember(Order = 10)]
        public string 最终工程造价 { get; set; }

        [DataMember(Order = 11)]
        public string 实际工程材料款 { get; set; }

        [DataMember(Order = 12)]
        public string 实际工程水表款 { get; set; }

        [DataMember(Order = 13)]
        public string 水损总价 { get; set; }

        [DataMember(Order = 14)]
        public string 管理费 { get; set; }

        [DataMember(Order = 15)]
        public string 已付总金额 { get; set; }

        [DataMember(Order = 16)]
        public string 其它扣款 { get; set; }

        [DataMember(Order = 17)]
        public string 结算单编号 { get; set; }

        [DataMember(Order = 18)]
        public string 结算金额 { get; set; }

        /// <summary>
        /// Profit or loss is stored as given; it is not computed here from the other amounts.
        /// </summary>
        [DataMember(Order = 19)]
        public string 盈亏 { get; set; }

        [DataMember(Order = 20)]
        public string 结算人 { get; set; }

        [DataMember(Order = 21)]
        public string 结算日期 { get; set; }

    }
}
