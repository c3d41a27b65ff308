/*
 * Drives the WeChat installation service over HTTP and checks its effects in the SQL Server
 * database. Each test seeds rows through Execute, calls an endpoint through Get or Post, then
 * reads the XML reply with Field and the tables with Scalar. Application builds a work order at a
 * chosen step, and Flow builds a two-node flow whose first node belongs to HallPost and whose
 * second belongs to UserB. HallAccount and Common must run before any endpoint that starts a flow
 * as the hall's account or reads a dictionary setting. Flow, HallAccount and Common delete their
 * rows before inserting them again, so repeated runs start from the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityInterface.Stubs;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 171_PelraRelWeiXin at PelraRel_WeiXin/ProjectManageREST_WeiXin.svc (answers XML): the WeChat business hall's
    /// installation applications, their materials, meters and steps, and the tools that set a work order's step and form times.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PelraRelWeiXinTests
    {
        private const string Service = "/PelraRel_WeiXin/ProjectManageREST_WeiXin.svc/";
        /// <summary>
        /// Eight hex characters of a fresh GUID, shared by every test in one run. Appending it to
        /// names and values separates this run's rows from older ones. It also makes a number such
        /// as "WX-none-" + Run, which Application never produces, certain to be unknown.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Shared source of row IDs that the tests set themselves; each helper draws from its own
        /// range.
        /// </summary>
        private static readonly Random random = new Random();

        private static XElement Get(string path)
        {
            // The whole reply body must be XML; any other body makes XElement.Parse throw, which
            // fails the calling test at once.
            return XElement.Parse(Site.Get(Service + path));
        }

        private static XElement Post(string path, JToken body)
        {
            // The body is sent as the text of the JToken, so a JArray from Values travels as a
            // JSON array of FieldName/FieldValue objects.
            return XElement.Parse(Site.Post(Service + path, body.ToString()));
        }

        private static string Field(XElement e, string name)
        {
            // Matches on local name only, at any depth, so namespaces in the service's XML are
            // ignored. Returns the first match's text, or null when no element has that name.
            return e.Descendants().Where(c => c.Name.LocalName == name).Select(c => c.Value).FirstOrDefault();
        }

        private static JArray Values(params string[] pairs)
        {
            // Takes alternating name and value arguments, so Values("a", "1", "b", "2") gives two
            // objects; an odd count throws at pairs[i + 1].
            var values = new JArray();
            for (int i = 0; i < pairs.Length; i += 2)
                values.Add(new JObject { ["FieldName"] = pairs[i], ["FieldValue"] = pairs[i + 1] });
            return values;
        }

        /// <summary>An installation application with its work order at the node given.</summary>
        private static string Application(string nature, string declarer, string node)
        {
            // "WX-" plus ten hex characters. It is used as the event number and the work-order
            // number (both @p0) and as the case number of the flow rows, and it is the key the
            // service uses to find the application's step.
            string caseNo = "WX-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Execute("INSERT INTO 户表报装申请 (事件编号, 工单编号, 工程名称, 业务性质, 申报人姓名, 上报时间, 是否删除) VALUES (@p0, @p0, N'微信工程', @p1, @p2, @p3, 0)", caseNo, nature, declarer, DateTime.Now);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束) VALUES (@p0, @p0, N'户表报装流程', 0)", caseNo);
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 开始时间, 历史标志) VALUES (@p0, @p1, 0)", caseNo, DateTime.Now);
            // The doing-case row carries the node given as 活动名称; GetPojStatus reports this as the
            // application's status.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称, 承办时间) VALUES (@p0, @p1, @p2, @p3)", random.Next(100000000, 300000000), caseNo, node, DateTime.Now);
            return caseNo;
        }

        /// <summary>
        /// Organisation ID of a post made only for the hall's account; Flow grants each flow's
        /// first node to this post.
        /// </summary>
        private const int HallPost = 9529;

        /// <summary>The hall's account (user 290 named 微信公众号, as the code names it), the one user of a post of its own.</summary>
        private static void HallAccount()
        {
            // Removes user 290's other roles and anyone else in the post, so afterwards the user
            // holds only this post and the post holds only this user.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 290 OR 机构ID = @p0", HallPost);
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", HallPost);
            // The user row is added only when missing, so an existing user 290 keeps its name and
            // other columns.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 用户ID = 290")) == 0)
                Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (290, N'微信公众号', 'wechat', 290)");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'微信岗', 2, '2-9529', 1, 3, 0)", HallPost);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (290, @p0)", HallPost);
        }

        /// <summary>A setting of the dictionary's common settings (通用配置), made afresh.</summary>
        private static void Common(int id, string name, string value)
        {
            // Looks up the 通用配置 parent node; if none exists, one is created with NODEID 86320.
            object common = Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null)
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86320, N'通用配置', '', -1)");
            // Deletes by ID and by name, so a setting with the same name stored under another
            // NODEID cannot remain beside the new one.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = @p0 OR NODENAME = @p1", id, name);
            // When the lookup found no parent, `common ?? 86320` hangs the setting under the node
            // inserted just above.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, @p2, @p3)", id, name, value, common ?? 86320);
        }

        /// <summary>A flow of the engine with its first node (started by the hall's post) and second (user B's), made afresh.</summary>
        private static void Flow(int flow, string name, string first, string second)
        {
            EnsureFlow();
            // Activity IDs are flow * 100 + 1 and + 2; for flow 95174 these are 9517401 and
            // 9517402. Permissions, lines and nodes are deleted first, then the flow row itself.
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", flow * 100 + 1, flow * 100 + 2);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            // Status 1 opens the flow; every test that calls Flow sets 流程状态 back to 0 in its
            // finally block.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'WX', N'测试', 0, 1, @p2)", flow, name, DateTime.Now.Year);
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            Execute(node, flow * 100 + 1, flow, 1, first, 1);
            Execute(node, flow * 100 + 2, flow, 2, second, 0);
            // The only line runs from node 1 to node 2, so a case started at the first node can
            // only pass to the second.
            Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // The first activity goes to HallPost and the second to UserB; the tests that start a
            // flow expect the case to reach UserB at the second node.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", flow * 100 + 1, HallPost, flow * 100 + 2, UserB);
        }

        [Test]
        public void TestAnswersSuccess()
        {
            Assert.That(Get("CaseManage/test").Value, Is.EqualTo("success"));
        }

        [Test]
        public void AnApplicationsStatusIsItsStep()
        {
            string caseNo = Application("散户", "申报人", "勘察设计");
            XElement status = Get("GetPojStatus?applyNo=" + caseNo);
            // The status is the name of the doing step seeded by Application; an empty errMsg
            // marks success.
            Assert.That(new[] { Field(status, "status"), Field(status, "errMsg") }, Is.EqualTo(new[] { "勘察设计", "" }));
            // A number that Application never generates gives 申请号不存在; an empty number gives
            // 申请号不能为空.
            Assert.That(Field(Get("GetPojStatus?applyNo=WX-none-" + Run), "errMsg"), Is.EqualTo("申请号不存在"));
            Assert.That(Field(Get("GetPojStatus?applyNo="), "errMsg"), Is.EqualTo("申请号不能为空"));
        }

        /// <summary>A single user's meter is saved under the application's declarer; a company's application takes no meter this way.</summary>
        [Test]
        public void MetersOfASingleUsersApplicationAreSavedUnderItsDeclarer()
        {
            string single = Application("散户", "王申报" + Run, "报装资料录入"), company = Application("单位用户", "单位" + Run, "报装资料录入");
            // Resets the meter table's field configuration to four text fields, in the order given
            // by `++order` (1 to 4).
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装用户水表表'");
            int order = 0;
            foreach (string field in new[] { "工单编号", "用户名称", "用户地址", "安装水表口径" })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装用户水表表', @p0, @p0, N'用户', N'文本', N'文本框', 0, 1, @p1)", field, ++order);
            XElement saved = Post("AddWatermeterInfo?applyNo=" + single, Values("用户名称", "别人", "用户地址", "海景路5号", "安装水表口径", "DN20"));
            // An empty reply body means the service accepted the meter.
            Assert.That(saved.Value, Is.Empty);
            // The posted user name was 别人, yet the row holds the application's 申报人姓名, so for a 散户
            // application the service writes the declarer's name instead.
            Assert.That(Scalar("SELECT 用户名称 + '/' + 用户地址 + '/' + 安装水表口径 FROM 户表报装用户水表表 WHERE 工单编号 = @p0", single), Is.EqualTo("王申报" + Run + "/海景路5号/DN20"));
            // A 单位用户 application gets the same empty, error-free reply, while the next assertion
            // shows that no meter row was written.
            Assert.That(Post("AddWatermeterInfo?applyNo=" + company, Values("用户名称", "别人")).Value, Is.Empty);
            Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装用户水表表 WHERE 工单编号 = @p0", company), Is.EqualTo(0));
            Assert.That(Post("AddWatermeterInfo?applyNo=", Values("用户名称", "别人")).Value, Is.EqualTo("申请号不能为空"));
        }

        /// <summary>
        /// An application of a no-negative-pressure (无负压) project from the hall: its event saved with its acceptance number and
        /// time limit (the dictionary's 无负压默认办结时限) and its approval started by the hall's account, handed to the flow's second
        /// step's users; without its pressurising mode, refused.
        /// </summary>
        [Test]
        public void ASecondSupplyApplicationFromTheHallStartsItsApproval()
        {
            // The same flow number is used by the drawings test further down; each of the two
            // rebuilds the flow through Flow.
            const int flow = 95174;
            Flow(flow, "无负压项目审批流程", "申报受理", "审核");
            HallAccount();
            Common(86322, "二供默认办结时限", "30");
            // The two limits are given different values, 30 and 20. A saved limit of 20 therefore
            // shows that the 无负压 setting was chosen because 加压方式 is 无负压.
            Common(86323, "无负压默认办结时限", "20");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'无负压项目审批流程'");
            // Maps the first node 申报受理 to the event table that the service writes the application
            // into.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'无负压项目审批流程', N'申报受理', N'处理', N'北海_无负压项目审批事件工单表')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'北海_无负压项目审批事件工单表'");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'北海_无负压项目审批事件工单表', N'项目名称', N'项目名称', N'项目', N'文本', N'文本框', 0, 1, 1)");
            try
            {
                XElement reply = Post("TwoSuppliesWork_BH", Values("业务类型", "新建", "用户名称", "海景小区" + Run, "联系人", "陈先生", "联系手机", "13900000008", "项目名称", "无负压" + Run, "工程地址", "海景路8号", "加压方式", "无负压"));
                string applyNo = Field(reply, "applyNo");
                Assert.That(Field(reply, "errMsg"), Is.Empty, reply.ToString());
                // The row must carry the posted project name, the 无负压 time limit and 微信公众号 as its
                // source.
                Assert.That(Scalar("SELECT 项目名称 + '/' + 办结时限 + '/' + 申请来源 FROM 北海_无负压项目审批事件工单表 WHERE 工单编号 = @p0", applyNo), Is.EqualTo("无负压" + Run + "/20/微信公众号"));
                // The doing case now sits at 审核 with UserB as handler, so the application passed
                // through the hall's first node and was handed on.
                Assert.That(Scalar("SELECT 活动名称 + '/' + CAST(承办人ID AS varchar(10)) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", applyNo), Is.EqualTo("审核/" + UserB));
                // The pressurising mode is checked even when a project name is given.
                Assert.That(Field(Post("TwoSuppliesWork_BH", Values("项目名称", "无负压" + Run)), "errMsg"), Is.EqualTo("加压方式不能为空"));
            }
            finally
            {
                // Closes the flow and removes its node mapping; the field configuration and the
                // dictionary settings are left in place.
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'无负压项目审批流程'");
            }
        }

        /// <summary>An application's materials from the hall are saved in its 报装资料录入 form; without an application number or materials, refused.</summary>
        [Test]
        public void AnApplicationsMaterialsAreSavedInItsForm()
        {
            string caseNo = Application("散户", "申报人", "报装资料录入");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装资料录入'");
            // The 报装资料录入 node of 户表报装流程 is mapped to the form table 户表报装资料录入, where
            // WatermeterPojPlug saves the materials.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'户表报装流程', N'报装资料录入', N'处理', N'户表报装资料录入')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装资料录入'");
            int order = 0;
            foreach (string field in new[] { "工单编号", "工程名称", "工程区域" })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装资料录入', @p0, @p0, N'资料', N'文本', N'文本框', 0, 1, @p1)", field, ++order);
            try
            {
                // An empty reply means the materials were saved; the next assertion reads them
                // back from the form.
                Assert.That(Post("WatermeterPojPlug?applyNo=" + caseNo, Values("工程名称", "微信资料" + Run, "工程区域", "海城区")).Value, Is.Empty);
                Assert.That(Scalar("SELECT 工程名称 + '/' + 工程区域 FROM 户表报装资料录入 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("微信资料" + Run + "/海城区"));
                Assert.That(Post("WatermeterPojPlug?applyNo=", Values("工程名称", "微信资料")).Value, Is.EqualTo("申请号不能为空"));
                // An empty FieldName/FieldValue array is refused with 没有需要保存的数据.
                Assert.That(Post("WatermeterPojPlug?applyNo=" + caseNo, new JArray()).Value, Is.EqualTo("没有需要保存的数据"));
            }
            finally
            {
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装资料录入'");
            }
        }

        /// <summary>An application from the hall is refused without a project, or with a business type or nature the dictionary does not list.</summary>
        [Test]
        public void ApplicationsAreCheckedBeforeTheyAreReported()
        {
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'申报业务类型', N'业务性质') OR PARENTID IN (86300, 86310)");
            // Rebuilds both lists so that only 新装 is a valid business type and only 散户 is a valid
            // nature; 改装 and 单位 below are therefore unlisted.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86300, N'申报业务类型', '', -1), (86301, N'新装', '', 86300), (86310, N'业务性质', '', -1), (86311, N'散户', '', 86310)");
            // Most fields are missing here, yet the reply names 工程名称, so the project name is
            // checked before the others.
            Assert.That(Field(Post("WatermeterPojApply", Values("工程地址", "海景路6号")), "errMsg"), Is.EqualTo("工程名称不能为空"));
            Assert.That(Field(Post("WatermeterPojApply", Values("工程名称", "微信报装", "工程地址", "海景路6号", "申报业务类型", "改装", "业务性质", "散户")), "errMsg"), Is.EqualTo("申报业务类型传入不正确"));
            Assert.That(Field(Post("WatermeterPojApply", Values("工程名称", "微信报装", "工程地址", "海景路6号", "申报业务类型", "新装", "业务性质", "单位")), "errMsg"), Is.EqualTo("业务性质传入不正确"));
            // The second supply endpoint refuses an empty array with 申请信息不能为空.
            Assert.That(Field(Post("TwoSuppliesWork_BH", new JArray()), "errMsg"), Is.EqualTo("申请信息不能为空"));
        }

        /// <summary>
        /// An application from the hall: its event saved and its work order started by the hall's account (user 290, as the code names
        /// it) and handed to the users of the flow's second step whom the dictionary's 微信报装受理人 names; the hall told it awaits audit.
        /// </summary>
        [Test]
        public void AnApplicationFromTheHallStartsItsWorkOrder()
        {
            const int flow = 95173;
            // This flow is named 户表报装流程, the flow name that Application also writes into the
            // work-order state rows.
            Flow(flow, "户表报装流程", "报装申请", "受理");
            HallAccount();
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'申报业务类型', N'业务性质') OR PARENTID IN (86300, 86310)");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86300, N'申报业务类型', '', -1), (86301, N'新装', '', 86300), (86310, N'业务性质', '', -1), (86311, N'散户', '', 86310)");
            // The acceptor setting names 测试乙; the assertion at the end expects the case to be
            // handed to UserB.
            Common(86321, "微信报装受理人", "测试乙");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装申请'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'户表报装流程', N'报装申请', N'处理', N'户表报装申请')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装申请' AND 字段名 = N'工程名称'");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装申请', N'工程名称', N'工程名称', N'工程', N'文本', N'文本框', 0, 1, 1)");
            var states = new List<KeyValuePair<string, string>>();
            try
            {
                XElement reply;
                // The callback listener is open only for the duration of the post. Its check
                // returns true only when the application row with 申请来源 微信公众号 already exists, so
                // the service must save the row before it notifies the hall. Each notification is
                // added to states as a (number, state) pair.
                using (new SmsGateway("http://*:8121/").WeiXinCallBack(a => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 户表报装申请 WHERE 工单编号 = @p0 AND 申请来源 = N'微信公众号'", a)) > 0, states))
                    reply = Post("WatermeterPojApply", Values("工程名称", "微信报装" + Run, "工程地址", "海景路7号", "申报业务类型", "新装", "业务性质", "散户", "申报人姓名", "王申报", "联系人电话号码", "13800000007"));
                string applyNo = Field(reply, "applyNo");
                Assert.That(Field(reply, "errMsg"), Is.Empty, reply.ToString());
                Assert.That(Scalar("SELECT 工程名称 FROM 户表报装申请 WHERE 工单编号 = @p0", applyNo), Is.EqualTo("微信报装" + Run));
                Assert.That(Scalar("SELECT 活动名称 + '/' + CAST(承办人ID AS varchar(10)) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", applyNo), Is.EqualTo("受理/" + UserB));
                // Exactly one notification is expected, for the new number, with the state 待审核.
                Assert.That(states, Is.EqualTo(new[] { new KeyValuePair<string, string>(applyNo, "待审核") }));
            }
            finally
            {
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装申请'");
            }
        }

        /// <summary>
        /// The times given for a work order (its start, then each step's hand-over, 0 when its last step is not done): from its last
        /// step back along PRESTEP, each step taken and done at the times around it; the case and its application started at the first.
        /// </summary>
        [Test]
        public void AWorkOrdersStepTimesAreRewritten()
        {
            string caseNo = Application("散户", "申报人", "施工");
            int first = random.Next(300000000, 400000000);
            // Two steps of one case: the first has PRESTEP 0, and the second points back to the
            // first through PRESTEP and has no done time. The seeded times differ from all the
            // posted ones, so every rewritten value can be seen.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, PRESTEP, 承办时间, 办结时间) VALUES (@p0, @p2, 0, '2030-01-01 09:00', '2030-01-01 10:00'), (@p1, @p2, @p0, '2030-01-01 10:00', NULL)", first, first + 1, caseNo);
            Execute("UPDATE FLOW_CASEINFO SET 办结时间 = '2030-01-01 10:00' WHERE 案件编号 = @p0", caseNo);
            // Four values: the case start, the first hand-over, the second hand-over, and 0
            // because the last step is not done.
            var items = new JArray(new JObject { ["caseNo"] = caseNo, ["timestrs"] = "2024-03-01 08:00:00,2024-03-02 08:00:00,2024-03-03 08:00:00,0" });
            // Working back from the last step: its 承办时间 becomes the third value and its 办结时间 is
            // left as is, because of the 0. The first step's 办结时间 becomes the third value and its
            // 承办时间 the second value. The first value becomes the application's report time and the
            // case's start time, as the assertions below check.
            XElement status = Post("FlowTimeUpdate", items);
            Assert.That(Field(status, "errMsg"), Is.Empty, status.ToString());
            Assert.That(Scalar("SELECT 承办时间 FROM LANDFLOWGLOB WHERE ID0 = @p0", first + 1), Is.EqualTo(new DateTime(2024, 3, 3, 8, 0, 0)));
            Assert.That(Scalar("SELECT 办结时间 FROM LANDFLOWGLOB WHERE ID0 = @p0", first), Is.EqualTo(new DateTime(2024, 3, 3, 8, 0, 0)));
            Assert.That(Scalar("SELECT 承办时间 FROM LANDFLOWGLOB WHERE ID0 = @p0", first), Is.EqualTo(new DateTime(2024, 3, 2, 8, 0, 0)));
            Assert.That(Scalar("SELECT 上报时间 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo(new DateTime(2024, 3, 1, 8, 0, 0)));
            Assert.That(Scalar("SELECT 开始时间 FROM FLOW_CASEINFO WHERE 案件编号 = @p0", caseNo), Is.EqualTo(new DateTime(2024, 3, 1, 8, 0, 0)));
            // A work order given one time only: refused with its reason.
            Assert.That(Field(Post("FlowTimeUpdate", new JArray(new JObject { ["caseNo"] = caseNo, ["timestrs"] = "2024-03-01" })), "errMsg"), Does.StartWith(caseNo + ":"));
        }

        /// <summary>The form times of a work order of the installation flow (流程ID 22, as the tool names it): each form's date from the day its step was done, its time of day kept.</summary>
        [Test]
        public void FormTimesFollowTheirStepsDoneDays()
        {
            string caseNo = Application("散户", "申报人", "竣工验收");
            // A random activity ID in the 2201000 to 2209998 range, placed in flow 22 as the 勘察设计
            // node, so that the tool can find the survey step of this case.
            int survey = 2200000 + random.Next(1000, 9999);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (@p0, 22, 1, N'勘察设计')", survey);
            try
            {
                // The survey step was done at 16:30 on a later day than the form's 10:15 survey
                // time.
                Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 活动ID, 承办时间, 办结时间) VALUES (@p0, @p1, @p2, '2024-04-01 09:00', '2024-04-05 16:30')", random.Next(400000000, 500000000), caseNo, survey);
                Execute("INSERT INTO 户表报装勘察设计表 (工单编号, 勘察时间, 设计时间) VALUES (@p0, '2024-04-02 10:15:00', NULL)", caseNo);
                // An unknown number in the comma-separated list does not stop the known case from
                // being updated.
                Get("CaseFormTimeUpdate?casenos=" + caseNo + "," + "WX-none-" + Run);
                // The form keeps its time of day, 10:15, but takes the date of the day the step
                // was done.
                Assert.That(Scalar("SELECT 勘察时间 FROM 户表报装勘察设计表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo(new DateTime(2024, 4, 5, 10, 15, 0)));
                Assert.That(Scalar("SELECT 设计时间 FROM 户表报装勘察设计表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo(DBNull.Value), "a time not yet set stays unset");
            }
            finally
            {
                Execute("DELETE FROM FLOWNODE WHERE 活动ID = @p0", survey);
            }
        }

        /// <summary>The construction reports of a work order dated before its construction step (施工) began are moved just after its start; another order's are left.</summary>
        [Test]
        public void ConstructionReportsBeforeTheStepFollowItsStart()
        {
            string caseNo = Application("散户", "申报人", "竣工验收"), other = "WX-other-" + Run;
            // A random activity ID in the 2301000 to 2309998 range, placed in flow 22 as the 施工
            // node.
            int build = 2300000 + random.Next(1000, 9999);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (@p0, 22, 2, N'施工')", build);
            try
            {
                Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 活动ID, 承办时间, 办结时间) VALUES (@p0, @p1, @p2, '2024-05-10 09:00', '2024-05-20 16:30')", random.Next(400000000, 500000000), caseNo, build);
                // Both reports are dated before the step's 09:00 start; only the first belongs to
                // a case with a 施工 step.
                Execute("INSERT INTO 户表报装施工过程表 (工单编号, 上报时间) VALUES (@p0, '2024-05-01 08:00:00'), (@p1, '2024-05-01 08:00:00')", caseNo, other);
                Get("CaseFormTimeUpdate?casenos=" + caseNo);
                // The report is moved to between ten and twenty minutes after the step's start, on
                // the same day.
                Assert.That(Scalar("SELECT 上报时间 FROM 户表报装施工过程表 WHERE 工单编号 = @p0", caseNo), Is.InRange(new DateTime(2024, 5, 10, 9, 10, 0), new DateTime(2024, 5, 10, 9, 20, 0)));
                Assert.That(Scalar("SELECT 上报时间 FROM 户表报装施工过程表 WHERE 工单编号 = @p0", other), Is.EqualTo(new DateTime(2024, 5, 1, 8, 0, 0)), "another order's report stays");
            }
            finally
            {
                Execute("DELETE FROM FLOWNODE WHERE 活动ID = @p0", build);
            }
        }

        /// <summary>
        /// The upload folder is resolved two levels above the test output directory; Fetched looks
        /// for fetched files under it.
        /// </summary>
        private static readonly string Uploads = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(NUnit.Framework.TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");

        /// <summary>Whether the file under the upload folder comes to hold the bytes (the program fetches it in a thread of its own).</summary>
        private static bool Fetched(string path, byte[] bytes)
        {
            // Kept paths begin with '/', and Path.Combine would treat such a part as rooted and
            // drop Uploads, so the slash is trimmed first.
            string file = System.IO.Path.Combine(Uploads, path.TrimStart('/'));
            // Polls for up to two minutes until the file holds exactly these bytes. A missing,
            // locked or half-written file counts as not fetched yet, and a timeout returns false.
            return System.Threading.SpinWait.SpinUntil(() =>
            {
                try { return System.IO.File.ReadAllBytes(file).SequenceEqual(bytes); }
                catch (System.IO.IOException) { return false; }
                catch (UnauthorizedAccessException) { return false; }
            }, TimeSpan.FromMinutes(2));
        }

        /// <summary>
        /// The pictures of an application's materials from the hall are fetched from its media host into the upload folder (the form
        /// keeps their paths); ImgFetch fetches those of the hall's applications not fetched yet, but none outside the upload folder;
        /// ImgFetchTest fetches its three pictures.
        /// </summary>
        [Test]
        public void TheHallsPicturesAreFetchedFromItsMediaHostAndNoneOutsideTheUploadFolder()
        {
            string caseNo = Application("散户", "申报人", "报装资料录入");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装资料录入'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'户表报装流程', N'报装资料录入', N'处理', N'户表报装资料录入')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装资料录入'");
            int order = 0;
            foreach (string field in new[] { "工单编号", "工程名称", "房屋及身份证件" })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装资料录入', @p0, @p0, N'资料', N'文本', N'文本框', 0, 1, @p1)", field, ++order);
            // A second application, marked as the hall's through 上报人名称, is the one that ImgFetch
            // is expected to pick up.
            string hallCase = Application("散户", "申报人", "报装资料录入");
            Execute("UPDATE 户表报装申请 SET 上报人名称 = N'微信公众号' WHERE 工单编号 = @p0", hallCase);
            // The picture field holds two comma-separated names; the second starts with ../../ and
            // must never be requested from the media host.
            Execute("INSERT INTO 户表报装资料录入 (工单编号, 房屋及身份证件) VALUES (@p0, @p1)", hallCase, "B171_身份证" + Run + ".jpg,../../C171_越界" + Run + ".jpg");
            // The media host serves these bytes by key: a folder, a slash, then the file name.
            var files = new Dictionary<string, byte[]>
            {
                ["a171/产权证" + Run + ".jpg"] = new byte[] { 1, 7, 1, 1 },
                ["b171/身份证" + Run + ".jpg"] = new byte[] { 2, 7, 1, 2 },
                ["qpgtmkba/产权证0__pPGTmKBa.jpg"] = new byte[] { 3 },
                ["spgtmkba/身份证0__rPGTmKBa.jpg"] = new byte[] { 4 },
                ["upgtmkba/身份证1__tPGTmKBa.jpg"] = new byte[] { 5 },
            };
            var asked = new List<string>();
            try
            {
                // The media host is open only inside this block, and it records every requested
                // key in asked.
                using (new SmsGateway("http://*:8121/").MediaHost(files, asked))
                {
                    // A bare file name is posted; its host key is the part before the first
                    // underscore, in lower case, then a slash and the rest of the name, so
                    // A171_产权证… is fetched as a171/产权证….
                    Assert.That(Post("WatermeterPojPlug?applyNo=" + caseNo, Values("工程名称", "微信图片" + Run, "房屋及身份证件", "A171_产权证" + Run + ".jpg")).Value, Is.Empty);
                    string kept = (string)Scalar("SELECT 房屋及身份证件 FROM 户表报装资料录入 WHERE 工单编号 = @p0", caseNo);
                    // The form keeps a path built from the case number and the day of the save.
                    // The day of one minute earlier is also accepted, in case the save crosses
                    // midnight.
                    Assert.That(kept, Is.EqualTo("/微信公众号图片/" + caseNo + "/" + DateTime.Now.ToString("yyyyMMdd") + "/A171_产权证" + Run + ".jpg").Or.EqualTo("/微信公众号图片/" + caseNo + "/" + DateTime.Now.AddMinutes(-1).ToString("yyyyMMdd") + "/A171_产权证" + Run + ".jpg"));
                    // The fetch runs on a thread of its own after the reply, so the check waits
                    // through Fetched.
                    Assert.That(Fetched(kept, files["a171/产权证" + Run + ".jpg"]), Is.True);

                    Assert.That(Get("ImgFetch").Value, Is.Empty);
                    // ImgFetch stores the hall application's picture directly under the upload
                    // folder, under the name as stored in the form.
                    Assert.That(Fetched("B171_身份证" + Run + ".jpg", files["b171/身份证" + Run + ".jpg"]), Is.True);
                    Assert.That(Get("ImgFetchTest").Value, Is.Empty);
                    foreach (string name in new[] { "qPGTmKBa_产权证0__pPGTmKBa.jpg", "sPGTmKBa_身份证0__rPGTmKBa.jpg", "uPGTmKBa_身份证1__tPGTmKBa.jpg" })
                        Assert.That(Fetched("/微信公众号图片/HBBZ-2019-0000847/20190830/" + name, files[name.Substring(0, 8).ToLower() + "/" + name.Substring(9)]), Is.True, name);
                    // Read under a lock on the list, since the host may still record requests into
                    // it while it is open.
                    lock (asked) Assert.That(asked.Any(a => a.Contains("越界")), Is.False, string.Join(",", asked));
                }
            }
            finally
            {
                // Removes the hall application's materials row and the node mapping; the field
                // configuration stays.
                Execute("DELETE FROM 户表报装资料录入 WHERE 工单编号 = @p0", hallCase);
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程' AND 节点名称 = N'报装资料录入'");
            }
        }

        /// <summary>A second supply application's drawings from the hall are fetched from the addresses it gives on the hall's media host into a folder of their own; a link elsewhere is not kept.</summary>
        [Test]
        public void ASecondSupplyApplicationsDrawingsAreFetchedFromTheHall()
        {
            const int flow = 95174;
            Flow(flow, "无负压项目审批流程", "申报受理", "审核");
            HallAccount();
            Common(86322, "二供默认办结时限", "30");
            Common(86323, "无负压默认办结时限", "20");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'无负压项目审批流程'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'无负压项目审批流程', N'申报受理', N'处理', N'北海_无负压项目审批事件工单表')");
            var files = new Dictionary<string, byte[]> { ["d171/图纸" + Run + ".pdf"] = new byte[] { 9, 1, 7, 1 } };
            try
            {
                using (new SmsGateway("http://*:8121/").MediaHost(files, new List<string>()))
                {
                    // The drawing's address lies under the media host's MEDIA/REALFILE path, and
                    // the part after that is the host key d171/图纸…; the scheme's address points to
                    // another host.
                    XElement reply = Post("TwoSuppliesWork_BH", Values("业务类型", "新建", "用户名称", "图纸小区" + Run, "项目名称", "图纸" + Run, "工程地址", "海景路9号", "加压方式", "无负压",
                        "给排水施工图全套", "http://media.example/MEDIA/REALFILE/d171/图纸" + Run + ".pdf", "二次供水设备方案", "http://files.example/方案" + Run + ".pdf"));
                    Assert.That(Field(reply, "errMsg"), Is.Empty, reply.ToString());
                    string kept = (string)Scalar("SELECT 给排水施工图全套 FROM 北海_无负压项目审批事件工单表 WHERE 工单编号 = @p0", Field(reply, "applyNo"));
                    // Drawings are kept under a folder of their own, 微信公众号二供资料, ending with the
                    // original file name.
                    Assert.That(kept, Does.StartWith("/微信公众号二供资料/").And.EndWith("/图纸" + Run + ".pdf"));
                    Assert.That(Fetched(kept, files["d171/图纸" + Run + ".pdf"]), Is.True);
                    // Convert.ToString turns both a null object and DBNull into an empty string,
                    // so a NULL column and an empty one both pass.
                    Assert.That(Convert.ToString(Scalar("SELECT 二次供水设备方案 FROM 北海_无负压项目审批事件工单表 WHERE 工单编号 = @p0", Field(reply, "applyNo"))), Is.Empty, "a link outside the hall's media host");
                }
            }
            finally
            {
                // Closes the shared flow and removes its node mapping, as the first second-supply
                // test does.
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'无负压项目审批流程'");
            }
        }
    }
}
