/*
 * Serves water-network analysis requests. It reads connection strings, table names and the
 * database type from XML configuration, builds SQL text for either SQL Server or Oracle, runs it,
 * and maps the rows into result objects. Most public methods follow one path: GetInfoItem loads a
 * key from WaterAnalysisDataSourceForStagingTables.xml (or ywgw.xml, or a caller-supplied
 * connection string), a switch on the DATATYPE value picks the provider-specific connection and
 * command, and any caught exception becomes an IsSuccess flag plus a message. The class keeps no
 * state beyond a config file name, so every call opens its own connections and calls can come in
 * any order. User and meter-project lookups share GetPaging with GetRecord or SlovePaging to cut a
 * page out of the filled table.
 */
using System.Data; 
using System.Data.SqlClient; 
using System; 
using System.Linq;
using System.Collections.Generic; 
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Data.OracleClient; 
using System.Collections;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.WaterAnalysis;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Data.Common;
using Robot;
using Plug.Xml2Ds;
using System.Reflection;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// The class is used through three interfaces. Its only instance field is the config file name,
    /// so a clone made through ICloneable behaves exactly like the original.
    /// </summary>
    public class WaterAnalysis : IWaterAnalysisFactory, IServiceFactory, ICloneable
    {
        #region IWaterAnalysisFactory 成员

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the single string field is shared by
            // reference. Strings are immutable, so the two instances cannot affect each other
            // through it.
            return MemberwiseClone();
        }
        //字段

        #region 结构化配置文件名称
        private string ConfigName = "WaterAnalysisDatasourceForCommon.xml";
        #endregion


        #region 私有方法和属性
        private string GetDllFullName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubling each quote lets the value sit inside a '...' literal as text. For example
            // a'b becomes a''b, and the SQL literal 'a''b' reads back as a'b. A null input becomes
            // the empty string, so callers never get null back.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断是否为合法的表名或字段名
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            // True only for a non-blank name whose every character is a letter, digit, underscore
            // or dot. "dbo.WATERUSERINFO" passes, while "name desc" or "a;b" fail on the space or
            // the semicolon. char.IsLetterOrDigit accepts any Unicode letter, so Chinese column
            // names such as 用户号 also pass.
            return !string.IsNullOrWhiteSpace(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
        }

        #endregion

        #region 案例需要验证的函数

        /// <summary>
        ///  根据站点名称查询实时数据
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="tag">tag</param>
        /// <returns>实时数据</returns>
        public string GetRealtimeDataByStationName(string mapServerName,string stationName,string tag)
        {

            string result = string.Empty;

            //1、指定当前加载的XML配置
            string configFilePath = getConfDir() + ConfigName;
            // The config path is getConfDir plus ConfigName, and the string "realtime" is handed
            // to ToDataSet with it. The history query below passes "history" against the same
            // file.
            ToDataSet toDataSet = new ToDataSet(configFilePath, "realtime");

            //2、配置传入参数
            Hashtable values = new Hashtable();
            // Null arguments are stored as empty strings, so every key the query needs is present
            // in the Hashtable with a non-null value.
            values.Add("mapServerName", mapServerName == null ? "" : mapServerName);
            values.Add("stationName", stationName == null ? "" : stationName);
            values.Add("tag", tag == null ? "" : tag);
  

            //3、执行
            var dt = toDataSet.DBOperSQL(values);
            // Only the first cell of the first table is returned. If DBOperSQL yields no table or
            // no rows, the indexing throws, and nothing in this method catches it, so the
            // exception reaches the caller.
            return dt.Tables[0].Rows[0][0].ToString();

        }

        /// <summary>
        ///  查询历史数据
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="tag">tag</param>
        /// <returns>历史数据</returns>
        public string GetHistoryByNameAndTimespan(string mapServerName, string stationName,string start,string end,string tag)
        {
            string result = string.Empty;

            //1、指定当前加载的XML配置
            string configFilePath = getConfDir() + ConfigName;
            // Uses the same file as the realtime query, loaded with "history" instead. The two
            // extra keys, start and end, are added to the parameter table below.
            ToDataSet toDataSet = new ToDataSet(configFilePath, "history");

            //2、配置传入参数
            Hashtable values = new Hashtable();
            // As in the realtime query, each null argument becomes "", so the Hashtable holds all
            // five keys.
            values.Add("mapServerName", mapServerName == null ? "" : mapServerName);
            values.Add("stationName", stationName == null ? "" : stationName);
            values.Add("tag", tag == null ? "" : tag);
            values.Add("start", start == null ? "" : start);
            values.Add("end", end == null ? "" : end);

            //3、执行
            var dt = toDataSet.DBOperSQL(values);
            // Returns the first cell of the first table. An empty result throws here rather than
            // returning an empty string.
            return dt.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 查询营业值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stationName"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public string GetYYHistoryByNameAndTimespan(string mapServerName, string stationName,string start,string end)
        {
            string xmlString = "营业值=";

            return xmlString;

        }

        /// <summary>
        /// 获得配置文件目录
        /// </summary>
        /// <returns></returns>
        public string getConfDir()
        {
            string dll = System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
            // GetDirectoryName gives the assembly folder, and GetParent steps one level above it;
            // for C:/svr/bin/x.dll that is C:\svr.
            string servicesPath = System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(dll)).FullName;
            string serviceName = System.IO.Path.GetFileNameWithoutExtension(dll);
            // The trailing backslash matters because callers append a file name directly, as in
            // getConfDir() + ConfigName. This directory differs from the one GetInfoItem reads,
            // which is built from EnvironmentTool.ConfCenterCityInterface.
            return  servicesPath + "\\Services\\Peldavia_MapGISCitySvr_WaterAnalysis\\Conf\\";
        }

        /// <summary>
        /// 获得实时数据目录
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="fields"></param>
        /// <param name="xy"></param>
        /// <returns></returns>
        public DataSet GetRealtimeDataAll(string mapServerName,string fields,string xy,string tag )
        {
            // The config directory here comes from WaterAnalyzerService.GetConfigDic rather than
            // getConfDir, and the same "realtime" section of ConfigName is used.
            WaterAnalyzerService wa = new WaterAnalyzerService();
            String configDic = wa.GetConfigDic();
            ToDataSet ToDataSet = new ToDataSet(configDic +ConfigName, "realtime");
            // When the configured StoreType is "column", the stored procedure returns one row per
            // station and item, and ColumnToRow pivots it into one row per station. Any other
            // StoreType returns the procedure's result unchanged.
            if (ToDataSet.info.StoreType == "column")
            {
                DataSet colDs = ExecuteDataSet(ToDataSet.DBConn(ToDataSet.info), CommandType.StoredProcedure, "GetRealtimeDataAll",
                          new SqlParameter("@tag", tag));
                // ExecuteDataSet returns null for an empty result. The null check keeps
                // ColumnToRow from receiving null, and the caller gets null in that case.
                return colDs == null ? null : ColumnToRow(colDs, ToDataSet);
            }
            // The non-pivot path passes ExecuteDataSet's result straight through, including null
            // when the procedure returns no rows.
            return ExecuteDataSet(ToDataSet.DBConn(ToDataSet.info), CommandType.StoredProcedure, "GetRealtimeDataAll",
                          new SqlParameter("@tag", tag));
        }

        /// <summary>
        /// Pivots a station/item/value table into one row per station, with one string column per
        /// item. Example: input rows (S1, pH, 7.1), (S1, Cl, 0.3), (S2, pH, 6.9) give columns pH
        /// and Cl, and output rows S1{pH=7.1, Cl=0.3} and S2{pH=6.9, Cl="null"}. The names of the
        /// station, item-name and item-value fields come from tds.info. Only the first table of
        /// dtCol is read.
        /// </summary>
        public static DataSet ColumnToRow(DataSet dtCol, ToDataSet tds)
        {
            // Clone copies the schema without rows, so the output starts with the same columns as
            // the input before the item columns are taken out.
            DataSet RowDS = dtCol.Clone();

            DataColumn tempCol = new DataColumn();

            // The columns named by itemValueField and ItemNameField are removed from the copied
            // schema, because their contents become column names and cell values instead.
            for (int i = 0; i < RowDS.Tables[0].Columns.Count; i++)
            {
                DataColumn colName = RowDS.Tables[0].Columns[i];
                if (colName.ColumnName == tds.info.itemValueField)
                {
                    RowDS.Tables[0].Columns.Remove(colName);
                }
                if (colName.ColumnName == tds.info.ItemNameField)
                {
                    RowDS.Tables[0].Columns.Remove(colName);
                }
            }

            // Distinct station names and item names are gathered in first-seen order. The
            // column-name comparison here ignores case via ToUpper.
            List<string> Stations = new List<string>();
            List<string> Items = new List<string>();
            for (int i = 0; i < dtCol.Tables[0].Rows.Count; i++)
            {
                for (int j = 0; j < dtCol.Tables[0].Columns.Count; j++)
                {
                    if (dtCol.Tables[0].Columns[j].ToString().ToUpper() == tds.info.StationNameField.ToUpper())
                        if (!Stations.Contains(dtCol.Tables[0].Rows[i][j].ToString()))
                            Stations.Add(dtCol.Tables[0].Rows[i][j].ToString());

                    if (dtCol.Tables[0].Columns[j].ToString().ToUpper() == tds.info.ItemNameField.ToUpper())
                        if (!Items.Contains(dtCol.Tables[0].Rows[i][j].ToString()))
                            Items.Add(dtCol.Tables[0].Rows[i][j].ToString());
                }
            }

            // Each distinct item name becomes a nullable string column. If an item name equals a
            // column name already present in the copy, Columns.Add throws DuplicateNameException.
            foreach (string item in Items)
            {
                DataColumn add = new DataColumn();
                add.ColumnName = item;
                add.Caption = item;
                add.DataType = System.Type.GetType("System.String");
                add.AllowDBNull = true;
                RowDS.Tables[0].Columns.Add(add);
            }

            // Produces one output row per distinct station. Each pass rescans every input row, so
            // the work grows with the number of stations times the number of input rows.
            foreach (string station in Stations)
            {
                DataRow addRow = RowDS.Tables[0].NewRow();
                foreach (string item in Items)
                {
                    // Every item cell starts as the four-letter text "null" rather than DBNull, so
                    // a station with no reading for an item shows that text.
                    addRow[item] = "null";
                }
                for (int i = 0; i < dtCol.Tables[0].Rows.Count; i++)
                {
                    DataRow row = dtCol.Tables[0].Rows[i];
                    for (int j = 0; j < dtCol.Tables[0].Columns.Count; j++)
                    {
                        // Unlike the collection loop above, this station column-name comparison is
                        // case-sensitive. StationNameField must match the column's exact spelling
                        // for any values to be copied.
                        if (dtCol.Tables[0].Columns[j].ColumnName == tds.info.StationNameField && row[j].ToString() == station)
                        {
                            foreach (DataColumn dc in dtCol.Tables[0].Columns)
                            {
                                // Ordinary columns are copied from each matching input row. When a
                                // station has several rows, the values from the last one remain.
                                if (dc.ColumnName != tds.info.ItemNameField && dc.ColumnName != tds.info.itemValueField)
                                {
                                    addRow[dc.ColumnName] = row[dc.ColumnName];
                                }
                                if (dc.ColumnName == tds.info.ItemNameField)
                                {
                                    string itemName = row[dc].ToString();
                                    // The item's value is written into the column named by the
                                    // row's item name. ToString turns DBNull into "", which
                                    // overwrites the "null" placeholder.
                                    addRow[itemName] = row[tds.info.itemValueField].ToString();
                                }
                            }
                        }
                    }
                }
                RowDS.Tables[0].Rows.Add(addRow);
                // AcceptChanges marks the freshly added row as Unchanged, so the returned set
                // carries no pending Added rows.
                addRow.AcceptChanges();
            }


            return RowDS;
        }

        public static DataColumn cloneColumn(DataColumn dc)
        {
            // Only nullability, auto-increment and data type are copied, plus the name on the next
            // line. Caption, default value and length limits are not copied.
            DataColumn newDC = new DataColumn() { AllowDBNull = dc.AllowDBNull, AutoIncrement = dc.AutoIncrement, DataType = dc.DataType };
            newDC.ColumnName = dc.ColumnName;
            return newDC;
        }

        /// <summary>
        /// 获得历史数据
        /// </summary>
        /// <returns>数据结果集</returns>
        public DataSet GetHistoryTop(string mapServerName, string field, string top, string sortfield, string stationfield, string station, string tag)
        {
            // All five values are sent as strings. The stored procedure GetHistoryTop receives
            // them under these exact parameter names.
            SqlParameter[] parameters = new SqlParameter[5];
            parameters[0] = new SqlParameter("@top", top);
            parameters[1] = new SqlParameter("@sortfield", sortfield);
            parameters[2] = new SqlParameter("@stationfield", stationfield);
            parameters[3] = new SqlParameter("@station", station);
            parameters[4] = new SqlParameter("@tag", tag);
            WaterAnalyzerService wa = new WaterAnalyzerService();
            String configDic = wa.GetConfigDic();
            // Connection settings come from the "history" section of the same ConfigName file,
            // with the directory supplied by WaterAnalyzerService.GetConfigDic.
            ToDataSet ToDataSet = new ToDataSet(configDic + ConfigName, "history");
            return ExecuteDataSet(ToDataSet.DBConn(ToDataSet.info), CommandType.StoredProcedure, "GetHistoryTop", parameters);
        }



        /// <summary>
        /// Runs a command on a new SqlConnection and returns the filled DataSet, or null when there
        /// is no table or the first table has no rows. Every caller has to allow for null. The
        /// using block closes the connection whether Fill succeeds or throws.
        /// </summary>
        public static DataSet ExecuteDataSet(string connectionString, CommandType cmdType, string cmdText, 
            params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open(); 
                SqlCommand cmd = new SqlCommand(cmdText,conn);
                cmd.CommandType = cmdType;
                // A null params array is allowed and means the command has no parameters.
                if (commandParameters != null)
                {
                    foreach (SqlParameter parm in commandParameters)
                        cmd.Parameters.Add(parm);
                }
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                // Clearing the collection detaches the SqlParameter objects, since a parameter may
                // belong to only one command's collection at a time. Callers can then reuse the
                // same parameter instances on another command.
                cmd.Parameters.Clear();
                // ds cannot be null at this point, so the effective test is whether the first
                // table has at least one row. Only the first table is checked, even when the
                // command returns several.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    return ds;
                else return null;
            }
        }
        #endregion


        /// <summary>
        /// 获取配置信息项
        /// </summary>
        /// <param name="configName">配置文件名称</param>
        /// <param name="key">配置信息项</param>
        /// <returns>配置信息值</returns>
        public string GetInfoItem(string configName, string key )
        {
            // Reads one value from an XML file in the Peldavia_MapGISCitySvr_WaterAnalysis folder
            // under EnvironmentTool.ConfCenterCityInterface. Given a root like
            // <r><DATATYPE>ORACLE</DATATYPE></r> and the key DATATYPE, it returns "ORACLE". A
            // missing element gives "", and blank arguments return "" without touching the file,
            // so the result is never null and callers can call ToUpper on it directly. A missing
            // or malformed file makes XDocument.Load throw to the caller.
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
                return string.Empty;

            string EnvrHomePath = EnvironmentTool.ConfCenterCityInterface;

            // The file is loaded again on every call, so a method that reads three keys parses the
            // same file three times.
            XDocument Doc = XDocument.Load(EnvrHomePath + "\\conf\\Peldavia_MapGISCitySvr_WaterAnalysis\\" + configName);

            string infoValue = "";

            // Elements(key) already limits the sequence to direct children of the root with that
            // name, and the first one found is taken. Elements nested deeper in the tree are not
            // searched.
            foreach (var item in Doc.Root.Elements(key))
            {
                if (item.Name.LocalName == key)
                {
                    infoValue = item.Value;
                    break;
                }
            }

            // Value concatenates all text inside the element, so any whitespace inside the element
            // in the XML becomes part of the returned string.
            return infoValue;
        }
        /// <summary>
        ///  获得单个用户的用水历史记录
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="UserNo">用户编号</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <returns></returns>
        public SingleUserWaterUseHistory GetUserWaterUseHistory(string mapServerName, string UserNo, string StartDate, string EndDate)
        {
            // Looks up one customer's billing history on the database named by connString in
            // WaterUseDataSourceConnString.xml. This query is SQL Server only. The outcome flag is
            // set from the row count at the end, except that a SqlException returns early with the
            // message and the SQL text.
            SingleUserWaterUseHistory singleUserWaterUseHistory = new SingleUserWaterUseHistory();

            //从配置文件中获得数据源信息
            string ConnString = GetInfoItem("WaterUseDataSourceConnString.xml", "connString");

            string strSql = "";
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnString))
                {
                    connection.Open();
                    // The fragment starts with " and 1=1 " so each optional condition below can be
                    // appended with its own leading " and". It is placed after hh='...' inside the
                    // second derived table.
                    string where = " and 1=1 ";
                    // Execution continues after this check. IsSuccess is assigned again from the
                    // row count after the query.
                    if (string.IsNullOrWhiteSpace(UserNo))
                    {
                        singleUserWaterUseHistory.rnt.IsSuccess = false;
                        singleUserWaterUseHistory.rnt.Msg = "UserNo不能为空";
                    }
                    // sfyf is compared as text, so the bounds sort correctly only when they use
                    // the same fixed-width format as the stored values.
                    if (!string.IsNullOrWhiteSpace(StartDate))
                    {
                        where += " and sfyf>='" + EscapeSql(StartDate) + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(EndDate))
                    {
                        where += " and sfyf<='" + EscapeSql(EndDate) + "'";
                    }
                    //根据条件查询相应表中的记录
                    strSql = "select a.hh 户号,a.bzmc 户名,a.zbwz 地址,b.sfyf 水费月份,b.sqcbr 上期抄表日,b.bqcbr 本期抄表日,b.sqxz 上期行至,b.bqxz 本期行至,b.sssl 实收水量,b.je 金额 from "
                        + "(select hh,bzmc,zbwz from da_yhbk where hh='" + EscapeSql(UserNo) + "') as a,"
                        + "(select hh,sfyf,sqcbr,bqcbr,sqxz,bqxz,sssl,je from cb_sfb where hh='" + EscapeSql(UserNo) + "'" + where + ") as b"
                        + " where a.hh = b.hh "
                        + " order by b.sfyf desc";
                    // Joins two derived tables on hh: one from da_yhbk for name and address, and
                    // one from cb_sfb for each billing month. The rows are sorted by sfyf
                    // descending, so the newest month comes first.
                    SqlCommand command = new SqlCommand(strSql, connection);
                    SqlDataReader dataReader = command.ExecuteReader();
                    int i = 0;
                    while (dataReader.Read())
                    {
                        // Header fields are taken from the first row only. Every row repeats the
                        // same customer data, because it all comes from the single da_yhbk match.
                        if (i == 0)
                        {
                            singleUserWaterUseHistory.UserNo = dataReader[0].ToString();
                            singleUserWaterUseHistory.UserName = dataReader[1].ToString();
                            singleUserWaterUseHistory.Address = dataReader[2].ToString();
                        }
                        // Columns are read by position, so indexes 3 to 9 must follow the order of
                        // the select list above.
                        WaterUseInfo waterUseInfo = new WaterUseInfo();
                        waterUseInfo.Month = dataReader[3].ToString();
                        waterUseInfo.PeriodRecordDate = dataReader[4].ToString();
                        waterUseInfo.RecordDate = dataReader[5].ToString();
                        waterUseInfo.PeriodRiseToNum = dataReader[6].ToString();
                        waterUseInfo.RiseToNum = dataReader[7].ToString();
                        waterUseInfo.RealWaterUse = dataReader[8].ToString(); 
                        waterUseInfo.RealAmount = dataReader[9].ToString();
                        singleUserWaterUseHistory.HistoryList.Add(waterUseInfo);
                        i++;
                    }
                }
            }
            catch (SqlException error)
            {
                // Only SqlException is caught, so other exceptions, such as a malformed connection
                // string, reach the caller. The message carries the SQL text after a "|"
                // separator.
                singleUserWaterUseHistory.rnt.IsSuccess = false;
                singleUserWaterUseHistory.rnt.Msg = error.Message + "|" + strSql;
                return singleUserWaterUseHistory;
            }

            // An empty history counts as failure even when the query itself ran without error.
            if (singleUserWaterUseHistory.HistoryList.Count == 0)
            {
                singleUserWaterUseHistory.rnt.IsSuccess = false;
                singleUserWaterUseHistory.rnt.Msg = "获得条目为0";
            }
            else
            {
                singleUserWaterUseHistory.rnt.IsSuccess = true;
            }
            return singleUserWaterUseHistory;
        }

        /// <summary>
        ///  挂接用户与设备
        /// </summary>
        /// <param name="UserIDs">用户编号列表</param>
        /// <param name="LayerName">专题图名称</param>
        /// <param name="EquipID">设备编号</param>
        /// <param name="operatorID">用户操作员ID</param>
        /// <param name="operatorName">用户操作员名称</param>
        /// <returns></returns>
        public Rnt BindUserToEquip(string UserIDs, string LayerName,string EquipID,string operatorID,string operatorName)
        {
            // Sets the layer name and device number on every listed user, then writes a log row.
            // The result reports how many IDs were requested and how many rows the update touched.
            var rnt = new Rnt();
            if (string.IsNullOrWhiteSpace(UserIDs) || string.IsNullOrWhiteSpace(LayerName) || string.IsNullOrWhiteSpace(EquipID))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "几个参数都不能为空，请检查传入参数";
                return rnt;
            }
            // The list is split on commas without trimming. "a, b" looks up " b" with a leading
            // space, and a trailing comma adds an empty ID.
            var UserIDArray = UserIDs.Split(',');

            string strSql = "";
            for (int i = 0; i < UserIDArray.Length; i++)
            {
                if (i != 0)
                    strSql += ",";
                // Builds a quoted IN list: "u1,u2" becomes 'u1','u2'.
                strSql += "'" + EscapeSql(UserIDArray[i]) + "'";
            }
            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            // An empty DATATYPE defaults to SQL Server. A non-empty value other than ORACLE or
            // SQLSERVER (in any case) is rejected by the switch below.
            if (string.IsNullOrEmpty(DATATYPE))
            {
                DATATYPE = "SQLSERVER";
            }
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");
            //更新
            if (string.IsNullOrEmpty(tableName))
            {
                // The table name falls back to WaterUserInfo when the config leaves
                // userInfoTableName empty. connString has no fallback.
                tableName = "WaterUserInfo";
            }
            int result = 0;
            // The placeholders are filled out of order: {0} is the layer, {1} the device, {2} the
            // quoted ID list and {3} the table name.
            string updateSql = string.Format("update {3} set 图层名='{0}', 设备编号='{1}' where 用户号 in ({2})", EscapeSql(LayerName), EscapeSql(EquipID), strSql, tableName);
            try
            {
                DbConnection conn;
                DbCommand command;
                string tableNameCheck;
                string createLogTable;
                string insertLog;

                // Each branch prepares the same five pieces for its provider: the connection, the
                // update command, a table-exists check, the log table DDL and the log insert. They
                // then run in a fixed order below.
                switch (DATATYPE.ToUpper())
                {
                    case "ORACLE":
                        conn = new OracleConnection(connString);
                        command = new OracleCommand(updateSql, conn as OracleConnection);

                        // Oracle stores unquoted identifiers in upper case in its dictionary
                        // views, so the name is compared as BINDUSERLOG.
                        tableNameCheck = @"select count(*) from all_tables where TABLE_NAME='BINDUSERLOG'";

                        createLogTable = @"create TABLE BindUserLog(
                                                            ID varchar(50) primary key,
                                                            操作人ID varchar(50) NOT NULL,
                                                            操作人名称 varchar(50) NOT NULL,
                                                            操作类型 varchar(50) NOT NULL,
                                                            操作时间 date NOT NULL,
                                                            挂接用户号 varchar2(4000) NOT NULL,
                                                            挂接图层 varchar(50) NOT NULL,
                                                            挂接设备编号 varchar(50) NOT NULL)";
                        // The Oracle log table has no identity column, so a new Guid string is
                        // supplied as the ID and sysdate as the time.
                        insertLog = string.Format("insert into BindUserLog(ID,操作人ID,操作人名称,操作类型,操作时间,挂接用户号,挂接图层,挂接设备编号) values('{0}','{1}','{2}','挂接',sysdate,'{3}','{4}','{5}')", Guid.NewGuid().ToString(), EscapeSql(operatorID), EscapeSql(operatorName), EscapeSql(UserIDs), EscapeSql(LayerName), EscapeSql(EquipID));
                        break;
                    case "SQLSERVER":
                        conn = new SqlConnection(connString);
                        command = new SqlCommand(updateSql, conn as SqlConnection);
                        // sysobjects with type 'u' restricts the match to user tables.
                        tableNameCheck = @"select count(*) from sysobjects where name='binduserlog' and type='u'";

                        createLogTable = @"CREATE TABLE [dbo].[BindUserLog](
	                                                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                                                        [操作人ID] [varchar](50) NOT NULL,
	                                                        [操作人名称] [varchar](50) NOT NULL,
	                                                        [操作类型] [varchar](50) NOT NULL,
	                                                        [操作时间] [datetime] NOT NULL,
	                                                        [挂接用户号] [text] NOT NULL,
	                                                        [挂接图层] [varchar](50) NOT NULL,
	                                                        [挂接设备编号] [varchar](50) NOT NULL,
                                                        CONSTRAINT [PK_BindUserLog] PRIMARY KEY CLUSTERED 
                                                        (
	                                                        [ID] ASC
                                                        )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                                        ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                        // ID is an IDENTITY column in the SQL Server table, so it is left out of
                        // the insert, and getdate() supplies the time.
                        insertLog = string.Format("insert into BindUserLog(操作人ID,操作人名称,操作类型,操作时间,挂接用户号,挂接图层,挂接设备编号) values('{0}','{1}','挂接',getdate(),'{2}','{3}','{4}')", EscapeSql(operatorID), EscapeSql(operatorName), EscapeSql(UserIDs), EscapeSql(LayerName), EscapeSql(EquipID));
                        break;
                    default:
                        rnt.IsSuccess = false;
                        rnt.Msg = "错误的数据库类型配置，请检查WaterAnalysisDataSourceForStagingTables.xml配置";
                        return rnt;
                }
                // The steps run in this order: the update first; then, only when rows changed, a
                // check for the log table, its creation if absent, and the log insert. The same
                // command object is reused by swapping CommandText. No transaction wraps these
                // statements, so each takes effect as it runs.
                conn.Open();
                //更新挂接信息
                result = command.ExecuteNonQuery();
                // When no user matched, no log row is written, and the method still reports
                // success with zero rows updated.
                if (result > 0)
                {
                    //记录日志
                    command.CommandText = tableNameCheck;
                    var databaseRst = Convert.ToInt32(command.ExecuteScalar());
                    // The count comes back as a numeric type that differs by provider;
                    // Convert.ToInt32 handles both.
                    if (databaseRst <= 0)
                    {
                        command.CommandText = createLogTable;
                        command.ExecuteNonQuery();
                    }
                    command.CommandText = insertLog;
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }
            rnt.IsSuccess = true;
            // For "a,b,c" where only two of the users exist, the message reports 3 requested and 2
            // updated.
            rnt.Msg = string.Format("本次执行挂接{0}条，成功{1}条", UserIDArray.Length, result);
            return rnt;
        }

        /// <summary>
        ///  解除挂接用户与设备
        /// </summary>
        /// <param name="UserIDs">用户编号列表</param>
        /// <param name="operatorID">用户操作员ID</param>
        /// <param name="operatorName">用户操作员名称</param>
        /// <returns></returns>
        public Rnt UnbindUserToEquip(string UserIDs, string operatorID, string operatorName)
        {
            // Clears the layer name and device number of every listed user and logs the action in
            // BindUserLog. The steps and their order match BindUserToEquip.
            var rnt = new Rnt();
            if (string.IsNullOrWhiteSpace(UserIDs))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "参数userids不能为空值，请检查传入参数";
                return rnt;
            }
            // Splitting and quoting work as in BindUserToEquip: "u1,u2" becomes 'u1','u2'.
            var UserIDArray = UserIDs.Split(',');

            string strSql = "";
            for (int i = 0; i < UserIDArray.Length; i++)
            {
                if (i != 0)
                    strSql += ",";
                strSql += "'" + EscapeSql(UserIDArray[i]) + "'";
            }

            int result = 0;
            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            // Both columns are set to empty strings, not NULL. The binding conditions in
            // QueryUserInfo and QueryUserIDs treat either one as unbound.
            string updateSql = string.Format("update {1} set 图层名='', 设备编号='' where 用户号 in ({0})", strSql, tableName);
            try
            {

                DbConnection conn;
                DbCommand command;
                string tableNameCheck;
                string createLogTable;
                string insertLog;

                switch (DATATYPE.ToUpper())
                {
                    
                    case "ORACLE":
                        conn = new OracleConnection(connString);
                        command = new OracleCommand(updateSql, conn as OracleConnection);

                        tableNameCheck = @"select count(*) from all_tables where TABLE_NAME='BINDUSERLOG'";

                        createLogTable = @"create TABLE BindUserLog(
                                                            ID varchar(50) primary key,
                                                            操作人ID varchar(50) NOT NULL,
                                                            操作人名称 varchar(50) NOT NULL,
                                                            操作类型 varchar(50) NOT NULL,
                                                            操作时间 date NOT NULL,
                                                            挂接用户号 varchar2(4000) NOT NULL,
                                                            挂接图层 varchar(50) NULL,
                                                            挂接设备编号 varchar(50) NULL)";
                        // The unbind log row leaves out the layer and device, so those log columns
                        // stay null.
                        insertLog = string.Format("insert into BindUserLog(ID,操作人ID,操作人名称,操作类型,操作时间,挂接用户号) values('{0}','{1}','{2}','解除挂接',sysdate,'{3}')", Guid.NewGuid().ToString(), EscapeSql(operatorID), EscapeSql(operatorName), EscapeSql(UserIDs));
                        break;
                    case "SQLSERVER":
                        conn = new SqlConnection(connString);
                        command = new SqlCommand(updateSql, conn as SqlConnection);
                        tableNameCheck = @"select count(*) from sysobjects where name='binduserlog' and type='u'";

                        createLogTable = @"CREATE TABLE [dbo].[BindUserLog](
	                                                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                                                        [操作人ID] [varchar](50) NOT NULL,
	                                                        [操作人名称] [varchar](50) NOT NULL,
	                                                        [操作类型] [varchar](50) NOT NULL,
	                                                        [操作时间] [datetime] NOT NULL,
	                                                        [挂接用户号] [text] NOT NULL,
	                                                        [挂接图层] [varchar](50) NULL,
	                                                        [挂接设备编号] [varchar](50) NULL,
                                                        CONSTRAINT [PK_BindUserLog] PRIMARY KEY CLUSTERED 
                                                        (
	                                                        [ID] ASC
                                                        )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                                        ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                        // As in the Oracle branch, only the operator, type, time and user list are
                        // written.
                        insertLog = string.Format("insert into BindUserLog(操作人ID,操作人名称,操作类型,操作时间,挂接用户号) values('{0}','{1}','解除挂接',getdate(),'{2}')", EscapeSql(operatorID), EscapeSql(operatorName), EscapeSql(UserIDs));
                        break;
                    default:
                        rnt.IsSuccess = false;
                        rnt.Msg = "错误的数据库类型配置，请检查WaterAnalysisDataSourceForStagingTables.xml配置";
                        return rnt;
                }
                conn.Open();
                //解除挂接
                result = command.ExecuteNonQuery();
                // Logging happens only when the update changed at least one row.
                if (result > 0)
                {
                    //记录日志
                    command.CommandText = tableNameCheck;
                    var databaseRst = Convert.ToInt32(command.ExecuteScalar());
                    if (databaseRst <= 0)
                    {
                        command.CommandText = createLogTable;
                        command.ExecuteNonQuery();
                    }
                    command.CommandText = insertLog;
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (SqlException error)
            {
                // Only SqlException is caught here, so errors from the Oracle branch, or of other
                // types, propagate to the caller.
                rnt.IsSuccess = false;
                rnt.Msg = error.Message;
                return rnt;
            }
            rnt.IsSuccess = true;
            // Reports requested IDs against rows cleared, for example 3 and 2.
            rnt.Msg = string.Format("本次执行解除挂接{0}条，成功{1}条", UserIDArray.Length, result);
            return rnt;
        }

        /// <summary>
        /// 查询挂接日志
        /// </summary>
        /// <param name="startDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <returns></returns>
        public BindLogResult QueryBindLog(string startDate, string endDate)
        {
            // Reads the BindUserLog rows whose time falls between the two dates, including both
            // whole days.
            var result = new BindLogResult();
            //约定格式：yyyy-mm-dd
            startDate += " 0:0:0";
            endDate += " 23:59:59";

            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");
            try
            {
                DbConnection conn;
                DbCommand command;
                string strSql;
                string tableNameCheck;
                // DATATYPE has no fallback here, so an empty value returns the configuration
                // error.
                switch (DATATYPE.ToUpper())
                {
                    case "ORACLE":
                        // to_date parses both bounds with the pattern yyyy-mm-dd hh24:mi:ss, so
                        // the dates must arrive in yyyy-mm-dd form.
                        strSql = string.Format(@"select * from binduserlog where 操作时间 >= to_date('{0}','yyyy-mm-dd hh24:mi:ss') and 操作时间 <= to_date('{1}','yyyy-mm-dd hh24:mi:ss')", EscapeSql(startDate), EscapeSql(endDate));
                        tableNameCheck = @"select count(*) from all_tables where TABLE_NAME='BINDUSERLOG'";
                        conn = new OracleConnection(connString);
                        command = new OracleCommand();
                        break;
                    case "SQLSERVER":
                        // SQL Server converts the quoted text to datetime when comparing it
                        // against 操作时间.
                        strSql = string.Format(@"select * from binduserlog where 操作时间 >='{0}' and 操作时间 <='{1}' ", EscapeSql(startDate), EscapeSql(endDate));
                        tableNameCheck = @"select count(*) from sysobjects where name='binduserlog' and type='u'";
                        conn = new SqlConnection(connString);
                        command = new SqlCommand();
                        break;
                    default:
                        result.isSuccess = false;
                        result.errMsg = "错误的数据库类型配置，请检查WaterAnalysisDataSourceForStagingTables.xml配置";
                        return result;
                }
                // The command gets its connection here because both branches created it without
                // one.
                command.Connection = conn;
                conn.Open();
                // The log table is only created by the bind methods, so its existence is checked
                // before selecting from it.
                command.CommandText = tableNameCheck;
                var databaseRst = Convert.ToInt32(command.ExecuteScalar());
                if (databaseRst > 0)
                {
                    command.CommandText = strSql;
                    DbDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // Columns are read by position 0 to 7, matching the layout both bind
                        // methods create: ID, operator ID, operator name, type, time, users,
                        // layer, device.
                        var log = new BindLogInfo();
                        log.id = dataReader[0].ToString();
                        log.operatorID = dataReader[1].ToString();
                        log.operatorName = dataReader[2].ToString();
                        log.operateType = dataReader[3].ToString();
                        log.operateTime = dataReader[4].ToString();
                        log.bindUserIDs = dataReader[5].ToString();
                        log.bindLayerName = dataReader[6].ToString();
                        log.bindEquipID = dataReader[7].ToString();
                        result.logList.Add(log);
                    }
                    result.isSuccess = true;
                }
                else
                {
                    // A missing log table is reported as failure with a message. An existing but
                    // empty table gives success with no entries.
                    result.isSuccess = false;
                    result.errMsg = "日志表中暂无数据...";
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                result.isSuccess = false;
                result.errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        ///  通过限制条件，查询用户信息
        /// </summary>
        /// <param name="Paging">格式：top:[起始位置],[结束位置] 或 mid:[起始位置],[结束位置]，
        /// [起始位置]从1开始</param>
        /// <param name="MeterBook">抄表本号</param>
        /// <param name="Address">用户地址</param>
        /// <param name="UserName">用户名</param>
        /// <param name="UserID">用户号</param>
        /// <param name="MeterNum">表身号</param>
        /// <param name="WhereStr">多条件查询字符串</param>
        /// <param name="OrderBy">排序字段</param>
        /// <param name="SortType">排序规则（升序：ASC 降序：DESC）</param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfo(string IsBinded,string Paging, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string WhereStr, string OrderBy = "", string SortType = "")
        {
            // Builds a filtered, optionally sorted and paged query over the user staging table and
            // returns the rows as dictionaries. The filters combine a caller WHERE expression,
            // substring matches and a binding-state condition. Paging is parsed first but checked
            // only after the SQL text is ready.
            QueryUserResult queryUserResult = new QueryUserResult();
            //分页处理，获得记录
            int startRcd = 0;
            int endRcd = 0;
            // GetPaging returns 0 for no paging, 1 for a malformed value and 2 for a valid range,
            // with zero-based start and end indexes.
            int pagingFlag = GetPaging(Paging, out startRcd, out endRcd);

            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE").ToUpper() == "ORACLE" ? GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE") : "SQLSERVER";
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            string strSql = "";
            DataSet dataSet = new DataSet();
            // Defaults to WATERUSERINFO when the config has no table name.
            if (string.IsNullOrEmpty(tableName))
            {
                tableName = "WATERUSERINFO";
            }

            //多条件查询
            if (string.IsNullOrWhiteSpace(WhereStr))
            {
                WhereStr = "1=1 ";
            }
            else
            {
                // Wrapping the caller's expression keeps its OR terms together: "a=1 or b=2"
                // becomes "(a=1 or b=2) " before the " and ..." filters are appended.
                WhereStr = "(" + WhereStr + ") ";
            }
            // Each supplied filter is trimmed and matched as a substring with LIKE '%...%'. Blank
            // filters add nothing.
            WhereStr += string.IsNullOrWhiteSpace(MeterBook) ? "" : string.Format(" and 抄表本号 like '%{0}%'", EscapeSql(MeterBook.Trim()));
            WhereStr += string.IsNullOrWhiteSpace(Address) ? "" : string.Format(" and 用户地址 like '%{0}%'", EscapeSql(Address.Trim()));
            WhereStr += string.IsNullOrWhiteSpace(UserID) ? "" : string.Format(" and 用户号 like '%{0}%'", EscapeSql(UserID.Trim()));
            WhereStr += string.IsNullOrWhiteSpace(UserName) ? "" : string.Format(" and 用户名 like '%{0}%'", EscapeSql(UserName.Trim()));
            WhereStr += string.IsNullOrWhiteSpace(MeterNum) ? "" : string.Format("and 表身号 like '%{0}%'", EscapeSql(MeterNum.Trim()));

            // IsBinded "TRUE" (any case) keeps users with both layer and device set. "FALSE" keeps
            // users with both empty or null, and any other value adds no condition. A null
            // IsBinded throws here, outside the try block.
            if (IsBinded.ToUpper() == "TRUE")
            {
                WhereStr += " and (图层名 is not null and 图层名<>'') and (设备编号 is not null and 设备编号<>'')";
            }
            else if (IsBinded.ToUpper() == "FALSE")
            {
                WhereStr += " and (图层名 is null or 图层名='') and (设备编号 is null or 设备编号='')";
            }

            strSql = "select * from " + tableName + " where " + WhereStr;

            // Sorting is added only when both OrderBy and SortType are given, and they are placed
            // into the SQL exactly as given.
            if (!string.IsNullOrWhiteSpace(OrderBy) && !string.IsNullOrWhiteSpace(SortType))
            {
                strSql += string.Format(" order by {0} {1}", OrderBy, SortType);
            }
            // A malformed Paging value returns before any database call.
            if (pagingFlag == 1)
            {
                queryUserResult.isSuccess = false;
                queryUserResult.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                return queryUserResult;
            }
            try
            {
                DbConnection conn;
                DbDataAdapter dataAdapter;
                switch(DATATYPE.ToUpper())
                {
                    case "ORACLE":
                        conn = new OracleConnection(connString);
                        dataAdapter = new OracleDataAdapter(strSql, conn as OracleConnection);
                        break;
                    case "SQLSERVER":
                        conn = new SqlConnection(connString);
                        dataAdapter = new SqlDataAdapter(strSql, conn as SqlConnection);
                        break;
                    default:
                        queryUserResult.isSuccess = false;
                        queryUserResult.Msg = "数据库配置错误,请检查";
                        return queryUserResult;
                }
                // Fill opens and closes the connection itself, which is why the connection is
                // never opened explicitly here.
                dataAdapter.Fill(dataSet);

            }
            catch (Exception exception)
            {
                queryUserResult.isSuccess = false;
                queryUserResult.Msg = exception.Message;
                return queryUserResult;
            }
            // An empty result still counts as success, and Msg then carries the SQL text.
            if (dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                queryUserResult.isSuccess = true;
                queryUserResult.Msg = strSql;
                return queryUserResult;
            }
            //处理记录
            if (pagingFlag == 0)
            {
                // Without paging, every row from 0 to Count-1 is returned, and RcdNum is the
                // total.
                queryUserResult.isSuccess = true;
                queryUserResult.RcdNum = dataSet.Tables[0].Rows.Count;
                queryUserResult.UserList = GetRecord(0, dataSet.Tables[0].Rows.Count - 1, dataSet);
                return queryUserResult;
            }
            else if (pagingFlag == 2)
            {
                queryUserResult.isSuccess = true;
                queryUserResult.RcdNum = dataSet.Tables[0].Rows.Count;
                // The end index is pulled back to the last row when it runs past it. Example: with
                // 25 rows, "mid:21,30" gives start 20 and end 29, which becomes 24, so rows 21 to
                // 25 are returned while RcdNum stays 25. A start past the end, as in "mid:30,40",
                // yields an empty list.
                endRcd = endRcd + 1 > queryUserResult.RcdNum ? queryUserResult.RcdNum-1 : endRcd;
                queryUserResult.UserList = GetRecord(startRcd, endRcd, dataSet);
                return queryUserResult;
            }
            return queryUserResult;
        }

        /// <summary>
        /// 查询用户ID列表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IsBinded"></param>
        /// <param name="MeterBook"></param>
        /// <param name="Address"></param>
        /// <param name="UserName"></param>
        /// <param name="UserID"></param>
        /// <param name="MeterNum"></param>
        /// <param name="Geometry"></param>
        /// <param name="GeometryType"></param>
        /// <param name="InSR"></param>
        /// <param name="Where"></param>
        /// <param name="LayerNames"></param>
        /// <param name="GisFields"></param>
        /// <returns></returns>
        public QueryUserIDResult QueryUserIDs(string mapServerName, string IsBinded, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string Geometry, string GeometryType, string InSR, string Where, string LayerNames, string GisFields,string MeterLocation)
        {
            // Collects the user numbers for each requested layer and joins the per-layer lists
            // with "|" in layer order, so the caller can split the result back by layer position.
            // Users are found either by attribute filters or, when none is given, through the
            // device codes of GIS features inside the given geometry.
            QueryUserIDResult qresult = new QueryUserIDResult();
            // Convert.ToInt32 turns a null InSR into 0 and throws on non-numeric text. This runs
            // outside any try block.
            int insr = Convert.ToInt32(InSR);
            // LayerNames and GisFields are paired by index. The GIS field at position i is used
            // only for layer i, and only in the spatial branch.
            string[] layerNames = LayerNames.Split(',');
            string[] gisF = GisFields.Split(',');

            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            // Each layer gets its own query and connection. An error for one layer is recorded,
            // and the loop moves on to the next.
            for (int i = 0; i < layerNames.Length; i++)
            {
                string wherestr = "";
                string equipIDs = "";
                string sql;
                // Any non-blank attribute filter switches to attribute-only matching. The
                // geometry, Where and GisFields arguments are then ignored for all layers.
                if (!string.IsNullOrWhiteSpace(MeterBook) || !string.IsNullOrWhiteSpace(Address) || !string.IsNullOrWhiteSpace(UserID) || !string.IsNullOrWhiteSpace(UserName) || !string.IsNullOrWhiteSpace(MeterNum) || !string.IsNullOrWhiteSpace(MeterLocation))
                {
                    //只根据其他属性查询
                    if (layerNames[i]== "未挂接设备图层")
                    {
                        // The layer name 未挂接设备图层 selects users whose layer name is empty or null,
                        // rather than a real layer.
                        wherestr = "(图层名 = '' or 图层名 is null)";
                    }
                    else
                    {
                        wherestr = "图层名 = '" + EscapeSql(layerNames[i]) + "'";
                    }
                    wherestr += string.IsNullOrWhiteSpace(MeterBook) ? "" : string.Format(" and 抄表本号 like '%{0}%'", EscapeSql(MeterBook.Trim()));
                    wherestr += string.IsNullOrWhiteSpace(Address) ? "" : string.Format(" and 用户地址 like '%{0}%'", EscapeSql(Address.Trim()));
                    wherestr += string.IsNullOrWhiteSpace(UserID) ? "" : string.Format(" and 用户号 like '%{0}%'", EscapeSql(UserID.Trim()));
                    wherestr += string.IsNullOrWhiteSpace(UserName) ? "" : string.Format(" and 用户名 like '%{0}%'", EscapeSql(UserName.Trim()));
                    wherestr += string.IsNullOrWhiteSpace(MeterNum) ? "" : string.Format("and 表身号 like '%{0}%'", EscapeSql(MeterNum.Trim()));
                    // Unlike the other filters, the meter location text is not trimmed before
                    // matching.
                    wherestr += string.IsNullOrWhiteSpace(MeterLocation) ? "" : string.Format("and 装表位置 like '%{0}%'", EscapeSql(MeterLocation));

                    // {1} is the table name and {0} the combined condition.
                    sql = string.Format("select 用户号 from {1} where {0}", wherestr, tableName);
                }
                else
                {
                    //根据字段图层设备和编码进行查询
                    Dictionary<string, Lawer.Base.Geometry> dicG = new Dictionary<string, Lawer.Base.Geometry>();

                    //根据地理封闭体查询对应图层，获得设备编码
                    string layerName = layerNames[i];
                    // In the spatial branch, this special layer has no GIS features, so it
                    // contributes an empty segment. At position 0 nothing is appended; at later
                    // positions a bare "|" keeps the segment count aligned. Example: layers
                    // "A,未挂接设备图层,B", with A giving 1,2 and B giving 3, produce "1,2||3".
                    if(layerName == "未挂接设备图层")
                    {
                        if(i==0)
                        {
                            continue;
                        }
                        else
                        {
                            qresult.IDs += "|";
                            continue;
                        }
                    }
                    
                    // This is the GIS attribute field for the current layer. GisFields needs at
                    // least as many entries as LayerNames for the spatial branch.
                    string gisField = gisF[i];
                    List<string> list = new List<string>();

                    // The tool receives the map service, the geometry and its type, the spatial
                    // reference, the extra Where and this layer. queryEquip returns features
                    // carrying the requested attribute, or null.
                    QueryGisFeatureTool queryGisFeatureTool = new QueryGisFeatureTool(mapServerName, Geometry, GeometryType, insr, Where, layerName, false);
                    var oResult = queryGisFeatureTool.queryEquip(gisField);

                    // A null GIS result is handled like the special layer: an empty segment keeps
                    // the positions aligned.
                    if (oResult == null)
                    {
                        if (i == 0)
                        {
                            continue;
                        }
                        else
                        {
                            qresult.IDs += "|";
                            continue;
                        }
                    }

                    // Distinct attribute values are joined with commas in first-seen order. A
                    // value shared by several features is listed once.
                    foreach (Feature item in oResult.Features)
                    {
                        if (!list.Contains(item.Attributes.Atts[gisField]))
                        {
                            list.Add(item.Attributes.Atts[gisField]);
                            if (equipIDs != "")
                                equipIDs += ",";
                            equipIDs += item.Attributes.Atts[gisField];
                        }
                    }

                    // When IsBinded is "false" (any case), the spatial result is not used. The
                    // query returns every unbound user in the table, whatever features were found.
                    if (IsBinded.ToLower() == "false")
                    {
                        sql = string.Format("select 用户号 from {0} where (图层名 is null or 图层名='') and (设备编号 is null or 设备编号='')", tableName);
                    }
                    else
                    {
                        // An empty sql signals that the device list must be turned into a query
                        // inside the provider branch below.
                        sql = "";
                    }
                }
                try
                {
                    DbConnection conn;
                    DbCommand command;
                    // DATATYPE has no fallback here, so an empty value returns the configuration
                    // error at the first layer.
                    switch (DATATYPE.ToUpper())
                    {
                        case "ORACLE":
                            conn = new OracleConnection(connString);
                            command = new OracleCommand(sql, conn as OracleConnection);
                            // The Oracle path passes the device list as a CLOB to the stored
                            // procedure queryUserIds and reads the user numbers from the output
                            // cursor v_sor. This keeps a long literal list out of the SQL text.
                            if (equipIDs != "" && sql == "")
                            {
                                sql = "queryUserIds";
                                command.CommandText = sql;
                                command.CommandType = CommandType.StoredProcedure;
                                OracleParameter relationIdsP = new OracleParameter("relationIds", OracleType.Clob);
                                OracleParameter tableNameP = new OracleParameter("tableName", OracleType.VarChar);
                                OracleParameter objCursor = new OracleParameter("v_sor", OracleType.Cursor);

                                relationIdsP.Direction = ParameterDirection.Input;
                                tableNameP.Direction = ParameterDirection.Input;
                                objCursor.Direction = ParameterDirection.Output;

                                relationIdsP.Value = equipIDs;
                                tableNameP.Value = tableName;

                                command.Parameters.Add(relationIdsP);
                                command.Parameters.Add(tableNameP);
                                command.Parameters.Add(objCursor);
                            }
                            break;
                        case "SQLSERVER":
                            conn = new SqlConnection(connString);
                            command = new SqlCommand(sql, conn as SqlConnection);
                            if (equipIDs != "" && sql == "")
                            {
                                // The SQL Server path joins the table with func_split, which turns
                                // the comma-separated device list into rows whose id column is
                                // matched against 设备编号.
                                sql = string.Format("select 用户号 from {0} t1,func_split('{1}',',') t2 where t1.设备编号=t2.id", tableName, EscapeSql(equipIDs));
                                command.CommandText = sql;
                            }
                            break;
                        default:
                            qresult.Msg = "配置的数据库类型错误,请检查";
                            return qresult;
                    }
                    // When both sql and equipIDs are empty, the command has empty text and
                    // ExecuteReader throws. The catch records the message, and this layer appends
                    // no segment.
                    conn.Open();
                    // The read runs inside a transaction that is committed only after the reader
                    // has been closed and disposed.
                    command.Transaction = conn.BeginTransaction();
                    // qresult.sql accumulates one "|sql:devices-table" entry per layer, for
                    // diagnosis.
                    qresult.sql += "|" + sql + ":" + equipIDs + "-" + tableName; 
                   
                    DbDataReader dataReader = command.ExecuteReader();
                    string result = "";
                    while (dataReader.Read())
                    {
                        if (result != "")
                            result += ",";
                        result += dataReader[0].ToString();
                    }
                    dataReader.Close();
                    dataReader.Dispose();
                    //各个图层对象的用户ID"|"分开
                    if (i == 0)
                    {
                        // The first layer's list is appended with no separator, and each later
                        // layer is prefixed with "|".
                        qresult.IDs += result;
                    } else
                    {
                        qresult.IDs = qresult.IDs + "|" + result;
                    }
                   
                    command.Transaction.Commit();
                    conn.Close();
                }
                catch(Exception ex)
                {
                    // A failure here clears isSuccess and sets Msg, but the final check below sets
                    // isSuccess again based on whether any ID text was produced.
                    qresult.isSuccess = false;
                    qresult.Msg = ex.Message;
                }
            }
            // Success depends only on the joined text being non-empty, so a lone "|" from empty
            // layers counts as success.
            if (qresult.IDs.Length > 0)
            {
                qresult.isSuccess = true;
            }
            else
            {
                qresult.isSuccess = false;
                qresult.Msg = "该条件下未查询到已挂接用户";
            }
            return qresult;
        }

        /// <summary>
        ///  通过用户号列表查询用户信息
        /// </summary>
        /// <param name="UserIDs"></param> 用户号列表（以“，”为分隔符）
        /// <returns></returns>
        public QueryUserResult QueryUserInfoByUserIDs(string UserIDs)
        {
            // Returns the full rows for a comma-separated list of user numbers through GetRecord,
            // with the IsBinded flag added to each row.
            QueryUserResult queryUserResult = new QueryUserResult();

            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            //处理字符串
            var UserIDArray = UserIDs.Split(',');
            // The list is rebuilt as quoted items: "u1,u2" becomes 'u1','u2'. A null UserIDs
            // throws before the try block.
            UserIDs = "";
            foreach (var item in UserIDArray)
            {
                if (UserIDs != "")
                    UserIDs += ",";
                UserIDs += string.Format("'{0}'", EscapeSql(item));
            }
            string sql = string.Format("select * from {0} where 用户号 in ({1})", tableName, UserIDs);
            DataSet dataSet = new DataSet();
            try
            {
                // Only ORACLE (any case) selects the Oracle provider. Any other value, including
                // empty, uses SQL Server.
                if (DATATYPE.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        OracleDataAdapter dataAdapter = new OracleDataAdapter(new OracleCommand(sql, conn) { CommandType = CommandType.Text });
                        DataSet ds = new DataSet();
                        dataAdapter.Fill(ds);
                        // Passing Count-1 as the end returns every row. For zero rows the end is
                        // -1, and the list stays empty.
                        queryUserResult.UserList = GetRecord(0, ds.Tables[0].Rows.Count - 1, ds);
                    }
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(sql, conn) { CommandType = CommandType.Text });
                        DataSet ds = new DataSet();
                        dataAdapter.Fill(ds);
                        queryUserResult.UserList = GetRecord(0, ds.Tables[0].Rows.Count - 1, ds);
                    }
                }
            }
            catch (Exception exception)
            {
                queryUserResult.isSuccess = false;
                queryUserResult.Msg = exception.Message;
                return queryUserResult;
            }
            queryUserResult.isSuccess = true;
            return queryUserResult;
        }

        /// <summary>
        ///  通过用户号列表导出用户信息
        /// </summary>
        /// <param name="UserIDs"></param> 用户号列表（以“，”为分隔符）
        /// <returns></returns>
        public QueryUserResult ExportUserInfoByUserIDs(string UserIDs)
        {
            // Fetches the rows for a possibly long list of user numbers in batches, merges them
            // into one table, and hands it to the export routine, storing the URL it returns.
            QueryUserResult queryUserResult = new QueryUserResult();

            //读取数据库配置信息
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            //处理字符串
            var UserIDArray = UserIDs.Split(',');
            // Holds the first non-empty batch table; later batches are merged into it.
            DataTable dtToExport = null;
            UserIDs = "";
            for (int j = 0; j < UserIDArray.Length; j++)
            {
                if (UserIDs != "")
                    UserIDs += ",";
                UserIDs += string.Format("'{0}'", EscapeSql(UserIDArray[j]));
                // A batch is sent every 1000 IDs and at the last ID, so each IN list holds at most
                // 1000 items, the limit Oracle places on an expression list. Example: 2500 IDs run
                // at j = 999, 1999 and 2499, giving batches of 1000, 1000 and 500.
                if ((j + 1) % 1000 == 0 || j == UserIDArray.Length - 1)
                {
                    string sql = string.Format("select * from {0} where 用户号 in ({1})", tableName, UserIDs);
                    DataSet dataSet = new DataSet();
                    try
                    {
                        if (DATATYPE.ToUpper() == "ORACLE")
                        {
                            using (OracleConnection conn = new OracleConnection(connString))
                            {
                                OracleDataAdapter dataAdapter = new OracleDataAdapter(new OracleCommand(sql, conn) { CommandType = CommandType.Text });
                                dataAdapter.Fill(dataSet);
                            }
                        }
                        else
                        {
                            using (SqlConnection conn = new SqlConnection(connString))
                            {
                                SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(sql, conn) { CommandType = CommandType.Text });
                                dataAdapter.Fill(dataSet);
                            }
                        }
                        // Batches with no matching rows are skipped.
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            if (dtToExport == null)
                            {
                                dtToExport = dataSet.Tables[0];
                            }
                            else
                            {
                                // Fill does not set a primary key on these tables, so Merge
                                // appends every row of the batch to the first table.
                                dtToExport.Merge(dataSet.Tables[0]);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        queryUserResult.isSuccess = false;
                        queryUserResult.Msg = exception.Message;
                        return queryUserResult;
                    }
                    // The quoted list is reset so the next batch starts empty.
                    UserIDs = "";
                }
            }
            
            // With no matching rows, nothing is exported: exportUrl stays unset, and isSuccess is
            // not set here.
            if (dtToExport != null && dtToExport.Rows.Count > 0)
            {
                string statsCode = "";
                string statsMessage = "";
                // The merged table and the fixed name 附属用户 are passed to
                // Robot.ExportOper.Export2Excel. It returns the URL and reports its status through
                // the out parameters.
                queryUserResult.exportUrl = Robot.ExportOper.Export2Excel(dtToExport, "附属用户", out statsCode, out statsMessage, null);
                // Only the status code "0000" is treated as success. Any other code copies the
                // returned status message into Msg.
                if(statsCode == "0000")
                {
                    queryUserResult.isSuccess = true;
                }else
                {
                    queryUserResult.Msg = statsMessage;
                }
                
            }

            return queryUserResult;
        }

        /// <summary>
        /// 数据集只有一个表，将一个表的数据集转换为List<Dictionary<string,string>>
        /// </summary>
        /// <param name="startRcd">开始位置</param>
        /// <param name="endRcd"></param>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private List<Dictionary<string, string>> GetRecord(int startRcd, int endRcd, DataSet dataSet)
        {
            // Turns rows startRcd through endRcd of the first table (both inclusive) into
            // dictionaries keyed by column name, with an extra "IsBinded" entry per row. Callers
            // pass indexes they have already clamped.
            List<Dictionary<string, string>> userList = new List<Dictionary<string, string>>();
            if (dataSet.Tables.Count > 0)
            {
                DataTable dataTable = dataSet.Tables[0];
                //修正endRcd，从数据集的业务提取角度出发，修正比较好，因为各种数据类型的dataset，结束位置都可能要修正，步步后置，不如直接在数据集这里，直接修正一次后，
                //后面所有步骤，都只需要使用修正后的endRcd，这样就能统一行为
                if (endRcd + 1 > dataTable.Rows.Count)
                {
                    endRcd = dataTable.Rows.Count;
                }
                // Both bounds are inclusive. An end below the start, such as -1 for an empty
                // table, gives no iterations.
                for (int i = startRcd; i <= endRcd; i++)
                {
                    Dictionary<string, string> userInfo = new Dictionary<string, string>();
                    DataRow dataRow = dataTable.Rows[i];
                    string layerName = "";
                    string equipID = "";
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        string key = dataTable.Columns[j].ToString();
                        // ToString turns DBNull into "", so missing values appear as empty
                        // strings.
                        string value = dataRow[j].ToString();
                        userInfo.Add(key, value);
                        // The layer and device columns are remembered while copying, so the
                        // binding flag can be derived below.
                        if (key == "图层名")
                        {
                            layerName = value.ToString();
                        }
                        if (key == "设备编号")
                        {
                            equipID = value.ToString();
                        }
                    }
                    // The flag is "true" only when both 图层名 and 设备编号 are non-blank, so a table
                    // lacking either column always gives "false". If the table already has a
                    // column named IsBinded, Add throws ArgumentException.
                    var IsBinded = string.IsNullOrWhiteSpace(layerName) || string.IsNullOrWhiteSpace(equipID) ? "false" : "true";
                    userInfo.Add("IsBinded", IsBinded);
                    userList.Add(userInfo);
                }
            }
            return userList;
        }
         
        /// <summary>
        /// 解析分页参数
        /// </summary>
        /// <param name="paging"></param>
        /// <param name="startRcd"></param>
        /// <param name="endRcd"></param>
        /// <returns></returns>
        public int GetPaging(string paging, out int startRcd, out int endRcd)
        {
            // Parses "top:N" or "mid:A,B" into zero-based inclusive indexes. It returns 0 for no
            // paging (blank input), 1 for malformed input and 2 for a valid range. Example:
            // "top:10" gives 0..9 and "mid:11,20" gives 10..19. Non-numeric numbers make int.Parse
            // throw FormatException to the caller.
            startRcd = 0;
            endRcd = 0;

            if (string.IsNullOrWhiteSpace(paging))
            {
                return 0;
            }
            // Splitting on ':' turns "mid:11,20" into "mid" and "11,20". Text after a second colon
            // is ignored.
            string[] paras = paging.Split(':');
            if (paras.Length < 2)
            {
                return 1;
            }

            // The keyword comparison ignores case. An empty part after the colon, as in "top:",
            // falls through to the malformed result.
            if (paras[0].ToLower() == "top" && !string.IsNullOrEmpty(paras[1]))
            {
                startRcd = 0;
                // The top form takes a single count, so "top:1,10" fails to parse, because
                // int.Parse does not accept the comma.
                endRcd = int.Parse(paras[1]) - 1;
                return 2;
            }
            else if (paras[0].ToLower() == "mid" && !string.IsNullOrEmpty(paras[1]))
            {
                // "mid:5" has only one number and is reported as malformed.
                string[] ses = paras[1].Split(',');
                if (ses.Length < 2)
                {
                    return 1;
                }
                // The inputs are one-based, hence the -1 on both.
                startRcd = int.Parse(ses[0]) - 1;
                endRcd = int.Parse(ses[1]) - 1;
                return 2;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 查询暂存表字段信息
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public GetTableFieldInfoResult GetTableFieldInfo(string TableName)
        {
            // Lists a table's column names and types from the system catalog of the database
            // chosen for that table name.
            GetTableFieldInfoResult opResult = new GetTableFieldInfoResult();
            
            //指定数据库
            string type = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = "";
            // The connection is picked from the table name, ignoring case. WATERUSERINFO uses
            // userInfoConnString, the two SCADA tables use scadaConnString, any name containing
            // WASTEWATER_ uses waterUseConnString, and anything else falls back to
            // userInfoConnString.
            if (TableName.ToUpper() == "WATERUSERINFO")
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            }
            else if (TableName.ToUpper() == "REALTIMESCADADATA" || TableName.ToUpper() == "HISTORYSCADADATA")
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");
            }
            else if (TableName.ToUpper().Contains("WASTEWATER_"))
            {

                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "waterUseConnString");
            }
            else
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            }
            // A blank name returns the message before any database call.
            if(string.IsNullOrWhiteSpace(TableName))
            {
                opResult.isSuccess = false;
                opResult.Msg = "参数不能为空";
                return opResult;
            }
            DataSet dataSet = new DataSet();
            try
            {
                // Only ORACLE (any case) uses the Oracle catalog. Every other value, including
                // empty, uses SQL Server.
                if (type.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        // user_tab_columns holds table names as stored, which for unquoted Oracle
                        // identifiers is upper case, so the name must be passed in upper case to
                        // match. Only tables owned by the connecting user are listed.
                        OracleDataAdapter dataAdapter = new OracleDataAdapter(new OracleCommand(string.Format("select column_name,data_type from user_tab_columns where table_name='{0}'", EscapeSql(TableName)), conn));
                        dataAdapter.Fill(dataSet);
                    }
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        // syscolumns is joined to systypes on xusertype to get the type name of
                        // each column of object_id(name).
                        SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(string.Format("SELECT  syscolumns.name,systypes.name FROM  syscolumns, systypes WHERE  syscolumns.xusertype  =  systypes.xusertype AND  syscolumns.id  =   object_id ( '{0}' )", EscapeSql(TableName)), conn));
                        dataAdapter.Fill(dataSet);
                    }
                }
            }
            catch(Exception ex)
            {
                opResult.isSuccess = false;
                opResult.Msg = ex.Message;
                return opResult;
            }
            // An unknown table returns zero rows and still reports success, with an empty list.
            if (dataSet.Tables.Count > 0)
            {
                for(int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    TableFieldInfo fieldInfo = new TableFieldInfo();
                    fieldInfo.FieldName = dataSet.Tables[0].Rows[i][0].ToString();
                    fieldInfo.FieldType = dataSet.Tables[0].Rows[i][1].ToString();

                    opResult.InfoList.Add(fieldInfo);
                }
            }
            opResult.isSuccess = true;
            return opResult;
        }

        /// <summary>
        /// 查询字段值的可能取值
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="FieldName"></param>
        /// <param name="InputValue"></param>
        /// <param name="TopNum"></param>
        /// <returns></returns>
        public GetMatchingResult GetMatching(string TableName, string FieldName, string InputValue, string TopNum)
        {
            // Suggests up to TopNum distinct values of a column that match InputValue. Prefix
            // matches are fetched first. If fewer than TopNum come back, a second query fills the
            // remaining slots with substring matches not already found. Example: TopNum 5 with two
            // prefix hits runs a second query limited to 3 that excludes those two values.
            GetMatchingResult opResult = new GetMatchingResult();
            
            string type = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = "";
            // The connection is chosen by the same table-name rules as in GetTableFieldInfo.
            if (TableName.ToUpper() == "WATERUSERINFO")
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            }
            else if (TableName.ToUpper() == "REALTIMESCADADATA" || TableName.ToUpper() == "HISTORYSCADADATA")
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");
            }
            else if (TableName.ToUpper().Contains("WASTEWATER_"))
            {

                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "waterUseConnString");
            }
            else
            {
                connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            }
            if (string.IsNullOrWhiteSpace(TableName) || string.IsNullOrWhiteSpace(FieldName) || string.IsNullOrWhiteSpace(TopNum))
            {
                opResult.isSuccess = false;
                opResult.Msg = "所有参数不能为空";
                return opResult;
            }
            // Table and field names are placed into the SQL unquoted, so only names made of
            // letters, digits, underscores and dots are accepted.
            if (!IsSafeIdentifier(TableName) || !IsSafeIdentifier(FieldName))
            {
                opResult.isSuccess = false;
                opResult.Msg = "表名或字段名不合法";
                return opResult;
            }
            try
            {
                // The conversion only checks that TopNum is an integer; the original text is what
                // goes into the SQL.
                int top = Convert.ToInt32(TopNum);
            }
            catch
            {
                opResult.isSuccess = false;
                opResult.Msg = "TopNum参数不合法，必须为整形数字";
                return opResult;
            }

            DataSet dataSet = new DataSet();
            try
            {
                if (type.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        // The format places TopNum at {0}, the field at {1} and {3}, the table at
                        // {2} and the escaped input at {4}. In Oracle the rownum limit applies to
                        // rows before distinct removes duplicates. Fewer than TopNum distinct
                        // values can therefore come back, which then triggers the second query.
                        string sql = string.Format("select  distinct {1} from {2} where {3} like '{4}%' and rownum<={0}", TopNum, FieldName, TableName, FieldName, EscapeSql(InputValue));
                        conn.Open();
                        OracleCommand command = new OracleCommand(sql, conn) { CommandType = CommandType.Text };
                        OracleDataAdapter dataAdapter = new OracleDataAdapter(command);
                        dataAdapter.Fill(dataSet);
                        if (dataSet.Tables.Count > 0)
                        {
                            for(int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                            {
                                opResult.valueList.Add(dataSet.Tables[0].Rows[i][0].ToString());
                            }
                        }
                        // The second query runs only when the prefix search left free slots.
                        if (opResult.valueList.Count < Convert.ToInt32(TopNum))
                        {
                            command.Dispose();
                            // Values already found are quoted into a NOT IN list so the substring
                            // search does not return them again. DBNull values appear there as ''.
                            string strValues = "";
                            //临时加入一段区分查询的代码
                            for(int i = 0; i < opResult.valueList.Count; i++)
                            {
                                if (i != 0)
                                    strValues += ",";
                                strValues += "'" + EscapeSql(opResult.valueList[i]) + "'";
                            }
                            // The limit is TopNum minus the values already found, for example 5 -
                            // 2 = 3, and the pattern becomes '%input%'.
                            string strSql = string.Format("select distinct {1} from {2} where {3} like '%{4}%' and rownum<={0}", Convert.ToInt32(TopNum) - opResult.valueList.Count, FieldName, TableName, FieldName, EscapeSql(InputValue));
                            if(strValues != "")
                            {
                                strSql += string.Format(" and {0} not in ({1})", FieldName, strValues);
                            }
                            
                            // A new command and adapter replace the first ones on the same open
                            // connection. The fresh DataSet keeps the first results from being
                            // read twice.
                            command = new OracleCommand(strSql, conn);
                            dataAdapter.Dispose();
                            dataAdapter = new OracleDataAdapter(command);
                            dataSet = new DataSet();
                            dataAdapter.Fill(dataSet);
                            if (dataSet.Tables.Count > 0)
                            {
                                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                                {
                                    opResult.valueList.Add(dataSet.Tables[0].Rows[i][0].ToString());
                                }
                            }
                        }
                    }
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        // SQL Server applies top after distinct, so the first query returns up to
                        // TopNum distinct prefix matches.
                        string sql = string.Format("select  distinct top {0} {1} from {2} where {3} like '{4}%'", TopNum, FieldName, TableName, FieldName, EscapeSql(InputValue));
                        conn.Open();
                        SqlCommand command = new SqlCommand(sql, conn) { CommandType = CommandType.Text };
                        SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                        dataAdapter.Fill(dataSet);
                        if (dataSet.Tables.Count > 0)
                        {
                            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                            {
                                opResult.valueList.Add(dataSet.Tables[0].Rows[i][0].ToString());
                            }
                        }
                        if (opResult.valueList.Count < Convert.ToInt32(TopNum))
                        {
                            command.Dispose();
                            string strValues = "";
                            //临时加入一段区分查询的代码
                            for (int i = 0; i < opResult.valueList.Count; i++)
                            {
                                if (i != 0)
                                    strValues += ",";
                                strValues += "'" + EscapeSql(opResult.valueList[i]) + "'";
                            }
                            // This is the same fill step as in the Oracle branch, using top
                            // instead of rownum.
                            string strSql = string.Format("select distinct top {0} {1} from {2} where {3} like '%{4}%'", Convert.ToInt32(TopNum) - opResult.valueList.Count, FieldName, TableName, FieldName, EscapeSql(InputValue));
                            if (strValues != "")
                            {
                                strSql += string.Format(" and {0} not in ({1})", FieldName, strValues);
                            }

                            command = new SqlCommand(strSql, conn);
                            dataAdapter.Dispose();
                            dataAdapter = new SqlDataAdapter(command);
                            dataSet = new DataSet();
                            dataAdapter.Fill(dataSet);
                            if (dataSet.Tables.Count > 0)
                            {
                                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                                {
                                    opResult.valueList.Add(dataSet.Tables[0].Rows[i][0].ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                opResult.isSuccess = false;
                opResult.Msg = ex.Message;
                return opResult;
            }
            opResult.isSuccess = true;
            return opResult;
            
        }

        /// <summary>
        /// 查询一个帐户的在某时间段内的用水信息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public QueryWaterUseResult QueryWaterUseInfo(string startTime, string endTime, string userId)
        {
            // Reads one user's meter readings over a time range from yearly tables named
            // WASTEWATER_ plus the year. It first probes which yearly tables exist between the
            // start and end years. It then unions those that do and filters the union by user and
            // time.
            QueryWaterUseResult opResult = new QueryWaterUseResult();
            opResult.UserId = userId;
            //指定数据库
            string type = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            // The yearly tables live in the database named by waterUseConnString.
            string waterUseConnString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "waterUseConnString");
            
            // Blank arguments are rejected before any parsing. Badly formed times make
            // Convert.ToDateTime below throw to the caller.
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime) || string.IsNullOrWhiteSpace(userId))
            {
                opResult.isSuccess = false;
                opResult.Msg = "输入的参数不合法，参数不能为空";
                return opResult;
            }
             
            //这里用信息中心提供的时间段来处理，拼接的内容也是数据库中的原始数据
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = Convert.ToDateTime(endTime);
            // One table is checked per calendar year from start to end. A start in year Y and an
            // end in year Y+2 give dif 2 and three tables to probe.
            int dif = end.Year - start.Year;

            string strUnion = "";
            for (int i = 0; i <= dif; i++)
            {
                // The empty catch swallows a failed probe, and that year is treated as having no
                // table.
                bool isTableExist = false;
                try
                {
                    if (type.ToUpper() == "ORACLE")
                    {
                        using (OracleConnection conn = new OracleConnection(waterUseConnString))
                        {
                            conn.Open();
                            // The name is written in upper case, matching how Oracle stores
                            // unquoted table names in user_tables.
                            OracleCommand command = new OracleCommand(string.Format("select count(*) from user_tables where table_name='WASTEWATER_{0}'", start.Year + i), conn) { CommandType = CommandType.Text };
                            if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                            {
                                isTableExist = true;
                            }
                            command.Dispose();
                        }
                    }
                    else
                    {
                        
                        using (SqlConnection conn = new SqlConnection(waterUseConnString))
                        {
                            conn.Open();
                            // object_id together with IsTable means only a real table of that name
                            // counts, not a view.
                            SqlCommand command = new SqlCommand(string.Format("select * from sysobjects where id=object_id(N'WASTEWATER_{0}') and objectproperty(ID,'IsTable')=1", start.Year + i), conn) { CommandType = CommandType.Text };
                            SqlDataReader dataReader = command.ExecuteReader();
                            while (dataReader.Read())
                            {
                                isTableExist = true;
                            }
                            command.Dispose();
                            dataReader.Dispose();
                        }
                    }
                }
                catch(Exception)
                {

                }
                if (isTableExist)
                {
                    if (strUnion != "")
                    {
                        strUnion += " union ";
                    }
                    // Example: if only the tables for Y and Y+2 exist, the text becomes "select *
                    // from WASTEWATER_Y union select * from WASTEWATER_Y+2". Union also removes
                    // rows that are identical across tables, and all yearly tables need matching
                    // column lists.
                    strUnion += " select * from WASTEWATER_" + (start.Year + i).ToString();
                }
            }
            // When no yearly table exists, the method reports failure without querying.
            if (strUnion == "")
            {
                opResult.isSuccess = false;
                opResult.Msg = "数据库中不存在水量表";
                return opResult;
            }
            try
            {
                if (type.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(waterUseConnString))
                    {
                        // The bounds are parsed with to_date and the pattern yyyy-mm-dd
                        // hh24:mi:ss, so Oracle callers must pass times in that form. Rows are
                        // sorted by reading date, ascending.
                        OracleCommand command = new OracleCommand(string.Format("select 抄表日期,用水量,抄表员,水表起度,水表止度 from ({0}) A where A.用户号='{1}' and A.抄表日期>=TO_DATE('{2}','yyyy-mm-dd hh24:mi:ss') and A.抄表日期<=TO_DATE('{3}','yyyy-mm-dd hh24:mi:ss') order by A.抄表日期", strUnion, EscapeSql(userId), EscapeSql(startTime), EscapeSql(endTime)), conn);
                        command.CommandType = CommandType.Text; 
                        DataSet ds = new DataSet();
                        var adapter = new OracleDataAdapter(command);
                        adapter.Fill(ds);
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                WaterUse waterUse = new WaterUse();
                                // The date is reformatted as yyyy/MM/dd HH:mm:ss, so both
                                // providers return the same text form.
                                DateTime dtime = Convert.ToDateTime(row[0].ToString());
                                string strDate = dtime.ToString("yyyy/MM/dd HH:mm:ss");
                                waterUse.Date = strDate;
                                // Blank values and the literal text "null" become 0. Any other
                                // non-numeric text makes float.Parse throw, and the catch turns
                                // that into a failure for the whole query.
                                waterUse.Use = string.IsNullOrWhiteSpace(row[1].ToString())||row[1].ToString()=="null" ? 0 : float.Parse(row[1].ToString());
                                waterUse.Reader = row[2].ToString();
                                waterUse.StartNum = string.IsNullOrWhiteSpace(row[3].ToString()) || row[3].ToString() == "null" ? 0 : float.Parse(row[3].ToString());
                                waterUse.EndNum = string.IsNullOrWhiteSpace(row[4].ToString()) || row[4].ToString() == "null" ? 0 : float.Parse(row[4].ToString());
                                opResult.infoList.Add(waterUse);
                            }
                        }
                    }
                }
                else
                {
                    
                    using (SqlConnection conn = new SqlConnection(waterUseConnString))
                    {
                        // The SQL Server branch compares the raw time strings against 抄表日期 and
                        // sorts ascending, matching the Oracle branch.
                        SqlCommand command = new SqlCommand(string.Format("select 抄表日期,用水量,抄表员,水表起度,水表止度 from ({0})as A where A.用户号='{1}' and A.抄表日期>='{2}' and A.抄表日期<='{3}' order by A.抄表日期", strUnion, EscapeSql(userId), EscapeSql(startTime), EscapeSql(endTime)), conn);
                        command.CommandType = CommandType.Text;
                        DataSet ds = new DataSet();
                        var adapter = new SqlDataAdapter(command);
                        adapter.Fill(ds);
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                WaterUse waterUse = new WaterUse();
                                DateTime dtime = Convert.ToDateTime(row[0].ToString());
                                string strDate = dtime.ToString("yyyy/MM/dd HH:mm:ss");
                                waterUse.Date = strDate;
                                waterUse.Use = string.IsNullOrWhiteSpace(row[1].ToString()) || row[1].ToString() == "null" ? 0 : float.Parse(row[1].ToString());
                                waterUse.Reader = row[2].ToString();
                                waterUse.StartNum = string.IsNullOrWhiteSpace(row[3].ToString()) || row[3].ToString() == "null" ? 0 : float.Parse(row[3].ToString());
                                waterUse.EndNum = string.IsNullOrWhiteSpace(row[4].ToString()) || row[4].ToString() == "null" ? 0 : float.Parse(row[4].ToString());
                                opResult.infoList.Add(waterUse);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                opResult.isSuccess = false;
                 
                opResult.Msg = ex.Message;
                return opResult;
            }

            opResult.Msg = "查询成功";
            opResult.isSuccess = true;
            return opResult;
        }

        /// <summary>
        ///  查询多个表的总用水记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public QueryMetersTotalWaterUseResult QueryMetersTotalWaterUse(string startTime, string endTime, string userIds)
        {
            // For each user, queries the readings in the range, takes the latest reading and adds
            // its usage to a running total. Every user gets an entry in the list, with no WaterUse
            // when nothing was found.
            QueryMetersTotalWaterUseResult opResult = new QueryMetersTotalWaterUseResult();
            // A null userIds throws here. An empty string yields one empty ID, which simply finds
            // no rows.
            string[] UserIDS = userIds.Split(',');
            float totalUse = 0;
            foreach(string userId in UserIDS)
            {
                //根据单个表调用查询的函数
                OneUserWaterUseLastMonth oneUserWaterUseLastMonth = new OneUserWaterUseLastMonth();
                oneUserWaterUseLastMonth.UserId = userId;
                // Each call probes the yearly tables again, so the cost grows with users times
                // years.
                QueryWaterUseResult tempQueryWaterUseResult = QueryWaterUseInfo(startTime,endTime, userId);
                // A failed query for one user is treated like no data: its Msg is not carried
                // over, and the overall result is still success.
                if (tempQueryWaterUseResult != null && tempQueryWaterUseResult.infoList.Count > 0)
                {
                    //取距当前时间最近的一个时间的用水量
                    WaterUse nearestWaterUse = tempQueryWaterUseResult.infoList[tempQueryWaterUseResult.infoList.Count - 1];
                    // QueryWaterUseInfo sorts by reading date ascending, so the last entry is the
                    // most recent reading. Example: readings with usage 3 and then 5 contribute 5.
                    oneUserWaterUseLastMonth.WaterUse = nearestWaterUse;
                    totalUse += nearestWaterUse.Use;
                }
                opResult.infoList.Add(oneUserWaterUseLastMonth);
            }
            // The total sums only the latest readings. For example, 5 from one user plus nothing
            // from a user without data gives 5.
            opResult.TotalUse = totalUse;

            opResult.isSuccess = true;
            return opResult;
        }



        /// <summary>
        ///  查询Scada实时数据
        /// </summary>
        /// <param name="siteIds"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public QueryScadaRealDataResult QueryScadaRealtimeData(string siteIds, string layerNames,string policeIsAllShow)
       {
           // The third argument is not forwarded; only the site and layer lists reach the
           // implementation.
           return QueryScadaRealtimeData_Product(siteIds, layerNames);
        }

        /// <summary>
        /// Scada实时数据查询 产品化
        /// </summary>
        /// <param name="siteIds"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public QueryScadaRealDataResult QueryScadaRealtimeData_Product(string siteIds, string layerNames)
        {
            // Reads current SCADA values with one query per site on a single open SQL Server
            // connection, whatever the configured DATATYPE. testFlag is both the loop index and
            // part of any error message, so the caller can see which site position failed.
            int testFlag = 0;
            QueryScadaRealDataResult opResult = new QueryScadaRealDataResult();
            if (string.IsNullOrWhiteSpace(siteIds))
            {
                opResult.isSuccess = false;
                opResult.Msg = "siteIds参数不能为空";
                return opResult;
            }

            
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    string[] mSiteIds = siteIds.Split(',');
                    // A blank layer list becomes an empty array, so every site gets an empty layer
                    // name.
                    string[] mLayerNames = string.IsNullOrWhiteSpace(layerNames) ? new string[] { } : layerNames.Split(',');
                    for (testFlag = 0; testFlag < mSiteIds.Length; testFlag++)
                    {
                        string mSiteId = mSiteIds[testFlag];
                        // Empty entries, such as from a trailing comma, are skipped but still use
                        // up a position, which keeps layer names aligned with site positions.
                        if (mSiteId == "")
                            continue;
                        SqlCommand command = new SqlCommand(string.Format("select siteid,areaname,sitename,sname,checktime,checkvalue,minvalue,maxvalue,maxdifference from RealtimeScadaData where siteid='{0}'", EscapeSql(mSiteId)), conn);
                        DataSet dataSet = new DataSet();
                        SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                        dataAdapter.Fill(dataSet);
                        ScadaRealTimeData scadaRealTimeData = new ScadaRealTimeData();
                        // Layer names are paired with sites by position. Sites beyond the end of
                        // the layer list get "".
                        scadaRealTimeData.LayerName = mLayerNames.Length - 1 < testFlag ? "" : mLayerNames[testFlag];
                        scadaRealTimeData.SiteId = mSiteId;      
                        // Sites with no rows are left out of the result rather than appearing
                        // empty.
                        if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            scadaRealTimeData.SiteName = dataSet.Tables[0].Rows[0][2].ToString();
                            scadaRealTimeData.Areaname = dataSet.Tables[0].Rows[0][1].ToString();
                            // Each row is one measurement name (sname) of the site. If a name
                            // repeats, the first row's values are kept in every dictionary.
                            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                            {
                                string sName = dataRow[3].ToString();
                                if (!scadaRealTimeData.MarkChecktime.ContainsKey(sName))
                                {
                                    scadaRealTimeData.MarkChecktime.Add(sName, dataRow[4].ToString());
                                }
                                if (!scadaRealTimeData.MarkMaxdifference.ContainsKey(sName))
                                {
                                    scadaRealTimeData.MarkMaxdifference.Add(sName, dataRow[8].ToString());
                                }
                                if (!scadaRealTimeData.MarkMaxvalue.ContainsKey(sName))
                                {
                                    scadaRealTimeData.MarkMaxvalue.Add(sName, dataRow[7].ToString());
                                }
                                if (!scadaRealTimeData.MarkMinvalue.ContainsKey(sName))
                                {
                                    scadaRealTimeData.MarkMinvalue.Add(sName, dataRow[6].ToString());
                                }
                                if (!scadaRealTimeData.MarkValues.ContainsKey(sName))
                                {
                                    // DBNull prints as "", so a missing value becomes "0.0". Other
                                    // values are shown with three decimals, so 1.23456 becomes
                                    // "1.235".
                                    scadaRealTimeData.MarkValues.Add(sName, dataRow[5] == null || dataRow[5].ToString() == "" ? "0.0" : Convert.ToDouble(dataRow[5]).ToString("0.000"));
                                }
                            }
                            command.Dispose();
                            dataAdapter.Dispose();
                            opResult.ValueList.Add(scadaRealTimeData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                opResult.isSuccess = false;
                // The index is appended so the message points at the site position being processed
                // when the error occurred.
                opResult.Msg = ex.Message+" "+testFlag ;
                return opResult;
            }
            opResult.isSuccess = true;
            return opResult;
        }


        /// <summary>
        /// Scada实时数据查询
        /// </summary>
        /// <param name="siteIds"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public QueryScadaRealDataResult QueryScadaRealtimeData_DorleLix(string siteIds, string layerNames)
        {
            // Reads current SCADA values with one query and groups consecutive rows by site. The
            // query takes the listed sites plus any row whose value lies outside its own min/max
            // range. It then keeps only the rows whose layername appears in layerNames.
            QueryScadaRealDataResult opResult = new QueryScadaRealDataResult();
            if (string.IsNullOrWhiteSpace(siteIds))
            {
                opResult.isSuccess = false;
                opResult.Msg = "siteIds参数不能为空";
                return opResult;
            }

            try
            {
                // Collects distinct, non-empty layer names. A null layerNames makes Split throw,
                // which the catch reports.
                List<string> lstLayers = new List<string>();
                string[] mLayerNames = layerNames.Split(',');
                for (int i = 0; i < mLayerNames.Length; i++)
                {
                    if (!string.IsNullOrEmpty(mLayerNames[i]))
                    {
                        if (!lstLayers.Contains(mLayerNames[i]))
                            lstLayers.Add(mLayerNames[i]);
                    }
                }

                string[] mSiteIds = siteIds.Split(',');
                string strSiteIds = "";
                for (int i = 0; i < mSiteIds.Length; i++)
                {
                    if (!string.IsNullOrEmpty(mSiteIds[i]))
                    {
                        // Empty IDs are skipped. Each remaining one is quoted and followed by a
                        // comma, and the final comma is trimmed below.
                        strSiteIds += "'" + EscapeSql(mSiteIds[i]) + "',";
                    }
                }

                // With no usable site IDs, no query runs, and the method reports success without
                // any values.
                if(strSiteIds.Length>0)
                {
                    strSiteIds = strSiteIds.TrimEnd(new char[] { ',' });
                    string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");

                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        // Because of the OR, sites not in the list are also returned when one of
                        // their values is below minvalue or above maxvalue. Ordering by siteid
                        // keeps each site's rows together for the grouping below.
                        SqlCommand command = new SqlCommand(string.Format("select * from RealtimeScadaData where siteid in ({0}) or checkvalue < minvalue or checkvalue > maxvalue order by siteid", strSiteIds), conn);
                        DataSet dataSet = new DataSet();
                        SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                        dataAdapter.Fill(dataSet);
                        // The grouping relies on the sort: a change of siteid starts a new site
                        // object; otherwise the row is added to the last one. Example: rows A/p1,
                        // A/p2, B/p1 give two objects, A with p1 and p2, and B with p1.
                        string lastsiteid = "";
                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            // Rows on layers outside the requested list are dropped, including
                            // out-of-range rows pulled in by the OR.
                            if (lstLayers.Contains(dataSet.Tables[0].Rows[i]["layername"].ToString()))
                            {
                                if (dataSet.Tables[0].Rows[i]["siteid"].ToString() != lastsiteid)
                                {
                                    ScadaRealTimeData scadaRealTimeData = new ScadaRealTimeData();
                                    scadaRealTimeData.LayerName = dataSet.Tables[0].Rows[i]["layername"].ToString();
                                    scadaRealTimeData.SiteId = dataSet.Tables[0].Rows[i]["siteid"].ToString();
                                    scadaRealTimeData.SiteName = dataSet.Tables[0].Rows[i]["sitename"].ToString();
                                    scadaRealTimeData.Areaname = dataSet.Tables[0].Rows[i]["areaname"].ToString();
                                    string sName = dataSet.Tables[0].Rows[i]["sname"].ToString();
                                    // Dictionary.Add throws on a repeated sname within a site, and
                                    // the catch turns that into a failure for the whole call.
                                    scadaRealTimeData.MarkChecktime.Add(sName, dataSet.Tables[0].Rows[i]["checktime"].ToString());
                                    scadaRealTimeData.MarkMaxdifference.Add(sName, dataSet.Tables[0].Rows[i]["maxdifference"].ToString());
                                    scadaRealTimeData.MarkMaxvalue.Add(sName, dataSet.Tables[0].Rows[i]["maxvalue"].ToString());
                                    scadaRealTimeData.MarkMinvalue.Add(sName, dataSet.Tables[0].Rows[i]["minvalue"].ToString());
                                    scadaRealTimeData.MarkValues.Add(sName, dataSet.Tables[0].Rows[i]["checkvalue"] == null || dataSet.Tables[0].Rows[i]["checkvalue"].ToString() == "" ? "0.0" : Convert.ToDouble(dataSet.Tables[0].Rows[i]["checkvalue"]).ToString("0.000"));
                                    opResult.ValueList.Add(scadaRealTimeData);

                                    lastsiteid = dataSet.Tables[0].Rows[i]["siteid"].ToString();
                                }
                                else
                                {
                                    string sName = dataSet.Tables[0].Rows[i]["sname"].ToString();
                                    // The row belongs to the site created most recently, which is
                                    // the last entry of ValueList.
                                    opResult.ValueList[opResult.ValueList.Count - 1].MarkChecktime.Add(sName, dataSet.Tables[0].Rows[i]["checktime"].ToString());
                                    opResult.ValueList[opResult.ValueList.Count - 1].MarkMaxdifference.Add(sName, dataSet.Tables[0].Rows[i]["maxdifference"].ToString());
                                    opResult.ValueList[opResult.ValueList.Count - 1].MarkMaxvalue.Add(sName, dataSet.Tables[0].Rows[i]["maxvalue"].ToString());
                                    opResult.ValueList[opResult.ValueList.Count - 1].MarkMinvalue.Add(sName, dataSet.Tables[0].Rows[i]["minvalue"].ToString());
                                    opResult.ValueList[opResult.ValueList.Count - 1].MarkValues.Add(sName, dataSet.Tables[0].Rows[i]["checkvalue"] == null || dataSet.Tables[0].Rows[i]["checkvalue"].ToString() == "" ? "0.0" : Convert.ToDouble(dataSet.Tables[0].Rows[i]["checkvalue"]).ToString("0.000"));

                                }
                            }
                        }        
                        command.Dispose();
                        dataAdapter.Dispose();
                        
                    }
                }       
            }
            catch (Exception ex)
            {
                opResult.isSuccess = false;
                opResult.Msg = ex.Message ;
                return opResult;
            }
            opResult.isSuccess = true;
            return opResult;
        }

        /// <summary>
        ///  查询指定条件的历史数据
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="sName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public QueryScadaHistorySingleDataResult QueryScadaHistorySingleData(string siteId, string sName, string startTime, string endTime)
        {
            // Returns the time series of one measurement at one site between two times. Both
            // bounds are inclusive, null values are excluded and the points come in time order.
            QueryScadaHistorySingleDataResult opResult = new QueryScadaHistorySingleDataResult();
            // All four arguments must be non-blank before the query runs.
            if (string.IsNullOrWhiteSpace(siteId) || string.IsNullOrWhiteSpace(sName) || string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                opResult.isSuccess = false;
                opResult.Msg = "所有参数必须完整";
                return opResult;
            }
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // SQL Server converts the bound strings to the column type for the comparison,
                    // so the bounds need a format it can parse.
                    SqlCommand command = new SqlCommand(string.Format("select checkvalue,checktime from historyscadadata where checktime>='{0}' and checktime<='{1}' and  checkvalue is not null  and siteid='{2}' and sname='{3}' order by checktime", EscapeSql(startTime), EscapeSql(endTime), EscapeSql(siteId), EscapeSql(sName)), conn);
                    SqlDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        ScadaHistorySingleData scadaHistorySingleData = new ScadaHistorySingleData();
                        string tempTime = dataReader[1].ToString();
                        // The time is reformatted as yyyy/MM/dd HH:mm:ss, matching
                        // QueryWaterUseInfo.
                        tempTime = Convert.ToDateTime(tempTime).ToString("yyyy/MM/dd HH:mm:ss");
                        scadaHistorySingleData.Time = tempTime;
                        // Any value that float.Parse rejects aborts the whole call through the
                        // catch.
                        scadaHistorySingleData.Value = float.Parse(dataReader[0].ToString());
                        opResult.Values.Add(scadaHistorySingleData);
                    }
                }
            }
            catch(Exception exception)
            {
                opResult.isSuccess = false;
                opResult.Msg = exception.Message;
                return opResult;
            }
            opResult.isSuccess = true;
            return opResult;
        }

        /// <summary>
        ///  获取Scada站点信息
        /// </summary>
        /// <returns></returns>
        public GetScadaInfoResult GetScadaInfo()
        {
            // Lists every site with the names of its measurements. It runs one distinct query for
            // the sites, then one query per site on the same connection.
            GetScadaInfoResult opResult = new GetScadaInfoResult();
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString");

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // string.Format here has no arguments and returns the text unchanged.
                    SqlCommand command = new SqlCommand(string.Format("select distinct siteid,sitename from RealtimeScadaData"), conn);
                    DataSet dataSet = new DataSet();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    dataAdapter.Fill(dataSet);
                    command.Dispose();
                    dataAdapter.Dispose();
                    if(dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                        DataTable dataTable = dataSet.Tables[0];
                        for(int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            string siteId = dataTable.Rows[i][0].ToString();
                            OneScadaInfo tempInfo = new OneScadaInfo();
                            tempInfo.SiteId = siteId;
                            tempInfo.SiteName = dataTable.Rows[i][1].ToString();

                            // This runs on the same connection as the first query, which works
                            // because the adapter's Fill has already finished reading.
                            command = new SqlCommand(string.Format("select sname from RealtimeScadaData where siteid='{0}'", EscapeSql(siteId)), conn);
                            SqlDataReader dataReader = command.ExecuteReader();
                            while(dataReader.Read())
                            {
                                tempInfo.Marks.Add(dataReader[0].ToString());
                            }
                            // The reader is disposed before the next site's command runs, because
                            // a SqlConnection allows only one open reader at a time unless
                            // multiple active result sets are enabled.
                            dataReader.Dispose();
                            command.Dispose();
                            opResult.Result.Add(tempInfo);
                        }
                    }
                    else
                    {
                        // Finding no sites is reported as success with a message, not as failure.
                        opResult.IsSuccess = true;
                        opResult.Msg = "查询结果为0";
                        return opResult;
                    }
                }
            }
            catch(Exception ex)
            {
                opResult.IsSuccess = false;
                opResult.Msg = ex.Message;
                return opResult;
            }
            opResult.IsSuccess = true;
            return opResult;
        }



        /// <summary>
        ///  统计每月总用水记录
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonth(string userIds, string startDate, string endDate)
        {
            // Sums water use per calendar month for a set of users, over the inclusive month range
            // between two dates, producing one entry per month labelled yyyy/MM. A failure in one
            // month is recorded and the loop continues with the next, so failed months are simply
            // missing from the list.
            StatisticsTotalWaterUseByMonthResult opResult = new StatisticsTotalWaterUseByMonthResult();
            // The check is IsNullOrEmpty, so whitespace-only arguments pass it and then fail in
            // Convert.ToDateTime, which runs outside the try block.
            if (string.IsNullOrEmpty(userIds) || string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
            {
                opResult.isSuccess = false;
                opResult.Msg = "参数不能为空";
                return opResult;
            }
            DateTime startTime = Convert.ToDateTime(startDate);
            DateTime endTime = Convert.ToDateTime(endDate);


            string strSql = "";
            // DATATYPE is compared below without ToUpper, so only the exact text ORACLE selects
            // the stored procedure; "oracle" takes the SQL Server branch.
            string DATATYPE = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE");
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "waterUseConnString");

            // Any failing month clears this flag, and it becomes the overall result at the end.
            bool allMonthsOk = true;
            //循环获取
            for (DateTime i = startTime; i.Year < endTime.Year || (i.Year == endTime.Year && i.Month <= endTime.Month); i = i.AddMonths(1))
            {
                // The loop steps month by month from the start month through the end month,
                // comparing year and month only. Starting on the 31st, AddMonths moves to the last
                // day of a shorter month and stays near it, which does not matter because only
                // Year and Month are read.
                int currentMonth = i.Month;
                int currentYear = i.Year;
                // Month length is 31 for months in the first list, 30 for the second, and
                // February's length comes from the leap rule below.
                int days = 28;
                int[] months = new int[] { 1,3,5,7,8,10,12};
                int[] months2 = new int[] { 4,6,9,11};
                foreach(int m in months)
                {
                    if(currentMonth == m)
                    {
                        days = 31; break;
                    }
                }
                foreach(int m in months2)
                {
                    if(currentMonth == m)
                    {
                        days = 30;break;
                    }
                }
                if(currentMonth == 2)
                {
                    // Gregorian leap rule: a year is a leap year if divisible by 4 but not by 100,
                    // or divisible by 400. A year divisible by 100 but not 400 gets 28 days; one
                    // divisible by 400 gets 29.
                    days = 28+((currentYear % 4 == 0 && currentYear % 100 != 0) || currentYear % 400 == 0 ? 1 : 0);
                }
                // Month and day are not zero-padded, giving text like Y-3-1 00:00:00 and Y-3-31
                // 23:59:59, so the database must accept that form.
                string thisDateStart = currentYear.ToString() + "-" + currentMonth.ToString()+ "-1 00:00:00";
                string thisDateEnd = currentYear.ToString() + "-" + currentMonth.ToString()+ "-" + days.ToString()+ " 23:59:59";

                // The split list feeds the SQL Server IN list. The Oracle branch passes the
                // original comma-separated text instead.
                string[] userIDs = userIds.Split(',');
                int testFlag = 1;
                try
                {
                    float cdUse = 0;
                    if(DATATYPE=="ORACLE")
                    {
                        //存储过程
                        using (OracleConnection conn = new OracleConnection(connString))
                        {
                            conn.Open();

                            // The stored procedure stateWasteWater receives the raw ID list as a
                            // CLOB, the yearly table name and the month bounds. It returns usage
                            // rows through the output cursor v_sor.
                            strSql = "stateWasteWater";

                            //生成存储过程的对象
                            OracleCommand cmd = new OracleCommand(strSql, conn);
                            // The procedure call runs inside a transaction that is committed once
                            // the cursor has been read.
                            cmd.Transaction = conn.BeginTransaction();
                            cmd.CommandText = strSql;
                            cmd.CommandType = CommandType.StoredProcedure;//类型设为存储过程

                            OracleParameter userIdP = new OracleParameter("userIds", OracleType.Clob);
                            OracleParameter tableNameP = new OracleParameter("tableName", OracleType.VarChar);
                            OracleParameter startTimeP = new OracleParameter("startTime", OracleType.VarChar);
                            OracleParameter endTimeP = new OracleParameter("endTime", OracleType.VarChar);
                            OracleParameter objCursor = new OracleParameter("v_sor", OracleType.Cursor);

                            // The CLOB size is set to the UTF-16 byte count of the ID text, which
                            // is two bytes per character for most IDs; ten ASCII characters give
                            // 20 bytes.
                            userIdP.Size = System.Text.Encoding.Unicode.GetByteCount(userIds);

                            userIdP.Direction = ParameterDirection.Input;
                            tableNameP.Direction = ParameterDirection.Input;
                            objCursor.Direction = ParameterDirection.Output;


                            userIdP.Value = userIds;
                            // Each month reads the table of its own year. Months in the same year
                            // reuse one table, and a range crossing years switches tables.
                            tableNameP.Value = "WASTEWATER_" + currentYear;
                            startTimeP.Value = thisDateStart;
                            endTimeP.Value = thisDateEnd;

                            cmd.Parameters.Add(userIdP);
                            cmd.Parameters.Add(tableNameP);
                            cmd.Parameters.Add(startTimeP);
                            cmd.Parameters.Add(endTimeP);
                            cmd.Parameters.Add(objCursor);
                            OracleDataReader datars = cmd.ExecuteReader();
                            // The first column of each row is summed. A row whose value
                            // float.Parse rejects fails the whole month.
                            while (datars.Read())
                            {
                                float use = float.Parse(datars.GetValue(0).ToString());
                                cdUse += use;
                            }
                            cmd.Transaction.Commit();//提交
                            cmd.Dispose();
                            datars.Dispose();
                        }
                    }
                    else
                    {
                        using (SqlConnection conn = new SqlConnection(connString))
                        {
                            // IDs are quoted and joined: "a,b" becomes 'a','b'.
                            string ids = "'" + string.Join("','", userIDs.Select(id => EscapeSql(id))) + "'";
                            strSql = string.Format("select [用水量] from WASTEWATER_{0} where 抄表日期>='{1}' and 抄表日期<='{2}' and 用户号 in ({3})", currentYear, thisDateStart, thisDateEnd, ids);
                            conn.Open();
                            SqlCommand command = new SqlCommand(strSql, conn);
                            SqlDataReader dataReader = command.ExecuteReader();
                            while (dataReader.Read())
                            {
                                float use = float.Parse(dataReader.GetValue(0).ToString());
                                cdUse += use;
                            }
                            command.Dispose();
                            dataReader.Dispose();
                        }
                    }

                    StaticsWaterUseResult tempStaticsWaterUseResult = new StaticsWaterUseResult();
                    // The label pads the month to two digits, so year Y and month 3 give Y/03. The
                    // usage is stored as text.
                    tempStaticsWaterUseResult.Date = currentYear.ToString() + "/" + (currentMonth < 10 ? "0" + currentMonth.ToString() : currentMonth.ToString());
                    tempStaticsWaterUseResult.Use = cdUse.ToString();
                    opResult.ResultList.Add(tempStaticsWaterUseResult);
                }
                catch(Exception ex)
                {
                    opResult.isSuccess = false;
                    // Msg keeps only the last failing month's message, followed by the flag and
                    // the SQL text.
                    opResult.Msg = ex.Message+"|"+testFlag+"|"+strSql;
                    allMonthsOk = false;
                }
            }
            // The result is success only when every month succeeded. Entries from the months that
            // worked are returned either way.
            opResult.isSuccess = allMonthsOk;
            return opResult;
        }


        /// <summary>
        /// 查询抄表项目
        /// </summary>
        /// <param name="ConnectionString">连接字符串</param>
        /// <param name="Name">名称模糊查询</param>
        /// <param name="Type">类型</param>
        /// <param name="UserNum">户数（逗号分隔，两个表示最小值和最大值，一个表示精确匹配）</param>
        /// <param name="BoxNum">采集盒数（逗号分隔，两个表示最小值和最大值，一个表示精确匹配）</param>
        /// <param name="Paging">格式：top:[起始位置],[结束位置] 或 mid:[起始位置],[结束位置]，[起始位置]从1开始</param>
        /// <returns></returns>
        public QueryMeterProjectResult QueryMeterProject(string ConnectionString,string Name, string Type, string UserNum, string BoxNum,string Paging)
        {
            // Filters the METER_PROJECT table on the connection string the caller supplies, then
            // pages the rows into MeterProject objects. Paging is validated before any database
            // work.
            QueryMeterProjectResult qResult = new QueryMeterProjectResult();
            //分页处理，获得记录
            int startRcd = 0;
            int endRcd = 0;
            int pagingFlag = GetPaging(Paging, out startRcd, out endRcd);

            if(pagingFlag ==1)
            {
                qResult.IsSuccess = false;
                qResult.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                return qResult;
            }
            // Starting with 1=1 lets every optional condition be appended with a leading " and".
            string where1 = " where 1=1";
            if(!string.IsNullOrWhiteSpace(Name))
            {
                // Name is a substring match, while Type below is an exact match.
                where1 += string.Format(" and 名称 like '%{0}%'", EscapeSql(Name));
            }
            if (!string.IsNullOrWhiteSpace(Type))
            {
                where1 += string.Format(" and 类型 ='{0}'", EscapeSql(Type));
            }
            if (!string.IsNullOrWhiteSpace(UserNum))
            {
                // "10,20" becomes an inclusive range from 10 to 20, and "10" an exact match. Three
                // or more parts add no condition.
                string[] us = UserNum.Split(',');
                if(us.Length == 2)
                {
                    // The bounds are quoted. When the column is numeric, SQL Server converts the
                    // text to the column's type, so the comparison follows that type.
                    where1 += string.Format(" and 户数>='{0}' and 户数<='{1}'", EscapeSql(us[0]), EscapeSql(us[1]));
                }else if(us.Length ==1)
                {
                    where1 += string.Format(" and 户数='{0}'", EscapeSql(us[0]));
                }
            }
            if (!string.IsNullOrWhiteSpace(BoxNum))
            {
                string[] bs = BoxNum.Split(',');
                if (bs.Length == 2)
                {
                    where1 += string.Format(" and 采集盒数>='{0}' and 采集盒数<='{1}'", EscapeSql(bs[0]), EscapeSql(bs[1]));
                }
                else if (bs.Length == 1)
                {
                    where1 += string.Format(" and 采集盒数='{0}'", EscapeSql(bs[0]));
                }
            }
            DataSet dataSet = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    // The column names in the select list must match the ones SlovePaging reads.
                    string strSql = "select [ID],[名称],[类型],[户数],[采集盒数],[区域范围],[进度] from METER_PROJECT " + where1;
                    conn.Open();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(strSql, conn) { CommandType = CommandType.Text });
                    dataAdapter.Fill(dataSet);
                }
            }
            catch (SqlException exception)
            {
                // Only SqlException is caught; other errors reach the caller.
                qResult.IsSuccess = false;
                qResult.Msg = exception.Message;
                return qResult;
            }
            if (pagingFlag == 0)
            {
                qResult.IsSuccess = true;
                qResult.RcdNum = dataSet.Tables[0].Rows.Count;
                // Without paging, every row is mapped, and RcdNum is the total.
                qResult.ResultList = SlovePaging(0, dataSet.Tables[0].Rows.Count - 1, dataSet);
                return qResult;
            }
            else if (pagingFlag == 2)
            {
                qResult.IsSuccess = true;
                qResult.RcdNum = dataSet.Tables[0].Rows.Count;
                // The end is clamped to the last row, as in QueryUserInfo. With 12 rows, "top:20"
                // gives end 19, which is clamped to 11.
                endRcd = endRcd + 1 > qResult.RcdNum ? qResult.RcdNum - 1 : endRcd;
                qResult.ResultList = SlovePaging(startRcd, endRcd, dataSet);
                return qResult;
            }
            return qResult;
        }

        /// <summary>
        /// Maps rows startRcd through endRcd, both inclusive, to MeterProject objects.
        /// Convert.ToInt32 throws on DBNull or non-numeric text in ID, 户数 or 采集盒数. One such row
        /// therefore fails the whole page, and the exception reaches the caller of
        /// QueryMeterProject.
        /// </summary>
        private List<MeterProject> SlovePaging(int startRcd, int endRcd,DataSet dataSet)
        {
            List<MeterProject> meterProjectList = new List<MeterProject>();
            if (dataSet.Tables.Count > 0)
            {
                DataTable dataTable = dataSet.Tables[0];
                if (endRcd + 1 > dataTable.Rows.Count)
                {
                    endRcd = dataTable.Rows.Count;
                }
                // Both bounds are inclusive. An end of -1 for an empty table gives no iterations.
                for (int i = startRcd; i <= endRcd; i++)
                {
                    MeterProject meterProject = new MeterProject();
                    DataRow dataRow = dataTable.Rows[i];
                    meterProject.ID = Convert.ToInt32(dataRow["ID"]);
                    meterProject.Name = dataRow["名称"].ToString();
                    meterProject.Type = dataRow["类型"].ToString();
                    meterProject.UserNum = Convert.ToInt32(dataRow["户数"]);
                    meterProject.BoxNum = Convert.ToInt32(dataRow["采集盒数"]); 
                    meterProject.Area = dataRow["区域范围"].ToString();
                    meterProject.Schedule = dataRow["进度"].ToString();
                    meterProjectList.Add(meterProject);
                }
            }
            return meterProjectList;
        }

    /// <summary>
    /// 增加抄表项目
    /// </summary>
    /// <param name="ConnectionString">数据库连接字符串</param>
    /// <param name="Name">名称</param>
    /// <param name="Type">类型</param>
    /// <param name="UserNum">户数</param>
    /// <param name="BoxNum">采集盒数</param>
    /// <param name="Area">区域范围（经纬度用“,”分割）</param>
    /// <param name="Schedule">进度</param>
    /// <returns></returns>
        public Rnt AddMeterProject(string ConnectionString,string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            Rnt opRnt = new Rnt();

            // Five fields are required. Schedule may be blank, and a null Schedule is stored as an
            // empty string through EscapeSql.
            if(string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Type) || string.IsNullOrWhiteSpace(UserNum) || string.IsNullOrWhiteSpace(BoxNum) || string.IsNullOrWhiteSpace(Area))
            {
                opRnt.IsSuccess = false;
                opRnt.Msg = "参数不能为空";
                return opRnt;
            }
            // Every value, including the counts, is written as a quoted string, and the database
            // converts it to the column's type.
            string strSql = string.Format("Insert into METER_PROJECT (名称,类型,户数,采集盒数,区域范围,进度) values ('{0}','{1}','{2}','{3}','{4}','{5}')", EscapeSql(Name), EscapeSql(Type), EscapeSql(UserNum), EscapeSql(BoxNum), EscapeSql(Area), EscapeSql(Schedule));
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand(strSql, conn) { CommandType = CommandType.Text };

                    command.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                opRnt.IsSuccess = false;
                opRnt.Msg = ex.Message;
                return opRnt;
            }

            opRnt.IsSuccess = true;
            return opRnt;
        }

        /// <summary>
        /// 编辑抄表项目（按ID来定位修改）
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="ID">数据库记录ID</param>
        /// <param name="Name">名称</param>
        /// <param name="Type">类型</param>
        /// <param name="UserNum">户数</param>
        /// <param name="BoxNum">采集盒数</param>
        /// <param name="Area">区域范围</param>
        /// <param name="Schedule">进度</param>
        /// <returns></returns>
        public Rnt EditMeterProject(string ConnectionString,string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            // Updates only the fields that are given, locating the row by ID.
            Rnt opRnt = new Rnt();
            if(string.IsNullOrWhiteSpace(ID))
            {
                opRnt.Msg = "参数ID不能为空";
                opRnt.IsSuccess = false;
                return opRnt;
            }
            // Each non-blank field adds one comma-separated assignment. A blank argument leaves
            // its column unchanged, so this method cannot set a field to empty.
            string strSql = "";
            if(!string.IsNullOrWhiteSpace(Name))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 名称='{0}'", EscapeSql(Name));
            }
            if (!string.IsNullOrWhiteSpace(Type))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 类型='{0}'", EscapeSql(Type));
            }
            if (!string.IsNullOrWhiteSpace(UserNum))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 户数='{0}'", EscapeSql(UserNum));
            }
            if (!string.IsNullOrWhiteSpace(BoxNum))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 采集盒数='{0}'", EscapeSql(BoxNum));
            }
            if (!string.IsNullOrWhiteSpace(Area))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 区域范围='{0}'", EscapeSql(Area));
            }
            if (!string.IsNullOrWhiteSpace(Schedule))
            {
                if (strSql != "")
                    strSql += ",";
                strSql += string.Format(" 进度='{0}'", EscapeSql(Schedule));
            }
            // When no field is given, no statement runs, and the method still reports success.
            if (strSql != "")
            {
                // The ID is quoted, and no check is made that a row with that ID exists, so an
                // unknown ID also ends in success.
                strSql = "update METER_PROJECT set " + strSql + " where ID='" + EscapeSql(ID) + "'";
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionString))
                    {
                        conn.Open();
                        SqlCommand command = new SqlCommand(strSql, conn);
                        command.ExecuteNonQuery();
                    }
                }
                catch(Exception ex)
                {
                    opRnt.IsSuccess = false;
                    opRnt.Msg = ex.Message;
                    return opRnt;
                }
            }
            opRnt.IsSuccess = true;
            return opRnt;
        }
        /// <summary>
        /// 删除抄表项目（支持多个ID）
        /// </summary>
        /// <param name="ConnectionString">数据库连接字符串</param>
        /// <param name="IDs">ID（，分割）</param>
        /// <returns></returns>
        public Rnt DeleteMeterProjects(string ConnectionString, string IDs)
        {
            // Deletes every project whose ID is in the comma-separated list.
            Rnt opRnt = new Rnt();
            if(string.IsNullOrWhiteSpace(IDs))
            {
                opRnt.IsSuccess = false;
                opRnt.Msg = "IDs密码不能为空";
                return opRnt;
            }
            // "1,2" becomes ID in ('1','2'). IDs with no matching row are ignored, and the call
            // still succeeds.
            string strSql = string.Format("delete from METER_PROJECT where ID in ('{0}')", string.Join("','", IDs.Split(',').Select(id => EscapeSql(id))));
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand(strSql, conn);
                    command.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                opRnt.IsSuccess = false;
                opRnt.Msg = ex.Message;
                return opRnt;
            }

            opRnt.IsSuccess = true;
            return opRnt;
        }

        /// <summary>
        /// 查询各种表设备的用水状态
        /// </summary>
        /// <param name="MapServerName">地图服务名</param>
        /// <param name="Geometry">地理框</param>
        /// <param name="GeometryType">地理框类型</param>
        /// <param name="LayerName">图层名</param>
        /// <param name="InSR">空间参考</param>
        /// <returns></returns>
        public MeterInfoListResult QueryMeterState(string MapServerName, string Geometry, string GeometryType, string LayerName, string InSR)
        {
            // Gives each meter feature inside the geometry a state derived from the customer
            // records bound to it, and returns only meters whose state is not 0. The state comes
            // from two counts per user: rows in QFWater on the server and database named by
            // yySource and yydb, and rows in Blacklist.
            MeterInfoListResult mResult = new MeterInfoListResult();

            // The tool receives a spatial reference of 1, an empty Where and true as its last
            // argument, where QueryUserIDs passes false.
            QueryGisFeatureTool queryGisFeatureTool = new QueryGisFeatureTool(MapServerName, Geometry, GeometryType, 1, "", LayerName, true);
            // Features carry the 设备编号 attribute, which is matched against the device number in
            // WATERUSERINFO.
            var oResult = queryGisFeatureTool.queryEquip("设备编号");
            if (oResult == null)
            {
                mResult.isSuccess = false;
                mResult.Msg = "GIS数据查询失败";
                return mResult;
            }

            try
            {
                // yySource and yydb become the first two parts of the four-part name
                // {2}.{3}.dbo.QFWater, so they name a server and database reachable from the
                // ywgw.xml connection.
                string yySource = GetInfoItem("ywgw.xml", "yySource");
                string yydb = GetInfoItem("ywgw.xml", "yydb");

                
                // Each feature gets its own query and connection, so the work grows with the
                // number of meters found.
                foreach (Feature item in oResult.Features)
                {
                    MeterInfo meter = new MeterInfo();
                    meter.geometry = item.GeomTry;
                    meter.MeterId = item.attributes.Atts["设备编号"];
                    // For one meter and layer, each bound user gets 欠费期数, the number of its
                    // QFWater rows, and 是否黑户, computed as c/(c-0.1) converted to int, where c is
                    // its Blacklist count. CONVERT to int truncates: c=0 gives 0, c=1 gives 1.11
                    // and then 1, and c=2 gives 1.05 and then 1, so any count of one or more
                    // becomes 1. top 1 with this ordering keeps the user with the highest flag,
                    // then the highest count.
                    string sql = string.Format(@"select top 1 欠费期数,是否黑户
                                                                              from
                                                                              (select t1.用户号,CONVERT(int,convert(float,isnull(t2.欠费期数,0))/1) as 欠费期数
                                                                              from WATERUSERINFO t1 left join 
                                                                              (select 用户号,COUNT(*) as 欠费期数 from WATERUSERINFO m1,{2}.{3}.dbo.QFWater m2 where m1.用户号=m2.User_ID group by 用户号)t2
                                                                              on t1.用户号=t2.用户号
                                                                              where 设备编号='{0}' and 图层名='{1}') t1,
                                                                              (select t1.用户号,CONVERT(int,convert(float,isnull(t2.是否黑户,0))/(convert(float,isnull(t2.是否黑户,0))-0.1)) as 是否黑户
                                                                              from WATERUSERINFO t1 left join 
                                                                              (select 用户号,COUNT(*) as 是否黑户 from WATERUSERINFO m1,Blacklist m2 where m1.用户号=m2.User_ID group by 用户号)t2
                                                                              on t1.用户号=t2.用户号
                                                                              where 设备编号='{0}' and 图层名='{1}') t2
                                                                              where t1.用户号=t2.用户号 order by 是否黑户 desc,欠费期数 desc", EscapeSql(meter.MeterId), EscapeSql(LayerName), yySource, yydb);
                    SqlConnection conn = new SqlConnection(GetInfoItem("ywgw.xml", "connString"));
                    DataSet ds = new DataSet();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, conn);
                    // Fill opens and closes the connection itself.
                    dataAdapter.Fill(ds);
                    if (ds == null)
                    {
                        mResult.isSuccess = false;
                        mResult.Msg = "中间表数据查询失败";
                        return mResult;
                    }
                    DataTable datatable=ds.Tables[0];
                    // A meter without bound users gets state 0.
                    if(datatable.Rows.Count<=0)
                    {
                        meter.MeterState = 0;
                    }else
                    {
                        // A flagged user gives state 4. Otherwise the count is capped at 3: counts
                        // 0, 1 and 2 map to themselves, and 5 maps to 3.
                        if(Convert.ToInt32(datatable.Rows[0][1])>0)
                        {
                            meter.MeterState = 4;
                        }else
                        {
                            meter.MeterState=Convert.ToInt32(datatable.Rows[0][0])>=3?3:Convert.ToInt32(datatable.Rows[0][0]);
                        }
                    }
                    
                    // Meters in state 0 are left out of the returned list.
                    if (meter.MeterState != 0)
                    {
                        mResult.MetersList.Add(meter);
                    }
                }
                mResult.isSuccess = true;
            }
            catch(Exception ex)
            {
                mResult.isSuccess = false;
                mResult.Msg=ex.Message.ToString();
            }
            return mResult;
        }

        /// <summary>
        /// Returns every user bound to one meter on one layer, with the same two derived columns as
        /// QueryMeterState, sorted into five lists by ChargeType.
        /// </summary>
        public UserStateInforesult QueryUserStateInfo(string LayerName, string MeterId)
        {
            UserStateInforesult uresult = new UserStateInforesult();

            string sqlConnection = GetInfoItem("ywgw.xml", "connString");
            string yySource = GetInfoItem("ywgw.xml", "yySource");
            string yydb = GetInfoItem("ywgw.xml", "yydb");
            SqlConnection conn = new SqlConnection(sqlConnection);
            // Here {0} is the layer and {1} the meter, the reverse of QueryMeterState. t1 supplies
            // all the user columns and t2 and t3 the two derived values, all joined on 用户号.
            string sql = string.Format(@"select t1.*,欠费期数,是否黑户
                                                                                from WATERUSERINFO t1,
                                                                                (select t1.用户号,CONVERT(int,convert(float,isnull(t2.欠费期数,0))/1) as 欠费期数
                                                                                from WATERUSERINFO t1 left join 
                                                                                (select 用户号,COUNT(*) as 欠费期数 from WATERUSERINFO m1,{2}.{3}.dbo.QFWater m2 where m1.用户号=m2.User_ID group by 用户号)t2
                                                                                on t1.用户号=t2.用户号
                                                                                where 设备编号='{1}' and 图层名='{0}') t2,
                                                                                (select t1.用户号,CONVERT(int,convert(float,isnull(t2.是否黑户,0))/(convert(float,isnull(t2.是否黑户,0))-0.1)) as 是否黑户
                                                                                from WATERUSERINFO t1 left join 
                                                                                (select 用户号,COUNT(*) as 是否黑户 from WATERUSERINFO m1,Blacklist m2 where m1.用户号=m2.User_ID group by 用户号)t2
                                                                                on t1.用户号=t2.用户号
                                                                                where 设备编号='{1}' and 图层名='{0}') t3
                                                                                where t1.用户号=t2.用户号 and t1.用户号=t3.用户号 and t2.用户号=t3.用户号", EscapeSql(LayerName), EscapeSql(MeterId), yySource, yydb);
            DataSet ds = new DataSet();
            // The adapter is given the connection string and manages its own connection.
            SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, sqlConnection);
            try
            {
                dataAdapter.Fill(ds);
                if (ds == null)
                {
                    uresult.isSuccess = false;
                    uresult.Msg = "中间表数据查询失败";
                    return uresult;
                }

                // Columns are read by name, so WATERUSERINFO must contain all of them. A missing
                // column throws, and the catch reports it.
                foreach(DataRow rows in ds.Tables[0].Rows)
                {
                    UserInfo user = new UserInfo();
                    user.UserID = rows["用户号"].ToString();
                    user.UserName = rows["用户名"].ToString();
                    user.CreateDate = rows["立户日期"].ToString();
                    user.Telephone = rows["固定电话"].ToString();
                    user.MobilePhone = rows["移动电话"].ToString();
                    user.UserStatus = rows["用户状态"].ToString();
                    user.UserType=rows["用户类型"].ToString();
                    user.UserAddress=rows["用户地址"].ToString();
                    user.WaterUse= rows["用水性质"].ToString();
                    user.WaterUseDes= rows["用水性质描述"].ToString();
                    user.WaterUseStatus=rows["用水状态"].ToString();
                    user.WaterUsePrice = rows["用水单价"].ToString();
                    user.ProjectCode = rows["工程编号"].ToString();
                    user.PressLevel = rows["加压级数"].ToString();
                    user.MeterBook = rows["抄表本号"].ToString();
                    user.MeterID = rows["表身号"].ToString();
                    user.MeterCaliber=rows["水表口径"].ToString();
                    user.MeterAddress = rows["装表位置"].ToString();
                    user.MeterFactory=rows["水表厂家"].ToString();
                    user.MeterStatus = rows["水表状态"].ToString();
                    user.SetupType = rows["装表类型"].ToString();
                    user.LayerName = rows["图层名"].ToString();
                    user.EquipID = rows["设备编号"].ToString();
                    
                    // By its derivation 是否黑户 is 0 or 1, and 1 selects type 4. Otherwise the count
                    // is capped at 3, as in QueryMeterState.
                    if(Convert.ToInt32(rows["是否黑户"])==1)
                    {
                        user.ChargeType = 4;
                    }else
                    {
                        user.ChargeType=Convert.ToInt32(rows["欠费期数"])>=3?3:Convert.ToInt32(rows["欠费期数"]);
                    }

                    // Each user lands in exactly one of the five lists, according to its type.
                    switch (user.ChargeType)
                    {
                        case 0:
                            uresult.usersListZero.Add(user);
                            break;
                        case 1:
                            uresult.usersListOne.Add(user);
                            break;
                        case 2:
                            uresult.usersListTwo.Add(user);
                            break;
                        case 3:
                            uresult.usersListThree.Add(user);
                            break;
                        case 4:
                            uresult.usersListFour.Add(user);
                            break;
                    }
                }
                uresult.isSuccess = true;
                return uresult;
            }catch(Exception ex)
            {
                uresult.isSuccess = false;
                uresult.Msg = ex.Message;
                return uresult;
            }
        }

        /// <summary>
        /// With Oper "添加", moves a user from the QFWater table on the linked source into the local
        /// Blacklist table. With Oper "删除", removes the user from Blacklist. Any other Oper does
        /// nothing and returns with IsSuccess left unset.
        /// </summary>
        public Rnt ModifyUserState(string UserId,string Oper)
        {
            Rnt result = new Rnt();
            SqlConnection conn=new SqlConnection(GetInfoItem("ywgw.xml", "connString"));
            // The connection opens before the try block, so a connection failure reaches the
            // caller.
            conn.Open();
            string yySource = GetInfoItem("ywgw.xml", "yySource");
            string yydb = GetInfoItem("ywgw.xml", "yydb");
            try
            {
                if (Oper == "添加")
                {
                    // The QFWater row is read before it is deleted, because its Uid and Fid are
                    // needed for the Blacklist insert.
                    string sql1 = string.Format("select t1.* from {1}.{2}.dbo.QFWater t1,dbo.WATERUSERINFO t2 where t1.User_ID=t2.用户号 and 用户号='{0}'", EscapeSql(UserId), yySource, yydb);
                    DataSet dataBase = new DataSet();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(sql1, conn);
                    dataAdapter.Fill(dataBase);
                    // If the user has no QFWater row, Rows[0] throws, and the catch reports it.
                    DataRow creditRow = dataBase.Tables[0].Rows[0];
                    // All of the user's QFWater rows are deleted, but only the first row's values
                    // are copied into Blacklist.
                    string sql2 = string.Format("delete from {1}.{2}.dbo.QFWater where User_ID='{0}'", EscapeSql(UserId), yySource, yydb);
                    SqlCommand command = new SqlCommand(sql2, conn);
                    int count = command.ExecuteNonQuery();
                    command.Dispose();
                    // The Blacklist insert and the user reload happen only when the delete removed
                    // something. Afterwards, QueryMeterState and QueryUserStateInfo see a QFWater
                    // count of 0 and a Blacklist count of 1 for this user, which gives state 4.
                    if (count > 0)
                    {
                        string sql3 = string.Format("insert into Blacklist(Uid,Fid,User_ID) values('{0}','{1}','{2}')", EscapeSql(creditRow["Uid"].ToString()), EscapeSql(creditRow["Fid"].ToString()), EscapeSql(creditRow["User_ID"].ToString()));
                        SqlCommand command1 = new SqlCommand(sql3, conn);
                        command1.Dispose();
                        count = command1.ExecuteNonQuery();
                        if (count > 0)
                        {
                            // The user row is loaded into a second table named "user" in the same
                            // DataSet, and its columns are copied into result.user.
                            string sql4 = string.Format("select * from wateruserinfo where 用户号='{0}'", EscapeSql(UserId));
                            SqlDataAdapter dataAdapter1 = new SqlDataAdapter(sql4, conn);
                            dataAdapter1.Fill(dataBase, "user");
                            DataRow user = dataBase.Tables["user"].Rows[0];
                            result.user = new UserInfo();
                            result.user.UserID = user["用户号"].ToString();
                            result.user.UserName = user["用户名"].ToString();
                            result.user.CreateDate = user["立户日期"].ToString();
                            result.user.Telephone = user["固定电话"].ToString();
                            result.user.MobilePhone = user["移动电话"].ToString();
                            result.user.UserStatus = user["用户状态"].ToString();
                            result.user.UserType = user["用户类型"].ToString();
                            result.user.UserAddress = user["用户地址"].ToString();
                            result.user.WaterUse = user["用水性质"].ToString();
                            result.user.WaterUseDes = user["用水性质描述"].ToString();
                            result.user.WaterUseStatus = user["用水状态"].ToString();
                            result.user.WaterUsePrice = user["用水单价"].ToString();
                            result.user.ProjectCode = user["工程编号"].ToString();
                            result.user.PressLevel = user["加压级数"].ToString();
                            result.user.MeterBook = user["抄表本号"].ToString();
                            result.user.MeterID = user["表身号"].ToString();
                            result.user.MeterCaliber = user["水表口径"].ToString();
                            result.user.MeterAddress = user["装表位置"].ToString();
                            result.user.MeterFactory = user["水表厂家"].ToString();
                            result.user.MeterStatus = user["水表状态"].ToString();
                            result.user.SetupType = user["装表类型"].ToString();
                            result.user.LayerName = user["图层名"].ToString();
                            result.user.EquipID = user["设备编号"].ToString();
                            result.IsSuccess = true;
                        }
                    }
                }
                else if (Oper == "删除")
                {
                    // Removes every Blacklist row of the user. Success means at least one row was
                    // deleted.
                    string sql = string.Format("delete from Blacklist where User_ID='{0}'", EscapeSql(UserId));
                    SqlCommand command = new SqlCommand(sql,conn);
                    int count = command.ExecuteNonQuery();
                    command.Dispose();
                    if (count > 0)
                    {
                        result.IsSuccess = true;
                    }
                }
                conn.Close();
                return result;
            }catch(Exception ex)
            {
                // The connection is closed on both paths. There is no transaction, so statements
                // that ran before an error stay applied.
                conn.Close();
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 验证具体的设备编号是否在指定图层上（只检查一层）
        /// </summary>
        /// <param name="layerName">图层名</param>
        /// <param name="equipIDs">设备编号（逗号分隔）</param>
        /// <returns></returns>
        public ValidEquipResult ValidEquip(string layerName,string equipIDs)
        {
            // Returns the device numbers from the list that are not bound to the given layer in
            // the user table, checking them in batches of 1000.
            ValidEquipResult opResult = new ValidEquipResult();
            opResult.layer = layerName;
            //指定数据库
            string type = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "DATATYPE").ToUpper() == "ORACLE" ? "ORACLE" : "SQLSERVER";
            // Only ORACLE (any case) selects Oracle; anything else is treated as SQL Server.
            string connString = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string tableName = GetInfoItem("WaterAnalysisDataSourceForStagingTables.xml", "userInfoTableName");

            string[] ids = equipIDs.Split(',');

            string strids = "";
            // ids2 holds the IDs of the current batch. Those found in the table are removed from
            // it, and whatever remains is reported as not found.
            List<string> ids2 = new List<string>(); ;
            for (int j = 0; j < ids.Length; j++)
            {
                if (strids != "")
                    strids += ",";
                ids2.Add(ids[j]);
                strids += "'" + EscapeSql(ids[j]) + "'";
                // As in the export, each IN list holds at most 1000 IDs: 2500 IDs run at j = 999,
                // 1999 and 2499.
                if ((j + 1) % 1000 == 0 || j == ids.Length - 1)
                {
                    // distinct returns each bound device once per batch.
                    string strSql = string.Format("select distinct 设备编号 from {0} where 设备编号 in ({1}) and 图层名 = '{2}'", tableName, strids, EscapeSql(layerName));
                    DbConnection conn;
                    DbCommand command;
                    switch(type)
                    {
                        case "ORACLE":
                            conn = new OracleConnection(connString);
                            command = new OracleCommand(strSql, conn as OracleConnection);
                            break;
                        case "SQLSERVER":
                            conn = new SqlConnection(connString);
                            command = new SqlCommand(strSql, conn as SqlConnection);
                            break;
                        default:
                            opResult.errMsg = "数据库类型配置错误，请检查WaterAnalysisDataSourceForStagingTables.xml配置";
                            return opResult;
                    }
                    conn.Open();
                    DbDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // RemoveAt needs an exact string match. If the database returns a value
                        // whose text differs from the input, IndexOf gives -1, RemoveAt throws
                        // ArgumentOutOfRangeException and nothing here catches it. A device listed
                        // twice is removed only once, so its second copy is reported as not found.
                        ids2.RemoveAt(ids2.IndexOf(dataReader[0].ToString()));
                    }
                    // Example: a batch a,b,c in which a and c are bound adds b to the list.
                    opResult.list.AddRange(ids2);
                    conn.Close();
                    strids = "";
                    // Clearing ids2, along with strids above, starts the next batch empty.
                    ids2.RemoveRange(0, ids2.Count);
                }
            }

            // Success is set whenever the loop finishes. An empty list means every device is bound
            // to the layer.
            opResult.isSuccess = true;
            return opResult;
        }

 

        #endregion
    }
}
