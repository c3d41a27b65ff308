/*
 * Exercises a patrol-data maintenance service over HTTP and checks its effects directly in the
 * database. Each test seeds rows with fixed patroller ids through WorkflowData, calls one job by
 * name through Site, then reads the tables back with scalar queries. A finally block deletes every
 * seeded row, so an earlier failed run cannot skew the row counts the next run asserts. Task and
 * Point build patrol tasks and their points, and Answer returns the text of a job's XML reply.
 */
using System;
using System.IO;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 329's test and maintenance service (Services/Peldavia_RalteTecCitySvr_TestWCF/REST/TestWCFREST.svc): whether the
    /// service runs, and the patrol data it mends (each patroller's last position, PATROLPOSITON), the points of a patrol
    /// task reached by its patroller's trace (CIV_PATROL_TASK, CIV_PATROL_TASK_POINT), the tasks' lengths, and the
    /// trace points recomputed from their raw coordinates (PATROLHISTORY).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TestWCFTests
    {
        /// <summary>
        /// Relative service path; each test appends a job name, and any query string, to it.
        /// </summary>
        private const string Svc = "/Services/Peldavia_RalteTecCitySvr_TestWCF/REST/TestWCFREST.svc/";

        [Test]
        public void TheServiceAnswersThatItRunsAndIsUp()
        {
            // Two separate probes: the first job's reply text must be True, and the health reply
            // must carry a status value of UP.
            Assert.That(XElement.Parse(Site.Get(Svc + "TestWCF")).Value, Is.EqualTo("True"));
            Assert.That(OldMapService.Find(XElement.Parse(Site.Get(Svc + "health")), "status").Value, Is.EqualTo("UP"));
        }

        [Test]
        public void APatrollersPositionsAreMendedToTheirLatest()
        {
            // Clears both test patrollers first, so rows left by an aborted run cannot change the
            // count asserted below.
            WorkflowData.Execute("DELETE FROM PATROLPOSITON WHERE PATROLERID IN (93291, 93292)");
            // Patroller 93291 gets three rows inserted out of time order (8, 10, 9 o'clock). The
            // mend must therefore choose by time rather than by insertion order.
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (93291, '2024-03-01 08:00:00', '1,1'), "
                + "(93291, '2024-03-01 10:00:00', '3,3'), (93291, '2024-03-01 09:00:00', '2,2'), (93292, '2024-03-01 08:00:00', '7,7')");
            try
            {
                Assert.That(XElement.Parse(Site.Get(Svc + "CorrectPatrolPosition")).Value, Is.EqualTo("ok"));
                // Only one row may remain for 93291: the 10 o'clock one, '3,3'. Patroller 93292's
                // single row must come through unchanged.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLPOSITON WHERE PATROLERID = 93291"), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = 93291"), Is.EqualTo("3,3"));
                Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = 93292"), Is.EqualTo("7,7"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROLPOSITON WHERE PATROLERID IN (93291, 93292)");
            }
        }
        /// <summary>
        /// Parses the reply as XML and returns only its text. This throws if the job answers with
        /// something that is not XML.
        /// </summary>
        private static string Answer(string job)
        {
            return XElement.Parse(Site.Get(Svc + job)).Value;
        }

        /// <summary>
        /// Looks the new task's ID up by Name. Callers pass a unique name so that this lookup
        /// returns the task just inserted.
        /// </summary>
        private static int Task(string name, string users, string start, string end, double? total)
        {
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, UserIDs, StartTime, EndTime, TotalLenth) VALUES (@p0, @p1, @p2, @p3, @p4)", name, users, start, end, total);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_TASK WHERE Name = @p0", name));
        }

        /// <summary>
        /// Every point starts unreached (IsArrive 0), so any arrival seen afterwards was set by the
        /// job.
        /// </summary>
        private static void Point(int task, int type, string position, double length)
        {
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, Type, Position, Lenth, IsArrive) VALUES (@p0, @p1, @p2, @p3, 0)", task, type, position, length);
        }

        [Test]
        public void ATasksPointsAreReachedByItsPatrollersAccurateTrace()
        {
            // Only 93293 gets a trace below. The comma-wrapped list checks that the job reads a
            // patroller id out of UserIDs.
            int task = Task(ProjectFlowData.Unique("巡检任务"), ",93293,93294,", "2024-04-02 09:00:00", "2024-04-02 17:00:00", null);
            // The trace point at 1000,2000 lies 100 from this point and 150 from the type 1 point
            // at 1000,2150. The asserts expect both to be reached, with that trace point's time.
            Point(task, 2, "1100,2000", 12.5);
            Point(task, 2, "5000,5000", 7);
            Point(task, 1, "1000,2150", 3);
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 93293");
            // A point is "time,x,y,...,accuracy,source": the second, near the far task point, is not accurate enough.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (93293, '2024-04-02 10:00:00', @p0)",
                "2024-04-02 10:01:00,1000,2000,0,0,0,0,5,HC-差分|2024-04-02 10:05:00,5000,5010,0,0,0,0,30,HC-差分|");
            try
            {
                // The expected 12.5 equals the length of the one reached type 2 point. Neither the
                // type 1 point's 3 nor the unreached point's 7 is included, and the same value
                // must be stored in PipeLenth.
                Assert.That(Answer("CalcArriveRate?taskID=" + task), Is.EqualTo("成功==>管长：12.5"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT WHERE TaskID = @p0 AND IsArrive = 1 AND ArriveMan = 93293 AND ArriveTime = '2024-04-02 10:01:00' AND Position <> '5000,5000'", task), Is.EqualTo(2));
                Assert.That(WorkflowData.Scalar("SELECT IsArrive FROM CIV_PATROL_TASK_POINT WHERE TaskID = @p0 AND Position = '5000,5000'", task), Is.EqualTo(0));
                Assert.That(WorkflowData.Scalar("SELECT PipeLenth FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo(12.5));

                // Adding 100000 to a fresh ID is taken to name no task; the job must then answer
                // with a non-OK HTTP status.
                Assert.That(Site.Send("GET", Svc + "CalcArriveRate?taskID=" + (task + 100000)).StatusCode, Is.Not.EqualTo(System.Net.HttpStatusCode.OK), "no such task");
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 93293");
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE TaskID = @p0", task);
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK WHERE ID = @p0", task);
            }
        }

        [Test]
        public void ATasksTotalLengthIsCountedAgainFromItsPoints()
        {
            // The counted task is given a nonzero length (1) and the unmeasured one a length of 0,
            // which decides whether the job recounts each of them.
            int counted = Task(ProjectFlowData.Unique("巡检任务"), "93295", "2024-05-01 08:00:00", "2024-05-01 18:00:00", 1);
            int unmeasured = Task(ProjectFlowData.Unique("巡检任务"), "93295", "2024-05-01 08:00:00", "2024-05-01 18:00:00", 0);
            Point(counted, 2, "0,0", 2.25);
            Point(counted, 1, "0,0", 3.5);
            Point(unmeasured, 2, "0,0", 4);
            // The job counts again every task since 2016 with a length: only this test's (another part's task without points
            // has no sum to count).
            WorkflowData.Execute("UPDATE CIV_PATROL_TASK SET TotalLenth = 0 WHERE ID <> @p0", counted);
            try
            {
                // Empty start, end and names with a span of 0. Only the reply's prefix is checked,
                // because the reported row count depends on the other tasks in the table.
                Assert.That(Answer("ExportTraceAccuracy?start=&end=&names=&span=0"), Does.StartWith("更新行数："));
                // 5.75 is 2.25 plus 3.5. Points of both types count here, and the placeholder 1 is
                // replaced.
                Assert.That(WorkflowData.Scalar("SELECT TotalLenth FROM CIV_PATROL_TASK WHERE ID = @p0", counted), Is.EqualTo(5.75));
                Assert.That(WorkflowData.Scalar("SELECT TotalLenth FROM CIV_PATROL_TASK WHERE ID = @p0", unmeasured), Is.EqualTo(0), "a task without a length is left");
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE TaskID IN (@p0, @p1)", counted, unmeasured);
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK WHERE ID IN (@p0, @p1)", counted, unmeasured);
            }
        }

        [Test]
        public void TracePointsOffTheMapAreRecomputedFromTheirRawCoordinates()
        {
            // The configuration tree is looked for two directories above the test output
            // directory.
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            string dir = Path.Combine(root, "ConfCenter", "CityInterface", "Conf", "Peldavia.MapGISCitySvr.CoorTrans");
            // Records whether this test creates the directory, so that cleanup removes only what
            // it added.
            bool made = !Directory.Exists(dir);
            // The routine's one patroller (9) and day (2017-05-30); field 7 holds the raw longitude and latitude.
            const string trace = "2017-05-30 08:00:00,700000,3400000,0,0,0,0,a_b_114.3_30.6,gps|2017-05-30 08:01:00,500,600,0,0,0,0,a_b_0_0,gps|";
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 9 AND PATROLTIME = '2017-05-30 08:00:00'");
            // LASTX and LASTY equal the second point's coordinates.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR, LASTX, LASTY) VALUES (9, '2017-05-30 08:00:00', @p0, 500, 600)", trace);
            try
            {
                // Without the site's transformation parameters nothing can be recomputed: the fault's text, and the trace as it was.
                Assert.That(Answer("CorrectTraceErr"), Does.Not.StartWith("纠正成功"));
                Assert.That(WorkflowData.Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = 9 AND PATROLTIME = '2017-05-30 08:00:00'"), Is.EqualTo(trace));

                // The parameters file is written only after the first call, so that call sees no
                // file.
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "TransParams.xml"), "<transparams><transType>5</transType><middleLine>114</middleLine><ellipseType>1</ellipseType>"
                    + "<two_param><x_off>0</x_off><y_off>0</y_off></two_param></transparams>");
                Assert.That(Answer("CorrectTraceErr"), Does.StartWith("纠正成功"));
                // Points split on '|'. The first is the point moved off the map and is checked
                // field by field.
                string[] points = Convert.ToString(WorkflowData.Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = 9 AND PATROLTIME = '2017-05-30 08:00:00'")).Split('|');
                string[] first = points[0].Split(',');
                Assert.That(double.Parse(first[1]), Is.InRange(520000, 540000), "the easting of 114.3° on the 114° meridian");
                Assert.That(double.Parse(first[2]), Is.InRange(3300000, 3450000));
                // The raw field must survive, so a repeated run can recompute from it again.
                Assert.That(first[7], Is.EqualTo("a_b_114.3_30.6"));
                Assert.That(points[1], Is.EqualTo("2017-05-30 08:01:00,500,600,0,0,0,0,a_b_0_0,gps"), "a point on the map stays");
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 9 AND PATROLTIME = '2017-05-30 08:00:00'");
                // Deletes the whole directory only if this test created it; otherwise it removes
                // just the file it wrote.
                if (made && Directory.Exists(dir)) Directory.Delete(dir, true);
                else File.Delete(Path.Combine(dir, "TransParams.xml"));
            }
        }
    }
}
