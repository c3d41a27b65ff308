using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 154's web service for the hotline (HotlineToGISWebService/HotlineToGISWebService.asmx): a hotline order
    /// withdrawn from the event table that 工单事件配置表 names for its event.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HotlineToGisTests
    {
        const string Asmx = "/HotlineToGISWebService/HotlineToGISWebService.asmx", Ns = "http://tempuri.org/";
        const string EventName = "H27热线撤回事件", EventTable = "H27_热线撤回事件表";

        [OneTimeSetUp]
        public void Configuration()
        {
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 热线工单编号 varchar(50), 是否删除 int, 更新状态 nvarchar(200))");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, @p1)", EventName, EventTable);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DROP TABLE " + EventTable);
        }

        static string DrawBack(string hotlineCode, string reason)
        {
            return Soap.Find(Soap.Call(Asmx, Ns, "DrawBackCase", "<hotlineCode>" + hotlineCode + "</hotlineCode><eventName>" + EventName +
                                       "</eventName><drawBackReason>" + reason + "</drawBackReason>"), Ns, "statusCode").InnerText;
        }

        [Test]
        public void AWithdrawnOrderIsDeletedWithItsReasonAndOneWithoutReasonIsRefused()
        {
            WorkflowData.Execute("INSERT INTO " + EventTable + " (热线工单编号, 是否删除) VALUES ('H27-CH-1', 0), ('H27-CH-2', 0)");
            Assert.That(DrawBack("H27-CH-1", "用户撤单"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT CAST(是否删除 AS varchar(5)) + '/' + 更新状态 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-1'"), Is.EqualTo("1/用户撤单"));

            Assert.That(DrawBack("H27-CH-2", ""), Is.EqualTo("EX1001"));
            Assert.That(WorkflowData.Scalar("SELECT 是否删除 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-2'"), Is.EqualTo(0));
        }
    }
}
