/*
 * Exercises the water cut-off service against SQL Server. A reporting user is inserted straight
 * into FLOW_USERS, then the cut-off is inserted, updated, read, deleted and exported over HTTP and
 * the XML answers are checked. Xml turns a reply that is not XML into an assertion failure that
 * shows the reply text. Value reads the first descendant with a given local name, however deeply
 * it is nested. Form builds a url-encoded body from alternating names and values.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 137's water cut-off service (Services/Peldavia_MapGISCitySvr_PipeApplication/REST/PipeApplicationREST.svc) through its plug-in
    /// (263's PipeApplication, group "PipeApplication"): a cut-off reported with its area, read, changed and deleted; its reporter.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PipeApplicationTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_PipeApplication/REST/PipeApplicationREST.svc/";

        /// <summary>
        /// An error page or plain message fails the test with its text instead of an XmlException.
        /// </summary>
        private static XElement Xml(string text)
        {
            try { return XElement.Parse(text); }
            catch (System.Xml.XmlException) { throw new AssertionException(text); }
        }

        private static string Value(XElement e, string name)
        {
            // Matching by local name ignores namespaces; First throws when the field is missing.
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        private static string Form(params string[] pairs)
        {
            // pairs alternates name, value; only values are escaped, and an odd last entry is
            // dropped by the integer division.
            return string.Join("&", Enumerable.Range(0, pairs.Length / 2).Select(i => pairs[2 * i] + "=" + Uri.EscapeDataString(pairs[2 * i + 1])));
        }

        [Test]
        public void CutOffIsReportedReadChangedAndDeleted()
        {
            // SCOPE_IDENTITY cast to int returns the id of the user just inserted, which becomes
            // SubmiterID.
            int user = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p1); SELECT CAST(SCOPE_IDENTITY() AS int)", "停水18", "ts18"));
            // The body is form-encoded though it is sent as text/plain.
            XElement added = Xml(Site.Post(Svc + "InsertWaterInfo?f=xml", Form("SubmiterID", user.ToString(), "PlanSTime", "2026-06-01 08:00:00", "EndTime", "2026-06-01 10:00:00",
                "Comments", "换阀", "Maintainer", "王五", "AreaName", "停水区18", "AreaRange", "0,0,10,0,10,10", "AreaType", "1"), "text/plain"));
            Assert.That(Value(added, "IsSuccess"), Is.EqualTo("true"), Value(added, "Msg"));
            string id = Value(added, "ID"), area = Value(added, "AreaID");
            // TimeLength is in minutes: 08:00 to 10:00 gives 120. SubmiterName comes from the
            // FLOW_USERS row.
            Assert.That(Value(added, "TimeLength") + " " + Value(added, "SubmiterName"), Is.EqualTo("120 停水18"));

            // The update blanks several fields, and the read-back still shows the first
            // Maintainer, so blank fields leave stored values unchanged.
            Func<string, XElement> update = inArea => Xml(Site.Post(Svc + "UpdateWaterInfo?f=xml", Form("SubmiterID", user.ToString(), "PlanSTime", "", "PlanETime", "", "Comments", "换阀并冲洗",
                "Maintainer", "", "AreaName", "停水区18", "AreaRange", "0,0,20,0,20,20", "AreaType", "1", "SubmitTime", "", "STime", "", "ETime", "", "ID", id, "AreaID", inArea), "text/plain"));
            // AreaID 0 matches no area, so the update fails.
            Assert.That(Value(update("0"), "IsSuccess"), Is.EqualTo("false"), "no area 0");
            XElement change = update(area);
            Assert.That(Value(change, "IsSuccess"), Is.EqualTo("true"), Value(change, "Msg"));
            XElement read = Xml(Site.Get(Svc + "GetWaterInfo?IDList=" + id + "&IsOnlyCur=false"));
            Assert.That(Value(read, "Comments") + " " + Value(read, "AreaRange") + " " + Value(read, "Maintainer"), Is.EqualTo("换阀并冲洗 0,0,20,0,20,20 王五"));
            Assert.That(Value(Xml(Site.Get(Svc + "GetUsersInfo?IDList=" + user)), "UserName"), Is.EqualTo("停水18"));

            Assert.That(Value(Xml(Site.Get(Svc + "DeleteWaterInfo?IDList=" + id)), "IsSuccess"), Is.EqualTo("true"));
            // After deletion the read returns no ID element at all.
            Assert.That(Xml(Site.Get(Svc + "GetWaterInfo?IDList=" + id + "&IsOnlyCur=false")).Descendants().Any(e => e.Name.LocalName == "ID"), Is.False);
        }

        [Test]
        public void CutOffOfAReporterWhoIsNoUserIsAnsweredWithItself()
        {
            // A SubmiterID with no FLOW_USERS row is still accepted, and the reply echoes the
            // cut-off's own fields. One hour gives a TimeLength of 60.
            XElement added = Xml(Site.Post(Svc + "InsertWaterInfo?f=xml", Form("SubmiterID", "959918", "PlanSTime", "2026-07-01 08:00:00", "EndTime", "2026-07-01 09:00:00",
                "Comments", "无名上报", "Maintainer", "钱七", "AreaName", "停水区无名18", "AreaRange", "0,0,5,0,5,5", "AreaType", "1"), "text/plain"));
            Assert.That(Value(added, "IsSuccess"), Is.EqualTo("true"), Value(added, "Msg"));
            Assert.That(Value(added, "AreaName") + " " + Value(added, "Comments") + " " + Value(added, "TimeLength"), Is.EqualTo("停水区无名18 无名上报 60"));
        }

        [Test]
        public void ExportFormNamesTheArgumentsOfItsExportAndNoneForAnotherId()
        {
            // args lists the Name attributes of the Arg elements in order, and gives an empty
            // string for an unknown export.
            Func<string, string> args = id => string.Join(",", Xml(Site.Get(Svc + "GetExportForm?id=" + id)).Descendants()
                .Where(e => e.Name.LocalName == "Arg").Select(e => (string)e.Attribute("Name")));
            Assert.That(args("ExportWaterInfo"), Is.EqualTo("STime,ETime,IsOnlyCur"));
            Assert.That(args("NoSuchExport18"), Is.EqualTo(""));
        }

        [Test]
        public void CutOffsAreExportedIntoTheReportWorkbookAndOnlyUnfinishedOnesWhenAsked()
        {
            int user = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p1); SELECT CAST(SCOPE_IDENTITY() AS int)", "停水导出18", "tsdc18"));
            // One cut-off ended long ago; the other runs far into the future, so it is still
            // current.
            foreach (var cut in new[] { new[] { "停水导出区18旧", "2020-03-18 08:00:00", "2020-03-18 10:00:00" }, new[] { "停水导出区18新", "2020-03-18 09:00:00", "2099-03-18 10:00:00" } })
                Assert.That(Value(Xml(Site.Post(Svc + "InsertWaterInfo?f=xml", Form("SubmiterID", user.ToString(), "PlanSTime", cut[1], "EndTime", cut[2], "Comments", "导出18",
                    "Maintainer", "赵六", "AreaName", cut[0], "AreaRange", "0,0,10,0,10,10", "AreaType", "1"), "text/plain")), "IsSuccess"), Is.EqualTo("true"));

            Func<string, string[]> export = query =>
            {
                // The reply's text is a relative download path.
                string url = Xml(Site.Get(Svc + "ExportWaterInfo?STime=" + Uri.EscapeDataString("2020-03-18 00:00:00") + query)).Value;
                Assert.That(url, Does.StartWith("DownLoadFiles/"));
                // A leading slash makes the path site-relative for the download.
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new System.IO.MemoryStream(Site.GetBytes("/" + url))).GetSheetAt(0);
                // Row 1 holds the column headings, and data rows start at row 2.
                Assert.That(sheet.GetRow(1).GetCell(0).StringCellValue, Is.EqualTo("区域名称"));
                // Range(2, LastRowNum - 1) covers rows 2 to LastRowNum, for example rows 2 to 5
                // when LastRowNum is 5. Math.Max keeps the count from going negative on a sheet
                // with no data rows. Other tests' rows are filtered out by area name.
                return Enumerable.Range(2, Math.Max(0, sheet.LastRowNum - 1)).Select(r => sheet.GetRow(r).GetCell(0).StringCellValue + " " + sheet.GetRow(r).GetCell(1).StringCellValue)
                    .Where(row => row.StartsWith("停水导出区18")).OrderBy(row => row).ToArray();
            };
            // An empty ETime sets no upper bound, so both cut-offs are exported.
            Assert.That(export("&ETime=&IsOnlyCur=false"), Is.EqualTo(new[] { "停水导出区18新 停水导出18", "停水导出区18旧 停水导出18" }));
            // With ETime set, the cut-off that ends far in the future drops out.
            Assert.That(export("&ETime=" + Uri.EscapeDataString("2020-03-19 00:00:00") + "&IsOnlyCur=false"), Is.EqualTo(new[] { "停水导出区18旧 停水导出18" }));
            // IsOnlyCur=true keeps only the cut-off that has not yet ended.
            Assert.That(export("&ETime=&IsOnlyCur=true"), Is.EqualTo(new[] { "停水导出区18新 停水导出18" }));
        }
    }
}
