namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 燃气管道统计概要数据
    /// </summary>
    public class PipeData
    {
        /// <summary>
        /// 月份
        /// </summary>
        public int month;

        /// <summary>
        /// 计划巡线长度
        /// </summary>
        public int planLen;

        /// <summary>
        /// 计划管线条数
        /// </summary>
        public int planCount;

        /// <summary>
        /// 实际巡线长度
        /// </summary>
        public int lens;

        /// <summary>
        /// 实际巡线条数
        /// </summary>
        public int count;

        /// <summary>
        /// 巡线完成率
        /// </summary>
        public double lenRate;

        /// <summary>
        /// 按时到达率
        /// </summary>
        public double countRate;

        /// <summary>
        /// 巡线准时到达率
        /// </summary>
        public double manageRate;
    }
}
