/*
 * Sets up a temporary emergency-report configuration and checks that PostEmergencyData turns each
 * reported item into an event row and a work order handed on to the receiving user.
 * EmergencyConfiguration must run first. It rebuilds the event and order tables and replaces every
 * configuration row for this event and flow, so repeated runs leave exactly one of each. The test
 * then reports by GET and by form POST, and checks that code 1001 comes back when the user or the
 * item list is missing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 300's emergency reports (PostEmergencyData): each item an event of 302's case management (抢险任务上报, in the
    /// tests' event table) and a work order of the flow 抢险任务 handed on from its 派单 step.
    /// </summary>
    public partial class ValsaTixTests
    {
        /// <summary>
        /// Names of the two tables the configuration creates. Both are dropped and rebuilt on every
        /// run, so rows from earlier runs never reach the lookups by GIS编号.
        /// </summary>
        const string EmergencyEvents = "EM_抢险事件表", EmergencyOrders = "EM_抢险工单表";

        private static void EmergencyConfiguration()
        {
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EmergencyEvents);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EmergencyOrders);
            WorkflowData.Execute("CREATE TABLE " + EmergencyEvents + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                                 "上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), GIS图层 nvarchar(50), GIS编号 varchar(50), 任务描述 nvarchar(200), 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50))");
            WorkflowData.Execute("CREATE TABLE " + EmergencyOrders + " (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 处理意见 nvarchar(200))");
            foreach (string table in new[] { "工单事件配置表", "工单事件流程配置表" })
                WorkflowData.Execute("DELETE FROM " + table + " WHERE 事件名称 = N'抢险任务上报'");
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'抢险任务'");
            WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'抢险任务'");
            // Binds the event to the events table, named as its main table, and the next row links
            // the event to the flow 抢险任务.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务编码, 业务类型, 事件主表, 事件权限, 是否计入在办) VALUES (N'抢险任务上报', 'QX', N'抢险', @p0, N',业务系统', 1)", EmergencyEvents);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'抢险任务上报', N'抢险任务')");
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'抢险任务', 'case.html')");
            // The 派单 node writes the field 处理意见 into the order table, and the field row below
            // describes that column for the node's form group.
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'抢险任务', N'派单', N'派单', @p0, N'处理意见')", EmergencyOrders);
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", EmergencyOrders);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'处理意见', N'处理意见', N'派单', N'文本', N'文本框', 0, '', 1, 1)", EmergencyOrders);
            ValsaTixData.Flow("抢险任务", 9671, "派单", "处理");
        }

        [Test]
        public void AnEmergencyIsReportedAsAnEventAndItsWorkOrderSentOn()
        {
            EmergencyConfiguration();
            // param is a JSON array of items, each with a GIS layer, a GIS number and a position.
            // The one item here yields one event row.
            string param = JsonConvert.SerializeObject(new[] { new { GISLayer = "阀门", GISNo = "FM-9", position = "10,20" } });
            JToken status = Get("PostEmergencyData?param=" + System.Uri.EscapeDataString(param) + "&UserID=" + UserA + "&reporter=测试甲&Opinion=" + System.Uri.EscapeDataString("阀门漏气") + "&Undertakeman=967102/" + UserB);
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), status.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 任务描述 FROM " + EmergencyEvents + " WHERE GIS编号 = 'FM-9'"), Is.EqualTo("阀门漏气"));
            // The work order is found through the flow state table by the event number of the
            // reported item.
            string order = (string)WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = (SELECT 事件编号 FROM " + EmergencyEvents + " WHERE GIS编号 = 'FM-9')");
            Assert.That(ProjectFlowData.Holder(order), Is.EqualTo(WorkflowData.UserB), "handed on from 派单");

            string form = "param=" + System.Uri.EscapeDataString(JsonConvert.SerializeObject(new[] { new { GISLayer = "管线", GISNo = "GX-3", position = "1,2" } })) + "&UserID=" + UserA + "&reporter=x&Opinion=" + System.Uri.EscapeDataString("管线破损") + "&Undertakeman=967102/" + UserB;
            Assert.That((string)Parse("PostEmergencyData", Site.Post(Svc + "PostEmergencyData?f=json", form, "application/x-www-form-urlencoded"))["statusCode"], Is.EqualTo("0000"));
            // The form-posted report with its own GIS number adds exactly one event row.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + EmergencyEvents + " WHERE GIS编号 = 'GX-3'"), Is.EqualTo(1));

            Assert.That((string)Get("PostEmergencyData?param=" + System.Uri.EscapeDataString(param) + "&UserID=0&reporter=&Opinion=&Undertakeman=")["statusCode"], Is.EqualTo("1001"), "no user");
            Assert.That((string)Get("PostEmergencyData?param=&UserID=" + UserA + "&reporter=&Opinion=&Undertakeman=")["statusCode"], Is.EqualTo("1001"), "no item");
        }
    }
}
