/*
 * Error codes and their descriptions for the ORB. Codes 0x20000000 to 0x20000021 are ORB errors,
 * and 0x20000400 to 0x20000408 are system exception codes. IsSeldenorError bounds lookups to that
 * whole inclusive span, and GetSeldenorErrorDescription finds the English or Chinese text by
 * linear search in a static table. MapErrorCodeTo1BCode and MapErrorCodeFrom1BCode translate
 * between these int codes and a one-byte form that has three bands: 0x01–0x2F for ORB errors,
 * 0x30–0x3F for exception codes, and 0x41–0x7F for small negative codes. Codes in the mapped
 * ranges round-trip unchanged through the two methods.
 */
namespace Seldenor
{
    using System;

    /// <summary>
    /// One table row pairs a numeric code with its English and Chinese descriptions. Lookups match
    /// on ErrorCode only.
    /// </summary>
    internal struct ErrorInfo
    {
        /// <summary>
        /// 构建ErrorInfo结构.
        /// </summary>
        public ErrorInfo(int code, string eng, string chn)
        {
            // All three fields are assigned from the constructor arguments without any checks.
            ErrorCode = code;
            ErrorDescriptionEng = eng;
            ErrorDescriptionChn = chn;
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode;

        /// <summary>
        /// 错误描述.
        /// </summary>
        public string ErrorDescriptionEng;
        /// <summary>
        /// The Chinese text is the one returned when GetSeldenorErrorDescription is called with
        /// chinese set to true.
        /// </summary>
        public string ErrorDescriptionChn;
    }

    #region Seldenor_Error_Code

    /// <summary>
    /// SELDENOR ORB错误代码定义
    /// </summary>
    public abstract class SeldenorErrorCode
    {
        /// <summary>
        /// 用户自定义错误码值应当大于USER_ERROR_CODE
        /// </summary>
        public const int USER_ERROR_CODE = 0x20000000;

        #region Sorba错误码

        /// <summary>
        /// Seldenor ORB 错误码起始值.
        /// </summary>
        public const int SELDENOR_ERR_RANGE = 0x20000000;

        /// <summary>
        /// Seldenor ORB 错误码起始值.
        /// </summary>
        public const int SELDENOR_ERR_BEGIN = 0x20000000;

        /// <summary>
        /// Seldenor API 中错误码最大值.
        /// </summary>
        public const int SELDENOR_ERR_END = 0x20000408;

        /// <summary>
        /// 表示操作正确
        /// </summary>
        public const int SELDENOR_OK = 0x00000000;

        /// <summary>
        /// 未知的SORBA错误码
        /// </summary>
        public const int SELDENOR_ERROR = -2;

        /// <summary>
        /// Sorba端发送过"Close Connection"消息到对方
        /// </summary>
        public const int TRANS_CLOSE = -3;

        /// <summary>
        /// 连接已经被关闭.
        /// </summary>
        public const int ERR_CONNECTION_CLOSE = 0x20000000;

        /// <summary>
        /// 传递了非法的缓冲区长度.
        /// </summary>
        public const int ERR_BUFFER_LEN = 0x20000001;

        /// <summary>
        /// 不支持的功能.
        /// </summary>
        public const int ERR_UNSUPPORTED_FUNCTION = 0x20000002;

        /// <summary>
        /// 错误的Passport字符串.
        /// </summary>
        public const int ERR_PASSPORT_STR = 0x20000003;

        /// <summary>
        /// 传递了不正确的Transceiver类型.
        /// </summary>
        public const int ERR_TRANSCEIVER_TYPE = 0x20000004;

        /// <summary>
        /// 需要Acceptor才能创建Transceiver
        /// </summary>
        public const int ERR_NEED_ACCEPTOR = 0x20000005;

        /// <summary>
        /// 无效的句柄
        /// </summary>
        public const int ERR_INVALID_HANDLE = 0x20000006;

        /// <summary>
        /// 校验错误
        /// </summary>
        public const int ERR_BAD_MAGIC = 0x20000007;

        /// <summary>
        /// 不支持的协议版本
        /// </summary>
        public const int ERR_UNACCEPTABLE_PROTOCOL = 0x20000008;

        /// <summary>
        /// 验证失败
        /// </summary>
        public const int ERR_VALIDATE_FAIL = 0x20000009;

        /// <summary>
        /// 错误的代理字符串
        /// </summary>
        public const int ERR_PROXY_STR = 0x2000000A;

        /// <summary>
        /// 对象名已经存在
        /// </summary>
        public const int ERR_OBJECT_NAME_EXIST = 0x2000000B;

        /// <summary>
        /// 请求的对象不存在。
        /// </summary>
        public const int ERR_OBJECT_NOT_FIND = 0x2000000C;

