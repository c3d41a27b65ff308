/*
 * Static page helpers. The array and date methods hand straight off to ZalraVia.Commons.Lang
 * helpers, while list-control selection, DataGrid page clamping and text-to-HTML conversion are
 * done here. The two SQL methods get a fresh database handler from SysObjects.CreateDbHandler() on
 * every call and let its SQL generator produce text for the configured database type. The methods
 * share no state, and none depends on another being called first.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections;
using ZalraVia.Commons.Lang;
using MelveTec.UI.Utility;

namespace MelveTec.EgovInterface
{
	public class MyFunc
	{
		//转换数组为';'分隔的字符串
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.ArrayHelper类型相应方法")]
        public static string ArrayToString(Array array, char splitChr)
		{
            return ZalraVia.Commons.Lang.ArrayHelper.ArrayToString(array, splitChr);
		}
		//转换数组为';'分隔的字符串
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.ArrayHelper类型相应方法")]
        public static string ArrayToString(Array array)
		{
            return ZalraVia.Commons.Lang.ArrayHelper.ArrayToString(array, ';');
		}
		//转换数组为';'分隔的字符串
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.ArrayHelper类型相应方法")]
        public static string ArrayToString(IList list, char splitChr)
		{
            return ZalraVia.Commons.Lang.ArrayHelper.ArrayToString(list, splitChr);
		}

		//转换日期为短格式日期
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.DateTimeHelper类型相应方法")]
        public static string GetShorDate(string strDate)
		{
			return ZalraVia.Commons.Lang.DateTimeHelper.GetShortDateString(strDate);
		}

		//转换日期为短格式日期
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.DateTimeHelper类型相应方法")]
        public static string GetShorDate(DateTime date)
		{
			return ZalraVia.Commons.Lang.DateTimeHelper.GetShortDateString(date);
		}

		//在数组中查找
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.ArrayHelper类型相应方法")]
        public static int FindInArray(Array strs , string val)
		{
            return ZalraVia.Commons.Lang.ArrayHelper.FindInArray(strs, val);
		}

		//从数组中删除指定的字符串
        [Obsolete("本方法已经过时，请使用ZalraVia.Commons.Lang.ArrayHelper类型相应方法")]
        public static string[] DeleteFromArray(Array ary, string val )
		{
            return ZalraVia.Commons.Lang.ArrayHelper.DeleteFromArray(ary, val);
		}
        [Obsolete("本方法已经过时，请使用MelveTec.UI.Utility.FunctionKit类型相应方法")]
        public static void SetDDlistSelect(ListControl listControl ,  string selVal , bool IsValue)
		{
			// A null control, an empty item list or a null value returns at once and leaves the
			// current selection as it is.
			if ( listControl == null || listControl.Items.Count == 0 || selVal == null )
				return;
			lock(listControl)
			{
				// The old selection is cleared first, so when no item matches, nothing stays
				// selected. The break stops at the first match, so with duplicate texts or values
				// only the earliest item is selected.
				listControl.SelectedIndex = -1;
				foreach( ListItem i in listControl.Items )
				{
					// IsValue chooses whether selVal is compared with each item's Value or its
					// Text. Either way it is an exact, case-sensitive string comparison.
					if ( ! IsValue )
					{
						if ( i.Text == selVal )
						{
							i.Selected = true;
							break;
						}
					}
					else
					{
						if ( i.Value == selVal )
						{
							i.Selected = true;
							break;
						}
					}
				}

			}
		}
        //调整DataGrid的CurrentPageIndex对于列表页面刷新后当前页不显示数据问题
        [Obsolete("本方法已经过时，请使用MelveTec.UI.Utility.FunctionKit类型相应方法")]
        public static int FixDataGridCurrentPageIndex(System.Web.UI.WebControls.DataGrid dg, int TotalCount)
        {
            // A null grid or a zero page size returns 0 without touching the grid, and the zero
            // check also keeps the divisions below from dividing by zero.
            if (dg == null)
                return 0;
            if (dg.PageSize == 0)
                return 0;
            //如果没有数据
            if (TotalCount <= 0)
                dg.CurrentPageIndex = 0;
            // This moves the index back when the current page lies at or past the end of the data.
            // For example, 20 rows, PageSize 10 and index 2 give 2.0 <= 2, so newindex is 20/10 =
            // 2, and because the remainder is 0 it drops to 1, the last full page. With 25 rows
            // and index 3, 2.5 <= 3 gives newindex 2, which stays 2 because the remainder is 5.
            if ((dg.CurrentPageIndex > 0) && ((float)TotalCount / (float)dg.PageSize <= dg.CurrentPageIndex))
            {
                int newindex = TotalCount / dg.PageSize;
                if (newindex >= 1 && TotalCount % dg.PageSize == 0)
                    newindex--;
                dg.CurrentPageIndex = newindex;
                return newindex;
            }
            // The result is 0 whenever the index was not moved by the block above, even if the
            // grid is still on a later page, so 0 does not mean the grid is on page 0.
            return 0;
        }
        /// <summary>
        /// 替换字符由字符串转换为HTML输出
        /// </summary>
        /// <param name="text">输入字符串</param>
        /// <returns></returns>
        [Obsolete("本方法已经过时，请使用MelveTec.UI.Utility.FunctionKit类型相应方法")]
        public static string ConvertCommonTextToHtml(string text)
        {
            // Null or empty input comes back unchanged.
            if (text == null || text.Length == 0)
                return text;
            // Encoding happens first so that the &nbsp; and <br> entities added afterwards are not
            // escaped themselves. Each tab becomes eight &nbsp;, each space one, and only "\r\n"
            // pairs become <br>, so a lone "\n" is left as it is.
            text = System.Web.HttpUtility.HtmlEncode(text);
            text = text.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
            text = text.Replace(" ", "&nbsp;");
            text = text.Replace("\r\n", "<br>");
            return text;
        }

        /// <summary>
        /// 根据系统数据库类型生成时间字段值的表达式
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetSqlOfDate(DateTime dt)
        {
            return SysObjects.CreateDbHandler().DbAdapter.GetSQLGenerator().ConvertDateTimeToSQL(dt);
        }

        /// <summary>
        /// 根据系统数据库类型生成日期值查询条件SQL语句段
        /// </summary>
        /// <param name="DataFieldName"></param>
        /// <param name="QueryValue"></param>
        /// <returns></returns>
        public static string GetSqlOfQueryDate(string DataFieldName, string QueryValue)
        {
            DateTime dt = System.DateTime.Now;
            // When the value does not parse, the method returns "1>2", a condition that is never
            // true, so the query matches no rows. When it does parse, TryParse overwrites the
            // DateTime.Now starting value.
            if (System.DateTime.TryParse(QueryValue, out dt))
            {
                return SysObjects.CreateDbHandler().DbAdapter.GetSQLGenerator().CreateDateTimeSQLSegment(DataFieldName, ZalraVia.QuickDataBase.QueryOperatorEnum.Equal, dt, true);
            }
            return "1>2";
        }//GetSqlOfQueryDate
	}
}
