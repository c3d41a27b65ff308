using System;
using System.IO;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 310 TordaNia's flow hooks (PatrolInterface, the 接口配置 TordaNia.dll) run from 302's case manager that TordaNiaTests leaves:
    /// the gate, network modification and budget orders made, the gate flows' other nodes and their finish (the gates' turns
    /// written into the map), the network modification's hand-overs and hand-over tree, a repair order's data fixed at its visa,
    /// and a hidden leak report's point number.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TordaNiaHookTests
    {
        private const string CaseManager = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        private const int GateFlow = 3111, OtherGateFlow = 3112, ModificationFlow = 3113, BudgetFlow = 3114, PipeFlow = 3115;

        private static string Key()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>The flow of the nodes given, configured with the hooks TordaNia.dll for the event type 'TN' + its name, its
        /// nodes' form the table given (node, fields...); its other flows of that name taken away.</summary>
        private static void Flow(int flow, string flowName, string[] nodes, string users, string eventTable, string formTable, params string[] nodeFields)
        {
            CaseFlows.Make(flow, flowName, nodes, users);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程名称 = @p0 AND 流程ID <> @p1", flowName, flow);
            CaseFlows.Configure("TN" + flowName, eventTable, flowName, "TordaNia.dll", formTable, nodeFields);
        }

        private static void RemoveFlow(int flow, string flowName)
        {
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", flowName, "TN" + flowName);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
        }

        private static string EventOf(string caseNo)
        {
            return Convert.ToString(WorkflowData.Scalar("SELECT 事件编号 FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo));
        }

        private static string CaseOf(string eventCode)
        {
            return Convert.ToString(WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode));
        }

        /// <summary>A case's step from its node to the next activity's user (302's PostFlowNodeData).</summary>
        private static string Step(int flow, string flowName, string eventTable, string node, string caseNo, int user, int next, int nextUser, params string[] fields)
        {
            return CaseFlows.Step(flowName, node, caseNo, EventOf(caseNo), "TN" + flowName, eventTable, user, CaseFlows.Activity(flow, next), nextUser, fields);
        }

        /// <summary>A new order of the event made at the flow's first node (its 操作类型 上报).</summary>
        private static string Make(int flow, string flowName, string eventTable, string node, string eventCode, params string[] fields)
        {
            WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = @p0 AND 节点名称 = @p1", flowName, node);
            return CaseFlows.Step(flowName, node, "", eventCode, "TN" + flowName, eventTable, WorkflowData.UserA, CaseFlows.Activity(flow, 1), WorkflowData.UserB, fields);
        }

        private static void Ok(string answer)
        {
            Assert.That(answer, Does.Contain("\"errMsg\":\"\""), answer);
        }

        /// <summary>A gate operation's order made at 事件上报 (AfterCreate, a MERGE) takes its event's fault, address, takers and
        /// limits; an 闸门操作其他 order checked (事件审核, AfterHandover) takes its event's reporting department as its station, and
        /// is refused at 填单 until a gate's operation is recorded for it (BeforeHandover).</summary>
        [Test]
        public void AGateOrderTakesItsEventAndAnOtherGatesCheckTakesItsReportersDepartmentButNotItsFillingWithoutARecord()
        {
            string key = Key();
            try
            {
                Flow(GateFlow, "闸门操作流程", new[] { "事件上报", "填单", "审核" }, "ABA", "闸门操作事件表", "闸门操作事件表", "事件上报", "故障类别", "填单", "");
                WorkflowData.Execute("INSERT INTO 闸门操作事件表 (事件编号, 事件状态, 反映地址, 负责人, 接单人, 联系电话, 处结时限, 信息来源) VALUES (@p0, N'待处理', N'历山路3号', N'赵工', N'钱工', '13800003111', N'24小时', N'热线')", "TNZM" + key);
                Ok(Make(GateFlow, "闸门操作流程", "闸门操作事件表", "事件上报", "TNZM" + key, "故障类别", "关阀停水"));
                Assert.That(WorkflowData.Scalar("SELECT 故障类别 + '|' + 反映地址 + '|' + 负责人 + '|' + 接单人 + '|' + 联系电话 + '|' + 处结时限 + '|' + 信息来源 FROM 闸门操作工单表 WHERE 工单编号 = @p0", CaseOf("TNZM" + key)),
                    Is.EqualTo("关阀停水|历山路3号|赵工|钱工|13800003111|24小时|热线"));

                Flow(OtherGateFlow, "闸门操作其他", new[] { "事件审核", "填单", "审核工单" }, "ABA", "闸门操作事件表", "闸门操作工单表", "事件审核", "", "填单", "", "审核工单", "审核意见");
                string caseNo = CaseFlows.Open(OtherGateFlow, "TNZQ" + key, "TN闸门操作其他", "闸门操作其他");
                WorkflowData.Execute("INSERT INTO 闸门操作事件表 (事件编号, 工单编号, 上报人部门) VALUES (@p0, @p1, N'TN供水所')", "TNZQ" + key, caseNo);
                WorkflowData.Execute("INSERT INTO 闸门操作工单表 (工单编号, 事件编号) VALUES (@p0, @p1)", caseNo, "TNZQ" + key);
                Ok(Step(OtherGateFlow, "闸门操作其他", "闸门操作事件表", "事件审核", caseNo, WorkflowData.UserA, 1, WorkflowData.UserB));
                Assert.That(WorkflowData.Scalar("SELECT 处理站点 FROM 闸门操作工单表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("TN供水所"));
                Assert.That(Step(OtherGateFlow, "闸门操作其他", "闸门操作事件表", "填单", caseNo, WorkflowData.UserB, 2, WorkflowData.UserA), Does.Contain("请进行阀门操作记录录入"));
            }
            finally
            {
                RemoveFlow(GateFlow, "闸门操作流程");
                RemoveFlow(OtherGateFlow, "闸门操作其他");
                WorkflowData.Execute("DELETE FROM 闸门操作工单表 WHERE 工单编号 IN (SELECT 工单编号 FROM 闸门操作事件表 WHERE 事件编号 IN (@p0, @p1)); DELETE FROM 闸门操作事件表 WHERE 事件编号 IN (@p0, @p1)", "TNZM" + key, "TNZQ" + key);
            }
        }

        /// <summary>A gate operation finished at its check (AfterFinish 审核): passed (审核意见 通过), each gate's turns and state are
        /// written to its valve on the map (GVP_LordaZoPlus.ChangeFldVal on the layer 阀门 of MapServerName's map, by GUID) and the
        /// record marked synced, and the operation is recorded on the GIS database (MA118); not passed, the map and record are left.</summary>
        [Test]
        public void APassedGateOperationsTurnsAreWrittenToItsValveOnTheMapAndAFailedOneLeavesIt()
        {
            string key = Key();
            try
            {
                Flow(GateFlow, "闸门操作流程", new[] { "填单", "审核" }, "AB", "闸门操作事件表", "闸门操作工单表", "填单", "", "审核", "审核意见");
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 31110; INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (31110, N'TN闸门班', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 31110)", WorkflowData.UserA);
                PatrolStandardRestTests.OnTheMap(() =>
                {
                    // The valves' layer of the map gets the fields the hook writes, and the valve V1 a GUID.
                    string map = Path.Combine(GisMaps.Folder, "mapdrawing.json");
                    JObject doc = JObject.Parse(File.ReadAllText(map));
                    foreach (string field in new[] { "操作转数", "转数", "开关状态", "GUID" })
                        ((JArray)doc["layers"][0]["fields"]).Add(new JObject { ["name"] = field, ["type"] = "civFieldTypeString" });
                    doc["layers"][0]["features"][0]["attributes"]["GUID"] = "G" + key;
                    File.WriteAllText(map, doc.ToString());
                    foreach (string opinion in new[] { "不通过", "通过" })
                    {
                        string caseNo = CaseFlows.Open(GateFlow, "TNZF" + opinion + key, "TN闸门操作流程", "闸门操作流程");
                        WorkflowData.Execute("INSERT INTO 闸门操作工单表 (工单编号, 操作原因, 操作人员, GUID) VALUES (@p0, N'抢修', N'孙工', @p1)", caseNo, "GO" + key);
                        WorkflowData.Execute("INSERT INTO 闸门操作内容表 (工单编号, 闸门编号, 口径, 闸门转数, 本次操作转数, 闸门状态, 操作类别, GUID) VALUES (@p0, 'V1', '300', '20', @p1, N'全关', N'关闸', @p2)",
                            caseNo, opinion == "通过" ? "12" : "7", "G" + key);
                        Ok(Step(GateFlow, "闸门操作流程", "闸门操作事件表", "填单", caseNo, WorkflowData.UserA, 1, WorkflowData.UserB));
                        Ok(Site.Post(CaseManager + "PostFlowNodeData?reportSingleEvent=", "{\"caseInfo\":{\"FlowName\":\"闸门操作流程\",\"NodeName\":\"审核\",\"CaseNo\":\"" + caseNo + "\",\"EventCode\":\"" + EventOf(caseNo) +
                            "\",\"EventName\":\"TN闸门操作流程\",\"EventMainTable\":\"闸门操作事件表\",\"UserID\":" + WorkflowData.UserB + ",\"StepID\":" + WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo) +
                            ",\"Direction\":1,\"Opinion\":\"\"},\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"审核意见\",\"FieldValue\":\"" + opinion + "\"}]}}"));
                        JToken valve = JObject.Parse(GisMaps.Read("mapdrawing"))["layers"][0]["features"][0]["attributes"];
                        Assert.That((string)valve["操作转数"] + "|" + (string)valve["转数"] + "|" + (string)valve["开关状态"], Is.EqualTo(opinion == "通过" ? "12|20|关" : "||"));
                        Assert.That(WorkflowData.Scalar("SELECT COALESCE(是否同步成功, '-') FROM 闸门操作内容表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo(opinion == "通过" ? "是" : "-"));
                        Assert.That(WorkflowData.Scalar("SELECT 闸门编号 + '|' + 本次操作转数 + '|' + 闸门口径 + '|' + 操作原因 + '|' + GUID FROM MA118 WHERE 工单编号 = @p0", caseNo),
                            Is.EqualTo("V1|" + (opinion == "通过" ? "12" : "7") + "|300|抢修|GO" + key));
                    }
                });
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 31110; DELETE FROM FLOW_GROUPS WHERE 机构ID = 31110");
                RemoveFlow(GateFlow, "闸门操作流程");
                WorkflowData.Execute("DELETE FROM MA118 WHERE GUID = @p0; DELETE FROM 闸门操作内容表 WHERE GUID = @p1; DELETE FROM 闸门操作工单表 WHERE GUID = @p0", "GO" + key, "G" + key);
            }
        }

        /// <summary>A network modification made at 提出改造申请 (AfterCreate) gets its design drawing, its audit number (sj, the day and
        /// the day's applications) and its project number (J-, its reason's letters, the day and the day's applications of that reason);
        /// a construction budget made at 添加工程预算书 takes its event's audit number and builder.</summary>
        [Test]
        public void AModificationIsNumberedByItsDayAndReasonAndABudgetTakesItsEventsAuditNumber()
        {
            string key = Key(), day = DateTime.Now.ToString("yyyyMMdd"), today = DateTime.Today.ToString("yyyy-MM-dd"), tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            try
            {
                Flow(ModificationFlow, "管网改造流程", new[] { "提出改造申请", "所长审核", "归档" }, "ABA", "局部管网改造事件表", "局部管网改造事件表", "提出改造申请", "改管原因", "所长审核", "");
                WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件编号, 事件状态, 工程名称, 上报时间) VALUES (@p0, N'待处理', N'TN改管', @p1)", "TNGZ" + key, DateTime.Now);
                Ok(Make(ModificationFlow, "管网改造流程", "局部管网改造事件表", "提出改造申请", "TNGZ" + key, "改管原因", "漏水频繁", "设计图", "tn" + key + ".dwg"));
                int all = Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 局部管网改造事件表 WHERE 上报时间 >= @p0 AND 上报时间 < @p1", today, tomorrow));
                int ofReason = Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 局部管网改造事件表 WHERE 改管原因 = N'漏水频繁' AND 上报时间 >= @p0 AND 上报时间 < @p1", today, tomorrow));
                Assert.That(WorkflowData.Scalar("SELECT 设计图 + '|' + 审计编号 + '|' + 工程编号 FROM 局部管网改造工单表 WHERE 工单编号 = @p0", CaseOf("TNGZ" + key)),
                    Is.EqualTo("tn" + key + ".dwg|sj" + day + all.ToString("00") + "|J-lp" + day + ofReason.ToString("000")));

                Flow(BudgetFlow, "工程预算流程", new[] { "添加工程预算书", "审核", "归档" }, "ABA", "附属设施施工预算事件表", "附属设施施工预算事件表", "添加工程预算书", "工程名称", "审核", "");
                WorkflowData.Execute("INSERT INTO 附属设施施工预算事件表 (事件编号, 事件状态, 审计编号, 建设单位) VALUES (@p0, N'待处理', @p1, N'TN建设处')", "TNYS" + key, "SJ" + key);
                Ok(Make(BudgetFlow, "工程预算流程", "附属设施施工预算事件表", "添加工程预算书", "TNYS" + key, "工程名称", "TN井室预算"));
                Assert.That(WorkflowData.Scalar("SELECT 审计编号 + '|' + 建设单位 FROM 附属设施施工预算工单表 WHERE 工单编号 = @p0", CaseOf("TNYS" + key)), Is.EqualTo("SJ" + key + "|TN建设处"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 局部管网改造工单表 WHERE 工单编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0); DELETE FROM 局部管网改造事件表 WHERE 事件编号 = @p0", "TNGZ" + key);
                WorkflowData.Execute("DELETE FROM 附属设施施工预算工单表 WHERE 审计编号 = @p0; DELETE FROM 附属设施施工预算事件表 WHERE 审计编号 = @p0", "SJ" + key);
                RemoveFlow(ModificationFlow, "管网改造流程");
                RemoveFlow(BudgetFlow, "工程预算流程");
            }
        }

        /// <summary>A network modification's hand-overs: checked by the head (所长审核, AfterHandover) its order takes its event's
        /// department, address and name; handed on from 施工 it needs a process control record with its photos, from 竣工图审核 its
        /// design drawing, from 生技科验收填写 its acceptance report's date (BeforeHandover).</summary>
        [Test]
        public void AModificationTakesItsEventAtTheHeadsCheckAndNeedsItsProcessControlAndDrawing()
        {
            string key = Key();
            const string flow = "管网改造流程", table = "局部管网改造事件表";
            try
            {
                Flow(ModificationFlow, flow, new[] { "所长审核", "施工", "竣工图审核", "生技科验收填写", "归档" }, "ABABA", table, "局部管网改造工单表", "所长审核", "", "施工", "", "竣工图审核", "", "生技科验收填写", "", "归档", "工程名称");
                string caseNo = CaseFlows.Open(ModificationFlow, "TNGX" + key, "TN" + flow, flow);
                WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件编号, 工单编号, 上报人部门, 工程地址, 工程名称, 上报时间) VALUES (@p0, @p1, N'TN管网所', N'文化路8号', N'TN文化路改管', '2026-03-02 09:00:00')", "TNGX" + key, caseNo);
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号) VALUES (@p0)", caseNo);
                int a = WorkflowData.UserA, b = WorkflowData.UserB;
                Ok(Step(ModificationFlow, flow, table, "所长审核", caseNo, a, 1, b));
                Assert.That(WorkflowData.Scalar("SELECT 处理站点 + '|' + 工程地址 + '|' + 工程名称 FROM 局部管网改造工单表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("TN管网所|文化路8号|TN文化路改管"));
                Assert.That(Step(ModificationFlow, flow, table, "施工", caseNo, b, 2, a), Does.Contain("请添加过程控制"));
                WorkflowData.Execute("INSERT INTO 局改过程控制记录表 (工单编号, 现场图片) VALUES (@p0, 'xc.jpg')", caseNo);
                Ok(Step(ModificationFlow, flow, table, "施工", caseNo, b, 2, a));
                Assert.That(Step(ModificationFlow, flow, table, "竣工图审核", caseNo, a, 3, b), Does.Contain("设计图不能为空"));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 设计图 = 'jg.dwg' WHERE 工单编号 = @p0", caseNo);
                Ok(Step(ModificationFlow, flow, table, "竣工图审核", caseNo, a, 3, b));
                Assert.That(Step(ModificationFlow, flow, table, "生技科验收填写", caseNo, b, 4, a), Does.Contain("请填写供水管道工程验收报告"));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 申请验收时间 = '2026-04-01' WHERE 工单编号 = @p0", caseNo);
                Ok(Step(ModificationFlow, flow, table, "生技科验收填写", caseNo, b, 4, a));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 局改过程控制记录表 WHERE 工单编号 IN (SELECT 工单编号 FROM 局部管网改造事件表 WHERE 事件编号 = @p0)", "TNGX" + key);
                WorkflowData.Execute("DELETE FROM 局部管网改造工单表 WHERE 工单编号 IN (SELECT 工单编号 FROM 局部管网改造事件表 WHERE 事件编号 = @p0); DELETE FROM 局部管网改造事件表 WHERE 事件编号 = @p0", "TNGX" + key);
                RemoveFlow(ModificationFlow, flow);
            }
        }

        private static string[] Users(JToken node)
        {
            var found = new System.Collections.Generic.List<string>();
            if ((bool?)node["ShowCheckBox"] == true)
                found.Add((string)node["Value"]);
            foreach (JToken child in node["ChildNodes"] ?? new JArray())
                found.AddRange(Users(child));
            return found.ToArray();
        }

        private static string[] Tree(string caseNo)
        {
            JObject tree = JObject.Parse(Site.Post(CaseManager + "GetHandoverTreeForWeb", "{\"StepID\":" + WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo) + ",\"Direction\":1,\"Station\":\"\"}"));
            return Users(tree["getMe"][0]);
        }

        /// <summary>A network modification's hand-over tree (AfterGetHandoverTree): from 出具施工概算 only the group named as its
        /// builder is left; from 施工, built by 市政管网公司, only the people of the dispatch centre (调度中心, a group of kind 1); from
        /// 竣工图审核 only the facilities' acceptance and its group where the order has facilities, else the technical department's.</summary>
        [Test]
        public void AModificationsHandOverTreeKeepsItsBuildersGroupThenOnlyTheDispatchCentre()
        {
            string key = Key();
            const string flow = "管网改造流程";
            int a = WorkflowData.UserA, b = WorkflowData.UserB;
            try
            {
                Flow(ModificationFlow, flow, new[] { "出具施工概算", "施工", "归档" }, "ABA", "局部管网改造事件表", "局部管网改造工单表", "出具施工概算", "", "施工", "", "归档", "工程名称");
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", CaseFlows.Activity(ModificationFlow, 1), a);
                string caseNo = CaseFlows.Open(ModificationFlow, "TNGS" + key, "TN" + flow, flow);
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号, 施工单位) VALUES (@p0, N'普利工程公司')", caseNo);
                string toBuild = CaseFlows.Activity(ModificationFlow, 1) + "/";
                Assert.That(Tree(caseNo), Is.EquivalentTo(new[] { toBuild + a, toBuild + b }));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 施工单位 = N'审核岗' WHERE 工单编号 = @p0", caseNo);
                Assert.That(Tree(caseNo), Is.EqualTo(new[] { toBuild + b }));

                Ok(Step(ModificationFlow, flow, "局部管网改造事件表", "出具施工概算", caseNo, a, 1, b));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 施工单位 = N'市政管网公司' WHERE 工单编号 = @p0", caseNo);
                Assert.That(Tree(caseNo), Is.Empty);
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 31130; INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (31130, N'调度中心', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 31130)", a);
                Assert.That(Tree(caseNo), Is.EqualTo(new[] { CaseFlows.Activity(ModificationFlow, 2) + "/" + a }));

                // From 竣工图审核 to the facilities' acceptance (设施科验收填写, its group 设施科局改验收人员) where the order has facilities,
                // else to the technical department's (生技科验收填写).
                Flow(ModificationFlow, flow, new[] { "竣工图审核", "设施科验收填写", "生技科验收填写" }, "AAB", "局部管网改造事件表", "局部管网改造工单表", "竣工图审核", "", "生技科验收填写", "工程名称");
                WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0 AND 线ID = 2; INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 3, 1, 3, 0, 0, 0)", ModificationFlow);
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 31131; INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (31131, N'设施科局改验收人员', 2, '2-31131', 1, 3, 0); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 31131)", b);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, 31131)", CaseFlows.Activity(ModificationFlow, 1));
                caseNo = CaseFlows.Open(ModificationFlow, "TNGT" + key, "TN" + flow, flow);
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号, 是否有设施) VALUES (@p0, N'是')", caseNo);
                Assert.That(Tree(caseNo), Is.EqualTo(new[] { CaseFlows.Activity(ModificationFlow, 1) + "/" + b }));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 是否有设施 = N'否' WHERE 工单编号 = @p0", caseNo);
                Assert.That(Tree(caseNo), Is.EqualTo(new[] { CaseFlows.Activity(ModificationFlow, 2) + "/" + b }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (31130, 31131); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (31130, 31131); DELETE FROM FLOW_ROLE_PURVIEW WHERE 机构ID = 31131");
                WorkflowData.Execute("DELETE FROM 局部管网改造工单表 WHERE 工单编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 IN (@p0, @p1))", "TNGS" + key, "TNGT" + key);
                RemoveFlow(ModificationFlow, flow);
            }
        }

        /// <summary>A pipe repair's visa form saved (签证审核, BeforeSaveFlowNodeData): a field left as the order holds it is no fix;
        /// one changed is recorded with its new value in 管道维修工单数据修正表.</summary>
        [Test]
        public void APipeRepairsVisaRecordsOnlyTheFieldsItChanges()
        {
            string key = Key();
            const string flow = "管道维修流程";
            try
            {
                Flow(PipeFlow, flow, new[] { "工单填写", "签证审核", "归档" }, "ABA", "管道维修事件表", "管道维修工单表", "工单填写", "", "签证审核", "漏水原因,处理结果", "归档", "");
                string caseNo = CaseFlows.Open(PipeFlow, "TNXZ" + key, "TN" + flow, flow);
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 事件编号, 漏水原因, 处理结果) VALUES (@p0, @p1, N'接口渗漏', N'已修复')", caseNo, "TNXZ" + key);
                Func<string, string> save = reason => Site.Post(CaseManager + "SaveFlowNodeData", "{\"caseInfo\":{\"FlowName\":\"" + flow + "\",\"NodeName\":\"签证审核\",\"CaseNo\":\"" + caseNo +
                    "\",\"EventCode\":\"TNXZ" + key + "\",\"EventName\":\"TN" + flow + "\",\"EventMainTable\":\"管道维修事件表\",\"UserID\":" + WorkflowData.UserB +
                    "},\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"漏水原因\",\"FieldValue\":\"" + reason + "\"},{\"FieldName\":\"处理结果\",\"FieldValue\":\"已修复\"}]}}");
                Ok(save("接口渗漏"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 管道维修工单数据修正表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo(0));
                Ok(save("管身破裂"));
                Assert.That(WorkflowData.Scalar("SELECT 漏水原因 + '|' + COALESCE(处理结果, '-') FROM 管道维修工单数据修正表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("管身破裂|-"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 管道维修工单数据修正表 WHERE 工单编号 IN (SELECT 工单编号 FROM 管道维修工单表 WHERE 事件编号 = @p0); DELETE FROM 管道维修工单表 WHERE 事件编号 = @p0", "TNXZ" + key);
                RemoveFlow(PipeFlow, flow);
            }
        }

        /// <summary>A pipe repair sent back from its visa check (签证审核, AfterHandback): its filling time limit (填单时限, the rule's
        /// default hours) starts again from now.</summary>
        [Test]
        public void APipeRepairSentBackFromItsVisaCheckStartsItsFillingTimeLimitAgain()
        {
            string key = Key();
            const string flow = "管道维修流程";
            try
            {
                Flow(PipeFlow, flow, new[] { "工单填写", "签证审核", "归档" }, "ABA", "管道维修事件表", "管道维修工单表", "工单填写", "", "签证审核", "漏水原因", "归档", "");
                string caseNo = CaseFlows.Open(PipeFlow, "TNSX" + key, "TN" + flow, flow);
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 事件编号, 漏水区域) VALUES (@p0, @p1, N'TN历城所')", caseNo, "TNSX" + key);
                Ok(Step(PipeFlow, flow, "管道维修事件表", "工单填写", caseNo, WorkflowData.UserA, 1, WorkflowData.UserB));
                WorkflowData.Execute("DELETE FROM 工单时限规则配置表 WHERE 流程名称 = @p0 AND 规则名称 = N'填单时限'; INSERT INTO 工单时限规则配置表 (流程名称, 规则名称, 默认时限) VALUES (@p0, N'填单时限', 6)", flow);
                WorkflowData.Execute("INSERT INTO 工单时限记录表 (工单编号, 规则ID, 开始时间, 预计完成时间) SELECT @p0, ID, '2026-01-05 08:00:00', '2026-01-05 14:00:00' FROM 工单时限规则配置表 WHERE 流程名称 = @p1 AND 规则名称 = N'填单时限'", caseNo, flow);
                DateTime before = DateTime.Now.AddSeconds(-5);
                string back = Site.Post(CaseManager + "CaseHandBack", "{\"FlowName\":\"" + flow + "\",\"NodeName\":\"签证审核\",\"CaseNo\":\"" + caseNo + "\",\"EventCode\":\"TNSX" + key +
                    "\",\"EventMainTable\":\"管道维修事件表\",\"StepID\":" + WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo) + ",\"UserID\":" + WorkflowData.UserB + ",\"Opinion\":\"重填\"}");
                Assert.That(back, Is.EqualTo("\"\""));
                DateTime start = Convert.ToDateTime(WorkflowData.Scalar("SELECT 开始时间 FROM 工单时限记录表 WHERE 工单编号 = @p0", caseNo));
                Assert.That(start, Is.GreaterThan(before));
                Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 预计完成时间 FROM 工单时限记录表 WHERE 工单编号 = @p0", caseNo)), Is.EqualTo(start.AddHours(6)));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单时限记录表 WHERE 工单编号 IN (SELECT 工单编号 FROM 管道维修工单表 WHERE 事件编号 = @p0); DELETE FROM 管道维修工单表 WHERE 事件编号 = @p0", "TNSX" + key);
                WorkflowData.Execute("DELETE FROM 工单时限规则配置表 WHERE 流程名称 = @p0 AND 规则名称 = N'填单时限'", flow);
                RemoveFlow(PipeFlow, flow);
            }
        }

        /// <summary>A hidden leak reported (暗漏维修上报, BeforeEventReport) is given its point number: its detecting company's letters
        /// (a 检漏科 JL), the year and the number after the highest of that form; a number with other than plain characters is no such.</summary>
        [Test]
        public void AHiddenLeakReportIsNumberedAfterItsCompanysLastPoint()
        {
            string key = Key(), prefix = "JL" + DateTime.Now.ToString("yy") + "-";
            try
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'暗漏维修上报'");
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (N'暗漏维修上报', N'TN业务', N'暗漏维修事件表', N'漏水地址', N',业务系统', 0, 1, 'TordaNia.dll')");
                int last = 0;
                foreach (object number in new[] { WorkflowData.Scalar("SELECT MAX(定点编号) FROM 暗漏维修事件表 WHERE 定点编号 LIKE @p0 AND 定点编号 NOT LIKE '%中%'", prefix + "____") })
                    last = number is string s ? int.Parse(s.Substring(5)) : 0;
                WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件编号, 事件名称, 定点编号, 漏水地址) VALUES (@p0, N'暗漏维修上报', @p1, @p3), (@p2, N'暗漏维修上报', @p4, @p3)",
                    "TNDA" + key, prefix + (last + 7).ToString("0000"), "TNDB" + key, "TN" + key, prefix + "999中");
                string report = Site.Post(CaseManager + "PostEventData", "{\"BizCode\":\"TN\",\"EventName\":\"暗漏维修上报\",\"TableName\":\"暗漏维修事件表\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + WorkflowData.UserA +
                    "},\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"检漏单位\",\"FieldValue\":\"TN检漏科\"},{\"FieldName\":\"定点编号\",\"FieldValue\":\"\"},{\"FieldName\":\"漏水地址\",\"FieldValue\":\"TN新" + key + "\"}]}}}");
                Assert.That(report, Does.Contain("\"errMsg\":\"\""), report);
                Assert.That(WorkflowData.Scalar("SELECT 定点编号 FROM 暗漏维修事件表 WHERE 漏水地址 = @p0", "TN新" + key), Is.EqualTo(prefix + (last + 8).ToString("0000")));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'暗漏维修上报'");
                WorkflowData.Execute("DELETE FROM 暗漏维修事件表 WHERE 漏水地址 IN (@p0, @p1)", "TN" + key, "TN新" + key);
            }
        }
    }
}
