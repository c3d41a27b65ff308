/*
 * Runs an EventHandler callback on a System.Timers.Timer in one of three ways: once at a given
 * moment, repeatedly at a fixed interval up to a count, or on a recurring day, week, month or year
 * slot. The constructor fixes the mode, but Start may switch it before dispatching to Start0,
 * Start1 or Start2, each of which arms a new timer only when none is running. Timer_Elapsed runs
 * the callback synchronously, counts interval runs and, for calendar modes, stops and calls Start2
 * again with the stored base date to arm the next occurrence.
 */
using System;
using System.Timers;

namespace ZalraVia.EbpFx.TaskScheduler
{
    /// <summary>
    /// 时间触发的任务
    /// </summary>
    public class TimerTask
    {
        /// <summary>
        /// 被定时执行的任务
        /// </summary>
        private EventHandler m_task;

        /// <summary>
        /// 任务的唯一id
        /// </summary>
        public string Id
        {
            get
            {
                return m_id;
            }
        }
        /// <summary>
        /// 定时器对象
        /// </summary>
        private System.Timers.Timer m_timer;

        /// <summary>
        /// 任务最多的执行次数
        /// </summary>
        private int m_count;

        /// <summary>
        /// 定时器的触发模式
        /// </summary>
        private TimerMode m_TimerMode;

        /// <summary>
        /// 任务循环触发的主体时间
        /// </summary>
        private DateTime m_loopDate;

        /// <summary>
        /// 已执行次数
        /// </summary>
        private long m_ExcuteCount;

        /// <summary>
        /// 任务对象的ID
        /// </summary>
        private string m_id;

        /// <summary>
        /// 任务是否已运行
        /// </summary>
        private bool m_IsRunning;

        /// <summary>
        /// 单次定时器的目标触发时间
        /// </summary>
        private DateTime m_dueTime;

