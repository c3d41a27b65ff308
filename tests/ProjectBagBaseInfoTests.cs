/*
 * Drives the project bag REST service over HTTP and checks its answers against the SQL Server
 * tables behind it. Each test builds its own rows: Project inserts a project, Bag posts a bag
 * holding those projects and returns its ID, and Flag reads a project's 是/否 column back. Responses
 * are parsed as XML, and one element is picked out by its local name, so the namespaces never
 * matter. The bag tests make, refuse, change, list and delete a bag. Further tests cover marks and
 * contracts under a bag, and check that projects dropped from a bag, or whose bag is deleted, go
 * back to 否.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 141's project bag service (Services/Peldavia_MapGISCitySvr_CityServer_ProjectBagBaseInfo/REST/ProjectBagBaseInfoREST.svc) on
    /// 275's BLL: a bag made once, refused under a name held and without its HANDLE, changed, listed by its name and deleted.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectBagBaseInfoTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectBagBaseInfo/REST/ProjectBagBaseInfoREST.svc/";

        /// <summary>
        /// Turns a response that is not XML into a test failure whose message is the raw text,
        /// instead of an XmlException thrown from deep inside an assertion.
        /// </summary>
        private static XElement Xml(string text)
        {
            try { return XElement.Parse(text); }
            catch (System.Xml.XmlException) { throw new AssertionException(text); }
        }

        /// <summary>
        /// Takes the text of the first element, this one or any below it in document order, whose
        /// local name matches. First throws if there is none, so a missing field fails the test.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            return e.DescendantsAndSelf().First(c => c.Name.LocalName == name).Value;
        }

        [Test]
        public void BagIsMadeOnceChangedListedByItsNameAndDeleted()
        {
            // The JSON carries HANDLE "Create" and APPROVALNUM "PF18"; both strings appear nowhere
            // else in it, so the Replace calls below change only those fields.
            const string bag = "{\"HANDLE\":\"Create\",\"ITEMNAME\":\"工程包18甲\",\"SUBPROJECT\":\"\",\"APPROVALNUM\":\"PF18\",\"PROJECTBUDGET\":500,\"ITEMTYPE\":\"改造\"}";
            XElement made = Xml(Site.Post(Svc + "CreateOrUpdateBag", bag));
            // The response's msg is passed as the failure message, so a refused create shows the
            // service's own reason.
            Assert.That(Value(made, "success"), Is.EqualTo("true"), Value(made, "msg"));
            // Posting the very same bag again is refused because its ITEMNAME is already held.
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", bag)), "msg"), Is.EqualTo("项目名称已存在，请重新填写"));
            // Removing "Create" leaves "HANDLE":"", and the service answers that the HANDLE field
            // is empty.
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", bag.Replace("Create", ""))), "msg"), Is.EqualTo("字段HANDLE为空"));

            // The name filter "工程包18" is only the start of the stored ITEMNAME "工程包18甲", yet the
            // bag is found. ItemID=0 is sent with the name filter.
            XElement list = Xml(Site.Get(Svc + "ProjectBagBaseInfo/?ItemID=0&ProjectBagName=" + Uri.EscapeDataString("工程包18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            // The three values are joined into one string, so a single failure shows them all
            // together, e.g. "1 工程包18甲 PF18".
            Assert.That(Value(list, "totalRcdNum") + " " + Value(list, "ITEMNAME") + " " + Value(list, "APPROVALNUM"), Is.EqualTo("1 工程包18甲 PF18"));

            string id = Value(list, "ID");
            // An update needs HANDLE "Update" and the bag's ID. For ID 57 the head becomes
            // "HANDLE":"Update","ID":57, and APPROVALNUM becomes "PF18-2".
            string change = bag.Replace("\"HANDLE\":\"Create\"", "\"HANDLE\":\"Update\",\"ID\":" + id).Replace("PF18", "PF18-2");
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", change)), "msg"), Is.EqualTo("工程包修改成功"));
            // The same update aimed at ID 0 matches no bag, and the service answers 修改失败.
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", change.Replace("\"ID\":" + id, "\"ID\":0"))), "msg"), Is.EqualTo("修改失败"));
            list = Xml(Site.Get(Svc + "ProjectBagBaseInfo/?ItemID=0&ProjectBagName=" + Uri.EscapeDataString("工程包18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            Assert.That(Value(list, "APPROVALNUM"), Is.EqualTo("PF18-2"));

            // Delete answers with a bare int: 1 for the one bag removed here, and -1 when idArray
            // is not a number.
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteProjectBagInfo?idArray=" + id)), "int"), Is.EqualTo("1"));
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteProjectBagInfo?idArray=x")), "int"), Is.EqualTo("-1"));
            // Confirms in the table itself that the bag row is gone.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTBAGBASCINFO WHERE ITEMNAME = @p0", "工程包18甲"), Is.EqualTo(0));
        }

        /// <summary>
        /// Adds a project that is not yet in a bag (ISINBAG '否') and returns its ID. MAX(ID) picks
        /// the newest row, because earlier runs may have left rows with the same name.
        /// </summary>
        private static int Project(string name)
        {
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNAME, ISINBAG) VALUES (@p0, '否')", name);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM PROJECTBASEINFO WHERE PROJECTNAME = @p0", name));
        }

        /// <summary>
        /// Creates a bag through the service and returns its ID as text. SUBPROJECT is the project
        /// IDs joined by commas, e.g. 12 and 13 give "12,13".
        /// </summary>
        private static string Bag(string name, params int[] projects)
        {
            string bag = "{\"HANDLE\":\"Create\",\"ITEMNAME\":\"" + name + "\",\"SUBPROJECT\":\"" + string.Join(",", projects) + "\",\"PROJECTBUDGET\":10}";
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", bag)), "msg"), Is.EqualTo("工程包创建成功"));
            return WorkflowData.Scalar("SELECT ID FROM PROJECTBAGBASCINFO WHERE ITEMNAME = @p0", name).ToString();
        }

        /// <summary>
        /// Reads one 是/否 flag column of a project; column is put into the SQL text, while the ID
        /// goes in as a parameter.
        /// </summary>
        private static string Flag(int project, string column)
        {
            return WorkflowData.Scalar("SELECT " + column + " FROM PROJECTBASEINFO WHERE ID = @p0", project).ToString();
        }

        [Test]
        public void BagsAreListedForTheirManagementAndAnOrderNotAColumnIsRefused()
        {
            Bag("项目包18管理", Project("工程18管理"));
            // The management list is filtered by the bag's name and sorted by ID, descending.
            XElement list = Xml(Site.Get(Svc + "ProjectBagBaseInfoMng?ProjectBagName=" + Uri.EscapeDataString("项目包18管理") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=desc"));
            Assert.That(Value(list, "totalRcdNum") + " " + Value(list, "ITEMNAME"), Is.EqualTo("1 项目包18管理"));
            // A sortFields value that is not a plain column ("ID;drop") must make the request fail
            // with HTTP 500 rather than return a list.
            Assert.That((int)Site.Send("GET", Svc + "ProjectBagBaseInfoMng?ProjectBagName=x&pageIndex=1&pageSize=10&sortFields=ID;drop&direction=asc").StatusCode, Is.EqualTo(500));
        }

        [Test]
        public void MarkTakesItsBagsProjectsIsChangedListedAndDeleted()
        {
            int one = Project("工程18标段一"), two = Project("工程18标段二");
            string bag = Bag("项目包18标段", one, two);
            // A mark (bid section) takes project one of the bag. ITEMID is the bag ID without
            // quotes, and PROJECTIDLIST holds the project IDs as a quoted string.
            string mark = "{\"HANDLE\":\"Create\",\"SECTIONNAME\":\"标段18\",\"ITEMID\":" + bag + ",\"SECTIONPRICE\":12.5,\"PROJECTIDLIST\":\"" + one + "\",\"SENDER\":\"标段18人\"}";
            Assert.That(Value(Xml(Site.Post(Svc + "HandleMark", mark)), "msg"), Is.EqualTo("招标创建成功"));
            // Putting a project into a mark sets its ISINMARK to 是.
            Assert.That(Flag(one, "ISINMARK"), Is.EqualTo("是"));
            // QueryObject=Mark lists the bag's projects that are still free for a mark, so only
            // project two is left.
            XElement free = Xml(Site.Get(Svc + "GetProjectInBagList/?ProjectBagId=" + bag + "&QueryObject=Mark"));
            Assert.That(free.Elements().Select(e => Value(e, "projectName")), Is.EqualTo(new[] { "工程18标段二" }));

            XElement marks = Xml(Site.Get(Svc + "GetProjectMarkList/?ProjectBagId=" + bag + "&MarkName=" + Uri.EscapeDataString("标段18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            Assert.That(Value(marks, "totalRcdNum") + " " + Value(marks, "SECTIONPRICE") + " " + Value(marks, "SENDER"), Is.EqualTo("1 12.5 标段18人"));
            // Once the bag has a mark, its ISEDIT reads 0.
            Assert.That(Xml(Site.Get(Svc + "ProjectBagBaseInfo/?ItemID=" + bag + "&ProjectBagName=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc")).Descendants().First(e => e.Name.LocalName == "ISEDIT").Value, Is.EqualTo("0"));

            string id = Value(marks, "ID");
            // Turns the mark into an edit of its own ID and moves it from project one to project
            // two. Only PROJECTIDLIST holds a quoted project ID, e.g. "41" becomes "42"; ITEMID is
            // unquoted, so it is not touched.
            string change = mark.Replace("\"HANDLE\":\"Create\"", "\"HANDLE\":\"Edit\",\"ID\":" + id).Replace("\"" + one + "\"", "\"" + two + "\"");
            // HandleMark edits with HANDLE "Edit"; given "Update", it answers that the HANDLE
            // field is empty.
            Assert.That(Value(Xml(Site.Post(Svc + "HandleMark", change.Replace("Edit", "Update"))), "msg"), Is.EqualTo("字段HANDLE为空"));
            Assert.That(Value(Xml(Site.Post(Svc + "HandleMark", change)), "msg"), Is.EqualTo("招标修改成功"));
            // After the edit, project one is freed and project two is taken, so the joined flags
            // read "否是".
            Assert.That(Flag(one, "ISINMARK") + Flag(two, "ISINMARK"), Is.EqualTo("否是"));

            // Deleting the mark frees its project, and no mark relation rows remain for the bag.
            Assert.That(Value(Xml(Site.Get(Svc + "DelMark?id=" + id)), "success"), Is.EqualTo("true"));
            Assert.That(Flag(two, "ISINMARK"), Is.EqualTo("否"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTBAGMARKRELATION WHERE ITEMID = @p0", int.Parse(bag)), Is.EqualTo(0));
        }

        [Test]
        public void ProjectsDroppedFromABagOrOfADeletedBagAreFreed()
        {
            int one = Project("工程18释放一"), two = Project("工程18释放二");
            string bag = Bag("项目包18释放", one, two);
            // Updates the bag so that SUBPROJECT keeps only project two, which drops project one.
            string change = "{\"HANDLE\":\"Update\",\"ID\":" + bag + ",\"ITEMNAME\":\"项目包18释放\",\"SUBPROJECT\":\"" + two + "\",\"PROJECTBUDGET\":10}";
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", change)), "msg"), Is.EqualTo("工程包修改成功"));
            // In PROJECTRELATEBAG the ITEMNAME column is matched against the bag's ID, not its
            // name.
            string relations = "SELECT COUNT(*) FROM PROJECTRELATEBAG WHERE ITEMNAME = @p0";
            // Expects project one freed, project two still in the bag, and one relation row left:
            // "否是1".
            Assert.That(Flag(one, "ISINBAG") + Flag(two, "ISINBAG") + WorkflowData.Scalar(relations, bag), Is.EqualTo("否是1"));
            // Deleting the bag frees its remaining project and removes its relation rows: "否0".
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteProjectBagInfo?idArray=" + bag)), "int"), Is.EqualTo("1"));
            Assert.That(Flag(two, "ISINBAG") + WorkflowData.Scalar(relations, bag), Is.EqualTo("否0"));
        }

        [Test]
        public void ContractIsMadeOnceForItsNumberListedByTypeAndKeptWhileAudited()
        {
            int one = Project("工程18合同");
            string bag = Bag("项目包18合同", one);
            // A contract under the bag takes project one; CONTRACTNUM "HT-18" is what the
            // duplicate check tests.
            string contract = "{\"HANDLE\":\"Create\",\"CONTRACTNAME\":\"合同18\",\"CONTRACTNUM\":\"HT-18\",\"CONTRACTTYPE\":\"设计\",\"ITEMID\":" + bag + ",\"CONTRACTPRICE\":100,\"PROJECTIDLIST\":\"" + one + "\",\"SENDER\":\"合同18人\"}";
            Assert.That(Value(Xml(Site.Post(Svc + "HandleContract", contract)), "msg"), Is.EqualTo("合同创建成功"));
            // The same contract posted again is refused, because its contract number is already
            // held.
            Assert.That(Value(Xml(Site.Post(Svc + "HandleContract", contract)), "msg"), Is.EqualTo("该合同编号已经存在，请重新填写"));
            Assert.That(Flag(one, "ISINCONTRACT"), Is.EqualTo("是"));

            // The query ends in ContractType=, so each call below appends only the type to filter
            // by.
            string query = Svc + "GetContractList/?ProjectBagId=" + bag + "&ContractName=" + Uri.EscapeDataString("合同18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc&ContractType=";
            XElement list = Xml(Site.Get(query + Uri.EscapeDataString("设计")));
            Assert.That(Value(list, "totalRcdNum") + " " + Value(list, "CONTRACTNUM") + " " + Value(list, "SENDER"), Is.EqualTo("1 HT-18 合同18人"));
            // The same name with another contract type finds nothing.
            Assert.That(Value(Xml(Site.Get(query + Uri.EscapeDataString("监理"))), "totalRcdNum"), Is.EqualTo("0"));
            string id = Value(list, "ID");
            // Lists the projects held by the contract, by the contract's ID.
            Assert.That(Xml(Site.Get(Svc + "GetProjectInContractList/?ContractId=" + id)).Elements().Select(e => Value(e, "projectName")), Is.EqualTo(new[] { "工程18合同" }));

            // A RENRILINBAGAUDIT row for the contract is enough for the service to refuse
            // deletion, saying the contract has been audited.
            WorkflowData.Execute("INSERT INTO RENRILINBAGAUDIT (ITEMID, CONTRACTID) VALUES (@p0, @p1)", int.Parse(bag), int.Parse(id));
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteContract/?ContractId=" + id)), "msg"), Is.EqualTo("该合同已经审计,无法删除"));
            // With the audit row removed, deletion succeeds, frees the project's ISINCONTRACT and
            // removes the contract row.
            WorkflowData.Execute("DELETE FROM RENRILINBAGAUDIT WHERE CONTRACTID = @p0", int.Parse(id));
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteContract/?ContractId=" + id)), "success"), Is.EqualTo("true"));
            Assert.That(Flag(one, "ISINCONTRACT"), Is.EqualTo("否"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CONTRACTBASCINFO WHERE CONTRACTNUM = 'HT-18'"), Is.EqualTo(0));
        }
    }
}
