/*
 * Drives the water-user service's GET endpoints, plus one form POST, against the sample map and
 * checks their JSON. Each test calls Get, which builds the query from name/value pairs and adds
 * the service path and map name, then checks success, message or a result list. FreshMap puts the
 * sample map back before every test, so a binding made in one test never reaches another. Users
 * flattens an attributesList into a comma-joined list of 户号 so results compare as one string.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 085_CityServerWaterUserServer at rest/services/wateruserserver.svc. Its jobs all hand on
    /// to the GIS server, here on the map sample (tests/GisMaps/sample.json): the valve layer 阀门
    /// linked to the user table 用户信息 by 编号 = 设备编号; users A001 and A002 on valve V1 (OID 1),
    /// A003 (OID 3) and A004 (OID 4) on none. Before that each looks up the map service.
    /// </summary>
    [TestFixture]
    public class WaterUserServerTests
    {
        private const string Service = "/rest/services/wateruserserver.svc";

        /// <summary>
        /// Takes query as alternating names and values, so it needs an even length or query[i + 1]
        /// runs past the end. Only values are escaped; names go in raw. For example,
        /// Get("getLayerDev", "userTableName", "用户信息") requests the service path, then
        /// /sample/getLayerDev?userTableName= and the escaped table name. The map segment is always
        /// sample.
        /// </summary>
        private static JObject Get(string path, params string[] query)
        {
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            return JObject.Parse(Site.Get(Service + "/sample/" + path));
        }

        /// <summary>
        /// Joins each row's 户号 in response order. An empty list gives an empty string, which the
        /// unbinding checks compare against.
        /// </summary>
        private static string Users(JObject result)
        {
            return string.Join(",", result["attributesList"].Select(a => (string)a["户号"]));
        }

        [SetUp]
        public void FreshMap()
        {
            // Rewrites the map before each test, so V1's users and the free users A003 and A004
            // are as described even after a test has bound or unbound users.
            GisMaps.Put("sample");
        }

        [Test]
        public void AnUnknownMapServiceIsRefused()
        {
            // Calls Site directly because Get always puts sample in the map segment, and this test
            // needs a map name that does not exist.
            JObject result = JObject.Parse(Site.Get(Service + "/nosuch/getLayerDev?userTableName=x"));
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Is.EqualTo("数据服务不存在：nosuch"));
        }

        [Test]
        public void GetLayerDevGivesTheLayersLinkedToTheTableAndRefusesAnUnknownTable()
        {
            JObject result = Get("getLayerDev", "userTableName", "用户信息");
            Assert.That(result["layerDevList"].Select(l => (string)l["layerId"] + ":" + (string)l["layerName"]), Is.EqualTo(new[] { "0:阀门" }));
            // 水表 is not a table of the sample map, so the lookup fails and the message names it.
            result = Get("getLayerDev", "userTableName", "水表");
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Does.Contain("附属数据表不存在：水表"));
        }

        [Test]
        public void GetNotLinkAuxDataUserInfoByDevGivesTheUnboundUsersThatMeetTheConditionAndRefusesAnUnlinkedLayer()
        {
            // With an empty condition the result is the ids of users linked to no device, 3 and 4.
            // Adding 月用水量>10 drops 3, so the condition filters only among the unbound users.
            Assert.That(Get("getNotLinkAuxDataUserInfoByDev", "layerName", "阀门", "strAuxTblName", "用户信息", "whereStr", "")["objects"].Select(o => (long)o), Is.EqualTo(new[] { 3L, 4L }));
            Assert.That(Get("getNotLinkAuxDataUserInfoByDev", "layerName", "阀门", "strAuxTblName", "用户信息", "whereStr", "月用水量>10")["objects"].Select(o => (long)o), Is.EqualTo(new[] { 4L }));
            // 给水管线 has no link to 用户信息, so the call fails instead of returning an empty list.
            JObject result = Get("getNotLinkAuxDataUserInfoByDev", "layerName", "给水管线", "strAuxTblName", "用户信息", "whereStr", "");
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Does.Contain("没有关联"));
        }

        [Test]
        public void GetUnBindUserInfoByObjectsGivesTheUsersFieldsAndRefusesAnUnknownField()
        {
            // Objects asks for 3 and then 1, but the rows come back as 1 and then 3. Only the
            // fields named in auxDataFld are marked visible, in the order given.
            JObject result = Get("getUnBindUserInfoByObjects", "strAuxTblName", "用户信息", "Objects", "3,1", "auxDataFld", "户号,用户名");
            Assert.That(result["attributesList"].Select(a => (string)a["OID"] + ":" + (string)a["户号"] + ":" + (string)a["用户名"]), Is.EqualTo(new[] { "1:A001:张三", "3:A003:王五" }));
            Assert.That(result["fields"].Where(f => (bool)f["visible"]).Select(f => (string)f["name"]), Is.EqualTo(new[] { "户号", "用户名" }));
            // 门牌 is not a field of 用户信息, so the whole call fails.
            Assert.That((bool)Get("getUnBindUserInfoByObjects", "strAuxTblName", "用户信息", "Objects", "3", "auxDataFld", "门牌")["success"], Is.False);
        }

        [Test]
        public void GetBindUserInfoByOneDevGivesTheDevicesUsersAndRefusesAnUnknownDevice()
        {
            // Device OID 1 is V1, which holds A001 and A002; the extra field 月用水量 does not change
            // which users are returned.
            Assert.That(Users(Get("getBindUserInfoByOneDev", "layerName", "阀门", "devOid", "1", "strAuxTblName", "用户信息", "auxdataFlds", "户号,月用水量")), Is.EqualTo("A001,A002"));
            // No feature of 阀门 has OID 9, so the call fails and the message names the OID.
            JObject result = Get("getBindUserInfoByOneDev", "layerName", "阀门", "devOid", "9", "strAuxTblName", "用户信息", "auxdataFlds", "户号");
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Does.Contain("没有要素：9"));
        }

        [Test]
        public void GetUserWaterTblStructGivesTheFieldsWithTheirTypesAndRefusesAnUnknownTable()
        {
            JObject result = Get("getUserWaterTblStruct", "strAuxTblName", "用户信息");
            // Types are reported in the service's own type names. 月用水量 is the only non-string
            // field, and the fields keep their table order.
            Assert.That(result["fields"].Select(f => (string)f["name"] + ":" + (string)f["type"]), Is.EqualTo(new[]
                { "户号:civFieldTypeString", "用户名:civFieldTypeString", "电话:civFieldTypeString", "设备编号:civFieldTypeString", "月用水量:civFieldTypeDouble" }));
            Assert.That((bool)Get("getUserWaterTblStruct", "strAuxTblName", "水表")["success"], Is.False);
        }

        [Test]
        public void GetUserWaterFldValuesGivesTheValuesOfTheUsersThatMeetTheConditionAndRefusesAnUnknownField()
        {
            // Values come from every user that meets the condition, whether bound or not, so A001,
            // A002 and A004 are returned.
            Assert.That(Get("getUserWaterFldValues", "strAuxTblName", "用户信息", "strFldName", "户号", "strCon", "月用水量>10")["fieldValues"].Select(v => (string)v), Is.EqualTo(new[] { "A001", "A002", "A004" }));
            Assert.That((bool)Get("getUserWaterFldValues", "strAuxTblName", "用户信息", "strFldName", "门牌", "strCon", "")["success"], Is.False);
        }

        [Test]
        public void BindUserByOneDevAndRemoveBindAuxFromDevLinkAndUnlinkAUserAndRefuseAnUnknownOne()
        {
            // Binding user OID 3 (A003) to device 2 stores the device's 编号 in the user's 设备编号.
            // Reading the map file afterwards shows that V2 was written to the stored map.
            Assert.That((bool)Get("bindUserByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxOID", "3")["success"], Is.True);
            Assert.That(Users(Get("getBindUserInfoByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxdataFlds", "户号")), Is.EqualTo("A003"));
            Assert.That(GisMaps.Read("sample"), Does.Contain("\"设备编号\": \"V2\""));
            // auxOID 9 names no user, so binding fails.
            Assert.That((bool)Get("bindUserByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxOID", "9")["success"], Is.False);

            Assert.That((bool)Get("removeBindAuxFromDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxOID", "3")["success"], Is.True);
            Assert.That(Users(Get("getBindUserInfoByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxdataFlds", "户号")), Is.EqualTo(""));
            // Device OID 9 does not exist, so unbinding fails even though user 3 exists.
            Assert.That((bool)Get("removeBindAuxFromDev", "layerName", "阀门", "devOid", "9", "strAuxTblName", "用户信息", "auxOID", "3")["success"], Is.False);
        }

        [Test]
        public void RemoveBindAuxFromDevPostUnlinksTheUserOfItsForm()
        {
            // Binds first so the POST has a link to remove. The form repeats the map name as
            // mapServerName alongside the /sample/ path segment.
            Assert.That((bool)Get("bindUserByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxOID", "3")["success"], Is.True);
            string form = "mapServerName=sample&layerName=" + Uri.EscapeDataString("阀门") + "&devOid=2&strAuxTblName=" + Uri.EscapeDataString("用户信息") + "&auxOID=3";
            Assert.That((bool)JObject.Parse(Site.Post(Service + "/sample/removeBindAuxFromDev", form, "application/x-www-form-urlencoded"))["success"], Is.True);
            Assert.That(Users(Get("getBindUserInfoByOneDev", "layerName", "阀门", "devOid", "2", "strAuxTblName", "用户信息", "auxdataFlds", "户号")), Is.EqualTo(""));
        }
    }
}
