/*
 * Tests of the budget operations of the case-management REST service, run against SQL Server. Each
 * test seeds rows with WorkflowData.Execute, calls the service with Site.Get, parses the XML
 * answer, and reads fields with Value or rows with Items. The tests that need a case build a flow
 * with CaseFlows.Make, Configure and Open, then drop its configuration in finally. Every row a
 * test seeds carries a random eight-character key, so one run's rows never match another's
 * filters.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 310 TordaNia's budgets (Services/TordaNia/REST/CaseManageREST.svc): the project budget documents of the pipe renovation flow,
    /// a facility budget's cover and account of its packed orders, the facilities' account by department and kind, and the materials
    /// their finished orders used.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TordaNiaBudgetTests
    {
        private const string Svc = "/Services/TordaNia/REST/CaseManageREST.svc/";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Value(XElement e, string name)
        {
            // Matches on local name only, so namespaces are ignored, and returns the first match
            // in document order. Gives null when no such element exists, so a concatenation such
            // as "0000|0|" means the CaseNo element was absent.
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        private static XElement[] Items(XElement results)
        {
            // Single throws unless the root has exactly one getMe child; the children of that
            // child are the answer's rows.
            return results.Elements().Single(e => e.Name.LocalName == "getMe").Elements().ToArray();
        }

        private static string Root()
        {
            // The export path the service returns is appended to this folder, two levels above the
            // test directory, as a plain string.
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        }

        /// <summary>A finished facility order (附属设施处理流程) of its event, packed into the budget order given.</summary>
        private static void FinishedFacilityOrder(string key, string n, string budget, string works)
        {
            // The event is "TNBE" + n + key and the order "TNBC" + n + key; n "1" with key
            // "ab12cd34" gives TNBC1ab12cd34. The flow state is marked finished at 2024-10-02
            // 10:00, which supplies the account's 日期 and falls inside the materials test's date
            // filter.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束, 结束时间) VALUES (@p0, @p1, N'附属设施', N'附属设施处理流程', 1, '2024-10-02 10:00:00')", "TNBE" + n + key, "TNBC" + n + key);
            WorkflowData.Execute("INSERT INTO 附属设施事件表 (事件编号, 工单编号, 处理站点, 维护内容) VALUES (@p0, @p1, @p2, N'更换')", "TNBE" + n + key, "TNBC" + n + key, "TN设施所" + key);
            // The five columns named in works take the values 人工, 2, 1.5, 3 and 0.2 in order. With
            // the tests' list that makes 路面刨掘长 2 and 路面刨掘宽 1.5, hence the area 3. 是否打包 = 1 with
            // 预算工单编号 packs the order into the budget.
            WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 事件编号, 设施口径, 预算工单编号, 是否打包, " + works + ") VALUES (@p0, @p1, '100', @p2, 1, N'人工', 2, 1.5, 3, N'0.2')",
                "TNBC" + n + key, "TNBE" + n + key, budget);
        }

        /// <summary>The project budget documents: a partial modification's case (管网改造流程) listed with its order's audit number once it
        /// is at a node of the budget's review (确认工程量), not before; a system whose events none is configured for has none.</summary>
        [Test]
        public void PartialModificationCasesAreBudgetDocumentsAtTheirReviewNodes()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            const string flow = "管网改造流程";
            try
            {
                CaseFlows.Make(3110, flow, new[] { "申请", "确认工程量", "归档" }, "ABA");
                CaseFlows.Configure("局部管网改造", "局部管网改造事件表", flow, "", "局部管网改造工单表", "申请", "施工单位", "确认工程量", "");
                // Makes the case's Summary the event's 工程名称, which is why Summary is expected to
                // read TN预算改管 + key.
                WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'工程名称' WHERE 事件名称 = N'局部管网改造'");
                string caseNo = CaseFlows.Open(3110, "TNPB" + key, "局部管网改造", flow);
                WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件名称, 事件编号, 事件状态, 工程名称, 申请部门) VALUES (N'局部管网改造', @p0, N'处理中', @p1, N'TN管网所')", "TNPB" + key, "TN预算改管" + key);
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号, 工程编号, 施工单位, 审计编号, 报审造价) VALUES (@p0, @p1, N'三建', @p2, 8800)", caseNo, "TNPN" + key, "SJ" + key);
                // Replaces the case's rows in CIV_NOW_LANDFLOWGLOB with its current rows (现状标志 =
                // 1) from LANDFLOWGLOB. The earlier delete keeps a second call after the step from
                // adding duplicates, and the test calls this before each list query so the list
                // sees the case's present node.
                Action now = () =>
                {
                    WorkflowData.Execute("DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo);
                    WorkflowData.Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) SELECT ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 0, 1 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo);
                };
                string list = Svc + "GetProjectBudgetDocumentListWithPaging?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&department=" + Q("TN管网所") + "&eventInfo=TNPN" + key + "&sysType=";
                now();
                // The case is still at 申请, which is not the review node, so nothing is listed.
                Assert.That(Value(XElement.Parse(Site.Get(list + Q("业务系统"))), "totalRcdNum"), Is.EqualTo("0"));
                // Moves the case from 申请 to 确认工程量, setting 施工单位 to 三建; an empty errMsg is taken as
                // success.
                string step = CaseFlows.Step(flow, "申请", caseNo, "TNPB" + key, "局部管网改造", "局部管网改造事件表", WorkflowData.UserA, CaseFlows.Activity(3110, 1), WorkflowData.UserB, "施工单位", "三建");
                Assert.That(step, Does.Contain("\"errMsg\":\"\""), step);
                now();
                XElement found = XElement.Parse(Site.Get(list + Q("业务系统")));
                Assert.That(string.Join("|", Value(found, "totalRcdNum"), Value(found, "CaseNo"), Value(found, "ActiveName"), Value(found, "审计编号"), Value(found, "报审造价"), Value(found, "施工单位"), Value(found, "Summary")),
                    Is.EqualTo("1|" + caseNo + "|确认工程量|SJ" + key + "|8800|三建|TN预算改管" + key), found.ToString());
                // A system type with no configured events still answers 0000, but with a count of
                // 0 and no CaseNo element.
                XElement none = XElement.Parse(Site.Get(list + Q("工程管理")));
                Assert.That(Value(none, "statusCode") + "|" + Value(none, "totalRcdNum") + "|" + Value(none, "CaseNo"), Is.EqualTo("0000|0|"), none.ToString());
            }
            finally
            {
                // Also removes the field-configuration row for 施工单位 on the order table, which
                // Configure was given as the step's field.
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'局部管网改造'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'局部管网改造'; DELETE FROM 工单表字段配置表 WHERE 表名 = N'局部管网改造工单表' AND 字段名 = N'施工单位'", flow);
                WorkflowData.Execute("DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 流程ID = 3110; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 3110");
            }
        }

        /// <summary>A budget's cover (its audit number, project, builder and the number of orders packed into it) as a workbook, and the
        /// account of its packed finished orders with their works and a totals row; a budget nothing is packed into has no cover and an
        /// account of the totals row alone.</summary>
        [Test]
        public void ABudgetsCoverAndAccountAreExported()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), budget = "TNBO" + key;
            WorkflowData.Execute("INSERT INTO 附属设施施工预算事件表 (工单编号, 审计编号, 工程名称) VALUES (@p0, @p1, @p2)", budget, "SJ" + key, "TN封面" + key);
            WorkflowData.Execute("INSERT INTO 附属设施施工预算工单表 (工单编号, 建设单位, 施工单位, 报审造价, 编制人) VALUES (@p0, N'供水公司', N'四建', 6600, N'戊')", budget);
            const string works = "柏油方式, 路面刨掘长, 路面刨掘宽, 柏油体积, 恢复花砖路面深";
            // Two orders are packed into the budget, so the cover's order count is "2".
            FinishedFacilityOrder(key, "1", budget, works);
            FinishedFacilityOrder(key, "2", budget, works);
            XElement cover = XElement.Parse(Site.Get(Svc + "ExportCoverInfo?caseNo=" + budget));
            Assert.That(Value(cover, "statusCode"), Is.EqualTo("0000"), cover.ToString());
            // The cover answer's single row holds the workbook's path; backslashes become slashes
            // before it is joined to Root.
            string file = Root() + Items(cover).Single().Value.Replace('\\', '/');
            using (var xls = System.IO.File.OpenRead(file))
            {
                // HSSFWorkbook reads the binary .xls format; only the first sheet is checked.
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(xls).GetSheetAt(0);
                // GetRow gives null for a row with no cells, so those are skipped; every cell's
                // text is gathered for the Contains checks.
                var cells = Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Where(r => r != null).SelectMany(r => r.Cells).Select(c => c.ToString()).ToArray();
                Assert.That(cells, Does.Contain("SJ" + key).And.Contain("TN封面" + key).And.Contain("四建").And.Contain("6600").And.Contain("2"));
            }
            XElement empty = XElement.Parse(Site.Get(Svc + "ExportCoverInfo?caseNo=TNBX" + key));
            // A budget nothing is packed into gets status 1006 and this message instead of a file.
            Assert.That(Value(empty, "statusCode") + "|" + Value(empty, "errMsg"), Does.StartWith("1006|请确认预算书是否打包成功！"));

            XElement account = XElement.Parse(Site.Get(Svc + "ExportAttachmentAccountList?caseNo=" + budget));
            XElement[] rows = Items(account);
            // Each order's area is 2 × 1.5 = 3 and its 柏油体积 is 3. The totals row sums both orders
            // to 6 and 6, leaves 序号, the depth and the date blank, and puts 总计 under 工单编号.
            // EquivalentTo ignores the order of the rows.
            Assert.That(rows.Select(r => Value(r, "序号") + "|" + Value(r, "工单编号") + "|" + Value(r, "路面刨掘面积") + "|" + Value(r, "柏油体积1") + "|" + Value(r, "恢复花砖路面深") + "|" + Value(r, "日期")),
                Is.EquivalentTo(new[] { "1|TNBC1" + key + "|3|3|0.2|2024-10-02 10:00:00", "2|TNBC2" + key + "|3|3|0.2|2024-10-02 10:00:00", "|总计|6|6||" }), account.ToString());
            // For an unknown budget the account has a single row whose 工单编号 is missing or empty.
            Assert.That(Items(XElement.Parse(Site.Get(Svc + "ExportAttachmentAccountList?caseNo=TNBX" + key))).Select(r => Value(r, "工单编号") ?? ""), Is.EqualTo(new[] { "" }));
        }

        /// <summary>The facilities' account (ExportAttachmentAccountListV2): the finished orders at 签证 of the reporting department, by the
        /// facility's size and the kind of maintenance (阀门更换: a valve replaced), with a totals row; another kind holds none.</summary>
        [Test]
        public void FinishedFacilityOrdersAreAccountedByDepartmentSizeAndKind()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), flow = "附属设施处理流程", department = "TN维修部" + key;
            try
            {
                CaseFlows.Make(3111, flow, new[] { "签证", "归档" }, "AB");
                CaseFlows.Configure("附属设施维护", "附属设施事件表", flow, "", "附属设施工单表", "签证", "");
                string caseNo = CaseFlows.Open(3111, "TNVE" + key, "附属设施维护", flow);
                // Without this copy the case would not appear at 签证 in the account.
                WorkflowData.Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) SELECT ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 0, 1 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo);
                // This end time is the 日期 the account is expected to show.
                WorkflowData.Execute("UPDATE 工单流程状态表 SET 是否结束 = 1, 结束时间 = '2024-11-05 10:00:00' WHERE 工单编号 = @p0", caseNo);
                WorkflowData.Execute("INSERT INTO 附属设施事件表 (事件名称, 事件编号, 事件状态, 上报人部门) VALUES (N'附属设施维护', @p0, N'已完成', @p1)", "TNVE" + key, department);
                // The area is 4 × 0.5 = 2; the 垫层体积 of 1.25 is expected under the column 垫层体积4 and
                // again in the totals row.
                WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 事件编号, 设施类别, 维护内容, 设施口径, 签证时间, 路面刨掘长, 路面刨掘宽, 垫层方式, 垫层类型, 垫层体积) VALUES (@p0, @p1, N'阀门', N'更换', '150', '2024-11-04 09:00:00', 4, 0.5, N'机械', N'灰土', 1.25)",
                    caseNo, "TNVE" + key);
                // reportDep matches 上报人部门, sskj = 150 matches 设施口径, and the qz dates match the
                // 签证时间 of 2024-11-04. The maintenance kind is appended after wxlb.
                string account = Svc + "ExportAttachmentAccountListV2?reportDep=" + Q(department) + "&sskj=150&eventInfo=&pgdateFrom=&pgdateTo=&qzdateFrom=2024-11-04&qzdateTo=2024-11-04&wxlb=";
                // 阀门更换 matches this row's 设施类别 阀门 and 维护内容 更换.
                XElement found = XElement.Parse(Site.Get(account + Q("阀门更换")));
                Assert.That(Items(found).Select(r => Value(r, "工单编号") + "|" + Value(r, "路面刨掘面积") + "|" + Value(r, "垫层体积4") + "|" + Value(r, "日期")),
                    Is.EqualTo(new[] { caseNo + "|2|1.25|2024-11-05 10:00:00", "总计|2|1.25|" }), found.ToString());
                // Another kind leaves only a row without an order number.
                Assert.That(Items(XElement.Parse(Site.Get(account + Q("消防栓维护")))).Select(r => Value(r, "工单编号") ?? ""), Is.EqualTo(new[] { "" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'附属设施维护'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'附属设施维护'", flow);
                WorkflowData.Execute("DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 流程ID = 3111; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 3111");
            }
        }

        /// <summary>The materials the finished facility orders used, found by the audit number of the budget they are packed into and
        /// by their station, and exported; another station, a size bound that is no number hold none, a sort by no column fails.</summary>
        [Test]
        public void TheMaterialsOfFinishedFacilityOrdersAreListedAndExported()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), budget = "TNMO" + key;
            // eventInfo later filters by this audit number, SJM + key, which links the material
            // back through the packed order.
            WorkflowData.Execute("INSERT INTO 附属设施施工预算工单表 (工单编号, 审计编号) VALUES (@p0, @p1)", budget, "SJM" + key);
            FinishedFacilityOrder(key, "M", budget, "柏油方式, 路面刨掘长, 路面刨掘宽, 柏油体积, 恢复花砖路面深");
            // The total price is 300 × 2 = 600, which the list reports as TotalPrice.
            WorkflowData.Execute("INSERT INTO 工单材料使用表 (工单编号, 材料名称, 材质, 规格, 单位, 价格, 数量, 供货方式, 总价) VALUES (@p0, N'闸阀', N'铸铁', 'DN100', N'个', 300, 2, N'自购', 600)", "TNBCM" + key);
            // The filter ends with dealStation=, so each call appends the station. Both dates
            // equal the order's finish day, and pipeSizeMin=100 equals its 设施口径.
            string filter = "&eventInfo=SJM" + key + "&dateFrom=2024-10-02&dateTo=2024-10-02&pipeSizeMin=100&dealStation=";
            string list = Svc + "FetchAttachmentUsedMaterials?pageSize=10&pageIndex=1&direction=desc&sortFields=";
            XElement found = XElement.Parse(Site.Get(list + "ID" + filter + Q("TN设施所" + key)));
            Assert.That(string.Join("|", Value(found, "totalRcdNum"), Value(found, "CaseNo"), Value(found, "Name"), Value(found, "TotalPrice"), Value(found, "dealStation"), Value(found, "maintenanceContent"), Value(found, "pipeSize")),
                Is.EqualTo("1|TNBCM" + key + "|闸阀|600|TN设施所" + key + "|更换|100"), found.ToString());
            Assert.That(Value(XElement.Parse(Site.Get(list + "ID" + filter + Q("TN别所" + key))), "totalRcdNum"), Is.EqualTo("0"));
            // A size bound that is not a number yields an empty list rather than an error status.
            Assert.That(Value(XElement.Parse(Site.Get(list + "ID" + filter.Replace("pipeSizeMin=100", "pipeSizeMin=x") + Q("TN设施所" + key))), "totalRcdNum"), Is.EqualTo("0"));
            // A sort column that does not exist gives status 1006.
            Assert.That(Value(XElement.Parse(Site.Get(list + Q("无此列") + filter + Q("TN设施所" + key))), "statusCode"), Is.EqualTo("1006"));
            string export = Svc + "ExportAttachmentMaterialsInfo?direction=desc" + filter;
            // Here sortFields follows the station, since the export URL carries the filter before
            // it.
            XElement exported = XElement.Parse(Site.Get(export + Q("TN设施所" + key) + "&sortFields=" + Q("材料名称")));
            Assert.That(Value(exported, "statusCode") + "|" + Items(exported).Single().Value, Does.StartWith("0000|").And.EndWith(".xlsx"), exported.ToString());
            Assert.That(Value(XElement.Parse(Site.Get(export + Q("TN设施所" + key) + "&sortFields=" + Q("无此列"))), "statusCode"), Is.EqualTo("1006"));
        }
    }
}
