using System;

namespace Seldenor
{
	/// <summary>
	/// 不支持协议版本异常
	/// </summary>
    public class NotSupportedProtocolVersionException : SeldenorException
    {
		/// <summary>
		/// 构造函数
		/// </summary>
        public NotSupportedProtocolVersionException() : base()
        {
            
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
        public NotSupportedProtocolVersionException(String message) : base(message)
        {
            
        }
    }
}
