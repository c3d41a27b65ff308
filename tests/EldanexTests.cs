/*
 * Tests two eldanex endpoints against SQL Server: the reporter list of an event type, and the
 * paged event boxes. Each test writes its own rows with Execute, calls the service over HTTP, and
 * checks the JSON or XML answer. The paging test deletes its rows by value before and after it
 * runs. The reporter test leaves its rows in place, which is why its names are random.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 047's services (rest/services/eldanex.svc): the reporters of event types (through the case manager's
    /// 工单事件配置表, each type's main table).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class EldanexTests
    {
        /// <summary>
        /// The reporters of an event type are those of its main table, each once; a type whose main table does not exist
        /// is answered with the database's error.
        /// </summary>
        [Test]
        public void AnEventTypesReportersAreThoseOfItsMainTable()
        {
            // A random eight-character suffix keeps each run's type apart from rows left by
            // earlier runs. The reporter name gets six.
            string type = "报告" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string reporter = "上报" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // This inserts two types. The first has 第三方施工事件表 as its main table. The second names a
            // table that does not exist. For example, type 报告1a2b3c4d gives type 报告1a2b3c4dX with
            // main table 无此表1a2b3c4d.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, '第三方施工事件表'), (@p1, @p2)", type, type + "X", "无此表" + type.Substring(2));
            // Both rows carry the same reporter, so an answer that listed the reporter twice would
            // fail the count of one below.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 上报人名称) VALUES (@p0, @p1), (@p2, @p1)", type + "-1", reporter, type + "-2");
            JToken reporters = JsonService.Get("eldanex", "GetReporters?eventTypes=" + JsonService.Q(type));
            // The shared table may hold reporters from earlier runs, so only this run's reporter
            // is counted.
            Assert.That(reporters["getMe"].Select(r => (string)r).Count(r => r == reporter), Is.EqualTo(1));
            JToken refused = JsonService.Get("eldanex", "GetReporters?eventTypes=" + JsonService.Q(type + "X"));
            // The missing main table comes back as status -0001 under say, with an empty getMe.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("-0001"));
            Assert.That(refused["getMe"], Is.Empty);
        }

        /// <summary>
        /// The event boxes answer the page asked for, in the order asked for, and count all the type's events.
        /// </summary>
        [Test]
        public void TheEventBoxesAnswerThePageAskedFor()
        {
            const string biz = "EL分页业务", flow = "EL分页流程", eventName = "EL分页事件";
            // The names and ids are fixed so that the cleanup statement can find every row by
            // value. The node's 活动ID equals start, so the FLOW_ROLE_PURVIEW row ties UserA to that
            // node.
            const int fid = 4701, start = 470101;
            string clean = "DELETE FROM 临时事件上报表 WHERE 事件名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p1; " +
                "DELETE FROM 工单流程配置表 WHERE 流程名称 = @p1; DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p2; DELETE FROM FLOWNODE WHERE 流程ID = @p3; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p3";
            // Clearing first removes rows left by a run that stopped before its finally block.
            Execute(clean, eventName, flow, start, fid);
            try
            {
                EnsureUsers();
                // 事件权限 holds the same 业务系统 that the requests pass as sysType. 临时事件上报表 is the main
                // table that receives the three events.
                Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, N'临时事件上报表', N'事件地址', N',业务系统', 1, 0)", eventName, biz);
                Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html'); INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p1, @p0)", flow, eventName);
                Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'EL', N'测试', 0, 1, 2031)", fid, flow);
                Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'上报', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", start, fid);
                Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", start, UserA);
                // The three events are a day apart. Sorted by 上报时间 descending they run EL-P3,
                // EL-P2, EL-P1, so page 2 of size 2 holds only EL-P1 while totalRcdNum stays 3.
                Execute("INSERT INTO 临时事件上报表 (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 事件地址) VALUES " +
                    "('EL-P1', @p0, N'待处理', N'EL甲', '2031-01-01 08:00:00', N'EL站', 0, N'长江路1号'), ('EL-P2', @p0, N'待处理', N'EL甲', '2031-01-02 08:00:00', N'EL站', 0, N'长江路2号'), " +
                    "('EL-P3', @p0, N'待处理', N'EL甲', '2031-01-03 08:00:00', N'EL站', 0, N'长江路3号')", eventName);

                foreach (string box in new[] { "GetEventBoxWithThrid", "GetEventBoxByStatus" })
                {
                    XElement page = XElement.Parse(Site.Get("/rest/services/eldanex.svc/" + box + "?isOver=&pageSize=2&pageIndex=2&sortFields=" + JsonService.Q("上报时间") + "&direction=desc&userID=" + UserA +
                        "&businessType=" + JsonService.Q(biz) + "&eventState=&eventName=&eventInfo=&station=&reportDepart=&reporter=&dateFrom=&dateTo=&area=&sysType=" + JsonService.Q("业务系统") + "&timeType="));
                    // Elements are matched by local name, so the checks do not depend on the
                    // answer's XML namespace.
                    Assert.That(page.Descendants().Single(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), page.ToString());
                    Assert.That(page.Descendants().Where(e => e.Name.LocalName == "EventCode").Select(e => e.Value), Is.EqualTo(new[] { "EL-P1" }), box + ": " + page);
                    Assert.That(page.Descendants().Single(e => e.Name.LocalName == "totalRcdNum").Value, Is.EqualTo("3"), box);
                }
            }
            finally
            {
                Execute(clean, eventName, flow, start, fid);
            }
        }
    }
}
