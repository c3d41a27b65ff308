/*
 * Converts an error reply from the server into an exception carrying the caller's message plus the
 * ErrorInfo read from the reply by XML deserialization into COperResult.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DORVANIA.EnterpriseLib
{
	// Summary:
	// 统一处理从服务端返回的错误
    public class ErrorDealClass
    {
        /// <summary>
        /// 处理返回的资源干扰信息的错误
        /// </summary>
		/// <param name="retStr">从服务端返回的字符串</param>
        /// <param name="errorMessage">当前进程要返回的错误信息</param>
		public static void DealErrors(string retStr,string errorMessage)
		{
			// Empty replies fail before any parsing, and a null reply throws on Equals.
			if ( retStr.Equals("") )
			{
                throw new Exception("接收参数失败!");
			}
			COperResult cOper=new COperResult();
			XmlSerializer xml=new XmlSerializer(typeof(COperResult));
				
			StringReader stringReader=new StringReader(retStr);
			cOper=(COperResult)xml.Deserialize(stringReader);
			// Every path through the method throws.
			throw new Exception(errorMessage+",具体信息:"+cOper.ErrorInfo);
		}
    }
}
