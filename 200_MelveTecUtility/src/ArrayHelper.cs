/*
 * Static helpers that convert whole arrays element by element, between long and int and between
 * string and int. Each method returns null for a null input array and otherwise returns a new
 * array of the same length, so an empty input gives an empty output. The source array is never
 * modified. A bad element never throws: narrowing yields a truncated value and parsing yields 0.
 */
using System;

namespace MelveTec.Utility
{
    /// <summary>
    /// 常用数组转换操作的静态类，在实际项目应用中非常有用。
    /// </summary>
    
    public class ArrayHelper
    {
        /// <summary>
        /// 将64位整型数组转成32位整型数组
        /// </summary>
        /// <param name="I64Arr"></param>
        /// <returns></returns>
        public static int[] Int64ArrayToInt(long[] I64Arr) 
        {
            if (I64Arr == null)
                return null;
            int[] intArry = new int[I64Arr.Length];
            for (int i = 0; i < I64Arr.Length; ++i) 
            {
                // The cast keeps only the low 32 bits in the default unchecked context, e.g.
                // 4294967297 becomes 1 and 2147483648 becomes -2147483648.
                intArry[i] = (int)I64Arr[i];
            }
            return intArry;
        }

        public static long[] IntArrayToInt64(int[] intArr) 
        {
            if (intArr == null)
                return null;
            long[] longArry = new long[intArr.Length];
            for (int i = 0; i < intArr.Length; ++i) 
            {
                longArry[i] = intArr[i];
            }
            return longArry;
        }
        /// <summary>
        /// 将字符数组转成整型数组
        /// </summary>
        /// <param name="strs"></param>
        /// <returns></returns>
        public static int[] StringArrayToIntArray(string[] strs)
        {
            if (strs == null)
                return null;
            
            int[] result=new int[strs.Length];
            for (int i = 0; i < result.Length; i++)
            {
                int tempInt = 0;
                // For a null, empty or unparsable element such as "12a", TryParse sets tempInt to
                // 0, and that 0 is stored.
                Int32.TryParse(strs[i], out tempInt);
                result[i] = tempInt;
            }
            return result;
        }
        /// <summary>
        /// 将整型数组转换成字符串数组
        /// </summary>
        /// <param name="IntArr"></param>
        /// <returns></returns>
        public static string[] IntArrayToStringArray(int[] IntArr)
        {
            if (IntArr == null)
                return null;
           
            string[] result = new string[IntArr.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = IntArr[i].ToString();
            }
            return result;
        }
    }
}
