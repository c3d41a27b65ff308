/*
 * Holds two breakdowns of sold water volume, by user classification and by user nature.
 * RevenueOper.GetSaleChartAnalysisData fills one instance.
 */
using System.Collections.Generic;

namespace CityServer.MelveVel
{
    /// <summary>
    /// 统计用水量结果
    /// </summary>
    public class SaleChartResult
    {
        /// <summary>
        /// 按用户分类统计的售水量
        /// </summary>
        public List<CommonItem> saleInfoByUseType;

        /// <summary>
        /// 按用户性质统计的售水量
        /// </summary>
        public List<CommonItem> saleInfoByUserproperties;

        /// <summary>
        /// Both lists start empty, so callers can append without null checks.
        /// </summary>
        public SaleChartResult()
        {
            saleInfoByUseType = new List<CommonItem>();
            saleInfoByUserproperties = new List<CommonItem>();
        }
    }
}
