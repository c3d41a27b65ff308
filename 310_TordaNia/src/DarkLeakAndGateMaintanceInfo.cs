namespace TordaNia
{
    /// <summary>
    /// 带病作业信息
    /// </summary>
    public class DarkLeakAndGateMaintanceInfo
    {
        /// <summary>
        /// Counts repairs per GIS feature. Strings start empty and the count starts at 0, so a
        /// fresh instance means no repairs.
        /// </summary>
        public DarkLeakAndGateMaintanceInfo()
        {
            GIS编号 = "";
            GIS图层 = "";
            维修次数 = 0;
        }

        /// <summary>
        /// GIS编号
        /// </summary>
        public string GIS编号 { get; set; }

        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层 { get; set; }

        /// <summary>
        /// 维修次数
        /// </summary>
        public int 维修次数 { get; set; }
    }
}
