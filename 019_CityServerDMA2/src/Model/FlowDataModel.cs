/*
 * Plain data carriers for flow curves and supply-versus-sale figures; WaterSupplyAndSaleModal2
 * pairs two key/value series with their own totals.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.Model
{
    /// <summary>
    /// 最新流量曲线
    /// </summary>
    public class FlowDataModal
    {
        public string day;
        public double minFlowAmount;
        public double flowAmount;
    }
    /// <summary>
    /// 供售水
    /// </summary>
    public class WaterSupplyAndSaleModal2
    {
        public List<KeyValue> supply;
        public List<KeyValue> sale;
        /// <summary>
        /// The totals are separate fields; nothing here keeps them equal to the sums of the lists.
        /// </summary>
        public double supplySum;
        public double saleSum;
    }
    public class KeyValue
    {
        public string key;
        public double value;
    }
}
