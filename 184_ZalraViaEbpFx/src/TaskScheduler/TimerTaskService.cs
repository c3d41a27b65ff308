/*
 * Starts timer tasks from configuration, which is either read from a file by
 * TimerTaskConfigurationLoader or passed in, and hands a non-empty list to a new TimerTaskLoader.
 */
using System.Collections.Generic;

namespace ZalraVia.EbpFx.TaskScheduler
{
    /// <summary>
    /// 定时器服务
    /// </summary>
    public class TimerTaskService
    {
        /// <summary>
        /// Holds the most recent loader; each Start with tasks replaces it, while a null or empty
        /// list leaves it as it was.
        /// </summary>
        private static TimerTaskLoader m_TimerTaskLoader;

        /// <summary>
        /// 启动定时器任务。
        /// </summary>
        /// <param name="configPath"></param>
        public static void Start(string configPath)
        {
            TimerTaskConfigurationLoader loader = new TimerTaskConfigurationLoader();
            List<TimerTaskConfiguration> tasks = loader.LoadFile(configPath);
            Start(tasks);
        }

        /// <summary>
        /// 启动定时器任务。
        /// </summary>
        /// <param name="tasks">配置信息</param>
        public static void Start(List<TimerTaskConfiguration> tasks)
        {
            if (tasks != null && tasks.Count > 0)
            {
                m_TimerTaskLoader = new TimerTaskLoader();
                m_TimerTaskLoader.LoadTasks(tasks);
            }
        }
    }

}
