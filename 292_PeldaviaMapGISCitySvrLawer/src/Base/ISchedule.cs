/*
 * Describes when a scheduled job runs: a settable start time, a due time and a period.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 定时任务接口, 类似ITimerTask
    /// </summary>
    public interface ISchedule
    {
        DateTime ExecutionTime { get; set; }
        long DueTime { get; }
        long Period { get; }
    }
}
