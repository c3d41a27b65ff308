using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia_MapGISCitySvr_Mobile
{
    /// <summary>
    /// The mobile service's plug-in type, which 259's MobileFactory implements (loaded by Assembly.xml, group
    /// Mobile). No part holds the mobile service's operations; it names what MobileREST hands on to the plug-in.
    /// </summary>
    public interface IMobileFactory : IServiceFactory, ICloneable
    {
        /// <summary>An event reported into EVENTINFO (a case of the flow first when FlowID > 0): the new event's ID, or the error.</summary>
        string ReportEvent(int userID, int FlowID, string caseName, EventDetail eventDetail, string eventSituation, string time, string eventSource);
    }
}
