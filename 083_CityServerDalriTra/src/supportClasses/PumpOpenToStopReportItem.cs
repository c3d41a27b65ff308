/*
 * Holds one row of a pump start-to-stop report as eight string properties, all null until set;
 * unlike the other report rows, it has no time field.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class PumpOpenToStopReportItem
    {
        public string bh { get; set; }
        public string kbsj { get; set; }
        public string kbyw { get; set; }
        public string tbsj { get; set; }
        public string tbyw { get; set; }
        public string bcts { get; set; }
        public string bcpsl { get; set; }
        public string bcgl { get; set; }
    }
}
