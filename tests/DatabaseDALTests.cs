/*
 * Tests run DatabaseHelper and PhoneDBOper against the patrol database through the shared
 * PatrolDBInstance, plus one Oracle helper built from OracleData's connection string. The
 * break-point test walks one VALVEBREAKMNG row through its states. First the reported row, then
 * ISQUERY = 1, then an XML DataSet of valves in RESULT with ISCANSENDABLE = 1. GetBreakResult
 * answers each state differently and marks the row fetched at the end. Other tests cover catalog
 * checks, both paging SQL builders, error reporting through out parameters, and rollback against
 * commit on one connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using DatabaseDAL;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>104_DatabaseDAL: DatabaseHelper and PhoneDBOper on the SQL Server that web.config names.</summary>
    [TestFixture]
    public class DatabaseDALTests
    {
        /// <summary>
        /// One helper instance is shared by all tests, and each call takes a connection from it.
        /// </summary>
        private static readonly DatabaseHelper Db = DatabaseHelper.PatrolDBInstance;

        private static int Count(string where)
        {
            // The where text is concatenated into the query. A non-empty err fails the test before
            // the count is used.
            object n = Db.ExecuteScalar("select count(*) from VALVEBREAKMNG where " + where, out string err);
            Assert.That(err, Is.Empty);
            return Convert.ToInt32(n);
        }

        [Test]
        public void ReportedBreakPointIsAnsweredByItsStateAndThenByItsValves()
        {
            var oper = new PhoneDBOper();
            // Returns the new VALVEBREAKID, which later statements use to address the row.
            int id = oper.ReportBreakPoint(4201, "张三", "P-4201", "主路东侧");
            Assert.That(id, Is.GreaterThan(0));
            DataTable row = Db.ExcuteDataTable("select PATROLMANNAME, BREAKPOSITION, REPORTTIME from VALVEBREAKMNG where VALVEBREAKID = " + id);
            Assert.That(row.Rows[0]["PATROLMANNAME"], Is.EqualTo("张三"));
            // REPORTTIME is filled in by the report itself and must match the current clock to
            // within a minute.
            Assert.That((DateTime)row.Rows[0]["REPORTTIME"], Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));

            Assert.That(oper.GetBreakResult(4201, id, out DataSet valves), Is.EqualTo("服务器端还未爆管"));
            Db.ExecuteNonQuery("update VALVEBREAKMNG set ISQUERY = 1 where VALVEBREAKID = " + id);
            Assert.That(oper.GetBreakResult(4201, id, out valves), Is.EqualTo("服务器端正在编辑需关阀门信息"));

            // GetBreakResult reads RESULT back into a DataSet, so the valves are written as the
            // XML of a NewDataSet holding a VALVE table.
            var result = new DataSet("NewDataSet");
            DataTable table = result.Tables.Add("VALVE");
            table.Columns.Add("VALVENO");
            table.Rows.Add("V-17");
            table.Rows.Add("V-18");
            // The string parameter is sized 4000 so that the XML fits in one value.
            var prms = new List<DbParameter> { Db.Oper.GetStringDbParameter("result", 4000), Db.Oper.GetIntDbParameter("id") };
            prms[0].Value = result.GetXml();
            prms[1].Value = id;
            Assert.That(Db.ParameterExcuteNoQuery("update VALVEBREAKMNG set ISCANSENDABLE = 1, RESULT = @result where VALVEBREAKID = @id", prms, CommandType.Text), Is.EqualTo(1));

            // The empty answer means the valves were delivered. The same call records GETMAN as
            // the patroller and sets GETTIME.
            Assert.That(oper.GetBreakResult(4201, id, out valves), Is.Empty);
            Assert.That(valves.Tables["VALVE"].Rows.Count, Is.EqualTo(2));
            Assert.That(valves.Tables["VALVE"].Rows[1]["VALVENO"], Is.EqualTo("V-18"));
            Assert.That(Count("VALVEBREAKID = " + id + " and GETMAN = '4201' and GETTIME is not null"), Is.EqualTo(1));
        }

        [Test]
        public void ExistTableAndExistColumnAskTheCatalog()
        {
            Assert.That(Db.ExistTable("VALVEBREAKMNG", out string err), Is.True);
            Assert.That(Db.ExistTable("NOSUCHTABLE", out err), Is.False);
            // A missing table is reported as false, not as an error.
            Assert.That(err, Is.Empty);
            Assert.That(Db.ExistColumn("VALVEBREAKMNG", "BREAKPOSITION", out err), Is.True);
            Assert.That(Db.ExistColumn("VALVEBREAKMNG", "NOSUCHCOLUMN", out err), Is.False);
        }

        [Test]
        public void PagedQueriesAndRecordCountSeeTheAskedRows()
        {
            // Five rows carry PATROLMANID 1 to 5 and share a marker position, so the queries see
            // only them.
            for (int i = 1; i <= 5; i++)
                Db.ExecuteNonQuery("insert into VALVEBREAKMNG(PATROLMANID, BREAKPOSITION) values(" + i + ", N'分页-4202')");
            string sql = "select PATROLMANID from VALVEBREAKMNG where BREAKPOSITION = N'分页-4202'";

            Assert.That(Db.GetRecordCount(sql, out string err), Is.EqualTo(5), err);
            // Ascending by PATROLMANID, arguments 2 and 4 yield the rows with IDs 2 and 3.
            DataTable page = Db.ExcuteDataTable(Db.Oper.GetPagedQuerySql2(sql, "PATROLMANID", 2, 4, false));
            Assert.That(page.Rows.Count, Is.EqualTo(2));
            Assert.That(page.Rows[0]["PATROLMANID"], Is.EqualTo(2));
            Assert.That(page.Rows[1]["PATROLMANID"], Is.EqualTo(3));
            // TOP-based paging from the highest: skipping two rows leaves 3 and 2 for a page of two.
            page = Db.ExcuteDataTable(Db.Oper.GetPagedQuerySql(sql, "", "PATROLMANID", 2, 2, true));
            Assert.That(page.Rows.Count, Is.EqualTo(2));
            Assert.That(page.Rows[0]["PATROLMANID"], Is.EqualTo(3));
            Assert.That(page.Rows[1]["PATROLMANID"], Is.EqualTo(2));
        }

        [Test]
        public void OraclePageWithCountZeroGivesEveryRowAfterTheOffset()
        {
            var ora = new DatabaseHelper("ORACLE", OracleData.ConnectionString);
            // Next excludes its upper bound, so man + 2 stays below 8700001, and the three message
            // IDs are man, man + 1 and man + 2.
            int man = new Random().Next(8600000, 8699999);
            for (int i = 0; i < 3; i++)
                OracleData.Execute("INSERT INTO PATROLSHORTMESSAGE (MSG_ID, PATROLERID) VALUES (:p0, :p1)", man + i, man);
            string sql = "select MSG_ID from PATROLSHORTMESSAGE where PATROLERID = " + man;
            // A count of 0 with offset 1 skips the first ascending row and returns all the rest:
            // man + 1 and man + 2.
            DataTable page = ora.ExcuteDataTable(ora.Oper.GetPagedQuerySql(sql, "", "MSG_ID", 0, 1, false));
            Assert.That(page.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["MSG_ID"])), Is.EqualTo(new[] { man + 1, man + 2 }));
        }

        [Test]
        public void FailingStatementGivesSqlServersMessage()
        {
            // This spelling takes an out error and returns null on failure, instead of throwing.
            Assert.That(Db.ExecuteDataTable("select * from NOSUCHTABLE", out string err), Is.Null);
            Assert.That(err, Does.Contain("Invalid object name 'NOSUCHTABLE'."));
            // A failed statement gives -1 rather than a row count, with SQL Server's message in
            // err.
            Assert.That(Db.ExecuteNonQuery("update VALVEBREAKMNG set NOSUCHCOLUMN = 1", out err), Is.EqualTo(-1));
            Assert.That(err, Does.Contain("Invalid column name 'NOSUCHCOLUMN'."));

            using (var conn = (SqlConnection)Db.DefaultConnection)
            {
                conn.Open();
                // SQL Server reports the misspelled keyword as error number 102.
                var e = Assert.Throws<SqlException>(() => new SqlCommand("selec 1", conn).ExecuteNonQuery());
                Assert.That(e.Number, Is.EqualTo(102));
                Assert.That(e.Errors[0].Message, Does.Contain("syntax error"));
            }
        }

        [Test]
        public void RolledBackTransactionLeavesNoRowAndCommittedOneDoes()
        {
            using (DbConnection conn = Db.DefaultConnection)
            {
                conn.Open();
                DbTransaction tx = conn.BeginTransaction();
                // The command is built on this open connection and must join the transaction
                // explicitly.
                DbCommand insert = Db.Oper.GetDefaultCommand("insert into VALVEBREAKMNG(PATROLMANID) values(4203)", conn);
                insert.Transaction = tx;
                Assert.That(insert.ExecuteNonQuery(), Is.EqualTo(1));
                tx.Rollback();
                // Count runs through Db, not through conn, so it sees only committed rows.
                Assert.That(Count("PATROLMANID = 4203"), Is.EqualTo(0));

                tx = conn.BeginTransaction();
                // SqlClient refuses to run a command on a connection with a pending transaction
                // unless the command's Transaction is set, so the new transaction is assigned
                // again.
                insert.Transaction = tx;
                insert.ExecuteNonQuery();
                tx.Commit();
                Assert.That(Count("PATROLMANID = 4203"), Is.EqualTo(1));
            }
        }
    }
}
