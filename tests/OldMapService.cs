using System;
using System.IO;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// A map of the GIS server stand-in published, through 062's OMS, as an old map service (the Lawer's
    /// ConfCenter/CityInterface/Servers/ServiceConfig.xml and &lt;service&gt;.xml), which the Peldavia.MapGISCitySvr.*
    /// services name; taken away again with the configuration as it was.
    /// </summary>
    public sealed class OldMapService : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Servers = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers");
        private readonly string config;
        public readonly string Name;

        public OldMapService(string mapName, string serviceName)
        {
            GisMaps.Put(mapName);
            Name = serviceName;
            config = File.ReadAllText(Path.Combine(Servers, "ServiceConfig.xml"));
            JToken answer = JToken.Parse(Site.Get("/rest/services/OMS.svc/D_PublicVectorService?GISServerIP=127.0.0.1&GISServerPort=8130&projectName="
                + Uri.EscapeDataString(mapName) + "&serviceName=" + Uri.EscapeDataString(serviceName) + "&description=test"));
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
            // The Lawer reads the changed configuration again on a pool thread.
            System.Threading.Thread.Sleep(1500);
        }

        public void Dispose()
        {
            string civs = Path.Combine(Root, "ConfCenter", "default", "MapServers", Name + ".civs");
            if (File.Exists(civs)) File.Delete(civs);
            string old = Path.Combine(Servers, Name + ".xml");
            if (File.Exists(old)) File.Delete(old);
            File.WriteAllText(Path.Combine(Servers, "ServiceConfig.xml"), config);
        }
    }
}
