using System;
using System.Threading;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// A schedule that runs once, at the given time (at once when the time has passed); the plug-ins
    /// use it to delete their temporary download files later.
    /// </summary>
    public class ScheduleExecutionOnce : ISchedule
    {
        public ScheduleExecutionOnce(DateTime executionTime)
        {
            ExecutionTime = executionTime;
        }

        public DateTime ExecutionTime { get; set; }

        public long DueTime
        {
            get { return Math.Max(0, (long)(ExecutionTime - DateTime.Now).TotalMilliseconds); }
        }

        public long Period
        {
            get { return Timeout.Infinite; }
        }
    }
}
