/*
 * Checks the tz service end to end over HTTP, through JsonService for the calls and WorkflowData
 * for the tables behind them. A one-time setup seeds word book rows, a user placed in a team under
 * a department, two repair work orders and a department row. Each test reads the service's JSON
 * and, where it matters, the rows it wrote. The setup runs the teardown first, and every key
 * seeded or created here starts with TZ, TZ-C or TZ-E or uses the fixed ids, which is what the
 * teardown's deletes match. The word book test changes and withdraws seeded rows, so its
 * expectations hold only on the seed as inserted.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;

namespace CityInterface.Tests
{
    /// <summary>
    /// 084_CityServerTZ at rest/services/tz.svc: the materials' word book (its choices, tree and store list; a
    /// specification added, changed and withdrawn), a repair's materials recorded with the batch the hotline web service
    /// gives them (the HTTP stand-in's TZHotLine route), the repair forms, and the departments' events counted and
    /// listed, on word book rows, work orders, bills and events the tests put in.
    /// </summary>
    [TestFixture]
    public class TZTests
    {
        const string Svc = "tz";
        /// <summary>
        /// Service and Team are the FLOW_GROUPS ids of the department and its team, and UserA is
        /// the FLOW_USERS id; Service and UserA share 8401 without conflict because they key
        /// different tables.
        /// </summary>
        const int Service = 8401, Team = 8402, UserA = 8401;

        [OneTimeSetUp]
        public void Data()
        {
            // Clearing first makes the inserts repeatable after a run that stopped before its
            // teardown; left-over rows would otherwise clash or add to the listings the tests
            // compare exactly.
            Remove();
            // One insert serves every word book row: WBNO is the row key and WBNAME its kind, and
            // the later values chain the kinds together; the spec row TZS1 carries type TZT1, text
            // TZ-DN100, name TZN1 and unit TZU1, the chain the tree below walks from type to name
            // to spec to unit.
            string word = "INSERT INTO TB_SYS_WORDBOOK (WBNO, WBNAME, WBVAL1, WBVAL2, WBVAL3, WBVAL4, STATE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 1)";
            WorkflowData.Execute(word, "TZT1", "materialType", "TZT1", "TZ管件", null, null);
            WorkflowData.Execute(word, "TZN1", "materialName", "TZN1", "TZ弯头", "TZT1", null);
            WorkflowData.Execute(word, "TZU1", "materialUnit", "TZU1", "TZ个", null, null);
            WorkflowData.Execute(word, "TZS1", "materialSpec", "TZT1", "TZ-DN100", "TZN1", "TZU1");
            // The 工号 tz.a is what the add and update calls pass as the acting user, and the store
            // listing expects this user's name as the updater of the added spec.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'TZ甲', 'tz.a', N'正常')", UserA);
            // The user is put only in the team, yet the department lookup in the event tests
            // expects the user under the department; the only seeded tie between the two groups is
            // the team code extending the department code.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (@p0, N'客户服务部', 'TZ84', 1), (@p1, N'TZ维修班', 'TZ84-1', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p2, @p1)", Service, Team, UserA);
            // TZ-C1 carries hotline bill TZ-B1, which the hotline listener knows, and TZ-C2
            // carries TZ-B9, which it does not; these give the accepted and the refused material
            // save.
            WorkflowData.Execute("INSERT INTO 爆漏维修工单表 (工单编号, 热线单据编号, 上报时间, 维修人员, 发生地址, 反映问题大类, 口径) VALUES ('TZ-C1', 'TZ-B1', '2031-08-01', N'TZ甲', N'闽江路1号', N'漏水', 'DN100'), ('TZ-C2', 'TZ-B9', '2031-08-02', N'TZ甲', N'闽江路2号', N'漏水', 'DN50')");
            WorkflowData.Execute("INSERT INTO 部门信息表 (部门名称, 部门编号) VALUES (N'TZ维修班', 'D84')");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Matching WBVAL2 as well catches the spec the service adds under its own XJW number,
            // since its text also starts with TZ.
            WorkflowData.Execute("DELETE FROM TB_SYS_WORDBOOK WHERE WBNO LIKE 'TZ%' OR WBVAL2 LIKE N'TZ%'; DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", UserA);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1); DELETE FROM 爆漏维修工单表 WHERE 工单编号 LIKE 'TZ-C%'; DELETE FROM 部门信息表 WHERE 部门编号 = 'D84'", Service, Team);
            // Removes what the tests and the service create: material rows per work order,
            // inserted events and flow status rows.
            WorkflowData.Execute("DELETE FROM 材料信息表 WHERE 工单编号 LIKE 'TZ-C%'; DELETE FROM 热线事件表 WHERE 事件编号 LIKE 'TZ-E%'; DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'TZ-C%'");
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 活动ID = 840101; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'TZ-C%'");
        }

        [Test]
        public void TheWordBooksMaterialsAreListedAddedChangedAndWithdrawn()
        {
            // An empty unit filter still narrows the specs to the one seeded under this type and
            // name.
            JToken choices = JsonService.Get(Svc, "GetMaterialInfo?materialTypeNo=TZT1&materialNameNo=TZN1&materialUnitNo=")["getMe"].Single();
            Assert.That(choices["materialSpec"].Select(v => (string)v["number"] + ":" + (string)v["name"]), Is.EqualTo(new[] { "TZS1:TZ-DN100" }));
            Assert.That(choices["materialName"].Select(v => (string)v["name"]), Does.Contain("TZ弯头"));
            // The tree holds other types too, so the TZT1 node is picked by its number before
            // walking down its first child at each level.
            JToken tree = JsonService.Get(Svc, "GetAllMaterialInfo")["getMe"].Single(t => (string)t["no"] == "TZT1");
            Assert.That((string)tree["subItems"][0]["subItems"][0]["name"] + "/" + (string)tree["subItems"][0]["subItems"][0]["subItems"][0]["name"], Is.EqualTo("TZ-DN100/TZ个"));

            // The answer's getMe holds only the new number; the whole answer goes into the failure
            // message so a refusal shows why.
            JToken added = JsonService.Get(Svc, "AddMaterialInfo?text=TZ-DN150&materialtypeNo=TZT1&materialNameNo=TZN1&materialUnitNo=TZU1&userNo=tz.a");
            string no = (string)added["getMe"].Single();
            Assert.That(no, Does.StartWith("XJW"), added.ToString());
            JToken store = JsonService.Get(Svc, "MaterialStoreInfos?pageSize=10&pageIndex=1&materialType=TZT1&materialName=&materialSpec=&fields=");
            // The seeded spec has no updater, so its third part is empty; the lines are sorted
            // because the listing's order is not part of the check.
            Assert.That(store["getMe"].Select(m => (string)m["材料规格"] + ":" + (string)m["材料单位"] + ":" + (string)m["更新人员"]).OrderBy(s => s), Is.EqualTo(new[] { "TZ-DN100:TZ个:", "TZ-DN150:TZ个:TZ甲" }), store.ToString());

            // The update addresses the added spec by the XJW number it was given and changes its
            // text from TZ-DN150 to TZ-DN200.
            Assert.That((string)JsonService.Get(Svc, "UpdateMaterialInfo?wbno=" + no + "&materialtype=TZT1&materialName=TZN1&materialSpec=TZ-DN200&materialUnit=TZU1&dealPerson=tz.a")["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)JsonService.Get(Svc, "DeleteMaterialSpec?deleteMaterialSpecNo=TZS1")["say"]["statusCode"], Is.EqualTo("0000"));
            store = JsonService.Get(Svc, "MaterialStoreInfos?pageSize=10&pageIndex=1&materialType=TZT1&materialName=&materialSpec=&fields=");
            Assert.That(store["getMe"].Select(m => (string)m["材料规格"]), Is.EqualTo(new[] { "TZ-DN200" }), "changed, and the withdrawn one gone");
            // An empty number is refused with 1003 rather than matching nothing.
            Assert.That((string)JsonService.Get(Svc, "DeleteMaterialSpec?deleteMaterialSpecNo=")["say"]["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void ARepairsMaterialsAreRecordedWithTheHotlinesBatch()
        {
            // The listener on the hotline route knows only bill TZ-B1 and keeps each material it
            // receives in HotlineMaterials; it lives only for the using block, so every call that
            // needs it stays inside.
            using (var hotline = new SmsGateway("http://127.0.0.1:8120/").TZHotLine(new Dictionary<string, string> { { "TZ-B1", "3" } }))
            {
                // The work order goes in by Replace, not string.Format, because the JSON's own
                // braces would make Format throw.
                string material = "{\"caseCode\":\"{0}\",\"materialType\":\"TZ管件\",\"materialName\":\"TZ弯头\",\"materialSpec\":\"TZ-DN100\",\"materialUnit\":\"TZ个\",\"materialNub\":\"2\",\"reportTime\":\"2031-08-01 10:00:00\",\"reportUser\":\"TZ甲\",\"reportDept\":\"TZ维修班\"}";
                JToken saved = JsonService.Post(Svc, "SaveMaterialInfo", material.Replace("{0}", "TZ-C1"));
                Assert.That((string)saved["say"]["statusCode"], Is.EqualTo("0000"), saved.ToString());
                // Each recorded entry holds the bill, the batch, the material name and the count,
                // so indexes 0, 2 and 3 give the bill, name and quantity.
                Assert.That(hotline.HotlineMaterials.Select(m => m[0] + ":" + m[2] + ":" + m[3]), Is.EqualTo(new[] { "TZ-B1:TZ弯头:2" }));
                // Index 1 is the batch the hotline handed out, and the saved material row must
                // carry that same batch.
                Assert.That(WorkflowData.Scalar("SELECT 批次号 FROM 材料信息表 WHERE 工单编号 = 'TZ-C1'"), Is.EqualTo(hotline.HotlineMaterials[0][1]));

                JToken refused = JsonService.Post(Svc, "SaveMaterialInfo", material.Replace("{0}", "TZ-C2"));
                Assert.That((string)refused["say"]["statusCode"] + (string)refused["say"]["errMsg"], Is.EqualTo("1003热线批次号生成失败！单据不存在"), "the hotline holds no bill TZ-B9");
                // A failed batch leaves no material row at all for the work order.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 材料信息表 WHERE 工单编号 = 'TZ-C2'"), Is.EqualTo(0));

                // These rows give TZ-C1 a flow status and place its case at the node named 审核
                // through activity 840101, which the repair form listing keys on.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 事件名称, 工单编号, 开始时间) VALUES ('TZ-E9', N'上报热线', 'TZ-C1', '2031-08-01 09:00')");
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (840101, 8401, 1, N'审核'); INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID) VALUES (8401001, 'TZ-C1', 8401, 840101)");
                // isRepair is filled per call; Format is usable here because this query has no
                // other braces.
                string forms = "RepairFormsInfo?pageSize=10&pageIndex=1&dateFrom=2031-08-01&dateTo=2031-08-31&fields=&isRepair={0}&print=false";
                JToken done = JsonService.Get(Svc, string.Format(forms, "1"));
                Assert.That(done["getMe"].Select(f => (string)f["热线单据编号"] + ":" + (string)f["材料名称"] + ":" + (string)f["数量"]), Is.EqualTo(new[] { "TZ-B1:TZ弯头:2" }), done.ToString());
                Assert.That(JsonService.Get(Svc, string.Format(forms, "2"))["getMe"], Is.Empty, "its case is at 审核");
            }
        }

        [Test]
        public void ADepartmentsEventsAreCountedAndListed()
        {
            // Only the group named 客户服务部 is taken, and its person list must hold just the user
            // seeded in its team.
            Assert.That(JsonService.Get(Svc, "EventStatistics/GetDepartment")["getMe"].Single(d => (string)d["department"] == "客户服务部")["person"].Select(p => (string)p["name"]), Is.EqualTo(new[] { "TZ甲" }));
            // One event is reported from the department's team and one from another department, so
            // the department filter must keep only the first.
            WorkflowData.Execute("INSERT INTO 热线事件表 (事件编号, 上报人名称, 上报人部门, 上报时间, 发生地址, 反映来源, 反映内容) VALUES ('TZ-E1', N'TZ甲', N'TZ维修班', '2031-08-03', N'闽江路3号', N'电话', N'停水'), ('TZ-E2', N'TZ乙', N'TZ他部', '2031-08-03', N'闽江路4号', N'电话', N'水压低')");
            string query = "EventStatistics/EventDataTotal?dateFrom=2031-08-01&dateTo=2031-08-31&eventType=" + JsonService.Q("热线事件表") + "&department={0}&reportPerson=";
            // getMe holds one string that is itself a JSON array, so it is parsed a second time.
            JArray rows = JArray.Parse((string)JsonService.Get(Svc, string.Format(query, JsonService.Q("客户服务部")))["getMe"].Single());
            Assert.That(rows.Select(r => (string)r["地址"]), Is.EqualTo(new[] { "闽江路3号" }), "the department's and its teams' users");
            // With every filter empty, and so no event type, the answer is empty rather than all
            // events.
            Assert.That(JsonService.Get(Svc, "EventStatistics/EventDataTotal?dateFrom=&dateTo=&eventType=&department=&reportPerson=")["getMe"], Is.Empty, "no event type");
        }

        [Test]
        public void EventsOfTypesWithDifferentFieldsAreListedTogether()
        {
            // A second event table with its own columns, and no 事件编号, so that two types with
            // different fields are listed in one answer.
            WorkflowData.Execute("CREATE TABLE 测漏事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 发生地址 nvarchar(200), 工作内容 nvarchar(200), " +
                "工作人员 nvarchar(50), 覆盖管网长度 nvarchar(50), 完成情况 nvarchar(50), 现场图片 nvarchar(500), 描述 nvarchar(500), 备注 nvarchar(500))");
            try
            {
                WorkflowData.Execute("INSERT INTO 测漏事件表 (上报人名称, 上报人部门, 上报时间, 发生地址, 工作内容) VALUES (N'TZ丙', N'TZ测漏班', '2031-09-03', N'闽江路5号', N'测漏')");
                WorkflowData.Execute("INSERT INTO 热线事件表 (事件编号, 上报人名称, 上报人部门, 上报时间, 发生地址) VALUES ('TZ-E5', N'TZ丙', N'TZ测漏班', '2031-09-04', N'闽江路6号')");
                JToken total = JsonService.Get(Svc, "EventStatistics/EventDataTotal?dateFrom=2031-09-01&dateTo=2031-09-30&eventType=" + JsonService.Q("热线事件表,测漏事件表") + "&department=&reportPerson=" + JsonService.Q("TZ丙"));
                JArray rows = JArray.Parse((string)total["getMe"].Single());
                // Hotline rows report their address under 地址, while the new table's rows keep its
                // own column 发生地址, so each joined line has one side empty; EquivalentTo is used
                // because the order across tables is not fixed.
                Assert.That(rows.Select(r => (string)r["地址"] + "|" + (string)r["发生地址"]), Is.EquivalentTo(new[] { "闽江路6号|", "|闽江路5号" }), total.ToString());
            }
            finally
            {
                // Dropping in finally runs even when an assertion fails, so the next run's CREATE
                // TABLE does not fail on a left-over table.
                WorkflowData.Execute("DROP TABLE 测漏事件表");
            }
        }
    }
}
