/*
 * Holds start and end as unparsed strings, with no check on their order.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DayTimeRange
    {
        public string start;
        public string end;
    }
}
