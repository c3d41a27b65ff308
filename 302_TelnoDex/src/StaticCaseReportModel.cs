/*
 * Counts per enterprise, station and area for a group-level case report.
 */
namespace TelnoDex
{
    /// <summary>
    /// 集团公司用
    /// </summary>
    public class StaticCaseReportModel
    {
        public string 企业名称 { get; set; }
        public string 站点 { get; set; }
        public string 片区 { get; set; }
        public int 任务总数 { get; set; }
        public int 第三方巡视单 { get; set; }
        public int 第三方管控单 { get; set; }
        public int 碰接置换 { get; set; }
        /// <summary>
        /// 以下两项动态表
        /// </summary>
        public string 阀门养护 { get; set; }
        /// <summary>
        /// 调压器养护, 工商户安检 and 计量表检定 are strings like 阀门养护, while the other counts are ints, so these
        /// columns can hold text and not a number.
        /// </summary>
        public string 调压器养护 { get; set; }
        public int 管网维修 { get; set; }
        public int 小型拆改移 { get; set; }
        public string 工商户安检 { get; set; }
        public string 计量表检定 { get; set; }
    }
}
