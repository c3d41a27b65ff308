/*
 * Runs the fund management REST service against SQL Server and checks its answers. Pay and Pays
 * wrap the payment insert and the paged payment query, sorted by PAYTIMES ascending, that most
 * tests build on. Each test makes its own contract number, bag id or material mark, so rows left
 * by other runs never enter its counts or totals. A call succeeds when the response text holds a
 * ">1<" element value and fails on ">0<". Fund bags, contracts, relations and audits are written
 * straight into tables through WorkflowData and then read back through the service.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 121's fund management (Services/Peldavia_MapGISCitySvr_CityServer_FundManage/REST/FundManageREST.svc) through 151's
    /// FundManage and the DatabaseDAL's: the payments and receipts of a contract or a fund bag with their running totals, the
    /// materials of a payment, the fund bags, their contracts and projects, and a contract's changed and audited money.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class FundManageTests
    {
        /// <summary>
        /// Every call appends an operation name, and sometimes a query string, to this path.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_FundManage/REST/FundManageREST.svc/FundManage/";

        /// <summary>
        /// Sends PAYTOTAL as earlier + now, so the inserted rows carry consistent running totals:
        /// times 2, now 50, earlier 100 gives 150. The record time's day is the fixed prefix plus
        /// times, so it only forms a valid day for times 1 to 9. A bag of 0 with a contract number
        /// makes a contract payment, and an empty contract with a nonzero bag makes a bag payment.
        /// The raw response is returned for the caller to check.
        /// </summary>
        private static string Pay(string contract, int times, decimal now, decimal earlier, int bag = 0)
        {
            return Site.Post(Svc + "InsertPayment", "{\"CONTRACTNUM\":\"" + contract + "\",\"CONTRACTNAME\":\"合同\",\"PAYTIMES\":" + times + ",\"PAYNOW\":\"" + now +
                "\",\"PAYTOTALEARLIER\":\"" + earlier + "\",\"PAYTOTAL\":\"" + (earlier + now) + "\",\"RECORDID\":9501,\"RECORDTIME\":\"2030-01-0" + times + "\",\"BagId\":" + bag + ",\"PayItemName\":\"款" + times + "\"}");
        }

        private static XElement[] Pays(string contract)
        {
            // A page size of 10 is enough, because no test inserts more than two payments for one
            // contract.
            XElement box = Xml(Site.Get(Svc + "GetPayments/?contractnum=" + contract + "&pageSize=10&pageIndex=1&sortFields=PAYTIMES&direction=asc"));
            // All is the static helper from ProjectPlanTests and returns every ContractPayRecord
            // element in the order the service sent them.
            return All(box, "ContractPayRecord");
        }

        [Test]
        public void PaymentsKeepTheirRunningTotalsWhenOneIsChanged()
        {
            // A fresh contract number means the totals and counts below cover only the two
            // payments made here.
            string contract = ProjectFlowData.Unique("HT-");
            Assert.That(Pay(contract, 1, 100, 0), Does.Contain(">1<"));
            Assert.That(Pay(contract, 2, 50, 100), Does.Contain(">1<"));
            XElement[] pays = Pays(contract);
            // The running totals are 100, then 100 + 50.
            Assert.That(pays.Select(p => V(p, "PAYTOTAL")), Is.EqualTo(new[] { "100", "150" }));
            Assert.That(V(Xml(Site.Get(Svc + "GetPayments/?contractnum=" + contract + "&pageSize=10&pageIndex=1&sortFields=PAYTIMES&direction=asc")), "QueryPaysBoxTotalNum"), Is.EqualTo("2"));
            // GetMaxPay returns the latest payment alone, the one with PAYTIMES 2.
            Assert.That(All(Xml(Site.Get(Svc + "GetMaxPay?contractnum=" + contract)), "ContractPayRecord").Select(p => V(p, "PAYTIMES")), Is.EqualTo(new[] { "2" }));

            // Only PAYNOW is sent. The service recomputes the chain: the first row becomes
            // 130/0/130, and the second row's earlier total follows it to 130, so its total is 50
            // + 130 = 180.
            Assert.That(Site.Post(Svc + "UpdatePayment/", "{\"ID\":" + V(pays[0], "ID") + ",\"PAYNOW\":\"130\"}"), Does.Contain(">1<"));
            pays = Pays(contract);
            Assert.That(pays.Select(p => V(p, "PAYNOW") + "/" + V(p, "PAYTOTALEARLIER") + "/" + V(p, "PAYTOTAL")), Is.EqualTo(new[] { "130/0/130", "50/130/180" }));
            Assert.That(Site.Post(Svc + "UpdatePayment/", "{\"ID\":-1,\"PAYNOW\":\"1\"}"), Does.Contain(">0<"), "no such payment");

            // Deleting by GET with the second row's ID leaves one payment.
            Assert.That(Site.Get(Svc + "DeletePayment?id=" + V(pays[1], "ID")), Does.Contain(">1<"));
            Assert.That(Pays(contract).Length, Is.EqualTo(1));
        }

        [Test]
        public void AContractsPaymentsArePagedAmongAnotherContracts()
        {
            // The other contract's payment must stay out of this contract's pages.
            string contract = ProjectFlowData.Unique("HT-"), other = ProjectFlowData.Unique("HT-");
            Pay(contract, 1, 100, 0);
            Pay(contract, 2, 50, 100);
            Pay(other, 1, 10, 0);
            // The page index is the last parameter, so each page number is appended to this
            // prefix.
            string page = Svc + "GetPayments/?contractnum=" + contract + "&pageSize=1&sortFields=PAYTIMES&direction=asc&pageIndex=";
            // With a page size of 1, Single fails if a page holds a row of the other contract or
            // none at all. EquivalentTo ignores the order of the two pages.
            Assert.That(new[] { 1, 2 }.Select(i => V(All(Xml(Site.Get(page + i)), "ContractPayRecord").Single(), "PAYTIMES")), Is.EquivalentTo(new[] { "1", "2" }));
        }

        [Test]
        public void ReceiptsAreRecordedAndTheirTotalsFollowAChange()
        {
            string contract = ProjectFlowData.Unique("HT-");
            // GRANDMONEY is sent as a running total: 10 for the first receipt, then 10 + 20 = 30.
            foreach (int times in new[] { 1, 2 })
                Assert.That(Site.Post(Svc + "InsertReceipt", "{\"CONTRACTNUM\":\"" + contract + "\",\"RECEIVED\":\"" + times * 10 + "\",\"GRANDMONEY\":\"" + (times == 1 ? 10 : 30) +
                    "\",\"RECEIVEDDATE\":\"2030-02-0" + times + "\",\"RECEIVEDTIMES\":" + times + ",\"RECORDID\":9501,\"RECORDTIME\":\"2030-02-0" + times + "\"}"), Does.Contain(">1<"));
            XElement box = Xml(Site.Get(Svc + "GetRecipts/?contractnum=" + contract + "&pageSize=10&pageIndex=1&sortFields=RECEIVEDTIMES&direction=asc"));
            XElement[] receipts = All(box, "ContractReceiptRecord");
            Assert.That(new[] { V(box, "QueryReceptsBoxTotalNum"), V(receipts[1], "RECEIVEDDATE") }, Is.EqualTo(new[] { "2", "2030-02-02" }));
            // GetMaxRecept returns only the receipt with the highest RECEIVEDTIMES, whose amount
            // is 20.
            Assert.That(All(Xml(Site.Get(Svc + "GetMaxRecept?contractnum=" + contract)), "ContractReceiptRecord").Select(r => V(r, "RECEIVED")), Is.EqualTo(new[] { "20" }));

            // Changing the first amount to 15 makes the totals 15, then 15 + 20 = 35.
            Assert.That(Site.Post(Svc + "UpdateReceipt/", "{\"ID\":" + V(receipts[0], "ID") + ",\"RECEIVED\":\"15\"}"), Does.Contain(">1<"));
            receipts = All(Xml(Site.Get(Svc + "GetRecipts/?contractnum=" + contract + "&pageSize=10&pageIndex=1&sortFields=RECEIVEDTIMES&direction=asc")), "ContractReceiptRecord");
            Assert.That(receipts.Select(r => V(r, "RECEIVED") + "/" + V(r, "GRANDMONEY")), Is.EqualTo(new[] { "15/15", "20/35" }));
        }

        [Test]
        public void AFundBagsRecordIsDeletedAndTheLaterOnesMoveUp()
        {
            // The random id in this range keeps this run's bag apart from other runs' bags with
            // high likelihood, but it is not guaranteed.
            int bag = new Random().Next(800000, 899999);
            Pay("", 1, 10, 0, bag);
            Pay("", 2, 20, 10, bag);
            // A bag's payments are queried by passing "bagId_" plus the bag id as the contract
            // number.
            XElement[] pays = Pays("bagId_" + bag);
            Assert.That(pays.Select(p => V(p, "PayItemName")), Is.EqualTo(new[] { "款1", "款2" }));
            // Deleting the first bag payment moves the later one up: PAYTIMES goes from 2 to 1,
            // the earlier total from 10 to 0, and the total from 30 to 20.
            Assert.That(Site.Get(Svc + "DeleteSpecifiedRecord/?type=pay&BagId=" + bag + "&id=" + V(pays[0], "ID")), Does.Contain(">1<"));
            XElement left = Pays("bagId_" + bag).Single();
            Assert.That(new[] { V(left, "PAYTIMES"), V(left, "PAYTOTALEARLIER"), V(left, "PAYTOTAL") }, Is.EqualTo(new[] { "1", "0", "20" }));
            // A type other than pay deletes nothing and answers 0.
            Assert.That(Site.Get(Svc + "DeleteSpecifiedRecord/?type=other&BagId=" + bag + "&id=" + V(left, "ID")), Does.Contain(">0<"), "no such kind");
        }

        [Test]
        public void APaymentsMaterialsAreKept()
        {
            // The unique mark is the key that ties the material to a payment for the query by that
            // mark.
            string mark = ProjectFlowData.Unique("付款");
            Assert.That(Site.Post(Svc + "InsertContractMaterial/", "{\"PIPEDIAMETER\":\"DN100\",\"CAIZHI\":\"钢\",\"PIPELENGTH\":10,\"SINGLEPRICE\":2.5,\"TOTALPRICE\":25,\"PAYRECORDBIAOSHI\":\"" + mark + "\"}"), Does.Contain(">1<"));
            XElement material = All(Xml(Site.Get(Svc + "QueryContractMaterialByBiaoshi/?payrecordbiaoshi=" + mark)), "ContractMaterial").Single();
            // The update sends every field again, not only the changed ones.
            Assert.That(Site.Post(Svc + "UpdateContractMaterial/", "{\"ID\":" + V(material, "ID") + ",\"PIPEDIAMETER\":\"DN150\",\"CAIZHI\":\"钢\",\"PIPELENGTH\":10,\"SINGLEPRICE\":3,\"TOTALPRICE\":30}"), Does.Contain(">1<"));
            material = All(Xml(Site.Get(Svc + "QueryContractMaterialByBiaoshi/?payrecordbiaoshi=" + mark)), "ContractMaterial").Single();
            Assert.That(new[] { V(material, "PIPEDIAMETER"), V(material, "TOTALPRICE") }, Is.EqualTo(new[] { "DN150", "30" }));
            Assert.That(All(Xml(Site.Get(Svc + "QueryContractMaterialByBiaoshi/?payrecordbiaoshi=none")), "ContractMaterial"), Is.Empty);
        }

        [Test]
        public void FundBagsShowTheirContractsProjectsAndMoney()
        {
            string name = ProjectFlowData.Unique("资金包Z"); // after RalveNiaTests' 资金包RT bags, whose pages count the rows before them
            // The bag is inserted directly, and its identity ID is read back on the next line.
            WorkflowData.Execute("INSERT INTO PROJECTBAGBASCINFO (ITEMNAME, SUBPROJECT, PROJECTBUDGET, ITEMTYPE) VALUES (@p0, N'子项', 500, N'改造')", name);
            int bag = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM PROJECTBAGBASCINFO WHERE ITEMNAME = @p0", name));
            // Filtering by ItemID with an empty bag name returns just this bag, so the total count
            // is 1.
            XElement bags = Xml(Site.Get(Svc + "GetProjectBags/?ItemID=" + bag + "&prjBagName=&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"));
            Assert.That(new[] { V(bags, "PrjBagsBoxTotalNum"), V(bags, "ITEMNAME"), V(bags, "PROJECTBUDGET") }, Is.EqualTo(new[] { "1", name, "500" }));

            string num = ProjectFlowData.Unique("FB-");
            Site.Post(ProjectTests.Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"包内工程\"}");
            // The relation holds the bag id as text in ITEMNAME and links it to the project by
            // number.
            WorkflowData.Execute("INSERT INTO PROJECTRELATEBAG (ITEMNAME, PROJECTNUM) VALUES (@p0, @p1)", bag.ToString(), num);
            // The bag name is escaped because it contains Chinese characters.
            XElement all = Xml(Site.Get(Svc + "GetAllBags/?bag=" + Uri.EscapeDataString(name) + "&pageSize=10&pageIndex=1&sortFields=OID&direction=asc"));
            Assert.That(new[] { V(all, "QueryBagsBoxTotalNum"), V(all, "PROJECTNAME") }, Is.EqualTo(new[] { "1", "包内工程" }));

            // The contract's fund type takes the highest NODEID with this name, so repeated runs
            // use the newest node. The service answers with the node's name rather than its ID.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'自筹', N'自筹', -1)");
            WorkflowData.Execute("INSERT INTO CONTRACTBASCINFO (CONTRACTNUM, CONTRACTNAME, ITEMID, CONTRACTPRICE, CONSUNIT, CONTRACTFUNDTYPE) VALUES (@p0, N'施工合同', @p1, 300, N'一公司', (SELECT MAX(NODEID) FROM SYSDATADICTIONARY WHERE NODENAME = N'自筹'))", name, bag);
            XElement contract = All(Xml(Site.Get(Svc + "GetContractsById?id=" + bag)), "ContractInfo").Single();
            Assert.That(new[] { V(contract, "CONTRACTNUM"), V(contract, "CONTRACTFUNDTYPE"), V(contract, "CONTRACTPRICE") }, Is.EqualTo(new[] { name, "自筹", "300" }));
            string contractId = V(contract, "ID");

            string projectId = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num));
            // The link is rewritten from the project number to the project ID before
            // GetContractRelatedProjects is queried, and the project is then found through that
            // ID.
            WorkflowData.Execute("UPDATE PROJECTRELATEBAG SET PROJECTNUM = @p0 WHERE ITEMNAME = @p1", projectId, bag.ToString());
            XElement related = All(Xml(Site.Get(Svc + "GetContractRelatedProjects/?contractnum=&contractid=" + contractId)), "ContractRelatedProject").Single();
            Assert.That(new[] { V(related, "projectnum"), V(related, "contractprice") }, Is.EqualTo(new[] { num, "300" }));

            // This relation ties the contract to the project whose changes are summed next.
            WorkflowData.Execute("INSERT INTO PROJECTCONTRACTRELATION (PROJECTID, CONTRACTID) VALUES (@p0, @p1)", projectId, contractId);
            Site.Post(ProjectTests.Svc + "ProjectChange/" + WorkflowData.UserA + "/change", "{\"ProjectNum\":\"" + num + "\",\"ChangeAmount\":40}");
            Site.Post(ProjectTests.Svc + "ProjectChange/" + WorkflowData.UserA + "/change", "{\"ProjectNum\":\"" + num + "\",\"ChangeAmount\":2.5}");
            // The two changes add up to 40 + 2.5 = 42.5.
            Assert.That(Xml(Site.Get(Svc + "GetChangeMoney/?contractid=" + contractId)).Value, Is.EqualTo("42.5"));
            Assert.That(Xml(Site.Get(Svc + "GetAuditMoney/?contractid=" + contractId)).Value, Is.EqualTo("0"), "not audited");
            // The row has AUDIMONEY 0 and APPROVALMONEY 280, and the expected answer of 280 shows
            // the zero amount is passed over for the other one.
            WorkflowData.Execute("INSERT INTO RENRILINBAGAUDIT (CONTRACTID, AUDIMONEY, APPROVALMONEY) VALUES (@p0, 0, 280)", contractId);
            Assert.That(Xml(Site.Get(Svc + "GetAuditMoney/?contractid=" + contractId)).Value, Is.EqualTo("280"), "the inner audit where there is no outer one");
        }
    }
}
