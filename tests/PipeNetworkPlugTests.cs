/*
 * Calls three older map services on the lawer map through a scoped OldMapService and checks their
 * answers against the known layout of valves and pipes. Xml turns any answer that is not XML into
 * an assertion failure that shows the path and body, and Value finds the first descendant by local
 * name, so namespaces do not matter. Each test works inside its using block; the water test also
 * deletes the files the service writes under Root.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The older services on the pipe network of a map of the GIS server stand-in (tests/GisMaps/lawer.json: valves FM1 at (100, 100)
    /// and FM2 at (300, 300), pipe GX1 from FM1 to FM2, GX2 from FM2 to (500, 300) and GX3 apart, meters, a meter book area), each through its
    /// plug-in of the services' Assembly.xml: 139's pressure lines (264), 147's area water analysis (247), 132's section and
    /// connectivity (250).
    /// </summary>
    [TestFixture]
    public class PipeNetworkPlugTests
    {
        /// <summary>
        /// Root is two folders above the test directory, where the service writes its output files
        /// under BufFile/OutFiles.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static XElement Xml(string path)
        {
            string text = Site.Get(path);
            try { return XElement.Parse(text); }
            catch (System.Xml.XmlException) { throw new AssertionException(path + ": " + text); }
        }

        private static string Value(XElement e, string name)
        {
            // First throws when no element has that name, which fails the test.
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        [Test]
        public void PressureLinesAreDrawnAndTheirPipesGivenWithTheirCourse()
        {
            const string svc = "/Services/Peldavia_MapGISCitySvr_PressLine/REST/PressLineREST.svc/press18/PressLineServer/";
            using (new OldMapService("press18", "lawer"))
            {
                // The image is 60 pixels across for 0–600 map units, 10 units per pixel, with the
                // y axis from the top: pixel (20, 40) is map (200, 200) on GX1, and pixel (50, 10)
                // is (500, 500), where nothing lies.
                using (var response = Site.Send("GET", svc + "PressLine?bbox=0,0,600,600&bboxSR=1&layers=1&flds=&size=60,60&imageSR=1&format=png&transparent=true&dpi=96&f=image&limitPolygon=&limitType=&limitSR=0"))
                using (var image = new Bitmap(response.GetResponseStream()))
                {
                    Assert.That(image.Width, Is.EqualTo(60));
                    Color pipe = image.GetPixel(20, 40);
                    Assert.That(pipe.A > 0 && pipe.ToArgb() != Color.White.ToArgb(), Is.True, "the pipe GX1 through (200, 200)");
                    Assert.That(image.GetPixel(50, 10).A, Is.EqualTo(0), "nothing at (500, 500): the transparent ground");
                }
                // The box 0–250 holds part of GX1 but none of GX2, which runs along y 300 from x
                // 300; the stream gives GX1's ends, (100, 100) and (300, 300).
                XElement stream = Xml(svc + "Stream?bbox=0,0,250,250&bboxSR=1&layers=1&f=json&limitPolygon=&limitType=&limitSR=0");
                XElement[] items = stream.Descendants().Where(e => e.Name.LocalName == "StreamResultItem").ToArray();
                Assert.That(items.Length, Is.EqualTo(1), "GX1 only lies in the box");
                Assert.That(items[0].Descendants().Where(e => e.Name.LocalName == "double").Select(e => e.Value), Is.EqualTo(new[] { "100", "100", "300", "300" }));
                // A map name that is not registered gives an answer containing 无效.
                Assert.That(Site.Get(svc.Replace("press18", "press18无") + "Stream?bbox=0,0,1,1&bboxSR=1&layers=1&f=json&limitPolygon=&limitType=&limitSR=0"), Does.Contain("无效"));
            }
        }

        [Test]
        public void AreaWaterAnalysisFindsWhatLiesDownstreamAndSumsTheUse()
        {
            const string svc = "/Services/Peldavia_MapGISCitySvr_AreaWaterAnalysis/REST/AreaWaterAnalysisREST.svc/water18/AreaWaterAnalysis/";
            using (new OldMapService("water18", "lawer"))
            {
                XElement found = Xml(svc + "Getsublist?layers=0&OIDs=1&tarLayers=0&flowDir=1");
                Assert.That(Value(found, "Success"), Is.EqualTo("true"));
                // FilePath is relative and may use backslashes, which are turned into slashes
                // before joining it to Root.
                string file = Path.Combine(Root, "BufFile", "OutFiles", Value(found, "FilePath").Replace('\\', '/'));
                try
                {
                    Assert.That(File.ReadAllText(file), Does.Contain("\\\"编号\\\":\\\"FM2\\\"").And.Not.Contain("FM1"));
                }
                finally
                {
                    File.Delete(file);
                }
                // flowDir 2 searches upstream of FM2 and finds FM1; its file lands under
                // DownLoadFiles, which the loop at the end empties.
                Assert.That(Value(Xml(svc + "Getsublist?layers=0&OIDs=2&tarLayers=0&flowDir=2"), "FilePath"), Does.StartWith("DownLoadFiles"), "FM1 lies upstream of FM2");
                Assert.That(Value(Xml(svc + "Getsublist?layers=0&OIDs=2&tarLayers=0&flowDir=1"), "Success"), Is.EqualTo("false"), "nothing lies downstream of FM2");

                XElement sums = Xml(svc + "Calc?sumLayerIDs=2&sumOIDs=1,2&sumFlds=" + Uri.EscapeDataString("月用水量") + "&subLayerIDs=2&subOIDs=1&subFlds=" + Uri.EscapeDataString("月用水量") + "&CalcType=sum&f=json");
                Assert.That(Value(sums, "SumTotal") + " " + Value(sums, "SubTotal"), Is.EqualTo("14.5 10.5"));
            }
            // This runs after the using block, clearing every download file the upstream search
            // left behind.
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "BufFile", "OutFiles", "DownLoadFiles"))) File.Delete(file);
        }

        [Test]
        public void SectionCrossesThePipesAndConnectivityFollowsTheNetwork()
        {
            const string svc = "/Services/Peldavia_MapGISCitySvr_BreakSurface/REST/BreakSurfaceREST.svc/section18/BreakSurfaceServer/";
            using (new OldMapService("section18", "lawer"))
            {
                // The section line from (150, 300) to (450, 100) meets GX1, the line y = x, at
                // (240, 240), inside 100–300; it meets y 300 only at x 150, short of GX2.
                XElement section = Xml(svc + "breaksurface?breaksurfacetype=1&geometryType=Point&geometry1=150,300&geometry2=450,100&inSR=1&nObjIDs=&lineSFName=&hs=1&vs=1&limitPolygon=&limitType=&limitSR=0");
                XElement lines = section.Elements().Single(e => e.Name.LocalName == "PipelineResult");
                Assert.That(Value(lines, "totalRcdNum"), Is.EqualTo("1"), "the section from (150, 300) to (450, 100) crosses GX1 only");
                Assert.That(Value(lines, "ID"), Does.Contain("GX1"));
                Assert.That(Convert.FromBase64String(Value(section, "PipeimageInfo")).Length, Is.GreaterThan(100));

                XElement joined = Xml(svc + "judgeconnection?geometryType=Point&geometry1=110,110&geometry2=480,300&inSR=1&imageDisplay=500,500&mapExtent=0,0,500,500&tolerance=5&limitPolygon=&limitType=&limitSR=0");
                // (110, 110) lies on GX1 and (480, 300) on GX2; the two join at FM2, so the answer
                // lists objects 1 and 2.
                Assert.That(Value(joined, "IsConnected") + " " + Value(joined, "nObjIDs"), Is.EqualTo("true 1,2"));
                Assert.That(Value(Xml(svc + "judgeconnection?geometryType=Point&geometry1=110,110&geometry2=150,400&inSR=1&imageDisplay=500,500&mapExtent=0,0,500,500&tolerance=5&limitPolygon=&limitType=&limitSR=0"), "IsConnected"),
                            Is.EqualTo("false"), "GX3 is joined to no other pipe");

                // Devices are given as layer:OID; FM1 and FM2 are joined by GX1, whose coordinates
                // are the single path returned.
                XElement path = Xml(svc + "judgeConnectionNew?equipOne=0:1&equipTwo=0:2");
                Assert.That(Value(path, "isSuccess"), Is.EqualTo("true"));
                Assert.That(path.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EqualTo(new[] { "100,100,300,300" }));
                // An equipOne without the layer:OID form gives the parameter-error message.
                Assert.That(Value(Xml(svc + "judgeConnectionNew?equipOne=0&equipTwo=0:2"), "msg"), Is.EqualTo("参数错误,请确认传入参数正确"));
            }
        }
    }
}
