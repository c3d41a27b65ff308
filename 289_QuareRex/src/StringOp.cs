/*
 * Collects static string helpers: emptiness checks, key=value lookups, image-tag parsing, escaping
 * for HTML, script, SQL and XML text, splitting and joining on multi-character delimiters, random
 * strings, and whitespace collapsing. replaceSequence builds on splitStringToArray, and
 * toHtmlScript uses RegExpUtil with a SimpleReplacer. URLUtil uses splitStringToArray to parse
 * query strings.
 */
using System;
using System.Collections;
using System.Text;
using QuareRex.Algorithms;
using QuareRex.RegExp;

									
namespace QuareRex
{
	/// <summary>
	/// StringOp 的摘要说明。
	/// </summary>
	public class StringOp
	{
		public StringOp()
		{
		}

		/// <summary>
		/// Null and whitespace-only strings count as empty. An empty array gives false.
		/// </summary>
		public static bool IsAtleastOneEmpty(string[] items)
		{
			foreach (string item in items)
			{
				if (IsEmpty(item))
					return true;
			}
			return false;
		}

		/// <summary>
		/// An empty array gives true, because no item is found that breaks the rule.
		/// </summary>
		public static bool IsAllEmpty(string[] items)
		{
			foreach (string item in items)
			{
				if (!IsEmpty(item))
					return false;
			}
			return true;
		}

		public static bool IsEmpty(string s)
		{
			// Trim makes strings of only spaces, tabs or newlines count as empty.
			return s == null || s.Trim()==string.Empty;
		}

		/// <summary>
		/// Parses "low-high" into two decimals, for example "10-20" gives {10, 20}. Conversion uses
		/// Convert.ToDecimal with the current culture.
		/// </summary>
		public static decimal[] getDecimalRange(string str)
		{
			string []str_range = str.Split(new char[] {'-'},3);
			decimal[] range = new decimal[ 2];
			range[0] = System.Convert.ToDecimal( str_range[0]);
			range[1] = System.Convert.ToDecimal( str_range[1]);
			
			return range;
		}
		/// <summary>
		/// 返回文件扩展名名称
		/// </summary>
		/// <param name = "fileName"></param>
		/// <returns></returns>
		public static string  GetFileExtName(string fileName)
		{
			// Path.GetExtension keeps the leading dot, so "a.txt" gives ".txt".
			return System.IO.Path.GetExtension(fileName);
		}


		/// <summary>
		///    返回纯文件名。去掉路径
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetFilename(string path)
		{
			return System.IO.Path.GetFileName(path);
		}

		/// <summary>
		/// 字符修改器2
		/// </summary>
		/// <param name="srcstring">源字符</param>
		/// <param name="modifyExpression">修改表达式</param>
		/// <returns></returns>
		public static string Switchstring(string srcstring, string modifyExpression)
		{

			string[] strarray = modifyExpression.Split(',');

			string retstring = "";

			for(int i = 0; i< strarray.Length; i++)
			{

				string [] strarray1 = strarray[i].Split('=');

				if(srcstring == strarray1[0])
				{

					retstring = strarray1[1];
				}

			}

			return retstring;
		}


		/// <summary>
		/// 字符修改器2
		/// </summary>
		/// <param name="srcstring">源字符</param>
		/// <param name="modifyExpression">修改表达式</param>
		/// <param name="outerSplitstring">外层分割字符</param>
		/// <param name="innerSplitstring">内层分割字符</param>
		/// <returns></returns>
		public static string Switchstring(string srcstring, string modifyExpression, string outerSplitstring, string innerSplitstring)
		{

			string[] strarray = modifyExpression.Split(outerSplitstring.ToCharArray());

			string retstring = "";

			for(int i = 0; i< strarray.Length; i++)
			{

				string [] strarray1 = strarray[i].Split(innerSplitstring.ToCharArray());

				if(srcstring == strarray1[0])
				{

					retstring = strarray1[1];
				}

			}

			return retstring;
		}


		/// <summary>
		/// 获取整个内容里的图片的连接
		/// </summary>
		/// <returns></returns>
		public static string  GetHtmlImgLink(string content)
		{
			int m, n=1; 

			string strimg = "";

			m=content.IndexOf( "<IMG",0);

			if(m!=-1)
			{
				n=content.IndexOf( ">", m);
				if(n!=-1)
				{
					strimg = content.Substring(m,n-m+1);
				}

			}


			string flag = strimg;

			string imgflag = "SRC=\"";

			m= flag.IndexOf( imgflag, 0 );

			if(m!=-1)
			{
				imgflag = "\"";

				// Offset 5 is the length of SRC=", so the search for the closing quote and the
				// substring both start just after the opening quote.
				n = flag.IndexOf(imgflag,m+5);
				if(n!=-1)
				{
					strimg = flag.Substring(m+5,n-m-5);
				}

			}

			return strimg;
		}


