/*
 * Provides extension methods on object that wrap System.Convert, swallow any exception and return
 * a fallback instead; ToMonthString pads a one-digit month with a leading zero.
 */
using System;

namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// 容错的类型转换，转换失败时返回默认值
    /// </summary>
    public static class QuickConvert
    {
        /// <summary>
        /// Each converter catches every exception, including FormatException, OverflowException and
        /// InvalidCastException, and returns def. Convert does not throw on null, so ToInt16(null,
        /// 5) returns 0, not 5.
        /// </summary>
        public static short ToInt16(this object o, short def = 0)
        {
            try
            {
                return Convert.ToInt16(o);
            }
            catch
            {
                return def;
            }
        }

        public static int ToInt32(this object o, int def = 0)
        {
            try
            {
                return Convert.ToInt32(o);
            }
            catch
            {
                return def;
            }
        }

        public static long ToInt64(this object o, long def = 0L)
        {
            try
            {
                return Convert.ToInt64(o);
            }
            catch
            {
                return def;
            }
        }

        public static float ToSingle(this object o, float def = 0f)
        {
            try
            {
                return Convert.ToSingle(o);
            }
            catch
            {
                return def;
            }
        }

        public static double ToDouble(this object o, double def = 0d)
        {
            try
            {
                return Convert.ToDouble(o);
            }
            catch
            {
                return def;
            }
        }

        public static string ToStringSafe(this object o, string def = "")
        {
            try
            {
                // Convert.ToString yields empty text for null, so def is reached only when the
                // object's own conversion throws.
                return Convert.ToString(o);
            }
            catch
            {
                return def;
            }
        }

        public static DateTime ToDateTime(this object o)
        {
            try
            {
                return Convert.ToDateTime(o);
            }
            catch
            {
                // This overload, which takes no fallback, returns DateTime.MinValue on failure.
                return DateTime.MinValue;
            }
        }

        public static DateTime ToDateTime(this object o, DateTime def)
        {
            try
            {
                return Convert.ToDateTime(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 一位数的月份前补0
        /// </summary>
        public static string ToMonthString(this string o)
        {
            try
            {
                // Parses as Int16: "3" gives 3 and returns "03", "12" comes back unchanged, and
                // text that fails to parse or overflows falls through to the catch.
                int month = Convert.ToInt16(o);
                if (month > 0 & month < 10)
                {
                    return "0" + o;
                }
                return o;
            }
            catch
            {
                // On any exception the input is returned as given, so non-numeric text passes
                // through unchanged.
                return o;
            }
        }
    }
}
