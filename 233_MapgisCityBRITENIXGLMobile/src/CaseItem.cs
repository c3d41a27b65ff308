/*
 * Flat record for one repair case as the mobile client receives it, sent back in arrays by the
 * GetWXCaseList endpoint of the service contract. Every member is a string, including ids, times,
 * state and level, so nothing here parses, validates or converts values. Clients must read and
 * format times and codes themselves. There is no constructor that sets defaults, so any member the
 * server does not fill stays null.
 */
namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class CaseItem
    {
        public string ID0{ get; set; }

        public string CaseNO { get; set; }

        public string UserID { get; set; }

        public string UserName { get; set; }

        public string ActiveID { get; set; }

        public string ActiveName { get; set; }

        public string Opinion { get; set; }

        public string Direction { get; set; }

        public string EventSource{ get; set; }

        public string EventID{ get; set; }

        public string CaseCode { get; set; }

        public string CaseID { get; set; }

        public string CID { get; set; }

        public string State { get; set; }

        public string ReadGDTime { get; set; }

        public string MessageCode { get; set; }

        public string Receivetime { get; set; }

        public string Level { get; set; }

        public string ReportMan { get; set; }

        public string ContactTel { get; set; }

        public string MobilePhone { get; set; }

        public string Email { get; set; }

        public string ReportDepartment { get; set; }

        public string ReportType { get; set; }

        public string ReportContent { get; set; }

        public string ReportSource { get; set; }

        public string ReportForm { get; set; }

        public string ReportST { get; set; }

        public string MeterState { get; set; }

        public string OccurTime { get; set; }

        public string AppointmentTime { get; set; }

        public string AcceptDepartment { get; set; }

        public string Address { get; set; }

        public string Remark { get; set; }

        public string LoginMan { get; set; }

        public string LoginST2 { get; set; }

        public string Position { get; set; }

        public string Picture { get; set; }

        public string Recording { get; set; }

        public string CaseState { get; set; }

        public string FlowName { get; set; }
    }
}
