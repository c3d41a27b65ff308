/*
 * Describes one site report for a project's bid section: its state, the reporter's ID and name,
 * position, photos, remark, report time and finish flag, all held as strings.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 施工情况上报表
    /// </summary>
    public class ConstructionReport
    {
        /// <summary>
        /// Every field starts empty, so an unset ID or IsFinish reads as an empty string, not null.
        /// </summary>
        public ConstructionReport()
        {
            ID = "";
            ProjectID = "";
            BidSectionID = "";
            State = "";
            ReporterID = "";
            Reporter = "";
            Position = "";
            Photos = "";
            Remark = "";
            ReportTime = "";
            IsFinish = "";
        }

        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string State { get; set; }
        public string ReporterID { get; set; }
        public string Reporter { get; set; }
        public string Position { get; set; }
        public string Photos { get; set; }
        public string Remark { get; set; }
        public string ReportTime { get; set; }
        public string IsFinish { get; set; }
    }
}
