using System.IO;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia_MapGISCitySvr_Mobile
{
    /// <summary>
    /// The mobile service's folders, which no part holds: 259's plug-in keeps the pictures it is sent under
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
    }
}
