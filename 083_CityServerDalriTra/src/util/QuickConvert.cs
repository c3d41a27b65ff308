/*
 * Extension methods that convert any object through System.Convert and catch every exception,
 * returning a default instead. Note that Convert maps a null input to 0, an empty string or
 * DateTime.MinValue itself, so null returns that value and not def. Two string helpers build a
 * quoted comma list and pad single-digit month numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.DalriTra.supportClasses;

namespace CityServer.DalriTra.util
{
    /// <summary>
    /// 快速数据类型转换
    /// </summary>
    public static class QuickConvert
    {
        /// <summary>
        /// 将object转换为short,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static Int16 ToInt16(this object o, Int16 def = 0)
        {
            try
            {
                // def is returned only when Convert throws, for example for "abc" or for 40000,
                // which overflows Int16. A null input gives 0 whatever def is.
                return Convert.ToInt16(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 将object转换为int,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static int ToInt32(this object o, int def = 0)
        {
            try
            {
                // A boxed double is rounded to the nearest even number, so 2.5 gives 2 and 3.5
                // gives 4. The string "2.5" fails to parse and yields def.
                return Convert.ToInt32(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 将object转换为long,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static Int64 ToInt64(this object o, Int64 def = 0)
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

        /// <summary>
        /// 将object转换为float,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static float ToSingle(this object o, float def = 0)
        {
            try
            {
                // Strings are parsed with the current culture, so whether "1,5" or "1.5" reads as
                // one and a half depends on the server locale.
                return Convert.ToSingle(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 将object转换为double,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static double ToDouble(this object o, double def = 0)
        {
            try
            {
                // This uses the same culture-dependent parsing as ToSingle. Null gives 0, and text
                // such as "n/a" gives def.
                return Convert.ToDouble(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 将object转换为string,出错返回def
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错返回的默认值</param>
        /// <returns>转换结果</returns>
        public static string ToStringSafe(this object o, string def = "")
        {
            try
            {
                // A null input gives an empty string here, so def is used only if the object's own
                // ToString throws.
                return Convert.ToString(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 将object字符串转换为DateTime
        /// </summary>
        /// <param name="o">源对象</param>
        /// <returns>转换结果</returns>
        public static DateTime ToDateTime(this object o)
        {
            try
            {
                // Null and unparsable input both give DateTime.MinValue, so callers cannot tell a
                // missing date from a bad one.
                return Convert.ToDateTime(o);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 将object字符串转换为DateTime
        /// </summary>
        /// <param name="o">源对象</param>
        /// <param name="def">出错时返回的默认对象</param>
        /// <returns>转换结果</returns>
        public static DateTime ToDateTime(this object o, DateTime def)
        {
            try
            {
                // A null input gives DateTime.MinValue from Convert, not def. Only unparsable
                // input returns def.
                return Convert.ToDateTime(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// 转换为逗号分隔的字符串
        /// </summary>
        public static string ToCommaString(this object o, string def = "")
        {
            try
            {
                // For example, "a,b'c" splits into "a" and "b'c" and becomes "'a','b''c'". Each
                // item is wrapped in single quotes, with embedded quotes doubled as in SQL
                // literals. A null input becomes an empty string, which splits into one empty
                // item, so the result is "''" rather than def.
                string[] items = Convert.ToString(o).Split(',');
                List<string> list = new List<string>();
                for (int i = 0; i < items.Length; i++)
                {
                    list.Add("'" + (items[i]).Replace("'", "''") + "'");
                }
                // Items are joined without spaces, and the original order and any duplicates are
                // kept.
                return string.Join(",", list);

            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// Adds a leading zero to values from 1 to 9, so "3" becomes "12"-style two digits as "03",
        /// while "12", "0" and "-3" come back unchanged. Non-numeric text falls into the catch and
        /// is returned as given, and null comes back as null.
        /// </summary>
        public static string ToMonthString(this string o)
        {
            try
            {
                int a = Convert.ToInt16(o);
                if (a > 0 && a < 10)
                {
                    // The zero is prefixed to the original string, not to the parsed number.
                    return "0"+o;
                }
                return o;
            }
            catch
            {
                return o;
            }
        }
    }
}
