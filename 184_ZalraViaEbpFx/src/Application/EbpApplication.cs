/*
 * Holds one application's configuration, start time, a string-keyed attribute table and an event
 * dispatcher, and builds path helpers and event firing on top of them. Construction only creates
 * the dispatcher and records the base directory. Handlers named in the configuration are attached,
 * and the registry file is loaded, only when InitApp runs. Start and Stop then fire the reserved
 * ApplicationStart and ApplicationEnd events through the same dispatcher that FireEvent and
 * AddEventListener use.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZalraVia.EbpFx.Config;
using ZalraVia.EbpFx.Event;
using ZalraVia.Commons;
using ZalraVia.Commons.Container;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.EbpFx.Register;
using System.IO;

namespace ZalraVia.EbpFx.Application
{
    /// <summary>
    /// EbpApplication
    /// </summary>
    public class EbpApplication : IEbpApplication, IDisposable
    {
        /// <summary>
        /// 应用程序配置
        /// </summary>
        private EbpAppConfig m_AppConfig;
        /// <summary>
        /// 启动日期
        /// </summary>
        private DateTime m_StartupDate;
        /// <summary>
        /// 事件调度器
        /// </summary>
        private EbpEventDispatcher m_EventDispatcher = null;
        /// <summary>
        /// 属性容器
        /// </summary>
        private Hashtable m_Attributes = new Hashtable();


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cfg">应用程序配置</param>
        public EbpApplication(EbpAppConfig cfg)
        {
            // createEventDispatcher is virtual and runs before m_AppConfig is assigned, so an
            // override must not read the configuration.
            m_EventDispatcher = createEventDispatcher();
            m_AppConfig = cfg;
            m_StartupDate = DateTime.Now;
            
            // Publishes the base directory under "_WORK_PATH_" through Ebp.SetProperty;
            // PhysicalRootPath returns the same directory.
            Ebp.SetProperty("_WORK_PATH_", AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// 应用初始化工作
        /// </summary>
        public virtual void InitApp()
        {
            // Event handlers from EventConfig are attached before the registry is loaded. A
            // ConfigurationException from either step propagates out of InitApp, and listeners
            // attached before the failure stay registered.
            RegisteEventMap(m_AppConfig.EventConfig);
            InitRegister();
            
        }

        /// <summary>
        /// 根据属性名得到属性
        /// </summary>
        /// <param name="key">属性名</param>
        /// <returns>属性值，如果属性不存在，返回null</returns>
        public object GetAttribute(string key)
        {
            // The Hashtable indexer returns null for a missing key, so a stored null and an absent
            // key look the same; a null key throws ArgumentNullException.
            return m_Attributes[key];
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="key">属性名</param>
        /// <param name="val">属性值</param>
        public void SetAttribute(string key, object val)
        {
            // Indexer assignment adds or overwrites, so setting an existing key replaces its value
            // rather than throwing.
            m_Attributes[key] = val;
        }

        /// <summary>
        /// 根据属性名删除属性
        /// </summary>
        /// <param name="key">属性名</param>
        public void RemoveAttribute(string key)
        {
            // Removing a key that is not present does nothing.
            m_Attributes.Remove(key);
        }

        /// <summary>
        /// 得到属性名列表
        /// </summary>
        /// <returns>属性名列表</returns>
        public List<string> GetAttributeNames()
        {
            List<string> keys = new List<string>();
            // Keys can only be added through SetAttribute's string parameter, so the string cast
            // in this loop cannot fail. The result is a snapshot in the Hashtable's unspecified
            // order.
            foreach (string key in m_Attributes.Keys)
            {
                keys.Add(key);
            }
            return keys;
        }

        /// <summary>
        /// 根据上下文参数名得到上下文参数值
        /// </summary>
        /// <param name="key">参数名</param>
        /// <returns>参数值，如果参数不存在，返回null</returns>
        public virtual string GetContextParam(string key)
        {
            // The as-cast yields null both when the parameter is missing and when its value is not
            // a string.
            return m_AppConfig.ContextParams[key] as string;
        }

        /// <summary>
        /// 得到上下文参数名
        /// </summary>
        /// <returns>参数名</returns>
        public virtual List<string> GetContextParamNames()
        {
            List<string> keys = new List<string>();
            Hashtable ht = m_AppConfig.ContextParams;
            // Each key is cast to string, so a non-string key in ContextParams would throw
            // InvalidCastException here.
            foreach (string key in ht.Keys)
            {
                keys.Add(key);
            }
            return keys;
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public virtual string DisplayName
        {
            get { return m_AppConfig.DisplayName; }
        }

        /// <summary>
        /// 启动日期
        /// </summary>
        public virtual DateTime StartupDate
        {
            get { return m_StartupDate; }
        }

        /// <summary>
        /// 输出日志
        /// </summary>
        /// <param name="loginfo">日志内容</param>
        public virtual void Log(string loginfo)
        {
            // Output goes only to the console; the method is virtual, so a subclass can redirect
            // log lines.
            Console.WriteLine(loginfo);
        }

        /// <summary>
        /// 物理绝对路径
        /// </summary>
        public virtual string PhysicalRootPath
        {
            get
            {
                // GetRealPath resolves relative configuration paths, such as register-path,
                // against this directory.
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// 得到给定路径的物理绝对路径
        /// </summary>
        /// <param name="subPath">给定路径</param>
        /// <returns>物理绝对路径</returns>
        public virtual string GetRealPath(string subPath)
        {
            return this.CombinPath(PhysicalRootPath, subPath);
        }

        /// <summary>
        /// 连接两个路径
        /// </summary>
        /// <param name="path1">路径1</param>
        /// <param name="path2">路径2</param>
        /// <returns>连接后的路径</returns>
        public virtual string CombinPath(string path1, string path2)
        {
            string pathSep;

            // An empty side returns the other side unchanged; for example ("", "a.xml") gives
            // "a.xml".
            if (string.IsNullOrEmpty(path1))
                return path2;
            if (string.IsNullOrEmpty(path2))
                return path1;

            // A backslash separator is used whatever the platform. Example: ("C:\app",
            // "\conf\r.xml") gets a trailing separator added to the first part and one leading
            // separator stripped from the second, giving "C:\app\conf\r.xml". A second leading
            // backslash would be kept.
            pathSep = "\\";
            if (!path1.EndsWith(pathSep))
                path1 += pathSep;
            if (path2.StartsWith(pathSep))
                path2 = path2.Substring(1);
            return path1 + path2;
        }

        /// <summary>
        /// 触发消息msgType指定的事件
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="sender">发送消息的对象</param>
        /// <param name="arg">消息的参数</param>
        public virtual void FireEvent(string msgType, object sender, EventArgs arg)
        {
            // msgType is passed both as the dispatch key and inside the EbpEvent that carries
            // sender and arg to the listeners.
            m_EventDispatcher.FireEvent(msgType, new EbpEvent(msgType, sender, arg));
        }

        /// <summary>
        /// 增加事件监听
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="callBack">消息监听的回调函数</param>
        public virtual void AddEventListener(string msgType, EbpEventHandler callBack)
        {
            m_EventDispatcher.AddEventListener(msgType, callBack);
        }

        /// <summary>
        /// 删除事件监听
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="callBack">消息监听的回调函数</param>
        public virtual void RemoveEventListener(string msgType, EbpEventHandler callBack)
        {
            m_EventDispatcher.RemoveEventListener(msgType, callBack);
        }

        #region 系统注册表及事件相关的实现
        /// <summary>
        /// 初始化系统注册表
        /// </summary>
        protected virtual void InitRegister()
        {
            string path;
            try
            {
                //遗参"register-path"
                //value:相对路径
                path = GetContextParam("register-path");
                // A missing or empty "register-path" parameter skips loading, and EbpRegistry then
                // builds its default in-memory registry on first access.
                if (!string.IsNullOrEmpty(path))
                {
                    path = GetRealPath(path);
                    // A configured path whose file does not exist is skipped in the same way,
                    // without any error.
                    if (File.Exists(path))
                        EbpRegistry.InstanceRegistry(path);

                }
            }
            catch (Exception ex)
            {
                // Any failure, including XML load errors from EbpRegistry, is rethrown as
                // ConfigurationException with the full original exception text in its message.
                throw new ConfigurationException("initRegister failed!more details:" + ex.ToString());
            }
        }

        /// <summary>
        /// 注册事件映射关系
        /// </summary>
        /// <param name="map">事件与事件处理的映射</param>
        protected virtual void RegisteEventMap(Dictionary<string, OrderList<string>> map)
        {
            EbpEventHandler handler;
            // A null or empty map registers nothing.
            if (map != null && map.Count > 0)
            {
                foreach (string key in map.Keys)
                {
                    OrderList<string> orderHandlerStrings = map[key];
                    List<string> handlerStrings = orderHandlerStrings.GetList();
                    if (handlerStrings != null && handlerStrings.Count > 0)
                    {
                        // For each event key, handlers are added in the order OrderList.GetList
                        // returns them.
                        foreach (string handlerString in handlerStrings)
                        {
                            // CreateEbpEventHandler throws ConfigurationException for names it
                            // cannot resolve, which stops the remaining registrations; a null
                            // result is simply skipped.
                            handler = EbpEventHandlerUtils.CreateEbpEventHandler(handlerString);
                            if (handler != null)
                            {
                                AddEventListener(key, handler);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 触发应用程序启动事件
        /// </summary>
        internal virtual void Start()
        {
            // This application is passed as the sender with a null EventArgs, so listeners must
            // accept a null argument.
            FireEvent(ReservedEventType.ApplicationStart, this, null);
        }

        /// <summary>
        /// 触发应用程序停止事件
        /// </summary>
        internal virtual void Stop()
        {
            // Same shape as Start: this application as sender and a null argument.
            FireEvent(ReservedEventType.ApplicationEnd, this, null);
        }


        /// <summary>
        /// 创建事件调度器
        /// </summary>
        /// <returns>事件调度器</returns>
        protected virtual EbpEventDispatcher createEventDispatcher()
        {
            // Virtual factory called from the constructor, so a subclass can supply a different
            // dispatcher instance.
            return new EbpEventDispatcher();
        }
        #endregion

        #region IEbpApplication Members


        public virtual void Dispose()
        {
        }
        #endregion
    }
}
