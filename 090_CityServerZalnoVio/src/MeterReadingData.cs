/*
 * Plain record that pairs a region with shouldRead and actualRead values, all held as strings.
 */
namespace CityServer.ZalnoVio
{
    public class MeterReadingData
    {
        public string region;
        public string shouldRead;
        public string actualRead;
    }
}
