using System;

namespace Seldenor
{
	/// <summary>
	/// 未找到远程对象异常
	/// </summary>
    public class NotFoundRemoteObjectException : SeldenorException
    {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
        public NotFoundRemoteObjectException(String message)
            : base(message)
        {
            
        }
    }
}
