/*
 * Sends one serialized operation through the inherited socket client and turns the raw reply into
 * a BaseResultInfo. The reply is split at its first '#'. Bytes before it are deserialized as a
 * PwReturn header whose flag and code decide success. Bytes after it, if any, are attached as
 * rtnData with unsettled set. When the exchange fails, the code comes from the socket client's
 * last error, and GisSeverClient creates a new instance for each request it makes.
 */
using System;
using System.IO;
using System.Diagnostics;

using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapgisK9.GisSever.Client
{
    [Serializable()]
    //封装发送请求，并返回byte[]
    class GisOprRequest : GisSocketClient
    {
        private String mapDir;
        #region 属性操作
        public String MapDir
        {
            set { mapDir = value; }
        }
        #endregion
        public GisOprRequest()
        {
        }

        /// 封装请求Xml与返回BaseResultInfo结果。
        public BaseResultInfo ProcessRequest(BaseSerialOper xmlOperObj)
        {
            BaseResultInfo ResultInfo = new BaseResultInfo();
            byte[] recdByte = SendRequest(xmlOperObj);
            // Replies shorter than 10 bytes count as a failed exchange. The socket layer resets
            // its code to ErrNull before each send, so ErrNull here means the exchange finished
            // but returned too little, for example an empty frame; it is reported as
            // ErrCommunication.
            if ((recdByte == null) || (recdByte.Length < 10))
            {
                //错误原因（访问服务器失败）
                string errStr = GetLastErrCode();
                if (errStr == "ErrNull")
                    errStr = "ErrCommunication";
                ResultInfo.SetBaseResultInfo(errStr, (int)ErrFlags.ERROR_FLG);
                return ResultInfo;
            }
            ResultInfo.SetBaseResultInfo("", (int)ErrFlags.RIGHT_FLG);

            //解析请求结果
            int bck = 0, bLen = recdByte.Length;
            // A trailing NUL byte is excluded so that it does not end up in the payload.
            if (recdByte[bLen - 1] == 0)
            {
                bLen--;
            }
            // Finds the first '#'. Example: a 20-byte reply ending in NUL with '#' at index 12
            // gives bLen 19 and bck 12, so the header is bytes 0..11. With no '#', bck reaches
            // bLen and the whole reply is the header.
            while (bck < bLen && recdByte[bck] != 35)
            { //35 '#'
                bck++;
            }
            //解析请求结果头部分
            byte[] recdHead = new byte[bck];
            Array.Copy(recdByte, 0, recdHead, 0, bck);
            BaseSerialOper xmlPwReturn = (BaseSerialOper)XmlSerialization.DeserializerXml(recdHead);
            if (xmlPwReturn == null)
            {
                //解析返回xml错误
                ResultInfo.SetBaseResultInfo("ErrXmlDeserialize", (int)ErrFlags.ERROR_FLG);
                return ResultInfo;
            }
            ResultInfo.SetBaseResultInfo("", (int)ErrFlags.RIGHT_FLG);

            //返回结果含errflag 及 errstr标志 用于判断服务处理
            PwReturn xmlReturn = (PwReturn)xmlPwReturn;
            if (xmlReturn.flag != 1)
            {
                ResultInfo.SetBaseResultInfo(xmlReturn.code, (int)ErrFlags.ERROR_FLG);
                ResultInfo.ErrDisc += xmlReturn.errmsg;
                return ResultInfo;
            }

            //3 解析返回为byte[]，且接下来可能为xmlstring
            String errcode = xmlReturn.code;  //string 为返回的服务器错误码
            // #
            bck++;     //bck指向#下一个开始
            // Continuing the example, bck becomes 13 and bLen 6, so the payload is bytes 13..18.
            // With no '#', bLen ends at -1 and the result carries no payload.
            bLen -= bck;

            if (bLen < 1)
                return ResultInfo;
            //获取操作请求成功返回结果byte数组()
            byte[] rtnBytes = new byte[bLen];
            Array.Copy(recdByte, bck, rtnBytes, 0, bLen);
            //将得到的byte数组设置
            ResultInfo.unsettled = true;
            ResultInfo.rtnData = rtnBytes;
            return ResultInfo;
        }
        //创建fname文件
        static short CreateFile(string fname, byte[] recdData)
        {
            try
            {
                FileStream fs;
                fs = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter bw1 = new BinaryWriter(fs);
                bw1.Write(recdData, 0, recdData.Length);
                bw1.Close();
                fs.Close();
            }
            catch (System.Exception e)
            {
                String ss = e.Message;
                return 0;
            }
            return 1;

        }
        //执行文件
        static int system(string fileName, string args)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.Arguments = args;
                startInfo.FileName = fileName;
                using (Process exep = Process.Start(startInfo))
                {
                    exep.WaitForExit();
                    if (exep.HasExited)
                    {
                        return exep.ExitCode;
                    }
                }
            }
            catch
            {
                return 0;
            }
            return 0;
        }
        //获取byte数组中第一个#对应的字节
        static byte[] GetFirstString(byte[] recdData, char separator)
        {
            if (recdData == null)
                return null;
            int isum = 0;
            int LiR = recdData.Length;
            while (isum < LiR)
            {
                if (recdData[isum] == separator)
                    break;
                isum++;
            }
            if (isum < 1)
                return null;
            byte[] str = new byte[isum];
            Array.Copy(recdData, 0, str, 0, isum);
            return str;
        }
        static byte[] GetFirstString(byte[] recdData)
        {
            return GetFirstString(recdData, '#');  //top
        }
    };
}
