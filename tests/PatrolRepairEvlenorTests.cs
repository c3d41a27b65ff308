using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 167 MapgisCity_PatrolRepair_EVLENOR (Services/MapgisCity_PatrolRepair_EVLENOR/REST/PatrolRepairREST.svc): the hot line's work forms
    /// (its work form service, the HTTP stand-in's /evlenor/) taken in as repair events of 302's case manager, the hot line's link
    /// checked, and the dispatch and repair department statistics over the repair events and work orders, on rows the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolRepairEvlenorTests
    {
        private const string Svc = "/Services/MapgisCity_PatrolRepair_EVLENOR/REST/PatrolRepairREST.svc/";

        private static JObject Get(string operation)
        {
            return JObject.Parse(Site.Get(Svc + operation));
        }

        private static SmsGateway.BillForm Form(string task, string status)
        {
            var form = new SmsGateway.BillForm { Status = status };
            foreach (string field in new[] { "receiveTime", "receiveType", "receiveArea", "receiveContent", "receiveComment", "address", "contactName", "contactPhone", "customerID", "dealDepartment" })
                form.Fields[field] = field == "receiveTime" ? "2031-08-01 09:30:00" : field + "-" + task;
            form.Fields["taskID"] = task;
            form.Fields["receivePerson"] = "测试甲";
            return form;
        }

        [Test]
        public void TheHotLinesWorkFormsAreTakenInAsRepairEventsOnce()
        {
            EnsureUsers();
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'事件上报'");
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (N'事件上报', N'巡检维修', N'巡检维修事件表', N'事发地址', N',业务系统', 1)");
            string shifted = ProjectFlowData.Unique("RX"), dealt = ProjectFlowData.Unique("RX");
            var forms = new List<SmsGateway.BillForm> { Form(shifted, "SHIFT"), Form(dealt, "DEAL") };
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").BillService(forms))
            {
                Assert.That((string)Get("TestHotlineLink")["statusCode"], Is.EqualTo("0000"));
                Assert.That(JToken.Parse(Site.Get(Svc + "CodeConvertInfo")).ToString(), Does.Not.Contain("EX1003"));
                Assert.That(Scalar("SELECT 事件内容 + '/' + 事发地址 + '/' + 处理部门 FROM 巡检维修事件表 WHERE 事件编号 = @p0", shifted),
                    Is.EqualTo("receiveType-" + shifted + "/address-" + shifted + "/dealDepartment-" + shifted));
                Assert.That(Scalar("SELECT COUNT(*) FROM 巡检维修事件表 WHERE 事件编号 = @p0", dealt), Is.EqualTo(0), "a form the hot line does not hand on");
                Site.Get(Svc + "CodeConvertInfo");
                Assert.That(Scalar("SELECT COUNT(*) FROM 巡检维修事件表 WHERE 事件编号 = @p0", shifted), Is.EqualTo(1), "taken in once");
            }
            Assert.That((string)Get("TestHotlineLink")["statusCode"], Is.EqualTo("4001"), "the hot line unreachable");
        }

        [Test]
        public void DispatchesAndRepairDepartmentsAreCounted()
        {
            EnsureUsers();
            string code = ProjectFlowData.Unique("WX"), order = code + "-GD";
            Execute("INSERT INTO 巡检维修事件表 (事件编号, 上报时间, 上报人名称, 事件类型, 事件内容, 事发地址) VALUES (@p0, '2031-09-02 08:00:00', N'巡线员', N'漏水', N'阀门井漏水', N'江汉路')", code);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 是否结束) VALUES (@p0, @p1, 0)", code, order);
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) VALUES (@p0, N'派工', N'测试甲', '2031-09-02 09:00:00', 1)", order);
            Execute("INSERT INTO 一般维修工单表 (工单编号, 处理部门, 维修人员) VALUES (@p0, N'受理岗', N'测试乙')", order);
            Execute("UPDATE FLOW_GROUPS SET 类型 = 1 WHERE 机构ID = @p0", UserB);

            JObject dispatch = Get("GetDispatchInfo?pageSize=10&pageIndex=1&sortFields=事件编号&direction=desc&dateFrom=2031-09-01&dateTo=2031-09-03&dept=");
            JArray rows = JArray.Parse((string)dispatch["getMe"][0]);
            JToken row = rows.Single(r => (string)r["事件编号"] == code);
            Assert.That(new[] { (string)row["上报地址"], (string)row["处理人"] }, Is.EqualTo(new[] { "江汉路", "测试乙" }));
            Assert.That(Get("GetDispatchInfo?pageSize=10&pageIndex=1&sortFields=事件编号&direction=desc&dateFrom=2031-09-03&dateTo=2031-09-04&dept=")["getMe"], Is.Empty, "reported before");
            Assert.That(Get("GetMaintainDept")["getMe"].Select(d => (string)d), Does.Contain("审核岗"), "测试乙's unit");
        }
    }
}