		/// <summary>
		/// 获取连接里的相对地址
		/// </summary>
		/// <returns></returns>
		public static string GetHtmlImgPath(string imgLink)
		{

			if(imgLink == string.Empty)
			{
				return string.Empty;

			}
			else
			{

				imgLink = imgLink.ToLower();

				imgLink = imgLink.Substring(imgLink.IndexOf("src=\"") + 5);

				imgLink = imgLink.Substring(0, imgLink.IndexOf("\"") );

				if(imgLink.Substring(0, 1) == "/")
				{
					imgLink = imgLink.Substring(1);

				}

				return imgLink;

			}

		}

		/// <summary>
		/// Doubles single quotes and wraps the result in quotes, so O'Brien becomes 'O''Brien'.
		/// </summary>
		public static string mksql( string sql)
		{
			return "'" + replace( sql,"'","''") + "'";
		}


		/// <summary>
		/// replaceSequence
		/// </summary>
		/// <param name="src"></param>
		/// <param name="placeholder"></param>
		/// <param name="replaceList"></param>
		/// <returns></returns>
		public static string replaceSequence(string src, string placeholder, string[] replaceList)
		{

			StringBuilder sb = new StringBuilder();

			string[] strArray = splitStringToArray( src, placeholder);

			int replaceSize = replaceList.Length;
			
			if(strArray != null)
			{
				int strArraySize = strArray.Length;

				int i =0;
				for(;i < strArraySize && i <replaceSize; i++)
				{
					string substr = strArray[i];
					sb.Append( substr).Append( replaceList[i]);
				}

				// Copies the segments left over once replaceList runs out.
				for(int j = i;j < strArraySize; j++)
				{
					sb.Append( strArray[j]);
				}
			}
			return sb.ToString();
		}


		//------------------------------------------------------------------string operations
		public static string upperFirst( string s)
		{
			return new StringBuilder(s.Substring(0,1).ToUpper()).Append( s.Substring(1)).ToString();
		}
		
		public static string replace( String source, String oldstring, String newstring)
		{
			return source.Replace( oldstring,newstring);
			
		}
		/// <summary>
		/// Escapes &amp; first, so the ampersands in the &amp;lt;, &amp;gt; and &amp;quot; entities
		/// added afterwards are not escaped a second time.
		/// </summary>
		public static String toHtmlInput(String str)
		{
			if (str == null)
				return null;
			String s = str;
			s = replace(s, "&", "&amp;");
			s = replace(s, "<", "&lt;");
			s = replace(s, ">", "&gt;");
			s = replace(s, "\"", "&quot;");
			return s;
		}
	
		/// <summary>
		/// Escapes markup, then turns line breaks into &lt;br&gt; tags. \r\n is reduced to \n
		/// first, so a Windows line break yields one &lt;br&gt; and not two.
		/// </summary>
		public static String toHtml(String str)
		{
			if (str == null)
				return null;

			String s = str;
			s = toHtmlInput(s);
			s = replace(s, "\r\n", "\n");
			s = replace(s, "\n", "<br>\n");
			s = replace(s, "\t", "    ");
			// Turns every pair of spaces into a space plus &nbsp;, so runs of spaces stay visible
			// in HTML. Tabs were already turned into four spaces.
			s = replace(s, "  ", " &nbsp;");
			return s;
		}

		/// <summary>
		/// Prepares text for a double-quoted script string: quotes are backslash-escaped, line
		/// breaks become \n, and tabs become four spaces.
		/// </summary>
		public static String toHtmlScript(String str)
		{
			if (str == null)
				return null;
			else
			{
				String s = str;
				s = replace(s, "\"", "\\\"");
				s = replace(s, "\r\n", "\n");
				s = replace(s, "\n", "\\n");
				s = replace(s, "\t", "    ");
			
				SimpleReplacer replacer = new SimpleReplacer();
				//** 对关键词 '<script'及'</script>' 替换为 'script_js'
				replacer.setNewStr("script_js");
				// Group 1 holds only the word, so "<SCRIPT" becomes "<script_js", and the
				// IgnoreCase match catches every casing of it.
				s = RegExpUtil.replace(s, "<(script)", 1, false, replacer);
				s = RegExpUtil.replace(s, "</(script)>", 1, false, replacer);
		
				return s;
			}
		}