        /// <summary>
        /// 服务端无法创建Acceptor.
        /// </summary>
        public const int ERR_LISTEN_ADDR = 0x2000000D;

        /// <summary>
        /// Passport之间有资源冲突.
        /// </summary>
        public const int ERR_PASSPORT_CONFLICT = 0x2000000E;

        /// <summary>
        /// 不支持的消息类型.
        /// </summary>
        public const int ERR_MSG_NOT_SUPPORT = 0x2000000F;

        /// <summary>
        /// 在对象适配器中没有找到指定的操作
        /// </summary>
        public const int ERR_OPERATION_NOT_FIND = 0x20000010;

        /// <summary>
        /// 返回消息类型错误
        /// </summary>
        public const int ERR_UNEXPECTED_REPLY_MSG = 0x20000011;

        /// <summary>
        /// 返回的请求ID错误
        /// </summary>
        public const int ERR_UNEXPECTED_REPLY_ID = 0x20000012;

        /// <summary>
        /// 请求的接口被对象不支持
        /// </summary>
        public const int ERR_UNSUPPORTED_INTERFACE = 0x20000013;

        /// <summary>
        /// 请求的对象适配器尚未激活
        /// </summary>
        public const int ERR_OA_NOT_ACTIVE = 0x20000014;

        /// <summary>
        /// 通讯对象已经销毁
        /// </summary>
        public const int ERR_COMMUNICATION_CLOSED = 0x20000015;

        /// <summary>
        /// 创建的适配器名称已经存在的对象
        /// </summary>
        public const int ERR_OA_NAME_EXIST = 0x20000016;

        /// <summary>
        /// UDP传输模式不能满足对象请求
        /// </summary>
        public const int ERR_UNMATCHED_UDP_TRANS_MODE = 0x20000017;

        /// <summary>
        /// 接收数据超时
        /// </summary>
        public const int ERR_RECV_TIMEOUT = 0x20000018;

        /// <summary>
        /// 广播transceiver不能用于非oneway的语义
        /// </summary>
        public const int ERR_BROADCAST_TWOWAY = 0x20000019;

        /// <summary>
        /// 代理已经中断
        /// </summary>
        public const int ERR_PROXY_DISCONNECTED = 0x20000020;

        /// <summary>
        /// CRC校验错
        /// </summary>
        public const int ERR_CRC_CHECK = 0x20000021;

        #endregion

        #region 异常码
        /// <summary>
        /// ExceptionCode起始值。
        /// 
        /// SORBA系统异常码范围： [0x20000400 - 0x20000408]
        /// </summary>
        public const int EXCEPTION_CODE_RANGE = 0x20000400;

        /// <summary>
        /// 未处理错误.
        /// </summary>
        public const int ERR_UNHANDLE = 0x20000400;

        /// <summary>
        /// 引用了空指针.
        /// </summary>
        public const int ERR_NULL_POINTER = 0x20000401;

        /// <summary>
        /// 解包时发生错误.
        /// </summary>
        public const int ERR_OUT_OF_BOUNDS = 0x20000402;

        /// <summary>
        /// 包尺寸达到了内存限制.
        /// </summary>
        public const int ERR_MEM_LIMIT = 0x20000403;

        /// <summary>
        /// 无效包尺寸
        /// </summary>
        public const int ERR_ILLEGAL_SIZE = 0x20000404;

        /// <summary>
        /// 不支持的封装版本
        /// </summary>
        public const int ERR_UNSUPPORTED_ENCONDING = 0x20000405;

        /// <summary>
        /// Union数据类型错误.
        /// </summary>
        public const int ERR_UNION_VARTYPE = 0x20000406;

        /// <summary>
        /// 没有初始化的Union类型.
        /// </summary>
        public const int ERR_UNINIT_UNION = 0x20000407;

        /// <summary>
        /// 操作blob出错
        /// </summary>
        public const int ERR_VISIT_BLOB = 0x20000408;

        #endregion

