/*
 * Requests a rendered map image from the GIS server and reduces the reply to its binary payload.
 * MapOutPut stamps the operation name and the client address onto the caller's request and
 * serializes it to XML. It sends the XML over a socket to the host and port held by the base
 * class, then splits the reply at the first '#' byte. The bytes before the '#' are an XML status
 * record, and the bytes after it are returned as the image. A failed status raises
 * GISServerException, while a missing, short or unparsable reply yields null.
 */
using System;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 地图输出类
    /// </summary>
    public class ClipOutOperClient : BaseClient
    {
        /// <summary>
        /// 构造函数，创建ClipOutOperClient对象，带参数
        /// </summary>
        /// <param name="serverIP">GIS服务器IP</param>
        /// <param name="port">端口号</param>
        public ClipOutOperClient(string serverIP, int port) : base(serverIP, port) { }
        /// <summary>
        /// 构造函数，创建ClipOutOperClient对象，带参数
        /// </summary>
        /// <param name="serverIP">GIS服务器IP</param>
        /// <param name="port">端口号</param>
        public ClipOutOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {

        }

        /// <summary> 根据当前范围、投影参数等生成图片数据流
        /// </summary>
        public byte[] MapOutPut(PwOutPutOpr pwOutPutOpr)
        {
            if (pwOutPutOpr == null)
            {
                return null;
            }
            // Overwrites any opName or IP already set on the request, so this call changes the
            // caller's object.
            pwOutPutOpr.opName = "GVP_ClipOutOper.MapOutPut";
            pwOutPutOpr.IP = m_clientIP;
            SocketOper socketOper = new SocketOper();
            //获取xml字节流
            byte[] tempByteArray = socketOper.Send(
                XmlSerialization.SerializerXml(pwOutPutOpr),
                m_ip,
                m_port,
                1800000,
                1800000);
            // Any reply under 10 bytes counts as no result and is not parsed.
            if (tempByteArray == null || tempByteArray.Length<10)
            {
                return null;
            }

            int i = 0, j = tempByteArray.Length;
            // Drops one trailing zero byte so it is not counted as payload; a 20-byte reply ending
            // in 0 is scanned as 19 bytes.
            if (tempByteArray[j - 1] == 0) j--;
            while (i < j)
            {
                //定位‘#’字符位置，之前为xml信息，之后为数据流
                if (tempByteArray[i] == (byte)35) break;
                i++;
            }
            byte[] xmlTempByte = new byte[i];
            System.Array.Copy(tempByteArray, 0, xmlTempByte, 0, i);
            //分割带Xml文件数据
            object tempObj = XmlSerialization.DeserializerXml(xmlTempByte, typeof(PwReturn));
            if (tempObj == null)
            {
                return null;
            }
            //判断Xml文件信息，以判断操作是否成功
            if ((tempObj as PwReturn).flag != 1)
            {
                // A status flag other than 1 is reported as an exception carrying the server's
                // code and message, not as null.
                throw new GISServerException((tempObj as PwReturn).code, (tempObj as PwReturn).errmsg);
            }
            //tempObj为xml字符串
            i = i + 1;
            // Skips the '#' itself: with '#' at index 10 of 19 scanned bytes, the image starts at
            // 11 and is 8 bytes long. If there is no '#', i equals j, so j becomes -1 and the
            // check below returns null.
            j = j - i;
            if (j < 3)
            {
                return null;
            }
            byte[] pictureTempByte = new byte[j];
            System.Array.Copy(tempByteArray, i, pictureTempByte, 0, j);
            return pictureTempByte;
        }
    }
}
