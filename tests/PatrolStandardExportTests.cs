using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 181's patrol standard (PatrolStandardRest.svc): the operations platform's daily workbook and the one-map's maintenance
    /// counts of a station's areas, each on rows of its own (a day of a far year; the maintenance businesses of its own tables).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolStandardExportTests
    {
        private const string Svc = "/MapGISCitySvr_Patrol_Standard.Common/PatrolStandardRest.svc/";
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static XElement Call(string query)
        {
            return XElement.Parse(Site.Get(Svc + query));
        }

        private static int Int(string sql, params object[] values)
        {
            return Convert.ToInt32(WorkflowData.Scalar(sql, values));
        }

        /// <summary>A workbook's first sheet as the program wrote it: the rows' cells as text (the answer's path under the site).</summary>
        private static string[][] Workbook(XElement answer)
        {
            Assert.That(V(answer, "statusCode"), Is.EqualTo("0000"), answer.ToString());
            string path = Path.Combine(Root, answer.Descendants().First(e => e.Name.LocalName == "string").Value.Replace('\\', '/').TrimStart('/'));
            using (var file = File.OpenRead(path))
            {
                var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(file).GetSheetAt(0);
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Where(r => r != null).Select(r => r.Cells.Select(c => c.ToString()).ToArray()).ToArray();
            }
        }

        /// <summary>
        /// The operations platform's workbook (GetOperationManagementPlatformDataStatisticsExportUrl), a row a day of the span: the
        /// average hours and kilometres online of the users online that day (of each one's whole hours and kilometres, as the SQL
        /// casts them to bigint), the pipe reached that day, and the events of each configured kind reported before the day by state
        /// (here 险情上报, its configuration this test's own, others' set aside); a span that ends before it starts has no workbook.
        /// </summary>
        [Test]
        public void TheOperationsWorkbookCountsEachDaysTimeOnlinePipeReachedAndEventsAndAnEmptySpanIsRefused()
        {
            string name = ProjectFlowData.Unique("运营"), table = "S181_" + name;
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0), (@p1, @p1)", name, name + "乙");
            int a = Int("SELECT 用户ID FROM FLOW_USERS WHERE 名称 = @p0", name), b = Int("SELECT 用户ID FROM FLOW_USERS WHERE 名称 = @p0", name + "乙");
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 在线时长, 在线里程) VALUES (@p0, '1961-04-10', 7200000, 2500000), (@p1, '1961-04-10', 3600000, 0)", a, b);
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, Type, Lenth, IsArrive, ArriveTime) VALUES (-181, 2, 2500, 1, @p0), (-181, 2, 700, 0, @p0), (-181, 1, 900, 1, @p0)", new DateTime(1961, 4, 10, 9, 0, 0));
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件状态 nvarchar(20), 上报时间 datetime, 是否删除 int)");
            WorkflowData.Execute("INSERT INTO " + table + " (事件状态, 上报时间, 是否删除) VALUES (N'待处理', @p0, 0), (N'处理中', @p0, NULL), (N'已处理', @p0, 0), (N'待处理', @p0, 1), (N'待处理', @p1, 0)",
                new DateTime(1961, 4, 10, 9, 0, 0), new DateTime(1961, 4, 11, 9, 0, 0));
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 事件名称 = N'险情上报#181' WHERE 事件名称 = N'险情上报'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (N'险情上报', @p0)", table);
            try
            {
                string[][] rows = Workbook(Call("GetOperationManagementPlatformDataStatisticsExportUrl?dateFrom=1961-04-10&dateTo=1961-04-11"));
                Assert.That(rows.Skip(4).Select(r => r[0]), Is.EqualTo(new[] { "1961年4月10日", "1961年4月11日" }));
                Func<string, double?> number = s => s == "" ? (double?)null : double.Parse(s);
                Assert.That(rows[4].Skip(1).Take(3).Select(number), Is.EqualTo(new double?[] { 1.5, 1.0, 2.5 }), "the day's users online on average (of their whole hours and km) and pipe reached");
                Assert.That(rows[5].Skip(1).Take(3).Select(number), Is.EqualTo(new double?[] { null, null, null }), "nobody online nor pipe reached the next day");
                Assert.That(rows[4].Skip(44).Take(4), Is.EqualTo(new[] { "0", "0", "0", "0" }), "no event reported before the first day");
                Assert.That(rows[5].Skip(44).Take(4), Is.EqualTo(new[] { "3", "1", "1", "1" }), "the first day's events not deleted: all, pending, in hand, dealt with");
                Assert.That(V(Call("GetOperationManagementPlatformDataStatisticsExportUrl?dateFrom=1961-04-11&dateTo=1961-04-10"), "statusCode"), Is.EqualTo("0001"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = @p0", table);
                WorkflowData.Execute("UPDATE 工单事件配置表 SET 事件名称 = N'险情上报' WHERE 事件名称 = N'险情上报#181'");
                WorkflowData.Execute("DROP TABLE " + table);
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE TaskID = -181");
                WorkflowData.Execute("DELETE FROM PATROLSTATISTICS WHERE 用户编号 IN (@p0, @p1)", a, b);
                WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", a, b);
            }
        }

        /// <summary>
        /// The one-map's maintenance counts of a station's areas (GetEquipmentYHInfoList): the regulators' and valves' maintenance
        /// tasks whose ledger lies in the area, and those done, of the tasks of the span when one table pair is configured per
        /// business, of all tasks of every pair when there are more (the configuration this test's own, others' set aside); a
        /// station without areas has no row.
        /// </summary>
        [Test]
        public void AStationsAreasCountTheirMaintenanceTasksOfTheSpanInOneOrSeveralConfiguredTables()
        {
            string name = ProjectFlowData.Unique("养护图"), station = "站点_" + name, span = "&dateFrom=2087-03-05&dateTo=2087-03-20";
            string[] tables = { "L181R_" + name, "T181R_" + name, "L181V_" + name, "T181V_" + name, "L181S_" + name, "T181S_" + name };
            for (int i = 0; i < tables.Length; i += 2)
            {
                WorkflowData.Execute("CREATE TABLE " + tables[i] + " (ID int IDENTITY(1,1) PRIMARY KEY, 坐标位置 nvarchar(100))");
                WorkflowData.Execute("CREATE TABLE " + tables[i + 1] + " (ID int IDENTITY(1,1) PRIMARY KEY, 计划ID int, 是否完成 int, 开始时间 datetime, 结束时间 datetime)");
            }
            // Regulators: one inside the area with two tasks of the span (one done) and one done before it, one outside; a valve inside, done.
            WorkflowData.Execute("INSERT INTO " + tables[0] + " (坐标位置) VALUES ('10,10'), ('500,500')");
            WorkflowData.Execute("INSERT INTO " + tables[1] + " (计划ID, 是否完成, 开始时间, 结束时间) VALUES (1, 1, @p0, @p1), (1, 0, @p0, @p1), (1, 1, @p2, @p3), (2, 0, @p0, @p1)",
                new DateTime(2087, 3, 1), new DateTime(2087, 3, 10), new DateTime(2087, 1, 1), new DateTime(2087, 1, 31));
            WorkflowData.Execute("INSERT INTO " + tables[2] + " (坐标位置) VALUES ('20,20')");
            WorkflowData.Execute("INSERT INTO " + tables[3] + " (计划ID, 是否完成, 开始时间, 结束时间) VALUES (1, 1, @p0, @p1)", new DateTime(2087, 3, 6), new DateTime(2087, 3, 7));
            WorkflowData.Execute("INSERT INTO " + tables[4] + " (坐标位置) VALUES ('30,30')");
            WorkflowData.Execute("INSERT INTO " + tables[5] + " (计划ID, 是否完成, 开始时间, 结束时间) VALUES (1, 1, @p0, @p1)", new DateTime(2086, 3, 1), new DateTime(2086, 3, 10));
            WorkflowData.Execute("INSERT INTO 设备养护区域表 (区域名称, 区域坐标, 区域类型, 站点, 上级区域ID, IsExist) VALUES (@p0, '{\"rings\":[[[0,0],[100,0],[100,100],[0,100],[0,0]]]}', 1, @p1, 0, 1)",
                name, "," + station + ",");
            WorkflowData.Execute("UPDATE 设备养护配置表 SET 业务名称 = 业务名称 + '#181' WHERE 业务名称 IN (N'调压器养护', N'阀门养护')");
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (N'调压器养护', @p0, @p1), (N'阀门养护', @p2, @p3)", tables[0], tables[1], tables[2], tables[3]);
            try
            {
                Func<string[]> counts = () =>
                {
                    XElement area = All(Call("GetEquipmentYHInfoList?station=" + Q(station) + span), "ThirdPartyConstructionInfo").Single();
                    return new[] { "BoosterYHTotalTaskNum", "BoosterHFFinishTaskNum", "BoosterHFUnFinishTaskNum", "ValveHFTotalTaskNum", "ValveHFFinishTaskNum", "ValveHFUnFinishTaskNum" }
                        .Select(f => V(area, f)).ToArray();
                };
                Assert.That(counts(), Is.EqualTo(new[] { "2", "1", "1", "1", "1", "0" }), "the span's tasks of the area's ledgers");
                WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (N'调压器养护', @p0, @p1)", tables[4], tables[5]);
                Assert.That(counts(), Is.EqualTo(new[] { "2", "1", "1", "1", "1", "0" }), "two regulator tables: the span's tasks of both");
                Assert.That(All(Call("GetEquipmentYHInfoList?station=" + Q(station + "无") + span), "ThirdPartyConstructionInfo"), Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 设备台账表 IN (@p0, @p1, @p2)", tables[0], tables[2], tables[4]);
                WorkflowData.Execute("UPDATE 设备养护配置表 SET 业务名称 = REPLACE(业务名称, '#181', '') WHERE 业务名称 IN (N'调压器养护#181', N'阀门养护#181')");
                WorkflowData.Execute("DELETE FROM 设备养护区域表 WHERE 区域名称 = @p0", name);
                foreach (string table in tables)
                    WorkflowData.Execute("DROP TABLE " + table);
            }
        }
    }
}
