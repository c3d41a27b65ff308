/*
 * Base class for settings classes that keep name/value pairs in a DataSet and save them as XML.
 * Each namespace becomes a DataTable, each key becomes a column, and all values sit in that
 * table's single row 0. Load reads the XML file and remembers its path. SetVariable and
 * GetVariable edit and read row 0. SaveToXml writes the whole set back to the remembered path, so
 * Load must run first or SaveToXml has nowhere to write.
 */
using System;
using System.Data;
using ZalraVia.WebFx;
using System.IO;
using System.Web.Hosting;
using MelveTec.UI.Utility;

namespace MelveTec.UI.Configure
{
    /// <summary>
    /// eGov2.0的配置接口定义，此接口定义了节点值读取与装载两个接口
    /// 使用步骤 1、创建继承自此类的一个类，但要注意格式。
    /// 2、在自己的WebSiteSetting类中调用Load、SaveToXml方法，
    /// 3、在WebSiteSetting中添加具体的属性
    /// 4、调用：新加载的WebSiteSetting中的Load方法先读取文件，完成后执行表格装载
    /// </summary>
    public abstract class DataSetFormat : DataSet
    {
        private string _SettingXMLFile;
        private bool m_LoadSuccess=false;
        /// <summary>
        /// 初始化成功的标志
        /// </summary>
        public bool LoadSuccess { get { return m_LoadSuccess; } }

        private object[] AddRowCell(DataRow row ,object celladd)
        {
            // When there is no row to extend, the result is just the new value.
            if (row == null) return new object[] {celladd};
            object[] a=new object[row.ItemArray.Length + 1];
            for (int i = 0; i < row.ItemArray.Length; i++)
            {
                a[i] = row.ItemArray[i];
            }
            a[a.Length-1] = celladd;
            return a;
        }
        private void AddRowValue(string TableName,string FieldName,string Value)
        {
            if (string.IsNullOrEmpty(TableName)) throw new ArgumentNullException("TableName");
            if(string.IsNullOrEmpty(FieldName))throw new ArgumentNullException("FieldName");

            // A new namespace gets a fresh table with one column and a one-cell row.
            if (Tables.IndexOf(TableName) == -1)
            {
                DataTable table = new DataTable(TableName);
                table.Locale = System.Globalization.CultureInfo.CurrentCulture;
                Tables.Add(table);
                table.Columns.Add(new DataColumn(FieldName));
                object[] r=new object[]{Value};
                table.Rows.Add(r);
                return;
            }

            if (Tables[TableName].Columns.IndexOf(FieldName) == -1)
            {
                if (Tables[TableName].Rows.Count == 0)
                {
                    Tables[TableName].Columns.Add(new DataColumn(FieldName));
                    object[] r = new object[] { Value };
                    Tables[TableName].Rows.Add(r);
                }
                else
                {
                    // The old values plus the new one are copied out of row 0 before that row is
                    // removed. The row is added back only after the new column exists, so the
                    // array length matches the column count. For example, row ["A"] with new field
                    // "B" = "x" becomes ["A","x"].
                    object[] r = AddRowCell(Tables[TableName].Rows[0], Value);
                    Tables[TableName].Rows.RemoveAt(0);
                    Tables[TableName].Columns.Add(new DataColumn(FieldName));
                    Tables[TableName].Rows.Add(r);
                }
            }
            else
            {
                int coloumIx = Tables[TableName].Columns.IndexOf(FieldName);
                // If the column exists but the table has no rows, a new row is built with a slot
                // for every column and only this field set.
                if (Tables[TableName].Rows.Count == 0)
                {
                    object[] r = new object[Tables[TableName].Columns.Count];
                    r[coloumIx] = Value;
                    Tables[TableName].Rows.Add(r);
                }
                else Tables[TableName].Rows[0][FieldName] = Value;
            }
        }
        /// <summary>
        /// 获取变量数据
        /// </summary>
        /// <param name="NameSpace"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetVariable(string NameSpace,string key)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(NameSpace))
                return null;
            try
            {
                // Any missing table, column or row falls into the catch and returns an empty
                // string. Empty arguments return null instead. A DBNull cell also comes back as ""
                // through ToString.
                return Tables[NameSpace].Rows[0][key].ToString();
            }
            catch (Exception) { return ""; }
        }
        /// <summary>
        /// 设置变量
        /// </summary>
        /// <param name="NameSpace">变量的名称空间</param>
        /// <param name="key">变量的名称</param>
        /// <param name="Value">变量的值</param>
        /// <returns></returns>
        public void SetVariable(string NameSpace,string key,string Value)
        {
            if (string.IsNullOrEmpty(NameSpace) || string.IsNullOrEmpty(key))
                return;
            AddRowValue(NameSpace, key, Value);
        }
        /// <summary>
        /// 读取更多的网站配置参数
        /// </summary>
        /// <param name="XMLPath"></param>
        /// <returns></returns>
        public new void Load(string XMLPath)
        {
            if (string.IsNullOrEmpty(XMLPath))return;
            // Application-relative paths are mapped to physical paths here, so SaveToXml later
            // writes to the same physical file.
            if (XMLPath.StartsWith("~/"))
            {
                XMLPath = HostingEnvironment.MapPath(XMLPath);
            }
            // LoadSuccess becomes true only when the file exists and ReadXml completes. Read
            // errors are swallowed and leave it false.
            if (File.Exists(XMLPath))
            {
                try
                {
                    ReadXml(XMLPath);
                    m_LoadSuccess = true;
                }
                catch { }
            }
            // The path is kept even when the file does not exist, so SaveToXml can create the file
            // later.
            _SettingXMLFile = XMLPath;
            return;
        }
        /// <summary>
        /// 保存到原来的XML文件
        /// </summary>
        public void SaveToXml()
        {
            // If Load was never called, the path is empty and nothing is written.
            if (!string.IsNullOrEmpty(_SettingXMLFile))
            {
                if (_SettingXMLFile.StartsWith("~/"))
                    _SettingXMLFile = System.Web.HttpContext.Current.Server.MapPath(_SettingXMLFile);
                //去掉文件的只读属性
                FunctionKit.CoverReadOnlyFile(_SettingXMLFile);
                WriteXml(_SettingXMLFile);
            }
        }
    }
}
