namespace TordaNia
{
    /// <summary>
    /// Per-station timeliness row. Each 及时数 count is an int, and each matching 及时率 is text set by
    /// the caller. The rates are not computed here from the counts or from 有效工单数.
    /// </summary>
    public class PipeMangeModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int 序号;
        /// <summary>
        /// 站点
        /// </summary>
        public string 站点;
        /// <summary>
        /// 工单总数
        /// </summary>
        public int 工单总数;
        /// <summary>
        /// 有效工单数
        /// </summary>
        public int 有效工单数;
        /// <summary>
        /// 审核及时数
        /// </summary>
        public int 审核及时数;
        /// <summary>
        /// 审批及时数
        /// </summary>
        public int 审批及时数;
        /// <summary>
        /// 预算及时数
        /// </summary>
        public int 预算及时数;
        /// <summary>
        /// 派工及时数
        /// </summary>
        public int 派工及时数;
        /// <summary>
        /// 提交及时数
        /// </summary>
        public int 提交及时数;
        /// <summary>
        /// 签证上传及时数
        /// </summary>
        public int 签证上传及时数;
        /// <summary>
        /// 签证及时数
        /// </summary>
        public int 签证及时数;
        /// <summary>
        /// 验收及时数
        /// </summary>
        public int 验收及时数;
        /// <summary>
        /// 结算及时数
        /// </summary>
        public int 结算及时数;
        /// <summary>
        /// 审核及时率
        /// </summary>
        public string 审核及时率;
        /// <summary>
        /// 审批及时率
        /// </summary>
        public string 审批及时率;
        /// <summary>
        /// 预算及时率
        /// </summary>
        public string 预算及时率;
        /// <summary>
        /// 派工及时率
        /// </summary>
        public string 派工及时率;
        /// <summary>
        /// 提交及时率
        /// </summary>
        public string 提交及时率;
        /// <summary>
        /// 签证上传及时率
        /// </summary>
        public string 签证上传及时率;
        /// <summary>
        /// 签证及时率
        /// </summary>
        public string 签证及时率;
        /// <summary>
        /// 验收及时率
        /// </summary>
        public string 验收及时率;
        /// <summary>
        /// 结算及时率
        /// </summary>
        public string 结算及时率;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PipeMangeModel()
        {
            // The int fields would default to 0 anyway. The string rates are set to "" so an
            // uncomputed rate serialises as empty rather than null.
            this.序号 = 0;
            this.站点 = "";
            this.工单总数 = 0;
            this.有效工单数 = 0;
            this.审核及时数 = 0;
            this.审批及时数 = 0;
            this.预算及时数 = 0;
            this.派工及时数 = 0;
            this.提交及时数 = 0;
            this.签证上传及时数 = 0;
            this.签证及时数 = 0;
            this.验收及时数 = 0;
            this.结算及时数 = 0;
            // Each rate stays "" until the caller fills it. An empty rate therefore means "not
            // set", not zero.
            this.审核及时率 = "";
            this.审批及时率 = "";
            this.预算及时率 = "";
            this.派工及时率 = "";
            this.提交及时率 = "";
            this.签证上传及时率 = "";
            this.签证及时率 = "";
            this.验收及时率 = "";
            this.结算及时率 = "";
        }

    }
}
