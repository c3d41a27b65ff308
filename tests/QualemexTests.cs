using System;
using System.IO;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 010_CityServerQUALEMEX at rest/services/qualemex.svc: a road's inspection report (the pipe
    /// inspection and assessment report under buffile\检查资料\<road>\<1雨水|2<type>>) copied into the
    /// road reports folder CityTemp\示例客户\道路整体报告 as <road>（<type>）.docx.
    /// </summary>
    [TestFixture]
    public class QualemexTests
    {
        private const string Service = "/rest/services/qualemex.svc/";
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Reports = Path.Combine(Root, "CityTemp", "示例客户", "道路整体报告");

        private static string Import(string road, string type)
        {
            return (string)JObject.Parse(Site.Get(Service + "FileImport?roadName=" + Uri.EscapeDataString(road) + "&type=" + Uri.EscapeDataString(type)))["statusCode"];
        }

        /// <summary>The road's report in its inspection folder (rain water in "1雨水", any other type in "2<type>").</summary>
        private static void Source(string road, string folder, string name, string text)
        {
            string dir = Path.Combine(Root, "buffile", "检查资料", road, folder, "4管道检测与评估报告");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        [Test]
        public void FileImportCopiesTheRoadsReportOnceAndRefusesARoadWithoutOne()
        {
            string road = "测试路" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Source(road, "1雨水", road + "（雨水）2024.docx", "rain");
            Source(road, "2污水", road + "（污水）2024.docx", "sewage");
            try
            {
                Assert.That(Import(road, "雨水"), Is.EqualTo("0000"));
                Assert.That(File.ReadAllText(Path.Combine(Reports, road + "（雨水）.docx")), Is.EqualTo("rain"));
                Assert.That(Import(road, "污水"), Is.EqualTo("0000"));
                Assert.That(File.ReadAllText(Path.Combine(Reports, road + "（污水）.docx")), Is.EqualTo("sewage"));
                // A report already there is kept.
                File.WriteAllText(Path.Combine(Reports, road + "（雨水）.docx"), "kept");
                Assert.That(Import(road, "雨水"), Is.EqualTo("0000"));
                Assert.That(File.ReadAllText(Path.Combine(Reports, road + "（雨水）.docx")), Is.EqualTo("kept"));
                // No report of the type in the road's folder, no folder of the road, or a road that leaves the folders.
                Assert.That(Import(road, "污泥"), Is.EqualTo("EX1002"));
                Source(road, "2污泥", "其他.docx", "other");
                Assert.That(Import(road, "污泥"), Is.EqualTo("EX1001"));
                Assert.That(Import("..\\..\\" + road, "雨水"), Is.EqualTo("EX1001"));
                Assert.That(File.Exists(Path.Combine(Reports, road + "（污泥）.docx")), Is.False);
            }
            finally
            {
                Directory.Delete(Path.Combine(Root, "buffile", "检查资料", road), true);
                foreach (string file in Directory.GetFiles(Reports, road + "*"))
                    File.Delete(file);
            }
        }
    }
}
