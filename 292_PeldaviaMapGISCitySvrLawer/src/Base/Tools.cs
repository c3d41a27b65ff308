/*
 * Gathers shared helpers: DataTable and DataSet to hand-built JSON or key/value maps,
 * DataContractJsonSerializer round trips, XML result text to DataSets, image re-encoding into
 * streams, and query-string splitting. The XML helpers replace $, & and ! with fixed placeholder
 * text before parsing, and only the DataTable2Dictionary overloads turn it back, so data read
 * through getDSFromResult or GetDSFromXML must pass through them to regain those characters.
 * Several helpers read only the first row or change the DataTable passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Xml;
using System.Drawing;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Drawing.Imaging;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Data.Common;
using Peldavia.MapGISCitySvr.Lawer.Data;
using System.Linq;
using ImageFormat = Peldavia.MapGISCitySvr.Lawer.Map.ImageFormat;


namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public static class Tools
    {
        /// <summary>
        /// One validator for the whole process, so each validation run overwrites ValidateMessage,
        /// whoever started it.
        /// </summary>
        private static XsdHelpTool helptool = new XsdHelpTool();

        public static Hashtable QueryList = new Hashtable();

        public static string DllName
        {
            get
            {
                return "Peldavia.MapGISCitySvr.Lawer.dll";
            }
        }

        /// <summary>
        /// Calls each tool's Refresh in this fixed order: assembly, environment, service, log,
        /// thread.
        /// </summary>
        public static void Refresh()
        {
            AssemblyTool.Refresh();
            EnvironmentTool.Refresh();
            SvrTool.Refresh();
            LogTool.Refresh();
            ThreadTool.Refresh();
        }

        #region public static XsdHelpTool CurXsdHelpTool

        public static XsdHelpTool CurXsdHelpTool
        {
            get { return helptool; }
        }

        #endregion

        #region public static string DataTable2Json(DataTable dt)

        /// <summary>
        /// Produces {"TableName":[{"Col":"value",...},...]} with every value written as a string; a
        /// table T with one row A=1 gives {"T":[{"A":"1"}]}.
        /// </summary>
        public static string DataTable2Json(DataTable dt)
        {
            StringBuilder jsonBuilder = new StringBuilder();
            jsonBuilder.Append("{\"");
            jsonBuilder.Append(dt.TableName);
            jsonBuilder.Append("\":[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonBuilder.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonBuilder.Append("\"");
                    jsonBuilder.Append(dt.Columns[j].ColumnName);
                    jsonBuilder.Append("\":\"");
                    // Backslashes are doubled before quotes are escaped; in the other order the
                    // backslash added before each quote would itself be doubled, turning x"y into
                    // x\\"y.
                    jsonBuilder.Append(dt.Rows[i][j].ToString().Replace("\\", "\\\\").Replace("\"", "\\\""));
                    jsonBuilder.Append("\",");
                }
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
                jsonBuilder.Append("},");
            }
            // With no rows the last character is '[', which must stay, giving {"T":[]}.
            if (dt.Rows.Count > 0)
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            jsonBuilder.Append("]");
            jsonBuilder.Append("}");
            return jsonBuilder.ToString();
        }

        #endregion

        #region public static Hashtable DataTable2Json2(DataTable dt, string[] expectFlds)
        /// <summary>
        /// 返回查询属性的特性化属性名称（不包含特定字段）
        /// 属性名作为key
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="expectFlds"></param>
        /// <returns></returns>
        public static Hashtable DataTable2Json2(DataTable dt, string[] expectFlds)
        {                    
            //去掉特定字段
            if (expectFlds != null && expectFlds.Length > 0)
            {
                // Excluded columns are removed from the caller's DataTable itself, and names it
                // does not contain are skipped.
                for (int i = 0; i < expectFlds.Length; i++)
                {
                    if (!dt.Columns.Contains(expectFlds[i])) continue;
                    dt.Columns.Remove(expectFlds[i]);
                }

            }
            Hashtable ht = new Hashtable();

            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Only the first row is read, so a table with no rows throws here; each value
                // becomes its ToString text under its column name.
                ht.Add(dt.Columns[i].ColumnName, dt.Rows[0][i].ToString());
            }
            return ht;
        }


        /// <summary>
        /// Same column removal as DataTable2Json2, but it returns a Dictionary with $, &amp; and !
        /// restored from the placeholders in names and values, and null when no column remains.
        /// </summary>
        public static Dictionary<string, string> DataTable2Dictionary(DataTable dt, string[] expectFlds)
        {
            //去掉特定字段
            if (expectFlds != null && expectFlds.Length > 0)
            {
                for (int i = 0; i < expectFlds.Length; i++)
                {
                    if (!dt.Columns.Contains(expectFlds[i])) continue;
                    dt.Columns.Remove(expectFlds[i]);
                }

            }
            Dictionary<string, string> ht = new Dictionary<string, string>();

            for (int i = 0; i < dt.Columns.Count; i++)
            {

                string keystr = dt.Columns[i].ColumnName.Replace("华丽的美元符号替换符", "$").Replace("华丽的邮件符号替换符", "&").Replace("华丽的惊叹号替换符", "!");
                string valuestr = dt.Rows[0][i].ToString().Replace("华丽的美元符号替换符", "$").Replace("华丽的邮件符号替换符", "&").Replace("华丽的惊叹号替换符", "!");
                // Two columns whose names match once the characters are restored make Add throw
                // ArgumentException.
                ht.Add(keystr,valuestr);
            }
            if (ht.Count < 1)
            {
                return null;
            }
            return ht;
        }


        /// <summary>
        /// Keeps only columns whose restored name is not in expectFlds and equals the Name or Alias
        /// of some field; an empty fieldList keeps every column, including those in expectFlds.
        /// Fields with Name ROAD_NO, compared as ROADNO, and Alias Name keep columns ROADNO and
        /// Name and drop the rest.
        /// </summary>
        public static Dictionary<string, string> DataTable2Dictionary(DataTable dt,List<MapGISField> fieldList, string[] expectFlds)
        {
            List<string> fldsName = new List<string>();
            //去掉特定字段
            if (fieldList.Count>0)
            {
                for (int i = 0; i <dt.Columns.Count; i++)
                {
                    string keystr = dt.Columns[i].ColumnName.Replace("华丽的美元符号替换符", "$");
                    keystr = keystr.Replace("华丽的邮件符号替换符", "&");
                    keystr = keystr.Replace("华丽的惊叹号替换符", "!");
                    // Whenever fieldList has items, a null expectFlds makes this Contains throw
                    // ArgumentNullException.
                    if (expectFlds.Contains(keystr))
                    {
                        continue;
                    }
                    else
                    {
                        bool isExistFlag = false;
                        foreach (MapGISField field in fieldList)
                        {
                            // This rewrites Name on the caller's MapGISField objects, so their
                            // underscores are gone after the call; later calls change nothing
                            // further.
                            field.Name = field.Name.Replace("_", "");//有的时候属性列的字段名称会含有"_"

                            if (field.Name == keystr || field.Alias==keystr)
                            {
                                isExistFlag = true;
                            }
                        }
                        if (!isExistFlag)
                        {
                            // The original column name, placeholders included, is kept because
                            // Remove needs the name as the table stores it.
                            fldsName.Add(dt.Columns[i].ColumnName);
                        }

                    }

                }
                
                // A column in the primary key cannot be removed, so the key is cleared first, and
                // the table loses it as a side effect.
                dt.PrimaryKey = null;
                foreach (string name in fldsName)
                {
                    dt.Columns.Remove(name);
                }
              
            }
            Dictionary<string, string> ht = new Dictionary<string, string>();

            // As in the other overload, only row 0 is read and an empty table throws.
            for (int i = 0; i < dt.Columns.Count; i++)
            {

                string keystr = dt.Columns[i].ColumnName.Replace("华丽的美元符号替换符", "$");
                keystr = keystr.Replace("华丽的邮件符号替换符", "&");
                keystr = keystr.Replace("华丽的惊叹号替换符", "!");
                string valuestr = dt.Rows[0][i].ToString().Replace("华丽的美元符号替换符", "$");
                valuestr = valuestr.Replace("华丽的邮件符号替换符", "&");
                valuestr = valuestr.Replace("华丽的惊叹号替换符", "!");
                ht.Add(keystr, valuestr);
            }
            if (ht.Count < 1)
            {
                return null;
            }
            return ht;
        }

        #endregion

        #region public static string Dataset2Json(DataSet ds)

        /// <summary>
        /// Produces {"pipe":[{"0":[{"name":"T1"},{"value":[rows]}]},...]}, one object per table
        /// keyed by its index, with rows shaped as in DataTable2Json but with values copied from
        /// ToString as they are.
        /// </summary>
        public static string Dataset2Json(DataSet ds)
        {
            StringBuilder jsonBuilder = new StringBuilder();
            StringBuilder jsonBuilder1 = new StringBuilder();
            jsonBuilder.Append("{\"");
            jsonBuilder.Append("pipe");
            jsonBuilder.Append("\":");
            jsonBuilder.Append("[");
            for (int n = 0; n < ds.Tables.Count; n++)
            {
                jsonBuilder1.Append("{\"");
                jsonBuilder1.Append(n);
                jsonBuilder1.Append("\":[");
                jsonBuilder1.Append("{\"name\":\"" + ds.Tables[n].TableName.ToString() + "\"},{\"value\":[");
                for (int i = 0; i < ds.Tables[n].Rows.Count; i++)
                {
                    jsonBuilder1.Append("{");
                    for (int j = 0; j < ds.Tables[n].Columns.Count; j++)
                    {
                        jsonBuilder1.Append("\"");
                        jsonBuilder1.Append(ds.Tables[n].Columns[j].ColumnName);
                        jsonBuilder1.Append("\":\"");
                        jsonBuilder1.Append(ds.Tables[n].Rows[i][j].ToString());
                        jsonBuilder1.Append("\",");
                    }
                    jsonBuilder1.Remove(jsonBuilder1.Length - 1, 1);
                    jsonBuilder1.Append("},");
                }
                if (ds.Tables[n].Rows.Count > 0)
                    jsonBuilder1.Remove(jsonBuilder1.Length - 1, 1);
                jsonBuilder1.Append("]");
                jsonBuilder1.Append("}]");
                jsonBuilder1.Append("}");
                jsonBuilder1.Append(",");
            }
            jsonBuilder.Append(jsonBuilder1);
            jsonBuilder = jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            jsonBuilder.Append("]");
            jsonBuilder.Append("}");
            return jsonBuilder.ToString();
        }

        #endregion

        #region public static string ToJsJson(this object item)

        /// <summary>
        /// Serializes with DataContractJsonSerializer for the object's runtime type and returns the
        /// UTF-8 bytes as text; a null item throws NullReferenceException at GetType.
        /// </summary>
        public static string ToJsJson(this object item)
        {
            Type type = item.GetType();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(type);
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, item);
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(Encoding.UTF8.GetString(stream.ToArray()));
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Reverse of ToJsJson: parses UTF-8 JSON into T, and text that does not match T makes the
        /// serializer throw.
        /// </summary>
        public static T FromJsonTo<T>(this string jsonString)
        {
            DataContractJsonSerializer DataJsonSerializer = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            T Obj = (T)DataJsonSerializer.ReadObject(ms);
            ms.Close();
            return Obj;
        }

        #endregion

        #region 合并两个DataTable

        /// <summary>
        /// 合并两个DataTable
        /// </summary>
        /// <param name="DataTable1"></param>
        /// <param name="DataTable2"></param>
        /// <returns></returns>
        public static DataTable MergDataTable(DataTable DataTable1, DataTable DataTable2)
        {

            // Clone copies columns and constraints but no rows, so a primary key from DataTable1
            // also covers rows from DataTable2, and a duplicate key throws ConstraintException.
            DataTable DataTable3;
            DataTable3 = DataTable1.Clone();
            object[] aryColumn;
            aryColumn = new object[DataTable3.Columns.Count];
            for (int i = 0; i < DataTable1.Rows.Count; i++)
            {
                // One buffer serves every row because Rows.Add copies the values into a new row; a
                // DataTable2 row with more columns than DataTable1 makes CopyTo throw.
                DataTable1.Rows[i].ItemArray.CopyTo(aryColumn, 0);
                DataTable3.Rows.Add(aryColumn);
            }

            for (int i = 0; i < DataTable2.Rows.Count; i++)
            {
                DataTable2.Rows[i].ItemArray.CopyTo(aryColumn, 0);
                DataTable3.Rows.Add(aryColumn);
            }
            return DataTable3;
        }


        /// <summary>
        /// 根据FildName属性值拼在xml中交显示
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static DataSet getDSFromResult(string xmlString)
        {
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(xmlString))
            {
                // Only text before the first '#' is parsed; with no '#', or a '#' at position 0,
                // an empty DataSet is returned.
                int indexPos = xmlString.IndexOf("#");
                if (indexPos > 0)
                {
                    xmlString = xmlString.Replace("$", "华丽的美元符号替换符");
                    xmlString = xmlString.Replace("&", "华丽的邮件符号替换符");
                    xmlString = xmlString.Replace("!", "华丽的惊叹号替换符");
                    xmlString = xmlString.Replace("\"", "'");
                    // The position is found again because the placeholders are longer than the
                    // characters they replace, which moves the '#'.
                    indexPos = xmlString.IndexOf("#");
                    string subStr = xmlString.Substring(0, indexPos);
                    subStr = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + subStr + "</xmlDocument>";
                    // GetDSFromXML sets ds to null when parsing fails, so the result can be null
                    // rather than empty.
                    Tools.GetDSFromXML(subStr, out ds);
                }
            }
            return ds;
        }

        /// <summary>
        /// Same as getDSFromResult, but the whole string is parsed with no '#' split.
        /// </summary>
        public static DataSet getDSFromResult_end(string xmlString)
        {
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(xmlString))
            {
                xmlString = xmlString.Replace("$", "华丽的美元符号替换符");
                xmlString = xmlString.Replace("&", "华丽的邮件符号替换符");
                xmlString = xmlString.Replace("!", "华丽的惊叹号替换符");
                xmlString = xmlString.Replace("\"", "'");
                xmlString = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + xmlString + "</xmlDocument>";
                Tools.GetDSFromXML(xmlString, out ds);
            }
            return ds;
        }

        /// <summary>
        /// 将XML返回字符串具有的包含“#”的同名表名转换封装成DataSet，对字符串的xml格式的正确性没有进行严格判断
        /// </summary>
        /// <param name="xmlstr">xml格式的字符串</param>
        /// <param name="ds">输出的DataSet</param>
        public static void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            try
            {
                // $, & and ! become placeholder text so the parser never sees them, so a bare & in
                // a value no longer breaks parsing. Repeating these swaps changes nothing, since
                // the placeholders contain none of these characters.
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                // Any existing declaration is removed and one is prefixed after the quote swap, so
                // it appears exactly once and keeps its double quotes.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                // The text is read as an element fragment, and with no XmlResolver no outside
                // resource is loaded.
                XmlTextReader xmltr = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xmltr.XmlResolver = null;
                ds = new DataSet("xmlString");
                // InferSchema derives tables and columns from the element structure, so repeated
                // elements with child elements under the root become a table.
                ds.ReadXml(xmltr, XmlReadMode.InferSchema);
                xmltr.Close();
            }
            catch
            {
                // Any failure leaves ds null and the exception is discarded.
                ds = null;
            }
        }

        /// <summary>
        /// 将XML返回字符串具有的包含“#”的同名表名转换封装成DataSet，对字符串的xml格式的正确性没有进行严格判断
        /// </summary>
        /// <param name="xmlstr">xml格式的字符串</param>
        /// <param name="ds">输出的DataSet</param>
        public static string Str_GetDSFromXML(string xmlstr, out DataSet ds)
        {
            try
            {
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                XmlTextReader xmltr = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xmltr.XmlResolver = null;
                ds = new DataSet("xmlString");
                ds.ReadXml(xmltr, XmlReadMode.InferSchema);
                xmltr.Close();
                return "";
            }
            catch (Exception ex)
            {
                ds = null;
                return ex.Message;
            }
        }
        #endregion


        /// <summary>
        /// Decodes the file, turns white pixels transparent and re-encodes as PNG. The bytes go
        /// into a new MemoryStream, so the result starts at position 0 and does not depend on the
        /// disposed bitmap.
        /// </summary>
        private static Stream ToPNG(string path)
        {
            Bitmap bm = new Bitmap(path);
            if (bm == null)
            {
                throw new FaultException("文件" + path + "无法打开");
            }
            bm.MakeTransparent(Color.White);
            MemoryStream ms = new MemoryStream();
            bm.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            byte[] data = ms.ToArray();
            ms.Flush();
            bm.Dispose();
            return new MemoryStream(data);
        }

        /// <summary>
        /// 返回图片的流
        /// </summary>
        /// <param name="path"></param>
        public static Stream FileToStream(string path)
        {
            // A missing file is reported as a FaultException, which WCF passes back to the client
            // as a fault.
            if (!File.Exists(path))
            {
                throw new FaultException("无法序列化图片,原因是无法找到路径为" + path + "的图片");
            }
            // The extension test ignores case. Any non-PNG file is converted, so its white becomes
            // transparent, while a PNG file is returned as an open FileStream the caller must
            // dispose.
            if (Path.GetExtension(path).ToUpper() != ".PNG")
            {
                return ToPNG(path);
            }
            //使用FileStream类加载图片文件到流中
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            stream.Flush();
            return stream;
        }

        /// <summary>
        /// 返回图片的流
        /// </summary>
        /// <param name="format"></param>
        /// <param name="imgStream"></param>
        public static Stream FileToStream(ImageFormat format, Stream imgStream)
        {
            Bitmap bm = new Bitmap(imgStream);
            if (bm == null)
            {
                throw new FaultException("载入图片出错");
            }
            // White becomes transparent only when the format asks for it and is not gif.
            if (format.TransParent)
            {
                if (format.Format.ToLower() != "gif")
                    bm.MakeTransparent(Color.White);
            }
            MemoryStream ms = new MemoryStream();

            // Output follows format.SysImageFormat, not the input's encoding; imgStream is left
            // open and stays the caller's.
            bm.Save(ms, format.SysImageFormat);
            byte[] data = ms.ToArray();
            ms.Flush();

            bm.Dispose();

            return new MemoryStream(data);
        }

        /// <summary>
        /// 返回图片的流
        /// </summary>
        /// <param name="imgStream"></param>
        public static byte[] GetFileStream(Stream imgStream)
        {
            // Re-encodes with whatever SysImageFormat an ImageFormat reports for jpg, and returns
            // raw bytes instead of a stream.
            ImageFormat format = new ImageFormat();
            format.Format = "jpg";
            Bitmap bm = new Bitmap(imgStream);
            if (bm == null)
            {
                throw new FaultException("载入图片出错");
            }
            MemoryStream ms = new MemoryStream();
            bm.Save(ms, format.SysImageFormat);
            byte[] data = ms.ToArray();
            ms.Flush();
            bm.Dispose();

            return data;
        }

        /// <summary>
        /// 返回图片的流
        /// </summary>
        /// <param name="format"></param>
        /// <param name="path"></param>
        public static Stream FileToStream(ImageFormat format, string path)
        {
            if (!File.Exists(path))
            {
                throw new FaultException("无法序列化图片,原因是无法找到路径为" + path + "的图片");
            }
            //使用FileStream类加载图片文件到流中
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                stream.Flush();
                // Closing the file when the using block ends is fine, because the nested call has
                // already copied the image into its own MemoryStream.
                return FileToStream(format, stream);
            }
        }

        /// <summary>
        /// 解析地址中的路径格式，将其转换为QueryList形式
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static NameValueCollection FillFromString(string query)
        {
            // Splits on '&' and on the first '=' of each pair: keys are lowercased, nothing is
            // URL-decoded, and a part without '=' goes under a null key. "a=1&B=x=y&flag" gives
            // a="1", b="x=y" and null="flag"; a repeated key adds another value under the same
            // name.
            NameValueCollection queryList = new NameValueCollection();
            if (string.IsNullOrEmpty(query))
            {
                return queryList;
            }
            int length = (query != null) ? query.Length : 0;

            for (int i = 0; i < length; i++)
            {
                int startPos = i;
                int equalPos = -1;
                while (i < length)
                {
                    char c = query[i];
                    if (c == '=')
                    {
                        if (equalPos < 0)
                        {
                            equalPos = i;
                        }
                    }
                    else if (c == '&')
                    {
                        // Stops at '&', and the for loop's i++ then steps past it to the next
                        // pair's first character.
                        break;
                    }
                    i++;
                }

                string key = null;
                string value = null;
                if (equalPos >= 0)
                {
                    key = query.Substring(startPos, equalPos - startPos);
                    value = query.Substring(equalPos + 1, (i - equalPos) - 1);
                }
                else
                {
                    value = query.Substring(startPos, i - startPos);
                }
                queryList.Add(key == null ? null : key.ToLower(), value);
                // A trailing '&' adds one extra empty entry, so "a=1&" gives a="1" and null="".
                if ((i == (length - 1)) && (query[i] == '&'))
                {
                    queryList.Add(null, string.Empty);
                }
            }
            return queryList;
        }
    }


}
