/*
 * Leakage figures: named monthly sums, and a month's current total beside last month's and last
 * year's totals.
 */
namespace CityServer.DMA2.Model
{
    public class LeakageModal
    {
        public double sum;
        public double quantitySum;
        public double leakageSum;

        public string month;
        public string name;
    }

    public class MonthlyAverageLeakageModal
    {
        public double lastyearSum;
        public double lastmonthSum;
        public double thisSum;
        public string month;
    }
}
