/*
 * Tests that call the running site's report service, parse its XML answers and open the workbooks
 * it writes with NPOI to check single cells. Every request URL starts with Svc, and every path the
 * service returns is resolved against Root. Two tests change a template file on disk and write its
 * original bytes back in a finally block, so a failed assertion cannot leave the edited template
 * behind. One test builds a ReadXml.Recordset in process, without any request, to check how an
 * argument is quoted into SQL.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 325's report service (Services/Peldavia_MapGISCitySvr_ReportXLS/REST/ReportXLSREST.svc): the reports of
    /// ConfCenter/CityInterface/Conf/CityInterface/Config.xml that a scene shows, a report's template filled with the
    /// rows given (with its HTML preview), and an HTML table made a workbook (Excel's stand-in on NPOI).
    /// </summary>
    [TestFixture]
    public class ReportXLSTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_ReportXLS/REST/ReportXLSREST.svc/";
        /// <summary>
        /// Two directories above the test output directory; the site's files, templates and output
        /// folders are looked up below it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Matches by local name at any depth, so namespaces are ignored. When no element matches,
        /// First throws and the test ends with an exception, not an assertion message.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        [Test]
        public void ReportsAreListedByTheSceneTheirConditionsName()
        {
            XElement pipe = XElement.Parse(Site.Get(Svc + "ReportXLS/getValidReportList?keys=scene&values=pipe"));
            XElement report = pipe.Elements().Single(e => Value(e, "name") == "管长统计");
            Assert.That(Value(report, "id"), Is.EqualTo("0"));
            Assert.That(Value(report.Elements().Single(e => e.Name.LocalName == "args"), "id"), Is.EqualTo("values"));
            // A scene with no matching report answers an empty list element rather than an error.
            Assert.That(XElement.Parse(Site.Get(Svc + "ReportXLS/getValidReportList?keys=scene&values=gas")).Elements(), Is.Empty);
        }

        [Test]
        public void ReportTemplateIsFilledWithTheRowsGivenAndPreviewed()
        {
            // Rows are separated by ';' and fields by '-'. The string is escaped so the ';'
            // survives the query string.
            XElement made = XElement.Parse(Site.Get(Svc + "ReportXLS/GetExcelFile?reportIndex=0&keys=values&values=" +
                Uri.EscapeDataString("1-1-DN100-120;2-2-DN200-45") + "&force=true"));
            Assert.That(Value(made, "success"), Is.EqualTo("true"), Value(made, "msg"));
            // The url comes back encoded and site-relative. The leading '/' is trimmed because
            // Path.Combine drops Root when its second part is rooted.
            string file = Path.Combine(Root, Uri.UnescapeDataString(Value(made, "url")).TrimStart('/'));
            HSSFWorkbook book;
            using (var stream = File.OpenRead(file))
                book = new HSSFWorkbook(stream);
            var sheet = book.GetSheetAt(0);
            // Rows are zero-based. The first given row fills index 2 and its third field is DN100
            // in column 2; the second row fills index 3, and its fourth field 45 is in column 3.
            Assert.That(sheet.GetRow(2).GetCell(2).StringCellValue, Is.EqualTo("DN100"));
            Assert.That(sheet.GetRow(3).GetCell(3).StringCellValue, Is.EqualTo("45"));
            // Two rows were filled at indexes 2 and 3, so the footer that started below the list
            // is now at index 4.
            Assert.That(sheet.GetRow(4).GetCell(0).StringCellValue, Does.StartWith("数据来源"), "the rows below the list move down");
            Assert.That(File.ReadAllText(file + ".html"), Does.Contain("DN200"));

            XElement refused = XElement.Parse(Site.Get(Svc + "ReportXLS/GetExcelFile?reportIndex=7&keys=values&values=1-1-DN100-120&force=true"));
            Assert.That(Value(refused, "success"), Is.EqualTo("false"));
        }

        [Test]
        public void ListConditionKeepsTheRowsWhoseValueMatchesInItsCase()
        {
            string template = Path.Combine(Root, "web", "Services", "CityInterface", "Templates", "PipeLength.xls");
            // The template's bytes are kept so the finally block can restore them; other tests
            // read the same file.
            byte[] kept = File.ReadAllBytes(template);
            try
            {
                HSSFWorkbook withCondition;
                using (var stream = new MemoryStream(kept))
                    withCondition = new HSSFWorkbook(stream);
                // The list cell now carries the condition nname=DN200. Only the second given row
                // matches, so it is written at index 2 with its value 45.
                withCondition.GetSheetAt(0).GetRow(2).GetCell(0).SetCellValue("<Rs.id,position,nname,standard>(A3)[nname=DN200][]");
                using (var stream = File.Create(template))
                    withCondition.Write(stream);

                XElement made = XElement.Parse(Site.Get(Svc + "ReportXLS/GetExcelFile?reportIndex=0&keys=values&values=" +
                    Uri.EscapeDataString("1-1-DN100-120;2-2-DN200-45") + "&force=true"));
                Assert.That(Value(made, "success"), Is.EqualTo("true"), Value(made, "msg"));
                HSSFWorkbook book;
                using (var stream = File.OpenRead(Path.Combine(Root, Uri.UnescapeDataString(Value(made, "url")).TrimStart('/'))))
                    book = new HSSFWorkbook(stream);
                var sheet = book.GetSheetAt(0);
                // ?. turns a missing cell into null, so the test fails on the assertion instead of
                // throwing.
                Assert.That(sheet.GetRow(2).GetCell(2)?.StringCellValue, Is.EqualTo("DN200"), "the row the condition names is kept");
                Assert.That(sheet.GetRow(2).GetCell(3).StringCellValue, Is.EqualTo("45"));
            }
            finally
            {
                File.WriteAllBytes(template, kept);
            }
        }

        /// <summary>An expression report's argument goes into its SQL as a literal (its quotes doubled).</summary>
        [Test]
        public void AnExpressionReportsArgumentGoesIntoItsSqlAsALiteral()
        {
            var query = new ReadXml.Recordset("用户", "1", "exp", "SELECT * FROM 用户 WHERE 户名 = '{户名}'");
            query.paradict.Add("name", new ReadXml.Parameter("name", "户名", ReadXml.ReportCenterArgType.String, "O'NEIL"));
            // The single quote in O'NEIL is doubled inside the literal that replaces {户名}.
            Assert.That(query.Query(), Is.EqualTo("SELECT * FROM 用户 WHERE 户名 = 'O''NEIL'"));
        }

        /// <summary>The form's values are taken as sent, not URL-decoded (Tools.FillFromString).</summary>
        [Test]
        public void HtmlTableBecomesAWorkbookWithItsMergedCells()
        {
            string template = Path.Combine(Root, "web", "Services", "CityInterface", "Templates", "Html2ExcelTemplate.xls");
            byte[] kept = File.ReadAllBytes(template);
            try
            {
                // The body is sent without URL encoding. colspan="2" on the first cell should
                // become the merged region A1:B1.
                string html = "<table border=\"1\"><tr><td colspan=\"2\" style=\"center\">管长</td></tr><tr><td>DN100</td><td>120</td></tr></table>";
                XElement made = XElement.Parse(Site.Post(Svc + "TransHTML2Excel", "html=" + html + "&fileName=pipe325",
                    "application/x-www-form-urlencoded"));
                Assert.That(Value(made, "success"), Is.EqualTo("true"), Value(made, "msg"));
                // Only the file name of excelPath is used; the file is read from the export folder
                // under Root.
                string name = Path.GetFileName(Value(made, "excelPath"));
                HSSFWorkbook book;
                using (var stream = File.OpenRead(Path.Combine(Root, "BufFile", "OutFiles", "DownLoadFiles", "ExportedExcel", name)))
                    book = new HSSFWorkbook(stream);
                var sheet = book.GetSheetAt(0);
                Assert.That(sheet.GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("管长"));
                Assert.That(sheet.GetRow(1).GetCell(1).StringCellValue, Is.EqualTo("120"));
                Assert.That(sheet.GetMergedRegion(0).FormatAsString(), Is.EqualTo("A1:B1"));

                // Markup with no table is answered with success false.
                XElement refused = XElement.Parse(Site.Post(Svc + "TransHTML2Excel", "html=<div>x</div>&fileName=pipe325",
                    "application/x-www-form-urlencoded"));
                Assert.That(Value(refused, "success"), Is.EqualTo("false"));
            }
            finally
            {
                File.WriteAllBytes(template, kept);
            }
        }
    }
}
