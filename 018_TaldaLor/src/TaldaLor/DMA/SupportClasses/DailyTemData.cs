/*
 * One day's maximum temperature, average temperature and a difference value, labelled by a date
 * string.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DailyTemData
    {
        public string date;
        public double maxTem;
        public double avgTem;
        public double diffTem;
    }
}
