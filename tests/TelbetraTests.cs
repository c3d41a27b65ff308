using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 052_CityServerTELBETRA at rest/services/telbetra.svc: the hydrants' flushing records (found by date, department and
    /// text, and exported) and the undertakers of the engineering flow's cases, on records and cases the tests put in.
    /// </summary>
    [TestFixture]
    public class TelbetraTests
    {
        const string Svc = "telbetra";

        [OneTimeSetUp]
        public void Records()
        {
            Remove();
            string record = "INSERT INTO 消火栓排放记录表 (GIS编号, 所属道路, 部门, 排放人, 排放时间, 排水量, 浊度, 化验员, 录入时间) VALUES (@p0, @p1, @p2, @p3, @p4, '12', '0.3', N'TB化验员', @p4)";
            WorkflowData.Execute(record, "TB-XH1", "TB湘江路", "TB一所", "TB张", "2031-09-01 09:00");
            WorkflowData.Execute(record, "TB-XH2", "TB赣江路", "TB一所", "TB李", "2031-09-02 09:00");
            WorkflowData.Execute(record, "TB-XH3", "TB湘江路", "TB二所", "TB王", "2031-09-03 09:00");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (5201, N'TB承办人')");
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID) VALUES (5201001, 'TB-C1', 23, 520101, 5201), (5201002, 'TB-C2', 24, 520102, 5201)");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM 消火栓排放记录表 WHERE GIS编号 LIKE 'TB-%'; DELETE FROM FLOW_USERS WHERE 用户ID = 5201; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'TB-C%'");
        }

        [Test]
        public void TheFlushingRecordsAreFoundByDepartmentAndTextAndExported()
        {
            string query = "GetHydrantEmissionRecord?dateFrom=2031-09-01&dateTo=2031-09-30&department={0}&info={1}";
            JToken one = JsonService.Get(Svc, string.Format(query, JsonService.Q("TB一所"), ""));
            Assert.That(one["getMe"].Select(r => (string)r["GISNo"] + ":" + (string)r["emissionMan"]), Is.EqualTo(new[] { "TB-XH2:TB李", "TB-XH1:TB张" }), "latest first");
            JToken road = JsonService.Get(Svc, string.Format(query, "", JsonService.Q("TB湘江")));
            Assert.That(road["getMe"].Select(r => (string)r["GISNo"]), Is.EqualTo(new[] { "TB-XH3", "TB-XH1" }));
            Assert.That(JsonService.Get(Svc, string.Format(query, JsonService.Q("TB三所"), ""))["getMe"], Is.Empty);

            JToken export = JsonService.Get(Svc, "ExportHydrantEmissionRecord?dateFrom=2031-09-01&dateTo=2031-09-30&department=" + JsonService.Q("TB一所") + "&info=&sortcolumn=GIS编号&sortdirection=asc");
            Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
            Assert.That((string)export["getMe"].Single(), Does.Contain("消火栓排放记录统计表"));
        }

        [Test]
        public void TheEngineeringFlowsUndertakersAreListed()
        {
            Assert.That(JsonService.Get(Svc, "TELBETRA_GetUndertaker")["getMe"].Select(u => (string)u), Does.Contain("TB承办人"));
            WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'TB-C1'");
            Assert.That(JsonService.Get(Svc, "TELBETRA_GetUndertaker")["getMe"].Select(u => (string)u), Does.Not.Contain("TB承办人"), "only the engineering flow's (23) cases");
        }
    }
}
