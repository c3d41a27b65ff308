/*
 * Reads field-layout metadata and single records for configured business tables, and queries a
 * SCADA database for monitoring devices, station and sensor readings, current alarms and alarm
 * history. The form path runs GetTableGroupMeta or GetTableGroupMetaByFieldGroup to build one
 * FlowNodeMeta from field-configuration rows via GetFieldSchemaByDataRow, then
 * FillTableStructureData overwrites its blank values from the matching record. The monitoring path
 * builds SQL text from optional filters, counts matches, applies paging, and maps DataTable rows
 * into result objects. Alarm lists share GetAlarm and GetFormatValue for row mapping. Static
 * connection strings and the ignore-tag setting are read once and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using TelnoDex;
using MonitorData = CityServer.IntegratedServer.PeltaTra.PeltaTraData.MonitorData;
using Information = CityServer.IntegratedServer.PeltaTra.PeltaTraData.Information;
using MonitorNum = CityServer.IntegratedServer.PeltaTra.PeltaTraData.MonitorNum;
using ScadaMonitorItemPds = CityServer.IntegratedServer.PeltaTra.PeltaTraData.ScadaMonitorItemPds;
using AlarmList = CityServer.IntegratedServer.PeltaTra.PeltaTraData.AlarmList;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// Instance methods serve table forms and device lists, and static methods serve station,
    /// sensor and alarm queries. No instance state is kept, so one object can be reused across
    /// calls.
    /// </summary>
    internal class LeakageOper
    {
        /// <summary>
        /// Key column used for identity lookups, device row ids and alarm ids, and added to
        /// SensorAlertHistory when that table lacks it.
        /// </summary>
        public const string DEFAULT_IDENTITY_NAME = "ID";

        /// <summary>
        /// Connection string for the form and device queries, resolved once when the type is first
        /// used.
        /// </summary>
        public static string SCADA = ConnectionStringManager.GetConnString("scada");

        /// <summary>
        /// Comma-separated name fragments that GetScadaMonitorData uses to drop sensors through
        /// IgnoreTags. It is read once, so a changed setting takes effect only after a restart.
        /// </summary>
        private static string scadaIgnoreTags = WorkFlowSupport.getDataDictValue("scadaIgnoreTags");

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null passes through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles any closing bracket, so a name such as a]b
        /// becomes [a]]b].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取表的单个结构与数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">查询条件（在ID=的情况下）</param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetTableDataInfo(string tableName, string id, out string statusCode, out string errMsg)
        {
            // The status stays "0000" on success. Every early exit sets "2001" and a message.
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：获取表信息的参数有问题，请检查";
                return null;
            }
           

            // An empty interface group is passed to GetTableGroupMeta. When the table has no field
            // configuration, result is null and that method's status "1002" is kept. With no id,
            // that null is returned as it is.
            List<FlowNodeMeta> result = GetTableGroupMeta(tableName, "", out statusCode, out errMsg);
            // With an id, the blank values are filled from the row whose ID column equals it. A
            // missing row, or more than one match, turns the whole call into an error.
            if (!string.IsNullOrWhiteSpace(id))
            {
                string qField = DEFAULT_IDENTITY_NAME;
                if (!FillTableStructureData(result, tableName, qField, id))
                {
                    statusCode = "2001";
                    errMsg = "EX2001：获取数据信息失败，请检查";
                    return null;
                }
            }
            return result;

        }

        /// <summary>
        /// Looks up one record by any key column, limited to the fields chosen by includeFields and
        /// excludeFields. When allowNoValue is "1", a missing record still returns the structure
        /// with blank values, which suits a form that creates a new record.
        /// </summary>
        public List<FlowNodeMeta> GetTableDataInfo(string tableName, string key, string value, string includeFields, string excludeFields,
            out string statusCode, out string errMsg, string allowNoValue = "")
        {
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
            {
                statusCode = "2001";
                errMsg = "EX2001：获取表信息的参数有问题，请检查";
                return null;
            }

            // Structure comes first because FillTableStructureData writes into the TableValue
            // objects it creates. A null here means no field configuration was found for the
            // table.
            List<FlowNodeMeta> result = GetTableGroupMetaByFieldGroup(tableName, includeFields, excludeFields, out statusCode, out errMsg);

            if (result == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：表架构未配置," + errMsg;
                return null;
            }

            string qField = key;
            if (!FillTableStructureData(result, tableName, qField, value))
            {
                // Failure from FillTableStructureData covers a missing record as well as an
                // unconfigured table name, so "1" lets both cases through with empty values.
                if(allowNoValue == "1")
                {
                    return result;
                }
                else
                {
                    statusCode = "2001";
                    errMsg = "EX2001：获取数据信息失败，请检查";
                    return null;
                }
            }
            return result;

        }
  

        /// <summary>
        /// Copies one database row into the existing TableValue entries of the first FlowNodeMeta
        /// and returns false instead of throwing on bad input. Only the first list element is read
        /// or changed.
        /// </summary>
        private bool FillTableStructureData(List<FlowNodeMeta> tableStructures, string tableName, string queryFieldName, string queryFieldValue)
        {
            if (tableStructures == null || tableStructures.Count == 0)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(queryFieldName))
            {
                return false;
            }

            // The table name must match, ignoring case, a TableName in one of the loaded field
            // schemas. Any other name returns false before any SQL is built from it.
            bool configuredTable = tableStructures[0].Groups != null && tableStructures[0].Groups.Any(g => g.Schema != null
                && g.Schema.Any(s => string.Equals(s.TableName, tableName, StringComparison.OrdinalIgnoreCase)));
            if (!configuredTable)
            {
                return false;
            }

            // The table name is written as given, the key column is bracket-quoted and the value
            // is quote-escaped. For key ID and value 7 the text is select * from T where [ID] =
            // '7'.
            string sql = string.Format("select * from {0} where {1} = '{2}'", tableName, QuoteIdentifier(queryFieldName), SqlEscape(queryFieldValue));

            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            // Exactly one row is required. Zero rows or duplicate key values both count as failure
            // and leave all values blank.
            if(dt == null || dt.Rows.Count != 1)
            {
                return false;
            }

            //表格式
            
            foreach (SchemaGroup sg in tableStructures[0].Groups)
            {
                //表字段
                foreach (FieldSchema schema in sg.Schema)
                {
                    //表字段
                    foreach (TableValue tableValue in tableStructures[0].Values)
                    {
                        //匹配表字段
                        if (tableValue.FieldName == schema.FieldName)
                        {
                            // The shape chooses the text format. Each schema field that has a
                            // matching TableValue by name reads the same-named column from the
                            // row, so a configured field missing from the table throws.
                            switch (schema.Shape)
                            { 
                                // Date shapes render with the given pattern. A result containing
                                // 1900-01-01 is treated as no date and cleared.
                                case "日期":
                                    tableValue.FieldValue = DBTool.ToDateString(dt.Rows[0][schema.FieldName], "yyyy-MM-dd");
                                    if(tableValue.FieldValue.IndexOf("1900-01-01") >= 0)
                                        tableValue.FieldValue = "";
                                    break;
                                case "时间":
                                    tableValue.FieldValue = DBTool.ToDateString(dt.Rows[0][schema.FieldName], "yyyy-MM-dd HH:mm:ss");
                                    if (tableValue.FieldValue.IndexOf("1900-01-01") >= 0)
                                        tableValue.FieldValue = "";
                                    break;
                                case "日期月份":
                                    tableValue.FieldValue = DBTool.ToDateString(dt.Rows[0][schema.FieldName], "yyyy-MM");
                                    if (tableValue.FieldValue.IndexOf("1900-01-01") >= 0)
                                        tableValue.FieldValue = "";
                                    break;
                                // Person and station picker values are stored as comma lists.
                                // Leading and trailing commas are removed, so ",a,b," becomes
                                // "a,b".
                                case "人员选择器":
                                case "站点选择器":
                                    tableValue.FieldValue = DBTool.ToString(dt.Rows[0][schema.FieldName]).Trim(new char[] { ',' });
                                    break;
                                default:
                                    tableValue.FieldValue = DBTool.ToString(dt.Rows[0][schema.FieldName]);
                                    break;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取表类型信息
        /// 通过表名和界面分组过滤
        /// </summary>
        public List<FlowNodeMeta> GetTableGroupMeta(string tableName, string uiGroup, out string statusCode, out string errMsg)
        {
            // Builds the form skeleton for a table and interface group: schemas, grouped layout
            // and one blank value per field.
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：操作表名为空，请检查参数";
                return null;
            }

            List<FlowNodeMeta> result = new List<FlowNodeMeta>();
            // Each returned row describes one field and must carry the columns
            // GetFieldSchemaByDataRow reads.
            DataTable dt = ToolMethod.DTTableFieldConfigQueryByUiGroup(tableName, uiGroup);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }

            // The readOnly argument 0 keeps each field's configured read-only flag.
            List<FieldSchema> schemas = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr, 0);
                schemas.Add(schema);
            }

            // The list always holds exactly one FlowNodeMeta, and FillTableStructureData only
            // reads element 0.
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(schemas);
            result.Add(meta);

            // Values follow the schema order, one per field name, all starting as empty strings,
            // ready to be filled in place.
            List<TableValue> values = new List<TableValue>();
            foreach (FieldSchema schema in schemas)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = schema.FieldName;
                tableValue.FieldValue = "";
                values.Add(tableValue);
            }
            meta.Values = values;
            return result;
        }

        /// <summary>
        /// Maps one field-configuration row to a FieldSchema. It may also expand dictionary-backed
        /// selector options and add a maxlength rule from the table's actual column definition,
        /// which costs one catalog query per field.
        /// </summary>
        public static FieldSchema GetFieldSchemaByDataRow(DataRow dr, int readOnly = 0)
        {
            // Selector shapes whose configuration may name a data dictionary instead of listing
            // options.
            string[] strs = { "值选择器", "平铺值选择器", "可编辑值选择器", "值复选器" };
            List<string> selectorTypes = strs.ToList();

            FieldSchema schema = new FieldSchema();
            schema.Visible = 1;
            schema.TableName = dr["表名"].ToString();
            schema.FieldName = dr["字段名"].ToString();

            schema.Alias = dr["别名"].ToString();
            schema.UIGroup = dr["界面分组"].ToString();
            schema.Type = dr["类型"].ToString();
            schema.Shape = dr["形态"].ToString();
            schema.Unit = dr["单位"].ToString();
            schema.ConfigInfo = dr["配置信息"].ToString();

            #region 新增兼容多级编码
            // A comma-free configuration on a selector is taken as a dictionary key. If that
            // dictionary has two or more entries, the key is replaced by their node names joined
            // with commas. A dictionary with one entry or none leaves the key unchanged.
            if (selectorTypes.Contains(schema.Shape) && !string.IsNullOrWhiteSpace(schema.ConfigInfo) && !schema.ConfigInfo.Contains(","))
            {
                List<DataDict> dataDict = WorkFlowSupport.getDataDict(schema.ConfigInfo);
                if (dataDict != null && dataDict.Count > 1)
                {
                    List<string> configInfo = new List<string>();
                    foreach (DataDict dd in dataDict)
                    {
                        configInfo.Add(dd.NODENAME);
                    }
                    schema.ConfigInfo = string.Join(",", configInfo.ToArray());
                }
            }
            #endregion
            schema.PresetValue = dr["预设值"].ToString();
            schema.RowSpan = DBTool.ToInt(dr["横跨距"]);
            schema.ColSpan = DBTool.ToInt(dr["纵跨距"]);
            // readOnly 1 forces read-only only on the two named fields. Every other field, and
            // every call with 0, takes the flag from the configuration row.
            if (readOnly == 1 && (schema.FieldName == "GIS编号" || schema.FieldName == "区域名称"))
                schema.ReadOnly = readOnly;
            else schema.ReadOnly = DBTool.ToInt(dr["只读"]);
            schema.ValidateRule = dr["验证规则"].ToString();
            schema.AllowCorrect = DBTool.ToInt(dr["可否补正"]);

            // Columns checked with Contains are optional in the configuration source. Defaults are
            // "大" for style and 0 for order, and the trigger properties stay unset when their
            // column is absent.
            if (dr.Table.Columns.Contains("表格样式"))
                schema.ShowCss = DBTool.ToString(dr["表格样式"]);
            else schema.ShowCss = "大";
            if (dr.Table.Columns.Contains("显示顺序"))
                schema.Order = DBTool.ToInt(dr["显示顺序"]);
            else schema.Order = 0;

            if (dr.Table.Columns.Contains("同步到事件"))
                schema.IsSync = DBTool.ToInt(dr["同步到事件"]);
            if (dr.Table.Columns.Contains("触发异常值"))
                schema.TriggerProblemValue = DBTool.ToString(dr["触发异常值"]);
            if (dr.Table.Columns.Contains("触发事件"))
                schema.TriggerEvent = DBTool.ToString(dr["触发事件"]);
            if (dr.Table.Columns.Contains("触发事件字段集"))
                schema.TriggerEventFields = DBTool.ToString(dr["触发事件字段集"]);

            // A maxlength rule is derived only when the configured rule has none, from sys.columns
            // for the schema's own table and field, using parameters rather than concatenation.
            if (!schema.ValidateRule.Contains("maxlength"))
            {
                string sql = @"select 
                      name,type_name(system_type_id)as 类型,
                      max_length as 长度
                     from sys.columns where object_id=object_id(@TableName)
                     and name = @FieldName";
                List<DbPara> paraList = new List<DbPara>();
                paraList.Add(DbPara.New("TableName", schema.TableName));
                paraList.Add(DbPara.New("FieldName", schema.FieldName));
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, paraList.ToArray());
                if (dataTable != null)
                {
                    if (dataTable.Rows.Count == 1)
                    {
                        if (dataTable.Rows[0]["类型"].ToString().ToLower().Contains("varchar"))
                        {
                            if (DBTool.ToInt(dataTable.Rows[0]["长度"]) != -1)
                            {
                                // sys.columns reports length in bytes, and it is halved here. An
                                // nvarchar(50) column reports 100, so the rule gains maxlength:50.
                                // A length of -1, meaning max, adds nothing. An empty rule becomes
                                // ",maxlength:50", and the trim then reduces it to maxlength:50.
                                int max_length = DBTool.ToInt(dataTable.Rows[0]["长度"]) / 2;
                                schema.ValidateRule += ",maxlength:" + max_length;
                                schema.ValidateRule = schema.ValidateRule.Trim(new char[] { ',' });
                            }
                        }
                    }
                }
            }

            return schema;
        }

        /// <summary>
        /// 获取表类型信息
        /// 通过表名和界面分组过滤
        /// </summary>
        public List<FlowNodeMeta> GetTableGroupMetaByFieldGroup(string tableName, string includeFields, string excludeFields, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：操作表名为空或者信息分组为空，请检查参数";
                return null;
            }

            List<FlowNodeMeta> result = new List<FlowNodeMeta>();
            DataTable dt = ToolMethod.DTTableFieldConfigQuery(tableName, includeFields, excludeFields);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }

            List<FieldSchema> schemas = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr, 0);
                schemas.Add(schema);
            }

            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(schemas);
            result.Add(meta);

            List<TableValue> values = new List<TableValue>();
            foreach (FieldSchema schema in schemas)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = schema.FieldName;
                tableValue.FieldValue = "";
                values.Add(tableValue);
            }
            meta.Values = values;
            return result;
        }

        /// <summary>
        /// Returns a page of monitoring devices with a total count. Paging is used only when
        /// pageSize and pageIndex are positive and sortFields is set. Otherwise all matches are
        /// returned.
        /// </summary>
        public List<MonitorData> GetMonitorList(int pageSize, int pageIndex, string sortFields, string direction,
            string info, string tagState, string tagType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<MonitorData> result = new List<MonitorData>();
            // Only rows not flagged in 是否删除 or isExist with a non-empty equipNumber are kept.
            // Because the filter on t2.是否停用 sits in the where clause, devices with no matching
            // Station row are dropped too, since a NULL never equals 0.
            string sql = @"select t1.*, t2.ID as stationID from 检测设备数据记录表 t1
                     left join Station t2 on t1.equipNumber = t2.StationNO 
                     where (是否删除 is NULL or 是否删除 <> '1') and equipNumber <> '' and (isExist is NULL or isExist <> '1') and  t2.是否停用 = 0";
           
            // The info text is matched as a substring of either the device number or the address.
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (t1.equipNumber like '%" + SqlEscape(info) + "%' or t1.address like '%" + SqlEscape(info) + "%') ";
            }

            if (!string.IsNullOrWhiteSpace(tagState))
            {
                sql += " and t1.status = '" + SqlEscape(tagState) + "' ";
            }

            if (!string.IsNullOrWhiteSpace(tagType))
            {
                sql += " and t1.useType = '" + SqlEscape(tagType) + "' ";
            }
            // The total is counted on the filtered, unpaged query, so it reflects all pages.
            totalNum = DataBaseHelper.GetRecordCount(sql, SCADA, out errMsg);

            // For pageSize 20 and pageIndex 3, min is 41 and max is 61, and both are handed to
            // GetPagedQuerySql2 with the sort fields.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int min = pageSize * (pageIndex - 1) + 1;
                int max = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, min, max, direction == "desc");
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            // Query failure is detected through errMsg rather than a null table, and the empty
            // list is returned with status "0001".
            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg += errMsg;
                return result;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    MonitorData md = new MonitorData();
                    md.ID = DBTool.ToString(dr[DEFAULT_IDENTITY_NAME]);
                    md.num = DBTool.ToString(dr["equipNumber"]);
                    md.type = DBTool.ToString(dr["useType"]);
                    md.state = DBTool.ToString(dr["status"]);
                    md.address = DBTool.ToString(dr["address"]);
                    md.xy = DBTool.ToString(dr["position"]);
                    md.stationID = DBTool.ToString(dr["stationID"]);
                    result.Add(md);

                }
                return result;
            }
        }

        /// <summary>
        /// Lists device records, optionally only those whose equipNumber equals stationNo. Any
        /// exception, including a null table from a failed query, returns whatever rows were mapped
        /// so far with status still "0000".
        /// </summary>
        public List<Information> GetInformations(string stationNo, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<Information> result = new List<Information>();
            try
            {
                // Uses the same deleted, existing and non-empty number filters as GetMonitorList,
                // but without the Station join, so devices without a station are included here.
                string sql = @"select * from 检测设备数据记录表  where (是否删除 is NULL or 是否删除 <> '1') and equipNumber <> '' and (isExist is NULL or isExist <> '1') ";

                if (!string.IsNullOrWhiteSpace(stationNo))
                {
                    sql += " and equipNumber = '" + SqlEscape(stationNo) + "' ";
                }


                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    Information info = new Information();
                    info.equipNumber = DBTool.ToString(dr["equipNumber"]);
                    info.useType = DBTool.ToString(dr["useType"]);
                    info.address = DBTool.ToString(dr["address"]);
                    info.position = DBTool.ToString(dr["position"]);
                    info.factory = DBTool.ToString(dr["factory"]);
                    info.time = DBTool.ToString(dr["time"]);

                    info.userNo = DBTool.ToString(dr["userNo"]);
                    info.userName = DBTool.ToString(dr["userName"]);
                    info.mobile = DBTool.ToString(dr["mobile"]);
                    info.img = DBTool.ToString(dr["img"]);
                    info.reportTime = DBTool.ToString(dr["reportTime"]);
                    info.reportman = DBTool.ToString(dr["reportman"]);
                    info.reportDept = DBTool.ToString(dr["reportDept"]);
                    info.gps = DBTool.ToString(dr["gps"]);
                    info.status = DBTool.ToString(dr["status"]);
                    result.Add(info);
                }
                return result;
            }
            catch (Exception)
            {
                // Errors are swallowed, and the caller sees a possibly partial list with no error
                // code.
                return result;
            }
            
        }

        /// <summary>
        /// Returns one MonitorNum with device counts by status over the non-deleted devices.
        /// </summary>
        public List<MonitorNum> getMonitorNum(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<MonitorNum> result = new List<MonitorNum>();
            try
            {
                // The status alias holds COUNT(*), the overall total. The status codes 0, 1, 2 and
                // 3 are tallied into the normal, breakdown, alarm and offline columns.
                string sql = @"select COUNT(*) as status,sum(case when status = 0 then 1 else 0 end) as normal,
                sum(case when status = 1 then 1 else 0 end ) as breakdown ,
                sum(case when status = 2 then 1 else 0 end ) as alarm ,
                sum(case when status = 3 then 1 else 0 end ) as offline
                from 检测设备数据记录表  where (是否删除 is NULL or 是否删除 <> '1') and equipNumber <> '' and (isExist is NULL or isExist <> '1') ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "0001";
                    errMsg += errMsg;
                    return result;
                }
                // The aggregate query yields a single row, so the list normally holds one entry.
                foreach (DataRow dr in dt.Rows)
                {
                    MonitorNum monitorNum = new MonitorNum();
                    monitorNum.allNum = DBTool.ToString(dr["status"]);
                    monitorNum.alarm = DBTool.ToString(dr["alarm"]);
                    monitorNum.normal = DBTool.ToString(dr["normal"]);
                    monitorNum.breakdown = DBTool.ToString(dr["breakdown"]);
                    monitorNum.offline = DBTool.ToString(dr["offline"]);
                    result.Add(monitorNum);
                }
            }
            catch (Exception)
            {
                return result;

            }
            return result;
           
        }

        /// <summary>
        /// Returns stations with their sensors grouped by sensor type name. Stations are paged
        /// first, and sensors are then loaded only for the stations on that page. Status codes
        /// below zero mark the stage that failed. An empty station result still returns "0000".
        /// </summary>
        public static Results<ScadaMonitorItemPds> GetScadaMonitorData(string area, string stationName, string sensorTypes, string stationTypes, int pageSize,string hideMaxMinAver, int pageIndex = 1)
        {
            Results<ScadaMonitorItemPds> rspn = new Results<ScadaMonitorItemPds>();
            string statusCode = "0000", errMsg = "";
            List<string> monitorList = new List<string>();
            string stationSelect = "";
            string sensorSelect = "";
            string stationSql;//取出站点信息
            string _connectionString = ConnectionStringManager.SCADAConnectionString;
            try
            {
                // A station name containing commas is an exact list, so "A,B" becomes name in
                // ('A','B'). A single name is matched as a substring.
                string tagsSql = "";
                if (!string.IsNullOrEmpty(stationName))
                {
                    if (stationName.Contains(","))
                    {
                        tagsSql = " and t1.name in ('" + SqlEscape(stationName).Replace(",", "','") + "')";
                    }
                    else
                    {
                        tagsSql = " and t1.name like '%" + SqlEscape(stationName) + "%' ";
                    }
                }
                string excuteSQL = "";
                // AliasName, Lon and Lat are added to Station when missing, because the station
                // query below selects them unconditionally. The checks run on every call.
                bool bExist1 = DataBaseHelper.ExistColumn("Station", "AliasName", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!bExist1)
                {
                    excuteSQL = "alter table Station add AliasName varchar(200)";
                    DataBaseHelper.ExecuteScalar(excuteSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                bool bExist2 = DataBaseHelper.ExistColumn("Station", "Lon", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!bExist2)
                {
                    excuteSQL = "alter table Station add Lon float null";
                    DataBaseHelper.ExecuteScalar(excuteSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                bool bExist3 = DataBaseHelper.ExistColumn("Station", "Lat", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!bExist3)
                {
                    excuteSQL = "alter table Station add Lat float null";
                    DataBaseHelper.ExecuteScalar(excuteSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                
                // row_number over station ID gives each filtered station a sequence number num,
                // which the outer paging filter uses. Area matches by substring and station types
                // by exact list. Devices join on StationNO to supply status and useType.
                stationSql = @"select t.ID stationID,t.stationName,aliasName,X,Y,Z,num,stationTypeID,t.DivisionID,[Order],区域,stationTypeName,StationNO,[Address],t.Lon,t.Lat,t.status,t.useType
	                               from (
		                                select 
                                            row_number()over(order by t1.ID) num,t1.ID,t1.Name stationName,t1.AliasName aliasName, t1.X,t1.Y,t1.Z,t2.name 区域,
                                            t1.DivisionID,t1.stationTypeID,t1.[Order],t3.Name stationTypeName,t1.StationNO,t1.[Address],t1.Lon,t1.Lat, t4.status,t4.useType
		                                from Station t1
                                        left join StationDivision t2 on t1.DivisionID = t2.ID
                                        left join StationType t3 on t3.ID = t1.stationTypeID
                                        left join 检测设备数据记录表 t4 on t4.equipNumber = t1.StationNO
		                                where t1.是否停用 = 0                        
                                        " + (!string.IsNullOrEmpty(area) ? " and t2.name like '%" + SqlEscape(area) + "%' " : "") + @"
                                        " + tagsSql + @"
                                        " + (!string.IsNullOrEmpty(stationTypes) ? " and t3.name in ('" + SqlEscape(stationTypes).Replace(",", @"','") + "') " : "") + @"
                                        " + stationSelect + @"
	                               )t";
                // For pageSize 10 and pageIndex 2, min is 11 and max is 21, so stations numbered
                // 11 through 20 are kept. The count is taken before the filter is appended and
                // covers all pages.
                if (pageSize > 0 && pageIndex > 0)
                {
                    rspn.totalRcdNum = DataBaseHelper.GetRecordCount(stationSql, _connectionString, out errMsg);
                    int min = pageSize * (pageIndex - 1) + 1;
                    int max = pageSize * pageIndex + 1;
                    stationSql = stationSql + string.Format(" where t.num >= {0} and t.num < {1} ", min, max);
                }
                // Rows are ordered by the station's display order and then by ID. The paging
                // window still follows ID order because num comes from row_number over ID.
                DataTable stationList = DataBaseHelper.ExecuteDataTable(stationSql + " order by t.[Order],t.ID", _connectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rspn.say.statusCode = "-1001";
                    rspn.say.errMsg = errMsg;
                    return rspn;
                }
                // monitorList records each station ID once, so a station repeated by the device
                // join is added only once.
                foreach (DataRow row in stationList.Rows)
                {
                    string stationID = QuickConvert.ToStringSafe(row["StationID"], "");
                    ScadaMonitorItemPds item1 = new ScadaMonitorItemPds();
                    if (!monitorList.Contains(stationID))
                    {
                        item1 = GetStationItem(row);
                        rspn.getMe.Add(item1);
                        monitorList.Add(stationID);
                    }
                }
            }
            catch (Exception ex)
            {
                rspn.say.statusCode = "-1002";
                rspn.say.errMsg = ex.Message;
                return rspn;
            }
            // With no stations there is nothing to attach sensors to, so the call returns early
            // with an empty list.
            if(monitorList.Count == 0)
            {
                rspn.say.statusCode = "0000";
                rspn.say.errMsg = errMsg;
                return rspn;
            }

            try
            {
                // stationSql, including any paging filter, is embedded as an exists subquery, so
                // sensors come only from the stations already returned. flag comes from
                // dbo.func_checkValue over the rounded last value and the sensor's limits.
                string sensorSql = @"select 
                                 t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.ShortName SensorShortName,t3.SensorTypeID,t3.Uplimit,t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
                                 dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
                                 t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
                                from Station t1                         
                                left join Sensor t3 on t3.stationID = t1.ID
                                left join SensorType t2 on t2.ID = t3.sensorTypeID 
                                left join SensorRealTime t4 on t3.ID = t4.sensorID
                                left join DataKind t5 on t5.ID = t2.DataKindID
                                where t3.是否停用 = 0 
                                and exists(
	                                select 0 from(" + stationSql + @")t6 where t1.ID = t6.stationID
                                )
                                " + (!string.IsNullOrEmpty(sensorTypes) ? " and t2.name in ('" + SqlEscape(sensorTypes).Replace(",", "','") + "') " : "") + @"
                                " + sensorSelect;
                sensorSql = sensorSql + " order by t1.[order],t3.[Order]";
                DataTable sensorList = DataBaseHelper.ExecuteDataTable(sensorSql, _connectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rspn.say.statusCode = "-1004";
                    rspn.say.errMsg = errMsg;
                    return rspn;
                }

                // aa and bb rebuild the station list in the order stations first appear in the
                // sensor rows, which follow station and sensor display order.
                List<string> aa = new List<string>();
                List<ScadaMonitorItemPds> bb = new List<ScadaMonitorItemPds>();
                // A null array means nothing is ignored, and IgnoreTags then returns false.
                string[] ignoreTags = string.IsNullOrEmpty(scadaIgnoreTags) ? null : scadaIgnoreTags.Split(',');
                foreach (DataRow row in sensorList.Rows)
                {
                    string stationID = QuickConvert.ToStringSafe(row["StationID"], "");
                    //监控信息赋值
                    ScadaMonitorItemPds item1 = rspn.getMe.Find(g => g.stationID == stationID );
                    //传感器信息赋值
                    CityServer.DataTypes.SensorInfo sensor1 = ScadaHelper.GetSensorInfo(row);
                    //传感器类别名称
                    string className = QuickConvert.ToStringSafe(row["sensorTypeName"], "");
                    //去掉最大、最小和平均值
                    if ("0" != hideMaxMinAver)
                    {
                        // Filtering applies whenever hideMaxMinAver is anything other than "0",
                        // including null. Skipped sensors are left out of the grouping.
                        if (IgnoreTags(sensor1.sensorName, ignoreTags))
                        {
                            continue;
                        }
                    }
                    // Sensors gather under their type name, so each station holds a map from type
                    // name to a list of SensorInfo.
                    if (item1.sensorItems.ContainsKey(className))
                        item1.sensorItems[className].Add(sensor1);
                    else
                        item1.sensorItems.Add(className, new List<CityServer.DataTypes.SensorInfo> { sensor1 });
                    //处理当前数据为空的情况
                    if (!aa.Contains(stationID))
                    {
                        bb.Add(item1);
                        aa.Add(stationID);
                    }
                }
                // Stations with no sensor rows are appended after the others so they stay in the
                // result.
                foreach (var item in rspn.getMe)
                {
                    if (!aa.Contains(item.stationID))
                    {
                        bb.Add(item);
                        aa.Add(item.stationID);
                    }
                }
                rspn.getMe = bb;
                // When paged, the total keeps the unpaged station count. Otherwise it becomes the
                // number of stations returned.
                rspn.totalRcdNum = (pageSize > 0 && pageIndex > 0) ? rspn.totalRcdNum : rspn.getMe.Count;
            }
            catch (Exception ex)
            {
                rspn.say.statusCode = "-1005";
                rspn.say.errMsg = ex.Message;
                return rspn;
            }
            rspn.say.statusCode = statusCode;
            rspn.say.errMsg = errMsg;
            return rspn;
        }

        /// <summary>
        /// Returns true when any ignore entry occurs anywhere in the sensor name, matched
        /// case-sensitively. An empty entry, such as one produced by a trailing comma, matches
        /// every name because Contains of an empty string is true.
        /// </summary>
        public static bool IgnoreTags(string sensorName, string[] ignores)
        {
            if (ignores == null || ignores.Length == 0 || string.IsNullOrWhiteSpace(sensorName))
            {
                return false;
            }
            foreach (string ignore in ignores)
            {
                if (sensorName.Contains(ignore))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies station columns from a station query row. If a column is missing, the catch
        /// returns the item with only the fields set before the failure.
        /// </summary>
        public static ScadaMonitorItemPds GetStationItem(DataRow dr)
        {
            ScadaMonitorItemPds item1 = new ScadaMonitorItemPds();
            try
            {
                string stationID = dr["StationID"].ToString();
                string stationName = dr["StationName"].ToString();
                item1.stationName = stationName;
                // Names longer than six characters are cut to six, trimmed and given "...". "North
                // Pump Station" becomes "North...".
                item1.shortStationName = stationName.Length > 6 ? stationName.Substring(0, 6).Trim() + "..." : stationName;
                item1.x = dr["X"].ToString();
                item1.y = dr["Y"].ToString();
                item1.stationID = stationID;
                item1.area = dr["区域"].ToString();
                item1.stationTypeName = dr["stationTypeName"].ToString();
                item1.Z = dr["z"].ToString();
                item1.stationNo = dr["StationNO"].ToString();
                item1.address = dr["Address"].ToString();
                // An empty alias falls back to the full station name.
                item1.stationAliasName = string.IsNullOrEmpty(dr["aliasName"].ToString()) ? stationName : dr["aliasName"].ToString();
                item1.lon = dr["Lon"].ToString();
                item1.lat = dr["Lat"].ToString();
                item1.status = dr["status"].ToString();
                item1.useType = dr["useType"].ToString();
            }
            catch (Exception)
            {
                return item1;
            }
            return item1;
        }

        /// <summary>
        /// Returns alarms currently active, optionally within a time range. The count is taken
        /// before paging, and each database failure stage returns its own negative status with the
        /// database message.
        /// </summary>
        public static Results<AlarmList> GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName,
            string stationName, string sensorID, string startTime, string endTime,
            int pageSize, int pageIndex)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmList> rspn = new Results<AlarmList>();
            List<AlarmList> alarmList = new List<AlarmList>();
            try
            {
                // GetCurrentAlarmSql returns the unordered, unpaged query. If it fails internally
                // it returns an empty string, and the count below then reports an error.
                string sqlWhere = GetCurrentAlarmSql(area, stationTypeName, sensorTypeName, stationName, startTime, endTime,sensorID);
                rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);//查询当前报警第一次查询总数，可消耗性能
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rspn.say.errMsg = errMsg;
                    rspn.say.statusCode = "-200";
                    return rspn;
                }
                // With no time range, the first count stands. Paging sorts descending over the
                // listed columns, while an unpaged query sorts ascending.
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        int min = pageSize * (pageIndex - 1) + 1;
                        int max = pageSize * pageIndex + 1;
                        sqlWhere = DataBaseHelper.GetPagedQuerySql2(sqlWhere, "stationTypeName,stationName,sensorName,lastTime", min, max, true);
                    }
                    else
                        sqlWhere = sqlWhere + " order by stationTypeName,stationName,sensorName,lastTime asc";
                }
                else
                {
                    // With a time range, the count is taken again on the same text before ordering
                    // or paging is added.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            rspn.say.errMsg = errMsg;
                            rspn.say.statusCode = "-201";
                            return rspn;
                        }
                        int min = pageSize * (pageIndex - 1) + 1;
                        int max = pageSize * pageIndex + 1;
                        sqlWhere = DataBaseHelper.GetPagedQuerySql2(sqlWhere, "stationTypeName,stationName,sensorName,lastTime", min, max, true);
                    }
                    else
                    {
                        rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            rspn.say.errMsg = errMsg;
                            rspn.say.statusCode = "-202";
                            return rspn;
                        }
                        sqlWhere = sqlWhere + " order by stationTypeName,stationName,sensorName,lastTime asc";
                    }
                }
                // errMsg from the final query decides success, because a failed query is reported
                // through it rather than by an exception.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rspn.say.errMsg = errMsg;
                    rspn.say.statusCode = "-203";
                    return rspn;
                }
                // false marks current alarms, and GetAlarm maps the rows without treating them as
                // history.
                alarmList = GetAlarm(dt,false);
            }
            catch (Exception ex)
            {
                rspn.say.errMsg = ex.Message;
                rspn.say.statusCode = "-202";
                return rspn;
            }
            rspn.say.statusCode = statusCode;
            rspn.say.errMsg = errMsg;
            rspn.getMe = alarmList;
            return rspn;

        }

        /// <summary>
        /// Builds an alarm query whose outer filter keeps only rows with a non-zero flag. The flag
        /// comes from dbo.func_checkValue, or from time-window limits when the SensorLimitValue
        /// table exists. Optional tables and columns are detected at run time, so the text adapts
        /// to the database schema.
        /// </summary>
        public static string GetCurrentAlarmSql(string area, string stationTypeName, string sensorTypeName,
            string stationName, string startTime, string endTime,string sensorID)
        {
            string DataSQL = "";
            try
            {
                string tagsSql = "";

                // Time bounds compare against the reading's last time, and list filters on station
                // and sensor type turn commas into separate quoted items.
                if (!string.IsNullOrEmpty(startTime))
                    tagsSql = tagsSql + " and a.lastTime >= '" + SqlEscape(startTime) + "' ";
                if (!string.IsNullOrEmpty(endTime))
                    tagsSql = tagsSql + " and a.lastTime <= '" + SqlEscape(endTime) + "' ";

                if (!string.IsNullOrEmpty(stationTypeName))
                    tagsSql = tagsSql + " and d.Name in ('" + SqlEscape(stationTypeName).Replace(",", "','") + "') ";
                if (!string.IsNullOrEmpty(sensorTypeName))
                    tagsSql = tagsSql + " and f.Name in ('" + SqlEscape(sensorTypeName).Replace(",", "','") + "') ";
                if (!string.IsNullOrEmpty(sensorID))
                    tagsSql = tagsSql + " and b.ID = ('" + SqlEscape(sensorID) + "') ";
                if (!string.IsNullOrEmpty(stationName))
                    tagsSql = tagsSql + " and c.Name like '%" + SqlEscape(stationName) + "%' ";
                if (!string.IsNullOrEmpty(area))
                    tagsSql = tagsSql + " and c.areaName = '" + SqlEscape(area) + "' ";
                // Sensors whose alarm was closed within the last 30 minutes are left out while
                // that table exists.
                if (ScadaHelper.ExistTable("SensorALarmCLosedData"))
                {
                    tagsSql += " and a.sensorID not in(select sensorID from SensorALarmCLosedData where DATEDIFF(MINUTE,CloseTime,GETDATE()) <= 30)";
                }

                // alarmState is selected only when the sensor table has that column. The trailing
                // comma lets it sit in front of the next column.
                string alarmState = ScadaHelper.ExistField("sensor", "alarmState") ? " b.alarmState," : "";
                // Without SensorLimitValue, only sensors that have at least one of upper limit,
                // lower limit or delay are considered, and the flag comes from the database
                // function.
                if (!ScadaHelper.ExistTable("SensorLimitValue"))
                {
                    DataSQL = @"select * from(
                                    select 
                                        c.ID stationID,c.Name stationName,c.areaName,a.sensorID,b.Name sensorName,b.mutation,Uplimit,lowlimit," + alarmState + @"
	                                    a.lastValue,a.FirstValue,a.lastTime,f.Name sensorTypeName,g.Format,ISNULL(f.DecimalPoint,2) digit,d.Name stationTypeName,
		                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,c.X stationX,c.Y stationY,t.useType,c.StationNO,t.address,t.userNo,t.userName,t.mobile
                                    from sensorrealtime a
                                    left join sensor b on a.sensorID = b.id
                                    left join Station c on b.stationID = c.ID
                                    left join StationType d on c.stationTypeID = d.ID
                                    left join sensorType f on f.ID = b.sensorTypeID
                                    left join DataKind g on f.DataKindID = g.ID
                                    left join 检测设备数据记录表 t on t.equipNumber = c.StationNO
                                    where (b.UpLimit is not null or b.lowlimit is not null or b.delay is not null)
                                    and (b.是否停用 = 0 or b.是否停用 is null)
                                    and (c.是否停用 = 0 or c.是否停用 is null)
                                    " + tagsSql + @"
                                )t where flag <> 0 ";
                }
                else
                {
                    // A window limit applies when the reading's date, as yyyy-mm-dd text from
                    // style 120, lies between StartDate and EndDate and its time lies between
                    // StartTime and EndTime on that same day. The first 11 characters of the
                    // style-120 text are the date plus a space, so appending a time string forms a
                    // same-day timestamp.
                    string exceUpLimitSql = @"e.UpLimit is not null 
					                    and convert(varchar(10),a.LastTime,120) >= e.StartDate 
					                    and convert(varchar(10),a.LastTime,120) <= e.EndDate 
					                    and a.LastTime >= convert(varchar(11),a.LastTime,120) + e.StartTime 
					                    and a.LastTime <= convert(varchar(11),a.LastTime,120) + e.EndTime 
					                    and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) > e.Uplimit";
                    string exceLowLimitSql = @"e.Lowlimit is not null 
                                         and convert(varchar(10),a.LastTime,120) >= e.StartDate 
					                     and convert(varchar(10),a.LastTime,120) <= e.EndDate 
					                     and a.LastTime >= convert(varchar(11),a.LastTime,120) + e.StartTime 
					                     and a.LastTime <= convert(varchar(11),a.LastTime,120) + e.EndTime 
                                         and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) < e.Lowlimit ";
                    // The case is checked in order: above a window upper limit gives 2, below a
                    // window lower limit gives 1, then the sensor's own upper and lower limits
                    // give 2 and 1, and anything else gives 0. A sensor with several limit rows
                    // can produce several rows.
                    DataSQL = @"select * from(
                                    select 
			                            a.sensorID,a.lastValue,b.Name sensorName,b.mutation,a.FirstValue," + alarmState + @"
			                            case 
				                            when 
					                            " + exceUpLimitSql + @" 
					                            then 2
				                            when
                                                " + exceLowLimitSql + @"
					                            then 1
				                            when
					                            b.UpLimit is not null and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) > b.Uplimit then 2
				                            when 
					                            b.Lowlimit is not null and convert(float,ROUND(lastValue,isnull(f.DecimalPoint,2))) < b.Lowlimit then 1 
			                            else 0 end flag,	                                            
	                                    a.lastTime,c.ID stationID,c.Name stationName,d.Name stationTypeName,c.areaName,
                                        ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,g.Format,c.X stationX,c.Y stationY,t.useType,c.StationNO,t.address,t.userNo,t.userName,t.mobile
		                            from sensorrealtime a 
		                            left join sensor b on a.sensorID = b.id
		                            left join sensorType f on b.sensorTypeID = f.ID
                                    left join Station c on b.stationID = c.ID
                                    left join StationType d on c.stationTypeID = d.ID
		                            left join SensorLimitValue e on a.SensorID = e.SensorID
                                    left join DataKind g on f.DataKindID = g.ID
                                    left join 检测设备数据记录表 t on t.equipNumber = c.StationNO
                                    where 1=1 " + tagsSql + @"
                                )t where flag <> 0 ";
                }
            }
            catch (Exception)
            {
            }
            // On any exception the empty initial text is returned.
            return DataSQL;
        }


        /// <summary>
        /// Maps alarm rows to AlarmList items for both current and history queries. Columns that
        /// only some queries provide are read when present and default to empty. isHistory is not
        /// read in the mapping.
        /// </summary>
        public static List<AlarmList> GetAlarm(DataTable dt,bool isHistory)
        {
            List<AlarmList> alarmList = new List<AlarmList>();
            try
            {
                int alarmState;
                foreach (DataRow dr in dt.Rows)
                {
                    string sensorID = dr["SensorID"].ToString();
                    //判断是否关联
                    if (ScadaHelper.existsGroupTable)
                    {
                        // When the sensor group table exists, only sensors in the linked id list
                        // are reported, and the others are skipped.
                        if (!ScadaHelper.linkSensorIds.Contains(sensorID)) continue;
                    }
                    alarmState = 0;
                    string stationName = DBTool.ToString(dr["stationName"]);
                    string sensorName = DBTool.ToString(dr["sensorName"]);

                    // A null digit or a non-numeric last value throws here, and the catch below
                    // rethrows it.
                    int digit = Convert.ToInt32(dr["digit"]);
                    string lastValue = dr["LastValue"].ToString();
                    // For digit 2, a value of 3.14159 becomes "3.14". Zero or negative digits
                    // leave the database text unchanged.
                    if (digit > 0)
                        lastValue = Math.Round(Convert.ToDouble(lastValue), digit).ToString();
                    // flag is the alarm kind computed by the SQL: 1 and 2 come from lower and
                    // upper limit breaches in the limit-table form of the query.
                    alarmState = Convert.ToInt32(dr["flag"]);
                    // Short station and sensor names use the same six-character cut as
                    // GetStationItem.
                    AlarmList item = new AlarmList
                    {
                        stationTypeName = dr["stationTypeName"].ToString(),
                        stationID = dr["stationID"].ToString(),
                        stationName = stationName,
                        areaName = dr["areaName"].ToString(),

                        shortStationName = stationName.Length > 6 ? stationName.Substring(0, 6).Trim() + "..." : stationName,
                        sensorName = sensorName,
                        shortSensorName = sensorName.Length > 6 ? sensorName.Substring(0, 6).Trim() + "..." : sensorName,
                        sensorID = sensorID,
                        startTime = Convert.ToDateTime(dr["lastTime"]).ToString("yyyy-MM-dd HH:mm:ss"),
                        lastValue = lastValue,
                        alarm = alarmState,
                        stationX = DBTool.ToDouble(dr["stationX"]),
                        stationY = DBTool.ToDouble(dr["stationY"]),
                        sensorTypeName = DBTool.ToString(dr["sensorTypeName"]),
                        uplimit = dt.Columns.Contains("Uplimit") ? DBTool.ToString(dr["Uplimit"]) : "",
                        lowlimit = dt.Columns.Contains("lowlimit") ? DBTool.ToString(dr["lowlimit"]) : "",
                        alarmState = dt.Columns.Contains("alarmState") ? DBTool.ToString(dr["alarmState"]) : "",
                        useType = dt.Columns.Contains("useType") ? DBTool.ToString(dr["useType"]) : "",
                        stationNo = dt.Columns.Contains("StationNO") ? DBTool.ToString(dr["StationNO"]) : "",
                        address = dt.Columns.Contains("address") ? DBTool.ToString(dr["address"]) : "",
                        userNo = dt.Columns.Contains("userNo") ? DBTool.ToString(dr["userNo"]) : "",
                        userName = dt.Columns.Contains("userName") ? DBTool.ToString(dr["userName"]) : "",
                        mobile = dt.Columns.Contains("mobile") ? DBTool.ToString(dr["mobile"]) : "",
                        EventCode = dt.Columns.Contains("eventCode") ? DBTool.ToString(dr["eventCode"]) : "",
                        CaseNo = dt.Columns.Contains("caseNo") ? DBTool.ToString(dr["caseNo"]) : "",
                        FlowName = dt.Columns.Contains("flowName") ? DBTool.ToString(dr["flowName"]) : "",
                        ActiveName = dt.Columns.Contains("nodeName") ? DBTool.ToString(dr["nodeName"]) : ""
                    };
                    // The display label comes from the sensor data kind's Format text. An empty
                    // Format gives an empty label.
                    item.formatValue = GetFormatValue(item.lastValue.ToString(), dr["Format"].ToString());
                    // The ID column is present only in history queries on a table that has it.
                    // Status is read from the same row in that case.
                    if (dt.Columns.Contains(DEFAULT_IDENTITY_NAME))
                    {
                        item.alarmId = dr[DEFAULT_IDENTITY_NAME].ToString();
                        item.status = dr["status"].ToString();
                    }
                    if (dt.Columns.Contains("alarmReason"))
                    {
                        item.alarmReason = dr["alarmReason"].ToString();
                    }

                    alarmList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // The caller gets a new exception carrying only the original message.
                throw new Exception(ex.Message);
            }
            return alarmList;
        }

        /// <summary>
        /// Looks up a display label for a numeric value in a format string. A value that is not a
        /// number throws when compared, unless no entry has a numeric key.
        /// </summary>
        private static string GetFormatValue(string value,string format)
        {
            string formatValue = "";
            if (!string.IsNullOrEmpty(format))
            {
                double v;
                // The star form is a list of "*number:label" entries separated by '#'. Every entry
                // is checked, so the last match wins: "*0:off#*1:on#" with value 1 gives "on".
                if (format.Contains("*"))
                {
                    List<string> formatlist = format.TrimEnd('#').Split('#').ToList();
                    for (int j = 0; j < formatlist.Count; j++)
                    {
                        List<string> formatItem2 = formatlist[j].TrimStart('*').Split(':').ToList();
                        if (!string.IsNullOrEmpty(formatItem2[0]) && double.TryParse(formatItem2[0], out v) && Convert.ToDouble(value) == Convert.ToDouble(formatItem2[0]))
                            formatValue = formatItem2[1];
                    }
                }
                else
                {
                    // The plain form is a list of "number-label" entries separated by commas, and
                    // the first match wins: "0-off,1-on" with value 0 gives "off".
                    List<string> formatlist = format.Split(',').ToList();
                    for (int j = 0; j < formatlist.Count; j++)
                    {
                        List<string> formatItem = formatlist[j].Split('-').ToList();
                        // Keys are compared as numbers, so a value of "1.0" matches a key of "1".
                        // Entries whose key is empty or not a number are skipped.
                        if (!string.IsNullOrEmpty(formatItem[0]) && double.TryParse(formatItem[0], out v) && Convert.ToDouble(value) == Convert.ToDouble(formatItem[0]))
                        {
                            formatValue = formatItem[1];
                            break;
                        }
                    }
                }
            }
            return formatValue;
        }

        /// <summary>
        /// Returns alarm history with linked work-order fields. alarmType must parse as an integer
        /// flag, and anything else becomes -1, which applies no flag filter.
        /// </summary>
        public static Results<AlarmList> GetAlarmHistoryList(string area, string stationTypeName,
             string stationName, string startTime, string endTime,string sensorID,
            int pageSize, int pageIndex, string info, string alarmType)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmList> rspn = new Results<AlarmList>();
            List<AlarmList> alarmList = new List<AlarmList>();
            try
            {
                int flag = -1;
                if (!int.TryParse(alarmType, out flag))
                {
                    flag = -1;
                }
                // SensorAlertHistory gets an identity ID column and clustered primary key when it
                // lacks ID, so each history row can be addressed by alarmId.
                if(!DataBaseHelper.ExistColumn("SensorAlertHistory", DEFAULT_IDENTITY_NAME,ConnectionStringManager.SCADAConnectionString,out errMsg))
                {
                    DataBaseHelper.ExecuteScalar("alter table [SensorAlertHistory] add ID [int] IDENTITY(1, 1) NOT NULL;ALTER TABLE [SensorAlertHistory] ADD CONSTRAINT PK_SensorAlertHistory PRIMARY KEY CLUSTERED (ID);", ConnectionStringManager.SCADAConnectionString,out errMsg);
                }
                string sqlWhere = GetAlarmHistorySql(area, stationTypeName , stationName , startTime, endTime, sensorID, flag, info);
                DataTable dt;
                // With no time range only open alarms, those with a null end time, are listed. The
                // count is taken before ordering is appended.
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    sqlWhere = sqlWhere + " and endTime is null";
                    rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    sqlWhere = sqlWhere + " order by StartTime desc";
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        int min = pageSize * (pageIndex - 1) + 1;
                        int max = pageSize * pageIndex + 1;
                        sqlWhere = DataBaseHelper.GetPagedQuerySql2(sqlWhere, "lastTime", min, max, true);
                    }
                }
                else
                {
                    // With a time range, both paging and the unpaged path count first. The unpaged
                    // path sorts by station type, station and sensor IDs and then newest start
                    // first.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        int min = pageSize * (pageIndex - 1) + 1;
                        int max = pageSize * pageIndex + 1;
                        sqlWhere = DataBaseHelper.GetPagedQuerySql2(sqlWhere, "stationTypeName,stationName,sensorName,lastTime", min, max, true);
                    }
                    else
                    {
                        rspn.totalRcdNum = DataBaseHelper.GetRecordCount(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        sqlWhere = sqlWhere + " order by d.ID,c.ID,b.ID,StartTime desc";
                    }
                }
               
                dt = DataBaseHelper.ExecuteDataTable(sqlWhere, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rspn.say.errMsg = errMsg;
                    rspn.say.statusCode = "-200";
                    return rspn;
                }
                // true marks the rows as history. GetAlarm then picks up alarmId, status,
                // alarmReason and the work-order columns because this query selects them.
                alarmList = GetAlarm(dt, true);

            }
            catch (Exception ex)
            {
                rspn.say.errMsg = ex.Message;
                rspn.say.statusCode = "-201";
                return rspn;
            }
            rspn.say.statusCode = statusCode;
            rspn.say.errMsg = errMsg;
            rspn.getMe = alarmList;
            return rspn;

        }

        /// <summary>
        /// Builds the history query across two databases, with names read from a data dictionary
        /// group. The history table and station data are joined to maintenance events by station
        /// number and to the work-order status table by event number.
        /// </summary>
        public static string GetAlarmHistorySql(string area, string stationTypeName,
             string stationName, string startTime, string endTime, string sensorID, int alarmType, string info)
        {
            // Both entries are found by substring on their node names. A missing entry makes Find
            // return null and throws here.
            List<DataDict> dictList = WorkFlowSupport.getDataDict("平顶山数据库配置");
            string flowDbName = dictList.Find(item => item.NODENAME.Contains("业务数据库")).NODEVALUE;
            string scadaDbName = dictList.Find(item => item.NODENAME.Contains("scada数据库")).NODEVALUE;
            string id = "";
            // id collects optional columns that exist in the database, each ending with a comma so
            // it can precede b.Name in the select list.
            if(ScadaHelper.ExistField("SensorAlertHistory", DEFAULT_IDENTITY_NAME))
            {
                id = "a.ID,";
            }
            if (ScadaHelper.ExistField("SensorAlertHistory", "Status"))
            {
                id += "a.[Status],";
            }
            if (ScadaHelper.ExistField("SensorAlertHistory", "AlarmReason"))
            {
                id += "a.[AlarmReason],";
            }
            if (ScadaHelper.ExistField("Station", "StationNO"))
            {
                id += "c.StationNO,";
            }
            // The database names are placed directly before each table name, so each dictionary
            // value must already end in the separator a qualified name needs. Each station can
            // match several events, giving one row per linked work order.
            string sqlWhere = @"select 
                                    " + id + @" b.Name sensorName,a.sensorID,c.Name stationName,d.Name stationTypeName,a.StartTime lastTime,a.EndTime,a.Value lastValue,a.FirstValue,
                                    a.flag,b.mutation,g.Format,c.ID stationID,ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,c.X stationX,c.Y stationY,c.areaName
                                    , gd.[事件编号] eventCode,[工单编号] caseNo,gd.[事件名称],[流程名称] flowName, [活动名称] nodeName
                                from " + scadaDbName + @"SensorAlertHistory a 
                                left join " + scadaDbName + @"sensor b on a.sensorID = b.id
                                left join " + scadaDbName + @"Station c on b.stationID = c.ID
                                left join " + scadaDbName + @"StationType d on c.stationTypeID = d.ID
                                left join " + scadaDbName + @"sensorType f on f.ID = b.sensorTypeID
                                left join " + scadaDbName + @"DataKind g on f.DataKindID = g.ID

                                left join " + flowDbName + @"[巡检维修事件表] s on s.事件备注 = c.StationNO
	                            left join " + flowDbName + @"[工单流程状态表] gd on gd.事件编号 = s.事件编号

                                where 1=1";

            if (!string.IsNullOrEmpty(startTime))
                sqlWhere = sqlWhere + " and a.StartTime >= '" + SqlEscape(startTime) + "'";
            if (!string.IsNullOrEmpty(endTime))
                sqlWhere = sqlWhere + " and a.StartTime <= '" + SqlEscape(endTime) + "'";
            // A negative alarmType adds no flag filter. Zero and above match the stored flag
            // exactly.
            if (alarmType >= 0)
                sqlWhere += string.Format(" and a.Flag = {0}", alarmType);
            // Station types become an exact list, and sensor ID, area and device number each add
            // an equality or substring test.
            if (!string.IsNullOrEmpty(stationTypeName))
                sqlWhere = sqlWhere + " and d.Name in ('" + SqlEscape(stationTypeName).Replace(",", @"','") + "')";
            if (!string.IsNullOrEmpty(sensorID))
                sqlWhere = sqlWhere + " and b.ID = '" + SqlEscape(sensorID) + "'";
            if (!string.IsNullOrEmpty(stationName))
                sqlWhere = sqlWhere + " and c.Name like '%" + SqlEscape(stationName) + "%'";
            if (!string.IsNullOrEmpty(area))
                sqlWhere = sqlWhere + " and c.areaName = '" + SqlEscape(area) + "'";
            // info matches any part of the station number.
            if (!string.IsNullOrWhiteSpace(info))
            {
                sqlWhere = sqlWhere + " and c.StationNO like '%" + SqlEscape(info) + "%' ";
            }
            return sqlWhere;
        }
    }
}
