/*
 * Tests the gas-management endpoints of the same service through Call, which sends a GET when no
 * JSON is given and a POST with the JSON body otherwise. Every test makes its own keys, such as
 * random far-ahead days, random bill ids and unique titles or company names from
 * ProjectFlowData.Unique, so repeated runs do not meet rows left by earlier ones. Answers carry
 * statusCode "0000" on success and other codes on refusal, which the tests compare. The last test
 * writes sensor rows straight into the tables and reads the derived daily volume back with
 * WorkflowData.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 162's gas management (EvleVel/GasManageREST.svc): a company's daily gas volume reported and changed, the day's
    /// list of the six companies; a company's weekly settlement bill made, read, changed, approved and deleted; the
    /// public messages.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class EvleVelTests
    {
        private const string Svc = "/EvleVel/GasManageREST.svc/";
        /// <summary>
        /// One shared Random. Days are drawn from 3000 days after a far-ahead base, which makes two
        /// runs unlikely, though not certain, to share a day.
        /// </summary>
        private static readonly Random Random = new Random();

        private static XElement Call(string query, string json = null)
        {
            return XElement.Parse(json == null ? Site.Get(Svc + query) : Site.Post(Svc + query, json));
        }

        [Test]
        public void ACompanysDailyVolumeIsReportedAndChangedAndTheDayListsEveryCompany()
        {
            // The list below is filtered to this one day. It is expected to name all six companies
            // even though only one has reported, so it lists companies without a report as well.
            string day = new DateTime(2040, 1, 1).AddDays(Random.Next(0, 3000)).ToString("yyyy-MM-dd");
            XElement reported = Call("GasManage/ReportGasInfo", "{\"SetTime\":\"" + day + "\",\"ReportDeparment\":\"柯桥公司\",\"ReportMan\":\"甲\",\"ReportVerifyState\":\"未审批\",\"ReportGas\":123.5,\"ReportRemark\":\"r\"}");
            Assert.That(V(reported, "statusCode"), Is.EqualTo("0000"));
            string list = "GasManage/GetGasReportListWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userName=&userId=&department=&dateFrom=" + day + "&dateTo=" + day;
            XElement[] companies = All(Call(list), "GasInfoModel");
            Assert.That(companies.Select(c => V(c, "ReportDeparment")), Is.EquivalentTo(new[] { "燃气公司", "柯桥公司", "昆仑公司", "永盛公司", "鸿大公司", "旗滨公司" }));
            XElement mine = companies.Single(c => V(c, "ReportDeparment") == "柯桥公司");
            // SetStartTime comes back as the day at 8 o'clock, with no leading zero on the hour.
            Assert.That(V(mine, "ReportGas") + "|" + V(mine, "SetStartTime"), Is.EqualTo("123.5|" + day + " 8:00:00"));
            Assert.That(All(Call("GasManage/GetPredictGasInfoByDateSpan?department=" + Q("柯桥公司") + "&dateFrom=" + day + "&dateTo=" + day), "GasInfoModel").Select(c => V(c, "ReportDeparment")), Is.EqualTo(new[] { "柯桥公司" }));
            // The report is changed through the ID read from the day's list, and the new volume
            // then shows in ReportChangeGas.
            Assert.That(V(Call("GasManage/ReportChangeGasInfo?id=" + V(mine, "ID") + "&changeGas=100&Remark=" + Q("改")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(V(All(Call(list), "GasInfoModel").Single(c => V(c, "ReportDeparment") == "柯桥公司"), "ReportChangeGas"), Is.EqualTo("100"));
            // ID 0 matches no report and is answered with 1001.
            Assert.That(V(Call("GasManage/ReportChangeGasInfo?id=0&changeGas=1&Remark="), "statusCode"), Is.EqualTo("1001"));
        }

        [Test]
        public void AWeeklyBillIsMadeReadChangedApprovedAndDeleted()
        {
            string id = "JS" + Random.Next(100000, 999999);
            // The same JSON serves both the add and the update calls. Its quoted values "3.5" and
            // "周" are unique in the text, so the Replace calls at 240 change only those two
            // fields.
            string bill = "{\"qsrq\":\"2031-01-01\",\"zzrq\":\"2031-01-07\",\"yfkze\":\"500\",\"mark\":\"周\",\"bzrq\":\"2031-01-08\",\"bzql_hgql\":\"10\",\"qj_hgql\":\"3.5\",\"sqyf_hgql\":\"9\"}";
            Assert.That(V(Call("GasManage/AddCheckBill?id=" + id + "&depart=" + Q("昆仑公司"), bill), "statusCode"), Is.EqualTo("0000"));
            XElement read = Call("GasManage/GetCheckBill?id=" + id + "&depart=" + Q("昆仑公司"));
            // A new bill carries the company name as gsmc and starts as 未审核.
            Assert.That(V(read, "gsmc") + "|" + V(read, "bzql_hgql") + "|" + V(read, "qj_hgql") + "|" + V(read, "sqyf_hgql") + "|" + V(read, "status"), Is.EqualTo("昆仑公司|10|3.5|9|未审核"));
            XElement changed = Call("GasManage/UpdateCheckBill?id=" + id + "&depart=" + Q("昆仑公司"), bill.Replace("\"3.5\"", "\"4\"").Replace("\"周\"", "\"改\""));
            Assert.That(V(changed, "statusCode"), Is.EqualTo("0000"), V(changed, "errMsg"));
            read = Call("GasManage/GetCheckBill?id=" + id + "&depart=" + Q("昆仑公司"));
            // bzql_hgql is still 10, so only the changed fields moved.
            Assert.That(V(read, "qj_hgql") + "|" + V(read, "mark") + "|" + V(read, "bzql_hgql"), Is.EqualTo("4|改|10"));
            Assert.That(V(Call("GasManage/UpdateCheckBillState?id=" + id + "&depart=" + Q("昆仑公司") + "&state=" + Q("已审核")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(V(Call("GasManage/GetCheckBill?id=" + id + "&depart=" + Q("昆仑公司")), "status"), Is.EqualTo("已审核"));
            // An unknown company or an unknown id both give 4002 without changing the bill.
            Assert.That(V(Call("GasManage/UpdateCheckBill?id=" + id + "&depart=" + Q("无此公司"), bill), "statusCode"), Is.EqualTo("4002"));
            Assert.That(V(Call("GasManage/UpdateCheckBill?id=" + id + "无&depart=" + Q("昆仑公司"), bill), "statusCode"), Is.EqualTo("4002"));
            Assert.That(V(Call("GasManage/DelCheckBill?id=" + id + "&depart=" + Q("昆仑公司")), "statusCode"), Is.EqualTo("0000"));
            // Once the bill is deleted, reading it gives 9999.
            Assert.That(V(Call("GasManage/GetCheckBill?id=" + id + "&depart=" + Q("昆仑公司")), "statusCode"), Is.EqualTo("9999"));
        }

        [Test]
        public void APublicMessageIsListedForTheDepartmentsItIsSentTo()
        {
            string title = ProjectFlowData.Unique("公告");
            // ToDepartment lists two departments separated by a comma. The list query should find
            // the message for either of them.
            XElement sent = Call("MessageManage/ReportPublicMessage", "{\"Title\":\"" + title + "\",\"Reporter\":\"甲\",\"ToDepartment\":\"柯桥公司,昆仑公司\",\"Sort\":1,\"Content\":\"停气\",\"File\":\"\"}");
            Assert.That(V(sent, "statusCode"), Is.EqualTo("0000"));
            // The query ends in department=, so each call appends the department and then
            // &reporter=.
            string list = "MessageManage/GetPublicMessageListWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&info=" + Q(title) + "&dateFrom=&dateTo=&department=";
            Assert.That(All(Call(list + Q("昆仑公司") + "&reporter="), "PublicMessageInfoModel").Select(m => V(m, "Content")), Is.EqualTo(new[] { "停气" }));
            // A department not named in ToDepartment gets an empty list.
            Assert.That(All(Call(list + Q("永盛公司") + "&reporter="), "PublicMessageInfoModel"), Is.Empty);
        }
        [Test]
        public void ACompanysStationsNameTheSensorsOfItsWeeklyReportWhichIsThenConfirmed()
        {
            string company = ProjectFlowData.Unique("公司");
            Assert.That(V(Call("GasManage/AddGasStationInfo", "{\"Company\":\"" + company + "\",\"StationName\":\"门站\",\"Sensor\":\"" + company + "FIQ\"}"), "statusCode"), Is.EqualTo("0000"));
            string stations = "GasManage/GetGasStationListWithPaging?pageSize=10&pageIndex=1&direction=asc&company=" + Q(company) + "&sortFields=";
            Assert.That(All(Call(stations + "ID"), "GasStationModel").Select(m => V(m, "StationName") + ":" + V(m, "Sensor")), Is.EqualTo(new[] { "门站:" + company + "FIQ" }));
            // A sort field carrying extra characters after ID is refused with 1001 and is not
            // used.
            Assert.That(V(Call(stations + Q("ID;--")), "statusCode"), Is.EqualTo("1001"));
            string other = ProjectFlowData.Unique("公司");
            // A second company with its own station checks that the volume list of the first
            // company leaves the second company's sensor out.
            Call("GasManage/AddGasStationInfo", "{\"Company\":\"" + other + "\",\"StationName\":\"门站\",\"Sensor\":\"" + other + "FIQ\"}");
            XElement volumes = Call("GasManage/GetGasVolumeReportListNoPaging?dateFrom=2031-03-01&dateTo=2031-03-01&depart=" + Q(company));
            // The rows are this company's sensors followed by a final 小计 row.
            Assert.That(All(volumes, "GasVolumeModel").Select(m => V(m, "Sensor")), Is.EqualTo(new[] { company + "FIQ", "小计" }), "the station's sensors of this company alone");
            XElement reported = Call("GasManage/ReportWeekGasData?department=" + Q(company) + "&dateFrom=2031-03-01&dateTo=2031-03-07&userId=0",
                "[{\"传感器\":\"" + company + "FIQ\",\"本期PV\":\"120\",\"上期PV\":\"100\",\"总计\":\"20\"}]");
            Assert.That(V(reported, "statusCode"), Is.EqualTo("0000"), V(reported, "errMsg"));
            // The report's id is read straight from the table by company name, since the answer
            // does not give it.
            string id = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM 公司周报表记录 WHERE 公司名称 = @p0", company));
            XElement report = Call("GasManage/QueryWeekGasData?id=" + id);
            // A new report is 待确认. The station name comes from the station added above, and 总计
            // comes from the body.
            Assert.That(V(report, "状态") + "|" + V(report, "站点名称") + "|" + V(report, "总计"), Is.EqualTo("待确认|门站|20"));
            Assert.That(V(Call("GasManage/EditWeekGasState?id=" + id + "&state=1&userID=0"), "statusCode"), Is.EqualTo("0000"));
            Assert.That(V(Call("GasManage/QueryWeekGasData?id=" + id), "状态"), Is.EqualTo("已确认"));
            // Id 0 matches no report and is answered with 3001.
            Assert.That(V(Call("GasManage/QueryWeekGasData?id=0"), "statusCode"), Is.EqualTo("3001"));
        }
        [Test]
        public void ASensorsDayVolumeIsTheRiseOfItsCumulativeReadingToTheNextDay()
        {
            int n = Random.Next(10000, 99999);
            string day = new DateTime(2045, 1, 1).AddDays(Random.Next(0, 3000)).ToString("yyyy-MM-dd");
            string next = DateTime.Parse(day).AddDays(1).ToString("yyyy-MM-dd");
            // The Sensor row is named FIQS_0 plus n, while the cumulative readings below use
            // FIQ(n); both come from the same random n.
            WorkflowData.Execute("INSERT INTO Sensor (ID, Name) VALUES (@p0, @p1)", 1620000 + n, "FIQS_0" + n);
            // The cumulative reading rises from 1000 on day to 1250.5 on next, so the day's volume
            // is 1250.5 − 1000 = 250.5.
            WorkflowData.Execute("INSERT INTO 传感器日气量累计表 (传感器, PV, PT) VALUES (@p0, 1000, @p1), (@p0, 1250.5, @p2)", "FIQ(" + n + ")", day, next);
            Assert.That(V(Call("SyncQLDayCache?day=" + day), "statusCode"), Is.EqualTo("0000"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT PV FROM 传感器日气量表 WHERE 传感器 = @p0 AND PT = @p1", "FIQ(" + n + ")", day)), Is.EqualTo(250.5));
            // A day that does not parse is answered with an error message and no write.
            Assert.That(V(Call("SyncQLDayCache?day=" + Q("不是日期")), "errMsg"), Is.EqualTo("日期格式错误"));
        }
    }
}
