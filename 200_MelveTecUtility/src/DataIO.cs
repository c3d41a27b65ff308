/*
 * Saves DataSet and DataTable contents as XML files and loads them back. The write methods put the
 * schema inline with the data and skip a null source without writing anything. The read methods
 * first pull the whole file into a string through ReadFileToString, then hand any non-empty text
 * to DataTransform. A missing or empty file yields null rather than an exception, while errors
 * from writing or parsing reach the caller unchanged.
 */
using System;
using System.Text;
using System.Data;
using System.IO;

namespace MelveTec.Utility
{
    public class DataIO
    {
        /// <summary>
        /// 写入文本文件
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="dataSet">数据源</param>
        public static void WriteDataSetToFile(string FileName, DataSet dataSet)
        {
            if (dataSet == null)
            {
                return;
            }
            try
            {
                // WriteSchema embeds the column definitions next to the rows, so a later read can
                // rebuild the column types and not just string values.
                dataSet.WriteXml(FileName, XmlWriteMode.WriteSchema);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 写入文本文件
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="dataTable">数据源</param>
        public static void WriteDataTableToFile(string FileName, DataTable dataTable)
        {
            if (dataTable == null)
            {
                return;
            }
            try
            {
                dataTable.WriteXml(FileName, XmlWriteMode.WriteSchema);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 从文本文件中读取到数据库
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns></returns>
        public static DataSet ReadFileToDataSet(string FileName)
        {
            try
            {                
                string str = ReadFileToString(FileName);
                // A missing file (null) and an empty file both end here with a null result, so
                // callers must check it before use.
                if (!String.IsNullOrEmpty(str))
                {
                    return DataTransform.XmlToDataSet(str);
                }
                return null;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 从文本文件中读取数据到数据表
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns></returns>
        public static DataTable ReadFileToDataTable(string FileName)
        {
            try
            {                
                string str =ReadFileToString(FileName);
                if (!String.IsNullOrEmpty(str))
                {
                    return DataTransform.XmlToDataTable(str);
                }
                return null;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 从文本文件中读取数据到字符串
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns></returns>
        public static string ReadFileToString(string FileName)
        {
            // Checking existence first turns a missing path into a null result instead of a
            // FileNotFoundException; other I/O errors still throw.
            if (!File.Exists(FileName))
                return null;

            string str = File.ReadAllText(FileName, Encoding.UTF8);
            return str;
        }
        /// <summary>
        /// Works like the UTF-8 overload but decodes the file with the encoding the caller passes.
        /// </summary>
        public static string ReadFileToString(string FileName, Encoding enCoding)
        {
            if(!File.Exists(FileName))
                return null;
            string str = File.ReadAllText(FileName, enCoding);
            return str;
        }
    }
    
}
