using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The older Peldavia.MapGISCitySvr services (Services/&lt;assembly&gt;/REST/&lt;X&gt;REST.svc): a map service that
    /// they know by name (ConfCenter/CityInterface/Servers), published from a map of the GIS server stand-in through
    /// 062's OMS and read into their cache (I_RefreshMapServiceCache); taken away again on Dispose.
    /// </summary>
    public sealed class OldMapService : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Servers = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers");
        private const string Oms = "/rest/services/OMS.svc/";
        private readonly string oldConfig;

        public readonly string Name;

        public OldMapService(string map = "sample") : this("old" + Guid.NewGuid().ToString("N").Substring(0, 6), map)
        {
        }

        public OldMapService(string name, string map)
        {
            Name = name;
            GisMaps.Put(map);
            oldConfig = File.ReadAllText(Path.Combine(Servers, "ServiceConfig.xml"));
            try
            {
                StringAssert.Contains("\"success\":true", Site.Get(Oms + "D_PublicVectorService?GISServerIP=127.0.0.1&GISServerPort=8130&projectName=" + map + "&serviceName=" + Name + "&description=t"));
                StringAssert.Contains("\"success\":true", Site.Get(Oms + "I_RefreshMapServiceCache"));
                // The Lawer reads the configuration again once it has changed (a cache dependency on the file).
                for (int i = 0; i < 50 && Site.Get("/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + Name + "/MapServer/").Contains("无效"); i++)
                    Thread.Sleep(200);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Site.Get(Oms + "D_DeleteVectorService?serviceName=" + Name);
            foreach (string file in new[] { Path.Combine(Servers, Name + ".xml"), Path.Combine(Root, "ConfCenter", "default", "MapServers", Name + ".civs") })
                if (File.Exists(file)) File.Delete(file);
            // Put back whole at once (a rename): the program reads the file again as it changes.
            File.WriteAllText(Path.Combine(Servers, "ServiceConfig.xml.test"), oldConfig);
            File.Replace(Path.Combine(Servers, "ServiceConfig.xml.test"), Path.Combine(Servers, "ServiceConfig.xml"), null);
            Site.Get(Oms + "I_RefreshMapServiceCache");
        }

        /// <summary>An XML reply's first element of that local name, or null.</summary>
        public static XElement Find(XElement reply, string name)
        {
            return reply.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == name);
        }
    }
}
