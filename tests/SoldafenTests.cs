using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 077's services (rest/services/soldafen.svc): a device's repair history (the temporary repair events of the device
    /// or near its place).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class SoldafenTests
    {
        private static XElement Call(string query)
        {
            return XElement.Parse(Site.Get("/rest/services/soldafen.svc/" + query));
        }

        private static string V(XElement e, string name)
        {
            return e.Descendants().First(d => d.Name.LocalName == name).Value;
        }

        /// <summary>
        /// The device's own events and those reported within 50 of its place are listed (a farther, a void and a deleted
        /// one are not); a request without the layer, the device or its place is refused.
        /// </summary>
        [Test]
        public void ADevicesRepairsAreItsOwnAndThoseNearItAndTheDeviceMustBeNamed()
        {
            string device = "V" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string near = device + "-near", own = device + "-own";
            Execute("INSERT INTO 绍兴临时事件表 (事件编号, 事件状态, 类型, GIS编号, GIS图层, 坐标位置, 地址, 事件描述, 上报人名称, 上报时间, 是否删除) VALUES " +
                    "(@p0, '处理中', '漏水', @p1, '阀门', '81230.5,52310.5', '甲路', '漏了', '张三', '2031-03-01 10:00:00', 0), " +
                    "(@p2, '处理中', '隐患点', NULL, NULL, '81210,52330', '乙路', '近处', '李四', '2031-03-02 10:00:00', NULL), " +
                    "(@p3, '处理中', '隐患点', NULL, NULL, '81290,52340', '丙路', '远处', '王五', '2031-03-03 10:00:00', NULL), " +
                    "(@p4, '无效', '漏水', @p1, '阀门', '81230,52310', '丁路', '无效', '赵六', '2031-03-04 10:00:00', NULL), " +
                    "(@p5, '处理中', '漏水', @p1, '阀门', '81230,52310', '戊路', '删了', '钱七', '2031-03-05 10:00:00', 1)",
                    own, device, near, device + "-far", device + "-void", device + "-deleted");
            XElement history = Call("CaseManage/GetDeviceRepairHis?layerName=" + Uri.EscapeDataString("阀门") + "&gisKeyValue=" + device + "&gisPos=81230,52310");
            Assert.That(V(history, "statusCode"), Is.EqualTo("0000"));
            XElement repairs = history.Descendants().Single(d => d.Name.LocalName == "DeviceRepairHis" && V(d, "eventType") == "临时维修");
            Assert.That(repairs.Descendants().Where(d => d.Name.LocalName == "eventCode").Select(d => d.Value), Is.EqualTo(new[] { near, own }));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=&gisKeyValue=" + device + "&gisPos=81230,52310"), "errMsg"), Is.EqualTo("设备图层名称不能为空"));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=x&gisKeyValue=&gisPos=81230,52310"), "errMsg"), Is.EqualTo("设备编号或GUID不能为空"));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=x&gisKeyValue=" + device + "&gisPos="), "errMsg"), Is.EqualTo("设备坐标位置不能为空"));
        }

        /// <summary>
        /// An area of the user's station is listed with its key points once set patrolled; an area that does not exist
        /// cannot be set.
        /// </summary>
        [Test]
        public void AnAreaSetPatrolledIsListedWithItsKeyPoints()
        {
            int id = new Random().Next(7700000, 7799999);
            string station = "站" + id;
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, @p1, @p1)", id, "巡" + id);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, @p1, 2)", id, station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", id);
            Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST, Station, ParentID, Area) VALUES (@p0, '', 1, 1, @p1, 0, 12.5)", "区" + id, "," + station + ",");
            int area = Convert.ToInt32(Scalar("SELECT MAX(ID) FROM CIV_PATROL_AREA WHERE NAME = @p0", "区" + id));
            Execute("INSERT INTO CIV_PATROL_KEYPOINT (Geometry, AreaID) VALUES ('1,2', @p0), ('3,4', @p0)", area);
            JToken set = JsonService.Get("soldafen", "SetArea2Type?areaId=" + area + "&checkedflag=true&type=" + JsonService.Q("巡检") + "&uid=" + id + "&userName=x");
            Assert.That((string)set["statusCode"], Is.EqualTo("0000"), set.ToString());
            JToken info = JsonService.Get("soldafen", "FetchAreaList?UserID=" + id + "&station=" + JsonService.Q(station) + "&areaType=1")["getMe"].Single();
            Assert.That(new[] { (string)info["Name"], (string)info["isPatrol"], (string)info["Points"] }, Is.EqualTo(new[] { "区" + id, "1", "1,2|3,4" }));
            JToken refused = JsonService.Get("soldafen", "SetArea2Type?areaId=" + (area + 100000) + "&checkedflag=true&type=" + JsonService.Q("巡检") + "&uid=" + id + "&userName=x");
            Assert.That((string)refused["statusCode"] + " " + (string)refused["errMsg"], Is.EqualTo("0001 当前区域异常"));
        }
    }
}
