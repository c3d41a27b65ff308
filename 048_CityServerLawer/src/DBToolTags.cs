using System;
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public partial class DBTool
    {
        /// <summary>
        /// The key=value pairs of a notice's tag or a menu's parameter ("[xmlHttp: Class,sysType=业务系统,eventType=]",
        /// "a=1&amp;b=2"): the parts split at ',' and '&amp;' that hold '=', keyed by the text before the first '='
        /// (trimmed, without a leading '['); the value is the rest (without a trailing ']'). Null for an empty tag.
        /// </summary>
        public static Dictionary<string, string> ResolveTagParams(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
            {
                return null;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string part in tag.Split(new char[] { ',', '&' }))
            {
                int i = part.IndexOf('=');
                if (i <= 0)
                {
                    continue;
                }
                string key = part.Substring(0, i).Trim().TrimStart('[').Trim();
                string value = part.Substring(i + 1).Trim().TrimEnd(']').Trim();
                if (key != "")
                {
                    dic[key] = value;
                }
            }
            return dic;
        }

        /// <summary>The value as a long, 0 for null, DBNull or what is not a number.</summary>
        public static long ToInt64(object obj)
        {
            long value;
            return obj == null || obj == DBNull.Value || !long.TryParse(obj.ToString(), out value) ? 0 : value;
        }
    }
}
