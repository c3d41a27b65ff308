/*
 * Carries one case's recheck record as public string fields with no defaults, so any field not set
 * stays null.
 */
namespace CityServer.RenmeVex
{
    public class CaseRecheck
    {
        public string CaseNo;
        public string EventCode;
        public string ReportTime;
        public string ReporterName;
        public string ReporterDepart;
        public string FlowName;
        public string ActiveName;
        public string GeoArea;
        public string RecheckMan;
        public string RecheckTime;
        /// <summary>
        /// isRecheck and isGIS are strings, not booleans, so callers compare text.
        /// </summary>
        public string isRecheck;
        public string isGIS;
        public string DoingPage;
    }
}
