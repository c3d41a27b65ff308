/*
 * Tests load the mobile plug-in the way the program does, from Assembly.xml under group "Mobile",
 * and call its methods in this process. Results are checked against rows that WorkflowData writes
 * to or reads from SQL Server. Each test seeds its own rows under fixed ids or GUID-derived keys,
 * and deletes earlier copies first where reruns would otherwise collide. Mobile() builds a new
 * instance for every call, so only the database carries state from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NUnit.Framework;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia_MapGISCitySvr_Mobile;
using Plug.Mobile;

namespace CityInterface.Tests
{
    /// <summary>
    /// 259_PlugMobile (Plug.Mobile), the mobile service's plug-in, loaded as the program loads it (Assembly.xml,
    /// group Mobile). No part holds the mobile service that calls it, so its jobs are tried in this process on the
    /// SQL Server stand-in (its tables in schema/259_PlugMobile.sql and 315's).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PlugMobileTests
    {
        /// <summary>
        /// Resolved two folders above the test output folder, so the tests must run from the build
        /// output folder. It is computed once, when the class is first used.
        /// </summary>
        private static readonly string AssemblyXml = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..",
            "ConfCenter", "CityInterface", "Assembly", "CityInterface", "Assembly.xml"));

        private static MobileFactory Mobile()
        {
            // The cast to MobileFactory throws InvalidCastException if the configured plug-in is
            // some other IMobileFactory type.
            return (MobileFactory)AssemblyTool.IPlugInstance<IMobileFactory>(AssemblyXml, "Mobile", "");
        }

        [Test]
        public void AMessageIsSentToEachPatrollerNamedAndReadOnce()
        {
            WorkflowData.EnsureUsers();
            // Clears earlier messages for both patrollers so the read-once counts below start from
            // nothing.
            WorkflowData.Execute("DELETE FROM PATROLSHORTMESSAGE WHERE PATROLERID IN (95911, 95912)");
            // Recipients are one comma-separated string of ids, and UserA is the sender.
            Assert.That(Mobile().SendMessage("管线巡检路线调整", WorkflowData.UserA.ToString(), "95911,95912"), Is.EqualTo("发送成功"));

            DataTable first = Mobile().GetShortMessage(95911).Tables[0];
            // Each row carries the text with the sender's name (名称), here the name given to UserA.
            Assert.That(first.Rows.Cast<DataRow>().Select(r => r["MSG_DETAIL"] + " " + r["名称"]), Is.EqualTo(new[] { "管线巡检路线调整 测试甲" }));
            // The first read consumes the message, so a second read for 95911 returns no rows.
            Assert.That(Mobile().GetShortMessage(95911).Tables[0].Rows.Count, Is.EqualTo(0), "read once");
            // Reading 95911's copy does not touch 95912's, which is still unread.
            Assert.That(Mobile().GetShortMessage(95912).Tables[0].Rows.Count, Is.EqualTo(1));
        }

        [Test]
        public void APhotosRecordIsKeptAtItsTimeOrNowForATimeThatIsNone()
        {
            // Format "N" gives 32 hex digits with no hyphens, a key unique to this run.
            string guid = Guid.NewGuid().ToString("N");
            Status kept = Mobile().InsertPhotoInfo(guid, "阀门井.jpg", "井盖破损", "2024-03-05 08:30:00");
            Assert.That(kept.StatusCode, Is.EqualTo("0000"), kept.Message);
            // The time string is parsed and stored in the TIME column.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT TIME FROM PHOTOINFO WHERE GUID = @p0", guid)), Is.EqualTo(new DateTime(2024, 3, 5, 8, 30, 0)));

            string other = Guid.NewGuid().ToString("N");
            // A time that cannot be parsed is not refused: the record still succeeds.
            Assert.That(Mobile().InsertPhotoInfo(other, "b.jpg", "", "不是时间").StatusCode, Is.EqualTo("0000"));
            // The stored time falls back to now, and five minutes of slack covers clock drift
            // between the test and the database.
            Assert.That((DateTime.Now - Convert.ToDateTime(WorkflowData.Scalar("SELECT TIME FROM PHOTOINFO WHERE GUID = @p0", other))).TotalMinutes, Is.LessThan(5));
        }

        [Test]
        public void AReportedEventIsReadByItsCaseAndAnUnknownCaseGivesNothing()
        {
            // "PM-" plus 8 hex characters gives a case number unique to this run.
            string caseNo = "PM-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("DELETE FROM EVENTTYPE WHERE EVENT_TYPEID = '95901'");
            // Event type 95901 is recreated so its EVENT_TYPE text is known.
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (95901, N'管线漏水', N'巡检')");
            WorkflowData.Execute("INSERT INTO EVENTINFO (EVENT_SOURCE, REPORT_Time, EVENT_TYPEID, EVENTDESC, EVENTADDR, REPORTERID, REPORTER, CASENO, PATROLPOSITION) " +
                                 "VALUES (N'巡检', '2024-04-01 09:00:00', '95901', N'路面渗水', N'人民路12号', '9501', N'测试甲', @p0, '120.5,30.25')", caseNo);

            FlowReportInfo info = Mobile().GetFlowReportedInfo(caseNo);
            // EventSource comes back as EVENTTYPE.EVENT_TYPE ("管线漏水"), not as
            // EVENTINFO.EVENT_SOURCE ("巡检").
            Assert.That(new[] { info.EventSource, info.EventDesc, info.EventAddr, info.Reporter, info.CaseNo, info.Position },
                Is.EqualTo(new[] { "管线漏水", "路面渗水", "人民路12号", "测试甲", caseNo, "120.5,30.25" }));
            // REPORTERID is inserted as the string '9501' and read back as the int 9501.
            Assert.That(info.ReporterId, Is.EqualTo(9501));
            Assert.That(Convert.ToDateTime(info.ReportTime), Is.EqualTo(new DateTime(2024, 4, 1, 9, 0, 0)));

            // An unknown case gives an object with a null CaseNo, not null and not an exception.
            Assert.That(Mobile().GetFlowReportedInfo("PM-none").CaseNo, Is.Null);
        }

        [Test]
        public void LandmarkChecksAreKeptAndNoneIsRefused()
        {
            // A unique checker name lets the count below see only this run's rows.
            string checker = "PM" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var checks = new List<FastSlowCheckInfo>
            {
                new FastSlowCheckInfo { CircleNo = 3, Axis = "A1", StartTime = "2024-05-01 10:00", Checker = checker },
                new FastSlowCheckInfo { CircleNo = 4, Axis = "A2", StartTime = "2024-05-01 11:00", Checker = checker }
            };
            Assert.That(Mobile().UploadFastSlowCheckInfo67(checks), Is.EqualTo("成功"));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FastSlowRecords WHERE CHECKER = @p0", checker)), Is.EqualTo(2));
            // An empty list is refused with the failure text.
            Assert.That(Mobile().UploadFastSlowCheckInfo67(new List<FastSlowCheckInfo>()), Is.EqualTo("失败"));
        }

        [Test]
        public void APatrollersOwnTasksAreTheCurrentStepsHeHolds()
        {
            // The engine's settings, as the program has them (web/fx_apps/CityInterface/conf), from this process's folder (tests/bin).
            ZalraVia.Configuration.DefaultConfig.Config_Path = "../../web/fx_apps/CityInterface/conf/SysDictionary.Config";
            // Runs OfflineTaskEditTests' flow setup so the offline task flow exists.
            new OfflineTaskEditTests().OfflineTaskFlow();
            // Creates a task through the REST service and reads its caseNO from the JSON answer.
            string caseNo = (string)Newtonsoft.Json.Linq.JToken.Parse(Site.Get("/Services/Peldavia_MapGISCitySvr_OfflineTaskEdit/REST/OfflineTaskEditREST.svc/createOfflineEditTask?userId=" +
                WorkflowData.UserA + "&taskName=" + Uri.EscapeDataString("移动巡检任务") + "&taskState=new&option=" + Uri.EscapeDataString("请尽快") + "&quyu=a"))["caseNO"];
            // The EVENTINFO row for the case supplies the task's Position.
            WorkflowData.Execute("INSERT INTO EVENTINFO (CASENO, PATROLPOSITION) VALUES (@p0, '12.5,40')", caseNo);
            DataSet own = Mobile().GetOwnTask(WorkflowData.UserA);
            Assert.That(own, Is.Not.Null);
            // Single throws if the case is listed zero times or more than once.
            DataRow task = own.Tables[0].Rows.Cast<DataRow>().Single(r => (string)r["CaseNo"] == caseNo);
            Assert.That(new[] { task["FlowName"], task["ActiveName"], task["CaseName"], task["Opinion"], task["SysCode"], task["Position"] },
                Is.EqualTo(new[] { "离线任务", "离线编辑", "移动巡检任务", "请尽快", "测试", "12.5,40" }));
            // Someone who holds no step gets null, not an empty DataSet.
            Assert.That(Mobile().GetOwnTask(95999), Is.Null, "one who holds no step has no task list");
        }

        [Test]
        public void ThePatrolPlanTablesOfAnAreaTypeAreListed()
        {
            WorkflowData.Execute("DELETE FROM PTMTTBL WHERE 区域类型 IN (N'片区PM', N'管线PM')");
            // Three plan rows: the expected one, one marked as having subclasses (有无子类 = 1), and
            // one of another area type.
            WorkflowData.Execute("INSERT INTO PTMTTBL (计划表名, 计划别名, 是否需反馈, 区域类型, 有无子类) VALUES ('PLAN_VALVE', N'阀门巡检', 1, N'片区PM', 0)");
            WorkflowData.Execute("INSERT INTO PTMTTBL (计划表名, 计划别名, 是否需反馈, 区域类型, 有无子类) VALUES ('PLAN_GROUP', N'分组', 0, N'片区PM', 1)");
            WorkflowData.Execute("INSERT INTO PTMTTBL (计划表名, 计划别名, 是否需反馈, 区域类型, 有无子类) VALUES ('PLAN_PIPE', N'管线巡检', 0, N'管线PM', 0)");

            var plans = Mobile().GetPatrolName("片区PM");
            // Only PLAN_VALVE is listed, so both the other area type and rows with subclasses are
            // left out. IsFeedback prints as 1.
            Assert.That(plans.Select(p => p.PlanName + " " + p.PlanAlias + " " + p.IsFeedback + " " + p.PlanType), Is.EqualTo(new[] { "PLAN_VALVE 阀门巡检 1 片区PM" }));
            // An unknown area type gives an empty list, not null.
            Assert.That(Mobile().GetPatrolName("无此类型"), Is.Empty);
        }
    }
}
