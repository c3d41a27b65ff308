/*
 * Drives the device-maintenance back end end to end against SQL Server. Each test writes rows
 * straight into the tables with WorkflowData, calls either the JSON device service or the SOAP web
 * service, and then checks the answer's status code and the rows it wrote. SOAP answers carry
 * statusCode "0000" on success and "1000" on refused input, and the JSON service wraps its result
 * as say.statusCode and getMe. The fixture registers Business with its ledger table once for every
 * test, and some tests open a local gateway that records the calls made to the office system.
 * Tests with fixed plan or user ids delete their rows in finally blocks, while others use random
 * suffixes so that reruns do not collide.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 033's device service (rest/services/selvelia/device.svc): a patroller's maintenance tasks by state, the departments'
    /// patrol report of office devices; and
    /// 287's web service on it (PriteLio/PriteLio.asmx): the office system's stocking of a device bought in the
    /// device ledger (设备管理_设备台账表_设备 of a business of 设备养护配置表), with its life-cycle record, its system
    /// change and PDA use applications.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class SelveLiaDeviceTests
    {
        /// <summary>
        /// Path handed to JsonService for every call to the device service; the method and query
        /// are appended per test.
        /// </summary>
        const string Svc = "selvelia/device";
        /// <summary>
        /// Ns is both the namespace the SOAP call is made in and the one searched for statusCode in
        /// the reply, so the two must stay the same.
        /// </summary>
        const string Asmx = "/PriteLio/PriteLio.asmx", Ns = "http://www.gisvendor.example/civ";
        /// <summary>
        /// Ledger is the table that the configuration row names for Business, and each SOAP sync
        /// test puts its devices there under Business.
        /// </summary>
        const string Business = "H27办公设备", Ledger = "设备管理_设备台账表_设备";

        [OneTimeSetUp]
        public void Configuration()
        {
            // Inserted once before any test and removed once in Cleanup, so every test in the
            // fixture sees exactly this one configuration row for Business.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表) VALUES (@p0, @p1)", Business, Ledger);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", Business);
        }

        /// <summary>
        /// Builds the whole SyncEquipInfo parameter with fixed factory, name, model, department and
        /// operator, varying only the equipment number, and returns just the reply's statusCode
        /// text.
        /// </summary>
        static string Sync(string equipNo)
        {
            string param = "<param><equipFactory>H27厂</equipFactory><equipName>H27打印机</equipName><specificationModal>M-1</specificationModal><equipNo>" + equipNo +
                           "</equipNo><receiveDate>2026-02-03</receiveDate><receiveDepartment>H27科</receiveDepartment><remark /><operName>H27员</operName>" +
                           "<pcUrl>http://pc/1</pcUrl><appUrl>http://app/1</appUrl><operId>27</operId><operTime>2026-02-03 09:00:00</operTime></param>";
            return Soap.Find(Soap.Call(Asmx, Ns, "SyncEquipInfo", param), Ns, "statusCode").InnerText;
        }

        [Test]
        public void ADeviceBoughtIsStockedAndOneNeverBoughtIsRefused()
        {
            // The device starts in state 采购 under a placeholder name. A successful sync must
            // overwrite its name, state, maker and department from the parameter, not just add a
            // row.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 状态) VALUES (@p0, N'待购', 'H27-SB-1', N'采购')", Business);
            Assert.That(Sync("H27-SB-1"), Is.EqualTo("0000"));
            // The four columns are joined with '/', so the expected string reads name, state 启用,
            // factory and receiving department, in that order.
            Assert.That(WorkflowData.Scalar("SELECT 设备名称 + '/' + 状态 + '/' + 制造商 + '/' + 所属部门 FROM " + Ledger + " WHERE 设备编号 = 'H27-SB-1'"), Is.EqualTo("H27打印机/启用/H27厂/H27科"));
            // The stocking also writes a life-cycle row for Business whose operation is 入库,
            // carrying the operator's name and the pcUrl sent.
            Assert.That(WorkflowData.Scalar("SELECT 操作类型 + '/' + 操作人 + '/' + PCUrl FROM 设备管理_设备生命周期记录表 WHERE 业务类型 = @p0", Business), Is.EqualTo("入库/H27员/http://pc/1"));

            // H27-SB-9 was never inserted into the ledger, so the sync refuses it with 1000
            // instead of creating the device.
            Assert.That(Sync("H27-SB-9"), Is.EqualTo("1000"));
        }

        [Test]
        public void ADeviceHandedOverChangesHandsAndOneWithoutReceiverIsRefused()
        {
            // The sync reports its event as the user 1 (the platform's administrator).
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) SELECT 1, N'管理员' WHERE NOT EXISTS (SELECT 1 FROM FLOW_USERS WHERE 用户ID = 1)");
            // The device starts with department H27甲科 and a responsible person. The allocate
            // template leaves the new user as {0} so that the same XML can be sent with and
            // without a receiver.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 规格型号, 所属部门, 责任人) VALUES (@p0, N'H27电脑', 'H27-DB-1', 'P-2', N'H27甲科', N'H27甲')", Business);
            string allocate = "<param><equipName>H27电脑</equipName><equipNo>H27-DB-1</equipNo><oldDepartment>H27甲科</oldDepartment><newDepartment>H27乙科</newDepartment><oldUser>H27甲</oldUser>" +
                              "<newUser>{0}</newUser><remark /><operName>H27员</operName><pcUrl>http://pc/2</pcUrl><appUrl>http://app/2</appUrl><operTime>2026-02-04 09:00:00</operTime><oldUserId>1</oldUserId><newUserId>2</newUserId><operId>27</operId></param>";
            // The full reply XML is passed as the assertion message so that a failure shows what
            // the service answered.
            var answer = Soap.Call(Asmx, Ns, "SyncEquipAllocateInfo", string.Format(allocate, "H27乙"));
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("0000"), answer.OuterXml);
            // After the hand-over, both the department and the responsible person in the ledger
            // row are taken from the new values.
            Assert.That(WorkflowData.Scalar("SELECT 所属部门 + '/' + 责任人 FROM " + Ledger + " WHERE 设备编号 = 'H27-DB-1'"), Is.EqualTo("H27乙科/H27乙"));
            // The transfer record's model P-2 can only come from the ledger row, because the
            // allocate parameter carries no model.
            Assert.That(WorkflowData.Scalar("SELECT 接收部门 + '/' + 规格型号 + '/' + 事件名称 FROM 设备管理_调拨记录表 WHERE 设备编号 = 'H27-DB-1'"), Is.EqualTo("H27乙科/P-2/设备调拨"));
            // The life-cycle row is tied to the transfer table by name in 操作详情记录表 and records the
            // operation 调拨.
            Assert.That(WorkflowData.Scalar("SELECT 操作类型 FROM 设备管理_设备生命周期记录表 WHERE 操作详情记录表 = N'设备管理_调拨记录表' AND 业务类型 = @p0", Business), Is.EqualTo("调拨"));
            // The same parameter with an empty newUser is refused with 1000.
            Assert.That(Soap.Find(Soap.Call(Asmx, Ns, "SyncEquipAllocateInfo", string.Format(allocate, "")), Ns, "statusCode").InnerText, Is.EqualTo("1000"));
        }

        [Test]
        public void APatrollersTasksByStateAndAnIdThatIsNoNumberRefused()
        {
            // Executor ids are stored as a comma-wrapped list such as ",98727,", so a user is
            // matched as a delimited item. The dates are taken relative to now so that each task
            // stays past, running or future whenever the test runs.
            const string insert = "INSERT INTO 设备管理_养护任务表 (任务编号, 任务名称, 任务开始时间, 任务结束时间, 执行人Id, 任务状态) VALUES (@p0, @p1, @p2, @p3, ',98727,', @p4)";
            // RW-1 ended yesterday but is still 已分派, which makes it the only task expected under
            // the state 已逾期.
            WorkflowData.Execute(insert, "H27-RW-1", "H27逾期", DateTime.Now.AddDays(-10), DateTime.Now.AddDays(-1), "已分派");
            // RW-2 runs from yesterday to five days ahead and RW-3 is already 已完成, so neither
            // counts as overdue.
            WorkflowData.Execute(insert, "H27-RW-2", "H27进行", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(5), "已分派");
            WorkflowData.Execute(insert, "H27-RW-3", "H27完成", DateTime.Now.AddDays(-9), DateTime.Now.AddDays(-2), "已完成");

            // The state is URL-encoded by JsonService.Q, and the empty paging, ordering and search
            // parameters are still sent.
            JToken answer = JsonService.Get(Svc, "GetEquipTaskListOfState?userID=98727&state=" + JsonService.Q("已逾期") + "&pageIndex=1&pageSize=10&orderField=&isDesc=&taskSearchKeyword=&dateFrom=&dateTo=");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // totalRcdNum is the count of matching tasks, here exactly the one overdue task RW-1.
            Assert.That((int)answer["totalRcdNum"], Is.EqualTo(1));
            Assert.That(answer["getMe"].ToString(), Does.Contain("H27-RW-1"));

            // A userID that is not a number gives the separate code 1001, not the 1000 used for
            // missing fields.
            answer = JsonService.Get(Svc, "GetEquipTaskListOfState?userID=x27&state=&pageIndex=1&pageSize=10&orderField=&isDesc=&taskSearchKeyword=&dateFrom=&dateTo=");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("1001"));
        }

        /// <summary>
        /// Unlike Sync, the caller supplies the inner elements; this helper only wraps them in
        /// &lt;param&gt; and returns the reply's statusCode text.
        /// </summary>
        static string Call(string method, string param)
        {
            return Soap.Find(Soap.Call(Asmx, Ns, method, "<param>" + param + "</param>"), Ns, "statusCode").InnerText;
        }

        [Test]
        public void ASystemChangeIsRecordedAndOneWithoutApplicantIsRefused()
        {
            // The applicant is left as {0} so that the same change can be sent once valid and once
            // without an applicant.
            const string change = "<applyDepartment>H27科</applyDepartment><applyMan>{0}</applyMan><applyId>27</applyId><applyTime>2026-02-06 09:00:00</applyTime>" +
                                  "<systemName>H27系统</systemName><changeType>扩容</changeType><remark>加内存</remark><equipNo>H27-XT-1</equipNo>" +
                                  "<pcUrl>http://pc/2</pcUrl><appUrl>http://app/2</appUrl><operName>H27员</operName><operId>27</operId><operTime>2026-02-06 10:00:00</operTime>";
            Assert.That(Call("SyncSystemChangeInfo", string.Format(change, "H27甲")), Is.EqualTo("0000"));
            // The stored applicant, system name, change type and AppUrl all come from the
            // parameter, keyed by the equipment number sent.
            Assert.That(WorkflowData.Scalar("SELECT 申请人 + '/' + 系统名称 + '/' + 变更类型 + '/' + AppUrl FROM 设备管理_系统变更记录表 WHERE 设备系统编号 = 'H27-XT-1'"), Is.EqualTo("H27甲/H27系统/扩容/http://app/2"));

            // The refused call must not write a row, so the count for H27-XT-1 stays at the single
            // row from the accepted call.
            Assert.That(Call("SyncSystemChangeInfo", string.Format(change, "")), Is.EqualTo("1000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_系统变更记录表 WHERE 设备系统编号 = 'H27-XT-1'"), Is.EqualTo(1));
        }

        [Test]
        public void APdaApplicationIsRecordedAndOneWithoutItsPageIsRefused()
        {
            // The pcUrl is {0}. The copies and relatedAttachments elements are empty here, so
            // there are no file links to fetch.
            const string apply = "<applyDepartment>H27科</applyDepartment><applyMan>H27乙</applyMan><applyId>28</applyId><applyTime>2026-02-07 09:00:00</applyTime>" +
                                 "<postName>抄表员</postName><workLicenseNo>SG-27</workLicenseNo><copies /><relatedAttachments /><applyType>新申请</applyType>" +
                                 "<lastApplyTime>2025-02-07 09:00:00</lastApplyTime><useTimes>12</useTimes><explain>换机</explain><equipNo>H27-PDA-1</equipNo>" +
                                 "<pcUrl>{0}</pcUrl><appUrl>http://app/3</appUrl><operName>H27员</operName><operId>27</operId><operTime>2026-02-07 10:00:00</operTime>";
            Assert.That(Call("SyncApllyPDAInfo", string.Format(apply, "http://pc/3")), Is.EqualTo("0000"));
            // Applicant, post name, licence number and PCUrl are stored as sent, keyed by the
            // device's system number.
            Assert.That(WorkflowData.Scalar("SELECT 申请人 + '/' + 岗位名称 + '/' + 上岗证编号 + '/' + PCUrl FROM 设备管理_PDA申请变更记录表 WHERE 设备系统编号 = 'H27-PDA-1'"), Is.EqualTo("H27乙/抄表员/SG-27/http://pc/3"));

            // An empty pcUrl is refused with 1000, and the count check that follows shows that no
            // second row was added.
            Assert.That(Call("SyncApllyPDAInfo", string.Format(apply, "")), Is.EqualTo("1000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_PDA申请变更记录表 WHERE 设备系统编号 = 'H27-PDA-1'"), Is.EqualTo(1));
        }

        /// <summary>A repair the office system reports starts a case of the repair flow (设备维修流程, schema/287) as its administrator, which
        /// is handed over and closed at once: the repair record, its materials, the device's life cycle and its fault cleared.</summary>
        [Test]
        public void ARepairRunsThroughTheRepairFlowAndOneWithoutReporterIdIsRefused()
        {
            // A random six-character suffix keeps the device number unique across runs, since the
            // ledger and repair rows this test makes are not deleted.
            string equip = "H27-WX-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.EnsureFlow();
            // The device starts with the fault flag 故障. A successful repair sync must set it back
            // to 正常, as checked further down.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 规格型号, 故障) VALUES (@p0, N'H27交换机', @p1, 'S-8', N'故障')", Business, equip);
            // {0} is the equipment number and {1} the reporter id. The material list holds a
            // single item costing 80, which must reappear in the consumables table.
            const string repair = "<reportDepartment>H27科</reportDepartment><reportMan>H27丙</reportMan><equipType>交换机</equipType><specificationModal>S-8</specificationModal><equipNo>{0}</equipNo>" +
                                  "<repairDate>2026-02-08 09:00:00</repairDate><repairMan>H27修</repairMan><faultCondition>断网</faultCondition><handleProcess>换模块</handleProcess><handleResult>已修复</handleResult>" +
                                  "<materialConsumption><MaterialConsumption><materialName>光模块</materialName><unit>个</unit><unitPrice>80</unitPrice><count>1</count><money>80</money></MaterialConsumption></materialConsumption>" +
                                  "<pcUrl>http://pc/4</pcUrl><appUrl>http://app/4</appUrl><repairId>29</repairId><reportId>{1}</reportId><operName>H27员</operName><operId>27</operId><operTime>2026-02-08 10:00:00</operTime>";
            // An empty flowId makes the sync start a new case of the repair flow; the later test
            // sends a known flowId to update a record instead.
            var answer = Soap.Call(Asmx, Ns, "SyncEquipMaintenanceInfo", "<flowId></flowId><param>" + string.Format(repair, equip, "30") + "</param>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("0000"), answer.OuterXml);
            // The device name comes from the ledger rather than from equipType, 来源 is set to OA,
            // and 维修原因 takes the faultCondition.
            Assert.That(WorkflowData.Scalar("SELECT 设备名称 + '/' + 业务名称 + '/' + 来源 + '/' + 维修原因 FROM 设备管理_维修记录表 WHERE 资产号 = @p0", equip), Is.EqualTo("H27交换机/" + Business + "/OA/断网"));
            // The case number is read from the repair record so that the flow tables can be
            // checked for that case.
            object caseNo = WorkflowData.Scalar("SELECT 工单编号 FROM 设备管理_维修记录表 WHERE 资产号 = @p0", equip);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 活动ID IN (79, 80, 81)", caseNo), Is.EqualTo(3), "reported, handled and closed");
            // 是否结束 = 1 together with no row left in FLOWDOINGCASE shows that the case was closed
            // rather than left waiting at a step.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT 是否结束 FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo)), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0));
            Assert.That(WorkflowData.Scalar("SELECT 材料名称 + '/' + 费用消耗 FROM 设备管理_维修耗材记录表 WHERE 设备编号 = @p0", equip), Is.EqualTo("光模块/80"));
            Assert.That(WorkflowData.Scalar("SELECT 故障 FROM " + Ledger + " WHERE 设备编号 = @p0", equip), Is.EqualTo("正常"));

            // The same device with an empty reportId is refused with 1000.
            answer = Soap.Call(Asmx, Ns, "SyncEquipMaintenanceInfo", "<flowId></flowId><param>" + string.Format(repair, equip, "") + "</param>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("1000"));

            // A device in no ledger is refused before any case is started.
            string stranger = "H27无台账" + equip;
            // The reporter's name is swapped for a unique one so that the count below can only see
            // rows from this attempt, and the device number gets a suffix that no ledger holds.
            answer = Soap.Call(Asmx, Ns, "SyncEquipMaintenanceInfo", "<flowId></flowId><param>" + string.Format(repair, equip + "-无", "30").Replace("H27丙", stranger) + "</param>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("1000"), answer.OuterXml);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_维修记录表 WHERE 上报人名称 = @p0", stranger), Is.EqualTo(0));
        }

        /// <summary>A repair case of this system handed to the office system (its flow id on the record, as the hand-over's office push keeps it)
        /// is updated by the office system's report of that flow id: the record handled, its materials and life-cycle pages kept, the case closed.</summary>
        [Test]
        public void ARepairHandedToTheOfficeIsUpdatedByItsFlowIdAndOneWithoutDeviceIsRefused()
        {
            // The one suffix makes the device number, the reporter's name and the office flow id
            // all unique; the flow id is prefixed "OA".
            string id = Guid.NewGuid().ToString("N").Substring(0, 6), equip = "H27-GX-" + id, man = "H27戊" + id, flowId = "OA" + id;
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 规格型号, 故障) VALUES (@p0, N'H27路由器', @p1, 'R-2', N'故障')", Business, equip);
            // Creates the case through the case-management REST route at its first node, with only
            // reporter, reason and source as field values. The reply must carry an empty errMsg.
            string made = Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostFlowNodeData?reportSingleEvent=", "{\"caseInfo\":{\"BizCode\":\"SBWX\",\"FlowName\":\"设备维修流程\",\"EventName\":\"设备维修\"," +
                "\"EventMainTable\":\"设备管理_维修记录表\",\"UserID\":81,\"Undertakeman\":\"80/81\",\"Direction\":1,\"NodeName\":\"设备维修上报\",\"IsCreate\":1,\"Opinion\":\"\"},\"flowNodeMeta\":{\"Values\":[" +
                "{\"FieldName\":\"上报人名称\",\"FieldValue\":\"" + man + "\"},{\"FieldName\":\"维修原因\",\"FieldValue\":\"掉线\"},{\"FieldName\":\"来源\",\"FieldValue\":\"OA\"}]}}");
            Assert.That(made, Does.Contain("\"errMsg\":\"\""), made);
            // The record is found by the reporter's name, which is unique because of the suffix.
            object record = WorkflowData.Scalar("SELECT ID FROM 设备管理_维修记录表 WHERE 上报人名称 = @p0", man);
            string eventCode = (string)WorkflowData.Scalar("SELECT 事件编号 FROM 设备管理_维修记录表 WHERE ID = @p0", record);
            // The case number is reached through the event code, which links the repair record to
            // the flow state table.
            string caseNo = (string)WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode);
            // Attaches the device, the business and the office flow id to the record. The later
            // sync finds this record through that flowId.
            WorkflowData.Execute("UPDATE 设备管理_维修记录表 SET 资产号 = @p1, 业务名称 = @p2, flowId = @p3 WHERE ID = @p0", record, equip, Business, flowId);
            // A life-cycle row points at the record's ID; the sync is expected to fill in its
            // PCUrl.
            WorkflowData.Execute("INSERT INTO 设备管理_设备生命周期记录表 (业务类型, 设备名称, 操作类型, 操作详情记录表, 操作详情记录ID) VALUES (@p0, N'H27路由器', N'维修', N'设备管理_维修记录表', @p1)", Business, record.ToString());
            // Takes the case through the 维修自处理 step before the office report arrives, and the
            // reply must again carry an empty errMsg.
            string handed = CaseFlows.Step("设备维修流程", "维修自处理", caseNo, eventCode, "设备维修", "设备管理_维修记录表", 81, 81, 81);
            Assert.That(handed, Does.Contain("\"errMsg\":\"\""), handed);

            const string report = "<reportDepartment>H27科</reportDepartment><reportMan>H27戊</reportMan><equipType>路由器</equipType><specificationModal>R-2</specificationModal><equipNo>{0}</equipNo>" +
                                  "<repairDate>2026-02-09 09:00:00</repairDate><repairMan>H27工</repairMan><faultCondition>掉线</faultCondition><handleProcess>重置</handleProcess><handleResult>已恢复</handleResult>" +
                                  "<materialConsumption><MaterialConsumption><materialName>网线</materialName><unit>根</unit><unitPrice>5</unitPrice><count>2</count><money>10</money></MaterialConsumption></materialConsumption>" +
                                  "<pcUrl>http://pc/5</pcUrl><appUrl>http://app/5</appUrl><repairId>29</repairId><reportId>30</reportId><operName>H27员</operName><operId>27</operId><operTime>2026-02-09 10:00:00</operTime>";
            // A non-empty flowId makes the sync update the matching record instead of starting a
            // case.
            var answer = Soap.Call(Asmx, Ns, "SyncEquipMaintenanceInfo", "<flowId>" + flowId + "</flowId><param>" + string.Format(report, equip) + "</param>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("0000"), answer.OuterXml);
            // The repairer, the result and the PcUrl come from the report, and the event state
            // becomes 已处理.
            Assert.That(WorkflowData.Scalar("SELECT 维修人 + '/' + 处理结果 + '/' + 事件状态 + '/' + PcUrl FROM 设备管理_维修记录表 WHERE ID = @p0", record), Is.EqualTo("H27工/已恢复/已处理/http://pc/5"));
            Assert.That(WorkflowData.Scalar("SELECT PCUrl FROM 设备管理_设备生命周期记录表 WHERE 操作类型 = N'维修' AND 操作详情记录ID = @p0", record.ToString()), Is.EqualTo("http://pc/5"));
            // The material row carries the existing case number, which shows that no new case was
            // made for this report.
            Assert.That(WorkflowData.Scalar("SELECT 材料名称 + '/' + 工单编号 FROM 设备管理_维修耗材记录表 WHERE 设备编号 = @p0", equip), Is.EqualTo("网线/" + caseNo));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0), "closed");
            Assert.That(WorkflowData.Scalar("SELECT 故障 FROM " + Ledger + " WHERE 设备编号 = @p0", equip), Is.EqualTo("正常"));

            // Even with a known flowId, an empty equipment number is refused.
            answer = Soap.Call(Asmx, Ns, "SyncEquipMaintenanceInfo", "<flowId>" + flowId + "</flowId><param>" + string.Format(report, "") + "</param>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("1000"));
        }

        [Test]
        public void TheDepartmentsReportCountsTheirDevicesPatrolledByRatingAndADayMissingIsRefused()
        {
            // Both devices belong to H27信息科: one is 启用 and the other 报废留用. Both have an enabled
            // date earlier than the span asked for.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 所属部门, 状态, 启用时间) VALUES (N'台式机', N'H27电脑', 'H27-TS-1', N'H27信息科', N'启用', '2030-01-01'), " +
                                 "(N'打印机', N'H27打印', 'H27-DY-1', N'H27信息科', N'报废留用', '2030-01-01')");
            // The month-long patrol task encloses the report span, and the task point table links
            // the devices to it.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (任务编号, 任务名称, 任务开始时间, 任务结束时间, 任务状态) VALUES ('H27-RW-31', N'H27月巡', '2031-03-01', '2031-03-31', N'已分派')");
            // The cross join is narrowed by WHERE to this task and the two devices, giving exactly
            // two task points.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务设备点表 (任务ID, 设备ID, 设备业务名称) SELECT T.ID, A.ID, A.业务名称 FROM 设备管理_养护任务表 T, " + Ledger + " A " +
                                 "WHERE T.任务编号 = 'H27-RW-31' AND A.设备编号 IN ('H27-TS-1', 'H27-DY-1')");
            // Only the 启用 desktop gets feedback, rated 差; the kept-after-scrapping printer stays
            // without feedback.
            WorkflowData.Execute("INSERT INTO 设备管理_设备巡检反馈表_设备 (任务设备点ID, 设备综合评价) SELECT B.ID, N'差' FROM 设备管理_养护任务设备点表 B JOIN " + Ledger + " A ON A.ID = B.设备ID WHERE A.设备编号 = 'H27-TS-1'");

            JToken answer = JsonService.Get(Svc, "ReportOper/GetZDHReport?dateFrom=2031-03-10&dateTo=2031-03-20");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JToken row = answer["getMe"].Single(r => (string)r["department"] == "H27信息科");
            // The five counts are checked exactly. With one device rated 差 and one without
            // feedback, a change in how either device is classified changes these figures.
            Assert.That(new[] { (int)row["sum1"], (int)row["cha1"], (int)row["lh1"], (int)row["sum2"], (int)row["lh2"] }, Is.EqualTo(new[] { 1, 1, 0, 1, 1 }));
            // The percentage comes back as a string with two decimals and a percent sign.
            Assert.That((string)row["lhl2"], Is.EqualTo("100.00%"));

            // A missing dateFrom is refused with 1000.
            answer = JsonService.Get(Svc, "ReportOper/GetZDHReport?dateFrom=&dateTo=2031-03-20");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("1000"));
        }

        /// <summary>A repair of this system handed on from 维修自处理 is pushed to the office workflow (033's flow hook BeforeHandover, on the HTTP
        /// stand-in's office routes) with its reporter's and department's office ids and the device's fields, and keeps the office's flow id;
        /// a reporter the office system does not know (office id 0) is refused and the case stays.</summary>
        [Test]
        public void ARepairHandedOnIsPushedToTheOfficeWorkflowAndOneOfAnUnknownReporterIsRefused()
        {
            // The department name is made unique by the suffix, and the same name is used in the
            // case below as the reporter's department.
            string id = Guid.NewGuid().ToString("N").Substring(0, 6), dept = "H27部" + id;
            WorkflowData.EnsureFlow();
            // The department id is randomised in 2700000..2799998. Its MidDepartID D-2707 matches
            // the tbbm=2707 the push is expected to send.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, MidDepartID) VALUES (@p0, @p1, 'D-2707')", 2700000 + new Random().Next(99999), dept);
            // Adds a user with the given office id, creates a repair case reported by that user
            // for the department, fills the device fields on the record, then steps the case
            // through 维修自处理 and returns that step's reply. Each call needs a unique name because
            // records are looked up by it.
            string repair(string man, string officeId, string equip)
            {
                // The new user takes the next id after the current maximum, and OA用户ID carries the
                // office id under test.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, OA用户ID) SELECT MAX(用户ID) + 1, @p0, @p1 FROM FLOW_USERS", man, officeId);
                string made = Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostFlowNodeData?reportSingleEvent=", "{\"caseInfo\":{\"BizCode\":\"SBWX\",\"FlowName\":\"设备维修流程\",\"EventName\":\"设备维修\"," +
                    "\"EventMainTable\":\"设备管理_维修记录表\",\"UserID\":81,\"Undertakeman\":\"80/81\",\"Direction\":1,\"NodeName\":\"设备维修上报\",\"IsCreate\":1,\"Opinion\":\"\"},\"flowNodeMeta\":{\"Values\":[" +
                    "{\"FieldName\":\"上报人名称\",\"FieldValue\":\"" + man + "\"},{\"FieldName\":\"上报人部门\",\"FieldValue\":\"" + dept + "\"},{\"FieldName\":\"维修原因\",\"FieldValue\":\"黑屏\"}," +
                    "{\"FieldName\":\"维修时间\",\"FieldValue\":\"2026-02-10 09:00:00\"},{\"FieldName\":\"来源\",\"FieldValue\":\"设备系统\"}]}}");
                Assert.That(made, Does.Contain("\"errMsg\":\"\""), made);
                string eventCode = (string)WorkflowData.Scalar("SELECT 事件编号 FROM 设备管理_维修记录表 WHERE 上报人名称 = @p0", man);
                // The device fields are written after the case is made but before the step, so the
                // push made at the step can carry them.
                WorkflowData.Execute("UPDATE 设备管理_维修记录表 SET 资产号 = @p1, 业务名称 = @p2, 设备名称 = N'H27显示器', 型号规格 = 'V-1', 上报时间 = '2026-02-10 08:00:00' WHERE 事件编号 = @p0", eventCode, equip, Business);
                string caseNo = (string)WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode);
                return CaseFlows.Step("设备维修流程", "维修自处理", caseNo, eventCode, "设备维修", "设备管理_维修记录表", 81, 81, 81);
            }
            // The gateway listens on local port 8120 with no files to serve and records every
            // office request made while the using block is open.
            using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OfficeSystem(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<string, byte[]>>()))
            {
                string handed = repair("H27己" + id, "7301", "H27-XS-" + id);
                Assert.That(handed, Does.Contain("\"errMsg\":\"\""), handed);
                // Single() also asserts that exactly one office request was made for the first
                // repair.
                string[] request = gateway.OfficeRequests.Single();
                // The request's second and third entries must be the reporter's office id 7301 and
                // the value 4521.
                Assert.That(request.Skip(1).Take(2), Is.EqualTo(new[] { "7301", "4521" }));
                // The fourth entry is the form title, starting with the form name followed by the
                // reporter's name and a dash.
                Assert.That(request[3], Does.StartWith("设备与系统故障维修申报单-H27己" + id + "-"));
                // The request must hold the department code, the device number as sbmc_view, the
                // repair date and the fault text.
                Assert.That(request, Does.Contain("tbbm=2707").And.Contain("sbmc_view=H27-XS-" + id).And.Contain("wxrq=2026-02-10").And.Contain("gzxx=黑屏"));
                // The record keeps the first entry of the request as its flowId and sets
                // SendOAFlag to 1.
                Assert.That(WorkflowData.Scalar("SELECT flowId + '/' + CAST(SendOAFlag AS varchar(5)) FROM 设备管理_维修记录表 WHERE 资产号 = @p0", "H27-XS-" + id), Is.EqualTo(request[0] + "/1"));

                // An office id of 0 makes the step reply with the failure text, and the record's
                // flowId stays NULL.
                string refused = repair("H27庚" + id, "0", "H27-XT-" + id);
                Assert.That(refused, Does.Contain("发起OA流程失败,返回-1"));
                Assert.That(WorkflowData.Scalar("SELECT flowId FROM 设备管理_维修记录表 WHERE 资产号 = @p0", "H27-XT-" + id), Is.EqualTo(DBNull.Value));
            }
        }

        /// <summary>A PDA application's copy and attachment links (the document service's file ids) are fetched from the office system's document
        /// service and kept in the file center, the application recording their paths; one without its page is refused before any is fetched.</summary>
        [Test]
        public void APdaApplicationsCopiesAreFetchedFromTheDocumentService()
        {
            // The suffix makes the file ids and the device number unique for this run.
            string id = Guid.NewGuid().ToString("N").Substring(0, 6), equip = "H27-PDA-" + id;
            // Maps each office file id to the name and bytes that the gateway serves for it.
            var files = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<string, byte[]>>
            {
                ["F1" + id] = new System.Collections.Generic.KeyValuePair<string, byte[]>("证件" + id + ".jpg", new byte[] { 1, 2, 3 }),
                ["F2" + id] = new System.Collections.Generic.KeyValuePair<string, byte[]>("附件" + id + ".pdf", new byte[] { 4, 5 })
            };
            // The copies link contains &amp; because it sits inside XML; the file id is the fileid
            // query value, F1 or F2 plus the suffix.
            string apply(string pcUrl) => "<applyDepartment>H27科</applyDepartment><applyMan>H27辛</applyMan><applyId>31</applyId><applyTime>2026-02-11 09:00:00</applyTime>" +
                "<postName>巡检员</postName><workLicenseNo>SG-31</workLicenseNo><copies>http://oa/doc?fileid=F1" + id + "&amp;v=1</copies><relatedAttachments>http://oa/doc?fileid=F2" + id + "</relatedAttachments>" +
                "<applyType>新申请</applyType><lastApplyTime>2025-02-11 09:00:00</lastApplyTime><useTimes>6</useTimes><explain>新岗</explain><equipNo>" + equip + "</equipNo>" +
                "<pcUrl>" + pcUrl + "</pcUrl><appUrl>http://app/6</appUrl><operName>H27员</operName><operId>27</operId><operTime>2026-02-11 10:00:00</operTime>";
            using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OfficeSystem(files))
            {
                // The refused call must not fetch any file, which shows that the pcUrl check comes
                // before any download.
                Assert.That(Call("SyncApllyPDAInfo", apply("")), Is.EqualTo("1000"));
                Assert.That(gateway.OfficeFilesAsked, Is.Empty);
                Assert.That(Call("SyncApllyPDAInfo", apply("http://pc/6")), Is.EqualTo("0000"));
                // The files are asked for in order: the copy first, then the attachment.
                Assert.That(gateway.OfficeFilesAsked, Is.EqualTo(new[] { "F1" + id, "F2" + id }));
                string kept = (string)WorkflowData.Scalar("SELECT 复印件 + '|' + 相关附件 FROM 设备管理_PDA申请变更记录表 WHERE 设备系统编号 = @p0", equip);
                // The two stored paths are joined by '|'. Each is the file's original name under
                // its own folder of the file center.
                Assert.That(kept, Does.StartWith("\\示例设备管理系统\\PDA数据同步复印件\\").And.Contain("证件" + id + ".jpg|\\示例设备管理系统\\PDA数据同步相关附件\\").And.EndWith("附件" + id + ".pdf"));
            }
        }
            /// <summary>A plan's devices (Maintenance/AddEquipToPlan, GetEquipListForPlan, DelEquipToPlan): a ledger device added to a plan gets a
        /// point in the plan and in its task not ended, leaves the plan's list of devices to add, and comes back when removed; removing
        /// it from a plan that does not hold it is refused; added again, its task point is restored, not made twice.</summary>
        [Test]
        public void APlansDeviceIsAddedToItsTasksAndRemovedAndOneThePlanDoesNotHoldIsRefused()
        {
            // A fixed plan id is used, so every row made here is removed in the finally block.
            const int plan = 33181;
            // S181-P1 is in use and S181-P2 is scrapped; only P1 is expected among the devices
            // that can be added.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备名称, 设备编号, 所属部门, 状态, 是否删除) VALUES (N'S181泵房', N'S181水泵', 'S181-P1', N'S181科', N'启用', 0), (N'S181泵房', N'S181旧泵', 'S181-P2', N'S181科', N'报废', 0)");
            // The plan has one task that ends far ahead and one that ended long ago. A device
            // added to the plan must get a point only in the first.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务名称, 任务结束时间, 是否删除) VALUES (@p0, N'S181今年', '2099-01-01', 0), (@p0, N'S181去年', '2001-01-01', 0)", plan);
            try
            {
                // The type list holds two kinds joined by a comma, and searchInfo S181-P matches
                // both device numbers.
                string list = "Maintenance/GetEquipListForPlan?planId=" + plan + "&type=" + JsonService.Q("设备,机房") + "&searchInfo=S181-P";
                JToken devices = JsonService.Get(Svc, list);
                Assert.That(devices.Select(d => (string)d["设备编号"]), Is.EqualTo(new[] { "S181-P1" }), devices.ToString());
                // The device is posted back exactly as the list returned it, wrapped in a JSON
                // array, and an empty reply means success.
                Assert.That((string)JsonService.Post(Svc, "Maintenance/AddEquipToPlan?planId=" + plan, new JArray(devices.Single()).ToString()), Is.Empty);
                // The plan point records which ledger table the device came from.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_养护计划设备点表 WHERE 计划ID = @p0 AND 设备编号 = 'S181-P1' AND 设备记录表 = @p1", plan, Ledger), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT T.任务名称 FROM 设备管理_养护任务设备点表 P JOIN 设备管理_养护任务表 T ON T.ID = P.任务ID WHERE P.计划ID = @p0", plan), Is.EqualTo("S181今年"));
                // Once added, the device no longer appears in the list of devices to add.
                Assert.That(JsonService.Get(Svc, list), Is.Empty);

                // The ID the list returned is the id used for removal.
                string id = (string)devices.Single()["ID"];
                Assert.That((string)JsonService.Get(Svc, "Maintenance/DelEquipToPlan?id=" + id + "&planId=" + plan), Is.Empty);
                // Removal marks the task point as deleted (是否删除 = 1) rather than deleting the row.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_养护任务设备点表 WHERE 计划ID = @p0 AND 是否删除 = 1", plan), Is.EqualTo(1));
                Assert.That(JsonService.Get(Svc, list).Select(d => (string)d["设备编号"]), Is.EqualTo(new[] { "S181-P1" }));
                // Asking the next plan id to remove the device is refused with a message starting
                // 删除失败.
                Assert.That((string)JsonService.Get(Svc, "Maintenance/DelEquipToPlan?id=" + id + "&planId=" + (plan + 1)), Does.StartWith("删除失败"));
                Assert.That((string)JsonService.Post(Svc, "Maintenance/AddEquipToPlan?planId=" + plan, new JArray(devices.Single()).ToString()), Is.Empty);
                // Adding again clears the deleted mark on the same task point, so there is one
                // live point and still one row in total.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_养护任务设备点表 WHERE 计划ID = @p0 AND 是否删除 = 0", plan), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备管理_养护任务设备点表 WHERE 计划ID = @p0", plan), Is.EqualTo(1));
            }
            finally
            {
                // One batch clears the plan's device points, task points and tasks by plan id.
                WorkflowData.Execute("DELETE FROM 设备管理_养护计划设备点表 WHERE 计划ID = @p0; DELETE FROM 设备管理_养护任务设备点表 WHERE 计划ID = @p0; DELETE FROM 设备管理_养护任务表 WHERE 计划ID = @p0", plan);
                WorkflowData.Execute("DELETE FROM " + Ledger + " WHERE 业务名称 = N'S181泵房'");
            }
        }
            /// <summary>The maintenance tasks of a station (Maintenance/{uid}/GetTaskList, GetStatusNum): a page of the overdue ones with their
        /// points fed back and still to feed back, and the station's tasks counted by state (the overdue and running ones counted, not
        /// the first one's ID); a station with none has none.</summary>
        [Test]
        public void AStationsTasksAreListedByStateWithTheirPointsAndCountedAndAnotherStationHasNone()
        {
            const string station = "站点_S181设备";
            // Two tasks ended long ago while still 已分派, and a third starts far ahead. All belong
            // to the station and the same plan id.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 任务名称, 任务开始时间, 任务结束时间, 执行人, 创建时间, 任务状态, 所属站点, 是否删除) VALUES " +
                "(33182, 'S181-T1', N'S181逾期', '2001-01-01', '2001-02-01', N',S181甲,', '2001-01-01', N'已分派', @p0, 0), (33182, 'S181-T2', N'S181未来', '2099-01-01', '2099-02-01', N',S181甲,', '2001-01-01', N'已分派', @p0, 0), " +
                "(33182, 'S181-T3', N'S181逾期二', '2001-03-01', '2001-04-01', N',S181甲,', '2001-01-01', N'已分派', @p0, 0)", station);
            // T1 gets two points: one fed back and in place, one neither. With the test's
            // feedBackNum/needFeedBackNum fields this gives 1 and 1.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务设备点表 (计划ID, 任务ID, 设备ID, 需要反馈, 需要扫码, 是否反馈, 是否到位, 是否删除) SELECT 33182, ID, 1, 1, 1, 1, 1, 0 FROM 设备管理_养护任务表 WHERE 任务编号 = 'S181-T1' " +
                "UNION ALL SELECT 33182, ID, 2, 1, 1, 0, 0, 0 FROM 设备管理_养护任务表 WHERE 任务编号 = 'S181-T1'");
            try
            {
                // {0} takes the encoded station. Every other filter is sent empty, and status,
                // plan and ordering are appended per call.
                string query = "?dateFrom=&dateTo=&pageIndex=1&pageSize=10&searchInfo=&station={0}&createMan=&department=&executor=&cycle=&taskType=&equipType=";
                JToken tasks = JsonService.Get(Svc, "Maintenance/1/GetTaskList" + string.Format(query, JsonService.Q(station)) + "&status=" + JsonService.Q("已超期") + "&planId=&orderField=ID&isDesc=1");
                // The two overdue tasks, T1 and T3, are the whole count; the future task T2 is
                // left out.
                Assert.That((int)tasks["totalRcdNum"], Is.EqualTo(2), tasks.ToString());
                JToken task = tasks["getMe"].Single(t => (string)t["taskNo"] == "S181-T1");
                Assert.That((string)task["taskNo"] + "|" + (int)task["feedBackNum"] + "|" + (int)task["needFeedBackNum"], Is.EqualTo("S181-T1|1|1"));
                JToken states = JsonService.Get(Svc, "Maintenance/1/GetStatusNum" + string.Format(query, JsonService.Q(station)));
                // Only three statuses are checked. Worked: all tasks 3, the future T2 unhandled 1,
                // and T1 plus T3 overdue 2; other statuses in the reply are ignored.
                Assert.That(states["getMe"].Where(t => new[] { "全部", "未处理", "已超期" }.Contains((string)t["Status"])).Select(t => (string)t["Status"] + ":" + (int)t["Num"]),
                    Is.EquivalentTo(new[] { "全部:3", "未处理:1", "已超期:2" }), states.ToString());

                // With a station that has no tasks and every other filter empty, the total is 0.
                Assert.That((int)JsonService.Get(Svc, "Maintenance/1/GetTaskList" + string.Format(query, JsonService.Q("站点_S181无")) + "&status=&planId=&orderField=&isDesc=")["totalRcdNum"], Is.EqualTo(0));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备管理_养护任务设备点表 WHERE 计划ID = 33182; DELETE FROM 设备管理_养护任务表 WHERE 计划ID = 33182");
            }
        }
            /// <summary>A patroller's maintenance tasks started in a span (GetEquipTaskList, his id among the executors'): each with its state
        /// from its own and its end; another's and those started outside the span are not his.</summary>
        [Test]
        public void APatrollersTasksOfASpanGetTheirStatesAndOthersAreLeftOut()
        {
            // E1 has ended and is still assigned, so it is overdue; E2 ends far ahead; E3 is done.
            // E4's executor list ",133183," holds 33183 only as part of a larger id and must not
            // match. E5 starts outside the span.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 任务名称, 任务开始时间, 任务结束时间, 执行人Id, 任务状态, 是否删除) VALUES " +
                "(33183, 'S181-E1', N'甲', '2020-03-02 08:00', '2020-03-05', ',33183,', N'已分派', 0), (33183, 'S181-E2', N'乙', '2020-03-03 08:00', '2099-01-01', ',7,33183,', N'已分派', 0), " +
                "(33183, 'S181-E3', N'丙', '2020-03-04 08:00', '2020-03-05', ',33183,', N'已完成', 0), (33183, 'S181-E4', N'丁', '2020-03-04 08:00', '2020-03-05', ',133183,', N'已分派', 0), " +
                "(33183, 'S181-E5', N'戊', '2020-04-04 08:00', '2020-04-05', ',33183,', N'已分派', 0)");
            try
            {
                // The span covers the month in which E1 to E4 start.
                JToken tasks = JsonService.Get(Svc, "GetEquipTaskList?userID=33183&dateFrom=2020-03-01&dateTo=2020-03-31");
                Assert.That((string)tasks["say"]["statusCode"], Is.EqualTo("0000"), tasks.ToString());
                // EquivalentTo ignores order. Each task's state is worked out from its status and
                // its end, giving 已逾期, 未完成 and 已完成.
                Assert.That(tasks["getMe"].Select(t => (string)t["taskNo"] + ":" + (string)t["taskState"]), Is.EquivalentTo(new[] { "S181-E1:已逾期", "S181-E2:未完成", "S181-E3:已完成" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备管理_养护任务表 WHERE 计划ID = 33183");
            }
        }

        /// <summary>The month's fault summary (ReportOper/GetZDHSumReport): the devices in use by its end counted by kind over the three
        /// ledgers, the month's repairs by kind (one of no kind in the total alone, cameras' and recorders' added up), those handled, and
        /// this year's repairs by month; a scrapped device, one enabled later and a repair of another month are not counted.</summary>
        [Test]
        public void TheMonthsFaultSummaryCountsDevicesAndRepairsByKindAndLeavesOutOthers()
        {
            const string month = "ReportOper/GetZDHSumReport?time=2041-03-15";
            // Takes a snapshot before inserting, so only the differences count and rows already in
            // the database do not matter.
            JToken before = JsonService.Get(Svc, month)["getMe"][0];
            // Z1 and Z2 count as desktops, since 报废留用 still counts as in use, and Z3 is a cloud
            // desktop. Z4 is scrapped and Z5 is enabled after the month, so neither counts. The
            // terminal total is 2 + 1 = 3.
            WorkflowData.Execute("INSERT INTO " + Ledger + " (业务名称, 设备编号, 状态, 启用时间) VALUES (N'台式机', 'S033-Z1', N'启用', '2041-01-01'), (N'台式机', 'S033-Z2', N'报废留用', '2041-01-01'), " +
                "(N'云桌面', 'S033-Z3', N'启用', '2041-01-01'), (N'台式机', 'S033-Z4', N'报废', '2041-01-01'), (N'台式机', 'S033-Z5', N'启用', '2041-05-01')");
            // The server is counted under both 服务器 and 网络设备, and the recorder under both 硬盘录像机 and
            // 安防监控; both come from the room ledger.
            WorkflowData.Execute("INSERT INTO 设备管理_设备台账表_机房 (业务名称, 设备编号, 状态, 启用时间) VALUES (N'服务器', 'S033-Z6', N'启用', '2041-01-01'), (N'硬盘录像机', 'S033-Z7', N'启用', '2041-01-01')");
            // The projector comes from the IT ledger. The device total is 3 terminals + 1 network
            // + 1 security + 1 projector = 6.
            WorkflowData.Execute("INSERT INTO 设备管理_设备台账表_IT类 (业务名称, 设备编号, 状态, 启用时间) VALUES (N'投影仪', 'S033-Z8', N'启用', '2041-01-01')");
            // Per the expected figures, the counted repairs are Z1's first, the server's, the
            // recorder's, the camera's and the one with no kind, totalling 5. The security faults
            // are recorder plus camera, 2, and the two 已处理 among them make the handled total 2.
            // The later Z1 repair is left out.
            WorkflowData.Execute("INSERT INTO 设备管理_维修记录表 (资产号, 业务名称, 上报时间, 事件状态) VALUES ('S033-Z1', N'台式机', '2041-03-20', N'已处理'), ('S033-Z6', N'服务器', '2041-04-01', N'处理中'), " +
                "('S033-Z7', N'硬盘录像机', '2041-03-16', N'处理中'), ('S033-Z9', N'监控摄像头', '2041-03-17', N'已处理'), ('S033-Z0', NULL, '2041-03-18', N'处理中'), " +
                "('S033-Z1', N'台式机', '2041-04-16', N'已处理'), ('S033-Z1', N'台式机', @p0, N'已处理')", DateTime.Now.Year + "-01-15 12:00:00");
            try
            {
                JToken answer = JsonService.Get(Svc, month);
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                JToken after = answer["getMe"][0];
                string[] figures = { "台式机", "云桌面", "计算机终端", "服务器", "网络设备", "硬盘录像机", "安防监控", "投影仪", "设备总计", "计算机故障", "网络设备故障", "安防监控故障", "故障总计", "故障修复总计" };
                Assert.That(figures.Select(f => f + ":" + ((int)after[f] - (int)before[f])), Is.EqualTo(new[] { "台式机:2", "云桌面:1", "计算机终端:3", "服务器:1", "网络设备:1", "硬盘录像机:1",
                    "安防监控:1", "投影仪:1", "设备总计:6", "计算机故障:1", "网络设备故障:1", "安防监控故障:2", "故障总计:5", "故障修复总计:2" }));
                // The yearly statistic is a '-'-joined string, and only its first figure has to
                // grow by one, from the repair dated in the current year.
                Assert.That(int.Parse(((string)after["故障年度统计"]).Split('-')[0]) - int.Parse(((string)before["故障年度统计"]).Split('-')[0]), Is.EqualTo(1));
            }
            finally
            {
                // Removes every row made here by the S033-Z prefix, across the repair table and
                // the three ledgers.
                WorkflowData.Execute("DELETE FROM 设备管理_维修记录表 WHERE 资产号 LIKE 'S033-Z%'; DELETE FROM " + Ledger + " WHERE 设备编号 LIKE 'S033-Z%'; " +
                    "DELETE FROM 设备管理_设备台账表_机房 WHERE 设备编号 LIKE 'S033-Z%'; DELETE FROM 设备管理_设备台账表_IT类 WHERE 设备编号 LIKE 'S033-Z%'");
            }
        }

        /// <summary>
        /// The group takes the same id as the user and is linked through FLOW_USER_ROLE, which is
        /// how a patroller's department is found.
        /// </summary>
        static void Patroller(int user, string name, string department)
        {
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, @p1); INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, @p2, 1); " +
                "INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", user, name, department);
        }

        static void NoPatroller(int user)
        {
            // Deletes in reverse order of creation: the role link first, then the group, then the
            // user.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
        }

        /// <summary>A task's system and machine-room points (ReportOper/GetTaskDetailXT): each with its ledger's IP or room and department,
        /// the patroller's department and its feedback (the empty form when none is in); a point of another kind is left out, and a task
        /// unknown has none.</summary>
        [Test]
        public void ATasksSystemAndRoomPointsAreDetailedAndOthersLeftOut()
        {
            Patroller(33301, "S033甲", "S033信息科");
            // The feedback configuration for the business lists its fields wrapped in commas, here
            // only 设备综合评价.
            WorkflowData.Execute("INSERT INTO 设备养护反馈配置表 (业务名称, 反馈类型, 设备反馈表, 包含字段集) VALUES (N'S033服务', N'S033服务', N'设备管理_设备巡检反馈表_设备', N',设备综合评价,')");
            // The field's display configuration is inserted only when it is absent, and the
            // cleanup does not remove it.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) SELECT N'设备管理_设备巡检反馈表_设备', N'设备综合评价', N'综合评价', N'文本', 1 " +
                "WHERE NOT EXISTS (SELECT 1 FROM 工单表字段配置表 WHERE 表名 = N'设备管理_设备巡检反馈表_设备' AND 字段名 = N'设备综合评价')");
            // For a system point, the ledger's device name is what the report returns as IP.
            WorkflowData.Execute("INSERT INTO 设备管理_设备台账表_系统 (设备名称, 设备编号, 所属部门) VALUES ('10.3.3.1', 'S033-X1', N'S033甲科')");
            // For a room point, the report returns the room name from the room ledger instead.
            WorkflowData.Execute("INSERT INTO 设备管理_设备台账表_机房 (机房名称, 设备编号, 所属部门) VALUES (N'S033一号机房', 'S033-X2', N'S033乙科')");
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 执行人Id) VALUES (33301, 'S033-XT', ',33301,')");
            int task = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 设备管理_养护任务表 WHERE 任务编号 = 'S033-XT'"));
            // Three points on the task: the system point fed back, the room point not, and a point
            // of kind 设备 in Ledger that the report must leave out.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务设备点表 (计划ID, 任务ID, 设备ID, 设备编号, 设备业务名称, 设备类别, 设备记录表, 是否反馈) " +
                "SELECT 33301, @p0, ID, 设备编号, N'S033服务', N'系统', N'设备管理_设备台账表_系统', 1 FROM 设备管理_设备台账表_系统 WHERE 设备编号 = 'S033-X1' " +
                "UNION ALL SELECT 33301, @p0, ID, 设备编号, N'S033服务', N'机房', N'设备管理_设备台账表_机房', 0 FROM 设备管理_设备台账表_机房 WHERE 设备编号 = 'S033-X2' " +
                "UNION ALL SELECT 33301, @p0, 1, 'S033-X3', N'S033服务', N'设备', @p1, 0", task, Ledger);
            // Only the system point gets a feedback row, rated S033良.
            WorkflowData.Execute("INSERT INTO 设备管理_设备巡检反馈表_设备 (任务设备点ID, 设备综合评价) SELECT ID, N'S033良' FROM 设备管理_养护任务设备点表 WHERE 设备编号 = 'S033-X1'");
            try
            {
                JToken answer = JsonService.Get(Svc, "ReportOper/GetTaskDetailXT?taskId=" + task);
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // Each point returns its IP or room name and its department, the patroller's
                // department, and the first value of its feedback. The room point without feedback
                // returns an empty value.
                Assert.That(answer["getMe"].Select(p => p["设备编号"] + "|" + p["IP"] + "|" + p["机房名称"] + "|" + p["所属部门"] + "|" + p["巡检人部门"] + "|" + p["设备详情"][0]["Values"][0]["FieldValue"]),
                    Is.EquivalentTo(new[] { "S033-X1|10.3.3.1||S033甲科|S033信息科|S033良", "S033-X2||S033一号机房|S033乙科|S033信息科|" }), answer.ToString());
                // An id 100000 past the real task finds no task, and getMe comes back empty.
                Assert.That(JsonService.Get(Svc, "ReportOper/GetTaskDetailXT?taskId=" + (task + 100000))["getMe"], Is.Empty);
            }
            finally
            {
                NoPatroller(33301);
                WorkflowData.Execute("DELETE FROM 设备管理_设备巡检反馈表_设备 WHERE 设备综合评价 = N'S033良'; DELETE FROM 设备管理_养护任务设备点表 WHERE 计划ID = 33301; DELETE FROM 设备管理_养护任务表 WHERE 计划ID = 33301; " +
                    "DELETE FROM 设备管理_设备台账表_系统 WHERE 设备编号 = 'S033-X1'; DELETE FROM 设备管理_设备台账表_机房 WHERE 设备编号 = 'S033-X2'; DELETE FROM 设备养护反馈配置表 WHERE 业务名称 = N'S033服务'");
            }
        }

        /// <summary>A quarter's patrols of a kind of device by plan (ReportOper/PatrolTaskForm): a plan's weekly and monthly tasks ending in
        /// the quarter summed up with their span, patroller's department and how many were done or overdue; a task of another quarter or
        /// cycle is left out, and a report without its kind is refused.</summary>
        [Test]
        public void APlansPatrolsOfAQuarterAreSummedUpAndOneWithoutKindIsRefused()
        {
            Patroller(33302, "S033乙", "S033运维科");
            // The plan template supplies the plan name that appears in the report row.
            WorkflowData.Execute("INSERT INTO 设备管理_养护计划模板表 (计划编号, 计划名称) VALUES ('S033-PF', N'S033机房月巡')");
            object plan = WorkflowData.Scalar("SELECT ID FROM 设备管理_养护计划模板表 WHERE 计划编号 = 'S033-PF'");
            // All the tasks share the plan and the patroller; the number, span and cycle vary per
            // task.
            const string insert = "INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 任务开始时间, 任务结束时间, 执行周期, 执行人, 执行人Id) VALUES (@p0, @p1, @p2, @p3, @p4, N',S033乙,', ',33302,')";
            // PF1 and PF2 are monthly tasks whose spans make up the expected 2001/04/01-2001/05/31
            // for quarter=1. PF3 lies after that span and PF4 is yearly, so neither counts.
            WorkflowData.Execute(insert, plan, "S033-PF1", "2001-04-01", "2001-04-30", "一月一次");
            WorkflowData.Execute(insert, plan, "S033-PF2", "2001-05-01", "2001-05-31", "一月一次");
            WorkflowData.Execute(insert, plan, "S033-PF3", "2001-07-01", "2001-07-31", "一月一次");
            WorkflowData.Execute(insert, plan, "S033-PF4", "2001-05-01", "2001-05-31", "一年一次");
            // Each task gets two points, and only PF2's first point has no feedback. So PF1 counts
            // as done and PF2 as overdue.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务设备点表 (计划ID, 任务ID, 设备类别, 是否反馈) SELECT 计划ID, ID, N'S033机房', CASE WHEN 任务编号 = 'S033-PF2' THEN 0 ELSE 1 END " +
                "FROM 设备管理_养护任务表 WHERE 任务编号 LIKE 'S033-PF%' UNION ALL SELECT 计划ID, ID, N'S033机房', 1 FROM 设备管理_养护任务表 WHERE 任务编号 LIKE 'S033-PF%'");
            try
            {
                JToken answer = JsonService.Get(Svc, "ReportOper/PatrolTaskForm?year=2001&type=" + JsonService.Q("S033机房") + "&quarter=1");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                JToken row = answer["getMe"].Single();
                // The report's kind comes back with 巡检 appended, equipNum is 2, and qingkuang
                // counts one done and one overdue.
                Assert.That(string.Join("|", new[] { "planName", "type", "zhouqi", "patrolMan", "department", "equipNum", "patrolTime", "qingkuang" }.Select(f => (string)row[f])),
                    Is.EqualTo("S033机房月巡|S033机房巡检|一月一次|S033乙|S033运维科|2|2001/04/01-2001/05/31|完成1次，逾期1次"));

                // An empty type is refused with 1000.
                Assert.That((string)JsonService.Get(Svc, "ReportOper/PatrolTaskForm?year=2001&type=&quarter=1")["say"]["statusCode"], Is.EqualTo("1000"));
            }
            finally
            {
                NoPatroller(33302);
                WorkflowData.Execute("DELETE FROM 设备管理_养护任务设备点表 WHERE 计划ID = @p0; DELETE FROM 设备管理_养护任务表 WHERE 计划ID = @p0; DELETE FROM 设备管理_养护计划模板表 WHERE ID = @p0", plan);
            }
        }

        /// <summary>A year's maintenance tasks counted by state (GetEquipTaskNum: not done, done, overdue); deleted ones and those started in
        /// another year are not counted.</summary>
        [Test]
        public void AYearsTasksAreCountedByStateAndOthersLeftOut()
        {
            // N1 has ended while assigned, so it is overdue. N2's 是否删除 is NULL and is still
            // counted, as not done. N3 and N4 are done. N5 is deleted and N6 starts the next year,
            // so neither counts for this year.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 任务开始时间, 任务结束时间, 任务状态, 是否删除) VALUES " +
                "(33303, 'S033-N1', '2013-02-01', '2013-03-01', N'已分派', 0), (33303, 'S033-N2', '2013-05-01', '2099-01-01', N'已分派', NULL), (33303, 'S033-N3', '2013-06-01', '2013-07-01', N'已完成', 0), " +
                "(33303, 'S033-N4', '2013-07-01', '2013-08-01', N'已完成', 0), (33303, 'S033-N5', '2013-08-01', '2013-09-01', N'已完成', 1), (33303, 'S033-N6', '2014-01-02', '2014-02-01', N'已完成', 0)");
            try
            {
                JToken answer = JsonService.Get(Svc, "GetEquipTaskNum?year=2013");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // The counts come as one string in the order not done, done, overdue: 1,2,1.
                Assert.That((string)answer["getMe"].Single(), Is.EqualTo("1,2,1"));
                // The following year holds only the completed N6, which gives 0,1,0.
                Assert.That((string)JsonService.Get(Svc, "GetEquipTaskNum?year=2014")["getMe"].Single(), Is.EqualTo("0,1,0"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备管理_养护任务表 WHERE 计划ID = 33303");
            }
        }

        /// <summary>A patroller's tasks of a span exported to a workbook (ExportTaskList), each with its state; another's and those started
        /// outside the span are not his.</summary>
        [Test]
        public void APatrollersTasksOfASpanAreExportedAndOthersLeftOut()
        {
            // Same pattern as the span test: E1 overdue, E2 not done, E3 matched only inside a
            // larger executor id, E4 started outside the span.
            WorkflowData.Execute("INSERT INTO 设备管理_养护任务表 (计划ID, 任务编号, 任务名称, 任务开始时间, 任务结束时间, 执行人Id, 任务状态, 是否删除) VALUES " +
                "(33304, 'S033-E1', N'甲', '2012-03-02 08:00', '2012-03-05', ',33304,', N'已分派', 0), (33304, 'S033-E2', N'乙', '2012-03-03 08:00', '2099-01-01', ',7,33304,', N'已分派', 0), " +
                "(33304, 'S033-E3', N'丙', '2012-03-04 08:00', '2012-03-05', ',133304,', N'已完成', 0), (33304, 'S033-E4', N'丁', '2012-04-04 08:00', '2012-04-05', ',33304,', N'已完成', 0)");
            try
            {
                JToken answer = JsonService.Get(Svc, "ExportTaskList?userID=33304&dateFrom=2012-03-01&dateTo=2012-03-31");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // The returned path is appended to a folder two levels above the test directory by
                // plain string concatenation, so it must begin with a path separator.
                using (var file = System.IO.File.OpenRead(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + (string)answer["getMe"].Single()))
                {
                    var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(file).GetSheet("Sheet1");
                    // Column 1 of the header row is the task number and column 10 is taskState.
                    Assert.That(sheet.GetRow(0).GetCell(1).StringCellValue + "|" + sheet.GetRow(0).GetCell(10).StringCellValue, Is.EqualTo("任务编号|taskState"));
                    // LastRowNum is the zero-based index of the last row, so Range(1, LastRowNum)
                    // visits every data row below the header.
                    Assert.That(Enumerable.Range(1, sheet.LastRowNum).Select(i => sheet.GetRow(i).GetCell(1).StringCellValue + ":" + sheet.GetRow(i).GetCell(10).StringCellValue),
                        Is.EquivalentTo(new[] { "S033-E1:已逾期", "S033-E2:未完成" }));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备管理_养护任务表 WHERE 计划ID = 33304");
            }
        }
    }
}
