/*
 * Exercises the maintenance case-box REST service against a real workflow. OpenCase builds the
 * two-step flow 38, configures an event, its main table and an installation order, and has the
 * SOAP workflow engine open one case, which each test then reads through a different box. Names
 * carry a per-fixture key so that runs differ, while Cleanup removes rows by flow ID and fixed
 * markers and runs both before setup and after all tests. List items in each XML reply sit under
 * getMe.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 055's case boxes (rest/services/maintenance/lorrovex.svc): the case overview by sub-centre, the project view and the
    /// doing box with its hand-over and large-order marks, on a case the workflow engine opens in this fixture's own flow for
    /// its own event and installation order. The project view reads the installation flows 38 and 41 alone: the flow is 38.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class LorrovexCaseBoxTests
    {
        const string Service = "/rest/services/maintenance/lorrovex.svc/";
        /// <summary>
        /// The endpoint and namespace that the SOAP CreateNewCase call is addressed with.
        /// </summary>
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        /// <summary>
        /// Accept and Check are the activity IDs of nodes 1 and 2. Below, Accept is granted to
        /// UserA and Check to UserB.
        /// </summary>
        const int Flow = 38, Accept = 3801, Check = 3802;
        /// <summary>
        /// Eight hex digits of a new GUID, fixed for the fixture's life, so the name properties
        /// give the same text on every call.
        /// </summary>
        readonly string key = Guid.NewGuid().ToString("N").Substring(0, 8);
        string FlowName => "LV报装" + key;
        string EventName => "LV报装事件" + key;
        string Table => "LV报装事件表" + key;
        string CaseNo => "LV-" + key;

        [OneTimeSetUp]
        public void OpenCase()
        {
            // Cleanup runs before the inserts to clear what an earlier aborted run left on flow
            // 38, so the inserts do not collide.
            EnsureFlow();
            Cleanup();
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'LV', N'测试', 0, 1, @p2)", Flow, FlowName, DateTime.Now.Year);
            // @p2 fills both 节点ID and 序号, so each node's order matches its node number.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            Execute(node, Accept, Flow, 1, "受理", 1);
            Execute(node, Check, Flow, 2, "审核", 0);
            // The flow's only transition, from node 1 to node 2.
            Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", Flow);
            // Granting 受理 to UserA alone is what keeps the case out of UserB's doing box.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", Accept, UserA, Check, UserB);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'lv.html')", FlowName);
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'受理', N'LV受理'), (@p0, N'审核', N'LV审核')", FlowName);
            // Links the event to the flow, which the boxes use to find the flow's cases for an
            // event type.
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, FlowName);
            // The event's summary field 地址 is what the overview shows as Summary, and its business
            // type LV报装 is what the doing box filters on.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, N'LV报装', @p1, N'地址', N',业务系统', 1, 1)", EventName, Table);
            // Each fixture instance creates its own main table under the keyed name, and Cleanup
            // drops it.
            Execute("CREATE TABLE " + Table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                    "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 地址 nvarchar(200))");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'地址', N'地址', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", Table);
            // CreateNewCase returns the custom case number on success, so the match proves the
            // case was opened at 受理.
            Assert.That(Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase", "<UserID>" + UserA + "</UserID><FlowID>" + Flow + "</FlowID><CustomCaseNo>" + CaseNo +
                        "</CustomCaseNo><CaseName>报装</CaseName>"), EngineNs, "CreateNewCase"), Is.EqualTo(CaseNo));
            // The case's current step in the case optimization's copy, which the database's trigger keeps (302's CaseOptimizationOper).
            Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志, 已办事件) " +
                    "SELECT ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志, 已办事件 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", CaseNo);
            // The event row in the main table. Its event number "E" plus the case number is what
            // the status row below links to the case.
            Execute("INSERT INTO " + Table + " (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 地址) VALUES (@p0, @p1, N'处理中', N'报装甲', '2026-02-13 09:00:00', N'站点_LV', 0, N'汉江路8号')", EventName, "E" + CaseNo);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, @p2, @p3, 0)", "E" + CaseNo, CaseNo, EventName, FlowName);
            // The order's 分中心 is the sub-centre the overview filters on, and its 工程名称 is what the
            // project view's projectinfo matches.
            Execute("INSERT INTO 户表报装工单表 (工单编号, 申请号, 受理号, 工程名称, 联系人, 设计人姓名, 分中心, 预算工程款) VALUES (@p0, @p1, @p1, N'汉江小区', N'联系甲', N'设计乙', @p2, 50000)", CaseNo, "SL" + key, "LV分中心" + key);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            // Removes case rows first, then the flow definition, the configuration, the keyed
            // table and the order rows. Markers such as lv.html and the LV operation types also
            // clear earlier runs' configuration, while keyed names reach only this run's rows.
            Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0; DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 流程ID = @p0; DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p1, @p2)", Flow, Accept, Check);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", Flow);
            Execute("DELETE FROM 工单流程配置表 WHERE 办理页面 = 'lv.html'; DELETE FROM 工单流程节点配置表 WHERE 操作类型 IN (N'LV受理', N'LV审核'); DELETE FROM 工单事件配置表 WHERE 业务类型 = N'LV报装'");
            Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0; DELETE FROM 工单表字段配置表 WHERE 表名 = @p1; DROP TABLE IF EXISTS " + Table, EventName, Table);
            Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 = @p0; DELETE FROM 户表报装工单表 WHERE 工单编号 = @p0", CaseNo);
        }

        static XElement Get(string operation) => XElement.Parse(Site.Get(Service + operation));

        /// <summary>
        /// Returns the first element with that local name anywhere below, or null when there is
        /// none, so a missing field shows up in the assertion instead of throwing.
        /// </summary>
        static string Field(XElement e, string name) => e.Descendants().FirstOrDefault(d => d.Name.LocalName == name)?.Value;

        /// <summary>
        /// Returns the children of the single getMe element. Single fails when the reply holds no
        /// list element at all.
        /// </summary>
        static XElement[] Items(XElement box) => box.Elements().Single(e => e.Name.LocalName == "getMe").Elements().ToArray();

        [Test]
        public void TheCaseOverviewListsACaseOfItsSubCentreAndHasNoneForAnEventNotConfigured()
        {
            // {0} and {1} are filled per call with the event and the sub-centre.
            string ask = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                         "&eventType={0}&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=" + JsonService.Q(FlowName) + "&flowNodeName=&caseState=&userId=&subCenter={1}";
            XElement box = Get(string.Format(ask, JsonService.Q(EventName), JsonService.Q("LV分中心" + key)));
            Assert.That(Field(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
            // ActiveName is the current node's name, and Summary is the event's summary field.
            Assert.That(Items(box).Select(c => Field(c, "CaseNo") + ":" + Field(c, "ActiveName") + ":" + Field(c, "Summary")), Is.EqualTo(new[] { CaseNo + ":受理:汉江路8号" }), box.ToString());
            // The same query under another sub-centre lists nothing.
            Assert.That(Items(Get(string.Format(ask, JsonService.Q(EventName), JsonService.Q("LV别的分中心")))), Is.Empty);
            XElement none = Get(string.Format(ask, JsonService.Q("LV无此事件"), ""));
            // An event with no configuration is not an error: the status stays 0000, the total is
            // zero and the list is empty.
            Assert.That(Field(none, "statusCode") + "|" + Field(none, "totalRcdNum") + "|" + Items(none).Length, Is.EqualTo("0000|0|0"), none.ToString());
        }

        [Test]
        public void TheCaseOverviewOfASubCentreListsItsCaseWithoutAFlowName()
        {
            // With flowName left empty, the event and sub-centre alone still find the case.
            string ask = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                         "&eventType=" + JsonService.Q(EventName) + "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&flowNodeName=&caseState=&userId=&subCenter=" + JsonService.Q("LV分中心" + key);
            XElement box = Get(ask);
            Assert.That(Field(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
            Assert.That(Items(box).Select(c => Field(c, "CaseNo")), Is.EqualTo(new[] { CaseNo }), box.ToString());
        }

        [Test]
        public void TheProjectInfoListsAnOrderOnceWithEachMeterTypeCounted()
        {
            // Three meter rows for the order, two of them of one type, all inside the day asked
            // for.
            Execute("INSERT INTO 户表_用户信息整合表 (工单编号, 表务类型, 挂接时间, 是否删除) VALUES (@p0, N'新装', '2031-05-01 09:00:00', 0), (@p0, N'新装', '2031-05-01 10:00:00', 0), (@p0, N'换表', '2031-05-01 11:00:00', 0)", CaseNo);
            try
            {
                XElement info = Get("QueryHBProjectInfo?startTime=" + JsonService.Q("2031-05-01 00:00:00") + "&endTime=" + JsonService.Q("2031-05-01 23:59:59"));
                // Single requires the order to be listed once despite its three meter rows.
                XElement project = Items(info).Single(p => Field(p, "工单编号") == CaseNo);
                // Counts are grouped by type, in any order.
                Assert.That(project.Descendants().Where(d => d.Name.LocalName == "WaterMeterInfos").Select(m => Field(m, "type") + ":" + Field(m, "num")), Is.EquivalentTo(new[] { "新装:2", "换表:1" }), info.ToString());
            }
            finally
            {
                // Runs even when an assertion fails, so the other tests see no meter rows.
                Execute("DELETE FROM 户表_用户信息整合表 WHERE 工单编号 = @p0", CaseNo);
            }
        }

        [Test]
        public void TheProjectViewListsAnInstallationCaseWithItsOrderAndHasNoneForAnEventNotConfigured()
        {
            string ask = "CaseManage/GetProjectQueryviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                         "&eventType={0}&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&flowNodeName=&caseState=&userId=&projectinfo={1}&designer=" +
                         "&natures=&branchCore=&waterMeterInfo=&constructionTeam=&userInfo=&applydateFrom=&applydateTo=&enddateFrom=&enddateTo=";
            // projectinfo holds only part of the project name and still matches it.
            XElement box = Get(string.Format(ask, JsonService.Q(EventName), JsonService.Q("汉江")));
            Assert.That(Field(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
            XElement item = Items(box).Single();
            // The fields come from the order row and the case, and ZT reads as in progress for
            // this unfinished case.
            Assert.That(string.Join("|", new[] { "CaseNo", "ActiveName", "SLH", "GCMC", "LXR", "KCSJR", "ZT" }.Select(f => Field(item, f))),
                Is.EqualTo(CaseNo + "|受理|SL" + key + "|汉江小区|联系甲|设计乙|进行中"), item.ToString());
            // A project text that no order holds lists nothing.
            Assert.That(Items(Get(string.Format(ask, JsonService.Q(EventName), JsonService.Q("LV无此工程")))), Is.Empty);
            XElement none = Get(string.Format(ask, JsonService.Q("LV无此事件"), ""));
            Assert.That(Field(none, "statusCode") + "|" + Field(none, "totalRcdNum") + "|" + Items(none).Length, Is.EqualTo("0000|0|0"), none.ToString());
        }

        [Test]
        public void TheDoingBoxMarksTheUndertakersLargeOrderAndHoldsNoOtherUsersCase()
        {
            // The user ID is part of the path, so {0} takes UserA or UserB.
            string ask = "CaseBox/{0}/StardEventDoingBox_GL?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("案件编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                         "&businessType=" + JsonService.Q("LV报装") + "&operType=&eventState=&caseStatus=&flowName=&flowNodeName=&eventInfo=&dateFrom=&dateTo=&isReaded=&isFav=";
            XElement box = Get(string.Format(ask, UserA));
            Assert.That(Field(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
            XElement item = Items(box).Single(c => Field(c, "CaseNo") == CaseNo);
            // For its undertaker the case shows at 受理, can be handed over and carries the
            // large-order mark.
            Assert.That(Field(item, "ActiveName") + ":" + Field(item, "isHandOver") + ":" + Field(item, "isDy"), Is.EqualTo("受理:能:true"), item.ToString());
            // UserB holds only the second step, so the case, still at the first step, is not in
            // UserB's box.
            Assert.That(Items(Get(string.Format(ask, UserB))).Where(c => Field(c, "CaseNo") == CaseNo), Is.Empty);
        }
    }
}
