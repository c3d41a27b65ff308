/*
 * Drives the GIS gathering project service, whose JSON answers carry a status code and a message
 * that Code and Error read. Gatherer makes a user who is also their own station, a group with the
 * same ID. Project seeds a project of that station with three valves and one pipe, and Layers
 * builds the station-filtered list query. Most tests set project states and rows straight in the
 * tables, then check the service's answers and the rows it writes. File tests write into the
 * CityTemp folder or a legends folder above the test directory and read back workbooks, zips and
 * shape files.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 028's GIS gathering projects (rest/services/gisproject.svc): the projects of a station with their points and lines
    /// (302's CIV_PATROL_ATT_PROJECT and CIV_PATROL_ATT_REPORT), their commit, audit, return and deletion, the gathering
    /// layers (工单设备编辑配置表), the history results imported from the template, the exports, the saved query conditions
    /// and export records, the pipe conflicts' handling, the union lines and the gatherer's notice.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GISProjectTests
    {
        private const string Service = "/rest/services/gisproject.svc/";
        /// <summary>
        /// This folder is two levels above the test directory. The import is given only a file
        /// name, and the test writes the file here first.
        /// </summary>
        private static readonly string CityTemp = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default"));

        private static string Q(string value)
        {
            // Null becomes empty, and the Chinese parameter values are percent-escaped.
            return Uri.EscapeDataString(value ?? "");
        }

        private static JToken Get(string path)
        {
            return JToken.Parse(Site.Get(Service + path));
        }

        private static string Code(JToken status)
        {
            // Some answers nest the status in a "say" object and others carry it at the top level.
            // A missing field gives null.
            return (string)(status["say"] ?? status)["statusCode"];
        }

        private static string Error(JToken status)
        {
            return (string)(status["say"] ?? status)["errMsg"];
        }

        /// <summary>A gatherer of a station of their own (站点_name): their ID.</summary>
        private static int Gatherer(string name)
        {
            // Seeding from a Guid's hash gives different ids to calls made in quick succession
            // within one run.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(2000000, 2999999);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, name);
            // The group's ID equals the user's ID and its name is 站点_ plus the name, the same text
            // that Project puts in 处理站点.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, @p1, 2, @p2)", user, "站点_" + name, "G" + user);
            // Both IDs are the same value, so this puts the user in their own station.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", user);
            return user;
        }

        /// <summary>
        /// A project of the gatherer's station in the state given, with the valves P1 (0,0), P2 (6,8) and P3 (50,50) and the
        /// pipe P2-P1 (10 long) of the layers 阀门 and 管段: its number.
        /// </summary>
        private static string Project(string name, string state)
        {
            // The project number is "GP" followed by ten hex characters of a new Guid.
            string pojNo = "GP" + Guid.NewGuid().ToString("N").Substring(0, 10);
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 采集人名称, 处理站点, 上报时间, 更新时间, 是否删除) VALUES (@p0, @p1, @p2, @p3, @p4, '2031-03-01', '2031-03-02', 0)",
                pojNo, name + "工程", state, name, "站点_" + name);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo));
            // A point's NewGeom is "x,y" and a line's is two points joined by "|". NewAtt holds
            // comma-separated "key:value" pairs. The pipe runs from (0,0) to (6,8), so its length
            // is sqrt(36 + 64) = 10. P3 lies on no line and is therefore the isolated point.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, Operation, GeomType, LayerName, NewGeom, NewAtt, 更新时间, 是否删除) VALUES " +
                "(@p0, 'P1', N'新增', N'管点', N'阀门', '0,0', N'本点号:P1,口径:100', '2031-03-01', 0), (@p0, 'P2', N'新增', N'管点', N'阀门', '6,8', N'本点号:P2,口径:200', '2031-03-01', 0), " +
                "(@p0, 'P3', N'新增', N'管点', N'阀门', '50,50', N'本点号:P3', '2031-03-01', 0), (@p0, 'P2-P1', N'新增', N'管线', N'管段', '0,0|6,8', N'本点号:P2,上点号:P1,材质:PE', '2031-03-01', 0)", id);
            return pojNo;
        }

        private static string Layers(string name)
        {
            // Every filter but the station is empty, and callers append further parameters after
            // the page size.
            return "?userId=&station=" + Q("站点_" + name) + "&gisGatherMan=&gisProjectStatus=&gisProjectIds=&gisProjectInfo=&dateFrom=&dateTo=&pageIndex=1&pageSize=10";
        }

        [Test]
        public void TheProjectsOfAStationAreListedWithTheirPointsAndLines()
        {
            string name = ProjectFlowData.Unique("采集");
            string pojNo = Project(name, "采集中");
            JToken list = Get("GisPorject/GetProjectList" + Layers(name) + "&isDXB=false&type=");
            JToken project = list["getMe"].Single();
            Assert.That((string)project["pojNo"] + "," + project["pojStatus"] + "," + project["gatheror"], Is.EqualTo(pojNo + ",采集中," + name));
            // The statistics count three points and one line, and the line's length is 10.
            Assert.That((int)project["staticsInfo"]["dotNum"] + "," + (int)project["staticsInfo"]["lineNum"] + "," + (double)project["staticsInfo"]["lineLen"], Is.EqualTo("3,1,10"));
            Assert.That(Get("GisPorject/GetProjectList" + Layers(name) + "&isDXB=false&type=Point")["getMe"], Is.Empty, "it has a line");
            // isDXB=true lists only projects brought in from the point and line tables, so this
            // seeded project is left out.
            Assert.That(Get("GisPorject/GetProjectList" + Layers(name) + "&isDXB=true&type=")["getMe"], Is.Empty, "not imported from point and line tables");

            // The rows come back in the order they were inserted.
            Assert.That(Get("GisPorject/GetProjectGisData?pojNo=" + pojNo + "&userId=")["getMe"].Select(g => (string)g["事件编号"]), Is.EqualTo(new[] { "P1", "P2", "P3", "P2-P1" }));
            // Two numbers are passed, and the unknown one adds nothing. The gisType filter keeps
            // only the pipe, with its computed length.
            JToken lines = Get("GisPorject/GetProjectsGisData?pojNo=" + pojNo + ",none&gisType=" + Q("管线"))["getMe"].Single();
            Assert.That((string)lines["LayerName"] + "," + (double)lines["LineLen"], Is.EqualTo("管段,10"));
            Assert.That(Code(Get("GisPorject/GetProjectGisData?pojNo=none&userId=")), Is.EqualTo("0004"));

            JToken isolated = Get("GisPorject/CheckIsolatedPoint?pojNo=" + pojNo);
            // The message counts and names the point that no line touches.
            Assert.That(Code(isolated) + ":" + Error(isolated), Is.EqualTo("0001:存在1个孤立管点：P3"));
            Assert.That(Get("GisPorject/GetProjectIsolatedGisData?pojNo=" + pojNo)["getMe"].Select(g => (string)g["NewGeom"]), Is.EqualTo(new[] { "50,50" }));

            JToken gathered = Get("GisPorject/GetProjectGatherData?pojNo=" + pojNo + "&userId=");
            JToken valves = gathered["getMe"].Single(t => (string)t["layerName"] == "阀门");
            Assert.That(valves["head"].Select(h => (string)h), Is.EqualTo(new[] { "本点号", "口径" }));
            // The head is taken from the NewAtt keys of the layer's points. P3 has no 口径, so its
            // row ends in an empty cell, as in "P3/".
            Assert.That(valves["rowData"].Select(r => string.Join("/", r["rowData"].Select(v => (string)v))), Is.EqualTo(new[] { "P1/100", "P2/200", "P3/" }));

            // The display holds all four geometries of the project: three points and one line.
            Assert.That(Get("GisPorjectDisplay/GetProjectDisplay?userId=&station=" + Q("站点_" + name) + "&gisProjectStatus=&dateFrom=&dateTo=")["getMe"].Single()["gisData"].Count(), Is.EqualTo(4));
            Assert.That(Get("ProjectSelectIsAll?pojNo=" + pojNo)["getMe"].Select(p => (string)p), Is.EqualTo(new[] { pojNo }));
        }

        [Test]
        public void AProjectIsCommittedAuditedReturnedAndDeleted()
        {
            string name = ProjectFlowData.Unique("审核");
            int user = Gatherer(name);
            string pojNo = Project(name, "采集中");
            // The state is read straight from the table, not through the service.
            Func<string> state = () => Convert.ToString(WorkflowData.Scalar("SELECT 工程状态 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo));

            Assert.That(Code(Get("GisPorject/" + user + "/ProjectOk?pojNo=" + pojNo + "&checkInfo=x")), Is.EqualTo("0003"), "not committed yet");
            // A commit moves the project to 待审核 and records the audit department.
            Assert.That(Code(Get("GisPorject/" + user + "/CommitProject?pojNo=" + pojNo + "&auditDept=" + Q("测绘所"))), Is.EqualTo("0000"));
            Assert.That(state() + "," + WorkflowData.Scalar("SELECT 审核部门 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo), Is.EqualTo("待审核,测绘所"));
            // ProjectRemove sends a committed project back to 采集中 with the opinion.
            Assert.That(Code(Get("GisPorject/" + user + "/ProjectRemove?pojNo=" + pojNo + "&oPinion=" + Q("缺管线"))), Is.EqualTo("0000"));
            Assert.That(state() + "," + WorkflowData.Scalar("SELECT 审批意见 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo), Is.EqualTo("采集中,缺管线"));
            // This second commit, with an empty department, makes the project ready for the
            // approval below.
            Get("GisPorject/" + user + "/CommitProject?pojNo=" + pojNo + "&auditDept=");
            Assert.That(Code(Get("GisPorject/" + user + "/ProjectOk?pojNo=" + pojNo + "&checkInfo=" + Q("合格"))), Is.EqualTo("0000"));
            // The approver is stored as the user's name, the name Gatherer gave them.
            Assert.That(state() + "," + WorkflowData.Scalar("SELECT 审批人 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo), Is.EqualTo("已审核," + name));
            // ProjectRemoveWareHousing takes an audited project back to 采集中.
            Assert.That(Code(Get("GisPorject/" + user + "/ProjectRemoveWareHousing?pojNo=" + pojNo + "&oPinion=x")), Is.EqualTo("0000"));
            Assert.That(state(), Is.EqualTo("采集中"));
            // User -1 does not exist, so the service answers 0001.
            Assert.That(Code(Get("GisPorject/-1/CommitProject?pojNo=" + pojNo + "&auditDept=")), Is.EqualTo("0001"));

            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程状态 = N'已入库' WHERE 事件编号 = @p0", pojNo);
            // A project in the 已入库 state cannot be deleted. The state is set by hand here and then
            // reset.
            Assert.That(Code(Get("GisPorject/" + user + "/ProjectDelete?pojNo=" + pojNo)), Is.EqualTo("0003"), "in the GIS already");
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程状态 = N'采集中' WHERE 事件编号 = @p0", pojNo);
            Assert.That(Code(Get("GisPorject/" + user + "/ProjectDelete?pojNo=" + pojNo)), Is.EqualTo("0000"));
            // Once the project is deleted, its GIS data is reported as missing, the same as for an
            // unknown number.
            Assert.That(Code(Get("GisPorject/GetProjectGisData?pojNo=" + pojNo + "&userId=")), Is.EqualTo("0004"));

            // The gatherer's notice counts their projects being gathered.
            string other = Project(name, "采集中");
            // The notice answer is XML and is searched by local names, so its namespaces do not
            // matter.
            var doc = new XmlDocument();
            doc.LoadXml(Site.Get("/AldeLia/NewNotificationREST.svc/GetMyNotifications?userID=" + user + "&subSystem=" + Q("手持系统") + "&tag="));
            XmlNode tip = doc.DocumentElement.ChildNodes.Cast<XmlNode>().Single(n => n.LocalName == "DataList").ChildNodes.Cast<XmlNode>()
                .Single(t => t.ChildNodes.Cast<XmlNode>().Any(c => c.LocalName == "ModuleName" && c.InnerText == "采集工程"));
            // The deleted project is not counted, so the count is the new project alone. Its
            // number is the message shown if the check fails.
            Assert.That(tip.ChildNodes.Cast<XmlNode>().Single(c => c.LocalName == "Count").InnerText, Is.EqualTo("1"), other);
        }

        [Test]
        public void AStationsProjectsAreCountedByLayerWithTheirGatherers()
        {
            string name = ProjectFlowData.Unique("统计");
            int user = Gatherer(name);
            string pojNo = Project(name, "采集中");
            // The point rows are moved to a layer named after this test, so that the configuration
            // below maps them and nothing else.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_REPORT SET LayerName = @p1 WHERE GeomType = N'管点' AND ProjectID = (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0)", pojNo, name + "阀");
            // The configuration maps the display layer 阀门 to that GIS layer.
            Site.Post(Service + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"站点_" + name + "\",\"图层名称\":\"阀门\",\"字段集\":\"口径\",\"GIS图层\":\"" + name + "阀\",\"图层类型\":\"1\"}");
            JToken statis = Get("GisPorject/ProjecStatis?userId=&station=" + Q("站点_" + name) + "&gisGatherMan=&gisProjectStatus=&dateFrom=&dateTo=")["getMe"].Single();
            // Points are counted per GIS layer name, and all three valves fall under it.
            Assert.That((string)statis["pojName"] + ":" + statis["points"].Single(p => (string)p["Key"] == name + "阀")["Value"], Is.EqualTo(name + "工程:3"));
            Assert.That(Get("GetSameStationCollectPeople?userId=&station=" + Q("站点_" + name))["getMe"].Select(p => (string)p), Is.EqualTo(new[] { name }));
            // An empty station gets the code 1001 instead of a list.
            Assert.That(Code(Get("GetSameStationCollectPeople?userId=&station=")), Is.EqualTo("1001"));

            string legends = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "Web4", "assets", "images", "gisgather");
            Directory.CreateDirectory(legends);
            // A one-byte file is enough, because only file names are listed. The finally block
            // removes it again.
            File.WriteAllBytes(Path.Combine(legends, name + ".png"), new byte[] { 1 });
            try
            {
                Assert.That(Get("PorjectSetting/GetLayerLegends")["getMe"].Select(l => (string)l["value"]), Does.Contain("assets/images/gisgather/" + name + ".png"));
            }
            finally
            {
                File.Delete(Path.Combine(legends, name + ".png"));
            }
        }

        [Test]
        public void TheGatheringLayersAreConfiguredAndOrdered()
        {
            string name = ProjectFlowData.Unique("图层");
            int user = Gatherer(name);
            string station = "站点_" + name;
            JToken added = JToken.Parse(Site.Post(Service + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"" + station + "\",\"图层名称\":\"阀门\",\"反馈表名\":\"\",\"字段集\":\"口径,材质\",\"GIS图层\":\"" + name + "阀\",\"图层类型\":\"1\",\"图例\":\"\"}"));
            Assert.That(Code(added), Is.EqualTo("0000"));
            Site.Post(Service + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"" + station + "\",\"图层名称\":\"管段\",\"字段集\":\"材质\",\"GIS图层\":\"" + name + "线\",\"图层类型\":\"2\"}");
            JArray configs = (JArray)Get("PorjectSetting/GetLayerConfigs?userId=" + user)["getMe"];
            // The field set comes back wrapped in commas, so "口径,材质" is stored and returned as
            // ",口径,材质,".
            Assert.That(configs.Select(c => (string)c["GIS图层"] + (string)c["字段集"]), Is.EqualTo(new[] { name + "阀,口径,材质,", name + "线,材质," }));
            int valve = (int)configs[0]["ID"], pipe = (int)configs[1]["ID"];

            // The list is sorted by this order, so giving the valve 2 and the pipe 1 swaps them.
            Site.Post(Service + "PorjectSetting/UpdateLayerConfigOrder", "[{\"ID\":" + valve + ",\"order\":2},{\"ID\":" + pipe + ",\"order\":1}]");
            Assert.That(Get("PorjectSetting/GetLayerConfigs?userId=" + user)["getMe"].Select(c => (int)c["ID"]), Is.EqualTo(new[] { pipe, valve }));
            Site.Post(Service + "PorjectSetting/UpdateLayerConfig", "{\"ID\":" + valve + ",\"所属站点\":\"" + station + "\",\"图层名称\":\"阀门\",\"字段集\":\"口径\",\"GIS图层\":\"" + name + "阀\",\"图层类型\":\"1\",\"图例\":\"\"}");
            // After the swap, the valve is at index 1, and its field set is now just ",口径,".
            Assert.That((string)Get("PorjectSetting/GetLayerConfigs?userId=" + user)["getMe"][1]["字段集"], Is.EqualTo(",口径,"));
            // The delete takes a GET with the config ID.
            Get("PorjectSetting/DelLayerConfigs?Id=" + pipe);
            Assert.That(Get("PorjectSetting/GetLayerConfigs?userId=" + user)["getMe"].Select(c => (int)c["ID"]), Is.EqualTo(new[] { valve }));
        }

        [Test]
        public void HistoryResultsAreImportedFromTheTemplateAsAProjectToAudit()
        {
            string name = ProjectFlowData.Unique("历史");
            int user = Gatherer(name);
            string station = "站点_" + name;
            Site.Post(Service + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"" + station + "\",\"图层名称\":\"阀门\",\"字段集\":\"口径\",\"GIS图层\":\"" + name + "阀\",\"图层类型\":\"1\"}");
            Site.Post(Service + "PorjectSetting/AddLayerConfig", "{\"所属站点\":\"" + station + "\",\"图层名称\":\"管段\",\"字段集\":\"材质\",\"GIS图层\":\"" + name + "线\",\"图层类型\":\"2\"}");
            // The template is an .xls workbook with one sheet per configured GIS layer, named
            // after that layer. A point sheet's heads are longitude, latitude, point number,
            // elevation and then the configured fields. A line sheet's heads are point number,
            // upper point number, elevation and the fields.
            IWorkbook book = new HSSFWorkbook(new MemoryStream(Site.GetBytes(Service + "ProjectImport/DownImportTpl?userId=" + user)));
            Assert.That(book.GetSheet(name + "阀").GetRow(0).Cells.Select(c => c.StringCellValue), Is.EqualTo(new[] { "经度", "纬度", "本点号", "高程", "口径" }));
            Assert.That(book.GetSheet(name + "线").GetRow(0).Cells.Select(c => c.StringCellValue), Is.EqualTo(new[] { "本点号", "上点号", "高程", "材质" }));

            // CreateRow replaces any row already at that index, so writing a row again overwrites
            // it.
            Action<ISheet, int, string[]> row = (sheet, r, values) => { IRow line = sheet.CreateRow(r); for (int i = 0; i < values.Length; i++) line.CreateCell(i).SetCellValue(values[i]); };
            row(book.GetSheet("工程信息"), 1, new[] { name + "成果", name, "2020-05-01", "" });
            row(book.GetSheet(name + "阀"), 1, new[] { "114.1", "30.1", "H1", "21", "100" });
            row(book.GetSheet(name + "阀"), 2, new[] { "114.2", "30.1", "H2", "22", "150" });
            // The line runs from H1, its upper point, to H2.
            row(book.GetSheet(name + "线"), 1, new[] { "H2", "H1", "", "PE" });
            string file = name + ".xls";
            Directory.CreateDirectory(CityTemp);
            using (FileStream fs = File.Create(Path.Combine(CityTemp, file)))
                book.Write(fs);
            // Only the file name is passed, and the service resolves it in the CityTemp folder.
            JToken imported = Get("ProjectImport/" + user + "/ImportGatherPoj?filePath=" + Q(file));
            Assert.That(Code(imported), Is.EqualTo("0000"), Error(imported));
            // On success, info carries the new project's number.
            string pojNo = (string)imported["info"];
            Assert.That(WorkflowData.Scalar("SELECT 工程名称 + ',' + 工程状态 + ',' + 来源 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo), Is.EqualTo(name + "成果,待审核,历史成果导入"));
            JArray data = (JArray)Get("GisPorject/GetProjectGisData?pojNo=" + pojNo + "&userId=")["getMe"];
            // 经纬度 holds longitude, latitude and elevation. The line's value joins its two ends
            // with "|", upper point H1 first.
            Assert.That(data.Select(d => (string)d["事件编号"] + "@" + d["经纬度"]), Is.EqualTo(new[] { "H1@114.1,30.1,21", "H2@114.2,30.1,22", "H2-H1@114.1,30.1,21|114.2,30.1,22" }));
            // NewAtt lists the point number, the elevation and then the configured fields.
            Assert.That((string)data[0]["NewAtt"], Is.EqualTo("本点号:H1,高程:21,口径:100"));

            // Row 1 of the line sheet now names H9, which is not among the points, so the import
            // is refused with 0003.
            row(book.GetSheet(name + "线"), 1, new[] { "H2", "H9", "", "PE" });
            using (FileStream fs = File.Create(Path.Combine(CityTemp, file)))
                book.Write(fs);
            JToken refused = Get("ProjectImport/" + user + "/ImportGatherPoj?filePath=" + Q(file));
            Assert.That(Code(refused) + ":" + Error(refused), Is.EqualTo("0003:管线H2-H9的端点不在管点数据中"));
            // A file name that does not exist in the folder gives 0002.
            Assert.That(Code(Get("ProjectImport/" + user + "/ImportGatherPoj?filePath=none.xls")), Is.EqualTo("0002"));
        }

        [Test]
        public void AProjectIsExportedAsAWorkbookWithTheFourParametersOfItsStation()
        {
            string name = ProjectFlowData.Unique("导出");
            int user = Gatherer(name);
            string pojNo = Project(name, "已审核");
            // The four-parameter record belongs to the gatherer's station, so it appears in that
            // user's list.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_转换参数管理台账 (转换参数名称, 所属站点, 投影参数, 源椭球体系, 北平移, 东平移, 旋转角, 比例因子, 高程修正h, 是否删除) VALUES (@p0, @p1, 114, 'WGS84', 0, 0, 0, 1, 0, 0)",
                name + "参数", "站点_" + name);
            Assert.That(Get("PorjectExport/" + user + "/GetFourParamsList")["getMe"].Select(p => (string)p), Does.Contain(name + "参数"));

            // With noFile=true the zip bytes come back in the response body, and the zip holds one
            // .xls.
            byte[] zip = Site.GetBytes(Service + "PorjectExport/" + user + "/DownExcel?pojNo=" + pojNo + "&exportParams=&noFile=true");
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                ZipArchiveEntry entry = archive.Entries.Single(e => e.Name.EndsWith(".xls"));
                MemoryStream xls = new MemoryStream();
                entry.Open().CopyTo(xls);
                xls.Position = 0;
                IWorkbook book = new HSSFWorkbook(xls);
                Assert.That(Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)), Is.EquivalentTo(new[] { "阀门", "管段" }));
                // LastRowNum is zero-based: the head is row 0 and the three valves are rows 1 to
                // 3.
                Assert.That(book.GetSheet("阀门").LastRowNum, Is.EqualTo(3), "three valves under the head");
            }
            // A parameter name that does not exist makes the answer empty.
            Assert.That(Site.GetBytes(Service + "PorjectExport/" + user + "/DownExcel?pojNo=" + pojNo + "&exportParams=" + Q("无此参数") + "&noFile=true"), Is.Empty);
        }

        /// <summary>DownExcel: a field of the points whose name is part of a fixed column's (类型 of 组分类型) is a column of its own.</summary>
        [Test]
        public void AFieldNamedAsPartOfAFixedColumnIsExportedAsItsOwnColumn()
        {
            string name = ProjectFlowData.Unique("类型");
            int user = Gatherer(name);
            string pojNo = Project(name, "已审核");
            // Every point's NewAtt becomes its point number plus a 类型 field.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_REPORT SET NewAtt = N'本点号:' + 事件编号 + N',类型:闸阀' WHERE GeomType = N'管点' AND ProjectID = (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0)", pojNo);
            byte[] zip = Site.GetBytes(Service + "PorjectExport/" + user + "/DownExcel?pojNo=" + pojNo + "&exportParams=&noFile=true");
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                MemoryStream xls = new MemoryStream();
                archive.Entries.Single(e => e.Name.EndsWith(".xls")).Open().CopyTo(xls);
                xls.Position = 0;
                Assert.That(new HSSFWorkbook(xls).GetSheet("阀门").GetRow(0).Cells.Select(c => c.StringCellValue), Does.Contain("类型"));
            }
        }

        [Test]
        public void QueryConditionsAndExportsAreRecorded()
        {
            string layer = ProjectFlowData.Unique("查询");
            // The rule is escaped, turned into bytes with Encoding.Default and then
            // Base64-encoded. GetQueryRecord returns it decoded, as "口径>100".
            string rule = Convert.ToBase64String(Encoding.Default.GetBytes(Uri.EscapeDataString("口径>100")));
            Assert.That(Code(Get("AddQueryRecord?layerName=" + Q(layer) + "&queryLabel=" + Q("大口径") + "&queryRule=" + Q(rule) + "&saveUser=a&saveTime=" + Q("2031-01-01"))), Is.EqualTo("0000"));
            JToken saved = Get("GetQueryRecord?layerName=" + Q(layer))["getMe"].Single();
            Assert.That((string)saved["QueryLabel"] + ":" + saved["QueryRule"], Is.EqualTo("大口径:口径>100"));
            Get("DelQueryRecord?recordID=" + (string)saved["ID"]);
            Assert.That(Get("GetQueryRecord?layerName=" + Q(layer))["getMe"], Is.Empty);

            string user = ProjectFlowData.Unique("导出人");
            Assert.That(Code(Get("SaveExportRecord?userID=1&userName=" + Q(user) + "&systemName=" + Q("供水管网系统") + "&widgetName=" + Q("管线日检"))), Is.EqualTo("0000"));
            Get("SaveExportRecord?userID=1&userName=" + Q(user) + "&systemName=" + Q("排水管网系统") + "&widgetName=" + Q("巡检完成"));
            // Filtering by today's date, this user and the info 排水 matches only the second record.
            JToken records = Get("GetExportRecordList?exportTime=" + Q(DateTime.Now.ToString("yyyy-MM-dd")) + "&operateWidget=&exportUser=" + Q(user) + "&info=" + Q("排水") + "&pageIndex=1&pageSize=10&sortFields=&direction=");
            Assert.That(records["getMe"].Select(r => (string)r["widgetName"]), Is.EqualTo(new[] { "巡检完成" }));
            // An export time that is not a date gives the code EX1001.
            Assert.That(Code(Get("GetExportRecordList?exportTime=x&operateWidget=&exportUser=&info=&pageIndex=1&pageSize=10&sortFields=&direction=")), Is.EqualTo("EX1001"));
        }

        [Test]
        public void PipeConflictsAreHandledAndUnionLinesAdded()
        {
            string name = ProjectFlowData.Unique("冲突");
            string pojNo = Project(name, "已入库");
            // A project in the 已入库 state is listed with connection conflicts until ConnectHandle
            // handles it. HandUpHandle does the same for the hang-up list.
            Assert.That(Get("GisPorject/GetProjectListCon" + Layers(name))["getMe"].Select(p => (string)p["pojNo"]), Is.EqualTo(new[] { pojNo }));
            Assert.That(Code(Get("ConnectHandle?username=" + Q(name) + "&eventCode=" + pojNo)), Is.EqualTo("0000"));
            Assert.That(Get("GisPorject/GetProjectListCon" + Layers(name))["getMe"], Is.Empty, "its connection conflicts handled");
            Get("HandUpHandle?username=" + Q(name) + "&eventCode=" + pojNo);
            Assert.That(Get("GisPorject/GetProjectListHandUp" + Layers(name))["getMe"], Is.Empty);

            string id = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo));
            // The union line P3-P2 joins the isolated P3 to P2. It is stored as a report row with
            // the operation 接线 and the reporter's department.
            JToken union = JToken.Parse(Site.Post(Service + "PostUnionLineData?projectID=" + id + "&reportr=" + Q(name) + "&reportrDept=" + Q("测绘所") + "&reportTime=" + Q("2031-03-05"),
                "{\"事件编号\":\"P3-P2\",\"LayerName\":\"管段\",\"NewGeom\":\"6,8|50,50\",\"NewAtt\":\"材质:PE\"}"));
            Assert.That(Code(union), Is.EqualTo("0000"), Error(union));
            Assert.That(WorkflowData.Scalar("SELECT Operation + ',' + 上报人部门 FROM CIV_PATROL_ATT_REPORT WHERE ID = @p0", (int)union["getMe"][0]["ID"]), Is.EqualTo("接线,测绘所"));
            // A projectID that is not a number gives the code 1002.
            Assert.That(Code(JToken.Parse(Site.Post(Service + "PostUnionLineData?projectID=x&reportr=&reportrDept=&reportTime=", "{}"))), Is.EqualTo("1002"));

            // Renaming P1 leaves the line P2-P1 naming an end point that no longer exists, and
            // UpdatePointCode reports one row corrected.
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_REPORT SET 事件编号 = 'tmp' WHERE ProjectID = @p0 AND 事件编号 = 'P1'", id);
            JToken codes = Get("UpdatePointCode?projectId=" + id);
            Assert.That(Code(codes) + ":" + Error(codes), Is.EqualTo("0000:更正1条"));
            Assert.That(Code(Get("UpdatePointCode?projectId=x")), Is.EqualTo("1002"));
        }

        [Test]
        public void OnlyAnAuditedProjectGoesIntoTheGisDatabase()
        {
            string name = ProjectFlowData.Unique("入库");
            int user = Gatherer(name);
            string pojNo = Project(name, "待审核");
            // A project that is still 待审核 is refused with 0003. An unknown user gets 0001, and an
            // audited project without a network class gets 0006.
            JToken refused = Get("Porject2GIS/" + user + "/sample/GatherData2GIS?pojNo=" + pojNo + "&serverIp=&serverPort=&targetServerName=" + Q("给水网络"));
            Assert.That(Code(refused), Is.EqualTo("0003"), Error(refused));
            Assert.That(Code(Get("Porject2GIS/-1/sample/GatherData2GIS?pojNo=" + pojNo + "&serverIp=&serverPort=&targetServerName=")), Is.EqualTo("0001"));
            WorkflowData.Execute("UPDATE CIV_PATROL_ATT_PROJECT SET 工程状态 = N'已审核' WHERE 事件编号 = @p0", pojNo);
            Assert.That(Code(Get("Porject2GIS/" + user + "/sample/GatherData2GIS?pojNo=" + pojNo + "&serverIp=&serverPort=&targetServerName=")), Is.EqualTo("0006"), "no network class");

            // Into the sample map (published for the edit service): its valves and the pipe between two of them, by their 编号.
            using (var service = new OldMapService())
            {
                WorkflowData.Execute("UPDATE CIV_PATROL_ATT_REPORT SET LayerName = N'给水管线', NewAtt = N'编号:L12' WHERE 事件编号 = 'P2-P1' AND ProjectID = (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0)", pojNo);
                // Each valve's 编号 becomes "V" plus its point number, so P1 to P3 become VP1 to
                // VP3.
                WorkflowData.Execute("UPDATE CIV_PATROL_ATT_REPORT SET NewAtt = N'编号:V' + 事件编号 WHERE GeomType = N'管点' AND ProjectID = (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0)", pojNo);
                // Here the service name and the network class are parts of the path, not query
                // parameters.
                JToken imported = Get("Porject2GIS/" + user + "/" + service.Name + "/" + Q("给水网络") + "/GatherData2GIS?pojNo=" + pojNo + "&serverIp=&serverPort=");
                Assert.That(Code(imported), Is.EqualTo("0000"), Error(imported));
                Assert.That(WorkflowData.Scalar("SELECT 工程状态 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo), Is.EqualTo("已入库"));
                JObject map = JObject.Parse(GisMaps.Read("sample"));
                // The first two valves come before this project's three in the expected list.
                Assert.That(map["layers"][0]["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "V1", "V2", "VP1", "VP2", "VP3" }));
                JToken pipe = map["layers"][1]["features"].Last();
                // The pipe's path goes from P1 (0,0) to P2 (6,8).
                Assert.That((string)pipe["attributes"]["编号"] + ":" + pipe["geometry"]["paths"].ToString(Newtonsoft.Json.Formatting.None), Is.EqualTo("L12:[[[0,0],[6,8]]]"));
                // The project is now 已入库, so a second put-in is refused with 0003.
                Assert.That(Code(Get("Porject2GIS/" + user + "/" + service.Name + "/GatherData2GIS?pojNo=" + pojNo + "&serverIp=&serverPort=&targetServerName=x")), Is.EqualTo("0003"), "once only");

                // The open interface's points and lines become a project of their own, put in at once.
                string open = Service + "Porject2GIS/" + user + "/" + service.Name + "/GatherData2GISOpen?pojName=" + Q(name + "开放") + "&targetServerName=" + Q("给水网络") + "&serverIp=&serverPort=";
                // bdh is a point's own number and sdh the upper point's. The line from K1 to K2
                // therefore gives the path (1,1) to (4,5). K2's empty attrs are accepted.
                string points = "{\"pointDatas\":[{\"layerName\":\"阀门\",\"pointAttr\":[{\"bdh\":\"K1\",\"xy\":\"1,1\",\"height\":3,\"attrs\":[{\"FieldName\":\"编号\",\"FieldValue\":\"K1\"}]}," +
                    "{\"bdh\":\"K2\",\"xy\":\"4,5\",\"height\":3,\"attrs\":[]}]}],\"lineDatas\":[{\"layerName\":\"给水管线\",\"lineAttr\":[{\"bdh\":\"K2\",\"sdh\":\"K1\",\"attrs\":[{\"FieldName\":\"编号\",\"FieldValue\":\"LK\"}]}]}]}";
                JToken opened = JToken.Parse(Site.Post(open, points));
                Assert.That(Code(opened), Is.EqualTo("0000"), Error(opened));
                // The new project's number comes back in message, and the project is already 已入库.
                Assert.That(WorkflowData.Scalar("SELECT 工程名称 + ',' + 工程状态 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", (string)opened["message"]), Is.EqualTo(name + "开放,已入库"));
                Assert.That(JObject.Parse(GisMaps.Read("sample"))["layers"][1]["features"].Last()["geometry"]["paths"].ToString(Newtonsoft.Json.Formatting.None), Is.EqualTo("[[[1,1],[4,5]]]"));
                // An upper point K9 that is not among the points gives the code 0004.
                Assert.That(Code(JToken.Parse(Site.Post(open, points.Replace("\"sdh\":\"K1\"", "\"sdh\":\"K9\"")))), Is.EqualTo("0004"));
            }
        }
    
        /// <summary>UpdateValueToGis: a field gathered on the points of the network gatherings put into the GIS database (已入库) written
        /// onto their features there (the layer's MA table, by 本点号); a deleted project's points are left alone.</summary>
        [Test]
        public void AGatheredFieldIsWrittenOntoTheFeaturesOfTheProjectsPutInButNotOfADeletedOne()
        {
            string field = ProjectFlowData.Unique("埋深");
            // The layer class 2801 carries the name field + 阀门 and is backed by the table MA2801.
            // Both are rebuilt on every run so the check starts from empty values.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 2801");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (2801, @p0)", field + "阀门");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA2801");
            WorkflowData.Execute("CREATE TABLE MA2801 (本点号 nvarchar(50), 埋深 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO MA2801 (本点号, 埋深) VALUES ('K1', ''), ('K2', '')");
            // The project with deleted 0 gives K1 the value 1.5, and the one with deleted 1 gives
            // K2 the value 1.6.
            foreach (int deleted in new[] { 0, 1 })
            {
                string pojNo = "GP" + Guid.NewGuid().ToString("N").Substring(0, 10);
                WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 事件名称, 工程状态, 是否删除) VALUES (@p0, N'管网采集', N'已入库', @p1)", pojNo, deleted);
                WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, GeomType, LayerName, NewAtt, 是否删除) SELECT ID, @p1, N'管点', @p2, @p3, 0 FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0",
                    pojNo, "K" + (deleted + 1), field + "阀门", field + ":1." + (deleted + 5));
            }
            // Success is an empty answer. Only K1 then holds a value, and K2 stays empty.
            Assert.That((string)Get("GisPorject/UpdateValueToGis?fieldName=" + Q(field) + "&gisFieldName=" + Q("埋深")), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 埋深 FROM MA2801 WHERE 本点号 = 'K1'") + "," + WorkflowData.Scalar("SELECT 埋深 FROM MA2801 WHERE 本点号 = 'K2'"), Is.EqualTo("1.5,"));
        }
    
        /// <summary>DownShp: a project's layers as shape files in a zip, written by the GIS server (its project data export): the
        /// three valves of 阀门 (a point file of 100 bytes' header and 28 a point) with their attributes, the pipe of 管段; an unknown
        /// project none. DownFile of that kind the same zip in a zip of its folder.</summary>
        [Test]
        public void AProjectIsDownloadedAsShapeFiles()
        {
            string name = ProjectFlowData.Unique("形状");
            int user = Gatherer(name);
            string pojNo = Project(name, "已审核");
            byte[] zip;
            // DownShp is posted with an empty body, and the response stream is copied out whole.
            using (var response = Site.Send("POST", Service + "PorjectExport/" + user + "/DownShp?pojNo=" + pojNo + "&exportParams=", ""))
            using (var memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                zip = memory.ToArray();
            }
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                Assert.That(archive.Entries.Select(e => e.Name), Is.SupersetOf(new[] { "阀门.shp", "阀门.dbf", "管段.shp", "管段.dbf" }));
                // The valve point file is 100 + 3 × 28 = 184 bytes.
                Assert.That(archive.GetEntry("阀门.shp").Length, Is.EqualTo(100 + 3 * 28));
                // The dbf is read as text, which is enough to find the field name and its value.
                using (var dbf = new StreamReader(archive.GetEntry("管段.dbf").Open()))
                    Assert.That(dbf.ReadToEnd(), Does.Contain("材质").And.Contain("PE"));
            }
            // Adding "x" to the number makes it unknown, and the answer is empty.
            using (var response = Site.Send("POST", Service + "PorjectExport/" + user + "/DownShp?pojNo=" + pojNo + "x&exportParams=", ""))
                Assert.That(Site.Read(response), Is.Empty);
            // The answer is a path relative to the root folder, written with backslashes.
            string file = JToken.Parse(Site.Post(Service + "PorjectExport/" + user + "/DownFile", "{\"type\":\"shp\",\"exportParams\":\"\",\"pojNos\":[\"" + pojNo + "\"],\"noFile\":false}")).ToString();
            // DownFile of the shape kind: the project's zip, named after it, in a zip of the download folder.
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            // The backslashes become forward slashes, and the path is appended to the root without
            // a separator, since it starts with one.
            using (ZipArchive archive = ZipFile.OpenRead(root + file.Replace('\\', '/')))
                Assert.That(archive.Entries.Single().Name, Is.EqualTo(name + "工程.zip"));
        }
}
}
