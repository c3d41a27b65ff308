/*
 * Exercises the configuration service's preset search conditions for a map service's layer, and a
 * mobile client's map layers and coordinate transform read from its Map.xml. The preset test adds,
 * lists and deletes presets, then removes the store file the service wrote. The mobile tests write
 * a Map.xml under a randomly named client folder and delete the folder afterwards. Replies are
 * parsed as XML, and Value reads an element through OldMapService.Find.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 119's configuration service (Services/Peldavia_MapGISCitySvr_Conf/REST/ConfREST.svc) through the plug-in that
    /// ConfCenter/CityInterface/Assembly/CityInterface/Assembly.xml names (251's Conf): the preset search conditions of a
    /// map service's layer, and a mobile client's map layers and coordinate transform (ConfCenter/MobileClient/&lt;ID&gt;/Map.xml).
    /// </summary>
    [TestFixture]
    public class PeldaviaConfTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Conf/REST/ConfREST.svc/";
        /// <summary>
        /// The site root, two folders above the test directory. The preset store and the mobile
        /// client folders live under its ConfCenter.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Every request goes to GetConfOfWaterOrTip/3 with fixed visible and comboboxindex lists.
        /// The query fields carry one |-separated item per condition and are escaped, while name
        /// and oper are sent as given.
        /// </summary>
        private static XElement Preset(string service, string oper, string name, string queryName = "", string queryOper = "", string queryValue = "")
        {
            string reply = Site.Get(Svc + service + "/GetConfOfWaterOrTip/3?confname=" + name + "&opertype=" + oper + "&queryname=" + Uri.EscapeDataString(queryName)
                + "&queryoper=" + Uri.EscapeDataString(queryOper) + "&queryvalue=" + Uri.EscapeDataString(queryValue) + "&visible=true|false&comboboxindex=0|1&aux1=&aux2=&f=json");
            return XElement.Parse(reply);
        }

        /// <summary>
        /// Returns the Value of the element that OldMapService.Find gives for the name.
        /// </summary>
        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void PresetsOfALayerAreAddedListedAndDeletedForAKnownService()
        {
            using (var map = new OldMapService())
            {
                // The store is named after the map service. It is deleted in finally so each run
                // starts without presets.
                string store = Path.Combine(Root, "ConfCenter", "CityInterface", "Conf", "CityInterface", map.Name + "_ConfOfWaterOrTip.xml");
                try
                {
                    // A preset with two conditions: names, operators and values are each
                    // |-separated and matched by position.
                    Assert.That(Value(Preset(map.Name, "add", "阀门查询", "编号|口径", "like|>=", "F1|100"), "Success"), Is.EqualTo("true"));
                    // A second add under the same name. The listing below holds only F2, so it
                    // replaces the earlier preset.
                    Assert.That(Value(Preset(map.Name, "add", "阀门查询", "编号", "=", "F2"), "Success"), Is.EqualTo("true"));
                    // An empty confname with query lists the layer's presets.
                    XElement list = Preset(map.Name, "query", "");
                    Assert.That(list.Descendants().Count(e => e.Name.LocalName == "ConfQueryInfo"), Is.EqualTo(1));
                    XElement[] items = list.Descendants().Where(e => e.Name.LocalName == "QueryInfo").ToArray();
                    Assert.That(items.Select(i => Value(i, "QueryValue")), Is.EqualTo(new[] { "F2" }));
                    // Visible comes from the first item of the fixed true|false list.
                    Assert.That(Value(items[0], "Visible"), Is.EqualTo("true"));

                    Assert.That(Value(Preset(map.Name, "delete", "阀门查询"), "Success"), Is.EqualTo("true"));
                    XElement gone = Preset(map.Name, "query", "阀门查询");
                    // Once deleted, querying the name gives Success false and the no-results
                    // message.
                    Assert.That(Value(gone, "Success"), Is.EqualTo("false"));
                    Assert.That(Value(gone, "Message"), Is.EqualTo("没有查询到结果"));
                    // An operation type other than add, query and delete is answered with a
                    // message starting 操作类型错误.
                    Assert.That(Value(Preset(map.Name, "rename", "x"), "Message"), Does.StartWith("操作类型错误"));
                }
                finally
                {
                    if (File.Exists(store)) File.Delete(store);
                }
            }
            // An unknown service name is answered with HTTP 500 and a plain body naming the
            // service.
            using (var response = Site.Send("GET", Svc + "nosuchmap/GetConfOfWaterOrTip/3?confname=a&opertype=query&queryname=&queryoper=&queryvalue=&visible=&comboboxindex=&aux1=&aux2=&f=json"))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Site.Read(response), Is.EqualTo("服务名nosuchmap无效"));
            }
        }

        [Test]
        public void AMobileClientsMapLayersAndTransformAreReadFromItsMapFile()
        {
            // A random short id, so this client folder cannot clash with existing ones. It is
            // removed in finally.
            string id = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string folder = Path.Combine(Root, "ConfCenter", "MobileClient", id);
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Map.xml"), "<Config><Map><Extent>0,0,500,500</Extent><TileZoomOut>2</TileZoomOut><Layers>"
                    + "<Layer><LayerType>Tile</LayerType><ID>底图</ID><URL>http://h/t</URL><Visibility>false</Visibility></Layer></Layers></Map>"
                    + "<ViewManage><MapServiceUrl>http://10.1.2.3:8117/City/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/</MapServiceUrl></ViewManage>"
                    + "<transparams><ellipseType>WGS84</ellipseType><middleLine>114.5</middleLine><four_param><x_off>1.5</x_off><y_off>2</y_off><angle>0.1</angle><m>1</m></four_param>"
                    + "<trans_off><x_off>3</x_off></trans_off><satellite_off><x_off>1</x_off><y_off>1</y_off></satellite_off></transparams></Config>");
                XElement layers = XElement.Parse(Site.Get(Svc + "GetMapLayer/" + id));
                Assert.That(Value(layers, "MapTileZoomOut"), Is.EqualTo("2"));
                Assert.That(Value(layers, "LayerName") + "," + Value(layers, "Visibility"), Is.EqualTo("底图,false"));
                // The MapServiceUrl is split into host and port, virtual path and server name.
                // With nothing after MapREST.svc/, the segment before Services, City, becomes the
                // server name and the virtual path is empty.
                Assert.That(Value(layers, "IPAndPort") + "|" + Value(layers, "VirtualPath") + "|" + Value(layers, "ServerName"), Is.EqualTo("10.1.2.3:8117||City"));

                XElement trans = XElement.Parse(Site.Get(Svc + "GetTransparams/" + id));
                Assert.That(Value(trans, "MiddleLine"), Is.EqualTo("114.5"));
                // The four_param block is read in full, so its x_off is 1.5.
                Assert.That(Value(OldMapService.Find(trans, "four_param"), "x_off"), Is.EqualTo("1.5"));
                // A block missing one of its values ends the reading there: trans_off lacks y_off, satellite_off is not read.
                Assert.That(Value(OldMapService.Find(trans, "trans_off"), "x_off"), Is.EqualTo("3"));
                // satellite_off is present in the reply but empty.
                Assert.That(OldMapService.Find(trans, "satellite_off").HasElements, Is.False);

                // An unknown client gives an empty MapLayers rather than an error.
                Assert.That(OldMapService.Find(XElement.Parse(Site.Get(Svc + "GetMapLayer/nosuchclient")), "MapLayers").HasElements, Is.False);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void AMapServiceUrlWithASiteAndAServiceGivesBoth()
        {
            string id = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string folder = Path.Combine(Root, "ConfCenter", "MobileClient", id);
            Directory.CreateDirectory(folder);
            try
            {
                // Here a segment, pipe, follows MapREST.svc/.
                File.WriteAllText(Path.Combine(folder, "Map.xml"), "<Config><ViewManage><MapServiceUrl>http://10.1.2.3:8117/City/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/pipe</MapServiceUrl></ViewManage></Config>");
                XElement layers = XElement.Parse(Site.Get(Svc + "GetMapLayer/" + id));
                // With a segment after the service, City becomes the virtual path and pipe the
                // server name, unlike the earlier case.
                Assert.That(Value(layers, "IPAndPort") + "|" + Value(layers, "VirtualPath") + "|" + Value(layers, "ServerName"), Is.EqualTo("10.1.2.3:8117|City|pipe"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
