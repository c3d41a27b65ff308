/*
 * Sends request objects to the GIS server and unpacks the replies. Each public overload serializes
 * a BaseSerialOper with XmlSerialization.SerializerXml, exchanges it over a new TCP connection in
 * the private Send, and passes the reply to PwReturn. A null from serializing or from the network
 * reaches PwReturn as an empty reply. CheckPwReturn then throws "GIS服务器返回为空", while SendNullQuery
 * returns a PwReturn with flag ERROR_FLG.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.IO;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    class SocketOper2
    {

        /// <summary>
        /// The same framing as SocketOper.Send: a 4-byte length in machine byte order plus
        /// Encoding.Default text going out, then a big-endian 4-byte length plus body coming back.
        /// Kept private so callers always go through PwReturn checking.
        /// </summary>
        static private byte[] Send(string xml, string ip, int port, int sendTimeout = 1800000, int receiveTimeout = 1800000)
        {
            if (string.IsNullOrEmpty(xml))
                return null;

            var socket = new Socket(AddressFamily.InterNetwork,
                SocketType.Stream, ProtocolType.IP);
            socket.NoDelay = true;
            socket.SendTimeout = sendTimeout;
            socket.ReceiveTimeout = receiveTimeout;
            try
            {
                socket.Connect(IPAddress.Parse(ip), port);

                // SerializerXml returns null on failure, which the IsNullOrEmpty guard above turns
                // into a null reply with no connection made.
                var s = Encoding.Default.GetBytes(xml);
                s = BitConverter.GetBytes(s.Length).Concat(s).ToArray();

                int sent = 0;
                while (sent < s.Length)
                    sent += socket.SafeSend(s, sent, Math.Min(s.Length - sent, 64 * 1024), SocketFlags.None);

                var hl = new byte[4];
                {
                    int received = 0;
                    while (received < hl.Length)
                        received += socket.SafeReceive(hl, received, hl.Length - received, SocketFlags.None);
                }

                // 长度值倒序，大字节序->小字节序
                int dl = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(hl, 0));
                if (dl < 0)
                    throw new SocketException(10064);
                byte[] d;
                using (var ms = new MemoryStream())
                {
                    var chunk = new byte[Math.Min(dl, 64 * 1024)];
                    int received = 0;
                    while (received < dl)
                    {
                        int n = socket.SafeReceive(chunk, 0, Math.Min(dl - received, chunk.Length), SocketFlags.None);
                        ms.Write(chunk, 0, n);
                        received += n;
                    }


                    if (received < dl)
                        throw new SocketException(10064);

                    d = ms.ToArray();
                }

                socket.Shutdown(SocketShutdown.Both);
                socket.Close();

                return d;

            }
            catch
            {
                socket.Close();
                return null;
            }
        }

        /// <summary>
        /// 默认截取一次
        /// </summary>
        /// <param name="serialOper"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="sharp"></param>
        /// <param name="sendTimeout"></param>
        /// <param name="receiveTimeout"></param>
        /// <returns></returns>
        public static byte[] Send(BaseSerialOper serialOper, string ip, int port, int sharp = 1,
            int sendTimeout = 1800000, int receiveTimeout = 1800000)
        {

            // sharp picks which '#'-separated segment starts the returned bytes. Example: sharp 1
            // returns everything after the header, and sharp 0 returns the whole reply once the
            // flag passes.
            return PwReturn.CheckPwReturn(Send(XmlSerialization.SerializerXml(serialOper), ip, port, sendTimeout, receiveTimeout), sharp);

        }

        public static byte[] Send(BaseSerialOper serialOper, string ip, int port, out PwReturn pwReturn,
            int sharp = 1,
            int sendTimeout = 1800000, int receiveTimeout = 1800000)
        {
            var soc = Send(XmlSerialization.SerializerXml(serialOper), ip, port, sendTimeout, receiveTimeout);
            // pwReturn is assigned before CheckPwReturn runs, so the parsed code and errmsg are
            // already written to the caller's variable even if the next line throws. The header is
            // parsed twice.
            pwReturn = PwReturn.GetPwReturn(soc);

            return PwReturn.CheckPwReturn(soc, sharp);
        }

        public static PwReturn SendNullQuery(BaseSerialOper serialOper, string ip, int port,
           int sendTimeout = 1800000, int receiveTimeout = 1800000)
        {
            // Never trims at '#': the whole reply is parsed as a PwReturn, for requests whose
            // answer is only a status.
            return
                PwReturn.CheckPwReturnNullQuery(Send(XmlSerialization.SerializerXml(serialOper), ip, port, sendTimeout, receiveTimeout));
        }
    }
}
