/*
 * Keeps a named adapter's servants and a table mapping passports to the connection factories
 * created for them, and moves those factories through activation, deactivation and destruction.
 * Activate, Deactivate and Destroy first set the shared status under the adapter's own lock and
 * then, under the table's lock, pass the same call to every factory. The Wait methods copy the
 * table and block on each factory outside that lock. AddPassport reads the status to decide
 * whether a new factory starts active. Servant calls go straight to a ServantManager, and one
 * disconnect callback can be registered and fired.
 */
using System;
using System.Collections.Generic;
using static Seldenor.Util;
using System.Collections;

namespace Seldenor.Impl
{
	/// <summary>
	/// 对象适配器
	/// </summary>
    public sealed class ObjectAdapter : IObjectAdapter
    {
		/// <summary>
		/// 断连时调用的方法
		/// </summary>
        private OnDisconnected m_callbackFunction;
        
		/// <summary>
		/// 断连时调用的方法形参
		/// </summary>
        private object m_userParam;

		/// <summary>
		/// 对象适配器关联的通讯方式
		/// </summary>
        private Hashtable m_passportConnectionFactoryMap;

		/// <summary>
		/// Sorba运行实例
		/// </summary>
        private Instance m_instance;

		/// <summary>
		/// 通信器
		/// </summary>
        private ICommunicator m_communicator;

		/// <summary>
		/// 远程对象管理器
		/// </summary>
        private ServantManager m_servantManager;		

		/// <summary>
		/// 名称
		/// </summary>
        private String m_name;

		/// <summary>
		/// 状态
		/// </summary>
        private ObjectAdapterStatus m_status;

		/// <summary>
		/// 名称
		/// </summary>
        public String Name
        {
            get
            {
                return m_name;
            }
        }

		/// <summary>
		/// 激活
		/// </summary>
        public void Activate()
        {
            // The status is changed under the adapter lock, which is released before the table is
            // walked, so an AddPassport running between the two steps already sees the active
            // status and activates its own factory.
            lock (this)
            {
                m_status = ObjectAdapterStatus.ObjectAdapterActive;
            }
            
            lock (m_passportConnectionFactoryMap)
            {
                // The results of factory.Activate are ignored here, unlike in AddPassport, where a
                // failed activation rejects the passport.
                foreach (IConnectionFactory factory in m_passportConnectionFactoryMap.Values)
                {
                    factory.Activate();
                }
            }
        }

		/// <summary>
		/// 关闭
		/// </summary>
        public void Deactivate()
        {
            lock (this)
            {
                m_status = ObjectAdapterStatus.ObjectAdapterInactive;
            }

            lock (m_passportConnectionFactoryMap)
            {
                // Every registered factory is deactivated but stays in the table, so a later
                // Activate can restart it.
                foreach (IConnectionFactory factory in m_passportConnectionFactoryMap.Values)
                {
                    factory.Deactivate();
                }
            }
        }

		/// <summary>
		/// 等待直到完成关闭
		/// </summary>
        public void WaitUntilDeactivate()
        {            
            // A destroyed adapter returns at once without waiting on any factory.
            lock (this)
            {
                if (m_status == ObjectAdapterStatus.ObjectAdapterDestroy)
                {
                    return;
                }
            }
            ArrayList factories;
            lock (m_passportConnectionFactoryMap)
            {
                // The values are copied so each blocking wait runs without holding the table lock,
                // leaving AddPassport and RemovePassport able to take that lock meanwhile.
                factories = new ArrayList(m_passportConnectionFactoryMap.Values);
            }
            foreach (IConnectionFactory factory in factories)
            {
                factory.WaitUntilDeactivate();
            }
        }

		/// <summary>
		/// 是否关闭
		/// </summary>
		/// <returns>关闭状态</returns>
        public Boolean IsDeactivated()
        {
            Boolean bRet;
            lock (this)
            {
                // Only the inactive status counts, so a destroyed adapter reports false here and
                // true from IsDestroyed.
                bRet = (m_status == ObjectAdapterStatus.ObjectAdapterInactive);
            }
            return bRet;
        }

