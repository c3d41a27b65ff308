/*
 * Renderer settings that sort values of field into the ranges listed in infos, with a default
 * label and symbol for unmatched values and optional normalization settings.
 */
namespace CityServer.DataTypes
{
    public class ClassBreaksRenderer : Renderer
    {
        /// <summary>
        /// Names for the normalization kinds; normalizationType is a plain string and nothing in
        /// this class checks it against these values.
        /// </summary>
        public const string NORMALIZE_BY_FIELD = "civNormalizeByField";
        public const string NORMALIZE_BY_LOG = "civNormalizeByLog";
        public const string NORMALIZE_BY_PERCENT_OF_TOTAL = "civNormalizeByPercentOfTotal";

        /// <summary>
        /// Always reads as classBreaks; the empty setter discards any assigned or deserialized
        /// value.
        /// </summary>
        public string type { get { return "classBreaks"; } set { } }
        public string field { get; set; }
        public string defaultLabel { get; set; }
        public Symbol defaultSymbol { get; set; }
        public string normalizationField { get; set; }
        public double normalizationTotal { get; set; }
        public string normalizationType { get; set; }
        public ClassBreakInfo[] infos { get; set; }
    }
}
