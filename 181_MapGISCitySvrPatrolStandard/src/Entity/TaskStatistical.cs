namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 获取巡线统计类
    /// </summary>
    public class TaskStatistical
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public TaskStatistical()
        {
            // Every field, counts and rates included, is text and starts empty, so a row with no
            // data shows blanks rather than zeros.
            id = "";
            stationName = "";
            userName = "";
            taskName = "";
            startTime = "";
            endTime = "";
            cycle = "";
            equipment = "";
            // arriveNum goes with totalNum, and feedbackNum with feedbackTotalNum. The rates are
            // derived from these pairs, for example 9 of 12 gives 75%.
            arriveNum = "";
            feedbackNum = "";
            totalNum = "";
            feedbackTotalNum = "";
            arriveRate = "";
            feedbackRate = "";
            // coverRate relates coverLineLength to totalLineLength, for example 3 of 4 km gives
            // 75%.
            coverLineLength = "";
            totalLineLength = "";
            coverRate = "";
            remark = "";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 站室名
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 人员名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 任务名
        /// </summary>
        public string taskName { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 巡线周期
        /// </summary>
        public string cycle { get; set; }

        /// <summary>
        /// 巡检设备
        /// </summary>
        public string equipment { get; set; }

        /// <summary>
        /// 到位数
        /// </summary>
        public string arriveNum { get; set; }

        /// <summary>
        /// 反馈数
        /// </summary>
        public string feedbackNum { get; set; }

        /// <summary>
        /// 点总数
        /// </summary>
        public string totalNum { get; set; }

        /// <summary>
        /// 反馈点总数
        /// </summary>
        public string feedbackTotalNum { get; set; }

        /// <summary>
        /// 到位率
        /// </summary>
        public string arriveRate { get; set; }

        /// <summary>
        /// 反馈率
        /// </summary>
        public string feedbackRate { get; set; }

        /// <summary>
        /// 里程
        /// </summary>
        public string coverLineLength { get; set; }

        /// <summary>
        /// 总里程
        /// </summary>
        public string totalLineLength { get; set; }

        /// <summary>
        /// 覆盖率
        /// </summary>
        public string coverRate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
