/*
 * Drives the material REST service over HTTP and reads its XML answers through the Xml, All and V
 * helpers imported from ProjectPlanTests. The first test works under a unique material kind, so
 * listing by kind sees only the rows it made. The second test uses a random project ID so that its
 * use records stand apart.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 117's material library (Services/Peldavia_MapGISCitySvr_CityServer_Material/REST/MaterialREST.svc) through 111's
    /// Material: materials added, found by their kind and spec, changed and deleted, and their use on a project recorded.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MaterialTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_Material/REST/MaterialREST.svc/";

        private static XElement[] Listed(string kind, string spec = "")
        {
            // Asks for the first page of ten sorted by ID ascending, so items come back in
            // insertion order. The spec is placed in the URL without escaping.
            XElement answer = Xml(Site.Get(Svc + "Material/" + WorkflowData.UserA + "/list?materialType=" + Uri.EscapeDataString(kind) + "&materialSubType=&spec=" + spec + "&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"));
            XElement[] items = All(answer, "MaterialItem");
            // totalNumber must equal the count of items on the page, which only holds while the
            // kind has at most ten materials.
            Assert.That(V(answer, "totalNumber"), Is.EqualTo(items.Length.ToString()));
            return items;
        }

        [Test]
        public void MaterialsAreAddedFoundChangedAndDeleted()
        {
            string kind = ProjectFlowData.Unique("管材");
            foreach (string spec in new[] { "DN100", "DN200" })
                Assert.That(Site.Post(Svc + "Material/" + WorkflowData.UserA, "{\"MaterialType\":\"" + kind + "\",\"MaterialSubType\":\"球墨\",\"Spec\":\"" + spec + "\",\"Length\":6,\"Price\":120.5,\"Supplier\":\"一厂\",\"Deliverydate\":\"2030-02-03\"}"), Does.Contain(">1<"));
            XElement[] items = Listed(kind);
            Assert.That(items.Select(i => V(i, "Spec")), Is.EqualTo(new[] { "DN100", "DN200" }));
            // Project 1's library, filtered to DN200, must hold exactly one item with the price
            // and delivery date as sent.
            XElement lib = All(Xml(Site.Get(Svc + "Material/" + WorkflowData.UserA + "/ProjectMaterialLib?projectID=1&materialType=" + Uri.EscapeDataString(kind) + "&materialSubType=&spec=DN200")), "MaterialItem").Single();
            Assert.That(new[] { V(lib, "Price"), V(lib, "Deliverydate") }, Is.EqualTo(new[] { "120.5", "2030-02-03" }));

            // items[1] is the DN200 material, because the list is sorted by ID.
            string id = V(items[1], "ID");
            // The update changes that material's spec to DN300 and its price to 99. Listing by
            // DN300 then finds only it.
            Assert.That(Site.Post(Svc + "Material/" + WorkflowData.UserA + "/UpdateMaterialData", "{\"ID\":" + id + ",\"MaterialType\":\"" + kind + "\",\"Spec\":\"DN300\",\"Length\":6,\"Price\":99}"), Does.Contain(">1<"));
            Assert.That(Listed(kind, "DN300").Select(i => V(i, "Price")), Is.EqualTo(new[] { "99" }));
            // A GET of the material's ID under the user deletes it, after which only DN100
            // remains. An ID that does not exist answers -1.
            Assert.That(Site.Get(Svc + "Material/" + WorkflowData.UserA + "/" + id), Does.Contain(">1<"));
            Assert.That(Listed(kind).Select(i => V(i, "Spec")), Is.EqualTo(new[] { "DN100" }));
            Assert.That(Site.Get(Svc + "Material/" + WorkflowData.UserA + "/-3"), Does.Contain(">-1<"), "no such number");
        }

        [Test]
        public void TheUseOfMaterialsOnAProjectIsRecorded()
        {
            // Random.Next excludes its upper bound, so the ID falls between 900000 and 999998.
            int project = new Random().Next(900000, 999999);
            Assert.That(V(Xml(Site.Post(Svc + "Material/InsertProjectMaterilaUse", "{\"ProjectID\":" + project + ",\"MaterialType\":\"阀门\",\"Spec\":\"DN50\",\"ApplyDate\":\"2030-03-04\",\"ApplyLength\":\"5\",\"Price\":\"30\"}")), "success"), Is.EqualTo("true"));
            XElement used = All(Xml(Site.Get(Svc + "Material/GetProjectMaterialUseRecord?projectID=" + project)), "ProjectMaterialUseRecord").Single();
            Assert.That(new[] { V(used, "Spec"), V(used, "ApplyDate"), V(used, "ApplyLength") }, Is.EqualTo(new[] { "DN50", "2030-03-04", "5" }));
            // The record is deleted by the ID read back from the list, not by the project.
            Assert.That(V(Xml(Site.Get(Svc + "Material/DeleteProjectMaterialUseRecord?recordID=" + V(used, "ID"))), "success"), Is.EqualTo("true"));
            // With no records left, or with a project ID that is not a number, the answer carries
            // a nil element instead of an empty list or an error.
            Assert.That(Site.Get(Svc + "Material/GetProjectMaterialUseRecord?projectID=" + project), Does.Contain("nil=\"true\""), "none left");
            Assert.That(Site.Get(Svc + "Material/GetProjectMaterialUseRecord?projectID=abc"), Does.Contain("nil=\"true\""), "a project ID that is no number");
        }
    }
}
