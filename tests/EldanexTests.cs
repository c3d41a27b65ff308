using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 047's services (rest/services/eldanex.svc): the reporters of event types (through the case manager's
    /// 工单事件配置表, each type's main table).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class EldanexTests
    {
        /// <summary>
        /// The reporters of an event type are those of its main table, each once; a type whose main table does not exist
        /// is answered with the database's error.
        /// </summary>
        [Test]
        public void AnEventTypesReportersAreThoseOfItsMainTable()
        {
            string type = "报告" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string reporter = "上报" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, '第三方施工事件表'), (@p1, @p2)", type, type + "X", "无此表" + type.Substring(2));
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 上报人名称) VALUES (@p0, @p1), (@p2, @p1)", type + "-1", reporter, type + "-2");
            JToken reporters = JsonService.Get("eldanex", "GetReporters?eventTypes=" + JsonService.Q(type));
            Assert.That(reporters["getMe"].Select(r => (string)r).Count(r => r == reporter), Is.EqualTo(1));
            JToken refused = JsonService.Get("eldanex", "GetReporters?eventTypes=" + JsonService.Q(type + "X"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("-0001"));
            Assert.That(refused["getMe"], Is.Empty);
        }
    }
}
