/*
 * Moves the logged operation history file into the SVC_LOG table on a SQL Server database, checked
 * end to end. Each test writes the history XML under EnvironmentTool.LogPath, runs the tool's
 * Operation on its shared instance, then checks the stored rows, the LID counter in SYSSEQUENCETBL
 * and what is left in the file. The rows are told apart by user names starting with x2db332, and
 * each test deletes those rows first so that a rerun starts clean. The history file is deleted in
 * finally whether the asserts pass or not.
 */
using System.IO;
using NUnit.Framework;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityInterface.Tests
{
    /// <summary>
    /// 332's XmlToDatabase as the Lawer's XmlToDatabaseTool loads it (ConfCenter/CityInterface/Assembly/
    /// Peldavia_MapGISCitySvr_CityInterfaceBase/Assembly.xml): the logged operation history
    /// (LogOpertionHistroy.xml in EnvironmentTool.LogPath) moved into SVC_LOG, numbered on from its counter.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class XmlToDatabaseTests
    {
        /// <summary>
        /// Builds one Log element with every field the tool reads. Tests remove its Port element to
        /// get an entry the tool must refuse. Only the user and the operation vary, so rows are
        /// found again by user name.
        /// </summary>
        private static string Entry(string user, string operation)
        {
            return "<Log><UserName>" + user + "</UserName><Time>2026-05-04 10:20:30</Time><Contract>IWaterMeterQueryREST</Contract><OperationName>" + operation +
                   "</OperationName><IPAddress>127.0.0.1</IPAddress><BrowserInfo>test</BrowserInfo><ElapsedMillisecond>12</ElapsedMillisecond><ThroughPut>1</ThroughPut>" +
                   "<Function>query</Function><Service>WelriTra</Service><Port>8117</Port></Log>";
        }

        [Test]
        public void LoggedOperationsAreMovedIntoTheCallLog()
        {
            string file = EnvironmentTool.LogPath + "LogOpertionHistroy.xml";
            Directory.CreateDirectory(EnvironmentTool.LogPath);
            WorkflowData.Execute("DELETE FROM SVC_LOG WHERE USERNAME LIKE 'x2db332%'");
            // The counter row is removed and set again at 3320. The two moved entries then take
            // 3321 and 3322, and the counter is left at 3322.
            WorkflowData.Execute("DELETE FROM SYSSEQUENCETBL WHERE TBLNAME = 'SVC_LOG' AND FIELDNAME = 'LID'");
            WorkflowData.Execute("INSERT INTO SYSSEQUENCETBL (TBLNAME, FIELDNAME, CURRENTVALUE) VALUES ('SVC_LOG', 'LID', 3320)");
            try
            {
                File.WriteAllText(file, "<OpertionHistroy>" + Entry("x2db332a", "QueryAll") + Entry("x2db332b", "QueryAux") + "</OpertionHistroy>");
                Result moved = XmlToDatabaseTool.InstanceXmlToDatabase.Operation();
                Assert.That(moved.Success, Is.True, moved.ErrMsg);
                // The second entry in file order takes 3322, so numbering goes on from the counter
                // one entry at a time, in the file's order.
                Assert.That(WorkflowData.Scalar("SELECT LID FROM SVC_LOG WHERE USERNAME = 'x2db332b'"), Is.EqualTo(3322));
                Assert.That(WorkflowData.Scalar("SELECT OPERATIONNAME FROM SVC_LOG WHERE USERNAME = 'x2db332a'"), Is.EqualTo("QueryAll"));
                Assert.That(WorkflowData.Scalar("SELECT CURRENTVALUE FROM SYSSEQUENCETBL WHERE TBLNAME = 'SVC_LOG' AND FIELDNAME = 'LID'"), Is.EqualTo(3322));
                Assert.That(File.ReadAllText(file), Does.Not.Contain("x2db332"), "the history is emptied once moved");

                // With Port replaced by nothing, the single entry lacks one of its fields and the
                // whole run must fail.
                File.WriteAllText(file, "<OpertionHistroy>" + Entry("x2db332c", "QueryMeter").Replace("<Port>8117</Port>", "") + "</OpertionHistroy>");
                Result refused = XmlToDatabaseTool.InstanceXmlToDatabase.Operation();
                Assert.That(refused.Success, Is.False, "an entry without all its fields");
                Assert.That(File.ReadAllText(file), Does.Contain("x2db332c"), "kept for the next run");
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void ARefusedRunMovesNoneOfItsEntriesSoTheNextMovesThemOnce()
        {
            string file = EnvironmentTool.LogPath + "LogOpertionHistroy.xml";
            Directory.CreateDirectory(EnvironmentTool.LogPath);
            // The counter is not reset here, so this test checks counts rather than LID values.
            WorkflowData.Execute("DELETE FROM SVC_LOG WHERE USERNAME LIKE 'x2db332%'");
            try
            {
                File.WriteAllText(file, "<OpertionHistroy>" + Entry("x2db332d", "QueryAll") + Entry("x2db332e", "QueryAux").Replace("<Port>8117</Port>", "") + "</OpertionHistroy>");
                // The first entry is complete but the second is not. The run as a whole is
                // refused.
                Assert.That(XmlToDatabaseTool.InstanceXmlToDatabase.Operation().Success, Is.False, "an entry without all its fields");
                File.WriteAllText(file, "<OpertionHistroy>" + Entry("x2db332d", "QueryAll") + Entry("x2db332e", "QueryAux") + "</OpertionHistroy>");
                Assert.That(XmlToDatabaseTool.InstanceXmlToDatabase.Operation().Success, Is.True);
                // After the rerun the complete entry is stored exactly once, so the refused run
                // must not have stored it already.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SVC_LOG WHERE USERNAME = 'x2db332d'"), Is.EqualTo(1));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
