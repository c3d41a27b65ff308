/*
 * Turns an integer result code into a readable message in English or Chinese, chosen from the
 * current culture. Zero and negative codes are matched against a local table of ErrorInfo rows
 * that mirrors the ZALBEMEXErrorCode constants. Positive codes are handed to SeldenorErrorCode.
 * Any code that neither source resolves, including the gaps in the negative numbering, yields a
 * formatted "unknown error" text that contains the number. The lookup only reads the static table
 * and keeps no state between calls.
 */
using System;
using System.Globalization;
using Seldenor;

namespace MELRIMEX
{
    /// <summary>
    /// One row of the local message table, pairing a code with its English and Chinese text;
    /// GetErrorDescription returns one of the two strings depending on the culture.
    /// </summary>
    struct ErrorInfo
    {
        /// <summary>
        /// Stores the three values as given. Nothing checks the code against a ZALBEMEXErrorCode
        /// constant, so that match is kept by hand in ErrorInfos.
        /// </summary>
        public ErrorInfo(int code, String eng, String chn)
        {
            ErrorCode = code;
            ErrorStringEng = eng;
            ErrorStringChn = chn;
        }

        public int ErrorCode;
        public String ErrorStringEng;
        public String ErrorStringChn;
    }

	/// <summary>
	/// Holds the negative result codes as constants, plus the static lookup that describes them;
	/// every member is static, so callers use the type name rather than an instance.
	/// </summary>
	public abstract class ZALBEMEXErrorCode
	{

        /// <summary>
        /// Zero means success and is the only non-negative value in the local table; positive
        /// values are described by SeldenorErrorCode instead.
        /// </summary>
        public const int ERR_OK                     = 0;

        public const int ERR_FAIL                   = -1;
        public const int ERR_TIMEOUT                = -2;
        public const int ERR_OUT_OF_MEMORY          = -3;
        public const int ERR_NOT_CONNECTED          = -4;
        public const int ERR_ACCESS_DENIED          = -5;
        public const int ERR_NOT_SUPPORTED          = -6;       // function not supported 
        public const int ERR_INVALID_USER           = -7;
        public const int ERR_INVALID_TAGNAME        = -8;
        public const int ERR_INVALID_ARG            = -9;
        public const int ERR_NO_DATA                = -10;
        public const int ERR_LIC_INVALID            = -11;
        public const int ERR_LIC_TOO_MANY_TAGS      = -12;
        public const int ERR_LIC_TOO_MANY_USERS     = -13;
        public const int ERR_INVALID_COMMAND        = -14;
        public const int ERR_INVALID_DATA           = -15;
        public const int ERR_NETWORK_ERROR          = -16;
        public const int ERR_SYSTEM_ERROR           = -17;
        public const int ERR_NOT_FOUND              = -18;
        /// <summary>
        /// The numbering skips -19 and -20 here, and later -29 and -38. Those values have no
        /// constant and no table row, so GetErrorDescription reports them as unknown; for example,
        /// -29 gives "Unknown error(-29)." in English.
        /// </summary>
        public const int ERR_SERVICE_NOT_RUNNING    = -21;
        public const int ERR_IO_PENDING             = -22;
        public const int ERR_BUFFER_TOO_SMALL       = -23;
        public const int ERR_NO_MORE_DATA           = -24;
        public const int ERR_DEADLOCK               = -25;
        public const int ERR_OUT_OF_SPACE           = -26;
        public const int ERR_ALREADY_EXIST          = -27;
        public const int ERR_DUPLICATE              = -28;
        public const int ERR_OVERFLOW               = -30;
        public const int ERR_ABORTED                = -31;
        public const int ERR_RECORD_TOO_LONG        = -32;
        public const int ERR_KEY_TOO_LONG           = -33;
        public const int ERR_LOAD_RESOURCE_FAIL     = -34;
        public const int ERR_SERVICE_STATUS_ERROR   = -35;
        public const int ERR_TOO_MANY_DATA_VERSIONS = -36;      // too many data versions for one timestamp
        public const int ERR_SQL_SYNTAX_ERROR       = -37;
        public const int ERR_DATA_OUT_OF_TIME_RANGE = -39;      // data record is not in valid range
        public const int ERR_DATA_TYPE_ERROR        = -40;  
        public const int ERR_CALLER_CANCEL          = -41; 

        /// <summary>
        /// Both fallback texts take the code as argument 0 with the D format, which prints the
        /// signed integer without padding, so -38 renders as "未知的错误(-38)。".
        /// </summary>
        private const String ERR_UNKNOWN_CHINESE = "未知的错误({0:D})。";
        private const String ERR_UNKNOWN_ENGLISH = "Unknown error({0:D}).";

