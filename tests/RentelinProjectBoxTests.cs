using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 307's project box (Services/Peldavia_MapGISCitySvr_RENTELINProjectBox/REST/RENTELINProjectBoxREST.svc): the service
    /// places and the meter books in the database its settings name (ConfCenter/CityInterface/conf/ZalroRio/rentelin.xml).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class RentelinProjectBoxTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_RENTELINProjectBox/REST/RENTELINProjectBoxREST.svc/";

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void ServicePlacesAreCreatedListedMovedAndDeleted()
        {
            string name = "h19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.That(Value(Get("ServicePlaceOper?ID=0&Name=" + name + "&Geometry=1,1,2,2&State=" + Uri.EscapeDataString("在用") + "&oper=creat"), "IsSuccess"), Is.EqualTo("true"));
            Func<XElement> mine = () => Get("GetServicePlaceInfos").Descendants().Single(p => p.Name.LocalName == "ServicePlaceInfo" && Value(p, "Name") == name);
            XElement place = mine();
            Assert.That(Value(place, "State") + "|" + Value(place, "Geometry"), Is.EqualTo("在用|1,1,2,2"));

            string id = Value(place, "ID");
            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=3,3,4,4&State=&oper=modify"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(mine(), "Geometry"), Is.EqualTo("3,3,4,4"));

            // A place is created only with its name, shape and state; an unknown operation does nothing.
            Assert.That(Value(Get("ServicePlaceOper?ID=0&Name=" + name + "&Geometry=&State=x&oper=creat"), "Msg"), Does.StartWith("参入参数有误"));
            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=&State=&oper=move"), "Msg"), Is.EqualTo("操作错误"));

            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=&State=&oper=delete"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Get("GetServicePlaceInfos").Descendants().Count(p => p.Name.LocalName == "Name" && p.Value == name), Is.EqualTo(0));
        }

        [Test]
        public void ProjectsAreAddedListedByStateChangedAndDeleted()
        {
            string id = "P19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Func<string, string, XElement> oper = (type, name) => Get("ProjectOperation?type=" + type + "&AssignmentID=" + id + "&AssignmentContent=c&ProjectName=" + name
                + "&AssBeginTime=2024-05-01&Construction=k&ProjectManager=m&Linkman=l&LinkmanNum=1&AssignmentPrjMan=a&ProjectContent=pc&Remark=r&mapServerName=");
            Func<string, XElement> list = type => Get("GetProjectData?paging=&type=" + type + "&where=" + Uri.EscapeDataString("AssignmentID='" + id + "'"));
            Func<XElement, string[]> names = reply => reply.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && Value(e, "Key") == "ProjectName")
                .Select(e => Value(e, "Value")).ToArray();

            Assert.That(Value(oper("insert", "first"), "IsSuccess"), Is.EqualTo("true"));
            // The same task number is not added twice.
            Assert.That(Value(oper("insert", "again"), "IsSuccess"), Is.EqualTo("false"));
            Assert.That(Value(oper("update", "second"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(names(list("new")), Is.EqualTo(new[] { "second" }));
            Assert.That(Value(list("completed"), "Msg"), Is.EqualTo("查询结果为0"));
            Assert.That(Value(list(""), "Msg"), Is.EqualTo("参数不能为空"));

            Assert.That(Value(oper("delete", ""), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(list("new"), "Msg"), Is.EqualTo("查询结果为0"));
        }

        [Test]
        public void MeterBooksAreCreatedFoundChangedAndDeleted()
        {
            string book = "B19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string oper = "OperateMeterBook?bookNumber=" + book + "&reporter=r1&centerPoint=5,5&area=12&type=";
            Assert.That(Value(Get(oper + "creat&geometry=0,0,10,10"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(Get(oper + "modify&geometry=0,0,20,20"), "IsSuccess"), Is.EqualTo("true"));

            XElement found = Get("QueryList?MeterBook=" + book.Substring(1));
            Assert.That(Value(found, "RcdNum"), Is.EqualTo("1"));
            Assert.That(Value(found, "区域点"), Is.EqualTo("0,0,20,20"));

            // Without its book number no book is touched.
            Assert.That(Value(Get("OperateMeterBook?bookNumber=&reporter=&centerPoint=&area=&geometry=&type=delete"), "Msg"), Does.StartWith("输入的参数不正确"));
            Assert.That(Value(Get(oper + "delete&geometry="), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(Get(oper + "delete&geometry="), "IsSuccess"), Is.EqualTo("false"));
        }
    
        /// <summary>A project published: its task number the line parameters' 项目编号 (the map's table T_Linpara, through the GIS
        /// server's G_UpdateLinParaByTaskNo) and the project no longer new; an unknown map service refused (the Lawer's map lookup).</summary>
        [Test]
        public void AProjectIsPublishedIntoTheMapsLineParameters()
        {
            string id = "P19p" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var map = new OldMapService("linpara"))
            {
                Func<string, string, XElement> oper = (type, service) => Get("ProjectOperation?type=" + type + "&AssignmentID=" + id + "&AssignmentContent=c&ProjectName=n"
                    + "&AssBeginTime=2024-05-01&Construction=k&ProjectManager=m&Linkman=l&LinkmanNum=1&AssignmentPrjMan=a&ProjectContent=pc&Remark=r&mapServerName=" + service);
                Assert.That(Value(oper("insert", ""), "IsSuccess"), Is.EqualTo("true"));
                try
                {
                    using (var refused = Site.Send("GET", Svc + "ProjectOperation?type=publish&AssignmentID=" + id + "&mapServerName=" + map.Name + "x"))
                        StringAssert.Contains(map.Name + "x服务名无效", Site.Read(refused));
                    XElement published = oper("publish", map.Name);
                    Assert.That(Value(published, "IsSuccess"), Is.EqualTo("true"), published.ToString());
                    Assert.That((string)Newtonsoft.Json.Linq.JObject.Parse(GisMaps.Read("linpara"))["tables"][0]["records"][0]["项目编号"], Is.EqualTo(id));
                    Assert.That(Value(Get("GetProjectData?paging=&type=new&where=" + Uri.EscapeDataString("AssignmentID='" + id + "'")), "Msg"), Is.EqualTo("查询结果为0"));
                }
                finally
                {
                    oper("delete", "");
                }
            }
        }
}
}
