/*
 * Hold one row of a water-quality report, keyed by a time string, with the same eight quantities
 * given three times: as standard values, at the collection well and at the outlet pool.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class WaterQualityReportItem
    {
        public string time { get; set; }
        #region 标准值
        /// <summary>
        /// Each bz_ field matches a js_ and a cs_ field with the same suffix, so comparing a
        /// measurement with its standard means pairing fields by suffix across the three groups.
        /// </summary>
        public string bz_toc { get; set; }
        public string bz_cod { get; set; }
        public string bz_nh3 { get; set; }
        public string bz_tp { get; set; }
        public string bz_ss { get; set; }
        public string bz_ph { get; set; }
        public string bz_tds { get; set; }
        public string bz_flow { get; set; }
        #endregion

        #region 集水井
        public string js_toc { get; set; }
        public string js_cod { get; set; }
        public string js_nh3 { get; set; }
        public string js_tp { get; set; }
        public string js_ss { get; set; }
        public string js_ph { get; set; }
        public string js_tds { get; set; }
        public string js_flow { get; set; }
        #endregion

        #region 出水池
        public string cs_toc { get; set; }
        public string cs_cod { get; set; }
        public string cs_nh3 { get; set; }
        public string cs_tp { get; set; }
        public string cs_ss { get; set; }
        public string cs_ph { get; set; }
        public string cs_tds { get; set; }
        public string cs_flow { get; set; }
        #endregion

    }
}
