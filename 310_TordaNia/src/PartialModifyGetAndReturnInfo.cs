/*
 * A plain record of one request, with a double 金额 and text for everything else.
 */
namespace TordaNia
{
    public class PartialModifyGetAndReturnInfo
    {
        public string 工单编号 { get; set; }
        public string 申请时间 { get; set; }
        public string 类型 { get; set; }
        public string 申请人 { get; set; }
        /// <summary>
        /// 金额 defaults to 0 when the value is never set.
        /// </summary>
        public double 金额 { get; set; }
        public string 局改工单编号 { get; set; }
        public string 供货方式 { get; set; }
    }
}
