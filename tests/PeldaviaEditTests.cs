/*
 * Exercises the edit service over HTTP: Get puts the service root before a path and parses the XML
 * reply, and Edit builds one edit query for a field of layer 0. Each test opens a map service in a
 * using block, so it is taken down when the test ends. The steps in the first test depend on their
 * order: the feature added as OID 3 is then changed, found and deleted, and the second delete is
 * expected to fail only because the first one succeeded.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 305's edit service at Services/Peldavia_MapGISCitySvr_Edit/REST/EditREST.svc through 252's Edit plug-in
    /// (ConfCenter/CityInterface/Assembly/CityInterface/Assembly.xml): features of the GIS server stand-in's map
    /// tests/GisMaps/sample.json, published as an old map service, added, changed, found by their OIDs and deleted.
    /// </summary>
    [TestFixture]
    public class PeldaviaEditTests
    {
        /// <summary>
        /// Paths are appended directly after this root, so the trailing slash is needed.
        /// </summary>
        private const string Service = "/Services/Peldavia_MapGISCitySvr_Edit/REST/EditREST.svc/";
        /// <summary>
        /// Appended to every map-server call, so each call sends the limit parameters empty, with
        /// limitSR 0.
        /// </summary>
        private const string NoLimit = "&limitPolygon=&limitType=&limitSR=0";

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string Edit(string service, bool addnew, string geomID, string geometry, string field, string value)
        {
            // Field and value are escaped because they carry non-ASCII text. geomID and geometry
            // go in raw, so they must stay plain digits and commas such as "150,160".
            return service + "/MapServer/edit?layerid=0&addnew=" + (addnew ? "true" : "false") + "&geomID=" + geomID + "&geometry=" + geometry
                + "&inSR=0&fieldkey=" + Uri.EscapeDataString(field) + "&fieldvalue=" + Uri.EscapeDataString(value) + NoLimit;
        }

        [Test]
        public void AFeatureIsAddedChangedFoundByItsOidAndDeleted()
        {
            using (var map = new OldMapService("sample"))
            {
                // With addnew true and an empty geomID a new point is made at 150,160; the reply's
                // "value" holds its OID, expected to be 3.
                XElement added = Get(Edit(map.Name, true, "", "150,160", "编号", "V9"));
                Assert.That((string)OldMapService.Find(added, "value"), Is.EqualTo("3"));
                Assert.That((string)OldMapService.Find(added, "x"), Is.EqualTo("150"));
                // With addnew false and geomID 3 the same feature's field is changed and no
                // geometry is sent. The change is checked in the map's file, not through the
                // service.
                Get(Edit(map.Name, false, "3", "", "编号", "V10"));
                StringAssert.Contains("\"编号\": \"V10\"", GisMaps.Read("sample"));

                // idask finds features by an OID list; returnGeometry is true so the y of 160
                // comes back.
                XElement found = Get(map.Name + "/MapServer/idask?layerid=0&geomIDs=3&searchText=&searchFields=&returnGeometry=true&outSR=0" + NoLimit);
                Assert.That((string)OldMapService.Find(found, "totalRcdNum"), Is.EqualTo("1"));
                Assert.That((string)OldMapService.Find(found, "y"), Is.EqualTo("160"));

                // delDataInfo names the layer and the OID as "0,3".
                Assert.That(Get(map.Name + "/MapServer/del?delDataInfo=0,3&bRemoveLine=0" + NoLimit).Value, Is.EqualTo("true"));
                Assert.That((string)OldMapService.Find(Get(map.Name + "/MapServer/idask?layerid=0&geomIDs=3&searchText=&searchFields=&returnGeometry=false&outSR=0" + NoLimit), "totalRcdNum"), Is.EqualTo("0"));

                // What the GIS server refuses: a feature that is not there, a field the layer lacks; and a service that is not published.
                Assert.That(Get(map.Name + "/MapServer/del?delDataInfo=0,3&bRemoveLine=0" + NoLimit).Value, Is.EqualTo("false"));
                // The reply for a field the layer lacks is a root marked xsi:nil="true"; when the
                // attribute is absent the ?. gives null and the assertion fails.
                Assert.That(Get(Edit(map.Name, true, "", "1,1", "口径", "100")).Attribute(XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance"))?.Value, Is.EqualTo("true"));
                // Site.Send is used instead of Get because this call is expected to answer with
                // status 500 and a body to read.
                using (var response = Site.Send("GET", Service + Edit("h18无此服务", true, "", "1,1", "编号", "x")))
                {
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                    StringAssert.Contains("无效", Site.Read(response));
                }
            }
        }

        [Test]
        public void ALayersFieldsComeEachWithItsFieldAndTheValuesItsFeaturesHold()
        {
            using (var map = new OldMapService("sample"))
            {
                XElement fields = Get(map.Name + "/MapServer/fieldext?layerid=0");
                XElement field = OldMapService.Find(fields, "Field");
                Assert.That((string)OldMapService.Find(field, "name"), Is.EqualTo("编号"));
                // ValueEnum lists the values the layer's features hold for the field, in the order
                // V1, V2.
                Assert.That(OldMapService.Find(fields, "ValueEnum").Elements().Select(e => e.Value), Is.EqualTo(new[] { "V1", "V2" }));
                // A layer the map does not hold: the GIS server refuses and no fields come back.
                Assert.That(Get(map.Name + "/MapServer/fieldext?layerid=9").Attribute(XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance"))?.Value, Is.EqualTo("true"));
            }
        }
    }
}
