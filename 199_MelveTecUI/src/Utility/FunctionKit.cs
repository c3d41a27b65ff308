/*
 * Collects static helpers used by pages. Array and list joins and searches are forwarded to
 * ArrayHelper, and date and time formatting is forwarded to DateTimeHelper. The rest cover decimal
 * formatting, DataGrid page-index correction, list selection, text-to-HTML conversion, rendering a
 * control to a string, file attribute and deletion helpers, a private bin path setter and a query
 * string merge. The methods hold no state. Only two depend on another helper here:
 * DeleteFilesInPath clears read-only flags through CoverReadOnlyFile, and the double overload of
 * GetFormatString converts to decimal and calls the decimal one.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelveTec.UI.Common;
using MelveTec.WebSysModule;
using ZalraVia.Commons.Lang;


namespace MelveTec.UI.Utility
{
	/// <summary>
	/// 提供一些函数的集合类
	/// </summary>
	public class FunctionKit
	{
        #region 多个数组、列表、集合的操作
        /// <summary>
        /// 将相应的数组，合成对应的字符串
        /// </summary>
        /// <param name="array">数组</param>
        /// <param name="splitChr">分隔符</param>
        /// <returns>字符串</returns>
        public static string ArrayToString(Array array,char splitChr)
        {
            return ArrayHelper.ArrayToString(array, splitChr);
        }

        /// <summary>
        /// 把字符数组中的某个字符串进行删除
        /// </summary>
        /// <param name="ary">数组</param>
        /// <param name="val">元素</param>
        /// <returns>字符串数组</returns>
        public static string[] DeleteFromArray(Array ary, string val)
        {
            return ArrayHelper.DeleteFromArray(ary, val);
        }

        public static int FindInArray(Array strs,string val)
        {
            return ArrayHelper.FindInArray(strs, val);
        }

        /// <summary>
        /// 将相应的数组，合成对应的字符串
        /// </summary>
        /// <param name="list">序列模式的数据</param>
        /// <param name="splitChr">分隔符</param>
        /// <returns>字符串</returns>
        public static string ArrayToString(System.Collections.IList list,char splitChr)
        {
            return ArrayHelper.ArrayToString(list, splitChr);
        }
        #endregion

		/// <summary>
		/// 处理你那些只读的文件
		/// </summary>
		/// <param name="filefullpath"></param>
		public static void CoverReadOnlyFile(string filefullpath)
		{
			// A missing file is ignored. Setting Normal replaces all attributes, so a hidden or
			// archive flag is cleared along with read-only.
			if (System.IO.File.Exists(filefullpath))
			{
				if ((System.IO.File.GetAttributes(filefullpath) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
				{
					System.IO.File.SetAttributes(filefullpath,System.IO.FileAttributes.Normal);
				}
			}
		}


        /// <summary>
        /// 得到短日期字符串 yyyy-MM-dd
        /// </summary>
        /// <param name="strDate">日期字符串</param>
        /// <returns>日期字符串</returns>
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.DateTimeHelper类型相关方法")]
		public static string GetShorDate(string strDate)
		{
            return DateTimeHelper.GetShortDateString(strDate);
		}
		
		/// <summary>
		/// 得到短日期字符串  yyyy-MM-dd
		/// </summary>
		/// <param name="date">时间类型</param>
		/// <returns>日期字符串</returns>
		[Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.DateTimeHelper类型相关方法")]
        public static string GetShorDate(DateTime date)
		{
            return DateTimeHelper.GetShortDateString(date);
		}
		
		public static string GetShorTime(string strDate)
		{
			return DateTimeHelper.GetShortTimeString(strDate);
		}
		
		public static string GetShorTime(DateTime date)
		{
            return DateTimeHelper.GetShortTimeString(date);
		}

        /// <summary>
        /// 获得日期数值的查询的sql语句
        /// </summary>
        /// <param name="DataFieldName">日期数据的字段名</param>
        /// <param name="QueryValue">查询的条件</param>
        /// <returns>返回查询sql语句</returns>
        [Obsolete("本方法已经废除，请使用ZalraVia.QuickDataBase.ISQLGenerator.CreateDateTimeSQLSegment方法", true)]
        public static string GetSqlOfQueryDate(string DataFieldName, string QueryValue)
        {
            // The method is marked obsolete with error set to true, so a direct call fails to
            // compile.
            return "";
        }

		/// <summary>
		/// <para>功能：将double类型的值按照格式转成对应的字符串</para> 
		/// <para>备注：方式采用四舍五入</para>
		/// <para>日期：2005-9-9 15:05:42</para>
		/// </summary>
		/// <param name="val">double类型参数的精度</param>
		/// <param name="decimalLen">小数的格式</param>
		/// <returns></returns>
		public static string GetFormatString(decimal val,int decimalLen)
		{
			// decimal.Round rounds a midpoint to the even digit: 2.345 to 2 places gives 2.34, and
			// 2.355 gives 2.36. decimalLen must lie between 0 and 28, or the call throws.
			decimal dRet = decimal.Round(val,decimalLen);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(30);
			sb.Append("#0.");
			// Builds the custom format with one 0 per decimal place, so decimalLen 3 gives #0.000,
			// and 1.5 prints as 1.500 while 0.25 prints as 0.250. This loop counts decimalLen
			// down, which is why the rounding above has to use it first.
			while(decimalLen-- >0)
			{
				sb.Append('0');
			}
			return dRet.ToString(sb.ToString(),System.Globalization.NumberFormatInfo.CurrentInfo);
		}

		/// <summary>
		/// <para>功能：将double类型的值按照格式转成对应的字符串</para> 
		/// <para>备注：方式采用四舍五入</para>
		/// <para>日期：2005-9-9 15:05:42</para>
		/// </summary>
		/// <param name="val">double类型参数的精度</param>
		/// <param name="decimalLen">小数的格式</param>
		/// <returns></returns>
		public static string GetFormatString(double val,int decimalLen)
		{
			// Convert.ToDecimal throws OverflowException for NaN, infinity, or values outside the
			// decimal range.
			return GetFormatString(Convert.ToDecimal(val),decimalLen);
		}

		/// <summary>
		/// 用于修正DataGrid的分页索引
		/// 如果被修正返回修正后的数值，否则返回0
		/// </summary>
		/// <param name="dg"></param>
		/// <param name="TotalCount"></param>
		/// <returns></returns>
		public static int FixDataGridCurrentPageIndex(DataGrid dg, int TotalCount)
		{
			// A zero page size returns 0 before any division.
			if (dg == null || dg.PageSize == 0)
				return 0;
			if (TotalCount <= 0)
				dg.CurrentPageIndex = 0;
			// Float division lets a partial last page count: with PageSize 10, 25 rows make 2.5
			// pages, so index 3 is past the end but index 2 is not.
			if (dg.CurrentPageIndex > 0 && ((float)TotalCount / dg.PageSize <= dg.CurrentPageIndex)) 
			{
				// Picks the last valid page. For 30 rows at size 10 this gives 3, and because 30
				// is an exact multiple it steps back to index 2; 25 rows gives 2 directly. A
				// return of 0 can mean either no change or a move to the first page.
				int i = TotalCount / dg.PageSize;
				if (i >= 1 && TotalCount % dg.PageSize == 0) 
					i--;
				dg.CurrentPageIndex = i;
				return i;
			}
			return 0;
		}
		
		/// <summary>
		/// 设置下拉框里相应选定的值
		/// </summary>
		/// <param name="listControl">列表控件</param>
		/// <param name="selVal">选定值</param>
		/// <param name="IsValue">选定值是真实的值还是文本值</param>
		public static void SetDDlistSelect(ListControl listControl, string selVal, bool IsValue) 
		{
			if (listControl == null || listControl.Items.Count == 0 || selVal == null) 
				return;
			lock(listControl)
			{
				// Clears the old selection first, so a value with no match leaves nothing
				// selected; the early return above keeps the old selection instead.
				listControl.SelectedIndex = -1;
				ListItem li = IsValue?listControl.Items.FindByValue(selVal):listControl.Items.FindByText(selVal);
				if (li !=null ) 
					li.Selected=true;
			}
		}


		/// <summary>
		/// 将一个正常的文本字符串在HTML中处理，以便能够正常的显示
		/// </summary>
		/// <param name="text">文本字符串</param>
		/// <returns>HTML输出处理</returns>
		public static string ConvertCommonTextToHtml(string text)
		{
			if (string.IsNullOrEmpty(text)) return text;
			// Encoding must come first; otherwise the &nbsp; and <br> added below would themselves
			// be escaped.
			text = System.Web.HttpUtility.HtmlEncode(text);
			// A tab becomes eight &nbsp; entities, so tab widths do not line up with column stops.
			text = text.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
			text = text.Replace(" ", "&nbsp;");
			// Only CRLF pairs become line breaks; a lone LF or CR stays as it is.
			text = text.Replace("\r\n", "<br>");
			return text;
		}

		
		/// <summary>
		/// 提取一个控件的Html
		/// </summary>
		/// <param name="c">控件的引用</param>
		/// <returns>HTML字符串</returns>
		public static string GetHtmlFromControl(Control c)
		{
			if (c == null)
				return null;
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.IO.StreamWriter sw = new System.IO.StreamWriter(ms, System.Text.Encoding.UTF8);
            // AutoFlush pushes each write into the MemoryStream, so ToArray below sees all the
            // rendered output.
            sw.AutoFlush = true;
			HtmlTextWriter hWriter = new HtmlTextWriter(sw);
			c.RenderControl(hWriter);
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}

		/// <summary>
		/// 删除指定物理路径下的文件
		/// </summary>
		/// <param name="PhysicsPath"></param>
		public static void DeleteFilesInPath(string PhysicsPath)
		{
			if (System.IO.Directory.Exists(PhysicsPath))
			{
				// Only files directly in the folder are removed, and subfolders and their files
				// stay. Read-only flags are cleared first because File.Delete refuses read-only
				// files. The first failing delete stops the loop, and files deleted before it stay
				// deleted.
				string[] orgFiles = System.IO.Directory.GetFiles(PhysicsPath);
				if(orgFiles!=null&&orgFiles.Length>0)
				{
					foreach (string file in orgFiles) 
					{
						CoverReadOnlyFile(file);
						try
						{
							System.IO.File.Delete(file);
						}
						catch(Exception eIO)
						{
							throw eIO;
						}
					}
				    
				}
			}
		}
		/// <summary>
		/// 将环境变量path添加一个额外的程序集搜索路径
		/// </summary>
		/// <param name="binPath"></param>
		public static void AppendPrivateBin(string binPath)
		{
			// Uses non-public framework members, found by reflection, to set the PRIVATE_BINPATH
			// property of the current domain's fusion context to binPath. If either lookup finds
			// nothing, the Invoke call throws.
			MethodInfo UpdateContextProperty = typeof(AppDomainSetup).GetMethod("UpdateContextProperty", BindingFlags.Static | BindingFlags.NonPublic);
			MethodInfo GetFusioncontext = typeof(AppDomain).GetMethod("GetFusionContext", BindingFlags.Instance | BindingFlags.NonPublic);
			UpdateContextProperty.Invoke(null , new object[] { GetFusioncontext.Invoke(AppDomain.CurrentDomain, null), "PRIVATE_BINPATH", binPath});
		} 
		

        /// <summary>
        /// 合并两个URL中的查询参数
        /// 返回合并后的新结果
        /// 合并规则：
        /// str1和str2，如果两者存在查询参数，
        /// 那么去除第一个参数的查询字符号，只保留其后的查询参数。
        /// 然后对当前查询参数进行合并。返回合并后的字符串模式
        /// 如果str1的查询参数和str2的查询参数存地名字一样
        /// 返回的结果会保留前面的一个查询参数
        /// </summary>
        /// <param name="str1">第一个参数</param>
        /// <param name="str2">第二个参数</param>
        /// <returns>合并之后的结果</returns>
        public static string CombineQueryString(string str1, string str2)
        {
            string  strSrc = null;

            // A string with ? keeps only the text after it. A string without ? is taken whole as
            // query text, so a bare page path would be treated as a parameter.
            if (str1 != null && str1.Length > 0)
            {
                int index = str1.IndexOf('?');
                if (index != -1)
                {
                    str1 = str1.Substring(index + 1);
                    if (str1.Length > 0)
                        strSrc = str1;
                }
                else
                {
                    //不存在查询参数
                    strSrc = str1;
                }
            }

            if (str2 != null && str2.Length > 0)
            {
                int index = str2.IndexOf('?');
                if (index != -1)
                {
                    //存在
                    str2 = str2.Substring(index + 1);
                    if (str2.Length > 0)
                    {

                        if (strSrc != null && strSrc.Length > 0)
                            strSrc += '&' + str2;
                        else
                            strSrc = str2;
                    }
                }
                else
                {
                    if (strSrc != null && strSrc.Length > 0)
                        strSrc += '&' + str2;
                    else
                        strSrc = str2;
                }
            }

            // If both inputs are empty, or hold nothing after ?, the result is null rather than an
            // empty string.
            if (strSrc == null || strSrc.Length == 0)
                return null;
            
            //进行合并  
            string[] strSrcArray = strSrc.Split('&');
            StringBuilder sb = new StringBuilder();

            // Later duplicates are removed by name, ignoring case, so the first value wins:
            // a.aspx?x=1&y=2 and b.aspx?Y=3&z=4 merge to x=1&y=2&z=4.
            for (int i = 0; i < strSrcArray.Length; i++)
            {
                string strNameValue = strSrcArray[i];
                if (strNameValue == null)
                    continue;
                //拆分变量
                string[] valArray = strNameValue.Split('=');
                //和后面的变量相比较
                for (int j = i + 1; j < strSrcArray.Length; j++)
                {
                    string cmpNameValue = strSrcArray[j];
                    if (cmpNameValue == null)
                        continue;
                    string[] cmpValArray = cmpNameValue.Split('=');
                    //进行比较
                    if (string.Compare(valArray[0], cmpValArray[0], true) == 0)
                    {
                        //删除
                        strSrcArray[j] = null;
                    }
                }

                sb.Append(strNameValue);
                sb.Append('&');
            }
            if (sb[sb.Length - 1] == '&')
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString() ;
        }	
	}
}
