/*
 * A budget and audit record for one 工单编号. Every field except the int ID is a string, so cost
 * values such as 报审造价, 初审值 and 终审值 accept any text. Comparing or summing them needs parsing first.
 */
namespace TordaNia
{
    public class AttachmentBudgetInfo
    {
        public int ID { get; set; }
        public string 工单编号 { get; set; }
        public string 审计编号 { get; set; }
        public string 工程名称 { get; set; }
        public string 建设单位 { get; set; }
        public string 施工单位 { get; set; }
        public string 节点名称 { get; set; }
        public string 报审造价 { get; set; }
        public string 编制人 { get; set; }
        public string 编制日期 { get; set; }
        public string 编制单位 { get; set; }
        public string 工程数量 { get; set; }
        public string 初审值 { get; set; }
        public string 终审值 { get; set; }
    }
}
