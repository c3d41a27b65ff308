using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 302_TelnoDex's case management service (Services/TelnoDex/REST/CaseManageREST.svc): the jobs that
    /// reach the members written for its case centre and maintenance (the hand-over tree's station
    /// filter, a case's step log, the event box's export by type), with a case of WorkflowData's flow
    /// (测试流程) and the event types this fixture configures (business type TDM维修).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexMaintenanceTests
    {
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        const string BizType = "TDM维修", EventTable = "TDM_事件表", FlowEvent = "TDM流程事件", PlainEvent = "TDM登记事件";
        const string Flow = "TDM流程";
        const int FlowId = 9517, FlowStart = 951701;

        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            RemoveConfiguration();
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50))");
            foreach (string name in new[] { FlowEvent, PlainEvent })
            {
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 1, 0)", name, BizType, EventTable);
            }
            // FlowEvent's work orders run on a flow of this fixture's own, whose first node anyone starts.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'TDM', N'测试', 0, 1, @p2)",
                FlowId, Flow, DateTime.Now.Year);
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型) VALUES (@p0, @p1, 1, N'上报', 1)", FlowStart, FlowId);
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", FlowStart, WorkflowData.UserA);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html')", Flow);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", FlowEvent, Flow);
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('TDM-E-1', @p0, N'待处理', N'长江路7号', N'测试甲', @p1, N'站点_TDM', 0)", FlowEvent, DateTime.Now);
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('TDM-E-2', @p0, N'待处理', N'黄河路8号', N'测试乙', @p1, N'站点_TDM', 0)", PlainEvent, DateTime.Now);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", BizType);
            WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0", Flow);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0", Flow);
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0", FlowStart);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
        }

        /// <summary>A case of 测试流程 that user A (测试甲) creates through the engine, at 受理 in A's hands: its step.</summary>
        static int OpenCase(out string caseNo)
        {
            caseNo = "TDM-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string created = Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>测试工单</CaseName>"), EngineNs, "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        static string[] Users(JToken node)
        {
            var found = new System.Collections.Generic.List<string>();
            if ((bool?)node["ShowCheckBox"] == true)
                found.Add((string)node["Value"]);
            foreach (JToken child in node["ChildNodes"] ?? new JArray())
                found.AddRange(Users(child));
            return found.ToArray();
        }

        [Test]
        public void TheHandOverTreeKeepsOnlyTheUsersOfTheStationAsked()
        {
            string caseNo;
            int step = OpenCase(out caseNo);
            try
            {
                JObject all = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"\"}"));
                Assert.That(Users(all["getMe"][0]), Is.EqualTo(new[] { WorkflowData.CheckActivity + "/" + WorkflowData.UserB }), all.ToString());

                JObject station = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"审核岗\"}"));
                Assert.That(Users(station["getMe"][0]), Is.EqualTo(new[] { WorkflowData.CheckActivity + "/" + WorkflowData.UserB }), "B stands in 审核岗");

                JObject other = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"受理岗\"}"));
                Assert.That(Users(other["getMe"][0]), Is.Empty, "no undertaker of 审核 stands in 受理岗: " + other);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        [Test]
        public void ACasesLogListsItsStepsWithTheirUndertakers()
        {
            string caseNo;
            OpenCase(out caseNo);
            try
            {
                JObject log = Get("EventLogQuery?caseNo=" + caseNo);
                JToken step = log["getMe"].Single();
                Assert.That((string)step["NodeName"], Is.EqualTo("受理"), log.ToString());
                Assert.That((string)step["OperName"], Is.EqualTo("测试甲"));
                Assert.That((string)step["OperDepart"], Is.Empty, "测试甲 stands in no department");
                Assert.That((string)step["State"], Is.EqualTo("在办"));

                Assert.That(Get("EventLogQuery?caseNo=TDM-无此工单")["getMe"], Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        [Test]
        public void TheEventBoxIsExportedWithASheetForEachEventType()
        {
            string query = "sortFields=" + Q("上报时间") + "&direction=asc&userID=" + WorkflowData.UserA + "&sysType=" + Q("业务系统") + "&businessType=" + Q(BizType) +
                "&eventState=&eventName=&eventInfo=&station=&reportDepart=&reporter=&dateFrom=&dateTo=&exludeStates=&area=&timeType=";
            JObject noFlow = Get("ExportEventBoxInfoByTypeNoFlow?" + query);
            Assert.That((string)noFlow["say"]["statusCode"], Is.EqualTo("0000"), noFlow.ToString());
            string[] sheets = Sheets((string)noFlow["getMe"].Single(), "TDM-E-2");
            Assert.That(sheets, Is.EqualTo(new[] { PlainEvent }), "only the type that starts no flow");

            JObject withFlow = Get("ExportEventBoxInfoByType?" + query);
            Assert.That((string)withFlow["say"]["statusCode"], Is.EqualTo("0000"), withFlow.ToString());
            Assert.That(Sheets((string)withFlow["getMe"].Single(), "TDM-E-1"), Is.EqualTo(new[] { FlowEvent }), "the type whose flow A starts");

            JObject refused = Get("ExportEventBoxInfoByType?" + query.Replace("userID=" + WorkflowData.UserA, "userID=" + WorkflowData.UserB));
            Assert.That(refused["getMe"], Is.Empty, "B starts no flow of the type");
            Assert.That((string)refused["say"]["statusCode"], Is.Not.EqualTo("0000"));
        }

        static System.Collections.Generic.IEnumerable<NPOI.SS.UserModel.IRow> Rows(NPOI.SS.UserModel.ISheet sheet)
        {
            for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                if (sheet.GetRow(i) != null)
                    yield return sheet.GetRow(i);
        }

        /// <summary>The sheets' names of a written workbook, which holds the text given.</summary>
        static string[] Sheets(string path, string text)
        {
            string file = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), path.Replace('\\', '/').TrimStart('/'));
            Assert.That(File.Exists(file), file);
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                    var cells = Enumerable.Range(0, book.NumberOfSheets).SelectMany(i => Rows(book.GetSheetAt(i)).SelectMany(r => r.Cells)).Select(c => c.ToString());
                    Assert.That(cells, Does.Contain(text));
                    return Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)).ToArray();
                }
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }
}
