/*
 * Static wrappers over .NET sockets for IPv4 TCP and UDP. They turn platform socket errors into
 * Seldenor's own SocketException, DnsException or a timeout exception, so callers handle one
 * exception family. A client typically calls CreateSocket, GetAddress, then DoConnect. A server
 * calls CreateSocket, GetAddress, DoBind, DoListen and then DoAccept repeatedly. The class keeps
 * no state; every method acts only on the socket passed in.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Seldenor.Impl
{
	/// <summary>
	/// 套接字操作：创建、连接、绑定、监听、接受、关闭。失败时抛出 Seldenor 的异常。
	/// </summary>
    public sealed class Network
    {
		/// <summary>
		/// 创建套接字（udp 为 false 时是 TCP）
		/// </summary>
        public static Socket CreateSocket(bool udp)
        {
            try
            {
                if (udp)
                    return new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // NoDelay turns off Nagle's algorithm, so small TCP writes are sent at once
                // instead of waiting to be coalesced with later data.
                socket.NoDelay = true;
                return socket;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new SocketException(e.Message);
            }
        }

		/// <summary>
		/// 连接到远程端点，timeout 为毫秒，不大于 0 时不限
		/// </summary>
        public static void DoConnect(Socket socket, EndPoint remoteEP, int timeout)
        {
            bool blocking = socket.Blocking;
            try
            {
                // BeginConnect plus a wait handle gives a bounded wait that a plain blocking
                // Connect lacks. The blocking mode saved above is put back only after EndConnect
                // succeeds.
                socket.Blocking = true;
                IAsyncResult result = socket.BeginConnect(remoteEP, null, null);
                // WaitOne(-1) waits forever, so a timeout of 0 or -5 means no limit, while 3000
                // waits up to three seconds. On expiry the socket is closed, so a retry needs a
                // new socket from CreateSocket.
                if (!result.AsyncWaitHandle.WaitOne(timeout <= 0 ? -1 : timeout))
                {
                    socket.Close();
                    throw new TimeoutException("Connect to " + remoteEP + " timed out.", timeout);
                }
                // EndConnect raises the connect failure itself (refused, unreachable), which the
                // wait alone does not report.
                socket.EndConnect(result);
                socket.Blocking = blocking;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new SocketException(e.Message);
            }
        }

		/// <summary>
		/// 取得主机与端口的端点；主机为空时是所有本地地址
		/// </summary>
        public static IPEndPoint GetAddress(string host, int port)
        {
            if (string.IsNullOrEmpty(host) || host == "*" || host == "0.0.0.0")
                return new IPEndPoint(IPAddress.Any, port);
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
                return new IPEndPoint(address, port);
            try
            {
                // Only the first IPv4 address of the name is used, matching the InterNetwork
                // sockets from CreateSocket. If the name resolves to no IPv4 address, the loop
                // ends and the method returns null, which callers must check.
                foreach (IPAddress a in Dns.GetHostAddresses(host))
                    if (a.AddressFamily == AddressFamily.InterNetwork)
                        return new IPEndPoint(a, port);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new DnsException(host + ": " + e.Message);
            }
            return null;
        }

		/// <summary>
		/// 绑定并返回实际绑定的地址（端口为 0 时由系统分配）
		/// </summary>
        public static IPEndPoint DoBind(Socket socket, EndPoint addr)
        {
            try
            {
                socket.Bind(addr);
                return (IPEndPoint)socket.LocalEndPoint;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new SocketException(addr + ": " + e.Message);
            }
        }

        public static void DoListen(Socket socket, int backlog)
        {
            try
            {
                socket.Listen(backlog);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new SocketException(e.Message);
            }
        }

		/// <summary>
		/// 等待 timeout 毫秒接受一个连接；超时抛出 TimeoutException
		/// </summary>
        public static Socket DoAccept(Socket socket, int timeout)
        {
            try
            {
                // Poll takes microseconds, so a timeout of 500 becomes 500000, and a negative
                // timeout makes Poll wait without limit. Accept runs only once the listening
                // socket is readable, so it does not block here.
                if (!socket.Poll(timeout * 1000, SelectMode.SelectRead))
                    throw new TimeoutException(timeout);
                return socket.Accept();
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new SocketException(e.Message);
            }
            catch (ObjectDisposedException e)
            {
                throw new SocketException(e.Message);
            }
        }

        public static void SetBlock(Socket socket, bool block)
        {
            socket.Blocking = block;
        }

        public static void CloseSocket(Socket socket)
        {
            socket.Close();
        }

        /// <summary>
        /// Every exception from Close is discarded, so this can run in cleanup code without
        /// replacing an exception already in flight.
        /// </summary>
        public static void CloseSocketNoThrow(Socket socket)
        {
            try
            {
                socket.Close();
            }
            catch (Exception)
            {
            }
        }

        public static string AddrToString(IPEndPoint addr)
        {
            return addr.Address + ":" + addr.Port;
        }
    }
}
