namespace CitySvr_Biz_FenvoLor.Module
{
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;

    /// <summary>
    /// The mobile client's modules that FenvoLorRest calls and no file holds: a case's form values and
    /// attachments, its hand-over tree, the projects near a place, the events and logs reported and the
    /// projects sent. No file names the tables or forms they read, so
    /// they answer 501 (README.md, 099's row).
    /// </summary>
    public static class CommonModule
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultData<MapgisCity_WorkFlowForm.Code.Entity.GD.GDFormBean> GetFromValueByCaseno(string CaseNo, string source) => throw Pending();
        public static ResultData<string> FetchAttachmentList(string caseno) => throw Pending();
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(string projectID, MapgisCity_WorkFlow.Code.Entity.CaseInfo caseInfo) => throw Pending();
        public static ResultData<string> FetchNearByProject(string loaction, double radius, string uid) => throw Pending();
    }

    public static class EventAndLog
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static MapgisCity_BRITENIX_GL_Mobile.Result<string> ReportEventAndLog(CitySvr_Biz_FenvoLor.Entity.EventAndLogItem item) => throw Pending();
        public static MapgisCity_BRITENIX_GL_Mobile.Result<MapgisCity_BRITENIX_GL_Mobile.EventType> GetEventType(string uid) => throw Pending();
    }

    public static class HasSendProject
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultData<string> FetchHasSendProject(string uid, string startIndex, string endIndex) => throw Pending();
    }

}
