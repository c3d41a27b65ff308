/*
 * Checks the dorlelix event box, its workbook export, the cases' GIS view box and the handset
 * notices against rows each test inserts itself. The first test builds a whole configuration by
 * hand: an event type, its flow, one start node whose purview goes only to UserA, and one
 * temporary event. It then compares UserA's answers with UserB's refusals. Clean deletes by this
 * fixture's own names and IDs and runs both first and in finally, so a failed run leaves nothing
 * for the next. The second test uses a random user and its own connection row.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 025's boxes (rest/services/dorlelix.svc): the event box of the types a user dispatches with the partner units of the
    /// temporary, patrol and leak reports, its workbook, and the cases' GIS view box of those types.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DorleLixBoxTests
    {
        /// <summary>
        /// Clean deletes by exactly these business and flow names, so they must stay unique to this
        /// fixture.
        /// </summary>
        private const string Service = "/rest/services/dorlelix.svc/", Biz = "h025c业务", Flow = "h025c流程";
        /// <summary>
        /// Fid is the flow's ID and Start the activity ID of its only node. Clean removes the nodes
        /// and purviews by these.
        /// </summary>
        private const int Fid = 20253, Start = 2025301;

        private static string Q(string text)
        {
            // Query values carry Chinese text and commas, so each one is escaped to keep it intact
            // in the URL.
            return Uri.EscapeDataString(text);
        }

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string Value(XElement root, string name)
        {
            // Matches by local name, so namespaces are ignored. First throws when no element has
            // that name, which makes a missing field fail at the lookup.
            return root.Descendants().First(e => e.Name.LocalName == name).Value;
        }

        private static void Clean()
        {
            Execute("DELETE FROM 临时事件上报表 WHERE 事件编号 LIKE 'h025c%'");
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p1; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p1", Biz, Flow);
            // Removes the purview granted on the start node, then the flow's nodes and its control
            // row, all by the two IDs.
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", Start, Fid);
        }

        /// <summary>
        /// A temporary event of a type the user starts is listed with its partner unit and written to a workbook; a user who
        /// starts no flow of the type is refused both. The cases' GIS view box answers the type's page.
        /// </summary>
        [Test]
        public void TheEventBoxListsATemporaryEventWithItsPartnerUnitAndRefusesAUserWhoDispatchesNone()
        {
            Clean();
            try
            {
                EnsureUsers();
                // The event permission holds the same system name that the requests pass as
                // sysType.
                Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (N'临时事件', @p0, N'临时事件上报表', N'事件地址', N',业务系统', 1, 0)", Biz);
                Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html'); INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'临时事件', @p0)", Flow);
                Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'H25', N'测试', 0, 1, 2031)", Fid, Flow);
                Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'上报', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", Start, Fid);
                // Only UserA is granted the start node, which makes him the only user who
                // dispatches this type. UserB has no grant, so his requests are refused.
                Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", Start, UserA);
                // The single, undeleted temporary event. Its partner unit comes back in the box as
                // XZDW.
                Execute("INSERT INTO 临时事件上报表 (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 事件地址, 协作单位) VALUES ('h025c-1', N'临时事件', N'待处理', N'临报甲', '2031-01-01 08:00:00', N'h025c站', 0, N'长江路1号', N'h025c协作')");

                // Every filter parameter is sent even when empty. The same filter string serves
                // both the box and the export.
                string filter = "&businessType=" + Q(Biz) + "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&area=&sysType=" + Q("业务系统") + "&timeType=";
                XElement box = Get("EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&userID=" + UserA + filter);
                Assert.That(Value(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
                Assert.That(Value(box, "EventCode") + " " + Value(box, "XZDW"), Is.EqualTo("h025c-1 h025c协作"));
                // {0} takes the user ID through string.Format. A successful export names the
                // workbook in a string element.
                string export = "EventManage/ExportEventBoxInfo?pageSize=&pageIndex=&sortFields=&direction=&userID={0}" + filter + "&exportPageIndex=&exportPageSize=";
                XElement book = Get(string.Format(export, UserA));
                Assert.That(Value(book, "statusCode"), Is.EqualTo("0000"), book.ToString());
                Assert.That(Value(book, "string"), Does.EndWith(".xlsx"));

                // With UserB, both the box and the export answer status 1004.
                Assert.That(Value(Get("EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=&direction=&userID=" + UserB + filter), "statusCode"), Is.EqualTo("1004"));
                Assert.That(Value(Get(string.Format(export, UserB)), "statusCode"), Is.EqualTo("1004"));

                // The cases' GIS view box of the type (the event has no case yet); a sort by a column it has not is refused.
                string gis = "CaseManage/GetCaseOverGISviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields={0}&direction=desc&sysType=" + Q("业务系统") +
                    "&eventType=&businessType=" + Q(Biz) + "&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=";
                XElement page = Get(string.Format(gis, Q("上报时间")));
                // Status and count are concatenated: "0000" plus "0" gives "00000", meaning
                // success with no cases.
                Assert.That(Value(page, "statusCode") + Value(page, "totalRcdNum"), Is.EqualTo("00000"), page.ToString());
                // Sorting on a column the view lacks is refused with 1004.
                Assert.That(Value(Get(string.Format(gis, Q("h025c无此列"))), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                Clean();
            }
        }

        /// <summary>
        /// The handset's notices count a user's connections owed a check (碰通检测) and those whose valves he still has to
        /// operate (碰通阀门); another user's are not counted.
        /// </summary>
        [Test]
        public void TheHandsetsConnectionNoticesCountTheUsersOwnTasks()
        {
            // The user ID is drawn from a fixed range with a Guid-seeded Random, so repeated runs
            // pick different users. clean deletes that user's FLOW_USERS row.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(2000000, 2999999);
            Action clean = () =>
            {
                // Removes the event configuration by its ',H25C' permission and the connection by
                // its project name.
                Execute("DELETE FROM 工单事件配置表 WHERE 事件权限 = ',H25C'; DELETE FROM CIV_TOUCHPASS WHERE 工程名称 = 'h025c'");
                Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
            };
            clean();
            try
            {
                Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, "h025c检" + user);
                Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (N'碰通事件上报', N'H25C碰通', 'CIV_TOUCHPASS', N'工程名称', ',H25C', 1, 0)");
                // The connection is dated now and names the new user as both tester and valve
                // operator. Its 24-hour check and valve feedback are not done, so that user owes
                // one check and one valve task. The regulator operator is another name, and its
                // feedback is done.
                Execute(@"INSERT INTO CIV_TOUCHPASS (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 工程名称, 检测人员, 阀门调压人员, 调压器调压人员, 二十四小时检测, 一周复检, 阀门反馈状态, 调压器反馈状态, 调压器开通状态, 检测状态, 碰通日期)
                    VALUES ('h025c-1', N'碰通事件上报', N'待处理', N'报甲', @p0, 'h025c', @p1, @p1, N'h025c调', 0, 0, N'未完成', N'已完成', N'已完成', N'未完成', @p0)", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "h025c检" + user);
                // Loads the notifications XML and finds the DataList entry whose ModuleName equals
                // module. Returns that entry's Count text, or "none" when there is no such entry;
                // Single throws if DataList appears more than once.
                Func<int, string, string> count = (id, module) =>
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(Site.Get("/AldeLia/NewNotificationREST.svc/GetMyNotifications?userID=" + id + "&subSystem=" + Q("手持系统") + "&tag="));
                    XmlNode tip = doc.DocumentElement.ChildNodes.Cast<XmlNode>().Single(n => n.LocalName == "DataList").ChildNodes.Cast<XmlNode>()
                        .SingleOrDefault(t => t.ChildNodes.Cast<XmlNode>().Any(c => c.LocalName == "ModuleName" && c.InnerText == module));
                    return tip == null ? "none" : tip.ChildNodes.Cast<XmlNode>().Single(c => c.LocalName == "Count").InnerText;
                };
                Assert.That(count(user, "碰通检测") + "," + count(user, "碰通阀门"), Is.EqualTo("1,1"));
                // UserB is not named on the connection, so the count must differ from 1; "none" or
                // a count from other data both pass.
                Assert.That(count(UserB, "碰通检测"), Is.Not.EqualTo("1"));
            }
            finally
            {
                clean();
            }
        }
    }
}
