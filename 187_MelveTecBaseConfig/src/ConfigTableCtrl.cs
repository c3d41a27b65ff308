/*
 * Reads and writes named settings in the FWSETTING table under one fixed catalog, WebConfig,
 * through BaseDataHelper calls for the configured server type. GetValue, SetValue and DeleteValue
 * each handle a single row keyed by name, and SetValue first counts matching rows to choose
 * between UPDATE and INSERT. A whole DataSet is kept as XML text in the row named ConfigXML, and
 * GetConfigXmlData and SetConfigXmlData pair Serialize and Deserialize with GetValue and SetValue.
 * GetAllConfig loads every row of the catalog into a name-to-value Hashtable, holds it in a static
 * field and reuses it until a refresh is asked for.
 */
using System;
using System.Text;
using MelveTec.DBBase;
using System.IO;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.Collections; 

namespace MelveTec.BaseConfig
{
    /// <summary>
    /// ConfigTableCtrl 的摘要说明。
    /// </summary>
    internal class ConfigTableCtrl
    {
        
        private string m_ConnectString;
        /// <summary>
        /// Every query below is limited to this catalog value, so rows of other catalogs in
        /// FWSETTING are never read or changed here.
        /// </summary>
        private string m_Catalog = "WebConfig";
        /// <summary>
        /// Name of the row whose keyvalue holds the serialized DataSet; it goes through GetValue
        /// and SetValue like any other key.
        /// </summary>
        private string m_KeyConfigXml = "ConfigXML";
        private DataServerType m_DataSvrtype; 

        /// <summary>
        /// 构造函数 传入连接字符串
        /// </summary>
        /// <param name="ConnectString"></param>
        /// <param name="DBType"></param>
        public ConfigTableCtrl(string ConnectString, DataServerType DBType)
        {
            m_ConnectString = ConnectString;
            m_DataSvrtype = DBType;         
        }

        #region 公共方法

