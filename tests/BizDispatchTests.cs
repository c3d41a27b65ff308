using System.Linq;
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

        [Test]
        public void StationListsAreSplitIntoTheirStationsAndCounted()
        {
            // An event reported by two stations (上报站点 '一站,二站') counts for each.
            WorkflowData.Execute("IF OBJECT_ID('调度007站点表') IS NULL CREATE TABLE 调度007站点表 (事件编号 nvarchar(50), 事件状态 nvarchar(20), 事件名称 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 坐标位置 nvarchar(100), 更新时间 datetime, 更新状态 nvarchar(20), 现场图片 nvarchar(200), 现场录音 nvarchar(200), 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007站点表");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007站点表'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (N'调度007站点', '调度007站点表', 1)");
            WorkflowData.Execute("INSERT INTO 调度007站点表 (事件编号, 事件名称, 上报站点, 处理站点, 上报时间) VALUES ('S0071', N'调度007站点', N'一站,二站', N'一站', '2031-03-01 10:00:00'), " +
                "('S0072', N'调度007站点', N'二站', N'二站', '2031-05-01 10:00:00'), ('S0073', N'调度007站点', N'一站', N'一站', '2032-01-01 10:00:00')");
            string types = "eventTypes=" + System.Uri.EscapeDataString("调度007站点");

            JObject years = JObject.Parse(Site.Get(Service + "manage/GetEventStationYearCount?" + types + "&stations=&startYear=2031&endYear=2032&years="));
            Assert.That((string)years["say"]["statusCode"], Is.EqualTo("0000"), (string)years["say"]["errMsg"]);
            Assert.That(string.Join(";", years["getMe"].Select(s => s["station"] + ":" + string.Join(",", s["yearData"].Select(y => y["year"] + "=" + y["count"])))),
                Is.EqualTo("一站:2031=1,2032=1;二站:2031=2,2032=0"));

            JObject stations = JObject.Parse(Site.Get(Service + "manage/GetEventStationCount?" + types + "&stations=&startTime=2031-01-01&endTime=2031-12-31&stationField=" + System.Uri.EscapeDataString("上报站点")));
            Assert.That(string.Join(",", stations["getMe"].OrderBy(s => (string)s["station"]).Select(s => s["station"] + "=" + s["count"])) + "|" + stations["totalRcdNum"], Is.EqualTo("一站=1,二站=2|3"));

            JObject refused = JObject.Parse(Site.Get(Service + "manage/GetEventStationCount?" + types + "&stations=&startTime=&endTime=&stationField=nosuchfield"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1002"));
        }
    }
}
