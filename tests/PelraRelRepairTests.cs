using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 170_PelraRel's users' evaluations of the repair flows (PelraRel/ProjectManageREST.svc): each repair event table of the
    /// request joined through 工单流程状态表 with the table of its SMS replies that the dictionary's 维修流程短信回填表配置 names
    /// for it. That table is the deployment's (the flow hooks send the SMS from the form table of the finishing step and mark
    /// its 短信发送时间 by 工单编号; the replies fill 用户评价, 用户评价时间): here one of this fixture's own with the columns the
    /// jobs read (工单编号, 短信发送时间, 用户评价, 用户评价时间, 评价内容), for 爆管事件表 and 阀门问题事件表.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PelraRelRepairTests
    {
        private const string Service = "/PelraRel/ProjectManageREST.svc/";
        private const string Replies = "PR维修短信回填表";
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);
        private static readonly string Station = "站点_PR修" + Run;
        private readonly List<string> cases = new List<string>();

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static List<XElement> Items(XElement reply)
        {
            XElement me = reply.Elements().FirstOrDefault(e => e.Name.LocalName == "getMe");
            return me == null ? new List<XElement>() : me.Elements().ToList();
        }

        private static string Field(XElement e, string name)
        {
            return e.Descendants().Where(c => c.Name.LocalName == name).Select(c => c.Value).FirstOrDefault();
        }

        private void CleanUp()
        {
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'维修流程短信回填表配置' OR PARENTID = 86700 OR NODEID IN (86700, 86701, 86702)");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'短信发送接口配置', N'短信回填表配置') OR PARENTID IN (86710, 86720) OR NODEID IN (86710, 86711, 86720, 86721)");
            Execute("DROP TABLE IF EXISTS " + Replies);
            foreach (string table in new[] { "爆管事件表", "阀门问题事件表" })
                Execute("DELETE FROM " + table + " WHERE 处理站点 = @p0", Station);
            foreach (string caseNo in cases)
                Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo);
        }

        /// <summary>
        /// Five repairs of the fixture's station, their SMS sent but the fourth's: 2033-03-05 satisfied, 2033-03-25 (after the
        /// 21st, so counted in April) not satisfied, a valve's 2033-04-02 not answered yet, 2033-04-03 satisfied but unsent,
        /// 2032-12-28 (in the statistics year 2033, its January) satisfied.
        /// </summary>
        [OneTimeSetUp]
        public void Repairs()
        {
            CleanUp();
            Execute("CREATE TABLE " + Replies + " (ID INT IDENTITY(1,1) PRIMARY KEY, 工单编号 NVARCHAR(50), 短信发送时间 DATETIME, 用户评价 NVARCHAR(50), 用户评价时间 DATETIME, 评价内容 NVARCHAR(200))");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86700, N'维修流程短信回填表配置', '', -1), " +
                    "(86701, N'爆管事件表', @p0, 86700), (86702, N'阀门问题事件表', @p0, 86700)", Replies);
            object[][] rows =
            {
                new object[] { "爆管事件表", "2033-03-05 10:00:00", "满意", "2033-03-05 11:00:00" },
                new object[] { "爆管事件表", "2033-03-25 10:00:00", "不满意", "2033-03-25 11:00:00" },
                new object[] { "阀门问题事件表", "2033-04-02 10:00:00", null, "2033-04-02 11:00:00" },
                new object[] { "爆管事件表", "2033-04-03 10:00:00", "满意", null },
                new object[] { "爆管事件表", "2032-12-28 10:00:00", "满意", "2032-12-28 11:00:00" },
            };
            foreach (object[] row in rows)
            {
                string caseNo = "PRX-" + Guid.NewGuid().ToString("N").Substring(0, 10);
                cases.Add(caseNo);
                Execute("INSERT INTO " + row[0] + " (事件编号, 上报时间, 处理站点, 用户名称, 用户电话, 是否删除) VALUES (@p0, @p1, @p2, N'修户', '136', 0)", "E" + caseNo, row[1], Station);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES (@p0, @p1, N'维修流程')", "E" + caseNo, caseNo);
                Execute("INSERT INTO " + Replies + " (工单编号, 短信发送时间, 用户评价, 评价内容) VALUES (@p0, @p1, @p2, N'修得快')", caseNo, row[3], row[2]);
            }
        }

        [OneTimeTearDown]
        public void Away()
        {
            CleanUp();
        }

        /// <summary>
        /// GetRepairSystem: the evaluations of the sent SMS of both tables by month of the statistics year (from 22 December
        /// before, whose last days count in January), with the year's totals, and of a chosen period; a year without any is refused.
        /// </summary>
        [Test]
        public void TheRepairsEvaluationsAreCountedByMonth()
        {
            string report = "ProjectManage/GetRepairSystem?timeType=" + Uri.EscapeDataString("工单发起时间") + "&projectType=" + Uri.EscapeDataString("爆管事件表,阀门问题事件表") +
                            "&stationType=" + Uri.EscapeDataString(Station) + "&queryInfo=";
            List<XElement> months = Items(Get(report + "&dateTo=&dateFrom=&swTime=2033&flag="));
            Assert.That(months.Count, Is.EqualTo(13));
            Assert.That(new[] { Field(months[0], "满意条数"), Field(months[2], "满意条数"), Field(months[3], "不满意条数"), Field(months[3], "未超时未评价条数"), Field(months[3], "月份合计条数") },
                Is.EqualTo(new[] { "1", "1", "1", "1", "2" }));
            Assert.That(new[] { Field(months[12], "年度合计条数"), Field(months[12], "已评价年度合计条数"), Field(months[12], "日期") }, Is.EqualTo(new[] { "4", "3", "2032-12-22 至 2033-12-22" }));
            XElement period = Items(Get(report + "&dateTo=2033-03-31&dateFrom=2033-03-01&swTime=&flag=" + Uri.EscapeDataString("自定义日期"))).Single();
            Assert.That(new[] { Field(period, "满意年度合计条数"), Field(period, "不满意年度合计条数"), Field(period, "年度合计条数") }, Is.EqualTo(new[] { "1", "1", "2" }));
            XElement none = Get(report + "&dateTo=&dateFrom=&swTime=2035&flag=");
            Assert.That(Field(none, "statusCode") + " " + Field(none, "errMsg"), Is.EqualTo("0001 未查询到数据"));
        }

        /// <summary>
        /// BackFillInfo: a user's reply to a repair's SMS, found by the phone of its event, rates the case in the table of its replies.
        /// </summary>
        [Test]
        public void AReplyRatesTheRepairOfItsPhone()
        {
            string caseNo = "PRX-" + Guid.NewGuid().ToString("N").Substring(0, 10), mobile = "135" + new Random().Next(10000000, 99999999);
            cases.Add(caseNo);
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'短信发送接口配置', N'短信回填表配置')");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86710, N'短信发送接口配置', '', -1), (86711, N'有效时长', '24', 86710), " +
                    "(86720, N'短信回填表配置', '', -1), (86721, N'爆管事件表', '1', 86720)");
            Execute("INSERT INTO 爆管事件表 (事件编号, 上报时间, 处理站点, 用户名称, 用户电话, 是否删除) VALUES (@p0, @p1, @p2, N'修户', @p3, 0)", "E" + caseNo, DateTime.Now, Station + "回", mobile);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES (@p0, @p1, N'维修流程')", "E" + caseNo, caseNo);
            Execute("INSERT INTO " + Replies + " (工单编号, 短信发送时间) VALUES (@p0, @p1)", caseNo, DateTime.Now.AddHours(-1));
            try
            {
                Site.Post(Service + "MessageOper/BackFillInfo", new JObject { ["mobile"] = mobile, ["smsContent"] = "满意", ["sendTime"] = "2033-05-01 08:00:00" }.ToString());
                Assert.That(Scalar("SELECT 用户评价 FROM " + Replies + " WHERE 工单编号 = @p0", caseNo), Is.EqualTo("满意"));
            }
            finally
            {
                Execute("DELETE FROM 爆管事件表 WHERE 处理站点 = @p0", Station + "回");
            }
        }

        /// <summary>
        /// ShowEventDetail over repair tables: the sent SMS' cases of a station in the period, by evaluation; a time that is none
        /// of the three gives no column to compare and is refused.
        /// </summary>
        [Test]
        public void TheRepairsEvaluatedCasesAreListed()
        {
            string detail = "ProjectManage/ShowEventDetail?tableName=" + Uri.EscapeDataString("爆管事件表,阀门问题事件表") + "&typeOne=" + Uri.EscapeDataString(Station) +
                            "&typeTwo=&dateTo=2033-12-31&dateFrom=2033-01-01&queryInfo=&timeType=";
            XElement one = Items(Get(detail + Uri.EscapeDataString("工单发起时间") + "&assessType=" + Uri.EscapeDataString("满意"))).Single();
            Assert.That(one.Elements().Select(e => e.Value).Where((v, i) => i != 2).Take(4), Is.EqualTo(new[] { cases[0], "136", "满意", "修得快" }));
            Assert.That(Items(Get(detail + Uri.EscapeDataString("工单发起时间") + "&assessType=" + Uri.EscapeDataString("已评价合计"))).Select(e => e.Elements().First().Value), Is.EqualTo(new[] { cases[0], cases[1] }));
            Assert.That(Items(Get(detail + Uri.EscapeDataString("工单发起时间") + "&assessType=" + Uri.EscapeDataString("未超时未评价"))).Select(e => e.Elements().First().Value), Is.EqualTo(new[] { cases[2] }));
            Assert.That(Field(Get(detail + Uri.EscapeDataString("其他时间") + "&assessType="), "statusCode"), Is.EqualTo("-0001"));
        }
    }
}
