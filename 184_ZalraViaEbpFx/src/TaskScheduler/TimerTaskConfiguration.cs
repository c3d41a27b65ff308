/*
 * Carries the settings for one timed task: a name, a handler string naming a method, a TimerMode,
 * and the interval, repeat count and key time. TimerTaskLoader passes these to TimerTask.Start.
 * The constructor sets only the first three, so the others keep their defaults unless the loader
 * or a caller assigns them.
 */
using System;

namespace ZalraVia.EbpFx.TaskScheduler
{
    /// <summary>
    /// 定时器配置项
    /// </summary>
    public class TimerTaskConfiguration
    {
        #region 私有成员
        private string m_TaskName;
        /// <summary>
        /// TimerTaskLoader resolves this through Class.GetMethod, so it must name a method, not a
        /// type.
        /// </summary>
        private string m_TaskHandler;
        private TimerMode m_TimerMode;
        /// <summary>
        /// Zero unless set; the configuration loader fills it from a span value counted in whole
        /// minutes.
        /// </summary>
        private TimeSpan m_TimeSpan;
        /// <summary>
        /// Zero unless a count value that parses as an integer is supplied.
        /// </summary>
        private int m_InvokeCount;
        /// <summary>
        /// DateTime.MinValue unless set; the loader assigns it only when the keyTime text parses.
        /// </summary>
        private DateTime m_KeyTime;
        #endregion

        #region 访问器
        /// <summary>
        /// 任务名
        /// </summary>
        public string TaskName
        {
            get { return m_TaskName; }
            set { m_TaskName = value; }
        }

        /// <summary>
        /// 处理定时任务的委托定义，格式： namespace.classname.method
        /// </summary>
        public string TaskHandler
        {
            get { return m_TaskHandler; }
            set { m_TaskHandler = value; }
        }

        /// <summary>
        /// 定时器模式
        /// </summary>
        public TimerMode TimerMode
        {
            get { return m_TimerMode; }
            set { m_TimerMode = value; }
        }

        /// <summary>
        /// 时间间隔
        /// </summary>
        public TimeSpan TimeSpan
        {
            get { return m_TimeSpan; }
            set { m_TimeSpan = value; }
        }

        /// <summary>
        /// 定时器触发次数
        /// </summary>
        public int InvokeCount
        {
            get { return m_InvokeCount; }
            set { m_InvokeCount = value; }
        }

        /// <summary>
        /// 定时任务触发日期
        /// </summary>
        public DateTime KeyTime
        {
            get { return m_KeyTime; }
            set { m_KeyTime = value; }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">任务名</param>
        /// <param name="handler">任务委托的定义，格式:namespace.classname.method</param>
        /// <param name="mode">定时器模式</param>
        public TimerTaskConfiguration(string name, string handler, TimerMode mode)
        {
            m_TaskName = name;
            m_TaskHandler = handler;
            m_TimerMode = mode;
        }
    }
}
