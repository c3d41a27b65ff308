using System.Collections.Generic;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 燃气平均月漏损量情况
    /// </summary>
    public class MonthlyAverageLeakageModal
    {
        /// <summary>
        /// 去年表上周期共漏损量
        /// </summary>
        public string lastyearSum;
        /// <summary>
        /// 上个月共漏损量
        /// </summary>
        public string lastmonthSum;
        /// <summary>
        /// 本月共计漏损量
        /// </summary>
        public string thisSum;
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
    }
    /// <summary>
    /// Generic list wrapper; totalNum is set independently and may differ from list.Count.
    /// </summary>
    public class ResultWs<T>
    {
        public string errMsg;
        public int totalNum;
        public List<T> list;
    }
}
