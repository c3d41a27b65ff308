/*
 * Builds SQL Server statements by string concatenation for report, special-project,
 * marketing-summary and station-monitoring requests. It runs them through DataBaseHelper against
 * the SCADA connection string and wraps every outcome in a JObject or a results object that
 * carries success, statusCode and errMsg. User strings pass through EscapeSql before they are
 * placed between single quotes. The read methods reshape table rows into JSON records. The write
 * methods upsert keyed rows with MERGE statements. Two methods create their table on first use, so
 * the existence check must run before any query. GetHoruCacheData runs a station query and then a
 * sensor query, and attaches each sensor to its station in memory.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// 平顶山扩展服务
    /// </summary>
    public static class PeltaTra
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling every single quote lets the value sit inside a '...' SQL literal, so O'Neil
            // becomes O''Neil. Null comes back as null, so callers that Split or Replace the
            // result need a non-null argument.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询月报数据
        /// </summary>
        /// <param name="sensorIds"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Object GetReportHistoryData(string sensorIds , string date)
        {
            // The data array is attached before any query runs, so every return, error returns
            // included, carries a data key, even if it is empty.
            JObject root = new JObject();
            string errMsg = "";
            JArray data = new JArray();
            root.Add("data", data);

            //查询历史数据
            string sql = string.Format(@"select * from hourcachedata where sensorID in('{0}') and PT = '{1}'", String.Join("','", EscapeSql(sensorIds).Split(',')), EscapeSql(date));
            // The comma-separated IDs are split and rejoined with ',' inside the quotes, so "a,b"
            // becomes in('a','b'). Split keeps spaces, so "a, b" matches ' b' rather than 'b'. PT
            // must equal the date string exactly.
            DataTable htable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // Each failing step has its own status code: -1001 for the history query here and
                // -1003 for the sumConnect query below.
                root["success"] = false;
                root["statusCode"] = "-1001";
                root["errMsg"] = errMsg;
                return root;
            }


            //查询总表测点
            sql = "select distinct sensorID from [sumConnect]";
            if (!string.IsNullOrEmpty(errMsg))
            {
                root["success"] = false;
                root["statusCode"] = "-1002";
                root["errMsg"] = errMsg;
                return root;
            }
            // Loads every sensor ID that appears in sumConnect. Those sensors are marked as not
            // editable in the records built below.
            DataTable stable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                root["success"] = false;
                root["statusCode"] = "-1003";
                root["errMsg"] = errMsg;
                return root;
            }

            // IDs are kept as strings so they can be compared against the string form of each
            // history row's sensorId.
            List<string> sumIds = new List<string>();
            foreach (DataRow sdr in stable.Rows)
            {
                sumIds.Add(sdr["sensorID"].ToString());
            }

            foreach (DataRow dr in htable.Rows)
            {
                JObject record = new JObject();
                // The "0.##" format keeps at most two decimals and drops trailing zeros, so 12.345
                // gives "12.35" and 12.0 gives "12".
                record["value"] = Convert.ToDouble(dr["PV"]).ToString("0.##");
                record["sensorId"] = dr["sensorId"].ToString();
                // Only the day part of PT is returned, so rows for different hours of one day show
                // the same time text.
                record["time"] = Convert.ToDateTime(dr["PT"]).ToString("yyyy-MM-dd");
                record["edit"] = true;
                // The edit flag defaults to true and is cleared only for sensors listed in
                // sumConnect.
                if (sumIds.Contains(record["sensorId"].ToString()))
                {
                    record["edit"] = false;
                }
                data.Add(record);
            }
            root["success"] = true;
            return root;
        }

        /// <summary>
        /// 查询特殊项目
        /// </summary>
        /// <param name="sensorIds"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Object GetSpecialProject(string sensorIds, string date)
        {
            JObject root = new JObject();
            string errMsg = "";
            string sql = "";
            JArray data = new JArray();
            root.Add("data", data);

            //检查特殊项目表
            bool isExist = DataBaseHelper.ExistTable("SpecialProject", ConnectionStringManager.SCADAConnectionString, out errMsg);
            // ExistTable reports database errors through errMsg, and the method stops before any
            // DDL is attempted.
            if (!string.IsNullOrEmpty(errMsg))
            {
                root["success"] = false;
                root["statusCode"] = "-1001";
                root["errMsg"] = errMsg;
                return root;
            }

            // The table is created on first call, so the select below always has a table to read.
            // PV is varchar(200) here, so free text is stored rather than a number.
            if (!isExist)
            {
                sql = @"CREATE TABLE [dbo].[SpecialProject](
                            [ID] [int] IDENTITY(1,1) NOT NULL,	
	                        [SensorID] [varchar](50) NOT NULL,
	                        [PV] [varchar](200) NULL,
	                        [PT] [datetime] NOT NULL,
                            CONSTRAINT [PK_SpecialProject] PRIMARY KEY CLUSTERED 
                        (
                            [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                // ExecuteScalar is used only to run the CREATE TABLE statement. Its return value
                // is ignored and only errMsg is checked.
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    root["success"] = false;
                    root["errMsg"] = errMsg;
                    root["statusCode"] = "-1002";
                    return root;
                }
            }
            
            sql = string.Format(@"select * from SpecialProject where sensorID in('{0}') and PT = '{1}'", String.Join("','", EscapeSql(sensorIds).Split(',')), EscapeSql(date));
            // Uses the same IN-list construction as GetReportHistoryData. Status code -1001 is
            // shared with the existence check, so the code alone does not tell which step failed.
            DataTable htable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                root["success"] = false;
                root["statusCode"] = "-1001";
                root["errMsg"] = errMsg;
                return root;
            }

            foreach (DataRow dr in htable.Rows)
            {
                JObject record = new JObject();
                // PV is returned as the stored text without numeric formatting, and every
                // special-project record is editable.
                record["value"] = dr["PV"].ToString();
                record["sensorId"] = dr["sensorId"].ToString();
                record["time"] = Convert.ToDateTime(dr["PT"]).ToString("yyyy-MM-dd");
                record["edit"] = true;
                data.Add(record);
            }
            root["success"] = true;
            return root;
        }

        /// <summary>
        /// 更新特殊项目
        /// </summary>
        /// <param name="sensorID"></param>
        /// <param name="pv"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static Object UpdateSpecialProject(string sensorID, string pv, string pt)
        {
            ProductResults<string> results = new ProductResults<string>();
            string sql = "";
            string errMsg = "";
            try
            {
                // The MERGE is keyed on sensorID and pt. A row with the same sensor and time gets
                // its PV replaced; otherwise a new row is inserted. Repeating a call with the same
                // key therefore leaves a single row.
                sql = @"merge into SpecialProject local
                         using(select '" + EscapeSql(pv) + "' pv,'" + EscapeSql(pt) + "' pt,'" + EscapeSql(sensorID) + @"' sensorID) remote
                         on local.sensorID = remote.sensorID and local.pt = remote.pt
                         when matched then update set PV = remote.pv
                         when not matched then insert(sensorID,pv,pt)values(remote.sensorID,remote.pv,remote.pt);";
                // Errors reported through errMsg map to -1001, and thrown exceptions map to -1002
                // in the catch below.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.statusCode = "0000";
            results.success = true;
            return results;
        }

        /// <summary>
        /// 更新小时缓存数据和天表日表月表
        /// </summary>
        /// <param name="sensorID"></param>
        /// <param name="pv"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static Object UpdateHourCacheData(string sensorID, double pv, string pt)
        {
            ProductResults<string> results = new ProductResults<string>();
            string sql = "";
            string errMsg = "";
            try
            {
                // pv goes into the statement unquoted as a numeric literal, while pt and sensorID
                // are quoted strings. The upsert follows the same sensorID and pt key rule as
                // UpdateSpecialProject.
                sql = string.Format(@"merge into HourCacheData local
                         using(select {0} pv,'{1}' pt,'{2}' sensorID) remote
                         on local.sensorID = remote.sensorID and local.pt = remote.pt
                         when matched then update set PV = remote.pv
                         when not matched then insert(sensorID,pv,pt)values(remote.sensorID,remote.pv,remote.pt);", pv, EscapeSql(pt), EscapeSql(sensorID));
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }

                //获取传感器类型
                sql = "select stationTypeID from Station where id = (select stationID from Sensor where id = '" + EscapeSql(sensorID) + "')";
                // The nested select goes from the sensor to its station and returns that station's
                // stationTypeID. The value is converted to a string straight away, so the variable
                // holds a type ID despite its name.
                object stationID = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg).ToString();
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1002";
                    results.errMsg = errMsg;
                    return results;
                }
                string stationTypeID = stationID.ToString();

                //更新天月年表
                Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                // The values go to the procedure as named parameters rather than spliced into SQL
                // text, which is why pt is not passed through EscapeSql here.
                sqlParams.Add("stationTypeID", stationTypeID);
                sqlParams.Add("date", pt);
                // The stored procedure runs only after the hour row has been merged and the
                // station type found. Any earlier failure returns first, so the procedure never
                // runs for a row that was not written.
                DataBaseHelper.ExecuteStoredProcedure("UpdateHourCacheData", ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1003";
                    results.errMsg = errMsg;
                    return results;
                }
            }
            catch (Exception ex)
            {
                // Exceptions share code -1002 with a failed station-type lookup.
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.statusCode = "0000";
            results.success = true;
            return results;
        }


        /// <summary>
        /// 获取营销汇总数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static Object GetMarketSummaryValue(string startTime, string endTime)
        {
            JObject root = new JObject();
            JArray records = new JArray();
            string sql = "";
            string errMsg = "";

            // This existence check and the create step below mirror the pattern used in
            // GetSpecialProject.
            bool isExist = DataBaseHelper.ExistTable("营销汇总表", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                root["success"] = false;
                root["statusCode"] = "-1001";
                root["errMsg"] = errMsg;
                return root;
            }

            if (!isExist)
            {
                // Date is stored as text. The query below compares it against yyyyMM strings and
                // appends '01' to turn it into a date, so stored values are expected in that
                // six-character form.
                sql = @"CREATE TABLE [dbo].[营销汇总表](
                            [ID] [int] IDENTITY(1,1) NOT NULL,	
	                        [Name] [varchar](200) NOT NULL,
	                        [Value] float NULL,
	                        [Date] [varchar](50) NOT NULL,
                            CONSTRAINT [PK_营销汇总表] PRIMARY KEY CLUSTERED 
                        (
                            [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    root["success"] = false;
                    root["errMsg"] = errMsg;
                    root["statusCode"] = "-1002";
                    return root;
                }
            }

            // There is no try/catch in this method, so an unparseable startTime or endTime throws
            // out of it. An empty endTime means the range runs up to now.
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            // A reversed range returns the same -1001 code that is used for a failed table check,
            // plus an empty data array.
            if (end < start)
            {
                root["success"] = false;
                root["statusCode"] = "-1001";
                root["errMsg"] = "传入时间不正确！";
                root["data"] = records;
                return root;
            }

            // Builds one record per month, keyed "yyyy-MM", by stepping start with AddMonths(1). A
            // range from month 11 of one year to month 1 of the next yields three records.
            while (start <= end)
            {
                JObject record = new JObject();
                record["date"] = start.ToString("yyyy-MM");
                records.Add(record);
                start = start.AddMonths(1);
            }

            //查询数据
            sql = @"SELECT name,convert(varchar(7),convert(datetime,date+'01'),120) date, isnull(Value,NULL) value 
                            FROM [营销汇总表]
                            where date >= '" + Convert.ToDateTime(startTime).ToString("yyyyMM") + "' and date <= '" + end.ToString("yyyyMM")+"'";
            // The SQL turns the stored yyyyMM text into a datetime, then back into text with style
            // 120 truncated to seven characters. This yields yyyy-MM, which matches the record
            // keys. The range bounds are compared as strings, which orders correctly because
            // yyyyMM has a fixed width.
            DataTable htable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

            // For each month, DataTable.Select pulls that month's rows and adds one property per
            // row, named by the row's name column. Names therefore become column keys, a repeated
            // name overwrites the earlier value, and months with no rows keep only their date.
            foreach (JObject dr in records)
            {
                DataRow[] dts = htable.Select(string.Format("date = '{0}'",dr["date"]));
                foreach (DataRow ddr in dts)
                {
                    string name = ddr["name"].ToString();
                    dr[name] = ddr["value"].ToString();
                }
            }
            root["data"] = records;
            root["success"] = true;
            return root;
        }


        /// <summary>
        /// 编辑营销汇总数据
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static Object EditMarketSummaryData(Stream stream)
        {
            ProductResults<string> results = new ProductResults<string>();
            List<string> sqlList = new List<string>();
            try
            {
                // The request body is read with Encoding.Default, the platform default code page
                // in .NET Framework, before it is parsed.
                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    string org = reader.ReadToEnd();
                    //解析post参数
                    System.Collections.Specialized.NameValueCollection postParams = HttpUtility.ParseQueryString(org);
                    // The body is parsed as form-encoded text, and its "params" field must hold a
                    // JSON array of MarketSummaryData. A missing field or invalid JSON throws and
                    // is reported as -1001 by the catch.
                    List<MarketSummaryData> msds = JsonConvert.DeserializeObject<List<MarketSummaryData>>(postParams["params"]);

                    // Each item becomes a one-row SELECT. An empty value becomes NULL, which
                    // clears the stored value. A non-empty value is sent as quoted text for SQL
                    // Server to convert to the float column.
                    foreach (var msd in msds)
                    {
                        if (string.IsNullOrEmpty(msd.value))
                        {
                            sqlList.Add(@"select '" + EscapeSql(msd.name) + @"' Name, NULL Value,'" + EscapeSql(msd.date) + @"' Date");
                        }
                        else
                        {
                            sqlList.Add(@"select '" + EscapeSql(msd.name) + @"' Name,'" + EscapeSql(msd.value) + @"' Value,'" + EscapeSql(msd.date) + @"' Date");
                        }
                    }

                    // An empty batch skips the database entirely and still reports success.
                    if (sqlList.Count > 0)
                    {
                        // All rows are joined with union all into one source, so a single MERGE
                        // upserts the whole batch keyed by Name and Date. SQL Server rejects a
                        // MERGE in which two source rows match the same target row, so a batch
                        // must not repeat a Name and Date pair.
                        string sql = @"merge into 营销汇总表 local
                                using (" + String.Join(@" union all ", sqlList) + @") remote
                                on local.Name = remote.Name and local.Date = remote.Date
                                when matched then update set
                                    Value = remote.Value
                                when not matched then insert(Name,Value,Date)
                                values(remote.Name,remote.Value,remote.Date);";
                        // The out argument writes the database error straight into results.errMsg,
                        // and the message is also added to results.data.
                        DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out results.errMsg);
                        if (!string.IsNullOrEmpty(results.errMsg))
                        {
                            results.data.Add("更新失败，" + results.errMsg);
                            results.success = false;
                            results.statusCode = "-1002";
                            return results;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1001";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }



        /// <summary>
        /// 获取监测站实时数据
        /// </summary>
        /// <param name="area"></param>
        /// <param name="stationName"></param>
        /// <param name="stationTypes"></param>
        /// <param name="sensorTypes"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static Results<ScadaMonitorItem> GetHoruCacheData(string area, string stationName, string sensorTypes, string stationTypes, int pageSize, int pageIndex = 1)
        {
            Results<ScadaMonitorItem> results = new Results<ScadaMonitorItem>();
            string statusCode = "0000";
            string errMsg = "";
            List<string> stationIds = new List<string>();
            string linkSensorIdStr = "";
            string linkStationIdStr = "";
            try
            {
                // When ScadaHelper reports a group table, results are limited to linkSensorIds.
                // Stations need at least one enabled linked sensor, and sensors must be in the
                // list. An empty list returns the success code with no items.
                if (ScadaHelper.existsGroupTable)
                {
                    if (ScadaHelper.linkSensorIds.Count > 0)
                    {
                        linkStationIdStr = " and exists(select * from Sensor t4 where t4.是否停用 = 0 and t4.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + "') and t4.stationID = t1.ID)";
                        linkSensorIdStr = " and t3.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + "')";
                    }
                    else
                    {
                        results.say.statusCode = statusCode;
                        results.say.errMsg = errMsg;
                        return results;//无数据返回空
                    }

                }

                //自定义站名查询
                string stationNameFilter = "";
                // A comma in stationName switches the filter from a substring LIKE match to an
                // exact IN list of names.
                if (!string.IsNullOrEmpty(stationName))
                {
                    if (stationName.Contains(","))
                    {
                        stationNameFilter = " and t1.name in ('" + EscapeSql(stationName).Replace(",", "','") + "')";
                    }
                    else
                    {
                        stationNameFilter = " and t1.name like '%" + EscapeSql(stationName) + "%' ";
                    }
                }

                //查站名
                string sql = @"select t.ID stationID,t.stationName,X,Y,Z,num,stationTypeID,t.DivisionID,[Order],区域,stationTypeName,stationNo,t.Lon,t.Lat 
	                               from (
		                                select 
                                            row_number()over(order by t1.ID) num,t1.ID,t1.Name stationName,t1.X,t1.Y,t1.Z,t2.name 区域,
                                            t1.DivisionID,t1.stationTypeID,t1.[Order],t3.Name stationTypeName,t1.stationNo,t1.Lon,t1.Lat 
		                                from Station t1
                                        left join StationDivision t2 on t1.DivisionID = t2.ID
                                        left join StationType t3 on t3.ID = t1.stationTypeID
		                                where t1.是否停用 = 0                        
                                        " + (string.IsNullOrEmpty(area) ? "" : " and t2.name like '%" + EscapeSql(area) + "%' ") + @"
                                        " + stationNameFilter + @"
                                        " + (string.IsNullOrEmpty(stationTypes) ? "" : " and t3.name in ('" + EscapeSql(stationTypes).Replace(",", "','") + "') ") + @"
                                        " + linkStationIdStr + @"
	                               )t";

                // row_number is computed over t1.ID inside the derived table, and the total count
                // is taken before the page filter is appended. For pageSize 10 and pageIndex 2
                // this keeps num from 11 up to but not including 21. A zero or negative pageSize
                // returns every station.
                if ((pageSize > 0) && (pageIndex > 0))
                {
                    results.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    int startRecord = pageSize * (pageIndex - 1) + 1;
                    int endRecord = pageSize * pageIndex + 1;
                    sql += string.Format(" where t.num >= {0} and t.num < {1} ", startRecord, endRecord);
                }

                // The Order, ID sort is applied after the rows are picked by ID-based numbering,
                // so paging follows ID order while the returned page is sorted by Order.
                DataTable stationTable = DataBaseHelper.ExecuteDataTable(sql+ " order by t.[Order],t.ID", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.statusCode = "-1001";
                    results.say.errMsg = errMsg;
                    return results;
                }

                // stationIds drops repeated station IDs and feeds the IN list of the sensor query.
                foreach (DataRow dr in stationTable.Rows)
                {
                    string stationID = QuickConvert.ToStringSafe(dr["StationID"], "");
                    ScadaMonitorItem item = new ScadaMonitorItem();
                    if (!stationIds.Contains(stationID))
                    {
                        item = ScadaHelper.GetStationItem(dr);
                        results.getMe.Add(item);
                        stationIds.Add(stationID);
                    }
                }
            }
            catch (Exception ex)
            {
                results.say.statusCode = "-1002";
                results.say.errMsg = ex.Message;
                return results;
            }

            //无测站
            if (stationIds.Count == 0)
            {
                // An empty station list returns -1003 with whatever errMsg the station query left,
                // which is normally empty.
                results.say.statusCode = "-1003";
                results.say.errMsg = errMsg;
                return results;
            }

            try
            {
                //查传感器
                string sql = @"select 
	                                t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.SensorTypeID,t3.Uplimit,t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
	                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
	                                t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
                                from Station t1                         
                                left join Sensor t3 on t3.stationID = t1.ID
                                left join SensorType t2 on t2.ID = t3.sensorTypeID 
                                left join SensorRealTime t4 on t3.ID = t4.sensorID
                                left join DataKind t5 on t5.ID = t2.DataKindID
                                where t3.是否停用 = 0 
                                and t1.ID in('" + string.Join("','", stationIds) + @"')
                                " + (string.IsNullOrEmpty(sensorTypes) ? "" : " and t2.name in ('" + EscapeSql(sensorTypes).Replace(",", "','") + "') ") + @"
                                " + linkSensorIdStr;
                sql += " order by t1.[order],t3.[Order]";

                DataTable sensorTable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.statusCode = "-1004";
                    results.say.errMsg = errMsg;
                    return results;
                }

                // The item list is rebuilt in sensor-row order, that is by station Order and then
                // sensor Order. itemIds ensures each station is added only once.
                List<string> itemIds = new List<string>();
                List<ScadaMonitorItem> newItemList = new List<ScadaMonitorItem>();
                foreach (DataRow dr in sensorTable.Rows)
                {
                    string stationID = QuickConvert.ToStringSafe(dr["StationID"], "");
                    // Find succeeds because the sensor query is restricted to the stations
                    // gathered above. Sensors are grouped in sensorItems under their sensor type
                    // name.
                    ScadaMonitorItem tempItem = results.getMe.Find(g => g.stationID == stationID);
                    SensorInfo temp = ScadaHelper.GetSensorInfo(dr);
                    string sensorType = QuickConvert.ToStringSafe(dr["sensorTypeName"], "");
                    if (tempItem.sensorItems.ContainsKey(sensorType))
                        tempItem.sensorItems[sensorType].Add(temp);
                    else
                        tempItem.sensorItems.Add(sensorType, new List<SensorInfo>() { temp });
                    if (!itemIds.Contains(stationID))
                    {
                        newItemList.Add(tempItem);
                        itemIds.Add(stationID);
                    }
                }

                //无传感器
                foreach (ScadaMonitorItem item in results.getMe)
                {
                    // Stations with no matching sensors are appended after the others, in their
                    // original order, so none are dropped.
                    if (!itemIds.Contains(item.stationID))
                    {
                        newItemList.Add(item);
                        itemIds.Add(item.stationID);
                    }
                }

                results.getMe = newItemList;
                // With paging on, the count taken before paging is kept. Otherwise the total is
                // the number of stations returned.
                results.totalRcdNum = (pageSize > 0 && pageIndex > 0) ? results.totalRcdNum : results.getMe.Count;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "-1005";
                results.say.errMsg = ex.Message;
                return results;
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
    }
}
