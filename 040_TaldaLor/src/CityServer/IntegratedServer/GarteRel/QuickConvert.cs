/*
 * Extension methods on object convert a value through System.Convert and return a caller-chosen
 * default when the conversion throws, instead of letting the error propagate. On DataRow cells,
 * DBNull.Value makes Convert throw InvalidCastException, so these methods yield the default there.
 * A null input does not reach the default: Convert returns 0 for the numeric types, an empty
 * string for ToStringSafe and DateTime.MinValue for dates.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel
{
    public static class QuickConvert
    {
        public static short ToInt16(this object o, short def = 0)
        {
            try
            {
                // Values outside the Int16 range throw OverflowException and fall back to def.
                // Fractional numbers round to nearest with ties to even, so 2.5 gives 2 and 3.5
                // gives 4.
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

        public static long ToInt64(this object o, long def = 0)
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

        public static float ToSingle(this object o, float def = 0)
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

        public static double ToDouble(this object o, double def = 0)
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
                return Convert.ToString(o);
            }
            catch
            {
                return def;
            }
            
        }

        /// <summary>
        /// Without an explicit default, any failure returns DateTime.MinValue, which is also what
        /// Convert returns for null, so callers cannot tell the two apart.
        /// </summary>
        public static DateTime ToDateTime(this object o)
        {
            try
            {
                return Convert.ToDateTime(o);
            }
            catch
            {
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

        public static string ToMonthString(this string o)
        {
            try
            {
                // Pads single-digit months: "3" gives "03". "12" and "0" come back unchanged, and
                // a non-numeric or out-of-range string such as "abc" is returned as is through the
                // catch.
                var value = Convert.ToInt16(o);
                if (value > 0 & value < 10)
                {
                    return "0" + o;
                }

                return o;
            }
            catch {
                return o;
            }
        }
    }
}
