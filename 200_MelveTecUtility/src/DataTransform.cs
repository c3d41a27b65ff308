/*
 * Converts between ADO.NET DataSet or DataTable objects and XML text that carries an inline
 * schema. The writers serialize into an in-memory stream and read it back as a UTF-8 string, and
 * the readers parse that text back with the schema applied, so output from one side can be read by
 * the other. The writers return an empty string for null or row-less input, and the readers return
 * null for null or empty text.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;

namespace MelveTec.Utility
{
	/// <summary>
	/// DataTransform描述
	/// </summary>
	public class DataTransform
	{
        /// <summary>
        /// Prepended by XmlToDataSet to any text that does not already begin with an XML
        /// declaration.
        /// </summary>
        public static string XmlDeclare = "<?xml version=\"1.0\" standalone=\"yes\" ?> ";

        /// <summary>
        /// 根据DataSet返回XML文本
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="DataSetName"></param>
        /// <returns>DataSetXML文本</returns>
        public static string DataSetToXml(DataSet dataSet, string DataSetName)
        {
            // Null input or a DataSet with zero tables yields an empty string, not null.
            if (dataSet == null || dataSet.Tables.Count == 0) return "";

            // Set to true as soon as any table has at least one row, so the loop stops at the
            // first non-empty table.
            bool isEmpt = false;
            foreach (DataTable dt in dataSet.Tables)
            {
                if (dt.Rows.Count > 0)
                {
                    isEmpt = true;
                    break;
                }
            }

            // Only when every table has zero rows is the result empty, so tables with rows are
            // written together with any empty sibling tables.
            if (!isEmpt) return "";

            if (!string.IsNullOrEmpty(DataSetName))
            {
                // Renames the caller's DataSet in place, so the new name persists after the call
                // and becomes the XML root element name.
                dataSet.DataSetName = DataSetName;
            }

            Stream stream = new MemoryStream();
            // WriteSchema embeds the schema so XmlToDataSet can rebuild column types with
            // ReadSchema.
            dataSet.WriteXml(stream, System.Data.XmlWriteMode.WriteSchema);
            // The write leaves the position at the end, so it must be rewound or ReadToEnd would
            // return nothing.
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
            string xmlString = sr.ReadToEnd();
            return xmlString;
        }

        /// <summary>
        /// 根据DataSet返回XML文本
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns>DataSetXML文本</returns>
        public static string DataSetToXml(DataSet dataSet)
        {
            return DataSetToXml(dataSet, null);
        }
	
        /// <summary>
        /// 返回DataTable的XML文本
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="DataTableName"></param>
        /// <returns>DataTableXML文本</returns>
        public static string DataTableToXml(DataTable dataTable, string DataTableName)
        {
            // Unlike the DataSet overload, a table with zero rows yields an empty string here even
            // if its schema is set.
            if (dataTable == null || dataTable.Rows.Count == 0) return "";
            if (!string.IsNullOrEmpty(DataTableName))
            {
                // Changes the caller's table name in place, and the XML element names follow it.
                dataTable.TableName = DataTableName;
            }
            Stream stream = new MemoryStream();
            dataTable.WriteXml(stream, System.Data.XmlWriteMode.WriteSchema);
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
            string xmlString = sr.ReadToEnd();
            return xmlString;
        }

        /// <summary>
        /// 返回DataTable的XML文本
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns>DataTableXML文本</returns>
        public static string DataTableToXml(DataTable dataTable)
        {
            return DataTableToXml(dataTable, null);
        }

        /// <summary>
        /// Xml转DataSet
        /// </summary>
        /// <param name="XmlText">xml文本</param>
        /// <returns>返回DataSet</returns>
        public static DataSet XmlToDataSet(string XmlText)
        {
            if (string.IsNullOrEmpty(XmlText)) return null;
            // The prefix check ignores case, for example "<?XML" counts as declared, and anything
            // else gets XmlDeclare and a line break in front.
            if (!XmlText.StartsWith("<?xml", StringComparison.CurrentCultureIgnoreCase))
                XmlText = XmlDeclare + "\r\n" + XmlText;
            TextReader strReader = new StringReader(XmlText);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Refusing DTDs and clearing the resolver keeps the parser from expanding DTD entities
            // or loading external resources named in the text.
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            XmlReader xmlReader = XmlReader.Create(strReader, settings);
            DataSet sDataSet = new DataSet();
            // ReadSchema applies any inline schema, matching the WriteSchema output of the methods
            // above.
            sDataSet.ReadXml(xmlReader, System.Data.XmlReadMode.ReadSchema);
            return sDataSet;
		}

		/// <summary>
		/// XML转DataTable
		/// </summary>
		/// <param name="XmlText">xml文本</param>
		/// <returns>返回DataTable</returns>
		public static DataTable XmlToDataTable(string XmlText)
		{
			if(string.IsNullOrEmpty(XmlText)) return null;
			
			// XmlToDataSet either returns a DataSet or throws for non-empty text, so the null
			// check here only guards the zero-table case.
			DataSet ds = XmlToDataSet(XmlText);
			if(ds!=null && ds.Tables.Count>0)
			{
				// Only the first table is returned, and any further tables in the XML are dropped.
				return ds.Tables[0];			
			}
			return null;
		}
	}
}
