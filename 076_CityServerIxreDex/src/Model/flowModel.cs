/*
 * Declares one flat record of project-flow milestone values, each kept as a string with no
 * initializer.
 */
namespace CityServer.IxreDex.Model
{
    //企业安全看管-明细微件-流程模型
    public class flowModel
    {
        public string 委托日期;
        public string 送审日期;
        public string 出图日期;
        public string 变更日期;
        /// <summary>
        /// Stored as a string like the date fields, so no yes/no form is enforced here.
        /// </summary>
        public string 是否有危大作业;
        public string 立项时间;
        public string 建设合同签订;
        public string 任务单下发时间;

        public string 图纸下发时间;
        public string 预算书时;
        public string 中标时间;
        public string 分包合同签订;

        public string 开工时间;
        public string 安全教育是否完成;
        public string 联系单提交;
        public string 联系单业主确认;
        public string 收款支付时间;
        public string 付款支付时间;

        public string 测绘报告上传;
        public string 通气;
        public string 竣工资料上传;
        public string 决算资料上传;
        public string 审计报告上传;
        public string 成本分析上传;
        public string 造价决算上传;
        public string 移交单上传;
    }
}
