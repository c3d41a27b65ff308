/*
 * Runs the telralia service end to end over HTTP against a SQL Server database. Each test seeds
 * rows through WorkflowData, calls an operation through Site, and then checks either the JSON or
 * XML answer or the rows the operation wrote. Get parses a JSON answer under the service prefix,
 * Items pulls fields out of XML answers, and Unique tags names with a random suffix so a test's
 * rows stand apart from rows that other fixtures and earlier runs leave in the shared tables. The
 * DMA tests build areas and sensors through the dma2 service with Dma2, DmaArea and DmaSensor, and
 * the metering tests point the data dictionary at a local platform with MeterPlatformAt. Tests
 * that add users, groups, configuration or sensors remove them in finally blocks, so those deletes
 * must keep matching what the test inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 017's service (rest/services/telralia.svc): the repair materials (the library 维修_材料库 as a type, name, spec, unit
    /// tree; the materials a case used, 维修_工单材料使用表), the stations' list paged on 019's stations, and a job that
    /// no file holds answering 501.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelraliaTests
    {
        /// <summary>
        /// Every operation path below is appended to this prefix. Operations of other services
        /// (dma2.svc, gisproject.svc) are called with their own prefix instead.
        /// </summary>
        private const string Service = "/rest/services/telralia.svc/";

        /// <summary>
        /// Sends a GET through Site and parses the body as JSON. An answer that is not JSON, such
        /// as an XML box or a bare quoted string, cannot go through here, so those calls use
        /// Site.Get and Items directly.
        /// </summary>
        private static JToken Get(string path)
        {
            return JToken.Parse(Site.Get(Service + path));
        }

        /// <summary>The fields of each item of an XML answer (the boxes that name no JSON), joined by ':'.</summary>
        private static IEnumerable<string> Items(string xml, string item, params string[] fields)
        {
            // Matches elements anywhere in the tree by local name, so namespaced XML answers match
            // without naming their namespace. With no fields each item's whole text is taken.
            // Otherwise each field is the first child of that local name; a missing child gives
            // null, which string.Join writes as an empty segment instead of throwing. ToList fixes
            // the result so NUnit compares values in document order.
            return System.Xml.Linq.XElement.Parse(xml).Descendants().Where(e => e.Name.LocalName == item)
                .Select(e => fields.Length == 0 ? e.Value : string.Join(":", fields.Select(f => e.Elements().Where(x => x.Name.LocalName == f).Select(x => x.Value).FirstOrDefault()))).ToList();
        }

        private static string Unique(string name)
        {
            // Appends the first 8 hex digits of a new GUID, for example '管材' plus eight
            // characters. The shared tables keep rows from other tests and runs, and this suffix
            // is what lets Single and exact-list assertions see only this test's rows.
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Test]
        public void MaterialLibraryIsATypeNameSpecUnitTree()
        {
            string type = Unique("管材");
            // Three live rows of one type: two specs of one name and one spec of another. The tree
            // must therefore group by name under the type, by spec under the name, and hold the
            // unit as each spec's only child.
            WorkflowData.Execute("insert into 维修_材料库(材料类型,材料名称,材料规格,单位) values(@p0,N'PE管',N'DN100',N'米'),(@p0,N'PE管',N'DN200',N'米'),(@p0,N'阀',N'DN100',N'个')", type);
            // A row of the same type flagged 是否删除 = 1. Its name 旧管 does not appear in the expected
            // tree, which shows that deleted materials are left out.
            WorkflowData.Execute("insert into 维修_材料库(材料类型,材料名称,材料规格,单位,是否删除) values(@p0,N'旧管',N'DN50',N'米',1)", type);
            // Single throws unless exactly one top-level node carries this run's unique type name.
            JToken item = Get("GetAllMaterialInfo")["getMe"].Single(t => (string)t["name"] == type);
            // Each name node is flattened to 'name:spec/unit|spec/unit'. The expectation therefore
            // also fixes the order of names and the order of specs within a name.
            Assert.That(item["subItems"].Select(n => (string)n["name"] + ":" + string.Join("|", n["subItems"].Select(s => (string)s["name"] + "/" + (string)s["subItems"][0]["name"]))),
                Is.EqualTo(new[] { "PE管:DN100/米|DN200/米", "阀:DN100/个" }));
        }

        [Test]
        public void CaseMaterialsAreSavedListedAndTheirNumberChanged()
        {
            // A unique case number, so the list below holds only the row saved here and Single can
            // take it.
            string caseNo = Unique("T");
            // The body is a JSON object whose count materialNub is sent as the string "3"; the
            // list later returns it as text.
            string saved = Site.Post(Service + "SaveMaterialInfo",
                new JObject { ["caseNo"] = caseNo, ["materialNub"] = "3", ["materialType"] = "管材", ["materialName"] = "PE管", ["materialSpec"] = "DN100", ["materialUnit"] = "米", ["user"] = "张三" }.ToString());
            // SaveMaterialInfo answers with XML text rather than JSON, so success is checked by
            // looking for the status element in the raw answer.
            Assert.That(saved, Does.Contain("<statusCode>0000</statusCode>"));
            // The list is paged and sorted by ID descending. With one saved row, page 1 of size 10
            // holds exactly that row.
            JToken row = Get("GetMaterialInfoList?caseNo=" + caseNo + "&pageSize=10&pageIndex=1&sortFields=ID&direction=desc")["getMe"].Single();
            Assert.That((string)row["materialName"] + "," + (string)row["materialNub"], Is.EqualTo("PE管,3"));

            // The row's id read from the list feeds updateMateiralNum. Its JSON status 0000 is
            // then confirmed by reading the list again and finding materialNub 5.
            Assert.That((string)Get("updateMateiralNum?id=" + (int)row["id"] + "&num=5")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("GetMaterialInfoList?caseNo=" + caseNo + "&pageSize=10&pageIndex=1&sortFields=ID&direction=desc")["getMe"][0]["materialNub"], Is.EqualTo("5"));
            // An id that is not a number is refused in the answer body with code 1007 and its
            // message, not with an HTTP error.
            JToken refused = Get("updateMateiralNum?id=abc&num=5");
            Assert.That((string)refused["statusCode"] + "," + (string)refused["errMsg"], Is.EqualTo("1007,修改信息添加失败！"));
        }

        [Test]
        public void StationListIsPagedAndSortedOnTheStations()
        {
            string name = "\uFFEE" + Guid.NewGuid().ToString("N");
            // A fresh station type. SCOPE_IDENTITY returns a numeric value, which is why it goes
            // through Convert.ToInt32 before use as a key.
            int type = Convert.ToInt32(WorkflowData.Scalar("insert into stationtype(Name) values(@p0);select SCOPE_IDENTITY()", Unique("站型")));
            // Two stations of that type whose names differ only in the last character, '1' and
            // '2'.
            WorkflowData.Execute("insert into station(Name,StationTypeID,X,Y) values(@p0,@p2,1,1),(@p1,@p2,2,2)", name + "1", name + "2", type);
            // Other fixtures' stations stand in the list too: the test's two in their order, and a page of one the list's second.
            List<string> all = Get("GetStationList?pageSize=10000&pageIndex=1&sortFields=name&direction=desc")["getMe"].Select(s => (string)s["name"]).ToList();
            // IndexOf returns -1 for a missing name. GreaterThanOrEqualTo(0) therefore proves name
            // + '2' is listed, and LessThan proves it precedes name + '1' under direction=desc.
            Assert.That(all.IndexOf(name + "2"), Is.GreaterThanOrEqualTo(0).And.LessThan(all.IndexOf(name + "1")));
            // Page 2 of size 1 must equal entry 1 of the full list. This follows from an offset of
            // (pageIndex − 1) × pageSize = (2 − 1) × 1 = 1.
            Assert.That(Get("GetStationList?pageSize=1&pageIndex=2&sortFields=name&direction=desc")["getMe"].Select(s => (string)s["name"]), Is.EqualTo(new[] { all[1] }));
        }

        [Test]
        public void HiddenLeakFormCountsTheHandledLeaksOfACompanyByMonthPartAndDiameter()
        {
            // A unique branch company, so the monthly form counts only the four leaks inserted
            // here.
            string company = Unique("分公司");
            // One insert shared by the four rows. Parameters are, in order: dig time, diameter,
            // part, reduced leakage, state and company.
            string sql = "insert into 检漏_暗漏事件表(开挖时间,管径,部位,降低漏失量,事件状态,分公司) values(@p0,@p1,@p2,@p3,@p4,@p5)";
            // Two handled leaks in one month of the year asked: a DN300 管体 with 2.5 and a DN500 管件
            // with 1.5.
            WorkflowData.Execute(sql, "2026-03-05", "DN300", "管体", 2.5, "已处理", company);
            WorkflowData.Execute(sql, "2026-03-20", "DN500", "管件", 1.5, "已处理", company);
            // A leak still 处理中 in the asked year and a handled leak of the previous year. Both
            // must stay out of the form.
            WorkflowData.Execute(sql, "2026-04-01", "DN100", "管体", 9, "处理中", company);
            WorkflowData.Execute(sql, "2025-03-01", "DN100", "管体", 9, "已处理", company);
            // The flowName 检漏核量暗漏流程 selects the hidden-leak table. Company and flow name are
            // escaped because they carry Chinese text.
            JToken form = Get("ALFormList?company=" + Uri.EscapeDataString(company) + "&year=2026&flowName=" + Uri.EscapeDataString("检漏核量暗漏流程"));
            Assert.That((string)form["say"]["statusCode"], Is.EqualTo("0000"));
            // Traced from the rows: sum is the 2 handled leaks and lsSum is 2.5 + 1.5 = 4. The
            // DN300 管体 counts as LessFour's gtSum 1 and the DN500 管件 as ThanFour's gjSum 1. Only
            // the month holding leaks is listed, and the 合计 row repeats its figures.
            Assert.That(form["getMe"].Select(m => (string)m["month"] + ":" + (int)m["sum"] + "/" + (float)m["lsSum"] + " " + (int)m["LessFour"]["gtSum"] + "," + (int)m["ThanFour"]["gjSum"]),
                Is.EqualTo(new[] { "03月:2/4 1,1", "合计:2/4 1,1" }));
            // The visible-leak table (any other flow) holds none of the company's leaks.
            Assert.That(Get("ALFormList?company=" + Uri.EscapeDataString(company) + "&year=2026&flowName=x")["getMe"].Select(m => (string)m["month"] + ":" + (int)m["sum"]),
                Is.EqualTo(new[] { "合计:0" }));
        }

        [Test]
        public void GisUpdatesOfALayerAreListedWithTheirState()
        {
            // A unique layer name, so the list filtered by layerName holds only the three reports
            // below.
            string layer = Unique("阀门");
            // Every report gets the old place '1,1' and empty new attributes. Only the case,
            // IsUpdate flag, state, operation and new place vary per row.
            string sql = "insert into CIV_PATROL_ATT_REPORT(工单编号,LayerName,IsUpdate,事件状态,上报人名称,上报时间,Operation,NewGeom,OldGeom,NewAtt) values(@p0,@p1,@p2,@p3,N'张三','2026-05-01',@p4,@p5,N'1,1',N'{}')";
            // A is updated with new place 5,6. B is not updated and has no new place. C is closed
            // as 无效 although it has a new place.
            WorkflowData.Execute(sql, layer + "A", layer, 1, "已处理", "新增", "5,6");
            WorkflowData.Execute(sql, layer + "B", layer, 0, "已处理", "编辑", "");
            WorkflowData.Execute(sql, layer + "C", layer, 0, "无效", "新增", "7,8");
            // Every filter parameter is sent even when empty; only layerName and the paging narrow
            // this list.
            JToken list = Get("GisUpdate/GetGISInfoList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&layerName=" + Uri.EscapeDataString(layer) + "&updateState=&info=&operation=&dateFrom=&dateTo=&userID=&checkState=");
            // IsUpdate 1 and 0 read as 已更新 and 未更新. XY is the new place when there is one and
            // falls back to the old place otherwise, so B shows 1,1. C, in state 无效, is not
            // listed.
            Assert.That(list["getMe"].Select(g => (string)g["CaseNo"] + ":" + (string)g["UpdateState"] + ":" + (string)g["XY"]),
                Is.EqualTo(new[] { layer + "A:已更新:5,6", layer + "B:未更新:1,1" }));
            // totalRcdNum counts only the listed reports (A and B), not C.
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(2));
            // Read once, those neither updated nor closed wait for their audit.
            Assert.That(Get("GisUpdate/GetGISInfoList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&layerName=" + Uri.EscapeDataString(layer) + "&updateState=&info=&operation=&dateFrom=&dateTo=&userID=&checkState=" + Uri.EscapeDataString("待审核"))["getMe"]
                .Select(g => (string)g["CaseNo"]), Is.EqualTo(new[] { layer + "B" }));

            // The update audited: its auditor, state and opinion; without a case number it is refused.
            Assert.That((string)Get("GisUpdate/7/CheckProject?state=" + Uri.EscapeDataString("已审核") + "&checkInfo=ok&caseNo=" + layer + "B"), Is.Empty);
            // CheckProject answers an empty string. The row then holds the path's user 7 as 审核人,
            // together with the state and opinion passed in the query.
            Assert.That((string)WorkflowData.Scalar("select 审核人 + ',' + 审核状态 + ',' + 审核意见 from CIV_PATROL_ATT_REPORT where 工单编号 = @p0", layer + "B"), Is.EqualTo("7,已审核,ok"));
            // An empty caseNo is refused with a plain message string, not with a JSON status.
            Assert.That((string)Get("GisUpdate/7/CheckProject?state=1&checkInfo=ok&caseNo="), Is.EqualTo("工程编号不能为空！"));
        }

        [Test]
        public void GatheringProjectsOfAStationAreCountedByPointLayerWithTheirWidestPipe()
        {
            string name = Unique("采集");
            // Unique point and line layer names, so the statistics' Key lookups find only this
            // test's layers.
            string point = Unique("TL阀门"), line = Unique("TL管段");
            // The configuration marks the point layer with 图层类型 1 and the line layer with 2; the
            // statistics sort reports into points and lines by this.
            WorkflowData.Execute("INSERT INTO 工单设备编辑配置表 (图层名称, GIS图层, 图层类型) VALUES (@p0, @p0, 1), (@p1, @p1, 2)", point, line);
            // A gathering project whose 处理站点 is unique, so the station filter below returns only
            // this project.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 采集人名称, 处理站点, 上报时间, 是否删除) VALUES (@p0, @p1, N'采集中', @p2, @p3, '2031-03-01', 0)",
                Unique("GP"), name + "工程", name, "站点_" + name);
            // The project's generated ID is read back by its unique name and becomes every
            // report's ProjectID.
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 工程名称 = @p0", name + "工程"));
            // Three points, of which P3 has an empty geometry, and two lines whose NewAtt carries
            // 管径 300 and 150.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, Operation, GeomType, LayerName, NewGeom, NewAtt, 是否删除) VALUES " +
                "(@p0, 'P1', N'新增', N'管点', @p1, '0,0', N'本点号:P1', 0), (@p0, 'P2', N'新增', N'管点', @p1, '6,8', N'本点号:P2', 0), (@p0, 'P3', N'新增', N'管点', @p1, '', N'本点号:P3', 0), " +
                "(@p0, 'L1', N'新增', N'管线', @p2, '0,0|6,8', N'管径:300,材质:PE', 0), (@p0, 'L2', N'新增', N'管线', @p2, '6,8|9,9', N'管径:150', 0)", id, point, line);
            // All filters but the station are empty, so Single proves exactly one project stands
            // at that station.
            JToken stat = Get("GisPorject/ProjecStatis?userId=&station=" + Uri.EscapeDataString("站点_" + name) + "&gisGatherMan=&gisProjectStatus=&dateFrom=&dateTo=")["getMe"].Single();
            // gj is the widest 管径 among the project's lines, max(300, 150) = 300. people is the
            // 采集人名称 given at insert.
            Assert.That((string)stat["pojName"] + "," + (string)stat["people"] + "," + (string)stat["gj"], Is.EqualTo(name + "工程," + name + ",300"));
            // The point layer counts 2 of its 3 reports, P1 and P2; P3, whose geometry is empty,
            // is not counted.
            Assert.That((int)stat["points"].Single(k => (string)k["Key"] == point)["Value"], Is.EqualTo(2));
            Assert.That((double)stat["lines"].Single(k => (string)k["Key"] == line)["Value"], Is.EqualTo(0));
            // A gatherer filter naming nobody empties the list, so that filter applies on top of
            // the station filter.
            Assert.That(Get("GisPorject/ProjecStatis?userId=&station=" + Uri.EscapeDataString("站点_" + name) + "&gisGatherMan=" + Uri.EscapeDataString(Unique("无此人")) + "&gisProjectStatus=&dateFrom=&dateTo=")["getMe"], Is.Empty);
        }

        [Test]
        public void HiddenLeaksOfTwoYearsAreSetSideBySideByDetectionCompany()
        {
            // A unique detection company and a unique name containing 分公司, both used only as 检漏公司
            // values.
            string outside = Unique("检漏公司"), branch = Unique("分公司");
            // Rows carry only dig time, reduced leakage, 已处理 state and 检漏公司, so only the
            // handled-leak figures matter here.
            string sql = "insert into 检漏_暗漏事件表(开挖时间,降低漏失量,事件状态,检漏公司) values(@p0,@p1,N'已处理',@p2)";
            // The outside company has 48 and 24 in this year's range and 24 in last year's. The
            // branch has 12 in this year's range.
            WorkflowData.Execute(sql, "2041-02-01", 48, outside);
            WorkflowData.Execute(sql, "2041-03-01", 24, outside);
            WorkflowData.Execute(sql, "2040-02-01", 24, outside);
            WorkflowData.Execute(sql, "2041-02-01", 12, branch);
            JToken year = Get("ALLeakByYear?startDate=2041-01-01&endDate=2041-12-31&lastStartDate=2040-01-01&lastEndDate=2040-12-31");
            Assert.That((string)year["say"]["statusCode"], Is.EqualTo("0000"));
            // Traced: this year's sum is 2 with lsSum (48 + 24) / 24 = 3, last year's is 1 with 24
            // / 24 = 1. The gap is 2 − 1 = 1 and 3 − 1 = 2, giving '2,3,1,2'.
            JToken company = year["getMe"].Single(c => (string)c["company"] == outside);
            // The reduced leakage is summed over 24 (per hour); the gap is this year's less last year's.
            Assert.That((int)company["thisYearSum"]["sum"] + "," + (float)company["thisYearSum"]["lsSum"] + "," + (int)company["gapSum"]["sum"] + "," + (float)company["gapSum"]["lsSum"], Is.EqualTo("2,3,1,2"));
            // The branch's leak never appears under its own name. It is counted in the 各分公司自检合计
            // row instead.
            Assert.That(year["getMe"].Select(c => (string)c["company"]), Has.None.EqualTo(branch));
            // That row's thisYearSum holds the branch's single leak of the range, giving 1.
            Assert.That((int)year["getMe"].Single(c => (string)c["company"] == "各分公司自检合计")["thisYearSum"]["sum"], Is.EqualTo(1));
            // Without last year's range its side holds every handled leak, as a report without dates does.
            JToken all = Get("ALLeakByYear?startDate=2041-01-01&endDate=2041-12-31&lastStartDate=&lastEndDate=");
            // With last year's range empty, last year's side counts all three handled leaks of the
            // outside company, this year's two included.
            Assert.That((string)all["say"]["statusCode"] + "," + (int)all["getMe"].Single(c => (string)c["company"] == outside)["lastYearSum"]["sum"], Is.EqualTo("0000,3"));
        }

        [Test]
        public void VisibleLeaksOfAYearAreSummedByHandlingCauseAndPart()
        {
            // A unique handling way, so its group in the answer holds only these rows.
            string way = Unique("开挖");
            // Cause and part are fixed, so each of the three groupings gets the same rows.
            string sql = "insert into 检漏_明漏事件表(开挖时间,降低漏失量,事件状态,处理方式,分析原因,部位) values(@p0,@p1,@p2,@p3,N'老化',N'管体')";
            // Two handled leaks of the year (1.5 and 2), one leak still 处理中, and one handled leak
            // of the next year.
            WorkflowData.Execute(sql, "2042-02-01", 1.5, "已处理", way);
            WorkflowData.Execute(sql, "2042-05-01", 2, "已处理", way);
            WorkflowData.Execute(sql, "2042-06-01", 9, "处理中", way);
            WorkflowData.Execute(sql, "2043-01-01", 9, "已处理", way);
            // flowName x names no hidden-leak flow, so the visible-leak table is read.
            JToken props = Get("GetLeakageByProps?year=2042&flowName=x");
            Assert.That((string)props["say"]["statusCode"], Is.EqualTo("0000"));
            // getMe[0] is itself a JSON string holding an array, and each group's value is again a
            // JSON string. That is why JArray.Parse is applied at two levels.
            JArray result = JArray.Parse((string)props["getMe"][0]);
            // The answer holds three single-property objects in the order 处理方式, 分析原因, 部位.
            Assert.That(result.Select(p => ((JObject)p).Properties().Single().Name), Is.EqualTo(new[] { "处理方式", "分析原因", "部位" }));
            JToken byWay = JArray.Parse((string)result[0]["处理方式"]).Single(w => ((JObject)w).Properties().Single().Name == way);
            // 1.5 + 2 = 3.5: only the year's handled leaks are summed under the handling way. The
            // 处理中 row and the next year's row are not.
            Assert.That((double)byWay[way], Is.EqualTo(3.5));
        }

        [Test]
        public void HistoryLeaksOfASheetStartTheirWorkflows()
        {
            // Flow is the workflow name the import must start cases on, and Table is the event
            // table the sheet's columns are checked against.
            const string Flow = "检漏核量明漏流程", Table = "检漏_明漏事件表";
            // Builds flow 1701 with three nodes; CaseFlows.Activity(1701, n) later gives the
            // activity of node n.
            CaseFlows.Make(1701, Flow, new[] { "明漏上报", "明漏复核", "归档" }, "ABA");
            // Configures the 明漏上报 event on Table. The trailing pairs name node 明漏上报 with fields
            // 分公司,检漏公司 and node 明漏复核 with field 处理方式.
            CaseFlows.Configure("明漏上报", Table, Flow, "", Table, "明漏上报", "分公司,检漏公司", "明漏复核", "处理方式");
            // 确认点地址 becomes the event's summary field.
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'确认点地址' WHERE 事件名称 = N'明漏上报'");
            // The import's two users: 李四 makes the cases (the first node's role), 张三 takes them at the next node.
            // (their own groups, given the flow's first node and the next; taken away again at the end, as other fixtures list users).
            const string Leave = "DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (1701, 1702); DELETE FROM FLOW_USERS WHERE 用户ID IN (1701, 1702); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (1701, 1702)";
            // Running Leave before inserting clears rows that an interrupted earlier run left
            // under the fixed IDs 1701 and 1702, which would otherwise collide.
            WorkflowData.Execute(Leave);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (1701, N'张三', 'tl.zs', '', 1), (1702, N'李四', 'tl.ls', '', 2)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (1701, N'TL处理岗', 2, '2-1701', 1, 1, 0), (1702, N'TL上报岗', 2, '2-1702', 1, 2, 0)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (1701, 1701), (1702, 1702)");
            // Node 0's activity is granted to group 1702 and node 1's to group 1701. This gives
            // each of the two users exactly one node.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, 1702), (@p1, 1701)", CaseFlows.Activity(1701, 0), CaseFlows.Activity(1701, 1));
            // Everything after the user setup runs inside try, so the finally block removes the
            // fixed-ID users, groups and roles even when an assertion fails.
            try
            {
            string company = Unique("分公司");
            // Two directories above the test directory, the BufFile/OutFiles/UpLoadFiles folder
            // takes the workbook. Only the file name is passed to the import.
            string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
            System.IO.Directory.CreateDirectory(folder);
            // Builds an .xls workbook with the given headers in row 0, writes it to the folder,
            // and returns its unique file name.
            Func<string[], string> sheet = headers =>
            {
                var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                var rows = book.CreateSheet("明漏");
                var head = rows.CreateRow(0);
                for (int c = 0; c < headers.Length; c++)
                    head.CreateCell(c).SetCellValue(headers[c]);
                // The single data row always holds the company and 甲检漏 in columns 0 and 1,
                // whatever the headers name. A refused sheet therefore differs only in its header.
                var data = rows.CreateRow(1);
                data.CreateCell(0).SetCellValue(company);
                data.CreateCell(1).SetCellValue("甲检漏");
                // A unique file name, so repeated runs do not overwrite or reread an earlier
                // workbook.
                string name = Unique("明漏") + ".xls";
                using (var file = System.IO.File.Create(System.IO.Path.Combine(folder, name)))
                    book.Write(file);
                return name;
            };
            // The filePath value is escaped because the file name is Chinese. type 明漏 selects the
            // visible-leak import.
            JToken made = Get("ImportHistoryDataByExcel?filePath=" + Uri.EscapeDataString(sheet(new[] { "分公司", "检漏公司" })) + "&type=" + Uri.EscapeDataString("明漏"));
            Assert.That((string)made["errMsg"], Is.Null.Or.Empty);
            // The imported row is found by the unique company and the second column's value, which
            // shows both columns were mapped by their headers.
            string caseNo = (string)WorkflowData.Scalar("select 工单编号 from 检漏_明漏事件表 where 分公司 = @p0 and 检漏公司 = N'甲检漏'", company);
            Assert.That(caseNo, Is.Not.Null.And.Not.Empty);
            // Exactly one flow-state row in Flow shows the import started one case for the sheet's
            // one row.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("select count(*) from 工单流程状态表 where 工单编号 = @p0 and 流程名称 = @p1", caseNo, Flow)), Is.EqualTo(1));
            // A column the event table's configuration does not hold is refused before any case is made.
            JToken refused = Get("ImportHistoryDataByExcel?filePath=" + Uri.EscapeDataString(sheet(new[] { "分公司", "无此字段" })) + "&type=" + Uri.EscapeDataString("明漏"));
            // A header that is not a field of the table is refused with code 1000 and a message
            // naming both the field and the table.
            Assert.That((string)refused["statusCode"] + "," + (string)refused["errMsg"], Is.EqualTo("1000,【无此字段】字段不属于【检漏_明漏事件表】请修改后重新导入！"));
            }
            finally
            {
                // Removes the fixed-ID users, groups and roles again, so later runs and other
                // fixtures listing users do not see them.
                WorkflowData.Execute(Leave);
            }
        }

        [Test]
        public void AProjectIsHandedOnByItsStatesAndBack()
        {
            // Makes sure the project flow exists with its six nodes, from 工程上报 through 归档.
            ProjectFlowData.Ensure("工程管理", "工程上报", "工程采集", "工程审核", "工程挂接", "工程入库", "归档");
            // Configures the 工程管理 event. Each later node is paired with the field it edits, and
            // 工程上报 is paired with 工程名称.
            CaseFlows.Configure("工程管理", "工程管理事件表", "工程管理", "", "工程管理事件表", "工程上报", "工程名称", "工程采集", "审核情况", "工程审核", "审核情况", "工程挂接", "审核情况", "工程入库", "审核情况");
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'工程名称' WHERE 事件名称 = N'工程管理'");
            string name = Unique("挂接"), eventCode = Unique("GE");
            // The case is reported at the first node and sent to activity FlowId * 100 + 2. The
            // answer is kept only as the failure message of the next assertion.
            string posted = CaseFlows.Step("工程管理", "工程上报", "", eventCode, "工程管理", "工程管理事件表", WorkflowData.UserA, ProjectFlowData.FlowId * 100 + 2, WorkflowData.UserA, "工程名称", name);
            // The case number is read back by the unique event code.
            string caseNo = (string)WorkflowData.Scalar("select 工单编号 from 工单流程状态表 where 事件编号 = @p0", eventCode);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("工程采集"), posted);
            // The event's type, as the project's report names it (the case boxes join on it).
            WorkflowData.Execute("UPDATE 工程管理事件表 SET 事件名称 = N'工程管理' WHERE 事件编号 = @p0", eventCode);
            string pojNo = Unique("GP");
            // The gathering project, in state 采集中, is linked to the case's event through 工程事件编号.
            // Its approver, approval time and opinion are what later steps copy onto the event.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 采集人名称, 审批人, 审批时间, 审批意见, 工程事件编号, 是否删除) VALUES (@p0, @p1, N'采集中', N'测试甲', N'测试甲', '2026-05-02 10:00:00', N'合格', @p2, 0)", pojNo, name, eventCode);

            // Its gatherer commits it for review; a user that is no number is refused.
            Assert.That((string)Get("GisPorject/abc/CommitProject?pojNo=" + pojNo)["statusCode"], Is.EqualTo("1001"));
            // The numeric user from the path commits the project.
            Assert.That((string)Get("GisPorject/" + WorkflowData.UserA + "/CommitProject?pojNo=" + pojNo)["statusCode"], Is.EqualTo("0000"));
            // Committing moves the case to 工程审核 and sets the project's state to 待审核.
            Assert.That(ProjectFlowData.Step(caseNo) + "," + WorkflowData.Scalar("select 工程状态 from CIV_PATROL_ATT_PROJECT where 事件编号 = @p0", pojNo), Is.EqualTo("工程审核,待审核"));
            // Not yet audited, it stays at its review; audited, it goes on to its hooking up with the audit on its event.
            Get("UpdateProcessNode?pojNo=" + pojNo);
            // UpdateProcessNode leaves the case where it is while the project is only 待审核.
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("工程审核"));
            // Marking the project 已审核 is what lets the next UpdateProcessNode move the case on.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程状态 = N'已审核' WHERE 事件编号 = @p0", pojNo);
            Get("UpdateProcessNode?pojNo=" + pojNo);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("工程挂接"));
            // The project's 审批人 and 审批意见 are written onto the event as 审核人员 and 审核情况.
            Assert.That((string)WorkflowData.Scalar("select 审核人员 + ',' + 审核情况 from 工程管理事件表 where 事件编号 = @p0", eventCode), Is.EqualTo("测试甲,合格"));
            // Sent back, it returns to its review.
            Get("GoBackNode?pojNo=" + pojNo);
            // GoBackNode returns the case from 工程挂接 to 工程审核.
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("工程审核"));
            // Stored, it goes on from where it stands, its event marked stored by its auditor.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程状态 = N'已入库' WHERE 事件编号 = @p0", pojNo);
            // With the project 已入库, this call moves the case from 工程审核 to 工程挂接.
            Get("WareHousingUpdateProcessNode?pojNo=" + pojNo);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("工程挂接"));
            // The event records the approver as 录入人员 and 成功入库 as its 成功入库情况.
            Assert.That((string)WorkflowData.Scalar("select 录入人员 + ',' + 成功入库情况 from 工程管理事件表 where 事件编号 = @p0", eventCode), Is.EqualTo("测试甲,成功入库"));
            // The project boxes list the case with its project's name; another event type's box does not.
            string box = "?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("工单编号") + "&direction=asc&sysType=" + Uri.EscapeDataString("业务系统") + "&eventType={0}&businessType=&operType=&station=&eventState=&eventInfo=" + eventCode +
                "&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&belongBusiness=";
            // One query string serves every box. eventType is formatted in at {0}, and eventInfo =
            // the event code narrows each box to this case. The project box also shows the
            // project's name as projectMC.
            Assert.That(Items(Site.Get(Service + "CaseManage/GetCaseOverviewBoxWithPagingForProject" + string.Format(box, Uri.EscapeDataString("工程管理"))), "CaseItemProjcet", "CaseNo", "ActiveName", "projectMC"),
                Is.EqualTo(new[] { caseNo + ":工程挂接:" + name }));
            Assert.That(Items(Site.Get(Service + "CaseManage/GetCaseOverviewBoxWithPagingZL" + string.Format(box, Uri.EscapeDataString("工程管理"))), "CaseItemZL", "CaseNo", "ActiveName"),
                Is.EqualTo(new[] { caseNo + ":工程挂接" }));
            // An event type that is not configured gives an empty box rather than an error.
            Assert.That(Items(Site.Get(Service + "CaseManage/GetCaseOverviewBoxWithPagingZL" + string.Format(box, Uri.EscapeDataString("无此事件"))), "CaseItemZL", "CaseNo"), Is.Empty);
            // The case boxes of all configured events, by GET and by a POST form.
            Assert.That(Items(Site.Get(Service + "CaseManage/GetCaseOverviewBoxWithPagingWXZL" + string.Format(box, Uri.EscapeDataString("工程管理")) + "&type=&GJlength="), "CaseItem", "CaseNo", "ActiveName"),
                Is.EqualTo(new[] { caseNo + ":工程挂接" }));
            // The POST form takes the same fields without the leading '?' (hence Substring(1)) as
            // an application/x-www-form-urlencoded body.
            Assert.That(Items(Site.Post(Service + "GetCaseOverviewBoxWithPaging", string.Format(box, Uri.EscapeDataString("工程管理")).Substring(1) + "&type=&GJlength=", "application/x-www-form-urlencoded"), "CaseItemDL", "CaseNo", "ActiveName"),
                Is.EqualTo(new[] { caseNo + ":工程挂接" }));
            // The event box: the project's event with its place.
            WorkflowData.Execute("UPDATE 工程管理事件表 SET 坐标位置 = '12.5,30.25' WHERE 事件编号 = @p0", eventCode);
            string events = "EventManage/GetEventOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&station=&businessType=&eventState=&eventName={0}&eventInfo=" + eventCode +
                "&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" + Uri.EscapeDataString("业务系统") + "&companys=&engineering=&zdDepartment=";
            // XY comes from the event's 坐标位置 set just before, here '12.5,30.25'.
            Assert.That(Items(Site.Get(Service + string.Format(events, Uri.EscapeDataString("工程管理"))), "EventItem", "EventCode", "XY"), Is.EqualTo(new[] { eventCode + ":12.5,30.25" }));
            Get("UpdateGISTaskToUnwanted?pojNo=" + pojNo);
            // UpdateGISTaskToUnwanted sets the project's state to 无需入库.
            Assert.That(WorkflowData.Scalar("select 工程状态 from CIV_PATROL_ATT_PROJECT where 事件编号 = @p0", pojNo), Is.EqualTo("无需入库"));
        }

        [Test]
        public void RepairEventsAreListedByOwnershipAndDiameterAndMappedByPlace()
        {
            string name = Unique("TL抢修");
            // A unique event name configured on the repair table, so the event lists below see
            // only this test's rows.
            CaseFlows.Configure(name, "维修_抢维修事件工单表", Unique("TL流程"), "", "维修_抢维修事件工单表");
            // 详细地址 becomes the event's summary field.
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'详细地址' WHERE 事件名称 = @p0", name);
            // One insert shared by the three rows. Each row varies in event code, ownership
            // (是否归属自来水), diameter and place.
            string sql = "insert into 维修_抢维修事件工单表(事件编号,事件名称,事件状态,是否归属自来水,管径,坐标位置,上报人名称,上报时间,是否删除) values(@p0,@p1,N'待处理',@p2,@p3,@p4,N'张三','2026-05-01',0)";
            // A is owned with DN300 and a place; B is not owned (否) with DN100 and a place; C is
            // owned, DN500以上, with no place.
            WorkflowData.Execute(sql, name + "A", name, "是", "DN300", "1.5,2.5");
            WorkflowData.Execute(sql, name + "B", name, "否", "DN100", "3.5,4.5");
            WorkflowData.Execute(sql, name + "C", name, "是", "DN500以上", "");
            string list = "?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&station=&businessType=&eventState=&eventName={0}&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" +
                Uri.EscapeDataString("业务系统") + "&condition={1}&type={2}&gjlength={3}";
            // Builds the event overview for a condition, a type and a diameter, and returns the
            // DLEventItem codes in listed order.
            Func<string, string, string, IEnumerable<string>> events = (condition, type, length) => Items(Site.Get(Service + "EventManage/GetEventOverview" +
                string.Format(list, Uri.EscapeDataString(name), Uri.EscapeDataString(condition), Uri.EscapeDataString(type), length)), "DLEventItem", "EventCode");
            // condition 是 keeps the events whose 是否归属自来水 is 是, namely A and C.
            Assert.That(events("是", "", ""), Is.EqualTo(new[] { name + "A", name + "C" }));
            // type '>' with gjlength 500 keeps only C, whose 管径 is DN500以上.
            Assert.That(events("", ">", "500"), Is.EqualTo(new[] { name + "C" }));
            // The heat map takes the places that are a point.
            Assert.That(Items(Site.Get(Service + "EventManage/GetEventOverviewWithPagingForHeat" + string.Format(list, Uri.EscapeDataString(name), "", "", "")), "string"), Is.EqualTo(new[] { "1.5,2.5", "3.5,4.5" }));
            // An event name with no configuration answers XML status 1003 instead of an empty
            // list.
            Assert.That(Items(Site.Get(Service + "EventManage/GetEventOverview" + string.Format(list, Uri.EscapeDataString(Unique("无此事件")), "", "", "")), "statusCode"), Is.EqualTo(new[] { "1003" }));
        }

        [Test]
        public void RepairEventsOfSeveralBusinessTypesAreListed()
        {
            string name = Unique("TL抢修");
            // A second unique event on the same repair table, so this test does not depend on the
            // previous one's rows.
            CaseFlows.Configure(name, "维修_抢维修事件工单表", Unique("TL流程"), "", "维修_抢维修事件工单表");
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'详细地址' WHERE 事件名称 = @p0", name);
            WorkflowData.Execute("insert into 维修_抢维修事件工单表(事件编号,事件名称,事件状态,上报时间,是否删除) values(@p0,@p1,N'待处理','2026-05-01',0)", name + "A", name);
            // businessType lists two business types separated by a comma. The event is still
            // listed with both given.
            string query = "EventManage/GetEventOverview?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&station=&businessType=" + Uri.EscapeDataString("测试业务,其他业务") +
                "&eventState=&eventName=" + Uri.EscapeDataString(name) + "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" + Uri.EscapeDataString("业务系统") + "&condition=&type=&gjlength=";
            Assert.That(Items(Site.Get(Service + query), "DLEventItem", "EventCode"), Is.EqualTo(new[] { name + "A" }));
        }

        [Test]
        public void YearAverageNrwIsTheMeanOfAnAreasMonths()
        {
            string area = Unique("分区");
            // One area row whose Nrw lists monthly values separated by commas, one of them empty.
            WorkflowData.Execute("insert into CIV_DMA2_SaleForms_HIS(fisrtAreaName,AreaName,yearTime,Nrw) values(@p0,@p0,'2044',N'10,20,,30')", area);
            // (10 + 20 + 30) / 3 = 20: the empty month is skipped, not counted as zero, which
            // would give 60 / 4 = 15.
            Assert.That((double)Get("GetYearAveNrw?area=" + Uri.EscapeDataString(area) + "&time=2044-01-01")["getMe"].Single(), Is.EqualTo(20));
            // A time that is not a date is refused with status 1001.
            Assert.That((string)Get("GetYearAveNrw?area=" + Uri.EscapeDataString(area) + "&time=x")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void JobsNoFileHoldsAnswerNotImplemented()
        {
            // Site.Send returns the raw response so the HTTP status itself can be checked. The
            // using block disposes the response.
            using (HttpWebResponse response = Site.Send("GET", Service + "GetQWXEventByXY?xy=1,2"))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
            }
        }

        [Test]
        public void SyncSensorAlertHistoryReplaysYesterdaysReadingsIntoTheAlarms()
        {
            // Both the day table name HIS plus yyyyMMdd and the day string are taken from
            // yesterday.
            string table = "HIS" + DateTime.Today.AddDays(-1).ToString("yyyyMMdd"), day = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // Without yesterday's day table the job has no readings to replay.
            if (WorkflowData.Scalar("SELECT name FROM sysobjects WHERE name = @p0", table) == null)
                Assert.That((string)Get("SyncSensorAlertHistory")["statusCode"], Is.EqualTo("-1001"));
            // The 管网压力 sensor type is reused when present. Otherwise it is created, and
            // SCOPE_IDENTITY gives its ID.
            object type = WorkflowData.Scalar("SELECT ID FROM SensorType WHERE Name = N'管网压力'")
                ?? WorkflowData.Scalar("INSERT INTO SensorType (Name, Unit) VALUES (N'管网压力', 'MPa'); SELECT SCOPE_IDENTITY()");
            // Random IDs below 900000000 leave room for high + 1 within an int, so calm is always
            // the next ID.
            string high = new Random().Next(100000000, 900000000).ToString(), calm = (int.Parse(high) + 1).ToString();
            // Both sensors get upper limit 0.5 and lower limit 0.2.
            foreach (string sensor in new[] { high, calm })
                WorkflowData.Execute("INSERT INTO Sensor (ID, Name, SensorTypeID, Uplimit, Lowlimit, 是否停用) VALUES (@p0, N'压力017', @p1, 0.5, 0.2, 0)", sensor, Convert.ToInt32(type));
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS " + table + " (SensorID nvarchar(50), PT datetime, PV float)");
            // high reads 0.3, 0.7 and 0.3 over three hours: inside the limits, above 0.5, then
            // back inside. calm reads 0.3 once.
            WorkflowData.Execute("INSERT INTO " + table + " (SensorID, PT, PV) VALUES (@p0, @p2, 0.3), (@p0, @p3, 0.7), (@p0, @p4, 0.3), (@p1, @p2, 0.3)", high, calm, day + " 01:00:00", day + " 02:00:00", day + " 03:00:00");
            // The job takes each sensor's latest alarm into a table whose value, flag and limit may not be empty.
            WorkflowData.Execute("UPDATE SensorAlertHistory SET Value = ISNULL(Value, 0), Flag = ISNULL(Flag, '0'), LimitValue = ISNULL(LimitValue, 0) WHERE Value IS NULL OR Flag IS NULL OR LimitValue IS NULL");

            // The job runs once over all of yesterday's readings.
            JToken synced = Get("SyncSensorAlertHistory");
            Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), (string)synced["errMsg"]);
            // The excursion of high becomes one alarm with Flag 1 and the crossed limit 0.5. Its
            // EndTime is set because a later reading is back inside the limits.
            Assert.That(WorkflowData.Scalar("SELECT CONVERT(varchar(10), Flag) + '/' + CONVERT(varchar(10), LimitValue) FROM SensorAlertHistory WHERE SensorID = @p0 AND EndTime IS NOT NULL", high), Is.EqualTo("1/0.5"));
            // calm never leaves its limits, so it gets no alarm row at all.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SensorAlertHistory WHERE SensorID = @p0", calm), Is.EqualTo(0));
        }
    

        /// <summary>
        /// AddProjectReviewData: a gathering project's data (imported from 028's template by its own job) exported for its
        /// project event into the workload and acceptance workbooks, their paths and the gatherer, department and phone
        /// written on the event; an unknown conversion parameter refused (nothing written).
        /// </summary>
        [Test]
        public void AGatheredProjectsWorkbooksAreExportedOntoItsProjectEvent()
        {
            // The gathering-project operations live on this second service, not under Service.
            const string Gis = "/rest/services/gisproject.svc/";
            string name = Unique("复核"), eventCode = Unique("GE");
            // A Random seeded from a new GUID picks a user ID in the 3000000 range, away from the
            // fixed IDs other tests use.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(3000000, 3999999);
            // The user's PHONE is what the export writes onto the event as the contact number.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, PHONE, 状态) VALUES (@p0, @p1, '13900000017', N'正常')", user, name);
            // Two groups for the user: a station of type 2 coded G plus the ID, and a department
            // of type 1 with the next ID, whose name the export writes as the unit.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, @p1, 2, @p2), (@p0 + 1, @p3, 1, @p4)", user, "站点_" + name, "G" + user, "测绘队" + name, "D" + user);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0), (@p0, @p0 + 1)", user);
            // Configures a point layer for the user's station. Its GIS layer name plus 阀 becomes a
            // sheet name in the downloaded template.
            Site.Post(Gis + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"站点_" + name + "\",\"图层名称\":\"阀门\",\"字段集\":\"口径\",\"GIS图层\":\"" + name + "阀\",\"图层类型\":\"1\"}");
            // The template is downloaded for this user and opened as an .xls workbook, so its
            // sheets follow the user's layer configuration.
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook(new System.IO.MemoryStream(Site.GetBytes(Gis + "ProjectImport/DownImportTpl?userId=" + user)));
            // Writes the values into row 1 of the named sheet, directly under the template's
            // header row.
            Action<string, string[]> row = (sheet, values) => { var line = book.GetSheet(sheet).CreateRow(1); for (int c = 0; c < values.Length; c++) line.CreateCell(c).SetCellValue(values[c]); };
            // The project sheet gets a name, the gatherer and a date.
            row("工程信息", new[] { name + "成果", name, "2026-05-01", "" });
            // The valve sheet gets one feature: coordinates, a number and two attribute values.
            row(name + "阀", new[] { "114.1", "30.1", "F1", "21", "100" });
            // root is two levels above the test directory. The import reads the workbook from
            // CityTemp/default under it, and the export writes under BufFile.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), temp = System.IO.Path.Combine(root, "CityTemp", "default");
            System.IO.Directory.CreateDirectory(temp);
            using (var file = System.IO.File.Create(System.IO.Path.Combine(temp, name + ".xls")))
                book.Write(file);
            // The import answers the new project's number in info; the assertion prints the whole
            // answer if it is missing.
            JToken imported = JToken.Parse(Site.Get(Gis + "ProjectImport/" + user + "/ImportGatherPoj?filePath=" + Uri.EscapeDataString(name + ".xls")));
            string pojNo = (string)imported["info"];
            Assert.That(pojNo, Is.Not.Null, imported.ToString());
            WorkflowData.Execute("INSERT INTO 工程管理事件表 (事件编号, 事件名称) VALUES (@p0, N'工程管理')", eventCode);
            // Links the imported project to the event, which is how AddProjectReviewData finds the
            // project from the event code.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程事件编号 = @p0 WHERE 事件编号 = @p1", eventCode, pojNo);
            string written = "select 工作量成果资料 from 工程管理事件表 where 事件编号 = @p0";

            // An unknown export parameter leaves 工作量成果资料 empty, so nothing was written before the
            // refusal.
            Get("AddProjectReviewData?pojNo=" + eventCode + "&userId=" + user + "&exportParams=" + Uri.EscapeDataString("无此参数"));
            Assert.That(Convert.ToString(WorkflowData.Scalar(written, eventCode)), Is.Empty);
            JToken done = Get("AddProjectReviewData?pojNo=" + eventCode + "&userId=" + user + "&exportParams=");
            Assert.That((string)done["statusCode"], Is.Null.Or.EqualTo("0000"), done.ToString());
            string path = (string)WorkflowData.Scalar(written, eventCode);
            // The stored path starts with the event table and column names and ends with the
            // project number as the file name.
            StringAssert.StartsWith("/工程管理事件表/工作量成果资料/", path);
            StringAssert.EndsWith("/" + pojNo + ".xls", path);
            // The gatherer's name, the department group's name and the user's phone are written
            // onto the event.
            Assert.That(WorkflowData.Scalar("select 竣工测量负责人 + ',' + 竣工测量单位名称 + ',' + 竣工测量联系电话 from 工程管理事件表 where 事件编号 = @p0", eventCode), Is.EqualTo(name + ",测绘队" + name + ",13900000017"));
            // The stored path is relative, so it is appended to the upload folder under root to
            // open the file.
            using (var xls = System.IO.File.OpenRead(System.IO.Path.Combine(root, "BufFile", "OutFiles", "UpLoadFiles") + path))
                Assert.That(new NPOI.HSSF.UserModel.HSSFWorkbook(xls).GetSheetAt(0).LastRowNum, Is.EqualTo(1), "the valve under the head");
            StringAssert.Contains("/竣工验收资料/", (string)WorkflowData.Scalar("select 竣工验收资料 from 工程管理事件表 where 事件编号 = @p0", eventCode));
        }

        /// <summary>
        /// A GIS update's attributes before and after, by the fields its layer's edit form (工单设备编辑配置表, 工单表字段配置表) shows,
        /// a field the old attributes lack given empty; refused without a case number, or for a layer no form is configured for.
        /// </summary>
        [Test]
        public void AGisUpdatesPropertiesAreTheFieldsOfItsLayersForm()
        {
            // Unique layer, feedback table and case names, all removed again in the finally block.
            string layer = Unique("TL属性"), table = Unique("TL反馈"), caseNo = Unique("TLGP");
            // 字段集 is wrapped in commas; only 口径 and 材质 of it are shown on the form.
            WorkflowData.Execute("INSERT INTO 工单设备编辑配置表 (图层名称, 反馈表名, 字段集, GIS图层) VALUES (@p0, @p1, ',口径,材质,', @p0)", layer, table);
            // Display order puts 口径 before 材质 although 材质 is inserted first. 备注 is configured but
            // not in 字段集.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 显示顺序) VALUES (@p0, N'材质', N'材质', 2), (@p0, N'口径', N'口径', 1), (@p0, N'备注', N'备注', 3)", table);
            // The old attributes hold only 口径, and the new ones hold both fields.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (工单编号, 事件编号, LayerName, Operation, OldAtt, NewAtt) VALUES (@p0, @p0, @p1, N'编辑', N'口径:100', N'口径:150,材质:PE')", caseNo, layer);
            // A second report on a layer with no edit-form configuration, used for the refusal
            // below.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (工单编号, LayerName, Operation, NewAtt) VALUES (@p0, @p1, N'编辑', N'口径:1')", caseNo + "X", layer + "X");
            try
            {
                JToken answer = Get("GetGisProperty?caseNo=" + caseNo);
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                JToken update = answer["getMe"].Single();
                Assert.That((string)update["LayerName"] + "|" + (string)update["Operation"], Is.EqualTo(layer + "|编辑"));
                // Fields follow 显示顺序, not insert order. 材质, missing from OldAtt, is given with an
                // empty value, and 备注 is left out.
                Assert.That(update["OldProperty"].Select(f => (string)f["FieldName"] + ":" + (string)f["FieldValue"]), Is.EqualTo(new[] { "口径:100", "材质:" }));
                Assert.That(update["NewProperty"].Select(f => (string)f["FieldName"] + ":" + (string)f["FieldValue"]), Is.EqualTo(new[] { "口径:150", "材质:PE" }));
                // An empty caseNo is refused with status 1001.
                Assert.That((string)Get("GetGisProperty?caseNo=")["say"]["statusCode"], Is.EqualTo("1001"));
                // A layer with no form gets an error message that names the layer.
                Assert.That((string)Get("GetGisProperty?caseNo=" + caseNo + "X")["say"]["errMsg"], Is.EqualTo("工单表字段配置表未配置[" + layer + "X]编辑界面"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE 工单编号 IN (@p0, @p1)", caseNo, caseNo + "X");
                WorkflowData.Execute("DELETE FROM 工单设备编辑配置表 WHERE 图层名称 = @p0", layer);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
        }

        /// <summary>
        /// The repair statistics of a branch company: its repair shops' (维修所, under the company's code) handled cases by builder, by shop
        /// and ownership, and by day over the last 21 days (by the cases' flow end), a station's only; refused without a company.
        /// </summary>
        [Test]
        public void TheRepairStatisticsCountAShopsHandledCasesByBuilderAndDay()
        {
            // The shop's name starts with the company's, and its code is the company's code plus
            // '-01'.
            string company = Unique("TL分公司"), code = Unique("TLC"), shop = company + "一维修所", worker = Unique("TL工"), station = Unique("TL站");
            // The company is a level-1 group of type 1, and the shop a level-2 group of type 2
            // under the company's code.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型, 级别) VALUES (@p0, @p1, 1, 1), (@p2, @p1 + '-01', 2, 2)", company, code, shop);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称) VALUES (@p0)", worker);
            // Links the worker to the shop by their unique names, since the generated IDs are not
            // read back.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT u.用户ID, g.机构ID FROM FLOW_USERS u, FLOW_GROUPS g WHERE u.名称 = @p0 AND g.名称 = @p1", worker, shop);
            string ev = "INSERT INTO 维修_抢维修事件工单表 (事件编号, 工单编号, 事件状态, 是否归属自来水, 施工者, 处理站点, 是否删除) VALUES (@p0, @p0, @p1, N'是', @p2, @p3, 0)";
            // A is handled, with the worker listed in 施工者 together with a second name, at the
            // test's station.
            WorkflowData.Execute(ev, code + "A", "已处理", worker + ",乙", station);
            // B is handled at another station, and C is still 处理中.
            WorkflowData.Execute(ev, code + "B", "已处理", worker, station + "外");
            WorkflowData.Execute(ev, code + "C", "处理中", worker, station);
            // Flow-state rows end A and C today at 01:00; B has no flow-state row.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (工单编号, 结束时间) VALUES (@p0, @p1), (@p2, @p1)", code + "A", DateTime.Now.Date.AddHours(1), code + "C");
            try
            {
                JToken all = Get("CaseManage/GetMaintenanceList?dateFrom=&dateTo=&companyName=" + Uri.EscapeDataString(company) + "&station=");
                Assert.That((string)all["errMsg"], Is.Empty, all.ToString());
                // The worker counts 2, for A and B. A is found although 施工者 lists a second name
                // too, and C is left out as unhandled.
                Assert.That(all["data"]["table"].Select(t => (string)t["name"] + ":" + (int)t["count"]), Is.EqualTo(new[] { worker + ":2" }));
                // Both handled cases fall under the shop, grouped by ownership 是.
                Assert.That(all["data"]["statistics"].Select(t => (string)t["name"] + ":" + (string)t["state"] + ":" + (int)t["count"]), Is.EqualTo(new[] { shop + ":是:2" }));
                // Last() is today's entry of the daily series.
                JToken today = all["data"]["eventStatistics"].Last();
                // Only A counts today: C also ends today but is not handled, and B has no flow
                // end.
                Assert.That((string)today["time"] + "|" + string.Join(",", today["list"].Select(t => (string)t["name"] + ":" + (int)t["count"])), Is.EqualTo(DateTime.Now.ToString("yyyy-MM-dd") + "|" + shop + ":1"));
                // Dates around today plus the station filter narrow the cases to A.
                JToken atStation = Get("CaseManage/GetMaintenanceList?dateFrom=" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "&dateTo=" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") +
                    "&companyName=" + Uri.EscapeDataString(company) + "&station=" + Uri.EscapeDataString(station));
                Assert.That(atStation["data"]["table"].Select(t => (string)t["name"] + ":" + (int)t["count"]), Is.EqualTo(new[] { worker + ":1" }));
                // An empty company is refused with a message instead of statistics.
                Assert.That((string)Get("CaseManage/GetMaintenanceList?dateFrom=&dateTo=&companyName=&station=")["errMsg"], Is.EqualTo("分公司不能为空！"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 维修_抢维修事件工单表 WHERE 事件编号 IN (@p0, @p1, @p2)", code + "A", code + "B", code + "C");
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 IN (@p0, @p1)", code + "A", code + "C");
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (SELECT 机构ID FROM FLOW_GROUPS WHERE 名称 = @p0)", shop);
                // The LIKE on the code prefix removes both the company group and the shop group.
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 编码 LIKE @p0 + '%'", code);
                WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 名称 = @p0", worker);
            }
        }

        /// <summary>The data dictionary's 计量数据对接配置/url at the HTTP stand-in's metering platform (nodes 4301700, 4301701).</summary>
        private static void MeterPlatformAt(string url)
        {
            // Both dictionary nodes are always deleted first, so repeated calls never leave
            // duplicate nodes.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (4301700, 4301701)");
            // A null url leaves the configuration absent, which the sync jobs answer with 0001.
            if (url != null)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (4301700, N'计量数据对接配置', '', -1), (4301701, 'url', @p0, 4301700)", url);
        }

        /// <summary>
        /// The metering platform's meters synced into the stations: a known one (by StationNo) updated and in use again, a new one added
        /// as a meter station (type 3, an address "null" kept empty); refused (0001) without the platform's address.
        /// </summary>
        [Test]
        public void SyncStationInfoKeepsThePlatformsMetersAsStations()
        {
            string known = Unique("TLM"), added = Unique("TLM");
            // One meter record in the shape the platform returns. Name, user code and serial
            // number are derived from the id.
            JObject Meter(string id, string address) => new JObject
            {
                ["id"] = id, ["name"] = "表" + id, ["partition"] = "一区", ["userCode"] = "U" + id, ["address"] = address, ["book"] = "B1", ["userState"] = "正常",
                ["waterType"] = "居民", ["usage"] = "生活", ["installDate"] = "2024-01-02", ["latitude"] = 30.5, ["longitude"] = 120.5, ["meterType"] = "远传",
                ["meterCode"] = "MC" + id, ["brand"] = "某牌", ["model"] = "X1", ["caliber"] = "DN20", ["sn"] = "SN" + id
            };
            // The known meter already exists as a disabled station with an old name and type 1.
            WorkflowData.Execute("INSERT INTO Station (Name, StationNO, StationTypeID, 是否停用) VALUES (N'旧名', @p0, 1, 1)", known);
            try
            {
                MeterPlatformAt("http://127.0.0.1:8120/");
                // SmsGateway.MeterPlatform is given two meters and no readings for the duration of
                // the using block, during which the job runs.
                using (new SmsGateway("http://127.0.0.1:8120/").MeterPlatform(new[] { Meter(known, "甲路1号"), Meter(added, "null") }, new JObject[0]))
                    Assert.That((string)Get("SyncStationInfo")["statusCode"], Is.EqualTo("0000"));
                // One row per meter with name, type, disabled flag, address, user code, caliber
                // and serial number. ISNULL turns a null address into an empty segment.
                string row = "SELECT Name + '|' + CAST(StationTypeID AS varchar) + '|' + CAST(是否停用 AS varchar) + '|' + ISNULL(Address, '') + '|' + userCode + '|' + caliber + '|' + sn FROM Station WHERE StationNO = @p0";
                // The known station takes the meter's name, becomes type 3 and is enabled again,
                // with its address and meter fields filled.
                Assert.That(WorkflowData.Scalar(row, known), Is.EqualTo("表" + known + "|3|0|甲路1号|U" + known + "|DN20|SN" + known));
                // The meter whose address is the text "null" is stored with no address.
                Assert.That(WorkflowData.Scalar(row, added), Is.EqualTo("表" + added + "|3|0||U" + added + "|DN20|SN" + added));
                // The new station gets coordinates from the meter's latitude and longitude.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM Station WHERE StationNO = @p0 AND X IS NOT NULL AND Y IS NOT NULL", added), Is.EqualTo(1));
                MeterPlatformAt(null);
                // With the configuration gone, the job is refused with 0001.
                Assert.That((string)Get("SyncStationInfo")["statusCode"], Is.EqualTo("0001"));
            }
            finally
            {
                MeterPlatformAt(null);
                WorkflowData.Execute("DELETE FROM Station WHERE StationNO IN (@p0, @p1)", known, added);
            }
        }

        /// <summary>
        /// The metering platform's daily readings synced: a sensor per station and reading type (the type new, with its kind), the station's
        /// latest reading as its real-time value, every reading in yesterday's history table and from it the hourly and daily caches; a
        /// reading of a station not kept passed over; refused (0001) without the platform's address.
        /// </summary>
        [Test]
        public void SyncSensorDataKeepsTheReadingsOfTheStationsSensors()
        {
            // A unique station number and a unique reading type, which becomes a new sensor type
            // and data kind.
            string mid = Unique("TLS"), type = Unique("TL流量");
            string day = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            WorkflowData.Execute("INSERT INTO Station (Name, StationNO, StationTypeID, 是否停用) VALUES (N'计量站', @p0, 3, 0)", mid);
            // The sensor's ID is the station's ID, an underscore and the reading type.
            string sensor = WorkflowData.Scalar("SELECT ID FROM Station WHERE StationNO = @p0", mid) + "_" + type;
            // Every reading is timed on yesterday, and only its station, value and time of day
            // vary.
            JObject Reading(string station, double value, string time) => new JObject { ["mid"] = station, ["type"] = type, ["value"] = value, ["time"] = day + " " + time };
            try
            {
                MeterPlatformAt("http://127.0.0.1:8120/");
                // Three readings of the kept station at 00:00, 01:00 and 01:30, and one reading of
                // a station that does not exist.
                using (new SmsGateway("http://127.0.0.1:8120/").MeterPlatform(new JObject[0], new[] { Reading(mid, 1.5, "00:00:00"), Reading(mid, 2.5, "01:00:00"), Reading(mid, 9, "01:30:00"), Reading(mid + "X", 7, "02:00:00") }))
                {
                    JToken synced = Get("SyncSensorData");
                    Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), synced.ToString());
                }
                Assert.That(WorkflowData.Scalar("SELECT s.Name + '|' + t.Name FROM Sensor s JOIN SensorType t ON t.ID = s.SensorTypeID WHERE s.ID = @p0", sensor), Is.EqualTo("计量站|" + type));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM DataKind WHERE Name = @p0", type), Is.EqualTo(1));
                // 9, taken at 01:30, is the latest reading and becomes the real-time value.
                Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM SensorRealTime WHERE SensorID = @p0", sensor)), Is.EqualTo(9));
                string his = "HIS" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
                // All three readings of the kept station land in yesterday's history table. The
                // unknown station's reading is passed over.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + his + " WHERE SensorID = @p0", sensor), Is.EqualTo(3));
                // Readings at hours 00 and 01 give two hourly rows.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM HourCacheData WHERE SensorID = @p0", sensor), Is.EqualTo(2));
                // The day's value is 1.5, the midnight reading, not the sum or the latest value.
                Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT PV FROM DayCacheData WHERE SensorID = @p0", sensor)), Is.EqualTo(1.5));
                MeterPlatformAt(null);
                Assert.That((string)Get("SyncSensorData")["statusCode"], Is.EqualTo("0001"));
            }
            finally
            {
                MeterPlatformAt(null);
                WorkflowData.Execute("DELETE FROM Station WHERE StationNO = @p0", mid);
                WorkflowData.Execute("DELETE FROM Sensor WHERE ID = @p0", sensor);
                WorkflowData.Execute("DELETE FROM SensorRealTime WHERE SensorID = @p0", sensor);
                WorkflowData.Execute("DELETE FROM HourCacheData WHERE SensorID = @p0", sensor);
                WorkflowData.Execute("DELETE FROM DayCacheData WHERE SensorID = @p0", sensor);
                WorkflowData.Execute("DELETE FROM SensorType WHERE Name = @p0", type);
                WorkflowData.Execute("DELETE FROM DataKind WHERE Name = @p0", type);
            }
        }

        /// <summary>Each sensor of a station (a reading type each) gets its own latest reading as its real-time value.</summary>
        [Test]
        public void SyncSensorDataGivesEachSensorOfAStationItsLatestReading()
        {
            // One station with two reading types, so two sensors share the station's ID prefix.
            string mid = Unique("TLS"), flow = Unique("TL流量"), press = Unique("TL压力");
            string day = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            WorkflowData.Execute("INSERT INTO Station (Name, StationNO, StationTypeID, 是否停用) VALUES (N'计量站', @p0, 3, 0)", mid);
            // The shared prefix of both sensor IDs: the station's ID followed by an underscore.
            string station = WorkflowData.Scalar("SELECT ID FROM Station WHERE StationNO = @p0", mid) + "_";
            JObject Reading(string type, double value) => new JObject { ["mid"] = mid, ["type"] = type, ["value"] = value, ["time"] = day + " 01:00:00" };
            try
            {
                MeterPlatformAt("http://127.0.0.1:8120/");
                using (new SmsGateway("http://127.0.0.1:8120/").MeterPlatform(new JObject[0], new[] { Reading(flow, 3), Reading(press, 0.5) }))
                    Assert.That((string)Get("SyncSensorData")["statusCode"], Is.EqualTo("0000"));
                // 3 + 0.5 = 3.5 holds only if each sensor took its own type's reading. Two sensors
                // taking the same reading would give 6 or 1.
                Assert.That(WorkflowData.Scalar("SELECT SUM(LastValue) FROM SensorRealTime WHERE SensorID IN (@p0, @p1)", station + flow, station + press), Is.EqualTo(3.5));
            }
            finally
            {
                MeterPlatformAt(null);
                WorkflowData.Execute("DELETE FROM Station WHERE StationNO = @p0", mid);
                // Sensor is keyed by ID, and the other tables by SensorID.
                foreach (string table in new[] { "Sensor", "SensorRealTime", "HourCacheData", "DayCacheData" })
                    WorkflowData.Execute("DELETE FROM " + table + " WHERE " + (table == "Sensor" ? "ID" : "SensorID") + " IN (@p0, @p1)", station + flow, station + press);
                WorkflowData.Execute("DELETE FROM SensorType WHERE Name IN (@p0, @p1); DELETE FROM DataKind WHERE Name IN (@p0, @p1)", flow, press);
            }
        }

        /// <summary>
        /// The repair events QWX230029857 to QWX230029873 reported again on the flow 抢维修处理流程 (a new repair event and case given to
        /// the old case's handler at activity 117) and the old ones marked deleted; one outside the range untouched, and one whose
        /// reporter is no user refused (kept).
        /// </summary>
        [Test]
        public void UpdateErrorEventReportsTheRangesRepairEventsAgain()
        {
            // A fixed flow ID for the repair flow, separate from 1701 used above.
            const int flowId = 1702;
            CaseFlows.Make(flowId, "抢维修处理流程", new[] { "上报", "派工", "归档" }, "ABA");
            // Node 1's activity is renumbered to 117 in both FLOWNODE and its purview, the
            // activity the re-reported cases go to.
            WorkflowData.Execute("UPDATE FLOWNODE SET 活动ID = 117 WHERE 活动ID = @p0; UPDATE FLOW_ROLE_PURVIEW SET 活动ID = 117 WHERE 活动ID = @p0", CaseFlows.Activity(flowId, 1));
            CaseFlows.Configure("抢维修处理", "维修_抢维修事件工单表", "抢维修处理流程", "", "维修_抢维修事件工单表", "上报", "上报人名称,上报人部门,上报时间,维修类型,用户名称,详细地址,备注");
            // Every node of the flow is given the 上报 operation type.
            WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = N'抢维修处理流程'");
            string address = Unique("TL重报"), oldCase = Unique("TLQ");
            // One insert shared by the three events. Reporter, time, repair type, user name,
            // address and remark are copied onto the new event.
            string ev = "INSERT INTO 维修_抢维修事件工单表 (事件编号, 工单编号, 上报人名称, 上报时间, 维修类型, 用户名称, 详细地址, 备注, 是否删除) VALUES (@p0, @p1, @p2, '2023-05-01 08:00:00', N'漏水', N'王五', @p3, N'重报', 0)";
            // An event inside the range whose reporter is a user; it is re-reported and marked
            // deleted.
            WorkflowData.Execute(ev, "QWX230029860", oldCase, "测试甲", address);
            // An event inside the range whose reporter is no user; it is kept as it stands.
            WorkflowData.Execute(ev, "QWX230029861", oldCase + "N", "无此用户", address);
            // An event just outside the range, left untouched.
            WorkflowData.Execute(ev, "QWX230029874", oldCase + "X", "测试甲", address);
            // The old case's handler at activity 117 is UserB; the new case is given to that
            // handler.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间) VALUES (170299, @p0, @p1, 117, @p2, '2023-05-01 09:00:00')", oldCase, flowId, WorkflowData.UserB);
            try
            {
                // On success the job answers an empty JSON string.
                Assert.That(Site.Get(Service + "UpdateErrorEvent"), Is.EqualTo("\"\""));
                string deleted = "SELECT 是否删除 FROM 维修_抢维修事件工单表 WHERE 事件编号 = @p0";
                // Only the in-range event with a known reporter is marked deleted, giving 1, 0 and
                // 0.
                Assert.That(new[] { WorkflowData.Scalar(deleted, "QWX230029860"), WorkflowData.Scalar(deleted, "QWX230029861"), WorkflowData.Scalar(deleted, "QWX230029874") }.Select(Convert.ToInt32),
                    Is.EqualTo(new[] { 1, 0, 0 }));
                // The new event shares the unique address, and its code falls outside the
                // 'QWX2300298' prefix of the old ones.
                string caseNo = Convert.ToString(WorkflowData.Scalar("SELECT 工单编号 FROM 维修_抢维修事件工单表 WHERE 详细地址 = @p0 AND 事件编号 NOT LIKE 'QWX2300298%'", address));
                Assert.That(caseNo, Is.Not.Null.And.Not.EqualTo(oldCase));
                // The new case waits at activity 117 with the old case's handler.
                Assert.That(WorkflowData.Scalar("SELECT CAST(活动ID AS varchar) + '|' + CAST(承办人ID AS varchar) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("117|" + WorkflowData.UserB));
                // Repair type, user name and remark are copied from the old event.
                Assert.That(WorkflowData.Scalar("SELECT 维修类型 + '|' + 用户名称 + '|' + 备注 FROM 维修_抢维修事件工单表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("漏水|王五|重报"));
            }
            finally
            {
                // The new case is found by the shared address, so it is removed before the events
                // themselves.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT 工单编号 FROM 维修_抢维修事件工单表 WHERE 详细地址 = @p0)", address);
                WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 IN (SELECT 工单编号 FROM 维修_抢维修事件工单表 WHERE 详细地址 = @p0) OR ID0 = 170299", address);
                WorkflowData.Execute("DELETE FROM 维修_抢维修事件工单表 WHERE 详细地址 = @p0", address);
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'抢维修处理流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'抢维修处理流程'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'抢维修处理'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'抢维修处理'");
            }
        }

        /// <summary>
        /// The patrol feedback of a configured layer (工单设备反馈配置表: its feedback table and fields) listed with its task point's
        /// feedback (reporter, GIS number, place) and the form's fields, searched, and exported into a workbook; a layer without a
        /// feedback table and a sort field no list holds refused.
        /// </summary>
        [Test]
        public void TheFeedbackOfALayerIsListedWithItsFormsFieldsAndExported()
        {
            string layer = Unique("TL反馈层"), gisLayer = Unique("TL闸阀"), device = Unique("FM"), group = Unique("TL组");
            // Makes sure the workflow configuration used by the feedback list exists.
            WorkflowData.EnsureFlow();
            // The layer's feedback goes to 巡检闸阀养护记录表, and 字段集 lists the two fields the form shows.
            WorkflowData.Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 反馈表名, 字段集, GIS图层) VALUES (@p0, N'巡检闸阀养护记录表', ',设备编号,是否完好,', @p1)", layer, gisLayer);
            // The fields share a unique 界面分组, which is what the finally block deletes by.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 显示顺序) VALUES (N'巡检闸阀养护记录表', N'设备编号', N'设备编号', @p0, 1), (N'巡检闸阀养护记录表', N'是否完好', N'是否完好', @p0, 2)", group);
            WorkflowData.Execute("INSERT INTO 巡检闸阀养护记录表 (GIS图层, 设备编号, 是否完好) VALUES (@p0, @p1, N'是')", gisLayer, device);
            // The task point points at the feedback row. FieldValue 'G-' plus the device becomes
            // GISNo, and Remark becomes Address.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (FeedbackID, GisLayer, LayerName, FieldValue, FeedbackTime, FeedbackMan, Remark) " +
                "SELECT ID, GIS图层, @p0, 'G-' + @p1, '2026-01-01 10:00:00', @p2, N'门口' FROM 巡检闸阀养护记录表 WHERE 设备编号 = @p1", layer, device, WorkflowData.UserA);
            try
            {
                // The shared part of the list query; each call appends its sort field and search
                // text.
                string list = "GetDeviceFeedbackInfoByPage?pageSize=10&pageIndex=1&direction=desc&station=&reporter=&dateFrom=&dateTo=&gisName=" + Uri.EscapeDataString(layer);
                JToken listed = Get(list + "&sortFields=ID&feedbackinfo=");
                Assert.That((string)listed["say"]["statusCode"], Is.EqualTo("0000"), listed.ToString());
                JToken item = listed["getMe"].Single();
                // FeedbackMan is the name of the user stored in the task point.
                Assert.That(string.Join("|", (string)item["FeedbackMan"], (string)item["GISNo"], (string)item["Address"], (string)item["LayerName"]), Is.EqualTo("测试甲|G-" + device + "|门口|" + layer));
                // WebRow lists the form's fields in 显示顺序 with the feedback row's values.
                Assert.That(item["WebRow"].Select(f => (string)f["FieldName"] + ":" + (string)f["FieldValue"]), Is.EqualTo(new[] { "设备编号:" + device, "是否完好:是" }));
                // Searching by the reporter's name finds the one feedback, and a name matching no
                // one finds none.
                Assert.That(Get(list + "&sortFields=ID&feedbackinfo=" + Uri.EscapeDataString("测试甲"))["getMe"].Count(), Is.EqualTo(1));
                Assert.That(Get(list + "&sortFields=ID&feedbackinfo=nobody")["getMe"], Is.Empty);
                // A sort field with a direction appended is refused as invalid.
                Assert.That((string)Get(list + "&sortFields=" + Uri.EscapeDataString("ID desc") + "&feedbackinfo=")["say"]["errMsg"], Is.EqualTo("排序字段无效"));
                // A layer name with no feedback configuration is refused as 反馈表不存在.
                Assert.That((string)Get(list + "X&sortFields=ID&feedbackinfo=")["say"]["errMsg"], Is.EqualTo("反馈表不存在"));

                // The export answers one path, relative to the same root the upload folder sits
                // under.
                string path = (string)Get("ExportDeviceFeedbackInfoByPage?feedbackinfo=&station=&reporter=&dateFrom=&dateTo=&gisName=" + Uri.EscapeDataString(layer))["getMe"].Single();
                string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
                using (var xlsx = System.IO.File.OpenRead(root + path))
                {
                    var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(xlsx).GetSheetAt(0);
                    // Rows a sheet never wrote come back null and are skipped before their cells
                    // are read.
                    Assert.That(Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)).Where(r => r != null)
                        .SelectMany(r => r.Cells).Select(c => c.ToString()), Does.Contain(device).And.Contain("G-" + device));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE LayerName = @p0", layer);
                WorkflowData.Execute("DELETE FROM 巡检闸阀养护记录表 WHERE 设备编号 = @p0", device);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 界面分组 = @p0", group);
                WorkflowData.Execute("DELETE FROM 工单设备反馈配置表 WHERE 图层名称 = @p0", layer);
            }
        }

        /// <summary>
        /// The revenue system's meter cards of business office 01 and this month's readings (IMETERCARD, RREADRECORD through the
        /// linked server, the stand-in's own tables) bulk-copied and merged into the meters and the year's readings; a second run
        /// updates them. A date that is none refused, nothing synced.
        /// </summary>
        [Test]
        public void SyncZSUserDataMergesTheRevenueCardsAndThisMonthsReadings()
        {
            // Readings are merged into a table per year, WaterUseInfo plus the current year.
            string card = Unique("ZS"), other = Unique("ZS"), readings = "WaterUseInfo" + DateTime.Now.Year;
            // The reading is dated on day 3 of the current month.
            DateTime read = new DateTime(DateTime.Now.Year, DateTime.Today.Month, 3, 8, 0, 0);
            // Two cards, of offices 01 and 02. c_metermark repeats the card number.
            WorkflowData.Execute("INSERT INTO IMETERCARD (c_cardno, c_cardname, c_contcell, i_cardstatus, i_caliber, c_cardaddr, c_metermark, c_stcode) VALUES (@p0, N'张甲', '13900000001', 1, 20, N'甲路1号', @p0, '01'), (@p1, N'张乙', '', 1, 25, N'乙路', @p1, '02')", card, other);
            // The card reads 15 this month, and the same month of last year has a reading of 1.
            WorkflowData.Execute("INSERT INTO RREADRECORD (C_CARDNO, I_READYEAR, I_READMONTH, I_READTYPE, D_READDATE, I_OPERID, I_READDEGREE0, I_READDEGREE, I_READQUANTITY, I_READINDEX) VALUES (@p0, @p1, @p2, 1, @p3, 7, 10, 25, 15, 30), (@p0, @p1 - 1, @p2, 1, @p4, 7, 1, 2, 1, 3)",
                card, DateTime.Now.Year, DateTime.Today.Month, read, read.AddYears(-1));
            string date = DateTime.Today.ToString("yyyy-MM-dd");
            Assert.That((string)Get("Docking/SyncZSUserData?date=" + date)["statusCode"], Is.EqualTo("0000"));
            // Name, phone and caliber are taken from the office-01 card.
            Assert.That(WorkflowData.Scalar("SELECT 用户名 + '|' + 主要联系电话 + '|' + 水表口径 FROM WaterMeterInfo WHERE 用户号 = @p0", card), Is.EqualTo("张甲|13900000001|20"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM WaterMeterInfo WHERE 用户号 = @p0", other), Is.EqualTo(0), "another office's card");
            // Only this month's reading is merged; last year's same month is not.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + readings + " WHERE UserNo = @p0", card), Is.EqualTo(1), "last year's reading is not this month's");

            WorkflowData.Execute("UPDATE IMETERCARD SET c_cardname = N'张甲改' WHERE c_cardno = @p0", card);
            WorkflowData.Execute("UPDATE RREADRECORD SET I_READQUANTITY = 16 WHERE C_CARDNO = @p0", card);
            Assert.That((string)Get("Docking/SyncZSUserData?date=" + date)["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM WaterMeterInfo WHERE 用户号 = @p0 AND 用户名 = N'张甲改'", card), Is.EqualTo(1));
            // 16 replaces 15 rather than adding to it: 15 + 16 = 31 would show the second run
            // appending instead of merging.
            Assert.That(WorkflowData.Scalar("SELECT SUM(WaterVolume) FROM " + readings + " WHERE UserNo = @p0", card), Is.EqualTo(16));

            WorkflowData.Execute("UPDATE IMETERCARD SET c_cardname = N'张甲再改' WHERE c_cardno = @p0", card);
            // An unparsable date is refused with a message ending in ':'.
            JToken refused = Get("Docking/SyncZSUserData?date=x");
            Assert.That((string)refused["errMsg"], Does.EndWith(":").And.Length.GreaterThan(1), refused.ToString());
            // The card's new name is not synced, so nothing ran past the refusal.
            Assert.That(WorkflowData.Scalar("SELECT 用户名 FROM WaterMeterInfo WHERE 用户号 = @p0", card), Is.EqualTo("张甲改"));
        }

        /// <summary>A date of last year syncs that year's readings of its month into that year's readings table.</summary>
        [Test]
        public void SyncZSUserDataOfADateLastYearTakesThatYearsReadings()
        {
            string card = Unique("ZS");
            DateTime day = DateTime.Today.AddYears(-1);
            WorkflowData.Execute("INSERT INTO IMETERCARD (c_cardno, c_cardname, c_metermark, c_stcode) VALUES (@p0, N'张丙', @p0, '01')", card);
            // That year's reading of 7 and the next year's reading of 12 in the same month.
            WorkflowData.Execute("INSERT INTO RREADRECORD (C_CARDNO, I_READYEAR, I_READMONTH, I_READTYPE, D_READDATE, I_OPERID, I_READDEGREE0, I_READDEGREE, I_READQUANTITY, I_READINDEX) VALUES (@p0, @p1, @p2, 1, @p3, 7, 1, 8, 7, 3), (@p0, @p1 + 1, @p2, 1, @p4, 7, 8, 20, 12, 3)",
                card, day.Year, day.Month, day.Date.AddHours(8), day.Date.AddYears(1).AddHours(8));
            Assert.That((string)Get("Docking/SyncZSUserData?date=" + day.ToString("yyyy-MM-dd"))["statusCode"], Is.EqualTo("0000"));
            // Only the 7 of the date's own year lands in that year's readings table.
            Assert.That(WorkflowData.Scalar("SELECT SUM(WaterVolume) FROM WaterUseInfo" + day.Year + " WHERE UserNo = @p0", card), Is.EqualTo(7));
        }

        /// <summary>Sets an area, its stations and figures up through 019's service (rest/services/dma2.svc), whose jobs 017's DMA jobs hand on to.</summary>
        private static JToken Dma2(string operation, string body = null)
        {
            // Without a body the operation is a GET; with one it is a text/plain POST.
            string text = body == null ? Site.Get("/rest/services/dma2.svc/" + operation) : Site.Post("/rest/services/dma2.svc/" + operation, body, "text/plain");
            JToken answer = JToken.Parse(text);
            // Every setup call must answer 0000. Otherwise the operation and its answer become the
            // failure message.
            Assert.That((string)answer["statusCode"], Is.EqualTo("0000"), operation + ": " + text);
            return answer;
        }

        /// <summary>A new DMA area (its ID) and a station with one sensor of a new type of the data kind given, mounted in it at position.</summary>
        private static int DmaArea(string name, string extra = "")
        {
            // Only the area is added here, and its ID is read from info. extra is spliced in just
            // before the closing brace, so it must begin with a comma.
            return (int)Dma2("AddDMA2", "{\"areaName\":\"" + name + "\",\"parentId\":\"-1\",\"areaState\":\"运行中\",\"areaLineLen\":2000,\"isDMAArea\":\"1\"" + extra + "}")["info"];
        }

        private static (string sensor, string type) DmaSensor(int area, string kind, string position)
        {
            // The returned type is the station type's name, which GetStationTree later filters by.
            string sensor = Unique("TLS"), typeName = Unique("TL站型");
            int type = Convert.ToInt32(WorkflowData.Scalar("insert into stationtype(Name) values(@p0);select SCOPE_IDENTITY()", typeName));
            int station = Convert.ToInt32(WorkflowData.Scalar("insert into station(Name,StationTypeID,X,Y) values(@p0,@p1,1,1);select SCOPE_IDENTITY()", Unique("TL站"), type));
            int kindId = Convert.ToInt32(WorkflowData.Scalar("insert into DataKind(Name) values(@p0);select SCOPE_IDENTITY()", kind));
            // A new sensor type of a new data kind named kind, so each sensor is its area's only
            // one of that type.
            int sensorType = Convert.ToInt32(WorkflowData.Scalar("insert into sensortype(Name,DataKindID) values(@p0,@p1);select SCOPE_IDENTITY()", Unique(kind), kindId));
            // Every sensor has limits 1 to 100, which the alarm update checks readings against.
            WorkflowData.Execute("insert into sensor(ID,Name,StationID,SensorTypeID,Uplimit,Lowlimit) values(@p0,@p1,@p2,@p3,100,1)", sensor, kind, station, sensorType);
            // Mounts the station in the area at the given meter position, with the data kind as
            // its DMA sensor type.
            Dma2("BindSensorData?areaID=" + area + "&stationID=" + station + "&man=u&manID=1&stationType=&meterPosition=" + Uri.EscapeDataString(position) + "&sensorID=" + sensor + "&sensorType=&DMASensorType=" + Uri.EscapeDataString(kind));
            return (sensor, typeName);
        }

        /// <summary>
        /// The DMA station jobs handed on to 019: an area's station tree, its flow now, its pressure alarms and the construction
        /// report in 017's own model; an area that has none answers nothing.
        /// </summary>
        [Test]
        public void DmaStationJobsReadTheAreasMountedStations()
        {
            string name = Unique("TL区");
            int area = DmaArea(name);
            // An inflow sensor at 入口 and a pressure sensor at 出口.
            var flow = DmaSensor(area, "瞬时流量", "入口");
            var press = DmaSensor(area, "压力", "出口");
            // Flow reads 12.5, inside 1 to 100. Pressure reads 150, above the upper limit 100.
            WorkflowData.Execute("insert into SensorRealTime(SensorID,LastTime,LastValue) values(@p0,'2030-01-02 03:00:00',12.5),(@p1,'2030-01-02 03:00:00',150)", flow.sensor, press.sensor);

            JToken tree = Get("GetStationTree?areaID=" + area + "&diff=0&stationType=" + Uri.EscapeDataString(flow.type))["getMe"].Single();
            // The station of the flow type is checked in the area's tree, at position 入口.
            Assert.That((int)tree["isChecked"] + "," + (string)tree["meterPosition"], Is.EqualTo("1,入口"));
            JToken now = Get("GetAreaNowFlow?areas=" + area).Single()["Value"];
            // real is the flow sensor's latest value, 12.5.
            Assert.That(now.Select(p => (string)p["Key"] + ":" + (double)p["Value"]), Is.EqualTo(new[] { "real:12.5", "sensor:0" }));
            Dma2("DmaOper/UpdateAlarmInfo");
            // The pressure reading over its limit is the area's one equipment alarm.
            Assert.That((int)Get("EvaluationOper/GetAlarmDataByArea?areaName=" + Uri.EscapeDataString(name) + "&startTime=&endTime=")["data"]["equipAlarmCount"], Is.EqualTo(1));
            Dma2("DmaOper/UpdateBindStationInfo");
            JToken report = Get("QueryConstructReport?level=&buildStatus=&searchValue=" + Uri.EscapeDataString(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice=").Single();
            // linkPressDes counts the pressure stations by position: one at 出口.
            Assert.That((string)report["linkPressDes"], Is.EqualTo("出口：1"), report.ToString());

            int empty = DmaArea(Unique("TL空区"));
            // An area with nothing mounted lists the station type unchecked.
            Assert.That((int)Get("GetStationTree?areaID=" + empty + "&diff=0&stationType=" + Uri.EscapeDataString(flow.type))["getMe"].Single()["isChecked"], Is.EqualTo(0));
            // An area name that does not exist answers zero alarms rather than an error.
            Assert.That((int)Get("EvaluationOper/GetAlarmDataByArea?areaName=" + Uri.EscapeDataString(Unique("TL无区")) + "&startTime=&endTime=")["data"]["equipAlarmCount"], Is.EqualTo(0));
        }

        /// <summary>
        /// An area's day made from its stations' hourly flows (DmaOper/InsertDayHIS, handed on to 019) and read back by day:
        /// the flow and its night minimum, the night indexes and their alarms; a day that is none refused.
        /// </summary>
        [Test]
        public void DmaDayHistoryIsMadeAndReadByDay()
        {
            const string day = "2012-06-14";
            // The night-minimum window is 01:00 to 05:00, and the day window is 06:00 to 22:00.
            Dma2("MnfTimeRangeSet", "start=01:00:00&end=05:00:00");
            Dma2("DayTimeRangeSet", "start=06:00:00&end=22:00:00");
            string name = Unique("TL计量区");
            int area = DmaArea(name);
            string inlet = DmaSensor(area, "瞬时流量", "入口").sensor, outlet = DmaSensor(area, "瞬时流量", "出口").sensor;
            // Inlet and outlet hourly flows at 02:00 and 04:00, both in the night window, and at
            // 12:00 in the day window.
            WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,@p2,30),(@p1,@p2,10),(@p0,@p3,25),(@p1,@p3,12),(@p0,@p4,80),(@p1,@p4,20)",
                inlet, outlet, day + " 02:00:00", day + " 04:00:00", day + " 12:00:00");
            Assert.That((string)Get("DmaOper/InsertDayHIS?day=" + day)["statusCode"], Is.EqualTo("0000"));
            JToken flow = Get("EvaluationOper/GetFlowDataList?areaName=" + Uri.EscapeDataString(name) + "&startTime=" + day + "&endTime=2012-06-15")["list"].Single();
            // The net flow, inlet less outlet, is 20 at 02:00 and 13 at 04:00, so the night
            // minimum is 13.
            Assert.That((double)flow["flowAmount"] + "," + (double)flow["minFlowAmount"], Is.EqualTo("744,13"));

            // The area's night-net-flow index with limits 5 and 10.
            WorkflowData.Execute("insert into CIV_DMA2_AREA_STOCKLEAKAGE_INDEX(AreaId,IndexName,ABLimit,BCLimit) values(@p0,'单位管长夜间净流量',5,10)", area);
            Dma2("DmaOper/UpdateSTOCKLEAKAGEWithDay?day=" + day);
            // The net night flow per pipe length is 6.5, which lies between the limits 5 and 10.
            Assert.That((double)Get("EvaluationOper/GetStockLeakageList?areaName=" + Uri.EscapeDataString(name) + "&startTime=" + day + "&endTime=" + day)["list"].Single()["netflowAmount"], Is.EqualTo(6.5));
            // That reading raises one alarm of the index in the day's alarm forms.
            Assert.That(Get("GetAlarmFormsInfo?areaID=" + area + "&dateFrom=" + day + "&dateTo=" + day + " 23:59:59")["getMe"].Select(a => (string)a["alarmType"]), Is.EqualTo(new[] { "单位管长夜间净流量" }));

            Assert.That((string)Get("DmaOper/UpdateDayHIS?startTime=" + day + "&endTime=" + day + "&isAll=false")["statusCode"], Is.EqualTo("0000"));
            // A day that is not a date is refused with 日期无效, and so is an unparsable start for
            // UpdateDayHIS.
            Assert.That((string)Get("DmaOper/InsertDayHIS?day=x")["errMsg"], Is.EqualTo("日期无效"));
            Assert.That((string)Get("DmaOper/UpdateDayHIS?startTime=x&endTime=&isAll=true")["errMsg"], Is.EqualTo("日期无效"));
        }

        /// <summary>
        /// The home page's and evaluation's figures of an area handed on to 019: its leaks by day, last month's loss share in
        /// 017's own monthly model, the supply and sale of a month and the leakage of a span; a start that is no date refused.
        /// </summary>
        [Test]
        public void DmaHomeAndEvaluationFiguresReadTheAreasLeaksAndBalances()
        {
            string name = Unique("TL首页区");
            int area = DmaArea(name);
            // DMA分区 holds area names between commas, so the area name is one entry of the list.
            string pos = ",x," + name + ",";
            WorkflowData.Execute("insert into 检漏_明漏事件表(降低漏失量,坐标位置,确认点地址,检漏公司,上报时间,DMA分区) values(2.5,'1,2',N'甲路',N'检漏队','2048-02-03 10:00:00',@p0),(1.5,'3,4',N'乙路',N'检漏队','2048-02-04 10:00:00',@p0)", pos);
            // One leak per day: 2.5 on the first day and 1.5 on the second.
            Assert.That(Get("HomeOper/GetLDAndLSL?areaName=" + Uri.EscapeDataString(name) + "&startTime=2048-02-03&endTime=2048-02-04")["list"].Select(d => (int)d["ldCount"] + ":" + (double)d["lsl"]),
                Is.EqualTo(new[] { "1:2.5", "1:1.5" }));

            string lastMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
            // Last month: supply 200 and billing 150.
            Dma2("SaveDMA2Balance", "{\"dmaid\":\"" + area + "\",\"month\":\"" + lastMonth + "\",\"allSupportWater\":200,\"meteringBillingWater\":150}");
            Dma2("SaveDMA2Balance", "{\"dmaid\":\"" + area + "\",\"month\":\"2048-02\",\"allSupportWater\":1000,\"meteringBillingWater\":600,\"unMeteringBillingWater\":100}");
            // The list holds one entry per month, indexed by month − 1. Last month's loss share is
            // (200 − 150) / 200 × 100 = 25.
            Assert.That((double)Get("HomeOper/GetMonthlyAverageLeakagList?areaName=" + Uri.EscapeDataString(name) + "&onlyOneMonth=1")["list"][DateTime.Now.AddMonths(-1).Month - 1]["thisSum"], Is.EqualTo(25));
            JToken month = Get("EvaluationOper/GetWaterSupplyAndSaleList?areaName=" + Uri.EscapeDataString(name) + "&startTime=2048-02-01&endTime=2048-02-01")["list"].Single();
            // Sales are metered plus unmetered billing, 600 + 100 = 700.
            Assert.That((double)month["supplyVolume"] + "," + (double)month["salesVolume"], Is.EqualTo("1000,700"));
            // The leakage list covers every area, so this area's row is found by its unique name.
            JToken leak = Get("HomeOper/GetLeakageList?startTime=2048-02-01&endTime=2048-03-01&areaName=&isDMA=&onlyHasSon=")["list"].Single(l => (string)l["name"] == name);
            Assert.That((double)leak["sum"] + "," + (double)leak["quantitySum"], Is.EqualTo("1000,700"));
            // A start that is not a date returns an error message.
            Assert.That((string)Get("HomeOper/GetLeakageList?startTime=x&endTime=&areaName=&isDMA=&onlyHasSon=")["errMsg"], Is.Not.Empty);
        }

        /// <summary>The meters' places from the meter layer's features whose 备注 holds the customer's number (045's job); a layer the GIS database lacks refused.</summary>
        [Test]
        public void UpdateUserXYByWaterNoPlacesTheMetersAtTheLayersFeatures()
        {
            // A random feature-class ID names both the class row and its table MA plus the ID.
            int fcls = new Random().Next(1700000, 1800000);
            string layer = Unique("TL水表"), meter = Unique("TLU");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (@p0, @p1)", fcls, layer);
            // The layer's feature table holds the 备注 text and the coordinates the meter takes.
            WorkflowData.Execute("CREATE TABLE MA" + fcls + " (OID int, 备注 nvarchar(50), 横坐标 float, 纵坐标 float)");
            // The feature's 备注 is the meter's customer number.
            WorkflowData.Execute("INSERT INTO MA" + fcls + " VALUES (1, @p0, 512345.5, 3456789.25)", meter);
            WorkflowData.Execute("INSERT INTO WaterMeterInfo (OID, 用户号, 用户名) VALUES (@p0, @p1, N'赵甲')", fcls, meter);
            // On success the job answers an empty JSON string.
            Assert.That(Site.Get(Service + "UpdateUserXYByWaterNo?layerName=" + Uri.EscapeDataString(layer)), Is.EqualTo("\"\""));
            // The meter takes the feature's 横坐标 as X and 纵坐标 as Y.
            Assert.That(WorkflowData.Scalar("SELECT X FROM WaterMeterInfo WHERE 用户号 = @p0", meter) + "," + WorkflowData.Scalar("SELECT Y FROM WaterMeterInfo WHERE 用户号 = @p0", meter), Is.EqualTo("512345.5,3456789.25"));
            string missing = Unique("TL无层");
            // A layer with no feature class is refused with a message, as a JSON string, that
            // names it.
            Assert.That(Site.Get(Service + "UpdateUserXYByWaterNo?layerName=" + Uri.EscapeDataString(missing)), Is.EqualTo("\"获取" + missing + "对应的gis数据库表失败，请联系gis系统管理员！\""));
        }
}
}
