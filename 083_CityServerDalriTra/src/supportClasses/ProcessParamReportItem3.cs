/*
 * Holds one time-stamped row of a third process parameter report; all values are strings that
 * start as null.
 */
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Prefixes group the columns: jyj_ has two _ll and four _yw entries, wsyrb_ has six paired
    /// readings, and cc_ has five single readings.
    /// </summary>
    public class ProcessParamReportItem3
    {
        public string time { get; set; }
        public string jyj_ll1 { get; set; }
        public string jyj_ll2 { get; set; }
        public string jyj_yw1 { get; set; }
        public string jyj_yw2 { get; set; }
        public string jyj_yw3 { get; set; }
        public string jyj_yw4 { get; set; }
        public string wsyrb_wsll { get; set; }
        public string wsyrb_wswd { get; set; }
        public string wsyrb_xtsy { get; set; }
        public string wsyrb_xtsw { get; set; }
        public string wsyrb_shrsy { get; set; }
        public string wsyrb_shrsw { get; set; }
        public string cc_ll { get; set; }
        public string cc_ph { get; set; }
        public string cc_cod { get; set; }
        public string cc_nh { get; set; }
        public string cc_t { get; set; }
    }
}