        /// <summary>
        /// 任务已执行次数
        /// </summary>
        public long ExcuteCount
        {
            get
            {
                return m_ExcuteCount;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="task">触发的回调函数，不能为null。</param>
        /// <param name="mode">定时器触发模式</param>
        public TimerTask(EventHandler task, TimerMode mode)
        {
            m_timer = new System.Timers.Timer();
            m_count = 1;
            m_TimerMode = TimerMode.NONE;
            this.m_ExcuteCount = 0;
            this.m_id = Guid.NewGuid().ToString();
            this.m_IsRunning = false;

            if (task == null) throw new ArgumentNullException();
            if (mode == TimerMode.NONE) throw new ArgumentException("参数mode=TimerMode.NONE未设定定时器类型");

            this.m_task = task;
            this.m_TimerMode = mode;
        }

        /// <summary>
        /// 启动定时器.此方法为start0/1/2的代理
        /// </summary>
        /// <param name="mode">定时器触发模式</param>
        /// <param name="date">主体时间</param>
        /// <param name="span">时间间隔</param>
        /// <param name="count">该定时任务运行循环的次数limit。其中 loop 的取值可以小于等于 0，此情况下循环没有次数限制。</param>
        public void Start(TimerMode mode, DateTime date, TimeSpan span, int count)
        {
            if (mode == TimerMode.NONE) throw new ArgumentException("参数mode=TimerMode.NONE未设定定时器类型");

            // Setting the mode before dispatch lets Start move a task to another mode; the chosen
            // Start method then checks against this new value.
            this.m_TimerMode = mode;

            // Only the arguments the mode needs are used: date for DATETIME, span and count for
            // TIMESPAN, and date for the four calendar modes, which all go to Start2.
            if (mode == TimerMode.DATETIME)
                Start0(date);
            else if (mode == TimerMode.TIMESPAN)
                Start1(span, count);
            else
                Start2(date);
        }

        /// <summary>
        /// 启动定时器。当定时器类型为TimerMode.DATETIME时。
        /// </summary>
        /// <param name="date">执行的开始时间</param> 
        public void Start0(DateTime date)
        {
            if (m_TimerMode != TimerMode.DATETIME)
                throw new Exception("本方法仅支持TimerMode.DATETIME类型的定时器");

            if (m_IsRunning == false)
            {
                DateTime now = DateTime.Now;
                // A date that is not in the future arms nothing and leaves the task idle without
                // an error.
                if (date > now)
                {
                    TimeSpan span = date - now;
                    m_dueTime = date;
                    // The interval is capped at int.MaxValue milliseconds, about 24.8 days, while
                    // m_dueTime keeps the real target so that Timer_Elapsed can re-arm for the
                    // rest.
                    m_timer = new System.Timers.Timer(Math.Min(span.TotalMilliseconds, int.MaxValue));
                    m_timer.AutoReset = false;
                    m_timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                    m_timer.Start();
                    m_IsRunning = true;
                }
            }

            
        }

        /// <summary>
        /// 启动定时器。当定时器类型为TimerMode.TIMESPAN时
        /// </summary>
        /// <param name="span">执行的时间间隔</param>
        /// <param name="count">执行循环的次数</param>
        public void Start1(TimeSpan span, int count)
        {
            if (m_TimerMode != TimerMode.TIMESPAN)
                throw new Exception("本方法仅支持TimerMode.TIMESPAN类型的定时器");

            if (m_IsRunning == false)
            {
                // A count of zero or less means no limit, because Timer_Elapsed stops only when
                // m_count is positive.
                m_count = count;
                m_timer = new System.Timers.Timer(span.TotalMilliseconds);
                m_timer.AutoReset = true;
                m_timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                m_timer.Enabled = true;
                // The callback runs once right away on the calling thread, before the timer
                // starts, and that run is not added to m_ExcuteCount; with count 3 the task runs
                // now and then three more times on the interval.
                ExecuteHandler();
                m_timer.Start();
                m_IsRunning = true;
            }

            
        }

        /// <summary>
        /// 启动定时器。当定时器类型为TimerMode.PERDAY、PERMONTH、PERYEAR或PERWEEK时
        /// </summary>
        /// <param name="date">执行的开始时间</param>
        public void Start2(DateTime date)
        {
            if (m_TimerMode != TimerMode.PERDAY && m_TimerMode != TimerMode.PERMONTH 
                && m_TimerMode != TimerMode.PERYEAR && m_TimerMode != TimerMode.PERWEEK)
                throw new Exception("不被支持的定时器类型");

            // The base date is kept so Timer_Elapsed can compute the next slot from it. Only its
            // time of day is used, plus its weekday, day of month, or month and day, as the mode
            // needs.
            m_loopDate = date;
            this.m_count = -1;
            DateTime now = DateTime.Now.AddSeconds(1);//只有设定时间大于当前时间一秒钟才会自动执行。否则指定的时间如果在当前时间之前，则计时时间会自动加1到下个周期
            DateTime loopDate = DateTime.Now;

            if (m_TimerMode == TimerMode.PERDAY)
            {
                // Today at the base time of day, or tomorrow if that is not after now plus one
                // second; with base 08:00 and the clock at 09:00, the next run is tomorrow at
                // 08:00.
                loopDate = new DateTime(now.Year, now.Month, now.Day, date.Hour, date.Minute, date.Second);
                if (loopDate <= now) loopDate = loopDate.AddDays(1);
            }

            if (m_TimerMode == TimerMode.PERMONTH)
            {
                // A day past the month's end falls on its last day, e.g. day 31 in a 30-day month
                // runs on the 30th.
                loopDate = new DateTime(now.Year, now.Month, Math.Min(date.Day, DateTime.DaysInMonth(now.Year, now.Month)), date.Hour, date.Minute, date.Second);
                if (loopDate <= now)
                {
                    DateTime next = now.AddMonths(1);
                    loopDate = new DateTime(next.Year, next.Month, Math.Min(date.Day, DateTime.DaysInMonth(next.Year, next.Month)), date.Hour, date.Minute, date.Second);
                }
            }

            if (m_TimerMode == TimerMode.PERYEAR)
            {
                // February 29 as the yearly date falls on February 28 in non-leap years.
                loopDate = new DateTime(now.Year, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(now.Year, date.Month)), date.Hour, date.Minute, date.Second);
                // If this year's slot has passed, the same month and day next year are used,
                // clamped again to that year's month length.
                if (loopDate <= now) loopDate = new DateTime(now.Year + 1, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(now.Year + 1, date.Month)), date.Hour, date.Minute, date.Second);
            }

            if (m_TimerMode == TimerMode.PERWEEK)
            {
                DayOfWeek dow1 = date.DayOfWeek;
                DayOfWeek dow2 = now.DayOfWeek;
                // Shifts now to the base date's weekday within the same Sunday-first week. With a
                // Monday base (1) and a Wednesday now (3) the shift is -2 days; that Monday at the
                // base time has passed, so 7 days are added and the run lands on next Monday.
                DateTime newNow = now.AddDays((int)dow1 - (int)dow2);
                loopDate = new DateTime(newNow.Year, newNow.Month, newNow.Day, date.Hour, date.Minute, date.Second);

                if (loopDate <= now) loopDate = loopDate.AddDays(7);
            }



            if (m_IsRunning == false)
            {
                TimeSpan span = loopDate - DateTime.Now; //剩余的时间
                m_dueTime = loopDate;
                m_timer = new System.Timers.Timer(Math.Min(span.TotalMilliseconds, int.MaxValue));
                m_timer.AutoReset = false;
                m_timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                m_timer.Enabled = true;
                m_timer.Start();
                m_IsRunning = true;
            }
        }

