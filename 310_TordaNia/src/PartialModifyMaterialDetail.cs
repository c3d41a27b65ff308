/*
 * Combines header fields such as 施工单位 and 申请时间 with a single material line. The header is
 * therefore repeated on every material row.
 */
namespace TordaNia
{
    public class PartialModifyMaterialDetail
    {
        public string 施工单位 { get; set; }
        public string 申请时间 { get; set; }
        public string 工程地址 { get; set; }
        public string 甲方现场负责人 { get; set; }
        public string 工程编号 { get; set; }
        public string 类型 { get; set; }
        public string 申请人 { get; set; }
        public string 确认人 { get; set; }

        public string Name { get; set; }
        public string Texture { get; set; }
        public string Specifications { get; set; }
        public string Unit { get; set; }
        public double Price { get; set; }
        public double Num { get; set; }
        public string Manufactor { get; set; }
        /// <summary>
        /// TotalPrice is not computed from Price and Num. For example, Price 12.5 and Num 4 leave
        /// TotalPrice at 0 unless it is set to 50.
        /// </summary>
        public double TotalPrice { get; set; }
    }
}
