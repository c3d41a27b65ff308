using System;

namespace Seldenor
{
	/// <summary>
	/// 非法协议异常
	/// </summary>
    public class InvalidProtocolException : SeldenorException
    {
		/// <summary>
		/// 构造函数
		/// </summary>
        public InvalidProtocolException() : base()
        {

        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
        public InvalidProtocolException(String message) : base(message)
        {

        }
    }
}
