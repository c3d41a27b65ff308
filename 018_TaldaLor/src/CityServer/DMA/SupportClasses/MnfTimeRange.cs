/*
 * Holds a start and end pair as raw strings that are not validated.
 */
namespace CityServer.DMA.SupportClasses
{
    public class MnfTimeRange
    {
        public string start;
        public string end;
    }
}
