using System;

namespace Seldenor
{
	/// <summary>
	/// 超时异常
	/// </summary>
    public class TimeoutException : SocketException
    {
		/// <summary>
		/// 最大超时时间
		/// </summary>
        public int m_maxWaitTime;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">异常信息</param>
		/// <param name="maxWaitTime">最大超时时间</param>
        public TimeoutException(String message, int maxWaitTime)
            : base(message)
        {
            // Keeps the maximum wait time so callers can report or retry with it.
            m_maxWaitTime = maxWaitTime;
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="maxWaitTime">最大超时时间</param>
        public TimeoutException(int maxWaitTime)
            : base("")
        {
            // Only the wait time is recorded. The message is an empty string, so callers should
            // read m_maxWaitTime rather than the message text.
            m_maxWaitTime = maxWaitTime;
        }

		/// <summary>
		/// 构造函数
		/// </summary>
        public TimeoutException()
            : base("")
        {
            
        }
    }
}
