/*
 * Calls the patrol maintenance REST service and checks its XML answers, first seeding the tables
 * it reads through WorkflowData where needed. Area builds the query that inserts or updates a
 * special area, and the area test uses it for both. The other tests insert event types and events,
 * valve, maintenance and leak rows, and flow, department, user and case rows, then read them back
 * through the service's queries. They also check the status codes and messages the service returns
 * for bad input.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 321's patrol maintenance (Services/Peldavia_MapGISCitySvr_PatrolMaintain/REST/PatrolMaintainREST.svc) through 261's plug-in
    /// PatrolMaintain (ConfCenter's Assembly.xml): the special areas, the events by source and kind, the valve, maintenance and
    /// leak records, the hotline's events, and the flows, departments and the cases of their users.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolMaintainTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_PatrolMaintain/REST/PatrolMaintainREST.svc/";

        /// <summary>
        /// GETs the operation and parses the reply through Xml.
        /// </summary>
        private static XElement Call(string query)
        {
            return Xml(Site.Get(Svc + query));
        }

        /// <summary>
        /// Adds EAreaID only when id is given, so passing null gives the insert form and an ID
        /// gives the update form. All other fields are fixed apart from the name and work type.
        /// </summary>
        private static string Area(string op, string id, string name, string workType)
        {
            return Site.Get(Svc + op + "?" + (id == null ? "" : "EAreaID=" + id + "&") + "EVENT_ID=1&AreaType=" + Uri.EscapeDataString("施工") + "&AreaWorkType=" + workType +
                "&EArea_name=" + Uri.EscapeDataString(name) + "&EArea_DESC=d&EAreaRange=" + Uri.EscapeDataString("1,1;2,2;1,1") + "&GEOMType=3&CHECKER_ID=9501&CHECKER_NAME=" + Uri.EscapeDataString("测试甲"));
        }

        [Test]
        public void SpecialAreasAreAddedFoundChangedAndDeleted()
        {
            // A unique name and work type keep this run's areas apart from earlier runs.
            string name = ProjectFlowData.Unique("特定区域"), kind = ProjectFlowData.Unique("k");
            XElement added = Xml(Area("InsertEspecialArea", null, name, kind));
            Assert.That(V(added, "IsSuccess"), Is.EqualTo("true"), V(added, "Msg"));
            // Inserting an area whose name is already in use is refused.
            Assert.That(V(Xml(Area("InsertEspecialArea", null, name, kind)), "Msg"), Is.EqualTo("此特定区域名称已经被存在，请更换名称！"));
            string id = V(added, "ID");
            // AreaType takes a comma-separated list, and the area matches through its own kind.
            XElement found = All(Call("GetEspecialArea?EAreaID=&EAreaNAME=" + Uri.EscapeDataString(name) + "&AreaType=" + kind + ",other&StartTime=&EndTime="), "EspecialAreabase").Single();
            Assert.That(new[] { V(found, "EAreaID"), V(found, "EAreaRange"), V(found, "CHECKER_NAME") }, Is.EqualTo(new[] { id, "1,1;2,2;1,1", "测试甲" }));
            // A time window set in 2001 excludes the area just recorded.
            Assert.That(All(Call("GetEspecialArea?EAreaID=" + id + "&EAreaNAME=&AreaType=&StartTime=2001-01-01&EndTime=2001-01-02"), "EspecialAreabase"), Is.Empty, "recorded at another time");

            string other = ProjectFlowData.Unique("特定区域");
            Assert.That(V(Xml(Area("InsertEspecialArea", null, other, kind)), "IsSuccess"), Is.EqualTo("true"));
            // Renaming the area to another area's name is refused.
            Assert.That(V(Xml(Area("UpdateEspecialArea", id, other, kind)), "Msg"), Is.EqualTo("此区域名已存在，请更换！"));
            Assert.That(V(Xml(Area("UpdateEspecialArea", id, name + "改", kind)), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(V(All(Call("GetEspecialArea?EAreaID=" + id + "&EAreaNAME=&AreaType=&StartTime=&EndTime="), "EspecialAreabase").Single(), "EArea_name"), Is.EqualTo(name + "改"));

            Assert.That(V(Call("DelEspecialArea?EAreaID=" + id), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(V(Call("DelEspecialArea?EAreaID=" + id), "Msg"), Is.EqualTo("此特定区域不存在，请更换！"));
        }

        [Test]
        public void EventsAreListedBySourceAndKind()
        {
            string source = ProjectFlowData.Unique("来源");
            // A random type ID, with ID + 1 used for the second kind, so both kinds are new to the
            // table.
            int type = new Random().Next(700000, 799999);
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (@p0, N'井盖缺失', @p1), (@p2, N'管道漏水', @p1)", type, source, type + 1);
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SOURCE, EVENT_SID, REPORT_Time, EVENT_TYPEID, EVENTDESC, REPORTERID, REPORTER, PATROLPOSITION) VALUES " +
                "(@p0, 'S1', '2030-05-01 09:00:00', @p1, N'井盖丢了', '9501', N'测试甲', '1,1'), (@p0, 'S2', '2030-05-01 10:00:00', @p2, N'路面冒水', '9502', N'测试乙', '2,2')", source, type, type + 1);

            Assert.That(All(Call("GetEventSource"), "string").Select(s => s.Value), Does.Contain(source));
            XElement kinds = Call("GetETypeBySource?ESource=" + Uri.EscapeDataString(source));
            Assert.That(kinds.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EquivalentTo(new[] { "井盖缺失", "管道漏水" }));
            // A source with no event types answers with a message instead of a list.
            Assert.That(V(Call("GetETypeBySource?ESource=none"), "Msg"), Is.EqualTo("事件来源为空！"));

            string query = "GetEDescBySource?ESource=" + Uri.EscapeDataString(source) + "&STTime=2030-05-01&ENDTime=2030-05-02&DisplayFields=EVENTDESC&DisplayName=" + Uri.EscapeDataString("描述");
            XElement[] events = All(Call(query + "&Sidlist=&ReporterID="), "EventDescBase");
            // The 10:00 event comes before the 09:00 one, and Value carries EVENTDESC because
            // DisplayFields asks for that field.
            Assert.That(events.Select(e => V(e, "REPORTER") + ":" + V(e, "Value")), Is.EqualTo(new[] { "测试乙:路面冒水", "测试甲:井盖丢了" }), "latest first, with the field asked for");
            // Sidlist and ReporterID each narrow the list to a single event.
            Assert.That(All(Call(query + "&Sidlist=S1&ReporterID="), "EventDescBase").Select(e => V(e, "REPORTER")), Is.EqualTo(new[] { "测试甲" }));
            Assert.That(All(Call(query + "&Sidlist=&ReporterID=9502"), "EventDescBase").Select(e => V(e, "REPORTER")), Is.EqualTo(new[] { "测试乙" }));
        }

        [Test]
        public void ValveMaintenanceAndLeakRecordsAreRead()
        {
            string eventId = ProjectFlowData.Unique("E"), equip = ProjectFlowData.Unique("GG");
            WorkflowData.Execute("INSERT INTO SZ_FMTMP (EVENTID, FMBH, DMBG, MS, SZWZ, FMLB, KJ, GG, JSND, LRSJ, ZB, XSBL) VALUES (@p0, 'FM-1', '12.5', '1.2', N'解放路', N'闸阀', 'DN200', 'G1', '2001', '2030-01-01', '10,20', '1:500')", eventId);
            // The answer joins the first nine fields with commas, then adds "*" with ZB, "*" with
            // XSBL, and ends with "|".
            Assert.That(Xml(Site.Get(Svc + "GetValveInfoByEventID?EventID=" + eventId)).Value, Is.EqualTo("FM-1,12.5,1.2,解放路,闸阀,DN200,G1,2001,2030-01-01*10,20*1:500|"));
            // The same row comes back as JSON inside the XML reply.
            Assert.That(Xml(Site.Get(Svc + "GetTemFmByID?EVENTID=" + eventId)).Value, Does.Contain("\"FMBH\":\"FM-1\""));
            Assert.That(Xml(Site.Get(Svc + "GetValveInfoByEventID?EventID=none")).Value, Is.Empty);

            WorkflowData.Execute("INSERT INTO VALVE_RECORD (记录编号, 开启时间, 操作人员, 操作原因, 阀门编号) VALUES (@p0, '2030-01-02 08:00', N'测试甲', N'停水检修', 'FM-1')", eventId);
            // The record's ID0 is what GetValveOperateRecords looks up by.
            string record = Convert.ToString(WorkflowData.Scalar("SELECT ID0 FROM VALVE_RECORD WHERE 记录编号 = @p0", eventId));
            XElement valve = All(Call("GetValveOperateRecords?operateIDs=" + record), "ValveOperateRecord").Single();
            Assert.That(new[] { V(valve, "RecordNum"), V(valve, "OperateCause"), V(valve, "ValveID") }, Is.EqualTo(new[] { eventId, "停水检修", "FM-1" }));
            // An empty ID list answers that no valve operation records were found.
            Assert.That(V(Call("GetValveOperateRecords?operateIDs="), "Msg"), Is.EqualTo("查询不到阀门操作记录"));

            WorkflowData.Execute("INSERT INTO SZ_WBJGFK (编号, 维护时间, 维护内容) VALUES (@p0, '2030-01-03', N'除锈')", equip);
            Assert.That(Xml(Site.Get(Svc + "GetMaintainHistory?EquipID=" + equip)).Value, Does.Contain("\"维护内容\":\"除锈\""));
            // The posted SQL text is run as the query, and its result comes back as text inside
            // the XML reply.
            Assert.That(Xml(Site.Post(Svc + "GetMaintainEvent?f=json", "select 维护内容 from SZ_WBJGFK where 编号 = '" + equip + "'", "text/plain")).Value, Does.Contain("除锈"), "the query it is sent");

            WorkflowData.Execute("INSERT INTO SZ_JLSJ (检漏时间, 漏点位置) VALUES ('2030-06-01 10:00', @p0)", equip);
            // Only leaks inside the time window are returned.
            Assert.That(Site.Get(Svc + "GetLouDianEvent?stime=2030-06-01&etime=2030-06-02"), Does.Contain(equip));
            Assert.That(Site.Get(Svc + "GetLouDianEvent?stime=2030-06-02&etime=2030-06-03"), Does.Not.Contain(equip));
        }

        [Test]
        public void TemporaryValvesAreSavedUnderTheKeyTheCallAnswers()
        {
            string valve = ProjectFlowData.Unique("FM-");
            // The service runs the posted INSERT and answers the new row's key in ID, which
            // GetValveInfoByEventID then takes as the EventID.
            XElement saved = Xml(Site.Post(Svc + "InsertValvetemp?f=json", "INSERT INTO SZ_FMTMP (FMBH, DMBG, MS, SZWZ, FMLB, KJ, GG, JSND, LRSJ, ZB, XSBL) VALUES ('"
                + valve + "', '8.5', '1.1', N'人民路', N'蝶阀', 'DN300', 'G2', '2005', '2031-02-03', '30,40', '1:1000')", "text/plain"));
            Assert.That(V(saved, "IsSuccess"), Is.EqualTo("true"), V(saved, "Msg"));
            Assert.That(Xml(Site.Get(Svc + "GetValveInfoByEventID?EventID=" + V(saved, "ID"))).Value, Is.EqualTo(valve + ",8.5,1.1,人民路,蝶阀,DN300,G2,2005,2031-02-03*30,40*1:1000|"));

            // An INSERT that is cut short fails, and the message is not empty.
            XElement refused = Xml(Site.Post(Svc + "InsertValvetemp?f=json", "INSERT INTO SZ_FMTMP (FMBH) VALUES", "text/plain"));
            Assert.That(V(refused, "IsSuccess"), Is.EqualTo("false"));
            Assert.That(V(refused, "Msg"), Is.Not.Empty);
        }

        [Test]
        public void AHotlineEventIsKeptWithItsPosition()
        {
            string key = ProjectFlowData.Unique("RX");
            // The position is kept on an EVENTINFO row whose source is the hotline, and one
            // SZ_EVENTEXPAND row is added under the same key.
            Assert.That(Xml(Site.Get(Svc + "InsertHotline?KeyValue=" + key + "&Position=" + Uri.EscapeDataString("3,4"))).Value, Is.EqualTo("2"));
            Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM EVENTINFO WHERE EVENT_SOURCE = N'热线系统' AND EVENT_SID = @p0", key), Is.EqualTo("3,4"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SZ_EVENTEXPAND WHERE 信息编号 = @p0", key), Is.EqualTo(1));
        }

        [Test]
        public void FlowsDepartmentsAndTheCasesOfTheirUsers()
        {
            // The same fixed ID serves as flow, department and user. Rows from earlier runs are
            // deleted first so the inserts below cannot clash with them.
            const int flow = 9541, dept = 9541, user = 9541;
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0", flow);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", dept);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", user);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程状态) VALUES (@p0, N'维护流程', @p0, 1)", flow);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'维护所', 1, '1-9541', 2, 1, 0)", dept);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (@p0, N'维护员', 'pm.9541', 1)", user);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, dept);
            // One case in progress for the user at activity 954101, which GetUserCseInfo reports
            // under the user.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 流程名称, 活动ID, 活动名称, 承办人, 承办人ID, 承办时间, 案件状态) VALUES (954101, 'WH-9541', @p0, N'维护流程', 954101, N'处理', N'维护员', @p1, '2030-01-01', N'在办')", flow, user);

            Assert.That(All(Call("GetFlowInfo?FlowCode=" + flow), "FlowInfoBase").Select(f => V(f, "FlowName")), Is.EqualTo(new[] { "维护流程" }));
            // The list starts with an "all departments" entry, followed by the department asked
            // for.
            Assert.That(All(Call("GetDeptInfo?DeptID=" + dept), "DeptInfoBase").Select(d => V(d, "DeptName")), Is.EqualTo(new[] { "所有机构", "维护所" }), "all departments first");
            XElement mine = All(Call("GetUserCseInfo?FlowID=" + flow), "UserCaseInfo").Single(u => V(u, "UserID") == user.ToString());
            Assert.That(new[] { V(mine, "DeptName"), V(mine.Descendants().First(e => e.Name.LocalName == "DoingCases"), "CaseNO") }, Is.EqualTo(new[] { "维护所", "WH-9541" }));
            // A flow code that is not a number answers status 1004.
            Assert.That(V(Call("GetFlowInfo?FlowCode=x"), "StatusCode"), Is.EqualTo("1004"), "a code that is no number");

            // An empty ActivityID answers status 3001.
            Assert.That(V(Call("GetUserCseInfoV2?FlowID=" + flow + "&ActivityID=&STime=&ETime="), "StatusCode"), Is.EqualTo("3001"));
            // Two flows but only one activity answers status 5001.
            Assert.That(V(Call("GetUserCseInfoV2?FlowID=" + flow + ",1&ActivityID=954101&STime=&ETime="), "StatusCode"), Is.EqualTo("5001"), "a flow without its activities");
            // A start time that cannot be read as a date answers status 4002.
            Assert.That(V(Call("GetUserCseInfoV2?FlowID=" + flow + "&ActivityID=954101&STime=bad&ETime="), "StatusCode"), Is.EqualTo("4002"));
        }
    }
}
