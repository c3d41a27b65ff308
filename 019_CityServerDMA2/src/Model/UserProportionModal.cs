/*
 * Small summary rows: named proportions with counts, build-status counts per level, per-area base
 * figures with this and last year's leakage efficiency, and evaluated index counts.
 */
namespace CityServer.DMA2.Model
{
    /// <summary>
    /// 用户比例
    /// </summary>
    public class UserProportionModal
    {
        public string name;
        /// <summary>
        /// Proportion is text, separate from the integer count; nothing here derives one from the
        /// other.
        /// </summary>
        public string proportion;
        public int count;
    }


    public class BuildStatusModal
    {
        public string status;
        public string level;
        public int count;
    }


    public class AreaBaseInfoModal
    {
        public double regionalArea;
        public double lineLen;
        public int userCount;
        public double leakageEfficiency;
        public double lastYearLeakageEfficiency;
        public string name;
        public string level;
    }
    /// <summary>
    /// 指标统计
    /// </summary>
    public class IndexStatisticsModal
    {
        public string name;
        public string evaluate;
        public int count;
    }
}
