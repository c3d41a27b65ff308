/*
 * Exercises the maintenance case-management REST operations end to end. Each test seeds rows
 * through the statically imported WorkflowData helpers, then calls one operation under the shared
 * Service prefix with Site.Get. It parses the JSON with Newtonsoft and checks the payload and,
 * where the operation writes, the table itself. Random keys keep one run's rows apart from earlier
 * runs' rows, since nothing is deleted afterwards except the last test's flow configuration. That
 * last test drives a two-step case through CaseFlows and looks for the message row the flow hook
 * writes.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 057_CityServerMaintenanceDALRERO at rest/services/maintenance/dalrero.svc: a flow node's activity with a user's ID,
    /// and the meter centre's messages marked read.
    /// </summary>
    [TestFixture]
    public class DalreroTests
    {
        /// <summary>
        /// Operation names are appended straight after the trailing slash. Query values that carry
        /// Chinese text are escaped with Uri.EscapeDataString before they are joined in.
        /// </summary>
        private const string Service = "/rest/services/maintenance/dalrero.svc/CaseManage/";

        [Test]
        public void ANodesActivityComesWithTheUsersId()
        {
            // Random.Next(500000, 599999) yields 500000 through 599998. The same k serves as the
            // user's ID, the flow's ID and the node's activity ID, so the expected answer is
            // simply k, a slash and k again.
            int k = new Random().Next(500000, 599999);
            Execute("insert into FLOW_USERS (用户ID, 名称) values (@p0, @p1)", k, "表务员" + k);
            Execute("insert into FLOWCTRLTBL (流程ID, 流程名称) values (@p0, @p1)", k, "发表" + k);
            // @p0 appears twice, making the activity ID equal to the flow ID, so the node belongs
            // to the flow inserted just above; its literal name must match the nodeName sent
            // below.
            Execute("insert into FLOWNODE (活动ID, 流程ID, 节点名称) values (@p0, @p0, N'完善用户信息')", k);
            // The lookup goes by names, not IDs, and the flow and user names carry this run's k,
            // so only this run's rows can match.
            JObject found = JObject.Parse(Site.Get(Service + "getActiveAndUserID?flowName=" + Uri.EscapeDataString("发表" + k) + "&nodeName=" + Uri.EscapeDataString("完善用户信息") + "&userName=" + Uri.EscapeDataString("表务员" + k)));
            Assert.That((string)found["getMe"][0], Is.EqualTo(k + "/" + k));
            // Refused: a user who is not there.
            JObject refused = JObject.Parse(Site.Get(Service + "getActiveAndUserID?flowName=" + Uri.EscapeDataString("发表" + k) + "&nodeName=x&userName=" + Uri.EscapeDataString("无此人")));
            // A refusal comes back under say.statusCode instead of a getMe list. The node name x
            // does not matter here because the user is already unknown.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void AMeterCentreMessageIsMarkedRead()
        {
            string caseNo = "BW" + new Random().Next();
            Execute("insert into 表务中心消息表 (工单编号, 是否已读) values (@p0, 0)", caseNo);
            // The message ID is assigned by the table, so it is read back by the case number just
            // inserted.
            int id = Convert.ToInt32(Scalar("select ID from 表务中心消息表 where 工单编号 = @p0", caseNo));
            // Here statusCode sits at the top level of the answer, not under say. state=1 must
            // then show as 是否已读 = 1 in the row itself.
            Assert.That((string)JObject.Parse(Site.Get(Service + "updateNoticeState?id=" + id + "&state=1"))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToInt32(Scalar("select 是否已读 from 表务中心消息表 where ID = @p0", id)), Is.EqualTo(1));
            // No row has ID 0, so the same call must answer with a different status code.
            Assert.That((string)JObject.Parse(Site.Get(Service + "updateNoticeState?id=0&state=1"))["statusCode"], Is.EqualTo("4001"));
        }

        [Test]
        public void TheEngineeringLogsAndQualityOrdersAreListedAndDeleted()
        {
            string caseNo = "GC" + new Random().Next();
            Execute("insert into 工程现场上报表 (工单编号, 安全隐患描述, 上报人, 上报时间, 管道完成长度) values (@p0, N'沟槽未支护', N'甲', '2024-06-01 10:00:00', N'120')", caseNo);
            Execute("insert into 工程稽查日志表 (工单编号, 描述, 上报人, 上报时间) values (@p0, N'稽查正常', N'乙', '2024-06-02 10:00:00')", caseNo);
            Execute("insert into 工程类工程联系单日志表 (工单编号, 描述, 上报人, 上报时间) values (@p0, N'联系单', N'丙', '2024-07-01 10:00:00')", caseNo);
            // The template leaves {0}, {1} and {2} for dateFrom, dateTo and logSuper. projectNo
            // limits it to this run's case, and sorting by 上报时间 descending fixes the order checked
            // below.
            string logs = "getLogSuperviseInfo?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("上报时间") + "&direction=desc&flowName=&projectNo=" + caseNo + "&dateFrom={0}&dateTo={1}&logSuper={2}&logInfo=";
            // The June window takes the field report (the 1st) and the inspection log (the 2nd)
            // but not the contact sheet dated in July, so there are two records. The inspection
            // comes first because it is the later one.
            JObject june = JObject.Parse(Site.Get(Service + string.Format(logs, "2024-06-01", "2024-06-30", "")));
            Assert.That((int)june["totalRcdNum"], Is.EqualTo(2));
            Assert.That(june["getMe"].Select(l => (string)l["tableName"]), Is.EqualTo(new[] { "工程稽查日志表", "工程现场上报表" }));
            // Index 1 is the field report, whose 安全隐患描述 and 管道完成长度 come out as condition and
            // complatePro; the length stays the text 120.
            Assert.That((string)june["getMe"][1]["condition"], Is.EqualTo("沟槽未支护"));
            Assert.That((string)june["getMe"][1]["complatePro"], Is.EqualTo("120"));
            // With both dates empty and logSuper naming the contact-sheet table, only that table's
            // single row is returned.
            Assert.That(JObject.Parse(Site.Get(Service + string.Format(logs, "", "", Uri.EscapeDataString("工程类工程联系单日志表"))))["getMe"].Single()["reportMan"].ToString(), Is.EqualTo("丙"));

            Execute("insert into 质量监管工单表 (工单编号, 工程编号, 描述, 整改人) values (@p0, @p0, N'焊口不合格', N'丁')", caseNo);
            // Paging and sorting are left empty. logInfo holds only 焊口, a fragment of the stored
            // 焊口不合格, and exactly one match is expected.
            JObject quality = JObject.Parse(Site.Get(Service + "getGualityControlInfo?pageSize=&pageIndex=&sortFields=&direction=&flowName=&projectNo=" + caseNo + "&dateFrom=&dateTo=&logInfo=" + Uri.EscapeDataString("焊口")));
            string id = (string)quality["getMe"].Single()["ID"];
            // The same ID is deleted twice: the first call removes the order, so the repeated call
            // finds nothing and answers with another code.
            Assert.That((string)JObject.Parse(Site.Get(Service + "deleteQualityInfo?ID=" + id))["say"]["statusCode"], Is.EqualTo("0000"));
            // Refused: an order that is not there (any more).
            Assert.That((string)JObject.Parse(Site.Get(Service + "deleteQualityInfo?ID=" + id))["say"]["statusCode"], Is.EqualTo("1008"));
        }

        [Test]
        public void ACustomerIsReadFromTheBillingSystem()
        {
            string code = "KH" + new Random().Next();
            // The billing table keeps the balance as text. The reply's keys are the Chinese column
            // captions, so the five values are compared as strings in a fixed order.
            Execute("insert into da_khxx (KHH, KHMC, SJHM, TXDZ, ZHYE) values (@p0, N'李四', N'13700000000', N'东街1号', N'12.5')", code);
            JObject found = JObject.Parse(Site.Get(Service + "getUserInfoByUserCode?userCode=" + code));
            JToken user = found["getMe"].Single();
            Assert.That(new[] { (string)user["客户号"], (string)user["客户名称"], (string)user["手机号码"], (string)user["通讯地址"], (string)user["账户余额"] },
                Is.EqualTo(new[] { code, "李四", "13700000000", "东街1号", "12.5" }));
            // Refused: a customer the billing system does not know.
            Assert.That((string)JObject.Parse(Site.Get(Service + "getUserInfoByUserCode?userCode=" + code + "X"))["say"]["statusCode"], Is.EqualTo("1004"));
        }
    

        [Test]
        public void TheMetersInstalledAreListedWithTheirUsersProjectsAndABadSortIsRefused()
        {
            string k = "FB" + new Random().Next();
            // There are two meters with the same installer and size. k-1 is tied through user U+k
            // to new-install order k, and k-2 has no user, so 已关联 and 未关联 must each return one of
            // them.
            Execute("insert into 居民新装与改装工单表 (工单编号, 用户名) values (@p0, N'王五')", k);
            Execute("insert into 工程发表用户信息表 (水表用户号, 用户名, 用户手机, 工单编号) values (@p0, N'王五', N'13600000000', @p1)", "U" + k, k);
            Execute("insert into 工程发表单 (表身号, 水表口径, 装表人, 水表用户号) values (@p0, N'DN20', N'装表甲', @p1), (@p2, N'DN20', N'装表甲', null)", k + "-1", "U" + k, k + "-2");
            // MeterInfo=k matches both meter codes, which begin with k. {0} is left for
            // ConnectUser, and sorting by ID is what the refusal case replaces.
            string list = "getMeterHookInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&dateFrom=&dateTo=&ProjectType=&MeterUser=" + Uri.EscapeDataString("装表甲") +
                          "&ConnectUser={0}&MeterSize=DN20&MeterInfo=" + k;
            JToken hooked = JObject.Parse(Site.Get(Service + string.Format(list, Uri.EscapeDataString("已关联"))))["getMe"].Single();
            // The expected project type is the order table's name without its 工单表 ending.
            // projectName repeats the user name from that order.
            Assert.That(new[] { (string)hooked["meterCode"], (string)hooked["applyMan"], (string)hooked["projectName"], (string)hooked["projecttype"], (string)hooked["projectCode"] },
                Is.EqualTo(new[] { k + "-1", "王五", "王五", "居民新装与改装", k }));
            // With 未关联 only the meter whose 水表用户号 is null remains.
            Assert.That((string)JObject.Parse(Site.Get(Service + string.Format(list, Uri.EscapeDataString("未关联"))))["getMe"].Single()["meterCode"], Is.EqualTo(k + "-2"));
            // Refused: a sort by a column the list has not.
            Assert.That((string)JObject.Parse(Site.Get(Service + string.Format(list, "").Replace("sortFields=ID", "sortFields=NoSuchColumn")))["say"]["statusCode"], Is.EqualTo("1008"));
        }

        [Test]
        public void ACasesMetersAreListedAndOneSentIsTakenBackAndAnUnknownOneIsRefused()
        {
            string caseNo = "TB" + new Random().Next();
            // Only the 已发表 meter (T1, 赵六) counts as sent and can be taken back. The 已配表 meter T2
            // shows only in the full list.
            Execute("insert into 居民用户水表表 (工单编号, 申请人, 表身号, 水表状态) values (@p0, N'赵六', N'T1', N'已发表'), (@p0, N'钱七', N'T2', N'已配表')", caseNo);
            string query = "?pageSize=&pageIndex=&sortFields=&direction=&dateFrom=&dateTo=&caseNo=" + caseNo + "&userMeterInfo=";
            // Equivalence, because the full list's order is not fixed.
            Assert.That(JObject.Parse(Site.Get(Service + "getUserMeterInfo" + query))["getMe"].Select(m => (string)m["meterCode"]), Is.EquivalentTo(new[] { "T1", "T2" }));
            JToken sent = JObject.Parse(Site.Get(Service + "getBackUserMeterInfo" + query))["getMe"].Single();
            Assert.That((string)sent["applyMan"], Is.EqualTo("赵六"));
            // BackUserMeter takes the sent meter's ID from the listing. Afterwards that meter is
            // still the only one listed, now in state 退表中.
            Assert.That((string)JObject.Parse(Site.Get(Service + "BackUserMeter?ID=" + (int)sent["ID"]))["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)JObject.Parse(Site.Get(Service + "getBackUserMeterInfo" + query))["getMe"].Single()["meterState"], Is.EqualTo("退表中"));
            // Refused: a meter that is not there.
            Assert.That((string)JObject.Parse(Site.Get(Service + "BackUserMeter?ID=0"))["say"]["statusCode"], Is.EqualTo("1004"));
        }
    

        /// <summary>The part's flow hook (CityServer.Maintenance.DALRERO.dll, the 接口配置 of 故障调表): a fault meter change handed on
        /// from 营业部验收 tells the meter centre (表务中心消息表: the order's user and the site's pictures, video and feedback), once for
        /// the order; a hand-on from another node tells nothing.</summary>
        [Test, Category("SqlServer")]
        public void AFaultMeterChangePassedByTheBusinessOfficeTellsTheMeterCentreOnce()
        {
            // The flow ID, event name, flow name and event table are fixed, so finally removes the
            // configuration rows to let the next run configure them again.
            const int flow = 5701;
            const string eventName = "故障调表057", flowName = "故障调表", events = "D57_故障调表事件表";
            // The event table is created only when OBJECT_ID finds none, so the table and its rows
            // outlive each run.
            Execute("IF OBJECT_ID('" + events + "') IS NULL CREATE TABLE " + events + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 事件状态 nvarchar(20), 是否删除 int)");
            CaseFlows.Make(flow, flowName, new[] { "现场调表", "营业部验收", "归档" }, "AAB");
            CaseFlows.Configure(eventName, events, flowName, "CityServer.Maintenance.DALRERO.dll", "故障调表工单表", "现场调表", "反馈备注", "营业部验收", "反馈备注");
            try
            {
                string eventCode = "TB" + new Random().Next(100000, 999999);
                Execute("insert into " + events + " (事件编号, 事件状态, 是否删除) values (@p0, N'处理中', 0)", eventCode);
                string caseNo = CaseFlows.Open(flow, eventCode, eventName, flowName);
                // The order row goes in after Open because it needs the case number Open returns.
                // Its user, picture and video are what the message is expected to carry.
                Execute("insert into 故障调表工单表 (工单编号, 事件名称, 用户名, 用户号, 现场图片, 拆表视频) values (@p0, @p1, N'周八', N'U8', N'a.jpg', N'b.mp4')", caseNo, eventName);
                // An empty errMsg in the raw reply marks success; the whole reply is the failure
                // message.
                string first = CaseFlows.Step(flowName, "现场调表", caseNo, eventCode, eventName, events, UserA, CaseFlows.Activity(flow, 1), UserA, "反馈备注", "表已换");
                Assert.That(first, Does.Contain("\"errMsg\":\"\""), first);
                // No message yet: a hand-on from 现场调表 must not reach the meter centre.
                Assert.That(Scalar("select count(*) from 表务中心消息表 where 工单编号 = @p0", caseNo), Is.EqualTo(0), "not from 现场调表");
                string passed = CaseFlows.Step(flowName, "营业部验收", caseNo, eventCode, eventName, events, UserA, CaseFlows.Activity(flow, 2), UserB, "反馈备注", "验收通过");
                Assert.That(passed, Does.Contain("\"errMsg\":\"\""), passed);
                // The columns are joined with | into one string, and in SQL Server a null in any
                // of them makes the whole value null. Expected: user 周八, 拆表视频 as 现场视频, this step's
                // feedback 验收通过, the event name (not the flow name) as 流程名称, and unread 0.
                Assert.That(Scalar("select 用户名 + '|' + 现场视频 + '|' + 现场反馈 + '|' + 流程名称 + '|' + CAST(是否已读 AS varchar(2)) from 表务中心消息表 where 工单编号 = @p0", caseNo),
                    Is.EqualTo("周八|b.mp4|验收通过|" + eventName + "|0"));
            }
            finally
            {
                // Only configuration rows are removed; the case, the order and the message stay.
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", flowName, eventName);
            }
        }
    }
}
