/*
 * Reads residential areas, buildings, users, water use and meter changes through the small project
 * box service. Table rows are written once for the whole class, and a map service is opened for
 * each test. Area queries select meters from the map's meter layer inside an envelope, and the
 * areas in the reply are matched to the rows seeded here by meter book. The expected answers
 * therefore follow from which books lie in the envelope and from the rows inserted in Data.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 107's small project box (Services/Peldavia_MapGISCitySvr_SmallProjectBox/REST/SmallProjectBoxREST.svc) through 237's
    /// plug-in: the residential areas of the meters that a map service's layer holds in an area (the GIS server stand-in's map
    /// smallproject, meter books B01 to B03), their buildings, users, water use and meter changes, in the tables that
    /// ConfCenter/CityInterface/conf/Peldavia_MapGISCitySvr_SmallProjectBox names.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaSmallProjectBoxTests
    {
        private static XElement Get(string service, string operation)
        {
            return XElement.Parse(Site.Get("/Services/Peldavia_MapGISCitySvr_SmallProjectBox/REST/SmallProjectBoxREST.svc/" + service + "/SmallProjectBox/" + operation));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        private static string[] Values(XElement reply, string name)
        {
            // Returns every element with this local name in document order, so the asserts check
            // order as well as content.
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [OneTimeSetUp]
        public void Data()
        {
            // OneTimeSetUp runs this once for the class, and whole tables are emptied, so both
            // tests see exactly these rows and nothing from earlier runs.
            WorkflowData.Execute("DELETE FROM 小区信息; DELETE FROM 小区楼栋信息; DELETE FROM 用户基本信息; DELETE FROM 用户用水情况; DELETE FROM MeterChangeHistory; DELETE FROM WATERUSERINFO");
            WorkflowData.Execute("INSERT INTO 小区信息 (小区名称, 表本号) VALUES (N'东苑', 'B01'), (N'西苑', 'B02'), (N'北苑', 'B03')");
            WorkflowData.Execute("INSERT INTO 小区楼栋信息 (表本号, 楼栋号) VALUES ('B01', '12'), ('B01', '3'), ('B02', '7')");
            WorkflowData.Execute("INSERT INTO 用户基本信息 (用户号, 用户名, 表本号, 楼栋号) VALUES ('U1', N'张三', 'B01', '3'), ('U2', N'李四', 'B01', '12')");
            WorkflowData.Execute("INSERT INTO 用户用水情况 (用户号, 水费年月, 用水量) VALUES ('U1', '2024-01', 5), ('U1', '2024-02', 7), ('U1', '2024-05', 9), ('U2', '2024-01', 4)");
            WorkflowData.Execute("INSERT INTO MeterChangeHistory (客户编号, 表码, 换表原因, 换表日期, 水表口径) VALUES ('U1', 'M1', N'损坏', '2024-03-01', '20'), ('U2', 'M2', N'到期', '2024-04-01', '25'), ('U2', 'M3', N'损坏', '2024-06-01', '25')");
            WorkflowData.Execute("INSERT INTO WATERUSERINFO (用户号, 图层名, 设备编号) VALUES ('U1', N'水表', 'S1'), ('U2', N'水表', 'S2')");
        }

        [Test]
        public void TheAreasOfTheMetersInAnAreaComeWithTheirOwnBuildings()
        {
            using (var map = new OldMapService("smallproject"))
            {
                // The envelope 0,0,100,100 yields books B01 and B02 but not B03, so only the
                // meters of those two books lie in it on this map.
                XElement areas = Get(map.Name, "QueryBiotope?geometry=0,0,100,100&geometryType=Envelope&inSR=1&where=&layerName=" + Uri.EscapeDataString("水表"));
                Assert.That(Value(areas, "IsSuccess"), Is.EqualTo("true"));
                XElement[] found = areas.Descendants().Where(e => e.Name.LocalName == "BiotopeInfo").ToArray();
                // The building order is numeric: B01's rows were inserted as 12 then 3, and text
                // order would also put 12 first, yet the expected list is 3,12.
                Assert.That(found.Select(a => a.Elements().First(e => e.Name.LocalName == "Name").Value), Is.EqualTo(new[] { "东苑", "西苑" }));
                // Each area's buildings are those of its own meter book, in their numbers' order.
                Assert.That(found.Select(a => string.Join(",", a.Descendants().Where(e => e.Name.LocalName == "BuildingInfo")
                    .Select(b => b.Elements().First(e => e.Name.LocalName == "Name").Value))), Is.EqualTo(new[] { "3,12", "7" }));

                // An envelope with no meters gives a message instead of an empty list.
                XElement none = Get(map.Name, "QueryBiotope?geometry=400,400,500,500&geometryType=Envelope&inSR=1&where=&layerName=" + Uri.EscapeDataString("水表"));
                Assert.That(Value(none, "Msg"), Is.EqualTo("查询结果为0"));
            }
        }

        [Test]
        public void UsersTheirWaterUseAndMeterChangesAreRead()
        {
            using (var map = new OldMapService("smallproject"))
            {
                // Building 3 of B01 holds only U1; U2 is in building 12 of the same book.
                Assert.That(Values(Get(map.Name, "GetUserInfo?bookCode=B01&buildingCode=3"), "Value"), Does.Contain("张三").And.Not.Contain("李四"));

                XElement use = Get(map.Name, "GetWaterInfo?userCode=U1&startDate=2024-01&endDate=2024-03");
                // U1 has three months of use, and the range keeps the first two and drops the
                // fifth month. Filtering on the year prefix picks the month values out of the
                // other Value elements.
                Assert.That(Values(use, "Value").Where(v => v.StartsWith("2024-")), Is.EqualTo(new[] { "2024-01", "2024-02" }));
                // An empty start is refused with a message.
                Assert.That(Value(Get(map.Name, "GetWaterInfo?userCode=U1&startDate=&endDate=2024-03"), "Msg"), Is.EqualTo("时间不能为空"));

                // userId U matches both U1 and U2, and the reason keeps M1 and M3; sorted by
                // change date descending, M3 comes first. EquipId comes from WATERUSERINFO through
                // the user: M3 belongs to U2 with S2, and M1 to U1 with S1.
                XElement changes = Get(map.Name, "GetMeterChangeHistory?Paging=top:2&userId=U&waterId=&changeDate=&changeReason=" + Uri.EscapeDataString("损坏")
                    + "&order=" + Uri.EscapeDataString("换表日期 desc"));
                Assert.That(Value(changes, "RcdNum"), Is.EqualTo("2"));
                Assert.That(Values(changes, "waterId"), Is.EqualTo(new[] { "M3", "M1" }));
                Assert.That(Values(changes, "EquipId"), Is.EqualTo(new[] { "S2", "S1" }));
                // Sorted by meter code the rows are M1, M2, M3, and mid:2,3 returns the second and
                // third.
                Assert.That(Values(Get(map.Name, "GetMeterChangeHistory?Paging=mid:2,3&userId=&waterId=&changeDate=&changeReason=&order=" + Uri.EscapeDataString("表码")), "waterId"),
                    Is.EqualTo(new[] { "M2", "M3" }));

                // A paging form other than top and mid is refused, and so is an order value that
                // carries a semicolon.
                Assert.That(Value(Get(map.Name, "GetMeterChangeHistory?Paging=page:1&userId=&waterId=&changeDate=&changeReason=&order="), "Msg"), Does.StartWith("分页参数不正确"));
                Assert.That(Value(Get(map.Name, "GetMeterChangeHistory?Paging=&userId=&waterId=&changeDate=&changeReason=&order=" + Uri.EscapeDataString("表码;drop")), "Msg"), Does.StartWith("排序参数不正确"));
            }
        }
    }
}
