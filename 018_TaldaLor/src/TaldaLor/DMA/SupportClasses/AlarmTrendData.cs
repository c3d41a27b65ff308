/*
 * Holds an alarm count, an average count and a series of points, where each CommonStaData pairs an
 * x-axis label with a numeric y value.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class AlarmTrendData
    {
        public int num;
        public int avgNum;
        public List<CommonStaData> numList = new List<CommonStaData>();
    }

    public class CommonStaData
    {
        public string xAxis;
        public double yAxis;
    }
}
