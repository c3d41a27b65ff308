/*
 * A small summary record for one 工单编号. 设施口径 is stored as text here, unlike the int 设施口径 field in
 * AttachmentAccountDetail.
 */
namespace TordaNia
{
    public class AttachmentInfo
    {
        public int ID { get; set; }
        public string 工单编号 { get; set; }
        public string 设施故障地址 { get; set; }
        public string 设施类别 { get; set; }
        public string 维护内容 { get; set; }
        public string 设施口径 { get; set; }
        public string 派工时间 { get; set; }
        public string 情况说明 { get; set; }
    }
}
