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

        /// <summary>
        /// A regulator's rectification items are those of its open orders (not finished, not deleted, items not
        /// deleted); a request without the regulator is refused.
        /// </summary>
        [Test]
        public void ARegulatorsOpenRectificationItemsAreListed()
        {
            string code = "TYQ" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 调压器整改工单事件表 (调压器编号, 工单编号, 是否删除) VALUES (@p0, @p1, NULL), (@p0, @p2, NULL), (@p0, @p3, 1)", code, code + "-open", code + "-done", code + "-deleted");
            Execute("INSERT INTO 工单流程状态表 (工单编号, 是否结束) VALUES (@p0, 0), (@p1, 1), (@p2, NULL)", code + "-open", code + "-done", code + "-deleted");
            Execute("INSERT INTO 调压器整改反馈表 (工单编号, 整改项, 是否删除) VALUES (@p0, '换膜', NULL), (@p0, '撤销项', 1), (@p1, '已结', NULL), (@p2, '删单', NULL)", code + "-open", code + "-done", code + "-deleted");
            JToken items = Get("DeviceManage/GetTYQDeviceCorrectiveItems?gisCode=" + code + "&userId=1");
            Assert.That((string)items["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(items["getMe"].Select(i => (string)i["TYQGisCode"] + "/" + (string)i["CaseNo"] + "/" + (string)i["Name"]), Is.EqualTo(new[] { code + "/" + code + "-open/换膜" }));
            JToken refused = Get("DeviceManage/GetTYQDeviceCorrectiveItems?gisCode=&userId=1");
            Assert.That((string)refused["say"]["statusCode"] + " " + (string)refused["say"]["errMsg"], Is.EqualTo("1001 查询失败：查询参数不能为空"));
        }

        /// <summary>
        /// A connection's test is done once both its 24-hour check and its week's recheck are in; another check type and
        /// an unknown connection are refused.
        /// </summary>
        [Test]
        public void AConnectionsTestIsDoneAfterBothChecks()
        {
            string code = "PC" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Execute("INSERT INTO CIV_TOUCHPASS (事件编号, 检测状态) VALUES (@p0, '未完成')", code);
            Func<string, int, string> check = (c, type) =>
            {
                JToken answer = Get("EventManage/SyncTouchPassCheckState?eventCode=" + JsonService.Q(c) + "&checkType=" + type);
                return (string)answer["statusCode"] + " " + (string)answer["errMsg"];
            };
            Assert.That(check(code, 3), Is.EqualTo("1001 操作失败：参数有误"));
            Assert.That(check(code + "X", 1), Is.EqualTo("1001 操作失败：未查询到相应的碰通事件信息"));
            Assert.That(check(code, 2), Is.EqualTo("0000 "));
            Assert.That(Scalar("SELECT 检测状态 FROM CIV_TOUCHPASS WHERE 事件编号 = @p0", code), Is.EqualTo("未完成"));
            Assert.That(check(code, 1), Is.EqualTo("0000 "));
            Assert.That(Scalar("SELECT 检测状态 FROM CIV_TOUCHPASS WHERE 事件编号 = @p0", code), Is.EqualTo("已完成"));
        }
    }
}
