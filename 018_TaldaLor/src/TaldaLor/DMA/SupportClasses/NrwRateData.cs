/*
 * An area id and name with a single NRW rate.
 */
namespace CityServer.DMA.SupportClasses
{
    public class NrwRateData
    {
        public string id;
        public string areaName;
        public double rate;
    }
}