        /// <summary>
        /// 停止定时器
        /// </summary>
        public void Stop()
        {
            // Only halts the current timer. The Elapsed subscription and m_ExcuteCount are kept,
            // and a later Start builds a new timer.
            if (m_timer != null) m_timer.Stop();
            m_IsRunning = false;
        }

        /// <summary>
        /// 处理定时期触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Capped intervals can fire before the real target, so in every mode except TIMESPAN
            // the timer is re-armed for the rest and the callback is skipped. With a 40-day target
            // the first firing comes after about 24.8 days, and the next interval is about 15.2
            // days.
            if (m_TimerMode != TimerMode.TIMESPAN && DateTime.Now < m_dueTime)
            {
                // Math.Max keeps the interval at 1 ms or more, since Timer rejects a zero or
                // negative interval.
                m_timer.Interval = Math.Max(1, Math.Min((m_dueTime - DateTime.Now).TotalMilliseconds, int.MaxValue));
                m_timer.Start();
                return;
            }

            try
            {
                ExecuteHandler();
            }
            catch
            {
                // When the callback fails in a calendar mode, the next slot is still scheduled
                // before the exception is rethrown; DATETIME and TIMESPAN tasks rethrow with no
                // bookkeeping, so the count is not increased.
                if (m_TimerMode != TimerMode.DATETIME && m_TimerMode != TimerMode.TIMESPAN)
                {
                    Stop();
                    Start2(m_loopDate);//重新获取时间并计时
                }
                throw;
            }

            if (m_TimerMode == TimerMode.DATETIME)
            {
                Stop();
            }
            else if (m_TimerMode == TimerMode.TIMESPAN)
            {
                m_ExcuteCount++;
                if (m_count > 0 && m_ExcuteCount >= m_count)
                {
                    Stop();
                }
            }
            else
            {
                Stop();
                Start2(m_loopDate);//重新获取时间并计时
            }

        }

        /// <summary>
        /// 执行方法
        /// </summary>
        private void ExecuteHandler()
        {
            //如果TimeSpan==0的话，只能同步执行，否则开辟线程会因为时间间隔太小导致出错。
            ExecuteSync();
        }

        /// <summary>
        /// 同步操作
        /// </summary>
        private void ExecuteSync()
        {
            m_task.Invoke(this, new EventArgs());//不能单开线程异步操作，会导致函数没执行完导致其他问题
        }

        /// <summary>
        /// 异步操作
        /// </summary>
        /// <param name="state"></param>
        private void ExecuteAsync(object state)
        {
            m_task.Invoke(this, new EventArgs());
        }
    }
}