		/// <summary>
		/// Escapes only angle brackets. Ampersands and quotes pass through unchanged, and xml must
		/// not be null.
		/// </summary>
		public static String ToXML(String xml)
		{
			xml = xml.Replace("<", "&lt;");
			xml = xml.Replace(">", "&gt;");
			return xml;
		}

		/// <summary>
		/// Doubles single quotes without adding the surrounding quotes that mksql adds.
		/// </summary>
		public static String toSql(String str)
		{
			String s = str;
			return replace(s, "'", "''");
		}
	

		//------------------------------------------------------------------
		public static string MD5Encode( string src)
		{
			Algorithms.MD5Encrypt encrypt = new Algorithms.MD5Encrypt();
			
			return encrypt.GetMD5FromString( src);
		}


		//----------------------------------------------------------------------
		public static string DESEncode( string src)
		{
			// The Algorithms.DESEncrypt instance is set to ASCII encoding before encrypting.
			// DESDecode sets the same encoding for the reverse step.
			Algorithms.DESEncrypt encrypt = new Algorithms.DESEncrypt();
			
			encrypt.EncodingMode = System.Text.Encoding.ASCII; 
			return encrypt.EncryptString( src);
		}
		public static string DESDecode( string str)
		{
			Algorithms.DESEncrypt encrypt = new Algorithms.DESEncrypt();
			
			encrypt.EncodingMode = System.Text.Encoding.ASCII; 
			return encrypt.DecryptString( str);
		}

		/// <summary>
		/// 将一个字符串按照给定的字符进行分隔成数组。
		/// </summary>
		/// <param name="source">给定的字符串</param>
		/// <param name="delim">给定的分隔字符</param>
		/// <returns></returns>
		public static String[] splitStringToArray(string source , string delim)
		{
		
			if(source == null)
				return null;
			//
			if(delim == null)
				delim = " ";
			//
			IList arrayList = new ArrayList();		//将分割的字符放入数组中		
			int strlength = delim.Length;
			int index = source.IndexOf(delim);		//如果第一个字符就是分隔符的话			
			if( index <= 0)						
			{
				string[] strarray = new string[1];				
				strarray[0] = source;				
				return strarray;
			}			
			arrayList.Add(source.Substring(0,index));		//将分割后的字符串依次存入ArrayList中
			int lastIndex = source.IndexOf(delim, index + strlength);			
			if(lastIndex >= 0)			
			{				
				// index is the start of the previous delimiter and lastIndex the start of the next
				// one. The text between them is one piece, and adjacent single-character
				// delimiters (lastIndex - index == 1) add "".
				while(lastIndex > 0)				
				{					
					if((lastIndex - index) > 1)	
					{					
						arrayList.Add(source.Substring(index + strlength, lastIndex - index - strlength));					
					}	
					else
						arrayList.Add("");
					index = lastIndex;					
					lastIndex = source.IndexOf(delim, index + strlength);				
				}
				// Adds the text after the last delimiter, which is "" when the source ends with
				// it.
				arrayList.Add(source.Substring(index+strlength));			
			}		
			else arrayList.Add(source.Substring(index+strlength));
			if (arrayList != null && arrayList.Count > 0)		
			{			
				string[] stringArray = new string[arrayList.Count ];	
					
				for (int i=0; i<arrayList.Count ; i++)					
				{				
					stringArray[i] = (string)arrayList[i];			
				}
				
				return stringArray;		
				
			}
			else			
				return null;
		}

		/// <summary>
		/// 将一个数组转换为分割后的字符串
		/// </summary>
		/// <param name="array">给定的数组</param>
		/// <param name="delim">给定的分隔符</param>
		/// <returns></returns>
		public static String unitestringFromArray(string[] array , string delim)
		{
			if(array == null || array.Length == 0)
				return null;
			//
			if(delim == null || delim.Length == 0)
				delim = " ";
			//		
			StringBuilder stringBuffer = new StringBuilder();		
			for(int i=0; i<array.Length ; i++ )
			{
				stringBuffer.AppendFormat( "{0}{1}",array[i],delim);
			}		
			if(stringBuffer.Length > 0)
				stringBuffer.Remove( stringBuffer.Length - delim.Length , delim.Length);
			return stringBuffer.ToString();		
		}
		/// <summary>
		/// 为字符串前后添加分割符号
		/// </summary>
		/// <param name="array"></param>
		/// <param name="delim"></param>
		/// <returns></returns>
		public static String unitestringFromArray(IList array , string delim)
		{
			if(array == null || array.Count == 0)
				return null;
			//
			if(delim == null || delim.Length == 0)
				delim = " ";
			//
			StringBuilder stringBuffer = new StringBuilder();
			foreach ( object obj in array)
			{
				stringBuffer.AppendFormat( "{0}{1}",obj,delim);
			}
			if(stringBuffer.Length > 0)
				stringBuffer.Remove( stringBuffer.Length - delim.Length , delim.Length);
			return stringBuffer.ToString();
		}
		public static String addDelimTostring( string source, string delim )
		{
			return delim + source + delim;
		}
		
