namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 累积漏量返回数据
    /// </summary>
    public class ALMLModal
    {
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 案件总数
        /// </summary>
        public int sum;
        /// <summary>
        /// 漏损总量
        /// </summary>
        public float lsSum;
        /// <summary>
        /// 小于4L/min/km
        /// </summary>
        public Four LessFour = new Four();
        /// <summary>
        /// 大于4L/min/km
        /// </summary>
        public Four ThanFour = new Four();
    }
    /// <summary>
    /// 特定输入参数返回
    /// </summary>
    public class Four
    {
        /// <summary>
        /// 地铁
        /// </summary>
        public int gtSum;
        /// <summary>
        /// Leak total for the metro cases counted in gtSum; each count field is followed by its
        /// matching float total.
        /// </summary>
        public float gtlsSum;
        /// <summary>
        /// 高架
        /// </summary>
        public int gjSum;
        /// <summary>
        /// Leak total for the elevated-road cases counted in gjSum.
        /// </summary>
        public float gjlsSum;
        /// <summary>
        /// 立交
        /// </summary>
        public int ljcSum;
        /// <summary>
        /// Leak total for the interchange cases counted in ljcSum.
        /// </summary>
        public float ljclsSum;
        /// <summary>
        /// 其他
        /// </summary>
        public int fsSum;
        /// <summary>
        /// Leak total for the remaining cases counted in fsSum.
        /// </summary>
        public float fslsSum;
        /// <summary>
        /// 总和
        /// </summary>
        public int sum;
        /// <summary>
        /// Grand total across the four groups; nothing in this class keeps it equal to their sum.
        /// </summary>
        public float lsSum;
    }
    /// <summary>
    /// 漏量月统计模型
    /// </summary>
    public class MLMonthModal
    {
        /// <summary>
        /// 统计类型 当为毛细管时为河内
        /// </summary>
        public string company;
        /// <summary>
        /// 月平均值
        /// </summary>
        public Five total = new Five();
        /// <summary>
        /// 大于平均值
        /// </summary>
        public Five ThanFive = new Five();
        /// <summary>
        /// 小于平均值
        /// </summary>
        public Five LessFive = new Five();
    }
    /// <summary>
    /// 特定输入参数返回
    /// </summary>
    public class Five
    {
        /// <summary>
        /// 案件数
        /// </summary>
        public int sum;
        /// <summary>
        /// 漏经数
        /// </summary>
        public float lsSum;
    }
    /// <summary>
    /// 累积案件年统计模型
    /// </summary>
    public class ALYearModal
    {
        /// <summary>
        /// 统计类型 当为毛细管时为河内
        /// </summary>
        public string company;
        /// <summary>
        /// 本年度统计
        /// </summary>
        public YearSum thisYearSum = new YearSum();
        /// <summary>
        /// 去年统计
        /// </summary>
        public YearSum lastYearSum = new YearSum();
        /// <summary>
        /// 同比增减
        /// </summary>
        public YearSum gapSum = new YearSum();
    }
    /// <summary>
    /// One year's figures; in ALYearModal, gapSum holds the year-on-year difference in the same
    /// shape.
    /// </summary>
    public class YearSum
    {
        /// <summary>
        /// 案件数
        /// </summary>
        public int sum;
        /// <summary>
        /// 漏经数
        /// </summary>
        public float lsSum;
        /// <summary>
        /// 9+L漏经总数
        /// </summary>
        public float nineLsSum;
    }
    /// <summary>
    /// 数据接口漏口返回模型
    /// </summary>
    public class LeakData
    {
        /// <summary>
        /// 漏口漏径总数
        /// </summary>
        public float lsSum;
        /// <summary>
        /// 漏口总数
        /// </summary>
        public int sum;
        /// <summary>
        /// 水漏
        /// </summary>
        public int sx;
        /// <summary>
        /// 气漏
        /// </summary>
        public int wd;
        /// <summary>
        /// 综合漏
        /// </summary>
        public int qz;
    }
}
