/*
 * Answers attribute and spatial queries against one SQL Server table, using a JSON ".table" file
 * that the constructor loads into layerInfo. QueryIds reads record ids; when a geometry is given,
 * it keeps only rows whose decoded shape intersects it. Query passes those ids to QueryByIds,
 * which bulk-copies them into a uniquely named scratch table, joins that table to the data table,
 * builds each feature's geometry and typed attributes, then drops the scratch table. QueryGeometry
 * returns id-plus-shape features, GetDataFldValues samples distinct values of one column, and
 * GetMediaFileList lists the files kept on disk for a record. Every query method reads layerInfo
 * without a null check, so it needs the constructor to have found a non-empty configuration file.
 */
using CityServer.DataTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.IO;

namespace CityServer.Lawer.GISServer10
{
    /// <summary>
    /// Each instance is bound to one map server's table configuration; every query opens its own
    /// connections, and layerInfo is the only state the methods share.
    /// </summary>
    public class CivTableDataLayerOper
    {
        /// <summary>
        /// Deserialized layer configuration: table name and connection settings, field list,
        /// object-id field, geometry field names and geometry type. It stays null when the file is
        /// missing or empty.
        /// </summary>
        public CivTableDataLayerInfo layerInfo;
        public CivTableDataLayerOper(String mapServerName)
        {
            // For mapServerName "roads", the file read is
            // ConfigCenter/<SolutionName>/MapServers/roads.table.
            string tableFile = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "MapServers", mapServerName + ".table");
            if (File.Exists(tableFile))
            {
                string fileContent = "";
                using (FileStream fs = File.OpenRead(tableFile))
                {
                    using (StreamReader streamReader = new StreamReader(fs))
                    {
                        fileContent = streamReader.ReadToEnd();
                    }
                }
                // An empty file skips deserialization, so layerInfo stays null, just as when the
                // file does not exist.
                if (!String.IsNullOrEmpty(fileContent))
                {
                    layerInfo = JsonConvert.DeserializeObject<CivTableDataLayerInfo>(fileContent);
                }
            }
        }

        /// <summary>
        /// 条件与范围选中的记录（QueryIds、QueryByIds），只留outFields（逗号分隔；空或*为全部）中的字段
        /// </summary>
        public FeatureSet Query(Geometry geometry, string where, string outFields)
        {
            // QueryByIds is only called with at least one id; with no match, the result is an
            // empty feature list that carries the same layer metadata, with all configured fields.
            List<long> ids = QueryIds(geometry, where);
            FeatureSet featureSet = ids.Count > 0 ? QueryByIds(string.Join(",", ids)) : new FeatureSet()
            {
                layerName = layerInfo.name,
                displayFieldName = layerInfo.objectIdFieldName,
                fieldAliases = layerInfo.fields.ToDictionary(f => f.name, f => f.alias),
                fields = layerInfo.fields,
                geometryType = layerInfo.geometryType,
                features = new List<Feature>()
            };
            // An empty value or "*" keeps every field. For outFields " name , area ", names
            // becomes ["name","area"], and both the field list and each feature's attributes
            // shrink to those two. Matching is exact and case-sensitive, and names the layer lacks
            // are ignored.
            if (!string.IsNullOrEmpty(outFields) && outFields.Trim() != "*")
            {
                List<string> names = outFields.Split(',').Select(n => n.Trim()).ToList();
                featureSet.fields = featureSet.fields.Where(f => names.Contains(f.name)).ToList();
                // Aliases are rebuilt from the filtered field list so both stay in step.
                featureSet.fieldAliases = featureSet.fields.ToDictionary(f => f.name, f => f.alias);
                foreach (Feature ft in featureSet.features)
                {
                    ft.attributes = ft.attributes.Where(a => names.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
                }
            }
            return featureSet;
        }

        /// <summary>
        /// Returns ids in the order the reader yields them. The geometry test runs in memory, row
        /// by row, after SQL has applied only the where clause. With a null geometry, every row
        /// passing the where clause is returned.
        /// </summary>
        public List<long> QueryIds(Geometry geometry, string where)
        {
            List<long> objectIds = new List<long>();
            string connectionString = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            connectionString = string.Format(connectionString, new object[] { layerInfo.dataSource.ip, layerInfo.dataSource.dbName, layerInfo.dataSource.userId, layerInfo.dataSource.password });
            string textCommand = string.Empty;
            if (geometry != null)
            {
                // geometryFieldNames is inserted verbatim, so a value like "x,y" selects both
                // coordinate columns that GetGeometry later reads.
                textCommand = string.Format("select {0},{1} from {2}", layerInfo.objectIdFieldName, layerInfo.geometryFieldNames, layerInfo.dataSource.tableName);
            }
            else
            {
                textCommand = string.Format("select {0} from {1}", layerInfo.objectIdFieldName, layerInfo.dataSource.tableName);
            }
            if (!String.IsNullOrEmpty(where))
            {
                // The where text is appended verbatim after " where ", so it must be valid T-SQL
                // over this table's columns.
                textCommand += " where " + where;
            }
            using (SqlConnection sc = new SqlConnection(connectionString))
            {
                sc.Open();
                using (SqlCommand sm = sc.CreateCommand())
                {
                    sm.CommandText = textCommand;
                    using (SqlDataReader dr = sm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                           
                            if (geometry != null)
                            {
                                Geometry geo = GetGeometry(dr);
                                if (geometry.intersects(geo))
                                {
                                    // The id goes through ToString and long.Parse, so any numeric
                                    // column type the reader returns is accepted.
                                    objectIds.Add(long.Parse(dr[layerInfo.objectIdFieldName].ToString()));
                                }
                            }
                            else
                            {
                                objectIds.Add(long.Parse(dr[layerInfo.objectIdFieldName].ToString()));
                            }
                        }                        
                    }
                }
            }
            return objectIds;
        }

