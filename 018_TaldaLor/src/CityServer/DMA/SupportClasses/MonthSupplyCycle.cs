/*
 * The same start and end string pair as MonthSaleCycle, kept as a separate type.
 */
namespace CityServer.DMA.SupportClasses
{
    public class MonthSupplyCycle
    {
        public string start;
        public string end;
    }
}
