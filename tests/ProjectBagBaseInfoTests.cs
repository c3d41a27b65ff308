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

        private static XElement Xml(string text)
        {
            try { return XElement.Parse(text); }
            catch (System.Xml.XmlException) { throw new AssertionException(text); }
        }

        private static string Value(XElement e, string name)
        {
            return e.DescendantsAndSelf().First(c => c.Name.LocalName == name).Value;
        }

        [Test]
        public void BagIsMadeOnceChangedListedByItsNameAndDeleted()
        {
            const string bag = "{\"HANDLE\":\"Create\",\"ITEMNAME\":\"工程包18甲\",\"SUBPROJECT\":\"\",\"APPROVALNUM\":\"PF18\",\"PROJECTBUDGET\":500,\"ITEMTYPE\":\"改造\"}";
            XElement made = Xml(Site.Post(Svc + "CreateOrUpdateBag", bag));
            Assert.That(Value(made, "success"), Is.EqualTo("true"), Value(made, "msg"));
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", bag)), "msg"), Is.EqualTo("项目名称已存在，请重新填写"));
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", bag.Replace("Create", ""))), "msg"), Is.EqualTo("字段HANDLE为空"));

            XElement list = Xml(Site.Get(Svc + "ProjectBagBaseInfo/?ItemID=0&ProjectBagName=" + Uri.EscapeDataString("工程包18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            Assert.That(Value(list, "totalRcdNum") + " " + Value(list, "ITEMNAME") + " " + Value(list, "APPROVALNUM"), Is.EqualTo("1 工程包18甲 PF18"));

            string id = Value(list, "ID");
            string change = bag.Replace("\"HANDLE\":\"Create\"", "\"HANDLE\":\"Update\",\"ID\":" + id).Replace("PF18", "PF18-2");
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", change)), "msg"), Is.EqualTo("工程包修改成功"));
            Assert.That(Value(Xml(Site.Post(Svc + "CreateOrUpdateBag", change.Replace("\"ID\":" + id, "\"ID\":0"))), "msg"), Is.EqualTo("修改失败"));
            list = Xml(Site.Get(Svc + "ProjectBagBaseInfo/?ItemID=0&ProjectBagName=" + Uri.EscapeDataString("工程包18") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            Assert.That(Value(list, "APPROVALNUM"), Is.EqualTo("PF18-2"));

            Assert.That(Value(Xml(Site.Get(Svc + "DeleteProjectBagInfo?idArray=" + id)), "int"), Is.EqualTo("1"));
            Assert.That(Value(Xml(Site.Get(Svc + "DeleteProjectBagInfo?idArray=x")), "int"), Is.EqualTo("-1"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTBAGBASCINFO WHERE ITEMNAME = @p0", "工程包18甲"), Is.EqualTo(0));
        }
    }
}
