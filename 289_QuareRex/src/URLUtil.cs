/*
 * Builds and edits URL query strings as plain text, without decoding or encoding. findParam
 * locates a "key=" that starts the URL or follows '?' or '&'. The read, change, add and remove
 * helpers rely on it. formURL applies a whole query string through chgURL and removeURL, then
 * strips excluded keys.
 */
using System;
using System.Collections;
using QuareRex;
using Com.QuareRex;
using System.Text;

namespace QuareRex
{
	/// <summary>
	/// Summary description for URLUtil.
	/// </summary>
	public class URLUtil
	{
		/// <summary>
		/// Rebuilds a URL from request parameters, reading each value through MiscOp.getRequestStr
		/// with "" as the default. The key "body", empty values and values longer than 70
		/// characters are left out. For example, {a:"1", body:"x", b:""} with "/p" gives "/p?a=1".
		/// Keys must be strings.
		/// </summary>
		public static string getURL(IDictionary requestParamMap, string requestURI)
		{
			StringBuilder sbUrl = new StringBuilder();
			ICollection cl = requestParamMap.Keys;
			
			foreach(string key in cl)
			{
				
				if( key.Equals("body"))
				{
					continue;
				}
				else
				{
					string value = MiscOp.getRequestStr(requestParamMap,key,"");
					if(value.Length == 0 )
						continue;
					if(value.Length > 70)
						continue;
					sbUrl.Append( key + "=" +value);
					sbUrl.Append( "&");
				}
			}
			if(sbUrl.Length > 0)
				sbUrl.Remove( sbUrl.Length -1,1);
			string s_url = sbUrl.ToString();
			
			string url = requestURI;
			url = s_url == null || s_url.Length <= 0? url: url + "?" + s_url;

			return url;
		}

		private bool isEmpty(string s)
		{
			return s == null || s.Length <= 0;
		}

		/// <summary>
		/// Returns the start of "key=" or -1. For "x?ab=1&amp;b=2" and key "b", the first hit at 3
		/// follows 'a' and is skipped, and the search resumes until 7, after '&amp;'. A match at
		/// position 0 is accepted.
		/// </summary>
		private static int findParam(string URL, string key)
		{
			string s = key + "=";
			int index = URL.IndexOf(s);
			while(index > 0 && URL[index - 1] != '?' && URL[index - 1] != '&')
				index = URL.IndexOf(s, index + 1);
			return index;
		}

		/// <summary>
		/// 获取URL中指定参数的值
		/// </summary>
		/// <param name="URL"></param>
		/// <returns></returns>
		public static string getURL(string URL, string key)
		{
			if(URL == null || URL.Length <= 0)
				return "";
			if(key == null || key.Length <= 0)
				return "";
			// The key must start the URL or follow '?' or '&'. The value runs up to
			// the next '&' or to the end of the URL.
			int index = findParam(URL, key);
			if(index < 0)
				return "";
			int lastIndex = URL.IndexOf("&",index + 1);
			if(lastIndex < 0)
				lastIndex = URL.Length;
			// Skips past "key=" to the value, so "p?a=1&b=2" with "a" gives "1".
			index = index + key.Length + 1;
			return URL.Substring(index, lastIndex - index);
		}

		/// <summary>
		/// 变更URL中指定参数的值(如果没有，就自动添加)
		/// </summary>
		/// <param name="URL"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string chgURL(string URL, string key, string value)
		{
			int index = findParam(URL, key);
			if(index != -1)
			{
				int lastIndex = URL.IndexOf("&",index);
				if(lastIndex == -1)
					lastIndex = URL.Length;
				return URL.Substring(0, index) + key + "=" + value + URL.Substring(lastIndex,URL.Length - lastIndex);
			}
			else
				return addURL(URL, key, value);
		}

		/// <summary>
		/// 添加URL参数
		/// </summary>
		/// <param name="URL"></param>
		/// <param name="item"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string addURL(string URL, string item, string value)
		{
			if(URL.IndexOf("?") == -1)
				URL = URL + "?" + item + "=" + value;
			else
				URL = URL + "&" + item + "=" + value;
			return URL;
		}

		/// <summary>
		/// 剔出url中的参数
		/// </summary>
		/// <param name="URL"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		public static string removeURL(string URL, string item)
		{
			int index = findParam(URL, item);
			if(index != -1)
			{
				int lastIndex = URL.IndexOf("&",index);
				if(lastIndex < 0)
					lastIndex = URL.Length;
				else
					lastIndex++;
				string sUrl = URL.Substring(0, index) + URL.Substring(lastIndex, URL.Length - lastIndex);
				if(sUrl.EndsWith("?") || sUrl.EndsWith("&"))
					sUrl = sUrl.Substring(0,sUrl.Length - 1);
				return sUrl;
			}
			else
				return URL;
		}

		/// <summary>
		/// 使用指定参数格式化URL
		/// </summary>
		/// <param name="URL">需要格式化的URL</param>
		/// <param name="querystring">格式化参数</param>
		/// <param name="exclude">要剔出的参数名称</param>
		/// <returns></returns>
		public static string formURL(string URL, string querystring, string[] exclude)
		{
			if(querystring ==null || querystring.Length <= 0)
				return URL;
			string[] querystrings = StringOp.splitStringToArray(querystring,"&");
			int length = querystrings.Length;
			for(int i = 0; i < length; i++)
			{
				string item = querystrings[i];
				string[] values = StringOp.splitStringToArray(item,"=");
				if(values.Length == 2)
				{
					URL = chgURL(URL,values[0],values[1]);
				}
				else
					URL = removeURL(URL,values[0]);
			}
			
			if(exclude != null && exclude.Length > 0)
			{
				for(int i = 0; i < exclude.Length; i++)
				{
					URL = removeURL(URL,exclude[i]);
				}
			}
			
			return URL;
		}
	}
}
