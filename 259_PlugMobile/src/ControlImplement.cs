/*
 * Declares the string-returning delegate signature for reporting an event.
 */
using Peldavia_MapGISCitySvr_Mobile;


namespace Plug.Mobile
{
    public delegate string ReportEventHandle(int userID,int FlowID, string caseName, EventDetail eventDetail, string eventSituation, string time, string eventSource);
}
