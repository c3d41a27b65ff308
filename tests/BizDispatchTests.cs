using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 007's business dispatch (rest/services/bizdispatch.svc): the events of the types the case centre's
    /// configuration (工单事件配置表) names, read from their event tables.
    /// </summary>
    [TestFixture]
    public class BizDispatchTests
    {
        private const string Service = "/rest/services/bizdispatch.svc/";

        [Test]
        public void EventListReadsTheConfiguredEventTables()
        {
            WorkflowData.Execute("IF OBJECT_ID('调度007事件表') IS NULL CREATE TABLE 调度007事件表 (事件编号 nvarchar(50), 事件状态 nvarchar(20), 事件名称 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报时间 datetime, 坐标位置 nvarchar(100), 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007事件表");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007事件表'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (N'调度007漏水', '调度007事件表', 1)");
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES ('E0071', N'调度007漏水', '2024-03-05 10:00:00', '1,2')");
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES ('E0072', N'调度007漏水', '2024-04-05 10:00:00', '3,4')");
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置, 是否删除) VALUES ('E0073', N'调度007漏水', '2024-03-06 10:00:00', '5,6', '1')");

            JObject march = JObject.Parse(Site.Get(Service + "manage/GetEventList?eventTypes=" + System.Uri.EscapeDataString("调度007漏水") + "&startTime=2024-03-01&endTime=2024-03-31"));
            Assert.That((string)march["say"]["statusCode"], Is.EqualTo("0000"), (string)march["say"]["errMsg"]);
            Assert.That(((JArray)march["getMe"]).Count, Is.EqualTo(1));
            Assert.That((string)march["getMe"][0]["eventNo"], Is.EqualTo("E0071"));
            Assert.That((string)march["getMe"][0]["eventPosition"], Is.EqualTo("1,2"));

            JObject other = JObject.Parse(Site.Get(Service + "manage/GetEventList?eventTypes=" + System.Uri.EscapeDataString("无此事件007") + "&startTime=&endTime="));
            Assert.That(other["getMe"], Is.Empty);
        }
    }
}
