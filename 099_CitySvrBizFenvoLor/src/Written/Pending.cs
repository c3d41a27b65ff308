namespace CitySvr_Biz_FenvoLor.Module
{
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;

    /// <summary>
    /// The mobile client's modules that FenvoLorRest calls and no file holds: a case's
    /// attachments, the projects near a place, the kinds of events and logs and the
    /// projects sent. No file names the tables or forms they read, so
    /// they answer 501 (README.md, 099's row); a case's form values and hand-over tree (CommonModule.cs) and the events and logs
    /// reported (EventAndLog.cs) are written.
    /// </summary>
    public static partial class CommonModule
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultData<string> FetchAttachmentList(string caseno) => throw Pending();
        public static ResultData<string> FetchNearByProject(string loaction, double radius, string uid) => throw Pending();
    }

    public static partial class EventAndLog
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static MapgisCity_BRITENIX_GL_Mobile.Result<MapgisCity_BRITENIX_GL_Mobile.EventType> GetEventType(string uid) => throw Pending();
    }

    public static class HasSendProject
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultData<string> FetchHasSendProject(string uid, string startIndex, string endIndex) => throw Pending();
    }

}
