using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 330's water analysis service (Services/Peldavia_MapGISCitySvr_WaterAnalysis/REST/WaterAnalysisREST.svc/{service}/WaterAnalysis/...)
    /// through 109's WaterAnalysis plug-in (Assembly.xml): the meter projects (METER_PROJECT) of a map service.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaWaterAnalysisTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_WaterAnalysis/REST/WaterAnalysisREST.svc/";

        private static XElement Post(string path, string form)
        {
            return XElement.Parse(Site.Post(Svc + path, form, "application/x-www-form-urlencoded"));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void MeterProjectsAreAddedAndChanged()
        {
            string name = "h19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var map = new OldMapService())
            {
                string form = "Name=" + Uri.EscapeDataString(name + "小区") + "&Type=A&UserNum=30&BoxNum=3&Area=0,0,1,1&Schedule=" + Uri.EscapeDataString("施工");
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/AddMeterProject", form), "IsSuccess"), Is.EqualTo("true"));
                object id = WorkflowData.Scalar("SELECT ID FROM METER_PROJECT WHERE 名称 = @p0", name + "小区");
                Assert.That(WorkflowData.Scalar("SELECT 户数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(30));

                // A change sets only the fields given.
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/EditMeterProject", "ID=" + id + "&BoxNum=5&Schedule=" + Uri.EscapeDataString("完工")), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(WorkflowData.Scalar("SELECT 采集盒数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(5));
                Assert.That(WorkflowData.Scalar("SELECT 进度 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo("完工"));
                Assert.That(WorkflowData.Scalar("SELECT 户数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(30));

                // A project without its type is not added; a change without its ID is refused.
                XElement refused = Post(map.Name + "/WaterAnalysis/AddMeterProject", "Name=" + name + "x&Type=&UserNum=1&BoxNum=1&Area=0");
                Assert.That(Value(refused, "Msg"), Is.EqualTo("参数不能为空"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM METER_PROJECT WHERE 名称 = @p0", name + "x"), Is.EqualTo(0));
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/EditMeterProject", "Name=y"), "Msg"), Is.EqualTo("参数ID不能为空"));
                WorkflowData.Execute("DELETE FROM METER_PROJECT WHERE ID = @p0", id);
            }
        }

        [Test]
        public void UsersAreBoundToADeviceAndUnboundWithALogOfEach()
        {
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8), operatorId = "o" + user;
            WorkflowData.Execute("INSERT INTO WA_USERINFO (用户号, 用户名) VALUES (@p0, N'甲'), (@p1, N'乙')", user + "a", user + "b");
            using (var map = new OldMapService())
            {
                string start = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
                XElement bound = XElement.Parse(Site.Get(Svc + map.Name + "/WaterAnalysis/BindUserToEquip?UserIDs=" + user + "a," + user + "b&LayerName="
                    + Uri.EscapeDataString("水表") + "&EquipID=S19&operatorID=" + operatorId + "&operatorName=op"));
                Assert.That(Value(bound, "Msg"), Is.EqualTo("本次执行挂接2条，成功2条"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM WA_USERINFO WHERE 设备编号 = 'S19' AND 图层名 = N'水表' AND 用户号 LIKE @p0", user + "%"), Is.EqualTo(2));

                Assert.That(Value(Post(map.Name + "/WaterAnalysis/UnbindUserToEquip", "UserIDs=" + user + "b&operatorID=" + operatorId + "&operatorName=op"), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(WorkflowData.Scalar("SELECT 设备编号 FROM WA_USERINFO WHERE 用户号 = @p0", user + "b"), Is.EqualTo(""));

                XElement log = XElement.Parse(Site.Get(Svc + map.Name + "/WaterAnalysis/QueryBindLog?startDate=" + Uri.EscapeDataString(start)
                    + "&endDate=" + Uri.EscapeDataString(DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"))));
                Assert.That(log.Descendants().Where(e => e.Name.LocalName == "BindLogInfo" && Value(e, "operatorID") == operatorId)
                    .Select(e => Value(e, "operateType") + ":" + Value(e, "bindUserIDs")), Is.EqualTo(new[] { "挂接:" + user + "a," + user + "b", "解除挂接:" + user + "b" }));

                // A binding names its users, layer and device.
                Assert.That(Value(XElement.Parse(Site.Get(Svc + map.Name + "/WaterAnalysis/BindUserToEquip?UserIDs=" + user + "a&LayerName=x&EquipID=&operatorID=o&operatorName=op")), "Msg"),
                    Is.EqualTo("几个参数都不能为空，请检查传入参数"));
            }
        }

        [Test]
        public void AServiceNameThatNoMapServiceHasIsRefused()
        {
            using (var response = Site.Send("POST", Svc + "nosuch19b/WaterAnalysis/AddMeterProject", "Name=a&Type=b&UserNum=1&BoxNum=1&Area=0", "application/x-www-form-urlencoded"))
            {
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
                StringAssert.Contains("服务名nosuch19b无效", Site.Read(response));
            }
        }
    }
}
