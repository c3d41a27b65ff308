using System;
using System.IO;
using System.Threading;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// What the Lawer's plug-in services (logs, threads, XML-to-database tools) are known by.
    /// </summary>
    public interface IServiceFactory
    {
    }

    /// <summary>
    /// One operation record that ICityLog.LogOperation keeps.
    /// </summary>
    public class OperLog
    {
    }

    /// <summary>
    /// A schedule that first runs at a given time, then again after each period.
    /// </summary>
    public class CycExecution : ISchedule
    {
        private readonly TimeSpan period;

        public CycExecution(DateTime startTime, TimeSpan period)
        {
            ExecutionTime = startTime;
            this.period = period;
        }

        public DateTime ExecutionTime { get; set; }

        public long DueTime
        {
            get { return Math.Max(0, (long)(ExecutionTime - DateTime.Now).TotalMilliseconds); }
        }

        public long Period
        {
            get { return (long)period.TotalMilliseconds; }
        }
    }

    /// <summary>
    /// A job run on a timer by its schedule: Job is called with JobParam at each tick.
    /// </summary>
    public class Task
    {
        private readonly ISchedule schedule;
        private Timer timer;

        public TimerCallback Job;
        public object JobParam;

        public Task(ISchedule schedule)
        {
            this.schedule = schedule;
        }

        public ISchedule Schedule
        {
            get { return schedule; }
        }

        public void Start()
        {
            Stop();
            timer = new Timer(state => { if (Job != null) Job(state); }, JobParam, schedule.DueTime, schedule.Period);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Marks the run: the schedule's execution time becomes now.
        /// </summary>
        public virtual void Execute(object param)
        {
            schedule.ExecutionTime = DateTime.Now;
        }
    }
}

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// The log plug-in (the "Log" group of the Lawer's assembly configuration), as ThreadTool
    /// holds the thread plug-in.
    /// </summary>
    public class LogTool
    {
        private static ICityLog ilog = null;

        public static void Refresh()
        {
            ilog = (ICityLog)AssemblyTool.IFrameworkInstance<ICityLog>("Log", "").Clone();
        }

        /// <summary>
        /// A line of text (325's ExcelLib logs what it could not release) appended with its time to
        /// LogAny.log in EnvironmentTool.LogPath.
        /// </summary>
        public static void LogAny(string message)
        {
            Directory.CreateDirectory(EnvironmentTool.LogPath);
            File.AppendAllText(EnvironmentTool.LogPath + "LogAny.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
        }
    }
}
