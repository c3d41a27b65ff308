/*
 * A current rate and an average rate, with a labelled series of rate points that starts as an
 * empty list.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class ChartTrendRateData
    {
        public double rate;
        public double avgRate;//年均漏损值
        public List<CommonStaData> rateList = new List<CommonStaData>();
    }
}
