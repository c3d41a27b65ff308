/*
 * Covers the locator service: per-user labels, location lines kept on the GIS server, hot areas,
 * point tips and key places. Tip, Labels, Xml and Value wrap the calls and read single values from
 * the replies. Labels and hot areas are files named after the map service in Conf, which the tests
 * delete in finally blocks. Location lines are added on the GIS server and deleted there again.
 * Point tips and key places live in the database and are kept apart per run by random reporter and
 * place names.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 311's locator service (Services/Peldavia_MapGISCitySvr_Locator/REST/LocatorREST.svc) through 257's Locator plug-in
    /// (Assembly.xml): a user's labels and a map service's hot areas (files in ConfCenter/CityInterface/Conf/CityInterface),
    /// and the service's own point tips and key places in the database.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaLocatorTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Locator/REST/LocatorREST.svc/";
        private static readonly string Conf = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")),
            "ConfCenter", "CityInterface", "Conf", "CityInterface");

        /// <summary>
        /// The type codes, as the tests use them: 1 adds a label, 2 moves it, 3 deletes it, and 4
        /// renames it when the name is given as "old,new". Only the name is escaped.
        /// </summary>
        private static JObject Tip(string service, string type, string name, string location, string user)
        {
            return JObject.Parse(Site.Get(Svc + service + "/GeocodeServer/tipCandidates?KeyField=" + Uri.EscapeDataString(name)
                + "&locationFields=" + location + "&UserId=" + user + "&type=" + type + "&f=json"));
        }

        /// <summary>
        /// Each found candidate becomes "Address@Location", the location taken from its attribute
        /// entry keyed "Location"; First throws if a candidate has no such entry.
        /// </summary>
        private static string[] Labels(string service, string key, string user)
        {
            JObject found = JObject.Parse(Site.Get(Svc + service + "/GeocodeServer/findAddressCandidates?KeyField=" + Uri.EscapeDataString(key)
                + "&outFields=&UserId=" + user + "&paging=&type=tip&f=json"));
            return found["lisadd"].Select(c => c["Address"] + "@" + c["Attributes"].First(a => (string)a["Key"] == "Location")["Value"]).ToArray();
        }

        private static XElement Xml(string path)
        {
            return XElement.Parse(Site.Get(path));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void AUsersLabelsAreAddedFoundMovedRenamedAndDeleted()
        {
            using (var map = new OldMapService())
            {
                try
                {
                    Assert.That((bool)Tip(map.Name, "1", "home", "1,2", "7")["Success"], Is.True);
                    // The same name again for the same user fails with Exist true, and 9,9 is not
                    // stored: the label is still found at 1,2 below.
                    JObject again = Tip(map.Name, "1", "home", "9,9", "7");
                    Assert.That((bool)again["Success"], Is.False);
                    Assert.That((bool)again["Exist"], Is.True);
                    Tip(map.Name, "1", "house", "5,5", "8");

                    // A user finds their own labels whose name holds the key; user 0 finds everyone's.
                    Assert.That(Labels(map.Name, "ho", "7"), Is.EqualTo(new[] { "home@1,2" }));
                    // EquivalentTo because the order across users is not fixed.
                    Assert.That(Labels(map.Name, "ho", "0"), Is.EquivalentTo(new[] { "home@1,2", "house@5,5" }));

                    // Type 2 moves the label to 3,4; the rename below then sets 6,6.
                    Assert.That((bool)Tip(map.Name, "2", "home", "3,4", "7")["Success"], Is.True);
                    Assert.That((bool)Tip(map.Name, "4", "home,flat", "6,6", "7")["Success"], Is.True);
                    // An empty key finds every label of user 7, and only the renamed one is left.
                    Assert.That(Labels(map.Name, "", "7"), Is.EqualTo(new[] { "flat@6,6" }));
                    // Renaming with a single name is refused with a message naming the
                    // "oldName,newName" form.
                    Assert.That((string)Tip(map.Name, "4", "flat", "6,6", "7")["Message"], Does.Contain("oldName,newName"));

                    // Another user's label is not theirs to delete.
                    Assert.That((bool)Tip(map.Name, "3", "flat", "", "8")["Success"], Is.False);
                    Assert.That((bool)Tip(map.Name, "3", "flat", "", "7")["Success"], Is.True);
                    Assert.That(Labels(map.Name, "", "7"), Is.Empty);
                }
                finally
                {
                    // Removes the labels' store file named after the map service.
                    File.Delete(Path.Combine(Conf, map.Name + "_tip.xml"));
                }
            }
        }

        [Test]
        public void LocationLinesAreFoundByNameAddedAndDeletedOnTheGisServer()
        {
            using (var map = new OldMapService())
            {
                string geocode = Svc + map.Name + "/GeocodeServer/";
                // Each line becomes "Address#ObjectID#point count of the first path"; the map
                // already has the line at OID 2 with four points.
                Func<string, string[]> lines = key => JObject.Parse(Site.Get(geocode + "findAddressCandidates?KeyField=" + Uri.EscapeDataString(key)
                    + "&outFields=&UserId=7&paging=&type=positionline&f=json"))["lisadd"].Select(c => (string)c["Address"] + "#" + c["ObjectID"]
                    + "#" + c["Polyline"]["paths"][0].Count()).ToArray();
                Assert.That(lines("东街"), Is.EqualTo(new[] { ":城东区:东街#2#4" }));

                // Name levels joined by "|" become the address ":城北区:北街"; eight numbers make four
                // points closing the ring, and the new line's OID comes back in message.
                XElement added = Xml(geocode + "AddLocLinOper?locName=" + Uri.EscapeDataString("城北区|北街") + "&geometry=0,0,10,0,10,10,0,0");
                Assert.That(Value(added, "success"), Is.EqualTo("true"));
                string oid = Value(added, "message");
                try
                {
                    Assert.That(lines("北街"), Is.EqualTo(new[] { ":城北区:北街#" + oid + "#4" }));
                    // Its names, its ring and its place are changed; the line query finds it by its new name.
                    Assert.That(Value(Xml(geocode + "EditLocLinAttOper?OID=" + oid + "&level=2&firstLoc=" + Uri.EscapeDataString("城北区")
                        + "&secondLoc=" + Uri.EscapeDataString("南街") + "&thirdLoc=&fourthLoc="), "success"), Is.EqualTo("true"));
                    Assert.That(Value(Xml(geocode + "EditLocLinGeoOper?OID=" + oid + "&geometry=0,0,20,0,20,20,0,20,0,0"), "success"), Is.EqualTo("true"));
                    // Every point shifts by (5,7): the ring 0,0 20,0 20,20 0,20 becomes 5,7 25,7
                    // 25,27 5,27, and the ring closes at 5,7.
                    Assert.That(Value(Xml(geocode + "MoveLocLinOper?OIDList=" + oid + "&dx=5&dy=7"), "success"), Is.EqualTo("true"));
                    JToken moved = JObject.Parse(Site.Get(geocode + "findAddressCandidates?KeyField=" + Uri.EscapeDataString("南街")
                        + "&outFields=&UserId=7&paging=&type=positionline&f=json"))["lisadd"].Single();
                    Assert.That((string)moved["Address"], Is.EqualTo(":城北区:南街"));
                    Assert.That(string.Join(";", moved["Polyline"]["paths"][0].Select(p => p[0] + "," + p[1])), Is.EqualTo("5,7;25,7;25,27;5,27;5,7"));
                    Assert.That(Xml(geocode + "QueryLocLin?locLinKey=" + Uri.EscapeDataString("南街")).Descendants().Count(e => e.Name.LocalName == "Address" && e.Value == ":城北区:南街"),
                        Is.EqualTo(1));
                    // A line of fewer than three points is refused by the GIS server.
                    XElement refused = Xml(geocode + "AddLocLinOper?locName=" + Uri.EscapeDataString("城北区") + "&geometry=0,0,10,0");
                    // The service puts its own text before the GIS server's error code.
                    Assert.That(Value(refused, "success") + Value(refused, "message"), Is.EqualTo("falseGIS服务器返回错误：ErrParam"));
                }
                finally
                {
                    // Deletes the added line whatever happened above, and checks the delete
                    // worked.
                    Assert.That(Value(Xml(geocode + "DelLocLinOper?OIDList=" + oid), "success"), Is.EqualTo("true"));
                }
                Assert.That(lines("北街"), Is.Empty);
            }
        }

        [Test]
        public void AServiceNameThatNoMapServiceHasIsRefused()
        {
            // Site.Send lets the 500 status be read along with the body.
            using (var response = Site.Send("GET", Svc + "nosuch19b/GeocodeServer/allhotareas"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                StringAssert.Contains("服务名nosuch19b无效", Site.Read(response));
            }
        }

        [Test]
        public void HotAreasAreAddedReadChangedAndDeleted()
        {
            using (var map = new OldMapService())
            {
                string file = Path.Combine(Conf, map.Name + "_HotArea.xml");
                // The store is seeded with an empty root before any operation reads or writes it.
                File.WriteAllText(file, "<Hots/>");
                try
                {
                    // hotName comes last in this prefix, so each call appends the name, then its
                    // operation, point and extra text.
                    string hot = Svc + map.Name + "/GeocodeServer/hotarea?geomtrytype=Point&inSR=1&outSR=1&ftype=222&hotName=";
                    Assert.That(Value(Xml(hot + "h1&operation=ADD&geomtry=5,6&hotExt=note"), "HotAreaName"), Is.EqualTo("h1"));
                    Xml(hot + "h2&operation=ADD&geomtry=7,8&hotExt=other");
                    Xml(hot + "h1&operation=UPDATE&geomtry=1,2&hotExt=changed");

                    XElement one = Xml(hot + "h1&operation=QUERY&geomtry=&hotExt=");
                    Assert.That(Value(one, "HotAreaExt"), Is.EqualTo("changed"));
                    Assert.That(Value(one, "x") + "," + Value(one, "y"), Is.EqualTo("1,2"));
                    // Both areas come back in the order added, even after h1 was updated.
                    Assert.That(Xml(Svc + map.Name + "/GeocodeServer/allhotareas").Elements().Select(h => Value(h, "HotAreaName")), Is.EqualTo(new[] { "h1", "h2" }));

                    Xml(hot + "h1&operation=DELETE&geomtry=&hotExt=");
                    Assert.That(Xml(Svc + map.Name + "/GeocodeServer/allhotareas").Elements().Select(h => Value(h, "HotAreaName")), Is.EqualTo(new[] { "h2" }));
                    // A hot area without a name is neither added nor found.
                    Assert.That(Xml(hot + "&operation=ADD&geomtry=1,1&hotExt=x").Attributes().Any(a => a.Name.LocalName == "nil"), Is.True);
                    Assert.That(Xml(Svc + map.Name + "/GeocodeServer/allhotareas").Elements().Count(), Is.EqualTo(1));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Test]
        public void PointTipsAreCodedListedNearestFirstChangedAndHidden()
        {
            // A random reporter limits each listing to the tips this run made.
            string reporter = "r" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Func<string, XElement> oper = form => XElement.Parse(Site.Post(Svc + "PointTipsOper", form + "&reporter=" + reporter, "application/x-www-form-urlencoded"));
            Assert.That(Value(oper("oper=add&address=" + Uri.EscapeDataString("东湖路1号") + "&location=900,900&description=leak&media="), "isSuccess"), Is.EqualTo("true"));
            oper("oper=add&address=B&location=510,490&description=burst&media=");
            oper("oper=add&address=C&location=5000,5000&description=far&media=");

            // The view 0,0,1000,1000 has its centre at 500,500. B at 510,490 is about 14 from it
            // and 东湖路1号 at 900,900 about 566, so B comes first; C at 5000,5000 lies outside.
            Func<string, XElement[]> list = query => Xml(Svc + "GetPointTips?address=&description=&reporter=" + reporter + "&extent=0,0,1000,1000&showAll=&stations=" + query)
                .Descendants().Where(e => e.Name.LocalName == "PointTip").ToArray();
            XElement[] tips = list("");
            // Only the tips inside the view, the one nearest its centre first; each coded TIP and its ID.
            Assert.That(tips.Select(t => Value(t, "ADDRESS")), Is.EqualTo(new[] { "B", "东湖路1号" }));
            // A tip's code is "TIP" followed by its ID padded to five digits; ID 42 gives
            // TIP00042.
            Assert.That(tips.Select(t => Value(t, "CODE")), Is.EqualTo(tips.Select(t => "TIP" + Value(t, "ID").PadLeft(5, '0'))));

            string id = Value(tips[0], "ID");
            // Edits B, the nearest tip: new code, address, place and description.
            oper("oper=edit&ID=" + id + "&code=X1&type=1&address=B2&location=100,100&description=fixed&media=");
            oper("oper=delete&ID=" + Value(tips[1], "ID"));
            tips = list("");
            // The deleted tip is no longer listed, so only the edited one is left.
            Assert.That(tips.Select(t => Value(t, "ADDRESS") + ":" + Value(t, "CODE") + ":" + Value(t, "DESCRIPTION")), Is.EqualTo(new[] { "B2:X1:fixed" }));

            XElement refused = oper("oper=move&ID=" + id);
            Assert.That(Value(refused, "isSuccess"), Is.EqualTo("false"));
            Assert.That(Value(refused, "errMsg"), Is.EqualTo("操作类型错误，请检查"));
        }

        [Test]
        public void KeyPlacesAreAddedChangedFoundAndDeleted()
        {
            // A random name keeps this run's place apart from rows left in the database.
            string name = "h19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Key places do not depend on the map service, so any service name is used.
            string place = Svc + "any/GeocodeServer/";
            Func<string, string, string, XElement> oper = (fields, values, type) => Xml(place + "SpecialPlaceOper?fields=" + Uri.EscapeDataString(fields)
                + "&values=" + Uri.EscapeDataString(values) + "&operType=" + type);
            // Values are separated by ":"; the place is added with its name and type.
            Assert.That(Value(oper("名称,类型", name + "医院:医院", "add"), "isSuccess"), Is.EqualTo("true"));
            // The place is matched by its name and its type changed to 诊所.
            Assert.That(Value(oper("名称:类型", name + "医院:诊所", "modify"), "isSuccess"), Is.EqualTo("true"));

            // The query reply is expected to hold exactly one row: its name at index 1 and its
            // type at index 2.
            string[] row = Xml(place + "QuerySpecialPlace?key=" + name).Descendants().Where(e => e.Name.LocalName == "ArrayOfstring").Single()
                .Elements().Select(e => e.Value).ToArray();
            Assert.That(row[1] + ":" + row[2], Is.EqualTo(name + "医院:诊所"));

            // A field name that is not a plain name is refused before any SQL is run.
            Assert.That(Value(oper("名称;drop", name + "医院", "delete"), "msg"), Is.EqualTo("错误的字段名，请重试"));
            Assert.That(Value(oper("名称", name + "医院", "delete"), "isSuccess"), Is.EqualTo("true"));
            Assert.That(Value(Xml(place + "QuerySpecialPlace?key=" + name), "msg"), Is.EqualTo("没有查询到相应结果"));
        }
    
        /// <summary>GetRoadCrossPos: where two roads' location lines meet (a strip across 东街's triangle, whose edge y = x it
        /// meets at (50,50) and (60,60)); a road the map lacks refused by the GIS server.</summary>
        [Test]
        public void TwoRoadsCrossingsAreFoundOnTheGisServer()
        {
            using (var map = new OldMapService())
            {
                // A random road name keeps this line apart from others on the GIS server.
                string geocode = Svc + map.Name + "/GeocodeServer/", road = "横路" + Guid.NewGuid().ToString("N").Substring(0, 6);
                // A strip from x 50 to 150 and y 50 to 60; its OID comes back in message and is
                // used for the cleanup.
                string oid = Value(Xml(geocode + "AddLocLinOper?locName=" + Uri.EscapeDataString("城北区|" + road) + "&geometry=50,50,150,50,150,60,50,60,50,50"), "message");
                try
                {
                    XElement found = Xml(geocode + "GetRoadCrossPos?firstRoadName=" + Uri.EscapeDataString(road) + "&secondRoadName=" + Uri.EscapeDataString("东街"));
                    Assert.That(Value(found, "success"), Is.EqualTo("true"), found.ToString());
                    // Each X element is followed by its Y sibling, so NextNode gives the matching
                    // y.
                    Assert.That(found.Descendants().Where(e => e.Name.LocalName == "X").Select(x => x.Value + "," + ((XElement)x.NextNode).Value),
                        Is.EquivalentTo(new[] { "50,50", "60,60" }));
                    XElement refused = Xml(geocode + "GetRoadCrossPos?firstRoadName=" + Uri.EscapeDataString(road + "无") + "&secondRoadName=" + Uri.EscapeDataString("东街"));
                    // For this call the GIS server's error code comes back without the service's
                    // own prefix.
                    Assert.That(Value(refused, "success") + Value(refused, "message"), Is.EqualTo("falseErrParam"));
                }
                finally
                {
                    // Removes the added road whatever happened above.
                    Xml(geocode + "DelLocLinOper?OIDList=" + oid);
                }
            }
        }
}
}
