/*
 * Static helpers for a web module, grouped by use: joining and splitting strings and arrays,
 * formatting dates, times and decimals, turning small numbers into Chinese numeral text, building
 * SQL date fragments, copying properties by reflection, packing an int into chars, and adjusting
 * ASP.NET list controls, DataGrid paging and query strings. The class is abstract and every member
 * is static, so it is used without instances. Most helpers stand alone; overloads forward to a
 * main version. The only shared state read is ConfigInfo.DATASERVER_TYPE, which decides the SQL
 * dialect that GetSqlOfDate and GetSqlOfQueryDate emit.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MelveTec.WebSysModule
{
	/// <summary>
	/// 工具类，提供一些常用的工具方法
	/// </summary>
	public abstract class MyFunctionLib
	{
        #region 常用工具函数
        /// <summary>
        /// 字符串是否为空
        /// </summary>
        /// <param name="str">传入的字符串</param>
        /// <returns></returns>
        [Obsolete("本方法已经废除，请使用String.IsNullOrEmpty()方法")]
        public static bool IsNullOrEmpry(string str)
        {
            // The null test comes first so Length is never read on a null reference; the result
            // matches String.IsNullOrEmpty.
            return (str == null || str.Length == 0);
        }
        #endregion

		#region 数据解析

		/// <summary>
		/// 把一个DataRow对象中的特定的字段，以文本形式输出。
		/// 如果数据集的值为Null值，则直接返回""
		/// </summary>
		/// <param name="dr">DataRow对象</param>
		/// <param name="FldName">字段名</param>
		/// <returns></returns>
		public static string GetFldValueAsString(DataRow dr, string FldName)
		{
			// A column name missing from the row's table throws instead of returning empty; only
			// null and DBNull map to "", and every other value uses its own ToString.
			if (dr[FldName] == null || dr[FldName] == DBNull.Value)
				return "";
			else
                return dr[FldName].ToString();
		}
        /// <summary>
        /// 将以传入的String数组转换成以传入的分割字符为分割的一个大字符串
        /// </summary>
        /// <param name="array">String 数组</param>
        /// <param name="splitChr">分割字符</param>
        /// <returns></returns>
        public static string ArrayToString(Array array,char splitChr)
        {
            // Null and empty arrays both give an empty string.
            if (array == null || array.Length == 0) return "";
            StringBuilder sb = new StringBuilder();
            int i = 0;
            object obj;
            for (; i < array.Length; i++)
            {
                // GetValue lets any array element type be joined; a null element adds no text but
                // still gets a separator, so positions are kept: {"a", null, "b"} with ';' builds
                // "a;;b;".
                obj = array.GetValue(i);
                if (obj != null)
                    sb.Append(obj.ToString());
                sb.Append(splitChr);
            }
            string str = sb.ToString();
            // Every element appends one separator, so the last separator is always the trailing
            // one, and cutting there turns "a;;b;" into "a;;b".
            int j = str.LastIndexOf(splitChr);
            if (j != -1)
                str = str.Substring(0, j);
                //去掉最后一个分割字符

            return str;
        }
        /// <summary>
        /// 将以传入的String数组转换成以分号为分割的一个大字符串
        /// </summary>
        /// <param name="array">String数组</param>
        /// <returns></returns>
        public static string ArrayToString(Array array)
        {
            return ArrayToString(array, ';');
        }


        /// <summary>
        /// Same joining rule as the Array overload, for any IList; a null list returns
        /// String.Empty, and an empty list also ends as "" because no separator is found.
        /// </summary>
        public static string ArrayToString(IList list, char splitChr)
        {
            StringBuilder sb = new StringBuilder();
            if (list == null) return string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    sb.Append(list[i].ToString());
                sb.Append(splitChr);
            }
            string str = sb.ToString();
            int j = str.LastIndexOf(splitChr);
            //去掉最后一个分割字符
            if (j != -1)
                str = str.Substring(0, j);
            return str;
        }


        /// <summary>
        /// 覆盖只读文件
        /// 文件不存在时直接返回
        /// </summary>
        public static void CoverReadOnlyFile(string filefullpath)
        {
            // A missing file is not an error; there is simply nothing to change.
            if (!File.Exists(filefullpath))
                return;
            if ((File.GetAttributes(filefullpath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // Setting Normal replaces every attribute, so flags such as Hidden or Archive are
                // cleared along with ReadOnly.
                File.SetAttributes(filefullpath, FileAttributes.Normal);
            }
        }

        /// <summary>
        /// 取时间的短"yyyy-mm-dd"格式
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static string GetShorDate(string strDate)
        {
            if (strDate == null || strDate.Length == 0) return "";
                try
                {
                    // Parses with the current format settings and keeps only the date part, so
                    // "2003-12-15 12:22:34" becomes "2003-12-15"; unparsable or out-of-range text
                    // returns "" instead of throwing.
                    return Convert.ToDateTime(strDate,NumberFormatInfo.CurrentInfo).ToString("yyyy-MM-dd",NumberFormatInfo.CurrentInfo);
                }
                catch (FormatException)
                {
                    return "";
                }
                catch (OverflowException)
                {
                    return "";
                }
        }
        /// <summary>
        /// 取时间的短"yyyy-mm-dd"格式
        /// </summary>
        /// <param name="date">DateTime对象</param>
        /// <returns></returns>
        public static string GetShorDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd",NumberFormatInfo.CurrentInfo);
        }
        /// <summary>
        /// 取时间的短"hh:mi:ss"格式
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static string GetShorTime(string strDate)
        {
            if (strDate == null || strDate.Length == 0)
                return "";
            try
            {
                // HH is a 24-hour clock, so "2003-12-15 12:22:34" yields "12:22:34", and date-only
                // text yields "00:00:00".
                return Convert.ToDateTime(strDate,NumberFormatInfo.CurrentInfo).ToString("HH:mm:ss",NumberFormatInfo.CurrentInfo);
            }
            catch (FormatException)
            {
                return "";
            }
            catch (OverflowException)
            {
                return "";
            }
        }
        /// <summary>
        /// 取时间的短"hh:mi:ss"格式
        /// </summary>
        /// <param name="date">DateTime对象</param>
        /// <returns></returns>
        public static string GetShorTime(DateTime date)
        {
            return date.ToString("HH:mm:ss",NumberFormatInfo.CurrentInfo);
        }
        /// <summary>
        /// 两个HashTable进行合并，并不单间新的HashTable
        /// </summary>
        /// <param name="Hshto">To HashTable</param>
        /// <param name="Hshfrom">From HashTable</param>
        /// <returns></returns>
        public static Hashtable HashtableConcat(Hashtable Hshto, Hashtable Hshfrom)
        {
            // Hshto is changed in place and returned; a null target is replaced by a new table, so
            // the result is never null.
            if (Hshto == null) Hshto = new Hashtable();
            if (Hshfrom != null)
            {
                lock (Hshto.SyncRoot)
                {
                    foreach (object key in Hshfrom.Keys)
                    {
                        // Keys already in Hshto keep their value; only keys missing from it are
                        // copied from Hshfrom.
                        if (!Hshto.ContainsKey(key))
                            Hshto.Add(key, Hshfrom[key]);
                    }
                }
            }
            return Hshto;
        }

        /// <summary>
        /// 建立自定义的Split方法，用于按照指定的字符串进行分割
        /// </summary>
        /// <param name="Str">字符串</param>
        /// <param name="sp">分割字符串</param>
        /// <returns>返回的数组</returns>
        public static string[] Split(string Str,string sp)
        {
            // Null input gives null, while a null or empty separator throws ArgumentNullException.
            if (Str == null) return null;
            if(sp==null || sp.Length==0) throw new ArgumentNullException("sp");
            int pos=1;
            ArrayList al = new ArrayList();
            string tmpstr;
            while(pos!=-1)
            {
                // Each pass keeps the text before the first separator and continues after it, and
                // the remainder is added last, so "a,,b" split by "," gives {"a", "", "b"}, and a
                // trailing separator yields a final empty entry.
                pos=Str.IndexOf(sp);
                if(pos !=-1)
                {
                    tmpstr=Str.Substring(0,pos);
                    Str=Str.Substring(pos+sp.Length);
                    al.Add(tmpstr);
                }
                else
                    al.Add(Str);
            }
            string[] ar = new string[al.Count];
            for(pos=0;pos<al.Count;pos++)
                ar[pos]=al[pos].ToString();
            return ar;
        }

        /// <summary>
        /// 转换数字为大写
        /// </summary>
        /// <param name="Num">数字</param>
        /// <returns>返回值</returns>
        public static string ConvertNumToBig(int Num)
        {
            string res="";
            // Maps 0 through 31 to Chinese numeral text; any other value, including negatives,
            // returns an empty string.
            switch(Num)
            {
                case 0:
                    res="○";
                    break;
                case 1:
                    res="一";
                    break;
                case 2:
                    res="二";
                    break;
                case 3:
                    res="三";
                    break;
                case 4:
                    res="四";
                    break;
                case 5:
                    res="五";
                    break;
                case 6:
                    res="六";
                    break;
                case 7:
                    res="七";
                    break;
                case 8:
                    res="八";
                    break;
                case 9:
                    res="九";
                    break;
                case 10:
                    res="十";
                    break;
                case 11:
                    res="十一";
                    break;
                case 12:
                    res="十二";
                    break;
                case 13:
                    res="十三";
                    break;
                case 14:
                    res="十四";
                    break;
                case 15:
                    res="十五";
                    break;
                case 16:
                    res="十六";
                    break;
                case 17:
                    res="十七";
                    break;
                case 18:
                    res="十八";
                    break;
                case 19:
                    res="十九";
                    break;
                case 20:
                    res="二十";
                    break;
                case 21:
                    res="二十一";
                    break;
                case 22:
                    res="二十二";
                    break;
                case 23:
                    res="二十三";
                    break;
                case 24:
                    res="二十四";
                    break;
                case 25:
                    res="二十五";
                    break;
                case 26:
                    res="二十六";
                    break;
                case 27:
                    res="二十七";
                    break;
                case 28:
                    res="二十八";
                    break;
                case 29:
                    res="二十九";
                    break;
                case 30:
                    res="三十";
                    break;
                case 31:
                    res="三十一";
                    break;
            }
            return res;
        }

        /// <summary>
        /// 转换数字字符串为大写
        /// </summary>
        /// <param name="strNum">数字字符串</param>
        /// <returns></returns>
        public static string ConvertNumToBig(string strNum)
        {
            if (strNum == null || strNum.Length == 0) return "";
            try
            {
                // Non-numeric or out-of-range text returns ""; a parsed number above 31 also ends
                // as "" through the int overload.
                return ConvertNumToBig(Convert.ToInt32(strNum,NumberFormatInfo.CurrentInfo));
            }
            catch (FormatException)
            {
                return "";
            }
            catch (OverflowException)
            {
                return "";
            }
        }
        #endregion

        #region 数据库常用函数
        /// <summary>
        /// 将传入的DateTime 类型转换成通用的时间格式 并构造成SQL语句片段
        /// MSSQL : '2003-12-15 12:22:34'
        /// ORACLE: To_Date('2015-12-20 12:22:34','YYYY-MM-DD HH24:MI:SS')
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <returns></returns>
        public static string GetSqlOfDate(DateTime dt)
        {
            // Fields are not zero-padded, so 2003-01-05 09:03:07 becomes "2003-1-5 9:3:7".
            string timeformat = "{0}-{1}-{2} {3}:{4}:{5}";
            string strTime = string.Format(timeformat, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute,
                                                       dt.Second);
            // SQL Server gets a quoted literal and Oracle a to_date call with a trailing space;
            // any other configured server type gets an empty string.
            if (ConfigInfo.DATASERVER_TYPE == MelveTec.DBBase.DataServerType.Sql)
            {
                return "'" + strTime + "'";
            }
            else if (ConfigInfo.DATASERVER_TYPE == MelveTec.DBBase.DataServerType.Oracle)
            {
                return "to_date('" + strTime + "','yyyy-mm-dd hh24:mi:ss') ";
            }
            else return "";
        }

        /// <summary>
        /// 将传入的DateTime 类型转换成通用的时间格式 并构造成SQL语句片段
        /// 用于查询条件中 如 MSSQL : convert(vachar, [created_time], 20) like '%2003-12-15%'
        ///               ORACLE: To_Char(created_time ,'yyyy-mm-dd hh24:mi:ss') like '%2003-12-15%'
        /// </summary>
        /// <param name="DataFieldName">数据库中的时间字段名</param>
        /// <param name="QueryValue">用作查询的条件值 有可能是格式不完整的时间值</param>
        /// <returns></returns>
        public static string GetSqlOfQueryDate(string DataFieldName, string QueryValue)
        {
            // An empty field name gives an empty fragment; a null query value is treated as empty,
            // which makes the pattern '%%'.
            if (DataFieldName == null || DataFieldName.Length == 0) return "";
            if (QueryValue == null) QueryValue = "";
            // 记录数据表中的字段名称一律改为大写，解决Oracle中的问题
            DataFieldName = DataFieldName.ToUpper(CultureInfo.CurrentCulture);
            if (ConfigInfo.DATASERVER_TYPE == MelveTec.DBBase.DataServerType.Sql)
            {
                // Closing brackets in the name are doubled to stay inside the [ ] identifier, and
                // single quotes in the value are doubled inside the literal; "created_time" with
                // "2003-12" gives CONVERT(varchar, [CREATED_TIME], 20) like '%2003-12%'.
                return "CONVERT(varchar, [" + DataFieldName.Replace("]", "]]") + "], 20) like '%" + QueryValue.Replace("'", "''") + "%'";
            }
            else if (ConfigInfo.DATASERVER_TYPE == MelveTec.DBBase.DataServerType.Oracle)
            {
                // The uppercased name is wrapped in double quotes with any embedded ones doubled,
                // and the value gets the same quote doubling and %...% match as on SQL Server.
                return "TO_CHAR(\"" + DataFieldName.Replace("\"", "\"\"") + "\",'yyyy-mm-dd hh24:mi:ss') like '%" + QueryValue.Replace("'", "''") + "%'";
            }
            return "";
        }
        /// <summary>
        /// 建立自定义的一个数组筛选查找方法，用于判断指定值是否在一个数组中，并返回是否找到 或找到后的索引
        /// </summary>
        /// <param name="strs">数组</param>
        /// <param name="val">值</param>
        /// <returns>如果没找到 返回 -1 否则为其对应的Index</returns>
        public static int FindInArray(Array strs, string val)
        {
            if (strs == null || strs.Length == 0) return -1;
            for (int i = 0; i < strs.Length; i++)
            {
                object obj = strs.GetValue(i);
                if (obj != null)
                {
                    // Elements are compared by their ToString text with case-sensitive ordinal
                    // equality, and the first match wins; a non-null element never matches a null
                    // val.
                    if (obj.ToString() == val) return i;
                }
                else
                {
                    if (val == null)
                    {
                        // A null element matches only when val is also null.
                        return i;
                    }
                }
            }
            return -1;
        }

        #endregion

        #region 系统常用方法
        /// <summary>
        /// 从一个数组中删除指定的值，要求对应的值是一个String 或是从一个String类型继承而来的类型
        /// 否则将转换成String字符串进行识别
        /// </summary>
        /// <param name="ary"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string[] DeleteFromArray(Array ary, string val)
        {
            // Null input returns null and empty input a new empty array; otherwise a new string
            // array is built and ary itself is not modified.
            if (ary == null) return null;
            if (ary.Length == 0) return new string[] { };
            ArrayList al = new ArrayList();
            lock (ary.SyncRoot)
            {
                for (int i = 0; i < ary.Length; i++)
                {
                    object obj = ary.GetValue(i);
                    // A null element is kept as null unless val is null, in which case every null
                    // is removed; a null val never removes non-null elements.
                    if (obj == null)
                    {
                        if (val != null)
                            al.Add(null);
                        continue;
                    }
                    // Survivors are stored as their ToString text, so an int array {1, 2, 1} with
                    // "1" returns {"2"} as strings.
                    if (obj.ToString() != val)
                        al.Add(obj.ToString());
                }
            }
            return (string[])al.ToArray(typeof(string));
        }

        /// <summary>
        /// 从另一个对象中拷贝属性到指定对象中，要求对应的属性名称相同 类型相同 返回拷贝后的对象
        /// 对象1 => 对象2
        /// 只拷贝源可读且目标可写的属性
        /// </summary>
        /// <param name="source">源</param>
        /// <param name="target">目标</param>
        /// <returns></returns>
        public static object CopyObj(object source, object target)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            // Properties come from the runtime types of the arguments, not from the declared
            // object type.
            Type st = source.GetType();
            PropertyInfo[] sp = st.GetProperties();
            Type tt = target.GetType();
            PropertyInfo[] tp = tt.GetProperties();
            foreach (PropertyInfo sourp in sp)
            {
                foreach (PropertyInfo targp in tp)
                {
                    // For each source property the first target property with the same
                    // case-sensitive name is used, and the inner loop then breaks whether or not
                    // the copy succeeded.
                    if (sourp.Name == targp.Name && sourp.CanRead && targp.CanWrite)
                    {
                        try
                        {
                            // A type mismatch raised by SetValue as ArgumentException is
                            // swallowed, as are ApplicationException-derived errors, leaving that
                            // target property unchanged; other exception types propagate.
                            targp.SetValue(target, sourp.GetValue(source, null), null);
                        }
                        catch (ApplicationException)
                        {
                            //Ignore the Exception
                            //不做处理的原因是 有可能是属性是 已经定义过但是并不可写 可读的情况
                        }
                        catch (ArgumentException)
                        {
                            //Ignore the Exception
                        }
                        break;
                    }
                }
            }
            // target is modified in place; the returned object is the same instance.
            return target;
        }
        /// <summary>
        /// 检验传递的字符串中是否只包含字母和数字
        /// </summary>
        /// <param name="str">检查的值</param>
        /// <returns>返回的验证结果</returns>
        public static bool IsValidName(string str)
        {
            // Null and empty strings count as valid.
            if (str == null || str.Length == 0) return true;
            foreach (char chr in str)
            {
                // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII, and
                // rejects spaces, underscores and punctuation.
                if (!Char.IsLetterOrDigit(chr)) return false;
            }
            return true;
        }

        /// <summary>
        /// Packs the four bytes of ui into four chars, least significant byte first, so 258 gives
        /// chars with codes 2, 1, 0 and 0; ConvertToUInt32 reverses this.
        /// </summary>
        public static string Getstring(int ui)
        {
            int tui = 0;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                tui = ui % 256;
                sb.Append((char)tui);
                // Shifting right by 8 moves the next byte into the low position for the following
                // pass.
                ui >>= 8;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds an int from at most the first four chars, with char i adding its code shifted
        /// left by 8*i: codes 2, 1, 0, 0 give 2 + 256 = 258, so for non-negative n,
        /// ConvertToUInt32(Getstring(n)) returns n. Null returns 0, and chars after the fourth are
        /// ignored.
        /// </summary>
        public static int ConvertToUInt32(string str)
        {
            if (str == null) return 0;
            int tui = 0;
            int len = str.Length > 4 ? 4 : str.Length;
            for (int i = 0; i < len; i++)
            {
                int tcj = (int)str[i];
                tcj <<= i * 8;
                tui += tcj;
            }
            return tui;
        }
        #endregion

        #region WEB常用工具方法
        /// <summary>
        /// 根据提供的选择项的值 或是文本设置DropDownList的当前选中项,使其显示为对应项的激活状态
        /// 如果没有找到对应的值 则指定DropDownList的当前项的索引为-1(为空项,如果设置DropDownList
        /// 的AppendDataBoundItems属性为True,则第一项为"请选择..."项)
        /// </summary>
        public static void SetDDlistSelect(ListControl listControl, string selVal, bool IsValue)
        {
            // With a null or empty control or a null value, the method returns at once and the
            // current selection is left as it is.
            if (listControl == null || listControl.Items.Count == 0 || selVal == null) return;
            lock (listControl)
            {
                //Clear Last
                listControl.SelectedIndex = -1;
                //Find
                foreach (ListItem li in listControl.Items)
                {
                    // Matches on Text when IsValue is false and on Value when it is true; only the
                    // first match is selected, and with no match the index stays at -1.
                    if (!IsValue)
                    {
                        if (li.Text == selVal)
                        {
                            li.Selected = true;
                            break;
                        }
                    }
                    else
                    {
                        if (li.Value == selVal)
                        {
                            li.Selected = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否输入的字符串是日期表式
        /// </summary>
        /// <param name="strdate"></param>
        /// <returns></returns>
        public static bool IsDate(string strdate)
        {
            if (strdate == null || strdate.Length == 0)
            {
                return false;
            }
            try
            {
                // Any text DateTime.Parse accepts counts as a date, including time-only text; only
                // a FormatException is turned into false.
                System.DateTime.Parse(strdate,NumberFormatInfo.CurrentInfo);
            }
            catch (System.FormatException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 在一个有序的列表中使用二分法查找一个时间(不考虑时间的时分秒,只考虑年月日)
        /// </summary>
        /// <param name="list">ArrayList对象</param>
        /// <param name="date">DateTime对象</param>
        /// <returns></returns>
        public static bool halfFindInAtrrayList(ArrayList list, DateTime date)
        {
            // list must hold DateTime values sorted ascending; a non-DateTime element fails the
            // cast.
            if (list == null || list.Count == 0) return false;
            int startIndex = 0;
            int endIndex = list.Count - 1;
            // Round-tripping through the short date string drops the time of day; list entries are
            // compared as stored, so only entries at midnight can match.
            date = Convert.ToDateTime(date.ToShortDateString(),NumberFormatInfo.CurrentInfo);
            int center = (startIndex + endIndex) / 2;
            // The loop stops once startIndex passes center, which happens when the range is empty.
            // With three entries and a date after all of them, center goes 1, then 2, then
            // startIndex 3 exceeds center 2 and the method returns false.
            while (startIndex <= center)
            {
                DateTime dt = (DateTime)list[center];
                if (dt == date)
                {
                    return true;
                }
                else if (dt > date)
                {
                    endIndex = center - 1;
                    // When date precedes every entry, endIndex reaches -1 and the search stops.
                    if (endIndex < 0)
                    {
                        break;
                    }
                }
                else
                {
                    startIndex = center + 1;
                }
                center = (startIndex + endIndex) / 2;
            }
            return false;
        }

        /// <summary>
        /// 用于获取HTTP　Request访问的WEB程序的虚拟路径，根目录时返回空串
        /// </summary>
        /// <param name="request">HTTP　Request</param>
        /// <returns></returns>
        public static string GetApplicationPath(System.Web.HttpRequest request)
        {
            // A null request returns null, unlike the empty string returned for the site root.
            if (request == null) return null;
            string strAppPath = string.Empty;
            try
            {
                // An application at "/app" returns "/app"; at the root "/" the result stays empty.
                if (request.ApplicationPath != "/")
                    strAppPath = request.ApplicationPath;
            }
            catch
            {
                throw;
            }
            return strAppPath;
        }

        /// <summary>
        /// 获取一个数字的字符串表达形式 小数点保留指定位数
        /// </summary>
        /// <param name="val">Decimal值</param>
        /// <param name="decimalLen">小数点的有效位数</param>
        /// <returns>字符串形式</returns>
        public static string GetFormatString(decimal val, int decimalLen)
        {
            // decimal.Round rounds half to even, so 2.345 with 2 places gives 2.34, and it throws
            // when decimalLen is outside 0 to 28.
            decimal val1 = decimal.Round(val, decimalLen);
            StringBuilder sb = new StringBuilder(30);
            // The pattern is "0." followed by decimalLen zeros, for example "0.00" for 2, which
            // forces trailing zeros, so 3.1 becomes "3.10".
            sb.Append("0.");
            while ((decimalLen--) > 0)
            {
                sb.Append('0');
            }
            return val1.ToString(sb.ToString(),NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// 获取一个数字的字符串表达形式 小数点保留指定位数
        /// </summary>
        /// <param name="val">Double值</param>
        /// <param name="decimalLen">小数点的有效位数</param>
        /// <returns>字符串形式</returns>
        public static string GetFormatString(double val, int decimalLen)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinities or values outside the
            // decimal range.
            return GetFormatString(Convert.ToDecimal(val), decimalLen);
        }

        /// <summary>
        /// 获取一个数字的字符串表达形式 小数点保留指定位数
        /// </summary>
        /// <param name="val">float值</param>
        /// <param name="decimalLen">小数点的有效位数</param>
        /// <returns>字符串形式</returns>
        public static string GetFormatString(float val, int decimalLen)
        {
            return GetFormatString(Convert.ToDecimal(val), decimalLen);
        }

        /// <summary>
        /// Moves a DataGrid's CurrentPageIndex back to the last existing page when it points past
        /// the data; it returns the new index, or 0 when nothing was moved.
        /// </summary>
        public static int FixDataGridCurrentPageIndex(System.Web.UI.WebControls.DataGrid dg, int TotalCount)
        {
            if (dg == null) return 0;
            if (dg.PageSize == 0) return 0;
            // With no rows the index is reset to 0, and the check below then does not apply.
            if (TotalCount <= 0) dg.CurrentPageIndex = 0;
            // Float division gives the number of pages needed, and the index is past the end when
            // that number is not greater than it: with PageSize 10, 25 rows and index 3, 2.5 <= 3,
            // so tmp becomes 2.
            if (dg.CurrentPageIndex > 0 && TotalCount / (float)dg.PageSize <= dg.CurrentPageIndex)
            {
                int tmp = TotalCount / dg.PageSize;
                // An exact multiple fills its pages completely, so 20 rows of 10 with index 2 give
                // tmp 2, which is reduced to the last index, 1.
                if (tmp >= 1 && TotalCount % dg.PageSize == 0)
                {
                    tmp--;
                }
                dg.CurrentPageIndex = tmp;
                return tmp;
            }
            return 0;
        }

        /// <summary>
        /// 用于将两个QueryString字符串进行合并 如果变量名冲突的话 
        /// 第一个字符串中的相应变量值保留，第二个字符串中的重复变量被忽略
        /// </summary>
        /// <param name="str1">字符串1</param>
        /// <param name="str2">字符串2</param>
        /// <returns>返回合并后的字符串</returns>
        public static string CombineQueryString(string str1, string str2)
        {
            string QueryString = null;
            int startIndex;
            if (str1 != null && str1.Length > 0)
            {
                // Everything up to and including '?' is dropped, so whole URLs and bare query
                // strings are both accepted; the two parts are joined with '&'.
                startIndex = str1.IndexOf('?');
                if (startIndex != -1)
                {
                    str1 = str1.Substring(startIndex + 1);
                    if (str1.Length > 0) QueryString = str1;
                }
                else
                {
                    QueryString = str1;
                }
            }
            if (str2 != null && str2.Length > 0)
            {
                startIndex = str2.IndexOf('?');
                if (startIndex != -1)
                {
                    str2 = str2.Substring(startIndex + 1);
                    if (str2.Length > 0)
                    {
                        if (QueryString != null && QueryString.Length > 0)
                            QueryString += "&" + str2;
                        else
                            QueryString = str2;
                    }
                }
                else
                {
                    if (QueryString != null && QueryString.Length > 0)
                        QueryString += "&" + str2;
                    else
                        QueryString = str2;
                }
            }
            // Returns null, not an empty string, when neither input holds any query text.
            if (QueryString == null || QueryString.Length == 0) return null;
            string[] strs = QueryString.Split('&');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < strs.Length; i++)
            {
                string str = strs[i];
                if (str == null) continue;
                string[] strsplit = str.Split('=');
                // Each name is compared with every later pair, and later duplicates are nulled
                // out, so the first occurrence wins even within one input: "p.aspx?a=1&b=2" with
                // "?A=3&c=4" yields "a=1&b=2&c=4".
                for (int j = i + 1; j < strs.Length; j++)
                {
                    string stmp = strs[j];
                    if (stmp == null) continue;
                    string[] strsplittmp = stmp.Split('=');
                    // The name is the text before the first '=' and is compared
                    // case-insensitively; a pair with no '=' is compared by its whole text.
                    if (string.Compare(strsplit[0], strsplittmp[0], true) == 0)
                    {
                        strs[j] = null;
                    }
                }
                sb.Append(str);
                sb.Append('&');
            }
            // Removes the separator appended after the last kept pair.
            if (sb[sb.Length - 1] == '&') sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        #endregion
	}
}
