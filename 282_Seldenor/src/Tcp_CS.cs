namespace Seldenor
{
    using System;

    using System.Net;
    using System.Net.Sockets;


    /// <summary>
    /// 负责:
    /// 1. 连接的协议初始化
    /// 2. 连接获取
    /// 
    /// 为了构建TCP连接
    /// </summary>
    namespace Tcp
    {
        public class TcpConnector : IConnector
        {
            /// <summary>
            /// 根据指定地址创建连接.
            /// 
            /// <param name="remoteEP">远程端点信息</param>
            /// <param name="timeout">超时信息</param>
            /// <returns>失败时返回null</returns>
            /// <exception cref="ArgumentNullException">参数为空</exception>
            /// </summary>
            public IOutgoingConnection Connect(System.Net.EndPoint remoteEP, int timeout)
            {
                if (remoteEP == null)
                {
                    throw new ArgumentNullException();
                }

                Socket socket = null;

                // A failed connect closes the socket and returns null instead of throwing; only a
                // null endpoint throws.
                try
                {
                    /// create the noblock TCP socket
                    socket = Impl.Network.CreateSocket(false);

                    /// Connect the opened socket to the remote end point
                    Impl.Network.DoConnect(socket, remoteEP, timeout);
                }
                catch (Exception e)
                {
                    /// when fail in connect( typically timeout), release resource. And return by null.

                    if (socket != null)
                    {
                        socket.Close();
                    }

                    Util.Logger.WriteLine("Connect to " + remoteEP.ToString() + " failed!\r\n" + e.ToString());

                    return null;
                }

                /// create the transceiver on the socket
                ITransceiver transceiver = new TcpTransceiver(m_instance, socket);

                /// prepare the transceiver to be used (once)
                transceiver.Initialize(timeout);
                
                /// create and return connection context
                IOutgoingConnection connection =  new Seldenor.Impl.OutgoingConnection(transceiver);

                return connection;
            }

            /// <summary>
            /// 构建内部使用的
            /// 
            /// TcpConnector类型属性.
            /// </summary>
            /// <param name="instance"></param>
            /// <returns></returns>
            internal TcpConnector(Seldenor.Impl.Instance instance)
            {
                m_instance = instance;
            }

            /// Communication instance
            private Seldenor.Impl.Instance m_instance;
        }/// TcpConnector


        /// <summary>
        /// 使用指定的地址， 绑定端口等信息.
        /// 
        /// 函数流程
        ///                (1) 创建 Socket 资源,
        ///                (2) Bind      至具体的端口和地址上;
        ///                (3) Listen    for requests.
        ///                (4) Ready for accepting.
        /// </summary>
        public class TcpAcceptor : IAcceptor
        {
            /// <summary>
            /// Get socket
            /// </summary>
            /// <returns>m_socket</returns>
            /// <remarks>may be null; caller must be aware.</remarks>
            public Socket Fd()
            {
                lock (this)
                {
                    return m_socket;
                }
            }

            /// <summary>
            /// 按照指定的地址建立Acceptor
            /// 
            /// Description: 打开(绑定地址, 端口并开始监听).
            /// </summary>
            /// <returns>成功时为true</returns>
            public bool Open()
            {
                lock (this)
                {
                    /// 防止多次绑定
                    if (m_socket != null)
                    {
                        return false;
                    }

                    /// create a non-blocking TCP socket
                    Socket socket = Impl.Network.CreateSocket(false);

                    /// 获取终点通讯地点
                    EndPoint hostInfo = null;

                    try
                    {
                        hostInfo = Impl.Network.GetAddress(m_host, m_port);

                        if (hostInfo == null)
                        {
                            Util.Logger.WriteLine("In TcpAcceptor.Open(), Network.GetAddress("
                                              + m_host + "," + m_port + ") returns null. So Open() returns false.");
                            // Each failure path closes the new socket, since it is stored in
                            // m_socket only on success.
                            Impl.Network.CloseSocketNoThrow(socket);
                            return false;
                        }
                    }
                    catch (DnsException e)
                    {
                        /// TcpAcceptor failed to get the local address
                        Util.Logger.WriteLine(e.ToString());

                        Impl.Network.CloseSocketNoThrow(socket);
                        return false;
                    }

                    /// bind the socket
                    IPEndPoint addr = null;
                    try
                    {
                        addr = Impl.Network.DoBind(socket, hostInfo);
                        if (addr == null)
                        {
                            Impl.Network.CloseSocketNoThrow(socket);
                            return false;
                        }
                    }
                    catch (SeldenorException e)
                    {
                        /// TcpAcceptor failed to bind
                        Util.Logger.WriteLine(e.ToString());

                        Impl.Network.CloseSocketNoThrow(socket);
                        return false;
                    }

                    /// 设置socket状态: 监听
                    Impl.Network.DoListen(socket, m_backlog);

                    /// 成功
                    m_addr = addr;
                    m_socket = socket;

                    return true;
                }/// LOCK THIS
            }/// Open()

            /// <summary>
            /// reset m_socket to null.
            /// </summary>
            public void Close()
            {
                Socket socket;

                // The socket is detached under the lock and closed outside it, so a concurrent
                // Close closes it only once.
                lock (this)
                {
                    if (m_socket == null)
                    {
                        return;
                    }

                    socket = m_socket;
                    m_socket = null;
                    m_addr = null;
                }

                Impl.Network.CloseSocketNoThrow(socket);

               Util.Logger.WriteLine("TcpAcceptor.Close() ends.");
            }

            /// <summary>
            /// 接受一个客户端连接.
            /// </summary>
            /// <returns>新连接的Transceiver, 失败或超时时返回null.</returns>
            public ITransceiver Accept()
            {
                Socket socket;
                ITransceiver transceiver;
                // Holding the lock for up to the 5-second wait blocks Close, Fd and ToString
                // during that time.
                lock (this)
                {
                    try
                    {
                        /// 超时设为5s, 超时后返回null以便重试.
                        socket = Impl.Network.DoAccept(m_socket, 5000);

                        if (socket == null)
                        {
                            Seldenor.Util.Logger.WriteLine("TcpAcceptor.Accept() Returns null.");
                            return null;
                        }

                        Seldenor.Util.Logger.WriteLine("TcpAcceptor.Accept() Returned. New Client " + socket.ToString() + " Enter.");

                        /// create transceiver
                        transceiver = new TcpTransceiver(m_instance, socket);
                    }
                    catch (TimeoutException)
                    {
                        /// retry due to timeout
                        return null;
                    }
                    catch (SeldenorException e)
                    {
                        /// not retry on general exception
                        Util.Logger.WriteLine(e.ToString());
                        return null;
                    }

                }/// LOCK THIS

                return transceiver;
            }

            /// <summary>
            /// 连接到本地监听地址后立即关闭.
            /// </summary>
            public void ConnectToSelf()
            {
                // create local socket.
                Socket socket = Impl.Network.CreateSocket(false);

                // set noblock to socket
                Impl.Network.SetBlock(socket, false);

                // A wildcard listen address cannot be connected to, so the first resolved host
                // address is used with the same port.
                if (IPAddress.Any.Equals(m_addr.Address))
                {
                    IPAddress[] addrs = Dns.GetHostAddresses(Dns.GetHostName());
                    if (addrs.Length > 0)
                    {
                        IPEndPoint endPoint = new IPEndPoint(addrs[0], m_addr.Port);
                        Impl.Network.DoConnect(socket, endPoint, -1);
                    }
                    else
                    {
                        // With no resolved addresses, the host name is parsed as an IP literal and
                        // throws if it is not one.
                        IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(Dns.GetHostName()), m_addr.Port);
                        Impl.Network.DoConnect(socket, endPoint, -1);
                    }
                }
                else
                {
                    Impl.Network.DoConnect(socket, m_addr, -1);
                }

                // close connect from self.
                Impl.Network.CloseSocket(socket);
            }

            /// <summary>
            /// 返回监听地址的字符串表示
            /// </summary>
            public override string ToString()
            {
                lock (this)
                {
                    if (m_addr == null)
                    {
                        return "null";
                    }
                    else
                    {
                        return Impl.Network.AddrToString(m_addr);
                    }
                }
            }

            /// <summary>
            /// 构建Tcp连接端并绑定到实际host地址和端口
            /// 
            /// Description: 建立 TcpAcceptor 对象.
            /// 
            /// <param name="instance"></param>
            /// <param name="host"></param>
            /// <param name="port"></param>
            /// </summary>
            /// 
            internal TcpAcceptor(Impl.Instance instance, string host, int port)
            {
                m_instance = instance;
                m_host = host;
                m_port = port;
                // The listen backlog is fixed at 5 pending connections.
                m_backlog = 5; 
            }// TcpAcceptor


            /// 通讯设备
            private Impl.Instance m_instance;

            /// Underlying TCP socket handle. null if acceptor closed
            private Socket m_socket;

            /// stores information about local host
            private string m_host;
            private int m_port;

            /// 监听队列长度
            private int m_backlog;

            /// Created IPEndPoint
            private IPEndPoint m_addr;

        }/// TcpAcceptor
    }/// Seldenor.Tcp namespace
}