        /// <summary>
        /// Each entry's code must match the ZALBEMEXErrorCode constant of the same meaning; adding a
        /// constant without a row here makes it report as unknown.
        /// </summary>
        private static ErrorInfo[] ErrorInfos = new ErrorInfo[]{ 
            new ErrorInfo(0, "OK.", "操作成功。"),
            new ErrorInfo(-1, "General error.", "一般性错误。"),
            new ErrorInfo(-2, "Network time out.", "网络超时。"),
            new ErrorInfo(-3, "Out of memory.", "内存不足。"),
            new ErrorInfo(-4, "Connection has been closed.", "连接已经断开。"),
            new ErrorInfo(-5, "User has no enough privilege.", "用户权限不足。"),
            new ErrorInfo(-6, "Unsupported function.", "不支持的功能。"),
            new ErrorInfo(-7, "Invalid user name.", "无效的用户名。"),
            new ErrorInfo(-8, "Invalid tag name.", "无效的变量名。"),
            new ErrorInfo(-9, "Invalid function arguments.", "无效的函数参数。"),
            new ErrorInfo(-10, "No data.", "没有数据。"),
            new ErrorInfo(-11, "Invalid license information.", "无效的授权信息。"),
            new ErrorInfo(-12, "Number of tags exceed license's limit.", "变量数目超过了授权许可。"),
            new ErrorInfo(-13, "Number of users exceed license's limit.", "用户数目超过了授权许可。"),
            new ErrorInfo(-14, "Invalid command.", "无效命令。"),
            new ErrorInfo(-15, "Invalid data.", "无效数据。"),
            new ErrorInfo(-16, "Network error.", "网络错误。"),
            new ErrorInfo(-17, "System error.", "系统错误。"),
            new ErrorInfo(-18, "Object not found.", "对象不存在。"),
            new ErrorInfo(-21, "Service not running.", "服务没有运行。"),
            new ErrorInfo(-22, "Io operation is pending.", "IO操作没有完成。"),
            new ErrorInfo(-23, "Buffer is too small.", "缓存区太小。"),
            new ErrorInfo(-24, "No more data.", "没有更多的数据。"),
            new ErrorInfo(-25, "Deadlock detected.", "检测到发生了死锁。"),
            new ErrorInfo(-26, "Out of disk space.", "磁盘空间不足。"),
            new ErrorInfo(-27, "Object already exists.", "对象已经存在。"),
            new ErrorInfo(-28, "Record duplicate.", "记录重复。"),
            new ErrorInfo(-30, "Data conversion overflow.", "数据类型转换过程中发生了溢出。"),
            new ErrorInfo(-31, "Operation aborted.", "操作已退出。"),
            new ErrorInfo(-32, "Record is too long.", "记录太长。"),
            new ErrorInfo(-33, "Key is too long.", "键值太长。"),
            new ErrorInfo(-34, "Load resource dll failed.", "装载资源文件失败。"),
            new ErrorInfo(-35, "Service's status is not correct.", "服务状态不正确。"),
            new ErrorInfo(-36, "Too many data versions for one timestamp.", "数据版本过多。"),
            new ErrorInfo(-37, "SQL synatx error.", "SQL语法错误。"),
            new ErrorInfo(-39, "Record is out of valid time range.", "数据记录不在合法的时间区间内。"),
            new ErrorInfo(-40, "Data type is not correct.", "数据类型不正确。"),
            new ErrorInfo(-41, "Operation cancled.", "操作已被取消。")
        };

        /// <summary>
        /// Returns a localized message for any int and never returns null. A null from the Seldenor
        /// lookup, or a negative code missing from the table, ends in the formatted unknown-error
        /// text.
        /// </summary>
        public static String GetErrorDescription(int errorCode)
        {
            // Only the exact locale identifier 0x0804 selects Chinese, and every other current
            // culture gets the English strings. The culture is read on each call, so a change to
            // the thread's culture shows up on the next lookup.
            bool bChinese = (CultureInfo.CurrentCulture.LCID == 0x0804);
            // Zero and negative codes are looked up in the local table; only positive codes are
            // passed to SeldenorErrorCode.
            if (errorCode > 0)
            {
                // A null result means that source has no text for the code. Control then skips the
                // local table and falls through to the unknown-error message.
                String desc = SeldenorErrorCode.GetSeldenorErrorDescription(errorCode, bChinese);
                if (desc != null)
                    return desc;
            }
            else
            {
                // A linear scan over the small table; the first row whose code matches wins, so a
                // duplicated code would only ever show its first entry.
                for (int i = 0; i < ErrorInfos.Length; i++)
                {
                    if (ErrorInfos[i].ErrorCode == errorCode)
                    {
                        // Both language strings come from the same row, which keeps the English
                        // and Chinese texts paired for each code.
                        return bChinese ? ErrorInfos[i].ErrorStringChn : ErrorInfos[i].ErrorStringEng;
                    }
                }
            }
				

            // unknown error code
            return bChinese ? String.Format(ERR_UNKNOWN_CHINESE, errorCode) : String.Format(ERR_UNKNOWN_ENGLISH, errorCode);
        }


	}
}
