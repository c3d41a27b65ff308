/*
 * Checks the meter-project statistics over HTTP against one project per test. Project writes that
 * project with every row keyed to a fresh accept number, so acceptNo filters pick out only it.
 * Project also fixes the money, dates and quantities, and each test asserts the sums and filters a
 * statistic should derive from them, such as arrears as budget less paid. Get asserts the reply's
 * statusCode before any test looks at the rows, so a failing statistic stops with its errMsg.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 165 MapGisCity_PRINOTO_Statistic (Services/MapGisCity_PRINOTO_Statistic/REST/StatisticREST.svc) on 224's Statistic: the meter
    /// projects' payment notices, arrears and water loss, their acceptance and settlement, the materials and meters they took, the
    /// export of what a statistic shows and the users of a role, on a project (its application, budget, notices, acceptance,
    /// settlement and records) the test puts in, found by its own accept number.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PrinotoStatisticTests
    {
        private const string Svc = "/Services/MapGisCity_PRINOTO_Statistic/REST/StatisticREST.svc/Statistic/1/";

        private static XElement Get(string operation)
        {
            XElement answer = Xml(Site.Get(Svc + operation));
            // Any statusCode other than 0000 fails the call here, with errMsg as the failure
            // message.
            Assert.That(V(answer, "statusCode"), Is.EqualTo("0000"), V(answer, "errMsg"));
            return answer;
        }

        private static string Project(string type)
        {
            string accept = ProjectFlowData.Unique("SL");
            int project = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_PROJECT_MAIN (CASENO, APPLYNO, ACCEPTNO, PROJECTNAME, PROJECTADDR, DISTRACTCENTER, ST, BUILDER, EXIST) " +
                "VALUES (@p0, @p0, @p0, N'花园小区', N'滨江路', N'一中心', N'东站', N'一队', 1); SELECT SCOPE_IDENTITY()", accept));
            // type becomes the application's SUGGESTTYPE, which the loss statistic is later
            // filtered by.
            Execute("INSERT INTO CIV_GCGL_METERPRO_ACCEPTINFO (APPLYID, CUSTOMERNAME, CONTACTMEN, APPLYTIME, SUGGESTTYPE) VALUES (@p0, N'花园物业', N'王经理', '2031-03-01', @p1)", accept, type);
            // Budget of 1000, with a water loss of 20 at 3 each, 60 in all.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FEE (PROJECTID, 预算人, 最终预算总价, 损失水量, 水损单价, 水损总价, EXIST) VALUES (@p0, N'预算员', 1000, 20, 3, 60, 1)", project);
            // Two notices are written: -1 for 600, paid, noticed in March, and -2 for 400, unpaid,
            // noticed in April. Paying 600 against the budget's 1000 leaves 400 owed.
            Execute("INSERT INTO CIV_GCGL_METERPRO_PAY_DETAIL (PROJECTID, PAYNO, XIANGMUGONGCHENGKUAN, TOTALMONEY, ISPAY, OPERUSER, OPERTIME, PAYTIME, EXIST) VALUES (@p0, @p1, 600, 600, 1, N'通知员', '2031-03-05', '2031-03-10', 1)", project, accept + "-1");
            Execute("INSERT INTO CIV_GCGL_METERPRO_PAY_DETAIL (PROJECTID, PAYNO, XIANGMUGONGCHENGKUAN, TOTALMONEY, ISPAY, OPERUSER, OPERTIME, EXIST) VALUES (@p0, @p1, 400, 400, 0, N'通知员', '2031-04-05', 1)", project, accept + "-2");
            // Acceptance in June with a real cost of 950, material of 300 and 600 paid, followed
            // by settlement JS-1 in July.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FINALACCEPTANCE (PROJECTID, shiGongDui, yanShouDate, realProjectMaterialMoney, projectRealTotalCost, payedTotalMoney, EXIST) VALUES (@p0, N'一队', '2031-06-01', 300, 950, 600, 1)", project);
            Execute("INSERT INTO CIV_GCGL_METERPRO_FINANCIAL (PROJECTID, 结算人, 结算日期, 结算单编号, EXIST) VALUES (@p0, N'结算员', '2031-07-01', 'JS-1', 1)", project);
            // Materials are 4 at 25, which is 100, and meters are 3 at 120, which is 360, both in
            // May.
            Execute("INSERT INTO CIV_GCGL_METERPRO_MATERIAL_RECORD (PROJECTID, MATERIALNAME, SPEC, COUNT, PRICE, MODIFYTIME, EXIST) VALUES (@p0, N'PE管', 'DE63', 4, 25, '2031-05-02', 1)", project);
            Execute("INSERT INTO CIV_GCGL_METERPRO_METER_RECORD (PROJECTID, MATERIALNAME, SPEC, COUNT, PRICE, MODIFYTIME, EXIST) VALUES (@p0, N'水表', 'DN20', 3, 120, '2031-05-03', 1)", project);
            return accept;
        }

        [Test]
        public void PaymentNoticesArrearsAndWaterLossOfTheProjects()
        {
            string accept = Project("新装");
            // isPay is left as {0} for string.Format; the query has no other braces.
            string notices = "TZJFStatistic?isBack=&area=&station=&noticeStartDate=2031-03-01&noticeEndDate=2031-04-30&payStartDate=&payEndDate=&projectType=&acceptNo=" + accept +
                "&designer=&feeNo=&isPay={0}&pageIndex=1&pageSize=10&sortFields=&direction=&isPrjOrDesigner=";
            Assert.That(All(Get(string.Format(notices, "")), "TZJFStatisticModel").Select(n => V(n, "FeeNo") + V(n, "Status")), Is.EqualTo(new[] { accept + "-1已缴费", accept + "-2未缴费" }));
            // isPay=0 keeps only the unpaid notice, 400.
            Assert.That(All(Get(string.Format(notices, "0")), "TZJFStatisticModel").Select(n => V(n, "Sum")), Is.EqualTo(new[] { "400" }), "the unpaid one");
            // Ending the notice range in March drops the April notice and leaves only -1.
            Assert.That(All(Get(string.Format(notices, "").Replace("2031-04-30", "2031-03-31")), "TZJFStatisticModel"), Has.Length.EqualTo(1), "noticed in March");

            XElement arrear = All(Get("GCQFYHStatistic?areaID=" + Uri.EscapeDataString("一中心") + "&stationID=&projectTypeID=&acceptNo=" + accept + "&projectStatus=&SlstartDate=&SlendDate=&pageIndex=1&pageSize=10&sortFields=&direction=&workState="),
                "GCQFYHStatisticModel").Single();
            // Arrears are budget less paid: 1000 - 600 = 400. No dispatch has been made yet, which
            // gives 否.
            Assert.That(new[] { V(arrear, "预算总金额"), V(arrear, "收费总金额"), V(arrear, "欠费总金额"), V(arrear, "客户名称"), V(arrear, "是否派工") }, Is.EqualTo(new[] { "1000", "600", "400", "花园物业", "否" }));
            Assert.That(All(Get("GCQFYHStatistic?areaID=" + Uri.EscapeDataString("二中心") + "&stationID=&projectTypeID=&acceptNo=" + accept + "&projectStatus=&SlstartDate=&SlendDate=&pageIndex=1&pageSize=10&sortFields=&direction=&workState="),
                "GCQFYHStatisticModel"), Is.Empty, "another area");

            // The loss range is the single application day, and the type is the one Project was
            // given.
            XElement loss = Get("GCSSSLStatistic?areaID=&stationID=&projectTypeID=" + Uri.EscapeDataString("新装") + "&acceptNo=" + accept + "&settlementerID=&builder=&SlstartDate=2031-03-01&SlendDate=2031-03-01&pageIndex=1&pageSize=10&sortFields=&direction=");
            XElement one = All(loss, "GCSSSLStatisticModel").Single();
            Assert.That(new[] { V(one, "损失水量"), V(one, "水损总价"), V(one, "施工单位"), V(one, "ID") }, Is.EqualTo(new[] { "20", "60", "一队", "1" }));
            // The reply also carries type and jsonOrSql, the query behind the statistic, which the
            // export test posts back.
            Assert.That(V(loss, "type"), Is.EqualTo("sql"));
        }

        [Test]
        public void AcceptanceSettlementAndWhatTheProjectsTook()
        {
            string accept = Project("改造");
            string page = "&pageIndex=1&pageSize=10&sortFields=&direction=";
            XElement accepted = All(Get("GCYSStatistic?areaID=&stationID=&builderID=" + Uri.EscapeDataString("一队") + "&YsStartDate=2031-06-01&YsEndDate=2031-06-01&projectTypeID=&acceptNo=" + accept + "&designerID=" + page),
                "GCYSStatisticModel").Single();
            // YsPrjFee is the budget of 1000 and GotPrjFee the 600 paid, with the budget maker
            // shown as YsMan.
            Assert.That(new[] { V(accepted, "YsPrjFee"), V(accepted, "GotPrjFee"), V(accepted, "YsMan") }, Is.EqualTo(new[] { "1000", "600", "预算员" }));
            // jsdCode JS is part of JS-1, and the July range holds the settlement day.
            XElement settled = All(Get("GCJSStatistic?areaID=&stationID=&JsStartDate=2031-07-01&JsEndDate=2031-07-31&projectTypeID=&acceptNo=" + accept + "&settlementerID=&builder=&jsdCode=JS" + page),
                "GCJSStatisticModel").Single();
            Assert.That(new[] { V(settled, "FinalFee"), V(settled, "RealMaterialFee"), V(settled, "SumPaiedFee"), V(settled, "JsMan") }, Is.EqualTo(new[] { "950", "300", "600", "结算员" }));
            // A range starting in August leaves out the July settlement.
            Assert.That(All(Get("GCJSStatistic?areaID=&stationID=&JsStartDate=2031-08-01&JsEndDate=&projectTypeID=&acceptNo=" + accept + "&settlementerID=&builder=&jsdCode=" + page), "GCJSStatisticModel"), Is.Empty, "settled before");

            string taken = "?areaID=&stationID=&ClStartDate=2031-05-01&ClEndDate=2031-05-31&acceptNo=" + accept + "&builder=&ClName=&ClSpec=" + page;
            XElement material = All(Get("GCCLStatistic" + taken), "GCCLStatisticModel").Single();
            // The amount is count times price: 4 × 25 = 100.
            Assert.That(new[] { V(material, "材料名称"), V(material, "实际数量"), V(material, "金额") }, Is.EqualTo(new[] { "PE管", "4", "100" }));
            // Meters are listed by size and amount: DN20 and 3 × 120 = 360.
            Assert.That(All(Get("GCSBStatistic" + taken), "GCSBStatisticModel").Select(m => V(m, "水表口径") + "/" + V(m, "金额")), Is.EqualTo(new[] { "DN20/360" }));
            Assert.That(All(Get("GCSBStatistic" + taken.Replace("ClSpec=", "ClSpec=DN25")), "GCSBStatisticModel"), Is.Empty, "another spec");

            // This statistic answers 501.
            using (var response = Site.Send("GET", Svc + "GISRYStatistic?startDate=&endDate="))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented), "a workload whose source no part names");
        }

        [Test]
        public void WhatAStatisticShowsIsExportedAndASelectRead()
        {
            string accept = Project("新装");
            XElement loss = Get("GCSSSLStatistic?areaID=&stationID=&projectTypeID=&acceptNo=" + accept + "&settlementerID=&builder=&SlstartDate=&SlendDate=&pageIndex=1&pageSize=10&sortFields=&direction=");
            // jsonOrSql from the loss statistic is serialised as a JSON string, so its quotes
            // survive inside the body.
            string body = "{\"sumType\":\"1\",\"type\":\"sql\",\"jsonOrSql\":" + Newtonsoft.Json.JsonConvert.SerializeObject(V(loss, "jsonOrSql")) + ",\"exportedXlsName\":\"水损统计\"}";
            Assert.That(Xml(Site.Post(Svc + "ExportStatistic", body)).Value, Does.EndWith("水损统计.xlsx"));
            Assert.That(Xml(Site.Post(Svc + "ExportStatistic", "{\"type\":\"json\",\"jsonOrSql\":\"[{\\\"a\\\":\\\"x\\\"}]\",\"exportedXlsName\":\"j\"}")).Value, Does.EndWith("j.xlsx"));
            // A jsonOrSql that is not a select gives an empty reply.
            Assert.That(Xml(Site.Post(Svc + "ExportStatistic", "{\"type\":\"sql\",\"jsonOrSql\":\"delete from CIV_GCGL_METERPRO_FEE\",\"exportedXlsName\":\"x\"}")).Value, Is.Empty, "no select");
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GCGL_PROJECT_MAIN WHERE ACCEPTNO = @p0", accept), Is.EqualTo(1));

            // QueryFromSql answers with the rows as a JSON array of objects keyed by column.
            Assert.That(Xml(Site.Get(Svc + "QueryFromSql?sql=" + Uri.EscapeDataString("select PROJECTNAME from CIV_GCGL_PROJECT_MAIN where ACCEPTNO = '" + accept + "'"))).Value, Is.EqualTo("[{\"PROJECTNAME\":\"花园小区\"}]"));
            // A statement that is not a select gives [].
            Assert.That(Xml(Site.Get(Svc + "QueryFromSql?sql=" + Uri.EscapeDataString("update CIV_GCGL_PROJECT_MAIN set EXIST = 0"))).Value, Is.EqualTo("[]"), "no select");

            EnsureUsers();
            // After EnsureUsers, 测试乙 is expected to be the only user holding 审核岗.
            Assert.That(All(Xml(Site.Get(Svc + "GetUsersByRole?userrole=" + Uri.EscapeDataString("审核岗"))), "usename").Select(e => e.Value), Is.EqualTo(new[] { "测试乙" }));
        }
    }
}
