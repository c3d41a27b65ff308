/*
 * Turns TimerTaskConfiguration entries into running TimerTask objects and keeps them so that
 * Dispose can stop them all. Each handler string is resolved to a method by reflection and wrapped
 * as a System.EventHandler. Methods whose signature fits are wrapped directly; others go through
 * an EventHandlerAgent that invokes them reflectively.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.Commons.Container;
using ZalraVia.Commons.Reflection;
namespace ZalraVia.EbpFx.TaskScheduler
{
    /// <summary>
    /// 定时任务的装载类，负责装入定时任务
    /// </summary>
    public class TimerTaskLoader : IDisposable
    {
        /// <summary>
        /// 已装载的定时任务
        /// </summary>
        private List<TimerTask> m_Tasks = new List<TimerTask>();

        /// <summary>
        /// 在系统中装入一组新的定时任务
        /// </summary>
        /// <param name="cfgs"></param>
        public void LoadTasks(List<TimerTaskConfiguration> cfgs)
        {
            // A null or empty list loads nothing. An exception from one entry ends the loop, and
            // tasks already started keep running.
            if (cfgs != null && cfgs.Count > 0)
            {
                foreach (TimerTaskConfiguration cfg in cfgs)
                {
                    LoadTask(cfg);
                }
            }
        }

        /// <summary>
        /// 在系统中装入新的定时任务
        /// </summary>
        /// <param name="cfg"></param>
        public void LoadTask(TimerTaskConfiguration cfg)
        {
            if (cfg != null)
            {
                // The configuration loader produces NONE for an unrecognized mode type, so such
                // tasks are rejected here with ConfigurationException.
                if (cfg.TimerMode == TimerMode.NONE) throw new ConfigurationException("无效的定时器类型TimerMode.NONE");
                // Only the method form of the handler string is accepted; unlike event handlers, a
                // type name is not tried as a fallback.
                MethodInfo method = Class.GetMethod(cfg.TaskHandler);
                if (method == null) throw new ConfigurationException("无法创建指定的定时器处理委托:" + cfg.TaskHandler);
                EventHandler eventHandler=null;
                if(!MatchEventHandler(method))
                {
                    EventHandlerAgent agent=new EventHandlerAgent();
                    agent.RealMethod=method;
                     MethodInfo handleMethod = ReflectFactory.GetMethod(typeof(EventHandlerAgent), "HandleEvent");
                     eventHandler = ReflectFactory.WrapMethod(typeof(System.EventHandler), agent,handleMethod) as System.EventHandler;
                }else
                {
                    eventHandler=ReflectFactory.WrapMethod(typeof(System.EventHandler),method) as System.EventHandler;
                }
                TimerTask timer = new TimerTask(eventHandler, cfg.TimerMode);
                // Started immediately with the mode, key time, span and count from the
                // configuration, then recorded so Dispose can stop it.
                timer.Start(cfg.TimerMode, cfg.KeyTime, cfg.TimeSpan, cfg.InvokeCount);
                this.m_Tasks.Add(timer);
            }
        }

        /// <summary>
        /// 停止所有定时任务，并释定资源
        /// </summary>
        public void Dispose()
        {
            // Stops every recorded timer and clears the list, so a second Dispose does nothing.
            if (m_Tasks != null && m_Tasks.Count > 0)
            {
                foreach (TimerTask time in m_Tasks)
                {
                    time.Stop();
                }
                m_Tasks.Clear();
            }
        }

        private bool MatchEventHandler(MethodInfo method)
        {
            ParameterInfo[] parames;
            if (method != null)
            {
                parames = method.GetParameters();
                // Requires a void return, exactly two parameters and a second parameter strictly
                // derived from EventArgs; a method taking plain EventArgs fails IsSubclassOf and
                // is wrapped through the agent.
                if (method.ReturnType == typeof(void) && parames != null && parames.Length == 2 && parames[1].ParameterType.IsSubclassOf(typeof(EventArgs)))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 任务事件代理类，用于额外传入MethodInfo作为内部MethodInfo.Invoke的
    /// 目标方法
    /// </summary>
    public class EventHandlerAgent
    {
        private MethodInfo m_RealMethod;
        public MethodInfo RealMethod
        {
            get { return m_RealMethod; }
            set { m_RealMethod = value; }
        }
        /// <summary>
        /// Calls the real method with the sender and argument and discards any return value; with
        /// RealMethod unset it does nothing.
        /// </summary>
        public void HandleEvent(object Sender, EventArgs Arg)
        {
            if (m_RealMethod != null)
            {
                ReflectFactory.InvokeMethod(m_RealMethod, new object[] { Sender, Arg });
            }
        }
    }
}
