namespace PelraRel.Code.Model
{
    /// <summary>
    /// One report row holds counts for one month plus the running totals for the year.
    /// </summary>
    public class UserOptionReportModel
    {
        /// <summary>
        /// Month and date are plain text, and no format is enforced here.
        /// </summary>
        public string 月份;
        public string 日期;
        /// <summary>
        /// 满意条数
        /// </summary>
        public int 满意条数 = 0;
        /// <summary>
        /// 一般
        /// </summary>
        public int 一般条数 = 0;
        /// <summary>
        /// 不满意
        /// </summary>
        public int 不满意条数 = 0;
        /// <summary>
        /// 未通水
        /// </summary>
        public int 未通水条数 = 0;
        /// <summary>
        /// 存在吃拿卡要行为
        /// </summary>
        public int 存在吃拿卡要行为条数 = 0;
        /// <summary>
        /// 超时未评价
        /// </summary>
        public int 超时未评价条数 = 0;
        /// <summary>
        /// 未超时未评价
        /// </summary>
        public int 未超时未评价条数 = 0;
        /// <summary>
        /// 其他
        /// </summary>
        public int 其他条数 = 0;
        /// <summary>
        /// 已评价合计
        /// </summary>
        public int 已评价合计条数 = 0;
        /// <summary>
        /// 月份合计
        /// </summary>
        public int 月份合计条数 = 0;
        /// <summary>
        /// 年度累计满意件数
        /// </summary>
        public int 满意年度合计条数 = 0;
        /// <summary>
        /// 一般
        /// </summary>
        public int 一般年度合计条数 = 0;
        /// <summary>
        /// 不满意年度合计条数
        /// </summary>
        public int 不满意年度合计条数 = 0;
        /// <summary>
        /// 未通水年度合计条数
        /// </summary>
        public int 未通水年度合计条数 = 0;
        /// <summary>
        /// 存在吃拿卡要件数
        /// </summary>
        public int 存在吃拿卡要行为年度合计条数 = 0;
        /// <summary>
        /// 超时未评价件数
        /// </summary>
        public int 超时未评价年度合计条数 = 0;
        /// <summary>
        /// 未超时未评价件数
        /// </summary>
        public int 未超时未评价年度合计条数 = 0;
        /// <summary>
        /// 其他件数
        /// </summary>
        public int 其他年度合计条数 = 0;
        /// <summary>
        /// 已评价年度合计
        /// </summary>
        public int 已评价年度合计条数 = 0;
        /// <summary>
        /// 年度合计
        /// </summary>
        public int 年度合计条数 = 0;
    }
}
