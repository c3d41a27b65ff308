/*
 * Drives the valvorio REST service end to end over HTTP. Each test seeds rows with Execute, calls
 * one operation through Site by GET or by form POST, parses the JSON answer with Newtonsoft and
 * checks it, sometimes alongside rows read back with Scalar. Execute, Scalar and Site come in
 * statically from WorkflowData. Rows are keyed by fixed ids and distinctive names, and tests
 * delete them up front or in a finally block, so a rerun is not thrown off by leftovers. The SMS
 * test also opens an SmsGateway that collects every phone list and message it receives, so the
 * exact text sent can be compared.
 */
using System;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 044_CityServerVALVORIO at rest/services/valvorio.svc: the text messages sent to the SMS platform
    /// at the address its code names (the HTTP stand-in's route /sendSms, reached through the proxy on
    /// 127.0.0.1:8121) with the account of the data dictionary's 短信平台对接配置, and the departments of
    /// users.
    /// </summary>
    [TestFixture]
    public class ValvorioTests
    {
        /// <summary>
        /// Every request path is built by appending an operation name, and for nested operations a
        /// sub-path such as CaseManage/, to this prefix.
        /// </summary>
        private const string Service = "/rest/services/valvorio.svc/";
        /// <summary>
        /// First dictionary node id of the SMS settings. The test owns ids Settings through
        /// Settings + 9, that is 4404400 to 4404409, and writes the parent and two children in that
        /// range.
        /// </summary>
        private const int Settings = 4404400;

        /// <summary>
        /// Percent-encodes a query or form value as UTF-8, commas included. In "部门甲一,部门甲二" the
        /// comma becomes %2C, so the whole list reaches the service as one parameter value.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void MessagesAreSignedWithTheConfiguredAccountAndARefusalIsReported()
        {
            // Clears the owned range first, so leftovers from an aborted run cannot make the
            // inserts collide.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            // The parent node has PARENTID -1, and the account and password nodes hang under it
            // through PARENTID = Settings. These values are what the service must present to the
            // gateway.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'短信平台对接配置', '', -1), (@p1, N'用户账号', 'jm044', @p0), (@p2, N'用户密码', 'pw044', @p0)",
                Settings, Settings + 1, Settings + 2);
            try
            {
                // The gateway is opened expecting the same account and password as the dictionary,
                // and disposing it at the end of the block frees the listener before the second
                // gateway reuses the address.
                using (var gateway = new SmsGateway("http://*:8121/").SendSms("jm044", "pw044"))
                {
                    JObject sent = JObject.Parse(Site.Get(Service + "SendMessage?phonelist=13800004401,13800004402&msg=" + Q("抢修通知")));
                    Assert.That((string)sent["statusCode"], Is.EqualTo("0000"), (string)sent["errMsg"]);
                    JObject posted = JObject.Parse(Site.Post(Service + "SendMessage", "phonelist=13800004403&msg=" + Q("停水通知"), "application/x-www-form-urlencoded"));
                    Assert.That((string)posted["statusCode"], Is.EqualTo("0000"), (string)posted["errMsg"]);
                    // Each received message is a phonelist:text pair in arrival order. Both the
                    // GET and the POST must arrive, with the comma-separated list kept whole and
                    // the text prefixed by the bracketed signature.
                    Assert.That(gateway.SendSmsReceived.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13800004401,13800004402:【示例单位】抢修通知", "13800004403:【示例单位】停水通知" }));

                    // A five-digit number must come back as a failure with code and message, so
                    // the service is expected to pass the refusal through rather than report
                    // success.
                    JObject refused = JObject.Parse(Site.Get(Service + "SendMessage?phonelist=12345&msg=x"));
                    Assert.That((string)refused["statusCode"] + " " + (string)refused["errMsg"], Is.EqualTo("EX1001 号码格式错误"));
                }
                // Changing only the stored password makes the dictionary disagree with what the
                // next gateway expects, so the service's reply must carry that gateway's
                // account-or-signature error.
                Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = 'other' WHERE NODEID = @p0", Settings + 2);
                using (new SmsGateway("http://*:8121/").SendSms("jm044", "pw044"))
                    Assert.That((string)JObject.Parse(Site.Get(Service + "SendMessage?phonelist=13800004401&msg=x"))["errMsg"], Is.EqualTo("账号或签名错误"));
            }
            finally
            {
                // Runs even when an assertion fails, so the settings never outlive the test.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            }
        }

        [Test]
        public void TheDepartmentsOfTheUsersNamedAreListedOnce()
        {
            // The first two users share one department, the third is in another, and the first
            // also belongs to a group of type 2. All ids are distinct so the cleanup on the next
            // line can target them.
            int first = 4404401, second = 4404402, third = 4404403, department = 4404410, other = 4404411, station = 4404412;
            // Deletes links before users and groups, then reinserts everything, so this test needs
            // no finally block.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p3, @p4, @p5)",
                first, second, third, department, other, station);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'部门甲一'), (@p1, N'部门甲二'), (@p2, N'部门乙一')", first, second, third);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, N'044管网部', 1, '044-1'), (@p1, N'044营业部', 1, '044-2'), (@p2, N'站点_044', 2, '044-3')", department, other, station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p3), (@p1, @p3), (@p2, @p4), (@p0, @p5)", first, second, third, department, other, station);

            JObject two = JObject.Parse(Site.Get(Service + "JM_GetDepartment?userList=" + Q("部门甲一,部门甲二")));
            Assert.That((string)two["say"]["statusCode"], Is.EqualTo("0000"), two.ToString());
            // The type-2 group of the first user must be left out, and the department both users
            // share must appear only once.
            Assert.That(two["getMe"].Select(d => (string)d), Is.EqualTo(new[] { "044管网部" }), "the departments only, once");
            JObject posted = JObject.Parse(Site.Post(Service + "JM_GetDepartment", "userList=" + Q("部门甲一,部门乙一"), "application/x-www-form-urlencoded"));
            // EquivalentTo ignores order, because only the set of departments of the two users is
            // checked.
            Assert.That(posted["getMe"].Select(d => (string)d), Is.EquivalentTo(new[] { "044管网部", "044营业部" }));
            Assert.That(JObject.Parse(Site.Get(Service + "JM_GetDepartment?userList=" + Q("无此人")))["getMe"], Is.Empty);
        }

        /// <summary>The project report of the applications of a period and constructor.</summary>
        [Test]
        public void TheProjectReportListsAPeriodsApplications()
        {
            // The second project has 是否删除 = 1, so it must not appear in the report even though its
            // date and constructor match.
            Execute("INSERT INTO 工程立项申请表 (工程编号, 工程名称, 管道类型, 管道尺寸, 户表数量, 计划完工时间, 施工单位, 上报时间, 是否删除) VALUES " +
                "('VV-P1', N'VV新村供水', N'PE', 'DN100', '20', '2031-09-30 10:00:00', N'VV建设', '2031-07-02', 0), ('VV-P2', N'VV旧村改造', N'PE', 'DN80', '5', NULL, N'VV建设', '2031-07-03', 1)");
            JObject report = JObject.Parse(Site.Get(Service + "ProjectReportForm?dateFrom=2031-07-01&dateTo=2031-08-01&info=" + Q("VV建设")));
            // The eventNo|hm|planTime string checks the mapping of columns to JSON fields, and
            // planTime must keep only the date part of 计划完工时间.
            Assert.That(report["data"].Select(f => (string)f["eventNo"] + "|" + (string)f["hm"] + "|" + (string)f["planTime"]), Is.EqualTo(new[] { "VV-P1|VV新村供水|2031-09-30" }), report.ToString());
            Assert.That(JObject.Parse(Site.Get(Service + "ProjectReportForm?dateFrom=2031-07-01&dateTo=2031-08-01&info=" + Q("VV无此单位")))["data"], Is.Empty);
        }

        /// <summary>The pipe upkeep month report: a repair dispatched, done at its 现场维修 step, with its feedback; and its export.</summary>
        [Test]
        public void TheUpkeepMonthReportHoldsTheRepairsDoneWithTheirFeedback()
        {
            // Defines workflow 4401 with a single activity 440101 named 现场维修, the step the report
            // treats as the repair being done.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (4401, N'VV维修流程', 1); INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (440101, 4401, 1, N'现场维修', 1)");
            Execute("INSERT INTO 管网运维部派单信息表 (事件编号, 事件状态, 派单时间, 维修地址, 上报区域, 派单部门, 接收部门, 是否删除) VALUES ('VV-E1', N'已处理', '2031-07-05 09:00:00', N'VV路1号', N'VV东区', N'VV调度', N'VV维修队', 0)");
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('VV-E1', 'VV-C1', N'VV派单', N'VV维修流程', 1)");
            // The case row ties case VV-C1 to activity 440101, with a start and a finish time
            // inside the queried month. Together with the state row above, it links the dispatched
            // event VV-E1 to that case.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 案件名称, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间) VALUES (4401001, 'VV-C1', N'VV维修流程', 4401, 440101, 1, '2031-07-05 10:00:00', '2031-07-05 15:00:00')");
            Execute("INSERT INTO 维修处理反馈表 (工单编号, 管段口径, 管材, 漏水部位, 漏水原因) VALUES ('VV-C1', 'DN100', N'PE', N'接口', N'老化')");
            try
            {
                // dateFrom and dateTo bound the month, and info is left open so the receiving
                // department can be appended.
                string query = "PipesOMSMonthStaticInfo?dateFrom=2031-07-01&dateTo=2031-07-31&info=";
                JObject month = JObject.Parse(Site.Get(Service + query + Q("VV维修队")));
                Assert.That((string)month["say"]["statusCode"], Is.EqualTo("0000"), month.ToString());
                // Single() also asserts that exactly one repair matches, since it throws on zero
                // or several rows.
                JToken repair = month["getMe"].Single();
                // The reason comes from the feedback row and reciveDept from the dispatch row, so
                // this proves the join through the case number.
                Assert.That((string)repair["reason"] + "|" + (string)repair["reciveDept"], Is.EqualTo("老化|VV维修队"), repair.ToString());
                Assert.That(JObject.Parse(Site.Get(Service + query + Q("VV无此队")))["getMe"], Is.Empty);
                // The export takes the same query under the Export-prefixed operation name and
                // answers with one file name.
                JObject export = JObject.Parse(Site.Get(Service + "Export" + query + Q("VV维修队")));
                Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
                Assert.That((string)export["getMe"].Single(), Does.Contain(".xls"));
            }
            finally
            {
                // Removes the workflow and the case rows, so another test reusing these ids starts
                // from scratch.
                Execute("DELETE FROM FLOWNODE WHERE 流程ID = 4401; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 4401; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'VV-C1'; DELETE FROM 工单流程状态表 WHERE 工单编号 = 'VV-C1'");
            }
        }

        /// <summary>A trace that runs past midnight is split at the day's change, and its network fixes become GPS ones.</summary>
        [Test]
        public void APatrolTraceOverTwoDaysIsSplitAtTheDaysChange()
        {
            // The job mends every trace since 2021 in the table: only this test's (another part's traces are kept in another form).
            Execute("DELETE FROM PATROLHISTORY");
            // Points in TRACESTR are separated by '|', and each holds time, x, y and a tag.
            // Patroller 4401 has a point just before midnight and one the next morning, both
            // tagged 65_BD-NET, while 4402 has a single GPS point.
            Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR, TRACEDISTANCE, ISOVER, ERRORTYPE) VALUES (4401, '2031-06-02 08:00:00', " +
                "'2031-06-01 23:59:00,100.12345,200.12345,65_BD-NET|2031-06-02 08:00:00,101.10,201.10,65_BD-NET', 0, 1, 0), " +
                "(4402, '2031-06-03 08:00:00', '2031-06-03 08:00:00,101.10,201.10,33_BD-GPS', 0, 1, 0)");
            // The job answers with an empty JSON string, so its work is checked only through the
            // rows it leaves behind.
            Assert.That(JToken.Parse(Site.Get(Service + "UpdatePatrolTime")).ToString(), Is.Empty);
            // After the split, the rows are told apart by PATROLTIME. The earlier row must start
            // with the pre-midnight point, its tag rewritten from 65_BD-NET to 33_BD-GPS.
            Assert.That(Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = 4401 AND PATROLTIME < '2031-06-02'"), Does.StartWith("2031-06-01 23:59:00,100.12345,200.12345,33_BD-GPS|"), "the first day's points in a trace of their own");
            Assert.That(Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = 4401 AND PATROLTIME >= '2031-06-02'"), Does.StartWith("2031-06-02 08:00:00,101.10,201.10,33_BD-GPS"));
            // If the split ran on every trace, 4402 would end up with more than one row.
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM PATROLHISTORY WHERE PATROLERID = 4402")), Is.EqualTo(1), "a one-day trace stays whole");
        }

        /// <summary>The SCADA procedure named is run for the station; one the SCADA database does not have is refused.</summary>
        [Test]
        public void TheNamedScadaProcedureRunsForTheStation()
        {
            // The procedure takes @stationID and writes it into this table, so the row read back
            // proves it was run with the station passed under that name.
            Execute("CREATE TABLE VV_传感器同步记录 (站点 varchar(50))");
            Execute("CREATE PROCEDURE VV_同步传感器 @stationID varchar(50) AS INSERT INTO VV_传感器同步记录 (站点) VALUES (@stationID)");
            JObject done = JObject.Parse(Site.Get(Service + "SyncFlowSensors?stationID=VVS1&procedureName=VV_同步传感器"));
            Assert.That((string)done["statusCode"], Is.EqualTo("0000"), done.ToString());
            Assert.That(Scalar("SELECT 站点 FROM VV_传感器同步记录"), Is.EqualTo("VVS1"));
            // A procedure name that does not exist must fail with -1001 instead of running
            // anything.
            Assert.That((string)JObject.Parse(Site.Get(Service + "SyncFlowSensors?stationID=VVS1&procedureName=VV_无此过程"))["statusCode"], Is.EqualTo("-1001"));
        }

        /// <summary>The case overview of a department: the cases at hand of the events whose 处理部门 holds it.</summary>
        [Test]
        public void TheCaseOverviewHoldsTheDepartmentsCases()
        {
            // Defines workflow 4403 with one activity 440301, named 维修 and of node type 1.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (4403, N'VV抢修流程', 1); INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号) VALUES (440301, 4403, 1, N'维修', 1, 1)");
            // The event main table is created with the columns the overview reads, because the
            // event configuration on the next line names it as the main table of VV抢修事件.
            Execute("CREATE TABLE VV_抢修事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), 上报人名称 nvarchar(50), " +
                "上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 处理部门 nvarchar(200))");
            // The event permission ',业务系统' has to contain the sysType sent in the query for the
            // event type to be offered.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (N'VV抢修事件', N'VV抢修', N'VV_抢修事件表', N'地址', N',业务系统', 1, 1)");
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'VV抢修事件', N'VV抢修流程'); INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'VV抢修流程', 'repair.html')");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'VV抢修流程', N'维修', N'处理')");
            // 处理部门 holds a comma-ended list, and the department filter must find VV维修队 inside it.
            Execute("INSERT INTO VV_抢修事件表 (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 是否删除, 处理部门) VALUES ('VV-RE1', N'VV抢修事件', N'处理中', N'VV路9号', N'VV甲', '2031-07-08', 0, N'VV维修队,')");
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('VV-RE1', 'VV-RC1', N'VV抢修事件', N'VV抢修流程', 0)");
            // With 现状标志 1 and 历史标志 0, this case step is the current one at activity 440301. That
            // activity is where ActiveName 维修 comes from.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) VALUES (4403001, 'VV-RC1', 4403, 440301, 1, '2031-07-08 10:00:00', 0, 1)");
            try
            {
                // Every filter the operation reads is sent, most of them empty, and department
                // comes last so each call only appends a name.
                string query = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&sysType=" + Q("业务系统") + "&eventType=" + Q("VV抢修事件") +
                    "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&department=";
                JObject box = JObject.Parse(Site.Get(Service + query + Q("VV维修队")));
                Assert.That(box["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["ActiveName"]), Is.EqualTo(new[] { "VV-RC1:维修" }), box.ToString());
                // A department missing from the event's 处理部门 list must get no cases.
                Assert.That(JObject.Parse(Site.Get(Service + query + Q("VV营业队")))["getMe"], Is.Empty);
            }
            finally
            {
                // Case rows go first, and the dynamic table is dropped only if present, so cleanup
                // still works when setup stopped partway.
                Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'VV-RC1'; DELETE FROM 工单流程状态表 WHERE 工单编号 = 'VV-RC1'; DROP TABLE IF EXISTS VV_抢修事件表");
                Execute("DELETE FROM FLOWNODE WHERE 流程ID = 4403; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 4403; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'VV抢修事件'");
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'VV抢修事件'; DELETE FROM 工单流程配置表 WHERE 流程名称 = N'VV抢修流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'VV抢修流程'");
            }
        }
    }
}