        /// <summary>
        /// Entry 0 is the fallback row. It is never matched, because the lookup starts at index 1,
        /// and it is returned only for an in-range code that has no row of its own. The order of
        /// the other rows does not matter for lookup, and a duplicated code would resolve to its
        /// first occurrence.
        /// </summary>
        private static ErrorInfo[] ErrorInfos  = new ErrorInfo []{
            /// 未找到错误码时使用的默认项
            new ErrorInfo(0, "Unknown seldenor error." ,"未知的SORBA错误。"),
            /// common error
            new ErrorInfo(ERR_CONNECTION_CLOSE, "Connection has been closed.", "连接已经被关闭。"),
            new ErrorInfo(ERR_BUFFER_LEN, "Illegal buffer size.", "传递了非法的缓冲区长度。"),
            new ErrorInfo(ERR_UNSUPPORTED_FUNCTION, "Unsupported function.", "不支持的功能。"),
            new ErrorInfo(ERR_PASSPORT_STR, "Error passport string.", "错误的Passport字符串。"),
            new ErrorInfo(ERR_TRANSCEIVER_TYPE, "Error transceiver type.", "传递了不正确的Transceiver类型。"),
            new ErrorInfo(ERR_NEED_ACCEPTOR, "Need Acceptor to create transceiver.", "需要Acceptor才能创建Transceiver。"),
            new ErrorInfo(ERR_INVALID_HANDLE, "Invalid handle.", "无效的句柄。"),
            new ErrorInfo(ERR_BAD_MAGIC, "Bad magic.", "校验错误。"),
            new ErrorInfo(ERR_UNACCEPTABLE_PROTOCOL, "Unacceptable protocol version", "不支持的协议版本。"),

            new ErrorInfo(ERR_VALIDATE_FAIL, "Validate fail", "验证失败。"),
            /// Communicator specific error

            new ErrorInfo(ERR_PROXY_STR, "Error Proxy String.", "错误的代理字符串。"),
            new ErrorInfo(ERR_OBJECT_NAME_EXIST, "Object name already exist.", "对象名已经存在。"),
            new ErrorInfo(ERR_OBJECT_NOT_FIND, "Object not found.", "请求的对象不存在。"),
            new ErrorInfo(ERR_LISTEN_ADDR, "Can not create acceptor at specified address.", "不能在指定的地址创建Acceptor对象。"),
            new ErrorInfo(ERR_PASSPORT_CONFLICT, "Passport resource conflict.", "Passport有资源冲突。"),

            /// Object Adapter specific error
            new ErrorInfo(ERR_MSG_NOT_SUPPORT, "Message type not support.", "不支持的消息类型。"),
            new ErrorInfo(ERR_OPERATION_NOT_FIND, "Operation not found" , "没有找到指定的操作。"),

            /// Proxy specific error.
            new ErrorInfo(ERR_UNEXPECTED_REPLY_MSG, "Reply message type error.", "返回消息类型错误。"),
            new ErrorInfo(ERR_UNEXPECTED_REPLY_ID, "Reply request ID error.", "返回的请求ID错误。"),
            new ErrorInfo(ERR_UNSUPPORTED_INTERFACE, "Object do not support interface required.", "对象不支持所需的接口类型。"),

            /// Additional Server Specific Error
            new ErrorInfo(ERR_OA_NOT_ACTIVE, "Object Adapter is inactive", "对象适配器没有激活。"),
            new ErrorInfo(ERR_COMMUNICATION_CLOSED, "Communication has been closed", "通讯已经关闭。"),
            new ErrorInfo(ERR_OA_NAME_EXIST, "Object Adapter Name already exist", "对象适配器名字已经存在。"),
            new ErrorInfo(ERR_UNMATCHED_UDP_TRANS_MODE, "Unmatched UDP transceiver mode", "UDP传输模式不正确。"),
            
            /// 接收数据超时
            new ErrorInfo(ERR_RECV_TIMEOUT, "Receive Data Timeout.", "接收数据超时。"),

            /// 广播transceiver不能用于非oneway的语义
            new ErrorInfo(ERR_BROADCAST_TWOWAY, "Broadcast transfers can be only used with oneway mode.", "广播传输只能用于oneway语义。"),
            
            /// 代理已经中断
            new ErrorInfo(ERR_PROXY_DISCONNECTED, "PROXY has been closed for network error.", "代理已经中断。"),
            new ErrorInfo(ERR_CRC_CHECK, "CRC check error.", "CRC校验出错。"),

            /// --------------------------------------------
            /// EXCEPTION_CODE_RANGE            = 0x20000400 
            /// ExceptionCode
            new ErrorInfo(ERR_UNHANDLE, "Unhandle error.", "未处理错误。"),
            new ErrorInfo(ERR_NULL_POINTER, "Null pointer referenced.", "引用了空指针。"),
            new ErrorInfo(ERR_OUT_OF_BOUNDS, "Unmarshal or marshal Out Of Bounds.", "解包时发生错误。"),
            new ErrorInfo(ERR_MEM_LIMIT, "Packet size reach memory limitation.", "包尺寸达到了内存限制。"),
            new ErrorInfo(ERR_ILLEGAL_SIZE, "Illegal size.", "无效包尺寸"),
            new ErrorInfo(ERR_UNSUPPORTED_ENCONDING, "Unsupported encapsulation encoding.", "不支持的封装版本。"),
            new ErrorInfo(ERR_UNION_VARTYPE, "Error variant type in discriminated union.", "Union数据类型错误。"),
            new ErrorInfo(ERR_UNINIT_UNION, "Uninitialized union data type.", "没有初始化的Union类型。"),
            new ErrorInfo(ERR_VISIT_BLOB, "Error when read or write blob.", "操作blob出错。")	
            	
            /// The last : 0x20000400 + 8 = 0x20000408
            /// == ExceptionCode

        };

