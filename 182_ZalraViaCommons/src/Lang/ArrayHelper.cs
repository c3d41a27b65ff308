/*
 * Static helpers that convert between long, int and string arrays and join arrays or lists into
 * delimited strings. They also drop duplicates, search or delete by string value, and read one
 * column of a DataTable into strings. Each method works only on its own input, and most return
 * null for null input and an empty result for empty input.
 */
using System;
using System.Data;
using System.Collections;

namespace ZalraVia.Commons.Lang
{
    public class ArrayHelper
    {
        /// <summary>
        /// 将long 数组转换为 int
        /// </summary>
        /// <param name="Int64Arr"></param>
        /// <returns></returns>
        public static int[] Int64ArrayToInt(long[] Int64Arr)
        {
            if (Int64Arr == null)
                return null;
            int[] intArr = new int[Int64Arr.Length];
            for (int i = 0; i < Int64Arr.Length; i++)
                intArr[i] = (int)Int64Arr[i];
            return intArr;
        }
        /// <summary>
        /// 将int 数组转换为 long
        /// </summary>
        /// <param name="intArr"></param>
        /// <returns></returns>
        public static long[] IntArrayToInt64(int[] intArr)
        {
            if (intArr == null)
                return null;
            long[] longArr = new long[intArr.Length];
            for (int i = 0; i < intArr.Length; i++)
                longArr[i] = intArr[i];
            return longArr;
        }
        /// <summary>
        /// 字符串数组 转换为int
        /// </summary>
        /// <param name="strs"></param>
        /// <returns></returns>
        public static int[] StringArrayToIntArray(string[] strs)
        {
            if (strs == null)
                return null;
            int[] res = new int[strs.Length];
            for (int i = 0; i < res.Length; i++)
            {
                int temp = 0;
                // TryParse leaves temp at 0 on failure, so null or non-numeric entries such as
                // "abc" become 0 rather than throwing.
                int.TryParse(strs[i], out temp);
                res[i] = temp;
            }
            return res;
        }
        /// <summary>
        /// Int 数组转换为 字符串数组
        /// </summary>
        /// <param name="IntArr"></param>
        /// <returns></returns>
        public static string[] IntArrayToStringArray(int[] IntArr)
        {
            if (IntArr == null)
                return null;
            string[] strArr = new string[IntArr.Length];
            for (int i = 0; i < strArr.Length; i++)
                strArr[i] = IntArr[i].ToString();
            return strArr;
        }

        /// <summary>
        /// 数组转换为字符串
        /// </summary>
        /// <param name="array"></param>
        /// <param name="splitChr">分隔符</param>
        /// <returns></returns>
        public static string ArrayToString(Array array, char splitChr)
        {
            if (array == null || array.Length == 0)
                return "";

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                object val = array.GetValue(i);
                if (val != null)
                    str.Append(val.ToString());
                // The separator is appended after every element, null ones included, so [1, null,
                // 3] with ',' builds "1,,3,".
                str.Append(splitChr);
            }

            string retStr = str.ToString();
            // LastIndexOf finds the trailing separator just appended, and cutting there turns
            // "1,,3," into "1,,3".
            int pos = retStr.LastIndexOf(splitChr);
            if (pos != -1)
                retStr = retStr.Substring(0, pos);

            return retStr;
        }


        /// <summary>
        /// 去掉重复的项目
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static Array RemoveRepeatItem(Array array)
        {
            if (array != null && array.Length > 0)
            {
                ArrayList list = new ArrayList();
                // Contains uses Equals, so boxed numbers and strings are matched by value. The
                // first occurrence is kept, and the result is an object array whatever the input
                // element type.
                foreach (object obj in array)
                {
                    if (!list.Contains(obj))
                        list.Add(obj);
                }
                return list.ToArray();
            }
            else
                return array;
        }

