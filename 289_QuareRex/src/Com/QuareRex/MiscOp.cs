/*
 * Static helpers with no shared state, each building what it needs per call. The reflection
 * helpers call methods, read and write properties, and look up indexers by name; they report
 * failure through a bool result and an out exception rather than by throwing. Other helpers create
 * objects from "Class, Assembly" strings, with the assembly file loaded from this assembly's own
 * directory. The rest read request parameters, check uploaded files, read bytes from file or web
 * URIs, and format money, either as zh-CN currency numbers or, in DispMoneyCHS with GetNumCHS, as
 * Chinese capital digits with unit characters.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Net;

using ICSharpCode.SharpZipLib.Checksum; // SharpZipLib 1.x names it Checksum (0.86: Checksums)
using ICSharpCode.SharpZipLib.Zip;

namespace Com.QuareRex
{
	/// <summary>
	/// 杂项操作方法类
	/// </summary>
	public class MiscOp
	{
        #region 反射操作
        public static bool InvokeMethod(object target, string methodName, object[] args, out object[] ret, out Exception exception)
        {
            ret = null;
            exception = null;
            Type type = target.GetType();
            // Only public instance methods count. When none has this name, no call is attempted
            // and an ApplicationException is returned through the out parameter.
            MemberInfo[] memInfos = type.GetMember(methodName, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public);
            if (memInfos.Length > 0)
            {
                try
                {
                    // The call's return value is cast to object[]. A void method yields null,
                    // which casts fine. Any other non-array result makes the cast throw, which the
                    // catch below turns into a false result.
                    ret = (object[])type.InvokeMember(
                        methodName,
                        BindingFlags.InvokeMethod,
                        null,
                        target,
                        args);
                    return true;
                }
                catch (Exception e)
                {
                    exception = e;
                    return false;
                }
            }
            else
            {
                exception = new ApplicationException(string.Format("未找到{0}方法", methodName));
                return false;
            }
        }

        public static bool InvokeGetProperty(object target, string propName, out object propToGet, out Exception exception)
        {
            propToGet = null;
            exception = null;
            Type type = target.GetType();
            // Uses the same lookup pattern as InvokeMethod, but for public instance properties.
            // The getter is then invoked with an empty argument array, so indexed properties are
            // not handled here.
            MemberInfo[] memInfos = type.GetMember(propName, MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance);
            if (memInfos.Length > 0)
            {
                try
                {
                    propToGet = type.InvokeMember(propName, BindingFlags.GetProperty, null, target, new object[] { });
                    return true;
                }
                catch (Exception e)
                {
                    exception = e;
                    return false;
                }
            }
            else
            {
                exception = new ApplicationException(string.Format("未找到{0}属性", propName));
                return false;
            }
        }

        public static bool InvokeSetProperty(object target, string propName, object propToSet, out Exception exception)
        {
            exception = null;
            Type type = target.GetType();
            // A null PropertyInfo means no public instance property with this name exists, which
            // leads to the ApplicationException branch.
            PropertyInfo pi = type.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);

            if (pi != null)
            {
                try
                {
                    object obj = propToSet;
                    // A null propToSet throws here, and the outer catch reports it as a false
                    // result. A value whose type is assignable to the property is set directly
                    // with no conversion.
                    if (pi.PropertyType.IsAssignableFrom(propToSet.GetType()))
                    {
                        pi.SetValue(target, obj, null);
                        return true;
                    }
                    else
                    {
                        try
                        {
                            // Convert.ChangeType covers cases such as the string "12" for an int
                            // property. If conversion fails, the inner catch throws a
                            // type-mismatch Exception, which the outer catch returns through the
                            // out parameter.
                            obj = Convert.ChangeType(propToSet, pi.PropertyType);
                            pi.SetValue(target, obj, null);
                            return true;
                        }
                        catch
                        {
                            throw new Exception("类型不匹配[" + propToSet.GetType() + "]不能转化为[" + pi.PropertyType + "]");
                            
                        }

                    }
                }
                catch (Exception e)
                {
                    exception = e;
                    return false;
                }
            }
            else
            {
                exception = new ApplicationException(string.Format("未找到{0}属性", propName));
                return false;
            }
        }

        public static MethodInfo GetIndexer(object obj)
        {
            // get_Item is the accessor name C# gives an indexer's getter. If the type has none,
            // null is returned, and GetItemFromIndexer then yields null.
            MethodInfo miIndexer = obj.GetType().GetMethod("get_Item");
            return miIndexer;
        }

        public static object GetItemFromIndexer(MethodInfo indexer, object body, object key)
        {
            if (indexer != null)
            {
                // The key is passed as the indexer's single argument, so this suits indexers with
                // exactly one parameter.
                return indexer.Invoke(body, new object[] { key });
            }
            else
                return null;
        }
        #endregion

        #region 从string类型构造实例
        public static object CreateObject(String configStr)
        {
            // configStr has the form "Namespace.Class, AssemblyName". Only the first two
            // comma-separated parts are used. Given "Ns.Foo, Bar", the code loads Bar.dll from
            // this assembly's directory and calls Foo's parameterless constructor.
            String[] strs = configStr.Split(',');
            if (strs.Length < 2)
                return null;
            String className = strs[0].Trim();
            String runtimeName = strs[1].Trim() + ".dll";
            String path = GetRuntimePath() + @"\" + runtimeName;
            try
            {
                Assembly asm = Assembly.LoadFrom(path);
                ConstructorInfo cons = asm.GetType(className).GetConstructor(new Type[] { });
                object obj = cons.Invoke(new Type[] { });
                return obj;
            }
            catch (Exception)
            {
                // A missing file, unknown class, absent parameterless constructor (the null
                // dereference lands here) or a throwing constructor all give null rather than an
                // exception.
                return null;
            }
        }
        private static String GetRuntimePath()
        {
            // CodeBase is a URI string such as a file: URI. Converting it through Uri.LocalPath
            // gives a file-system path whose directory is returned.
            string runtimeUriString = typeof(MiscOp).Assembly.CodeBase;
            Uri runtimeUri = new Uri(runtimeUriString);
            FileInfo fi = new FileInfo(runtimeUri.LocalPath);
            return fi.DirectoryName;
        }
        #endregion

        #region 文本数据库连接串
        public static string GetTextDBConn(string textFilePath)
        {
            // Dbq must be a directory, so only the file's folder is used, with a trailing
            // backslash. Every .txt/.csv/.tab/.asc file in that folder can then be queried as a
            // table.
            return "Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=" + Path.GetDirectoryName(textFilePath) + @"\;Extensions=asc,csv,tab,txt;";
        }
        #endregion

        #region 写文本文件
        public static void CreateTextFile(string path, string fileName, string content)
        {
            if (!path.EndsWith(@"\"))
                path += @"\";
            string p = path + fileName;
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                // FileMode.Create truncates an existing file of the same name. Encoding.Default
                // writes in the system's ANSI code page.
                fs = new FileStream(p, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                sw.Write(content);
            }
            finally
            {
                if (sw != null)
                {
                    // Closing the writer first flushes its buffered text into fs. Closing fs
                    // afterwards covers the case where the writer was never created.
                    sw.Close();
                    sw = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
        }
        #endregion

        #region 当前页码
        public static int getCurrentPageNo(HttpRequest request, string paramName)
        {
            if(paramName == null || paramName.Length == 0)
                paramName = "pageNo";
            int curPage = 1;
            string pNo = request.Params[paramName];
            if (pNo!= null && pNo.Length>0)
                curPage = Convert.ToInt32(pNo);
                
            if (curPage <0)
                    curPage = 1;
            return curPage;
        }
        #endregion

        #region 上传文件检查
        public static bool CheckFileUpMimeType(HtmlInputFile fileUpControl, string fileMimeType)
        {
            bool rv = true;
            // This is a substring test, so fileMimeType can list several types, e.g.
            // "image/gif,image/jpeg". Any posted type that occurs within that string is accepted.
            if (fileMimeType.LastIndexOf(fileUpControl.PostedFile.ContentType) != -1)
            {
                rv = true;

            }
            else
            {
                rv = false;
            }
            return rv;
        }

        public static int CheckFileUpSize(HtmlInputFile fileUpControl, int maxSize, int minSize)
        {
            int rv = 1;     //正常
            int fileLength = fileUpControl.PostedFile.ContentLength;
            // Sizes are in bytes and both bounds are inclusive. The result is 1 when the size is
            // within range, 2 when above maxSize and 3 when below minSize. maxSize is tested
            // first.
            if (fileLength > maxSize)
            {
                rv = 2;
            }
            else if (fileLength < minSize)
            {
                rv = 3;
            }
            return rv;
        }
        #endregion

        #region 请求参数
        public static string getRequestStr(IDictionary map, string key, string defaultValue)
        {
            // map values are expected to be string arrays, as in a parameter map with repeated
            // keys. Only the first element is used, after trimming. A missing key or a blank value
            // returns defaultValue.
            string[] strs2 = (string[])map[key];

            if (strs2 == null)
                return defaultValue;
            string s = strs2[0].Trim();
            if (s.Length == 0)
                return defaultValue;
            return s;
        }
        #endregion

        #region 字符转换
        /// <summary>
        /// 数字转换为大写汉字
        /// </summary>
        public static string GetNumCHS(char num)
        {
            string result = string.Empty;
            // Any character other than '0'–'9', such as ',' or '.', yields an empty string.
            switch (num)
            {
                case '1':
                    result = "壹";
                    break;
                case '2':
                    result = "贰";
                    break;
                case '3':
                    result = "叁";
                    break;
                case '4':
                    result = "肆";
                    break;
                case '5':
                    result = "伍";
                    break;
                case '6':
                    result = "陆";
                    break;
                case '7':
                    result = "柒";
                    break;
                case '8':
                    result = "捌";
                    break;
                case '9':
                    result = "玖";
                    break;
                case '0':
                    result = "零";
                    break;
            }
            return result;
        }

        public static string DispMoneyCHS(decimal money)
        {
            NumberFormatInfo nfi = new CultureInfo("zh-CN", false).NumberFormat;
            nfi.CurrencySymbol = "";
            // With zh-CN and an empty symbol, "C" gives two decimals and comma groups of three,
            // e.g. 1234.56 becomes "1,234.56". The fixed offsets from the end skip the '.' at
            // Length-3 and the commas at Length-7, -11 and -15.
            string moneyChs =  money.ToString("C", nfi);
            int moneyChsLength = moneyChs.Length;
            IList strs = new ArrayList(10);
            // The offsets cover up to ten integer digits. Tracing "1,234.56" (length 8): Length-8
            // '1' gives 仟, then 2 gives 佰, 3 gives 拾 and 4 gives 元. The cents part then adds 5 for
            // 角 and 6 for 分.
            if (moneyChsLength >= 16) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 16]), "拾" });
            if (moneyChsLength >= 14) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 14]), "亿" });
            if (moneyChsLength >= 13) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 13]), "仟" });
            if (moneyChsLength >= 12) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 12]), "佰" });
            if (moneyChsLength >= 10) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 10]), "拾" });
            if (moneyChsLength >= 9) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 9]), "万" });
            if (moneyChsLength >= 8) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 8]), "仟" });
            if (moneyChsLength >= 6) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 6]), "佰" });
            if (moneyChsLength >= 5) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 5]), "拾" });
            if (moneyChsLength >= 4) strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 4]), "元" });
            // When both decimal digits are zero, a single 整 replaces the 角/分 pair. Zero integer
            // digits are still emitted as 零 with their unit, so 1000 gives 壹仟零佰零拾零元整.
            if (moneyChs[moneyChsLength - 1] == '0' && moneyChs[moneyChsLength - 2] == '0')
                strs.Add("整");
            else
            {
                strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 2]), "角" });
                strs.Add(new string[] { GetNumCHS(moneyChs[moneyChsLength - 1]), "分" });
            }
            StringBuilder result = new StringBuilder();
            foreach(object obj in strs)
            {
                if (obj is string[])
                {
                    string[] str = (string[])obj;
                    // The output is HTML: each capital digit is followed by a non-breaking space
                    // and its bold unit character.
                    result.AppendFormat("{0}&nbsp;<b><font face='幼圆'>{1}</font></b> ", str[0], str[1]);
                }
                else if (obj is string)
                {
                    result.Append(obj);
                }
            }
            return result.ToString();
        }
        #endregion

        #region Money
        public static string ShowMoney(object money)
        {
            // Convert.ToDecimal accepts numeric types, numeric strings and null, which becomes 0.
            decimal result = Convert.ToDecimal(money);
            return ShowMoneyEx(result);
        }
        public static string ShowMoneyEx(decimal money)
        {
            NumberFormatInfo nfi = new CultureInfo("zh-CN", false).NumberFormat;
            nfi.CurrencySymbol = "";
            // An example of this output is 1234.5 giving "1,234.50", with group separators and two
            // decimals but no currency symbol.
            return money.ToString("C", nfi);
        }
        #endregion

        #region empty
        public static bool IsEmpty(string str)
        {
            // Only null and "" count as empty; a string of spaces does not.
            if (str != null && str.Length > 0)
                return false;
            else
                return true;
        }
       
        #endregion

        #region Time
        public static string ShowTimeSpan(TimeSpan ts)
        {
            StringBuilder result = new StringBuilder();
            // Zero-valued parts are omitted and seconds are never shown. One day and five minutes
            // gives "1天5分钟", and anything under a minute gives an empty string.
            if (ts.Days > 0)
                result.AppendFormat("{0}天", ts.Days);
            if(ts.Hours > 0)
                result.AppendFormat("{0}小时", ts.Hours);
            if(ts.Minutes > 0)
                result.AppendFormat("{0}分钟", ts.Minutes);
            return result.ToString();
        }
        #endregion

        #region 获取运行库目录
        public static string GetRuntimePath(Type runtimeType)
        {
            // This public overload returns the directory of the assembly that defines runtimeType,
            // not necessarily this one.
            return Path.GetDirectoryName(new Uri(runtimeType.Assembly.CodeBase).LocalPath);
        }
        #endregion

        #region 从uri获取二进制流
        public static byte[] ReadBytesFromUri(Uri uri)
        {
            // file: URIs are read by length in one call; every other scheme is read in chunks
            // until the stream ends.
            if (uri.Scheme == Uri.UriSchemeFile)
            {
                return ReadBytesFromFile(uri);
            }
            else
            {
                return ReadBytesFromWeb(uri);
            }
        }

        private static byte[] ReadBytesFromWeb(Uri uri)
        {
            WebRequest wr = System.Net.WebRequest.Create(uri);
            WebResponse resp = wr.GetResponse();
            Stream stream = resp.GetResponseStream();
            // The response is copied as raw bytes, without any text decoding.
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[4096];
            int n;
            // The loop reads until Read returns 0, because a web response stream may not report
            // its length up front.
            while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                ms.Write(buf, 0, n);
            byte[] bytesRet = ms.ToArray();
            stream.Close();
            resp.Close();
            return bytesRet;
        }

        private static byte[] ReadBytesFromFile(Uri uri)
        {
            WebRequest wr = System.Net.WebRequest.Create(uri);
            WebResponse resp = wr.GetResponse();
            Stream stream = resp.GetResponseStream();
            // This relies on the file response stream reporting its Length, and sizes the buffer
            // and a single Read from it.
            byte[] bytesRet = new byte[stream.Length];
            stream.Read(bytesRet, 0, (int)stream.Length);
            stream.Close();
            resp.Close();
            return bytesRet;
        }
        #endregion

        /// <summary>
        /// A nested contract for any object that exposes a readable and writable untyped Context
        /// value.
        /// </summary>
        public interface IContextProvider
        {
            object Context
            {
                get;
                set;
            }
        }
	}

}
