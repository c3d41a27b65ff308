/*
 * Tests ExcelOper against an .xls template that Template writes into a fresh temporary folder per
 * test, which TearDown deletes with its contents. TypeLstLoadData fills the template's list
 * markers from the first table of a DataSet and writes the result into the same folder under a
 * numeric name. Each page named 第n页 holds as many rows as the marker's count, and the title cell
 * is copied onto every page.
 */
using System;
using System.Data;
using System.IO;
using ExcelTemplateLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>217_ExcelTemplateLib through its class; its caller, 263's water-cut report (PipeApplication), is not yet in the build.</summary>
    [TestFixture]
    public class ExcelTemplateLibTests
    {
        private string folder;

        [SetUp]
        public void MakeFolder()
        {
            folder = Path.Combine(Path.GetTempPath(), "exceltemplate-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
        }

        [TearDown]
        public void RemoveFolder()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>A template whose list holds two rows a page: title in A1, list markers in row 3.</summary>
        private string Template()
        {
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("停水区域");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("停水区域报表");
            IRow row = sheet.CreateRow(2);
            // [列表2] marks a list of two rows per page; ReadLstNum reads the number out of the
            // bracket.
            row.CreateCell(0).SetCellValue("[列表2]<区域>");
            row.CreateCell(1).SetCellValue("[列表2]<户数>");
            string file = Path.Combine(folder, "template.xls");
            using (var fs = File.Create(file))
                book.Write(fs);
            return file;
        }

        [Test]
        public void ListRowsFillTheTemplateInPagesOfItsListSize()
        {
            var ds = new DataSet();
            DataTable table = ds.Tables.Add();
            table.Columns.Add("区域");
            table.Columns.Add("户数");
            // 停水区域截图 has no marker in the template. The fill works all the same and simply leaves
            // that column out.
            table.Columns.Add("停水区域截图");
            // The trailing space in "东区 " is expected to be gone in the output, so cell values are
            // trimmed.
            table.Rows.Add("东区 ", "12");
            table.Rows.Add("西区", "7");
            table.Rows.Add("南区", "30");

            string name = ExcelOper.TypeLstLoadData(Template(), ds, folder);

            Assert.That(name, Does.Match(@"^\d+\.xls$"));
            HSSFWorkbook result;
            using (var fs = File.OpenRead(Path.Combine(folder, name)))
                result = new HSSFWorkbook(fs);
            // Three rows at two per page make two pages.
            Assert.That(result.NumberOfSheets, Is.EqualTo(2));
            ISheet page1 = result.GetSheet("第1页"), page2 = result.GetSheet("第2页");
            Assert.That(page1.GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("停水区域报表"));
            Assert.That(page1.GetRow(2).GetCell(0).StringCellValue, Is.EqualTo("东区"));
            Assert.That(page1.GetRow(3).GetCell(1).StringCellValue, Is.EqualTo("7"));
            Assert.That(page2.GetRow(2).GetCell(0).StringCellValue, Is.EqualTo("南区"));
            Assert.That(page2.GetRow(2).GetCell(1).StringCellValue, Is.EqualTo("30"));
            // The second page holds only the third row, so row 3 stays empty.
            Assert.That(page2.GetRow(3)?.GetCell(0), Is.Null);
        }

        [Test]
        public void ListRowsFillingWholePagesAddNoEmptyPage()
        {
            var ds = new DataSet();
            DataTable table = ds.Tables.Add();
            table.Columns.Add("区域");
            table.Columns.Add("户数");
            // Two rows fill exactly one page, so no empty second page is made.
            table.Rows.Add("东区", "12");
            table.Rows.Add("西区", "7");

            string name = ExcelOper.TypeLstLoadData(Template(), ds, folder);

            using (var fs = File.OpenRead(Path.Combine(folder, name)))
                Assert.That(new HSSFWorkbook(fs).NumberOfSheets, Is.EqualTo(1));
        }

        [Test]
        public void ListMarkerWithoutARowCountIsATemplateError()
        {
            Assert.That(ExcelOper.ReadLstNum("[列表12]<区域>"), Is.EqualTo(12));
            // A marker without a number is a template error and throws with this message.
            Assert.That(() => ExcelOper.ReadLstNum("[列表]<区域>"), Throws.Exception.With.Message.EqualTo("模板定义错误，请检查！"));
        }
    }
}
