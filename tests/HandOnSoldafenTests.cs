/*
 * Exercises the soldafen feedback-form operation against a throwaway feedback table, its field
 * configuration, and a device feedback configuration that ties a layer, flow and node to that
 * table. Clean drops the table and deletes both configuration rows; it runs before and after the
 * test, so a rerun starts empty. Form builds the GET query with escaped values, and Value reads
 * one field's value out of the first group of the returned getMe list.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 077's operations handed on to a same-named member of another part (rest/services/soldafen.svc).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HandOnSoldafenTests
    {
        private const string Table = "R77反馈表", Layer = "R77阀门";

        private static void Clean()
        {
            Execute("DROP TABLE IF EXISTS " + Table);
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0; DELETE FROM 工单设备反馈配置表 WHERE 图层名称 = @p1", Table, Layer);
        }

        /// <summary>
        /// A feedbackID of 0 asks for an empty form. defaultParam is a field:value pair that is
        /// written over whatever the row holds.
        /// </summary>
        private static JObject Form(string layer, string feedbackID, string defaultParam)
        {
            return JObject.Parse(Site.Get("/rest/services/soldafen.svc/GetFeedbackTableInfo?layerName=" + Uri.EscapeDataString(layer) + "&flowName=" +
                Uri.EscapeDataString("R77流程") + "&nodeName=" + Uri.EscapeDataString("R77节点") + "&feedbackID=" + feedbackID + "&defaultParam=" + Uri.EscapeDataString(defaultParam)));
        }

        private static string Value(JObject form, string field)
        {
            // Single throws if the field is missing or repeated in the first group, so a wrong
            // field set fails loudly.
            return (string)form["getMe"][0]["Values"].Single(v => (string)v["FieldName"] == field)["FieldValue"];
        }

        /// <summary>
        /// A layer's feedback form (302's FlowConfigOper) comes empty or with its feedback row, the defaults written over
        /// it; a layer with no feedback configuration is refused.
        /// </summary>
        [Test]
        public void ALayersFeedbackFormComesWithItsRowAndDefaultsAndNeedsItsConfiguration()
        {
            Clean();
            try
            {
                Execute("CREATE TABLE " + Table + " (ID int IDENTITY(1,1) PRIMARY KEY, 压力 nvarchar(50), 备注 nvarchar(200))");
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES " +
                        "(@p0, N'压力', N'压力', N'反馈', N'文本', N'文本框', 0, '', 1, 1), (@p0, N'备注', N'备注', N'反馈', N'文本', N'文本框', 0, '', 1, 2)", Table);
                Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 流程名称, 节点名称, 反馈表名, 字段集, 是否删除) VALUES (@p0, N'R77流程', N'R77节点', @p1, N'压力,备注', 0)", Layer, Table);
                Execute("INSERT INTO " + Table + " (压力, 备注) VALUES ('0.4', N'已查')");
                // The new row's id is the table's largest, because the table was created empty
                // just above.
                string id = Convert.ToString(Scalar("SELECT MAX(ID) FROM " + Table));

                JObject fresh = Form(Layer, "0", "备注:新");
                Assert.That((string)fresh["say"]["statusCode"], Is.EqualTo("0000"));
                Assert.That(new[] { Value(fresh, "压力"), Value(fresh, "备注") }, Is.EqualTo(new[] { "", "新" }));
                // Worked case: the row holds 0.4 and 已查, and the default 压力:0.5 replaces only 压力,
                // so the form shows 0.5 with the stored remark.
                JObject filled = Form(Layer, id, "压力:0.5");
                Assert.That(new[] { Value(filled, "压力"), Value(filled, "备注") }, Is.EqualTo(new[] { "0.5", "已查" }));
                // A layer with no row in 工单设备反馈配置表 is refused with its own status code.
                Assert.That((string)Form("R77无配置", "0", "备注:新")["say"]["statusCode"], Is.EqualTo("4001"));
            }
            finally
            {
                Clean();
            }
        }
    }
}
