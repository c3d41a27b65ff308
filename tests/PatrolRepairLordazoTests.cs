/*
 * Exercises the patrol-repair service end to end over HTTP against a SQL Server database. Each
 * test writes its own rows with Execute, then calls an operation in one of two ways: a REST
 * operation through Get or Post, or the SOAP endpoint through Soap, whose parameters Members
 * builds. It then checks the XML answer or the rows left behind. MasterData runs once before every
 * test and lays down the shared station, works, store, materials, supplier, tax code, event
 * configuration and engineer. Event and work-order numbers come from ProjectFlowData.Unique, so
 * rows from earlier runs stay apart. Report figures are traced from the seeded rows, while exports
 * are checked only by the file name the service returns.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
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
        /// <summary>
        /// Every REST operation is appended to this prefix. The report operations are reached as
        /// StatisticReport/... under it, while Soap posts to a sibling endpoint.
        /// </summary>
        private const string Svc = "/Services/MapgisCity_PatrolRepair_Lordazo/REST/CaseManageREST.svc/";
        /// <summary>
        /// MasterData binds this user id to group 16801 through FLOW_USER_ROLE, which is how
        /// FetchWuLiaoChenBenList finds the enterprise, works and store. An id without such a row,
        /// like 16899, gets the no-station message instead.
        /// </summary>
        private const int Storekeeper = 16801;

        /// <summary>
        /// Get and Post both put Svc in front of the operation, so callers pass only the operation
        /// name and its query string. The reply text is turned into an element, and reading values
        /// from it is left to the caller.
        /// </summary>
        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        private static XElement Post(string operation, string body)
        {
            return Xml(Site.Post(Svc + operation, body));
        }

        /// <summary>
        /// The material and purchase operations report their outcome in ResultCode. It is compared
        /// as text: "200" for a good material or purchase call, "0" for DistributeData and "-100"
        /// for Delivery.
        /// </summary>
        private static string Code(XElement answer)
        {
            return V(answer, "ResultCode");
        }

        /// <summary>
        /// Station, flow, area and tax names here are Chinese. EscapeDataString percent-encodes
        /// them as UTF-8 so they survive the query string. ASCII codes such as W168 or a case
        /// number are appended as they are.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// These are the company, works and cost-centre codes of MasterData's mapping row, shared
        /// by every material line and purchase body so all orders land on G168, W168 and C168. The
        /// constant is a bare list of JSON members, so callers splice it in between commas.
        /// </summary>
        private const string Places = "\"GongSi\":{\"Code\":\"G168\",\"Name\":\"燃气一公司\"},\"GongChang\":{\"Code\":\"W168\",\"Name\":\"一号工厂\"},\"ChenBenCenter\":{\"Code\":\"C168\",\"Name\":\"维修中心\"}";

        /// <summary>
        /// Each block deletes what an earlier run left under the same keys before inserting, so a
        /// rerun starts from identical rows. Tests below add their own rows on top of these but
        /// never remove them.
        /// </summary>
        [OneTimeSetUp]
        public void MasterData()
        {
            // Clears the W168 mapping, every material whose number starts with M168 and the W168
            // works links before they are inserted again.
            Execute("DELETE FROM CIV_SAP_属地对应表 WHERE 工厂代码 = 'W168'; DELETE FROM WL_BASIC WHERE MATNR LIKE 'M168%'; DELETE FROM WL_Relation WHERE WERKS = 'W168'");
            // One mapping row ties the station name to enterprise Q168, company G168, works W168,
            // store K168 and cost centre C168. The storekeeper's station is looked up by this
            // name, which is why the group inserted further down carries the same name.
            Execute("INSERT INTO CIV_SAP_属地对应表 (站点名称, 企业代码, 企业名称, 公司代码, 公司名称, 工厂代码, 工厂名称, 物料库代码, 物料库名称, 成本中心代码, 成本中心名称) " +
                "VALUES (N'站点_ZD168', 'Q168', N'燃气集团', 'G168', N'燃气一公司', 'W168', N'一号工厂', 'K168', N'主库', 'C168', N'维修中心')");
            // Each entry is number, name, material type and deletion mark. M1683 alone has LVORM
            // 'X', which is why the material lists are expected to leave it out. It still has a
            // relation row, so DistributeData copies all three.
            foreach (var m in new[] { new[] { "M1681", "球阀", "ROH", "" }, new[] { "M1682", "燃气表", "ZMET", "" }, new[] { "M1683", "旧阀", "ROH", "X" } })
            {
                Execute("INSERT INTO WL_BASIC (MATNR, MAKTX, MATKL, WGBEZ, MEINS, MSEHT, MTART, LVORM, STARTTIME) VALUES (@p0, @p1, 'Z168', N'阀门表具', 'EA', N'个', @p2, @p3, GETDATE())", m[0], m[1], m[2], m[3]);
                // Every material, the marked one included, gets one relation row for works W168
                // and store K168. The enterprise test later counts three such rows in the
                // enterprise's catalog.
                Execute("INSERT INTO WL_Relation (MATNR, WERKS, NAME1, LGORT, LGOBE, STARTTIME) VALUES (@p0, 'W168', N'一号工厂', 'K168', N'主库', GETDATE())", m[0]);
            }
            // The group and role are deleted and reinserted by the same ids, so the storekeeper
            // ends up with exactly one role, in group 16801.
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 16801; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", Storekeeper);
            // Type 2 and the name 站点_ZD168 make this group the station named in the mapping row.
            // The engineer below is also bound to it.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (16801, N'站点_ZD168', 2, '2-16801', 1, 1, 0)");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 16801)", Storekeeper);
            // A supplier of the company and a tax code.
            Execute("DELETE FROM GYS_BASIC WHERE LIFNR = 'S168'; DELETE FROM GYS_Relation WHERE LIFNR = 'S168'");
            // An empty LOEVM is what a live supplier has here, and the relation row makes S168 a
            // supplier of company G168. The purchase test looks it up by G168 and a fragment of
            // its name.
            Execute("INSERT INTO GYS_BASIC (LIFNR, NAME1, LOEVM, STARTTIME) VALUES ('S168', N'管材供应商甲', '', GETDATE())");
            Execute("INSERT INTO GYS_Relation (LIFNR, BUKRS, BUTXT, STARTTIME) VALUES ('S168', 'G168', N'燃气一公司', GETDATE())");
            // The delete covers 16801 to 16803, although only the first two are inserted.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 16801 AND 16803");
            // Node 16801 is the parent named 税码 and 16802 is its child, whose value is J1. A
            // purchase names its tax by the child's name and is expected to store J1, and
            // FetchShuiMaList is expected to list that name.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (16801, N'税码', '', '-1', 1), (16802, N'进项税13%', 'J1', '16801', 1)");
            // The events the SOAP service files, with the part's flow interface.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (N'碰接申请', N'户内置换')");
            // Both events name the lordazo assembly as their interface configuration. The
            // collision test's refusal to close, and the SOAP filing of indoor replacements, are
            // exercised on these two rows.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 事件接口配置) VALUES ('PJ', N'碰接置换', N'碰接申请', N'碰接置换事件表', 'MapgisCity_PatrolRepair_Lordazo.dll'), " +
                "('HN', N'碰接置换', N'户内置换', N'工商户户内置换事件表', 'MapgisCity_PatrolRepair_Lordazo.dll')");
            // An engineer of the station (16801) and of a department.
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 16802; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 16802; DELETE FROM FLOW_GROUPS WHERE 机构ID = 16811");
            // The job number it16802 is what the SOAP requests send as itcode and what getUserCode
            // is expected to return for user 16802.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (16802, N'工程师168', 'it16802')");
            // Type 1 marks a department rather than a station. The collision application is
            // expected to show this group as the reporter's department.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (16811, N'工程部168', 1)");
            // The engineer holds two roles: the department 16811 and the station 16801. The filed
            // event takes its department from the first and its handling station from the second.
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (16802, 16811), (16802, 16801)");
        }

        [Test]
        public void AWorkOrdersMaterialsAreReservedTakenAndReturned()
        {
            // An empty gcCode with the storekeeper id returns one enterprise whose top-level Code
            // is Q168, holding exactly one works and one store.
            XElement places = Get("FetchWuLiaoChenBenList?userID=" + Storekeeper + "&gcCode=");
            Assert.That(Code(places), Is.EqualTo("200"), V(places, "ResultMessage"));
            Assert.That(new[] { V(places, "Code"), V(All(places, "GongChangBean").Single(), "Code"), V(All(places, "WuLiaoKuBean").Single(), "Name") },
                Is.EqualTo(new[] { "Q168", "W168", "主库" }), "the storekeeper's station's enterprise, works and store");
            // User 16899 has no role row, so the service finds no station and answers with that
            // message rather than an empty list.
            Assert.That(V(Get("FetchWuLiaoChenBenList?userID=16899&gcCode="), "ResultMessage"), Is.EqualTo("未获取到人员站点信息"));
            Assert.That(V(All(Get("FetchWuLiaoZuByKu?gcCode=W168&kuCode=K168"), "WuLiaoZuBean").Single(), "Name"), Is.EqualTo("阀门表具"));
            // M1683 is in group Z168 and store K168 as well, but it carries the deletion mark, so
            // only M1681 and M1682 come back.
            Assert.That(All(Get("FetchWuLiaoByZu?gcCode=W168&kuCode=K168&zuCode=Z168"), "WuLiaoBean").Select(w => V(w, "Code")), Is.EquivalentTo(new[] { "M1681", "M1682" }), "not the deleted");
            // The list by works W168 is expected to leave the marked material out as well.
            XElement groups = Get("GetMaterialInfoList?WERKS=W168");
            Assert.That(All(groups, "MaterialInfo").Select(m => V(m, "MATNR")), Is.EquivalentTo(new[] { "M1681", "M1682" }));

            // A fresh case number per run keeps consumption rows from earlier runs out of the net
            // quantities checked below.
            string caseNo = ProjectFlowData.Unique("WO");
            // Builds one body for the same case with a single M1681 line, varying only the
            // operation type and quantity. 领料 takes material out and 退料 returns it, and both use
            // the works and store of MasterData.
            Func<string, int, string> order = (type, count) => "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperType\":\"" + type + "\",\"OperTime\":\"2024-05-01 10:00\",\"OperMan\":\"维修工\"," +
                "\"WuLiaoList\":[{\"Code\":\"M1681\",\"Name\":\"球阀\",\"Unit\":\"个\",\"Num\":" + count + "," + Places + ",\"WuLiaoKu\":{\"Code\":\"K168\",\"Name\":\"主库\"},\"WuLiaoZu\":{\"Code\":\"Z168\",\"Name\":\"阀门表具\"}}]}";
            Assert.That(Code(Post("PostWuLiaoOrder", order("领料", 3))), Is.EqualTo("200"));
            // With no outside system to reserve against, the take's reservation number is expected
            // to be 14 digits issued by this part itself.
            Assert.That(Scalar("SELECT 预留号 FROM CIV_SAP_耗材记录表 WHERE 工单编号 = @p0", caseNo), Does.Match(@"^\d{14}$"), "numbered by the part (no ERP)");
            Assert.That(Code(Post("PostWuLiaoOrder", order("退料", 2))), Is.EqualTo("200"));
            // The used list nets takes against returns for each material. Three taken then two
            // returned leaves a single line with Num 1.
            XElement used = All(Get("FetchUsedWuliaoList?caseNo=" + caseNo), "WuLiaoBean").Single();
            Assert.That(new[] { V(used, "Code"), V(used, "Num") }, Is.EqualTo(new[] { "M1681", "1" }), "three taken, two returned");
            // The detail list keeps every operation separately, so both the take and the return
            // appear.
            Assert.That(All(Get("FetchUsedWuliaoDetailList?caseNo=" + caseNo), "WuLiaoBean").Select(w => V(w, "OperType")), Is.EquivalentTo(new[] { "领料", "退料" }));
            // This web list filters by the works and cost-centre names rather than their codes,
            // hence the escaped Chinese values.
            Assert.That(All(Get("WebFetchUsedWuliaoList?caseNo=" + caseNo + "&gcCode=" + Q("一号工厂") + "&cbCenterCode=" + Q("维修中心")), "WuLiaoBean"), Has.Length.EqualTo(1));
            // FetchUsedWuliaoListByEventCode reaches the case only through a flow-state row that
            // links the event number to the work order. That row is inserted first, or the call
            // would find nothing.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, N'维修', N'维修执行', GETDATE(), 0)", "EV-" + caseNo, caseNo);
            Assert.That(All(Get("FetchUsedWuliaoListByEventCode?eventCode=EV-" + caseNo), "WuLiaoBean"), Has.Length.EqualTo(1));

            // A bare take row for the same case flagged 是否发料失败 = 1 is enough to refuse any later
            // return with the message checked. The body's own material is not what decides it.
            Execute("INSERT INTO CIV_SAP_耗材记录表 (工单编号, 操作类型, 是否发料失败) VALUES (@p0, N'领料', 1)", caseNo);
            Assert.That(V(Post("PostWuLiaoOrder", order("退料", 1)), "ResultMessage"), Is.EqualTo("存在未发料成功的物料预留记录，不可退料"));

            // The business-type row stores the flow code wrapped in commas. The lookup by RX168
            // and type 采购与领料 is expected to return this row's 有无成本中心 value, 1.
            Execute("DELETE FROM CIV_SAP_业务类型表 WHERE 业务流程编码 = ',RX168,'");
            Execute("INSERT INTO CIV_SAP_业务类型表 (业务流程编码, 操作类型, 类型, 有无成本中心) VALUES (',RX168,', N'领料', N'采购与领料', 1)");
            Assert.That(All(Get("ExistCBCenter?bizCode=RX168&objType=" + Q("采购与领料")), "string").Single().Value, Is.EqualTo("1"));
        }

        [Test]
        public void AWorkOrdersPurchasesAreOrderedAndDeleted()
        {
            // The search takes the company code and part of the supplier's name, and S168 is the
            // only match.
            Assert.That(All(Get("FetchGongYinShangByGSCode?gsCode=G168&queryInfo=" + Q("供应商甲")), "SAPBean").Select(s => V(s, "Code")), Is.EqualTo(new[] { "S168" }));
            Assert.That(All(Get("FetchShuiMaList"), "string").Select(e => e.Value), Does.Contain("进项税13%"));
            // The flow 维修执行168 is made through CaseFlows.Make for user 16802, so that
            // FetchPreCodeByFlowName has a flow to answer for. The test expects CF back.
            CaseFlows.Make(16802, "维修执行168", new[] { "派工", "维修" }, "AB");
            Assert.That(All(Get("FetchPreCodeByFlowName?flowName=" + Q("维修执行168")), "string").Single().Value, Is.EqualTo("CF"));

            string caseNo = ProjectFlowData.Unique("WO");
            // Num carries the order's amount and ShuiMa the tax code's name. The supplier is given
            // by code and name, and Places supplies the company, works and cost centre.
            string order = "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperTime\":\"2024-05-02 09:00\",\"OperMan\":\"采购员\",\"Num\":500,\"ShuiMa\":\"进项税13%\"," + Places +
                ",\"GongYinShang\":{\"Code\":\"S168\",\"Name\":\"管材供应商甲\"}}";
            Assert.That(Code(Post("AddCaiGouOrder", order)), Is.EqualTo("200"));
            XElement bought = All(Get("FetchUsedCaiGouOrderList?caseNo=" + caseNo), "CaiGouOrderBean").Single();
            // The listed order holds J1, the value of dictionary node 16802, not the name that was
            // sent, along with the amount and the supplier's name.
            Assert.That(new[] { V(bought, "Num"), V(bought, "ShuiMa"), V(All(bought, "GongYinShang").Single(), "Name") }, Is.EqualTo(new[] { "500", "J1", "管材供应商甲" }), "the tax code by its name");
            // The order number is expected to be 14 digits followed by 01.
            Assert.That(V(bought, "OrderNo"), Does.Match(@"^\d{14}01$"));
            // Each refusal changes one field of an otherwise valid body. An amount of 0 fails as
            // non-positive, and a tax name with no dictionary entry fails as unusable.
            Assert.That(V(Post("AddCaiGouOrder", order.Replace("\"Num\":500", "\"Num\":0")), "ResultMessage"), Is.EqualTo("采购订单金额非正数"));
            Assert.That(V(Post("AddCaiGouOrder", order.Replace("进项税13%", "无此税码")), "ResultMessage"), Is.EqualTo("税码不可用"));

            // The delete body echoes the ID, OrderNo and PinZhen read back from the listing, so it
            // can only be built after the order has been listed.
            string delete = "{\"ID\":" + V(bought, "ID") + ",\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OrderNo\":\"" + V(bought, "OrderNo") + "\",\"PinZhen\":\"" + V(bought, "PinZhen") + "\",\"OperTime\":\"2024-05-03 09:00\",\"OperMan\":\"采购员\"}";
            Assert.That(Code(Post("DelCaiGouOrder", delete)), Is.EqualTo("200"));
            // Deleting is soft: the used list drops the order, while the detail list below still
            // returns it with IsDel 1.
            Assert.That(All(Get("FetchUsedCaiGouOrderList?caseNo=" + caseNo), "CaiGouOrderBean"), Is.Empty);
            Assert.That(V(All(Get("FetchUsedCaiGouOrderDetailList?caseNo=" + caseNo), "CaiGouOrderBean").Single(), "IsDel"), Is.EqualTo("1"), "kept as deleted");
        }

        /// <summary>
        /// The default namespace that both the SOAP action header and the method element use.
        /// </summary>
        private const string Tns = "http://tempuri.org/";
        /// <summary>
        /// The namespace of the service's data contracts. Members binds it to the a: prefix so each
        /// member element resolves to it.
        /// </summary>
        private const string Dc = "http://schemas.datacontract.org/2004/07/MapgisCity_PatrolRepair_Lordazo";

        /// <summary>A call of the SOAP service (its class is its contract); the parameters' members are given in their order.</summary>
        private static XElement Soap(string method, params string[] parameters)
        {
            // Site.Root supplies the host. The SOAP endpoint is a separate .svc file beside the
            // REST one, so Svc is not used here.
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + "/Services/MapgisCity_PatrolRepair_Lordazo/CalnobexBizSOAP.svc");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // A WCF endpoint with a SOAP 1.1 binding dispatches on this quoted header, built from
            // the contract namespace, the service name and the method.
            request.Headers.Add("SOAPAction", "\"" + Tns + "CalnobexBizSOAP/" + method + "\"");
            // The method element sets Tns as the default namespace, so unprefixed parameter
            // elements such as <qyCode> fall into it. The a:-prefixed members inside them come
            // from Members.
            byte[] body = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + method + " xmlns=\"" + Tns + "\">" +
                string.Concat(parameters) + "</" + method + "></s:Body></s:Envelope>");
            // The whole body is written and the stream closed before the response is requested.
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            // WCF wraps the return value in an element named after the method plus Result, which
            // is what is returned. First throws if that element is absent. An HTTP error status,
            // such as a fault, makes GetResponse throw a WebException before any parsing.
            using (var response = (HttpWebResponse)request.GetResponse())
                return XElement.Parse(Site.Read(response)).Descendants().First(e => e.Name.LocalName == method + "Result");
        }

        /// <summary>
        /// Reads the arguments as name/value pairs in order and wraps them in one parameter element
        /// that declares Dc as a:. A value starting with '&lt;' is nested XML, such as a file list,
        /// and goes in unencoded; any other value is HTML-encoded. An odd count throws on the
        /// missing value. Members("info", "code", "P1") gives an info element holding
        /// &lt;a:code&gt;P1&lt;/a:code&gt;.
        /// </summary>
        private static string Members(string name, params string[] members)
        {
            var text = new StringBuilder("<" + name + " xmlns:a=\"" + Dc + "\">");
            for (int i = 0; i < members.Length; i += 2)
                text.Append(members[i + 1].StartsWith("<") ? "<a:" + members[i] + ">" + members[i + 1] + "</a:" + members[i] + ">" : "<a:" + members[i] + ">" + WebUtility.HtmlEncode(members[i + 1]) + "</a:" + members[i] + ">");
            return text.Append("</" + name + ">").ToString();
        }

        /// <summary>
        /// Joins status and errorMessage as status:message, so a success reads "true:" with an
        /// empty message after the colon.
        /// </summary>
        private static string Answer(XElement result)
        {
            return V(result, "status") + ":" + V(result, "errorMessage");
        }

        [Test]
        public void ACollisionIsFinishedThroughTheFlowInterfaceUnlessItsMaterialsFailed()
        {
            // One number names the event and the other its work order, both fresh for this run.
            string code = ProjectFlowData.Unique("PJ"), caseNo = ProjectFlowData.Unique("WO");
            // The event is still being handled (处理中) while the collision itself is marked 交验完成, so
            // the only thing left to block closing is the failed material.
            Execute("INSERT INTO 碰接置换事件表 (事件编号, 事件名称, 事件状态, 碰接置换状态) VALUES (@p0, N'碰接申请', N'处理中', N'交验完成')", code);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, N'碰接申请', N'碰接置换', GETDATE(), 0)", code, caseNo);
            // This take row flagged as failed is what the close is expected to be refused on.
            Execute("INSERT INTO CIV_SAP_耗材记录表 (工单编号, 操作类型, 是否发料失败) VALUES (@p0, N'领料', 1)", caseNo);
            // The state change goes through another service's EditEventState, with only the main
            // table, the new state 已处理 and the event number filled in. The refusal is expected
            // from this part's check on the work order's materials.
            string edit = "/Services/TelnoDex/REST/CaseManageREST.svc/EditEventState?eventMainTable=" + Q("碰接置换事件表") + "&eventID=&opinion=&userId=&eventStatus=" + Q("已处理") + "&eventCode=" + code;

            // Refused with status 2001 and the message about failed materials. The event's two
            // states must stay exactly as inserted.
            string refused = Site.Get(edit);
            Assert.That(refused, Does.Contain("\"statusCode\":\"2001\"").And.Contain("该事件关联的工单存在物料发送失败情况，无法关单"), refused);
            Assert.That(Scalar("SELECT 事件状态 + '|' + 碰接置换状态 FROM 碰接置换事件表 WHERE 事件编号 = @p0", code), Is.EqualTo("处理中|交验完成"));

            // Clearing the flag leaves no failed material record, so the same request is sent
            // again unchanged.
            Execute("UPDATE CIV_SAP_耗材记录表 SET 是否发料失败 = 0 WHERE 工单编号 = @p0", caseNo);
            string finished = Site.Get(edit);
            Assert.That(finished, Does.Contain("\"statusCode\":\"0000\""), finished);
            // The successful close moves both columns: the event to 已处理 and the collision status
            // to 已完成.
            Assert.That(Scalar("SELECT 事件状态 + '|' + 碰接置换状态 FROM 碰接置换事件表 WHERE 事件编号 = @p0", code), Is.EqualTo("已处理|已完成"));
        }

        [Test]
        public void AnEnterprisesCollisionAcceptanceAndReplacementAreFiledInItsDatabase()
        {
            // The enterprise's database is this one (its platform's tables): its events, users and stations.
            Execute("DELETE FROM CIV_SAP_企业数据库配置表 WHERE 企业代码 = 'Q168S'");
            // Enterprise Q168S is pointed at this same catalog, so the SOAP calls file into the
            // tables that the assertions below read.
            Execute("INSERT INTO CIV_SAP_企业数据库配置表 (企业代码, 企业名称, 数据库IP, 数据库名称, 用户名, 密码) VALUES ('Q168S', N'燃气集团', '127.0.0.1,1433', 'CityInterface', 'sa', 'city')");

            // FetchStation goes from works W168 through MasterData's mapping row to the station
            // name. A works code that no row maps answers with the message instead.
            XElement station = Soap("FetchStation", "<qyCode>Q168S</qyCode>", "<gcCode>W168</gcCode>");
            Assert.That(V(station, "ResultCode") + ":" + All(station, "string").Single().Value, Is.EqualTo("200:站点_ZD168"));
            Assert.That(V(Soap("FetchStation", "<qyCode>Q168S</qyCode>", "<gcCode>W999</gcCode>"), "ResultMessage"), Is.EqualTo("没有查询到工厂代码对应的站点"));

            string project = ProjectFlowData.Unique("PJ168");
            // Members are listed in the data contract's order. constructionScheme is nested XML of
            // one ApplyFileInfo and passes through Members unencoded, because it starts with '<'.
            string[] apply = { "applyTime", "2024-06-01", "code", project, "collisionPoint", "一号碰接点", "collisionPosition", "解放路", "companyCode", "Q168S",
                "constructionScheme", "<a:ApplyFileInfo><a:fileName>方案.pdf</a:fileName><a:fileUrl>/files/168a.pdf</a:fileUrl></a:ApplyFileInfo>", "haveCondition", "是",
                "itcode", "it16802", "layingWay", "埋地", "planEndTime", "2024-06-03", "planStartTime", "2024-06-02", "reason", "", "replaceImmediate", "否", "startEndPoint", "甲至乙" };
            // The application is found by project code in the assertion that follows, since the
            // event number is made by the service.
            Assert.That(Answer(Soap("CollisionApply", Members("info", apply))), Is.EqualTo("true:"));
            // The event number is expected as PJ plus nine digits. Reporter, department and
            // station come from the user whose job number is it16802 and from his two roles, and
            // the plan's file URL is stored as 碰接总体方案.
            Assert.That(Scalar("SELECT 事件编号 + '|' + 上报人名称 + '|' + 上报人部门 + '|' + 处理站点 + '|' + 碰接置换状态 + '|' + 碰接总体方案 FROM 碰接置换事件表 WHERE 工程编号 = @p0", project),
                Does.Match(@"^PJ\d{9}\|工程师168\|工程部168\|站点_ZD168\|待碰接\|/files/168a\.pdf$"), "filed as an event by the engineer at his station");

            string[] accept = { "address", "解放路", "builder", "施工一队", "checkDetails", "合格", "checkSituation", "通过", "checkTime", "2024-06-05", "code", project, "companyCode", "Q168S",
                "constructionCaptain", "张工", "designPressure", "0.4", "existingDiameter", "100", "existingMatrial", "钢", "itcode", "it16802", "lenth", "30", "manager", "李四",
                "managerTel", "13800000000", "name", "解放路置换", "newDiameter", "110", "newMatrial", "PE", "picture", "", "pipeProperty", "中压", "projectProperty", "置换", "range", "全段" };
            // meterInfo is a second parameter, a list of MeterInfo items in the data-contract
            // namespace. It is written out by hand because Members takes only one element per
            // call.
            string meters = "<meterInfo xmlns:a=\"" + Dc + "\"><a:MeterInfo><a:meterType>膜式表</a:meterType><a:spec>G4</a:spec></a:MeterInfo></meterInfo>";
            // Acceptance finds the application's event by project code and updates it rather than
            // filing a new one.
            Assert.That(Answer(Soap("ProjectAcceptance", Members("info", accept), meters)), Is.EqualTo("true:"));
            // The new pipe's material and diameter are stored joined in one text column with their
            // labels.
            Assert.That(Scalar("SELECT 碰接置换状态 + '|' + 工程名称 + '|' + 新建管道材质及管径 FROM 碰接置换事件表 WHERE 工程编号 = @p0", project), Is.EqualTo("交验完成|解放路置换|管材：PE,管径：110"),
                "the application's event accepted");
            // The one G4 meter sent becomes one meter row joined to the event of this project.
            Assert.That(Scalar("SELECT COUNT(*) FROM 工商户置换表具记录表 r JOIN 碰接置换事件表 e ON e.事件编号 = r.事件编号 WHERE e.工程编号 = @p0 AND r.型号 = 'G4'", project), Is.EqualTo(1));

            string[] replace = { "companyCode", "Q168S", "contactPhone", "13900000000", "gasType", "餐饮", "itcode", "it16802", "projectCode", project, "replaceTime", "2024-06-08",
                "status", "通气", "unitName", "饭店甲", "unitPosition", "解放路1号", "userContact", "王五" };
            // The indoor replacement files a new event in its own table under the same project
            // code, named 户内置换 and waiting to be handled.
            Assert.That(Answer(Soap("IndoorReplacement", Members("info", replace))), Is.EqualTo("true:"));
            Assert.That(Scalar("SELECT 事件名称 + '|' + 用户名称 + '|' + 事件状态 FROM 工商户户内置换事件表 WHERE 工程编号 = @p0", project), Is.EqualTo("户内置换|饭店甲|待处理"));

            // Validation answers status false with a message: an empty enterprise code here, and
            // in the next line a code with no database configuration row.
            Assert.That(Answer(Soap("IndoorReplacement", Members("info", "companyCode", ""))), Is.EqualTo("false:企业代码不能为空"));
            Assert.That(Answer(Soap("CollisionApply", Members("info", "code", project, "companyCode", "Q999"))), Is.EqualTo("false:没有查询到企业代码对应的配置"));
        }

        [Test]
        public void TheCollisionAndReplacementLedgersListTheWorkOrdersDone()
        {
            string project = ProjectFlowData.Unique("GC168");
            // Each row lists the event table, the flow name, the list and export operations, the
            // list's item element and its performer field.
            string[][] ledgers = { new[] { "碰接置换事件表", "碰接执行", "GetBillCollisionInfo", "ExportBillCollisionInfo", "BillCollisionModel", "BillCollisionMan" },
                new[] { "工商户户内置换事件表", "户内置换", "GetPermuteInfo", "ExportPermuteInfo", "PermuteModel", "PermuteMan" } };
            foreach (string[] ledger in ledgers)
            {
                // Two closed work orders go into each ledger, one of them in an event marked 无效.
                foreach (string state in new[] { "已处理", "无效" })
                {
                    string code = ProjectFlowData.Unique("EV"), caseNo = ProjectFlowData.Unique("WO");
                    Execute("INSERT INTO " + ledger[0] + " (事件编号, 事件名称, 事件状态, 处理站点, 所属区域, 工程编号, 工程名称, 工程地点) VALUES (@p0, N'碰接申请', @p1, N'站点_ZD168', N'北区', @p2, N'解放路改造', N'解放路')",
                        code, state, project);
                    // The flow state is finished, with an end day inside the month asked. Moving
                    // dateTo before that day is what empties the list further down.
                    Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 结束时间, 是否结束) VALUES (@p0, @p1, N'碰接申请', @p2, '2024-06-09', '2024-06-10', 1)", code, caseNo, ledger[1]);
                    // The 执行 step by 工程师168 is what the performer filter and the performer field
                    // match on.
                    Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 流程名称, 操作人名称, 操作时间) VALUES (@p0, N'执行', @p1, N'工程师168', '2024-06-10 15:00')", caseNo, ledger[1]);
                }
                // The engineer's name, the project code and the month narrow the list down to this
                // test's two events.
                string filter = "depart=" + Q("站点_ZD168") + "&name=" + Q("工程师168") + "&caseInfo=" + project + "&dateFrom=2024-06-01&dateTo=2024-06-30";
                XElement listed = Get("StatisticReport/" + ledger[2] + "?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&" + filter);
                XElement row = All(listed, ledger[4]).Single();
                // Only the 已处理 event is counted, so totalRcdNum is 1 and the single row carries
                // the area and the performer.
                Assert.That(new[] { V(listed, "totalRcdNum"), V(row, "BelongArea"), V(row, ledger[5]) }, Is.EqualTo(new[] { "1", "北区", "工程师168" }), ledger[0] + ": not the event made 无效");
                // Ending the range the day before the flow's end day leaves no rows, so the range
                // is applied to the finish, not the start.
                Assert.That(All(Get("StatisticReport/" + ledger[2] + "?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&" + filter.Replace("2024-06-30", "2024-06-09")), ledger[4]), Is.Empty,
                    "done after the days asked");
                // The export takes the same filter without paging, and only the file name it
                // returns is checked.
                Assert.That(V(Get("StatisticReport/" + ledger[3] + "?" + filter), "string"), Does.EndWith(".xlsx"));
            }
            // The station list for the business and event includes the station of the rows
            // inserted above.
            Assert.That(All(Get("StatisticReport/GetAllStationListInfo?bizName=" + Q("碰接置换") + "&eventName=" + Q("碰接申请")), "string").Select(e => e.Value), Does.Contain("站点_ZD168"));
            // The station's performers for this flow are exactly the engineer. A station with no
            // such history yields an empty list.
            Assert.That(All(Get("StatisticReport/GetAllPerformer?station=" + Q("站点_ZD168") + "&flowName=" + Q("碰接执行") + "&bizName=" + Q("碰接置换") + "&eventName=" + Q("碰接申请")), "string")
                .Select(e => e.Value), Is.EqualTo(new[] { "工程师168" }));
            Assert.That(All(Get("StatisticReport/GetAllPerformer?station=" + Q("站点_无此站") + "&flowName=" + Q("碰接执行") + "&bizName=" + Q("碰接置换") + "&eventName=" + Q("碰接申请")), "string"), Is.Empty);
            Assert.That(V(Get("getUserCode?userID=16802"), "string"), Is.EqualTo("it16802"), "the performer's job number");
            // An empty user id is answered with an error message in errMsg rather than an empty
            // value.
            Assert.That(V(Get("getUserCode?userID="), "errMsg"), Is.EqualTo("请正确传入用户ID"));
        }

        [Test]
        public void TheMaterialAndPurchaseReportsShowAStationsWorkOrders()
        {
            string code = ProjectFlowData.Unique("EV"), caseNo = ProjectFlowData.Unique("WO");
            // The station 站点_ZD168R is used only by this test, so the station's reports hold just
            // this work order's rows.
            Execute("INSERT INTO 碰接置换事件表 (事件编号, 事件名称, 事件状态, 处理站点) VALUES (@p0, N'碰接申请', N'处理中', N'站点_ZD168R')", code);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, N'碰接申请', N'碰接执行', GETDATE(), 0)", code, caseNo);
            // Two gas meters taken on the work order, in the same month as the purchase below.
            Assert.That(Code(Post("PostWuLiaoOrder", "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperType\":\"领料\",\"OperTime\":\"2024-07-01 10:00\",\"OperMan\":\"维修工R\"," +
                "\"WuLiaoList\":[{\"Code\":\"M1682\",\"Name\":\"燃气表\",\"Unit\":\"个\",\"Num\":2," + Places + ",\"WuLiaoKu\":{\"Code\":\"K168\",\"Name\":\"主库\"},\"WuLiaoZu\":{\"Code\":\"Z168\",\"Name\":\"阀门表具\"}}]}")), Is.EqualTo("200"));
            // A purchase of 800 on the same case, so both reports find this one work order.
            Assert.That(Code(Post("AddCaiGouOrder", "{\"CaseNo\":\"" + caseNo + "\",\"FlowCode\":\"RX168\",\"OperTime\":\"2024-07-02 09:00\",\"OperMan\":\"采购员R\",\"Num\":800,\"ShuiMa\":\"进项税13%\"," + Places +
                ",\"GongYinShang\":{\"Code\":\"S168\",\"Name\":\"管材供应商甲\"}}")), Is.EqualTo("200"));

            const string July = "&dateFrom=2024-07-01&dateTo=2024-07-31";
            Assert.That(All(Get("StatisticReport/GetMaterialStation"), "string").Select(e => e.Value), Does.Contain("站点_ZD168R"));
            // The work order's materials stand beside each of its records (its reservation and its purchase order).
            XElement taken = All(Get("StatisticReport/GetMaterialReportInfo?station=" + Q("站点_ZD168R") + July), "MaterialModel").Single(m => V(m, "操作类型") == "领料");
            // The take row shows the operator, the material number and the quantity 2 sent.
            Assert.That(new[] { V(taken, "操作人员"), V(taken, "物料编码"), V(taken, "数量") }, Is.EqualTo(new[] { "维修工R", "M1682", "2" }));
            Assert.That(V(Get("StatisticReport/ExportMaterialReportInfo?station=" + Q("站点_ZD168R") + July), "string"), Does.EndWith("材料报表.xlsx"));
            Assert.That(All(Get("StatisticReport/GetManualStation"), "string").Select(e => e.Value), Does.Contain("站点_ZD168R"));
            // The purchase appears as one row, with its supplier's name and the operation type
            // 生成采购订单.
            XElement bought = All(Get("StatisticReport/GetManualReportInfo?station=" + Q("站点_ZD168R") + July), "ManualModel").Single();
            Assert.That(new[] { V(bought, "操作人员"), V(bought, "供应商"), V(bought, "操作类型") }, Is.EqualTo(new[] { "采购员R", "管材供应商甲", "生成采购订单" }));
            Assert.That(V(Get("StatisticReport/ExportManualReportInfo?station=" + Q("站点_ZD168R") + July), "string"), Does.EndWith("人工报表.xlsx"));

            // The same station in a month with no operations gives no material rows.
            Assert.That(All(Get("StatisticReport/GetMaterialReportInfo?station=" + Q("站点_ZD168R") + "&dateFrom=2024-08-01&dateTo=2024-08-31"), "MaterialModel"), Is.Empty, "not in the days asked");
            // Marking the event deleted is expected to remove its work order from the purchase
            // report as well.
            Execute("UPDATE 碰接置换事件表 SET 是否删除 = 1 WHERE 事件编号 = @p0", code);
            Assert.That(All(Get("StatisticReport/GetManualReportInfo?station=" + Q("站点_ZD168R") + July), "ManualModel"), Is.Empty, "its event deleted");
        }

        [Test]
        public void TheEmergencyRepairLedgerListsCountsAndExportsAStationsEvents()
        {
            // Clears the emergency station 16812, user 16803, his role and the event
            // configuration, so they can be inserted again.
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 16812; DELETE FROM FLOW_USERS WHERE 用户ID = 16803; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 16803; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'险情168'");
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (16803, N'抢修站长168')");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, INDEXORDER) VALUES (16812, N'站点_ZD168E', 2, 1)");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (16803, 16812)");
            // The emergency event name is configured with 事件险情上报表 as its main table.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表) VALUES ('XQ', N'抢修', N'险情168', N'事件险情上报表')");
            Execute("DELETE FROM 事件险情上报表 WHERE 处理站点 = N'站点_ZD168E'");
            // Each entry is state, level, deleted flag and report day. The parameters are passed
            // out of that order to follow the column list: number, state, day, level, deleted. The
            // third event is a 一级 one that is marked deleted.
            foreach (var e in new[] { new object[] { "待处理", "一级168", 0, "2024-08-02" }, new object[] { "已处理", "二级168", 0, "2024-08-03" }, new object[] { "待处理", "一级168", 1, "2024-08-04" } })
                Execute("INSERT INTO 事件险情上报表 (事件编号, 事件名称, 事件状态, 处理站点, 上报人名称, 上报时间, 抢修分类确认, 事件描述, 事发地址, 险情地点, 抢险人员, 坐标位置, 是否删除) " +
                    "VALUES (@p0, N'险情168', @p1, N'站点_ZD168E', N'巡线员', @p2, @p3, N'管道漏气', N'中山路', N'中山路口', N'抢修一班', '100.5,30.2', @p4)", ProjectFlowData.Unique("XQ"), e[0], e[3], e[1], e[2]);

            const string Filter = "&eventInfo=&dateFrom=2024-08-01&dateTo=2024-08-31&sysType=";
            // With station and level empty, userID 16803 picks his stations, so only this
            // station's two live events come back.
            XElement listed = Get("StatisticReport/GetEmergencyMaintenanceEventWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventState=&station=&level=&userID=16803" + Filter);
            Assert.That(All(listed, "EmergencyMaintenanceEvent").Select(e => V(e, "Level") + "|" + V(e, "Address") + "|" + V(e, "XY")), Is.EquivalentTo(new[] { "一级168|中山路|100.5,30.2", "二级168|中山路|100.5,30.2" }),
                "the user's station's events, not the deleted");
            // User 16899 holds no role, so the same request yields no events at all.
            Assert.That(All(Get("StatisticReport/GetEmergencyMaintenanceEventWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventState=&station=&level=&userID=16899" + Filter), "EmergencyMaintenanceEvent"),
                Is.Empty, "a user of no station");
            // The stations offered to user 16803 are exactly the one his role names.
            Assert.That(All(Get("StatisticReport/GetEmergencyMaintenanceStation?userID=16803&sysType="), "string").Select(e => e.Value), Is.EqualTo(new[] { "站点_ZD168E" }));
            // SupersetOf is used because other rows in the table may add more levels than these
            // two.
            Assert.That(All(Get("StatisticReport/GetEmergencyMaintenanceLevel"), "string").Select(e => e.Value), Is.SupersetOf(new[] { "一级168", "二级168" }));
            XElement counted = Get("StatisticReport/GetEmergencyMaintenanceEventStateNum?eventState=&station=" + Q("站点_ZD168E") + "&level=&userID=" + Filter);
            // Zero counts are dropped before comparing. The deleted event is not counted, so 全部 2
            // equals 待处理 1 plus 已处理 1.
            Assert.That(All(counted, "EventItemState").Where(e => V(e, "Num") != "0").Select(e => V(e, "Status") + ":" + V(e, "Num")), Is.EquivalentTo(new[] { "全部:2", "待处理:1", "已处理:1" }));
            // The export sorts by report time and filters on level 一级168; only the file name
            // returned is checked.
            Assert.That(V(Get("StatisticReport/ExportEmergencyMaintenanceEvent?sortFields=" + Q("上报时间") + "&direction=1&eventState=&station=" + Q("站点_ZD168E") + "&level=" + Q("一级168") + "&userID=" + Filter), "string"),
                Does.EndWith(".xlsx"));
        }

        [Test]
        public void ThirdPartyConstructionAndUnplannedWorkAreCountedByAreaOverTheYear()
        {
            const string Area = "网格168";
            // Clears this area's rows from every event table the two reports read, so only the
            // rows inserted below are counted.
            foreach (string table in new[] { "第三方施工事件表", "其他事件上报表", "碰接置换事件表", "事件隐患上报表", "事件故障上报表", "事件拆改移上报表", "事件险情上报表" })
                Execute("DELETE FROM " + table + " WHERE 所属区域 = @p0", Area);
            // Third-party sites: one open from the year before, two reported in the year (one closed in it), one 无效.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 所属区域, 上报时间, 更新时间, 告知函是否签订, 是否人工开挖确认管位, 施工方案是否获取) VALUES " +
                "('TP1681', N'处理中', @p0, '2023-11-01', '2023-11-01', N'是', N'否', N'是'), ('TP1682', N'已处理', @p0, '2024-03-01', '2024-04-01', N'是', N'是', N'否'), " +
                "('TP1683', N'待处理', @p0, '2024-05-01', '2024-05-01', N'否', N'否', N'否'), ('TP1684', N'无效', @p0, '2024-05-02', '2024-05-02', N'是', N'是', N'是')", Area);
            // Two customer repairs, one closed, and one closed GIS-maintenance job, all in the
            // area.
            Execute("INSERT INTO 其他事件上报表 (事件编号, 事件状态, 事件类型, 所属区域, 上报时间, 更新时间) VALUES ('QT1681', N'已处理', N'客户报修', @p0, '2024-02-01', '2024-02-02'), " +
                "('QT1682', N'待处理', N'客户报修', @p0, '2024-02-03', '2024-02-03'), ('QT1683', N'已处理', N'GIS数据维护', @p0, '2024-06-01', '2024-06-02')", Area);
            Execute("INSERT INTO 碰接置换事件表 (事件编号, 事件状态, 碰接置换状态, 所属区域, 上报时间, 更新时间) VALUES ('PZ1681', N'已处理', N'已完成', @p0, '2024-07-01', '2024-07-05')", Area);
            Execute("INSERT INTO 事件险情上报表 (事件编号, 事件状态, 所属区域, 上报时间, 更新时间) VALUES ('XQ1681', N'处理中', @p0, '2024-08-01', '2024-08-01')", Area);

            // The day given is mid-year, and the assertion's message says the year of that day is
            // counted in full.
            XElement control = All(Get("StatisticReport/GetThirdConstructControlInfo?area=" + Q(Area) + "&dateFrom=2024-06-30"), "ThirdConstructControl").Single();
            // Tracing the rows: TP1681, open from the year before, is 期初数 1. TP1682 and TP1683 are
            // 上报数 2, while TP1684 (无效) is not counted. TP1682 is 关闭数 1. Of the two reported in the
            // year only TP1682 has the notice letter and the pipe locating marked 是, and neither
            // has the plan obtained, giving 1, 1 and 0.
            Assert.That(new[] { "网格", "期初数", "上报数", "关闭数", "总数", "告知函是否签订", "管线定位", "施工方案是否获取" }.Select(f => V(control, f)),
                Is.EqualTo(new[] { Area, "1", "2", "1", "2", "1", "1", "0" }), "the year of the day given (a year past: the whole year), 无效 left out");
            Assert.That(V(Get("StatisticReport/ExportThirdConstructControlInfo?area=" + Q(Area) + "&dateFrom=2024-06-30"), "string"), Does.EndWith(".xlsx"));

            XElement work = All(Get("StatisticReport/GetNoPlanWorkStatisticInfo?area=" + Q(Area) + "&dateFrom=2024-06-30"), "NoPlanWorkStatistic").Single();
            // Customer repairs total 2 with one closed, GIS maintenance and collision each have
            // one done, and the single emergency is open, so it is 1 in total and 0 done. No row
            // is a repair.
            Assert.That(new[] { "客户报修总数", "客户报修完成数", "GIS数据维护完成数", "碰接置换完成数", "险情处理总数", "险情处理完成数", "维修总数" }.Select(f => V(work, f)),
                Is.EqualTo(new[] { "2", "1", "1", "1", "1", "0", "0" }));
            // An area with no events returns no row, not a row of zeros.
            Assert.That(All(Get("StatisticReport/GetNoPlanWorkStatisticInfo?area=" + Q("无此网格") + "&dateFrom=2024-06-30"), "NoPlanWorkStatistic"), Is.Empty, "an area no site is in");
            Assert.That(V(Get("StatisticReport/ExportNoPlanWorkStatisticInfo?area=" + Q(Area) + "&dateFrom=2024-06-30"), "string"), Does.EndWith(".xlsx"));
        }

        [Test]
        public void APatrolAreasCoverageArrivalsSitesAndOnlineTimeAreReported()
        {
            // The key names a dictionary node whose value, 总区168, is the parent area whose parts
            // the report lists.
            const string Key = "管网巡视统计报表-CIV_PATROL_AREA", Area = "网格168P";
            // The 通用配置 root gets id 9400 only when no node of that name exists, so a root that is
            // already there is reused.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0", Key);
            // The key node is placed under whichever 通用配置 node comes first.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (16805, @p0, N'总区168', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))", Key);
            Execute("DELETE FROM CIV_PATROL_AREA WHERE ID IN (16801, 16802, 16803); DELETE FROM CIV_PATROL_TASK WHERE ID = 16801; DELETE FROM CIV_PATROL_TASK_POINT WHERE TaskID = 16801");
            // Parent 16801 has two children: 网格168P still standing (ISEXIST 1) and 旧网格168 removed
            // (0). Only the former is listed or reported.
            Execute("INSERT INTO CIV_PATROL_AREA (ID, NAME, ISEXIST, ParentID) VALUES (16801, N'总区168', 1, 0), (16802, @p0, 1, 16801), (16803, N'旧网格168', 0, 16801)", Area);
            // One task of the area for the month, covering 1500 of 3000 with one patroller named
            // between commas.
            Execute("INSERT INTO CIV_PATROL_TASK (ID, AreaID, StartTime, EndTime, IsExist, PipeLenth, TotalLenth, UserNames) VALUES (16801, 16802, '2024-09-01', '2024-09-30', 1, 1500, 3000, N',巡线员168,')");
            // Two key points, one reached.
            Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, LayerName, IsArrive) VALUES (16801, N'关键点', 1), (16801, N'关键点', 0)");
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 16804; DELETE FROM PATROLSTATISTICS WHERE 用户编号 = 16804");
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (16804, N'巡线员168')");
            // 7200000 milliseconds online, reported as 2.
            Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 在线时长) VALUES (16804, '2024-09-05', 7200000)");
            Execute("DELETE FROM 第三方施工事件表 WHERE 所属区域 = @p0", Area);
            string watched = ProjectFlowData.Unique("TP"), caseNo = ProjectFlowData.Unique("WO");
            // Two third-party sites of the area in the month; only the first is given a
            // supervision work order below.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 所属区域, 上报时间) VALUES (@p0, N'处理中', @p1, '2024-09-03'), (@p2, N'待处理', @p1, '2024-09-04')", watched, Area, ProjectFlowData.Unique("TP"));
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 开始时间) VALUES (@p0, @p1, N'第三方施工监护', '2024-09-03')", watched, caseNo);
            Execute("INSERT INTO 第三方施工监管表 (工单编号) VALUES (@p0)", caseNo);

            Assert.That(All(Get("StatisticReport/GetPipelinePatrolAreaList?key=" + Q(Key)), "string").Select(e => e.Value), Is.EqualTo(new[] { Area }), "the dictionary's area's parts that stand");
            XElement row = All(Get("StatisticReport/GetPipelinePatrolInfo?area=" + Q(Area) + "&dateFrom=2024-09-01&dateTo=2024-09-30"), "PipelinePatrol").Single();
            // From the rows: PipeLenth 1500 reads 1.5, 1500 of 3000 is 50%, one of two key points
            // is reached, one of two sites is supervised (50%) and 7200000 milliseconds read 2.
            Assert.That(new[] { "网格", "管网覆盖里程", "管线覆盖率", "关键点到位数", "第三方施工点到位率", "在线时长" }.Select(f => V(row, f)), Is.EqualTo(new[] { Area, "1.5", "50%", "1", "50%", "2" }));
            Assert.That(V(Get("StatisticReport/ExportPipelinePatrolInfo?area=" + Q(Area) + "&dateFrom=2024-09-01&dateTo=2024-09-30"), "string"), Does.EndWith(".xlsx"));
            Assert.That(All(Get("StatisticReport/GetPipelinePatrolInfo?area=" + Q("旧网格168") + "&dateFrom=2024-09-01&dateTo=2024-09-30"), "PipelinePatrol"), Is.Empty, "an area no longer standing");
        }

        [Test]
        public void ADepartmentsPeopleAreCountedByTheWorkTheyDid()
        {
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 16806; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 16806; DELETE FROM FLOW_GROUPS WHERE 机构ID IN (16813, 16814)");
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (16806, N'检测员168')");
            // The tester belongs to station 16813 (type 2) and group 16814 (type 1). The reports
            // are asked by the station's name.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (16813, N'站点_ZD168T', 2, '2-16813', 1), (16814, N'检测组168', 1, '1-16814', 1)");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (16806, 16813), (16806, 16814)");
            // Closes one work order by the tester on a given day. With an event type it files an
            // 其他事件 event and its flow state. For 碰接方案制定 it adds a plan row of class A. It always
            // ends with a history step at the given node with 移交方向 1.
            Action<string, string, string, string> closed = (eventType, flow, node, day) =>
            {
                string code = ProjectFlowData.Unique("QT"), caseNo = ProjectFlowData.Unique("WO");
                if (eventType != null)
                {
                    Execute("INSERT INTO 其他事件上报表 (事件编号, 事件状态, 事件类型) VALUES (@p0, N'已处理', @p1)", code, eventType);
                    Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES (@p0, @p1, @p2)", code, caseNo, flow);
                }
                if (flow == "碰接方案制定")
                    Execute("INSERT INTO 碰接方案工单表 (工单编号, 碰接等级) VALUES (@p0, N'A类')", caseNo);
                Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 移交方向, 操作人名称, 操作时间) VALUES (@p0, @p1, @p2, 1, N'检测员168', @p3)", caseNo, flow, node, day);
            };
            // The second cathodic check falls after the month asked, so only the first counts.
            closed("阴极保护检测", "事件处理流程", "关单", "2024-10-05");
            closed("阴极保护检测", "事件处理流程", "关单", "2024-11-05");
            closed("工程验收", "事件处理流程", "关单", "2024-10-06");
            // The two plan flows have no event, only a history step at their 完成 node.
            closed(null, "维修方案制定", "完成", "2024-10-07");
            closed(null, "碰接方案制定", "完成", "2024-10-08");

            // Paging is zero and sorting empty. Only the department, which is appended at each
            // call, and the month vary the answers.
            const string Query = "?pageSize=0&pageIndex=0&sortFields=&direction=&name=&dateFrom=2024-10-01&dateTo=2024-10-31&depart=";
            XElement tester = All(Get("StatisticReport/GetTestGroupInfo" + Query + Q("站点_ZD168T")), "TestGroup").Single();
            // One cathodic check closed in the month and no coating check.
            Assert.That(new[] { "Name", "阴极保护检测", "防腐层检测" }.Select(f => V(tester, f)), Is.EqualTo(new[] { "检测员168", "1", "0" }), "the one closed in the days asked");
            XElement technician = All(Get("StatisticReport/GetTechRoleInfo" + Query + Q("站点_ZD168T")), "TechRole").Single();
            // Engineering acceptance, the repair plan, counted as 工商户改管, and the collision plan
            // each count 1, while equipment management counts 0.
            Assert.That(new[] { "工程验收", "工商户改管", "碰接置换方案", "设备管理" }.Select(f => V(technician, f)), Is.EqualTo(new[] { "1", "1", "1", "0" }));
            // Without a department the report refuses with the EX4001 message in errMsg.
            Assert.That(V(Get("StatisticReport/GetTestGroupInfo" + Query), "errMsg"), Is.EqualTo("EX4001：缺少查询参数，请检查！"), "no department");

            // The maintenance group's and the patrol department's work of the same person: meters verified, the collisions done,
            // the commercial users' meters read and valves kept (their tasks fed back by the person), the patrol's coverage.
            Execute("INSERT INTO 工商户表具检定记录表 (检定人, 拆表人, 检定时间) VALUES (N'检测员168', N'拆表工', '2024-10-09'), (N'装表工', N'检测员168', '2024-10-10'), (N'检测员168', NULL, '2024-12-01')");
            // A collision step closed by the tester, counted by both the maintenance and the
            // patrol reports.
            closed(null, "碰接执行", "碰接完成", "2024-10-11");
            Execute("INSERT INTO 工商户抄表信息表 (用户名称) VALUES (N'饭店168')");
            // The reading task points at the newest reading plan through MAX(ID) and is fed back
            // by the tester inside the month.
            Execute("INSERT INTO 工商户抄表任务表 (计划ID, 反馈人, 完成时间) VALUES ((SELECT MAX(ID) FROM 工商户抄表信息表), N'检测员168', '2024-10-12')");
            Execute("INSERT INTO 阀门台账表 (设备名称) VALUES (N'阀门168')");
            // Likewise the valve task points at the newest valve ledger row.
            Execute("INSERT INTO 阀门任务表 (计划ID, 反馈人, 完成时间) VALUES ((SELECT MAX(ID) FROM 阀门台账表), N'检测员168', '2024-10-13')");
            Execute("DELETE FROM CIV_PATROL_TASK WHERE ID = 16806");
            // A patrol task of the month naming the tester: 400 of 1000 is the 40 expected as
            // 管网巡视完成率.
            Execute("INSERT INTO CIV_PATROL_TASK (ID, StartTime, EndTime, IsExist, PipeLenth, TotalLenth, UserNames) VALUES (16806, '2024-10-02', '2024-10-20', 1, 400, 1000, N',检测员168,')");
            XElement maintainer = All(Get("StatisticReport/GetMaintainGroupInfo" + Query + Q("站点_ZD168T")), "MaintainGroup").Single();
            // 表计检定 2 follows from the two verification rows inside the month, and the single
            // collision step gives 碰接置换 1.
            Assert.That(new[] { "表计检定", "碰接置换" }.Select(f => V(maintainer, f)), Is.EqualTo(new[] { "2", "1" }));
            XElement patroller = All(Get("StatisticReport/GetXDepartInfo" + Query + Q("站点_ZD168T")), "XDepart").Single();
            // 40 from the patrol task, one reading task, one valve task, no regulator work and one
            // collision.
            Assert.That(new[] { "管网巡视完成率", "月抄表", "阀门井", "调压器维护", "碰接置换" }.Select(f => V(patroller, f)), Is.EqualTo(new[] { "40", "1", "1", "0", "1" }));
        }

        [Test]
        public void TheCommercialUsersMeterReadingIsCountedByArea()
        {
            // The key names a dictionary node whose value is the business name 工商户抄表168. The areas
            // are kept under that business.
            const string Key = "工商户抄表统计报表-设备养护区域表", Biz = "工商户抄表168";
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0", Key);
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (16806, @p0, @p1, (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))", Key, Biz);
            Execute("DELETE FROM 设备养护区域表 WHERE 业务名称 = @p0", Biz);
            // The top area is type 0 with no parent.
            Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, IsExist) VALUES (N'抄表总区168', 0, 0, @p0, 1)", Biz);
            // A type-1 part under it, found by its parent's name. Only this part is listed and
            // reported.
            Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, IsExist) SELECT N'抄表片168', 1, ID, @p0, 1 FROM 设备养护区域表 WHERE 区域名称 = N'抄表总区168'", Biz);
            // Reading tasks of this part are cleared before their plans, since they are found
            // through the plans' IDs.
            Execute("DELETE FROM 工商户抄表任务表 WHERE 计划ID IN (SELECT ID FROM 工商户抄表信息表 WHERE 区域名称 = N'抄表片168'); DELETE FROM 工商户抄表信息表 WHERE 区域名称 = N'抄表片168'");
            Execute("INSERT INTO 工商户抄表信息表 (用户名称, 区域名称) VALUES (N'饭店甲168', N'抄表片168'), (N'饭店乙168', N'抄表片168')");
            // One task per reading plan for the month, but only 饭店甲 has a completion time, which
            // gives two planned and one finished.
            Execute("INSERT INTO 工商户抄表任务表 (计划ID, 开始时间, 结束时间, 完成时间) SELECT ID, '2024-11-01', '2024-11-30', CASE WHEN 用户名称 = N'饭店甲168' THEN '2024-11-05' END FROM 工商户抄表信息表 WHERE 区域名称 = N'抄表片168'");

            Assert.That(All(Get("StatisticReport/GetGSHMeterReadingAreaList?key=" + Q(Key)), "string").Select(e => e.Value), Is.EqualTo(new[] { "抄表片168" }));
            // An empty area reports every area, and the single row belongs to 抄表片168.
            XElement read = All(Get("StatisticReport/GetGSHMeterReadingInfo?area=&dateFrom=2024-11-01&dateTo=2024-11-30"), "GSHMeterReading").Single();
            Assert.That(new[] { V(read, "area"), V(read, "PlanNum"), V(read, "FinishNum") }, Is.EqualTo(new[] { "抄表片168", "2", "1" }), "two planned, one read");
            // A month with no tasks still returns the area's row, with PlanNum 0.
            Assert.That(V(All(Get("StatisticReport/GetGSHMeterReadingInfo?area=&dateFrom=2024-12-01&dateTo=2024-12-31"), "GSHMeterReading").Single(), "PlanNum"), Is.EqualTo("0"), "no task in the days asked");
            Assert.That(V(Get("StatisticReport/ExportGSHMeterReadingInfo?area=&dateFrom=2024-11-01&dateTo=2024-11-30"), "string"), Does.EndWith(".xlsx"));
        }

        [Test]
        public void TheRepairAndRemovalLedgersListTheWorkOrdersDoneWithTheirMaterials()
        {
            string fault = ProjectFlowData.Unique("GZ"), repair = ProjectFlowData.Unique("WO"), removal = ProjectFlowData.Unique("CG"), moved = ProjectFlowData.Unique("WO");
            // A closed fault at station 站点_ZD168F, with the content and address the repair ledger
            // is expected to show.
            Execute("INSERT INTO 事件故障上报表 (事件编号, 事件状态, 处理站点, 所属区域, 事发地址, 事件内容, 设备类型) VALUES (@p0, N'已处理', N'站点_ZD168F', N'北区', N'解放路9号', N'阀门漏气', N'阀门')", fault);
            Execute("INSERT INTO 事件拆改移上报表 (事件编号, 事件状态, 处理站点, 所属区域, 事件描述, 类型) VALUES (@p0, N'已处理', N'站点_ZD168F', N'北区', N'改移表位', N'小型拆改')", removal);
            // Each step is event, work order and flow. Both work orders finish inside the month
            // with a 完成 step by the same repairer.
            foreach (var step in new[] { new[] { fault, repair, "维修执行" }, new[] { removal, moved, "拆改移执行" } })
            {
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 开始时间, 结束时间) VALUES (@p0, @p1, @p2, '2024-12-04', '2024-12-05')", step[0], step[1], step[2]);
                Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 操作人名称, 操作时间) VALUES (@p0, @p1, N'完成', N'维修工F', '2024-12-05 16:00')", step[1], step[2]);
            }
            // Two ball valves are taken on the repair order only, so only the repair ledger shows
            // material.
            Assert.That(Code(Post("PostWuLiaoOrder", "{\"CaseNo\":\"" + repair + "\",\"FlowCode\":\"RX168\",\"OperType\":\"领料\",\"OperTime\":\"2024-12-04 10:00\",\"OperMan\":\"维修工F\"," +
                "\"WuLiaoList\":[{\"Code\":\"M1681\",\"Name\":\"球阀\",\"Unit\":\"个\",\"Num\":2," + Places + ",\"WuLiaoKu\":{\"Code\":\"K168\",\"Name\":\"主库\"},\"WuLiaoZu\":{\"Code\":\"Z168\",\"Name\":\"阀门表具\"}}]}")), Is.EqualTo("200"));

            // flowName is left last and empty so that each call appends the escaped flow it asks
            // for.
            string filter = "depart=" + Q("站点_ZD168F") + "&name=&caseInfo=&dateFrom=2024-12-01&dateTo=2024-12-31&flowName=";
            XElement repairs = Get("StatisticReport/GetRepairRemoveChangeinfo?pageSize=0&pageIndex=0&sortFields=&direction=&" + filter + Q("维修执行"));
            string repaired = All(repairs, "string").Single().Value;
            // Where lists the expected pieces missing from the row text, so a failure names them.
            // 球阀/2 is the material taken, followed by its quantity.
            Assert.That(new[] { "阀门漏气", "解放路9号", "维修工F", "球阀/2" }.Where(t => !repaired.Contains(t)), Is.Empty, repaired);
            string removed = All(Get("StatisticReport/GetRepairRemoveChangeinfo?pageSize=0&pageIndex=0&sortFields=&direction=&" + filter + Q("拆改移执行")), "string").Single().Value;
            // The removal ledger shows its own description and type and nothing of the fault.
            Assert.That(removed, Does.Contain("改移表位").And.Contain("小型拆改").And.Not.Contain("阀门漏气"));
            Assert.That(V(Get("StatisticReport/ExportRepairRemoveChangeinfo?" + filter + Q("维修执行")), "string"), Does.EndWith(".xlsx"));
            // Ending the range before the finish day empties the list.
            Assert.That(All(Get("StatisticReport/GetRepairRemoveChangeinfo?pageSize=0&pageIndex=0&sortFields=&direction=&" + filter.Replace("2024-12-31", "2024-12-02") + Q("维修执行")), "string"), Is.Empty,
                "finished after the days asked");
        }

        [Test]
        public void ValvesAndCommercialSafetyChecksAreCountedByTheirAreas()
        {
            const string Valves = "阀门养护168", Checks = "工商户安检168", Key = "工商户安检统计报表-设备养护区域表";
            // The configuration names each business's ledger and task tables, so the same report
            // reads valves for one business and safety checks for the other.
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 IN (@p0, @p1); DELETE FROM 设备养护区域表 WHERE 业务名称 IN (@p0, @p1)", Valves, Checks);
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (@p0, N'阀门台账表', N'阀门任务表'), (@p1, N'工商户安检信息表', N'工商户安检任务表')", Valves, Checks);
            foreach (var biz in new[] { new[] { Valves, "阀门片168" }, new[] { Checks, "安检片168" } })
            {
                // A type-0 root named with 总 and an empty station.
                Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, 站点, IsExist) VALUES (@p0, 0, 0, @p1, '', 1)", biz[1] + "总", biz[0]);
                // A type-1 area under that root, holding the station between commas.
                Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, 站点, IsExist) SELECT @p0, 1, ID, @p1, N',站点_ZD168,', 1 FROM 设备养护区域表 WHERE 区域名称 = @p2", biz[1], biz[0], biz[1] + "总");
            }
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0", Key);
            // The dictionary key names the checks business, whose areas the station list reads.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (16807, @p0, @p1, (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))", Key, Checks);

            // A valve of the area with two dangers found in the year (one 阀体漏气 closed in it) and one task planned and done.
            Execute("DELETE FROM 事件隐患上报表 WHERE GIS编号 IN ('V168', 'U168')");
            Execute("DELETE FROM 阀门任务表 WHERE 计划ID IN (SELECT ID FROM 阀门台账表 WHERE 区域名称 = N'阀门片168'); DELETE FROM 阀门台账表 WHERE 区域名称 = N'阀门片168'");
            Execute("INSERT INTO 阀门台账表 (设备名称, GIS编号, 区域名称) VALUES (N'阀门168', 'V168', N'阀门片168')");
            // One valve task planned for the year and done.
            Execute("INSERT INTO 阀门任务表 (计划ID, 开始时间, 结束时间, 是否完成) SELECT ID, '2024-03-01', '2024-03-31', 1 FROM 阀门台账表 WHERE GIS编号 = 'V168'");
            // Two dangers on valve V168: 阀体漏气 closed in the year and 井盖破损 still open.
            Execute("INSERT INTO 事件隐患上报表 (事件编号, 事件状态, GIS编号, 事件内容, 上报时间, 更新时间) VALUES ('YH1681', N'已处理', 'V168', N'阀体漏气', '2024-04-01', '2024-04-02'), " +
                "('YH1682', N'待处理', 'V168', N'井盖破损', '2024-05-01', '2024-05-01')");
            XElement valve = All(Get("StatisticReport/GetValveMaintainceInfo?area=" + Q("阀门片168") + "&bizName=" + Q(Valves) + "&dateFrom=2024-01-01&dateTo=2024-12-31"), "ValveMaintaince").Single();
            // 阀体漏气 is reported 1 and closed 1, the open 井盖破损 counts under 其他, nothing is reported
            // as 井盖无法开启, and one task is planned and done.
            Assert.That(new[] { "网格", "阀体漏气上报数", "阀体漏气关闭数", "其他上报数", "井盖无法开启上报数", "计划数", "完成数" }.Select(f => V(valve, f)), Is.EqualTo(new[] { "阀门片168", "1", "1", "1", "0", "1", "1" }));
            // A business with no configuration is an error; one with no areas has no rows.
            Assert.That(V(Get("StatisticReport/GetValveMaintainceInfo?area=&bizName=" + Q("无此业务168") + "&dateFrom=2024-01-01&dateTo=2024-12-31"), "statusCode"), Is.EqualTo("1003"));
            // Marking every valve area as not existing leaves the business configured but with no
            // areas.
            Execute("UPDATE 设备养护区域表 SET IsExist = 0 WHERE 业务名称 = @p0", Valves);
            XElement none = Get("StatisticReport/GetValveMaintainceInfo?area=&bizName=" + Q(Valves) + "&dateFrom=2024-01-01&dateTo=2024-12-31");
            // The call still succeeds with status 0000 and returns no rows.
            Assert.That(V(none, "statusCode") + "/" + All(none, "ValveMaintaince").Length, Is.EqualTo("0000/0"));

            // A commercial user checked: two tasks in the days asked (one done), a danger reported in them and one closed in them.
            Execute("DELETE FROM 工商户安检任务表 WHERE 计划ID IN (SELECT ID FROM 工商户安检信息表 WHERE GIS编号 = 'U168'); DELETE FROM 工商户安检信息表 WHERE GIS编号 = 'U168'");
            Execute("INSERT INTO 工商户安检信息表 (用户名称, GIS编号) VALUES (N'饭店168', 'U168')");
            Execute("INSERT INTO 工商户安检任务表 (计划ID, 开始时间, 结束时间, 是否完成) SELECT ID, '2024-06-01', '2024-06-30', 1 FROM 工商户安检信息表 WHERE GIS编号 = 'U168'");
            // Two tasks of the month for the same user, the second not done.
            Execute("INSERT INTO 工商户安检任务表 (计划ID, 开始时间, 结束时间, 是否完成) SELECT ID, '2024-06-01', '2024-06-30', 0 FROM 工商户安检信息表 WHERE GIS编号 = 'U168'");
            // One danger reported and closed in the month on U168.
            Execute("INSERT INTO 事件隐患上报表 (事件编号, 事件状态, GIS编号, 上报时间, 更新时间) VALUES ('YH1683', N'已处理', 'U168', '2024-06-03', '2024-06-04')");
            // Only the type-1 area of the checks business is offered.
            Assert.That(All(Get("StatisticReport/GetCommercialSecurityStation?bizName=" + Q(Checks)), "string").Select(e => e.Value), Is.EqualTo(new[] { "安检片168" }));
            XElement check = All(Get("StatisticReport/GetCommercialSecurityInfo?depart=" + Q("安检片168") + "&dateFrom=2024-05-31&dateTo=2024-07-01"), "CommercialSecurityModel").Single();
            // 计划数 is read back rather than fixed. The expected 完成数 is one less, because one of the
            // two tasks is not done.
            int planned = int.Parse(V(check, "计划数"));
            Assert.That(new[] { V(check, "网格"), V(check, "完成数"), V(check, "上报数"), V(check, "关闭数") },
                Is.EqualTo(new[] { "安检片168", (planned - 1).ToString(), "2", "2" }), "one of the two tasks not done; the danger counted with each of the user's tasks");
        }

        [Test]
        public void TheDaysProductionIsCountedByStation()
        {
            // The report takes the first configuration row named 调压器养护 and 阀门养护 (other fixtures make such names too):
            // its own rows go first (the lowest IDs), on 302's regulator and valve ledgers and tasks.
            const string Station = "站点_日报168";
            // Negative IDs sort before every other configuration row, so the report's first row
            // named 调压器养护 or 阀门养护 is this test's own.
            Execute("DELETE FROM 设备养护配置表 WHERE ID IN (-16811, -16812)");
            Execute("INSERT INTO 设备养护配置表 (ID, 业务名称, 设备台账表, 设备任务表) VALUES (-16811, N'调压器养护', N'调压器台账表', N'调压器任务表'), (-16812, N'阀门养护', N'阀门台账表', N'阀门任务表')");
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (16811, 16812, 16813); DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 16814; DELETE FROM FLOW_USERS WHERE 用户ID = 16814");
            // The named station 16811 is type 2 at level 1. The other two groups are 巡线班168, type
            // 2 at level 2, and 日报站168, whose name does not start with 站点_.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 级别) VALUES (16811, @p0, 2, 1), (16812, N'巡线班168', 2, 2), (16813, N'日报站168', 2, 1)", Station);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (16814, N'巡线员168')");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (16814, 16811), (16814, 16812), (16814, 16813)");
            // The patrol man online an hour of the day; a regulator task of the day done and audited; a valve task of the month sent back.
            Execute("DELETE FROM PATROLSTATISTICS WHERE 用户编号 = 16814");
            // 3600000 milliseconds is one hour, below five and a half hours, so the station has 1
            // under 日均在线时长低于5点5小时 as well as one patroller expected and one online.
            Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 有效时长) VALUES (16814, '2031-05-29', 3600000)");
            foreach (var device in new[] { "调压器", "阀门" })
            {
                // Clears and refills each device's ledger for the station.
                Execute("DELETE FROM " + device + "任务表 WHERE 所属站点 = @p0; DELETE FROM " + device + "台账表 WHERE 所属站点 = @p0", Station);
                Execute("INSERT INTO " + device + "台账表 (设备名称, 所属站点) VALUES (N'日报168', @p0)", Station);
            }
            // A regulator task within the day, done and audited, which makes 1 for the day's plan,
            // the day's completion, the month's plan and the month's total.
            Execute("INSERT INTO 调压器任务表 (计划ID, 所属站点, 是否存在, 是否完成, 审核状态, 开始时间, 结束时间, 完成时间) SELECT ID, 所属站点, 1, 1, N'已完成', '2031-05-29 08:00:00', '2031-05-29 18:00:00', '2031-05-29 12:00:00' FROM 调压器台账表 WHERE 所属站点 = @p0", Station);
            // A valve task of the month that was not done and was sent back (退单), which gives a
            // month plan of 1, one sent back and 0% done.
            Execute("INSERT INTO 阀门任务表 (计划ID, 所属站点, 是否存在, 是否完成, 审核状态, 开始时间, 结束时间) SELECT ID, 所属站点, 1, 0, N'退单', '2031-05-27 08:00:00', '2031-05-28 18:00:00' FROM 阀门台账表 WHERE 所属站点 = @p0", Station);

            XElement[] rows = All(Get("StatisticReport/GetProductDailyInfo?dateFrom=2031-05-29"), "ProductDaily");
            XElement day = rows.Single(r => V(r, "站点") == Station);
            string[] fields = { "巡线员应上线人数", "巡线员实际上线人数", "日均在线时长低于5点5小时", "调压器维护日计划总数", "调压器维护日完成", "调压器维护本月计划数", "调压器维护本月累计完成", "阀门维护本月计划数", "阀门维护本月退单数", "阀门维护当月完成比例" };
            Assert.That(fields.Select(f => V(day, f)), Is.EqualTo(new[] { "1", "1", "1", "1", "1", "1", "1", "1", "1", "0%" }));
            // Refused: a group that is no station (not named 站点_...) has no row.
            Assert.That(rows.Any(r => V(r, "站点") == "日报站168"), Is.False);
            Assert.That(V(Get("StatisticReport/ExportProductDailyInfo?dateFrom=2031-05-29"), "string"), Does.EndWith(".xls").Or.EndWith(".xlsx"));
            // The two negative-ID configuration rows are removed again.
            Execute("DELETE FROM 设备养护配置表 WHERE ID IN (-16811, -16812)");
        }

        [Test]
        public void MaintenancePointsAreSharedByTheMenWhoDidTheWork()
        {
            // The businesses configured on 302's ledgers and tasks and their feedback tables; the two replacements' events and
            // their flow's 办理 step (its work order table) configured too. A station's two men: the work of each is shared.
            const string Station = "站点_绩效168", Flow = "置换流程168";
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 16830; DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (16831, 16832); DELETE FROM FLOW_USERS WHERE 用户ID IN (16831, 16832)");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 级别) VALUES (16830, @p0, 2, 1)", Station);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (16831, N'绩效员168甲'), (16832, N'绩效员168乙')");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (16831, 16830), (16832, 16830)");
            // For 调压器养护 only rows with positive IDs are removed.
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 IN (N'工商户安检', N'工商户表具检定') OR 业务名称 = N'调压器养护' AND ID > 0; DELETE FROM 设备养护反馈配置表 WHERE 业务名称 IN (N'调压器养护', N'工商户安检', N'工商户表具检定')");
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (N'调压器养护', N'调压器台账表', N'调压器任务表'), (N'工商户安检', N'工商户安检信息表', N'工商户安检任务表'), (N'工商户表具检定', N'工商户表具检定信息表', N'工商户表具检定任务表')");
            // Each business's feedback table is configured too, because the points are read
            // through the feedback rows the tasks point to.
            Execute("INSERT INTO 设备养护反馈配置表 (业务名称, 设备反馈表) VALUES (N'调压器养护', N'调压器养护反馈表'), (N'工商户安检', N'工商户安检反馈表'), (N'工商户表具检定', N'工商户表具检定反馈表')");
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (N'户内置换', N'民用户置换'); DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", Flow);
            // Two replacement events, each with its main table, both run by the flow 置换流程168.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (N'户内置换', N'工商户户内置换事件表'), (N'民用户置换', N'碰接置换事件表')");
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'户内置换', @p0), (N'民用户置换', @p0)", Flow);
            // The flow's 点火 node of type 办理 names 工商户置换工单表, where the lighting executors and the
            // regulator sizes are read.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (@p0, N'点火', N'办理', N'工商户置换工单表')", Flow);
            // Regulators: a gas users' one (10 points) kept by both, its filter cleaned and two buried valves; a commercial one (8) by 甲.
            Execute("DELETE FROM 调压器任务表 WHERE 计划ID IN (SELECT ID FROM 调压器台账表 WHERE 所属站点 = @p0); DELETE FROM 调压器台账表 WHERE 所属站点 = @p0", Station);
            // Points 10 for the gas users' regulator and 8 for the commercial one.
            Execute("INSERT INTO 调压器台账表 (设备名称, 所属站点, 绩效分值, 用气类别) VALUES (N'绩效168民', @p0, 10, N'民用户'), (N'绩效168商', @p0, 8, N'工商户')", Station);
            // Both men are named as executors, with the filter cleaned and two buried valves
            // maintained.
            Execute("INSERT INTO 调压器养护反馈表 (维护执行人, 是否进行表前过滤器清洗, 是否完成埋地阀维护, 前后埋地阀数量) VALUES (N'绩效员168甲,绩效员168乙', N'是', N'是', 2)");
            // The gas users' task points at the newest feedback row, the one just inserted.
            Execute("INSERT INTO 调压器任务表 (计划ID, 反馈ID, 是否完成, 完成时间) SELECT ID, (SELECT MAX(ID) FROM 调压器养护反馈表), 1, '2031-06-10' FROM 调压器台账表 WHERE 设备名称 = N'绩效168民' AND 所属站点 = @p0", Station);
            Execute("INSERT INTO 调压器养护反馈表 (维护执行人) VALUES (N'绩效员168甲')");
            // The commercial regulator's feedback names 甲 alone.
            Execute("INSERT INTO 调压器任务表 (计划ID, 反馈ID, 是否完成, 完成时间) SELECT ID, (SELECT MAX(ID) FROM 调压器养护反馈表), 1, '2031-06-11' FROM 调压器台账表 WHERE 设备名称 = N'绩效168商' AND 所属站点 = @p0", Station);
            // A commercial safety check by both, its meter's filter cleaned; a meter verified by 甲.
            Execute("DELETE FROM 工商户安检任务表 WHERE 计划ID IN (SELECT ID FROM 工商户安检信息表 WHERE 所属站点 = @p0); DELETE FROM 工商户安检信息表 WHERE 所属站点 = @p0", Station);
            Execute("INSERT INTO 工商户安检信息表 (用户名称, 所属站点) VALUES (N'绩效168户', @p0)", Station);
            Execute("INSERT INTO 工商户安检反馈表 (是否完成表具前过滤器清洗) VALUES (N'是')");
            // The check names both men as keepers, and its feedback records a cleaned meter
            // filter.
            Execute("INSERT INTO 工商户安检任务表 (计划ID, 反馈ID, 任务养护人, 是否完成, 完成时间) SELECT ID, (SELECT MAX(ID) FROM 工商户安检反馈表), N'绩效员168甲,绩效员168乙', 1, '2031-06-12' FROM 工商户安检信息表 WHERE 所属站点 = @p0", Station);
            Execute("DELETE FROM 工商户表具检定任务表 WHERE 计划ID IN (SELECT ID FROM 工商户表具检定信息表 WHERE 所属站点 = @p0); DELETE FROM 工商户表具检定信息表 WHERE 所属站点 = @p0", Station);
            Execute("INSERT INTO 工商户表具检定信息表 (用户名称, 所属站点) VALUES (N'绩效168表', @p0)", Station);
            Execute("INSERT INTO 工商户表具检定反馈表 (检定人) VALUES (N'绩效员168甲')");
            // The verification's feedback names 甲 alone, which is why only he gets 表具送检积分.
            Execute("INSERT INTO 工商户表具检定任务表 (计划ID, 反馈ID, 是否完成, 完成时间) SELECT ID, (SELECT MAX(ID) FROM 工商户表具检定反馈表), 1, '2031-06-13' FROM 工商户表具检定信息表 WHERE 所属站点 = @p0", Station);
            // Gas lit: an indoor replacement's small regulator by 甲 (100), a gas users' replacement's middle one by both (160).
            Execute("DELETE FROM 工商户户内置换事件表 WHERE 事件编号 = 'JX168-1'; DELETE FROM 碰接置换事件表 WHERE 事件编号 = 'JX168-2'; DELETE FROM 工单流程状态表 WHERE 工单编号 IN ('JXGD168-1', 'JXGD168-2'); DELETE FROM 工商户置换工单表 WHERE 工单编号 IN ('JXGD168-1', 'JXGD168-2')");
            Execute("INSERT INTO 工商户户内置换事件表 (事件编号, 事件名称, 处理站点) VALUES ('JX168-1', N'户内置换', @p0)", Station);
            Execute("INSERT INTO 碰接置换事件表 (事件编号, 事件名称, 处理站点) VALUES ('JX168-2', N'民用户置换', @p0)", Station);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 结束时间) VALUES ('JX168-1', 'JXGD168-1', N'户内置换', @p0, '2031-06-14'), ('JX168-2', 'JXGD168-2', N'民用户置换', @p0, '2031-06-15')", Flow);
            // The small-regulator lighting is by 甲 alone (100 for him). The middle one is by both
            // and gives 80 each.
            Execute("INSERT INTO 工商户置换工单表 (工单编号, 点火执行人, 调压器大小) VALUES ('JXGD168-1', N'绩效员168甲', N'70及以下'), ('JXGD168-2', N'绩效员168甲,绩效员168乙', N'70以上300以下')");

            // The first placeholder is the start day. The end day and the station are fixed.
            string ask = "StatisticReport/GetEquipmentMaintanceInfo?dateFrom={0}&dateTo=2031-06-30&station=" + Uri.EscapeDataString(Station);
            XElement answer = Get(string.Format(ask, "2031-06-01"));
            string[] fields = { "民用户维护积分", "点火1档积分", "点火2档积分", "点火3档积分", "表具送检积分", "调压器维护积分", "安检积分", "过滤器维护积分", "阀门维护积分", "合计积分" };
            // Sorted by ordinal so the order does not depend on culture. 乙 totals
            // 5+80+12.5+20+15=132.5 and 甲 totals 5+100+80+200+8+12.5+20+15=440.5.
            Assert.That(All(answer, "EquipmentMaintance").OrderBy(m => V(m, "维修人员"), StringComparer.Ordinal).Select(m => V(m, "维修人员") + ":" + string.Join("/", fields.Select(f => V(m, f)))),
                Is.EqualTo(new[] { "绩效员168乙:5/0/80/0/0/0/12.5/20/15/132.5", "绩效员168甲:5/100/80/0/200/8/12.5/20/15/440.5" }), answer.ToString());
            // The export of the same range is checked by its file name.
            Assert.That(V(Get(string.Format(ask.Replace("/Get", "/Export"), "2031-06-01")), "string"), Does.EndWith("设备维护激励积分报表.xls"));
            // Refused: days before any of the work give no one points, and no workbook.
            XElement none = Get(string.Format(ask, "2031-06-20"));
            Assert.That(V(none, "statusCode") + "/" + All(none, "EquipmentMaintance").Length, Is.EqualTo("0000/0"), none.ToString());
            // The export for that empty range answers status 0001 instead of a file name.
            Assert.That(V(Get(string.Format(ask.Replace("/Get", "/Export"), "2031-06-20")), "statusCode"), Is.EqualTo("0001"));
            // A business not configured gives no points; the others still count.
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = N'工商户表具检定'");
            XElement partial = Get(string.Format(ask, "2031-06-01"));
            // Without the verification configuration 甲 loses his 200 verification points:
            // 440.5-200=240.5, and 乙 is unchanged.
            Assert.That(All(partial, "EquipmentMaintance").Select(m => V(m, "维修人员") + ":" + V(m, "表具送检积分") + "/" + V(m, "合计积分")).OrderBy(m => m, StringComparer.Ordinal),
                Is.EqualTo(new[] { "绩效员168乙:0/132.5", "绩效员168甲:0/240.5" }), partial.ToString());
        }

        [Test]
        public void TheCourtyardBusinessGivesARowForEachOfItsAreas()
        {
            // The business's ledger and tasks as its configuration names them (302's valve tables here), its two areas.
            const string Biz = "庭院管168";
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0; DELETE FROM 设备养护区域表 WHERE 业务名称 = @p0", Biz);
            // The business's configuration names the valve ledger and task tables.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (@p0, N'阀门台账表', N'阀门任务表')", Biz);
            // Two type-1 areas at the top level, both of the same station.
            Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, 站点, IsExist) VALUES (N'庭院东168', 1, 0, @p0, N',站点_TY168,', 1), (N'庭院西168', 1, 0, @p0, N',站点_TY168,', 1)", Biz);
            string query = "StatisticReport/GetCourtyardBizInfo?area={0}&bizName=" + Q(Biz) + "&dateFrom=2024-01-01&dateTo=2024-12-31";
            // With an empty area, both of the business's areas come back.
            Assert.That(All(Get(string.Format(query, "")), "CourtyardBizModel").Length, Is.EqualTo(2));
            Assert.That(All(Get(string.Format(query, Q("庭院东168"))), "CourtyardBizModel").Length, Is.EqualTo(1));
            // A business with no configuration answers status 1003 in statusCode.
            Assert.That(V(Get(string.Format(query.Replace(Q(Biz), Q("无此业务168")), "")), "statusCode"), Is.EqualTo("1003"), "no configuration");
            // Refused: an area the business has not.
            using (var response = Site.Send("GET", Svc + string.Format(query, Q("无此片168"))))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TheMasterDataIsHandedToAnEnterprisesDatabase()
        {
            const string Catalog = "ZD168Enterprise";
            // A separate catalog on the same server is the enterprise's database.
            using (var db = new SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=" + Catalog + ";User ID=sa;Password=city"))
            {
                db.Open();
                // The four master-data tables are dropped and created empty on every run, so the
                // counts below see only what DistributeData writes.
                new SqlCommand("DROP TABLE IF EXISTS WL_BASIC; DROP TABLE IF EXISTS WL_Relation; DROP TABLE IF EXISTS GYS_BASIC; DROP TABLE IF EXISTS GYS_Relation; " +
                    "CREATE TABLE WL_BASIC (MATNR nvarchar(50), MAKTX nvarchar(200), MATKL nvarchar(50), WGBEZ nvarchar(100), MEINS nvarchar(20), MSEHT nvarchar(50), MTART nvarchar(20), LVORM nvarchar(10), STARTTIME datetime, UPDATETIME datetime); " +
                    "CREATE TABLE WL_Relation (ID int IDENTITY(1,1) PRIMARY KEY, MATNR nvarchar(50), WERKS nvarchar(50), NAME1 nvarchar(100), LGORT nvarchar(50), LGOBE nvarchar(100), STARTTIME datetime); " +
                    "CREATE TABLE GYS_BASIC (LIFNR nvarchar(50), NAME1 nvarchar(200), LOEVM nvarchar(10), STARTTIME datetime, UPDATETIME datetime); " +
                    "CREATE TABLE GYS_Relation (ID int IDENTITY(1,1) PRIMARY KEY, LIFNR nvarchar(50), BUKRS nvarchar(50), BUTXT nvarchar(100), STARTTIME datetime)", db).ExecuteNonQuery();
            }
            // Every enterprise configuration is cleared, the Q168S row of the SOAP test included,
            // so DistributeData reaches only Q168's catalog.
            Execute("DELETE FROM CIV_SAP_企业数据库配置表; DELETE FROM CIV_SAP_企业公司关系表 WHERE 企业代码 = 'Q168'");
            Execute("INSERT INTO CIV_SAP_企业数据库配置表 (企业代码, 企业名称, 数据库IP, 数据库名称, 用户名, 密码) VALUES ('Q168', N'燃气集团', '127.0.0.1,1433', @p0, 'sa', 'city')", Catalog);
            // The relation ties enterprise Q168 to company G168 and works W168, whose materials
            // are the ones copied over.
            Execute("INSERT INTO CIV_SAP_企业公司关系表 (企业代码, 公司代码, 工厂代码) VALUES ('Q168', 'G168', 'W168')");

            XElement handed = Get("DistributeData");
            // Distribution answers code 0 with the synchronised message.
            Assert.That(new[] { Code(handed), V(handed, "ResultMessage") }, Is.EqualTo(new[] { "0", "同步数据成功" }));
            using (var db = new SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=" + Catalog + ";User ID=sa;Password=city"))
            {
                db.Open();
                // All three M168 materials arrive, the one with the deletion mark included.
                Assert.That(new SqlCommand("SELECT COUNT(*) FROM WL_BASIC WHERE MATNR LIKE 'M168%'", db).ExecuteScalar(), Is.EqualTo(3));
                // All three W168 works relations arrive as well.
                Assert.That(new SqlCommand("SELECT COUNT(*) FROM WL_Relation WHERE WERKS = 'W168'", db).ExecuteScalar(), Is.EqualTo(3));
            }
            Assert.That(Code(Get("Delivery")), Is.EqualTo("-100"), "no ERP here: nothing is delivered");
        }
    }
}
