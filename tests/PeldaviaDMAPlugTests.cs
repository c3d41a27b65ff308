using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 235's DMA plug-in (Assembly.xml's "DMA" group) behind 243's DMA service (Services/Peldavia_MapGISCitySvr_DMA/REST/DMAREST.svc),
    /// on a map service of tests/GisMaps/dma.json (一级分区 东区 D1 (0,0)-(1000,1000); 二级分区 东一 D11 (0,0)-(500,500) and 东二 D12
    /// (500,0)-(1000,500) under 东区; 水表 DSB1 (100,100), DSB2 (600,100); 大表 DDB1 (200,200)) and the database of ConfForDMA.xml and
    /// kelyy.xml: the meters bound to an area, an area's rules and the areas' tree, the water users of the meters in an area, an
    /// area's leakage by its rules (SCADA, users' water use, values given), and the first and second level leakage.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaDMAPlugTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_DMA/REST/DMAREST.svc/";
        private static readonly string Area2 = Q("二级分区");
        private OldMapService map;

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string V(XElement reply, string name)
        {
            XElement found = reply.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        private XElement Get(string query)
        {
            return XElement.Parse(Site.Get(Svc + map.Name + "/DMA/" + query));
        }

        private XElement Post(string job, string form)
        {
            return XElement.Parse(Site.Post(Svc + map.Name + "/DMA/" + job, form, "application/x-www-form-urlencoded"));
        }

        [OneTimeSetUp]
        public void Data()
        {
            // The users of the meters (107's WaterUserInfo), their water use of 2033 and the dispatch's outflow of 2033,
            // the main meter DDB1's sub-meters (and, as the first level reads 总表户号, the main user DMAU3), the SCADA inflow of S1.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 图层名, 设备编号, 用户名) VALUES ('DMAU1', @p0, 'DSB1', 'A'), ('DMAU2', @p0, 'DSB2', 'B'), ('DMAU3', @p1, 'DDB1', 'C')", "水表", "大表");
            WorkflowData.Execute("CREATE TABLE WASTEWATER_2033 (用户号 nvarchar(50), 抄表日期 datetime, 用水量 float)");
            WorkflowData.Execute("INSERT INTO WASTEWATER_2033 VALUES ('DMAU1', '2033-01-05', 30), ('DMAU2', '2033-01-06', 20), ('DMAU3', '2033-01-07', 100), ('DMAU1', '2033-02-05', 10)");
            WorkflowData.Execute("CREATE TABLE Y2033 (tagname nvarchar(50), time datetime, value float)");
            WorkflowData.Execute("INSERT INTO Y2033 VALUES (@p0, '2033-01-10', 400), (@p0, '2033-02-10', 100)", "出厂总流量");
            WorkflowData.Execute("INSERT INTO 分表信息 VALUES ('DDB1', 'DMAU1'), ('DDB1', 'DMAU2'), ('DMAU3', 'DMAU3')");
            WorkflowData.Execute("INSERT INTO ScadaDataForDma VALUES ('S1', @p0, '2033-01-15', 100)", "进水");
            map = new OldMapService("dma");
        }

        [OneTimeTearDown]
        public void Drop()
        {
            if (map != null) map.Dispose();
        }

        [Test]
        public void TheConfigurationNamesTheAreasAndMetersNumberFields()
        {
            XElement conf = Get("GetMDAConf");
            Assert.That(V(conf, "IsSuccess") + " " + V(conf, "AreaNoField"), Is.EqualTo("true 编号"));
            Assert.That(conf.Descendants().Where(e => e.Name.LocalName == "Key").Select(e => e.Value), Is.EqualTo(new[] { "水表", "大表" }));
        }

        [Test]
        public void MetersAreBoundToAnAreaListedFilteredAndUnbound()
        {
            Assert.That(V(Get("BindMeterToArea?areaNo=D12&areaLayerName=" + Area2 + "&areaLevel=2&meterLayerNames=" + Q("水表,大表") + "&meterNos=DSB2,DDB1"), "IsSuccess"), Is.EqualTo("true"));
            XElement bound = Get("QueryAreaMeters?areaLayerName=" + Area2 + "&areaNo=D12");
            Assert.That(bound.Descendants().Where(e => e.Name.LocalName == "DmaMeter").Select(m => V(m, "MeterLayerName") + ":" + V(m, "MeterNo")), Is.EqualTo(new[] { "水表:DSB2", "大表:DDB1" }));
            // Of the meters asked for, those bound to no area.
            XElement free = Post("FilterUnBindedMeter", "meterLayerName=" + Q("水表") + "&meterNos=DSB1,DSB2");
            Assert.That(free.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EqualTo(new[] { "DSB1" }));
            Assert.That(V(Get("UnBindAreaMeter?areaLayerName=" + Area2 + "&areaNo=D12&meterLayerName=" + Q("水表") + "&meterNo=DSB2"), "IsSuccess"), Is.EqualTo("true"));
            free = Get("FilterUnBindedMeter?meterLayerName=" + Q("水表") + "&meterNos=DSB1,DSB2");
            Assert.That(free.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EqualTo(new[] { "DSB1", "DSB2" }));
            // A meter without its layer is refused.
            XElement refused = Get("BindMeterToArea?areaNo=D12&areaLayerName=" + Area2 + "&areaLevel=2&meterLayerNames=&meterNos=DSB1");
            Assert.That(V(refused, "IsSuccess") + " " + V(refused, "Msg"), Is.EqualTo("false 参数不能为空"));
        }

        [Test]
        public void AnAreasRulesAreKeptAndTheAreasTreeCarriesThem()
        {
            Assert.That(V(Get("SaveAreaRules?areaNo=D11&areaLayerName=" + Area2 + "&ruleContent=" + Q("{\"areaCode\":\"D11\",\"rules\":[]}")), "IsSuccess"), Is.EqualTo("true"));
            // Saved again (POST): the rules are replaced, their single quotes kept as @.
            Assert.That(V(Post("SaveAreaRules", "areaNo=D11&areaLayerName=" + Area2 + "&ruleContent=" + Q("{\"areaCode\":\"D11'\",\"rules\":[]}")), "IsSuccess"), Is.EqualTo("true"));
            XElement tree = Get("QueryAreasAndTheirRules");
            Assert.That(V(tree, "IsSuccess"), Is.EqualTo("true"));
            XElement root = tree.Descendants().First(e => e.Name.LocalName == "Root");
            XElement east = root.Elements().First(e => e.Name.LocalName == "Children").Elements().Single();
            Assert.That(V(east, "ID"), Does.Contain("\"区域名称\":\"东区\""));
            var children = east.Elements().First(e => e.Name.LocalName == "Children").Elements().ToList();
            Assert.That(children.Select(c => V(c, "ID").Contains("东一") + ":" + V(c, "RulesJsonInfo")),
                Is.EqualTo(new[] { "True:{\"areaCode\":\"D11@\",\"rules\":[]}", "False:" }));
            XElement refused = Get("SaveAreaRules?areaNo=D11&areaLayerName=" + Area2 + "&ruleContent=");
            Assert.That(V(refused, "IsSuccess") + " " + V(refused, "Msg"), Is.EqualTo("false 参数不能为空"));
        }

        [Test]
        public void TheUsersOfTheMetersInAnAreaAreFound()
        {
            XElement users = Get("QueryUserInfo?geometry=0,0,500,0,500,500,0,500,0,0&geometryType=Polygon&inSR=1&where=&layerName=" + Q("水表"));
            Assert.That(V(users, "isSuccess"), Is.EqualTo("true"), V(users, "Msg"));
            Assert.That(users.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && V(e, "Key") == "用户号").Select(e => V(e, "Value")), Is.EqualTo(new[] { "DMAU1" }));
            // No meter in the area: nothing found.
            XElement none = Get("QueryUserInfo?geometry=800,800,900,800,900,900,800,900,800,800&geometryType=Polygon&inSR=1&where=&layerName=" + Q("水表"));
            Assert.That(V(none, "isSuccess") + " " + V(none, "Msg"), Is.EqualTo("true 查询结果为0"));
            // Two users of one meter (the main meter DDB1): both found.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 图层名, 设备编号, 用户名) VALUES ('DMAU4', @p0, 'DDB1', 'D')", "大表");
            try
            {
                XElement shared = Get("QueryUserInfo?geometry=0,0,500,0,500,500,0,500,0,0&geometryType=Polygon&inSR=1&where=&layerName=" + Q("大表"));
                Assert.That(V(shared, "isSuccess"), Is.EqualTo("true"), V(shared, "Msg"));
                Assert.That(shared.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && V(e, "Key") == "用户号").Select(e => V(e, "Value")), Is.EquivalentTo(new[] { "DMAU3", "DMAU4" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 = 'DMAU4'");
            }
        }

        [Test]
        public void AnAreasLeakageIsComputedByItsRulesAndKept()
        {
            // The inflow of S1 (SCADA) less the users' water use of the meters in 东一 (DMAU1: 30) less a value given (H1, else 5).
            string rules = "{\"areaCode\":\"D13\",\"rules\":[{\"ruleType\":\"月度\",\"elements\":[" +
                "{\"guid\":\"S\",\"dataFrom\":\"1\",\"isAdd\":true,\"isBaseValue\":true,\"scadaInfos\":[{\"siteId\":\"S1\",\"mark\":\"进水\"}]}," +
                "{\"guid\":\"U\",\"dataFrom\":\"0\",\"isAdd\":false,\"buinessInfo\":{\"meterReadingCycle\":1,\"equipLayerName\":\"水表\",\"filterEquipWhere\":\"\",\"filterUserWhere\":\"\"," +
                "\"geometryType\":\"Polygon\",\"geometry\":\"0,0,500,0,500,500,0,500,0,0\"}}," +
                "{\"guid\":\"H1\",\"dataFrom\":\"2\",\"isAdd\":false,\"defaultValue\":5}]}]}";
            Assert.That(V(Post("SaveAreaRules", "areaNo=D13&areaLayerName=" + Area2 + "&ruleContent=" + Q(rules)), "IsSuccess"), Is.EqualTo("true"));
            string leakage = "AnalysisLeakage?areaInfoList=" + Q("二级分区,D13") + "&ruleType=" + Q("月度") + "&startDate=2033-01-01&endDate=2033-01-31&handleValueInfo=";
            XElement first = Get(leakage + Q("H1,203301,7") + "&useHistoryResult=false");
            Assert.That(V(first, "IsSuccess"), Is.EqualTo("true"), V(first, "Msg"));
            Assert.That(V(first, "Date") + " " + V(first, "Value") + " " + V(first, "Rate") + " " + V(first, "TotalValue") + " " + V(first, "TotalRate"), Is.EqualTo("203301 63 0.63 63 0.63"));
            // Without the value given (its default, 5), from the kept result: the same; computed again: 65.
            Assert.That(V(Get(leakage + "&useHistoryResult=true"), "TotalValue"), Is.EqualTo("63"));
            Assert.That(V(Get(leakage + "&useHistoryResult=false"), "TotalValue"), Is.EqualTo("65"));
            XElement refused = Get("AnalysisLeakage?areaInfoList=" + Q("二级分区,D13") + "&ruleType=" + Q("月度") + "&startDate=&endDate=&handleValueInfo=&useHistoryResult=false");
            Assert.That(V(refused, "IsSuccess") + " " + V(refused, "Msg"), Is.EqualTo("false 时间需要设定"));
        }

        [Test]
        public void TheFirstAndSecondLevelLeakageAreTakenFromTheWaterUse()
        {
            // First level: the outflow of January and February (500) less the main users' water use (DMAU3: 100).
            XElement first = Get("QueryOneLevelDMA?startYear=2033&startMonth=1&endYear=2033&endMonth=2");
            Assert.That(V(first, "IsSuccess") + " " + V(first, "TotalValue") + " " + V(first, "TotalRate"), Is.EqualTo("true 400 0.8"), V(first, "Msg"));
            XElement badYear = Get("QueryOneLevelDMA?startYear=x&startMonth=1&endYear=2033&endMonth=2");
            Assert.That(V(badYear, "IsSuccess") + " " + V(badYear, "Msg"), Is.EqualTo("false 年份参数非法"));
            // Second level: the main meters of the area (DDB1: its user's 100) less their sub-meters' users (30 + 20 + 10).
            string second = "QueryTwoLevelDMA?layerName=" + Q("大表") + "&layerID=3&geometryType=Polygon&inSR=1&startYear=2033&startMonth=1&endYear=2033&endMonth=2&geometry=";
            XElement two = Get(second + "0,0,1000,0,1000,1000,0,1000,0,0");
            Assert.That(V(two, "IsSuccess") + " " + V(two, "TotalValue") + " " + V(two, "TotalRate"), Is.EqualTo("true 40 0.4"), V(two, "Msg"));
            // An area without main meters: none to count.
            Assert.That(V(Get(second + "800,800,900,800,900,900,800,900,800,800"), "IsSuccess"), Is.EqualTo("false"));
        }

        [Test]
        public void ASingleAreasSubAreasAreAnalysed()
        {
            XElement done = Get("DmaSingleAreaAnalisis?areaLayerFlag=" + Q("一级分区") + "&areaFlag=" + Q("东区") + "&geometry=0,0,1000,0,1000,1000,0,1000,0,0&geometryType=Polygon&inSR=1&returnHistoryRsult=false&level=1&startDate=2033-01-01&endDate=2033-01-31&tempDMA=");
            Assert.That(V(done, "IsSuccess"), Is.EqualTo("true"));
            using (HttpWebResponse refused = Site.Send("GET", Svc + map.Name + "/DMA/DmaSingleAreaAnalisis?areaLayerFlag=" + Q("一级分区") + "&areaFlag=" + Q("东区") + "&geometry=&geometryType=Polygon&inSR=1&returnHistoryRsult=false&level=x&startDate=&endDate=&tempDMA="))
                Assert.That((int)refused.StatusCode, Is.EqualTo(500));
        }
    }
}
