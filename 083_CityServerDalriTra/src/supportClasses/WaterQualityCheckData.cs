/*
 * Hold one water-quality reading for a check point: its identity, location and check time, then
 * one field per measured quantity. Every reading, coordinates included, is a string, so any
 * numeric use needs parsing.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class WaterQualityCheckData
    {
        public WaterQualityCheckData()
        {
            // An int already defaults to 0, so this only makes the starting level explicit.
            level = 0;
        }
        public string pointID { get; set; }
        public int level { get; set; }
        public string checkPointName { get; set; }
        public string gisCode { get; set; }
        /// <summary>
        /// The coordinates are kept as strings, like the readings.
        /// </summary>
        public string x { get; set; }
        public string y { get; set; }
        public string type { get; set; }
        public string waterBody { get; set; }
        public string checkTime { get; set; }
        /// <summary>
        /// 温度
        /// </summary>
        public string t { get; set; }
        public string ph { get; set; }
        public string udo { get; set; }
        public string cod { get; set; }
        public string bod5 { get; set; }
        public string nh3 { get; set; }
        public string tp { get; set; }
        public string ylz { get; set; }
        public string fdcjq { get; set; }
        public string tds { get; set; }
        public string yls { get; set; }
        public string tds_yd { get; set; }
        public string xfw { get; set; }
        public string hno3 { get; set; }
        public string toc { get; set; }
        public string cond { get; set; }
        public string ss { get; set; }
        public string xd { get; set; }
    }
}
