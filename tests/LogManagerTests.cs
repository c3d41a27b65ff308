/*
 * Checks how Logger finds the file-server URL in the SQL Server settings dictionary. Each test
 * writes its nodes straight into SYSDATADICTIONARY, and TearDown deletes them afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using CityServer.LogManager;
using DatabaseDAL;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>213_CityServerLogManager: the settings Logger reads from SQL Server.</summary>
    [TestFixture]
    public class LogManagerTests
    {
        private static readonly DatabaseHelper Db = DatabaseHelper.PatrolDBInstance;

        /// <summary>
        /// Inserts one dictionary node with typed parameters. The test fails with the helper's
        /// error text unless exactly one row was written.
        /// </summary>
        private static void Node(int id, string name, string value, int parent)
        {
            string sql = "insert into SYSDATADICTIONARY(NODEID, NODENAME, NODEVALUE, PARENTID) values(@id, @name, @value, @parent)";
            var prms = new List<DbParameter> { Db.Oper.GetIntDbParameter("id"), Db.Oper.GetStringDbParameter("name", 200), Db.Oper.GetStringDbParameter("value", 4000), Db.Oper.GetIntDbParameter("parent") };
            prms[0].Value = id;
            prms[1].Value = name;
            prms[2].Value = value;
            prms[3].Value = parent;
            Assert.That(Db.ParameterExecuteNoQuery(sql, prms, CommandType.Text, out string err), Is.EqualTo(1), err);
        }

        [TearDown]
        public void RemoveNodes()
        {
            // Test nodes must keep their IDs within 4100–4199, or this delete will leave them
            // behind.
            Db.ExecuteNonQuery("delete from SYSDATADICTIONARY where NODEID between 4100 and 4199");
        }

        [Test]
        public void MongodbUrlIsTheFileServerNodeOfTheTopLevelGeneralSettings()
        {
            // The same node under a settings node that is not top-level is not the one asked for.
            Node(4100, "通用配置", "", 77);
            Node(4101, "文件服务器地址", "mongodb://127.0.0.1:27017/?connect=direct", 4100);
            // An empty string, not null, comes back when no top-level node matches.
            Assert.That(Logger.GetMongodbUrl(), Is.EqualTo(""));

            // A PARENTID of -1 is what makes this settings node top-level.
            Node(4110, "通用配置", "", -1);
            Node(4111, "文件服务器地址", "mongodb://127.0.0.1:27017/?connect=direct;replicaSet=rs0", 4110);
            // The semicolon between options in the stored value comes back as an ampersand.
            Assert.That(Logger.GetMongodbUrl(), Is.EqualTo("mongodb://127.0.0.1:27017/?connect=direct&replicaSet=rs0"));
            // MongoConnectionString yields the same converted URL.
            Assert.That(Logger.MongoConnectionString, Is.EqualTo("mongodb://127.0.0.1:27017/?connect=direct&replicaSet=rs0"));
        }
    }
}
