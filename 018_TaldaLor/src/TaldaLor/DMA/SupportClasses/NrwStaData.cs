/*
 * One period's supply, sold water and NRW rate, labelled by staTime.
 */
namespace CityServer.DMA.SupportClasses
{
    public class NrwStaData
    {
        public string staTime;
        public double supply;
        public double saleWater;
        public double nrwRate;
    }
}
