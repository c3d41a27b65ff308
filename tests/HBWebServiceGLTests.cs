using System;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 152's web service for the meter installation system (HBWebService_GL/LORROVEXWebService.asmx, on 218's
    /// GLInterfaceFor3H_New): bills paid, with the installation order's totals recounted.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HBWebServiceGLTests
    {
        const string Asmx = "/HBWebService_GL/LORROVEXWebService.asmx", Ns = "http://www.gisvendor.example/civ";

        static string PayCost(string payIndexes)
        {
            var answer = Soap.Call(Asmx, Ns, "PayCost", "<AcceptNo>H27-SQ-1</AcceptNo><Operator>H27收费</Operator><listPayIndex>" + payIndexes +
                                   "</listPayIndex><Remark /><OperTime>2026-02-05T10:00:00</OperTime>");
            return Soap.Find(answer, Ns, "IsResult").InnerText;
        }

        [Test]
        public void PaidBillsRecountTheOrdersTotalsAndAnEmptyPaymentIsRefused()
        {
            WorkflowData.Execute("INSERT INTO 户表报装工单表 (工单编号, 申请号, 是否删除, 应收工程款) VALUES ('H27-HB-1', 'H27-SQ-1', 0, 1000)");
            WorkflowData.Execute("INSERT INTO 户表_用户付费信息表 (工单编号, 付费编号, 付费状态, 总计) VALUES ('H27-HB-1', '92701', N'未付费', 600), ('H27-HB-1', '92702', N'未付费', 300)");

            Assert.That(PayCost("<int>92701</int>"), Is.EqualTo("true"));
            Assert.That(WorkflowData.Scalar("SELECT 付费状态 FROM 户表_用户付费信息表 WHERE 付费编号 = '92701'"), Is.EqualTo("已付费"));
            Assert.That(WorkflowData.Scalar("SELECT CAST(CAST(已收总金额 AS int) AS varchar(10)) + '/' + CAST(CAST(未收总金额 AS int) AS varchar(10)) + '/' + CAST(CAST(剩余总金额 AS int) AS varchar(10)) FROM 户表报装工单表 WHERE 工单编号 = 'H27-HB-1'"),
                        Is.EqualTo("600/300/100"));

            Assert.That(PayCost(""), Is.EqualTo("false"));
        }
    }
}
