/*
 * Tests the daily dispatch score service over HTTP with JSON answers, using Q imported from
 * PatrolServiceTests on query values. Orders are inserted straight into the dispatch table under
 * unique numbers, each with one repairer and one helper. Work types and scores are then attached
 * through the service and read back per type, per person and per order. Departments are inserted
 * directly into FLOW_GROUPS under a random code.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 036's daily dispatch scores (rest/services/melravel.svc): the work types given to an order and their scores,
    /// shared out evenly among its repairers and helpers, changed by hand; the repairers' scores summed per month and
    /// the departments.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MelraVelTests
    {
        private const string Svc = "/rest/services/melravel.svc/";

        private static JToken Json(string query, string body = null)
        {
            // GETs when no body is given and POSTs the body otherwise. The query is part of the
            // path in both cases.
            return JToken.Parse(body == null ? Site.Get(Svc + query) : Site.Post(Svc + query, body));
        }

        private static string Order(string name)
        {
            // The order's event number is the order number plus "E". The repairer is the given
            // name plus 甲 and the helper the name plus 乙.
            string order = ProjectFlowData.Unique("PD");
            WorkflowData.Execute("INSERT INTO 日常派单信息表 (工单编号, 事件编号, 维修人员, 协助人员, 完成时间) VALUES (@p0, @p1, @p2, @p3, '2031-04-10')",
                order, order + "E", name + "甲", name + "乙");
            return order;
        }

        [Test]
        public void AnOrdersWorkTypesScoresAreSharedAmongItsRepairersAndAnUnknownOrderIsRefused()
        {
            string name = ProjectFlowData.Unique("维修");
            string order = Order(name);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 日常派单信息表 WHERE 工单编号 = @p0", order));
            // Types are added by the order's row ID. Two types scored 3 and 2 are added.
            JToken added = Json("AddAssignType?eventid=" + id + "&userName=" + Q("派单员"),
                "[{\"parentType\":\"管道\",\"sonType\":\"抢修\",\"userName\":\"派单员\",\"score\":3},{\"parentType\":\"阀门\",\"sonType\":\"更换\",\"userName\":\"派单员\",\"score\":2}]");
            Assert.That((string)added["statusCode"], Is.EqualTo("0000"), (string)added["errMsg"]);
            JToken types = Json("GetRepairTypeList?eventNo=" + order + "E&pageSize=0&pageIndex=0");
            // The list ends with a 合计 row holding the sum, 3 + 2 = 5. EquivalentTo ignores the
            // order of the rows.
            Assert.That(types["getMe"].Select(t => (string)t["parentType"] + ":" + (double)t["score"]), Is.EquivalentTo(new[] { "管道:3", "阀门:2", "合计:5" }));
            JToken people = Json("GetRepairPersonList?caseNo=" + order);
            // The total of 5 is split evenly between the two people, 2.5 each, followed by the 合计
            // row.
            Assert.That(people["getMe"].Select(p => (string)p["repairPerson"] + ":" + (double)p["score"]), Is.EqualTo(new[] { name + "甲:2.5", name + "乙:2.5", "合计:5" }));
            // A type's score changed: the repairers' shares follow.
            int pipe = types["getMe"].Where(t => (string)t["parentType"] == "管道").Select(t => (int)t["id"]).Single();
            // Raising 管道 from 3 to 5 makes the total 5 + 2 = 7, so each person's share becomes
            // 3.5.
            Assert.That((string)Json("UpdateRepairScore?id=" + pipe + "&person=" + Q("审核员") + "&score=5")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Json("GetRepairPersonList?caseNo=" + order)["getMe"].Select(p => (double)p["score"]), Is.EqualTo(new[] { 3.5, 3.5, 7 }));
            // Type ID 0 gives statusCode 1008, and event ID 0 on the next call gives 1000.
            Assert.That((string)Json("UpdateRepairScore?id=0&person=" + Q("审核员") + "&score=5")["statusCode"], Is.EqualTo("1008"), "a type that is not there");
            JToken refused = Json("AddAssignType?eventid=0&userName=x", "[{\"parentType\":\"管道\",\"sonType\":\"抢修\",\"score\":1}]");
            Assert.That((string)refused["statusCode"], Is.EqualTo("1000"));
            // An event number with no order behind it is refused with the not-found message.
            Assert.That((string)Json("ClearAndAddAssignType?eventid=&eventNo=" + Q(order + "无") + "&userName=x", "[{\"parentType\":\"管道\",\"score\":1}]")["errMsg"], Is.EqualTo("未查询到相关事件信息"));
        }

        [Test]
        public void AnOrdersTypesAreReplacedAndItsScoresListed()
        {
            string name = ProjectFlowData.Unique("换类");
            string order = Order(name);
            Json("ClearAndAddAssignType?eventid=&eventNo=" + order + "E&userName=x", "[{\"parentType\":\"管道\",\"sonType\":\"抢修\",\"score\":4}]");
            // The second call replaces the types from the first, so only 水表 with score 1 is left
            // for the order.
            Json("ClearAndAddAssignType?eventid=&eventNo=" + order + "E&userName=x", "[{\"parentType\":\"水表\",\"sonType\":\"拆装\",\"score\":1}]");
            JToken nums = Json("GetWorkSoreNumInfo?worknum=" + order);
            Assert.That(nums["getMe"].Select(n => (string)n["bigClass"] + ":" + (double)n["sendScore"]), Is.EqualTo(new[] { "水表:1" }));
        }

        [Test]
        public void DepartmentsAreListedByLevelAndUnderTheirParent()
        {
            string code = "MV" + new Random().Next(10000, 99999);
            // Three groups are made: the code itself at level 1 with type 1, code-1 at level 2
            // with type 1, and code-2 at level 2 with type 2.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型, 级别) VALUES (@p0, @p0, 1, '1'), (@p1, @p1, 1, '2'), (@p2, @p2, 2, '2')", code, code + "-1", code + "-2");
            // Only code-1 is expected at level 2 under code, although code-2 also stands at level
            // 2 with type 2. Level 3 has no groups at all.
            Assert.That(Json("GetDepartment?level=2&faterCode=" + code)["getMe"].Select(d => (string)d["code"]), Is.EqualTo(new[] { code + "-1" }));
            Assert.That(Json("GetDepartment?level=3&faterCode=" + code)["getMe"], Is.Empty);
        }
    }
}
