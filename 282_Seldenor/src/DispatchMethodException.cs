using System;

namespace Seldenor
{
	/// <summary>
	/// 派遣方法异常
	/// </summary>
    public class DispatchMethodException : SeldenorException
    {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
        public DispatchMethodException(String message)
            : base(message)
        {

        }
    }
}
