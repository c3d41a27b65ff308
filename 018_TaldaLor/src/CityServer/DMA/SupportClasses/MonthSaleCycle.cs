/*
 * Stores a cycle's start and end as plain strings, which are not parsed.
 */
namespace CityServer.DMA.SupportClasses
{
    public class MonthSaleCycle
    {
        public string start;
        public string end;
    }
}
