/*
 * Reads the status header at the front of a GIS server reply. That header is an XML PwReturn
 * ending at the first '#', and the payload segments after it are also separated by '#'.
 * CheckPwReturn throws on a failed flag and returns the bytes after the chosen '#'. GetPwReturn
 * and CheckPwReturnNullQuery only parse the header, and return a PwReturn with flag ERROR_FLG
 * instead of throwing when the reply is empty or DeserializerXml returns null.
 */
using System;
using System.Xml.Serialization;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    [Serializable]
    public class PwReturn:BaseSerialOper
    {
        public const short ERROR_FLG = 0;
        /// <summary>
        /// The flag field is compared against RIGHT_FLG; any other value counts as failure.
        /// </summary>
        public const short RIGHT_FLG = 1;

        /// <summary>
        /// 成功按标志为Flag=1
        /// </summary>
        public int flag;
        /// <summary>
        /// 失败时的错误代号
        /// </summary>
        public string code;
        /// <summary>
        /// 失败的错误原因
        /// </summary>
        public string errmsg;
        /// <summary>
        /// 测试时添加的属性，请忽略之
        /// </summary>
        public string fName;

        /// <summary>
        /// 判断Soc是否正确，正确则截掉“##后”&和“##前”，否则报错
        /// </summary>
        /// <param name="soc"></param>
        /// <param name="sharp">#号截断处，如sharp = 0,则不截断返回截取结果</param>
        /// <returns></returns>
        public static byte[] CheckPwReturn(byte[] soc, int sharp = 1)
        {
            // 获取返回值
            if (soc == null || soc.Length < 1)
            {
                throw new Exception("GIS服务器返回为空");
            }
            //获取二进制流中#的位置
            int endIndex = Array.IndexOf(soc, (byte)('#'));
            // With no '#' byte, the whole reply is treated as the header. The search runs on raw
            // bytes, so a '#' inside the header XML would cut it short.
            if (endIndex == -1) { endIndex = soc.Length; }
            byte[] pwReturn_Bytes = new byte[endIndex];
            Array.Copy(soc, 0, pwReturn_Bytes, 0, pwReturn_Bytes.Length);

            object pwOB = XmlSerialization.DeserializerXml(pwReturn_Bytes, typeof(PwReturn));
            if (pwOB == null)
            {
                throw new Exception("GIS服务器返回结果转为PwReturn时失败");
            }

            // The flag is checked before the sharp == 0 early return, so even an untrimmed reply
            // is returned only on success.
            if ((pwOB as PwReturn).flag != RIGHT_FLG)
            {
                throw new GISServerException((pwOB as PwReturn).code, (pwOB as PwReturn).errmsg);
            }

            // 如不截取(sharp==0)则返回整个二进制数组
            if (sharp == 0) { return soc; }
            
                //PwReturn之后是空则检查flag和code和errMsg是否为空，都为空则抛出特定异常
                if (endIndex == soc.Length)
                {
                    //调用时判断异常的内容，空则确认为正常，不为空则跳出程序
                    if ((pwOB as PwReturn).code != "" ||
                        (pwOB as PwReturn).errmsg != "")
                        throw new GISServerException((pwOB as PwReturn).code, (pwOB as PwReturn).errmsg);

                    // Reached when the flag reports success but no '#' follows the header. With an
                    // empty code and errmsg, this plain Exception is what the caller sees.
                    throw new Exception("GIS服务器返回结果中，PwReturn信息后内容为空");
                }
                // PwReturn之后的信息
                for (int i = 1; i < sharp; i++)
                {
                    // sharp counts '#' bytes from the header's end, including any inside the
                    // payload. Example: with "<PwReturn…>#A#B#C", sharp 1 returns "A#B#C" and
                    // sharp 2 returns "B#C".
                    endIndex = Array.IndexOf(soc, (byte)('#'), endIndex + 1);
                    if (endIndex == -1) { break; }
                }
                if (endIndex == -1)
                { throw new Exception("GIS服务器返回结果中，PwReturn信息后内容无'#'"); }
                // A '#' as the last byte gives an empty array, not an exception.
                byte[] result = new byte[soc.Length - endIndex - 1];
                Array.Copy(soc, endIndex + 1, result, 0, result.Length);
                return result;
        }

        /// <summary>
        /// 从Soc中解析“#”之前的PwReturn信息，失败时返回flag为ERROR_FLG的PwReturn
        /// </summary>
        /// <param name="soc"></param>
        /// <returns></returns>
        public static PwReturn GetPwReturn(byte[] soc)
        {
            // flag starts as ERROR_FLG and errmsg as "", so an empty reply, or one that
            // DeserializerXml returns as null, reads as a failure with no message.
            PwReturn result = new PwReturn();
            result.flag = PwReturn.ERROR_FLG;
            result.errmsg = "";
            // 获取返回值
            if (soc == null || soc.Length < 1)
            {
                return result;
            }
            //获取二进制流中#的位置
            int endIndex = Array.IndexOf(soc, (byte)('#'));
            if (endIndex == -1) { endIndex = soc.Length; }
            byte[] pwReturn_Bytes = new byte[endIndex];
            Array.Copy(soc, 0, pwReturn_Bytes, 0, pwReturn_Bytes.Length);

            object pwOB = XmlSerialization.DeserializerXml(pwReturn_Bytes, typeof(PwReturn));
            if (pwOB == null)
            {
                return result;
            }
            else
                return pwOB as PwReturn;
        }

        /// <summary>
        /// 将整个Soc解析为PwReturn，失败时返回flag为ERROR_FLG的PwReturn
        /// </summary>
        /// <param name="soc"></param>
        /// <returns></returns>
        public static PwReturn CheckPwReturnNullQuery(byte[] soc)
        {
            PwReturn result = new PwReturn();
            result.flag = PwReturn.ERROR_FLG;
            result.errmsg = "";
            // 获取返回值
            if (soc == null || soc.Length < 1)
            {
                return result;
            }

            // The whole reply is deserialized without splitting at '#', so this suits replies that
            // carry only the PwReturn XML.
            object pwOB = XmlSerialization.DeserializerXml(soc, typeof(PwReturn));
            if (pwOB == null)
            {
                return result;
            }
            else
                return pwOB as PwReturn;
        }

    }
}
