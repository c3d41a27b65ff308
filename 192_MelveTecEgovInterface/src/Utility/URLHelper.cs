/*
 * Merges two query strings into one, dropping later repeats of a parameter name so that values
 * from the first string win.
 */
using System;
using System.Text;

namespace MelveTec.EgovInterface.Utility
{
	/// <summary>
	/// URL助手类
	/// </summary>
	internal class URLHelper
	{
		/// <summary>
		/// 将两查询字符串组合为一个完整的查询字符串。如果存在相同的参数名称（不区分大小写），则只保留最先出现的参数，即str1的参数优先。
		/// </summary>
		/// <param name="str1">查询字符串1</param>
		/// <param name="str2">查询字符串2</param>
		public static string CombineQueryString(string str1, string str2)
		{
			string newQueryString = null;

			// preformat
			if (str1 != null && str1.Length > 0)
			{
				int pos = str1.IndexOf('?');
				if (pos != -1)
				{
					// Everything up to and including '?' is dropped, so a full URL can be passed.
					// A string that ends at '?' contributes nothing.
					str1 = str1.Substring(pos + 1);
					if (str1.Length > 0)
						newQueryString = str1;
				}
				else
				{
					newQueryString = str1;
				}
			}
			// str2's parameters are joined after str1's with '&', which puts them later in the
			// order and so makes them lose on duplicate names.
			if (str2 != null && str2.Length > 0)
			{
				int pos = str2.IndexOf('?');
				if (pos != -1)
				{
					str2 = str2.Substring(pos + 1);
					if (str2.Length > 0)
					{
						if (newQueryString != null && newQueryString.Length > 0)
							newQueryString += '&' + str2;
						else
							newQueryString = str2;
					}
				}
				else
				{
					if (newQueryString != null && newQueryString.Length > 0)
						newQueryString += '&' + str2;
					else
						newQueryString = str2;
				}
			}

			// if no valid input then no output
			if (null == newQueryString || 0 == newQueryString.Length)
				return null;

			// post format
			string[] firstQueryParas = newQueryString.Split('&');
			StringBuilder newQueryStr = new StringBuilder();
			for (int i = 0; i < firstQueryParas.Length; i++)
			{
				if (null == firstQueryParas[i])
					continue;

				// Names are compared on the text before the first '=', ignoring case. For example,
				// "a=1&b=2" with "page.aspx?B=9&c=3" gives "a=1&b=2&c=3".
				string[] pairs = firstQueryParas[i].Split('=');
				{
					for (int j = i + 1; j < firstQueryParas.Length; j++)
					{
						if (null == firstQueryParas[j])
							continue;

						string[] secondPair = firstQueryParas[j].Split('=');
						if (string.Compare(pairs[0], secondPair[0], true) == 0)	// case-insensitive
						{
							// Later duplicates are nulled in place, and the null check skips them
							// when the outer loop reaches them.
							firstQueryParas[j] = null;
						}
					}
				}

				newQueryStr.Append(firstQueryParas[i]);
				newQueryStr.Append('&');
			}

			// Removes the '&' appended after the last kept entry.
			if (newQueryStr[newQueryStr.Length - 1] == '&')
				newQueryStr.Remove(newQueryStr.Length - 1, 1);

			return newQueryStr.ToString();
		}
	}
}
