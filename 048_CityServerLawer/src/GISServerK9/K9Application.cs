/*
 * Client code for a remote GIS analysis server, plus a small file logger. Each analysis method
 * fills in a request object with the server operation name and the caller's client address. It
 * then sends the request to the server address and port held by the base client and turns the
 * reply into a result byte array. The profile/map method splits the reply by hand, while the
 * water-flow methods leave the framing to SocketOper2. The logger appends timestamped lines to a
 * daily file in a directory that can be changed.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.ServiceModel;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.TalmeRelOper;



namespace CityServer.Lawer.GISServerK9
{
    public class TalmeRelOperClient : BaseClient
    {
        public TalmeRelOperClient(string serverIP, int port)
            : base(serverIP, port)
        { 
        }
        public TalmeRelOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }
        public TalmeRelOperClient(string serverName)
        {
            // The server address and port are looked up by name through GISServerK9ClientUtils; a
            // null address fails construction, while the port lookup result is not checked.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new ArgumentException("serverName");
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }
        public TalmeRelOperClient(string serverName, string clientIP)
        {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new ArgumentException("serverName");
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }
        /// <summary>
        /// 剖面和地图联动分析
        /// </summary>
        public byte[] TalmeRelProfileMapAnly(PwTalmeRelSurfaceOpr pwBreakSurfaceOpr)
        {
            if (pwBreakSurfaceOpr == null)
            {
                return null;
            }
            // opName selects the server-side operation and IP carries the client address, so both
            // must be set before the request is serialized to XML.
            pwBreakSurfaceOpr.opName = "GVP_TalmeRelOper.ProfileMapAnlyEx";
            pwBreakSurfaceOpr.IP = m_clientIP;
            SocketOper socketOper = new SocketOper();
            byte[] opBytes = socketOper.Send(XmlSerialization.SerializerXml(pwBreakSurfaceOpr), m_ip, m_port, 1800000, 1800000);
            // A missing reply or a reply under 10 bytes is treated as a failure.
            if (opBytes == null || opBytes.Length < 10)
                return null;
            int pos = 0;
            int len = opBytes.Length;
            // The reply is an XML PwReturn header, a '#' separator, then the binary payload; a
            // trailing NUL is left out of the scanned length.
            if (opBytes[len - 1] == '\0')
                len--;
            while (pos < len)
            {
                if (opBytes[pos] == '#')
                    break;
                pos++;
            }
            // Example: 5 header bytes, '#', 4 payload bytes and a NUL give length 11 and len 10,
            // and the scan stops at pos 5, so the header is bytes 0 to 4; then pos becomes 6, len
            // becomes 4, and the payload is copied from offset 6.
            byte[] responseByte = new byte[pos];
            Array.Copy(opBytes, 0, responseByte, 0, pos);
            object obj2 = XmlSerialization.DeserializerXml(responseByte, typeof(PwReturn));
            if (obj2 == null)
                return null;
            // Only flag 1 counts as success; any other flag discards the payload.
            if ((obj2 as PwReturn).flag != 1)
                return null;
            pos++;
            len = len - pos;
            // If no '#' was found, pos ends one past len, so len goes negative and null is
            // returned; payloads shorter than 3 bytes are rejected as well.
            if (len < 3)
            { return null; }
            byte[] result = new byte[len];
            Array.Copy(opBytes, pos, result, 0, len);
            return result;
        }
        /// <summary>
        /// 河流水流追踪分析
        /// </summary>
        public byte[] RensaNorFlowPathAnly(PwWaterFlowPathAnlyOpr pwWaterFlowPathAnlyOpr, out string code)
        {
            code = "";
            if (pwWaterFlowPathAnlyOpr == null)
            {
                return null;
            }

            pwWaterFlowPathAnlyOpr.opName = "GVP_TalmeRelOper.WaterFlowPathAnly";
            pwWaterFlowPathAnlyOpr.IP = m_clientIP;
            PwReturn rst;
            // SocketOper2 splits the reply itself, returning the payload and giving the decoded
            // PwReturn header through rst.
            byte[] opBytes = SocketOper2.Send(pwWaterFlowPathAnlyOpr, m_ip, m_port, out rst, 1, 1800000, 1800000);
            // On failure the server's error code is passed back through the out parameter; on
            // success code stays empty.
            if (rst.flag != 1)
            {
                code = rst.code;
                return null;
            }

            return opBytes;
        }
        /// <summary>
        /// 河流水流追踪分析（新）
        /// </summary>
        /// <param name="pwWaterFlowPathAnlyOpr"></param>
        /// <returns></returns>
        public byte[] RensaNorFlowPathAnlyNew(PwWaterFlowPathAnlyOpr pwWaterFlowPathAnlyOpr, out string code)
        {
            code = "";
            if (pwWaterFlowPathAnlyOpr == null)
            {
                return null;
            }

            // Same flow as RensaNorFlowPathAnly, differing only in the server operation name.
            pwWaterFlowPathAnlyOpr.opName = "GVP_TalmeRelOper.WaterFlowPathAnlyNew";
            pwWaterFlowPathAnlyOpr.IP = m_clientIP;
            PwReturn rst;
            byte[] opBytes = SocketOper2.Send(pwWaterFlowPathAnlyOpr, m_ip, m_port, out rst, 1, 1800000, 1800000);
            if (rst.flag != 1)
            {
                code = rst.code;
                return null;
            }

            return opBytes;
        }
    }
    /// <summary>
    /// 日志操作帮助类
    /// </summary>
    public class OperationLoger
    {

        #region 成员
        /// <summary>
        /// 日志文件的目录
        /// </summary>
        private static string logPath = AppHome.CityTemp;
        #endregion

        #region 方法
        /// <summary>
        /// 向日志文件中写入记录
        /// </summary>
        /// <param name="message">记录内容</param>
        public static void WriteLog(string message)
        {
            // Writes are serialized under a lock so concurrent callers do not interleave lines in
            // the same file.
            lock (logPath)
            {
                // Any I/O failure is caught and ignored, so logging never throws to the caller.
                try
                {
                    // One file per calendar day, named log_yyyy_MM_dd.log, and each line starts
                    // with the time to the millisecond.
                    string filename = string.Format(@"{0}\log_{1:yyyy}_{1:MM}_{1:dd}.log", logPath, DateTime.Now);
                    using (FileStream fs = new FileStream(filename, FileMode.Append))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine("[{0:HH:mm:ss.fff}]:[{1}]", DateTime.Now, message);
                            sw.Close();
                        }
                    }
                }
                catch
                { 
                }
                
            }
        }
        /// <summary>
        /// 设置日志文件目录的路径
        /// </summary>
        /// <param name="path">路径</param>
        public static void SetlogPath(string path)
        {
            // Later WriteLog calls use the new directory in place of the AppHome.CityTemp default.
            logPath = path;
        }
        #endregion
    }
}
