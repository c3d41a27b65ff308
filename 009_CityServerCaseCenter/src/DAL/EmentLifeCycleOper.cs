/*
 * Reads and maintains rows of 生命周期记录配置表, then uses them to assemble one device's record history
 * from business tables named in those rows. Each config row links a layer and a record kind (记录名称)
 * to a business table and field names. GetLifeCycleOfValve and GetHistroyOfValve find rows by
 * layer and query the named table for rows whose GIS编号 equals the device number; 养护记录 also joins a
 * task table found in 设备养护配置表. AutofillInspection seeds config rows from the feedback and
 * maintenance config tables. Values pass through SqlText and table or column names through
 * SqlName; deletes only set 是否删除.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.CaseCenter.Model;
using CityServer.MapServer;

namespace CityServer.CaseCenter.DAL
{
    /// <summary>
    /// 生命周期接口方法
    /// </summary>
    class EmentLifeCycleOper
    {

        #region 生命周期记录配置表
        /// <summary>
        /// 查询 所有生命周期记录配置表记录
        /// </summary>
        /// <param name="name">图层名称</param>
        /// <returns>配置记录</returns>
        public static Results<LayerConfig> GetLayerConfigs(string name)
        {
            // say starts as "0000" with an empty message and no branch below changes it, so a null
            // table returns that status with an empty getMe.
            Results<LayerConfig> results = new Results<LayerConfig>();
            results.say.statusCode = "0000";
            results.say.errMsg = "";
            // Rows with 是否删除 = 1 are skipped and a NULL flag counts as not deleted, matching the
            // soft delete in DelLayerConfigs; "where 1=1" lets the optional filter start with
            // "and".
            string sql = "select * from 生命周期记录配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1) ";
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Substring match: a name of "A" matches every 图层名称 containing A. SqlText only
                // doubles quotes, so % and _ in name still act as LIKE wildcards.
                sql += " and 图层名称 like '%" + SqlText(name) + "%' ";
            }
            // The null check below turns a missing table into an empty result rather than an error
            // status.
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql);
            if (table == null)
            {
                return results;
            }
            foreach (DataRow row in table.Rows)
            {
                LayerConfig layer = new LayerConfig();
                layer.ID = DBTool.ToInt(row["ID"]);
                layer.图层名称 = DBTool.ToString(row["图层名称"]);
                layer.记录名称 = DBTool.ToString(row["记录名称"]);
                layer.业务类型 = DBTool.ToString(row["业务类型"]);
                layer.业务主表 = DBTool.ToString(row["业务主表"]);
                layer.详情字段 = DBTool.ToString(row["详情字段"]);
                layer.摘要字段 = DBTool.ToString(row["摘要字段"]);
                // 操作人 and 操作时间 hold column names of the business table, not values;
                // GetLifeCycleOfValve reads entry times and operators from those columns.
                layer.操作人 = DBTool.ToString(row["操作人"]);
                layer.操作时间 = DBTool.ToString(row["操作时间"]);
                layer.描述 = DBTool.ToString(row["描述"]);
                results.getMe.Add(layer);
            }
            return results;
        }

        /// <summary>
        /// 新增图层记录配置
        /// </summary>
        /// <param name="config">图层信息</param>
        /// <returns></returns>
        internal static Status AddLayerConfig(LayerConfig config)
        {
            // The affected-row count from ExecuteNonQuery is discarded, so the returned Status is
            // the same however many rows were written.
            Status status = new Status();
            // 是否删除 is not written, so it stays NULL and the new row is visible to every read here.
            // A null property is concatenated as empty text and stored as '' rather than NULL.
            string sql = @"insert into [生命周期记录配置表]
                           (图层名称,记录名称,业务类型,业务主表,摘要字段,详情字段,操作人,操作时间,描述) values(
                             '" + SqlText(config.图层名称) + @"'
                            ,'" + SqlText(config.记录名称) + @"'
                            ,'" + SqlText(config.业务类型) + @"'
                            ,'" + SqlText(config.业务主表) + @"'
                            ,'" + SqlText(config.摘要字段) + @"'
                            ,'" + SqlText(config.详情字段) + @"'
                            ,'" + SqlText(config.操作人) + @"'
                            ,'" + SqlText(config.操作时间) + @"'
                            ,'" + SqlText(config.描述) + @"'
                            )";
            DataBaseHelper.ExecuteNonQuery(sql);
            return status;
        }

        /// <summary>
        /// 修改图层记录配置
        /// </summary>
        /// <param name="config">图层信息</param>
        /// <returns></returns>
        internal static Status UpdateLayerConfig(LayerConfig config)
        {
            Status status = new Status();
            // Overwrites every editable column of the row with this ID, so properties left null
            // become empty strings; ID is inserted unquoted. 是否删除 is untouched, so a soft-deleted
            // row stays hidden after an update.
            string sql = string.Format(@"update [生命周期记录配置表]
                            set 记录名称='{0}'
                            ,图层名称='{1}'
                            ,业务类型='{2}'
                            ,业务主表='{3}'
                            ,摘要字段='{4}'
                            ,详情字段='{5}'
                            ,操作人='{6}'
                            ,操作时间='{7}'
                            ,描述='{8}'
                            where ID={9}"
                            , SqlText(config.记录名称), SqlText(config.图层名称), SqlText(config.业务类型), SqlText(config.业务主表)
                            , SqlText(config.摘要字段), SqlText(config.详情字段), SqlText(config.操作人), SqlText(config.操作时间)
                            , SqlText(config.描述), config.ID);
            DataBaseHelper.ExecuteNonQuery(sql);
            return status;
        }

        /// <summary>
        /// 删除图层记录配置
        /// </summary>
        /// <param name="id">图层配置记录ID</param>
        /// <returns></returns>
        internal static Status DelLayerConfigs(string id)
        {
            Status status = new Status();
            // The row is kept and only flagged; every query in this class filters it out through
            // 是否删除.
            string sql = @"update [生命周期记录配置表] set 是否删除 = '1'
                            where ID='" + SqlText(id) + "'";
            DataBaseHelper.ExecuteNonQuery(sql);
            return status;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each quote: O'Brien
        /// becomes O''Brien. null stays null and becomes empty text when concatenated.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Bracket-quotes a possibly dotted name part by part: dbo.T becomes [dbo].[T] and a]b
        /// becomes [a]]b]. Parts are trimmed first; null returns null.
        /// </summary>
        private static string SqlName(string name)
        {
            if (name == null)
                return null;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // An already bracketed part is unwrapped and its ]] un-doubled first, so
                // re-quoting gives the same text instead of nesting brackets: [a]]b] becomes a]b,
                // then [a]]b] again.
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
        #endregion
        
        #region 生命周期记录查询
        /// <summary>
        /// Turns every 工单表配置表 table that has both GIS编号 and GIS图层 into a text/value pair and
        /// answers with JSON through ReturnText. Any exception gives success = false with the
        /// exception message in place of the list.
        /// </summary>
        public Message CM_Event_LoadLifeCycleTable()
        {
            CM_Table_AttachTableResult result = new CM_Table_AttachTableResult();

            try
            {
                List<Table> list = QueryEventTables();
                foreach (var table in list)
                {
                    CM_Table_AttachTableItem item = new CM_Table_AttachTableItem();
                    item.text = table.Name;
                    item.value = table.ID.ToString();
                    result.root.Add(item);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return ReturnText(result);
            }
            result.success = true;
            return ReturnText(result);
        }

        public static List<Table> QueryEventTables()
        {
            // Both columns are required; the COUNT test in QueryTablesNotInWithFields drops a
            // table that has only one of them.
            return QueryTablesNotInWithFields(new string[] { "GIS编号", "GIS图层" });
        }

        /// <summary>
        /// Depends on WebOperationContext.Current, which is set only while a WCF web HTTP request
        /// is being handled.
        /// </summary>
        public Message ReturnText(object resultObject)
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(resultObject);
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns 工单表配置表 rows whose 表名 names a table having every column in fieldNames, ordered by
        /// 表名. A null or empty array returns an empty list without opening a connection. clauseIn
        /// is inserted verbatim as the body of a NOT IN list, so it must already be comma-separated
        /// quoted names.
        /// </summary>
        public static List<Table> QueryTablesNotInWithFields(string[] fieldNames, string clauseIn = null)
        {
            List<Table> res = new List<Table>();
            if (fieldNames == null || fieldNames.Length < 1)
                return res;
            int count = fieldNames.Length;
            // Builds the IN list: {"GIS编号","GIS图层"} gives 'GIS编号','GIS图层'. Names are not escaped,
            // so they must not contain single quotes.
            string conditions = "'" + string.Join("','", fieldNames) + "'";
            // The using blocks close the connection and reader even when reading throws.
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "select * from 工单表配置表\n";
                    command.CommandText += "where exists (\n";
                    command.CommandText += "  select null from  (\n";
                    command.CommandText += "    select TABLE_NAME from information_schema.columns columns\n";
                    command.CommandText += "    where COLUMN_NAME in (" + conditions + ")\n";
                    if (!string.IsNullOrEmpty(clauseIn))
                        command.CommandText += "      and TABLE_NAME not in (" + clauseIn + ")\n";
                    command.CommandText += "    group by TABLE_NAME\n";
                    // information_schema.columns has one row per matching column, so a count equal
                    // to the number of names means the table has all of them. With two names, a
                    // table having only GIS编号 counts 1 and is dropped. A name repeated in
                    // fieldNames raises the required count, and then no table matches.
                    command.CommandText += "    having COUNT(COLUMN_NAME) = " + count + ") t\n";
                    // The outer EXISTS ties each qualifying table name back to 表名 in the config
                    // table.
                    command.CommandText += "  where 工单表配置表.表名 = t.TABLE_NAME)\n";
                    command.CommandText += "order by 表名\n";
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ID is read as a 64-bit value and narrowed with Convert.ToInt32,
                            // which throws OverflowException beyond int range. Convert.ToString
                            // turns DB nulls into empty strings.
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["表名"]),
                                Alias = Convert.ToString(reader["别名"]),
                                Style = Convert.ToString(reader["表格样式"]),
                                OfficeTmpl = Convert.ToString(reader["导出模板"]),
                                WebTmpl = Convert.ToString(reader["显示模板"]),
                                Interface = Convert.ToString(reader["接口配置"])
                            };
                            res.Add(table);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// One 工单表配置表 row. Equals compares Name ignoring case and Alias, OfficeTmpl, WebTmpl and
        /// Interface exactly; ID and Style are not compared.
        /// </summary>
        public class Table : IEquatable<Table>
        {
            public int ID = 0;
            public string Name;
            public string Alias;
            public string Style;
            public string OfficeTmpl;
            public string WebTmpl;
            public string Interface;

            public override string ToString()
            {
                return Name;
            }

            public bool Equals(Table other)
            {
                // CompareString treats null as empty, so a table whose Alias is null equals one
                // whose Alias is "".
                if (Utilties.CompareString(Name, other.Name, true) != 0)
                    return false;
                else if (Utilties.CompareString(Alias, other.Alias) != 0)
                    return false;
                else if (Utilties.CompareString(OfficeTmpl, other.OfficeTmpl) != 0)
                    return false;
                else if (Utilties.CompareString(WebTmpl, other.WebTmpl) != 0)
                    return false;
                else if (Utilties.CompareString(Interface, other.Interface) != 0)
                    return false;
                return true;
            }
        }
        public static class Utilties
        {
            /// <summary>
            /// Replaces null arguments with "" before calling string.Compare, so the result is 0
            /// when both are null or empty, negative when left sorts first, and positive otherwise.
            /// </summary>
            public static int CompareString(string left, string right, bool ignoreCase = false)
            {
                if (left == null)
                    left = "";
                if (right == null)
                    right = "";
                return string.Compare(left, right, ignoreCase);
            }
        }
        /// <summary>
        /// For each config row of the layer, picks a business table and record kind and turns that
        /// device's matching rows into LifeCycleModel entries. All entries are then sorted newest
        /// first. The first query that reports an error returns only its status and message, and
        /// the entries gathered so far are dropped.
        /// </summary>
        public Results<LifeCycleModel> GetLifeCycleOfValve(string No, string layerName)
        {
            Results<LifeCycleModel> result = new Results<LifeCycleModel>();
            string errMsg = "";
            try
            {
                List<LifeCycleModel> lstValves = new List<LifeCycleModel>();
                //根据图层名称查找该图层的配置信息(是一个循环的查询过程，通过记录名称查找该图层对应的两张表，分别查找记录信息)
                string sql = "select * from 生命周期记录配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1) and 图层名称 = '" + SqlText(layerName) + "' ";
                // Queries here report failure through errMsg, not exceptions; a non-empty message
                // stops the method with "0001".
                var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.statusCode = "0001";
                    result.say.errMsg = errMsg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    string strLCName = DBTool.ToString(row["记录名称"]);
                    string strBusinessTable = DBTool.ToString(row["业务主表"]);
                    string strDescription = DBTool.ToString(row["描述"]);
                    // 操作时间 and 操作人 hold column names of the business table (AutofillInspection
                    // writes 反馈时间 and 反馈人), used below for ordering and for each entry's time and
                    // operator.
                    string strTimeField = DBTool.ToString(row["操作时间"]);
                    string strOperatorField = DBTool.ToString(row["操作人"]);
                    string strRecordSQL = "";
                    //判断是否是养护（养护需要关联两个表）
                    //根据配置信息查询记录列表
                    string sqlEquipmentMaintenanceTaskTable = " select 设备任务表 from 设备养护配置表 where 设备台账表 = '" + SqlText(strBusinessTable) + "' ";//通过设备台账表找到对应的任务表
                    // Looked up for every config row, not only 养护记录. If it is empty, a 养护记录 row
                    // falls through to the generic branch below.
                    string strEquipmentMaintenanceTaskTable = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlEquipmentMaintenanceTaskTable, out errMsg));
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        result.say.statusCode = "y0003";
                        result.say.errMsg = errMsg;
                        return result;
                    }
                    // 巡检记录 ignores the configured field names and uses the fixed columns 反馈时间 and
                    // 反馈人 when the table has them.
                    if (strLCName == "巡检记录")
                    {
                        bool isTime = false, isName = false;
                        strRecordSQL = "select * from " + SqlName(strBusinessTable) + " where GIS编号='" + SqlText(No) + "' ";
                        // The ordering and time value are added only if the column exists, so a
                        // table without 反馈时间 gives entries with an empty 操作时间, which sort last.
                        if (DataBaseHelper.ExistColumn(strBusinessTable, "反馈时间", out errMsg))
                        {
                            strRecordSQL += " order by 反馈时间 desc";
                            isTime = true;
                        }
                        if (DataBaseHelper.ExistColumn(strBusinessTable, "反馈人", out errMsg))
                        {
                            isName = true;
                        }
                        DataTable dtRecord = DataBaseHelper.ExecuteDataTable(strRecordSQL, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            result.say.statusCode = "0002";
                            result.say.errMsg = errMsg;
                            return result;
                        }
                        foreach (DataRow rowRC in dtRecord.Rows)
                        {
                            LifeCycleModel lcModel = new LifeCycleModel
                            {
                                ID = "",
                                业务类型 = layerName,
                                设备ID = DBTool.ToString(rowRC["GIS编号"]),
                                设备名称 = DBTool.ToString(rowRC["GIS编号"]),
                                操作类型 = "巡检",
                                操作时间 = isTime ? DBTool.ToDateString(rowRC[ "反馈时间" ]) : "",
                                操作人 = isName ? DBTool.ToString(rowRC["反馈人"]) : "",
                                操作描述 = strDescription,
                                上报时间 = "",
                            };
                            lstValves.Add(lcModel);
                        }
                    }
                    else if (strLCName == "养护记录" && !string.IsNullOrWhiteSpace(strEquipmentMaintenanceTaskTable))
                    {
                        // Joins each plan row t to its tasks t1 on t1.计划ID = t.ID, so one plan
                        // yields one entry per task; 完成时间 and 任务养护人 come from the joined columns.
                        strRecordSQL = "select t.*,t1.* from " + SqlName(strBusinessTable) + " t join " + SqlName(strEquipmentMaintenanceTaskTable) + " t1 on t.ID=t1.计划ID where t.GIS编号='" + SqlText(No) + "' order by 完成时间 desc ";
                        DataTable dtRecord = DataBaseHelper.ExecuteDataTable(strRecordSQL, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            result.say.statusCode = "0003";
                            result.say.errMsg = errMsg;
                            return result;
                        }
                        foreach (DataRow rowRC in dtRecord.Rows)
                        {
                            LifeCycleModel lcModel = new LifeCycleModel
                            {
                                ID = "",
                                业务类型 = layerName,
                                设备ID = DBTool.ToString(rowRC["GIS编号"]),
                                设备名称 = DBTool.ToString(rowRC["GIS编号"]),
                                操作类型 = "养护",
                                操作时间 = DBTool.ToDateString((rowRC["完成时间"])),
                                操作人 = DBTool.ToString(rowRC["任务养护人"]),
                                操作描述 = strDescription,
                                上报时间 = "",
                            };
                            lstValves.Add(lcModel);
                        }
                    }
                    else
                    {
                        bool isTime = false, isName = false;
                        // Any other 记录名称, and 养护记录 without a task table, reads the business table
                        // directly, with the kind name itself as 操作类型.
                        strRecordSQL = "select * from " + SqlName(strBusinessTable) + " where GIS编号='" + SqlText(No) + "' ";
                        if (!string.IsNullOrWhiteSpace(strTimeField))
                        {
                            // The WHERE text already ends in a space, so no separator is needed
                            // before "order by"; the configured column is bracket-quoted by
                            // SqlName.
                            strRecordSQL += "order by " + SqlName(strTimeField) + " desc";
                            isTime = true;
                        }
                        // A blank operator field leaves 操作人 empty. A configured field that the
                        // table lacks makes rowRC[...] throw, which ends in the catch with
                        // "e0001".
                        if (!string.IsNullOrWhiteSpace(strOperatorField))
                        {
                            isName = true;
                        }
                        DataTable dtRecord = DataBaseHelper.ExecuteDataTable(strRecordSQL, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            result.say.statusCode = "0004";
                            result.say.errMsg = errMsg;
                            return result;
                        }
                        foreach (DataRow rowRC in dtRecord.Rows)
                        {
                            LifeCycleModel lcModel = new LifeCycleModel
                            {
                                ID = "",
                                业务类型 = layerName,
                                设备ID = DBTool.ToString(rowRC["GIS编号"]),
                                设备名称 = DBTool.ToString(rowRC["GIS编号"]),
                                操作类型 = strLCName,
                                操作时间 = isTime ? DBTool.ToDateString(rowRC[strTimeField]) : "",
                                操作人 = isName ? DBTool.ToString(rowRC[strOperatorField]) : "",
                                操作描述 = strDescription,
                                上报时间 = "",
                            };
                            lstValves.Add(lcModel);
                        }
                    }
                }
                //遍历完成之后将集合对象按照操作时间进行排序
                List<LifeCycleModel> lstSorted = lstValves.FindAll(item => !string.IsNullOrWhiteSpace(item.操作时间));
                // DateTime.Parse throws on a time string it cannot read, which sends the whole
                // call to the catch with "e0001".
                lstSorted.Sort((x, y) => DateTime.Parse(y.操作时间).CompareTo(DateTime.Parse(x.操作时间)));
                lstSorted.AddRange(lstValves.FindAll(item => string.IsNullOrWhiteSpace(item.操作时间)));
                result.getMe = lstSorted;
            }
            catch (Exception ex)
            {
                // Every exception ends here with getMe still empty, because it is assigned only
                // after sorting succeeds.
                result.say.statusCode = "e0001";
                result.say.errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region 生命周期单一信息查询
        /// <summary>
        /// Returns each business-table row of one device and record kind as a JSON string. Each
        /// string holds ID and the columns listed in 摘要字段, plus 任务养护人 and 完成时间 for 养护记录 when a task
        /// table exists.
        /// </summary>
        public Results<string> GetHistroyOfValve(string No, string layerName, string type)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            try
            {
                // 根据图层名查找配置表，获取详情和摘要的字段名称，业务主表名称
                string sql1 = "select 摘要字段 from 生命周期记录配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1) and 图层名称 = '" + SqlText(layerName) + "' and 记录名称 = '" + SqlText(type) + "' ";
                string sql2 = "select 业务主表 from 生命周期记录配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1) and 图层名称 = '" + SqlText(layerName) + "' and 记录名称 = '" + SqlText(type) + "' ";
                string sqlBRFields = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql1, out errMsg));
                string sqlBRTable = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql2, out errMsg));
                // 摘要字段 is a comma list such as GIS编号,GIS图层,备注, the value AutofillInspection
                // writes. Each name must be a column of the queried rows, or row[...] throws and
                // the catch returns "0002". Spaces after commas stay part of the name.
                string[] arrFields = sqlBRFields.Split(',');
                string sql3 = "select 设备任务表 from 设备养护配置表 where 设备台账表 = '" + SqlText(sqlBRTable) + "' ";
                string sqlTaTable = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql3, out errMsg));
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "yh0001";
                    return result;
                }
                string sqlHistroy = "";
                // The same condition is tested again in the row loop; the two must stay in step,
                // because only the join supplies 任务养护人 and 完成时间.
                if (type == "养护记录" && !string.IsNullOrWhiteSpace(sqlTaTable))
                {
                    sqlHistroy = "select t.*,t1.* from " + SqlName(sqlBRTable) + "  t join " + SqlName(sqlTaTable) + " t1 on t.ID=t1.计划ID where t.GIS编号='" + SqlText(No) + "' order by 完成时间 desc";
                }
                else
                {
                    // Unlike the join branch, this query has no ORDER BY, so rows come back in
                    // whatever order the database returns.
                    sqlHistroy = "select * from " + SqlName(sqlBRTable) + " where 1=1 and GIS编号 = '" + SqlText(No) + "' ";
                }
                DataTable dtHistroy = DataBaseHelper.ExecuteDataTable(sqlHistroy, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "0001";
                    return result;
                }
                foreach (DataRow row in dtHistroy.Rows)
                {
                    Newtonsoft.Json.Linq.JObject valve = new Newtonsoft.Json.Linq.JObject();
                    valve["ID"] = DBTool.ToString(row["ID"]);
                    if (type == "养护记录" && !string.IsNullOrWhiteSpace(sqlTaTable))
                    {
                        valve["任务养护人"] = DBTool.ToString(row["任务养护人"]);
                        valve["完成时间"] = DBTool.ToDateString(row["完成时间"]);
                    }
                    for (int i = 0; i < arrFields.Length; i++)
                    {
                        // A name repeated in 摘要字段 overwrites the same JSON key. A field named ID
                        // overwrites the key set above with the same value.
                        valve[arrFields[i]] = DBTool.ToString(row[arrFields[i]]);
                    }
                    // JObject.ToString produces indented JSON text, so each list item is a
                    // formatted object string, not a nested object.
                    result.getMe.Add(valve.ToString());
                }
                return result;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "0002";
                result.say.errMsg = ex.Message;
                return result;
            }

        }
        #endregion

        #region 初始化图层配置写入配置表（只执行一次）
        /// <summary>
        /// Seeds 生命周期记录配置表 with a 巡检记录 row for each distinct layer and feedback-table pair, and a
        /// 养护记录 row for each layer listed in 设备养护配置表. Each insert is guarded by IF NOT EXISTS over
        /// non-deleted rows, so a rerun adds nothing, but a soft-deleted config is created again.
        /// The first failing insert stops the run and keeps the rows already written.
        /// </summary>
        public Status AutofillInspection(bool isAll = false)
        {
            Status result = new Status();
            string errMsg = "";
            //1、获取巡检图层列表,并将巡检配置写入配置表
            //巡检图层是从工单设备反馈配置表中获取的
            string sql = "select distinct GIS图层, 反馈表名 from 工单设备反馈配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1) ";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow v in dt.Rows)
            {
                string switchingEquipment = DBTool.ToString(v["GIS图层"]);
                string businessTable = DBTool.ToString(v["反馈表名"]);
                // Stores the column names 反馈时间 and 反馈人 in 操作时间 and 操作人 and a summary list in 摘要字段.
                // GetHistroyOfValve reads 摘要字段, while the 巡检记录 branch of GetLifeCycleOfValve reads
                // 反馈时间 and 反馈人 directly.
                string sqlInsert = "if not exists(select 1 from 生命周期记录配置表 where 图层名称 = '" + SqlText(switchingEquipment) + "' and 记录名称 = '巡检记录' and 业务主表 = '" + SqlText(businessTable) + "' and (是否删除 is NULL or 是否删除 <> 1 ))  "
                    + " INSERT INTO 生命周期记录配置表 (图层名称,记录名称,业务主表,摘要字段,操作时间,操作人,描述)"
                    + " VALUES('" + SqlText(switchingEquipment) + "',"
                    + " '巡检记录',"
                    + "'" + SqlText(businessTable) + "', "
                    + "'" + "GIS编号,GIS图层,备注,反馈人,反馈时间" + "',"
                    + "'" + "反馈时间" + "',"
                    + "'" + "反馈人" + "',"
                    + "'" + "巡检" + SqlText(switchingEquipment) + "')";
                int res = DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "0002";
                    return result;
                }
            }
            // 巡检图层写入配置表结束

            //2、获取养护图层配置表并写入配置表
            string sql2 = " select 设备台账表, GIS图层 from 设备养护配置表 where 1=1 and (GIS图层 <> '' and GIS图层 is not null) ";
            DataTable dtMainTable = DataBaseHelper.ExecuteDataTable(sql2);
            foreach (DataRow row in dtMainTable.Rows)
            {
                string layerName = DBTool.ToString(row["GIS图层"]);
                string gisTable = DBTool.ToString(row["设备台账表"]);
                // GIS图层 may list several layers separated by commas: "A,B" gives two 养护记录 rows
                // sharing one 设备台账表. Names are not trimmed, so "A, B" yields a layer named " B".
                string[] layerNames = layerName.Split(',');
                for (int i = 0; i < layerNames.Length; i++)
                {//遍历图层名称只有一条配置，所以添加一个判断
                    string sqlInsert2 = "";
                    // No 操作时间 or 操作人 is written; 养护记录 reads take the time and operator from the
                    // joined task table instead.
                    sqlInsert2 = "if not exists(select 1 from 生命周期记录配置表 where 图层名称 = '" + SqlText(layerNames[i]) + "' and 记录名称 = '养护记录' and 业务主表 = '" + SqlText(gisTable) + "' and (是否删除 is NULL or 是否删除 <> 1 ))  "
                    + " INSERT INTO 生命周期记录配置表 (图层名称,记录名称,业务主表,摘要字段,描述)"
                    + " VALUES('" + SqlText(layerNames[i]) + "',"
                    + " '养护记录',"
                    + "'" + SqlText(gisTable) + "', "
                    + "'" + "GIS编号,GIS图层,备注" + "',"
                    + "'" + "养护" + SqlText(layerNames[i]) + "')";
                    int res2 = DataBaseHelper.ExecuteNonQuery(sqlInsert2, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        result.errMsg = errMsg;
                        result.statusCode = "0001";
                        return result;
                    }
                }
            }
            //需要初始化的图层全部执行完就返回	
            return result;
        }
        #endregion
    }
}