        /// <summary>
        /// The range is inclusive on both ends, 0x20000000 through 0x20000408. SELDENOR_OK, the
        /// negative codes such as SELDENOR_ERROR (-2) and TRANS_CLOSE (-3), and anything above
        /// 0x20000408 all give false.
        /// </summary>
        public static bool IsSeldenorError(int x)
        {
            return x >= SELDENOR_ERR_BEGIN && x <= SELDENOR_ERR_END;
        }

        public static string GetSeldenorErrorDescription(int code, bool chinese)
        {
            // Codes outside the range, including SELDENOR_OK and negative codes, return null and not
            // the fallback text.
            if (!IsSeldenorError(code))
            {
                return null;
            }

            // The index stays at 0 unless a row matches. An in-range code with no row, such as
            // 0x20000100, therefore gets the text "Unknown seldenor error.".
            int index = 0;
            for (int i = 1; i < ErrorInfos.Length; i++ )
            {
                if (ErrorInfos[i].ErrorCode == code)
                {
                    index = i;
                    break;
                }
            }

            // The chinese flag only selects which of the two strings of the chosen row is
            // returned.
            if (chinese)
            {
                return ErrorInfos[index].ErrorDescriptionChn;
            }
            else
            {
                return ErrorInfos[index].ErrorDescriptionEng;
            }
        }

        public static int MapErrorCodeFrom1BCode(byte code)
        {
            // Bit 7 is cleared first, so a byte of 0x95 is handled exactly like 0x15.
            code &= 0x7f;   /// clear MSB
            // Both 0x00 and 0x80 map to SELDENOR_OK.
            if (code == 0)
            {
                return SELDENOR_OK;
            }

            if (code <= 0x3f)
            {
                if (code >= 0x30)
                {
                    // Bytes 0x30 to 0x3F map onto the exception codes. For example, 0x32 gives
                    // 0x20000400 + 2 = 0x20000402 (ERR_OUT_OF_BOUNDS), and 0x30 gives
                    // ERR_UNHANDLE.
                    return ERR_UNHANDLE + (code - 0x30);
                }
                else
                {
                    // Bytes 0x01 to 0x2F are shifted down by one onto the ORB range. For example,
                    // 0x16 gives 0x20000000 + 0x16 - 1 = 0x20000015 (ERR_COMMUNICATION_CLOSED),
                    // and 0x01 gives ERR_CONNECTION_CLOSE.
                    return SELDENOR_ERR_BEGIN + code - 0x1 ;
                }
            }
            else
            {
                // For example 0x43 becomes -3.
                return 0x40 - code;
            }
        }

        /// <summary>
        /// This is the inverse of MapErrorCodeFrom1BCode. Every result stays below 0x80, so bit 7
        /// is never set.
        /// </summary>
        public static byte MapErrorCodeTo1BCode(int ErrorCode)
        {
            // SELDENOR_OK is the only code that maps to 0.
            if (ErrorCode == SELDENOR_OK)
            {
                return 0;
            }

            // This check covers the full ORB span, from ERR_CONNECTION_CLOSE up to ERR_VISIT_BLOB.
            if (ErrorCode >= 0x20000000 && ErrorCode <= 0x20000408)
            {
                if (ErrorCode >= 0x20000400)
                {
                    // For example, 0x20000408 (ERR_VISIT_BLOB) gives 8 + 0x30 = 0x38, which
                    // MapErrorCodeFrom1BCode turns back into 0x20000408.
                    return (byte)(ErrorCode - 0x20000400 + 0x30);
                }
                else
                {
                    // For example, 0x20000021 (ERR_CRC_CHECK) gives 0x21 + 1 = 0x22, which maps
                    // back to 0x20000000 + 0x22 - 1 = 0x20000021.
                    return (byte)(ErrorCode - 0x20000000 + 0x1);
                }
            }
            else if (ErrorCode < 0 && ErrorCode >= -0x3f)
            {
                // Negative codes from -1 to -63 map to 0x41 to 0x7F. For example, TRANS_CLOSE (-3)
                // gives 0x43. Any code matched by none of the ranges falls to 0x30, which maps
                // back as ERR_UNHANDLE.
                return (byte)(-ErrorCode + 0x40);
            }
            else
            {
                /// unknown error
                return 0x30;
            }
        }/// MapErrorCodeTo1BCode

    }

#endregion

}