		/// <summary>
		/// Changes the given array in place and returns that same array, wrapping each item: "x"
		/// with "'" becomes "'x'".
		/// </summary>
		public static String[] addDelimeTostringArray(string[] source, string delim)
		{
			if(source == null || source.Length == 0)
				return null;
			//
			for(int i=0; i<source.Length; i++)
			{
				source[i] = delim + source[i] + delim;
			}
			return source;
		}

		/// <summary>
		/// Like toHtmlScript, but puts a backslash before "&lt;script" and "script&gt;" in
		/// lowercase and uppercase only. Mixed casing is left as it is.
		/// </summary>
		public static String toHtmlEditor(string source)
		{
			if (source == null)
				return null;
			//
			String s = source;
			s = replace(s, "\"", "\\\"");
			s = replace(s, "\r\n", "\n");
			s = replace(s, "\n", "\\n");
			s = replace(s, "\t", "    ");
			s = replace(s, "<script", "\\<script");
			s = replace(s, "<SCRIPT", "\\<SCRIPT");
			s = replace(s, "/script>", "/script\\>");
			s = replace(s, "/SCRIPT>", "/SCRIPT\\>");
			return s;
		}



		//*** --------------------------------------------------------
		private static string MkJsStr( string str)
		{
			string returnStr = " ";
			
			if( str == null) return returnStr;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int strLength = str.Length;

			if( strLength > 0)
			{
				for( int i = 0; i < strLength; i++)
				{
					char c = str[ i];
					int c2 = (int)c;

					sb.Append( c2);
					sb.Append( ",");
				}

				sb.Remove( sb.Length - 1, 1);
				return sb.ToString();
			}
			else
			{
				return returnStr;
			}
		}


		/// <summary>
		/// "AB" gives String.fromCharCode(65,66), which rebuilds the text in script without any
		/// literal characters.
		/// </summary>
		public static string makeJsStr( string str)
		{
			return "String.fromCharCode(" + MkJsStr( str) + ")";
		}
		
		//------------------------------------------------------------------------------
		// get Random value
		public static readonly int RANDOM_string = 1;
		public static readonly int RANDOM_NUMBER = 2;
		/// <summary>
		/// Type 0 defaults to digits, and unknown types give "". Each character takes four bytes
		/// from the cryptographic generator as a uint, reduced modulo the alphabet size: 52 for
		/// letters, 10 for digits. A length of zero or less gives "".
		/// </summary>
		public static string getRandomValue( int radomLength, int type)
		{
			if( type == 0) type = RANDOM_NUMBER;
			
			string str = "";
			if(type == RANDOM_string)
				str = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			else 
				if(type == RANDOM_NUMBER)
					str = "0123456789";
				else
					return "";
			string radomStr = "";
			
			using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				byte[] buffer = new byte[4];
				for( int i = 0; i < radomLength; i++)
				{
					rng.GetBytes(buffer);
					int t = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)str.Length);
					radomStr +=str.Substring( t,1);
				}
			}
			
			return radomStr;
		}
		
		/// <summary>
		/// 将字符串中的空白字符替换为 1 个空格字符		/// </summary>		/// <param name="str">要处理的字符串</param>		/// <returns>新字符串</returns>
		public static string TrimBlank( string str) 
		{			
			str = str.Trim();			
			StringBuilder sb = new StringBuilder();			
			bool bfalse=false;			
			
			for(int i=0;i<str.Length;i++)			
			{				
				if(Char.IsWhiteSpace(str[i]))				
				{
					if(!bfalse)					
					{
						sb.Append( ' ');
						bfalse=true;
					}				
				}				
				else 				
				{					
					sb.Append( str[i]);					
					bfalse=false;				
				}			
			}			
					
			return sb.ToString();		
		}

		
	}
}
