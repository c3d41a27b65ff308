using System;

namespace Seldenor
{
	/// <summary>
	/// 本地系统异常
	/// </summary>
    public class LocalSystemException : SeldenorException
    {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
        public LocalSystemException(String message)
            : base(message)
        {
            
        }
    }
}
