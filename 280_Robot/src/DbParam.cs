/*
 * Holds database parameters in two forms and turns one of them into provider DbParameter objects.
 * DbPara is a mutable name, value and length record made through static factories, and its Length
 * stays -1 unless a string or text factory sets it. DbParam is an immutable name, value and size
 * record, and its ConvertToDbParameters overloads map each entry in order through
 * ConvertToDbParameter, which asks DatabaseHelper.Instance.Oper for the provider object. For
 * strings, a size of Int32.MaxValue marks text, a positive size fixes the length, and zero lets
 * the string's own length decide.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

namespace Robot
{
    /// <summary>
    /// 数据库参数
    /// </summary>
    public class DbPara
    {
        /// <summary>
        /// 参数Key
        /// </summary>
        public string Name;

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value;

        /// <summary>
        /// 数据长度
        /// </summary>
        public int Length = -1;

        public static DbPara New(string key, object value)
        {
            return new DbPara { Name = key, Value = value };
        }

        public static DbPara NewString(string key, string value)
        {
            // The length is read from the value itself, so value must not be null here; "abc"
            // gives Length 3.
            return NewString(key, value, value.Length);
        }

        public static DbPara NewString(string key, string value, int length)
        {
            return new DbPara { Name = key, Value = value, Length = length };
        }

        public static DbPara NewInt(string key, int value)
        {
            return new DbPara { Name = key, Value = value };
        }

        public static DbPara NewDouble(string key, double value)
        {
            return new DbPara { Name = key, Value = value };
        }

        /// <summary>
        /// Convert.ToDateTime parses with the current culture, so a string it cannot read throws
        /// FormatException before any DbPara is made.
        /// </summary>
        public static DbPara NewDateTime(string key, string value)
        {
            return NewDateTime(key, Convert.ToDateTime(value));
        }

        public static DbPara NewDateTime(string key, DateTime value)
        {
            return new DbPara { Name = key, Value = value };
        }

        public static DbPara NewText(string key, string value)
        {
            // int.MaxValue is the same text marker that DbParam.ConvertToDbParameter checks for in
            // Size.
            return new DbPara { Name = key, Value = value, Length = int.MaxValue };
        }

        public override string ToString()
        {
            return Name + "," + Value;
        }
    }

    /// <summary>
    /// 数据库参数扩展类
    /// </summary>
    public class DbParam
    {
        public readonly string Name;
        public readonly object Value;
        /// <summary>
        /// Size 0 means unset, so for strings the conversion falls back to the string's length;
        /// Int32.MaxValue means text.
        /// </summary>
        public readonly int Size;

        /// <summary>
        /// Passing size 0 lets a string value be sized by its own length when it is converted.
        /// </summary>
        public DbParam(string name, object value)
            : this(name, value, 0)
        {
        }

        public DbParam(string name, object value, int size)
        {
            Name = name;
            Value = value;
            Size = size;
        }

        /// <summary>
        /// 封装一个DBParam
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DbParam New(string name, object value)
        {
            return new DbParam(name, value);
        }

        /// <summary>
        /// 封装一个string 类型的DBParam
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static DbParam NewString(string name, string value, int size)
        {
            return new DbParam(name, value, size);
        }

        /// <summary>
        /// 封装一个Text类型的DBParam
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DbParam NewText(string name, string value)
        {
            return new DbParam(name, value, Int32.MaxValue);
        }

        /// <summary>
        /// 封装一个DateTime类型的DBParam
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DbParam NewDateTime(string name, string value)
        {
            // The string is parsed here, so the stored Value is a DateTime and goes through
            // GetDbParameter, not the string branch.
            return New(name, Convert.ToDateTime(value));
        }

        /// <summary>
        /// 把封装好的DbParam转成DbParameter
        /// </summary>
        /// <returns></returns>
        private DbParameter ConvertToDbParameter()
        {
            return ConvertToDbParameter(Name, Value, Size);
        }

        /// <summary>
        /// 把参数转成DbParameter
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static DbParameter ConvertToDbParameter(string name, object value, int size)
        {
            // Only string values get an explicit size; every other type, null included, goes
            // straight to GetDbParameter.
            if (value is string)
            {
                DbParameter dbParam = null;
                if (size == Int32.MaxValue)
                {
                    dbParam = DatabaseHelper.Instance.Oper.GetTextDbParameter(name);
                }
                else
                {
                    // With size 0 and value "hello", len is 5; with size 50, len stays 50 whatever
                    // the string's length.
                    int len = size > 0 ? size : ((string)value).Length;
                    dbParam = DatabaseHelper.Instance.Oper.GetStringDbParameter(name, len);
                }

                // The value is set after creation because the string and text factories receive
                // only the name and the length.
                dbParam.Value = value;
                return dbParam;
            }
            else
            {
                return DatabaseHelper.Instance.Oper.GetDbParameter(name, value);
            }
        }

        /// <summary>
        /// 把List封装好的DbParam转成DbParameter的数组
        /// </summary>
        /// <param name="dbParams"></param>
        /// <returns></returns>
        public static DbParameter[] ConvertToDbParameters(List<DbParam> dbParams)
        {
            // Null or empty input yields an empty array rather than null.
            if (dbParams == null || dbParams.Count == 0) { return new DbParameter[0]; }

            DbParameter[] array = new DbParameter[dbParams.Count];
            for (int i = 0; i < dbParams.Count; i++)
            {
                // Entries keep their list order in the array.
                array[i] = dbParams[i].ConvertToDbParameter();
            }
            return array;
        }

        /// <summary>
        /// 把多个封装好的DbParam转成DbParameter的数组
        /// </summary>
        /// <param name="dbParams"></param>
        /// <returns></returns>
        public static DbParameter[] ConvertToDbParameters(params DbParam[] dbParams)
        {
            // Same mapping as the List overload, for values passed one by one or as an array.
            if (dbParams == null || dbParams.Length == 0) { return new DbParameter[0]; }

            DbParameter[] array = new DbParameter[dbParams.Length];
            for (int i = 0; i < dbParams.Length; i++)
            {
                array[i] = dbParams[i].ConvertToDbParameter();
            }
            return array;
        }        
    }
}
