/*
 * One curve point: a time with net flow and minimum amount.
 */
namespace CityServer.DMA2.Model
{
    /// <summary>
    /// 存量渗漏曲线实体
    /// </summary>
    public class StockLeakageModal
    {
        public string time;
        public double netflowAmount;
        public double minAmount;
    }
}
