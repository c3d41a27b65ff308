/*
 * Drives the patrol service end to end. Tests seed rows straight into tables with WorkflowData,
 * call operations by GET query or by POST body, and check both the XML answers and the rows behind
 * them. NewPlan builds a complete plan through the service itself; NewPatroller adds a user with
 * department, role, phone and last position; NewTask hangs a task with feedback off a plan for
 * that user. Names come from ProjectFlowData.Unique and user IDs are random, so reruns against the
 * same database don't clash. The trace-settings test restores a configuration file that the
 * service rewrites.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 319's patrol service (Services/Peldavia_MapGISCitySvr_NewPatrol/REST/NewPatrolREST.svc) through 260's plug-in NewPatrol
    /// (ConfCenter's Assembly.xml): the plans with their types, areas, routes and equipment, a plan's edit, the tasks and their
    /// feedback, the patrollers, their traces and online time, the departments and the events.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class NewPatrolTests
    {
        /// <summary>
        /// Base path of the service. Call and Post append an operation name and its query to it.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_NewPatrol/REST/NewPatrolREST.svc/";

        /// <summary>
        /// Sends a GET for an operation with its query string and hands the reply to Xml, so every
        /// assertion reads an element.
        /// </summary>
        private static XElement Call(string query)
        {
            return Xml(Site.Get(Svc + query));
        }

        /// <summary>
        /// Posts the body with a text/plain content type rather than a form encoding; the
        /// operations still read their named fields from it. The body may be key=value pairs or
        /// JSON, depending on the operation.
        /// </summary>
        private static XElement Post(string op, string form)
        {
            return Xml(Site.Post(Svc + op, form, "text/plain"));
        }

        /// <summary>
        /// Percent-escapes a value for a query or body. This is needed for the Chinese names and
        /// for the separators inside coordinate, entity and position lists.
        /// </summary>
        private static string E(string text)
        {
            return Uri.EscapeDataString(text);
        }

        /// <summary>
        /// Runs a scalar query and returns the result as a string, so IDs compare directly with
        /// values read from XML. Convert.ToString turns a null result into an empty string.
        /// </summary>
        private static string Id(string sql, params object[] values)
        {
            return Convert.ToString(WorkflowData.Scalar(sql, values));
        }

        /// <summary>The plan kind 设备巡检 (a parent type), made once.</summary>
        private static string EquipmentKind()
        {
            // The insert runs on every call. Once the kind exists, the service refuses the
            // duplicate name, and the lowest ID under parent 0 is taken, so every plan shares one
            // kind.
            Call("InsertPlanType?Pid=0&PlanType=" + E("设备巡检"));
            return Id("SELECT MIN(ID) FROM PATROL_PLANTYPE WHERE PID = 0 AND PLANTYPE = N'设备巡检'");
        }

        /// <summary>
        /// A plan of a type of its own under 设备巡检, made by user 9501, with an area, a route, two valves 11 and 12 in an
        /// equipment area and a daily cycle: its ID, type, area, route, equipment, cycle and equipment area.
        /// </summary>
        private static string[] NewPlan(string name)
        {
            // Each plan gets a type of its own, named after the plan, under the shared kind. The
            // new type's ID comes from the answer.
            string type = V(Call("InsertPlanType?Pid=" + EquipmentKind() + "&PlanType=" + E(name)), "ID");
            // The cycle goes straight into the table with length 1 and unit '2'. It takes the
            // plan's unique name so the next query finds exactly this row.
            WorkflowData.Execute("INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT) VALUES (@p0, 1, '2')", name);
            string cycle = Id("SELECT ID FROM PATROL_PLANCYCLE WHERE PLANCYCLE = @p0", name);
            // Area type 1 is the patrol area. Its ring repeats its first point at the end, and
            // GetPlan returns this string unchanged as AreaRange.
            string area = V(Call("AddPatrolArea?AreaName=" + E(name) + "&AreaRings=" + E("0,0;10,0;10,10;0,0") + "&AreaType=1&PatrolmanID=&ParentID=&f="), "AreaID");
            // The equipment area is a type 2 area; the equipment record refers to it by the AreaID
            // returned here.
            string equipArea = V(Call("AddPatrolArea?AreaName=" + E(name + "设备") + "&AreaRings=" + E("0,0;5,0;5,5;0,0") + "&AreaType=2&PatrolmanID=&ParentID=&f="), "AreaID");
            // The route is posted with an empty PATHPOLY; only its range is checked later.
            string path = V(Post("InsertPlanPath?f=", "PATHNAME=" + E(name) + "&PATHRANGE=" + E("1,1;9,9") + "&PATHPOLY="), "ID");
            // Two entities go with two positions separated by *. The record stores the type, the
            // entity list, the area ID and the positions as given.
            string equips = V(Call("InsertPlanEquips?Etypes=" + E("阀门") + "&Eentities=11,12&Earea=" + equipArea + "&Epos=" + E("1,1*2,2")), "ID");
            // No pipe record is given, so the plan covers equipment only. AllowSameName=false
            // makes a second plan of this name fail, and PlanMakerID 9501 is the maker that
            // GetPatrolPathByUser filters on.
            XElement plan = Call("InsertPlan?PLANNAME=" + E(name) + "&PLANTYPEID=" + type + "&AREAID=" + area + "&PATHID=" + path + "&EQUIPENTITYIDS=" + equips +
                "&PipeEntityID=&ISFEEDBACK=1&PLANMAKER=" + E("测试甲") + "&PLANCYCLEID=" + cycle + "&ISOPEN=1&ISTEMP=0&AllowSameName=false&PlanMakerID=9501");
            // Every later step needs the plan, so the service's Msg is shown if the insert fails.
            Assert.That(V(plan, "IsSuccess"), Is.EqualTo("true"), V(plan, "Msg"));
            // Callers index this array: 0 plan, 1 type, 2 patrol area, 3 route, 4 equipment, 5
            // cycle, 6 equipment area.
            return new[] { V(plan, "ID"), type, area, path, equips, cycle, equipArea };
        }

        [Test]
        public void PlansAreMadeFoundChangedAndRetired()
        {
            string name = ProjectFlowData.Unique("计划");
            string[] plan = NewPlan(name);
            string id = plan[0];
            // The second plan of the same name is refused even though it has no area, route or
            // equipment.
            XElement again = Call("InsertPlan?PLANNAME=" + E(name) + "&PLANTYPEID=" + plan[1] + "&AREAID=&PATHID=&EQUIPENTITYIDS=&PipeEntityID=&ISFEEDBACK=1&PLANMAKER=&PLANCYCLEID=" + plan[5] +
                "&ISOPEN=1&ISTEMP=0&AllowSameName=false&PlanMakerID=0");
            Assert.That(V(again, "Msg"), Is.EqualTo("此特定计划名称已经被存在，请更换名称！"));
            // Adding the same type name under the same kind again is refused in the same way.
            Assert.That(V(Call("InsertPlanType?Pid=" + EquipmentKind() + "&PlanType=" + E(name)), "Msg"), Is.EqualTo("此巡检计划类型已经被存在，请更换！"));

            // flag=0 looks plans up by ID. The answer carries the rings of the area and equipment
            // area and the route's range, not just their IDs.
            XElement found = All(Call("GetPlan?IDListORName=" + id + "&flag=0"), "PatrolPlanbase").Single();
            Assert.That(new[] { V(found, "PLANNAME"), V(found, "AreaRange"), V(found, "PathRange"), V(found, "EQUIP_ENTITIES"), V(found, "EQUIP_POS"), V(found, "EquipAREA") },
                Is.EqualTo(new[] { name, "0,0;10,0;10,10;0,0", "1,1;9,9", "11,12", "1,1*2,2", "0,0;5,0;5,5;0,0" }));
            // flag=1 looks plans up by name, here through a POST, and must find only this plan.
            Assert.That(All(Post("GetPlan?f=", "IDListORName=" + E(name) + "&flag=1"), "PatrolPlanbase").Select(p => V(p, "ID")), Is.EqualTo(new[] { id }), "by its name");

            string renamed = name + "改";
            // An update passes every ID again and changes the maker from 测试甲 to 测试乙. GetPlan reads
            // the change back.
            Assert.That(V(Call("UpdatePlan?ID=" + id + "&PLANNAME=" + E(renamed) + "&PLANTYPEID=" + plan[1] + "&AREAID=" + plan[2] + "&PATHID=" + plan[3] + "&EQUIP_ENTITYIDS=" + plan[4] +
                "&PipeEntityID=0&ISFEEDBACK=0&PLAN_MAKER=" + E("测试乙") + "&PLANCYCLEID=" + plan[5] + "&ISOPEN=1"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(V(Call("GetPlan?IDListORName=" + id + "&flag=0"), "PLAN_MAKER"), Is.EqualTo("测试乙"));
            // Leaving the area ID empty fails the whole update instead of clearing the area.
            XElement blank = Call("UpdatePlan?ID=" + id + "&PLANNAME=" + E(renamed) + "&PLANTYPEID=" + plan[1] + "&AREAID=&PATHID=" + plan[3] + "&EQUIP_ENTITYIDS=" + plan[4] +
                "&PipeEntityID=0&ISFEEDBACK=0&PLAN_MAKER=x&PLANCYCLEID=" + plan[5] + "&ISOPEN=1");
            Assert.That(V(blank, "IsSuccess"), Is.EqualTo("false"), "every number is needed");

            // A second plan is posted so that renaming it onto the first plan's current name can
            // be tried.
            string posted = V(Post("InsertPlan?f=", "PLANNAME=" + E(name + "乙") + "&PLANTYPEID=" + plan[1] + "&AREAID=" + plan[2] + "&PATHID=&EQUIPENTITYIDS=&PipeEntityID=&ISFEEDBACK=0&PLANMAKER=a&PLANCYCLEID=" + plan[5] +
                "&ISOPEN=1&ISTEMP=0&AllowSameName=false&PlanMakerID=9501"), "ID");
            // A name another plan already holds is refused with the same message used for a plan
            // that doesn't exist.
            Assert.That(V(Post("UpdatePlan?f=", "ID=" + posted + "&PLANNAME=" + E(renamed) + "&PLANTYPEID=" + plan[1] + "&AREAID=" + plan[2] + "&PATHID=0&EQUIP_ENTITYIDS=0&PipeEntityID=0&ISFEEDBACK=0&PLAN_MAKER=b&PLANCYCLEID=" +
                plan[5] + "&ISOPEN=1"), "Msg"), Is.EqualTo("此计划不存在或者此计划名已被占用，请更换！"), "another plan's name");
            // A name no plan holds goes through, even with ISOPEN 0 and zero route and equipment
            // IDs.
            Assert.That(V(Post("UpdatePlan?f=", "ID=" + posted + "&PLANNAME=" + E(name + "丙") + "&PLANTYPEID=" + plan[1] + "&AREAID=" + plan[2] + "&PATHID=0&EQUIP_ENTITYIDS=0&PipeEntityID=0&ISFEEDBACK=0&PLAN_MAKER=b&PLANCYCLEID=" +
                plan[5] + "&ISOPEN=0"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(V(Call("GetPlan?IDListORName=" + posted + "&flag=0"), "PLANNAME"), Is.EqualTo(name + "丙"));

            // One bad entry in the list fails the delete as a whole, and the good ID stays in
            // place.
            Assert.That(V(Call("DelPlan?IDList=" + id + ",x"), "IsSuccess"), Is.EqualTo("false"));
            Assert.That(All(Call("GetPlan?IDListORName=" + id + "&flag=0"), "PatrolPlanbase"), Has.Length.EqualTo(1), "a bad list retires none");
            // A clean list retires the plan, after which GetPlan returns nothing for its ID.
            Assert.That(V(Post("DelPlan?f=", "IDList=" + id), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(All(Call("GetPlan?IDListORName=" + id + "&flag=0"), "PatrolPlanbase"), Is.Empty);
        }

        [Test]
        public void PlanEquipmentIsKeptChangedAndDeletedWithItsArea()
        {
            string name = ProjectFlowData.Unique("设备区");
            string area = V(Call("AddPatrolArea?AreaName=" + E(name) + "&AreaRings=" + E("0,0;3,0;3,3;0,0") + "&AreaType=2&PatrolmanID=&ParentID=&f="), "AreaID");
            // Entity groups are separated by |, and positions are grouped the same way. Both
            // strings are stored and returned exactly as sent.
            XElement added = Post("InsertPlanEquips?f=", "Etypes=" + E("消火栓") + "&Eentities=" + E("31,32|33") + "&Earea=" + area + "&Epos=" + E("1,1*2,2|3,3"));
            string id = V(added, "ID");
            Assert.That(V(added, "IsSuccess"), Is.EqualTo("true"));
            // EquipAREA in the answer holds the area's ring rather than its ID.
            XElement kept = All(Call("GetPatrolequips?ID=" + id), "Patrolequipsbase").Single();
            Assert.That(new[] { V(kept, "EQUIP_TYPE"), V(kept, "EQUIP_ENTITIES"), V(kept, "EquipAREA"), V(kept, "EQUIP_POS") },
                Is.EqualTo(new[] { "消火栓", "31,32|33", "0,0;3,0;3,3;0,0", "1,1*2,2|3,3" }));

            // The update replaces the type and the entity list while keeping the same area.
            Assert.That(V(Call("UpdatePlanEquips?ID=" + id + "&EQUIP_TYPE=" + E("阀门") + "&EQUIP_ENTITIES=41&EquipAREA=" + area), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(V(Post("GetPatrolequips?f=", "ID=" + id), "EQUIP_ENTITIES"), Is.EqualTo("41"));
            // An ID with no record is refused with the area message.
            Assert.That(V(Post("UpdatePlanEquips?f=", "ID=-5&EQUIP_TYPE=x&EQUIP_ENTITIES=1&EquipAREA=" + area), "Msg"), Is.EqualTo("此特定区域不存在或者区域名已存在，请更换！"));

            Assert.That(V(Call("DelPlanEquips?ID=" + id), "IsSuccess"), Is.EqualTo("true"));
            // Deleting equipment also deletes its equipment area row, so no row with that area ID
            // is left.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROL_PLANAREA WHERE ID = @p0", area), Is.EqualTo(0), "its equipment area goes with it");
            // A second delete of the same ID finds nothing and is refused.
            Assert.That(V(Post("DelPlanEquips?f=", "ID=" + id), "Msg"), Is.EqualTo("此特定区域不存在，请更换！"));
        }

        [Test]
        public void PatrolAreasAreAddedListedChangedAndDeleted()
        {
            string name = ProjectFlowData.Unique("片区");
            // A top-level type 1 area with patroller 9501 and no parent. Its AreaID becomes the
            // parent of the next areas.
            XElement top = Call("AddPatrolArea?AreaName=" + E(name) + "&AreaRings=" + E("0,0;1,1;0,0") + "&AreaType=1&PatrolmanID=9501&ParentID=&f=");
            string parent = V(top, "AreaID");
            // The area operations answer Success and Errmsg, not the IsSuccess and Msg of the plan
            // operations.
            XElement child = Post("AddPatrolArea?f=", "AreaName=" + E(name + "子") + "&AreaRings=" + E("0,0;1,1;0,0") + "&AreaType=3&PatrolmanID=9502&ParentID=" + parent);
            Assert.That(V(child, "Success"), Is.EqualTo("true"), V(child, "Errmsg"));
            // A second child with the same name under the same parent is refused, whatever its
            // rings.
            Assert.That(V(Call("AddPatrolArea?AreaName=" + E(name + "子") + "&AreaRings=x&AreaType=3&PatrolmanID=&ParentID=" + parent + "&f="), "Errmsg"), Is.EqualTo("已存在同名区域,请更换名称再进行保存"));

            // The V2 form also takes a fill colour, with # escaped as %23, and an alpha.
            XElement coloured = Post("AddPatrolAreaV2?f=", "AreaName=" + E(name + "乙") + "&AreaRings=" + E("2,2;3,3;2,2") + "&AreaType=3&PatrolmanID=&ParentID=" + parent + "&FillColor=%23ff0000&FillAlpha=0.5");
            string second = V(coloured, "AreaID");
            // The update answers the saved area, so its new rings can be checked at once. The
            // colour changes to #00ff00.
            Assert.That(V(Post("UpdatePatrolAreaV2?f=", "AreaID=" + second + "&AreaName=" + E(name + "乙") + "&AreaRings=" + E("4,4;5,5;4,4") + "&PatrolmanID=9501&ParentID=" + parent + "&FillColor=%2300ff00&FillAlpha=1"), "AreaRings"),
                Is.EqualTo("4,4;5,5;4,4"));
            XElement[] children = All(Call("GetPatrolAreaList?AreaType=3&ParentID=" + parent + "&f="), "PatrolAreaInfo");
            // Both type 3 children are listed. The one made without V2 has an empty colour.
            Assert.That(children.Select(a => V(a, "AreaName") + ":" + V(a, "FillColor")), Is.EquivalentTo(new[] { name + "子:", name + "乙:#00ff00" }));

            // The plain update answers the saved area by POST and by GET alike, including its
            // rings and patroller.
            Assert.That(V(Post("UpdatePatrolArea?f=", "AreaID=" + V(child, "AreaID") + "&AreaName=" + E(name + "子") + "&AreaRings=" + E("6,6;8,8;6,6") + "&PatrolmanID=&ParentID=" + parent), "AreaRings"), Is.EqualTo("6,6;8,8;6,6"));
            Assert.That(V(Call("UpdatePatrolArea?AreaID=" + V(child, "AreaID") + "&AreaName=" + E(name + "子") + "&AreaRings=" + E("7,7;8,8;7,7") + "&PatrolmanID=9501&ParentID=" + parent + "&f="), "PatrolmanID"), Is.EqualTo("9501"));
            // Hooking two patrollers stores them as one comma-joined PatrolmanID on the area.
            Assert.That(V(Call("PatrolHookZXArea?PatrolIds=9501,9502&AreaID=" + second), "IsSuccess"), Is.EqualTo("true"));
            XElement hooked = All(Call("GetPatrolZXAreaList?AreaName=" + E(name + "乙") + "&AreaType=3"), "PatrolAreaInfo").Single();
            Assert.That(new[] { V(hooked, "AreaID"), V(hooked, "PatrolmanID") }, Is.EqualTo(new[] { second, "9501,9502" }));
            // The lookup matches both name and type, so a type 1 search can't find this type 3
            // area.
            Assert.That(All(Call("GetPatrolZXAreaList?AreaName=" + E(name + "乙") + "&AreaType=1"), "PatrolAreaInfo"), Is.Empty, "another kind");
            // An area ID with no row answers 区域不存在.
            Assert.That(V(Call("PatrolHookZXArea?PatrolIds=9501&AreaID=-5"), "Msg"), Is.EqualTo("区域不存在"));
            Assert.That(V(Call("DeletePatrolArea?AreaID=" + second + "&f="), "Success"), Is.EqualTo("true"));
            // A deleted area can no longer be hooked.
            Assert.That(V(Call("PatrolHookZXArea?PatrolIds=9501&AreaID=" + second), "IsSuccess"), Is.EqualTo("false"), "a deleted area");
            // AreaType -1 lists children of every type, and only the first child remains.
            Assert.That(All(Call("GetPatrolAreaList?AreaType=-1&ParentID=" + parent + "&f="), "PatrolAreaInfo").Select(a => V(a, "AreaName")), Is.EqualTo(new[] { name + "子" }));
        }

        [Test]
        public void AnAreasChangeLeavesAnotherOfTheSameName()
        {
            string name = ProjectFlowData.Unique("同名片区");
            string first = V(Call("AddPatrolArea?AreaName=" + E(name) + "&AreaRings=" + E("0,0;1,1;0,0") + "&AreaType=1&PatrolmanID=&ParentID=&f="), "AreaID");
            // Both areas share one name and have no parent. The update of the second must touch
            // only its own row.
            string second = V(Call("AddPatrolArea?AreaName=" + E(name) + "&AreaRings=" + E("2,2;3,3;2,2") + "&AreaType=1&PatrolmanID=&ParentID=&f="), "AreaID");
            Assert.That(V(Call("UpdatePatrolArea?AreaID=" + second + "&AreaName=" + E(name) + "&AreaRings=" + E("4,4;5,5;4,4") + "&PatrolmanID=&ParentID=&f="), "AreaRings"), Is.EqualTo("4,4;5,5;4,4"));
            // The first area keeps its original rings, which shows the update matched by ID and
            // not by name.
            Assert.That(Id("SELECT AREARANGE FROM PATROL_PLANAREA WHERE ID = @p0", first), Is.EqualTo("0,0;1,1;0,0"));
        }

        [Test]
        public void RoutesAreKeptAndListedByTheirPlansMaker()
        {
            string name = ProjectFlowData.Unique("路线计划");
            string[] plan = NewPlan(name);
            // Routes are listed by the maker of their plans; 9501 made every plan NewPlan builds.
            XElement mine = Call("GetPatrolPathByUser?UserID=9501&IsAll=false");
            // StatusCode 0000 is the success code of these operations.
            Assert.That(V(mine, "StatusCode"), Is.EqualTo("0000"));
            Assert.That(All(mine, "PPPathBase").Select(p => V(p, "ID")), Does.Contain(plan[3]));
            // A maker with no plans gets no routes.
            Assert.That(All(Call("GetPatrolPathByUser?UserID=-7&IsAll=false"), "PPPathBase"), Is.Empty, "another maker's");
            // IsAll=true ignores the empty user and lists every route.
            Assert.That(All(Call("GetPatrolPathByUser?UserID=&IsAll=true"), "PPPathBase").Select(p => V(p, "PathName")), Does.Contain(name));
        }

        [Test]
        public void APlansEditMakesANewPlanAndMovesItsTasks()
        {
            string name = ProjectFlowData.Unique("改计划");
            string[] plan = NewPlan(name);
            // A plan flow assigns the plan to user 9501. Its task keeps one comma-separated mark
            // per point in ISARRIVE and ISFEEDBACK.
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, USERID) VALUES (@p0, 9501)", plan[0]);
            string flow = Id("SELECT ID FROM PATROL_PLANFLOW WHERE PLAN_ID = @p0", plan[0]);
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, ISARRIVE, ISFEEDBACK) VALUES (@p0, 9501, '2030-01-01', '2030-01-02', '1,1', '1,0')", flow);

            // NoChange leaves a part as it is. The area and equipment here get new values: three
            // entities with three positions joined by *.
            XElement edited = Post("UpdatePlan2", "PlanID=" + plan[0] + "&PatrolArea=" + E("0,0;20,0;20,20;0,0") + "&PatrolPath=NoChange&PatrolPathPoly=NoChange&EquipArea=NoChange&EquipEntities=" + E("51,52,53") +
                "&EquipType=" + E("阀门") + "&EquipPos=" + E("1,1*2,2*3,3") + "&PipeArea=NoChange&PipeEntities=NoChange&PipeType=NoChange&PipePos=NoChange&IsOnlyPlan=false&PlanType=" + E("设备巡检") + "&Version=");
            Assert.That(V(edited, "StatusCode"), Is.EqualTo("0000"), V(edited, "Message"));
            // GetMe carries the ID of the plan the edit made.
            string copy = V(edited, "GetMe");
            Assert.That(copy, Is.Not.EqualTo(plan[0]));
            // An edit doesn't change a plan in place. The old plan is retired, and the copy keeps
            // the name and the maker 测试甲.
            Assert.That(All(Call("GetPlan?IDListORName=" + plan[0] + "&flag=0"), "PatrolPlanbase"), Is.Empty, "the old one is retired");
            XElement now = Call("GetPlan?IDListORName=" + copy + "&flag=0");
            Assert.That(new[] { V(now, "PLANNAME"), V(now, "AreaRange"), V(now, "EQUIP_ENTITIES"), V(now, "PLAN_MAKER") }, Is.EqualTo(new[] { name, "0,0;20,0;20,20;0,0", "51,52,53", "测试甲" }));
            // The existing flow is moved onto the copy, so its task now belongs to the new plan.
            Assert.That(Id("SELECT PLAN_ID FROM PATROL_PLANFLOW WHERE ID = @p0", flow), Is.EqualTo(copy));
            // The marks are reset with one entry per new point: three entities give 0,0,0 in both
            // columns.
            Assert.That(Id("SELECT ISARRIVE || '|' || ISFEEDBACK FROM PATROL_TASKUNIT WHERE PLANFLOWID = @p0", flow), Is.EqualTo("0,0,0|0,0,0"), "its tasks start again");

            // With every part NoChange, the JSON edit answers 计划无改动.
            Assert.That(V(Post("UpdatePlan3", "{\"PlanID\":\"" + copy + "\",\"PatrolArea\":\"NoChange\",\"PatrolPath\":\"NoChange\",\"PatrolPathPoly\":\"NoChange\",\"EquipArea\":\"NoChange\",\"EquipEntities\":\"NoChange\",\"PipeArea\":\"NoChange\",\"PipeEntities\":\"NoChange\",\"IsOnlyPlan\":true,\"PlanType\":\"设备巡检\",\"MethodVersion\":\"\"}"), "Message"),
                Is.EqualTo("计划无改动"));
            // UpdatePlan3 takes a JSON body. Changing only the route makes yet another copy, whose
            // PathRange is the new route.
            XElement byJson = Post("UpdatePlan3", "{\"PlanID\":\"" + copy + "\",\"PatrolArea\":\"NoChange\",\"PatrolPath\":\"1,1;2,2\",\"PatrolPathPoly\":\"p\",\"EquipArea\":\"NoChange\",\"EquipEntities\":\"NoChange\",\"EquipType\":\"NoChange\",\"EquipPos\":\"NoChange\",\"PipeArea\":\"NoChange\",\"PipeEntities\":\"NoChange\",\"PipeType\":\"NoChange\",\"PipePos\":\"NoChange\",\"IsOnlyPlan\":true,\"PlanType\":\"设备巡检\",\"MethodVersion\":\"\"}");
            Assert.That(V(byJson, "StatusCode"), Is.EqualTo("0000"), V(byJson, "Message"));
            Assert.That(V(Call("GetPlan?IDListORName=" + V(byJson, "GetMe") + "&flag=0"), "PathRange"), Is.EqualTo("1,1;2,2"));
            // With IsOnlyPlan true, the flow stays on the earlier copy.
            Assert.That(Id("SELECT PLAN_ID FROM PATROL_PLANFLOW WHERE ID = @p0", flow), Is.EqualTo(copy), "only the plan");

            // A plan ID that is not a number answers StatusCode 1003.
            Assert.That(V(Post("UpdatePlan3", "{\"PlanID\":\"x\",\"PatrolArea\":\"1,1\",\"IsOnlyPlan\":true,\"PlanType\":\"\",\"MethodVersion\":\"\"}"), "StatusCode"), Is.EqualTo("1003"));
            // A MethodVersion of 2 selects another implementation, so the request must not come
            // back with HTTP 200.
            Assert.That(Site.Send("POST", Svc + "UpdatePlan3", "{\"PlanID\":\"" + copy + "\",\"PatrolArea\":\"1,1\",\"MethodVersion\":\"2\"}", "text/plain").StatusCode, Is.Not.EqualTo(System.Net.HttpStatusCode.OK),
                "no plug-in NewPatrol2 is registered");
        }

        [Test]
        public void APipePlansEditOfItsPipesAloneMakesANewPlan()
        {
            string[] plan = NewPlan(ProjectFlowData.Unique("管线计划"));
            // The plan's equipment record is reused as its pipe record, so the plan has pipes to
            // edit.
            WorkflowData.Execute("UPDATE PATROL_PLANTBL SET PIPE_ENTITYIDS = @p0 WHERE ID = @p1", plan[4], plan[0]);
            // Only the pipe entities, type and positions change. With plan type 管线巡检, this still
            // produces a new plan.
            XElement edited = Post("UpdatePlan2", "PlanID=" + plan[0] + "&PatrolArea=NoChange&PatrolPath=NoChange&PatrolPathPoly=NoChange&EquipArea=NoChange&EquipEntities=NoChange&EquipType=NoChange&EquipPos=NoChange" +
                "&PipeArea=NoChange&PipeEntities=" + E("61,62") + "&PipeType=" + E("给水管") + "&PipePos=" + E("1,1*2,2") + "&IsOnlyPlan=true&PlanType=" + E("管线巡检") + "&Version=");
            Assert.That(V(edited, "StatusCode"), Is.EqualTo("0000"), V(edited, "Message"));
            // The new plan's PIPE_ENTITYIDS points at a record that holds the new pipe list.
            Assert.That(Id("SELECT t2.EQUIP_ENTITIES FROM PATROL_PLANTBL t1, PATROL_EQUIPS t2 WHERE t2.ID = t1.PIPE_ENTITYIDS AND t1.ID = @p0", V(edited, "GetMe")), Is.EqualTo("61,62"));
        }

        /// <summary>A patroller of a department (type 1 group) and a role (type 2), with a phone and a last position: its user ID.</summary>
        private static int NewPatroller(string name)
        {
            // A random ID from 8000000 to 8999998 keeps patrollers of different runs apart. The
            // same number, and that number plus one, also become the department and role group
            // IDs.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(8000000, 8999999);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, name);
            // The type 1 group is the department, named after the user plus 队. The type 2 group
            // 巡检员 is the role. Each group code starts with its type.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, INDEXORDER) VALUES (@p0, @p1, @p2, 1, 1), (@p3, N'巡检员', @p4, 2, 1)",
                user, name + "队", "1-" + user, user + 1, "2-" + user);
            // The user joins the group numbered like itself, which is the department, and the
            // group numbered one higher, which is the role.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0), (@p0, @p1)", user, user + 1);
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_NUMBER) VALUES (@p0)", "139" + user);
            // The phone's ID is generated, so it is found again by number; MAX picks one row if a
            // number repeats.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, PHONE_ID, EXIST) VALUES (@p0, 1, (SELECT MAX(PHONE_ID) FROM PATROL_PHONE WHERE PHONE_NUMBER = @p1), 1)", user, "139" + user);
            // GetPatrolerPosition reports this last position.
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (@p0, '2030-03-01 08:00:00', '10.5,20.5')", user);
            return user;
        }

        /// <summary>
        /// A task of the plan for the user, 2030-03-01 08:00 to 18:00, valve 11 reached and valve 12 fed back, with one feedback at
        /// 09:00 on valve 11 (its position, its pressure 0.3 and a leak) and the plan type's feedback items: the task's ID and its
        /// plan flow's.
        /// </summary>
        private static string[] NewTask(string[] plan, int user)
        {
            // The flow's patroller name is the role name, not the user's.
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, USERID, PATROLMANNAME) VALUES (@p0, @p1, N'巡检员')", plan[0], user);
            // MAX(ID) picks this flow even when the plan already has others.
            string flow = Id("SELECT MAX(ID) FROM PATROL_PLANFLOW WHERE PLAN_ID = @p0", plan[0]);
            // Marks follow the plan's entity order: entity 11 is reached (1,0) and entity 12 is
            // fed back (0,1).
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, ISARRIVE, ISFEEDBACK) VALUES (@p0, @p1, '2030-03-01 08:00:00', '2030-03-01 18:00:00', '1,0', '0,1')", flow, user);
            string task = Id("SELECT MAX(TASK_ID) FROM PATROL_TASKUNIT WHERE PLANFLOWID = @p0", flow);
            // Feedback is a set of name-value rows that share one task and time. The type, entity
            // and position rows identify the point; the others are answers to items.
            WorkflowData.Execute("INSERT INTO PATROL_FBRESULTS (TASKID, FB_TIME, FB_DESC, FB_VALUE) VALUES (@p0, '2030-03-01 09:00:00', 'EQUIPTYPE', N'阀门'), (@p0, '2030-03-01 09:00:00', 'EQUIPENTITY', '11'), " +
                "(@p0, '2030-03-01 09:00:00', 'POSITION', '1,1'), (@p0, '2030-03-01 09:00:00', N'压力', '0.3'), (@p0, '2030-03-01 09:00:00', N'漏水', '1')", task);
            // The items are declared for the plan's type along with their kinds, which is how the
            // bool answer 1 can be shown as 是.
            WorkflowData.Execute("INSERT INTO PATROL_FBBASEINFO (PLANTYPEID, FB_DESC, FB_TYPE) VALUES (@p0, N'压力', 'text'), (@p0, N'漏水', 'bool')", plan[1]);
            return new[] { task, flow };
        }

        [Test]
        public void ATasksPlanPointsAndFeedbackAreRead()
        {
            string name = ProjectFlowData.Unique("任务计划");
            string[] plan = NewPlan(name);
            int user = NewPatroller(name);
            string[] task = NewTask(plan, user);

            // The task's user and plan are both named with the test's unique name, so both fields
            // must equal it.
            XElement info = Call("GetTaskInfoByTid?TaskID=" + task[0]);
            Assert.That(V(info, "IsSuccess"), Is.EqualTo("true"), V(info, "Msg"));
            Assert.That(new[] { V(info, "User"), V(info, "Task_ID"), V(info, "PLANNAME") }, Is.EqualTo(new[] { name, task[0], name }));
            // Feedback answers come back as desc/value pairs.
            Assert.That(All(info, "TaskDescBase").Select(d => V(d, "desc") + "=" + V(d, "value")), Does.Contain("压力=0.3"));
            // An ID that is not a number answers 任务ID无效.
            Assert.That(V(Call("GetTaskInfoByTid?TaskID=x"), "Msg"), Is.EqualTo("任务ID无效"));

            XElement patrol = Call("GetPatrolPlan?TaskID=" + task[0]);
            Assert.That(V(patrol, "StatusCode"), Is.EqualTo("0000"), V(patrol, "Message"));
            Assert.That(V(patrol, "PatrolPlanType"), Is.EqualTo("设备巡检"));
            // Point state 1 marks a reached point and 2 one that was fed back. Only the reached
            // point carries a feedback time, and it equals the answer's FBTime.
            Assert.That(All(patrol, "PPPoint").Select(p => V(p, "EquipEntity") + ":" + V(p, "PointState") + ":" + V(p, "FBTime")),
                Is.EqualTo(new[] { "11:1:" + V(patrol, "FBTime"), "12:2:" }), "reached, fed back");
            // An unknown task yields an empty plan with ID 0 rather than a failure.
            Assert.That(V(Call("GetPatrolPlan?TaskID=-1"), "ID"), Is.EqualTo("0"), "no such task");

            XElement byPlan = Call("GetPatrolPlanByID?PlanID=" + plan[0]);
            Assert.That(new[] { V(byPlan, "StatusCode"), V(byPlan, "PatrolPlanName") }, Is.EqualTo(new[] { "0000", name }));
            Assert.That(V(Call("GetPatrolPlanByID?PlanID=x"), "ID"), Is.EqualTo("0"));

            // The time read back from GetPatrolPlan is passed on unchanged, so its format is the
            // one GetOneFeedBack matches.
            string fbTime = V(patrol, "FBTime");
            XElement feedback = Call("GetOneFeedBack?TaskID=" + task[0] + "&FBTime=" + E(fbTime));
            // Only the two declared items come back, not the type, entity or position rows. The
            // leak answer 1 is shown as 是.
            Assert.That(All(feedback, "FeedBackBase").Select(f => V(f, "desc") + "=" + V(f, "value")), Is.EquivalentTo(new[] { "压力=0.3", "漏水=是" }));
            // A time with no feedback gives an empty list.
            Assert.That(All(Call("GetOneFeedBack?TaskID=" + task[0] + "&FBTime=" + E("2030-03-02 09:00:00")), "FeedBackBase"), Is.Empty);

            // GetPipeState collects one item's answers for one equipment type over a span, with
            // each answer's position and reporter.
            XElement state = Call("GetPipeState?STime=2030-03-01&ETime=2030-03-02&EType=" + E("阀门") + "&FBItem=" + E("压力"));
            // Other runs may have answers in the same span, so rows are narrowed to this reporter
            // before comparing.
            Assert.That(All(state, "SimpleInfoBase").Where(i => V(i, "Reporter") == name).Select(i => V(i, "Position") + ":" + V(i, "Desc")), Is.EqualTo(new[] { "1,1:0.3" }));
            // A start that isn't a date fails the call.
            Assert.That(V(Call("GetPipeState?STime=x&ETime=2030-03-02&EType=a&FBItem=b"), "IsSuccess"), Is.EqualTo("false"));
        }

        [Test]
        public void PlansAndTasksAreFoundByTimeMakerAndType()
        {
            string name = ProjectFlowData.Unique("时段计划");
            string[] plan = NewPlan(name);
            int user = NewPatroller(name);
            string[] task = NewTask(plan, user);

            // The plan is found because its task runs at the given time. The cycle is the plan's
            // own, so no other plan matches.
            Assert.That(All(Call("GetPlanByTime?Time=" + E("2030-03-01 10:00:00") + "&PlanCycleID=" + plan[5]), "PatrolPlanbase").Select(p => V(p, "PLANNAME")), Is.EqualTo(new[] { name }));
            // Cycle -1 drops the cycle filter, so the plan appears among others.
            Assert.That(All(Call("GetPlanByTime?Time=" + E("2030-03-01 10:00:00") + "&PlanCycleID=-1"), "PatrolPlanbase").Select(p => V(p, "PLANNAME")), Does.Contain(name));
            // One hour after the task ends, nothing matches.
            Assert.That(All(Call("GetPlanByTime?Time=" + E("2030-03-01 19:00:00") + "&PlanCycleID=" + plan[5]), "PatrolPlanbase"), Is.Empty, "after its task");

            // GetPTTask answers JSON inside an XML element, so its text is searched rather than
            // its nodes.
            string json = Xml(Site.Get(Svc + "GetPTTask?userIDs=" + user + "&startTime=2030-03-01&endTime=2030-03-02&planTypeID=" + plan[1] + "&planPTypeID=")).Value;
            Assert.That(json, Does.Contain("\"StatusCode\":\"0000\"").And.Contain("\"PatrolPlanName\":\"" + name + "\""));
            // A type list containing a non-number is refused with 1004.
            Assert.That(Xml(Site.Get(Svc + "GetPTTask?userIDs=&startTime=&endTime=&planTypeID=1;x&planPTypeID=")).Value, Does.Contain("\"StatusCode\":\"1004\""));

            // User 9501, who made the plan, joins the patroller's department, whose ID equals the
            // user ID.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (9501, @p0)", user);
            XElement mine = Call("GetPatrolPlanByMaker?UserID=" + user);
            Assert.That(V(mine, "StatusCode"), Is.EqualTo("0000"));
            Assert.That(All(mine, "PPPatrolPlan").Select(p => V(p, "PatrolPlanName")), Does.Contain(name), "made by a member of the user's department");
            // An empty user ID answers 3001.
            Assert.That(V(Call("GetPatrolPlanByMaker?UserID="), "StatusCode"), Is.EqualTo("3001"));

            // Statistics are stored in metres and milliseconds: 3000 and 3600000 come back as 3
            // kilometres and 3600 seconds.
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 有效里程, 有效时长) VALUES (@p0, '2030-03-01', 3000, 3600000)", user);
            XElement day = Call("GetPatrolerTotalInfo?UserID=" + user + "&Dtime=2030-03-01&etime=");
            Assert.That(new[] { V(day, "Mileage"), V(day, "Timelen") }, Is.EqualTo(new[] { "3", "3600" }), "the day's valid kilometres and seconds");
            // Given a time instead of a date, the same call lists the tasks running at that
            // moment.
            XElement total = Call("GetPatrolerTotalInfo?UserID=" + user + "&Dtime=" + E("2030-03-01 12:00:00") + "&etime=");
            Assert.That(All(total, "TotalTaskBase").Select(t => V(t, "Task_ID")), Is.EqualTo(new[] { task[0] }), "its task at that time");
            Assert.That(All(Call("GetPatrolerTotalInfo?UserID=x&Dtime=" + E("2030-03-01 12:00:00") + "&etime="), "TotalTaskBase"), Is.Empty);

            // A table with a random name is made for this test. The call is told its name and
            // which columns hold the main value, the case number and the ID to follow.
            string table = "NP_CONS_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("CREATE TABLE " + table + " (业务编号 nvarchar(50), 区块编号 nvarchar(50), 计划ID int)");
            // The 计划ID column holds the flow's ID, not the plan's, and the service follows it to
            // the task and the plan's area.
            WorkflowData.Execute("INSERT INTO " + table + " (业务编号, 区块编号, 计划ID) VALUES ('C1', 'B1', @p0)", task[1]);
            XElement cons = Call("GetConstruAreaInfo?MainValue=C1&TableName=" + table + "&CaseNOKey=" + E("区块编号") + "&MainKey=" + E("业务编号") + "&PlanIDKey=" + E("计划ID"));
            Assert.That(V(cons, "IsSuccess"), Is.EqualTo("true"), V(cons, "Msg"));
            Assert.That(cons.Descendants().Where(e => e.Name.LocalName == "Value").Select(e => e.Value), Does.Contain("0,0;10,0;10,10;0,0"), "the plan's area");
            Assert.That(All(cons, "TotalTaskBase").Select(t => V(t, "Task_ID")), Is.EqualTo(new[] { task[0] }));
            // A main value with no row answers 未查到区域信息.
            Assert.That(V(Call("GetConstruAreaInfo?MainValue=C2&TableName=" + table + "&CaseNOKey=" + E("区块编号") + "&MainKey=" + E("业务编号") + "&PlanIDKey=" + E("计划ID")), "Msg"), Is.EqualTo("未查到区域信息"));
        }

        [Test]
        public void ATasksEditCopiesItsPlanAndFlow()
        {
            string name = ProjectFlowData.Unique("改任务");
            string[] plan = NewPlan(name);
            int user = NewPatroller(name);
            string[] task = NewTask(plan, user);

            // IsOnlyOneTask=true edits this one task's equipment, to three entities with three
            // positions, without touching the plan other tasks use.
            XElement edited = Post("UpdateTask?f=", "PlanID=" + plan[0] + "&TaskID=" + task[0] + "&PlanFlowID=" + task[1] + "&PatrolArea=NoChange&PatrolPath=NoChange&PatrolPathPoly=NoChange&EquipArea=NoChange" +
                "&EquipEntities=" + E("11,12,13") + "&EquipType=" + E("阀门") + "&EquipPos=" + E("1,1*2,2*3,3") + "&IsOnlyOneTask=true&IsEquip=true");
            Assert.That(V(edited, "IsSuccess"), Is.EqualTo("true"), V(edited, "Msg"));
            string flow = Id("SELECT PLANFLOWID FROM PATROL_TASKUNIT WHERE TASK_ID = @p0", task[0]);
            // The task has moved to a new flow.
            Assert.That(flow, Is.Not.EqualTo(task[1]));
            string copy = Id("SELECT PLAN_ID FROM PATROL_PLANFLOW WHERE ID = @p0", flow);
            // The new flow points at a plan copy marked ISTEMP 1.
            Assert.That(Id("SELECT ISTEMP FROM PATROL_PLANTBL WHERE ID = @p0", copy), Is.EqualTo("1"), "a plan of its own for the task");
            // The task now reports the edited entity list.
            Assert.That(V(Call("GetTaskInfoByTid?TaskID=" + task[0]), "EQUIP_ENTITIES"), Is.EqualTo("11,12,13"));
            // A plan ID that is not a number answers 参数无效.
            Assert.That(V(Post("UpdateTask?f=", "PlanID=x&TaskID=1&PlanFlowID=1&PatrolArea=a&PatrolPath=NoChange&PatrolPathPoly=NoChange&EquipArea=NoChange&EquipEntities=NoChange&IsOnlyOneTask=true&IsEquip=false"), "Msg"),
                Is.EqualTo("参数无效"));

            // The JSON form edits the task's own copy and new flow. Here the area changes, and the
            // task reports the new ring.
            XElement byJson = Post("UpdateTask2", "{\"PlanID\":\"" + copy + "\",\"PatrolArea\":\"0,0;30,0;30,30;0,0\",\"PatrolPath\":\"NoChange\",\"PatrolPathPoly\":\"NoChange\",\"EquipArea\":\"NoChange\",\"EquipEntities\":\"NoChange\",\"EquipType\":\"NoChange\",\"EquipPos\":\"NoChange\"," +
                "\"PipeArea\":\"NoChange\",\"PipeEntities\":\"NoChange\",\"PipeType\":\"NoChange\",\"PipePos\":\"NoChange\",\"IsOnlyTask\":true,\"PlanType\":\"设备巡检\",\"MethodVersion\":\"\",\"TaskID\":\"" + task[0] + "\",\"PlanFlowID\":\"" + flow + "\"}");
            Assert.That(V(byJson, "StatusCode"), Is.EqualTo("0000"), V(byJson, "Message"));
            Assert.That(V(Call("GetTaskInfoByTid?TaskID=" + task[0]), "AreaRange"), Is.EqualTo("0,0;30,0;30,30;0,0"));
            // As with UpdatePlan3, a plan ID that is not a number answers 1003.
            Assert.That(V(Post("UpdateTask2", "{\"PlanID\":\"x\",\"PatrolArea\":\"1,1\",\"IsOnlyTask\":true,\"TaskID\":\"1\",\"PlanFlowID\":\"1\",\"MethodVersion\":\"\"}"), "StatusCode"), Is.EqualTo("1003"));
        }

        [Test]
        public void PatrollersTheirPlacesDepartmentsAndMessagesAreRead()
        {
            string name = ProjectFlowData.Unique("巡检员");
            int user = NewPatroller(name);

            XElement info = All(Call("GetPatrolerInfo?IDList=" + user), "PatrolerInfobase").Single();
            // The department is the type 1 group and the phone is the seeded number.
            Assert.That(new[] { V(info, "name"), V(info, "partment"), V(info, "IsOline"), V(info, "PHONE_NUMBER") }, Is.EqualTo(new[] { name, name + "队", "在线", "139" + user }));
            // An unknown ID answers the failure message instead of an empty list.
            Assert.That(V(Call("GetPatrolerInfo?IDList=-3"), "Msg"), Is.EqualTo("查询巡线员信息失败！"));

            XElement place = All(Call("GetPatrolerPosition?IDList=" + user + "&stations="), "PerPoint").Single();
            // Role is the type 2 group, and the position is the seeded one. LeaveState is 正常 while
            // no leave log covers the current day.
            Assert.That(new[] { V(place, "Role"), V(place, "Position"), V(place, "LeaveState") }, Is.EqualTo(new[] { "巡检员", "10.5,20.5", "正常" }));
            // The leave type takes the user's ID so it can't clash. The leave range is wide enough
            // to cover the current day.
            WorkflowData.Execute("INSERT INTO USERSTATETYPE (TYPEID, TYPENAME) VALUES (@p0, N'病假')", user);
            WorkflowData.Execute("INSERT INTO USERLEAVELOG (USERID, LEAVETYPEID, DATESTART, DATEEND) VALUES (@p0, @p0, '2000-01-01', '2099-01-01')", user);
            Assert.That(V(Call("GetPatrolerPosition?IDList=" + user + "&stations="), "LeaveState"), Is.EqualTo("病假"), "on leave today");
            Assert.That(V(Call("GetPatrolerPosition?IDList=-3&stations="), "IsSuccess"), Is.EqualTo("false"));

            // The V2 lookup reads the online state from the login row, whose LINE '0' comes back
            // as IsOline 0.
            WorkflowData.Execute("INSERT INTO USERLOGINFO (ID0, USERID, LINE) VALUES (@p0, @p0, '0')", user);
            XElement v2 = All(Call("GetPatrolerPositionV2?IDList=" + user), "PerPoint").Single();
            Assert.That(new[] { V(v2, "name"), V(v2, "IsOline") }, Is.EqualTo(new[] { name, "0" }), "online as its login says");
            Assert.That(V(Call("GetPatrolerPositionV2?IDList=-3"), "IsSuccess"), Is.EqualTo("false"));

            // IsAll=false gives only the user's own department; IsAll=true lists all departments,
            // including it.
            Assert.That(All(Call("GetDepartment?UserID=" + user + "&IsAll=false"), "SimpleDeptInfo").Select(d => V(d, "DeptName")), Is.EqualTo(new[] { name + "队" }));
            Assert.That(All(Call("GetDepartment?UserID=" + user + "&IsAll=true"), "SimpleDeptInfo").Select(d => V(d, "DeptName")), Does.Contain(name + "队"));
            Assert.That(All(Call("GetDepartment?UserID=-3&IsAll=false"), "SimpleDeptInfo"), Is.Empty);
            // The department ID equals the user ID, so this lists just the patroller.
            Assert.That(All(Call("GetPatrolmenByDept?Departments=" + user), "SimplePatrolerInfo").Select(p => V(p, "UserName")), Is.EqualTo(new[] { name }));
            Assert.That(All(Call("GetPatrolmenByDept?Departments=-3"), "SimplePatrolerInfo"), Is.Empty);
            // The answer is plain text in the form ID,name for the user's department, and empty
            // for an unknown user.
            Assert.That(Call("GetDepartmentByID?UserID=" + user).Value, Is.EqualTo(user + "," + name + "队"));
            Assert.That(Call("GetDepartmentByID?UserID=-3").Value, Is.Empty);

            Assert.That(V(Call("SendMessage?IDList=" + user + "&MsgDetail=" + E("请回电") + "&SenderID=9501"), "IsSuccess"), Is.EqualTo("true"));
            // The message is stored per recipient together with its sender.
            Assert.That(WorkflowData.Scalar("SELECT MSG_DETAIL FROM PATROLSHORTMESSAGE WHERE PATROLERID = @p0 AND SENDERID = 9501", user), Is.EqualTo("请回电"));
            // An ID list that isn't numeric fails the send.
            Assert.That(V(Call("SendMessage?IDList=x&MsgDetail=a&SenderID="), "IsSuccess"), Is.EqualTo("false"));
        }

        [Test]
        public void TracesAreKeptReadAndCountedAsOnlineTime()
        {
            string name = ProjectFlowData.Unique("轨迹");
            int user = NewPatroller(name);
            // A trace string is a list of time,x,y points, each closed by |. A successful save
            // answers success.
            Assert.That(Post("MakeTrace?f=", "PatrolID=" + user + "&TraceString=" + E("2030-04-01 09:00:00,100,200|2030-04-01 09:05:00,130,240|")).Value, Is.EqualTo("success"));
            // The last point, 130,240, replaces the position NewPatroller seeded.
            Assert.That(Id("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = @p0", user), Is.EqualTo("130,240"), "the last point is the patroller's place");
            Assert.That(Post("MakeTrace?f=", "PatrolID=" + user + "&TraceString=x").Value, Is.Not.EqualTo("success"));

            // UpdateTrace overwrites the stored history with the new string exactly as given.
            Assert.That(Post("UpdateTrace?f=", "PatrolID=" + user + "&TraceString=" + E("2030-04-01 09:00:00,100,200|2030-04-01 09:05:00,131,241|")).Value, Is.EqualTo("success"));
            Assert.That(Id("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = @p0", user), Is.EqualTo("2030-04-01 09:00:00,100,200|2030-04-01 09:05:00,131,241|"));
            // An empty string answers fail.
            Assert.That(Post("UpdateTrace?f=", "PatrolID=" + user + "&TraceString=").Value, Is.EqualTo("fail"));

            // Three points one minute apart, each step 60 units along x, from 1000 to 1120.
            WorkflowData.Execute("INSERT INTO CIV_TRACE_HISTORY (UserID, ReportTime, X, Y, Longitude, Latitude, Provider, Accuracy, Speed) VALUES " +
                "(@p0, '2030-04-02 09:00:00', 1000, 1000, 114.1, 30.1, 'GPS', 5, 1), (@p0, '2030-04-02 09:01:00', 1060, 1000, 114.2, 30.1, 'GPS', 5, 1), (@p0, '2030-04-02 09:02:00', 1120, 1000, 114.3, 30.1, 'GPS', 5, 1)", user);
            // The query spans the whole day of the points and sets every bound to 0.
            XElement trace = Call("GetPerHisPosition?IDList=" + user + "&STTime=" + E("2030-04-02 00:00:00") + "&ENDTime=" + E("2030-04-02 23:59:59") + "&xmin=0&xmax=0&ymin=0&ymax=0&OnlyWorkTime=false&OptimizeTrace=false&NoPoint=false");
            Assert.That(V(trace, "IsSuccess"), Is.EqualTo("true"), V(trace, "Msg"));
            XElement line = All(trace, "OneHisPosition").Single();
            Assert.That(V(line, "PerName"), Is.EqualTo(name));
            // The line holds both the first and the last x.
            Assert.That(V(line, "Ppoint"), Does.Contain("1000").And.Contain("1120"));
            Assert.That(V(Post("GetPerHisPosition?f=", "IDList=" + user + "&STTime=" + E("2030-04-02 00:00:00") + "&ENDTime=" + E("2030-04-02 23:59:59") + "&xmin=0&xmax=0&ymin=0&ymax=0"), "Ppoint"),
                Does.Contain("1120"), "its POST form");
            // A non-numeric ID answers 人员编号不正确.
            Assert.That(V(Call("GetPerHisPosition?IDList=x&STTime=2030-04-02&ENDTime=2030-04-02&xmin=0&xmax=0&ymin=0&ymax=0"), "Msg"), Is.EqualTo("人员编号不正确"));
            // Days come back as text. Only the day of the points is listed, and a span without it
            // is empty.
            Assert.That(Call("GetPerHisPositionDays?IDList=" + user + "&STTime=2030-04-01&ENDTime=2030-04-05&xmin=0&xmax=0&ymin=0&ymax=0").Value, Is.EqualTo("2030-04-02"), "the days with a trace");
            Assert.That(Call("GetPerHisPositionDays?IDList=" + user + "&STTime=2030-04-03&ENDTime=2030-04-05&xmin=0&xmax=0&ymin=0&ymax=0").Value, Is.Empty);

            // Online time is calculated into existing statistics rows, so one is seeded for the
            // points' day.
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 在线时长) VALUES (@p0, '2030-04-02', 1)", user);
            Assert.That(Call("CalcOnlineTime?today=2030-04-02").Value, Is.EqualTo("true"));
            // The two 60-unit steps give a positive mileage.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT 在线里程 FROM PATROLSTATISTICS WHERE 用户编号 = @p0", user)), Is.GreaterThan(0), "the day's trace counted");
            // A day without statistics answers false.
            Assert.That(Call("CalcOnlineTime?today=1999-01-01").Value, Is.EqualTo("false"), "no statistics that day");
            Assert.That(Call("CalcOnlineTimeV2?start=2030-04-01&end=2030-04-03").Value, Is.EqualTo("true"));
            Assert.That(Call("CalcOnlineTimeV2?start=1999-01-01&end=1999-01-02").Value, Is.EqualTo("false"));

            string[] plan = NewPlan(name);
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, USERID) VALUES (@p0, @p1)", plan[0], user);
            // The task covers the points' times, so a plan trace for a moment inside it returns
            // this patroller's line.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND) VALUES ((SELECT MAX(ID) FROM PATROL_PLANFLOW WHERE PLAN_ID = @p0), @p1, '2030-04-02 08:00:00', '2030-04-02 18:00:00')", plan[0], user);
            XElement planTrace = Call("GetPlanTrace?PlanID=" + plan[0] + "&Time=" + E("2030-04-02 10:00:00") + "&OnlyWorkTime=false&OptimizeTrace=false");
            Assert.That(V(planTrace, "StatusCode"), Is.EqualTo("0000"), V(planTrace, "Message"));
            Assert.That(All(planTrace, "OneHisPosition").Select(l => V(l, "PerID")), Is.EqualTo(new[] { user.ToString() }));
            // A plan ID that is not a number must not answer 0000.
            Assert.That(V(Call("GetPlanTrace?PlanID=x&Time=&OnlyWorkTime=false&OptimizeTrace=false"), "StatusCode"), Is.Not.EqualTo("0000"));
        }

        [Test]
        public void TraceSettingsAreKeptPerUser()
        {
            // The plug-in keeps its settings in a file of the tree: put back as it was after the test.
            string file = System.IO.Path.GetFullPath(System.IO.Path.Combine(NUnit.Framework.TestContext.CurrentContext.TestDirectory, "..", "..", "web", "Services", "Peldavia_MapGISCitySvr_NewPatrol", "Conf", "TraceSettings.xml"));
            // The file's text is read first so the finally block can write it back even when an
            // assertion fails.
            string kept = System.IO.File.ReadAllText(file);
            try
            {
                TraceSettingsOfAUser();
            }
            finally
            {
                System.IO.File.WriteAllText(file, kept);
            }
        }

        private void TraceSettingsOfAUser()
        {
            // A random user keeps these settings apart from those of other runs.
            string user = new Random(Guid.NewGuid().GetHashCode()).Next(8000000, 8999999).ToString();
            // Settings are key*value pairs joined by |, and a save answers 1.
            Assert.That(Xml(Site.Post(Svc + "UpdateTraceSettings?f=", "Settings=" + E("interval*30|accuracy*50") + "&UserID=" + user, "text/plain")).Value, Is.EqualTo("1"));
            // The second save merges into the first: interval becomes 60, and accuracy stays 50.
            Assert.That(Xml(Site.Post(Svc + "UpdateTraceSettings?f=", "Settings=" + E("interval*60") + "&UserID=" + user, "text/plain")).Value, Is.EqualTo("1"));
            XElement settings = Call("GetTraceSettings?UserID=" + user);
            Assert.That(All(settings, "KeyValueOfstringstring").Select(k => V(k, "Key") + "=" + V(k, "Value")), Is.EquivalentTo(new[] { "interval=60", "accuracy=50" }));
            // Empty settings answer 0, and a key without * answers -1.
            Assert.That(Xml(Site.Post(Svc + "UpdateTraceSettings?f=", "Settings=&UserID=" + user, "text/plain")).Value, Is.EqualTo("0"));
            Assert.That(Xml(Site.Post(Svc + "UpdateTraceSettings?f=", "Settings=interval&UserID=" + user, "text/plain")).Value, Is.EqualTo("-1"));

            // This pair of operations keeps an XML fragment per user and returns it in GetMe.
            XElement saved = Post("UpdateUserTraceSettings?f=", "userID=" + user + "&traceSettings=" + E("<Trace><Interval>15</Interval></Trace>"));
            Assert.That(V(saved, "StatusCode"), Is.EqualTo("0000"), V(saved, "Message"));
            Assert.That(V(Call("GetUserTraceSettings?userID=" + user), "GetMe"), Does.Contain("<Interval>15</Interval>"));
            // Malformed XML, or a user ID that isn't a number, answers 5001.
            Assert.That(V(Post("UpdateUserTraceSettings?f=", "userID=" + user + "&traceSettings=" + E("<Trace>")), "StatusCode"), Is.EqualTo("5001"));
            Assert.That(V(Post("UpdateUserTraceSettings?f=", "userID=x&traceSettings=" + E("<Trace/>")), "StatusCode"), Is.EqualTo("5001"));
        }

        [Test]
        public void EventsAreListedDetailedAndExported()
        {
            string name = ProjectFlowData.Unique("上报员");
            int user = NewPatroller(name);
            // The type ID reuses the user ID so it is unique. The source 巡检上报 ties the type and
            // the event together.
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (@p0, N'井盖缺失', N'巡检上报')", user);
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SOURCE, EVENT_SID, REPORT_Time, EVENT_TYPEID, EVENTDESC, EVENTADDR, REPORTERID, REPORTER, PATROLPOSITION) VALUES " +
                "(N'巡检上报', '', '2030-05-01 09:00:00', @p0, N'井盖丢了', N'解放路', @p0, @p1, '3,4')", user, name);
            string id = Id("SELECT EVENT_ID FROM EVENTINFO WHERE REPORTERID = @p0", user.ToString());

            Assert.That(All(Call("GetEventSource"), "string").Select(e => e.Value), Does.Contain("巡检上报"));
            XElement list = Call("GetEventList?ESource=" + E("巡检上报") + "&STTime=2030-05-01&ENDTime=2030-05-02&ReporterID=" + user);
            // The first element names the columns, and each row follows as a string array in that
            // order.
            Assert.That(All(list, "EventField").Single().Elements().Select(e => e.Value), Is.EqualTo(new[] { "EVENT_ID", "PATROLPOSITION", "上报人", "上报时间", "联系电话", "事件类型", "事件内容", "地址" }));
            string[] row = All(list, "ArrayOfstring").Single().Elements().Select(e => e.Value).ToArray();
            // The phone number column comes from the patroller's phone row.
            Assert.That(new[] { row[0], row[2], row[4], row[5], row[6] }, Is.EqualTo(new[] { id, name, "139" + user, "井盖缺失", "井盖丢了" }));
            // Searching the following day finds nothing.
            Assert.That(All(Call("GetEventList?ESource=" + E("巡检上报") + "&STTime=2030-05-02&ENDTime=2030-05-03&ReporterID=" + user), "ArrayOfstring"), Is.Empty);

            XElement detail = Call("GetEventDetail?EventID=" + id + "&EventSource=" + E("巡检上报"));
            Assert.That(V(detail, "StatusCode"), Is.EqualTo("0000"), V(detail, "Message"));
            Assert.That(All(detail, "EventValue").Single().Elements().Select(e => e.Value), Does.Contain("井盖丢了").And.Contain("井盖缺失"));
            // An unknown event still returns one EventValue, but with no values in it.
            Assert.That(All(Call("GetEventDetail?EventID=-3&EventSource=" + E("巡检上报")), "EventValue").Single().Elements(), Is.Empty);

            XElement export = Call("ExportEventToXLS?ESource=" + E("巡检上报") + "&STTime=2030-05-01&ENDTime=2030-05-02&ReporterID=" + user);
            Assert.That(V(export, "StatusCode"), Is.EqualTo("0000"), V(export, "Message"));
            // The export answers the name of a generated .xls file in GetMe.
            Assert.That(V(export, "GetMe"), Does.EndWith(".xls"));

            // Filtering by the type ID alone finds just this event.
            XElement patrolEvents = Call("GetPatrolEventList?stime=2030-05-01&etime=2030-05-02&reporterID=&eventTypeID=" + user);
            Assert.That(All(patrolEvents, "ArrayOfstring").Select(r => r.Elements().First().Value), Is.EqualTo(new[] { id }));
            // A type ID that is not a number answers 事件类型编号不合法.
            Assert.That(V(Call("GetPatrolEventList?stime=2030-05-01&etime=2030-05-02&reporterID=&eventTypeID=1;x"), "Message"), Is.EqualTo("事件类型编号不合法"));
            Assert.That(V(Call("ExportPatrolEvent2XLS?stime=2030-05-01&etime=2030-05-02&reporterID=&eventTypeID=" + user), "GetMe"), Does.EndWith(".xls"));
            // A bad start date gives an empty file name rather than an error code.
            Assert.That(V(Call("ExportPatrolEvent2XLS?stime=x&etime=2030-05-02&reporterID=&eventTypeID="), "GetMe"), Is.Empty);
            // Types are listed as ID=name pairs.
            Assert.That(All(Call("GetPatroEventType"), "KeyValueOfstringstring").Select(k => V(k, "Key") + "=" + V(k, "Value")), Does.Contain(user + "=井盖缺失"));

            XElement desc = Call("GetEventDesc?EventID=" + id);
            Assert.That(new[] { V(desc, "ename"), V(desc, "eventtype"), V(desc, "reporter") }, Is.EqualTo(new[] { "井盖丢了", "井盖缺失", name }));
            Assert.That(V(Call("GetEventDesc?EventID=x"), "Msg"), Is.EqualTo("查询此事件详情失败！"));

            // Moving the report time to five minutes before now puts the event inside the last 60
            // minutes that unit=60 asks for.
            WorkflowData.Execute("UPDATE EVENTINFO SET REPORT_Time = DATEADD(mi, -5, GETDATE()) WHERE EVENT_ID = @p0", id);
            Assert.That(All(Call("GetpEventlist?ID=" + user + "&TIME=&unit=60"), "EventInfo").Select(e => V(e, "eventid")), Is.EqualTo(new[] { id }), "in the last hour");
            XElement none = Call("GetpEventlist?ID=-3&TIME=&unit=60");
            // A reporter with no events gets a failure and a message rather than an empty list.
            Assert.That(new[] { V(none, "IsSuccess"), V(none, "Msg") }, Is.EqualTo(new[] { "false", "巡线员没有上报事件信息！" }));
        }

        [Test]
        public void PatrolEventsAreListedByTheirReporter()
        {
            string name = ProjectFlowData.Unique("上报人");
            int user = NewPatroller(name);
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (@p0, N'井盖缺失', N'巡检上报')", user);
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SOURCE, EVENT_SID, REPORT_Time, EVENT_TYPEID, EVENTDESC, EVENTADDR, REPORTERID, REPORTER, PATROLPOSITION) VALUES " +
                "(N'巡检上报', '', '2030-06-01 09:00:00', @p0, N'井盖丢了', N'解放路', @p0, @p1, '3,4')", user, name);
            // The third value of each row is the reporter's name.
            Assert.That(All(Call("GetPatrolEventList?stime=2030-06-01&etime=2030-06-02&reporterID=" + user + "&eventTypeID="), "ArrayOfstring").Select(r => r.Elements().ElementAt(2).Value), Is.EqualTo(new[] { name }));
            Assert.That(All(Call("GetPatrolEventList?stime=2030-06-01&etime=2030-06-02&reporterID=-3&eventTypeID="), "ArrayOfstring"), Is.Empty, "another reporter's");
        }

        [Test]
        public void WorkingHoursAreRead()
        {
            string remark = ProjectFlowData.Unique("班次");
            WorkflowData.Execute("INSERT INTO WORKTIMESET (TIMESTART, TIMEEND, REMARK) VALUES ('08:00', '12:00', @p0)", remark);
            // Rows from other runs may exist, so this one is picked by its unique remark.
            XElement time = All(Call("GetWorkTime"), "WorkTimeBase").Single(t => V(t, "Remark") == remark);
            Assert.That(new[] { V(time, "StartTime"), V(time, "EndTime") }, Is.EqualTo(new[] { "08:00", "12:00" }));
            // TimeID carries the generated key, which is non-zero for a stored row.
            Assert.That(V(time, "TimeID"), Is.Not.EqualTo("0"));
        }

        [Test]
        public void PlanTypesAreChangedListedAndDeletedWithTheirKinds()
        {
            string name = ProjectFlowData.Unique("计划类型");
            // A kind is a type with parent 0, and the next type is added under it.
            string kind = V(Call("InsertPlanType?Pid=0&PlanType=" + E(name)), "ID");
            string type = V(Call("InsertPlanType?Pid=" + kind + "&PlanType=" + E(name + "子")), "ID");
            // The layer filter is stored along with the new name.
            XElement changed = Call("UpdatePlanType?ID=" + type + "&PlanType=" + E(name + "改") + "&LayerFilter=" + E("DN<100"));
            Assert.That(V(changed, "IsSuccess"), Is.EqualTo("true"), V(changed, "Msg"));
            Assert.That(V(Call("UpdatePlanType?ID=-1&PlanType=x&LayerFilter="), "Msg"), Is.EqualTo("此类型不存在，请更换！"));

            // GetPlanType nests types under their kind.
            XElement listed = All(Call("GetPlanType"), "Plantypebase").First(t => V(t, "ID") == kind);
            XElement child = All(listed, "Plantypebase").Single();
            // The < in the filter comes back as &lt; inside the element's value.
            Assert.That(new[] { V(child, "ID"), V(child, "PLANTYPE"), V(child, "LAYERFILTER") }, Is.EqualTo(new[] { type, name + "改", "DN&lt;100" }));

            // Deleting the kind deletes its types with it.
            Assert.That(V(Call("DelPlanPlanType?IDList=" + kind), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Id("SELECT COUNT(*) FROM PATROL_PLANTYPE WHERE ID IN (@p0, @p1)", kind, type), Is.EqualTo("0"), "the kind with its types");
        }

        [Test]
        public void PlanCyclesAreKeptChangedListedAndDeleted()
        {
            string name = ProjectFlowData.Unique("周期");
            // A cycle has a name, a length and a unit.
            string cycle = V(Call("InsertPlanCycle?PLANCYCLE=" + E(name) + "&TIMELEN=3&TIMEUNIT=2"), "ID");
            // The refusal of a duplicate cycle reuses the plan type message.
            Assert.That(V(Call("InsertPlanCycle?PLANCYCLE=" + E(name) + "&TIMELEN=3&TIMEUNIT=2"), "Msg"), Is.EqualTo("此巡检计划类型已经被存在，请更换！"));
            Assert.That(V(Call("InsertPlanCycle?PLANCYCLE=" + E(name) + "&TIMELEN=x&TIMEUNIT=2"), "IsSuccess"), Is.EqualTo("false"), "a length that is no number");

            // The update changes the length from 3 to 5 and the unit from 2 to 1, as read back
            // below.
            Assert.That(V(Call("UpdatePlanCycle?ID=" + cycle + "&PLANCYCLE=" + E(name) + "&TIMELEN=5&TIMEUNIT=1"), "IsSuccess"), Is.EqualTo("true"));
            // A missing ID is refused with its own message.
            Assert.That(V(Call("UpdatePlanCycle?ID=-1&PLANCYCLE=x&TIMELEN=1&TIMEUNIT=1"), "Msg"), Is.EqualTo("此计划类型不存在，请更换！"));
            XElement found = All(Call("GetPlanCycle?ID=" + cycle), "PlanCyclebase").Single();
            Assert.That(new[] { V(found, "PLANCYCLE"), V(found, "TIMELEN"), V(found, "TIMEUNIT") }, Is.EqualTo(new[] { name, "5", "1" }));
            // An empty ID lists all cycles.
            Assert.That(All(Call("GetPlanCycle?ID="), "PlanCyclebase").Select(c => V(c, "ID")), Does.Contain(cycle), "all of them");

            Assert.That(V(Call("DelPlanCycle?ID=" + cycle), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(All(Call("GetPlanCycle?ID=" + cycle), "PlanCyclebase"), Is.Empty);
        }

        [Test]
        public void RoutesAreAddedByGet()
        {
            string name = ProjectFlowData.Unique("GET路线");
            // The GET form of the route insert also takes a polyline.
            XElement added = Call("InsertPlanPath?PATHNAME=" + E(name) + "&PATHRANGE=" + E("1,1;9,9") + "&PATHPOLY=" + E("0,0;9,9"));
            Assert.That(V(added, "IsSuccess"), Is.EqualTo("true"), V(added, "Msg"));
            // Range and polyline are stored exactly as sent.
            Assert.That(Id("SELECT PATHRANGE + '|' + PATHPOLY FROM PATROL_PLANPATH WHERE ID = @p0 AND PATHNAME = @p1", V(added, "ID"), name), Is.EqualTo("1,1;9,9|0,0;9,9"));
        }
    }
}
