using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 257's Locator plug-in (through 311's LocatorREST.svc): the patrol areas made location lines
    /// (PatrolAreaToLocLinOper: each live area of CIV_PATROL_AREA with a polygon a line of its name on the GIS server).
    /// The job takes every live area at once: the others are set aside (ISEXIST -257) for the test and put back.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolAreaLocLinTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Locator/REST/LocatorREST.svc/";

        [Test]
        public void EachLiveAreaWithAPolygonBecomesALocationLineOfItsName()
        {
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME LIKE N'P257%'");
            WorkflowData.Execute("UPDATE CIV_PATROL_AREA SET ISEXIST = -257 WHERE ISEXIST = 1");
            using (var map = new OldMapService())
            {
                string geocode = Svc + map.Name + "/GeocodeServer/";
                Func<string[]> lines = () => JObject.Parse(Site.Get(geocode + "findAddressCandidates?KeyField=P257&outFields=&UserId=7&paging=&type=positionline&f=json"))
                    ["lisadd"].Select(c => (string)c["Address"] + "#" + string.Join(";", c["Polyline"]["paths"][0].Select(p => p[0] + "," + p[1]))).ToArray();
                try
                {
                    // No live area with a polygon: nothing is sent and no result is given.
                    XElement none = XElement.Parse(Site.Get(geocode + "PatrolAreaToLocLinOper"));
                    Assert.That(none.Attributes().Any(a => a.Name.LocalName == "nil" && a.Value == "true"), Is.True, none.ToString());

                    WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) VALUES (N'P257甲', @p0, 0, 1), "
                        + "(N'P257乙', '', 0, 1), (N'P257丙', @p0, 0, 0), (N'P257丁', @p1, 0, 1)",
                        "{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}", "{\"rings\":[[[0,0],[10,0]]]}");
                    XElement made = XElement.Parse(Site.Get(geocode + "PatrolAreaToLocLinOper"));
                    Assert.That(OldMapService.Find(made, "success").Value, Is.EqualTo("true"));
                    // An area without a polygon or not live is not read; the GIS server refuses a ring of two points, and the job goes on.
                    Assert.That(lines(), Is.EqualTo(new[] { ":P257甲#0,0;10,0;10,10;0,0" }));
                }
                finally
                {
                    WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME LIKE N'P257%'");
                    WorkflowData.Execute("UPDATE CIV_PATROL_AREA SET ISEXIST = 1 WHERE ISEXIST = -257");
                    GisMaps.Put("sample");
                }
            }
        }
    }
}
