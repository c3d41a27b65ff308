/*
 * Starts the timer task service with the task settings of the current app, which AppLoader must
 * have initialized.
 */
using System.Collections.Generic;
using ZalraVia.WebFx.Application;
using ZalraVia.EbpFx.TaskScheduler;

namespace ZalraVia.WebFx.TaskScheduler
{
    public class WebTimerTaskService
    {
        public static void Start()
        {
            List<TimerTaskConfiguration> tasksCfg = AppLoader.EbpWebAppContext.ApplicationCfg.TimerTaskConfig;
            TimerTaskService.Start(tasksCfg);
        }
    }
}
