/*
 * Drives the omsnew service over HTTP through Site.Get and Site.Post, checks each answer, then
 * reads back what the operation wrote: database rows through WorkflowData, map data through
 * GisMaps, or configuration files. Each test first deletes the rows or files it is about to
 * create, all keyed by a 064 suffix or 964xx-style ids, so a rerun starts from the same state.
 * Tests that write files remove them in finally blocks. Most answers are parsed as JSON objects,
 * and Code reduces them to one string: "0000" on success, or the code and message on a refusal.
 * The tests share nothing but the service, the database and the configuration folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 064's OMS 2.0 (rest/services/omsnew.svc): the case manager's new table types, the device ledger tree, the
    /// map regions with their plans and users and the features' area attribute, the flow node's users, the
    /// lock and password settings, the layer hidden fields and the login analysis.
    /// </summary>
    [TestFixture]
    public class OmsNewTests
    {
        private const string Service = "/rest/services/omsnew.svc/";
        /// <summary>
        /// Root is two directories above the test output directory, and OmsFolder and the
        /// MapServers paths used below hang off it, so the tests depend on that layout.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string OmsFolder = Path.Combine(Root, "ConfCenter", "default", "OMS");

        /// <summary>
        /// Escapes a query-string value so Chinese names, commas, semicolons and braces reach the
        /// service intact; null becomes an empty parameter, since EscapeDataString throws on null.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        /// <summary>
        /// Callers give only the operation and its query. JObject.Parse throws unless the answer is
        /// a JSON object, so operations answering with an array, XML or a bare string are read
        /// through Site directly in the tests.
        /// </summary>
        private static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Form encoding is the default; the GIS feedback table and the hidden-field save override
        /// it with text/plain and application/json bodies.
        /// </summary>
        private static JObject Post(string path, string body, string contentType = "application/x-www-form-urlencoded")
        {
            return JObject.Parse(Site.Post(Service + path, body, contentType));
        }

        /// <summary>A Status answer ({statusCode, errMsg}) or a Results' say.</summary>
        private static string Code(JObject answer)
        {
            // A Results answer nests its status under "say"; without that member the answer itself
            // is taken as the status.
            JToken say = answer["say"] ?? answer;
            // An empty errMsg leaves only the code, so success compares equal to "0000"; otherwise
            // a colon and the message follow, which is why refusals are matched with Does.Contain
            // or Does.StartWith.
            return (string)say["statusCode"] + ((string)say["errMsg"] == "" ? "" : ":" + say["errMsg"]);
        }

        [Test]
        public void TheNewTableTypesAreCreatedAndRegisteredAndAnUnknownTypeIsRefused()
        {
            // The table and its registration row are both removed, so the create below starts from
            // neither on a rerun.
            WorkflowData.Execute("DROP TABLE IF EXISTS T064FB");
            WorkflowData.Execute("DELETE FROM 工单表配置表 WHERE 表名 = 'T064FB'");
            // The name is given in lower case; the next assertion shows it comes back upper-cased
            // as T064FB.
            JObject created = Get("CM_Table_CreateTable?tableType=" + Q("巡检反馈表") + "&tableName=t064fb&alias=" + Q("巡检反馈064"));
            Assert.That((bool)created["success"], Is.True, created.ToString());
            Assert.That((string)created["tableInfo"]["Name"], Is.EqualTo("T064FB"));
            WorkflowData.Execute("INSERT INTO T064FB (GIS编号) VALUES ('G1')");
            // Only GIS编号 is inserted, so a non-null 反馈时间 shows the created table supplies that
            // column itself.
            Assert.That(WorkflowData.Scalar("SELECT count(*) FROM T064FB WHERE GIS编号 = 'G1' AND 反馈时间 IS NOT NULL"), Is.EqualTo(1), "反馈时间 defaults to the time of the insert");
            // The filtered load must list exactly one table, carrying the alias given at creation.
            Assert.That(Get("CM_Table_LoadTable?filter=T064FB")["root"].Select(t => (string)t["Table"]["Alias"]), Is.EqualTo(new[] { "巡检反馈064" }));
            // An unknown table type gets a message instead of a table.
            Assert.That((string)Get("CM_Table_CreateTable?tableType=" + Q("无此类型") + "&tableName=t064x&alias=")["message"], Does.Contain("不支持的表类型"));

            WorkflowData.Execute("DROP TABLE IF EXISTS T064GIS");
            WorkflowData.Execute("DELETE FROM 工单表配置表 WHERE 表名 = 'T064GIS'");
            // The column definitions travel as a JSON array in a text/plain body. 材质 has no type,
            // and the string insert below shows it still accepts text.
            JObject gis = Post("CM_AddGisFeedBackTable?tableName=t064gis", "[{\"name\":\"管径\",\"type\":\"int\"},{\"name\":\"材质\"}]", "text/plain");
            Assert.That((bool)gis["success"], Is.True, gis.ToString());
            WorkflowData.Execute("INSERT INTO T064GIS (GIS编号, 管径, 材质) VALUES ('G2', 100, N'钢')");
            Assert.That(WorkflowData.Scalar("SELECT 材质 FROM T064GIS WHERE 管径 = 100"), Is.EqualTo("钢"));
            // A column with an empty name refuses the whole table.
            Assert.That((string)Post("CM_AddGisFeedBackTable?tableName=t064gis2", "[{\"name\":\"\"}]", "text/plain")["message"], Does.Contain("不能为空"));
        }

        [Test]
        public void TheDeviceTreeKeepsItsChildrenInOrderAndALedgerNamedAfterItsParentIsRefused()
        {
            // Every device and ledger row these tests make ends in 064, so the two LIKE deletes
            // clear a previous run's tree and maintenance settings.
            WorkflowData.Execute("DELETE FROM 设备关系配置表 WHERE 设备名称 LIKE N'%064'");
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 LIKE N'%064'");
            // Empty id and parentName add a top-level node. The answer carries only a status, so
            // its ID is read back from the table.
            Assert.That(Code(Get("AddOrEditEquipContent?id=&Name=" + Q("阀门类064") + "&parentName=&type=add")), Is.EqualTo("0000"));
            int parent = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 设备关系配置表 WHERE 设备名称 = N'阀门类064'"));
            // The children are added gate valve first, so the order they were added in is 闸阀064
            // then 蝶阀064.
            foreach (string child in new[] { "闸阀064", "蝶阀064" })
                Assert.That(Code(Get("AddOrEditEquipContent?id=" + parent + "&Name=" + Q(child) + "&parentName=" + Q("阀门类064") + "&type=add")), Is.EqualTo("0000"));
            int gate = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 设备关系配置表 WHERE 设备名称 = N'闸阀064'"));
            int butterfly = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 设备关系配置表 WHERE 设备名称 = N'蝶阀064'"));
            // dropOrder lists the children's ids with the butterfly valve before the gate valve,
            // reversing the order they were added in; the tree read next must follow it.
            Assert.That(Code(Post("YH_DragAndDrop", "parentsName=" + Q("阀门类064") + "&parentID=" + parent + "&dropOrder=" + butterfly + "," + gate + "&dragOrder=")), Is.EqualTo("0000"));
            JToken tree = Get("EquipAllConfigInfoNew")["getMe"].Single(n => (string)n["name"] == "阀门类064");
            Assert.That(tree["children"].Select(c => (string)c["name"]), Is.EqualTo(new[] { "蝶阀064", "闸阀064" }));

            // A ledger for a child: its maintenance configuration, found again by the child's id.
            string ledger = "Name=" + Q("闸阀064") + "&parentName=" + Q("阀门类064") + "&LedgerTable=GATE064&LedgerFields=" + Q("编号,口径") + "&LedgerListFields=" + Q("编号") + "&ID=" + gate + "&yhID=0";
            // ID ties the ledger to the gate valve's row, which the search below uses to find it.
            Assert.That(Code(Post("StandBookConfig", ledger)), Is.EqualTo("0000"));
            JToken found = Get("SearchMaintainanceConfigure?id=" + gate + "&yhID=")["getMe"].Single();
            Assert.That((string)found["LedgerTable"] + "|" + found["LedgerFields"], Is.EqualTo("GATE064|编号,口径"));
            // The same ledger with its Name set to the parent's name, so node and parent share a
            // name.
            Assert.That(Code(Post("StandBookConfig", ledger.Replace("Name=" + Q("闸阀064"), "Name=" + Q("阀门类064")))), Does.Contain("子父级名称不允许相同"));

            // Only the parent is deleted. The pattern '%阀064' matches both children but not
            // 阀门类064, so a zero count shows the children were removed with it.
            Assert.That(Code(Get("DeleteEquipConfig?id=" + parent)), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT count(*) FROM 设备关系配置表 WHERE 设备名称 LIKE N'%阀064'"), Is.EqualTo(0), "its children go with it");
        }

        [Test]
        public void MapRegionsFormPlansWhoseUsersAreKeptAndARegionWithoutARangeIsRefused()
        {
            WorkflowData.Execute("DELETE FROM MAP_REGION WHERE mapPlan = 'plan064'");
            // A range is two corners, "x,y;x,y". 东区 spans 0–150 and 西区 100–400, overlapping in the
            // square 100–150. 北区 at 500–600 touches neither, which sets up the intersect query.
            Assert.That(Code(Get("AddMapRegion?mapPlan=plan064&regionName=" + Q("东区") + "&regionRange=" + Q("0,0;150,150"))), Is.EqualTo("0000"));
            Assert.That(Code(Get("AddMapRegion?mapPlan=plan064&regionName=" + Q("西区") + "&regionRange=" + Q("100,100;400,400"))), Is.EqualTo("0000"));
            Assert.That(Code(Get("AddMapRegion?mapPlan=plan064&regionName=" + Q("北区") + "&regionRange=" + Q("500,500;600,600"))), Is.EqualTo("0000"));
            // A name already used in the plan is refused even with a different range.
            Assert.That(Code(Get("AddMapRegion?mapPlan=plan064&regionName=" + Q("东区") + "&regionRange=" + Q("0,0;1,1"))), Does.Contain("区域已存在"));
            // "12" is not a pair of corners, so the region is refused with code 1001.
            Assert.That(Code(Get("AddMapRegion?mapPlan=plan064&regionName=" + Q("南区") + "&regionRange=12")), Does.StartWith("1001"));
            JArray regions = (JArray)Get("QueryMapRegion?mapPlan=plan064")["getMe"];
            // Regions come back in the order they were added, so regions[0] below is 东区.
            Assert.That(regions.Select(r => (string)r["regionName"]), Is.EqualTo(new[] { "东区", "西区", "北区" }));
            string east = (string)regions[0]["id"];
            // Only 西区 overlaps 东区's square; 北区 lies apart, and 东区 itself is not listed.
            Assert.That(Get("GetIntersectArea?ID=" + east + "&mapPlan=plan064")["getMe"].Select(n => (string)n), Is.EqualTo(new[] { "西区" }));

            WorkflowData.Execute("DELETE FROM MAP_REGION_PLAN WHERE mapPlan = 'plan064'");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (6401, 6402)");
            // User 6402 has an empty phone. Only 6401 survives the removal below, so its phone 139
            // is what the join must return.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, phone) VALUES (6401, N'分区甲', 'rg064a', '139'), (6402, N'分区乙', 'rg064b', '')");
            // The plan groups 东区 and 西区 on the map sample, with a range covering both and 6401 as
            // creator.
            Assert.That(Code(Get("AddMapRegionPlan?mapPlan=plan064&mapName=sample&regionName=" + Q("东区,西区") + "&systemType=" + Q("市政系统") + "&sRegionName=" + Q("东西") +
                "&regionRange=" + Q("0,0;400,400") + "&creator=6401&createTime=")), Is.EqualTo("0000"));
            string plan = (string)Get("QueryMapRegionPlan?mapPlan=plan064")["getMe"].Single()["planID"];
            // 6401 is listed twice. After 6402 is removed, Single on the joined users shows the
            // repeated id was bound only once.
            Assert.That(Code(Get("AddUserRegionRelation?planID=" + plan + "&userIDs=6401,6402,6401")), Is.EqualTo("0000"));
            Assert.That(Code(Get("DelUserRegionRelation?planID=" + plan + "&userIDs=6402")), Is.EqualTo("0000"));
            JToken user = Get("QueryRegionJoinUser?planID=" + plan)["getMe"].Single();
            Assert.That((string)user["userName"] + "," + user["userPhone"], Is.EqualTo("分区甲,139"));
            // A plan id with no plan is refused.
            Assert.That(Code(Get("AddUserRegionRelation?planID=999064&userIDs=6401")), Does.Contain("区域方案不存在"));

            // The plan's regions written onto the features of the map's layers that have the area field: the map service
            // region064 (the sample map, its valves with the field), read once the services are loaded again.
            GisMaps.Put("sample");
            // BELONGAREA is added to the first layer's field list in sample's map data, so its
            // features can carry the attribute.
            string path = Path.Combine(GisMaps.Folder, "sample.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            ((JArray)map["layers"][0]["fields"]).Add(new JObject { ["name"] = "BELONGAREA", ["type"] = "civFieldTypeString" });
            File.WriteAllText(path, map.ToString());
            string servers = Path.Combine(Root, "ConfCenter", "default", "MapServers");
            // The sample service definition is copied to region064.civs with the field added under
            // the alias 辖区; sample.civs itself is left unchanged.
            JObject service = JObject.Parse(File.ReadAllText(Path.Combine(servers, "sample.civs")));
            ((JArray)service["m_LayersDetails"][0]["fields"]).Add(new JObject { ["name"] = "BELONGAREA", ["alias"] = "辖区", ["type"] = "civFieldTypeString" });
            File.WriteAllText(Path.Combine(servers, "region064.civs"), service.ToString());
            try
            {
                // Reloading the services makes region064 visible; the same call in finally drops
                // it again once its file is deleted.
                Assert.That(Code(Get("RefreshLayerHideFields")), Is.EqualTo("0000"));
                // Pointing the plan at region064 lets the batch sync find the plan by that map
                // name.
                WorkflowData.Execute("UPDATE MAP_REGION_PLAN SET mapName = 'region064' WHERE ID = @p0", int.Parse(plan));
                Assert.That(Code(Get("SyncUpdateAttBatch?mapName=region064")), Is.EqualTo("0000"));
                JArray valves = (JArray)JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"];
                // Each value is the region name between underscores. Both valves end with 西区
                // because it is written after 东区.
                Assert.That(valves.Select(v => (string)v["attributes"]["BELONGAREA"]), Is.EqualTo(new[] { "_西区_", "_西区_" }), "西区 is written after 东区, over it");
                // A map name that no plan uses is refused.
                Assert.That(Code(Get("SyncUpdateAttBatch?mapName=none064")), Does.Contain("没有区域方案"));
            }
            finally
            {
                // The copied service is removed and the services reloaded, so later tests never
                // see region064.
                File.Delete(Path.Combine(servers, "region064.civs"));
                Get("RefreshLayerHideFields");
            }
            // The envelope matches 东区's range. On layer 0 of sample, only features inside it are
            // relabelled: the first valve becomes _东区_ and the second keeps _西区_.
            Assert.That(Code(Get("UpdateAreaAttr?ID=&mapPlan=plan064&mapName=sample&layerIDs=0&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":150,\"ymax\":150}") + "&areaName=" + Q("东区") + "&creator=")), Is.EqualTo("0000"));
            JArray changed = (JArray)JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"];
            Assert.That(changed.Select(v => (string)v["attributes"]["BELONGAREA"]), Is.EqualTo(new[] { "_东区_", "_西区_" }));
            // An empty plan and geometry are refused with 1001.
            Assert.That(Code(Get("UpdateAreaAttr?ID=&mapPlan=&mapName=sample&layerIDs=0&geometry=&areaName=x&creator=")), Does.StartWith("1001"));

            Assert.That(Code(Get("DelMapRegionPlan?planID=" + plan)), Is.EqualTo("0000"));
            // Deleting the plan also removes its user relations, so no REGION_USER_CONTACT row
            // keeps its id.
            Assert.That(WorkflowData.Scalar("SELECT count(*) FROM REGION_USER_CONTACT WHERE planID = @p0", int.Parse(plan)), Is.EqualTo(0));
        }

        [Test]
        public void AFlowNodesGroupsAreBoundWithTheirDefaultUsersAndAnUnknownNodeIsRefused()
        {
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 活动ID = 964001");
            // Node 3 of flow 96401 must exist in FLOWNODE; the lookup of node 9 at the end relies
            // on no such row.
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (964001, 96401, 3, N'复核064')");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 96401");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (96401, N'复核岗064', 2, '2-96401', 1)");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 96401");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (96401, N'复核员064', 'fh064')");
            // Each entry names a group and its default user by name, matching the group and user
            // rows just inserted.
            string roles = "[{\"name\":\"复核岗064\",\"usename\":\"复核员064\",\"DELETE\":0}]";
            // The operation names no response format: its answer is XML, the number of bindings that failed.
            Assert.That(System.Xml.Linq.XElement.Parse(Site.Post(Service + "WorkFlow/WMUpdateFlowUser?nodeID=3&flowID=96401&isCC=false", roles)).Value, Is.EqualTo("0"));
            // The binding reads back as exactly one group carrying its user.
            JToken group = Get("CM_WMGetFlowUser?NodeID=3&flowID=96401&isCC=false")["getMe"].Single();
            Assert.That((string)group["name"] + ":" + group["usename"], Is.EqualTo("复核岗064:复核员064"));
            Assert.That(Code(Get("CM_WMGetFlowUser?NodeID=9&flowID=96401&isCC=false")), Does.Contain("流程节点不存在"));
        }

        [Test]
        public void TheLockSettingsAreChangedOnlyByTheAdministratorAndThePasswordSettingsNeedTheirFile()
        {
            string config = Path.Combine(OmsFolder, "OMSConfig.txt"), state = Path.Combine(OmsFolder, "OMSState.txt");
            // Assume, not Assert: if either settings file already exists the test is skipped,
            // because the finally block deletes both and would remove settings it did not create.
            Assume.That(File.Exists(config) || File.Exists(state), Is.False, "the solution keeps no OMS settings of its own");
            try
            {
                // A login name other than admin is refused before anything is written.
                Assert.That(Code(Get("ChangeLockInfo?jsonKey=time&jsonValue=45&loginName=nobody")), Does.Contain("只有管理员"));
                // Keys and values are comma lists paired by position: time gets 45 and
                // adminErrorLoginCount gets 3.
                Assert.That(Code(Get("ChangeLockInfo?jsonKey=time,adminErrorLoginCount&jsonValue=45,3&loginName=admin")), Is.EqualTo("0000"));
                // The answer is read as a token first, so it may be an object or a JSON string
                // holding one. The compact form is then compared exactly, which fixes the key
                // order and shows both values stored as numbers.
                Assert.That(JObject.Parse(JToken.Parse(Site.Get(Service + "GetLockInfo")).ToString()).ToString(Newtonsoft.Json.Formatting.None), Is.EqualTo("{\"time\":45,\"adminErrorLoginCount\":3}"));
                Assert.That(Code(Get("ChangeLockInfo?jsonKey=nothing&jsonValue=1&loginName=admin")), Does.Contain("没有配置项"));

                // Without OMSState.txt the password setting cannot be written.
                Assert.That(Code(Get("ChangeJsonValue?jsonKey=SimplePasswordLogin&jsonValue=1")), Does.Contain("没有找到配置文件"));
                // An empty JSON object is enough for the setting to be written into.
                File.WriteAllText(state, "{}");
                Assert.That(Code(Get("ChangeJsonValue?jsonKey=SimplePasswordLogin&jsonValue=1")), Is.EqualTo("0000"));
                Assert.That((string)Get("GetLoginPwdParams")["getMe"][0]["SimplePasswordLogin"], Is.EqualTo("1"));
            }
            finally
            {
                // File.Delete does nothing when a file is absent, so this cleanup works whichever
                // files the test created.
                File.Delete(config);
                File.Delete(state);
            }
        }

        [Test]
        public void ALayersHiddenFieldsAreSavedAndReadAndABadServiceNameIsRefused()
        {
            string file = Path.Combine(Root, "ConfCenter", "default", "MapServers", "om064_LayerHideFields.json");
            try
            {
                // fieldList is itself a JSON string holding an array, so its quotes are escaped
                // twice. The read returns that string unchanged as its first item.
                Assert.That(Code(Post("SaveSourceDataFieldFilter", "{\"serviceName\":\"om064\",\"fieldList\":\"[\\\"口径\\\"]\"}", "application/json")), Is.EqualTo("0000"));
                Assert.That((string)Get("GETSourceDataFieldFilter?serviceName=om064")["getMe"][0], Is.EqualTo("[\"口径\"]"));
                // A service name containing a slash is refused.
                Assert.That(Code(Post("SaveSourceDataFieldFilter", "{\"serviceName\":\"a/b\",\"fieldList\":\"[]\"}", "application/json")), Does.Contain("服务名不正确"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void LoginsAreCountedPerDayAndSystemAndAReversedPeriodIsRefused()
        {
            WorkflowData.Execute("DELETE FROM 用户登录记录表 WHERE 用户登录名 LIKE 'la064%'");
            // Two handheld logins fall on the later day and one webgis login on the earlier day.
            WorkflowData.Execute("INSERT INTO 用户登录记录表 (用户登录名, 用户名, 系统类型, 登录时间) VALUES ('la064a', N'甲', N'手持系统', '2031-03-02 08:00:00'), " +
                "('la064b', N'乙', N'手持系统', '2031-03-02 09:00:00'), ('la064c', N'丙', N'webgis', '2031-03-01 10:00:00')");
            JArray days = (JArray)Get("LoginAnalysis?modal=customize&startTime=2031-03-01&endTime=2031-03-02")["getMe"];
            // There is one entry per day, the later day first, each labelled as a period from that
            // day to itself.
            Assert.That(days.Select(d => (string)d["time"]), Is.EqualTo(new[] { "2031-03-02—2031-03-02", "2031-03-01—2031-03-01" }));
            // The handheld total for the later day is 2, from la064a and la064b.
            Assert.That((int)days[0]["total"].Single(t => (string)t["sysName"] == "手持系统")["count"], Is.EqualTo(2));
            Assert.That(days[1]["detail"].Select(d => (string)d["loginName"]), Is.EqualTo(new[] { "la064c" }));
            // A start after the end is refused.
            Assert.That(Code(Get("LoginAnalysis?modal=customize&startTime=2031-03-02&endTime=2031-03-01")), Does.Contain("时间段不正确"));
        }

        [Test]
        public void TheLayerRolesOfAMapAreListedAndAServiceOutsideTheSubsystemValueIsRefused()
        {
            WorkflowData.Execute("DELETE FROM LayerRole_Info WHERE LayerRoleID = 96401");
            // The role's visible value is AllSystem_sample, which lists it among the roles of the
            // map sample.
            WorkflowData.Execute("INSERT INTO LayerRole_Info (LayerRoleID, LayerRoleName, visible) VALUES (96401, N'阀门角色064', 'AllSystem_sample')");
            // This operation answers with a bare array, so it is read through Site.
            Assert.That(JArray.Parse(Site.Get(Service + "GetLayerGroupRoleByMapName?mapName=sample")).Select(r => (string)r["title"]), Does.Contain("阀门角色064"));
            // The bare subsystem value webgis is refused, while webgis_sample yields a tree whose
            // first node is the map sample.
            JObject refused = Get("W_GetLayerByLayerRole?roleID=96401&subSystemValue=webgis");
            Assert.That((bool)refused["success"], Is.False);
            JObject tree = Get("W_GetLayerByLayerRole?roleID=96401&subSystemValue=webgis_sample");
            Assert.That((bool)tree["success"], Is.True, tree.ToString());
            Assert.That((string)tree["root"][0]["text"], Is.EqualTo("sample"));
        }

        [Test]
        public void TwoUsersSwapTheirPlacesInTheList()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (96411, 96412)");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (96411, N'甲064', 'du064a', 1), (96412, N'乙064', 'du064b', 2)");
            // dragIndex and hoverIndex carry user ids, not positions. The two users swap orders:
            // 96411 moves from 1 to 2 and 96412 from 2 to 1.
            Assert.That(Code(Get("UpdateDragUser?dragIndex=96411&hoverIndex=96412")), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT INDEXORDER FROM FLOW_USERS WHERE 用户ID = 96411"), Is.EqualTo(2));
            Assert.That(WorkflowData.Scalar("SELECT INDEXORDER FROM FLOW_USERS WHERE 用户ID = 96412"), Is.EqualTo(1));
            // Empty database parameters are answered with a bare JSON string rather than a status.
            Assert.That(JToken.Parse(Site.Get(Service + "UserRoleDataMigrate?oldDb=&newDb=")).ToString(), Is.EqualTo("数据库信息必传！"));
        }

        [Test]
        public void TheUsersGroupsAndRolesAreMigratedBetweenTwoLinkedDatabasesAndAMissingDatabaseIsRefused()
        {
            // Two databases of the SQL Server stand-in (files beside its own), which the linked servers' four-part names reach.
            string key = Guid.NewGuid().ToString("N").Substring(0, 6), oldDb = "OMS064Old" + key, newDb = "OMS064New" + key;
            // Each call opens its own connection to the named database and returns the first
            // column of the first row, or null when the batch produces no result set.
            Func<string, string, object> run = (db, sql) =>
            {
                using (var conn = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=" + db + ";User ID=sa;Password=city"))
                using (var cmd = new System.Data.SqlClient.SqlCommand(sql, conn))
                {
                    conn.Open();
                    return cmd.ExecuteScalar();
                }
            };
            // Both databases get the same three tables, which the migration copies between.
            const string tables = "CREATE TABLE Flow_Users (用户ID int, 名称 nvarchar(50)); CREATE TABLE Flow_Groups (机构ID int, 名称 nvarchar(50)); CREATE TABLE Flow_User_Role (用户ID int, 角色ID int)";
            try
            {
                // The old database holds users 7 and 9, group 3, and a role row for user 9.
                run(oldDb, tables + "; INSERT INTO Flow_Users VALUES (7, N'甲'), (9, N'乙'); INSERT INTO Flow_Groups VALUES (3, N'一所'); INSERT INTO Flow_User_Role VALUES (9, 2)");
                // The new database starts with user 1, one SYSPURVIEW row and both sequence
                // counters at 0.
                run(newDb, tables + "; CREATE TABLE SYSPURVIEW (ID int); CREATE TABLE SYSSEQUENCETBL (TBLNAME varchar(50), FIELDNAME nvarchar(50), CURRENTVALUE int);"
                    + " INSERT INTO Flow_Users VALUES (1, N'旧'); INSERT INTO SYSPURVIEW VALUES (1);"
                    + " INSERT INTO SYSSEQUENCETBL VALUES ('Flow_Groups', N'机构ID', 0), ('Flow_Users', N'用户ID', 0)");
                // Each database is passed as one escaped parameter,
                // "server,user,password,database".
                string answer = (string)JToken.Parse(Site.Get(Service + "UserRoleDataMigrate?oldDb=" + Q("127.0.0.1,sa,city," + oldDb) + "&newDb=" + Q("127.0.0.1,sa,city," + newDb)));
                // An empty string is the success answer.
                Assert.That(answer, Is.Empty);
                // "2,2,1,0,9,3": both old users arrive and user 1 is gone, so the total is 2.
                // There is one role row, SYSPURVIEW is emptied, and each counter is set to the
                // highest migrated id: 9 for users and 3 for groups.
                Assert.That(run(newDb, "SELECT COUNT(*) FROM Flow_Users WHERE 用户ID IN (7, 9)") + "," + run(newDb, "SELECT COUNT(*) FROM Flow_Users") + "," + run(newDb, "SELECT COUNT(*) FROM Flow_User_Role")
                    + "," + run(newDb, "SELECT COUNT(*) FROM SYSPURVIEW") + "," + run(newDb, "SELECT CURRENTVALUE FROM SYSSEQUENCETBL WHERE TBLNAME = 'Flow_Users'")
                    + "," + run(newDb, "SELECT CURRENTVALUE FROM SYSSEQUENCETBL WHERE TBLNAME = 'Flow_Groups'"), Is.EqualTo("2,2,1,0,9,3"));
                // Leaving out newDb gives the same refusal as leaving out both.
                Assert.That((string)JToken.Parse(Site.Get(Service + "UserRoleDataMigrate?oldDb=" + Q("127.0.0.1,sa,city," + oldDb) + "&newDb=")), Is.EqualTo("数据库信息必传！"));
            }
            finally
            {
                // Each database lives as files under Root/run named after it, so deleting every
                // file matching the name with .db* removes it and its companion files.
                foreach (string db in new[] { oldDb, newDb })
                    foreach (string file in Directory.GetFiles(Path.Combine(Root, "run"), db + ".db*"))
                        File.Delete(file);
            }
        }
    }
}
