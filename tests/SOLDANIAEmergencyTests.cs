/*
 * Calls the emergency and business service over HTTP, sets up its tables through WorkflowData and
 * checks the XML or JSON it answers. Result and Int read both reply shapes, so the assertions
 * compare plain strings such as true|通知成功 whatever the format. Tests that send messages open an
 * SmsGateway listener first, because the notes it records are what gets checked. Each test uses
 * its own ids or guid-based names and deletes them before or after, so runs do not see each
 * other's rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using CityInterface.Stubs;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 306's gas emergency and business service (Services/Peldavia_MapGISCitySvr_SOLDANIAEmergency/REST/SOLDANIAEmergencyREST.svc):
    /// the SMS address book (BRARILIN_分组表, 人员表, 关联表), the gas cut-off SMS templates (停气短信模板) and the messages sent
    /// through the SOLDANIA mail service (the HTTP stand-in's /SOLDANIA/MailService.asmx), the users picked by their address
    /// (WATERUSERINFO), a department's saved patrol month report (CIV_REPORT_PATROLSTATISTICS), the map files' times
    /// (ConfCenter/CityInterface/Conf/BelteRen/MapUpdate.xml) and an operation no file holds.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class SOLDANIAEmergencyTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_SOLDANIAEmergency/REST/SOLDANIAEmergencyREST.svc/";
        /// <summary>
        /// Two levels above the test output folder; the map folder for the file-time test is
        /// created under it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Value(XElement e, string name)
        {
            // Matches on local name anywhere below e and gives null when the element is absent.
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        /// <summary>IsSuccess|Msg of an answer (XML or JSON).</summary>
        private static string Result(string answer)
        {
            // A JSON reply is read by its keys, and the bool is lowered to true or false so it
            // compares like the XML element text.
            if (answer.StartsWith("{"))
            {
                var json = Newtonsoft.Json.Linq.JObject.Parse(answer);
                return ((bool)json["IsSuccess"]).ToString().ToLower() + "|" + (string)json["Msg"];
            }
            XElement root = XElement.Parse(answer);
            return Value(root, "IsSuccess") + "|" + Value(root, "Msg");
        }

        private static int Int(string answer)
        {
            // An integer may come wrapped in one XML element or as bare text; int.Parse throws on
            // anything else, which fails the test.
            return int.Parse(answer.StartsWith("<") ? XElement.Parse(answer).Value : answer);
        }

        private static string Form(string op, string body)
        {
            // The body is sent as text/plain with key=value pairs joined by '&'; the caller
            // escapes values with Q where needed.
            return Site.Post(Svc + op, body, "text/plain");
        }

        [Test]
        public void TheAddressBookKeepsGroupsAndTheirPeople()
        {
            // Six hex characters of a guid keep the name unique on each run, so the duplicate
            // check below is the only clash.
            string name = "抢修组" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int group = Int(Site.Get(Svc + "addMailGroup?groupName=" + Q(name)));
            Assert.That(group, Is.GreaterThan(0));
            // Adding the same name again is refused with -1 instead of a new id.
            Assert.That(Int(Site.Get(Svc + "addMailGroup?groupName=" + Q(name))), Is.EqualTo(-1));
            int person = Int(Form("addMailUser", "GroupID=" + group + "&Name=" + Q("张工") + "&Phone=13900000306&Sex=" + Q("男") + "&Unit=" + Q("一所") + "&Email=&Address="));
            Assert.That(person, Is.GreaterThan(0));

            XElement book = XElement.Parse(Site.Get(Svc + "GetMailGroupData"));
            // The group is found by its name; Value then takes its first Name and Phone, which
            // belong to the one person added.
            XElement mine = book.Descendants().Single(e => e.Name.LocalName == "MailGroup" && Value(e, "GroupName") == name);
            Assert.That(Value(mine, "Name") + "|" + Value(mine, "Phone"), Is.EqualTo("张工|13900000306"));

            // An edit with an empty phone is refused.
            Assert.That(Result(Form("editMailUser", "ID=" + person + "&Name=" + Q("张工") + "&Phone=")), Is.EqualTo("false|手机号不能为空"));
            // Order matters: a group is refused while it still holds people, so clearGroupUser
            // must run before deleteGroup.
            Assert.That(Result(Site.Get(Svc + "deleteGroup?groupID=" + group)), Is.EqualTo("false|该分组下还有存在联系人"));
            Assert.That(Result(Site.Get(Svc + "clearGroupUser?groupID=" + group)), Is.EqualTo("true|"));
            Assert.That(Result(Site.Get(Svc + "deleteGroup?groupID=" + group)), Is.EqualTo("true|"));
            // After the delete, the name no longer appears anywhere in the book.
            Assert.That(XElement.Parse(Site.Get(Svc + "GetMailGroupData")).Descendants().Any(e => e.Name.LocalName == "GroupName" && e.Value == name), Is.False);
        }

        [Test]
        public void GasTemplatesAreKeptAndCutOffMessagesSentToTheUsersOfAnEstate()
        {
            // The estate name is unique on each run, and the template is named after it so that
            // cleanup can find both.
            string estate = "小区" + Guid.NewGuid().ToString("N").Substring(0, 6), template = "停气" + estate;
            // Two users of the estate live in buildings 1幢 and 2幢, and only the first falls in the
            // range sent below. Their 地址 is what fills the <$#客户地址$> placeholder.
            WorkflowData.Execute("INSERT INTO WATERUSERINFO (用户号, 用户编号, 小区, 楼栋, 单元, 室号, 电话, 地址) VALUES (@p0, @p0, @p1, '1幢', '2单元', '301', '13900000307', @p2)", estate + "a", estate, estate + "1幢301");
            WorkflowData.Execute("INSERT INTO WATERUSERINFO (用户号, 用户编号, 小区, 楼栋, 单元, 室号, 电话, 地址) VALUES (@p0, @p0, @p1, '2幢', '1单元', '102', '13900000308', @p2)", estate + "b", estate, estate + "2幢102");
            int id = Int(Form("addGasMailTemplate", "Name=" + Q(template) + "&Content=" + Q("<$#客户地址$>明日停气") + "&Level=1&IsEnable=1"));
            try
            {
                Assert.That(id, Is.GreaterThan(0));
                // A second template with the same name gives -1.
                Assert.That(Int(Form("addGasMailTemplate", "Name=" + Q(template) + "&Content=x&Level=1&IsEnable=1")), Is.EqualTo(-1));
                Assert.That(Result(Form("editGasMailTemplate", "ID=" + id + "&Name=&Content=x&Level=1&IsEnable=1")), Is.EqualTo("false|模板名称不能为空"));
                // An enabled template appears exactly once among the templates in use.
                Assert.That(XElement.Parse(Site.Get(Svc + "GetUsingGasTemplate")).Descendants().Count(e => e.Name.LocalName == "Name" && e.Value == template), Is.EqualTo(1));

                Assert.That(XElement.Parse(Site.Get(Svc + "GetUserXqList")).Descendants().Count(e => e.Name.LocalName == "Xq" && e.Value == estate), Is.EqualTo(1));
                // Each building is labelled with the estate name in front of it.
                Assert.That(XElement.Parse(Site.Get(Svc + "GetUserChListByXq?xq=" + Q(estate))).Descendants().Where(e => e.Name.LocalName == "DisLbl").Select(e => e.Value),
                    Is.EquivalentTo(new[] { estate + "1幢", estate + "2幢" }));
                Assert.That(Result(Site.Get(Svc + "GetUserChListByXq?xq=")), Is.EqualTo("false|传递小区名称为空"));

                // The listener records each note it receives as a phone and its text, and the
                // assertions below come from it, so it must be open before any send.
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/").SendNote("/SOLDANIA/MailService.asmx"))
                {
                    // Estate and building pick the users. Only 1幢301 matches, so one message goes
                    // out with the placeholder replaced by that user's 地址.
                    string range = "[{\"Xq\":\"" + estate + "\",\"Ch\":\"1幢\"}]";
                    string tpl = "{\"Content\":\"<$#客户地址$>明日停气\"}";
                    Assert.That(Result(Form("SendGasMailByTemplate", "template=" + Q(tpl) + "&userRange=" + Q(range))), Is.EqualTo("true|提交成功：1条，失败：0条"));
                    // 12345 is counted as a failure and never reaches the gateway, as the recorded
                    // notes show, while 13900000309 gets the plain text.
                    Assert.That(Result(Site.Get(Svc + "SendMail?content=" + Q("抢修通知") + "&phones=13900000309,12345&type=")), Is.EqualTo("true|提交成功：1条，失败：1条"));
                    Assert.That(gateway.SendNotes.Select(m => m.Key + ":" + m.Value),
                        Is.EqualTo(new[] { "13900000307:" + estate + "1幢301明日停气", "13900000309:抢修通知" }));
                }
                // Deleting by id succeeds; finally still removes the template by name in case an
                // assertion stopped the test first.
                Assert.That(Result(Site.Get(Svc + "DeleteGasTemplate?templateID=" + id)), Is.EqualTo("true|"));
            }
            finally
            {
                // Users are removed by estate, which covers both rows added.
                WorkflowData.Execute("DELETE FROM WATERUSERINFO WHERE 小区 = @p0", estate);
                WorkflowData.Execute("DELETE FROM 停气短信模板 WHERE 模板名称 = @p0", template);
            }
        }

        [Test]
        public void ADepartmentsSavedMonthReportIsReadAndAMonthWithoutOneGivesOnlyItsTeam()
        {
            // Old rows of department 30601 are deleted first, so the test starts from the same
            // state on every run.
            WorkflowData.Execute("DELETE FROM CIV_REPORT_PATROLSTATISTICS WHERE DEPARTID = 30601");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 30601");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (30601, N'巡检一队', 1, '1-30601', 1, 1, 0)");
            // The saved figures sit in columns with the XX_ prefix, and the reply names them GG_Gy
            // and PE_Dy.
            WorkflowData.Execute("INSERT INTO CIV_REPORT_PATROLSTATISTICS (DEPARTID, DEPARTNAME, YEAR, MONTH, ISEDIT, XX_GG_GY, XX_PE_DY) VALUES (30601, N'巡检一队', 2024, 3, 1, 12.5, 4)");

            // The month is given as 2024-03 here and as 2024/04 below. Both separators are
            // accepted, and the month comes back written as 2024年3月.
            XElement saved = XElement.Parse(Site.Get(Svc + "GetDepartMonthStatisticsData?departID=30601&reportMonth=2024-03"));
            Assert.That(Value(saved, "team") + "|" + Value(saved, "reportMonth"), Is.EqualTo("巡检一队|2024年3月"));
            XElement general = saved.Elements().Single(e => e.Name.LocalName == "patrolGeneralData");
            Assert.That(Value(general, "GG_Gy") + "|" + Value(general, "PE_Dy"), Is.EqualTo("12.5|4"));

            // There is no saved row for April, so the team name still comes from FLOW_GROUPS but
            // the figures are empty.
            XElement empty = XElement.Parse(Site.Get(Svc + "GetDepartMonthStatisticsData?departID=30601&reportMonth=2024/04"));
            Assert.That(Value(empty, "team") + "|" + Value(empty, "reportMonth"), Is.EqualTo("巡检一队|2024年4月"));
            Assert.That(Value(empty.Elements().Single(e => e.Name.LocalName == "patrolGeneralData"), "GG_Gy"), Is.Empty);
            // A department id that is not a number gives an empty team.
            Assert.That(Value(XElement.Parse(Site.Get(Svc + "GetDepartMonthStatisticsData?departID=x&reportMonth=2024-03")), "team"), Is.Empty);
        }

        [Test]
        public void TheMapFilesGiveTheirLastChange()
        {
            string folder = Path.Combine(Root, "web", "Services", "BelteRen", "Maps"), file = Path.Combine(folder, "BelteRen.zip");
            Directory.CreateDirectory(folder);
            // The content does not matter; only the file name and its last write time are read
            // back.
            File.WriteAllText(file, "map");
            // A fixed time makes the expected text exact, since it comes back as yyyy-MM-dd
            // HH:mm:ss.
            File.SetLastWriteTime(file, new DateTime(2024, 5, 6, 7, 8, 9));
            try
            {
                // Each element is a Key/Value pair: DownLoadUrl holds the folder's path, and every
                // other key is a file name.
                var times = XElement.Parse(Site.Get(Svc + "GetMapFileModifyTime")).Elements()
                    .ToDictionary(e => Value(e, "Key"), e => Value(e, "Value"));
                Assert.That(times["DownLoadUrl"], Is.EqualTo("Services/BelteRen/Maps/"));
                Assert.That(times["BelteRen.zip"], Is.EqualTo("2024-05-06 07:08:09"));
            }
            finally
            {
                // The whole folder two levels up is removed, since the test created it.
                Directory.Delete(Path.Combine(Root, "web", "Services", "BelteRen"), true);
            }
        }

        [Test]
        public void AnOperationThatNoFileHoldsAnswersNotImplemented()
        {
            // An operation with no implementation answers 501 NotImplemented.
            using (var response = Site.Send("GET", Svc + "GetConfigDepartUsers"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
        }

        [Test]
        public void TheSentMessagesAreListedByTheMailServiceAndExportedAndAnUnknownNumberHasNone()
        {
            using (new SmsGateway("http://127.0.0.1:8120/").SendNote("/SOLDANIA/MailService.asmx"))
            {
                // The second number is not all digits and is counted as failed.
                Assert.That(Result(Site.Get(Svc + "SendMail?content=" + Q("抢修通知306") + "&phones=13900306001,1390030600x&type=")), Is.EqualTo("true|提交成功：1条，失败：1条"));
                // Mobile=1390030600 matches both numbers sent, and Status=-1 takes every status,
                // so Total is 2.
                XElement sent = XElement.Parse(Site.Get(Svc + "GetSendMailDetailResult?PageSize=10&PageIndex=1&Mobile=1390030600&BDate=&EDate=&Status=-1&type="));
                Assert.That(Value(sent, "IsSuccess") + "|" + Value(sent, "Total"), Is.EqualTo("true|2"), sent.ToString());
                Assert.That(sent.Descendants().Where(e => e.Name.LocalName == "SendMailNote").Select(e => Value(e, "Mobile") + ":" + Value(e, "Message") + ":" + Value(e, "Status")),
                    Is.EqualTo(new[] { "13900306001:抢修通知306:成功", "1390030600x:抢修通知306:失败" }));
                // Status 0 keeps only one of the two messages.
                XElement taken = XElement.Parse(Site.Get(Svc + "GetSendMailDetailResult?PageSize=10&PageIndex=1&Mobile=1390030600&BDate=&EDate=&Status=0&type="));
                Assert.That(Value(taken, "Total"), Is.EqualTo("1"));

                XElement export = XElement.Parse(Site.Get(Svc + "ExportMailDetail?Mobile=1390030600&BDate=&EDate=&Status=-1&type=in"));
                Assert.That(Value(export, "IsSuccess"), Is.EqualTo("true"), export.ToString());
                // The export path is read from either reply shape and must name an .xlsx file.
                Assert.That(Value(export, "string") ?? Value(export, "DataList"), Does.EndWith(".xlsx"));
                // A number with no messages answers IsSuccess false with a message rather than an
                // empty list.
                Assert.That(Result(Site.Get(Svc + "GetSendMailDetailResult?PageSize=10&PageIndex=1&Mobile=13900306999&BDate=&EDate=&Status=-1&type=")), Is.EqualTo("false|查询发送短信详情为空"));
            }
        }

        [Test]
        public void ADepartmentsPatrolOverAPeriodIsWeightedByItsArrivalsOnItsAreasPipesAndAnEmptyPeriodHasNone()
        {
            // The department, the user and the user's role all use 30602, so every row this test
            // adds can be found and removed by that value.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 30602");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 30602");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (30602, N'巡检二队', 1, '1-30602', 1, 1, 0)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (30602, 30602)");
            WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTRUCTION WHERE 上报人ID = '30602'");
            // The reports of 2024-05-10 (已完工) and 2024-06-10 (施工中) fall in May-June and the one of
            // 2024-08-10 does not. That gives 2 in all, 1 finished and 1 not.
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTRUCTION (工程状态, 上报人ID, 上报时间, 是否存在) VALUES (N'已完工', '30602', '2024-05-10', 1), (N'施工中', '30602', '2024-06-10', 1), (N'施工中', '30602', '2024-08-10', 1)");
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE USERID = 30602");
            WorkflowData.Execute("INSERT INTO PATROL_PLANAREA (AREANAME) VALUES (N'统计区306')");
            // The area just inserted has the largest id; the plan, its flow and the task unit are
            // chained to it the same way, through MAX(ID).
            object area = WorkflowData.Scalar("SELECT MAX(ID) FROM PATROL_PLANAREA");
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, AREAID) VALUES (N'统计计划306', @p0)", area);
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, USERID) VALUES ((SELECT MAX(ID) FROM PATROL_PLANTBL), 30602)");
            // One task in May with 9 of 10 arrivals gives a 90% rate, which weighs the area's
            // pipes.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, PLANLB, ARRIVE, ARRIVESUM) VALUES ((SELECT MAX(ID) FROM PATROL_PLANFLOW), 30602, '2024-05-02', '2024-05-03', 0, 9, 10)");
            // The area's pipes are 2500 of steel at 高压A and 1000 of PE at 低压, which feed the GG_Gy
            // and PE_Dy figures.
            WorkflowData.Execute("INSERT INTO 巡检区域管线表 (区域ID, 应巡管长, 材质, 压力级别) VALUES (@p0, 2500, N'钢管', N'高压A'), (@p0, 1000, 'PE', N'低压')", area);

            XElement period = XElement.Parse(Site.Get(Svc + "GetPatrolStatisData?departID=30602&reportStartMonth=2024-05&reportEndMonth=2024-06"));
            // A span of two months is written as 2024年5-6月.
            Assert.That(Value(period, "team") + "|" + Value(period, "reportMonth"), Is.EqualTo("巡检二队|2024年5-6月"), period.ToString());
            XElement construction = period.Elements().Single(e => e.Name.LocalName == "constructConData");
            Assert.That(Value(construction, "Kgzs") + "|" + Value(construction, "Ywg") + "|" + Value(construction, "Wwg"), Is.EqualTo("2|1|1"));
            XElement general = period.Elements().Single(e => e.Name.LocalName == "patrolGeneralData");
            // 2.5 km of high pressure steel at 90% arrivals, 30 times; 1 km of low pressure PE, 4 times.
            Assert.That(Value(general, "GG_Gy") + "|" + Value(general, "PE_Dy"), Is.EqualTo("67.5|3.6"));

            // 2023 holds none of the rows, so both the construction count and the weighted length
            // come back empty.
            XElement empty = XElement.Parse(Site.Get(Svc + "GetPatrolStatisData?departID=30602&reportStartMonth=2023-01&reportEndMonth=2023-02"));
            Assert.That(Value(empty.Elements().Single(e => e.Name.LocalName == "constructConData"), "Kgzs") + Value(empty.Elements().Single(e => e.Name.LocalName == "patrolGeneralData"), "GG_Gy"), Is.Empty);
        }

        [Test]
        public void APeriodWhoseTasksRequireNoArrivalsWeighsNoPipes()
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 30603");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 30603");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (30603, N'巡检三队', 1, '1-30603', 1, 1, 0)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (30603, 30603)");
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE USERID = 30603");
            WorkflowData.Execute("INSERT INTO PATROL_PLANAREA (AREANAME) VALUES (N'统计区30603')");
            object area = WorkflowData.Scalar("SELECT MAX(ID) FROM PATROL_PLANAREA");
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, AREAID) VALUES (N'统计计划30603', @p0)", area);
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, USERID) VALUES ((SELECT MAX(ID) FROM PATROL_PLANTBL), 30603)");
            // With ARRIVE and ARRIVESUM both 0, the task requires no arrivals, so no length is
            // weighed.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, PLANLB, ARRIVE, ARRIVESUM) VALUES ((SELECT MAX(ID) FROM PATROL_PLANFLOW), 30603, '2024-05-02', '2024-05-03', 0, 0, 0)");
            WorkflowData.Execute("INSERT INTO 巡检区域管线表 (区域ID, 应巡管长, 材质, 压力级别) VALUES (@p0, 2500, N'钢管', N'高压A')", area);

            XElement period = XElement.Parse(Site.Get(Svc + "GetPatrolStatisData?departID=30603&reportStartMonth=2024-05&reportEndMonth=2024-05"));
            Assert.That(Value(period, "team"), Is.EqualTo("巡检三队"), period.ToString());
            // The team is still named, but GG_Gy stays empty rather than 0.
            Assert.That(Value(period.Elements().Single(e => e.Name.LocalName == "patrolGeneralData"), "GG_Gy"), Is.Empty);
        }
            /// <summary>The check points (AppendCheckPoint, EditCheckPoint, through the plug-in onto the GIS server stand-in's map): a valve's
        /// point added with its number and moved by it; one of a layer the map lacks fails.</summary>
        [Test]
        public void ACheckPointIsAddedAndMovedOnTheMapAndOneOfAnUnknownLayerFails()
        {
            using (var map = new OldMapService())
            {
                // {0} is the operation, {1} the layer and {2} the x. The point is keyed by its 编号,
                // JC306, and y stays at 30.
                string point = Svc + "{0}?mapServerName=" + map.Name + "&layerName={1}&fieldName=" + Q("编号") + "&fieldValue=JC306&dx={2}&dy=30&nOID=0";
                XElement added = XElement.Parse(Site.Get(string.Format(point, "AppendCheckPoint", Q("阀门"), "12.5")));
                Assert.That(Value(added, "isSuccess") + "|" + Value(added, "strRtn"), Is.EqualTo("true|JC306"), added.ToString());
                // The edit finds the point by the same number and moves its x from 12.5 to 40.
                XElement moved = XElement.Parse(Site.Get(string.Format(point, "EditCheckPoint", Q("阀门"), "40")));
                Assert.That(Value(moved, "isSuccess") + "|" + Value(moved, "strRtn"), Is.EqualTo("true|JC306"), moved.ToString());
                // The saved map is read back to confirm that the move reached it, not just the
                // reply.
                var valve = Newtonsoft.Json.Linq.JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"].Single(f => (string)f["attributes"]["编号"] == "JC306");
                Assert.That((double)valve["geometry"]["x"] + "," + (double)valve["geometry"]["y"], Is.EqualTo("40,30"));

                // A layer name the map lacks gives isSuccess false.
                Assert.That(Value(XElement.Parse(Site.Get(string.Format(point, "AppendCheckPoint", Q("无此图层"), "1"))), "isSuccess"), Is.EqualTo("false"));
            }
        }
            /// <summary>The event notices (CreateNoticeCase, GetNoticeUserList, NoticeCase on the workflow's flow 调度通知 of this test): a notice
        /// case opened by its first step's user, its next step's people listed, handed to one of them and kept with the gas case; a
        /// user who no longer holds the notice is refused.</summary>
        [Test]
        public void ANoticeCaseIsOpenedHandedToTheNextStepsPersonAndKeptWithItsCaseAndAUserWithoutItIsRefused()
        {
            // Ids of the test flow and its two activities; finally removes every row keyed by
            // them.
            const int flow = 30601, start = 3060101, next = 3060102;
            int a = WorkflowData.UserA, b = WorkflowData.UserB;
            WorkflowData.EnsureFlow();  // its users, and the working hours the engine reads
            // 编号前缀 TZ is the prefix that new case numbers carry, and NEXTCASENO starts the
            // numbering at 1.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'调度通知', @p0, 5, 1, 'TZ', N'测试', 0, 1, @p1)", flow, DateTime.Now.Year);
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // Node 1, 派发, is the starting node and node 2, 接收, the next one; the FLOWTEMPRLA row
            // links 1 to 2.
            WorkflowData.Execute(node, start, flow, 1, "派发", 1);
            WorkflowData.Execute(node, next, flow, 2, "接收", 0);
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // User a holds the start activity and user b the next, so a opens the case and b is
            // offered to receive it.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", start, a, next, b);
            // The gas case that the notice is attached to.
            WorkflowData.Execute("INSERT INTO CIV_GD_CASELIST (CASENO) VALUES ('GD306-1')");
            try
            {
                // The reply's only text is the new case number.
                string notice = XElement.Parse(Site.Get(Svc + "CreateNoticeCase?userID=" + a)).Value;
                Assert.That(notice, Does.StartWith("TZ"));
                Assert.That(Site.Get(Svc + "GetNoticeUserList?userID=" + a + "&caseNo=" + notice), Does.Contain("测试乙"));
                // Hands the notice from a to b at the next activity and links it to GD306-1.
                string hand = Svc + "NoticeCase?userID=" + a + "&userTrueName=" + Q("测试甲") + "&caseNo=GD306-1&caseNo2=" + notice + "&nextActiveID=" + next + "&undertakeman=" + b;
                Assert.That(Result(Site.Get(hand)), Is.EqualTo("true|通知成功"));
                // The case list row now points at the notice number through CASENO2.
                Assert.That(WorkflowData.Scalar("SELECT CASENO2 FROM CIV_GD_CASELIST WHERE CASENO = 'GD306-1'"), Is.EqualTo(notice));
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", notice), Is.EqualTo(b));

                // Repeating the same hand-off is refused, because a no longer holds the notice.
                Assert.That(Result(Site.Get(hand)), Does.StartWith("false|"));
            }
            finally
            {
                // Cleanup runs from the doing cases outward to the flow itself.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0", flow);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p1, @p2); DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow, start, next);
                WorkflowData.Execute("DELETE FROM CIV_GD_CASELIST WHERE CASENO = 'GD306-1'");
            }
        }
    }
}
