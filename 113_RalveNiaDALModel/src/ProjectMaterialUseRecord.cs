/*
 * Records one material intake for a project: int keys for the record, the project and the
 * material, then apply and receive figures, price, files, and the material's description and
 * supplier fields.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    /// <summary>
    /// 项目工程材料使用记录，记录每次进料申请及到货
    /// </summary>
    [DataContract]
    public class ProjectMaterialUseRecord
    {
        /// <summary>
        /// The three int keys read 0 when unset, which a caller cannot tell apart from a real key
        /// of 0.
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }
        [DataMember(Order = 2)]
        public int ProjectID { get; set; }
        [DataMember(Order = 3)]
        public int MaterialID { get; set; }//对应dictionarytable表中的id字段，主要用于根据dictionarytable的id查询string type材料类别、string subType材料子类名这两个字段
        [DataMember(Order = 4)]
        public string ApplyDate { get; set; }
        /// <summary>
        /// Lengths, dates and prices are all strings, so any sum or comparison, such as checking
        /// SumPrice against Price times ReceiveLength, needs parsing by the caller first.
        /// </summary>
        [DataMember(Order = 5)]
        public string ApplyLength { get; set; }
        [DataMember(Order = 6)]//实际到货日期
        public string ReceiveDate { get; set; }
        [DataMember(Order = 7)]
        public string ReceiveLength { get; set; }
        /// <summary>
        /// Nothing here derives SumPrice from Price or the lengths; it holds whatever text was set.
        /// </summary>
        [DataMember(Order = 8)]
        public string SumPrice { get; set; }
        [DataMember(Order = 9)]
        public string Remark { get; set; }

        [DataMember(Order = 10)]//多个文件用逗号分开，存储时不包括后缀
        public string MaterialFile { get; set; }

        [DataMember(Order = 11)]//材料类别
        public string MaterialType { get; set; }
        [DataMember(Order = 12)]//材料子类名
        public string MaterialSubType { get; set; }
        [DataMember(Order = 13)]//规格
        public string Spec { get; set; }
        [DataMember(Order = 14)]//长度
        public string Length { get; set; }
        [DataMember(Order = 15)]//单价
        public string Price { get; set; }
        [DataMember(Order = 16)]//供应商
        public string Supplier { get; set; }

        [DataMember(Order = 17)]//交货日期
        public string DeliveryDate { get; set; }
    }
}
