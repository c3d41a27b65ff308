/*
 * Sends one serialized operation through the socket client it extends and turns the reply into a
 * BaseResultInfo. ProcessRequest calls the inherited SendRequest and treats a missing or short
 * reply as a communication failure. It splits the reply at the first '#' into an XML header and a
 * binary payload, and deserializes the header as a PwReturn. It then copies either the server's
 * code and message or the payload into the result. The static helpers for writing a file, running
 * a program and cutting bytes at a separator stand on their own.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CityServer.Lawer.GISServerK9.GISServerClientV2
{
    [Serializable]
    class GisOprRequest : GisSocketClient
    {
        /// <summary>
        /// GIS数据地图存放的目录
        /// </summary>
        private string mapDir;
        public string MapDir
        {
            set { mapDir = value; }
        }

        /// <summary>
        /// GisOprRequest构造函数
        /// </summary>
        public GisOprRequest()
        {
        }

        /// <summary>
        /// 处理Gis地图操作的请求
        /// </summary>
        /// <param name="xmlOperObj">将要序列化成xml字符串的操作对象指针</param>
        /// <returns>处理结果，处理成功时返回BaseResultInfo对象，失败时返回null</returns>
        public BaseResultInfo ProcessRequest(supportClasses.BaseSerialOper xmlOperObj)
        {
            BaseResultInfo ErrInfo = new BaseResultInfo();
            Byte[] RecdXmlStr = null;
            //发送Xml请求到服务器，并等待处理结果
            ErrInfo.SetBaseResultInfo("", 1);
            RecdXmlStr = SendRequest(xmlOperObj);

            string RtnCode = "";
            // 如果socket通讯失败则返回错误信息
            if (RecdXmlStr == null || RecdXmlStr.Length < 10)
            {
                // A reply under 10 bytes is handled the same as no reply: the socket's last error
                // code is used, and ErrNull is replaced by ErrCommunication so the caller sees a
                // named code instead.
                string errCode = GetLastErrCode();
                if (errCode == "ErrNull")
                {
                    errCode = "ErrCommunication";
                }

                ErrInfo.SetBaseResultInfo(errCode, 0);
                return ErrInfo;
            }

            // 反序列化返回的结果码字符串
            supportClasses.BaseSerialOper RecdXmlOperObj;
            Int32 nStart = 0;
            Int32 nCount = RecdXmlStr.Length;
            // A single trailing zero byte is dropped, so it is counted neither in the header scan
            // nor in the payload.
            if (RecdXmlStr[nCount-1] == 0)
		        nCount--;
            // nStart stops on the first '#', or at nCount if there is none, and the bytes before
            // it form the XML header. Example: a 20-byte reply ending in 0 with '#' at index 12
            // gives nCount 19 and a 12-byte header.
            while (nStart < nCount && RecdXmlStr[nStart] != '#')
            {
                nStart++;
            }
            Byte[] Xml_RtnCode = new Byte[nStart];
            System.Array.Copy(RecdXmlStr,0, Xml_RtnCode, 0, nStart);
            //将接收到的Xml字符串序列化成Xml对象
            RecdXmlOperObj = (supportClasses.BaseSerialOper)XmlSerialization.DeserializerXml(Xml_RtnCode);
            if (RecdXmlOperObj == null)
            {
                ErrInfo.SetBaseResultInfo("ErrXmlDeserialize", 0);
                return ErrInfo;
            }

            ErrInfo.SetBaseResultInfo("",1);
            // 对进行Gis处理的结果进行处理
            supportClasses.PwReturn Pw_Return;
            // The header is cast to PwReturn. A flag of 1 means success; any other value puts the
            // server's code in RtnCode and appends its errmsg to ErrDisc.
            Pw_Return = (supportClasses.PwReturn)RecdXmlOperObj;
            if (Pw_Return.flag != 1)
            {
                ErrInfo.SetBaseResultInfo(Pw_Return.code, 0);
                ErrInfo.ErrDisc += Pw_Return.errmsg;
            }
            else
            {
                RtnCode = Pw_Return.code;
                // Skips the '#' and turns nCount into the payload length. In the example above,
                // nStart becomes 13 and nCount 6, so bytes 13 to 18 are copied. If there is no
                // '#', nStart ends one past nCount, the length becomes -1, and the result returns
                // without rtnData.
                nStart++;
                nCount -= nStart;
                if (nCount < 1)
                    return ErrInfo;
                Byte[] rtnData = new Byte[nCount];
                System.Array.Copy(RecdXmlStr, nStart, rtnData, 0, nCount);

                // unsettled is only set together with rtnData, so a true value means rtnData holds
                // the bytes that followed the '#'.
                ErrInfo.unsettled = true;
                ErrInfo.rtnData = rtnData;
            }

            
            return ErrInfo;
        }

        /// <summary>
        /// 建立文件
        /// </summary>
        /// <param name="fname">文件名</param>
        /// <param name="recdData">要保存的数据</param>
        /// <returns>1：成功，0：失败</returns>
        private static Int16 CreateFile(string fname, Byte[] recdData)
        {
            try
            {
                // FileMode.Create overwrites an existing file. Any exception, including the one
                // raised by a null recdData, is caught and reported as 0.
                FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(recdData, 0, recdData.Length);
                bw.Close();
                fs.Close();
            }
            catch (System.Exception)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 使用system函数执行指定的程序
        /// </summary>
        /// <param name="fileName">将要执行的程序的文件名</param>
        /// <param name="args">要给执行的程序传递的运行参数</param>
        /// <returns></returns>
        private static int system(string fileName, string args)
        {
            try
            {
                // The program is started directly rather than through the shell, and the call
                // blocks until it exits.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                startInfo.Arguments = args;
                startInfo.FileName = fileName;

                System.Diagnostics.Process p = System.Diagnostics.Process.Start(startInfo);

                p.WaitForExit();
                // The exit code is returned. A start failure or any other exception also returns
                // 0, which cannot be told apart from a program that exited with 0.
                if (p.HasExited)
                {
                    return p.ExitCode;
                }
            }
            catch
            {
            }

            return 0;
        }

        /// <summary>
        /// 取得字符数组中，第一个指定分隔符之前的字节串
        /// </summary>
        /// <param name="recdData">要检索的数据集</param>
        /// <param name="separator">要检索的分隔符</param>
        /// <returns>recdData中第一个指定分隔符之前的字节串</returns>
        private static Byte[] GetFirstString(Byte[] recdData, char separator)
        {
            if (recdData == null) return null;

            Int32 i = 0;
            Int32 n = recdData.Length;

            // Each byte is compared with the separator's character code, so a separator above 255
            // can never match. Example: the bytes of "AB#C" stop at i = 2 and return the two bytes
            // of "AB".
            while (i < n && recdData[i] != separator)
            {
                i++;
            }

            // A separator at index 0 or an empty array gives null; if the separator is absent, the
            // whole array is copied.
            if (i < 1)
                return null;

            Byte[] revd = new Byte[i];
            Array.Copy(recdData, 0, revd, 0, i);
            return revd;
        }

        /// <summary>
        /// 取得字符数组中，第一个'#'之前的字节串
        /// </summary>
        /// <param name="recdData">要检索的数据集</param>
        /// <returns>recdData中第一个'#'之前的字节串</returns>
        private static Byte[] GetFirstString(Byte[] recdData)
        {
            return GetFirstString(recdData, '#');
        }
    }
}
