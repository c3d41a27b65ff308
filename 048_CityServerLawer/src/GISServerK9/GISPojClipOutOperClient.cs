/*
 * Requests a thematic map output from the GIS server and returns the binary data that follows the
 * reply's XML status header. The request is stamped with the operation
 * GVP_ClipOutOper.ProDataOutPut and the client IP, serialized to XML, and sent to the base class's
 * host and port. The reply is split at its first '#' byte: the part before it is read as a
 * PwReturn status and the part after it is returned. A failing status throws GISServerException,
 * while an empty, short or unparsable reply gives null.
 */
using System;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 专题图输出类
    /// </summary>
    public class GISPojClipOutOperClient : BaseClient
    {
        /// <summary>
        /// 构造函数，创建ClipOutOperClient对象，带参数
        /// </summary>
        /// <param name="serverIP">GIS服务器IP</param>
        /// <param name="port">端口号</param>
        public GISPojClipOutOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {

        }

        /// <summary> 根据当前范围、投影参数等生成图片数据流
        /// </summary>
        public byte[] MapOutPut(PwOutProfessionalOpr pwOutPutOpr)
        {
            if (pwOutPutOpr == null)
            {
                return null;
            }
            pwOutPutOpr.opName = "GVP_ClipOutOper.ProDataOutPut";
            pwOutPutOpr.IP = m_clientIP;
            SocketOper socketOper = new SocketOper();
            //获取xml字节流
            byte[] tempByteArray = socketOper.Send(
                XmlSerialization.SerializerXml(pwOutPutOpr),
                m_ip,
                m_port,
                1800000,
                1800000);
            // Any reply under 10 bytes counts as no result.
            if (tempByteArray == null || tempByteArray.Length < 10)
            {
                return null;
            }

            // No trailing zero byte is trimmed here, so a final 0 stays in the returned data.
            int i = 0, j = tempByteArray.Length;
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
                throw new GISServerException((tempObj as PwReturn).code, (tempObj as PwReturn).errmsg);
            }
            //tempObj为xml字符串
            i = i + 1;
            // With '#' at index 10 of 30 bytes, the data starts at 11 and is 19 bytes long.
            // Without a '#', j becomes -1 and null is returned.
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
