/*
 * Holds one time-stamped pump run report row: five numbered pump columns b1 to b5 plus csl and
 * bgl, all strings that start as null.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class PumpRunReportItem
    {
        public string time { get; set; }
        public string b1 { get; set; }
        public string b2 { get; set; }
        public string b3 { get; set; }
        public string b4 { get; set; }
        public string b5 { get; set; }
        public string csl { get; set; }
        public string bgl { get; set; }
    }
}
