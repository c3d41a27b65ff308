/*
 * Client-side communicator that hands out proxies and keeps track of the connections they use. The
 * constructor makes a ProxyFactory bound to this communicator. CreateProxy asks the factory for a
 * proxy, confirms its remote type with one ObjectIsA call, and records the proxy's connection.
 * ClientFinish closes and removes one recorded connection, while Shutdown closes all of them.
 * Destroy shuts down first and then drops its references. Every method takes the lock on this
 * object before the lock on the connection list, and none takes them in the reverse order.
 */
using System.Collections;
using System.Net.Sockets;

namespace Seldenor.Impl
{
    /// <summary>
    /// 客户端使用的主体
    /// 
    /// 代理类使用, 客户端通讯使用; 提供给客户端使用的通讯类, 负责客户端获取代理及
    /// 代理创建等操作; 具体功能包括:
    /// (1) 提供客户端通讯功能.
    /// (2) 通过初始化的连接参数, 获取远程对象的代理.
    /// (3) 代理使用该类获取与远程对象通讯的通道(连接).
    /// </summary>
    sealed class ClientCommunicator : ICommunicator
    {
        /// <summary>
        /// 本通讯器使用的Instance对象
        /// </summary>
        private Instance m_instance;

        /// <summary>
        /// proxy factory
        /// </summary>
        private ProxyFactory m_proxyFactory;

        /// <summary>
        /// Connections for clients
        /// </summary>
        private ArrayList  m_connectionList;

        /// <summary>
        /// 是否已经关闭
        /// </summary>
        private bool m_shutdown;


        /// <summary>
        /// Called by the garbage collector
        /// </summary>
        ~ClientCommunicator()
        {
            // The finalizer only acts when neither Shutdown nor Destroy has already run. In that
            // case it logs the omission and tears everything down itself.
            if(!IsShutdown())
            {
                Seldenor.Util.Logger.WriteLine("You must forget to call Communicator.Destory().");
                this.Destroy();
            }
        }


        /// <summary>
        /// 删除该对象占用的资源
        /// </summary>
        public void Destroy()
        {
            /// 必须先关闭通讯设备(如果未关闭)
            this.WaitForShutdown();

            // These references are cleared only after shutdown has set the flag. Because of that
            // order, CreateProxy and ClientFinish return at their flag check and never reach the
            // null factory or the null list.
            lock (this)
            {
                m_instance = null;
                m_proxyFactory = null;
                m_connectionList = null;
            }
        }


        /// <summary>
        /// 关闭连接
        /// 
        ///  完成: 线程同步
        /// </summary>
        public void Shutdown()
        {
            lock (this)
            {
                // Once this flag is set, CreateProxy returns null and ClientFinish does nothing.
                // Connections closed in this method are therefore not closed a second time through
                // a proxy.
                m_shutdown = true;

                lock (m_connectionList)
                {
                    /// close all the connection
                    foreach (IOutgoingConnection connection in this.m_connectionList)
                    {
                        // For an OutgoingConnection, Close first sends the close message to the
                        // peer and then closes its transceiver.
                        connection.Close();
                    }

                    /// clear all the connection, prepare shutdown
                    m_connectionList.Clear();
                }  
            }
          
        }

        /// <summary>
        /// 如果已经关闭, 则马上返回, 否则关闭 Communicator
        /// </summary>
        public void WaitForShutdown()
        {
            // A repeated call, such as Destroy running after Shutdown, returns here. The
            // connection list is therefore closed and cleared only once.
            if (IsShutdown())
            {
                return;
            }

            Shutdown();
        }


        /// <summary>
        /// 获取状态
        /// 
        ///  完成: 线程同步.
        /// </summary>
        /// <returns></returns>
        public bool IsShutdown()
        {
            lock (this)
            {
                return m_shutdown;
            }/// LOCK THIS
        }



        /// <summary>
        /// 忽略
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IObjectAdapter CreateObjectAdapter(string name)
        {
            // This communicator creates no object adapters, so the result is null for every name.
            return null;
        }

        /// <summary>
        /// 创建一个代理
        /// </summary>
        public IProxyObject CreateProxy(string name)
        {
                // The whole creation, including the remote ObjectIsA round trip, runs under this
                // lock. A concurrent Shutdown waits until the proxy has been either recorded or
                // rejected.
                lock (this)
                {
                    if (m_shutdown)
                    {
                      return null;
                    }
            
                    IProxyObject proxy = m_proxyFactory.CreateProxy(name);
                    if (proxy == null)
                    {
                        return null;
                    }

                    /// 为了需要远程对象类型匹配, 与服务器建立连接
                    bool isA = false;
                    // The proxy is checked against its own ObjectId. Any result other than
                    // SELDENOR_OK, such as ERR_COMMUNICATION_CLOSED, is logged and the proxy is
                    // discarded.
                    int ret = proxy.ObjectIsA(proxy.ObjectId, ref isA); 
                    if ((int)ret != SeldenorErrorCode.SELDENOR_OK)
                    {
                        Seldenor.Util.Logger.WriteLine("ObjectIsA(" + proxy.ObjectId + ") returns " + ret);

                        /// 失败
                        proxy = null;
                        return null;
                    }

                    /// 类型不匹配
                    if (!isA)
                    {
                        proxy = null;
                        return null;
                    }

                    /// 获取连接
                    IOutgoingConnection connection = proxy.Connection;
                    // A proxy is returned only when it has a connection that can be recorded. This
                    // lets Shutdown reach and close every connection it handed out.
                    if (connection == null)
                    {
                        proxy = null;
                        return null;
                    }

                    lock (m_connectionList)
                    {
                        // ArrayList accepts duplicates. If two proxies return the same connection,
                        // it is listed twice, and a single Remove in ClientFinish takes out only
                        // the first entry.
                        m_connectionList.Add(connection);
                    }

                    return proxy;
                }/// LOCK THIS
        }

        /// <summary>
        /// 客户端调用销毁方法
        /// </summary>
        /// <param name="connection"></param>
        internal void ClientFinish(IOutgoingConnection connection)
        {
            lock (this)
            {
                if(IsShutdown())
                {
                    return;
                }

                lock(m_connectionList)
                {
                    // The connection is closed before it is removed, and both steps happen under
                    // the list lock, so Shutdown cannot run between them.
                    connection.Close();

                    m_connectionList.Remove(connection);
                }
            }
        }

        /// <summary>
        /// 仅供内部创建使用.
        /// </summary>
        internal ClientCommunicator(Instance instance)
        {
            m_instance = instance;
            // The factory receives this communicator, so the proxies it creates can call back into
            // it, for example through ProxyObject.Close.
            m_proxyFactory = new ProxyFactory(m_instance, this);
            // The capacity of 5 is only an initial size. The list grows as more connections are
            // recorded.
            m_connectionList = new ArrayList(5);
        }


    }/// class ClientCommunicator
}/// Seldenor.Impl namespace
