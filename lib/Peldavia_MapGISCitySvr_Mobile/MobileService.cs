using System.IO;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia_MapGISCitySvr_Mobile
{
    /// <summary>
    /// The mobile service's folders and plug-in list, which no part holds: 259's plug-in keeps the pictures it is sent under
    /// its configuration folder (GetConfigDic() + "/gis/UploadFiles/"), those of the meter readings under its
    /// service folder (GetServiceDic()). Given as the other older services' bases (243's DMAService) give
    /// theirs, for the one assembly.
    /// </summary>
    public class MobileService
    {
        private static string DllName
        {
            get { return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "")); }
        }

        public string GetServiceDic()
        {
            return EnvironmentTool.ServicesPath + DllName;
        }

        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + DllName + @"\";
        }

        public string GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + DllName + @"\Assembly.xml";
        }
    }

    /// <summary>
    /// The old mobile service's event report, which 100 calls to report its attribute audits, leak events and
    /// temporary events: handed on to its plug-in (Assembly.xml, group Mobile: 259's MobileFactory), which writes
    /// the event into EVENTINFO and answers its ID. No other operation of the service is in any part.
    /// </summary>
    public class MobileREST : MobileService
    {
        public string _ReportEvent(int userID, int eventID, string typeID, EventDetail detail, string remark, string reportTime, string source)
        {
            return AssemblyTool.IPlugInstance<IMobileFactory>(GetAssemblyFilePath(), "Mobile", "").ReportEvent(userID, eventID, typeID, detail, remark, reportTime, source);
        }
    }
}
