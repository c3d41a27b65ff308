/*
 * Success flag, a total and WaterQualityInfo rows. Rows starts as an empty list, and total is set
 * separately.
 */
using System.Collections.Generic;

namespace CityServer.Common
{
    public class WaterQualityInfoResult
    {
        public bool success;
        public int total;
        public List<WaterQualityInfo> rows;
        public WaterQualityInfoResult() 
        {
            rows = new List<WaterQualityInfo>();
        }
    }
}
