using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;

namespace Plug.Xml2Ds
{
    /// <summary>
    /// A data source described in an XML file (109's water analysis: WaterAnalysisDatasourceForCommon.xml), read
    /// into a DataSet: the file's root holds DataSource elements, each named by its name attribute (realtime,
    /// history) with the children ConnectionString (empty: the program's ConnectionString setting), StoreType
    /// (row or column), StationNameField, ItemNameField, ItemValueField and Sql, whose @names are filled from
    /// the values given to DBOperSQL.
    /// </summary>
    public class ToDataSet
    {
        public DataSourceInfo info;

        public ToDataSet(string configFile, string name)
        {
            XElement source = XDocument.Load(configFile).Root.Elements("DataSource")
                .First(e => (string)e.Attribute("name") == name);
            info = new DataSourceInfo
            {
                ConnectionString = (string)source.Element("ConnectionString") ?? "",
                StoreType = (string)source.Element("StoreType") ?? "",
                StationNameField = (string)source.Element("StationNameField") ?? "",
                ItemNameField = (string)source.Element("ItemNameField") ?? "",
                itemValueField = (string)source.Element("ItemValueField") ?? "",
                Sql = (string)source.Element("Sql") ?? ""
            };
        }

        public string DBConn(DataSourceInfo source)
        {
            return string.IsNullOrEmpty(source.ConnectionString) ? ConfigurationManager.AppSettings["ConnectionString"] : source.ConnectionString;
        }

        public DataSet DBOperSQL(Hashtable values)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(DBConn(info)))
            using (SqlCommand cmd = new SqlCommand(info.Sql, conn))
            {
                foreach (DictionaryEntry value in values)
                {
                    if (info.Sql.Contains("@" + value.Key))
                    {
                        cmd.Parameters.AddWithValue("@" + value.Key, value.Value);
                    }
                }
                new SqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }

    public class DataSourceInfo
    {
        public string ConnectionString;
        public string StoreType;
        public string StationNameField;
        public string ItemNameField;
        public string itemValueField;
        public string Sql;
    }
}