		/// <summary>
		/// 是否销毁
		/// </summary>
		/// <returns>销毁状态</returns>
        public Boolean IsDestroyed()
        {
            Boolean bRet;
            lock (this)
            {
                bRet = (m_status == ObjectAdapterStatus.ObjectAdapterDestroy);
            }
            return bRet;
        }

		/// <summary>
		/// 销毁
		/// </summary>
        public void Destroy()
        {
            // Destroy sets the final status and destroys each factory, but leaves the factories in
            // the table; WaitUntilDestroy waits on them and then empties the table.
            lock (this)
            {
                m_status = ObjectAdapterStatus.ObjectAdapterDestroy;
            }

            lock (m_passportConnectionFactoryMap)
            {
                foreach (IConnectionFactory factory in m_passportConnectionFactoryMap.Values)
                {
                    factory.Destroy();
                }
            }

            // Servants are destroyed only after every factory's Destroy call has returned.
            m_servantManager.Destroy();
        }
        
		/// <summary>
		/// 等待直到完成销毁
		/// </summary>
        public void WaitUntilDestroy()
        {
            ArrayList factories;
            lock (m_passportConnectionFactoryMap)
            {
                // The table is copied, as in WaitUntilDeactivate, so the waits happen outside the
                // lock.
                factories = new ArrayList(m_passportConnectionFactoryMap.Values);
            }
            foreach (IConnectionFactory factory in factories)
            {
                factory.WaitUntilDestroy();
            }

            lock (m_passportConnectionFactoryMap)
            {
                // The table is cleared only after all waits return, so it is empty once this
                // method finishes.
                m_passportConnectionFactoryMap.Clear();
            }
        }

		/// <summary>
		/// 添加对象
		/// </summary>
		/// <param name="_object">服务器对象</param>
		/// <param name="objectId">对象标识</param>
        public void AddServant(IServantObject _object, String objectId)
        {
            // Servant storage and lookup are handed to the ServantManager, which decides what
            // happens on a duplicate or missing identifier.
            m_servantManager.AddServant(_object, objectId);
        }

		/// <summary>
		/// 查找对象
		/// </summary>
		/// <param name="objectId">对象标识</param>
		/// <returns>服务器对象</returns>
        public IServantObject FindServant(String objectId)
        {
            return m_servantManager.FindServant(objectId);
        }

		/// <summary>
		/// 移除对象
		/// </summary>
		/// <param name="objectId">对象标识</param>
        public void RemoveServant(String objectId)
        {
            m_servantManager.RemoveServant(objectId);
        }

		/// <summary>
		/// 获取字符化的远程对象代理
		/// </summary>
		/// <param name="objectId">对象标识</param>
		/// <returns>字符化的远程对象代理</returns>
        public String[] GetProxyString(string objectId)
        {
            // An identifier with no servant yields null rather than an empty array.
            if (FindServant(objectId) == null)
            {
                return null;
            }
            
            lock (m_passportConnectionFactoryMap)
            {
                String[] proxyStrings = new String[m_passportConnectionFactoryMap.Count];
                int k = 0;
                foreach (IPassport passport in m_passportConnectionFactoryMap.Keys)
                {
                    proxyStrings[k++] = objectId + ":" + passport.ToString();
                }
                return proxyStrings;
            }
        }

