/*
 * Drives the patrol-management REST service end to end against a SQL Server database. Each test
 * seeds rows through WorkflowData, calls the service by relative path through Get or Post, and
 * parses the XML reply, finding elements by local name only so namespaces never matter. The
 * fixture makes one user, one department of kind 1 and the role link between them, and every test
 * shares these. Test rows carry a 'BP-' prefix on names, case numbers or dictionary values, so
 * Clean can sweep them by LIKE patterns both before the run and after it. Rows without that mark,
 * such as fixed flow ids, negative task ids, holidays and engine tables, are removed in each
 * test's own finally block.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 178_MapgisCityBRITENIXPatrol (Services/MapgisCity_BRITENIX_Patrol/REST/PatrolManage_REST.svc, answers XML): the plan
    /// types and their feedback items, the repair report types, the patrol men, the patrol areas, the plans and their
    /// equipment, a plan flow's task units and their feedbacks, and a patrol man's trace. Its own department (kind 1)
    /// and patrol man: 17800 and 17801 (巡检甲).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BritenixPatrolTests
    {
        /// <summary>
        /// Get and Post put this before every request path, so tests write paths starting at the
        /// contract segment such as PatrolSet/ or PatrolPlan/.
        /// </summary>
        const string Svc = "/Services/MapgisCity_BRITENIX_Patrol/REST/PatrolManage_REST.svc/";
        /// <summary>
        /// Clean deletes by these ids, so any row already in the database under the same user or
        /// department id is removed along with the test's own.
        /// </summary>
        const int Depart = 17800, Man = 17801;

        /// <summary>
        /// The whole response body must be one well-formed XML element; anything else throws inside
        /// XElement.Parse and fails the test before any assertion runs.
        /// </summary>
        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// The body defaults to JSON; area and plan tests pass the form-encoded content type
        /// explicitly for key=value bodies.
        /// </summary>
        static XElement Post(string path, string body, string type = "application/json")
        {
            return XElement.Parse(Site.Post(Svc + path, body, type));
        }

        /// <summary>
        /// Percent-encodes a single query value, so Chinese names and commas reach the service as
        /// literal text; for example "1,1" becomes "1%2C1".
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Collects every descendant at any depth whose local name matches, in document order, and
        /// each match's Value includes the text of its children. Because same-named elements
        /// anywhere in the reply are all gathered, several tests first narrow to one subtree.
        /// </summary>
        static string[] Values(XElement e, string name)
        {
            return e.Descendants().Where(d => d.Name.LocalName == name).Select(d => d.Value).ToArray();
        }

        /// <summary>
        /// Returns the first match or null, so a missing element fails an EqualTo assertion with
        /// the expected value shown.
        /// </summary>
        static string Value(XElement e, string name)
        {
            return Values(e, name).FirstOrDefault();
        }

        /// <summary>
        /// Used for both ids and counts. Tests use MAX or MIN wherever a name may occur more than
        /// once, because Clean runs only at the start and end of the fixture.
        /// </summary>
        static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(WorkflowData.Scalar(sql, values));
        }

        [OneTimeSetUp]
        public void Men()
        {
            // Clears rows left by an interrupted run, so the inserts below don't collide with an
            // existing user, department or BP- name.
            Clean();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'巡检甲', 'bp.a')", Man);
            // The department has kind 1, code '1-17800' and level 1; later replies show its name
            // as D_NAME, partment or departMent.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, N'BP-巡检一部', 1, '1-17800', 1)", Depart);
            // This role link makes the user a member of the department, and the patrol-man lists,
            // department tree and plan dispatch rely on it.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", Man, Depart);
        }

        [OneTimeTearDown]
        public void Clean()
        {
            // Phones are found through PATROLMAN's PHONE_ID, so this must run before the PATROLMAN
            // rows go; the same child-before-parent order holds throughout Clean.
            WorkflowData.Execute("DELETE FROM PATROL_PHONE WHERE PHONE_ID IN (SELECT PHONE_ID FROM PATROLMAN WHERE USERID = @p0)", Man);
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = @p0", Man);
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = @p0", Man);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", Man);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", Man);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Depart);
            // Feedback items are found through their plan types' names, so they go before the
            // types. This also sweeps items without a BP- description, such as the one the
            // task-unit test inserts.
            WorkflowData.Execute("DELETE FROM PATROL_FBBASEINFO WHERE PLANTYPEID IN (SELECT ID FROM PATROL_PLANTYPE WHERE PLANTYPE LIKE 'BP-%')");
            WorkflowData.Execute("DELETE FROM PATROL_PLANTYPE WHERE PLANTYPE LIKE 'BP-%'");
            WorkflowData.Execute("DELETE FROM PATROL_PLANAREA WHERE AREANAME LIKE 'BP-%'");
            // Equipment rows are found by the ids that the BP- plans store in EQUIP_ENTITYIDS, so
            // this must run while those plans still exist.
            WorkflowData.Execute("DELETE FROM PATROL_EQUIPS WHERE ID IN (SELECT EQUIP_ENTITYIDS FROM PATROL_PLANTBL WHERE PLANNAME LIKE 'BP-%')");
            // Task units are reached by joining plan flows to BP- plans, before either the flows
            // or the plans are deleted.
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE PLANFLOWID IN (SELECT f.ID FROM PATROL_PLANFLOW f JOIN PATROL_PLANTBL p ON f.PLAN_ID = p.ID WHERE p.PLANNAME LIKE 'BP-%')");
            WorkflowData.Execute("DELETE FROM PATROL_PLANFLOW WHERE CASENO LIKE 'BP-%'");
            WorkflowData.Execute("DELETE FROM FLOW_CASEINFO WHERE 案件编号 LIKE 'BP-%'");
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME LIKE 'BP-%'");
            WorkflowData.Execute("DELETE FROM PATROL_PLANCYCLE WHERE PLANCYCLE LIKE 'BP-%'");
            // Matching on NODEVALUE as well catches the report-dictionary parents, whose names
            // lack the prefix but whose value is 'BP-'.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME LIKE 'BP-%' OR NODEVALUE LIKE 'BP-%'");
        }

        /// <summary>A plan kind (PID 0) of the test's and a plan type below it.</summary>
        static int[] Kind()
        {
            // The kind is inserted first with PID 0, then a type under it. Reading back with
            // MAX(ID) picks the row just inserted even when earlier tests left rows with the same
            // names. Index 0 of the result is the kind, index 1 the type.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTYPE (PID, PLANTYPE, EXIST) VALUES (0, N'BP-设备巡检', 1)");
            int kind = Id("SELECT MAX(ID) FROM PATROL_PLANTYPE WHERE PLANTYPE = N'BP-设备巡检'");
            WorkflowData.Execute("INSERT INTO PATROL_PLANTYPE (PID, PLANTYPE, EXIST) VALUES (@p0, N'BP-阀门巡检', 1)", kind);
            return new[] { kind, Id("SELECT MAX(ID) FROM PATROL_PLANTYPE WHERE PLANTYPE = N'BP-阀门巡检'") };
        }

        [Test]
        public void PlanTypesAreAddedRenamedListedAndHidden()
        {
            int kind = Kind()[0];
            // A second type goes under the test's kind, next to the one Kind inserted.
            Assert.That(Value(Get("PatrolSet/AddPatrolPlanType?pid=" + kind + "&planName=" + Q("BP-调压器巡检")), "statusCode"), Is.EqualTo("0000"));
            // A non-numeric pid gets a different status code from success.
            Assert.That(Value(Get("PatrolSet/AddPatrolPlanType?pid=x&planName=" + Q("BP-坏")), "statusCode"), Is.EqualTo("1002"), "no such kind");
            int type = Id("SELECT ID FROM PATROL_PLANTYPE WHERE PLANTYPE = N'BP-调压器巡检'");

            // Listed by kind and sorted by ID ascending, so the type Kind inserted comes before
            // the one just added.
            XElement list = Get("PatrolSet/GetPlanListWithPaging?planType=" + kind + "&pageSize=10&pageIndex=1&sortFields=ID&direction=asc");
            // Passing the reply as the message shows the full XML when the assertion fails.
            Assert.That(Values(list, "PlanSmallType"), Is.EqualTo(new[] { "BP-阀门巡检", "BP-调压器巡检" }), list.ToString());
            // totalRcdNum counts matching rows across all pages: the kind's two types.
            Assert.That(Value(list, "totalRcdNum"), Is.EqualTo("2"));

            Assert.That(Value(Get("PatrolSet/UpdatePlanNameByID?id=" + type + "&planName=" + Q("BP-调压箱巡检")), "statusCode"), Is.EqualTo("0000"));
            // An id with no row answers 1001 rather than success.
            Assert.That(Value(Get("PatrolSet/UpdatePlanNameByID?id=999999&planName=x"), "statusCode"), Is.EqualTo("1001"), "no such type");

            // Sets the same type's name again and adds a layer filter. The reply carries the whole
            // type tree, not just this row.
            XElement tree = Get("PatrolPlan/UpdatePlanType?ID=" + type + "&planType=" + Q("BP-调压箱巡检") + "&layers=" + Q("调压箱"));
            Assert.That(Value(tree, "isSuccess"), Is.EqualTo("true"), tree.ToString());
            // The tree holds every kind in the database, so our kind's node is picked by a direct
            // ID child equal to the kind's id.
            XElement ours = tree.Descendants().First(e => e.Name.LocalName == "Plantypebase" && e.Elements().Any(c => c.Name.LocalName == "ID" && c.Value == kind.ToString()));
            // The kind's own PLANTYPE comes first in document order, so Skip(1) leaves only its
            // child types.
            Assert.That(Values(ours, "PLANTYPE").Skip(1), Is.EqualTo(new[] { "BP-阀门巡检", "BP-调压箱巡检" }));
            Assert.That(Values(ours, "LAYERFILTER"), Does.Contain("调压箱"));
            // An unknown id answers isSuccess false rather than an error status.
            Assert.That(Value(Get("PatrolPlan/UpdatePlanType?ID=999999&planType=x&layers="), "isSuccess"), Is.EqualTo("false"));
            XElement types = Get("PatrolPlan/GetPlanType");
            // Same selection as above, but this time all three names are expected, the kind's own
            // name first.
            XElement listed = types.Descendants().First(e => e.Name.LocalName == "Plantypebase" && e.Elements().Any(c => c.Name.LocalName == "ID" && c.Value == kind.ToString()));
            Assert.That(Values(listed, "PLANTYPE"), Is.EqualTo(new[] { "BP-设备巡检", "BP-阀门巡检", "BP-调压箱巡检" }), "the kind with its types");

            // DeletePlanType answers with a bare root value, 1 on success and 0 on failure, so the
            // root's Value is read directly.
            Assert.That(Get("PatrolSet/DeletePlanType?id=" + type).Value, Is.EqualTo("1"));
            Assert.That(Values(Get("PatrolSet/GetPlanListWithPaging?planType=" + kind + "&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"), "PlanSmallType"), Is.EqualTo(new[] { "BP-阀门巡检" }));
            Assert.That(Get("PatrolSet/DeletePlanType?id=x").Value, Is.EqualTo("0"));
        }

        [Test]
        public void APlanTypesFeedbackItemsAreAddedGroupedSortedAndDeleted()
        {
            int type = Kind()[1];
            // Both items go into the same group and are marked Must, so the group list later holds
            // a single name.
            foreach (string item in new[] { "压力", "外观" })
            {
                var body = new JObject { ["PlanTypeID"] = type.ToString(), ["FB_Desc"] = "BP-" + item, ["FB_Type"] = "text", ["IsTrigger"] = "0", ["FB_Group"] = "BP-阀井", ["Must"] = "1" };
                Assert.That(Value(Post("PatrolSet/AddFeedbackItem", body.ToString()), "statusCode"), Is.EqualTo("0000"));
            }
            // Only failure is checked here, not a particular code.
            Assert.That(Value(Post("PatrolSet/AddFeedbackItem", new JObject { ["PlanTypeID"] = "x", ["FB_Desc"] = "BP-坏" }.ToString()), "statusCode"), Is.Not.EqualTo("0000"));

            int[] ids = { Id("SELECT ID FROM PATROL_FBBASEINFO WHERE FB_DESC = N'BP-压力'"), Id("SELECT ID FROM PATROL_FBBASEINFO WHERE FB_DESC = N'BP-外观'") };
            // The content is comma-separated "id-order" pairs. The second item gets order 1 and
            // the first gets order 2, so sorting by ORDERID reverses the insertion order.
            Assert.That(Value(Get("PatrolSet/SortFeedbackItem?content=" + Q(ids[0] + "-2," + ids[1] + "-1")), "statusCode"), Is.EqualTo("0000"));
            XElement list = Get("PatrolSet/GetFeedbackInfoListWithPaging?planTypeID=" + type + "&pageSize=10&pageIndex=1&sortFields=ORDERID&direction=asc");
            Assert.That(Values(list, "FB_Desc"), Is.EqualTo(new[] { "BP-外观", "BP-压力" }), list.ToString());
            // The group list comes back as plain string elements, one for each distinct group
            // name.
            Assert.That(Values(Get("PatrolSet/GetGroupInfoList?planTypeID=" + type), "string"), Is.EqualTo(new[] { "BP-阀井" }));

            Assert.That(Value(Get("PatrolSet/DeleteFeedbackItem?itemID=" + ids[0]), "statusCode"), Is.EqualTo("0000"));
            // Deleting one item by id and the rest by group name must leave the type with no
            // items, and the count below checks both routes together.
            Assert.That(Value(Get("PatrolSet/DeleteItemsInGroup?planTypeID=" + type + "&groupName=" + Q("BP-阀井")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(Id("SELECT COUNT(*) FROM PATROL_FBBASEINFO WHERE PLANTYPEID = @p0", type), Is.EqualTo(0));
        }

        [Test]
        public void RepairReportTypesAndTheirContentsAreKeptInTheDictionary()
        {
            // The two parents that the report types and contents hang under.
            int top = Id("SELECT ISNULL(MAX(NODEID), 0) FROM SYSDATADICTIONARY") + 1000, id0 = Id("SELECT ISNULL(MAX(ID0), 0) FROM SYSDATADICTIONARY") + 1000;
            // The parents are named after the type and content groups the service looks for. Their
            // NODEVALUE 'BP-' also lets Clean's pattern catch them.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, @p1, N'维修工单上报类型', N'BP-', 0, 1), (@p2, @p3, N'维修工单上报内容', N'BP-', 0, 2)",
                id0, top, id0 + 1, top + 1);
            try
            {
                Assert.That(Value(Get("PatrolSet/AddReportItem?judgeField=addReportType&nodeName=" + Q("BP-漏水") + "&nodeValue=" + Q("BP-漏水")), "statusCode"), Is.EqualTo("0000"));
                // Adding the same name a second time is refused with 1001.
                Assert.That(Value(Get("PatrolSet/AddReportItem?judgeField=addReportType&nodeName=" + Q("BP-漏水") + "&nodeValue=" + Q("BP-漏水")), "statusCode"), Is.EqualTo("1001"), "a type of that name");
                XElement types = Get("PatrolSet/GetReportTypeList");
                Assert.That(Values(types, "NODENAME"), Does.Contain("BP-漏水"), types.ToString());
                // The new type is found by PARENTID equal to top, so a child points at its
                // parent's NODEID, not its ID0.
                int type = Id("SELECT ID0 FROM SYSDATADICTIONARY WHERE NODENAME = N'BP-漏水' AND PARENTID = @p0", top);
                // The value "全部" asks for the main list without narrowing it, and the new type
                // must appear there.
                Assert.That(Values(Get("PatrolSet/GetReportMainList?nodeName=" + Q("全部")), "NODENAME"), Does.Contain("BP-漏水"));
                // A single "id-order" pair sets ORDERID directly, which the next line reads back
                // from the table.
                Assert.That(Value(Get("PatrolSet/SortReportItem?content=" + type + "-7"), "statusCode"), Is.EqualTo("0000"));
                Assert.That(WorkflowData.Scalar("SELECT ORDERID FROM SYSDATADICTIONARY WHERE ID0 = @p0", type).ToString(), Is.EqualTo("7"));
                // An empty content string is refused with 1001.
                Assert.That(Value(Get("PatrolSet/SortReportItem?content="), "statusCode"), Is.EqualTo("1001"));
                Assert.That(Value(Get("PatrolSet/EditReportItem?id=" + type + "&nodeName=" + Q("BP-爆管") + "&nodeValue=" + Q("BP-爆管") + "&judgeField=editTypeItem"), "statusCode"), Is.EqualTo("0000"));
                Assert.That(Values(Get("PatrolSet/GetReportTypeList"), "NODENAME"), Does.Contain("BP-爆管"));
                // Like the plan-type delete, this answers with a bare 1 or 0. A non-numeric id
                // gives 0.
                Assert.That(Get("PatrolSet/DeleteReportItem?id=" + type + "&judgeField=deleteTypeItem").Value, Is.EqualTo("1"));
                Assert.That(Get("PatrolSet/DeleteReportItem?id=x&judgeField=deleteTypeItem").Value, Is.EqualTo("0"));
            }
            finally
            {
                // Only the two parents are removed here. The child type was already deleted by the
                // service, and Clean's BP- patterns cover it otherwise.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE ID0 IN (@p0, @p1)", id0, id0 + 1);
            }
        }

        [Test]
        public void PatrolMenAreAddedWithTheirPhonesListedAndRemoved()
        {
            var man = new JObject { ["PhoneNumber"] = "13900178011", ["PHONE_FACTORY"] = "BP-厂", ["PHONE_MODEL"] = "BP-1" };
            // The user id is a path segment, and the reply is a bare 1 or 0.
            Assert.That(Post("PatrolSet/" + Man + "/AddPatrolMan", man.ToString()).Value, Is.EqualTo("1"));
            Assert.That(Post("PatrolSet/x/AddPatrolMan", man.ToString()).Value, Is.EqualTo("0"), "no such user");
            // Besides its own phone row, adding a patrol man also writes the number into the
            // user's FLOW_USERS row.
            Assert.That(WorkflowData.Scalar("SELECT PHONE FROM FLOW_USERS WHERE 用户ID = @p0", Man), Is.EqualTo("13900178011"));

            // An empty station and a search by the user's name narrow the list to this user.
            XElement list = Get("PatrolSet/GetAllPatrolMan?station=&pageSize=10&pageIndex=1&sortFields=USERID&direction=asc&searchInfo=" + Q("巡检甲"));
            Assert.That(Values(list, "D_NAME"), Is.EqualTo(new[] { "BP-巡检一部" }), list.ToString());
            // The list's Phone_ID is the key that the update and delete calls below need.
            string phone = Value(list, "Phone_ID");

            Assert.That(Post("PatrolSet/UpdatePatrolMan", new JObject { ["Phone_ID"] = phone, ["UserID"] = Man.ToString(), ["PhoneNumber"] = "13900178012" }.ToString()).Value, Is.EqualTo("1"));
            XElement info = Get("PatrolPlan/GetPatrolerInfo?IDList=" + Man);
            Assert.That(Value(info, "PHONE_NUMBER"), Is.EqualTo("13900178012"), info.ToString());
            Assert.That(Value(info, "partment"), Is.EqualTo("BP-巡检一部"));
            // An IDList that is not a plain id list, here with a semicolon and a word, is refused
            // with isSuccess false.
            Assert.That(Value(Get("PatrolPlan/GetPatrolerInfo?IDList=" + Q("1;drop")), "isSuccess"), Is.EqualTo("false"));

            XElement men = Get("PatrolPlan/GetPatrolMenInfo");
            // The department tree holds every department, so our node is picked by its name.
            // Values below then only looks inside that node.
            XElement ours = men.Descendants().First(e => e.Name.LocalName == "DepartmentNode" && Value(e, "name") == "BP-巡检一部");
            Assert.That(Values(ours, "id"), Is.EqualTo(new[] { Man.ToString() }));
            // Empty sort fields and direction are accepted by the department-users paging.
            Assert.That(Values(Get("PatrolSet/GetAllPartmentUsers?Partment_ID=" + Depart + "&pageSize=10&pageIndex=1&sortFields=&direction="), "UserID"), Is.EqualTo(new[] { Man.ToString() }));
            Assert.That(Values(Get("PatrolSet/GetAllPhoneNumber?P_NAME=" + Q("巡检甲") + "&pageSize=10&pageIndex=1&sortFields=&direction="), "PhoneNumber"), Does.Contain("13900178012"));
            Assert.That(Values(Get("PatrolSet/GetAllPhoneNumber?P_NAME=" + Q("BP-无此人") + "&pageSize=10&pageIndex=1&sortFields=&direction="), "PhoneNumber"), Is.Empty);
            // The department appears only if it falls within the first 500 departments sorted by
            // descending id.
            Assert.That(Values(Get("PatrolSet/GetAllPartment?pageSize=500&pageIndex=1&sortFields=" + Q("机构ID") + "&direction=desc"), "D_NAME"), Does.Contain("BP-巡检一部"));

            Assert.That(Get("PatrolSet/deletePatrolMan?Phone_ID=" + phone).Value, Is.EqualTo("1"));
            // Once the phone row is deleted, the user is no longer listed as a patrol man.
            Assert.That(Values(Get("PatrolSet/GetAllPatrolMan?station=&pageSize=10&pageIndex=1&sortFields=USERID&direction=asc&searchInfo=" + Q("巡检甲")), "D_NAME"), Is.Empty);
            Assert.That(Get("PatrolSet/deletePatrolMan?Phone_ID=x").Value, Is.EqualTo("0"));
        }

        [Test]
        public void PatrolAreasAreAddedListedChangedAndPutOutOfUse()
        {
            // The area calls take key=value form bodies instead of JSON.
            const string form = "application/x-www-form-urlencoded";
            // AreaRings is a flat list of x,y pairs: (0,0), (10,0), (10,20) and (0,20), a 10 by 20
            // rectangle. So Xmax, the largest x, is 10.
            XElement added = Post("PatrolPlan/AddPatrolArea", "AreaName=" + Q("BP-一号片区") + "&AreaRings=" + Q("0,0,10,0,10,20,0,20") + "&AreaType=1&PatrolmanID=" + Man, form);
            Assert.That(Value(added, "isSuccess"), Is.EqualTo("true"), added.ToString());
            Assert.That(Value(added, "Xmax"), Is.EqualTo("10"));
            // A second area with the same name is refused, with an error message containing 同名.
            Assert.That(Value(Post("PatrolPlan/AddPatrolArea", "AreaName=" + Q("BP-一号片区") + "&AreaRings=1,1&AreaType=1", form), "errMsg"), Does.Contain("同名"));
            string id = Value(added, "AreaID");

            // The update reply echoes the new name.
            Assert.That(Value(Post("PatrolPlan/UpdatePatrolArea", "AreaID=" + id + "&AreaName=" + Q("BP-二号片区"), form), "AreaName"), Is.EqualTo("BP-二号片区"));
            Assert.That(Value(Post("PatrolPlan/UpdatePatrolArea", "AreaID=0&AreaName=x", form), "isSuccess"), Is.EqualTo("false"));
            XElement list = Get("PatrolPlan/GetPatrolAreaList?AreaType=1&AreaID=" + id);
            Assert.That(Values(list, "AreaName"), Is.EqualTo(new[] { "BP-二号片区" }), list.ToString());
            // The rename must leave the stored ring exactly as it was added.
            Assert.That(Values(list, "AreaRings"), Is.EqualTo(new[] { "0,0,10,0,10,20,0,20" }), "the range kept");
            // The options call for patrolArea returns dropdown entries, whose text includes the
            // renamed area.
            Assert.That(Values(Get("PatrolPlan/Options?name=patrolArea&parentID=&areaTypeID="), "text"), Does.Contain("BP-二号片区"));

            Assert.That(Value(Get("PatrolPlan/DeletePatrolArea?AreaID=" + id), "isSuccess"), Is.EqualTo("true"));
            // With an empty AreaType filter, an area taken out of use is not listed at all.
            Assert.That(Values(Get("PatrolPlan/GetPatrolAreaList?AreaType=&AreaID=" + id), "AreaName"), Is.Empty);
            // Deleting it again fails, because it is already out of use.
            Assert.That(Value(Get("PatrolPlan/DeletePatrolArea?AreaID=" + id), "isSuccess"), Is.EqualTo("false"), "out of use already");
        }

        [Test]
        public void PlansAreMadeWithTheirEquipmentListedRenamedAndDeleted()
        {
            int type = Kind()[1];
            // EquipIDs is comma-separated, and EquipCoordinate separates points with '*', each
            // point written "x,y". So F1 sits at 1,1 and F2 at 2,2, pairs that the plan read-back
            // returns by position. Area, cycle and pipe values are left empty.
            string plan = "PatrolPlan/InsertPlan?PlanName=" + Q("BP-阀门计划") + "&PlanTypeID=" + type + "&AreaID=&UserID=" + Man + "&UserName=" + Q("巡检甲") +
                          "&EquipIDs=" + Q("F1,F2") + "&EquipCoordinate=" + Q("1,1*2,2") + "&EquipLayerName=" + Q("阀门") + "&PlanCycleID=&IsOpen=1&IsTemp=0&PipeLayerName=&PipeIDs=&PipeCoordinate=";
            Assert.That(Value(Get(plan), "isSuccess"), Is.EqualTo("true"));
            // The same request a second time is refused, with an error message containing 存在.
            Assert.That(Value(Get(plan), "errMsg"), Does.Contain("存在"), "a plan of that name");
            // A form POST with a non-numeric type id fails.
            Assert.That(Value(Post("PatrolPlan/InsertPlan", "PlanName=" + Q("BP-坏") + "&PlanTypeID=x", "application/x-www-form-urlencoded"), "isSuccess"), Is.EqualTo("false"));
            int id = Id("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'BP-阀门计划'");

            // The plan name is a partial match, and planClass takes the small type's id while
            // planType stays empty.
            XElement list = Get("PatrolPlan/PlanDispatch?planName=" + Q("BP-阀门") + "&planType=&planClass=" + type + "&patrolArea=&startCreateTime=&endCreateTime=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            Assert.That(Values(list, "planCode"), Is.EqualTo(new[] { id.ToString() }), list.ToString());
            // planType shows the parent kind's name, not the small type's.
            Assert.That(Value(list, "planType"), Is.EqualTo("BP-设备巡检"));
            // The department comes from the plan maker's role link, set up in Men.
            Assert.That(Value(list, "departMent"), Is.EqualTo("BP-巡检一部"));

            XElement got = Get("PatrolPlan/GetPatrolPlanByPlanID?ID=" + id);
            Assert.That(Values(got, "equipEntity"), Is.EqualTo(new[] { "F1", "F2" }), got.ToString());
            Assert.That(Values(got, "Points"), Is.EqualTo(new[] { "1,1", "2,2" }));
            Assert.That(Value(Get("PatrolPlan/GetPatrolPlanByPlanID?ID=0"), "isSuccess"), Is.EqualTo("false"));

            Assert.That(Value(Post("PatrolPlan/ModifyName", new JObject { ["planCode"] = id.ToString(), ["planName"] = "BP-阀门计划二" }.ToString()), "int"), Is.EqualTo("1"));
            // A rename without planCode is refused with EX31001, the same code the other
            // PatrolPlan calls give for missing input.
            Assert.That(Value(Post("PatrolPlan/ModifyName", new JObject { ["planName"] = "BP-无编码" }.ToString()), "statusCode"), Is.EqualTo("EX31001"));
            Assert.That(Value(Get("PatrolPlan/DelPlan?ids=" + id), "int"), Is.EqualTo("1"));
            // Once the plan is deleted, the partial-name search finds nothing.
            Assert.That(Values(Get("PatrolPlan/PlanDispatch?planName=" + Q("BP-阀门") + "&planType=&planClass=&patrolArea=&startCreateTime=&endCreateTime=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"), "planCode"), Is.Empty);
            Assert.That(Value(Get("PatrolPlan/DelPlan?ids="), "statusCode"), Is.EqualTo("EX31001"));
        }

        [Test]
        public void APlanFlowsTaskUnitsShowWhatWasArrivedAtAndFedBack()
        {
            int type = Kind()[1];
            // Three equipment points, so each unit's per-point flag lists below have three
            // entries.
            Get("PatrolPlan/InsertPlan?PlanName=" + Q("BP-任务计划") + "&PlanTypeID=" + type + "&AreaID=&UserID=" + Man + "&UserName=" + Q("巡检甲") +
                "&EquipIDs=" + Q("F1,F2,F3") + "&EquipCoordinate=" + Q("1,1*2,2*3,3") + "&EquipLayerName=" + Q("阀门") + "&PlanCycleID=&IsOpen=1&IsTemp=0&PipeLayerName=&PipeIDs=&PipeCoordinate=");
            int plan = Id("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'BP-任务计划'");
            // The case and plan flow that CreateTask makes, and a unit of it (InitTaskTBL, which makes the units, is held by no file).
            WorkflowData.Execute("INSERT INTO FLOW_CASEINFO (案件编号, 案件名称) VALUES ('BP-0001', N'BP-阀门巡检任务')");
            // The plan flow ties the plan to the case number and to the user, for a two-day
            // period.
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, CASENO, USERID, PATROLMANNAME, ASSIGN_TIME, PLAN_STARTTIME, PLAN_ENDTIME, ISFEEDBACKED) VALUES (@p0, 'BP-0001', @p1, N'巡检甲', GETDATE(), '2031-05-05', '2031-05-07', 0)", plan, Man);
            int flow = Id("SELECT ID FROM PATROL_PLANFLOW WHERE CASENO = 'BP-0001'");
            // ISARRIVE and ISFEEDBACK hold one comma-separated flag per equipment point, in plan
            // order. The first unit has points 1 and 3 arrived; the second has none arrived and an
            // empty feedback list.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, ISARRIVE, ISFEEDBACK, ISREAD, TASKSTATE) VALUES (@p0, @p1, '2031-05-05', '2031-05-06', '1,0,1', '1,0,0', 1, NULL), (@p0, @p1, '2031-05-06', '2031-05-07', '0,0,0', '', 0, NULL)", flow, Man);
            // MIN picks the lower id of the two units just inserted, the first one.
            int unit = Id("SELECT MIN(TASK_ID) FROM PATROL_TASKUNIT WHERE PLANFLOWID = @p0", flow);
            // This item's description lacks the prefix, but Clean still removes it through its BP-
            // plan type.
            WorkflowData.Execute("INSERT INTO PATROL_FBBASEINFO (PLANTYPEID, FB_DESC, FB_TYPE, FB_GROUP, ORDERID) VALUES (@p0, N'压力', 'text', '', 1)", type);
            // One feedback result for the first unit, with value 0.4, read back by FeedBackInfo
            // below.
            WorkflowData.Execute("INSERT INTO PATROL_FBRESULTS (TASKID, FB_TIME, FB_DESC, FB_VALUE) VALUES (@p0, '2031-05-05 10:00', N'压力', '0.4')", unit);
            try
            {
                XElement units = Get("PatrolPlan/TaskIno?userID=" + Man + "&planFlowID=" + flow + "&parentType=" + Q("设备巡检"));
                // arriveState is arrived over total points: "1,0,1" gives 2/3 and "0,0,0" gives
                // 0/3. The units may come back in either order.
                Assert.That(Values(units, "arriveState"), Is.EqualTo(new[] { "2/3", "0/3" }).Or.EqualTo(new[] { "0/3", "2/3" }), units.ToString());
                // A unit's task name is the case name, a dash, and the unit's start date.
                Assert.That(Values(units, "taskName"), Does.Contain("BP-阀门巡检任务-2031-05-05"));
                // Comparing to a one-element array also checks that the reply holds exactly one
                // statusCode.
                Assert.That(Values(Get("PatrolPlan/TaskIno?userID=" + Man + "&planFlowID=x&parentType="), "statusCode"), Is.EqualTo(new[] { "EX31001" }));
                // The same period and department filter is shared by the list and the export
                // below.
                string period = "startTime=2031-05-05&endTime=2031-05-07&department=" + Depart + "&patrolMan=&planTypeID=" + type;
                XElement units2 = Get("PatrolPlan/TaskInfo2?" + period + "&pageIndex=1&pageSize=10&sortFields=&direction=");
                Assert.That(Values(units2, "taskName"), Does.Contain("BP-阀门巡检任务-2031-05-05"), units2.ToString());
                // A later period with no units yields no task names.
                Assert.That(Values(Get("PatrolPlan/TaskInfo2?startTime=2031-06-01&endTime=2031-06-02&department=&patrolMan=" + Man + "&planTypeID=&pageIndex=1&pageSize=10&sortFields=&direction="), "taskName"), Is.Empty);
                // The export replies with a generated spreadsheet file name.
                Assert.That(Value(Get("PatrolPlan/ExportTaskInfo2?" + period), "string"), Does.EndWith(".xls").Or.EndWith(".xlsx"));

                XElement got = Get("PatrolPlan/GetPatrolPlanByTaskID?ID=" + unit);
                // PointState splits the unit's ISARRIVE list into one entry per point.
                Assert.That(Values(got, "PointState"), Is.EqualTo(new[] { "1", "0", "1" }), got.ToString());
                Assert.That(Value(got, "patrolManName"), Is.EqualTo("巡检甲"));
                // Exactly one FBInfo, matching the single result row for this unit.
                Assert.That(Values(got, "FBInfo").Length, Is.EqualTo(1));

                XElement detail = Get("PatrolPlan/FeedBackInfo?planTypeID=" + type + "&taskID=" + unit + "&pageIndex=1&pageSize=10");
                Assert.That(Value(detail, "string"), Does.Contain("0.4"), detail.ToString());
                // Without planTypeID the call is refused with EX31001.
                Assert.That(Value(Get("PatrolPlan/FeedBackInfo?planTypeID=&taskID=" + unit + "&pageIndex=1&pageSize=10"), "statusCode"), Is.EqualTo("EX31001"));

                Assert.That(Value(Get("PatrolPlan/DelUnit?taskID=" + unit), "int"), Is.EqualTo("1"));
                // After DelUnit only the unit with no arrivals remains.
                Assert.That(Values(Get("PatrolPlan/TaskIno?userID=" + Man + "&planFlowID=" + flow + "&parentType=" + Q("设备巡检")), "arriveState"), Is.EqualTo(new[] { "0/3" }));
                Assert.That(Value(Get("PatrolPlan/DelTask?flowID=" + flow), "int"), Is.EqualTo("2"), "the flow's two units");
                // After DelTask the flow lists no unit ids, whatever parentType is given.
                Assert.That(Values(Get("PatrolPlan/TaskIno?userID=" + Man + "&planFlowID=" + flow + "&parentType="), "taskID"), Is.Empty);
                Assert.That(Value(Get("PatrolPlan/DelTask?flowID="), "statusCode"), Is.EqualTo("EX31001"));
            }
            finally
            {
                // Feedback result rows carry no BP- marker, so they are removed here through the
                // flow's task units.
                WorkflowData.Execute("DELETE FROM PATROL_FBRESULTS WHERE TASKID IN (SELECT TASK_ID FROM PATROL_TASKUNIT WHERE PLANFLOWID = @p0)", flow);
            }
        }

        [Test]
        public void ATaskPreviewCutsThePlansCycleIntoUnitsLeavingOutHolidays()
        {
            int type = Kind()[1];
            // A cycle of length 1 in unit 'DAY', which cuts the preview below into one unit per
            // day.
            WorkflowData.Execute("INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT, ISEXIST) VALUES (N'BP-每天', 1, 'DAY', 1)");
            int cycle = Id("SELECT ID FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'BP-每天'");
            Get("PatrolPlan/InsertPlan?PlanName=" + Q("BP-预览计划") + "&PlanTypeID=" + type + "&AreaID=&UserID=" + Man + "&UserName=" + Q("巡检甲") +
                "&EquipIDs=F1&EquipCoordinate=" + Q("1,1") + "&EquipLayerName=" + Q("阀门") + "&PlanCycleID=" + cycle + "&IsOpen=1&IsTemp=0&PipeLayerName=&PipeIDs=&PipeCoordinate=");
            int plan = Id("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'BP-预览计划'");
            // Monday 2031-05-05 to Wednesday: three days, one unit each.
            var tp = new JObject
            {
                ["userID"] = Man.ToString(), ["trueName"] = "巡检甲", ["selectedPlanNames"] = "BP-预览计划", ["planIDs"] = plan.ToString(),
                ["underTakeManIDs"] = Man.ToString(), ["underTakeMan"] = "巡检甲", ["beginTime"] = "2031-05-05", ["endTime"] = "2031-05-07 23:59:59",
                ["cycleID"] = cycle.ToString(), ["weekend"] = "0"
            };
            // The preview comes from the plan's cycle and the given period.
            XElement preview = Post("PatrolPlan/TaskPreview", tp.ToString());
            // Only the first ten characters, the date part, are compared, so the time of day and
            // its format don't matter.
            Assert.That(Values(preview, "startTime").Select(s => s.Substring(0, 10)), Is.EqualTo(new[] { "2031-05-05", "2031-05-06", "2031-05-07" }), preview.ToString());
            // Preview names are the plan name, the undertaker's name and a sequence number
            // starting at 1.
            Assert.That(Values(preview, "taskName").First(), Is.EqualTo("BP-预览计划-巡检甲-1"));

            // The holiday covers the whole second day of the period.
            WorkflowData.Execute("INSERT INTO HOLIDAYTBL (DATESTART, DATEEND) VALUES ('2031-05-06', '2031-05-06 23:59:59')");
            try
            {
                // The second day's unit drops out, leaving the first and third days.
                Assert.That(Values(Post("PatrolPlan/TaskPreview", tp.ToString()), "startTime").Select(s => s.Substring(0, 10)), Is.EqualTo(new[] { "2031-05-05", "2031-05-07" }), "the holiday left out");
            }
            finally
            {
                // The holiday row has no BP- marker, so it is removed here by its start.
                WorkflowData.Execute("DELETE FROM HOLIDAYTBL WHERE DATESTART = '2031-05-06'");
            }
            tp["userID"] = "";
            // An empty userID is refused with EX31001 before any preview is built.
            Assert.That(Value(Post("PatrolPlan/TaskPreview", tp.ToString()), "statusCode"), Is.EqualTo("EX31001"), "no one logged in");
            // CreateTask applies the same check, so this call creates no task.
            Assert.That(Value(Post("PatrolPlan/CreateTask", tp.ToString()), "statusCode"), Is.EqualTo("EX31001"));
        }

        [Test]
        public void APatrolMansTraceIsHisPointsInTimeOrder()
        {
            // TRACESTR holds points separated by '|', each written "time,x,y". The first row
            // stores its two points out of time order.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (@p0, '2031-05-05 09:00', @p1), (@p0, '2031-05-05 20:00', @p2)", Man,
                "2031-05-05 09:10:00,10,20|2031-05-05 09:05:00,11,21", "2031-05-05 20:00:00,12,22");
            // The start and end are the same day, covering both rows.
            XElement trace = Get("PatrolPlan/GetPerHisPosition?ID=" + Man + "&startTime=" + Q("2031-05-05") + "&endTime=" + Q("2031-05-05"));
            Assert.That(Value(trace, "userName"), Is.EqualTo("巡检甲"), trace.ToString());
            // Each point is an ArrayOfstring whose first element is its time. They must come back
            // sorted across both rows, with the first row's two points swapped into order.
            Assert.That(trace.Descendants().Where(e => e.Name.LocalName == "ArrayOfstring").Select(e => e.Elements().First().Value),
                Is.EqualTo(new[] { "2031-05-05 09:05:00", "2031-05-05 09:10:00", "2031-05-05 20:00:00" }));
            // A non-numeric patrol man id answers isSuccess false.
            Assert.That(Value(Get("PatrolPlan/GetPerHisPosition?ID=x&startTime=2031-05-05&endTime=2031-05-05"), "isSuccess"), Is.EqualTo("false"));
        }

        [Test]
        public void AFeedbacksPicturesAreUnpackedForDownload()
        {
            byte[] archive;
            using (var memory = new MemoryStream())
            {
                // leaveOpen is true so the memory stream stays readable after the archive is
                // disposed.
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                using (var entry = zip.CreateEntry("阀门.jpg").Open())
                    entry.Write(new byte[] { 1, 2, 3 }, 0, 3);
                // Both usings close before this line. Disposing the archive writes its central
                // directory, and without it the copied bytes would not form a complete zip.
                archive = memory.ToArray();
            }
            // A negative task id ties the row to no real unit. Clean doesn't match it, so the
            // finally block removes it.
            WorkflowData.Execute("INSERT INTO PATROL_FBRESULTS (TASKID, FB_TIME, FB_DESC, FB_VALUE, FB_IMAGE) VALUES (-17801, '2031-05-05 10:00', N'照片', '', @p0)", archive);
            try
            {
                int fb = Id("SELECT MAX(FB_RESULTID) FROM PATROL_FBRESULTS WHERE TASKID = -17801");
                // Each unpacked picture comes back as a string path.
                string[] pictures = Values(Get("PatrolPlan/FeedBackPic?fbID=" + fb), "string");
                Assert.That(pictures.Length, Is.EqualTo(1));
                StringAssert.StartsWith(@"\BufFile\OutFiles\DownLoadFiles\DownPic\", pictures[0]);
                // The saved file name ends with an underscore and the zip entry's own name.
                StringAssert.EndsWith("_阀门.jpg", pictures[0]);
                // An empty fbID is refused with EX31001.
                Assert.That(Value(Get("PatrolPlan/FeedBackPic?fbID="), "statusCode"), Is.EqualTo("EX31001"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROL_FBRESULTS WHERE TASKID = -17801");
            }
        }

        [Test]
        public void ThePatrolersTreeHoldsThePatrolMenOfThePlanFlowsSecondStep()
        {
            // A plan flow (巡检计划) of the test's own: its second step 巡检反馈 is the department's, 巡检甲 a patrol man.
            const int flow = 17890;
            // Removes any earlier flow with this id and any flow at all named 巡检计划, so the test's
            // flow is the only one with that name.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程名称 = N'巡检计划'", flow);
            // The year column takes the current year.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'巡检计划', 'BP1789', 5, 1, 'BP', N'巡检', 0, 1, @p1)", flow, DateTime.Now.Year);
            // @p2 fills both the node id and the sequence number. Each activity id is the flow id
            // times 100 plus the node id, so 1789001 and 1789002.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            WorkflowData.Execute(node, flow * 100 + 1, flow, 1, "计划制定", 1);
            WorkflowData.Execute(node, flow * 100 + 2, flow, 2, "巡检反馈", 0);
            // A single line leads from node 1 to node 2, which makes 巡检反馈 the second step.
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // Granting the second activity to the department makes its members candidates for that
            // step.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", flow * 100 + 2, Depart);
            // The PATROLMAN row marks the user as a patrol man; the finally block removes it.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (@p0, 0, 1)", Man);
            try
            {
                XElement tree = Get("PatrolPlan/PatrolersTree?userID=" + Man + "&selectDefault=0&planIds=");
                // The tree holds the step and the man, in any order.
                Assert.That(Values(tree, "Text"), Is.EquivalentTo(new[] { "巡检反馈", "巡检甲" }), tree.ToString());
                // A leaf's value is the activity id, a slash and the user id, for example
                // 1789002/17801.
                Assert.That(Values(tree, "Value"), Does.Contain((flow * 100 + 2) + "/" + Man));
                // A user of no department sees no tree.
                XElement none = Get("PatrolPlan/PatrolersTree?userID=1789999&selectDefault=0&planIds=");
                Assert.That(Values(none, "Text"), Is.Empty);
                // Besides having no nodes, the tree reply carries status code 31002.
                Assert.That(Value(none, "statusCode"), Is.EqualTo("31002"));
            }
            finally
            {
                // Teardown runs in reverse of the inserts above.
                WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = @p0", Man);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", flow * 100 + 1, flow * 100 + 2);
                WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flow);
                WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
                WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            }
        }

        [Test]
        public void PatrolTasksAreListedAndExported()
        {
            // A plan flow's case as the engine keeps it: made at 计划制定, at hand at 巡检反馈 with 巡检甲 (flow 17891's nodes).
            const int flow = 17891;
            int type = Kind()[1];
            // A weekly cycle that is later read back as planCycle.
            WorkflowData.Execute("INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT) VALUES (N'BP-每周', 1, N'周')");
            // The plan is inserted directly, taking the newest weekly cycle row through INSERT …
            // SELECT.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, PLANTYPEID, PLANCYCLEID, PLAN_MAKER, ISEXIT, ISTEMP) SELECT N'BP-任务列表', @p0, MAX(ID), N'测试甲', 1, 0 FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'BP-每周'", type);
            int plan = Id("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'BP-任务列表'");
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            WorkflowData.Execute(node, flow * 100 + 1, flow, 1, "计划制定", 1);
            WorkflowData.Execute(node, flow * 100 + 2, flow, 2, "巡检反馈", 0);
            // A history row at the first activity, whose opinion 按时巡检 comes back as the task's
            // taskDesc.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办意见, 承办时间, 现状标志) VALUES (@p0, 'BP-0003', @p1, @p2, @p3, N'按时巡检', '2031-05-05 08:00:00', 0)", flow * 100 + 1, flow, flow * 100 + 1, Man);
            // The open case stands at the second step with the user.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 活动ID, 活动名称, 承办人ID, 承办人) VALUES (@p0, 'BP-0003', N'BP-管网巡检任务', @p1, @p2, N'巡检反馈', @p3, N'巡检甲')", flow * 100 + 2, flow, flow * 100 + 2, Man);
            WorkflowData.Execute("INSERT INTO FLOW_CASEINFO (案件编号, 案件名称) VALUES ('BP-0003', N'BP-管网巡检任务')");
            // The plan flow links the plan to case BP-0003, so the list can join the plan, the
            // case and the engine rows.
            WorkflowData.Execute("INSERT INTO PATROL_PLANFLOW (PLAN_ID, CASENO, USERID, PATROLMANNAME, ASSIGN_TIME, PLAN_STARTTIME, PLAN_ENDTIME, ISFEEDBACKED) VALUES (@p0, 'BP-0003', @p1, N'巡检甲', '2031-05-05 08:00:00', '2031-05-05', '2031-05-07', 0)", plan, Man);
            int planFlow = Id("SELECT ID FROM PATROL_PLANFLOW WHERE CASENO = 'BP-0003'");
            // Two units with single-point flags, which the list reports as taskCount 2.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, ISARRIVE, ISFEEDBACK, ISREAD, TASKSTATE) VALUES (@p0, @p1, '2031-05-05', '2031-05-06', '1', '1', 1, NULL), (@p0, @p1, '2031-05-06', '2031-05-07', '0', '', 0, NULL)", planFlow, Man);
            try
            {
                string query = "planClass=" + type + "&depart=&patroler=" + Man + "&feedBack=&startCreateTime=&endCreateTime=";
                // Filtered by small type and patrol man, and sorted by PLANFLOWID descending.
                XElement tasks = Get("PatrolPlan/PatrolTask?" + query + "&pageIndex=1&pageSize=10&sortFields=PLANFLOWID&direction=desc");
                Assert.That(Values(tasks, "planFlowID"), Is.EqualTo(new[] { planFlow.ToString() }), tasks.ToString());
                Assert.That(Value(tasks, "taskCount"), Is.EqualTo("2"));
                Assert.That(Value(tasks, "planCycle"), Is.EqualTo("BP-每周"));
                Assert.That(Value(tasks, "taskDesc"), Is.EqualTo("按时巡检"));
                // With a start-creation filter after the flow's time, nothing is listed.
                Assert.That(Values(Get("PatrolPlan/PatrolTask?planClass=" + type + "&depart=&patroler=" + Man + "&feedBack=&startCreateTime=2032-01-01&endCreateTime=&pageIndex=1&pageSize=10&sortFields=PLANFLOWID&direction=desc"), "planFlowID"), Is.Empty, "none ends after");

                XElement exported = Get("PatrolPlan/ExportTask?" + query);
                Assert.That(Value(exported, "statusCode"), Is.EqualTo("0000"), exported.ToString());
                // The export file is named 巡检任务.xlsx.
                StringAssert.EndsWith("/巡检任务.xlsx", Value(exported, "string"));
            }
            finally
            {
                // The engine rows carry no BP- marker on their own columns, so they are removed
                // here. Clean covers the case, the plan flow and the units.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = 'BP-0003'");
                WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'BP-0003'");
                WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            }
        }
    }
}
