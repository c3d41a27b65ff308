/*
 * Body of the case-step POST endpoints, such as read, accept, arrive, process and hand over: a
 * case id plus the step's reporter, time, text and media.
 */
namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class ReportItem
    {
        public string CaseID { get; set; }

        public string ReportType { get; set; }

        public string Picture { get; set; }

        public string Recording { get; set; }

        public string ReportManID { get; set; }

        public string ReportMan { get; set; }

        public string ReportTime { get; set; }

        public string Description { get; set; }
    }
}
