/*
 * Holds one time-stamped row of a process parameter report as string properties with no
 * constructor, so every value, including time, starts as null.
 */
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Properties share a prefix per group (jc_, cgs_, xgs_, mcc_), and trailing digits separate
    /// units. Unlike the run report rows, missing readings stay null rather than "0.00".
    /// </summary>
    public class ProcessParamReportItem1
    {
        public string time { get; set; }
        public string jc_ll { get; set; }
        public string jc_ljll { get; set; }
        public string jc_t { get; set; }
        public string jc_ph { get; set; }
        public string jc_ss { get; set; }
        public string jc_cod { get; set; }
        public string jc_nh { get; set; }
        public string jc_tds { get; set; }
        public string cgs_yw1 { get; set; }
        public string cgs_yw2 { get; set; }
        public string cgs_ywc1 { get; set; }
        public string cgs_ywc2 { get; set; }
        public string cgs_ywc3 { get; set; }
        public string xgs_yw { get; set; }
        public string xgs_ywc1 { get; set; }
        public string xgs_ywc2 { get; set; }
        public string xgs_ywc3 { get; set; }
        public string mcc_dl1 { get; set; }
        public string mcc_dl2 { get; set; }
    }
}
