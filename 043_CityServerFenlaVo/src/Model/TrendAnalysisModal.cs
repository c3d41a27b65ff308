/*
 * Data shapes for a trend reply: each point pairs a time label with stage counts and lengths, and
 * points are grouped into three year lists wrapped with an error text.
 */
using System.Collections.Generic;

namespace CityServer.FenlaVo.Model
{
    public class TrendAnalysisModal
    {
        public StageQuantityModal data = null;
        /// <summary>
        /// A plain string, so the label's format depends on whoever fills it.
        /// </summary>
        public string time;
    }



    /// <summary>
    /// 元组类型
    /// </summary>
    public class TrendAnalysisItem
    {
        /// <summary>
        /// 今年
        /// </summary>
        public List<TrendAnalysisModal> thisYear = null;

        /// <summary>
        /// 去年
        /// </summary>
        public List<TrendAnalysisModal> lastYear = null;

        /// <summary>
        /// 前年
        /// </summary>
        public List<TrendAnalysisModal> preYear = null;
    }


    public class TrendAnalysisResModal
    {
        /// <summary>
        /// 元组类型
        /// </summary>
        public TrendAnalysisItem data = null;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string errMsg = "";
    }
}
