/*
 * Tests the solvevex service in one ordered test. First it syncs billing customers and readings
 * into the meter and reading tables, then it updates reading cycles, and then it fills in meter
 * coordinates from a layer's feature table. Each step sets up rows through WorkflowData, calls an
 * endpoint through Site.Get and checks the stored rows with scalar queries. Each step relies on
 * the rows left by the one before. The meter rows added for the coordinate step are removed in a
 * finally block.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 045_CityServerSOLVEVEX at rest/services/solvevex.svc: the water user platform's meters and
    /// readings (the usercharge connection's WaterMeterInfo and WaterUseInfoyyyy) synced from the billing
    /// system's customers and readings (zd_yhxx, zd_cbxx, which the test puts in that database, where the
    /// SQL Server stand-in answers the linked server's OPENQUERY), and the meters' places taken from
    /// a layer's class table in the GIS database.
    /// </summary>
    [TestFixture]
    public class SolvevexTests
    {
        private const string Service = "/rest/services/solvevex.svc/";

        /// <summary>
        /// A short name for WorkflowData.Scalar, used for the billing, meter and reading tables.
        /// </summary>
        private static object UserDb(string sql, params object[] values)
        {
            return WorkflowData.Scalar(sql, values);
        }

        /// <summary>
        /// preMonth is always sent empty, and the JSON answer carries statusCode and errMsg.
        /// </summary>
        private static JObject Sync(string date)
        {
            return JObject.Parse(Site.Get(Service + "ThirdParty/SyncUserData?date=" + date + "&preMonth="));
        }

        [Test]
        public void TheBillingSystemsCustomersAndTheMonthsReadingsAreSyncedAndTheirCyclesAndPlacesUpdated()
        {
            // The billing tables and the year's reading table are dropped first, so the first sync
            // finds nothing to read and answers EX1001.
            UserDb("DROP TABLE IF EXISTS zd_yhxx; DROP TABLE IF EXISTS zd_cbxx; DROP TABLE IF EXISTS WaterUseInfo2037; DELETE FROM WaterMeterInfo WHERE 用户号 IN ('4501', '4502', '4503')");
            JObject refused = Sync("2037-05-10");
            Assert.That((string)refused["statusCode"], Is.EqualTo("EX1001"));
            Assert.That((string)refused["errMsg"], Does.StartWith("获取营收数据失败"), "no billing system to read");

            UserDb("CREATE TABLE zd_yhxx (户号 int, 户名 nvarchar(50), 用户类型 nvarchar(20), 用户状态 nvarchar(20), 用户地址 nvarchar(100), 联系人 nvarchar(50), 联系电话 varchar(20), " +
                "表身号 int, 水表厂家 nvarchar(50), 水表状态 nvarchar(20), 所属公司 int, 所属营业所 nvarchar(50), 表册号 varchar(20), 抄表员 nvarchar(50), 抄表周期 nvarchar(20))");
            UserDb("CREATE TABLE zd_cbxx (户号 int, 所属公司 int, 本期抄表日 datetime, 上期行至 int, 本期行至 int, 实用水量 int, 抄表员 nvarchar(50), 抄表周期 nvarchar(20))");
            UserDb("INSERT INTO zd_yhxx VALUES (4501, N'张一', N'居民', N'正常', N'长江路1号', N'张一', '13800004501', 9001, N'厂甲', N'正常', 1, N'一所', 'B1', N'抄表甲', N'单月'), " +
                "(4502, N'李二', N'商业', N'正常', N'黄河路2号', N'李二', '13800004502', 9002, N'厂乙', N'正常', 1, N'一所', 'B1', N'抄表甲', N'双月')");
            // Customer 4501 has two readings a month apart, and 4502 has none.
            UserDb("INSERT INTO zd_cbxx VALUES (4501, 1, '2037-05-12', 100, 130, 30, N'抄表甲', N'5月'), (4501, 1, '2037-04-12', 80, 100, 20, N'抄表甲', N'4月')");

            JObject synced = Sync("2037-05-10");
            Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), (string)synced["errMsg"]);
            Assert.That(UserDb("SELECT COUNT(*) FROM WaterMeterInfo WHERE 用户号 IN ('4501', '4502')"), Is.EqualTo(2));
            // The meter row takes its name, meter number, phone, book and cycle from the
            // customer's billing row.
            Assert.That(UserDb("SELECT 用户名 + '|' + 水表号 + '|' + 主要联系电话 + '|' + 表册号 + '|' + 抄表周期 FROM WaterMeterInfo WHERE 用户号 = '4501'"), Is.EqualTo("张一|9001|13800004501|B1|单月"));
            Assert.That(UserDb("SELECT COUNT(*) FROM WaterUseInfo2037"), Is.EqualTo(1), "May's reading only; 4502 read nothing");
            // Only the later reading is stored, with its volume 30 and its own cycle text.
            Assert.That(UserDb("SELECT WaterVolume FROM WaterUseInfo2037 WHERE UserNo = '4501'"), Is.EqualTo(30));
            Assert.That(UserDb("SELECT 抄表周期 FROM WaterUseInfo2037 WHERE UserNo = '4501'"), Is.EqualTo("5月"));

            // Synced again after the customer renamed: one row a meter, the month's readings once.
            UserDb("UPDATE zd_yhxx SET 户名 = N'张一改' WHERE 户号 = 4501");
            // A second sync updates the existing meter row and does not add the month's reading a
            // second time.
            Assert.That((string)Sync("2037-05-10")["statusCode"], Is.EqualTo("0000"));
            Assert.That(UserDb("SELECT COUNT(*) FROM WaterMeterInfo WHERE 用户号 IN ('4501', '4502')"), Is.EqualTo(2));
            Assert.That(UserDb("SELECT 用户名 FROM WaterMeterInfo WHERE 用户号 = '4501'"), Is.EqualTo("张一改"));
            Assert.That(UserDb("SELECT COUNT(*) FROM WaterUseInfo2037"), Is.EqualTo(1));

            // The reading cycles as the billing system has them now.
            UserDb("UPDATE zd_yhxx SET 抄表周期 = N'每月' WHERE 户号 = 4501; UPDATE zd_cbxx SET 抄表周期 = N'五月' WHERE 户号 = 4501");
            // UpdateLSData answers an empty JSON string. It copies the current cycle onto the
            // meter from zd_yhxx and onto the stored reading from zd_cbxx.
            Assert.That(Site.Get(Service + "UpdateLSData?startTime=2037-05-01&endTime=2037-05-31"), Is.EqualTo("\"\""));
            Assert.That(UserDb("SELECT 抄表周期 FROM WaterMeterInfo WHERE 用户号 = '4501'"), Is.EqualTo("每月"));
            Assert.That(UserDb("SELECT 抄表周期 FROM WaterUseInfo2037 WHERE UserNo = '4501'"), Is.EqualTo("五月"));
            Assert.That(UserDb("SELECT 抄表周期 FROM WaterMeterInfo WHERE 用户号 = '4502'"), Is.EqualTo("双月"), "no reading in the period");

            // The meters' places from the meter layer's features (备注 holds the customer's number): a meter of the platform and one the layer lacks.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 4501; INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (4501, N'045水表')");
            // The feature table is named MA plus the FCLSID 4501 given to the layer in the row
            // above.
            WorkflowData.Execute("DROP TABLE IF EXISTS MA4501; CREATE TABLE MA4501 (OID int, 备注 nvarchar(50), 横坐标 float, 纵坐标 float)");
            WorkflowData.Execute("INSERT INTO MA4501 VALUES (1, '4503', 512345.5, 3456789.25)");
            // Two meters are added directly: 4503 has a feature in the layer, and 4504 has none,
            // so its X stays null.
            WorkflowData.Execute("INSERT INTO WaterMeterInfo (OID, 用户号, 用户名) VALUES (9904503, '4503', N'赵三'), (9904504, '4504', N'赵四')");
            try
            {
                Assert.That(Site.Get(Service + "UpdateUserXYByWaterNo?layerName=" + Uri.EscapeDataString("045水表")), Is.EqualTo("\"\""));
                Assert.That(UserDb("SELECT X FROM WaterMeterInfo WHERE 用户号 = '4503'") + "," + UserDb("SELECT Y FROM WaterMeterInfo WHERE 用户号 = '4503'"), Is.EqualTo("512345.5,3456789.25"));
                Assert.That(UserDb("SELECT X FROM WaterMeterInfo WHERE 用户号 = '4504'"), Is.EqualTo(DBNull.Value));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterMeterInfo WHERE OID IN (9904503, 9904504)");
            }
            // An unknown layer is reported as a quoted message in the answer body.
            Assert.That(Site.Get(Service + "UpdateUserXYByWaterNo?layerName=" + Uri.EscapeDataString("045无此图层")), Is.EqualTo("\"获取045无此图层对应的gis数据库表失败，请联系gis系统管理员！\""));
        }
    }
}
