/*
 * Tests the engineering project service by adding, refusing, changing, listing and deleting rows
 * in ProjectMng. Each call is made both as a GET query string and as a text/plain form body. Every
 * form is built from the fixed Fields list, with empty values for fields not given, though the
 * last test shows a body with only some fields is accepted too. Projects() lists every project and
 * fails unless the service reports success; the tests pick their own rows out by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 126's engineering project service (Services/Peldavia_MapGISCitySvr_ProjectMng/REST/ProjectMngREST.svc) through its plug-in
    /// (265's ProjectMng, group "ProjectMng"): projects in the table ProjectMng, added, refused when the same again, changed,
    /// listed and deleted.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectMngTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_ProjectMng/REST/ProjectMngREST.svc/";
        /// <summary>
        /// The order in which fields are written into each query or form body.
        /// </summary>
        private static readonly string[] Fields = { "SendPersonName", "SendPersonTel", "Datetime", "ProjectNo", "ProjectName", "ProjectState", "ProjectInfor", "ProjectNote",
            "UpLoadFile", "AreaRange", "EquipType", "EquipEntityIDs", "ProjectProperty", "PipeMaterial", "CoverTime", "CoverDeep", "ValveNum", "ValveProperty", "RepairRecord" };

        private static string Query(IDictionary<string, string> values)
        {
            // Writes every field, escaped, with an empty value when not given. For example,
            // {"ProjectNo":"PM18-1"} gives
            // "SendPersonName=&SendPersonTel=&...&ProjectNo=PM18-1&...".
            return string.Join("&", Fields.Select(f => f + "=" + Uri.EscapeDataString(values.TryGetValue(f, out string v) ? v : "")));
        }

        private static string Value(XElement e, string name)
        {
            // Unlike its namesake in the bag tests, this one searches only below e, never e
            // itself.
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        private static XElement[] Projects()
        {
            XElement list = XElement.Parse(Site.Get(Svc + "GetProjectList"));
            Assert.That(Value(list, "IsSuccess"), Is.EqualTo("true"));
            return list.Descendants().Where(e => e.Name.LocalName == "Projectbase").ToArray();
        }

        [Test]
        public void ProjectIsAddedOnceChangedListedAndDeleted()
        {
            var project = new Dictionary<string, string> { { "SendPersonName", "项目甲" }, { "ProjectNo", "PM18-1" }, { "ProjectName", "东街改管" }, { "ProjectState", "在建" }, { "PipeMaterial", "PE" } };
            XElement added = XElement.Parse(Site.Get(Svc + "AddProject?" + Query(project) + "&f=json"));
            Assert.That(Value(added, "IsSuccess"), Is.EqualTo("true"), Value(added, "Msg"));
            string id = Value(added, "ID");
            // Sending the same project again is refused with a message about the project name.
            Assert.That(Value(XElement.Parse(Site.Get(Svc + "AddProject?" + Query(project) + "&f=json")), "Msg"), Is.EqualTo("此特定工程名称已经被存在，请更换名称！"));
            // Changing only ProjectNo is enough for a project of the same name to be added again,
            // here through a form body.
            project["ProjectNo"] = "PM18-2";
            XElement posted = XElement.Parse(Site.Post(Svc + "AddProject?f=json", Query(project), "text/plain"));
            Assert.That(Value(posted, "IsSuccess"), Is.EqualTo("true"), Value(posted, "Msg"));

            project["ProjectState"] = "完工";
            // Updates the first project by its ID; it now carries PM18-2 too, since the dictionary
            // changed before this call.
            Assert.That(Value(XElement.Parse(Site.Get(Svc + "UpdateProject?ID=" + id + "&" + Query(project) + "&f=json")), "IsSuccess"), Is.EqualTo("true"));
            project["CoverDeep"] = "1.2";
            // Only the second project gets CoverDeep 1.2, so the first lists an empty CoverDeep.
            Assert.That(Value(XElement.Parse(Site.Post(Svc + "UpdateProject?f=json", "ID=" + Value(posted, "ID") + "&" + Query(project), "text/plain")), "IsSuccess"), Is.EqualTo("true"));
            XElement[] list = Projects().Where(p => Value(p, "ProjectName") == "东街改管").ToArray();
            // EquivalentTo ignores order; the first string ends in a space because its CoverDeep
            // is empty.
            Assert.That(list.Select(p => Value(p, "ProjectNo") + " " + Value(p, "ProjectState") + " " + Value(p, "CoverDeep")), Is.EquivalentTo(new[] { "PM18-2 完工 ", "PM18-2 完工 1.2" }));

            // IDList takes several IDs separated by commas.
            Assert.That(Value(XElement.Parse(Site.Get(Svc + "DelProject?IDList=" + id + "," + Value(posted, "ID"))), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Projects().Select(p => Value(p, "ProjectName")), Has.No.Member("东街改管"));
        }

        [Test]
        public void ProjectPostedWithSomeFieldsOnlyIsAddedAndChanged()
        {
            // Only ProjectNo and ProjectName are sent; the service adds the project without the
            // other fields.
            XElement posted = XElement.Parse(Site.Post(Svc + "AddProject?f=json", "ProjectNo=PM18-3&ProjectName=" + Uri.EscapeDataString("西街改管"), "text/plain"));
            Assert.That(Value(posted, "IsSuccess"), Is.EqualTo("true"), Value(posted, "Msg"));
            string id = Value(posted, "ID");
            Assert.That(Value(XElement.Parse(Site.Post(Svc + "UpdateProject?f=json", "ID=" + id + "&ProjectNo=PM18-3&ProjectName=" + Uri.EscapeDataString("西街改管"), "text/plain")), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(XElement.Parse(Site.Get(Svc + "DelProject?IDList=" + id)), "IsSuccess"), Is.EqualTo("true"));
        }
    }
}
