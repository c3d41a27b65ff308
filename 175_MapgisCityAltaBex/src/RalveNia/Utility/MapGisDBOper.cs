/*
 * Reads MapGIS layer metadata and feature data from SQL Server through one shared static
 * connection. Layer names resolve to "MA" plus the FCLSID from MPDB_FCLS. MPDB_FLDINF rows for
 * that table give the usable fields, whose names build the column lists of Select. The server name
 * and connection string both come from the CityWebFW Web.config, read on first use. Every query
 * goes through Query, which serializes access with connLock and returns null instead of an empty
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Configuration;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace RalveNia.Utility
{
    /// <summary>
    /// Gis数据数据库操作类
    /// </summary>
    public class MapGisDBOper
    {
        /// <summary>
        /// Created lazily by the first Query and shared by all callers. connLock guards every use
        /// of it.
        /// </summary>
        static SqlConnection connection = null;

        static readonly object connLock = new object();

        /// <summary>
        /// Cached after the first successful config read, so a change to the setting needs a
        /// process restart to take effect.
        /// </summary>
        static string serverName = "";

        /// <summary>
        /// 定义一个过滤字段类型
        /// </summary>
        static int FLD_MSK = 8;

        /// <summary>
        /// 图斑数据库操作类
        /// </summary>
        public MapGisDBOper()
        {

        }

        /// <summary>
        /// 主动释放GIS数据连接 推荐调用 但不是必须
        /// </summary>
        public static void Release()
        {
            // Locking stops the close from running while another thread is inside Fill. The field
            // stays non-null, so a later Query reuses the closed connection, and
            // SqlDataAdapter.Fill opens and closes it around the fill.
            lock (connLock)
            {
            if (connection != null)
            {
                connection.Close();
            }
            }
        }

        #region 获取数据源
        /// <summary>
        /// 根据图层中文名称查找图层唯一Table标识
        /// </summary>
        /// <param name="strLayer"></param>
        /// <returns></returns>
        public static string GetTableName(string strLayer)
        {
            // Returns null for a blank name and also when no layer matches, because Query returns
            // null when there are no rows. Only the first matching row is used.
            if (string.IsNullOrWhiteSpace(strLayer))
            {
                return null;
            }

            DataTable dt = Query("select FCLSID from " + GetMapGISSvrName() + ".MPDB_FCLS where Name = @name", new SqlParameter("@name", strLayer));

            if(dt == null)
            {
                return null;
            }

            // For example, an FCLSID of 12 yields the table name "MA12".
            return "MA" + dt.Rows[0]["FCLSID"].ToString();
        }

        /// <summary>
        /// 获取图层标识码
        /// </summary>
        /// <returns></returns>
        public static string[] GetTableName(string[] strLayers)
        {
            string strInCode = "";
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Each name gets its own parameter @p0, @p1, and so on. Two layers produce the list
            // "@p0,@p1", and a null name is sent as "".
            foreach (var obj in strLayers)
            {
                string paramName = "@p" + parameters.Count;
                parameters.Add(new SqlParameter(paramName, obj ?? ""));
                strInCode += paramName;
                strInCode += ",";
            }
            strInCode = strInCode.TrimEnd(',');

            DataTable data = Query("select FCLSID from " + GetMapGISSvrName() + ".MPDB_FCLS where Name in (" + strInCode + ")", parameters.ToArray());
            if (data == null)
            {
                return null;
            }

            List<string> tables = new List<string>();
            // The result follows the database row order, not the input order, and a name with no
            // match is silently absent.
            for (int i = 0; i < data.Rows.Count; i++)
            {
                string strTable = "MA" + data.Rows[i]["FCLSID"].ToString();
                tables.Add(strTable);
            }

            return tables.ToArray();
        }

        /// <summary>
        /// 获取图层可用字段
        /// </summary>
        /// <param name="strLayer"></param>
        /// <returns></returns>
        public static DataTable GetLayerField(string strLayer,bool bShowAlias = true)
        {
            string strSQLTable = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strSQLTable))
            {
                return null;
            }

            // Returns null when the layer is unknown or has no field rows. Otherwise it returns an
            // empty table used only as an ordered set of column names.
            DataTable data = Query("select FldName,EdtEnable,AliasName from " + GetMapGISSvrName() + ".MPDB_FLDINF where TableName = @table", new SqlParameter("@table", strSQLTable));
            if(data == null)
            {
                return null;
            }

            DataTable dt = new DataTable();
            for(int i=0;i<data.Rows.Count;i++)
            {
                string fldName = data.Rows[i]["FldName"].ToString();
                string fldAlias = data.Rows[i]["AliasName"].ToString();
                // Fields with bit FLD_MSK set in EdtEnable are skipped. EdtEnable 9 gives 9&8=8
                // and is skipped, while 3 gives 0 and is kept.
                if ((Convert.ToInt32(data.Rows[i]["EdtEnable"].ToString()) & FLD_MSK) != FLD_MSK)
                {
                    // Adding a duplicate column name throws and is swallowed, so a repeated alias
                    // or name appears only once.
                    try
                    {
                        if(bShowAlias && !string.IsNullOrWhiteSpace(fldAlias))
                        {
                            dt.Columns.Add(fldAlias);
                        }
                        else
                        {
                            dt.Columns.Add(fldName);
                        }
                        
                    }catch(Exception e)
                    {

                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取图层数组相同可用字段
        /// </summary>
        /// <param name="strLayers"></param>
        /// <param name="bShowAlias"></param>
        /// <returns></returns>
        public static DataTable GetLayersField(string[] strLayers,bool bShowAlias = true)
        {
            if(strLayers == null || strLayers.Count() < 1)
            {
                return null;
            }

            string[] strTables = GetTableName(strLayers);
            if(strTables == null)
            {
                return null;
            }

            string strInCode = "";
            foreach(var obj in strTables)
            {
                strInCode += "'" + obj + "'";
                strInCode += ",";
            }
            strInCode = strInCode.TrimEnd(',');

            // The table names are quoted literals built from "MA" plus a database id, not
            // parameters.
            DataTable data = Query("select FldName,EdtEnable,AliasName from " + GetMapGISSvrName() + ".MPDB_FLDINF where TableName in (" + strInCode + ")");
            if (data == null)
            {
                return null;
            }

            // Builds the union of usable fields across all layers. Contains keeps each name once,
            // so a field shared by several layers yields a single column.
            DataTable dt = new DataTable();
            for (int j = 0; j < data.Rows.Count; j++)
            {
                string fldName = data.Rows[j]["FldName"].ToString();
                string fldAlias = data.Rows[j]["AliasName"].ToString();
                if ((Convert.ToInt32(data.Rows[j]["EdtEnable"].ToString()) & FLD_MSK) != FLD_MSK)
                {
                    try
                    {
                        if (bShowAlias && !string.IsNullOrWhiteSpace(fldAlias))
                        {
                            if(!dt.Columns.Contains(fldAlias))
                            {
                                dt.Columns.Add(fldAlias);
                            }
                        }
                        else
                        {
                            if(!dt.Columns.Contains(fldName))
                            {
                                dt.Columns.Add(fldName);
                            }
                        }

                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取图层数组中字段相同的字段
        /// </summary>
        /// <param name="layerNames">用逗号分隔的图层名称集合</param>
        /// <param name="layerNum">图层数</param>
        /// <returns></returns>
        public static DataTable GetLayerSameFields(string layerNames, int layerNum)
        {
            // The names are split on commas without trimming, so "A, B" looks up " B".
            string[] names = layerNames.Split(',');
            List<SqlParameter> parameters = new List<SqlParameter>();
            string inNames = "";
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                {
                    inNames += ",";
                }
                inNames += "@n" + i;
                parameters.Add(new SqlParameter("@n" + i, names[i]));
            }

            // Counts how often each usable field name occurs across the given layers and keeps the
            // names whose count equals layerNum. With "A,B" and layerNum 2, a field in both layers
            // has cnt 2 and is returned. The literal 8 here mirrors FLD_MSK, and the result is
            // null when nothing matches.
            DataTable dt = Query(@"select FldName 
                from (
                select FldName,COUNT(FldName) cnt 
                from " + GetMapGISSvrName() + @".MPDB_FLDINF 
                where CLSID in (
                select FCLSID from " + GetMapGISSvrName() + @".MPDB_FCLS where Name in (" + inNames + @")
                ) and EdtEnable&8 <> 8
                group by FldName
                ) t 
                where t.cnt = " + layerNum, parameters.ToArray());

            return dt;
        }

        /// <summary>
        /// 获取支持 在线办公设备查询列表的设备
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="keyField"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static DataTable GetEquips(string layerName,string keyField,string filter)
        {
            // Defaults the key field to 编号 when none is given.
            if (string.IsNullOrWhiteSpace(keyField))
            {
                keyField = "编号";
            }
            string tableName = GetTableName(layerName);
            // The layer name goes in as a parameter and comes back as a constant 图层名称 column, so
            // each row records its source layer. keyField and filter are inserted as SQL text.
            string sql = @"select @layerName 图层名称," + keyField + " from " + tableName + "";
            if (!string.IsNullOrWhiteSpace(filter))
            {
                sql += " where " + filter;
            }
            return Query(sql, new SqlParameter("@layerName", layerName ?? ""));
        }

        /// <summary>
        /// 获取支持 在线办公设备查询列表的设备
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="keyField"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static DataTable GetEquips(string[] layerName, string keyField, string filter)
        {
            // The table is pre-shaped with the same two column names the single-layer query
            // returns, so Merge lines each layer's rows up by name. Layers with no rows or no
            // result are skipped.
            DataTable dt = new DataTable();
            dt.Columns.Add("图层名称");
            dt.Columns.Add(keyField);
            foreach (string layer in layerName)
            {
                DataTable temp = GetEquips(layer, keyField, filter);
                if (temp != null && temp.Rows.Count>0)
                {
                    dt.Merge(temp);
                }
            }
            return dt;
        }

        #endregion

        /// <summary>
        /// 获取GIS查询的字段字符串
        /// </summary>
        /// <param name="strLayer"></param>
        /// <returns></returns>
        public static string GetGisColumns(string strLayer)
        {
            // Uses alias-mode field names, so the string lists aliases wherever a field has one.
            DataTable fieldDt = GetLayerField(strLayer, true);
            string strSQLTable = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strSQLTable))
            {
                return null;
            }

            string strColumns = "";
            for (int i = 0; i < fieldDt.Columns.Count; i++)
            {
                if (i > 0)
                {
                    strColumns += ",";
                }
                strColumns += fieldDt.Columns[i];

            }

            return strColumns;
        }

        /// <summary>
        /// 向一个DataTable中加入指定的多列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addedColumns"></param>
        /// <returns></returns>
        public static DataTable ImportNewColumns(DataTable dt, string[] addedColumns)
        {
            // The catch wraps the whole loop, so the first column that fails to add, for example a
            // duplicate name, stops the names after it from being added. The same table instance
            // is changed and returned.
            try
            {
                foreach(string col in addedColumns)
                {
                    DataColumn dataCol = new DataColumn();
                    dataCol.ColumnName = col;
                    dt.Columns.Add(dataCol);
                }
            }
            catch(Exception e)
            {

            }
            return dt;
        }

        #region SQL查询

        /// <summary>
        /// 查询语句
        /// </summary>
        /// <param name="strLayer"></param>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public static DataTable Select(string strLayer, string strSQL)
        {
            // Uses real field names (bShowAlias false) to build the select list.
            DataTable fieldDt = GetLayerField(strLayer, false);
            string strSQLTable = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strSQLTable))
            {
                return null;
            }

            string strColumns = "";
            for(int i=0;i<fieldDt.Columns.Count;i++)
            {
                if(i > 0)
                {
                    strColumns += ",";
                }
                strColumns += fieldDt.Columns[i];
                
            }

            string strSrt = "select " + strColumns + " from " + strSQLTable;
            if(!string.IsNullOrWhiteSpace(strSQL))
            {
                // strSQL is appended as raw SQL after where.
                strSrt += " where " + strSQL;
            }
            return Query(strSrt);
        }
        /// <summary>
        /// 查询语句(带排序)
        /// </summary>
        /// <param name="strLayer"></param>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public static DataTable Select(string strLayer, string strSQL,string strOrder)
        {
            // Unlike the two-argument overload, this one builds the column list from alias-mode
            // names.
            DataTable fieldDt = GetLayerField(strLayer, true);
            string strSQLTable = GetTableName(strLayer);
            if (string.IsNullOrEmpty(strSQLTable))
            {
                return null;
            }

            string strColumns = "";
            for (int i = 0; i < fieldDt.Columns.Count; i++)
            {
                if (i > 0)
                {
                    strColumns += ",";
                }
                strColumns += fieldDt.Columns[i];

            }

            string strSrt = "select " + strColumns + " from " + strSQLTable;
            if (!string.IsNullOrWhiteSpace(strSQL))
            {
                strSrt += " where " + strSQL;
            }
            // strOrder is appended with no separator, so it must carry its own leading space and
            // order by.
            strSrt += strOrder;
            return Query(strSrt);
        }

        public static DataTable Select(string[] strLayers, string strSQL)
        {
            DataTable dt = new DataTable();
            // Each layer is queried with the same condition, and its rows are folded into one
            // table. Layers that return null are skipped.
            foreach (string strLayer in strLayers)
            {
                DataTable temp = Select(strLayer, strSQL);
                if (temp != null)
                {
                    MergeDataTable(dt, temp);
                }
            }

            return dt;
        }

        /// <summary>
        /// Merges dt2 into dt1 in place and returns dt1.
        /// </summary>
        protected static DataTable MergeDataTable(DataTable dt1,DataTable dt2)
        {
            for (int i = 0; i < dt2.Columns.Count; i++)
            {
                try
                {
                    // An existing name makes Add throw, and the error is swallowed so the existing
                    // column is reused. dt1 with A,B merged with dt2 with B,C gives A,B,C.
                    dt1.Columns.Add(dt2.Columns[i].ColumnName);
                }
                catch (Exception e)
                {

                }
                
            }
            for (int r = 0; r < dt2.Rows.Count; r++)
            {
                // Values are copied by column name, so columns dt2 lacks are left as DBNull in the
                // new row, such as A in the example above.
                DataRow dr = dt1.NewRow();
                for (int c = 0; c < dt2.Columns.Count; c++)
                {
                    string strName = dt2.Columns[c].ToString();
                    dr[strName] = dt2.Rows[r][strName];
                }
                dt1.Rows.Add(dr);
            }

            return dt1;
        }

        #endregion

        /// <summary>
        /// 获取资源SvrName
        /// </summary>
        /// <returns></returns>
        protected static string GetMapGISSvrName()
        {
            // Reads the setting only while the cache is blank. A missing or empty setting throws
            // the same configuration message from both paths. There is no lock around this cache.
            if (string.IsNullOrWhiteSpace(serverName))
            {
                try
                {
                    serverName = GetCityWebfwConfig("XNMapGISSvrName");
                    if (string.IsNullOrWhiteSpace(serverName))
                    {
                        throw new Exception("需要在citywebfw\\webconfig中 配置 XNMapGISSvrName项 用于配置GIS数据ServerName");
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("需要在citywebfw\\webconfig中 配置 XNMapGISSvrName项 用于配置GIS数据ServerName");
                }
            }
            return serverName;
        }

        /// <summary>
        /// 获取CityWebFw下的web.config配置项
        /// </summary>
        /// <param name="nodeName"></param>
        public static string GetCityWebfwConfig(string nodeName)
        {
            //定义配置文件路径;
            string cf1 = AppDomain.CurrentDomain.BaseDirectory.Replace("CityInterface\\", "") + "CityWebFW\\Web.config";

            //引用配置文件文件;
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = cf1;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            // A missing key makes Settings[nodeName] null and this line throws. The callers turn
            // that into their configuration message.
            return config.AppSettings.Settings[nodeName].Value.ToString();
        }

        /// <summary>
        /// 连接SQLSERVER数据库
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected static DataTable Query(string strSql, params SqlParameter[] parameters)
        {
            // The lock is held through opening, filling and returning, so queries from all threads
            // run one at a time on the shared connection.
            lock (connLock)
            {
            if (connection == null)
            {
                //读取配置文件
                try
                {
                    string strConn;
                    // Any failure here, whether a missing key, an empty value or a failed Open,
                    // surfaces as the same configuration exception.
                    strConn = GetCityWebfwConfig("XNMapGISGDB");

                    if (string.IsNullOrWhiteSpace(strConn))
                    {
                        throw new Exception("需要在citywebfw\\webconfig中配置 XNMapGISGDB项 用于配置GIS数据数据库连接");
                    }
                    connection = new SqlConnection(strConn);
                    connection.Open();
                }
                catch(Exception e)
                {
                    throw new Exception("需要在citywebfw\\webconfig中配置 XNMapGISGDB项 用于配置GIS数据数据库连接");
                }
                
            }
            SqlDataAdapter command = new SqlDataAdapter(strSql, connection);
            if (parameters != null && parameters.Length > 0)
            {
                command.SelectCommand.Parameters.AddRange(parameters);
            }


            DataSet dataset = new DataSet();
            command.Fill(dataset);
            // Returns null both when there is no table and when the first table has no rows, so
            // callers treat null as "no data" and never receive an empty result table.
            if (dataset != null && dataset.Tables.Count > 0)
            {
                if (dataset.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                return dataset.Tables[0];
            }
            return null;
            }
        }

    }
}
