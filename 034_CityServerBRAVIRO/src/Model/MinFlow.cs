namespace CityServer.BRAVIRO.Model
{
    /// <summary>
    /// One district's minimum-flow value compared against criticalValue. time holds the date as
    /// text.
    /// </summary>
    public class MinFlow
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int id;
        /// <summary>
        /// 数值
        /// </summary>
        public float value;
        /// <summary>
        /// 日期
        /// </summary>
        public string time;
        /// <summary>
        /// 分区名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// 临界值
        /// </summary>
        public float criticalValue;
        /// <summary>
        /// 分区编号
        /// </summary>
        public int areaId;
    }
}
