/*
 * Holds a named parameter value with a Length that defaults to -1, built through static factories
 * for each value type. Of the factories shown, only NewText sets Length, to int.MaxValue. The
 * string overload of NewDateTime converts through Convert.ToDateTime before storing.
 */
using System;

namespace CityServer.Lawer
{
    /// <summary> 数据库参数 </summary>
    public class DbPara
    {
        /// <summary> 参数名 </summary>
        public string Name;

        /// <summary> 值 </summary>
        public object Value;

        /// <summary> 长度 </summary>
        public int Length = -1;

        /// <summary> 新建数据库参数 </summary>
        public static DbPara New(string key, object value)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary> 新建字符串类型的数据库参数 </summary>
        public static DbPara NewString(string key, string value)
        {
            // Forwards to the three-argument overload with a length of 50.
            return NewString(key, value, 50);
        }

        /// <summary> 新建字符串类型的数据库参数 </summary>
        public static DbPara NewString(string key, string value, int length)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary> 新建整数类型的数据库参数 </summary>
        public static DbPara NewInt(string key, int value)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary> 新建双精度浮点类型的数据库参数 </summary>
        public static DbPara NewDouble(string key, double value)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary> 新建日期类型的数据库参数 </summary>
        public static DbPara NewDateTime(string key, string value)
        {
            // Parses with the current culture: null gives DateTime.MinValue, and text that is not
            // a date throws FormatException.
            return NewDateTime(key, Convert.ToDateTime(value));
        }

        /// <summary> 新建日期类型的数据库参数 </summary>
        public static DbPara NewDateTime(string key, DateTime value)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary> 新建文本类型的数据库参数 </summary>
        public static DbPara NewText(string key, string value)
        {
            var length = int.MaxValue;   // 文本的长度一般没有限制；SQLServer 并且支持 MAX
            return new DbPara { Name = key, Value = value, Length = length };
        }

        /// <summary> 显示数据 </summary>
        public override string ToString()
        {
            // Name and value joined by a comma; a null Value leaves nothing after the comma.
            return Name + "," + Value;
        }
    }
}
