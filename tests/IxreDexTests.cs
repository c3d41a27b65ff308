/*
 * Exercises the ixredex service over HTTP: JSON operations go through JsonService, and the tender
 * operations, which answer XML, go through Xml and Values on top of Site. One-time setup first
 * runs the teardown, so rows that a broken earlier run left behind cannot collide. It then puts in
 * two users, a department holding the applicant, and one rectification case with a deadline. The
 * teardown deletes by those ids and by the IX prefix that every test row carries. Tests share that
 * seed but read only IX rows, and the tender test removes its own rows in a finally block.
 */
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 076_CityServerIxreDex at rest/services/ixredex.svc: the labour's people (added once each, changed, listed and
    /// removed) and the applications to extend a hidden danger rectification case's deadline (one waiting at a time,
    /// listed for its undertakers), on people, cases and users the tests put in.
    /// </summary>
    [TestFixture]
    public class IxreDexTests
    {
        /// <summary>
        /// Service name, placed as rest/services/&lt;Svc&gt;.svc both by JsonService and by Xml
        /// below.
        /// </summary>
        const string Svc = "ixredex";
        /// <summary>
        /// Applicant and Dept hold the same number but key different tables, users and groups, so
        /// they never clash; the teardown removes the role row by the applicant's id, not by the
        /// department.
        /// </summary>
        const int Applicant = 7601, Undertaker = 7602, Dept = 7601;

        [OneTimeSetUp]
        public void Data()
        {
            // Teardown first, so a rerun after a crash starts without the rows it is about to
            // insert, and the lists checked later hold only this run's IX rows.
            Remove();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'IX申请人'), (@p1, N'IX承办人')", Applicant, Undertaker);
            // The applicant's membership in this department is what the extension list reports as
            // applyDept.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'IX安全科', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p1, @p0)", Dept, Applicant);
            // This deadline comes back as planTime in the extension test; the IX- number is what
            // the searches and the teardown's LIKE patterns rely on.
            WorkflowData.Execute("INSERT INTO 隐患整改工单表 (工单编号, 整改期限) VALUES ('IX-C1', '2031-10-01')");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1); DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p2", Applicant, Undertaker, Dept);
            // Every labour person the tests add gets an IX id, so the LIKE catches them all,
            // including one left by a failed delete.
            WorkflowData.Execute("DELETE FROM 隐患整改工单表 WHERE 工单编号 LIKE 'IX-%'; DELETE FROM 隐患整改延期申请表 WHERE 工单编号 LIKE 'IX-%'; DELETE FROM 劳务人员信息记录表 WHERE 用户ID LIKE 'IX%'");
        }

        /// <summary>
        /// Builds one person's JSON object by concatenation. Only id, name, mobile and image
        /// address vary; the other fields are fixed. The empty default image address is one the add
        /// accepts.
        /// </summary>
        static string Person(string id, string name, string mobile, string imgUrl = "")
        {
            return "{\"userId\":\"" + id + "\",\"name\":\"" + name + "\",\"sex\":\"男\",\"age\":35,\"IDCard\":\"320100199001011234\",\"address\":\"南京\",\"mobile\":\"" + mobile + "\",\"date\":\"2031-10-01\",\"imgUrl\":\"" + imgUrl + "\"}";
        }

        /// <summary>
        /// The whole list, not narrowed; callers filter on the IX prefix because other rows may
        /// share the table.
        /// </summary>
        static JToken People()
        {
            return JsonService.Get(Svc, "LaoWuOper/GetUserInfoList");
        }

        [Test]
        public void TheLabourIsAddedOnceChangedListedAndRemoved()
        {
            // One array holds two people, IX1 and one with an empty id. The batch answers 0000,
            // yet the list below holds only IX1, so a person without an id is left out rather than
            // failing the batch.
            Assert.That((string)JsonService.Post(Svc, "LaoWuOper/AddUserInfo", "[" + Person("IX1", "IX工人甲", "13900007601") + "," + Person("", "IX无编号", "") + "]")["statusCode"], Is.EqualTo("0000"));
            // A second add under the existing id, with another name and mobile. Its answer is not
            // checked; only the list is, which must still show the first entry's values.
            JsonService.Post(Svc, "LaoWuOper/AddUserInfo", "[" + Person("IX1", "IX重复", "13900000000") + "]");
            // Joining name, mobile and date lets one comparison prove that IX1 is stored once,
            // that its first values are kept, and that the id-less person has no row.
            Assert.That(People().Where(p => ((string)p["userId"]).StartsWith("IX")).Select(p => (string)p["name"] + ":" + (string)p["mobile"] + ":" + (string)p["date"]), Is.EqualTo(new[] { "IX工人甲:13900007601:2031-10-01" }), "once, and not without its number");

            // Edit finds the person by userId; only the mobile changes here, and the list must
            // then show the new number.
            Assert.That((string)JsonService.Post(Svc, "LaoWuOper/EditUserInfo", "[" + Person("IX1", "IX工人甲", "13900007699") + "]")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)People().Single(p => (string)p["userId"] == "IX1")["mobile"], Is.EqualTo("13900007699"));

            // The add refuses this image address; status and message are joined so that one
            // assertion checks both.
            JToken refused = JsonService.Post(Svc, "LaoWuOper/AddUserInfo", "[" + Person("IX2", "IX工人乙", "13900007602", "ftp://127.0.0.1/face.jpg") + "]");
            Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Is.EqualTo("1004错误：头像地址无效"));

            // Delete takes a JSON array of ids. Afterwards no IX person remains, which also shows
            // that the refused IX2 was never stored.
            Assert.That((string)JsonService.Post(Svc, "LaoWuOper/DelUserInfo", "[\"IX1\"]")["statusCode"], Is.EqualTo("0000"));
            Assert.That(People().Where(p => ((string)p["userId"]).StartsWith("IX")), Is.Empty);
        }

        [Test]
        public void AnApplicationToExtendADeadlineWaitsOneAtATime()
        {
            // Built once and sent twice. caseNo names the seeded case, underTakeId and applyId
            // name the two seeded users, and Q escapes the Chinese flow name and reason.
            string apply = "ApplyOverTime?caseNo=IX-C1&flowName=" + JsonService.Q("隐患整改流程") + "&underTakeId=" + Undertaker + "&applyId=" + Applicant + "&time=2031-10-15&reason=" + JsonService.Q("材料未到");
            JToken done = JsonService.Get(Svc, apply);
            Assert.That((string)done["say"]["statusCode"], Is.EqualTo("0000"), done.ToString());
            // Listed as the undertaker sees it, narrowed to waiting applications and, through
            // searchInfo, to the seeded case.
            JToken list = JsonService.Get(Svc, "GetApplyOverTimeInfo?userId=" + Undertaker + "&pageIndex=1&pageSize=10&timeFrom=&timeTo=&state=" + JsonService.Q("待审核") + "&searchInfo=IX-C1");
            // Single fails both when the application was not listed and when an earlier run left a
            // second one.
            JToken item = list["getMe"].Single();
            // planTime is parsed with the invariant culture and rewritten as a bare date, so the
            // check holds whatever time part comes with it. The expected string traces to the
            // applicant's name, the department, the case deadline, the day asked for and the
            // reason.
            Assert.That((string)item["applyMan"] + ":" + (string)item["applyDept"] + ":" + System.DateTime.Parse((string)item["planTime"], System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + ":" + (string)item["yqTime"] + ":" + (string)item["applyReason"],
                Is.EqualTo("IX申请人:IX安全科:2031-10-01:2031-10-15:材料未到"), list.ToString());

            // The same request, sent while the first application still waits, is refused with
            // 1000.
            JToken again = JsonService.Get(Svc, apply);
            Assert.That((string)again["say"]["statusCode"] + (string)again["say"]["errMsg"], Is.EqualTo("1000该工单已有正在处理的延期申请！"));
            // Asked as the applicant with no state filter, the list is empty: an application is
            // listed for the undertaker named in it.
            Assert.That(JsonService.Get(Svc, "GetApplyOverTimeInfo?userId=" + Applicant + "&pageIndex=1&pageSize=10&timeFrom=&timeTo=&state=&searchInfo=IX-C1")["getMe"], Is.Empty, "listed for its undertakers");
        }

        [Test]
        public void AnUnknownAccountOrAnOverviewOfNoEventTypeIsAnEmptyList()
        {
            // A ledger name the service does not know answers 4001 with an empty getMe rather than
            // an HTTP error.
            JToken account = JsonService.Get(Svc, "GetAccountPageList?dateFrom=&dateTo=&dateField=&pageSize=10&pageIndex=1&sortFields=&direction=&accountName=" + JsonService.Q("IX无此台账") + "&info=&sqlWhere=&userId=");
            Assert.That((string)account["say"]["statusCode"], Is.EqualTo("4001"), account.ToString());
            Assert.That(account["getMe"], Is.Empty);

            // An unknown event type in the case overview is not an error: it answers 0000 with no
            // rows.
            JToken overview = JsonService.Get(Svc, "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=&direction=&sysType=&eventType=" + JsonService.Q("IX无此事件") +
                "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=");
            Assert.That((string)overview["say"]["statusCode"], Is.EqualTo("0000"), overview.ToString());
            Assert.That(overview["getMe"], Is.Empty);
        }

        /// <summary>
        /// Sends one operation of the service and parses the XML answer; POST gets an empty body
        /// and GET none. A status other than 200 fails the test with the body as the message, and
        /// the response is disposed once read.
        /// </summary>
        static XElement Xml(string method, string operation)
        {
            using (var response = Site.Send(method, "/rest/services/" + Svc + ".svc/" + operation, method == "POST" ? "" : null))
            {
                string text = Site.Read(response);
                Assert.That((int)response.StatusCode, Is.EqualTo(200), text);
                return XElement.Parse(text);
            }
        }

        /// <summary>
        /// Every descendant at any depth whose local name matches, in document order, so elements
        /// in a namespace are found without naming it.
        /// </summary>
        static string[] Values(XElement answer, string name)
        {
            return answer.Descendants().Where(d => d.Name.LocalName == name).Select(d => d.Value).ToArray();
        }

        /// <summary>A tender's bidders chosen from the gas units, listed, and taken off; a field's values.</summary>
        [Test]
        public void ATendersBiddersAreChosenListedAndTakenOff()
        {
            // Both gas units start with IX, which the comInfo filter below matches, so the
            // choosing list holds exactly these two.
            WorkflowData.Execute("INSERT INTO 招投标燃气表 (单位, 负责人, 电话) VALUES (N'IX燃气一公司', N'IX甲', '1301'), (N'IX燃气二公司', N'IX乙', '1302')");
            WorkflowData.Execute("INSERT INTO 招标台账表 (项目编号) VALUES ('IX-ZB1')");
            // The tender's ID is read back by its number; MAX keeps the result to a single value.
            string tender = WorkflowData.Scalar("SELECT MAX(ID) FROM 招标台账表 WHERE 项目编号 = 'IX-ZB1'").ToString();
            try
            {
                // Kept as a string because it is asked again after a unit is chosen.
                string choose = "GetBidCompanys?id=" + tender + "&type=" + JsonService.Q("燃气") + "&comInfo=" + JsonService.Q("IX") + "&pageSize=10&pageIndex=1";
                XElement units = Xml("GET", choose);
                Assert.That(Values(units, "单位"), Is.EqualTo(new[] { "IX燃气一公司", "IX燃气二公司" }), units.ToString());
                // nodeID of the first unit in document order, which the assertion above fixed as
                // the first company.
                string first = Values(units, "nodeID")[0];
                Assert.That(Values(Xml("POST", "SaveBidderInfo?tzID=" + tender + "&type=" + JsonService.Q("燃气") + "&IDs=" + first), "statusCode").Single(), Is.EqualTo("0000"));
                XElement bidders = Xml("GET", "GetBidCompany?id=" + tender + "&type=" + JsonService.Q("燃气"));
                Assert.That(Values(bidders, "单位").Single() + "|" + Values(bidders, "负责人").Single(), Is.EqualTo("IX燃气一公司|IX甲"));
                Assert.That(WorkflowData.Scalar("SELECT 项目编号 FROM 招投标单位表 WHERE 台账ID = @p0", tender), Is.EqualTo("IX-ZB1"));
                Assert.That(Values(Xml("GET", choose), "单位"), Is.EqualTo(new[] { "IX燃气二公司" }), "a bidder is no more to choose");
                Assert.That(Values(Xml("GET", "GetBidCompany?id=" + tender + "&type=" + JsonService.Q("无此")), "statusCode").Single(), Is.EqualTo("1001"));

                // Deletion uses the bidder row's nodeID from GetBidCompany, not the unit's id from
                // the choosing list.
                Assert.That(Values(Xml("POST", "DelBidderInfo?IDs=" + Values(bidders, "nodeID").Single()), "statusCode").Single(), Is.EqualTo("0000"));
                Assert.That(Values(Xml("GET", "GetBidCompany?id=" + tender + "&type=" + JsonService.Q("燃气")), "单位"), Is.Empty);
                // An id that is not a number answers 1001.
                Assert.That(Values(Xml("POST", "DelBidderInfo?IDs=x"), "statusCode").Single(), Is.EqualTo("1001"));

                // Gives the values of one column of a named table. The check is a superset because
                // other rows of that table may be there too.
                Assert.That(JsonService.Get(Svc, "GetTableFieldData?table=" + JsonService.Q("招投标燃气表") + "&field=" + JsonService.Q("负责人"))["getMe"].Select(v => (string)v), Is.SupersetOf(new[] { "IX甲", "IX乙" }));
                Assert.That((string)JsonService.Get(Svc, "GetTableFieldData?table=" + JsonService.Q("招投标燃气表") + "&field=" + JsonService.Q("无此字段"))["say"]["statusCode"], Is.EqualTo("1001"));
            }
            finally
            {
                // Runs even when an assertion fails, so this tender's bidder rows go along with
                // the two units.
                WorkflowData.Execute("DELETE FROM 招投标燃气表 WHERE 单位 LIKE N'IX%'; DELETE FROM 招标台账表 WHERE 项目编号 = 'IX-ZB1'; DELETE FROM 招投标单位表 WHERE 台账ID = @p0", tender);
            }
        }
    }
}
