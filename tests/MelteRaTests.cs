/*
 * Drives the REST service under /MelteRa/REST.svc/ over HTTP through Site.Get and parses each
 * answer as JSON, reading its success, message and data fields. The coordinate test chains
 * conversions: the plane point from one endpoint is fed into the reverse and Mercator endpoints,
 * and each round trip must land within a tolerance. The case, department and patrol tests first
 * insert rows through WorkflowData.Execute under a name from ProjectFlowData.Unique, so that their
 * assertions match only their own rows. The GIS test puts the map named sample with GisMaps.Put
 * before querying a feature by its id.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 290's open interface (MelteRa/REST.svc): coordinates between the map's plane and the GPS, online-map and web
    /// Mercator systems, the departments, a case's steps with the time each took, the patrol areas and a GIS layer's
    /// features on the GIS server stand-in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MelteRaTests
    {
        /// <summary>
        /// Queries are appended to this prefix, which already ends with a slash, so every query
        /// here starts with its operation group and has no leading slash.
        /// </summary>
        private const string Svc = "/MelteRa/REST.svc/";

        /// <summary>
        /// Parses the answer without checking success, so that tests expecting a refusal can read
        /// success and message themselves; JToken.Parse throws if the page is not JSON.
        /// </summary>
        private static JToken Json(string query)
        {
            return JToken.Parse(Site.Get(Svc + query));
        }

        /// <summary>
        /// Asserts success first and shows the service's message if it fails, then reads two
        /// numbers from data; the GPS answer is read with lon and lat, so index 0 holds the
        /// longitude there.
        /// </summary>
        private static double[] XY(JToken answer, string x = "x", string y = "y")
        {
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
            return new[] { (double)answer["data"][x], (double)answer["data"][y] };
        }

        [Test]
        public void APlanePointGoesToTheGpsAndTheWebMercatorAndBackAndAMissingCoordinateIsRefused()
        {
            // Every call passes an empty mapName, so the conversions all use the same map argument
            // and the plane point can be fed back unchanged.
            double[] plane = XY(Json("ToolOper/WgsGpsToGisXY?lat=30.2&lon=120.1&mapName="));
            double[] wgs = XY(Json("ToolOper/GisXYToWgsGps?x=" + plane[0] + "&y=" + plane[1] + "&mapName="), "lon", "lat");
            // A tolerance of 1e-5 degrees is about a metre, so the GPS round trip must come back
            // almost exactly.
            Assert.That(wgs[0], Is.EqualTo(120.1).Within(1e-5));
            Assert.That(wgs[1], Is.EqualTo(30.2).Within(1e-5));
            // The web Mercator is on the online maps' offset grid: a few hundred metres from the GPS point's.
            double[] mercator = XY(Json("ToolOper/GisXYToWebMercator?x=" + plane[0] + "&y=" + plane[1] + "&mapName="));
            // Plain Mercator x for longitude 120.1 is 120.1 × π/180 × 6378137, about 13,369,000 m;
            // the answer must lie within 1000 m of that value but not within 100 m of it, so an
            // unshifted conversion fails.
            Assert.That(mercator[0], Is.EqualTo(120.1 * Math.PI / 180 * 6378137).Within(1000).And.Not.EqualTo(120.1 * Math.PI / 180 * 6378137).Within(100));
            // Converting the Mercator point back must reproduce the plane point within 0.5 on each
            // axis.
            double[] back = XY(Json("ToolOper/WebMercatorToGisXY?x=" + mercator[0] + "&y=" + mercator[1] + "&mapName="));
            Assert.That(back[0], Is.EqualTo(plane[0]).Within(0.5));
            Assert.That(back[1], Is.EqualTo(plane[1]).Within(0.5));
            // An empty lat is answered as JSON with success false, not with an error page, because
            // Json would throw on an error page.
            JToken refused = Json("ToolOper/WgsGpsToGisXY?lat=&lon=120.1&mapName=");
            Assert.That((bool)refused["success"], Is.False);
            // The reverse Mercator call refuses an empty x with this exact message.
            Assert.That((string)Json("ToolOper/WebMercatorToGisXY?x=&y=1&mapName=")["message"], Is.EqualTo("x,y必须有值！"));
        }

        [Test]
        public void ACasesStepsComeInOrderWithTheMinutesEachTookAndACaseMustBeNamed()
        {
            // A unique case number keeps this case's rows apart from other rows in the shared
            // tables.
            string caseNo = ProjectFlowData.Unique("MR");
            // The finished step runs from 08:00 to 09:30, so its stay time must come out as 90
            // minutes.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (案件编号, 案件名称, ID0, 承办人ID, 承办时间, 办结时间, 承办意见, 移交方向) VALUES (@p0, N'案', 9100001, 0, '2025-01-01 08:00:00', '2025-01-01 09:30:00', N'派出', 1)", caseNo);
            // The step in progress started at 09:30 and has no end time, so its stay is checked
            // only to exceed 90.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (案件编号, 案件名称, ID0, 承办人, 承办人ID, 承办时间, 活动名称) VALUES (@p0, N'案', 9100002, N'维修员', 0, '2025-01-01 09:30:00', N'处理')", caseNo);
            JToken log = Json("CaseOper/GetCaseFlowLog?caseNo=" + caseNo);
            Assert.That((bool)log["success"], Is.True);
            // Steps are numbered from 1 in order: first the LANDFLOWGLOB row with its opinion,
            // then the FLOWDOINGCASE row with an empty opinion.
            Assert.That(log["data"].Select(s => (int)s["index"] + ":" + (string)s["status"] + ":" + (string)s["opinion"]), Is.EqualTo(new[] { "1:已办:派出", "2:在办:" }));
            Assert.That((string)log["data"][0]["stayTime"], Is.EqualTo("90"));
            Assert.That(double.Parse((string)log["data"][1]["stayTime"]), Is.GreaterThan(90));
            // An empty case number is refused.
            Assert.That((bool)Json("CaseOper/GetCaseFlowLog?caseNo=")["success"], Is.False);
        }

        [Test]
        public void TheDepartmentsOfUsersAndTheTopPatrolAreasAreListed()
        {
            string name = ProjectFlowData.Unique("部门");
            // A code of its own: the departments of 类型 1 are looked up by their codes, each once (136's construction units).
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 类型, 编码) VALUES (@p0, 1, @p0)", name);
            // The user has the same name as the department, so the role link below can find both
            // rows by that one value.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", name);
            // MAX reduces each side to a single id, so exactly one role row is inserted even if
            // the name matched several rows.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT MAX(u.用户ID), MAX(g.机构ID) FROM FLOW_USERS u, FLOW_GROUPS g WHERE u.名称 = @p0 AND g.名称 = @p0", name);
            // The department list holds plain name strings.
            Assert.That(Json("BaseInfo/GetDepartList")["data"].Select(d => (string)d), Does.Contain(name));
            // Two areas are inserted: the first has IsExist 1 and the user name wrapped in commas,
            // the second has the suffixed name and IsExist 0.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (Name, AreaPolygon, AreaType, IsExist, ParentID, UserNames) VALUES (@p0, '', 0, 1, 0, @p1), (@p2, '', 0, 0, 0, '')", name, "," + name + ",", name + "旧");
            JToken areas = Json("PatrolOper/GetPatrolAreaList?areaName=" + Q(name) + "&type=&station=");
            // Only the first area comes back, and its man field holds the name without the
            // surrounding commas.
            Assert.That(areas["data"].Select(a => (string)a["areaName"] + ":" + (string)a["man"]), Is.EqualTo(new[] { name + ":" + name }));
            // The area with IsExist 0 is left out even when it is searched for by its own name.
            Assert.That(Json("PatrolOper/GetPatrolAreaList?areaName=" + Q(name + "旧") + "&type=&station=")["data"], Is.Empty);
        }

        [Test]
        public void ThePatrolDepartmentTreeHoldsEachDepartmentUnderItsParentAlone()
        {
            // A random base id seeded from a fresh Guid, so reruns do not collide; the user takes
            // the base id, and the groups take base through base + 3.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(7000000, 7999999);
            string name = ProjectFlowData.Unique("巡检");
            // A root of one segment, a top department of two and its child of three.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, INDEXORDER) VALUES (@p0, @p1, @p2, 1, 1), (@p3, @p4, @p5, 1, 1), (@p6, @p7, @p8, 1, 1)",
                user, name + "公司", "R" + user, user + 1, name + "队", "R" + user + "-1", user + 2, name + "组", "R" + user + "-1-1");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, name);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, INDEXORDER) VALUES (@p0, N'巡检员', @p1, 2, 1)", user + 3, "2-" + user);
            // The user is linked to the top department (base + 1) and to the 类型 2 group (base +
            // 3), but not to the root or the child.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2)", user, user + 1, user + 3);
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_NUMBER) VALUES (@p0)", "139" + user);
            // The patrolman row finds the phone just inserted by its number.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, PHONE_ID, EXIST) VALUES (@p0, 1, (SELECT MAX(PHONE_ID) FROM PATROL_PHONE WHERE PHONE_NUMBER = @p1), 1)", user, "139" + user);
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (@p0, '2030-03-01 08:00:00', '10.5,20.5')", user);
            JToken tree = Json("BaseInfo/GetPatrolDepartTree?roleFilter=&type=");
            Assert.That((bool)tree["success"], Is.True, (string)tree["message"]);
            // Single fails if the top department is missing from the top level of the tree or
            // appears there more than once.
            JToken top = tree["data"].Single(d => (string)d["name"] == name + "队");
            // Only the user linked to this department is listed under it.
            Assert.That(top["userList"].Select(u => (string)u["name"]), Is.EqualTo(new[] { name }));
            // The child department is the department's only sub-department.
            Assert.That(top["departList"].Select(d => (string)d["name"]), Is.EqualTo(new[] { name + "组" }));
        }

        [Test]
        public void AGisLayersFeaturesAreQueriedByTheirIds()
        {
            // The query URL carries the map name, layer 0 and the ids to fetch.
            GisMaps.Put("sample");
            JToken found = Json("GisOper/sample/0/Query?objectIds=2");
            // Only the feature with id 2 comes back, identified by its 编号 attribute.
            Assert.That(found["data"]["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "V2" }));
        }
    }
}
