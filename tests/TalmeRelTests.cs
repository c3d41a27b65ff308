using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 071's gathering statistics (rest/services/talmerel.svc): a station's gathering projects (302's CIV_PATROL_ATT_PROJECT
    /// with their data CIV_PATROL_ATT_REPORT) counted on the layers of a network of the map service (pipenet's 给水管网):
    /// the points of each point layer and the lines' lengths from their GPS ends.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TalmeRelTests
    {
        private const string Service = "/rest/services/talmerel.svc/";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        /// <summary>A project of the station in the network given, gathered by the man given: two valves and a pipe 111.3 m long.</summary>
        private static void Project(string station, string gatherer, string networkClass)
        {
            string pojNo = "TR" + Guid.NewGuid().ToString("N").Substring(0, 10);
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 采集人名称, 处理站点, 上报时间, NetworkClass, 是否删除) VALUES (@p0, @p1, N'采集中', @p2, @p3, '2031-03-01', @p4, 0)",
                pojNo, gatherer + "工程", gatherer, station, networkClass);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", pojNo));
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, GeomType, LayerName, NewGeom, 经纬度, 是否删除) VALUES " +
                "(@p0, 'V1', N'管点', N'给水阀门', '0,0', '30,114,0', 0), (@p0, 'V2', N'管点', N'给水阀门', '0,111', '30.001,114,0', 0), " +
                "(@p0, 'V2-V1', N'管线', N'给水管线', '0,0|0,111', '30,114,0|30.001,114,0', 0), (@p0, 'X1', N'管点', N'阀门', '5,5', '30,114,0', 0)", id);
        }

        private static string Statis(string station, string gatherer, string networkClass, string mapName)
        {
            return Site.Get(Service + "GisPorject/ProjecStatis?userId=&station=" + Q(station) + "&gisGatherMan=" + Q(gatherer) + "&gisProjectStatus=&dateFrom=&dateTo=" +
                "&netWorkClass=" + Q(networkClass) + "&mapName=" + mapName);
        }

        [Test]
        public void AStationsProjectsAreCountedOnTheLayersOfTheirNetwork()
        {
            string station = "站点_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Project(station, "甲" + station, "给水管网");
            Project(station, "乙" + station, "排水管网");

            JToken statis = JToken.Parse(Statis(station, "", "给水管网", "pipenet"));
            Assert.AreEqual("0000", (string)statis["say"]["statusCode"], (string)statis["say"]["errMsg"]);
            JToken project = statis["getMe"].Single();
            Assert.AreEqual("甲" + station, (string)project["gatherMan"]);
            Assert.AreEqual(2, (int)project["points"].Single(p => (string)p["Key"] == "给水阀门")["Value"]);
            Assert.AreEqual(111.3, (double)project["lines"].Single(p => (string)p["Key"] == "给水管线")["Value"]);
            Assert.AreEqual(0.0, (double)project["lines"].Single(p => (string)p["Key"] == "给水支线")["Value"]);
            Assert.IsFalse(project["points"].Any(p => (string)p["Key"] == "阀门"));

            Assert.AreEqual(0, JToken.Parse(Statis(station, "乙" + station, "给水管网", "pipenet"))["getMe"].Count());
            StringAssert.Contains("数据服务不存在", Statis(station, "", "给水管网", "nomap" + station.Length));
        }
    }
}
