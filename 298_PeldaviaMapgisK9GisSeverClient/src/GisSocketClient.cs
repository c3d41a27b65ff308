/*
 * Synchronous TCP client that opens one connection per request. The XML request is encoded with
 * the system default encoding and sent behind a 4-byte length prefix. The reply is read as a
 * 4-byte big-endian length followed by that many bytes. ErrCode records why the last exchange
 * failed and is read back through GetLastErrCode.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;

namespace Peldavia.MapgisK9.GisSever.Client
{
    // 套接字类
    [Serializable()]
    class GisSocketClient
    {
        /// <summary>
        /// Seconds; the default of 1800 becomes send and receive timeouts of 1,800,000 ms.
        /// </summary>
        private int dOutTime;				// 通信的超时时间(单位:秒)
        /// <summary>
        /// Set to ErrNull at the start of each exchange, ErrXmlSerialize when serialization yields
        /// nothing, and ErrSocketConnect when any step of the exchange throws.
        /// </summary>
        private string ErrCode;				// 通讯失败的错误代码
        private string gisAddr;				// gis服务器网络地址
        private int gisPort;				// gis服务器端口号
        /// <summary>
        /// Caps the receive buffer, so larger replies are read in pieces of at most 20480 bytes.
        /// </summary>
        private const long MAX_BUF_LEN = 20480L;

        // 构造函数
        public GisSocketClient()
        {
            dOutTime = 1800;
            ErrCode = "";
            gisAddr = "127.0.0.1";
            gisPort = 9999;
        }
        //获取socket通信失败后的错误代码
        public string GetLastErrCode()
        {
            return ErrCode;
        }
        //设置要连接的gis服务器IP和端口,仅IP
        public void SetGisServerAdd(string gisSvrIP, int gisSvrPort)
        {
            gisAddr = gisSvrIP;
            gisPort = gisSvrPort;
        }
        //设置通讯的超时时间(单位:秒)
        public int SetOutTime(int outTime)
        {
            int orgTime = this.dOutTime;
            this.dOutTime = outTime;
            return orgTime;
        }
        /// <summary>
        /// Sends one ICMP echo with an 11-byte payload and fragmentation disallowed; returns true
        /// only when the reply status is Success.
        /// </summary>
        public static bool PingGisSvr(IPAddress ip, int timeout)
        {
            //创建一个新的Ping对象
            Ping png = new Ping();
            //PingOptions对象中的Ping选项
            PingOptions optMode = new PingOptions();
            //数据包不允许分段标志
            optMode.DontFragment = true;
            //创建Ping的测试数据
            string strMessage = "aaaaaaaaaaa";
            byte[] pingData = Encoding.ASCII.GetBytes(strMessage);
            //发送Ping请求并返回响应答复PingReply对象
            PingReply reply = png.Send(ip, timeout, pingData, optMode);
            if (IPStatus.Success != reply.Status)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// SendRequest
        /// </summary>
        public byte[] SendRequest(Object obj)
        {
            String xmlRequest = XmlSerialization.SerializerXml(obj);
            if (String.IsNullOrEmpty(xmlRequest))
            {
                ErrCode = "ErrXmlSerialize";
                return null;
            }

            return SendRequest(xmlRequest);
        }

        /// <summary>
        /// SendRequest
        /// </summary>
        public byte[] SendRequest(String xmlRequest)
        {
            ErrCode = "ErrNull";
            Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
            clientSocket.SendTimeout = dOutTime * 1000;
            clientSocket.ReceiveTimeout = dOutTime * 1000;
            clientSocket.NoDelay = true;
            try
            {
                int offset;

                clientSocket.Connect(IPAddress.Parse(gisAddr), gisPort);
                byte[] sendBytes = Encoding.Default.GetBytes(xmlRequest);
                // The prefix is the payload length as BitConverter produces it, in the machine's
                // byte order.
                sendBytes = BitConverter.GetBytes(sendBytes.Length).Concat(sendBytes).ToArray();
                // 循环发送全包。
                offset = 0;
                // Send may accept fewer bytes than offered, so the loop sends the rest in pieces
                // of at most 65536 bytes.
                while (offset < sendBytes.Length)
                {
                    // 计算发送数据包长度。
                    offset += clientSocket.SafeSend(sendBytes, offset, Math.Min(sendBytes.Length - offset, 65536), SocketFlags.None);
                }

                // 首先收取 4 字节长度头。
                byte[] header = new byte[4];
                offset = 0;
                while (offset < header.Length)
                {
                    offset += clientSocket.SafeReceive(header, offset, header.Length - offset, SocketFlags.None);
                }

                // 循环接收全包。用 4 字节的长度头告诉你数据长度是为了接收的准备。保证一个全包
                // 的接收，而不会因为网络丢包导致接收包被截断。
                int recvLen = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                // Example on a little-endian machine: header bytes 00 00 01 00 read as 65536 and
                // swap to 256. A negative length throws and ends in the catch.
                if (recvLen < 0) throw new SocketException((int)SocketError.MessageSize);
                // A zero length gives an empty chunk, so the loop is skipped and an empty array is
                // returned, which ProcessRequest treats as too short.
                byte[] chunk = new byte[(int)Math.Min((long)recvLen, MAX_BUF_LEN)];
                MemoryStream received = new MemoryStream();
                offset = 0;
                while (offset < recvLen)
                {
                    int count = clientSocket.SafeReceive(chunk, 0, Math.Min(chunk.Length, recvLen - offset), SocketFlags.None);
                    received.Write(chunk, 0, count);
                    offset += count;
                }
                byte[] recvBytes = received.ToArray();

                if (offset < recvBytes.Length) throw new SocketException((int)SocketError.HostDown); // 接受网络完整数据失败

                clientSocket.Shutdown(SocketShutdown.Both);
                clientSocket.Close();
                return recvBytes; // 返回接收到的完整数据。
            }
            catch
            {
                // Any exception, including a timeout, lands here. The socket is closed, and null
                // tells callers to read GetLastErrCode.
                ErrCode = "ErrSocketConnect";
                clientSocket.Close();
                return null;
            }
        }
    };

    // 套接字发送辅助函数，保障发送/接受。
    static class SafeSocket
    {
        // 确保发送完全。
        public static int SafeSend(this Socket socket, byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int result = socket.Send(buffer, offset, size, socketFlags);
            // A zero-byte result for a non-empty request becomes an exception, so the send and
            // receive loops cannot spin forever once the peer stops taking or sending data.
            if (size > 0 && result < 1) throw new SocketException((int)SocketError.HostDown);
            return result;
        }

        // 确保接受完全。
        public static int SafeReceive(this Socket socket, byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int result = socket.Receive(buffer, offset, size, socketFlags);
            if (size > 0 && result < 1) throw new SocketException((int)SocketError.HostDown);
            return result;
        }
    }
};
