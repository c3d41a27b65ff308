/*
 * These tests call a case-management REST service through Site.Get and check its answers against a
 * SQL Server database. Each test first seeds flow configuration, event rows and order rows through
 * CaseFlows and WorkflowData, then calls the service. It then checks the answered XML, the first
 * sheet of the workbook the service wrote (read by Cells), or the rows an upload left behind.
 * Upload input is built by Workbook in a temp file. An eight-character key from a fresh GUID keeps
 * each run's names apart, and finally blocks delete what was seeded.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NPOI.XSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 310 TordaNia's case management (Services/TordaNia/REST/CaseManageREST.svc): the partial modifications' case overview and
    /// doing box exported into workbooks, and the pipe repairs' hotline orders uploaded from a workbook (uploadDataForGDByExcel).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TordaNiaExportTests
    {
        private const string Svc = "/Services/TordaNia/REST/CaseManageREST.svc/";

        /// <summary>
        /// Escapes a query-string value so that Chinese names, commas and slashes reach the service
        /// intact.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static XElement Xml(string answer)
        {
            return XElement.Parse(answer);
        }

        /// <summary>
        /// Matches on the local name alone, so namespaces in the answer are ignored. It takes the
        /// first match in document order and gives null when no element has that name.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        /// <summary>The cells of the first sheet of an exported workbook (the path its answer gives, under the site's folder).</summary>
        private static string[] Cells(XElement exported)
        {
            // The path is appended to the root by plain concatenation, not Path.Combine. Because
            // GetFullPath leaves no trailing separator, the answered path must begin with a
            // separator.
            string path = exported.Elements().Single(e => e.Name.LocalName == "getMe").Elements().Single().Value;
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            using (var xlsx = File.OpenRead(root + path))
            {
                var sheet = new XSSFWorkbook(xlsx).GetSheetAt(0);
                // LastRowNum is zero-based, hence the +1. Rows that were never created come back
                // null and are skipped. Only defined cells are listed, so a sheet with just a
                // header row yields only its header cells.
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Where(r => r != null).SelectMany(r => r.Cells).Select(c => c.ToString()).ToArray();
            }
        }

        /// <summary>
        /// Clears the configuration rows keyed by flow name and event name, then the rows keyed by
        /// flow id. A rerun therefore starts with no leftovers from the same flow id or names.
        /// </summary>
        private static void RemoveFlow(int flowId, string flowName, string eventName)
        {
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", flowName, eventName);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 流程ID = @p0", flowId);
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0; DELETE FROM FLOW_CASEINFO WHERE 流程ID = @p0", flowId);
        }

        /// <summary>The partial modifications' case overview (ExportCaseOverviewBoxList) and the doing box of the user who holds the case
        /// (ExportEventDoingBoxInfo) exported with the project, its builder and its node; a system none of its events is configured for
        /// exports the overview's headers alone; a sort by no column fails the overview's query, a flow no event runs on the doing box's.</summary>
        [Test]
        public void PartialModificationBoxesAreExported()
        {
            // The station name carries the key, so the department filter matches this run's event
            // and nothing else.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), station = "TN改造导出所" + key;
            const string flow = "TN管网改造导出流程";
            try
            {
                CaseFlows.Make(3163, flow, new[] { "申请", "审核", "归档" }, "ABA");
                CaseFlows.Configure("局部管网改造", "局部管网改造事件表", flow, "", "局部管网改造工单表", "申请", "");
                WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'工程名称' WHERE 事件名称 = N'局部管网改造'");
                string caseNo = CaseFlows.Open(3163, "TNPX" + key, "局部管网改造", flow);
                // Copies the case's current LANDFLOWGLOB row into CIV_NOW_LANDFLOWGLOB, with the
                // history flag 0 and the current flag 1.
                WorkflowData.Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) SELECT ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 0, 1 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo);
                WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件名称, 事件编号, 事件状态, 工程名称, 改管原因, 处理站点, 上报时间) VALUES (N'局部管网改造', @p0, N'处理中', @p1, N'管龄老化', @p2, '2024-09-01 09:00:00')", "TNPX" + key, "TN南园改管" + key, station);
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号, 工程编号, 施工单位, 签证状态) VALUES (@p0, @p1, N'三建', N'已签证')", caseNo, "TNPY" + key);

                // The URL ends at sortFields= so each call appends its own column: ID0 sorts,
                // while 无此列 makes the overview's query fail with 1004.
                string overview = Svc + "ExportCaseOverviewBoxList?direction=desc&sysType=" + Q("业务系统") + "&department=" + Q(station) + "&sortFields=";
                XElement exported = Xml(Site.Get(overview + "ID0"));
                // Joining statusCode and the file path into one string checks both in a single
                // assertion. Printing the whole answer as the message shows what came back when
                // the check fails.
                Assert.That(Value(exported, "statusCode") + "|" + Value(exported, "string"), Does.StartWith("0000|").And.EndWith("/工单总览列表.xlsx"), exported.ToString());
                Assert.That(Cells(exported), Does.Contain("TN南园改管" + key).And.Contain("管龄老化").And.Contain("TNPY" + key).And.Contain("三建").And.Contain("申请").And.Contain("已签证"));
                // Only the sysType value is swapped, to 工程管理, for which none of the events is
                // configured. The expected 13 cells are therefore the header row alone.
                XElement none = Xml(Site.Get(overview.Replace(Q("业务系统"), Q("工程管理")) + "ID0"));
                Assert.That(Value(none, "statusCode") + "|" + Cells(none).Length, Is.EqualTo("0000|13"), none.ToString());
                Assert.That(Value(Xml(Site.Get(overview + Q("无此列"))), "statusCode"), Is.EqualTo("1004"));

                string doing = Svc + "ExportEventDoingBoxInfo?sysType=" + Q("业务系统") + "&userID=" + WorkflowData.UserA + "&flowName=";
                XElement held = Xml(Site.Get(doing + Q(flow)));
                Assert.That(Value(held, "statusCode") + "|" + Value(held, "string"), Does.StartWith("0000|").And.EndWith("/在办工单列表.xlsx"), held.ToString());
                Assert.That(Cells(held), Does.Contain("TN南园改管" + key).And.Contain(station).And.Contain("TNPY" + key).And.Contain("申请"));
                // Same flow, but asked for UserB, who does not hold the case, so the case must not
                // appear in that user's doing box.
                Assert.That(Cells(Xml(Site.Get(doing.Replace("userID=" + WorkflowData.UserA, "userID=" + WorkflowData.UserB) + Q(flow)))), Does.Not.Contain("TN南园改管" + key));
                Assert.That(Value(Xml(Site.Get(doing + Q("TN无此流程" + key))), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                // Deleting by the key-derived event and project numbers removes only this run's
                // rows. RemoveFlow then clears the flow and its configuration.
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 = @p0; DELETE FROM 局部管网改造事件表 WHERE 事件编号 = @p0; DELETE FROM 局部管网改造工单表 WHERE 工程编号 = @p1", "TNPX" + key, "TNPY" + key);
                RemoveFlow(3163, flow, "局部管网改造");
            }
        }

        /// <summary>A workbook of hotline orders (its headers as the job reads them) written where the site reads it.</summary>
        private static string Workbook(string key, params string[][] rows)
        {
            // The key in the file name keeps concurrent or repeated runs from sharing a file.
            // File.Create overwrites any file already at that path.
            string file = Path.Combine(Path.GetTempPath(), "tn310-" + key + ".xlsx");
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            // Row r is created on its first cell and reused for the rest. Every value is written
            // as a string cell, dates included.
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c).SetCellValue(rows[r][c]);
            using (var stream = File.Create(file))
                book.Write(stream);
            return file;
        }

        private static string Upload(string file)
        {
            // The answer's whole text is returned: empty means every row was taken, otherwise it
            // is the service's message.
            return Xml(Site.Get(Svc + "uploadDataForGDByExcel?filePath=" + Q(file))).Value;
        }

        /// <summary>Hotline orders uploaded from a workbook (uploadDataForGDByExcel): one no pipe repair holds is reported (管道维修上报) with
        /// its acceptor and its case made on 管道维修流程 (whose hook makes its order, TordaNia.dll); one whose event and order stand, and the
        /// new one uploaded again, take the reply only. A path that is no .xlsx and a sheet with a header twice are refused.</summary>
        [Test]
        public void HotlineOrdersAreUploadedFromAWorkbook()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] header = { "workCode", "Acceptor", "unitName", "ReportAddrs", "SendTime", "FaultName", "CompleteTime", "processResult", "contents" };
            // RXN has no event yet and carries all its fields. RXO matches the event and order
            // seeded below and carries only a reply, so it should only update that reply.
            string file = Workbook(key, header,
                new[] { "RXN" + key, "王受理", "二公司", "TN经十路" + key, "2024-10-01 08:00:00", "爆管", "2024-10-02 08:00:00", "已修复", "漏水" },
                new[] { "RXO" + key, "", "", "", "", "", "", "已回复" + key, "" });
            const string flow = "管道维修流程";
            try
            {
                CaseFlows.Make(3164, flow, new[] { "事件上报", "工单填写", "归档" }, "ABA");
                // Besides the hook, this sets which event fields hold the hotline number and the
                // leak address. The business code TNGD set next is the prefix the new event number
                // is expected to start with.
                CaseFlows.Configure("管道维修上报", "管道维修事件表", flow, "TordaNia.dll", "管道维修事件表", "事件上报", "热线工单号,漏水地址", "工单填写", "");
                WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = @p0 AND 节点名称 = N'事件上报'", flow);
                WorkflowData.Execute("UPDATE 工单事件配置表 SET 业务编码 = 'TNGD', 是否发起 = 1 WHERE 事件名称 = N'管道维修上报'");
                WorkflowData.Execute("INSERT INTO 管道维修事件表 (事件编号, 热线工单号) VALUES (@p0, @p1)", "TNGE" + key, "RXO" + key);
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 热线工单号) VALUES (@p0, @p1)", "TNGC" + key, "RXO" + key);
                Assert.That(Upload(file), Is.Empty);
                Assert.That(WorkflowData.Scalar("SELECT 回单信息 FROM 管道维修事件表 WHERE 事件编号 = @p0", "TNGE" + key), Is.EqualTo("已回复" + key));
                // The query joins the event, its status row and its order on both numbers and
                // concatenates the fields, so a single scalar checks that the new case is wired
                // through all three tables.
                string made = "SELECT e.事件编号 + '|' + e.受理人 + '|' + e.责任单位 + '|' + e.回单信息 + '|' + s.流程名称 + '|' + c.漏水地址 + '|' + c.故障类别 FROM 管道维修事件表 e " +
                    "JOIN 工单流程状态表 s ON s.事件编号 = e.事件编号 AND s.工单编号 = e.工单编号 JOIN 管道维修工单表 c ON c.工单编号 = e.工单编号 WHERE e.热线工单号 = @p0";
                Assert.That(WorkflowData.Scalar(made, "RXN" + key), Does.StartWith("TNGD").And.EndWith("|王受理|二公司|已修复|管道维修流程|TN经十路" + key + "|爆管"));
                // Clearing RXN's reply and uploading again shows that a known hotline number gets
                // its reply rewritten. The status-row count staying at 1 shows that no second case
                // was opened.
                WorkflowData.Execute("UPDATE 管道维修事件表 SET 回单信息 = NULL WHERE 热线工单号 = @p0", "RXN" + key);
                Assert.That(Upload(file), Is.Empty);
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 工单流程状态表 s JOIN 管道维修事件表 e ON s.事件编号 = e.事件编号 WHERE e.热线工单号 = @p0", "RXN" + key), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT 回单信息 FROM 管道维修事件表 WHERE 热线工单号 = @p0", "RXN" + key), Is.EqualTo("已修复"));

                // The .xls path is never written, so the refusal message is all that is checked
                // here.
                Assert.That(Upload(file.Replace(".xlsx", ".xls")), Is.EqualTo("路径不能为空，且只支持xlsx文件"));
                File.Delete(file);
                // The same key is reused after the first file is deleted. Two identical header
                // names must be refused.
                file = Workbook(key, new[] { "workCode", "workCode" }, new[] { "RXD" + key, "RXD" + key });
                Assert.That(Upload(file), Is.EqualTo("存在重名的列头，请检查！"));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so this works whichever of the
                // two workbooks is current.
                File.Delete(file);
                // The status rows are found through the event table, so they have to go before the
                // events are deleted on the next line.
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 IN (SELECT 事件编号 FROM 管道维修事件表 WHERE 热线工单号 IN (@p0, @p1))", "RXN" + key, "RXO" + key);
                WorkflowData.Execute("DELETE FROM 管道维修事件表 WHERE 热线工单号 IN (@p0, @p1); DELETE FROM 管道维修工单表 WHERE 热线工单号 IN (@p0, @p1)", "RXN" + key, "RXO" + key);
                RemoveFlow(3164, flow, "管道维修上报");
            }
        }

        /// <summary>A hotline order whose case cannot be made (its event type, 管道维修上报, not configured) is reported by the upload,
        /// not passed over as uploaded.</summary>
        [Test]
        public void AHotlineOrderWhoseCaseFailsIsReportedByTheUpload()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] header = { "workCode", "Acceptor", "unitName", "ReportAddrs", "SendTime", "FaultName", "CompleteTime", "processResult", "contents" };
            string file = Workbook(key, header, new[] { "RXF" + key, "王受理", "二公司", "TN和平路" + key, "2024-10-01 08:00:00", "爆管", "2024-10-02 08:00:00", "已修复", "漏水" });
            const string flow = "管道维修流程";
            try
            {
                // Configuring and then deleting the event row leaves 管道维修上报 unconfigured. The
                // upload must then report the failure for the row instead of answering empty.
                CaseFlows.Configure("管道维修上报", "管道维修事件表", flow, "", "管道维修事件表", "事件上报", "热线工单号,漏水地址");
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'管道维修上报'");
                Assert.That(Upload(file), Is.EqualTo("事件未配置;"));
            }
            finally
            {
                File.Delete(file);
                // Make is not called in this test, but RemoveFlow still clears whatever Configure
                // wrote under this flow and event name.
                RemoveFlow(3164, flow, "管道维修上报");
            }
        }
    }
}
