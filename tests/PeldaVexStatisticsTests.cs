/*
 * Tests the maintenance service's statistics endpoints by writing rows straight into the
 * statistics tables and then reading them back through the Statistics REST paths, either as JSON
 * lists or as exported .xls workbooks. Each test tags its rows with a random value from Own and
 * filters its query by that value, so rows left by other tests or earlier runs do not change the
 * counts. Get adds the service root to every path and parses the reply. List replies carry
 * totalRcdNum and getMe, and refusals carry say.statusCode. Workbook opens an export's returned
 * file, and NoMergedRegionsOverlap checks that file's merged cells pair by pair.
 */
using System;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 054_CityServerMaintenancePeldaVex's statistics (StatisticsManageOper, Statistics/...) on the tables of
    /// schema/054_CityServerMaintenancePeldaVex_stats.sql, each test with its own patroller, place or text.
    /// </summary>
    [TestFixture]
    public class PeldaVexStatisticsTests
    {
        /// <summary>
        /// Operations are appended straight after the trailing slash, so each test names only the
        /// operation and its query string.
        /// </summary>
        private const string Service = "/rest/services/maintenance/peldavex.svc/Statistics/";

        private static JObject Get(string path) => JObject.Parse(Site.Get(Service + path));

        private static readonly Random Rnd = new Random();

        /// <summary>
        /// Appends a six-digit number from 100000 to 999999, so Own("GD") gives something like
        /// GD482913.
        /// </summary>
        private static string Own(string prefix) => prefix + Rnd.Next(100000, 999999);

        [Test]
        public void ThePeriodicChecksOfWellsSiphonsAndPipesAreListedByPatroller()
        {
            // man is stored as it is, and who is its percent-encoded form, because the Chinese
            // characters cannot go into the query string unescaped.
            string man = Own("巡查员"), who = Uri.EscapeDataString(man);
            // All three records share one patroller, so each list filtered by patrolMan sees
            // exactly its own one row.
            Execute("insert into 检查井定期巡查表 (GIS编号, 位置, 反馈人, 反馈时间, 水位) values (N'J1', N'东路', @p0, '2024-05-01 09:00:00', N'1.5')", man);
            Execute("insert into 倒虹管定期检查记录表 (上游井号, 下游井号, 位置, 反馈人, 反馈时间) values (N'S1', N'S2', N'东路', @p0, '2024-05-01 10:00:00')", man);
            Execute("insert into 管道定期检查记录表 (GIS编号, 位置, 反馈人, 反馈时间, 病害) values (N'G1', N'东路', @p0, '2024-05-01 11:00:00', N'破损')", man);

            // Every filter parameter is sent even when empty, and only patrolMan narrows the
            // result. The reply's 检查人员 must echo the value written as 反馈人.
            JObject wells = Get("GetCheckWellDrainageFacilityList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&station=&location=&department=&patrolMan=" + who + "&isDisease=");
            Assert.That((int)wells["totalRcdNum"], Is.EqualTo(1), wells.ToString());
            Assert.That((string)wells["getMe"][0]["检查人员"], Is.EqualTo(man));
            JObject siphons = Get("GetInvertedSiphonInfoList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&location=&department=&patrolMan=" + who + "&isDisease=");
            Assert.That((string)siphons["getMe"][0]["上游井号"], Is.EqualTo("S1"), siphons.ToString());
            // The same operation serves several facility kinds, and deviceType picks which one.
            // Here it picks the pipe records.
            JObject pipes = Get("GetDrainageFacilityList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&location=&department=&patrolMan=" + who + "&isDisease=&deviceType=" + Uri.EscapeDataString("管道"));
            Assert.That((int)pipes["totalRcdNum"], Is.EqualTo(1), pipes.ToString());
            // The export returns the generated file's path as the first element of getMe, not the
            // rows themselves.
            JObject export = Get("ExportCheckWellDrainageFacilityUrl?dateFrom=&dateTo=&station=&location=&department=&patrolMan=" + who + "&isDisease=");
            Assert.That((string)export["getMe"][0], Does.EndWith(".xls"), export.ToString());
            // Refused: a facility list without its device type names no table.
            Assert.That((string)Get("GetDrainageFacilityList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&location=&department=&patrolMan=" + who + "&isDisease=&deviceType=")["say"]["statusCode"], Is.EqualTo("1008"));
        }

        [Test]
        public void IllegalDrainageAtSitesIsListedWithoutVoidEvents()
        {
            string man = Own("巡查员"), site = Own("工地");
            // This row has the site's own name and a handled status, so it is the one the list
            // must show.
            Execute("insert into 违法排水问题事件表 (事件编号, 工地名称, 工地类别, 上报人名称, 上报时间, 事件状态) values (@p0, @p1, N'地铁工地', @p2, '2024-05-02 09:00:00', N'已处理')", Own("WF"), site, man);
            // Same reporter, but the status is 无效, so the list must leave this row out and
            // totalRcdNum stays at 1.
            Execute("insert into 违法排水问题事件表 (事件编号, 工地名称, 上报人名称, 上报时间, 事件状态) values (@p0, N'作废工地', @p1, '2024-05-02 10:00:00', N'无效')", Own("WF"), man);
            JObject list = Get("GetConstructAndIllegalDetailList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&patrolMan=" + Uri.EscapeDataString(man) + "&eventInfo=&illegalType=");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1), list.ToString());
            Assert.That((string)list["getMe"][0]["工程名称"], Is.EqualTo(site));
        }

        [Test]
        public void FloodRescuesAndLargeMaintenanceProjectsAreListedWithoutRemovedOnes()
        {
            string text = Own("积水"), project = Own("XM");
            Execute("insert into 警情信息表 (事件编号, 事件内容, 上报人名称, 上报时间, 事件状态) values (@p0, @p1, N'李四', '2024-06-01 09:00:00', N'已处理')", Own("JQ"), text);
            // Same text as the first alert, but 是否删除 is set to 1, so it must not be counted.
            Execute("insert into 警情信息表 (事件编号, 事件内容, 上报人名称, 上报时间, 事件状态, 是否删除) values (@p0, @p1, N'李四', '2024-06-01 10:00:00', N'已处理', 1)", Own("JQ"), text);
            JObject rescues = Get("GetFloodRiskDealList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&station=&eventInfo=" + Uri.EscapeDataString(text));
            Assert.That((int)rescues["totalRcdNum"], Is.EqualTo(1), rescues.ToString());

            string order = Own("GD");
            // The event and its handling row are joined by 工单编号. The listed 实施单位 is read from the
            // handling row's 养护维修单位.
            Execute("insert into 大型养护事件信息表 (事件编号, 项目编号, 养护维修任务名称, 计划开始时间, 计划结束时间, 事件状态, 工单编号) values (@p0, @p1, N'隧道清淤', '2024-06-01', '2024-06-30', N'处理中', @p2)", Own("DX"), project, order);
            Execute("insert into 大型养护处理信息表 (养护维修人名称, 养护维修单位, 负责人名称, 工单编号) values (N'王五', N'养护一队', N'赵六', @p0)", order);
            JObject tasks = Get("GetSpecialTunnelTaskList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&eventType=&eventInfo=" + project);
            Assert.That((string)tasks["getMe"][0]["实施单位"], Is.EqualTo("养护一队"), tasks.ToString());
            // A project with no handling record is not listed.
            Execute("insert into 大型养护事件信息表 (事件编号, 项目编号, 事件状态, 工单编号) values (@p0, @p1, N'处理中', @p2)", Own("DX"), project + "N", Own("GD"));
            // The lookup for the suffixed project returns 0 even though its event row exists,
            // because that row has no handling record.
            Assert.That((int)Get("GetSpecialTunnelTaskList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&eventType=&eventInfo=" + project + "N")["totalRcdNum"], Is.EqualTo(0));
        }

        [Test]
        public void TheFacilitiesMaintainedInAPeriodAreCountedByPlace()
        {
            string place = Own("路段");
            // The ledger row is placed at the test's own 路段 with layer 雨水井, and it is the only row
            // there.
            Execute("insert into 检查井台账表 (位置, GIS图层) values (@p0, N'雨水井')", place);
            object well = Scalar("select ID from 检查井台账表 where 位置 = @p0", place);
            // The task points at the well through 计划ID and covers all of July 2024, the period
            // queried next.
            Execute("insert into 检查井任务表 (计划ID, 任务编号, 开始时间, 结束时间) values (@p0, @p1, '2024-07-01', '2024-07-31')", well, Own("RW"));
            JObject counts = Get("GetFacilityStatisticalInfo?dateFrom=2024-07-01&dateTo=2024-07-31&facilityType=&location=&eventInfo=");
            JToken row = null;
            // The statistics cover every place, so the loop scans for this test's place. If
            // several rows match, the last one wins.
            foreach (JToken r in counts["getMe"]) if ((string)r["位置"] == place) row = r;
            Assert.That(row, Is.Not.Null, counts.ToString());
            // The expected counts are 1 well in total, 1 under 雨水井 and 0 under 污水井, because of the
            // ledger row's layer.
            Assert.That(new[] { (int)row["检查井"], (int)row["雨水井"], (int)row["污水井"] }, Is.EqualTo(new[] { 1, 1, 0 }));
            // Outside the period its task is not counted.
            JObject before = Get("GetFacilityStatisticalInfo?dateFrom=2024-01-01&dateTo=2024-01-31&facilityType=&location=&eventInfo=");
            // If the place is missing from the January rows, nothing is asserted and the check
            // passes as well.
            foreach (JToken r in before["getMe"]) if ((string)r["位置"] == place) Assert.That((int)r["检查井"], Is.EqualTo(0));
        }

        [Test]
        public void TheWellWaterLevelsFedBackByPatrolTasksAreListed()
        {
            string man = Own("巡查员"), well = Own("SW");
            Execute("insert into 井水位定期检查记录表 (GIS编号, GIS坐标, 位置, 反馈人, 反馈时间, 水位) values (@p0, '1,1', N'东路', @p1, '2024-05-03 09:00:00', N'0.8')", well, man);
            object id = Scalar("select ID from 井水位定期检查记录表 where GIS编号 = @p0", well);
            // FeedbackID links the patrol task point to the record's ID. Without this row the
            // record is not listed.
            Execute("insert into CIV_PATROL_TASK_POINT (FeedbackID, FieldValue) values (@p0, @p1)", id, well);
            // A record no patrol task fed back is not listed.
            Execute("insert into 井水位定期检查记录表 (GIS编号, GIS坐标, 位置, 反馈人, 反馈时间) values (@p0, '1,1', N'东路', @p1, '2024-05-03 10:00:00')", well + "X", man);
            // Both records share the patroller, but only the linked one counts, so the total is 1.
            JObject levels = Get("GetPipelineWaterLevelList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&location=&department=&patrolMan=" + Uri.EscapeDataString(man));
            Assert.That((int)levels["totalRcdNum"], Is.EqualTo(1), levels.ToString());
        }

        [Test]
        public void SpecialRepairsAndFloodSeasonChecksAreListedByTheirText()
        {
            string text = Own("专项"), order = Own("GD");
            Execute("insert into 专项维修立项信息表 (事件编号, 事件状态, 任务来源, 立项编号, 立项申请项目名称, 项目描述, 立项时间, 工单编号) values (@p0, N'处理中', N'计划', @p1, N'泵站维修', @p2, '2024-05-04', @p3)", Own("ZX"), Own("LX"), text, order);
            // Joined by 工单编号, the dispatch row's 施工单位 becomes the listed 实施单位.
            Execute("insert into 专项维修调度审核表 (工单编号, 施工单位, 项目负责人) values (@p0, N'维修一队', N'赵六')", order);
            JObject repairs = Get("GetFacilitySpecialTasksList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&taskSource=&eventInfo=" + Uri.EscapeDataString(text) + "&station=");
            Assert.That((string)repairs["getMe"][0]["实施单位"], Is.EqualTo("维修一队"), repairs.ToString());
            // The repair's task source is 计划, so filtering by 应急 with the same text must return
            // nothing.
            Assert.That((int)Get("GetFacilitySpecialTasksList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&taskSource=" + Uri.EscapeDataString("应急") + "&eventInfo=" + Uri.EscapeDataString(text) + "&station=")["totalRcdNum"], Is.EqualTo(0));

            string check = Own("汛前");
            Execute("insert into 防汛准备立项信息表 (事件编号, 事件名称, 防汛准备内容, 立项时间, 事件状态, 工单编号) values (@p0, N'防汛准备', @p1, '2024-05-05', N'处理中', @p2)", Own("FX"), check, Own("GD"));
            Execute("insert into 汛前设备保养事件表 (事件编号, 事件名称, 保养要求, 上报时间, 事件状态, 工单编号) values (@p0, N'设备保养', @p1, '2024-05-05', N'处理中', @p2)", Own("BY"), check, Own("GD"));
            // The list combines preparation and maintenance events. This third row has the status
            // 无效, so only the first two give the total of 2.
            Execute("insert into 汛前设备保养事件表 (事件编号, 事件名称, 保养要求, 上报时间, 事件状态) values (@p0, N'设备保养', @p1, '2024-05-05', N'无效')", Own("BY"), check);
            JObject checks = Get("GetFloodControlCheckList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&eventType=&eventInfo=" + Uri.EscapeDataString(check));
            Assert.That((int)checks["totalRcdNum"], Is.EqualTo(2), checks.ToString());
        }

        private static NPOI.HSSF.UserModel.HSSFWorkbook Workbook(JObject export)
        {
            // The status is checked first, so a refused export fails here with the whole reply
            // instead of failing on a missing path.
            Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
            // Export paths are resolved from the folder two levels above the test binaries.
            // Backslashes become forward slashes so the path also opens on non-Windows systems.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            // HSSFWorkbook reads the whole .xls from the stream, so the file can be closed as soon
            // as it is built.
            using (var file = System.IO.File.OpenRead(root + ((string)export["getMe"][0]).Replace('\\', '/')))
                return new NPOI.HSSF.UserModel.HSSFWorkbook(file);
        }

        /// <summary>Excel refuses a sheet whose merged regions overlap.</summary>
        private static void NoMergedRegionsOverlap(NPOI.SS.UserModel.ISheet sheet)
        {
            // Every pair is compared once. Two regions are disjoint when one lies wholly above,
            // below, left or right of the other.
            for (int a = 0; a < sheet.NumMergedRegions; a++)
                for (int b = a + 1; b < sheet.NumMergedRegions; b++)
                {
                    var x = sheet.GetMergedRegion(a);
                    var y = sheet.GetMergedRegion(b);
                    Assert.That(x.FirstRow > y.LastRow || y.FirstRow > x.LastRow || x.FirstColumn > y.LastColumn || y.FirstColumn > x.LastColumn, Is.True,
                        sheet.SheetName + ": " + x.FormatAsString() + " overlaps " + y.FormatAsString());
                }
        }

        [Test]
        public void TheTunnelAndFloodReportsWriteTwoRecordsAPageAndCountEachKindOnce()
        {
            string kind = Own("隧道设施");
            // The two events share one fault kind: one is handled and one is pending. Both fall
            // inside the May 2024 range exported next.
            Execute("insert into 隧道问题事件表 (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 故障设施类型, 事件类型, 隧道名称) values " +
                "(N'隧道故障上报', @p0, N'已处理', N'张三', '2024-05-01 09:00:00', @p2, N'损坏', N'一号隧道'), (N'隧道故障上报', @p1, N'待处理', N'张三', '2024-05-02 09:00:00', @p2, N'损坏', N'一号隧道')", Own("SD"), Own("SD"), kind);
            var tunnels = Workbook(Get("ExportTunnelPatrolAndDealUrl?dateFrom=2024-05-01&dateTo=2024-05-31&eventType=&eventInfo=" + Uri.EscapeDataString(kind)));
            // One statistics row for the kind: its two problems, one of them handled.
            var stats = tunnels.GetSheet("统计表");
            // Row 4, the fifth row, holds the kind in column 2 and its total and handled counts in
            // columns 4 and 5. Joined, they give "2/1".
            Assert.That(new[] { stats.GetRow(4).GetCell(2).StringCellValue, stats.GetRow(4).GetCell(4).NumericCellValue + "/" + stats.GetRow(4).GetCell(5).NumericCellValue },
                Is.EqualTo(new[] { kind, "2/1" }));
            // The row just after the single data row is the sign-off line, which shows that the
            // kind was written only once.
            Assert.That(stats.GetRow(5).GetCell(0).StringCellValue, Does.StartWith("填表人"));
            // Both records on the tunnels' record sheet, two a page.
            Assert.That(tunnels.GetSheet("隧道").GetRow(9).GetCell(0).NumericCellValue, Is.EqualTo(2));
            NoMergedRegionsOverlap(tunnels.GetSheet("隧道"));

            string text = Own("积水");
            // Two June alerts share one text, so the flood export's detail sheet holds both and
            // its merged cells are checked.
            Execute("insert into 警情信息表 (事件编号, 事件内容, 上报人名称, 上报时间, 事件状态) values (@p0, @p2, N'李四', '2024-06-01 09:00:00', N'已处理'), (@p1, @p2, N'李四', '2024-06-02 09:00:00', N'处理中')", Own("JQ"), Own("JQ"), text);
            NoMergedRegionsOverlap(Workbook(Get("ExportFloodRiskDealStatisticUrl?dateFrom=2024-06-01&dateTo=2024-06-30&station=&eventInfo=" + Uri.EscapeDataString(text))).GetSheet("详表"));
        }
    }
}
