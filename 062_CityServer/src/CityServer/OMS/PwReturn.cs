/*
 * Describes the header that leads every GIS server reply and cuts the payload out of a raw reply.
 * The header is the bytes before the first '#', deserialized as XML into this class. Its flag must
 * equal 1, or the call fails with the server's code and errmsg; only after that check is the
 * payload after the chosen '#' returned.
 */
using System;

namespace CityServer.OMS
{
    /// <summary>
    /// 返回消息的参数基类，子类应该添加其对应返回的参数成员，并将类标记为可序列化
    /// </summary>
    [Serializable]
    public class PwReturn : BaseSerialOper
    {
        #region 常量
        /// <summary>
        /// 错误时标志
        /// </summary>
        public const short ERROR_FLG = 0;

        /// <summary>
        /// 正常时标志
        /// </summary>
        public const short RIGHT_FLG = 1;
        #endregion

        #region 字段
        /// <summary>
        /// 返回信息主标志
        /// </summary>
        public int flag;

        /// <summary>
        /// 错误代码（0正常）
        /// </summary>
        public string code;

        /// <summary>
        /// 当flag不正常时附带的错误信息
        /// </summary>
        public string errmsg;
        /// <summary>
        /// 客户端可忽略（文件名）
        /// </summary>
        public string fName;
        #endregion

        /// <summary>
        /// sharp picks how much to return: 0 gives the whole buffer, header included, and n of 1 or
        /// more gives the bytes after the n-th '#'. Example: for header#AAA#BBB, sharp 1 returns
        /// AAA#BBB and sharp 2 returns BBB.
        /// </summary>
        public static byte[] ChecPwReturn(byte[] soc, int sharp = 1)
        {
            OperationLoger.WriteLog("BeginChecPwReturn", "开始解析GIS服务器返回结果");

            if (soc == null || soc.Length < 1)
            {
                throw new Exception("GIS服务器返回结果为空");
            }

            // With no '#' the whole buffer is taken as the header, which still works when sharp is
            // 0.
            int index = Array.IndexOf(soc, Convert.ToByte('#'));

            if (index == -1)
            {
                index = soc.Length;
            }

            byte[] retParamBytes = new byte[index];
            Array.Copy(soc, 0, retParamBytes, 0, retParamBytes.Length);

            OperationLoger.WriteLog("BeginDeserializerXml", "开始将结果头部转换为对象");

            object fromXmlOB = XmlSerialization.DeserializerXml(retParamBytes, typeof(PwReturn));

            OperationLoger.WriteLog("EndDeserializerXml", "完成将结果头部转换为对象");

            if (fromXmlOB == null)
            {
                throw new Exception("GIS服务器返回结果转为PwReturn对象时失败");
            }


            // 1 is the value of RIGHT_FLG; any other flag, ERROR_FLG included, raises an exception
            // carrying code and errmsg.
            if ((fromXmlOB as PwReturn).flag != 1)
            {
                throw new Exception("GIS服务器返回如下错误提示信息：\r\ncode：\"" + (fromXmlOB as PwReturn).code + "\"\r\nerrmsg：\"" + (fromXmlOB as PwReturn).errmsg + "\"");
            }

            if (sharp == 0)//不加'#'
            {
                OperationLoger.WriteLog("EndChecPwReturn", "完成解析GIS服务器返回结果，将要返回的字节数组长度：" + soc.Length.ToString());

                return soc;
            }
            else//另带'#'字符
            {
                //进入返回信息主体部分
                if (index == soc.Length)
                {
                    throw new Exception("GIS服务器返回结果中，PwReturn信息后内容为空");
                }

                // Each pass moves to the next '#' after the current one; running out leaves index
                // at -1, which the check below turns into an exception.
                for (int i = 1; i < sharp; i++)
                {
                    index = Array.IndexOf(soc, Convert.ToByte('#'), index + 1);

                    if (index == -1)
                    {
                        break;
                    }
                }

                if (index == -1)
                {
                    throw new Exception("GIS服务器返回结果中，PwReturn信息后内容无'#'");
                }

                // When the chosen '#' is the last byte, this array has length zero, which the
                // check below rejects.
                byte[] response = new byte[soc.Length - index - 1];

                Array.Copy(soc, index + 1, response, 0, response.Length);

                if (response == null || response.Length < 1)
                {
                    throw new Exception("解析出的response结果为空");
                }

                OperationLoger.WriteLog("EndChecPwReturn", "完成解析GIS服务器返回结果，将要返回的字节数组长度：" + response.Length.ToString());

                return response;
            }
        }
    }
}
