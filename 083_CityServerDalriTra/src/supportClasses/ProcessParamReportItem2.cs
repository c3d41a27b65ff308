/*
 * Holds one time-stamped row of a second process parameter report as string properties that all
 * start as null.
 */
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Prefixes mark the groups: yhg_, ecc_, jmy_, and three single values ending in _yw. yhg_ss
    /// runs 1 to 4, while yhg_ll and ecc_ll each run 1 to 2.
    /// </summary>
    public class ProcessParamReportItem2
    {
        public string time { get; set; }
        public string yhg_ll1 { get; set; }
        public string yhg_ll2 { get; set; }
        public string yhg_ss1 { get; set; }
        public string yhg_ss2 { get; set; }
        public string yhg_ss3 { get; set; }
        public string yhg_ss4 { get; set; }
        public string yhg_yw { get; set; }
        public string yhg_ph { get; set; }
        public string yhg_t { get; set; }
        public string ecc_yw { get; set; }
        public string ecc_ll1 { get; set; }
        public string ecc_ll2 { get; set; }
        public string jmy_jm1 { get; set; }
        public string jmy_jm2 { get; set; }
        public string jmy_jm3 { get; set; }
        public string jmy_jm4 { get; set; }
        public string ysbf_yw { get; set; }
        public string xfbf_yw { get; set; }
        public string qpbf_yw { get; set; }
    }
}
