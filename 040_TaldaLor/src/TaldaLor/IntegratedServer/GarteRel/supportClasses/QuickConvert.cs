/*
 * Extension methods that turn any object into a number, string or DateTime through System.Convert
 * without throwing. Each method wraps one Convert call in a try and, on any exception, returns a
 * fallback. The fallback is the def argument, or DateTime.MinValue for the one-argument
 * ToDateTime. The methods share no state and can be called in any order.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 扩展类
    /// </summary>
    public static class QuickConvert
    {
        /// <summary>
        /// 短整型
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回型</param>
        /// <returns>短整型</returns>
        public static short ToInt16( this object o, short def = 0 )
        {
            // The catch takes every exception type. "abc" raises FormatException and 70000 raises
            // OverflowException (short tops out at 32767), and both return def. A boxed double 2.5
            // is rounded to even by Convert, giving 2.
            try
            {
                return Convert.ToInt16( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 32整型
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>32位整型</returns>
        public static int ToInt32( this object o, int def = 0 )
        {
            // Convert.ToInt32 parses strings as integers only. The string "3.5" therefore throws
            // and def comes back, while a boxed double 3.5 rounds to 4.
            try
            {
                return Convert.ToInt32( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 64位整型
        /// </summary>
        /// <param name="o">数入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>64位整型</returns>
        public static long ToInt64( this object o, long def = 0 )
        {
            // Same pattern at 64-bit width. A value outside the long range, such as a decimal
            // above 9,223,372,036,854,775,807, overflows and returns def.
            try
            {
                return Convert.ToInt64( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 单精度
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>单精度</returns>
        public static float ToSingle( this object o, float def = 0 )
        {
            // Strings are parsed with the current culture, so "1,5" and "1.5" can convert
            // differently depending on the server's settings. A failed parse returns def.
            try
            {
                return Convert.ToSingle( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 双精度
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>双精度</returns>
        public static double ToDouble( this object o, double def = 0 )
        {
            try
            {
                // def defaults to 0, so a failed conversion and a real zero look the same to the
                // caller. Pass a distinct def when the two must be told apart.
                return Convert.ToDouble( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 字符串
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>字符串</returns>
        public static string ToStringSafe( this object o, string def = "" )
        {
            // Convert.ToString yields an empty string for null and otherwise the value's own
            // ToString text. def comes back only if that ToString throws.
            try
            {
                return Convert.ToString( o );
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 日期时间
        /// </summary>
        /// <param name="o">输入值</param>
        /// <returns>日期时间实例</returns>
        public static DateTime ToDateTime( this object o )
        {
            // Null converts to DateTime.MinValue through Convert itself. Unparsable text or a
            // non-date type lands in the catch, which also returns MinValue, so MinValue marks
            // both a null and a bad input.
            try
            {
                return Convert.ToDateTime( o );
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 日期时间
        /// </summary>
        /// <param name="o">输入值</param>
        /// <param name="def">错误返回值</param>
        /// <returns>日期时间对象</returns>
        public static DateTime ToDateTime( this object o, DateTime def )
        {
            // Note that null still returns DateTime.MinValue here, because Convert does not throw
            // for it. def covers only conversions that fail.
            try
            {
                return Convert.ToDateTime( o );
            }
            catch
            {
                return def;
            }
        }
    }
}
