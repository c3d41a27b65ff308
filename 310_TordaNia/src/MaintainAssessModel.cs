namespace TordaNia
{
    /// <summary>
    /// Timeliness statistics per station. Counts are ints and rates are preformatted strings. Only
    /// some rates start as ""; the rest stay null until set.
    /// </summary>
    public class MaintainAssessModel
    {
        public MaintainAssessModel()
        {
            // 事件类型 and the 判定, 分派, 派单, 回复, 审核 and 捡漏 rate fields are not set here. Counts default
            // to 0 but those strings stay null.
            序号 = 0;
            站点 = "";
            工单总数 = 0;
            填单及时数 = 0;
            签证及时数 = 0;
            退单数 = 0;
            签证回退数 = 0;
            // The rates are text and are not derived here. For example, 18 timely out of 20 orders
            // would show as whatever text the writer produced, such as 90%.
            填单及时率 = "";
            签证及时率 = "";
            退单率 = "";
            签证回退率 = "";
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int 序号;

        /// <summary>
        /// 站点
        /// </summary>
        public string 站点;

        /// <summary>
        /// 事件类型
        /// </summary>
        public string 事件类型;

        /// <summary>
        /// 工单总数
        /// </summary>
        public int 工单总数;

        /// <summary>
        /// 有效工单数
        /// </summary>
        public int 有效工单数;

        /// <summary>
        /// 判定及时数
        /// </summary>
        public int 判定及时数;

        /// <summary>
        /// 填单及时数
        /// </summary>
        public int 填单及时数;

        /// <summary>
        /// 签证及时数
        /// </summary>
        public int 签证及时数;

        /// <summary>
        /// 退单数
        /// </summary>
        public int 退单数;

        /// <summary>
        /// 签证回退数
        /// </summary>
        public int 签证回退数;

        /// <summary>
        /// 分派及时数
        /// </summary>
        public int 分派及时数;

        /// <summary>
        /// 派单及时数
        /// </summary>
        public int 派单及时数;

        /// <summary>
        /// 回复及时数
        /// </summary>
        public int 回复及时数;

        /// <summary>
        /// 审核及时数
        /// </summary>
        public int 审核及时数;

        /// <summary>
        /// 无效捡漏数
        /// </summary>
        public int 无效捡漏数;

        /// <summary>
        /// 有效捡漏数
        /// </summary>
        public int 有效捡漏数;

        /// <summary>
        /// 干坑数
        /// </summary>
        public int 干坑数;

        /// <summary>
        /// 判定及时率
        /// </summary>
        public string 判定及时率;

        /// <summary>
        /// 填单及时率
        /// </summary>
        public string 填单及时率;

        /// <summary>
        /// 签证及时率
        /// </summary>
        public string 签证及时率;

        /// <summary>
        /// 退单率
        /// </summary>
        public string 退单率;

        /// <summary>
        /// 签证回退率
        /// </summary>
        public string 签证回退率;

        /// <summary>
        /// 无效捡漏率
        /// </summary>
        public string 无效捡漏率;

        /// <summary>
        /// 有效捡漏率
        /// </summary>
        public string 有效捡漏率;

        /// <summary>
        /// 干坑率
        /// </summary>
        public string 干坑率;

        /// <summary>
        /// 分派及时率
        /// </summary>
        public string 分派及时率;

        /// <summary>
        /// 派单及时率
        /// </summary>
        public string 派单及时率;

        /// <summary>
        /// 回复及时率
        /// </summary>
        public string 回复及时率;

        /// <summary>
        /// 审核及时率
        /// </summary>
        public string 审核及时率;
    }
}