		/// <summary>
		/// 添加通信入口点
		/// </summary>
		/// <param name="strPassport">字符化通信入口点(如"tcp -h 127.0.0.1 -p 8000")</param>
		/// <returns>创建的通信入口点对象</returns>
        public IPassport AddPassport(String strPassport)
        {
            // Null is returned for a string PassportFactory cannot parse, and also for a conflict,
            // a failed factory creation or a failed activation, so the caller cannot tell these
            // cases apart.
            IPassport passport = PassportFactory.CreatePassport(strPassport);
            if (passport == null)
            {
                return null;
            }

            lock (m_passportConnectionFactoryMap)
            {
                // A new passport is rejected if IPassport.Conflict reports a clash with any
                // passport already in the table.
                foreach (IPassport eachPassport in m_passportConnectionFactoryMap.Keys)
                {
                    if (passport.Conflict(eachPassport))
                    {
                        passport = null;
                        return null;
                    }
                }           
            }

            // The factory is created for this adapter outside both locks, before the status is
            // checked.
            IConnectionFactory factory = passport.CreateConnectionFactory(this);
            if (factory == null)
            {
                passport = null;
                return null;
            }

            // Holding the adapter lock while activating and inserting stops Activate, Deactivate
            // and Destroy from changing the status between the check and the insert. The lock
            // order here is the adapter first, then the table.
            lock (this)
            {
                // Any status other than inactive, including destroyed, activates the factory at
                // once. While the adapter is inactive, the factory is only stored and waits for
                // Activate.
                if (m_status != ObjectAdapterStatus.ObjectAdapterInactive)
                {
                    if (factory.Activate() == false)
                    {                        
                        passport = null;
                        return null;
                    }
                }

                lock (m_passportConnectionFactoryMap)
                {
                    // The passport object itself is the key, so RemovePassport must receive this
                    // instance or one that the passport type treats as equal.
                    m_passportConnectionFactoryMap[passport] = factory;
                }

                return passport;
            }           
        }

		/// <summary>
		/// 移除通信入口点
		/// </summary>
		/// <param name="passport">通信入口点</param>
        public void RemovePassport(IPassport passport)
        {
            lock (m_passportConnectionFactoryMap)
            {
                // Only the table entry is removed; the factory is not deactivated or destroyed
                // here, and Hashtable.Remove ignores a passport that is absent.
                m_passportConnectionFactoryMap.Remove(passport);                
            }
        }
        
		/// <summary>
		/// 获取通讯器
		/// </summary>
		/// <returns>通讯器</returns>
        public ICommunicator GetCommunicator()
        {
            ICommunicator communicator;
            // Returns the communicator given to the constructor, after _CheckForDeactivation runs
            // under the adapter lock.
            lock (this)
            {
                _CheckForDeactivation();
                communicator = m_communicator;
            }
            return communicator;
        }

		/// <summary>
		/// 注册回调函数
		/// </summary>
		/// <param name="callbackFunction">断连时调用的方法</param>
		/// <param name="userParam">断连时调用的方法形参</param>
		/// <returns>注册是否成功</returns>
        public Boolean RegisterDisconnectNotification(
            OnDisconnected callbackFunction, Object userParam)
        {
            Boolean bRet;
            lock (this)
            {
                // A new registration replaces any earlier callback and parameter, and passing null
                // stops notifications. The result is always true.
                m_callbackFunction = callbackFunction;
                m_userParam = userParam;
                bRet = true;
            }

            return bRet;
        }

		/// <summary>
		/// 发出断连信息
		/// </summary>
		/// <param name="reason">断连原因</param>
        public void DisconnectNotify(SeldenorDisconnectReason reason)
        {           
            try
            {
                // The callback runs while the adapter lock is held, so it must not wait on another
                // thread that needs this adapter's lock. Any exception it throws is logged and
                // swallowed.
                lock (this)
                {
                    if (m_callbackFunction != null)
                    {
                        m_callbackFunction(m_userParam, reason);                        
                    }
                }
            }
            catch(Exception e)
            {
                Logger.WriteLine(e.ToString());                
            }
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="instance">Sorba运行实例</param>
		/// <param name="communicator">通信器</param>
		/// <param name="name">名称</param>
        public ObjectAdapter(Instance instance, ICommunicator communicator, String name)
        {
            // A new adapter starts inactive, with an empty passport table and its own
            // ServantManager, so factories added before Activate are stored without being
            // activated.
            m_instance = instance;
            m_communicator = communicator;
            m_name = name;            
            m_servantManager = new ServantManager();
            m_passportConnectionFactoryMap = new Hashtable();            
            m_status = ObjectAdapterStatus.ObjectAdapterInactive;
        }

		/// <summary>
		/// 检查是否处于关闭状态
		/// </summary>
        void _CheckForDeactivation()
        {
        }
    }
}
