/*
 * Holds four breakdowns of meter records, each a list of name–value pairs whose value is a record
 * count. RevenueOper.GetMeterChartAnalysisData fills one instance and returns it inside a result
 * list.
 */
using System.Collections.Generic;

namespace CityServer.MelveVel
{
    /// <summary>
    /// 计费表统计结果
    /// </summary>
    public class MeterChartResult
    {
        /// <summary>
        /// 按用户分类统计的数量
        /// </summary>
        public List<CommonItem> userInfoByUseType;

        /// <summary>
        /// 按用户性质统计的数量
        /// </summary>
        public List<CommonItem> meterInfoByUserproperties;

        /// <summary>
        /// 按交款方式统计的数量
        /// </summary>
        public List<CommonItem> meterInfoByPaymentMethod;

        /// <summary>
        /// 按用户状态统计的数量
        /// </summary>
        public List<CommonItem> meterInfoByUserState;

        /// <summary>
        /// The lists start empty but not null, so RevenueOper can append to them straight after
        /// construction.
        /// </summary>
        public MeterChartResult()
        {
            userInfoByUseType = new List<CommonItem>();
            meterInfoByUserproperties = new List<CommonItem>();
            meterInfoByPaymentMethod = new List<CommonItem>();
            meterInfoByUserState = new List<CommonItem>();
        }
    }
}
