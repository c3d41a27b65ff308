/*
 * Declares the Seldenor exception family, rooted at SeldenorException so one catch covers socket,
 * DNS and marshalling failures. It also declares enums whose values are taken from
 * SeldenorErrorCode constants.
 */
using System;

namespace Seldenor
{
	/// <summary>
	/// Seldenor 异常基类
	/// </summary>
    public class SeldenorException : Exception
    {
        public SeldenorException() { }
        public SeldenorException(string message) : base(message) { }
        public SeldenorException(string message, Exception inner) : base(message, inner) { }
    }

	/// <summary>
	/// 通讯（套接字）异常
	/// </summary>
    public class SocketException : SeldenorException
    {
        /// <summary>
        /// Shares its simple name with System.Net.Sockets.SocketException, so code that imports
        /// System.Net.Sockets, as Network does, must qualify the platform type to tell the two
        /// apart.
        /// </summary>
        public SocketException(string message) : base(message) { }
    }

	/// <summary>
	/// 解包越界异常
	/// </summary>
    public class UnmarshalOutOfBoundsException : SeldenorException
    {
        /// <summary>
        /// The message is fixed, looked up for ERR_OUT_OF_BOUNDS, so it says nothing about which
        /// read overran. The second overload keeps the original exception as InnerException.
        /// </summary>
        public UnmarshalOutOfBoundsException() : base(SeldenorErrorCode.GetSeldenorErrorDescription(SeldenorErrorCode.ERR_OUT_OF_BOUNDS, false)) { }
        public UnmarshalOutOfBoundsException(Exception inner) : base(SeldenorErrorCode.GetSeldenorErrorDescription(SeldenorErrorCode.ERR_OUT_OF_BOUNDS, false), inner) { }
    }

	/// <summary>
	/// 打包越界异常
	/// </summary>
    public class MarshalOutOfBoundsException : SeldenorException
    {
        /// <summary>
        /// Uses the same ERR_OUT_OF_BOUNDS text as the unmarshal case, so only the exception type
        /// tells packing from unpacking.
        /// </summary>
        public MarshalOutOfBoundsException() : base(SeldenorErrorCode.GetSeldenorErrorDescription(SeldenorErrorCode.ERR_OUT_OF_BOUNDS, false)) { }
    }

	/// <summary>
	/// 地址解析异常
	/// </summary>
    public class DnsException : SeldenorException
    {
        public DnsException(string message) : base(message) { }
    }

	/// <summary>
	/// 错误码（SeldenorErrorCode 中的值）
	/// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Enum members need compile-time constants, so each name mirrors a SeldenorErrorCode
        /// constant and follows it on rebuild. Several names differ from the constant they alias;
        /// for example, PKTSIZE_TOO_SMALL maps to ERR_ILLEGAL_SIZE.
        /// </summary>
        SELDENOR_ERROR_NOERROR = SeldenorErrorCode.SELDENOR_OK,
        SELDENOR_ERROR_INVALID_MAGIC_NUMBER = SeldenorErrorCode.ERR_BAD_MAGIC,
        SELDENOR_ERROR_INVALID_PACKET_HEADER = SeldenorErrorCode.ERR_MSG_NOT_SUPPORT,
        SELDENOR_ERROR_PKTSIZE_TOO_SMALL = SeldenorErrorCode.ERR_ILLEGAL_SIZE,
        SELDENOR_ERROR_SOCKET_RECV_BROKEN_PIPE = SeldenorErrorCode.ERR_CONNECTION_CLOSE,
        SELDENOR_ERROR_SOCKET_RECV_TIMEOUT = SeldenorErrorCode.ERR_RECV_TIMEOUT,
        SELDENOR_ERROR_SOCKET_SECURE_CHANNEL_INITIALIZE_FAILED = SeldenorErrorCode.ERR_VALIDATE_FAIL,
        SELDENOR_ERROR_SOCKET_RECV_UNEXPECTED_MSGTYPE = SeldenorErrorCode.ERR_UNEXPECTED_REPLY_MSG,
        SELDENOR_ERROR_SOCKET_RECV_UNEXPECTED_REQUSETID = SeldenorErrorCode.ERR_UNEXPECTED_REPLY_ID,
    }

	/// <summary>
	/// 调用结果（生成的骨架比较的成功值）
	/// </summary>
    public enum SeldenorStdEnum
    {
        /// <summary>
        /// Has the same value as ErrorCode.SELDENOR_ERROR_NOERROR, since both come from
        /// SELDENOR_OK.
        /// </summary>
        EXCEPT_SUCCESS = SeldenorErrorCode.SELDENOR_OK,
    }

	/// <summary>
	/// 通讯器的属性
	/// </summary>
    public interface IProperties
    {
    }
}
