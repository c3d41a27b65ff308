using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 313's map service (Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc) through 258's plug-in: a map service's
    /// information trimmed to the layers a user may see (userlayerpurview), its layers' features queried on the GIS server
    /// stand-in, and the query conditions kept for a layer and user (ConfCenter/CityInterface/Conf/CityInterface).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaMapTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/";
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string[] Values(string xml, string element, string child)
        {
            return XDocument.Parse(xml).Root.DescendantsAndSelf().Where(e => e.Name.LocalName == element)
                .Select(e => e.Elements().First(c => c.Name.LocalName == child).Value).ToArray();
        }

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
                WorkflowData.Execute("INSERT INTO userlayerpurview (用户ID, 地图名称, 图层名称) VALUES ('313甲', @p0, '阀门'), ('313甲', @p0, '定位线')", map.Name);
                try
                {
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/?userid="), "FeatureLayer", "name"), Is.EqualTo(new[] { "阀门", "给水管线", "定位线" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/?userid=" + Q("313甲")), "FeatureLayer", "name"), Is.EqualTo(new[] { "阀门", "定位线" }));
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
            bool logged = File.Exists(log);
            using (var map = new OldMapService())
            try
            {
                Assert.That(Values(Query(map.Name, "", "", "编号='V1'"), "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "1" }));
                Assert.That(Values(Query(map.Name, "", "", "编号='V1'"), "geometry", "x"), Is.EqualTo(new[] { "100" }));
                Assert.That(Values(Query(map.Name, "", "", ""), "FindResult", "totalRcdNum"), Is.EqualTo(new[] { "2" }));
                Assert.That(Values(Query(map.Name, "Envelope", "150,150,400,400", ""), "geometry", "x"), Is.EqualTo(new[] { "300" }));
                Assert.That(Query(map.Name, "", "", "无此字段=1"), Does.Contain("FindResult i:nil=\"true\""));
            }
            finally
            {
                if (!logged && File.Exists(log)) File.Delete(log);
            }
        }

        [Test]
        public void QueryConditionsAreKeptOncePerLayerAndUserAndDeleted()
        {
            using (var map = new OldMapService())
            {
                string layer = "layerName=" + Q("阀门") + "&isNet=true&loginUserName=" + Q("313甲");
                try
                {
                    string added = Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("编号='V1'"));
                    Assert.That(Values(added, "OperateQueryWhereStrResult", "Msg"), Is.EqualTo(new[] { "插入成功" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("编号='V1'")), "OperateQueryWhereStrResult", "Msg"),
                        Is.EqualTo(new[] { "该条查询语句已经存在" }));
                    Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?" + layer + "&whereStr=" + Q("OID>1"));
                    Assert.That(XDocument.Parse(Site.Get(Svc + map.Name + "/MapServer/GetQueryWhereStr?" + layer)).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value),
                        Is.EquivalentTo(new[] { "编号='V1'", "OID>1" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/InsertQueryWhereStr?layerName=" + Q("阀门") + "&isNet=yes&loginUserName=a&whereStr=b"), "OperateQueryWhereStrResult", "Msg"),
                        Is.EqualTo(new[] { "参数isNet必须为 true 或者 false" }));
                    Assert.That(Values(Site.Get(Svc + map.Name + "/MapServer/DeleteQueryWhereStr?" + layer), "OperateQueryWhereStrResult", "Success"), Is.EqualTo(new[] { "true" }));
                    Assert.That(XDocument.Parse(Site.Get(Svc + map.Name + "/MapServer/GetQueryWhereStr?" + layer)).Descendants().Count(e => e.Name.LocalName == "string"), Is.EqualTo(0));
                }
                finally
                {
                    foreach (string file in Directory.GetFiles(Path.Combine(Root, "ConfCenter", "CityInterface", "Conf", "CityInterface"), map.Name + "_WhereStr.xml"))
                        File.Delete(file);
                }
            }
        }
    }
}
