/*
 * Extension methods on object that wrap System.Convert and return a caller-chosen default instead
 * of throwing when conversion fails. Only exceptions trigger the default: Convert itself maps null
 * to 0, an empty string or DateTime.MinValue without throwing, so null rarely reaches def. String
 * input is parsed with the current culture. ToMonthString left-pads single-digit month numbers for
 * building date text.
 */
using System;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 转换类
    /// </summary>
    public static class QuickConvert
    {
        /// <summary>
        /// To Int16
        /// </summary>
        /// <param name="o"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static Int16 ToInt16(this object o, Int16 def = 0)
        {
            try
            {
                // Only unconvertible or out-of-range values fall back to def: "abc" gives def,
                // 70000 gives def, and null gives 0.
                return Convert.ToInt16(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// toInt32
        /// </summary>
        /// <param name="o"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static int ToInt32(this object o,int def = 0)
        {
            try
            {
                // Floating values round to the nearest even integer (2.5 gives 2, 3.5 gives 4),
                // but the string "2.5" fails to parse and gives def.
                return Convert.ToInt32(o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// ToInt32 under the name 034's DMA queries call it by
        /// </summary>
        public static int ToInt(this object o, int def = 0)
        {
            return ToInt32(o, def);
        }

        /// <summary>
        /// Int64
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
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
        /// 单精度
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static float ToSingle(this object o, float def = 0)
        {
            try
            {
                return Convert.ToSingle(o);
            }
            catch { return def; }
        }
        /// <summary>
        /// 转成Double
        /// </summary>
        /// <param name="o"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static double ToDouble(this object o,double def = 0)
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

        /// <summary>
        /// 变换为字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ToStringSafe(this object o,string def = "")
        {
            try
            {
                // Null becomes an empty string here, not def.
                return Convert.ToString(o);
            }
            catch { return def; }
        }

        /// <summary>
        /// 转换为日期
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this object o)
        {
            // Convert maps null to DateTime.MinValue as well, so null and unparseable input look
            // the same.
            try { return Convert.ToDateTime(o); }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 转换日期格式时的默认值
        /// </summary>
        /// <param name="o"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this object o,DateTime def)
        {
            // Null still yields DateTime.MinValue rather than def; only text that cannot be parsed
            // reaches def.
            try { return Convert.ToDateTime(o); }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// monthstring
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ToMonthString(this string o)
        {
            try
            {
                int monthInt = Convert.ToInt16(o);
                // "3" gives "03", while "11", "0", negative numbers and non-numeric strings come
                // back unchanged.
                if(monthInt > 0 &monthInt < 10)
                {
                    return "0"+o;
                }
                return o;
            }
            catch
            (Exception ex)
            {
                return o;
            }
        }
    }
}
