/*
 * Holds a field name together with a data source kind, which defaults to SQLText, and its SQL
 * text. The constructor rejects null or empty names with ArgumentException.
 */
using System;

namespace MelveTec.EgovInterface.DataProvider
{
    public class CustomField
    {
        private string m_FieldName;
        public string FieldName
        {
            get { return m_FieldName; }
            set { m_FieldName = value; }
        }

        private FiledDataSourceEnum m_DataSourceEnum = FiledDataSourceEnum.SQLText;

        public FiledDataSourceEnum DataSourceEnum
        {
            get { return m_DataSourceEnum; }
            set { m_DataSourceEnum = value; }
        }

        /// <summary>
        /// The name can still be set to null later through the FieldName setter.
        /// </summary>
        public CustomField(string filedName)
        {
            if (string.IsNullOrEmpty(filedName))
                throw new ArgumentException("filedName is null");
            m_FieldName = filedName;
        }
        private string m_SQLText;
        public string SQLText
        {
            get { return m_SQLText; }
            set { m_SQLText = value; }
        }
    }
}
