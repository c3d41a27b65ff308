using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 310 TordaNia's data fixes (Services/TordaNia/REST/CaseManageREST.svc): the works' volumes of the repair orders, the
    /// dispatch times from the hotline numbers, the budgets' project names, the facility and gate orders synchronised to the
    /// GIS database, the hidden leaks put on the map, the facility cases' extra handlers and the pipe repair cases handed on
    /// again, and a hidden leak reported by a staff number. Most sweep whole tables: each test asserts on its own rows only.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TordaNiaFixTests
    {
        private const string Svc = "/Services/TordaNia/REST/CaseManageREST.svc/";

        private static string Key()
        {
            return "TNX" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string Text(string answer)
        {
            return XElement.Parse(answer).Value;
        }

        private static string Value(string answer, string name)
        {
            XElement found = XElement.Parse(answer).Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        private static double Number(string sql, params object[] values)
        {
            return Convert.ToDouble(WorkflowData.Scalar(sql, values));
        }

        private static double[] Numbers(string table, string caseNo, params string[] columns)
        {
            return columns.Select(c => Number("SELECT " + c + " FROM " + table + " WHERE 工单编号 = @p0", caseNo)).ToArray();
        }

        /// <summary>UpdateLsTjData: a paving layer's volume still 0 is its length by width by depth, rounded to two places, on the
        /// pipe repairs' and the hidden leaks' orders (the mud selected by its depth); a layer without all three stays 0.</summary>
        [Test]
        public void TheLayersVolumesStillNoughtAreReckonedFromTheirMeasures()
        {
            string key = Key();
            try
            {
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 柏油长, 柏油宽, 柏油深, 柏油体积, 混凝土长, 混凝土深, 混凝土体积) VALUES (@p0, 1.5, 0.8, 0.25, 0, 2, 1, 0)", key);
                WorkflowData.Execute("INSERT INTO 暗漏维修工单表 (工单编号, 稀泥长, 稀泥宽, 稀泥深, 稀泥体积) VALUES (@p0, 1.23, 1, 1, 0)", key);
                Assert.That(Text(Site.Get(Svc + "UpdateLsTjData")), Is.Empty);
                Assert.That(Number("SELECT 柏油体积 FROM 管道维修工单表 WHERE 工单编号 = @p0", key), Is.EqualTo(0.3).Within(1e-9));
                Assert.That(Number("SELECT 混凝土体积 FROM 管道维修工单表 WHERE 工单编号 = @p0", key), Is.EqualTo(0));
                Assert.That(Number("SELECT 稀泥体积 FROM 暗漏维修工单表 WHERE 工单编号 = @p0", key), Is.EqualTo(1.23).Within(1e-9));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 管道维修工单表 WHERE 工单编号 = @p0; DELETE FROM 暗漏维修工单表 WHERE 工单编号 = @p0", key);
            }
        }

        /// <summary>UpdateCaseTjData: an order's excavation, backfill and spoil volumes; above 200 the backfill is the excavation's
        /// footprint less the manhole and the meter pit, the stone less the pipe too, the spoil less all of them and the loose
        /// fill; at 200 or below each layer's own measures, and a spoil below nothing is 0; another order is left; none for an
        /// unknown number.</summary>
        [Test]
        public void AnOrdersWorksVolumesAreReckonedByItsPipeSize()
        {
            string key = Key(), other = Key();
            try
            {
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 管道口径, 路面刨掘长, 路面刨掘宽, 路面刨掘深, 人孔井砌内径, 人孔井砌深, 回填水稳深, 松填原土深, 回填石硝深) VALUES (@p0, 300, 4, 2, 1.5, 2, 1, 0.5, 0.5, 1)", key);
                WorkflowData.Execute("INSERT INTO 暗漏维修工单表 (工单编号, 管道口径, 路面刨掘长, 路面刨掘宽, 路面刨掘深, 松填原土长, 松填原土宽, 松填原土深, 回填水稳长, 回填水稳宽, 回填水稳深) VALUES (@p0, 100, 2, 1, 1, 1, 1, 3, 1, 1, 0.5)", key);
                WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 路面刨掘长, 路面刨掘宽, 路面刨掘深) VALUES (@p0, 1, 1, 1)", key);
                WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 路面刨掘长, 路面刨掘宽, 路面刨掘深, 路面刨掘体积) VALUES (@p0, 1, 1, 1, 9)", other);
                Assert.That(Text(Site.Get(Svc + "UpdateCaseTjData?caseNo=" + key)), Is.Empty);
                Assert.That(Numbers("管道维修工单表", key, "路面刨掘体积", "回填水稳体积", "回填石硝体积", "余土外运体积"), Is.EqualTo(new[] { 12, 2.43, 4.719, 6.289 }).Within(1e-9));
                Assert.That(Numbers("暗漏维修工单表", key, "回填水稳体积", "松填原土体积", "余土外运体积"), Is.EqualTo(new[] { 0.5, 3, 0 }).Within(1e-9));
                Assert.That(Number("SELECT 路面刨掘体积 FROM 附属设施工单表 WHERE 工单编号 = @p0", key), Is.EqualTo(1));
                Assert.That(Number("SELECT 路面刨掘体积 FROM 附属设施工单表 WHERE 工单编号 = @p0", other), Is.EqualTo(9));
                Assert.That(Text(Site.Get(Svc + "UpdateCaseTjData?caseNo=TNX-NONE")), Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 管道维修工单表 WHERE 工单编号 = @p0; DELETE FROM 暗漏维修工单表 WHERE 工单编号 = @p0; DELETE FROM 附属设施工单表 WHERE 工单编号 IN (@p0, @p1)", key, other);
            }
        }

        /// <summary>UpdateWXPGTime: a pipe repair whose event and order differ in their dispatch time takes the day its hotline
        /// number (WS and yyyyMMdd...) gives on both; a hotline number too short to hold a day stops the job with its fault.</summary>
        [Test]
        public void APipeRepairsDispatchTimeIsTheDayOfItsHotlineNumber()
        {
            string key = Key(), bad = Key();
            try
            {
                foreach (var (code, hotline) in new[] { (key, "WS20240315" + key), (bad, "WS2024") })
                {
                    WorkflowData.Execute("INSERT INTO 管道维修事件表 (事件编号, 热线工单号) VALUES (@p0, @p1)", "E" + code, hotline);
                    WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 事件编号, 派工时间) VALUES (@p0, @p1, '2024-01-01 08:00:00')", code, "E" + code);
                    if (code == key)
                    {
                        WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, N'管道维修流程', 0)", "E" + code, code);
                        Assert.That(Text(Site.Get(Svc + "UpdateWXPGTime")), Is.Empty);
                    }
                }
                Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 派工时间 FROM 管道维修事件表 WHERE 事件编号 = @p0", "E" + key)), Is.EqualTo(new DateTime(2024, 3, 15)));
                Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 派工时间 FROM 管道维修工单表 WHERE 工单编号 = @p0", key)), Is.EqualTo(new DateTime(2024, 3, 15)));
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, N'管道维修流程', 0)", "E" + bad, bad);
                Assert.That(Text(Site.Get(Svc + "UpdateWXPGTime")), Does.StartWith("程序异常："));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 IN (@p0, @p1); DELETE FROM 管道维修工单表 WHERE 工单编号 IN (@p0, @p1)", key, bad);
                WorkflowData.Execute("DELETE FROM 管道维修事件表 WHERE 事件编号 IN (@p0, @p1)", "E" + key, "E" + bad);
            }
        }

        /// <summary>AffiliatedBudgetSync: a facility budget named by its work alone (阀门维修...) takes its facility kind and
        /// content in its name; a deleted one and one of another name are left.</summary>
        [Test]
        public void AFacilityBudgetNamedByItsWorkTakesItsKindAndContent()
        {
            string key = Key();
            try
            {
                foreach (var (suffix, name, deleted) in new[] { ("1", "阀门维修", 0), ("2", "阀门维修", 1), ("3", "阀门迁移", 0) })
                    WorkflowData.Execute("INSERT INTO 附属设施施工预算事件表 (事件编号, 工程名称, 设施类别, 维护内容, 是否删除) VALUES (@p0, @p1, N'阀门', @p2, @p3)", key + suffix, name, key, deleted);
                Assert.That(Text(Site.Get(Svc + "AffiliatedBudgetSync")), Is.Empty);
                string[] names = Enumerable.Range(1, 3).Select(i => Convert.ToString(WorkflowData.Scalar("SELECT 工程名称 FROM 附属设施施工预算事件表 WHERE 事件编号 = @p0", key + i))).ToArray();
                Assert.That(names, Is.EqualTo(new[] { "阀门维修阀门" + key, "阀门维修", "阀门迁移" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 附属设施施工预算事件表 WHERE 事件编号 LIKE @p0", key + "%");
            }
        }

        /// <summary>GISDataSynchronization: the valves' and hydrants' facility orders (their event's remark as the work done) and the
        /// gate orders with their gates' records are merged into the GIS database's MA116, MA117 and MA118 by order number, a
        /// second run updating the same row; a facility of another kind goes to neither.</summary>
        [Test]
        public void TheFacilityAndGateOrdersAreMergedIntoTheGisDatabase()
        {
            string key = Key();
            // The job merges every order of the tables: the rows it makes (ours and any other's) are taken away afterwards.
            object[] last = new[] { "MA116", "MA117", "MA118" }.Select(t => WorkflowData.Scalar("SELECT COALESCE(MAX(OID), 0) FROM " + t)).ToArray();
            try
            {
                foreach (var (suffix, kind) in new[] { ("V", "阀门"), ("H", "消防栓"), ("W", "井盖") })
                {
                    WorkflowData.Execute("INSERT INTO 附属设施事件表 (事件编号, 工单编号, 设施类别, 备注) VALUES (@p0, @p1, @p2, N'更换阀杆')", "E" + key + suffix, key + suffix, kind);
                    WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 设施编号, 设施类别, 设施口径, 处理结果, 故障原因) VALUES (@p0, @p1, @p2, 'DN100', N'已修复', N'锈蚀')", key + suffix, "F" + suffix, kind);
                }
                WorkflowData.Execute("INSERT INTO 闸门操作工单表 (工单编号, 操作原因, 操作人员) VALUES (@p0, N'停水检修', N'张工')", key + "G");
                WorkflowData.Execute("INSERT INTO 闸门操作内容表 (工单编号, 闸门编号, 口径, 操作类别, 本次操作转数) VALUES (@p0, 'ZM1', '300', N'关闸', '12')", key + "G");
                Assert.That(Value(Site.Get(Svc + "GISDataSynchronization"), "statusCode"), Is.EqualTo("0000"));
                WorkflowData.Execute("UPDATE 附属设施工单表 SET 处理结果 = N'已更换' WHERE 工单编号 = @p0", key + "V");
                Assert.That(Value(Site.Get(Svc + "GISDataSynchronization"), "statusCode"), Is.EqualTo("0000"));
                Assert.That(WorkflowData.Scalar("SELECT CAST(COUNT(*) AS varchar(10)) + '|' + MAX(设施编号 + '|' + 处理结果 + '|' + 故障原因 + '|' + 工作内容) FROM MA116 WHERE 工单编号 = @p0", key + "V"), Is.EqualTo("1|FV|已更换|锈蚀|更换阀杆"));
                Assert.That(WorkflowData.Scalar("SELECT 设施编号 + '|' + 设施类别 FROM MA117 WHERE 工单编号 = @p0", key + "H"), Is.EqualTo("FH|消防栓"));
                Assert.That(WorkflowData.Scalar("SELECT 闸门编号 + '|' + 闸门口径 + '|' + 操作类别 + '|' + 本次操作转数 + '|' + 操作原因 + '|' + 操作人员 FROM MA118 WHERE 工单编号 = @p0", key + "G"), Is.EqualTo("ZM1|300|关闸|12|停水检修|张工"));
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT (SELECT COUNT(*) FROM MA116 WHERE 工单编号 = @p0) + (SELECT COUNT(*) FROM MA117 WHERE 工单编号 = @p0)", key + "W")), Is.EqualTo(0));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 附属设施事件表 WHERE 事件编号 LIKE @p0; DELETE FROM 附属设施工单表 WHERE 工单编号 LIKE @p1", "E" + key + "%", key + "%");
                WorkflowData.Execute("DELETE FROM 闸门操作工单表 WHERE 工单编号 LIKE @p0; DELETE FROM 闸门操作内容表 WHERE 工单编号 LIKE @p0", key + "%");
                WorkflowData.Execute("DELETE FROM MA116 WHERE OID > @p0; DELETE FROM MA117 WHERE OID > @p1; DELETE FROM MA118 WHERE OID > @p2", last);
            }
        }

        /// <summary>HistoryDataUpdate: a hidden leak reported before the day, with a position and no GIS feature, takes the
        /// nearest feature of the layers on the map (mapdrawing), searched ever wider: on a pipe its foot on the line, on a valve
        /// the valve's point, keeping its old position; one with nothing near is left.</summary>
        [Test]
        public void AnOldHiddenLeakIsPutOnTheNearestPipeOrValve()
        {
            string key = Key();
            GisMaps.Put("mapdrawing");
            try
            {
                foreach (var (suffix, position) in new[] { ("P", "100,52"), ("V", "301,301"), ("N", "2000,2000") })
                    WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件编号, 上报时间, 坐标位置) VALUES (@p0, '1999-12-31', @p1)", key + suffix, position);
                Assert.That(Text(Site.Get(Svc + "EventManage/HistoryDataUpdate?date=2000-01-01&layerId=0,1")), Is.Empty);
                Func<string, object> row = suffix => WorkflowData.Scalar("SELECT COALESCE(GIS图层, '-') + '|' + COALESCE(GIS编号, '-') + '|' + 坐标位置 + '|' + COALESCE(旧坐标位置, '-') FROM 暗漏维修事件表 WHERE 事件编号 = @p0", key + suffix);
                Assert.That(row("P"), Is.EqualTo("管线|P1|100,50|100,52"));
                Assert.That(row("V"), Is.EqualTo("阀门|V2|300,300|301,301"));
                Assert.That(row("N"), Is.EqualTo("-|-|2000,2000|-"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 暗漏维修事件表 WHERE 事件编号 LIKE @p0", key + "%");
            }
        }

        /// <summary>PostDarkLeakEventData: a hidden leak reported by its reporter's staff number (工号) through 302's event report
        /// answers the new event's point number (定点编号); an unknown staff number is refused.</summary>
        [Test]
        public void AHiddenLeakReportedByStaffNumberAnswersItsPointNumber()
        {
            string key = Key();
            WorkflowData.EnsureUsers();
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'TNX业务', N'暗漏维修事件表', N'漏水地址', N',业务系统', 0, 1)", key);
            try
            {
                string body = "{\"BizCode\":\"TNX\",\"EventName\":\"" + key + "\",\"TableName\":\"暗漏维修事件表\",\"DataParam\":{\"caseInfo\":{\"UserID\":0},\"flowNodeMeta\":{\"Values\":[" +
                    "{\"FieldName\":\"定点编号\",\"FieldValue\":\"DD" + key + "\"},{\"FieldName\":\"漏水地址\",\"FieldValue\":\"经十路" + key + "\"}]}}}";
                string posted = Site.Post(Svc + "PostDarkLeakEventData?reporterName=wftest.a", body);
                Assert.That(Value(posted, "statusCode") + "|" + Value(posted, "getMe"), Is.EqualTo("0000|DD" + key), posted);
                Assert.That(WorkflowData.Scalar("SELECT 漏水地址 FROM 暗漏维修事件表 WHERE 定点编号 = @p0", "DD" + key), Is.EqualTo("经十路" + key));
                Assert.That(Value(Site.Post(Svc + "PostDarkLeakEventData?reporterName=tnx.nobody", body), "statusCode"), Is.EqualTo("1001"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 暗漏维修事件表 WHERE 事件名称 = @p0 OR 定点编号 = @p1", key, "DD" + key);
            }
        }

        /// <summary>FSSSDATAFIX: a facility case at its visa held by two handlers loses the one whose stations do not hold its
        /// event's station (from both step tables), and answers "case:handler"; a case with one handler is left.</summary>
        [Test]
        public void AFacilityCasesHandlerOutsideItsStationIsRemoved()
        {
            string key = Key(), single = Key();
            int a = WorkflowData.UserA, b = WorkflowData.UserB;
            WorkflowData.EnsureUsers();
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 31050; INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (31050, @p0, 2); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p1, 31050)", "站点_" + key, a);
            try
            {
                int id = 93105000;
                foreach (var (caseNo, user) in new[] { (key, a), (key, b), (single, b) })
                {
                    id++;
                    WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID) VALUES (@p0, @p1, N'附属设施处理流程', N'签证', @p2)", id, caseNo, user);
                    WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 承办人ID) VALUES (@p0, @p1, @p2)", id, caseNo, user);
                    WorkflowData.Execute("INSERT INTO 附属设施事件表 (事件编号, 工单编号, 处理站点) VALUES (@p0, @p1, @p2)", "E" + caseNo + user, caseNo, "站点_" + key);
                }
                string removed = Text(Site.Get(Svc + "CaseManage/FSSSDATAFIX"));
                Assert.That(removed.Split(',').Where(r => r.StartsWith("TNX")), Is.EqualTo(new[] { key + ":" + b }));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0 AND 承办人ID = @p1", key, b), Is.EqualTo(0));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 承办人ID = @p1", key, b), Is.EqualTo(0));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 IN (@p0, @p1)", key, single), Is.EqualTo(2));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (@p0, @p1); DELETE FROM LANDFLOWGLOB WHERE 案件编号 IN (@p0, @p1); DELETE FROM 附属设施事件表 WHERE 工单编号 IN (@p0, @p1)", key, single);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 31050; DELETE FROM FLOW_GROUPS WHERE 机构ID = 31050");
            }
        }

        private const int PipeFlow = 3152;
        private const string PipeFlowName = "管道维修流程";

        /// <summary>A pipe repair case (管道维修流程: 事件上报 A, 工单填写 B, 签证审核 A, 归档 B, no hooks) handed on to the node given.</summary>
        private static string PipeCase(string key, int node)
        {
            string caseNo = CaseFlows.Open(PipeFlow, "E" + key, "TNX" + PipeFlowName, PipeFlowName);
            WorkflowData.Execute("INSERT INTO 管道维修事件表 (事件编号) VALUES (@p0); INSERT INTO 管道维修工单表 (工单编号, 事件编号, 漏水区域) VALUES (@p1, @p0, N'TNX历下所')", "E" + key, caseNo);
            for (int i = 0; i < node; i++)
            {
                string step = CaseFlows.Step(PipeFlowName, new[] { "事件上报", "工单填写", "签证审核" }[i], caseNo, "E" + key, "TNX" + PipeFlowName, "管道维修事件表",
                    i % 2 == 0 ? WorkflowData.UserA : WorkflowData.UserB, CaseFlows.Activity(PipeFlow, i + 1), i % 2 == 0 ? WorkflowData.UserB : WorkflowData.UserA);
                Assert.That(step, Does.Contain("\"errMsg\":\"\""), step);
            }
            return caseNo;
        }

        private static object Step(string caseNo)
        {
            return WorkflowData.Scalar("SELECT 活动名称 + '|' + 承办人 + '|' + CAST(ID0 AS varchar(20)) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
        }

        private static void WithPipeFlow(Action<string> test)
        {
            string key = Key();
            CaseFlows.Make(PipeFlow, PipeFlowName, new[] { "事件上报", "工单填写", "签证审核", "归档" }, "ABAB");
            CaseFlows.Configure("TNX" + PipeFlowName, "管道维修事件表", PipeFlowName, "", "管道维修工单表", "事件上报", "处理结果", "工单填写", "处理结果", "签证审核", "处理结果");
            try
            {
                test(key);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", PipeFlowName, "TNX" + PipeFlowName);
                WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", PipeFlow);
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 LIKE @p0); DELETE FROM LANDFLOWGLOB WHERE 案件编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 LIKE @p0)", "E" + key + "%");
                WorkflowData.Execute("DELETE FROM 工单历史操作记录表 WHERE 工单编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 LIKE @p0); DELETE FROM 管道维修工单表 WHERE 事件编号 LIKE @p0", "E" + key + "%");
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 LIKE @p0; DELETE FROM 管道维修事件表 WHERE 事件编号 LIKE @p0", "E" + key + "%");
            }
        }

        /// <summary>FixMLCase_SJSB: a pipe repair case left at 事件上报 is handed on to 工单填写's handler; one at another node is not.</summary>
        [Test]
        public void APipeRepairLeftAtItsReportIsHandedOn()
        {
            WithPipeFlow(key =>
            {
                string caseNo = PipeCase(key, 0), other = PipeCase(key + "O", 1);
                object otherStep = Step(other);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCase_SJSB?caseNo=" + caseNo)), Is.Empty);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCase_SJSB?caseNo=" + other)), Is.Empty);
                Assert.That(Convert.ToString(Step(caseNo)), Does.StartWith("工单填写|测试乙|"));
                Assert.That(Step(other), Is.EqualTo(otherStep));
            });
        }

        /// <summary>FixMLCase: a pipe repair case at 工单填写 held by 王五 is sent back to its report and handed on again, to
        /// 工单填写's handler; one held by another is left.</summary>
        [Test]
        public void APipeRepairHeldByWangWuIsSentBackAndHandedOnAgain()
        {
            WithPipeFlow(key =>
            {
                string caseNo = PipeCase(key, 1);
                object before = Step(caseNo);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCase?caseNo=" + caseNo)), Is.Empty);
                Assert.That(Step(caseNo), Is.EqualTo(before));
                WorkflowData.Execute("UPDATE FLOWDOINGCASE SET 承办人 = N'王五' WHERE 案件编号 = @p0", caseNo);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCase?caseNo=" + caseNo)), Is.Empty);
                Assert.That(Convert.ToString(Step(caseNo)), Does.StartWith("工单填写|测试乙|").And.Not.EqualTo(before));
            });
        }

        /// <summary>FixMLCaseQZ: a pipe repair case at its visa check (签证审核) since before 2021-05-26 is sent back to 工单填写 and
        /// handed on again (its leak area's station has no users, so to the node's); one there since is left.</summary>
        [Test]
        public void APipeRepairsOldVisaCheckIsSentBackAndHandedOnAgain()
        {
            WithPipeFlow(key =>
            {
                string caseNo = PipeCase(key, 2);
                object before = Step(caseNo);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCaseQZ?caseNo=" + caseNo)), Is.Empty);
                Assert.That(Step(caseNo), Is.EqualTo(before));
                WorkflowData.Execute("UPDATE FLOWDOINGCASE SET 承办时间 = '2021-01-01' WHERE 案件编号 = @p0", caseNo);
                Assert.That(Text(Site.Get(Svc + "CaseManage/FixMLCaseQZ?caseNo=" + caseNo)), Is.Empty);
                Assert.That(Convert.ToString(Step(caseNo)), Does.StartWith("签证审核|测试甲|").And.Not.EqualTo(before));
                Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 承办时间 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo)).Year, Is.GreaterThan(2021));
            });
        }
    }
}
