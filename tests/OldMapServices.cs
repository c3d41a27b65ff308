using System;
using System.IO;
using System.Threading;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// A map service of the older Peldavia.MapGISCitySvr services' configuration (ConfCenter/CityInterface/Servers), published from a
    /// map of the GIS server stand-in by 062's OMS (D_PublicVectorService), which the Lawer's SvrTool reads; disposing it takes the
    /// service away and puts the configuration back as it was.
    /// </summary>
    public sealed class OldMapService : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Servers = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers");
        private readonly string name;
        private readonly string config;

        public OldMapService(string name, string map)
        {
            this.name = name;
            GisMaps.Put(map);
            config = File.ReadAllText(Path.Combine(Servers, "ServiceConfig.xml"));
            string answer = Site.Get("/rest/services/OMS.svc/D_PublicVectorService?GISServerIP=127.0.0.1&GISServerPort=8130&projectName=" + map + "&serviceName=" + name + "&description=x");
            Assert.That(answer, Does.Contain("\"success\":true"), answer);
            // The Lawer reads the configuration again once it has changed (a cache dependency on the file).
            for (int i = 0; i < 50 && Site.Get("/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + name + "/MapServer/").Contains("无效"); i++)
                Thread.Sleep(200);
        }

        public void Dispose()
        {
            string civs = Path.Combine(Root, "ConfCenter", "default", "MapServers", name + ".civs");
            if (File.Exists(civs)) File.Delete(civs);
            string old = Path.Combine(Servers, name + ".xml");
            if (File.Exists(old)) File.Delete(old);
            File.WriteAllText(Path.Combine(Servers, "ServiceConfig.xml"), config);
        }
    }
}
