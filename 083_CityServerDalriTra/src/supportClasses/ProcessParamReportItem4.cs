/*
 * Holds one time-stamped row of a fourth process parameter report as string properties that start
 * as null.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class ProcessParamReportItem4
    {
        public string time { get; set; }
        /// <summary>
        /// The swc_ fields come in _do/_orp pairs for a to d, and the nsts_ fields come in
        /// _wnll/_jyll pairs for a to c.
        /// </summary>
        public string swc_ado { get; set; }
        public string swc_aorp { get; set; }
        public string swc_bdo { get; set; }
        public string swc_borp { get; set; }
        public string swc_cdo { get; set; }
        public string swc_corp { get; set; }
        public string swc_ddo { get; set; }
        public string swc_dorp { get; set; }
        public string nsts_awnll { get; set; }
        public string nsts_ajyll { get; set; }
        public string nsts_bwnll { get; set; }
        public string nsts_bjyll { get; set; }
        public string nsts_cwnll { get; set; }
        public string nsts_cjyll { get; set; }
    }
}
