/*
 * Exercises the patrol client's configuration operations against a throwaway config.xml. Before
 * each test, NewSubSystem creates a fresh folder under ConfCenter/default with a random suffix and
 * seeds it with a title, a theme and an empty map. Remove deletes that folder after the test, so
 * no test sees another's edits. Each test calls an operation by name with a folder parameter. It
 * then reads the result back through the matching get operation, or by loading the XML file
 * itself, which shows the writes reached disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: a patrol sub-system's client configuration (P_), its
    /// ConfCenter/default/folder/config.xml, and the map services it may name.
    /// </summary>
    [TestFixture]
    public class OmsPatrolConfigTests
    {
        /// <summary>
        /// folder is sent as the folder query parameter and names the sub-system folder; file is
        /// the absolute path of that folder's config.xml. Both are reset before every test.
        /// </summary>
        private string folder, file;

        [SetUp]
        public void NewSubSystem()
        {
            // Six hex digits of a new GUID keep repeated runs from sharing a folder.
            folder = "patrol" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Two levels up from the test output directory is the ConfCenter tree where the tested
            // operations find the folder named in the query.
            file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", folder, "config.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The seed holds the title 巡检, the theme blue and an initialextent of "0 0 10 10". The
            // assertions below use these exact strings as the old values.
            File.WriteAllText(file, "<configuration><title>巡检</title><theme>blue</theme><map initialextent=\"0 0 10 10\"><basemaps /><operationallayers /></map></configuration>");
        }

        [TearDown]
        public void Remove()
        {
            // The recursive delete also removes anything the operations wrote beside config.xml.
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Test]
        public void TheTitleThemeAndFacilityServiceAreSetFromTheValuesShown()
        {
            // The seed has no pointpath element, so pointPath comes back empty rather than
            // missing.
            JToken init = Get("P_GetInitConfig?subSystemValue=patrol&subSystemName=x&folder=" + folder);
            Assert.That((string)init["title"], Is.EqualTo("巡检"));
            Assert.That((string)init["pointPath"], Is.EqualTo(""));
            // Prefixing "none" names a folder that doesn't exist, which yields the missing-file
            // message instead of a configuration.
            Assert.That((string)Get("P_GetInitConfig?subSystemValue=patrol&subSystemName=x&folder=none" + folder)["message"], Is.EqualTo("配置文件不存在"));

            // The call sends both the new title and the old one. The write succeeds because the
            // old title matches what the file holds.
            Assert.That((bool)Get("P_SetSystemTitle?subSystemValue=patrol&newSystemTitle=" + Q("智能巡检") + "&oldSystemTitle=" + Q("巡检") + "&pointPath=&folder=" + folder)["success"], Is.True);
            // Sending the stale old title after the change is refused with the "changed, refresh
            // and retry" message. The old value works as a check that nobody edited the file in
            // between.
            Assert.That((string)Get("P_SetSystemTitle?subSystemValue=patrol&newSystemTitle=x&oldSystemTitle=" + Q("巡检") + "&pointPath=&folder=" + folder)["message"], Is.EqualTo("配置已被修改，请刷新后重试"));
            Assert.That((bool)Get("P_SetSystemTheme?subSystemValue=patrol&newSystemTheme=green&oldSystemTheme=blue&pointPath=&folder=" + folder)["success"], Is.True);
            Assert.That((string)Get("P_GetSystemTheme?subSystemValue=patrol&folder=" + folder)["message"], Is.EqualTo("green"));
            // An empty oldPath matches the absent pointpath element, so the value is created.
            Assert.That((bool)Get("P_SetPointPath?subSystemValue=patrol&newPath=" + Q("sample/新增设施") + "&oldPath=&folder=" + folder)["success"], Is.True);
            Assert.That((string)Get("P_GetPointPath?subSystemValue=patrol&folder=" + folder)["message"], Is.EqualTo("sample/新增设施"));
            // The file itself confirms both writes, and shows that the point path is stored in a
            // lowercase pointpath element.
            XElement root = XDocument.Load(file).Root;
            Assert.That((string)root.Element("title"), Is.EqualTo("智能巡检"));
            Assert.That((string)root.Element("pointpath"), Is.EqualTo("sample/新增设施"));
        }

        [Test]
        public void TheMapsExtentsLogoAndMainServiceAreEdited()
        {
            // xy is read from the initialextent attribute of the map element.
            Assert.That((string)Get("P_GetMapInit?folder=" + folder)["xy"], Is.EqualTo("0 0 10 10"));
            Assert.That((bool)Get("P_EditMapInit?logo=logo.png&xy=" + Q("1 2 3 4") + "&fullextent=" + Q("0 0 100 100") + "&mainService=sample&folder=" + folder)["success"], Is.True);
            JToken init = Get("P_GetMapInit?folder=" + folder);
            Assert.That((string)init["fullextent"], Is.EqualTo("0 0 100 100"));
            Assert.That((string)init["mainService"], Is.EqualTo("sample"));
            Assert.That((string)init["logo"], Is.EqualTo("logo.png"));
            // An extent of three numbers is rejected with the message asking for four values (xmin
            // ymin xmax ymax), even though every other field is empty.
            Assert.That((string)Get("P_EditMapInit?logo=&xy=" + Q("1 2 3") + "&fullextent=&mainService=&folder=" + folder)["message"], Is.EqualTo("范围应为四个数值：xmin ymin xmax ymax"));
        }

        [Test]
        public void MapLayersAreAddedEditedOrderedAndDeleted()
        {
            // This is the shared query for adding a layer. Each call appends baseflag and name,
            // and baseflag decides whether the layer goes under basemaps or operationallayers.
            string add = "P_AddMapConfig?url=u&label=l&group=g&type=tiled&visible=true&config=&alpha=1&useProxy=false&proxyUrl=&imageformat=png&version=&wkid=&visiblelayers=&tilematrixsetid=&layerid=&servicemode=&folder=" + folder;
            // The message of a successful add is the new layer's guid. It is kept so the edit
            // below can target the layer through guidpm.
            string street = (string)Get(add + "&baseflag=true&name=street")["message"];
            Get(add + "&baseflag=true&name=image");
            Get(add + "&baseflag=false&name=pipe");
            // A second basemap named street is refused by name.
            Assert.That((string)Get(add + "&baseflag=true&name=street")["message"], Is.EqualTo("图层名称已存在"));

            // Only basemaps are listed, in the order they were added, so pipe is absent.
            Assert.That(Get("P_GetLayerOrder?basemap=true&folder=" + folder)["root"].Select(n => (string)n), Is.EqualTo(new[] { "street", "image" }));
            Assert.That((bool)Get("P_ChangeLayerOrder?multiselect=image,street&basemap=true&folder=" + folder)["success"], Is.True);
            Assert.That(Get("P_GetLayerOrder?basemap=true&folder=" + folder)["root"].Select(n => (string)n), Is.EqualTo(new[] { "image", "street" }));
            // A list naming only one of the two basemaps is refused as inconsistent, so an order
            // list must name every layer in the section.
            Assert.That((string)Get("P_ChangeLayerOrder?multiselect=image&basemap=true&folder=" + folder)["message"], Is.EqualTo("图层列表与配置不一致"));

            string edit = "P_EditMapConfig?guid=&guidpm=" + street + "&name=street2&label=l2&group=g&type=tiled&visible=false&config=&alpha=0.5&baseflagpm=true&url=u2&imageformat=png&version=&wkid=&visiblelayers=&tilematrixsetid=&layerid=&servicemode=&folder=" + folder;
            // useProxy=true with an empty proxyUrl is refused.
            Assert.That((string)Get(edit + "&baseflag=false&useProxy=true&proxyUrl=")["message"], Is.EqualTo("使用代理时代理地址不能为空"));
            // baseflagpm=true with baseflag=false moves the layer from basemaps to
            // operationallayers and renames it in the same call.
            Assert.That((bool)Get(edit + "&baseflag=false&useProxy=false&proxyUrl=")["success"], Is.True);
            JToken layers = Get("P_GetMapConfig?folder=" + folder)["root"];
            JToken moved = layers.Single(l => (string)l["guid"] == street);
            Assert.That((string)moved["name"], Is.EqualTo("street2"));
            Assert.That((string)moved["baseflag"], Is.EqualTo("false"));
            // The full list gives basemaps first, then operational layers. The moved layer is
            // appended after pipe, which gives image, pipe, street2.
            Assert.That(layers.Select(l => (string)l["name"]), Is.EqualTo(new[] { "image", "pipe", "street2" }));

            Assert.That((bool)Get("P_DeleteMapConfig?baseflag=false&name=pipe&folder=" + folder)["success"], Is.True);
            // Deleting the same name a second time reports the layer as missing.
            Assert.That((string)Get("P_DeleteMapConfig?baseflag=false&name=pipe&folder=" + folder)["message"], Is.EqualTo("图层不存在"));
            // The file confirms that street2 is the only operational layer left.
            Assert.That(XDocument.Load(file).Root.Element("map").Element("operationallayers").Elements("layer").Select(l => (string)l.Attribute("name")), Is.EqualTo(new[] { "street2" }));
        }

        [Test]
        public void TheMapServicesAreListedWithTheirAddresses()
        {
            // SupersetOf allows the site to host more vector services than these two.
            Assert.That(Get("P_GetServiceName?type=vector")["root"].Select(n => (string)n), Is.SupersetOf(new[] { "HydModel", "sample" }));
            // Only vector and tile are accepted as service types.
            Assert.That((string)Get("P_GetServiceName?type=raster")["message"], Is.EqualTo("服务类型应为vector或tile"));
            Assert.That(Get("P_GetServices?folder=" + folder)["root"].Any(s => (string)s["name"] == "sample" && (string)s["type"] == "vector"), Is.True);
            // The vector address is the site root, then /rest/services/mapserver.svc/, then the
            // service name.
            Assert.That((string)Get("P_GetUrl?type=vector&name=sample")["message"], Is.EqualTo(Site.Root + "/rest/services/mapserver.svc/sample"));
            // sample exists only as a vector service, so asking for it as a tile service reports
            // it missing.
            Assert.That((string)Get("P_GetUrl?type=tile&name=sample")["message"], Is.EqualTo("服务不存在"));
        }
    }
}
