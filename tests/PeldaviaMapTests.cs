/*
 * Covers the map service: layer rights per user, feature queries and edits, identify, drawing,
 * printing and stored query conditions. Query and the URLs in each test call the service over
 * HTTP, and Values reads the matching children out of the XML replies regardless of namespace.
 * Rows added to userlayerpurview and files the service writes under BufFile or Conf are removed in
 * finally blocks, because they outlive the map service. Unknown service names are checked after
 * the using block, where the reply is plain text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 313's map service (Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc) through 258's plug-in: a map service's
    /// information trimmed to the layers a user may see (userlayerpurview), its layers' features queried and changed and
    /// the map drawn on the GIS server stand-in, and the query conditions kept for a layer and user
    /// (ConfCenter/CityInterface/Conf/CityInterface).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaMapTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/";
        /// <summary>
        /// Two folders above the test binaries; BufFile, ConfCenter and the log file are placed
        /// under it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Searches the root as well as its descendants by local name, then takes each match's
        /// first child with the given local name; First throws when a match lacks that child.
        /// </summary>
        private static string[] Values(string xml, string element, string child)
        {
            return XDocument.Parse(xml).Root.DescendantsAndSelf().Where(e => e.Name.LocalName == element)
                .Select(e => e.Elements().First(c => c.Name.LocalName == child).Value).ToArray();
        }

        /// <summary>
        /// Queries layer 0 with fixed spatial references 1, buffer 0 and JSON; only the where
        /// clause is escaped.
        /// </summary>
        private static string Query(string service, string geometryType, string geometry, string where)
        {
            return Site.Get(Svc + service + "/MapServer/0/query?geometryType=" + geometryType + "&geometry=" + geometry + "&inSR=1&bufdistance=0&text=&where=" + Q(where)
                + "&spatialRel=&returnGeometry=true&outSR=1&outFields=&paging=&orderby=&sortType=&f=json&limitPolygon=&limitType=&limitSR=0&ExportFlag=0");
        }

        [Test]
        public void AMapsLayersAreTrimmedToThoseTheUserMayView()
        {
            using (var map = new OldMapService())
            {
                // Grants user 313甲 two of the map's three layers; @p0 carries the map name.
                WorkflowData.Execute("INSERT INTO userlayerpurview (用户ID, 地图名称, 图层名称) VALUES ('313甲', @p0, '阀门'), ('313甲', @p0, '定位线')", map.Name);
                try
                {
                    // With no user every layer comes back in map order.
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/?userid="), "FeatureLayer", "name"), Is.EqualTo(new[] { "阀门", "给水管线", "定位线" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/?userid=" + Q("313甲")), "FeatureLayer", "name"), Is.EqualTo(new[] { "阀门", "定位线" }));
                    // A user with no rows is not trimmed and sees all three layers.
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/?userid=" + Q("313乙")), "FeatureLayer", "name").Length, Is.EqualTo(3));
                }
                finally
                {
                    WorkflowData.Execute("DELETE FROM userlayerpurview WHERE 地图名称 = @p0", map.Name);
                }
            }
            Assert.That(Site.Get(Svc + "nosuchmap/MapServer/?userid="), Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void ALayersFeaturesAreFoundByConditionAndAreaAndAnUnknownFieldFindsNone()
        {
            // The plug-in logs a refused query to plugMapK9_log.txt in its working folder (here the repository's root).
            string log = Path.Combine(Root, "plugMapK9_log.txt");
            // Remembers whether the log was already there, so the test deletes only a log it made
            // itself.
            bool logged = File.Exists(log);
            // The using without braces covers the try, so the map service is taken down after the
            // finally block.
            using (var map = new OldMapService())
            try
            {
                Assert.That(Values(Query(map.Name, "", "", "编号='V1'"), "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "1" }));
                Assert.That(Values(Query(map.Name, "", "", "编号='V1'"), "geometry", "x"), Is.EqualTo(new[] { "100" }));
                Assert.That(Values(Query(map.Name, "", "", ""), "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "2" }));
                // The envelope 150..400 takes in only the feature at x 300, not the one at x 100.
                Assert.That(Values(Query(map.Name, "Envelope", "150,150,400,400", ""), "geometry", "x"), Is.EqualTo(new[] { "300" }));
                // A field the layer lacks gives a nil FindResult and not an error status.
                Assert.That(Query(map.Name, "", "", "无此字段=1"), Does.Contain("FindResult i:nil=\"true\""));
            }
            finally
            {
                if (!logged && File.Exists(log)) File.Delete(log);
            }
        }

        [Test]
        public void AFeaturesAttributeIsChangedAndTheMapIsDrawn()
        {
            using (var map = new OldMapService())
            {
                // tag 1 picks feature 1, the one at x 100 holding V1; the query below finds it by
                // its new value.
                string changed = Site.Get(Svc + map.Name + "/MapServer/ModifyAtt?layerid=0&tag=1&fieldkey=" + Q("编号") + "&fieldvalue=V9&f=json");
                Assert.That(Values(changed, "ModifyAttResult", "Success"), Is.EqualTo(new[] { "true" }));
                Assert.That(Values(Query(map.Name, "", "", "编号='V9'"), "geometry", "x"), Is.EqualTo(new[] { "100" }));
                Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/ModifyAtt?layerid=0&tag=1&fieldkey=nosuch&fieldvalue=V9&f=json"), "ModifyAttResult", "Message"),
                    Is.EqualTo(new[] { "属性信息更新失败,请检查数据再试" }));

                byte[] png = Site.GetBytes(Svc + map.Name + "/MapServer/export?bbox=0,0,500,500&bboxSR=1&layers=&layerdefs=&size=200,150&imageSR=1&format=png&transparent=false&dpi=96&f=image"
                    + "&limitPolygon=&limitType=&limitSR=0&themeState=");
                // The image must take the exact size asked for.
                using (var image = System.Drawing.Image.FromStream(new MemoryStream(png)))
                    Assert.That(image.Width + "x" + image.Height, Is.EqualTo("200x150"));
            }
            Assert.That(Site.Get(Svc + "nosuchmap/MapServer/ModifyAtt?layerid=0&tag=1&fieldkey=a&fieldvalue=b&f=json"), Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void AClickedFeatureIsIdentifiedAndFeaturesAreReadByTheirOIDs()
        {
            using (var map = new OldMapService())
            {
                // The extent and display are both 500, so one pixel is one map unit and a
                // tolerance of 3 pixels is 3 units; the point is appended last.
                string identify = Svc + map.Name + "/MapServer/identify?layers=show:0,1&geometryType=Point&mapExtent=0,0,500,500&imageDisplay=500,500,96&tolerance=3&sr=1&returnGeometry=true&f=json"
                    + "&limitPolygon=&limitType=&limitSR=0&geometry=";
                // 301,299 lies within the tolerance of feature 2 on layer 0.
                string hit = Site.Get(identify + "301,299");
                Assert.That(Values(hit, "SnapResultItem", "layerId"), Is.EqualTo(new[] { "0" }));
                Assert.That(Values(hit, "SnapResultItem", "value"), Is.EqualTo(new[] { "2" }));
                Assert.That(Site.Get(identify + "450,50"), Does.Contain("i:nil=\"true\""));

                // OID 9 does not exist, so two features come back; EquivalentTo because the order
                // is not fixed.
                string found = Site.Get(Svc + map.Name + "/MapServer/0/MapQueryLayerByOID?OIDs=2,1,9&space=true&record=true");
                Assert.That(Values(found, "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "2" }));
                Assert.That(Values(found, "geometry", "x"), Is.EquivalentTo(new[] { "100", "300" }));
                // When none of the OIDs exist the reply carries errorMsg instead of records.
                Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/0/MapQueryLayerByOID?OIDs=9&space=true&record=true"), "FindResult", "errorMsg"), Is.EqualTo(new[] { "没有要素记录" }));
                string listed = Site.Get(Svc + map.Name + "/MapServer/0/MapQueryLayerByOIDList?OIDs=2&space=true&record=true&propertys=");
                Assert.That(Values(listed, "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "1" }));
                Assert.That(listed, Does.Contain("V2").And.Not.Contain("V1"));
            }
            Assert.That(Site.Get(Svc + "nosuchmap/MapServer/0/MapQueryLayerByOID?OIDs=1&space=true&record=true"), Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void AnAreaClickedFindsOnlyTheFeaturesInIt()
        {
            using (var map = new OldMapService())
            {
                string hit = Site.Get(Svc + map.Name + "/MapServer/identify?layers=show:0&geometryType=Envelope&mapExtent=0,0,500,500&imageDisplay=500,500,96&tolerance=3&sr=1"
                    + "&returnGeometry=true&f=json&limitPolygon=&limitType=&limitSR=0&geometry=150,150,400,400");
                Assert.That(Values(hit, "SnapResultItem", "value"), Is.EqualTo(new[] { "2" }));
            }
        }

        [Test]
        public void TheLastPageOfAQueryHoldsTheFeaturesLeft()
        {
            using (var map = new OldMapService())
            {
                // The page asked for runs past the last feature, so it holds only the feature
                // left, the one at x 300.
                string page = Site.Get(Svc + map.Name + "/MapServer/0/query?geometryType=&geometry=&inSR=1&bufdistance=0&text=&where=&spatialRel=&returnGeometry=true&outSR=1&outFields="
                    + "&paging=" + Q("Mid:2,3") + "&orderby=&sortType=&f=json&limitPolygon=&limitType=&limitSR=0&ExportFlag=0");
                Assert.That(Values(page, "geometry", "x"), Is.EqualTo(new[] { "300" }));
            }
        }

        private static string Size(byte[] png)
        {
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(png)))
                return image.Width + "x" + image.Height;
        }

        [Test]
        public void AnnotatedLayersAreListedForTheUserDrawnAndLabelledAndIsobarsAreDrawnForNamedLayersOnly()
        {
            using (var map = new OldMapService("mapdrawing"))
            {
                // User 313丙 may see only the 管线 layer.
                WorkflowData.Execute("INSERT INTO userlayerpurview (用户ID, 地图名称, 图层名称) VALUES ('313丙', @p0, '管线')", map.Name);
                try
                {
                    string all = Site.Get(Svc + map.Name + "/MapServer/GetDynamicAnnotationList?userid=");
                    Assert.That(Values(all, "DynamicAnnotationLayer", "layerName"), Is.EqualTo(new[] { "阀门" }));
                    Assert.That(Values(all, "GetDynamicAnnotationListOperResult", "success"), Is.EqualTo(new[] { "true" }));
                    // That layer is not among the annotated ones, so this user's list is empty.
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/GetDynamicAnnotationList?userid=" + Q("313丙")), "DynamicAnnotationLayer", "layerName"), Is.Empty);
                }
                finally
                {
                    WorkflowData.Execute("DELETE FROM userlayerpurview WHERE 地图名称 = @p0", map.Name);
                }
                Assert.That(Size(Site.GetBytes(Svc + map.Name + "/MapServer/DynamicAnnotationMapExport?bbox=0,0,400,400&bboxSR=1&layers=&layerdefs=&size=160,120&imageSR=1&format=png"
                    + "&transparent=false&dpi=96&f=image&limitPolygon=&limitType=&limitSR=0&themeState=")), Is.EqualTo("160x120"));
                string labels = Site.Get(Svc + map.Name + "/MapServer/GetDispLabel?bbox=0,0,200,200&height=100&width=100&LayerID=0");
                // The label sits at 100,100 and its box spans 48 units across (76..124) and 24
                // down (88..112), centred on the point.
                Assert.That(new[] { "Text", "X", "Y", "XMin", "XMax", "YMin", "YMax" }.Select(field => Values(labels, "LabelInfo", field).Single()),
                    Is.EqualTo(new[] { "V1", "100", "100", "76", "124", "88", "112" }));
                Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/GetDispLabel?bbox=0,0,200,200&height=100&width=100&LayerID=1"), "GetDispLabelOperResult", "Message").Single(),
                    Does.Contain("没有注记字段"));
                string isobar = Svc + map.Name + "/MapServer/IsobarExport?bbox=0,0,400,400&size=180,90&fieldNames=" + Q("编号") + "&layers=";
                Assert.That(Size(Site.GetBytes(isobar + Q("管线"))), Is.EqualTo("180x90"));
                // A layer name the map lacks gives a text reply and not an image.
                Assert.That(Site.Get(isobar + Q("无此图层")), Does.Contain("等值线图层不存在"));
            }
        }

        [Test]
        public void AMapIsPrintedOnOnePageOrSplitIntoPagesAtItsScaleAndZipped()
        {
            // The reply's paths are relative to this folder's parent, DownLoadFiles.
            string folder = Path.Combine(Root, "BufFile", "OutFiles", "DownLoadFiles", "PrintMap");
            using (var map = new OldMapService())
            {
                string print = Svc + map.Name + "/MapServer/printMap?bbox=0,0,500,500&bboxSR=1&layers=&layerdefs=&format=png&transparent=false&dpi=96&f=image"
                    + "&pageEdge=10,10,10,10&pageDirection=0&pageSize=297,210&reduce=&dynamicAnnotationLayers=&scale=";
                var results = new List<string>();
                try
                {
                    // Scale 0 prints the whole map on one page.
                    string one = Site.Get(print + "0");
                    results.Add(one);
                    Assert.That(XDocument.Parse(one).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EqualTo(new[] { "printMap.png" }));
                    string pages = Site.Get(print + "0.001");
                    results.Add(pages);
                    // At scale 0.001 the map is split into two rows of three pages, each named
                    // row-column.
                    Assert.That(XDocument.Parse(pages).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value),
                        Is.EqualTo(new[] { "1-1.png", "1-2.png", "1-3.png", "2-1.png", "2-2.png", "2-3.png" }));
                    // Backslashes in the reply are turned to "/" so Path.Combine can join them on
                    // any system.
                    string zip = Values(pages, "PrintMapResult", "zipFileUrl").Single().Replace('\\', '/');
                    using (var archive = new System.IO.Compression.ZipArchive(File.OpenRead(Path.Combine(folder, "..", zip))))
                        Assert.That(archive.Entries.Count, Is.EqualTo(6));
                    Assert.That(Size(File.ReadAllBytes(Path.Combine(folder, "..", Values(pages, "PrintMapResult", "filePath").Single().Replace('\\', '/'), "1-1.png"))), Is.EqualTo("718x1047"));
                }
                finally
                {
                    // Deletes each print's output folder, including those from a call that failed
                    // later.
                    foreach (string result in results)
                    {
                        string made = Path.Combine(folder, "..", Values(result, "PrintMapResult", "filePath").Single().Replace('\\', '/'));
                        if (Directory.Exists(made)) Directory.Delete(made, true);
                    }
                }
            }
            Assert.That(Site.Get(Svc + "nosuchmap/MapServer/printMap?bbox=0,0,500,500&bboxSR=1&layers=&layerdefs=&format=png&transparent=false&dpi=96&f=image"
                + "&pageEdge=10,10,10,10&pageDirection=0&pageSize=297,210&reduce=&dynamicAnnotationLayers=&scale=0"), Does.Contain("nosuchmap"));
        }

        [Test]
        public void QueryConditionsAreKeptOncePerLayerAndUserAndDeleted()
        {
            using (var map = new OldMapService())
            {
                string layer = "layerName=" + Q("阀门") + "&isNet=true&loginUserName=" + Q("313甲");
                try
                {
                    // The first insert succeeds; the same condition again for the same layer and
                    // user is refused.
                    string added = Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("编号='V1'"));
                    Assert.That(Values(added, "OperateQueryWhereStrResult", "Msg"), Is.EqualTo(new[] { "插入成功" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("编号='V1'")), "OperateQueryWhereStrResult", "Msg"),
                        Is.EqualTo(new[] { "该条查询语句已经存在" }));
                    Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("OID>1"));
                    Assert.That(XDocument.Parse(Site.Get(Svc + map.Name + "/MapServer/GetQueryWhereStr?" + layer)).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value),
                        Is.EquivalentTo(new[] { "编号='V1'", "OID>1" }));
                    // isNet must be exactly "true" or "false".
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?layerName=" + Q("阀门") + "&isNet=yes&loginUserName=a&whereStr=b"), "OperateQueryWhereStrResult", "Msg"),
                        Is.EqualTo(new[] { "参数isNet必须为 true 或者 false" }));
                    // Deleting removes every condition of this layer and user, so the list that
                    // follows is empty.
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/DeleteQueryWhereStr?" + layer), "OperateQueryWhereStrResult", "Success"), Is.EqualTo(new[] { "true" }));
                    Assert.That(XDocument.Parse(Site.Get(Svc + map.Name + "/MapServer/GetQueryWhereStr?" + layer)).Descendants().Count(e => e.Name.LocalName == "string"), Is.EqualTo(0));
                }
                finally
                {
                    // The exact file name serves as the pattern, so only this map's where-string
                    // store is matched, and only when it exists.
                    foreach (string file in Directory.GetFiles(Path.Combine(Root, "ConfCenter", "CityInterface", "Conf", "CityInterface"), map.Name + "_WhereStr.xml"))
                        File.Delete(file);
                }
            }
        }
    }
}
