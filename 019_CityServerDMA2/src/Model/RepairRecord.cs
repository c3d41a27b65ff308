/*
 * A repair report: address, reporter, coordinate, report time and company, all strings.
 */
namespace CityServer.DMA2.Model
{
    public class RepairRecord
    {
        public string address;
        public string reportMan;
        public string coordinate;
        public string reportTime;
        public string company;
    }
}