        /// <summary>
        /// 将字段信息添加到 字符串数组中
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        public static string[] FillFieldToArray(DataSet dataSet, string FieldName)
        {
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                // Only the first table of the DataSet is read.
                return FillFieldToArray(dataSet.Tables[0], FieldName);
            }
            return new string[0]{};
        }
        /// <summary>
        /// 将字段信息添加到 字符串数组中
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        public static string[] FillFieldToArray(DataTable dataTable, string FieldName)
        {
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // The field name is checked only when rows exist, so an empty or null table
                // returns an empty array even for an unknown column.
                if (string.IsNullOrEmpty(FieldName) || dataTable.Columns[FieldName] == null)
                    throw new ArgumentException("FieldName error!");

                string[] arr = new string[dataTable.Rows.Count];
                int n = 0;
                foreach (DataRow dr in dataTable.Rows)
                {
                    // Convert.ToString turns DBNull into an empty string, so a null cell never
                    // yields a null entry.
                    arr[n] = Convert.ToString(dr[FieldName]);
                    n++;
                }
                return arr;
            }
            return new string[0];
        }

        /// <summary>
        /// 继续在数组中查询 相关的值，查询不到则输出为-1
        /// </summary>
        /// <param name="strs"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int FindInArray(Array strs, string val)
        {
            // Returns the index of the first element whose ToString equals val exactly (ordinal,
            // case-sensitive), or -1; a null element matches only a null val.
            if (strs == null || strs.Length == 0)
                return -1;
            for (int i = 0; i < strs.Length; i++)
            {
                object obj = strs.GetValue(i);
                if (obj != null)
                {
                    if(obj.ToString() == val)
                        return i;
                }
                else
                {
                    if (val == null)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// 将数组里面匹配值清除
        /// </summary>
        /// <param name="ary"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string[] DeleteFromArray(Array ary, string val)
        {
            if (ary == null)
                return null;
            if (ary.Length == 0)
                return new string[0] { };

            ArrayList ary1 = new ArrayList();
            // The copy is taken while holding the array's SyncRoot, so other code locking the same
            // root cannot interleave.
            lock (ary.SyncRoot)
            {
                //数组转换成的一个list
                for (int i = 0; i < ary.Length; i++)
                {
                    object obj = ary.GetValue(i);
                    // Null elements are dropped when val is null. Otherwise elements whose text
                    // differs from val are kept as strings and nulls stay null, so ["a", null,
                    // "b"] with val "a" gives [null, "b"].
                    if (obj == null && val == null)
                    { }
                    else
                    {
                        if (obj == null || obj.ToString() != val)
                            ary1.Add(obj == null ? null : obj.ToString());
                    }
                }
            }
            // ToArray with typeof(string) builds a string[] that can be cast directly.
            return (string[])ary1.ToArray(typeof(string));
        }

        /// <summary>
        /// 如 ['12','dfd','dfd']  用于SQl查询
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string ArrayToStringWithQuotation(Array array)
        {
            // Each element is wrapped in single quotes, with embedded quotes doubled, to form an
            // SQL value list.
            string quotation = "'";
            char splitChr = ',';
            if (array == null || array.Length == 0)
                return "";

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(quotation);

            for (int i = 0; i < array.Length; i++)
            {
                object val = array.GetValue(i);
                if (val != null)
                    str.Append(val.ToString().Replace("'", "''"));
                str.Append(quotation);
                str.Append(splitChr);
                str.Append(quotation);
            }

            // For ["a", "b'c"] the builder holds 'a','b''c',' and cutting at the last comma leaves
            // 'a','b''c'.
            string retStr = str.ToString();
            int pos = retStr.LastIndexOf(splitChr);
            if (pos != -1)
                retStr = retStr.Substring(0, pos);

            return retStr;

        }

        /// <summary>
        /// 数组转换为字符串
        /// </summary>
        /// <param name="list"></param>
        /// <param name="splitChr"></param>
        /// <returns></returns>
        public static string ArrayToString(IList list, char splitChr)
        {
            // Joins the same way as the Array overload. A null list returns empty, and an empty
            // list also ends empty because no separator is found.
            System.Text.StringBuilder str = new System.Text.StringBuilder();

            if (list == null)
                return string.Empty;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    str.Append(list[i].ToString());
                str.Append(splitChr);
            }

            string retStr = str.ToString();
            int pos = retStr.LastIndexOf(splitChr);
            if (pos != -1)
                retStr = retStr.Substring(0, pos);

            return retStr;
        }
    }
}
