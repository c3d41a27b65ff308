using System;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 168 MapgisCity_PatrolRepair_Lordazo (Services/MapgisCity_PatrolRepair_Lordazo/REST/CaseManageREST.svc and its SOAP service
    /// CalnobexBizSOAP.svc): a work order's materials and purchases (the ERP's master data kept here; no ERP: numbered by the part),
    /// the master data handed to an enterprise's database, and the reports, on rows the test puts in (its own station 站点_ZD168,
    /// works W168, user 16801).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolRepairLordazoTests
    {
        private const string Svc = "/Services/MapgisCity_PatrolRepair_Lordazo/REST/CaseManageREST.svc/";
        private const int Storekeeper = 16801;

        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        private static XElement Post(string operation, string body)
        {
            return Xml(Site.Post(Svc + operation, body));
        }

        private static string Code(XElement answer)
        {
            return V(answer, "ResultCode");
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private const string Places = "\"GongSi\":{\"Code\":\"G168\",\"Name\":\"燃气一公司\"},\"GongChang\":{\"Code\":\"W168\",\"Name\":\"一号工厂\"},\"ChenBenCenter\":{\"Code\":\"C168\",\"Name\":\"维修中心\"}";

        [OneTimeSetUp]
        public void MasterData()
        {
            Execute("DELETE FROM CIV_SAP_属地对应表 WHERE 工厂代码 = 'W168'; DELETE FROM WL_BASIC WHERE MATNR LIKE 'M168%'; DELETE FROM WL_Relation WHERE WERKS = 'W168'");
            Execute("INSERT INTO CIV_SAP_属地对应表 (站点名称, 企业代码, 企业名称, 公司代码, 公司名称, 工厂代码, 工厂名称, 物料库代码, 物料库名称, 成本中心代码, 成本中心名称) " +
                "VALUES (N'站点_ZD168', 'Q168', N'燃气集团', 'G168', N'燃气一公司', 'W168', N'一号工厂', 'K168', N'主库', 'C168', N'维修中心')");
            foreach (var m in new[] { new[] { "M1681", "球阀", "ROH", "" }, new[] { "M1682", "燃气表", "ZMET", "" }, new[] { "M1683", "旧阀", "ROH", "X" } })
            {
                Execute("INSERT INTO WL_BASIC (MATNR, MAKTX, MATKL, WGBEZ, MEINS, MSEHT, MTART, LVORM, STARTTIME) VALUES (@p0, @p1, 'Z168', N'阀门表具', 'EA', N'个', @p2, @p3, GETDATE())", m[0], m[1], m[2], m[3]);
                Execute("INSERT INTO WL_Relation (MATNR, WERKS, NAME1, LGORT, LGOBE, STARTTIME) VALUES (@p0, 'W168', N'一号工厂', 'K168', N'主库', GETDATE())", m[0]);
            }
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 16801; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", Storekeeper);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (16801, N'站点_ZD168', 2, '2-16801', 1, 1, 0)");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 16801)", Storekeeper);
        }

        [Test]
        public void AWorkOrdersMaterialsAreReservedTakenAndReturned()
        {
            XElement places = Get("FetchWuLiaoChenBenList?userID=" + Storekeeper + "&gcCode=");
            Assert.That(Code(places), Is.EqualTo("200"), V(places, "ResultMessage"));
            Assert.That(new[] { V(places, "Code"), V(All(places, "GongChangBean").Single(), "Code"), V(All(places, "WuLiaoKuBean").Single(), "Name") },
                Is.EqualTo(new[] { "Q168", "W168", "主库" }), "the storekeeper's station's enterprise, works and store");
            Assert.That(V(Get("FetchWuLiaoChenBenList?userID=16899&gcCode="), "ResultMessage"), Is.EqualTo("未获取到人员站点信息"));
            Assert.That(V(All(Get("FetchWuLiaoZuByKu?gcCode=W168&kuCode=K168"), "WuLiaoZuBean").Single(), "Name"), Is.EqualTo("阀门表具"));
            Assert.That(All(Get("FetchWuLiaoByZu?gcCode=W168&kuCode=K168&zuCode=Z168"), "WuLiaoBean").Select(w => V(w, "Code")), Is.EquivalentTo(new[] { "M1681", "M1682" }), "not the deleted");
            XElement groups = Get("GetMaterialInfoList?WERKS=W168");
            Assert.That(All(groups, "MaterialInfo").Select(m => V(m, "MATNR")), Is.EquivalentTo(new[] { "M1681", "M1682" }));

            string caseNo = ProjectFlowData.Unique("WO");
            Func<string, int, string> order = (type, count) => "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperType\":\"" + type + "\",\"OperTime\":\"2024-05-01 10:00\",\"OperMan\":\"维修工\"," +
                "\"WuLiaoList\":[{\"Code\":\"M1681\",\"Name\":\"球阀\",\"Unit\":\"个\",\"Num\":" + count + "," + Places + ",\"WuLiaoKu\":{\"Code\":\"K168\",\"Name\":\"主库\"},\"WuLiaoZu\":{\"Code\":\"Z168\",\"Name\":\"阀门表具\"}}]}";
            Assert.That(Code(Post("PostWuLiaoOrder", order("领料", 3))), Is.EqualTo("200"));
            Assert.That(Scalar("SELECT 预留号 FROM CIV_SAP_耗材记录表 WHERE 工单编号 = @p0", caseNo), Does.Match(@"^\d{14}$"), "numbered by the part (no ERP)");
            Assert.That(Code(Post("PostWuLiaoOrder", order("退料", 2))), Is.EqualTo("200"));
            XElement used = All(Get("FetchUsedWuliaoList?caseNo=" + caseNo), "WuLiaoBean").Single();
            Assert.That(new[] { V(used, "Code"), V(used, "Num") }, Is.EqualTo(new[] { "M1681", "1" }), "three taken, two returned");
            Assert.That(All(Get("FetchUsedWuliaoDetailList?caseNo=" + caseNo), "WuLiaoBean").Select(w => V(w, "OperType")), Is.EquivalentTo(new[] { "领料", "退料" }));
            Assert.That(All(Get("WebFetchUsedWuliaoList?caseNo=" + caseNo + "&gcCode=" + Q("一号工厂") + "&cbCenterCode=" + Q("维修中心")), "WuLiaoBean"), Has.Length.EqualTo(1));
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, N'维修', N'维修执行', GETDATE(), 0)", "EV-" + caseNo, caseNo);
            Assert.That(All(Get("FetchUsedWuliaoListByEventCode?eventCode=EV-" + caseNo), "WuLiaoBean"), Has.Length.EqualTo(1));

            Execute("INSERT INTO CIV_SAP_耗材记录表 (工单编号, 操作类型, 是否发料失败) VALUES (@p0, N'领料', 1)", caseNo);
            Assert.That(V(Post("PostWuLiaoOrder", order("退料", 1)), "ResultMessage"), Is.EqualTo("存在未发料成功的物料预留记录，不可退料"));

            Execute("DELETE FROM CIV_SAP_业务类型表 WHERE 业务流程编码 = ',RX168,'");
            Execute("INSERT INTO CIV_SAP_业务类型表 (业务流程编码, 操作类型, 类型, 有无成本中心) VALUES (',RX168,', N'领料', N'采购与领料', 1)");
            Assert.That(All(Get("ExistCBCenter?bizCode=RX168&objType=" + Q("采购与领料")), "string").Single().Value, Is.EqualTo("1"));
        }

        [Test]
        public void AWorkOrdersPurchasesAreOrderedAndDeleted()
        {
            Execute("DELETE FROM GYS_BASIC WHERE LIFNR = 'S168'; DELETE FROM GYS_Relation WHERE LIFNR = 'S168'");
            Execute("INSERT INTO GYS_BASIC (LIFNR, NAME1, LOEVM, STARTTIME) VALUES ('S168', N'管材供应商甲', '', GETDATE())");
            Execute("INSERT INTO GYS_Relation (LIFNR, BUKRS, BUTXT, STARTTIME) VALUES ('S168', 'G168', N'燃气一公司', GETDATE())");
            Assert.That(All(Get("FetchGongYinShangByGSCode?gsCode=G168&queryInfo=" + Q("供应商甲")), "SAPBean").Select(s => V(s, "Code")), Is.EqualTo(new[] { "S168" }));
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 16801 AND 16803");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (16801, N'税码', '', '-1', 1), (16802, N'进项税13%', 'J1', '16801', 1)");
            Assert.That(All(Get("FetchShuiMaList"), "string").Select(e => e.Value), Does.Contain("进项税13%"));
            CaseFlows.Make(16802, "维修执行168", new[] { "派工", "维修" }, "AB");
            Assert.That(All(Get("FetchPreCodeByFlowName?flowName=" + Q("维修执行168")), "string").Single().Value, Is.EqualTo("CF"));

            string caseNo = ProjectFlowData.Unique("WO");
            string order = "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperTime\":\"2024-05-02 09:00\",\"OperMan\":\"采购员\",\"Num\":500,\"ShuiMa\":\"进项税13%\"," + Places +
                ",\"GongYinShang\":{\"Code\":\"S168\",\"Name\":\"管材供应商甲\"}}";
            Assert.That(Code(Post("AddCaiGouOrder", order)), Is.EqualTo("200"));
            XElement bought = All(Get("FetchUsedCaiGouOrderList?caseNo=" + caseNo), "CaiGouOrderBean").Single();
            Assert.That(new[] { V(bought, "Num"), V(bought, "ShuiMa"), V(All(bought, "GongYinShang").Single(), "Name") }, Is.EqualTo(new[] { "500", "J1", "管材供应商甲" }), "the tax code by its name");
            Assert.That(V(bought, "OrderNo"), Does.Match(@"^\d{14}01$"));
            Assert.That(V(Post("AddCaiGouOrder", order.Replace("\"Num\":500", "\"Num\":0")), "ResultMessage"), Is.EqualTo("采购订单金额非正数"));
            Assert.That(V(Post("AddCaiGouOrder", order.Replace("进项税13%", "无此税码")), "ResultMessage"), Is.EqualTo("税码不可用"));

            string delete = "{\"ID\":" + V(bought, "ID") + ",\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OrderNo\":\"" + V(bought, "OrderNo") + "\",\"PinZhen\":\"" + V(bought, "PinZhen") + "\",\"OperTime\":\"2024-05-03 09:00\",\"OperMan\":\"采购员\"}";
            Assert.That(Code(Post("DelCaiGouOrder", delete)), Is.EqualTo("200"));
            Assert.That(All(Get("FetchUsedCaiGouOrderList?caseNo=" + caseNo), "CaiGouOrderBean"), Is.Empty);
            Assert.That(V(All(Get("FetchUsedCaiGouOrderDetailList?caseNo=" + caseNo), "CaiGouOrderBean").Single(), "IsDel"), Is.EqualTo("1"), "kept as deleted");
        }

        [Test]
        public void TheMasterDataIsHandedToAnEnterprisesDatabase()
        {
            const string Catalog = "ZD168Enterprise";
            using (var db = new SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=" + Catalog + ";User ID=sa;Password=city"))
            {
                db.Open();
                new SqlCommand("DROP TABLE IF EXISTS WL_BASIC; DROP TABLE IF EXISTS WL_Relation; DROP TABLE IF EXISTS GYS_BASIC; DROP TABLE IF EXISTS GYS_Relation; " +
                    "CREATE TABLE WL_BASIC (MATNR nvarchar(50), MAKTX nvarchar(200), MATKL nvarchar(50), WGBEZ nvarchar(100), MEINS nvarchar(20), MSEHT nvarchar(50), MTART nvarchar(20), LVORM nvarchar(10), STARTTIME datetime, UPDATETIME datetime); " +
                    "CREATE TABLE WL_Relation (ID int IDENTITY(1,1) PRIMARY KEY, MATNR nvarchar(50), WERKS nvarchar(50), NAME1 nvarchar(100), LGORT nvarchar(50), LGOBE nvarchar(100), STARTTIME datetime); " +
                    "CREATE TABLE GYS_BASIC (LIFNR nvarchar(50), NAME1 nvarchar(200), LOEVM nvarchar(10), STARTTIME datetime, UPDATETIME datetime); " +
                    "CREATE TABLE GYS_Relation (ID int IDENTITY(1,1) PRIMARY KEY, LIFNR nvarchar(50), BUKRS nvarchar(50), BUTXT nvarchar(100), STARTTIME datetime)", db).ExecuteNonQuery();
            }
            Execute("DELETE FROM CIV_SAP_企业数据库配置表; DELETE FROM CIV_SAP_企业公司关系表 WHERE 企业代码 = 'Q168'");
            Execute("INSERT INTO CIV_SAP_企业数据库配置表 (企业代码, 企业名称, 数据库IP, 数据库名称, 用户名, 密码) VALUES ('Q168', N'燃气集团', '127.0.0.1,1433', @p0, 'sa', 'city')", Catalog);
            Execute("INSERT INTO CIV_SAP_企业公司关系表 (企业代码, 公司代码, 工厂代码) VALUES ('Q168', 'G168', 'W168')");

            XElement handed = Get("DistributeData");
            Assert.That(new[] { Code(handed), V(handed, "ResultMessage") }, Is.EqualTo(new[] { "0", "同步数据成功" }));
            using (var db = new SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=" + Catalog + ";User ID=sa;Password=city"))
            {
                db.Open();
                Assert.That(new SqlCommand("SELECT COUNT(*) FROM WL_BASIC WHERE MATNR LIKE 'M168%'", db).ExecuteScalar(), Is.EqualTo(3));
                Assert.That(new SqlCommand("SELECT COUNT(*) FROM WL_Relation WHERE WERKS = 'W168'", db).ExecuteScalar(), Is.EqualTo(3));
            }
            Assert.That(Code(Get("Delivery")), Is.EqualTo("-100"), "no ERP here: nothing is delivered");
        }
    }
}
