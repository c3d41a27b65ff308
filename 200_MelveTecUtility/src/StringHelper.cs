/*
 * Joins, searches and converts arrays and table columns as strings. The joining methods add a
 * separator after every element and then cut at the last one, so null elements become empty slots.
 * The int and string array conversions are passed straight on to ArrayHelper.
 */
using System;
using System.Data;
using System.Text;

namespace MelveTec.Utility
{
	/// <summary>
	/// Summary description for StringHelper.
	/// </summary>
	public class StringHelper
	{
		
		#region "数组转字符串"

		/// <summary>
		/// 数组转字符串
		/// </summary>
		/// <param name="array">数组</param>
		/// <param name="splitChr">分隔符</param>
		/// <returns>字符串</returns>
		public static string ArrayToString(Array array, Char splitChr)
		{
			if(array==null || array.Length==0) return "";
			StringBuilder sb = new StringBuilder();
			for(int i=0;i<array.Length;i++)
			{
				object obj = array.GetValue(i);
				if(obj!=null)	sb.Append(obj.ToString());
				sb.Append(splitChr);
			}
			string result = sb.ToString();
			// The last separator is always the trailing one just appended, for example {1, null,
			// 3} builds "1,,3," and is cut to "1,,3".
			int p = result.LastIndexOf(splitChr);
			if(p!=-1) result = result.Substring(0, p);
			return result;
		}

		/// <summary>
		/// 数组转字符串(使用","作为分隔符)
		/// </summary>
		/// <param name="array">数组</param>
		/// <returns>字符串</returns>
		public static string ArrayToString(Array array)
		{
			return ArrayToString(array, ',');
		}

		/// <summary>
		/// 数组转字符串（自带单引号）
		/// </summary>
		/// <param name="array"></param>
		/// <returns></returns>
		public static string ArrayToStringWithQuotation(Array array)
		{
			string quo = "'";
			char chr = ',';
			// With the first quote placed before the loop and quote, comma and quote after each
			// element, {a, b} builds "'a','b','", and cutting at the last comma gives "'a','b'".
			if(array==null || array.Length==0) return "";
			StringBuilder sb = new StringBuilder();
			sb.Append(quo);
			for(int i=0;i<array.Length;i++)
			{
				object obj = array.GetValue(i);
				if(obj!=null)	sb.Append(obj.ToString());
				sb.Append(quo);
				sb.Append(chr);
				sb.Append(quo);
			}
			string result = sb.ToString();
			int p = result.LastIndexOf(chr);
			if(p!=-1) result = result.Substring(0, p);
			return result;
		}

		#endregion
		#region "查找数组"
		/// <summary>
		/// 查找数组,并返回位置
		/// </summary>
		/// <param name="strs">数组</param>
		/// <param name="val">值</param>
		/// <returns>若存在则返回该值在数组中的索引，若不存在则返回-1</returns>
		public static int FindInArray(Array strs, string val)
		{
			if(strs==null || strs.Length==0) return -1;
			for(int i=0;i<strs.Length;i++)
			{
				object obj = strs.GetValue(i);
				if(obj!=null)
				{
					// Compares each element's ToString with ordinal string equality, so 5 matches
					// "5" but "A" does not match "a", and the first matching index wins.
					if(obj.ToString() == val) return i;
				}else
				{
					// A null element matches only a null search value.
					if(val == null)
					{
						return i;
					}
				}
			}
			return -1;
		}
		#endregion

		#region "DataTable转数组"

		/// <summary>
		/// DataTable转数组---名称为字符型
		/// </summary>
		/// <param name="dt">DataTable</param>
		/// <param name="FiledName">列名</param>
		/// <returns>数据</returns>
		public static string[] FillFiledToArray(DataTable dt, string FiledName)
		{
			try
			{
				if(string.IsNullOrEmpty(FiledName))
					throw new ArgumentException("FiledName is null!");
				if(dt!=null && dt.Rows.Count>0)
				{
					// Values are copied in row order, and a DBNull cell becomes an empty string
					// through Convert.ToString.
					string[] dataStrs = new string[dt.Rows.Count];
					int i = 0;
					foreach(DataRow dr in dt.Rows)
					{
						dataStrs[i] = Convert.ToString(dr[FiledName]);
						i++;
					}
                    return dataStrs;
				}
				// Null is returned for a null table or one with no rows, never an empty array.
				return null;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// DataTable转数组---名称为字符型
		/// </summary>
		/// <param name="ds">DataSet</param>
		/// <param name="FiledName">列名</param>
		/// <returns>数组</returns>
		public static string[] FillFiledToArray(DataSet ds, string FiledName)
		{
			if(ds!=null)
			{
				// Only the first table of the DataSet is read.
				return FillFiledToArray(ds.Tables[0], FiledName);
			}
			return null;
		}

		#endregion 
		#region "字符串转换数组"

		/// <summary>
		/// 字符串数组转换为整型数组
		/// </summary>
		/// <param name="strs"></param>
		/// <returns></returns>
		public static int[] StringArrayToIntArray(string[] strs)
		{
			return ArrayHelper.StringArrayToIntArray(strs);
		}


		/// <summary>
		/// 整型数组转换为字符串数组
		/// </summary>
		/// <param name="IntArr"></param>
		/// <returns></returns>
		public static string[] IntArrayToStringArray(int[] IntArr)
		{
			return ArrayHelper.IntArrayToStringArray(IntArr);
		}
		#endregion
	}
}
