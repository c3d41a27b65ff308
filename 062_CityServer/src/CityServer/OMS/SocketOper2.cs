/*
 * Sends one serialized request to the GIS server over a new TCP connection and returns the checked
 * reply payload. The public Send serializes the request object to XML and hands the text to the
 * private Send for the exchange. It then logs the reply as text and passes the raw bytes to
 * PwReturn.ChecPwReturn, which validates the header and cuts out the payload. Each call opens,
 * uses and closes its own socket, so no connection state is kept between calls.
 */
using CityServer.DataTypes;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CityServer.OMS
{
    /// <summary>
    /// Socket操作类
    /// </summary>
    class SocketOper2
    {
        /// <summary>
        /// 通过Socket将信息发送到指定地址，并返回响应信息
        /// </summary>
        /// <param name="xml">请求参数的xml字符串</param>
        /// <param name="ip">服务器IP地址</param>
        /// <param name="port">服务器端口</param>
        /// <returns>返回响应信息的字符串</returns>
        private static byte[] Send(string xml, string ip, int port)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new Exception("向GIS服务器发送数据时遇到错误：输入字符串为空");
            }

            // Sends wait at most 10 seconds and receives at most 120 seconds; the checked failure
            // paths below shut down and close the socket before throwing.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);

            socket.SendTimeout = 10000;
            socket.ReceiveTimeout = 120000;

            //连接服务器
            try
            {
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(ip), port);
                socket.Connect(ep);
            }
            catch (Exception ex)
            {
                socket.Close();
                throw new Exception("连接GIS服务器时遇到错误：" + ex.Message);
            }

            //发送数据
            byte[] xmlBytes = Encoding.Default.GetBytes(xml);
            // The request is framed as a four-byte length from BitConverter, in the machine's byte
            // order, followed by the text bytes in Encoding.Default.
            byte[] xmlBytesLen = BitConverter.GetBytes(xmlBytes.Length);
            int n = 0;
            // Starts as a non-success value, so the check after the send fails unless the call
            // reports Success.
            SocketError errorCode = SocketError.AccessDenied;
            try
            {
                n = socket.Send(xmlBytesLen, 0, xmlBytesLen.Length, SocketFlags.None, out errorCode);
            }
            catch (Exception ex)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("向GIS服务器发送字符串的长度时遇到错误：" + ex.Message);
            }
            if (n < 1 || errorCode != SocketError.Success)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("向GIS服务器发送字符串的长度时遇到错误：返回结果小于1，socketError：" + errorCode.ToString());
            }

            //发送字符串
            try
            {
                n = socket.Send(xmlBytes);
            }
            catch (Exception ex)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("向GIS服务器发送字符串数据时遇到错误：" + ex.Message);
            }
            if (n < 1)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("向GIS服务器发送字符串数据时遇到错误：返回结果小于1");
            }


            //接收数据的长度
            byte[] retDataLen = new byte[4];
            try
            {
                n = socket.Receive(retDataLen, retDataLen.Length, SocketFlags.None);
            }
            catch (Exception ex)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("从GIS服务器接收长度时遇到错误：" + ex.Message);
            }
            if (n < 1)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("从向GIS服务器接收长度时遇到错误：返回结果小于1");
            }

            try
            {
                n = BitConverter.ToInt32(retDataLen, 0);
                // The reply length is read as a big-endian 32-bit integer and converted to host
                // order; zero or negative lengths are rejected below.
                n = IPAddress.NetworkToHostOrder(n);
            }
            catch (Exception ex)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("转换GIS服务器返回长度时遇到错误：" + ex.Message);
            }

            if (n < 1)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                throw new Exception("转换GIS服务器返回长度时遇到错误：转换结果小于1");
            }

            //接收数据的数据
            byte[] revBytes = new byte[n];

            // Reads in chunks of at most 20 KB, never asking for more than is still missing.
            // Example: a 50,000-byte reply takes at least three reads of 20,480, 20,480 and 9,040
            // bytes. A read of zero bytes ends the loop early and leaves the rest of revBytes as
            // zeros.
            byte[] szRecv = new byte[20 * 1024];
            int copyLen = 0;
            while (copyLen < revBytes.Length)
            {
                n = socket.Receive(szRecv, Math.Min(szRecv.Length, revBytes.Length - copyLen), SocketFlags.None);
                if (n < 1)
                {
                    break;
                }
                Array.Copy(szRecv, 0, revBytes, copyLen, n);
                copyLen += n;
            }

            socket.Shutdown(SocketShutdown.Both);
            socket.Close();

            if (revBytes == null || revBytes.Length < 1)
            {
                throw new Exception("GIS服务器返回结果为空");
            }

            return revBytes;
        }

        /// <summary>
        /// sharp is passed to ChecPwReturn unchanged; the default 1 returns the bytes after the
        /// first '#'.
        /// </summary>
        public static byte[] Send(BaseSerialOper serialOper, string ip, int port, int sharp = 1)
        {
            OperationLoger.WriteLog("BeginSerializerXml", "开始将输入对象转为字符串");

            //序列化
            string xml = XmlSerialization.SerializerXml(serialOper);

            OperationLoger.WriteLog("EndSerializerXml", "完成将输入对象转为字符串，转换后的字符串：\n" + Utility.FormatXml(xml));

            OperationLoger.WriteLog("BeginSend", "开始向GIS服务器发送消息并接收返回结果");

            //发送
            byte[] result = Send(xml, ip, port);

            OperationLoger.WriteLog("EndSend", "完成向GIS服务器发送消息并接收返回结果，接收到的字节数组长度：" + result.Length.ToString());

            try
            {
                OperationLoger.WriteLog("BeginGetReturnString", "开始将GIS服务器返回结果转换为字符串");

                // This decoding is only for the log; the raw bytes, not this string, go on to
                // ChecPwReturn.
                string xxx = Encoding.Default.GetString(result, 0, result.Length);

                OperationLoger.WriteLog("EndGetReturnString", "完成将GIS服务器返回结果转换为字符串，转换后的字符串：\n" + xxx);
            }
            catch (Exception ex)
            {
                throw new Exception("将GIS服务器返回结果转为字符串时遇到错误：" + ex.Message);
            }
            //反序列化
            return PwReturn.ChecPwReturn(result, sharp);
        }
    }
}
