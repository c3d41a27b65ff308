using System.IO;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS's basic configuration (the console's login account, login mode, switches), kept as
    /// JSON in the solution's OMS/OMSConfig.txt, the file whose auIDCheck switch the Lawer's
    /// AuthorizationOper reads; without the file, BasicConfig's defaults.
    /// </summary>
    public static class OMSConfig
    {
        public static string file
        {
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "OMS", "OMSConfig.txt"); }
        }

        public static BasicConfig basicConfig
        {
            get
            {
                if (!File.Exists(file))
                {
                    return new BasicConfig();
                }
                return JsonConvert.DeserializeObject<BasicConfig>(File.ReadAllText(file, Encoding.UTF8)) ?? new BasicConfig();
            }
        }
    }
}