        /// <summary>
        /// 从系统配置表中取得值
        /// </summary>
        /// <param name="Key">对应键值</param>
        /// <returns></returns>
        public string GetValue(string Key)
        {
            if (!string.IsNullOrEmpty(Key))
            {
                // The key is pasted between quotes in the SQL below, so apostrophes are removed
                // first; a key "a'b" is looked up as "ab".
                Key = Key.Replace("'", "");

                string strSql = " SELECT keyvalue FROM  FWSETTING WHERE catalog = '" + m_Catalog + "' AND name='" + Key + "'";
                object obj = BaseDataHelper.ExecuteScalarBase(m_DataSvrtype, strSql, m_ConnectString, null);
                // Null means no row and DBNull means a row whose keyvalue is NULL; both give null
                // below, as does a null or empty key.
                if (obj != null && obj != DBNull.Value)
                {
                    return obj.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="value"></param>
        /// <param name="Description"></param>
        /// <returns></returns>
        public bool SetValue(string Key, string value, string Description)
        {
            if (!string.IsNullOrEmpty(Key))
            {
                // Stripped the same way as in GetValue, and this stripped key is the one bound to
                // pname, so the stored name matches later lookups.
                Key = Key.Replace("'", "");

                // The count decides the statement: any count above zero updates the existing row,
                // otherwise a new row is inserted.
                string strSql = " SELECT Count(*) FROM  FWSETTING WHERE catalog = '" + m_Catalog + "' AND name='" + Key + "'";
                object obj = BaseDataHelper.ExecuteScalarBase(m_DataSvrtype, strSql, m_ConnectString, null);

                // Each placeholder text comes from GetAdaptParameter for the server type, while
                // AddQueryParameterValue below takes the bare name, so the four names must match
                // between both sets of calls.
                string pparavalue = BaseDataHelper.GetAdaptParameter("pvalue", m_DataSvrtype);
                string pDescription = BaseDataHelper.GetAdaptParameter("pDescription", m_DataSvrtype);
                string ppparaname = BaseDataHelper.GetAdaptParameter("pname", m_DataSvrtype);
                string pCatalog = BaseDataHelper.GetAdaptParameter("pcatalog", m_DataSvrtype);

                BaseTableClass.TblStru tbls = new BaseTableClass.TblStru(m_DataSvrtype);

                tbls.AddQueryParameterValue("pvalue", value);
                tbls.AddQueryParameterValue("pDescription", Description);
                tbls.AddQueryParameterValue("pcatalog", m_Catalog);
                tbls.AddQueryParameterValue("pname", Key);
               

                strSql = "";
                if (obj != null && Convert.ToInt32(obj) > 0)
                {
                    strSql = " UPDATE FWSETTING SET keyvalue=" + pparavalue + ",Description=" + pDescription + " WHERE catalog = " + pCatalog + " AND name=" + ppparaname;
                }
                else
                {
                    strSql = " INSERT INTO FWSETTING (catalog,name,keyvalue,Description) values(" + pCatalog + ", " + ppparaname + "," + pparavalue + "," + pDescription + ")";
                }

                // True when at least one row was affected; the UPDATE changes every row with this
                // catalog and name, not just one.
                int iRet = BaseDataHelper.ExecuteNonQuery(m_DataSvrtype, strSql, m_ConnectString, null, tbls.Parameters);
                return iRet > 0;
            }
            else  return false; 
        }

        /// <summary>
        /// 删除设置
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool DeleteValue(string Key)
        {
            // Unlike GetValue and SetValue, the name is bound without removing apostrophes, and a
            // null key is sent as an empty string rather than refused; the result is true when at
            // least one row was deleted.
            string ppparaname = BaseDataHelper.GetAdaptParameter("pname", m_DataSvrtype);
            string pCatalog = BaseDataHelper.GetAdaptParameter("pcatalog", m_DataSvrtype);
            BaseTableClass.TblStru tbls = new BaseTableClass.TblStru(m_DataSvrtype);
            tbls.AddQueryParameterValue("pcatalog", m_Catalog);
            tbls.AddQueryParameterValue("pname", Key ?? "");
            string strSql = " DELETE FROM FWSETTING WHERE catalog = " + pCatalog + " AND name=" + ppparaname;
            int iRet = BaseDataHelper.ExecuteNonQuery(m_DataSvrtype, strSql, m_ConnectString, null, tbls.Parameters);
            return iRet > 0;
        }

        /// <summary>
        /// 取数据库中的XML数据
        /// </summary>
        /// <returns></returns>
        public DataSet GetConfigXmlData()
        {
            // A missing or empty ConfigXML row makes GetValue return null, and Deserialize then
            // returns null rather than an empty DataSet.
            string strData = GetValue(m_KeyConfigXml);
            return Deserialize(strData);
        }

        /// <summary>
        /// 设置数据库中的XML数据
        /// </summary>
        /// <param name="ds"></param>
        public void SetConfigXmlData(DataSet ds)
        {
            string strData = Serialize(ds);
            // A null DataSet serializes to null, so nothing is written; the description is always
            // saved as empty, replacing any earlier one.
            if (!string.IsNullOrEmpty(strData))
            {
                SetValue(m_KeyConfigXml, strData, "");
            }
        }

        /// <summary>
        /// 得到所有配置
        /// </summary>
        /// <returns></returns>
        public Hashtable GetAllConfig()
        {
            return GetAllConfig(false);
        }

        /// <summary>
        /// 得到所有配置
        /// </summary>
        /// <returns></returns>
        public Hashtable GetAllConfig(bool bRefresh)
        {
            // The cache is returned whenever it exists and no refresh is asked for, so changes
            // made through SetValue or DeleteValue appear here only after a call with bRefresh
            // true.
            if (m_HashConfigTable != null && !bRefresh)
            {
                return m_HashConfigTable;
            }

            string strSql = " SELECT * FROM FWSETTING WHERE catalog = '" + m_Catalog + "'";           
            DataSet ds = BaseDataHelper.ExecuteQuery(m_DataSvrtype, strSql, m_ConnectString, "A");
            // With zero rows null is returned and the previous cache stays as it was.
            // Hashtable.Add throws on a repeated name, so two rows with the same name in this
            // catalog make the whole load fail.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                Hashtable hash = new Hashtable();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    hash.Add(Convert.ToString(dr["name"]), Convert.ToString(dr["keyvalue"]));
                }
                m_HashConfigTable = hash;
                return hash;
            }
            return null;
        }
        #endregion


        #region 私有方法

        /// <summary>
        /// Static, so one cache serves every instance, whatever connection string or server type
        /// that instance was built with.
        /// </summary>
        private static Hashtable m_HashConfigTable;

        #region  DataSet的XML序列化和反序列化

        ///   <summary>   
        ///   将Xml字符串反序列化为DataSet
        ///   </summary>   
        ///   <param   name="XmlString">Xml字符串</param>   
        ///   <returns>DataSte</returns>   
        private DataSet Deserialize(string XmlString)
        {
            if (!string.IsNullOrEmpty(XmlString))
            {
                // The text is turned into UTF-8 bytes so that XmlReader can read it from a stream.
                byte[] sdata = System.Text.Encoding.UTF8.GetBytes(XmlString);
                MemoryStream mystream = new MemoryStream(sdata);

                DataSet myDataSet = new DataSet();
                XmlReaderSettings settings = new XmlReaderSettings();
                // A document that carries a DTD is rejected with an XmlException, and no external
                // resources are fetched while reading.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(mystream, settings))
                {
                    // Auto mode uses an inline schema when one is present and otherwise infers
                    // tables and columns from the elements.
                    myDataSet.ReadXml(reader, XmlReadMode.Auto);
                }
                return myDataSet;
            }
            else return null;
        }

        ///   <summary>
        ///   将DataSet序列化为Xml格式的字符串
        ///   </summary>
        ///   <param   name="XmlDs">要序列化的DataSet</param>
        ///   <returns>Xml字符串</returns>
        private string Serialize(DataSet XmlDs)
        {
            if (XmlDs != null)
            {
                MemoryStream mystream = new MemoryStream();
                // WriteXml(Stream) writes the data without an inline schema, so reading it back
                // depends on the inference in Deserialize.
                XmlDs.WriteXml(mystream);

                string XmlString = System.Text.Encoding.UTF8.GetString(mystream.ToArray());
                return XmlString;
            }
            else return null;
        }
        #endregion

        #endregion
    }
}
