using CityServer.Lawer;
using System;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 养护统计信息
    /// </summary>
    public class MaintenanceTaskStatistic
    {
        /// <summary>
        /// 区域
        /// </summary>
        public string area { get; set; }
        /// <summary>
        /// 营业站
        /// </summary>
        public string station { get; set; }
        /// <summary>
        ///  作业人员
        /// </summary>
        public string taker { get; set; }
        /// <summary>
        /// 口径
        /// </summary>
        public string caliber { get; set; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public string planCount { get; set; }
        /// <summary>
        /// 完成数量
        /// </summary>
        public string finishCount { get; set; }
        /// <summary>
        ///  完成率
        /// </summary>
        public string finishRate { get; set; }

        /// <summary>
        /// 求比率
        /// </summary>
        public MaintenanceTaskStatistic rate()
        {
            // Returns "0" when finishCount is empty or "0" without dividing, so a zero plan with
            // no finished work never reaches the division. Otherwise the ratio is rounded to two
            // places, e.g. 7 finished of 9 planned gives "0.78". A nonzero finishCount with a zero
            // plan still reaches the division.
            this.finishRate = (this.finishCount == "" || this.finishCount == "0") ? "0" : Math.Round(DBTool.ToDouble(this.finishCount) / DBTool.ToDouble(this.planCount), 2).ToString();

            // Returns the same instance so the call can be chained after building the record.
            return this;
        }
    }
}
