/*
 * Exercises the map side of the service against a live site. SaveArea posts polygon rings and an
 * extent as a form, and the areaID it returns is then used to create a project on that area. The
 * first test saves, reads, reshapes and queries one area through its project. The second writes a
 * mapping task's measured point straight into the tables, then finds it by code, type, date window
 * and a user's step.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's map side: a project's area drawn and kept, the projects and mapping points found by their values, a mapper's tasks.</summary>
    public partial class ValsaTixTests
    {
        /// <summary>
        /// An empty areaID makes the service create an area and return its new areaID, and an
        /// existing id makes it replace that area's rings and extent, as the first test shows. Only
        /// the rings and extent are escaped; the id is appended as given.
        /// </summary>
        private static JToken SaveArea(string rings, string extent, string areaID)
        {
            string form = "AreaRings=" + Uri.EscapeDataString(rings) + "&Extent=" + Uri.EscapeDataString(extent) + "&AreaID=" + areaID;
            return Parse("SaveProjectArea", Site.Post(Svc + "SaveProjectArea?f=json", form, "application/x-www-form-urlencoded"));
        }

        [Test]
        public void AProjectsAreaIsDrawnKeptAndFound()
        {
            JToken saved = SaveArea("0,0;10,0;10,10;0,10", "0,0,10,10", "");
            Assert.That((bool)saved["isSuccess"], Is.True, saved.ToString());
            string area = (string)saved["areaID"];
            string name = ProjectFlowData.Unique("燃气区域");
            // The saved area's id goes in as GeoID, which is what lets the area read below report
            // this project's state. The reply's first element is the new project id.
            int project = (int)Me(Post("CreateFreshProject", new { ProjectName = name, ApprovalMan = "测试甲", ApprovalManID = UserA, UseGasType = "居民", GeoID = area }))[0];

            JToken read = Get("GetProjectArea?areaID=" + area);
            Assert.That((bool)read["isSuccess"], Is.True);
            Assert.That((string)read["areaRings"], Is.EqualTo("0,0;10,0;10,10;0,10"));
            Assert.That((string)read["PROJECTSTATE"], Is.EqualTo("立项"));
            Assert.That((bool)Get("GetProjectArea?areaID=-1")["isSuccess"], Is.False);
            Assert.That((bool)SaveArea("0,0;20,0;20,20", "0,0,20,20", area)["isSuccess"], Is.True);
            Assert.That((string)Get("GetProjectArea?areaID=" + area)["areaRings"], Is.EqualTo("0,0;20,0;20,20"));
            // The second save's extent reaches the geometry table's bounds, so XMAX goes from 10
            // to 20.
            Assert.That(WorkflowData.Scalar("SELECT XMAX FROM CIV_RENTELIN_PROJECT_GEOM WHERE ID = @p0", area), Is.EqualTo(20.0));

            Assert.That(Get("GetExistingValue?field=PROJECTSTATE")["values"].Select(v => (string)v), Does.Contain("立项"));
            // A field value with anything after the column name, such as the appended ";drop", is
            // refused with 参数错误 instead of a value list.
            Assert.That((string)Get("GetExistingValue?field=PROJECTSTATE;drop")["errMsg"], Is.EqualTo("参数错误"));
            JToken found = Get("queryProjectAreaByCondition?projectName=" + name + "&projectState=立项&contact=&supervision=&construct=&EASCode=&projectType=");
            Assert.That((bool)found["isSuccess"], Is.True, found.ToString());
            Assert.That(found["list"].Select(p => (string)p["GEOMETRY"]), Is.EqualTo(new[] { "0,0;20,0;20,20" }));
            // The filters combine, so the same name with another state matches nothing.
            Assert.That(Get("queryProjectAreaByCondition?projectName=" + name + "&projectState=在建&contact=&supervision=&construct=&EASCode=&projectType=")["list"], Is.Empty);
            Assert.That(project, Is.GreaterThan(0));
        }

        [Test]
        public void MappingPointsAndAMappersTasksAreFound()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("测绘任务", 9618);
            // Gives the project a geometry row of its own before the mapping task is created on
            // it.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_GEOM (PROJECTID, TYPE, GEOMETRY, XMIN, YMIN, XMAX, YMAX) VALUES (@p0, '1', '0,0;1,1', 0, 0, 1, 1)", project);
            string code = ProjectFlowData.Unique("CH");
            int task = (int)Me(Post("MapingTask/BaseMapingTask", new { ProjectID = project.ToString(), LaunchMan = "测试甲", LaunchManID = UserA, MapingCode = code, MapingType = "标志桩", PressLevel = "中压" }))[0];
            // Sets the task as measured, with a position and an import time inside the date window
            // queried below, and EXIST 1, so the point query can find it.
            WorkflowData.Execute("UPDATE CIV_RENTELIN_PROJECT_MAPPING_INFO SET MAPPINGSTATE = N'已测', MAPPINGPOSITION = '5,5', IMPORTTIME = '2024-06-02 10:00:00', EXIST = 1 WHERE ID = @p0", task);
            Assert.That((int)Me(Post("MapingTask/StartMapingTask", new { ID = task, ProjectID = project.ToString(), LaunchManID = UserA, PriveligeMan = UserB }))[0], Is.EqualTo(1));

            JToken points = Get("queryMappingPointByCondition?code=" + code + "&type=标志桩&state=&startDate=2024-06-01&endDate=2024-06-03");
            Assert.That((bool)points["isSuccess"], Is.True, points.ToString());
            Assert.That(points["list"].Select(p => (string)p["MAPPINGPOSITION"]), Is.EqualTo(new[] { "5,5" }));
            // The same code searched in a later date window matches nothing.
            Assert.That(Get("queryMappingPointByCondition?code=" + code + "&type=&state=&startDate=2024-07-01&endDate=2024-07-03")["list"], Is.Empty);
            Assert.That(Get("GetExistingValue?field=MAPPINGCODE")["values"].Select(v => (string)v), Does.Contain(code));

            JToken tasks = Get("GetMappingTask?userID=" + UserB + "&activeName=审核");
            Assert.That((bool)tasks["isSuccess"], Is.True, tasks.ToString());
            // Single requires exactly one task entry for this project in UserB's list.
            JToken mine = tasks["list"].Single(t => (string)t["ProjectID"] == project.ToString());
            Assert.That((string)mine["MappingState"], Is.EqualTo("已测"));
            Assert.That((string)Get("GetMappingTask?userID=" + UserB + "&activeName=")["errMsg"], Is.EqualTo("参数错误"));
        }
    }
}
