namespace ZalraVia.EbpFx.TaskScheduler
{
    /// <summary>
    /// 定时器的触发模式
    /// </summary>
    public enum TimerMode : int
    {
        /// <summary>
        /// 未设定
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 按时间间隔循环执行
        /// </summary>
        TIMESPAN = 1,

        /// <summary>
        /// 在指定时间执行一次
        /// </summary>
        DATETIME = 2,

        /// <summary>
        /// 每天执行
        /// </summary>
        PERDAY = 4,

        /// <summary>
        /// 每月执行
        /// </summary>
        PERMONTH = 8,

        /// <summary>
        /// 每年执行
        /// </summary>
        PERYEAR = 16,

        /// <summary>
        /// 每周执行
        /// </summary>
        PERWEEK = 32,
    }
}
