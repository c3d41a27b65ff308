/*
 * Reads XML request bodies from HttpListener connections, writes XML results back to them, and
 * builds failure results for caught exceptions. On the failure path, SetOperResult or
 * SetOperResultByCatch marks the result false, stores a message and logs through
 * CExDispose.WriteLog. OutPutOperResult or OutPutStream then writes the bytes and closes the
 * response output stream, so only one output call can be made per context.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Text;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 请求输入与结果输出辅助类
    /// </summary>
    public class GetInputXmlInfoCls
    {
        /// <summary>
        /// 取得输入xml字符串
        /// </summary>
        /// <param name="context">连接上下文</param>
        /// <returns>xml字符串</returns>
        public static string GetInputXml(HttpListenerContext context)
        {
            //取回请求中的请求类型（Post)
            Stream stream = context.Request.InputStream;
            // The body is decoded with the encoding the request declares. Reading to the end
            // consumes the stream, so this can be called only once per request.
            Encoding encoding = context.Request.ContentEncoding;
            StreamReader sr = new StreamReader(stream, encoding);
            //从输入流中获得xml字符串
            string xmlInput = sr.ReadToEnd();
            stream.Close();
            sr.Close();

            return xmlInput;
        }

        /// <summary>
        /// 设置异常结果
        /// </summary>
        /// <param name="funDes">函数描述</param>
        /// <param name="rlt">异常结果</param>
        /// <param name="ex">异常</param>
        public static void SetOperResult(string funDes, COperResult rlt, Exception ex)
        {
            //发生异常
            rlt.OperResult = false;
            rlt.ErrorInfo = ex.Message;
            CExDispose.WriteLog(funDes, ex);
        }

        /// <summary>
        /// 输出异常结果
        /// </summary>
        /// <param name="context">连接上下文</param>
        /// <param name="rlt">异常结果</param>
        public static void OutPutOperResult(HttpListenerContext context, COperResult rlt)
        {
            // Unlike OutPutStream, this sets no ContentEncoding; XmlSerializer writes UTF-8 to a
            // stream by default.
            XmlSerializer sz = new XmlSerializer(typeof(COperResult));
            MemoryStream ms = new MemoryStream();
            sz.Serialize(ms, rlt);
            //以XML用Post方式返回信息
            byte[] bOutput = ms.ToArray();
            ms.Close();
            context.Response.OutputStream.Write(bOutput, 0, bOutput.Length);

            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// 设置异常结果并返回异常指定的字符串
        /// </summary>
        /// <param name="funDes">函数描述</param>
        /// <param name="ms">输出流</param>
        /// <param name="ex">异常</param>
        public static XmlSerializer SetOperResultByCatch(string funDes, MemoryStream ms, Exception ex)
        {
            XmlSerializer sz = null;
            COperResult rlt = new COperResult();
            //发生异常
            rlt.OperResult = false;
            string info = "";
            // Keeps the text from the first colon on, colon included: "Open failed: no file"
            // becomes ": no file". With no colon, or a colon at position 0, the whole message is
            // used with a full-width exclamation mark appended.
            int idx = ex.Message.IndexOf(":");
            if (idx > 0)
                info = ex.Message.Substring(idx);
            else
                info = ex.Message + "！";

            rlt.ErrorInfo = info;

            sz = new XmlSerializer(typeof(COperResult));
            // The XML is left in ms for the caller to send, and the returned serializer is the one
            // that wrote it.
            sz.Serialize(ms, rlt);            
            CExDispose.WriteLog(funDes, ex);
            return sz;
        }

        /// <summary>
        /// 输出流
        /// </summary>
        /// <param name="context">连接上下文</param>
        /// <param name="ms">输出流</param>
        public static void OutPutStream(HttpListenerContext context, MemoryStream ms)
        {
            //以XML用Post方式返回信息
            byte[] bOutput = ms.ToArray();
            ms.Close();

            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            context.Response.OutputStream.Write(bOutput, 0, bOutput.Length);

            context.Response.OutputStream.Close();
        }
    }
}
