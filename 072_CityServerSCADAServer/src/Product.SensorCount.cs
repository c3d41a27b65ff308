/*
 * Serves SCADA statistics and pipeline records from the database named by
 * ConnectionStringManager.SCADAConnectionString. Each reader builds SQL text, turns
 * comma-separated filter lists into numbered parameters through BuildInParameters, runs the query
 * via DataBaseHelper, and reshapes the rows into Results or ProductResults objects. Where a code
 * is set, -1002 marks a caught exception and -1001 marks an error reported by the helper, or an
 * empty linked set in GetOnlineSensorCount. Three readers first consult
 * ScadaHelper.existsGroupTable and linkSensorIds to narrow stations and sensors to a linked set,
 * and they return early with no data when that set is empty. SetPipeLineData calls CreateTable
 * before writing so that the PipeLineData table exists.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.EngineResult;
using CityWorkFlow.Module;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// 获取供水量数据
        /// </summary>
        /// <returns></returns>
        public static CityServer.Lawer.Results<SupplyWaterItem> GetSupplyWaterData(string stationNames, string sensorTypeNames, string startTime, string endTime)
        {
            CityServer.Lawer.Results<SupplyWaterItem> rest = new CityServer.Lawer.Results<SupplyWaterItem>();
            string sql = "";
            string error = "";
            // Missing bounds default to a one-day window: the start becomes yesterday's date and
            // the end becomes today's date, both as date-only strings.
            if (string.IsNullOrEmpty(startTime))
            {
                startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // Each bound selects its own daily history table, named HIS followed by yyyyMMdd. The
            // start table supplies first readings and the end table supplies last readings, so a
            // range of several days reads only its two outer days. These parses sit outside the
            // try, so an unparsable time string reaches the caller as an exception rather than as
            // a -1002 result.
            string startTableName = "HIS" + Convert.ToDateTime(startTime).ToString("yyyyMMdd");
            string endTableName = "HIS" + Convert.ToDateTime(endTime).ToString("yyyyMMdd");
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The distinct prefixes keep parameter names apart in one list. Example: stations
                // "A,B" and sensor type "X" give @station0,@station1 and @sensorType0. Each
                // placeholder list appears in both subqueries, so one set of parameters serves
                // both.
                string stationParams = BuildInParameters(stationNames, "station", parameters);
                string sensorTypeParams = BuildInParameters(sensorTypeNames, "sensorType", parameters);
                parameters.Add(new SqlParameter("@startTime", startTime));
                parameters.Add(new SqlParameter("@endTime", endTime));

                // For each station, the first subquery sums each matching sensor's earliest PV at
                // or after startTime (ROW_NUMBER ordered by pt ascending, num = 1). The second
                // sums each sensor's latest PV at or before endTime, and the difference between
                // them is the supplied amount. Example: two sensors reading 100 and 200 at the
                // start and 150 and 260 at the end give 410 − 300 = 110. The left join keeps
                // stations that are missing from the end table, and isnull turns their null
                // difference into 0.
                sql = @"select t.stationName,isnull(t1.value-t.value,0)value from(
	                        select sum(t.PV) value,t.stationName 
	                        from(
		                        select t.*,t2.Name stationName,ROW_NUMBER()over(partition by SensorID order by pt)num 
		                        from " + startTableName + @" t,Sensor t1,Station t2,SensorType t3
		                        where t.SensorID = t1.ID 
		                        and t1.StationID = t2.ID 
		                        and t1.SensorTypeID = t3.ID
		                        and t2.Name in (" + stationParams + @")
		                        and t3.name in (" + sensorTypeParams + @")
		                        and pt >= @startTime
	                        )t 
	                        where t.num = 1
	                        group by t.stationName
                        )t 
                        left join(
	                        select sum(t.PV) value,t.stationName 
	                        from(
		                        select t.*,t2.Name stationName,ROW_NUMBER()over(partition by SensorID order by pt desc)num 
		                        from " + endTableName + @" t,Sensor t1,Station t2,SensorType t3
		                        where t.SensorID = t1.ID 
		                        and t1.StationID = t2.ID 
		                        and t1.SensorTypeID = t3.ID
		                        and t2.Name in (" + stationParams + @")
		                        and t3.name in (" + sensorTypeParams + @")
		                        and pt <= @endTime
	                        )t 
	                        where t.num = 1
	                        group by t.stationName
                        )t1 on t.stationName = t1.stationName";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out error);

                // An error reported by the helper returns -1001 with no items.
                if (!string.IsNullOrEmpty(error))
                {
                    rest.say.errMsg = error;
                    rest.say.statusCode = "-1001";
                    return rest;
                }
                // count accumulates the station values so that each item's share can be computed
                // once all rows are read.
                double count = 0;
                if (dt.Rows.Count > 0)
                {
                    SupplyWaterItem item;
                    foreach (DataRow dr in dt.Rows)
                    {
                        item = new SupplyWaterItem();
                        item.stationName = dr["stationName"].ToString();
                        // Convert.ToInt32 rounds a fractional difference to the nearest integer,
                        // so the total and the shares below use the rounded values.
                        item.supplyWater = Convert.ToInt32(dr["value"]);
                        rest.getMe.Add(item);
                        count += item.supplyWater;
                    }
                    // A second pass is needed because the total is known only after the first
                    // pass. Example: stations with 110 and 330 get rates 0.25 and 0.75. Because
                    // count is a double, the division is not integer division, and a zero total
                    // gives every station a rate of 0.
                    foreach (SupplyWaterItem item2 in rest.getMe)
                    {
                        //计算占比
                        item2.rate = count == 0 ? 0 : item2.supplyWater / count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try returns -1002 with the exception message. This
                // includes a null filter string reaching Split in BuildInParameters.
                rest.say.errMsg = ex.Message;
                rest.say.statusCode = "-1002";
                return rest;
            }
            return rest;
        }

        private static string scadaIgnoreTags = WorkFlowSupport.getDataDictValue("scadaIgnoreTags");

        /// <summary>
        /// 获取站点数量（监测站，无人机等）
        /// </summary>
        /// <param name="area"></param>
        /// <param name="stationTypeNames">多个以,分开</param>
        /// <returns></returns>
        public static object GetStationCount(string area, string stationTypeNames)
        {
            string sql = "";

            ProductResults<JObject> rest = new ProductResults<JObject>();
            string statusCode = "0000";
            string errMsg = "";
            string linkTable = "";
            string linkColumn = "";

            try
            {
                // When a group table exists, only stations that hold at least one enabled sensor
                // from ScadaHelper.linkSensorIds are counted. An empty ID list returns at once
                // with no data and without setting success.
                if (ScadaHelper.existsGroupTable)
                {
                    if (ScadaHelper.linkSensorIds.Count > 0)
                    {
                        linkTable = $" and exists(select * from Sensor t4 where t4.是否停用 = 0 and t4.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}') and t4.stationID = t1.ID)";
                        linkColumn = $" and t3.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}')";
                    }
                    else
                    {
                        //没有查看权限
                        rest.statusCode = statusCode;
                        rest.errMsg = errMsg;
                        return rest;
                    }
                }
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Each optional filter is appended only when its list is non-empty.
                // BuildInParameters is called inside the concatenation, so its parameters land in
                // the same list that is passed to the query. The inner select yields one row per
                // enabled station with its type name, and the outer select counts those rows per
                // type.
                sql = @"select t.stationTypeName,count(ID)num 
                            from (
                                select 
                                    t1.ID,t1.Name stationName,t2.Name stationTypeName
		                        from Station t1
                                left join StationType t2 on t2.ID = t1.stationTypeID
		                        where t1.是否停用 = 0                        
                                " + (!string.IsNullOrEmpty(stationTypeNames) ? " and t2.name in (" + BuildInParameters(stationTypeNames, "stationType", parameters) + @") " : "") + @" 
                                " + (!string.IsNullOrEmpty(area) ? " and t1.areaName in (" + BuildInParameters(area, "area", parameters) + @") " : "") + @"
                                " + linkTable + @"
                            )t group by t.stationTypeName";


                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out errMsg);
                // All counts go into one JObject keyed by station type name, with each count
                // stored as a string, e.g. {"A":"4","B":"2"}.
                JObject item = new JObject();
                foreach (DataRow dr in dt.Rows)
                {
                    ((JToken)item)[dr["stationTypeName"]] = dr["num"].ToString();
                }
                // Every requested type name gets a key, with "0" when the query returned no row
                // for it. Example: with "A,B" requested and only A counted, B is reported as "0".
                // With no stationTypeNames, no extra keys are added.
                List<string> typeNames = string.IsNullOrEmpty(stationTypeNames) ? new List<string>() : stationTypeNames.Split(',').ToList();
                foreach (string stationTypeName in typeNames)
                {
                    if (item[stationTypeName] == null)
                    {
                        item[stationTypeName] = "0";
                    }
                }
                // That single object is the only element of rest.data; a query with no rows and no
                // requested names still adds an empty object.
                rest.data.Add(item);
            }
            catch (Exception ex)
            {
                // Exceptions report success false with the message; unlike the pipeline methods,
                // no status code is set here.
                rest.errMsg = ex.Message;
                rest.success = false;
                return rest;
            }
            rest.success = true;
            return rest;
        }

        /// <summary>
        /// 获取站点下的传感器数量(有效/报警)
        /// </summary>
        /// <param name="stationTypeNames"></param>
        /// <param name="sensorTypeNames"></param>
        /// <returns></returns>
        public static object GetSensorCount(string stationTypeNames, string sensorTypeNames)
        {
            string sql = "";

            ProductResults<JObject> rest = new ProductResults<JObject>();
            string statusCode = "0000";
            string errMsg = "";
            string linkTable = "";
            string linkColumn = "";

            try
            {
                // This applies the same linked-sensor restriction as GetStationCount. Here
                // linkColumn also limits the counted sensors themselves to the linked IDs.
                if (ScadaHelper.existsGroupTable)
                {
                    if (ScadaHelper.linkSensorIds.Count > 0)
                    {
                        linkTable = $" and exists(select * from Sensor t4 where t4.是否停用 = 0 and t4.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}') and t4.stationID = t1.ID)";
                        linkColumn = $" and t3.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}')";
                    }
                    else
                    {
                        //没有查看权限
                        rest.statusCode = statusCode;
                        rest.errMsg = errMsg;
                        return rest;
                    }
                }
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The optional type columns are switched by the same emptiness tests in the select
                // list, in the group by and in the row reader below. They must change together,
                // because SQL Server rejects a selected column that is not grouped, and the reader
                // looks columns up by name. Rows are also grouped by the value of
                // dbo.func_checkValue, so each row counts the sensors that share one type
                // combination and one flag value. With both lists empty, there is one row per
                // distinct flag. The where condition on t3 drops stations that have no sensors,
                // despite the left join.
                sql = @"select 
                                    " + (!string.IsNullOrEmpty(stationTypeNames) ? "t5.Name stationTypeName," : "") + @"
                                    " + (!string.IsNullOrEmpty(sensorTypeNames) ? "t2.Name sensorTypeName," : "") + @"
                                    count(t3.ID) num,dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag
                                from Station t1   
                                left join Sensor t3 on t3.stationID = t1.ID
                                left join SensorType t2 on t2.ID = t3.sensorTypeID 
                                left join SensorRealTime t4 on t3.ID = t4.sensorID
                                left join StationType t5 on t5.ID = t1.stationTypeID
                                where t3.是否停用 = 0 
                                and exists(
	                                select 0 from(
                                        select 
                                            t1.ID,t1.Name stationName
		                                from Station t1
                                        left join StationType t2 on t2.ID = t1.stationTypeID
		                                where t1.是否停用 = 0
                                        " + linkTable + @" 
                                    )t6 where t1.ID = t6.ID
                                )
                                " + (!string.IsNullOrEmpty(stationTypeNames) ? " and t5.name in (" + BuildInParameters(stationTypeNames, "stationType", parameters) + @") " : "") + @"
                                " + (!string.IsNullOrEmpty(sensorTypeNames) ? " and t2.name in (" + BuildInParameters(sensorTypeNames, "sensorType", parameters) + @") " : "") + @"
                                " + linkColumn + @"
                                group by 
                                    " + (!string.IsNullOrEmpty(stationTypeNames) ? "t5.Name," : "") + @"
                                    " + (!string.IsNullOrEmpty(sensorTypeNames) ? "t2.Name," : "") + @"
                                    dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue)";


                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row becomes one object. The stationTypeName and sensorTypeName keys
                    // appear only when the matching filter was supplied; alarm carries the raw
                    // flag and count carries the sensor count, both as strings.
                    JObject item = new JObject();
                    if (!string.IsNullOrEmpty(stationTypeNames))
                    {
                        item["stationTypeName"] = dr["stationTypeName"].ToString();
                    }

                    if (!string.IsNullOrEmpty(sensorTypeNames))
                    {
                        item["sensorTypeName"] = dr["sensorTypeName"].ToString();
                    }
                    item["alarm"] = dr["flag"].ToString();
                    item["count"] = dr["num"].ToString();
                    rest.data.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Exceptions report success false with the message, and any objects already added
                // stay in rest.data.
                rest.errMsg = ex.Message;
                rest.success = false;
                return rest;
            }
            rest.success = true;
            return rest;
        }

        /// <summary>
        /// 设置管路数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="positions"></param>
        /// <param name="type"></param>
        /// <param name="sensorID"></param>
        /// <param name="ID"></param>
        public static object SetPipeLineData(string ID, string name, string positions, string type, string sensorID, double heightOffset)
        {
            ProductResults rest = new ProductResults();
            try
            {
                // CreateTable runs on every save, so the PipeLineData table exists before the
                // insert or update.
                CreateTable();
                string errMsg;
                // All six parameters are bound every time; for an insert, @ID is bound but the
                // statement does not use it.
                SqlParameter[] parameters = new SqlParameter[6];
                parameters[0] = new SqlParameter("@name", name);
                parameters[1] = new SqlParameter("@positions", positions);
                parameters[2] = new SqlParameter("@type", type);
                parameters[3] = new SqlParameter("@sensorID", sensorID);
                parameters[4] = new SqlParameter("@ID", ID);
                parameters[5] = new SqlParameter("@heightOffset", heightOffset);

                string sql = "";
                // An empty ID means a new row, whose ID comes from the table's identity column.
                // Otherwise the row with that ID is updated, and an ID that matches no row updates
                // nothing without raising an error.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = "insert into PipeLineData(name,positions,type,sensorID,heightOffset) values(@name,@positions,@type,@sensorID,@heightOffset)";
                }
                else
                {
                    sql = "update PipeLineData set name=@name,positions=@positions,type=@type,sensorID=@sensorID,heightOffset=@heightOffset where ID = @ID";
                }
                // ExecuteScalar is used here only to run the statement. Its return value is
                // ignored, and success depends on errMsg staying empty.
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, parameters, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rest.errMsg = errMsg;
                    rest.statusCode = "-1001";
                    rest.success = false;
                    return rest;
                }
            }
            catch (Exception ex)
            {
                // -1002 marks an exception thrown anywhere in the try, including inside
                // CreateTable.
                rest.errMsg = ex.Message;
                rest.statusCode = "-1002";
                rest.success = false;
                return rest;
            }
            rest.success = true;
            return rest;
        }

        /// <summary>
        /// 删除管路数据
        /// </summary>
        /// <param name="ID"></param>
        public static object DeletePipeLineData(string ID)
        {
            ProductResults rest = new ProductResults();
            try
            {
                string errMsg;
                SqlParameter[] parameters = new SqlParameter[1];
                parameters[0] = new SqlParameter("@ID", ID);

                // Deletes by ID without calling CreateTable. Deleting an ID that does not exist
                // still reports success, because no error is raised.
                string sql = "delete PipeLineData where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, parameters, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rest.errMsg = errMsg;
                    rest.statusCode = "-1001";
                    rest.success = false;
                    return rest;
                }
            }
            catch (Exception ex)
            {
                rest.errMsg = ex.Message;
                rest.statusCode = "-1002";
                rest.success = false;
                return rest;
            }
            rest.success = true;
            return rest;
        }

        /// <summary>
        /// 获取管路控件数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object GetPipeLineData(string ID)
        {
            ProductResults<PipeLineData> rest = new ProductResults<PipeLineData>();
            try
            {
                string errMsg;
                // @ID is always bound but is referenced only when an ID is given.
                SqlParameter[] parameters = new SqlParameter[1];
                parameters[0] = new SqlParameter("@ID", ID);

                // The 1=1 condition lets the optional ID condition be appended with "and"; an
                // empty ID returns every pipeline row.
                string sql = "select * from PipeLineData where 1=1 " + (string.IsNullOrEmpty(ID) ? "" : " and ID = @ID");
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rest.errMsg = errMsg;
                    rest.statusCode = "-1001";
                    rest.success = false;
                    return rest;
                }
                foreach (DataRow item in dt.Rows)
                {
                    PipeLineData data = new PipeLineData
                    {
                        ID = item["ID"].ToString(),
                        name = item["name"].ToString(),
                        positions = item["positions"].ToString(),
                        type = item["type"].ToString(),
                        sensorID = item["sensorID"].ToString(),
                        heightOffset = Convert.ToDouble(item["heightOffset"])
                    };
                    rest.data.Add(data);
                }
            }
            catch (Exception ex)
            {
                rest.errMsg = ex.Message;
                rest.statusCode = "-1002";
                rest.success = false;
                return rest;
            }
            rest.success = true;
            return rest;
        }

        /// <summary>
        /// 一次性检测创建表
        /// </summary>
        public static void CreateTable()
        {
            string errMsg;
            // Each table is created only when ExistTable reports it missing, so repeated calls are
            // meant to change nothing. An existing SensorDivision gains whichever of endPoints,
            // panelHeight, heightOffset and followCamera it lacks.
            if (!DataBaseHelper.ExistTable("SensorDivision", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                string sql = @"CREATE TABLE [dbo].[SensorDivision](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Name] [varchar](100) NULL,
	                            [StationID] [int] NULL,
	                            [endPoints] [varchar](200) NULL,
	                            [panelHeight] float NULL,
	                            [heightOffset] float NULL,
	                            [followCamera] int NULL,
	                            [SensorIDs] [varchar](500) NULL,
                             CONSTRAINT [PK_SensorDivision] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            else
            {
                // Column checks run only for an existing table, because a freshly created one
                // already has these columns.
                if (!DataBaseHelper.ExistColumn("SensorDivision", "endPoints", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery($@"alter table SensorDivision add endPoints varchar(200)", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "panelHeight", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery($@"alter table SensorDivision add panelHeight float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "heightOffset", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery($@"alter table SensorDivision add heightOffset float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "followCamera", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery($@"alter table SensorDivision add followCamera int", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
            }
            // PipeLineData and StructureData are only created when absent; unlike SensorDivision,
            // an existing copy gets no column checks.
            if (!DataBaseHelper.ExistTable("PipeLineData", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // The identity ID column is what lets SetPipeLineData insert a row without
                // supplying an ID.
                string sql = @"CREATE TABLE [dbo].[PipeLineData](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Name] [varchar](100) NULL,
	                            [positions] [varchar](max) NULL,
	                            [type] [varchar](100) NULL,
	                            [sensorID] [varchar](100) NULL,
	                            [heightOffset] float NULL,
                             CONSTRAINT [PK_PipeLineData] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistTable("StructureData", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                string sql = @"CREATE TABLE [dbo].[StructureData](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [structureName] [varchar](500) NULL,
	                            [structureView] [varchar](500) NULL,
	                            [structurePosition] [varchar](500) NULL,
	                            [stationID] int NULL,
	                            [rooms] [varchar](max) NULL,
                             CONSTRAINT [PK_StructureData] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
        }

        /// <summary>
        /// 根据传感器编号获取历史数据
        /// </summary>
        /// <param name="sensorIDs"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static object GetHistoryScadaForSensorIDs(string sensorIDs, string startTime, string endTime, int flag)
        {
            string sql = "";

            ProductResults<JObject> result = new ProductResults<JObject>();

            try
            {
                // An empty list is rejected before any query runs, because the IN clause needs at
                // least one value.
                if (string.IsNullOrEmpty(sensorIDs))
                {
                    result.errMsg = "sensorIDs不能为空";
                    result.success = false;
                    return result;
                }
                string errMsg = string.Empty;
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Null times become DBNull so that binding succeeds. The paths below that parse
                // the times still throw on null, and the catch turns that into success false.
                string sensorIDParams = BuildInParameters(sensorIDs, "sensorID", parameters);
                parameters.Add(new SqlParameter("@startTime", (object)startTime ?? DBNull.Value));
                parameters.Add(new SqlParameter("@endTime", (object)endTime ?? DBNull.Value));
                // A flag of 1 reads the raw per-day history tables. Any other value lets
                // GetTimeScaleWeb5 pick the source from the requested range.
                if (flag == 1)//原数据
                {
                    List<string> tables = new List<string>();
                    // Builds one candidate table per calendar day from start to end inclusive.
                    // Days are compared by date so that the time of day does not drop the last
                    // day, and days whose table does not exist are skipped. Example: a three-day
                    // range whose middle table is missing produces two selects.
                    for (DateTime day = DateTime.Parse(startTime); day.Date <= DateTime.Parse(endTime).Date; day = day.AddDays(1))
                    {
                        string tableName = "HIS" + day.ToString("yyyyMMdd");
                        if (ScadaHelper.ExistTable(tableName))
                        {
                            tables.Add($"select sensorID,PV,PT from {tableName} where sensorID in({sensorIDParams}) ");
                        }
                    }
                    // No existing table means no data, which is returned as success with an empty
                    // list. Otherwise the selects are joined with UNION, which also removes
                    // duplicate rows, and the single order by sorts the combined result.
                    if (tables.Count == 0)
                    {
                        result.success = true;
                        return result;
                    }
                    //拼接成select sensorID,PV,PT from HIS20160101 ... union HIS20160102 ...
                    sql = $"{string.Join(" union ", tables)} order by sensorID,PT";
                }
                else
                {
                    // Only the four labels below have a case. The day case reads the whole HIS
                    // table of the start date without a time filter. Week reads hourcachedata, and
                    // month and year both read daycachedata between the two bounds.
                    string level = GetTimeScaleWeb5(startTime, endTime);
                    switch (level)
                    {
                        case "day":
                            DateTime time = DateTime.Parse(startTime);
                            string month, day;
                            // Manual zero padding gives the same yyyyMMdd shape as the flag 1
                            // path; for example, month 3 and day 7 become 03 and 07.
                            if (time.Month < 10)
                            {
                                month = "0" + time.Month.ToString();
                            }
                            else
                            {
                                month = time.Month.ToString();
                            }
                            if (time.Day < 10)
                            {
                                day = "0" + time.Day.ToString();
                            }
                            else
                            {
                                day = time.Day.ToString();
                            }
                            string tableName = "HIS" + time.Year.ToString() + month + day;
                            sql = $"select * from [{tableName}] where sensorID in({sensorIDParams}) order by sensorID,PT";
                            break;
                        case "week":
                            sql = $"select * from hourcachedata where sensorID in({sensorIDParams}) and PT>=@startTime and PT<=@endTime order by sensorID,PT";
                            break;
                        case "month":
                            sql = $"select * from daycachedata where sensorID in({sensorIDParams}) and PT>=@startTime and PT<=@endTime order by sensorID,PT";
                            break;
                        case "year":
                            sql = $"select * from daycachedata where sensorID in({sensorIDParams}) and PT>=@startTime and PT<=@endTime order by sensorID,PT";
                            break;
                    }
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out errMsg);

                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.success = false;
                    return result;
                }
                // Rows arrive ordered by sensorID, so each sensor's readings are contiguous. A new
                // sensorID starts a new object with its own historyItemList, and a repeated one
                // appends to the object found by ID. Example: rows for S1, S1, S2 yield two
                // objects holding two readings and one reading.
                string tmp = "";//存储最近一次添加的传感器编号
                foreach (DataRow row in dt.Rows)
                {
                    string sensorID = DBTool.ToString(row["sensorID"]);
                    JObject item = new JObject();
                    JObject historyItem = new JObject();
                    // Values are rounded to three decimals before output, and times are passed on
                    // as strings.
                    historyItem["value"] = Math.Round(DBTool.ToDouble(row["PV"]), 3);
                    historyItem["valueTime"] = DBTool.ToString(row["PT"]);
                    if (sensorID == tmp)
                    {
                        item = result.data.Find(d => ((object)d["sensorID"]).ToString() == sensorID);
                        var list = (JArray)item["historyItemList"];
                        list.Add(historyItem);
                    }
                    else
                    {
                        item["sensorID"] = sensorID;
                        JArray ary = new JArray();
                        item["historyItemList"] = ary;
                        ary.Add(historyItem);
                        result.data.Add(item);
                        tmp = sensorID;
                    }
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// 获取传感器在线情况
        /// </summary>
        /// <param name="sensorTypes"></param>
        /// <param name="groupField"></param>
        public static CityServer.Lawer.Results<AlarmCount> GetOnlineSensorCount(string sensorTypes, string groupField)
        {
            string sql = "";

            CityServer.Lawer.Results<AlarmCount> rest = new CityServer.Lawer.Results<AlarmCount>();
            string statusCode = "0000";
            string errMsg = "";
            string linkTable = "";
            string linkColumn = "";
            // This check sits outside the try. With a group table and no linked sensor IDs, the
            // method returns -1001 with an empty message and no items.
            if (ScadaHelper.existsGroupTable)
            {
                if (ScadaHelper.linkSensorIds.Count > 0)
                {
                    linkTable = $" and exists(select * from Sensor t4 where t4.是否停用 = 0 and t4.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}') and t4.stationID = t1.ID)";
                    linkColumn = $" and t3.ID in('{string.Join("','", ScadaHelper.linkSensorIds)}')";
                }
                else
                {
                    //没有查看权限
                    rest.say.errMsg = errMsg;
                    rest.say.statusCode = "-1001";
                    return rest;
                }
            }
            // groupField names a column alias of the inner select, such as stationTypeName,
            // StationID or area, and defaults to stationTypeName. The same name is used later to
            // read each result row.
            if (string.IsNullOrEmpty(groupField))
            {
                groupField = "stationTypeName";
            }
            // The name is wrapped in square brackets with any closing bracket doubled, so it is
            // used as one quoted identifier; for example, area becomes [area].
            string groupColumn = "[" + groupField.Replace("]", "]]") + "]";
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The same condition text and parameters are used in both subqueries.
                string sensorTypeCondition = !string.IsNullOrEmpty(sensorTypes) ? " and t2.name in (" + BuildInParameters(sensorTypes, "sensorType", parameters) + ") " : "";
                // The first subquery counts every enabled sensor per group, and the second counts
                // only those whose func_checkValue flag equals 3. The left join keeps groups that
                // have no such sensor, and isnull reports them as 0. Example: a group of 10
                // sensors, 2 of them with flag 3, yields sensorCount 10 and alarmCount 2.
                sql = @"select  t." + groupColumn + @",isnull(t.count,0) sensorCount,isnull(t1.count,0) alarmCount from(
                                    select t." + groupColumn + @",count(0)count from(
	                                    select 
		                                    t6.Name stationTypeName,t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.ShortName SensorShortName,t3.SensorTypeID,t3.Uplimit,t1.areaName area,
                                            t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
		                                    dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
		                                    t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
	                                    from Station t1
	                                    left join StationType t6 on t1.StationTypeID = t6.ID
	                                    left join Sensor t3 on t3.stationID = t1.ID
	                                    left join SensorType t2 on t2.ID = t3.sensorTypeID 
	                                    left join SensorRealTime t4 on t3.ID = t4.sensorID
	                                    left join DataKind t5 on t5.ID = t2.DataKindID
	                                    where t3.是否停用 = 0
                                        " + sensorTypeCondition + @"
                                        " + linkTable + @"
                                        " + linkColumn + @"
                                    )t group by t." + groupColumn + @"  
                                    
                                )t left join (
                                    select t." + groupColumn + @",count(0)count from(
                                        select 
		                                    t6.Name stationTypeName,t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.ShortName SensorShortName,t3.SensorTypeID,t3.Uplimit,t1.areaName area,
                                            t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
		                                    dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
		                                    t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
	                                    from Station t1
	                                    left join StationType t6 on t1.StationTypeID = t6.ID
	                                    left join Sensor t3 on t3.stationID = t1.ID
	                                    left join SensorType t2 on t2.ID = t3.sensorTypeID 
	                                    left join SensorRealTime t4 on t3.ID = t4.sensorID
	                                    left join DataKind t5 on t5.ID = t2.DataKindID
	                                    where t3.是否停用 = 0
                                        " + sensorTypeCondition + @"
                                        " + linkTable + @"
                                        " + linkColumn + @"
                                    )t where t.flag = 3 group by t." + groupColumn + @"                                                 
                                )t1 on t." + groupColumn + " = t1." + groupColumn;


                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters.ToArray(), out errMsg);
                foreach (DataRow item in dt.Rows)
                {
                    // Both name and stationName carry the group value, whatever field was grouped
                    // on, and count holds the flag 3 total.
                    rest.getMe.Add(new AlarmCount()
                    {
                        name = item[groupField].ToString(),
                        stationName = item[groupField].ToString(),
                        count = Convert.ToInt32(item["alarmCount"]),
                        sensorCount = Convert.ToInt32(item["sensorCount"]),
                    });
                }
            }
            catch (Exception ex)
            {
                rest.say.statusCode = "-1002";
                rest.say.errMsg = ex.Message;
                return rest;
            }
            // On normal completion the status is 0000, and any message the helper reported through
            // errMsg is copied alongside it.
            rest.say.statusCode = statusCode;
            rest.say.errMsg = errMsg;
            return rest;
        }

        /// <summary>
        /// 将逗号分隔的值转换为参数列表
        /// </summary>
        private static string BuildInParameters(string values, string prefix, List<SqlParameter> parameters)
        {
            // Splits on commas without trimming, so "A, B" binds "A" and " B", an empty string
            // yields one parameter holding an empty string, and a null list throws. Returns the
            // placeholder list: for example, values "A,B" with prefix station add two parameters
            // and return "@station0,@station1".
            string[] items = values.Split(',');
            List<string> names = new List<string>();
            for (int index = 0; index < items.Length; index++)
            {
                // Names are the prefix plus a zero-based index, so callers that need several lists
                // in one query must pass different prefixes.
                string parameterName = "@" + prefix + index;
                parameters.Add(new SqlParameter(parameterName, items[index]));
                names.Add(parameterName);
            }
            return string.Join(",", names);
        }
    }

    public class HistoryItem
    {
        public string time;
        public double value;
    }

    public class ScadaDataItem
    {
        public string stationID;
        public string stationName;
        public List<SensorInfo> sensors;
        public Dictionary<string, List<HistoryItem>> levels;

        /// <summary>
        /// The constructor creates both collections, so callers can add to them without null
        /// checks.
        /// </summary>
        public ScadaDataItem()
        {
            sensors = new List<SensorInfo>();
            levels = new Dictionary<string, List<HistoryItem>>();
        }
    }
}
