/*
 * Three doubles, all zero until set; nothing here computes summary from city and country.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class TotalSuppluSummaryInformationItem
    {
        public double city;
        public double country;
        public double summary;
    }
}
