namespace TordaNia
{
    /// <summary>
    /// Partial relocation audit row. The submitted price, first-review value and audit value are
    /// all text, so callers must parse them before comparing or totalling. There is no constructor,
    /// so every property starts null.
    /// </summary>
    public class PartialModificationAccountInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 抢修单号
        /// </summary>
        public string 工单编号 { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称 { get; set; }
        /// <summary>
        /// 工程编号
        /// </summary>
        public string 工程编号 { get; set; }
        /// <summary>
        /// 报审造价
        /// </summary>
        public string 报审造价 { get; set; }
        /// <summary>
        /// 初审值
        /// </summary>
        public string 初审值 { get; set; }
        /// <summary>
        /// 审计值
        /// </summary>
        public string 审计值 { get; set; }
        /// <summary>
        /// 管材
        /// </summary>
        public string 材质 { get; set; }
        /// <summary>
        /// 管径
        /// </summary>
        public string 口径 { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public string 长度 { get; set; }
        /// <summary>
        /// 送审部门
        /// </summary>
        public string 申请部门 { get; set; }
        /// <summary>
        /// 编制日期
        /// </summary>
        public string 编制日期 { get; set; }
        /// <summary>
        /// 编制人
        /// </summary>
        public string 编制人 { get; set; }
        /// <summary>
        /// 建设部门
        /// </summary>
        public string 建设部门 { get; set; }
        /// <summary>
        /// 工程类别
        /// </summary>
        public string 工程类别 { get; set; }

        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位 { get; set; }
    }
}
