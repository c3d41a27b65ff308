using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 025's services (rest/services/dorlelix.svc): the feedback states of a connection (碰通, CIV_TOUCHPASS).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DorleLixTests
    {
        private static JToken Get(string operation)
        {
            return JsonService.Get("dorlelix", operation);
        }

        private static string Update(string eventCode, string type, string state)
        {
            JToken answer = Get("EventManage/UpdateTouchPassFeedbackState?eventCode=" + JsonService.Q(eventCode) + "&type=" + JsonService.Q(type) + "&state=" + JsonService.Q(state));
            return (string)answer["say"]["statusCode"] + " " + (string)answer["say"]["errMsg"];
        }

        /// <summary>
        /// A feedback is set done only when the connection has nothing of its kind or the flow of its kind has run; a
        /// state or kind outside the allowed ones, and an unknown connection, are refused.
        /// </summary>
        [Test]
        public void AFeedbackStateIsSetOnceItsFlowHasRun()
        {
            string code = "PT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Execute("INSERT INTO CIV_TOUCHPASS (事件编号, 老阀门, 老调压器, 阀门反馈状态) VALUES (@p0, 2, 0, '未完成')", code);
            Assert.That(Update(code, "阀门反馈状态", "已完成"), Is.EqualTo("1004 操作失败：存在未完成的'配合开关阀门'"));
            Assert.That(Update(code, "阀门反馈状态", "完成了"), Is.EqualTo("1001 操作失败：请求参数有误"));
            Assert.That(Update(code, "事件状态", "已完成"), Is.EqualTo("1001 操作失败：请求参数有误"));
            Assert.That(Update(code + "X", "调压器反馈状态", "无需反馈"), Is.EqualTo("1004 操作失败：未查询到相应的碰通事件信息"));
            Assert.That(Update(code, "调压器反馈状态", "已完成"), Is.EqualTo("0000 "));
            Execute("INSERT INTO 工单流程状态表 (事件编号, 流程名称) VALUES (@p0, '配合开关阀门')", code);
            Assert.That(Update(code, "阀门反馈状态", "已完成"), Is.EqualTo("0000 "));
            Assert.That(Scalar("SELECT 阀门反馈状态 + '/' + 调压器反馈状态 FROM CIV_TOUCHPASS WHERE 事件编号 = @p0", code), Is.EqualTo("已完成/已完成"));
        }
    }
}
