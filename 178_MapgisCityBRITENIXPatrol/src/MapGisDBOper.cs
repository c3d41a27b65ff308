/*
 * Maps layer names to their geodatabase feature-class tables and field lists, and runs queries
 * against those tables. Every lookup goes through Query, which opens one shared SqlConnection from
 * the MapGISGDB app setting on first use and runs each call under connLock. Query returns null
 * instead of an empty table, so callers treat null as nothing found. Table names come from
 * MPDB_FCLS and field metadata from MPDB_FLDINF, both qualified with the server name that
 * GetMapGISSvrName caches. Select chains these steps: it resolves a layer's table, lists its
 * non-graphic fields, then queries those columns, and the array overloads repeat this per layer
 * and merge the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

/**
 * 获取用户指定的图层名和图层字段对应的表名和表字段
 */

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// Holds only static members; an instance carries no state, so all work goes through the static
    /// methods and the shared connection.
    /// </summary>
    public class MapGisDBOper
    {
        #region 成员属性访问
        public MapGisDBOper()
        {

        }
        #endregion

        #region 外部接口
        //释放资源
        public static void Release()
        {
            // Closes the shared connection but leaves the field assigned, so a later Query does
            // not create a new SqlConnection object.
            if (connection != null)
            {
                connection.Close();
            }
        }
        //获取指定图层的表名称
        public static string GetTableName(string strLayer)
        {
            // Blank names return null before any query runs. Null is also the result when no
            // feature class has that name, because Query returns null for zero rows.
            if (string.IsNullOrWhiteSpace(strLayer))
            {
                return null;
            }
            // Single quotes in the layer name are doubled so the name stays inside the SQL string
            // literal, e.g. a'b becomes 'a''b'.
            DataTable dtItem = Query("select FCLSID from "+GetMapGISSvrName()+".MPDB_FCLS where Name = '" + strLayer.Replace("'", "''") + "'");
            if (dtItem == null)
            {
                return null;
            }
            // Only the first matching row is used; the table name is "MA" followed by the FCLSID,
            // e.g. FCLSID 17 gives MA17.
            string strTableName = "MA" + dtItem.Rows[0]["FCLSID"].ToString();
            return strTableName;
        }
        //获取一批图层的对应的表名
        public static string[] GetTableName(string[] strLayers)
        {
            string strIn = "";
            foreach (string strLayer in strLayers)
            {
                // Each name is escaped and quoted, and nulls become empty strings. The trailing
                // comma is trimmed below, so ["a","b"] yields 'a','b' for the IN list.
                strIn += "'" + (strLayer ?? "").Replace("'", "''") + "'";
                strIn += ",";
            }
            strIn = strIn.TrimEnd(',');
            DataTable dtItem = Query("select FCLSID from "+GetMapGISSvrName()+".MPDB_FCLS where Name in (" + strIn + ")");
            if (dtItem == null)
            {
                return null;
            }
            List<string> tableNames = new List<string>();
            // One table name per returned row. The order follows the database result, not the
            // input array, and unknown layers are absent, so positions cannot be matched back to
            // strLayers.
            for (int i = 0; i < dtItem.Rows.Count; i++)
            {
                string tableName = "MA" + dtItem.Rows[i]["FCLSID"].ToString();
                tableNames.Add(tableName);
            }
            return tableNames.ToArray();
        }
        //获取指定图层的表字段
        public static DataTable GetLayerField(string strLayer, bool bShowAlias = true)
        {
            // A null from GetTableName (blank or unknown layer) returns null here as well.
            string strTableName = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strTableName))
            {
                return null;
            }
            DataTable dtItem = Query("select FldName,EdtEnable,AliasName from "+GetMapGISSvrName()+".MPDB_FLDINF where TableName = '" + strTableName + "'");
            if (dtItem == null)
            {
                return null;
            }
            // The result is a schema only: one string column per field and no rows.
            DataTable dtFLDINF = new DataTable();
            // Fields whose EdtEnable has the FLD_MSK bit set are skipped. With FLD_MSK 8,
            // EdtEnable 9 is dropped (9 & 8 = 8) and 3 is kept (3 & 8 = 0).
            for (int i = 0; i < dtItem.Rows.Count; i++)
            {
                string fldName = dtItem.Rows[i]["FldName"].ToString();
                string fldAlias = dtItem.Rows[i]["AliasName"].ToString();

                //不含有图形字段
                if ((Convert.ToInt32(dtItem.Rows[i]["EdtEnable"].ToString()) & FLD_MSK) != FLD_MSK)
                {
                    // Adding a name that already exists throws DuplicateNameException, which is
                    // swallowed, so the first field with a given name wins and later ones are
                    // dropped.
                    try
                    {
                        // With bShowAlias a non-blank alias names the column, otherwise the raw
                        // field name does. Select passes false so the columns can be reused as SQL
                        // identifiers.
                        if (bShowAlias && !string.IsNullOrWhiteSpace(fldAlias))
                        {
                            dtFLDINF.Columns.Add(fldAlias);
                        }
                        else
                        {
                            dtFLDINF.Columns.Add(fldName);
                        }
                    }
                    catch (Exception e)
                    {
                        //字段名称重复
                    }
                }
            }

            return dtFLDINF;
        }
        //获取多个图层的表字段
        public static DataTable GetLayersField(string[] strLayers, bool bShowAlias = true)
        {
            // Null or empty input returns null without querying.
            if (strLayers == null || strLayers.Count() < 1)
            {
                return null;
            }
            string[] strTableNames = GetTableName(strLayers);//获取图层对应的表
            if (strTableNames == null)
            {
                return null;
            }

            string strIn = "";
            foreach (string item in strTableNames)
            {
                // The names come from FCLSID values and are quoted without escaping, e.g. MA17 and
                // MA20 give 'MA17','MA20'.
                strIn += "'" + item + "'";
                strIn += ",";
            }
            strIn = strIn.TrimEnd(',');
            DataTable dtItem = Query("select FldName,EdtEnable,AliasName from "+GetMapGISSvrName()+".MPDB_FLDINF where TableName in (" + strIn + ")");
            if (dtItem == null)
            {
                return null;
            }
            DataTable dtFLDINF = new DataTable();
            for (int i = 0; i < dtItem.Rows.Count; i++)
            {
                string fldName = dtItem.Rows[i]["FldName"].ToString();
                string fldAlias = dtItem.Rows[i]["AliasName"].ToString();

                //不含有图形字段
                if ((Convert.ToInt32(dtItem.Rows[i]["EdtEnable"].ToString()) & FLD_MSK) != FLD_MSK)
                {
                    try
                    {
                        if (bShowAlias && !string.IsNullOrWhiteSpace(fldAlias))
                        {
                            // Duplicates are checked before adding, so a field shared by several
                            // layers appears once in the merged schema.
                            if (!dtFLDINF.Columns.Contains(fldAlias))
                            {
                                dtFLDINF.Columns.Add(fldAlias);
                            }
                        }
                        else
                        {
                            if (!dtFLDINF.Columns.Contains(fldName))
                            {
                                dtFLDINF.Columns.Add(fldName);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //字段名称重复
                    }
                }
            }

            return dtFLDINF;
        }
        //获取图层共有属性
        public static DataTable GetLayerSameFields(string layerNames, int layerNum)
        {
            // layerNames is one comma-separated string: quotes are doubled first, then each comma
            // becomes ',' so "a,b" ends up as ('a','b'). A field is kept when its count equals
            // layerNum. With two layers, a field present in both has count 2 and is kept, while
            // one present in only one layer is dropped. The literal 8 mirrors FLD_MSK. Fields are
            // matched here by CLSID, not by TableName. The result is null when no field qualifies.
            return MapGisDBOper.Query(string.Format(@"select FldName 
                from (
                select FldName,COUNT(FldName) cnt 
                from {0}.MPDB_FLDINF 
                where CLSID in (
                select FCLSID from {0}.MPDB_FCLS where Name in ('{1}')
                ) and EdtEnable&8 <> 8
                group by FldName
                ) t 
                where t.cnt = {2}", 
                GetMapGISSvrName(),
                layerNames.Replace("'", "''").Replace(",", "','"),
                layerNum));
        }
        //根据条件获取符合条件的设施
        public static DataTable GetEquips(string layerName, string keyField, string filter)
        {
            // A blank keyField falls back to the column named 编号, so the single-layer query always
            // selects some key column.
            if (string.IsNullOrWhiteSpace(keyField))
            {
                keyField = "编号";
            }
            string tableName = MapGisDBOper.GetTableName(layerName);
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            // The layer name is emitted as a constant column 图层名称 beside keyField, so rows from
            // several layers stay distinguishable after merging. keyField and filter are inserted
            // unchanged, so they must already be valid SQL for that table.
            string sqlStr = "select '" + (layerName ?? "").Replace("'", "''") + "' 图层名称," + keyField + " from " + tableName;
            if (!string.IsNullOrWhiteSpace(filter))
            {
                sqlStr += " where " + filter;
            }
            DataTable dtItem = MapGisDBOper.Query(sqlStr);
            return dtItem;
        }
        public static DataTable GetEquips(string[] layerName, string keyField, string filter)
        {
            // Both columns are declared first so that Merge, which matches columns by name, lines
            // each layer's rows up under them. Layers with no table or no matching rows are
            // skipped, and the result is an empty table rather than null when nothing matches.
            DataTable dtEquip = new DataTable();
            dtEquip.Columns.Add("图层名称");
            dtEquip.Columns.Add(keyField);
            foreach (string layer in layerName)
            {
                DataTable dtSingle = GetEquips(layer, keyField, filter);
                if (dtSingle != null && dtSingle.Rows.Count > 0)
                {
                    dtEquip.Merge(dtSingle);//合并
                }
            }
            return dtEquip;
        }
        //根据SQL查询获取结果集
        public static DataTable Select(string strLayer, string strSQL)
        {
            // Raw field names, not aliases, are requested so they work as real column names in the
            // select list.
            DataTable dtFLDINF = GetLayerField(strLayer, false);
            string strTableName = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strTableName))
            {
                return null;
            }
            string strFLD = "";
            // Builds a comma-separated column list, e.g. ID and NAME give "ID,NAME", producing
            // "select ID,NAME from MA17 where <strSQL>". Graphic fields are already excluded.
            for (int i = 0; i < dtFLDINF.Columns.Count; ++i)
            {
                if (i != 0)
                {
                    strFLD += ",";
                }
                strFLD += dtFLDINF.Columns[i];
            }

            string strClause = "select " + strFLD + " from " + strTableName;
            if (!string.IsNullOrWhiteSpace(strSQL))
            {
                strClause += " where " + strSQL;
            }
            return Query(strClause);
        }
        //根据SQL查询获取结果集,图层可多选
        public static DataTable Select(string[] strLayers, string strSQL)
        {
            // The same where clause is applied to every layer. Each non-null result is folded into
            // one table whose columns are the union of all layers' columns.
            DataTable tableFLDINF = new DataTable();
            foreach (string item in strLayers)
            {
                DataTable dtItem = Select(item, strSQL);
                if (dtItem != null)
                {
                    MergeDataTable(tableFLDINF, dtItem);
                }
            }
            return tableFLDINF;
        }
        #endregion

        #region 内部接口
        //合并DataTable 属性结构,属性值不同不会合并
        protected static DataTable MergeDataTable(DataTable dt1, DataTable dt2)
        {

            // dt2 columns missing from dt1 are added as string columns. Names already present
            // throw and are skipped, so existing columns keep their original type.
            for (int i = 0; i < dt2.Columns.Count; ++i)
            {
                try
                {
                    dt1.Columns.Add(dt2.Columns[i].ColumnName);
                }
                catch (Exception e)
                {
                    //重复的列名称
                }
            }

            // Each dt2 row becomes a new dt1 row, copying values by column name, and dt1 columns
            // that dt2 lacks stay DBNull in it. Rows are only appended, never matched or
            // deduplicated.
            for (int i = 0; i < dt2.Rows.Count; ++i)
            {
                DataRow row = dt1.NewRow();
                for (int j = 0; j < dt2.Columns.Count; ++j)
                {
                    string strColumn = dt2.Columns[j].ToString();
                    row[strColumn] = dt2.Rows[i][strColumn];
                }
                dt1.Rows.Add(row);
            }

            return dt1;
        }
        //从webconfig中获取图层数据的Server名称
        protected static string GetMapGISSvrName()
        {
            // Read once and cached in serverName; later calls skip the configuration lookup.
            if (string.IsNullOrWhiteSpace(serverName))
            {
                // A missing key makes AppSettings return null, so ToString throws. That case and
                // the blank check both end in the same configuration error, because the catch
                // replaces any exception with a new one.
                try
                {
                    serverName = ConfigurationManager.AppSettings["MapGISSvrName"].ToString();
                    if (string.IsNullOrWhiteSpace(serverName))
                    {
                        throw new Exception("需要在webconfig中 配置 MapGISSvrName项 用于配置GIS数据ServerName");
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("需要在webconfig中 配置 MapGISSvrName项 用于配置GIS数据ServerName");
                }
            }
            return serverName;
        }
        //统一数据库连接
        protected static DataTable Query(string strSql)
        {
          // connLock serializes every query, since all callers share one SqlConnection object.
          lock (connLock)
          {
            // The connection is created and opened on first use only. Any failure here, including
            // a connection string that opens nothing, is reported as the same MapGISGDB
            // configuration message.
            if (connection == null)
            {
                try
                {
                    string strConnect = ConfigurationManager.AppSettings["MapGISGDB"].ToString();
                    if (string.IsNullOrWhiteSpace(strConnect))
                    {
                        throw new Exception("需要在webconfig中配置 MapGISGDB项 用于配置GIS数据数据库连接");
                    }
                    connection = new SqlConnection(strConnect);
                    connection.Open();
                }
                catch (Exception e)
                {
                    throw new Exception("需要在webconfig中配置 MapGISGDB项 用于配置GIS数据数据库连接");
                }
            }
            SqlDataAdapter dataAdapter = new SqlDataAdapter(strSql, connection);
            DataSet dataSet = new DataSet();
            // Fill runs the SQL text as given; its exceptions are not caught here and reach the
            // caller.
            dataAdapter.Fill(dataSet);

            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                // An empty first table becomes null, so callers handle no rows and no result
                // alike. This is why GetTableName and the field lookups return null for unknown
                // layers.
                if (dataSet.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                return dataSet.Tables[0];
            }
            return null; 
          }
        }
        #endregion

        #region 声明变量
        /// <summary>
        /// One connection shared by every call and thread, created lazily in Query.
        /// </summary>
        static SqlConnection connection = null;
        static readonly object connLock = new object();

        /// <summary>
        /// An empty string means not yet loaded; GetMapGISSvrName fills it on the first call.
        /// </summary>
        static string serverName = "";
        /// <summary>
        /// The same value appears as the literal 8 in GetLayerSameFields.
        /// </summary>
        static int FLD_MSK = 8;//图形字段和索引的MASK值
        #endregion
    }
}