        /// <summary>
        /// objectIds is a comma-separated list of integers such as "3,7,12". Only rows whose id
        /// appears in it are returned, with all configured fields. Any failure in preparing the
        /// scratch table yields the metadata with an empty feature list.
        /// </summary>
        public FeatureSet QueryByIds(string objectIds)
        {
            FeatureSet featureSet = new FeatureSet();
            featureSet.layerId = 0;
            featureSet.layerName = layerInfo.name;
            featureSet.displayFieldName = layerInfo.objectIdFieldName;
            featureSet.fieldAliases = new Dictionary<string, string>();
            string err = "";
            string sqlWhere = string.Empty;
            Field idField = null;
            DataTable dtobj=new DataTable();
            // Builds the select list of every configured column (for fields a, b it becomes "a,b"
            // after the trailing comma is trimmed) and the alias map. A duplicate field name in
            // the configuration makes Dictionary.Add throw.
            foreach (Field fld in layerInfo.fields)
            {
                featureSet.fieldAliases.Add(fld.name, fld.alias);
                sqlWhere += fld.name + ",";
                if (fld.name == layerInfo.objectIdFieldName)
                {
                    idField = fld;                   
                }
            }
            sqlWhere = sqlWhere.TrimEnd(',');
            featureSet.fields = layerInfo.fields;
            featureSet.geometryType = layerInfo.geometryType;
            featureSet.features = new List<Feature>();
            string connectionString = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            connectionString = string.Format(connectionString, new object[] { layerInfo.dataSource.ip, layerInfo.dataSource.dbName, layerInfo.dataSource.userId, layerInfo.dataSource.password });
            // The name is "relationshipTmp" plus 32 hex digits from a new Guid, so concurrent
            // calls each get their own table.
            string tmpTable = "relationshipTmp" + Guid.NewGuid().ToString("N");
            // The join has no ORDER BY, so row order is whatever the server returns. An id listed
            // twice is inserted twice, so its record comes back twice.
            string textCommand = string.Format("select {0}, {1} from {2} t join {4} t1 on t.{3} = t1.objectId", sqlWhere, layerInfo.geometryFieldNames, layerInfo.dataSource.tableName, layerInfo.objectIdFieldName, tmpTable);
            // A leftover table of the same name is dropped first; if that drop reports an error,
            // the method returns without features.
            if (DataBaseHelper.ExistTable(tmpTable,connectionString,out err))
            {
                string sql = "drop table " + tmpTable;
                DataBaseHelper.ExecuteNonQuery(sql, connectionString, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    err = "删除临时表失败：" + err;
                    return featureSet;
                }
            }
            #region 加载objectId临时表
            // Every entry is parsed with Convert.ToInt64, so a non-numeric entry throws here,
            // before any database work.
            dtobj.Columns.Add("objectId", typeof(Int32));
            string[] ids = objectIds.Split(',');
            foreach (string val in ids)
            {
                DataRow dr = dtobj.NewRow();
                dr["objectId"] = Convert.ToInt64(val);
                dtobj.Rows.Add(dr);
            }
            
            // Creating the table and loading the ids share one try block; on any exception, the
            // method tries to drop the table and returns without features.
            try
            {
                using (SqlConnection sc1 = new SqlConnection(connectionString))
                {
                    sc1.Open();
                    using (SqlCommand sm1 = sc1.CreateCommand())
                    {                        
                        // A regular table rather than a #temporary one is used, because the join
                        // below runs on a second connection that a session-scoped temp table would
                        // not be visible to.
                        sm1.CommandText = "create table " + tmpTable + @"(
                                                            [objectId] [int] NULL
                                                        )";
                        sm1.ExecuteNonQuery();
                        if (dtobj.Rows.Count > 0)
                        {
                            SqlBulkCopy sqlBC = new SqlBulkCopy(sc1);
                            sqlBC.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", tmpTable);
                            foreach (DataColumn col in dtobj.Columns)
                            {
                                sqlBC.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                            }
                            // BatchSize equals the row count, so all ids go in one batch, with a
                            // 600-second timeout.
                            sqlBC.BatchSize = dtobj.Rows.Count;
                            sqlBC.BulkCopyTimeout = 600;
                            sqlBC.WriteToServer(dtobj);                                                                        
                        }
                    }                
                }
            }
            catch (Exception)
            {
                DataBaseHelper.ExecuteNonQuery("drop table " + tmpTable, connectionString, out err);
                return featureSet;
            }
            #endregion
            using (SqlConnection sc = new SqlConnection(connectionString))
            {
                sc.Open();
                using (SqlCommand sm = sc.CreateCommand())
                {
                    sm.CommandText = textCommand;
                    using (SqlDataReader dr = sm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Feature ft = new Feature();
                            try
                            {
                                // Geometry decoding follows the same rules as GetGeometry. Any
                                // exception in it is swallowed and leaves ft.geometry null, while
                                // the attributes are still filled in below.
                                if (layerInfo.geometryType == "civGeometryPoint")
                                {
                                    // A point comes either from two columns named in "x,y" or from
                                    // one text column holding "x,y"; for "120.5,30.25", x is 120.5
                                    // and y is 30.25.
                                    if (layerInfo.geometryFieldNames.IndexOf(',') != -1)
                                    {
                                        string[] fields = layerInfo.geometryFieldNames.Split(',');
                                        string x = dr[fields[0]].ToString();
                                        string y = dr[fields[1]].ToString();
                                        ft.geometry = new MapPoint()
                                        {
                                            x = double.Parse(x),
                                            y = double.Parse(y)
                                        };
                                    }
                                    else
                                    {
                                        string xy = dr[layerInfo.geometryFieldNames].ToString();
                                        string[] XY = xy.Split(',');
                                        ft.geometry = new MapPoint()
                                        {
                                            x = double.Parse(XY[0]),
                                            y = double.Parse(XY[1])
                                        };
                                    }
           
                                }
                                else if (layerInfo.geometryType == "civGeometryPolygon")
                                {
                                    // A binary column is decoded by buildPolygon; otherwise the
                                    // text is treated as polygon JSON.
                                    if (dr[layerInfo.geometryFieldNames].GetType().Name == "Byte[]")
                                    {
                                        ft.geometry = buildPolygon((byte[])dr[layerInfo.geometryFieldNames]);
                                    }
                                    else{
                                        string jsonGeometry = dr[layerInfo.geometryFieldNames].ToString();
                                        if (jsonGeometry.IndexOf('*') != -1)
                                        {
                                            // Text from the first '*' on is dropped, so
                                            // "{...}*tail" parses as "{...}". If nothing remains,
                                            // geometry stays null.
                                            jsonGeometry = jsonGeometry.Substring(0, jsonGeometry.IndexOf('*'));
                                        }
                                        if (!String.IsNullOrEmpty(jsonGeometry))
                                        {
                                            ft.geometry = Polygon.fromJSON(jsonGeometry);
                                        }
                                    }
                                    
                                }
                            }
                            catch { }
                            // Attributes follow the configured field type. Date, GUID, string and
                            // unknown types become text, with NULL as an empty string. Double,
                            // single and the integer kinds become null for NULL; otherwise they
                            // are parsed from the value's text. This parsing is outside the try,
                            // so a bad value throws out of the method.
                            ft.attributes = new Dictionary<string, object>();
                            foreach (Field fld in layerInfo.fields)
                            {
                                switch (fld.type)
                                {
                                    case "civFieldTypeDate":
                                    case "civFieldTypeGUID":
                                    case "civFieldTypeString":
                                        ft.attributes.Add(fld.name, dr[fld.name].ToString());
                                        break;
                                    case "civFieldTypeDouble":
                                        ft.attributes.Add(fld.name, dr[fld.name] == DBNull.Value ? (object)null : double.Parse(dr[fld.name].ToString()));
                                        break;
                                    case "civFieldTypeSingle":
                                        ft.attributes.Add(fld.name, dr[fld.name] == DBNull.Value ? (object)null : float.Parse(dr[fld.name].ToString()));
                                        break;
                                    case "civFieldTypeElemID":
                                    case "civFieldTypeOID":
                                    case "civFieldTypeGlobalID":
                                    case "civFieldTypeInteger":
                                    case "civFieldTypeSmallInteger":
                                        ft.attributes.Add(fld.name, dr[fld.name] == DBNull.Value ? (object)null : int.Parse(dr[fld.name].ToString()));
                                        break;
                                    default:
                                        ft.attributes.Add(fld.name, dr[fld.name].ToString());
                                        break;
                                }
                            }
                            featureSet.features.Add(ft);
                        }                        
                    }
                    // The reader's using block has closed it, so the same command can be reused to
                    // drop the scratch table.
                    sm.CommandText = "drop table " + tmpTable;
                    sm.ExecuteNonQuery();
                }
            }
            return featureSet;
        }

        /// <summary>
        /// Returns at most 100 distinct values of one column, in no set order, as the raw objects
        /// the provider gives (DBNull for NULL). The name is bracket-quoted for SQL but read back
        /// unquoted from the reader.
        /// </summary>
        public List<object> GetDataFldValues(string fieldName)
        {
            List<object> values = new List<object>();
            string connectionString = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            connectionString = string.Format(connectionString, new object[] { layerInfo.dataSource.ip, layerInfo.dataSource.dbName, layerInfo.dataSource.userId, layerInfo.dataSource.password });
            string textCommand = string.Format("select distinct top 100 {0} from {1}", QuoteIdentifier(fieldName), layerInfo.dataSource.tableName);
            using (SqlConnection sc = new SqlConnection(connectionString))
            {
                sc.Open();
                using (SqlCommand sm = sc.CreateCommand())
                {
                    sm.CommandText = textCommand;
                    using (SqlDataReader dr = sm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            values.Add(dr[fieldName]);
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Like QueryIds, but each match is returned as a feature holding only an "objectId"
        /// attribute (a long) and its decoded geometry. Rows whose geometry decodes to null are
        /// dropped, with or without a filter geometry.
        /// </summary>
        public List<Feature> QueryGeometry(Geometry geometry, string where)
        {
            List<Feature> objectIds = new List<Feature>();
            string connectionString = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            connectionString = string.Format(connectionString, new object[] { layerInfo.dataSource.ip, layerInfo.dataSource.dbName, layerInfo.dataSource.userId, layerInfo.dataSource.password });
            string textCommand = string.Empty;
            textCommand = string.Format("select {0},{1} from {2}", layerInfo.objectIdFieldName, layerInfo.geometryFieldNames, layerInfo.dataSource.tableName);
            if (!String.IsNullOrEmpty(where))
            {
                textCommand += " where " + where;
            }
            using (SqlConnection sc = new SqlConnection(connectionString))
            {
                sc.Open();
                using (SqlCommand sm = sc.CreateCommand())
                {
                    sm.CommandText = textCommand;
                    using (SqlDataReader dr = sm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            if (geometry != null)
                            {
                                Geometry geo = GetGeometry(dr);
                                if (geo == null)
                                    continue;
                                if (geometry.intersects(geo))
                                {
                                    
                                    Feature ft = new Feature();
                                    ft.attributes = new Dictionary<string, object>();
                                    ft.attributes.Add("objectId", long.Parse(dr[layerInfo.objectIdFieldName].ToString()));
                                    ft.geometry = geo;
                                    objectIds.Add(ft);
                                }
                            }
                            else
                            {
                                Feature ft = new Feature();
                                ft.attributes = new Dictionary<string, object>();
                                ft.attributes.Add("objectId", long.Parse(dr[layerInfo.objectIdFieldName].ToString()));
                                ft.geometry = GetGeometry(dr);
                                if (ft.geometry != null)
                                {
                                    objectIds.Add(ft);
                                }
                            }
                        }
                    }
                }
            }
            return objectIds;
        }

        /// <summary>
        /// Files live under CityTemp/&lt;SolutionName&gt;/WebData\TableData/&lt;layer
        /// name&gt;/&lt;objectId&gt;. A missing folder gives an empty list. Only top-level files
        /// are listed, and hidden ones are skipped.
        /// </summary>
        public List<MediaFileInfo> GetMediaFileList(string objectId)
        {
            List<MediaFileInfo> mediaFiles = new List<MediaFileInfo>();
            string mediaFilePath = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, @"WebData\TableData", layerInfo.name, objectId);
            if (!Directory.Exists(mediaFilePath))
            {
                return mediaFiles;
            }
            DirectoryInfo dir = new DirectoryInfo(mediaFilePath);
            FileInfo[] files = dir.GetFiles();
            string siteFilePath = "WebData/TableData/" + layerInfo.name + "/" + objectId;
            foreach (FileInfo fi in files)
            {
                if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    continue;
                }                
                MediaFileInfo mFile = new MediaFileInfo();
                mFile.name = fi.Name;
                // Sizes use 1024 steps, rounded to three decimals: 500 gives "500Bytes", 1536
                // gives "1.5KB", 3145728 gives "3MB". Numbers are formatted with the current
                // culture.
                if (fi.Length < 1024)
                    mFile.size = fi.Length + "Bytes";
                else if (fi.Length >= 1024 && fi.Length < 1024 * 1024)
                    mFile.size = Math.Round(fi.Length / 1024.0, 3) + "KB";
                else if (fi.Length >= 1024 * 1024 && fi.Length < 1024 * 1024 * 1024)
                    mFile.size = Math.Round(fi.Length / 1024.0 / 1024.0, 3) + "MB";
                else
                    mFile.size = Math.Round(fi.Length / 1024.0 / 1024.0 / 1024.0, 3) + "GB";
                // Creation time is local time in a fixed 24-hour format.
                mFile.createTime = fi.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
                // Paths are site-relative with forward slashes. A thumbnail is reported only when
                // a file of the same name exists in the "thumbnail" subfolder.
                mFile.filePath = siteFilePath +"/"+ fi.Name;
                if (File.Exists(Path.Combine(mediaFilePath, "thumbnail", fi.Name)))
                {
                    mFile.thumbnailImage = siteFilePath + "/thumbnail/" + fi.Name;
                }
                mediaFiles.Add(mFile);
            }
            return mediaFiles;
        }

        /// <summary>
        /// Decodes the current row's shape. It returns null for a geometry type other than point or
        /// polygon, for point text that fails to parse, and for empty polygon text. Exceptions from
        /// the polygon branch are not caught here and reach the caller.
        /// </summary>
        private Geometry GetGeometry(System.Data.Common.DbDataReader reader)
        {
            Geometry geo = null;
            if (layerInfo.geometryType == "civGeometryPoint")
            {
                if (layerInfo.geometryFieldNames.IndexOf(',') != -1)
                {
                    string[] fields = layerInfo.geometryFieldNames.Split(',');
                    string x = reader[fields[0]].ToString();
                    string y = reader[fields[1]].ToString();
                    try
                    {                        
                        geo = new MapPoint()
                        {
                            x = double.Parse(x),
                            y = double.Parse(y)
                        };
                    }
                    catch { }
                }
                else
                {
                    string xy = reader[layerInfo.geometryFieldNames].ToString();
                    string[] XY = xy.Split(',');
                    try
                    {
                        geo = new MapPoint()
                        {
                            x = double.Parse(XY[0]),
                            y = double.Parse(XY[1])
                        };
                    }
                    catch { }
                }
            }
            else if (layerInfo.geometryType == "civGeometryPolygon")
            {
                if (reader[layerInfo.geometryFieldNames].GetType().Name == "Byte[]")
                {
                    geo = buildPolygon((byte[])reader[layerInfo.geometryFieldNames]);
                }
                else
                {
                    string jsonGeometry = reader[layerInfo.geometryFieldNames].ToString();
                    if (jsonGeometry.IndexOf('*') != -1)
                    {
                        jsonGeometry = jsonGeometry.Substring(0, jsonGeometry.IndexOf('*'));
                    }
                    if (!String.IsNullOrEmpty(jsonGeometry))
                    {
                        geo = Polygon.fromJSON(jsonGeometry);
                    }
                }
            }
            return geo;
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]".
        /// </summary>
        internal static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Reads the bytes as consecutive pairs of 8-byte doubles in machine byte order, building
        /// one ring of x,y points. For example, 32 bytes give two points, and an empty array gives
        /// one empty ring. A tail too short for a full double makes BitConverter throw.
        /// </summary>
        private Polygon buildPolygon(byte[] data)
        {
            Polygon polygon = new Polygon();
            polygon.rings = new List<List<List<double>>>();
            List<List<double>> ring = new List<List<double>>();
            int i = 0;
            while (i < data.Length)
            {
                List<double> xy = new List<double>();
                xy.Add(BitConverter.ToDouble(data, i));
                xy.Add(BitConverter.ToDouble(data, i + 8));
                ring.Add(xy);

                i += 16;
            }
            polygon.rings.Add(ring);
            return polygon;
        }

        /// <summary>
        /// 检查DataReader中是否存在指定的列 
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="columnName">名字大小写不敏感</param>
        /// <returns></returns>
        private bool readerExists(SqlDataReader dr, string columnName)
        {
            dr.GetSchemaTable().DefaultView.RowFilter = "ColumnName= '" + columnName + "'";
            return (dr.GetSchemaTable().DefaultView.Count > 0);
        }
    }

    /// <summary>
    /// Plain data holder filled by GetMediaFileList; all values are preformatted strings, and
    /// thumbnailImage stays null when no thumbnail exists.
    /// </summary>
    public class MediaFileInfo
    {
        public string name;
        public string size;
        public string createTime;
        public string filePath;
        public string thumbnailImage;
        public MediaFileInfo()
        { 
        }
    }
}
