/*
 * Tests the selvovik routes against two databases: the main one through WorkflowData and the
 * WaterUser catalog through UserDb. Each test first drops or recreates the source and target
 * tables it checks, calls a route through Site, then reads back the rows the route wrote or the
 * error it answered. The customer service tests also seed dictionary and event configuration rows
 * and remove them in finally blocks, so a failing assert leaves no configuration behind for the
 * next test.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 024_CityServerSelvoVik at rest/services/selvovik.svc: the water user database (WaterUser, the
    /// "user" connection) synced from the billing system's view and the messages handed to the SMS
    /// system's table, both reached through the linked server OAORCL (tables the test puts in that
    /// database); the customer service system's orders (its views through MYSQL_LINK, in the main
    /// database) reported as events of 客服上报.
    /// </summary>
    [TestFixture]
    public class SelvoVikTests
    {
        private const string Service = "/rest/services/selvovik.svc/";

        /// <summary>
        /// Built once from WorkflowData's ConnectionString with only InitialCatalog changed, so
        /// server and credentials match the main database.
        /// </summary>
        private static readonly string WaterUser = new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "WaterUser" }.ConnectionString;

        private static object UserDb(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(WaterUser))
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Escapes query values such as the Chinese sender and message text.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void TheBillingSystemsMonthIsSyncedIntoTheMetersAndReadings()
        {
            // Dropping the source and both targets makes the first sync fail and the later counts
            // start from zero; the readings table is named after the current year.
            UserDb("DROP TABLE IF EXISTS V_FS_YHYSXXB; DROP TABLE IF EXISTS WaterMeterInfo; DROP TABLE IF EXISTS WaterUseInfo" + DateTime.Now.Year);
            JObject refused = JObject.Parse(Site.Get(Service + "ThirdParty/SyncUserData"));
            // With the source table missing, the route is expected to answer with an errMsg
            // instead of syncing.
            Assert.That((string)refused["errMsg"], Does.StartWith("获取营收数据失败"));

            // First day of the current month; rows whose SFYF equals it belong to the month being
            // synced.
            string month = DateTime.Now.ToString("yyyy-MM") + "-01";
            UserDb("CREATE TABLE V_FS_YHYSXXB (HH int, BZMC nvarchar(50), LXMC nvarchar(20), ZTMS nvarchar(20), ZBWZ nvarchar(100), LXR nvarchar(50), LXDH varchar(20), SBID int, CJ nvarchar(50), " +
                "YSZTMS nvarchar(20), BQCBR date, SQXZ int, BQXZ int, SCSL int, SFYF date, CBY nvarchar(20))");
            // Two rows carry this month and the third an old month, so only two meters are
            // expected in WaterMeterInfo.
            UserDb("INSERT INTO V_FS_YHYSXXB VALUES (2401, N'王一', N'居民', N'正常', N'长江路1号', N'王一', '13800002401', 7001, N'厂甲', N'正常', @p0, 10, 25, 15, @p1, N'抄表甲'), " +
                "(2402, N'王二', N'商业', N'正常', N'黄河路2号', N'王二', '13800002402', 7002, N'厂乙', N'正常', @p0, 50, 90, 40, @p1, N'抄表乙'), " +
                "(2403, N'王三', N'居民', N'正常', N'汉江路3号', N'王三', '13800002403', 7003, N'厂甲', N'正常', @p0, 1, 2, 1, '2001-01-01', N'抄表乙')",
                DateTime.Today, month);
            JObject synced = JObject.Parse(Site.Get(Service + "ThirdParty/SyncUserData"));
            Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), (string)synced["errMsg"]);
            Assert.That(UserDb("SELECT COUNT(*) FROM WaterMeterInfo"), Is.EqualTo(2), "this month's only");
            // The meter row joins BZMC as 用户名, SBID as 水表号, LXDH as the phone and the status 正常.
            Assert.That(UserDb("SELECT 用户名 + '|' + 水表号 + '|' + 主要联系电话 + '|' + 水表状态 FROM WaterMeterInfo WHERE 用户号 = '2402'"), Is.EqualTo("王二|7002|13800002402|正常"));
            string readings = "WaterUseInfo" + DateTime.Now.Year;
            // 用水量 is 40, which SCSL and the difference BQXZ - SQXZ = 90 - 50 both give for this
            // row.
            Assert.That(UserDb("SELECT 用水量 FROM " + readings + " WHERE 用户号 = '2402'"), Is.EqualTo(40));

            // Synced again after the reading changed: the month's reading is changed, not added.
            UserDb("UPDATE V_FS_YHYSXXB SET SCSL = 45, BQXZ = 95, BZMC = N'王二改' WHERE HH = 2402");
            Assert.That((string)JObject.Parse(Site.Get(Service + "ThirdParty/SyncUserData"))["statusCode"], Is.EqualTo("0000"));
            // Still one row for this user this year, so the second sync updates the month's
            // reading in place; 45 again matches both SCSL and 95 - 50.
            Assert.That(UserDb("SELECT COUNT(*) FROM " + readings + " WHERE 用户号 = '2402'"), Is.EqualTo(1));
            Assert.That(UserDb("SELECT 用水量 FROM " + readings + " WHERE 用户号 = '2402'"), Is.EqualTo(45));
            // The meter row follows the changed BZMC as well.
            Assert.That(UserDb("SELECT 用户名 FROM WaterMeterInfo WHERE 用户号 = '2402'"), Is.EqualTo("王二改"));
        }

        [Test]
        public void MessagesToTheUsersOfDevicesGoIntoTheSmsSystemsTable()
        {
            // Without GIS_TOSEND the first send is expected to answer success false with a msg.
            UserDb("DROP TABLE IF EXISTS GIS_TOSEND; DROP TABLE IF EXISTS SMSDATA");
            // phones, objectIds and userNo are parallel lists; each call appends its own content.
            string send = Service + "sample/0/SendMessageByAuxData?phones=13800002411,13800002412&objectIds=1,2&relationshipTableName=&userNo=2411,2412&sender=" + Q("调度") + "&content=";
            JObject refused = JObject.Parse(Site.Get(send + Q("停水通知一")));
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["msg"], Does.StartWith("数据添加至第三方数据库失败"));

            // Only GIS_TOSEND is created, as the table the route writes messages to.
            UserDb("CREATE TABLE GIS_TOSEND (ID int IDENTITY(1,1) PRIMARY KEY, MOBILE varchar(200), CONTENT nvarchar(2000), SENDTIME datetime, STATUS int, HH bigint)");
            JObject sent = JObject.Parse(Site.Get(send + Q("停水通知二")));
            Assert.That((bool)sent["success"], Is.True, sent.ToString());
            // One row per phone, so two rows for this message.
            Assert.That(UserDb("SELECT COUNT(*) FROM GIS_TOSEND WHERE CONTENT = N'停水通知二'"), Is.EqualTo(2));
            // userNo pairs with phones by position, so the second phone gets user 2412 in HH.
            Assert.That(UserDb("SELECT HH FROM GIS_TOSEND WHERE CONTENT = N'停水通知二' AND MOBILE = '13800002412'"), Is.EqualTo(2412));
            Assert.That(UserDb("SELECT COUNT(*) FROM GIS_TOSEND WHERE CONTENT = N'停水通知一'"), Is.EqualTo(0), "what the refused call left is not sent with another's");
            Assert.That(UserDb("SELECT COUNT(*) FROM SMSDATA WHERE CONTENT = N'停水通知二'"), Is.EqualTo(0));
        }

        [Test]
        public void TheCustomerServiceOrdersAreReportedOnceAndThoseWithoutAHandlerClosed()
        {
            EnsureUsers();
            // The customer service views are replaced by plain tables in the main database, so the
            // test controls their rows.
            Execute("DROP TABLE IF EXISTS V_CaseWo; DROP TABLE IF EXISTS V_Users; DROP TABLE IF EXISTS V_Words");
            Execute("CREATE TABLE V_CaseWo (CaseCode varchar(50), HandlerId varchar(20), CreateBy varchar(20), BusType nvarchar(20), ClassType int, ClassItem int, SourceType int, Area int, SubmitType int, " +
                "Address nvarchar(100), CustName nvarchar(50), ContactPhone varchar(20), SubmitCode varchar(20), AccountCode varchar(20), MeterCode varchar(20), Remark nvarchar(100), " +
                "ArriveTimeLmt varchar(20), CompleteTimeLmt varchar(20), CreateTime datetime, lat float, lng float)");
            Execute("CREATE TABLE V_Users (UserId varchar(20), UserName nvarchar(50), DeptName nvarchar(50))");
            Execute("CREATE TABLE V_Words (WordId int, WordContent nvarchar(50))");
            // The dictionary names 测试乙 under 领导调度人员, and the event row defines 客服上报 with 客服上报信息表
            // as its table.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (2402400, 2402401); INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (2402400, N'客服工单对接配置', '', -1), (2402401, N'领导调度人员', N'测试乙', 2402400)");
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'客服上报'; INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 事件权限, 是否上报, 是否发起) VALUES (N'客服上报', N'客服', 'KF', N'客服上报信息表', N',业务系统', 1, 0)");
            try
            {
                // With empty tables the route answers a JSON string starting 获取数据失败！; a successful
                // sync answers an empty string.
                Assert.That((string)JToken.Parse(Site.Get(Service + "SyncKeFuDataToGis")), Does.StartWith("获取数据失败！"), "no orders");

                Execute("INSERT INTO V_Users VALUES ('u1', N'测试甲', N'客服部'), ('u2', N'测试乙', N'调度部')");
                // Word IDs 1 to 5 are what the order's ClassType, ClassItem, SourceType, Area and
                // SubmitType point to.
                Execute("INSERT INTO V_Words VALUES (1, N'供水'), (2, N'无水'), (3, N'电话'), (4, N'东区'), (5, N'来电')");
                // Case code, handler and create time vary per order; the creator u1 supplies the
                // reporter's name and department.
                string order = "INSERT INTO V_CaseWo VALUES (@p0, @p1, 'u1', N'维修', 1, 2, 3, 4, 5, N'长江路9号', N'客户甲', '13800002421', '13800002421', 'A1', 'M1', N'无水', '2', '24', @p2, 0, 0)";
                Execute(order, "KF-0001", "u2", new DateTime(2031, 6, 1, 9, 0, 0));
                Assert.That((string)JToken.Parse(Site.Get(Service + "SyncKeFuDataToGis")), Is.Empty);
                // ClassType 1, ClassItem 2 and Area 4 become 供水, 无水 and 东区, and creator u1 becomes
                // 测试甲 of 客服部.
                Assert.That(Scalar("SELECT 反应类别 + '|' + 反应内容 + '|' + 反应区域 + '|' + 上报人名称 + '|' + 上报人部门 + '|' + 地址 FROM 客服上报信息表 WHERE 案件编号 = 'KF-0001'"),
                    Is.EqualTo("供水|无水|东区|测试甲|客服部|长江路9号"));
                // Handler u2 is 测试乙, the configured leader, so the event is left 待处理.
                Assert.That(Scalar("SELECT 事件状态 FROM 客服上报信息表 WHERE 案件编号 = 'KF-0001'"), Is.EqualTo("待处理"), "handled by a leader who dispatches it");

                // Without leaders configured, an order that names no handler is closed at once.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 2402401");
                // This order has an empty HandlerId.
                Execute(order, "KF-0002", "", new DateTime(2031, 6, 2, 9, 0, 0));
                Assert.That((string)JToken.Parse(Site.Get(Service + "SyncKeFuDataToGis")), Is.Empty);
                Assert.That(Scalar("SELECT 事件状态 FROM 客服上报信息表 WHERE 案件编号 = 'KF-0002'"), Is.EqualTo("直接关闭"));
                // The second sync saw KF-0001 again but added only KF-0002.
                Assert.That(Scalar("SELECT COUNT(*) FROM 客服上报信息表 WHERE 案件编号 IN ('KF-0001', 'KF-0002')"), Is.EqualTo(2), "each reported once");
            }
            finally
            {
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (2402400, 2402401); DELETE FROM 工单事件配置表 WHERE 事件名称 = N'客服上报'");
                Execute("DELETE FROM 客服上报信息表 WHERE 案件编号 IN ('KF-0001', 'KF-0002')");
                Execute("DROP TABLE IF EXISTS V_CaseWo; DROP TABLE IF EXISTS V_Users; DROP TABLE IF EXISTS V_Words");
            }
        }

        [Test]
        public void AnOrderWithoutAHandlerIsClosedAlsoWhenLeadersAreConfigured()
        {
            EnsureUsers();
            Execute("DROP TABLE IF EXISTS V_CaseWo; DROP TABLE IF EXISTS V_Users; DROP TABLE IF EXISTS V_Words");
            Execute("CREATE TABLE V_CaseWo (CaseCode varchar(50), HandlerId varchar(20), CreateBy varchar(20), BusType nvarchar(20), ClassType int, ClassItem int, SourceType int, Area int, SubmitType int, " +
                "Address nvarchar(100), CustName nvarchar(50), ContactPhone varchar(20), SubmitCode varchar(20), AccountCode varchar(20), MeterCode varchar(20), Remark nvarchar(100), " +
                "ArriveTimeLmt varchar(20), CompleteTimeLmt varchar(20), CreateTime datetime, lat float, lng float)");
            // Only the creator exists as a user here; the order below names no handler.
            Execute("CREATE TABLE V_Users (UserId varchar(20), UserName nvarchar(50), DeptName nvarchar(50)); INSERT INTO V_Users VALUES ('u1', N'测试甲', N'客服部')");
            Execute("CREATE TABLE V_Words (WordId int, WordContent nvarchar(50)); INSERT INTO V_Words VALUES (1, N'供水'), (2, N'无水'), (3, N'电话'), (4, N'东区'), (5, N'来电')");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (2402400, 2402401); INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (2402400, N'客服工单对接配置', '', -1), (2402401, N'领导调度人员', N'测试乙', 2402400)");
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'客服上报'; INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 事件权限, 是否上报, 是否发起) VALUES (N'客服上报', N'客服', 'KF', N'客服上报信息表', N',业务系统', 1, 0)");
            try
            {
                // The leader node is present, yet an order with an empty HandlerId is still
                // expected to close at once.
                Execute("INSERT INTO V_CaseWo VALUES ('KF-0003', '', 'u1', N'维修', 1, 2, 3, 4, 5, N'长江路9号', N'客户甲', '13800002421', '13800002421', 'A1', 'M1', N'无水', '2', '24', @p0, 0, 0)", new DateTime(2031, 6, 3, 9, 0, 0));
                Assert.That((string)JToken.Parse(Site.Get(Service + "SyncKeFuDataToGis")), Is.Empty);
                Assert.That(Scalar("SELECT 事件状态 FROM 客服上报信息表 WHERE 案件编号 = 'KF-0003'"), Is.EqualTo("直接关闭"));
            }
            finally
            {
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (2402400, 2402401); DELETE FROM 工单事件配置表 WHERE 事件名称 = N'客服上报'");
                Execute("DELETE FROM 客服上报信息表 WHERE 案件编号 = 'KF-0003'");
                Execute("DROP TABLE IF EXISTS V_CaseWo; DROP TABLE IF EXISTS V_Users; DROP TABLE IF EXISTS V_Words");
            }
        }
    }
}
