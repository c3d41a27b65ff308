/*
 * Reads and writes the work-order configuration held in SQL Server: which feedback tables are
 * configured, the per-column field settings of each form table, and the event-type rows. Every
 * method opens its own connection from ConnectionStringManager.WorkflowConnectionString, binds
 * values through AddSqlParameter, and maps the rows into Table, Field or EventType objects; no
 * other state is shared. The field readers join 工单表字段配置表 with information_schema.columns, so the
 * StoreType they return is the live column type, such as "nvarchar(50)", and not the stored
 * category. On write, SimplizeStoreType turns that back into a category such as "文本". AddField and
 * AddEventType insert a row, read back the new identity, and return it re-read through GetField or
 * GetEventType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.MobileCache;
using System.Data.OracleClient;
using System.Data;

namespace CityServer.OMS.CaseManager
{
    public static partial class Access
    {
        #region 表

        /// <summary>
        /// Lists the maintenance-feedback tables named in 设备养护反馈配置表; filter is passed on unchanged
        /// together with the name query.
        /// </summary>
        public static List<Table> QueryConfiguredCuringFeedbackTables(string filter)
        {
            // The column is aliased 表名 in the SQL handed to QueryTablesIn.
            return QueryTablesIn("select 设备反馈表 表名 from 设备养护反馈配置表", filter);
        }

        /// <summary>
        /// Finds tables not yet in 设备养护反馈配置表; the field-name array {"反馈详情"} and the distinct list
        /// of configured table names are the two inputs to QueryTablesNotInWithFields.
        /// </summary>
        public static List<Table> QueryUnconfiguredCuringFeedbackTables()
        {
            return QueryTablesNotInWithFields(new string[] { "反馈详情" }, "select distinct 设备反馈表 from 设备养护反馈配置表");
        }

        /// <summary>
        /// Patrol feedback tables come from 工单设备反馈配置表; rows whose 是否删除 is NULL or anything other
        /// than 1 count as live, so a NULL flag is not treated as deleted.
        /// </summary>
        public static List<Table> QueryConfiguredPatrolFeedbackTables(string filter)
        {
            return QueryTablesIn("select 反馈表名 表名 from 工单设备反馈配置表 where 是否删除 is null or 是否删除 <> 1 ",filter);
        }

        #endregion

        #region 字段

        /// <summary>
        /// 增加字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="field"></param>
        /// <returns>返回新建的字段，重新读取一次数据库确保设置正确</returns>
        public static Field AddField(string tableName, Field field)
        {
            // Receives the identity of the inserted row; it is used only after the connection is
            // closed, to re-read the field.
            int fieldId;
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // One batch of INSERT plus SELECT SCOPE_IDENTITY(), so the identity comes from
                    // this insert in this scope and not from a trigger or another session.
                    cmd.CommandText = "insert into 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 单位, 配置信息\n";
                    cmd.CommandText += "  , 预设值, 横跨距, 纵跨距, 只读, 验证规则, 可否补正, 显示顺序, 同步到事件\n";
                    cmd.CommandText += "  , 触发异常值, 触发事件, 触发事件字段集)\n";
                    cmd.CommandText += "values (@表名, @字段名, @别名, @界面分组, @类型, @形态, @单位, @配置信息\n";
                    cmd.CommandText += "  , @预设值, @横跨距, @纵跨距, @只读, @验证规则, @可否补正, @显示顺序, @同步到事件\n";
                    cmd.CommandText += "  , @触发异常值, @触发事件, @触发事件字段集)\n";
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    AddSqlParameter(cmd, "@表名", tableName);
                    AddSqlParameter(cmd, "@字段名", field.Name);
                    AddSqlParameter(cmd, "@别名", field.Alias);
                    AddSqlParameter(cmd, "@界面分组", field.Group);
                    // The stored 类型 is only the simplified category, e.g. "nvarchar(50)" is stored
                    // as "文本". StoreType must not be null here, because SimplizeStoreType calls
                    // IndexOf on it.
                    AddSqlParameter(cmd, "@类型", SimplizeStoreType(field.StoreType));
                    AddSqlParameter(cmd, "@形态", field.Shape);
                    AddSqlParameter(cmd, "@单位", field.Unit);
                    AddSqlParameter(cmd, "@配置信息", field.Config);
                    AddSqlParameter(cmd, "@预设值", field.Preset);
                    AddSqlParameter(cmd, "@横跨距", field.ColSpan);
                    AddSqlParameter(cmd, "@纵跨距", field.RowSpan);
                    // Booleans are written as 1/0; GetField turns them back with
                    // Convert.ToBoolean.
                    AddSqlParameter(cmd, "@只读", field.ReadOnly ? 1 : 0);
                    AddSqlParameter(cmd, "@验证规则", field.ValidationRule);
                    AddSqlParameter(cmd, "@可否补正", field.EditableLater ? 1 : 0);
                    AddSqlParameter(cmd, "@显示顺序", field.Order);
                    AddSqlParameter(cmd, "@同步到事件", field.SyncEvent);
                    AddSqlParameter(cmd, "@触发异常值", field.ExceptionValue);
                    AddSqlParameter(cmd, "@触发事件", field.ExceptionEvent);
                    AddSqlParameter(cmd, "@触发事件字段集", field.ExceptionEventFields);
                    // ExecuteScalar returns the SCOPE_IDENTITY value (a numeric), which is
                    // narrowed to int; GetField reads ID as Int64 and narrows it the same way.
                    fieldId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }

            // The field is re-read, so the caller gets the live column type from
            // information_schema in StoreType ("字段不存在" if the column is absent) and not the
            // category just stored.
            return GetField(fieldId);
        }

        /// <summary>
        /// Returns the configuration row with the given ID, or null if there is none; the join
        /// fills in the physical type of the matching column.
        /// </summary>
        public static Field GetField(int fieldId)
        {
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // A left join keeps the configuration row even when 表名/字段名 match no real
                    // column; DATA_TYPE is then NULL and drives the marker below.
                    cmd.CommandText = "select 工单表字段配置表.*, information_schema.columns.DATA_TYPE, information_schema.columns.CHARACTER_MAXIMUM_LENGTH from 工单表字段配置表\n";
                    cmd.CommandText += "  left join information_schema.columns on 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                    cmd.CommandText += "  where ID = @ID";
                    AddSqlParameter(cmd, "@ID", fieldId);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is used: the method returns inside the loop, and it
                        // falls through to null when no row matches.
                        while (reader.Read())
                        {
                            // ID is read with GetInt64, so the ID column must be bigint, or
                            // GetInt64 throws. Text columns go through Convert.ToString, which
                            // turns DBNull into an empty string.
                            Field field = new Field
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["字段名"]),
                                Alias = Convert.ToString(reader["别名"]),
                                Group = Convert.ToString(reader["界面分组"]),
                                StoreType = Convert.ToString(reader["类型"]),
                                Shape = Convert.ToString(reader["形态"]),
                                Unit = Convert.ToString(reader["单位"]),
                                Config = Convert.ToString(reader["配置信息"]),
                                Preset = Convert.ToString(reader["预设值"]),
                                ValidationRule = Convert.ToString(reader["验证规则"]),
                                ExceptionValue = Convert.ToString(reader["触发异常值"]),
                                ExceptionEvent = Convert.ToString(reader["触发事件"]),
                                ExceptionEventFields = Convert.ToString(reader["触发事件字段集"]),
                            };

                            // The stored category in 类型 is replaced by the real column type
                            // whenever the column exists.
                            if (reader["DATA_TYPE"] != DBNull.Value)
                            {
                                field.StoreType = Convert.ToString(reader["DATA_TYPE"]);
                                // Only types containing "var" get a length suffix, e.g. "nvarchar"
                                // with length 50 becomes "nvarchar(50)". For nvarchar(max), SQL
                                // Server reports -1, giving "nvarchar(-1)" here; only QueryFields
                                // rewrites that case.
                                if (field.StoreType.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                    field.StoreType = string.Format("{0}({1})", field.StoreType, reader["CHARACTER_MAXIMUM_LENGTH"]);
                            }
                            else
                            {
                                // Marks a configuration row whose column no longer exists in the
                                // table. QueryFields and QueryAllFields use "缺少字段" for the same
                                // case, so callers testing the marker must handle both strings.
                                field.StoreType = "字段不存在";
                            }

                            // Numeric and boolean columns are assigned only when not NULL, so a
                            // NULL leaves whatever default Field gives them.
                            if (reader["纵跨距"] != DBNull.Value)
                                field.RowSpan = Convert.ToInt32(reader["纵跨距"]);
                            if (reader["横跨距"] != DBNull.Value)
                                field.ColSpan = Convert.ToInt32(reader["横跨距"]);
                            if (reader["只读"] != DBNull.Value)
                                field.ReadOnly = Convert.ToBoolean(reader["只读"]);
                            if (reader["可否补正"] != DBNull.Value)
                                field.EditableLater = Convert.ToBoolean(reader["可否补正"]);
                            if (reader["同步到事件"] != DBNull.Value)
                                field.SyncEvent = Convert.ToInt32(reader["同步到事件"]);
                            if (reader["显示顺序"] != DBNull.Value)
                                field.Order = Convert.ToInt32(reader["显示顺序"]);

                            return field;
                        }
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// 修改字段
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool UpdateField(Field field)
        {
            // Overwrites every configurable column of the row with field.ID. It returns true only
            // if at least one row was updated, so an unknown ID gives false.
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "update 工单表字段配置表\n";
                    cmd.CommandText += "set 字段名 = @字段名\n";
                    cmd.CommandText += ", 别名 = @别名\n";
                    cmd.CommandText += ", 界面分组 = @界面分组\n";
                    // 类型 is part of the SET list only when StoreType has text. A blank StoreType
                    // leaves the stored category unchanged, and this guard also keeps a null
                    // StoreType from reaching SimplizeStoreType.
                    if (!string.IsNullOrWhiteSpace(field.StoreType))
                    {
                        cmd.CommandText += ", 类型 = @类型\n";
                        // A live type read back by GetField, e.g. "varchar(200)", is simplified
                        // again to "文本" before storing. A marker such as "缺少字段" is not in the
                        // switch and also becomes "文本".
                        AddSqlParameter(cmd, "@类型",  SimplizeStoreType(field.StoreType));
                    }
                    cmd.CommandText += ", 形态 = @形态\n";
                    cmd.CommandText += ", 单位 = @单位\n";
                    cmd.CommandText += ", 配置信息 = @配置信息\n";
                    cmd.CommandText += ", 预设值 = @预设值\n";
                    cmd.CommandText += ", 横跨距 = @横跨距\n";
                    cmd.CommandText += ", 纵跨距 = @纵跨距\n";
                    cmd.CommandText += ", 只读 = @只读\n";
                    cmd.CommandText += ", 验证规则 = @验证规则\n";
                    cmd.CommandText += ", 可否补正 = @可否补正\n";
                    cmd.CommandText += ", 显示顺序 = @显示顺序\n";
                    cmd.CommandText += ", 同步到事件 = @同步到事件\n";
                    cmd.CommandText += ", 触发异常值 = @触发异常值\n";
                    cmd.CommandText += ", 触发事件 = @触发事件\n";
                    cmd.CommandText += ", 触发事件字段集 = @触发事件字段集\n";
                    // The WHERE clause follows the optional 类型 line, so the SET list stays valid
                    // SQL whether or not that line was added.
                    cmd.CommandText += "where ID = @ID";
                    AddSqlParameter(cmd, "@ID", field.ID);
                    AddSqlParameter(cmd, "@字段名", field.Name);
                    AddSqlParameter(cmd, "@别名", field.Alias);
                    AddSqlParameter(cmd, "@界面分组", field.Group);
                    AddSqlParameter(cmd, "@形态", field.Shape);
                    AddSqlParameter(cmd, "@单位", field.Unit);
                    AddSqlParameter(cmd, "@配置信息", field.Config);
                    AddSqlParameter(cmd, "@预设值", field.Preset);
                    AddSqlParameter(cmd, "@横跨距", field.ColSpan);
                    AddSqlParameter(cmd, "@纵跨距", field.RowSpan);
                    AddSqlParameter(cmd, "@只读", field.ReadOnly ? 1 : 0);
                    AddSqlParameter(cmd, "@验证规则", field.ValidationRule);
                    AddSqlParameter(cmd, "@可否补正", field.EditableLater ? 1 : 0);
                    AddSqlParameter(cmd, "@显示顺序", field.Order);
                    AddSqlParameter(cmd, "@同步到事件", field.SyncEvent);
                    AddSqlParameter(cmd, "@触发异常值", field.ExceptionValue);
                    AddSqlParameter(cmd, "@触发事件", field.ExceptionEvent);
                    AddSqlParameter(cmd, "@触发事件字段集", field.ExceptionEventFields);
                    // Success means rows affected > 0; updating to identical values still counts,
                    // because SQL Server reports matched rows.
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// Deletes one configuration row by ID and reports whether a row was removed. The physical
        /// column in the data table is not touched.
        /// </summary>
        public static bool RemoveField(int fieldId)
        {
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // fieldId is an int, so formatting it into the SQL can only produce a number.
                    cmd.CommandText = string.Format("delete from 工单表字段配置表 where ID = {0}", fieldId);
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 获取已配置字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static List<Field> QueryFields(string tableName)
        {
            // Returns every configured field of tableName in display order; an unknown table gives
            // an empty list, not null.
            var list = new List<Field>();
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "select 工单表字段配置表.*, information_schema.columns.DATA_TYPE, information_schema.columns.CHARACTER_MAXIMUM_LENGTH from 工单表字段配置表\n";
                    cmd.CommandText += "  left join information_schema.columns on 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                    cmd.CommandText += "  where 表名 = @表名\n";
                    // Sorts by 显示顺序; rows with NULL order sort first in SQL Server ascending
                    // order.
                    cmd.CommandText += "order by 显示顺序";
                    AddSqlParameter(cmd, "@表名", tableName);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Same mapping as GetField; ID must be bigint for GetInt64.
                            Field field = new Field
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["字段名"]),
                                Alias = Convert.ToString(reader["别名"]),
                                Group = Convert.ToString(reader["界面分组"]),
                                StoreType = Convert.ToString(reader["类型"]),
                                Shape = Convert.ToString(reader["形态"]),
                                Unit = Convert.ToString(reader["单位"]),
                                Config = Convert.ToString(reader["配置信息"]),
                                Preset = Convert.ToString(reader["预设值"]),
                                ValidationRule = Convert.ToString(reader["验证规则"]),
                                ExceptionValue = Convert.ToString(reader["触发异常值"]),
                                ExceptionEvent = Convert.ToString(reader["触发事件"]),
                                ExceptionEventFields = Convert.ToString(reader["触发事件字段集"]),
                            };

                            // The live column type replaces the stored category, as in GetField.
                            if (reader["DATA_TYPE"] != DBNull.Value)
                            {
                                field.StoreType = Convert.ToString(reader["DATA_TYPE"]);
                                if (field.StoreType.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                    field.StoreType = string.Format("{0}({1})", field.StoreType, reader["CHARACTER_MAXIMUM_LENGTH"]);
                                // Max-length types report length -1. After the suffix step, e.g.
                                // "nvarchar(-1)", the value is replaced with "varchar(MAX)",
                                // whatever the base type was.
                                if (reader["CHARACTER_MAXIMUM_LENGTH"].ToString()=="-1")
                                    field.StoreType = "varchar(MAX)";
                            }
                            else
                            {
                                // Marker for a configured field whose column is gone from the
                                // table.
                                field.StoreType = "缺少字段";
                            }

                            

                            if (reader["纵跨距"] != DBNull.Value)
                                field.RowSpan = Convert.ToInt32(reader["纵跨距"]);
                            if (reader["横跨距"] != DBNull.Value)
                                field.ColSpan = Convert.ToInt32(reader["横跨距"]);
                            if (reader["只读"] != DBNull.Value)
                                field.ReadOnly = Convert.ToBoolean(reader["只读"]);
                            if (reader["可否补正"] != DBNull.Value)
                                field.EditableLater = Convert.ToBoolean(reader["可否补正"]);
                            if (reader["同步到事件"] != DBNull.Value)
                                field.SyncEvent = Convert.ToInt32(reader["同步到事件"]);
                            if (reader["显示顺序"] != DBNull.Value)
                                field.Order = Convert.ToInt32(reader["显示顺序"]);

                            // Each configuration row gives one Field, including rows whose column
                            // is missing.
                            list.Add(field);
                        }
                    }
                }

            }

            return list;
        }

        /// <summary>
        /// 获取数据表中未配置的字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static List<Field> QueryUnattachedFields(string tableName)
        {
            // Lists the real columns of tableName that have no configuration row yet, with default
            // settings suggested from each column's SQL type.
            var list = new List<Field>();

            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // The query starts from information_schema.columns, so every column appears
                    // once, joined to its configuration row when there is one.
                    cmd.CommandText = "select information_schema.columns.COLUMN_NAME\n";
                    cmd.CommandText += "  , information_schema.columns.DATA_TYPE\n";
                    cmd.CommandText += "  , information_schema.columns.CHARACTER_MAXIMUM_LENGTH\n";
                    cmd.CommandText += "  , 工单表字段配置表.*\n";
                    cmd.CommandText += "from information_schema.columns\n";
                    cmd.CommandText += "  left join 工单表字段配置表\n";
                    cmd.CommandText += "    on information_schema.columns.TABLE_NAME = 工单表字段配置表.表名\n";
                    cmd.CommandText += "    and information_schema.columns.COLUMN_NAME = 工单表字段配置表.字段名\n";
                    cmd.CommandText += "where information_schema.columns.TABLE_NAME = @表名\n";
                    cmd.CommandText += "order by information_schema.columns.COLUMN_NAME\n";
                    AddSqlParameter(cmd, "@表名", tableName);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A non-NULL ID means the column is already configured, so it is
                            // skipped and only unconfigured columns are returned.
                            if (reader["ID"] != DBNull.Value)
                            {
                                continue;
                            }

                            Field field = new Field
                            {
                                Name = Convert.ToString(reader["COLUMN_NAME"]),
                            };

                            // Defaults for a new field: the column name doubles as alias and the
                            // shape starts as "文本" unless the switch below changes it.
                            field.Alias = field.Name;
                            field.Shape = "文本";
                            field.StoreType = Convert.ToString(reader["DATA_TYPE"]);
                            // The shape is chosen from the raw DATA_TYPE before any length suffix
                            // is added. For example, "datetime2" gives "时间", "date" gives "日期" and
                            // "time" gives "仅时间".
                            switch (field.StoreType)
                            {
                                case "date":
                                    field.Shape = "日期";
                                    break;
                                case "datetime":
                                case "datetime2":
                                case "smalldatetime":
                                case "timestamp":
                                    field.Shape = "时间";
                                    break;
                                case "time":
                                    field.Shape = "仅时间";
                                    break;
                                case "tinyint":
                                case "smallint":
                                case "int":
                                case "bigint":
                                case "real":
                                case "decimal":
                                case "float":
                                case "bit":
                                    // Numeric and bit columns keep the "文本" shape but get the
                                    // "number" validation rule; types not listed keep no rule.
                                    field.ValidationRule = "number";
                                    break;
                            }

                            // Adds the length for var types, e.g. "varchar" with 100 gives
                            // "varchar(100)"; the ID is left unset because no configuration row
                            // exists yet.
                            if (field.StoreType.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                field.StoreType = string.Format("{0}({1})", field.StoreType, reader["CHARACTER_MAXIMUM_LENGTH"]);

                            list.Add(field);
                        }
                    }
                }

            }

            return list;
        }

        public static List<Field> QueryAllFields(string tableName)
        {
            // Merges real columns and configuration rows for tableName: configured fields carry
            // their settings, and unconfigured columns come back with only name, alias and type.
            var list = new List<Field>();

            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "select information_schema.columns.COLUMN_NAME\n";
                    cmd.CommandText += "  , information_schema.columns.DATA_TYPE\n";
                    cmd.CommandText += "  , information_schema.columns.CHARACTER_MAXIMUM_LENGTH\n";
                    cmd.CommandText += "  , 工单表字段配置表.*\n";
                    cmd.CommandText += "from information_schema.columns\n";
                    // A full join keeps both kinds of orphan: columns with no configuration row,
                    // and configuration rows whose column no longer exists.
                    cmd.CommandText += "  full join 工单表字段配置表\n";
                    cmd.CommandText += "    on information_schema.columns.TABLE_NAME = 工单表字段配置表.表名\n";
                    cmd.CommandText += "    and information_schema.columns.COLUMN_NAME = 工单表字段配置表.字段名\n";
                    // The OR is needed because each side of a full-join orphan has NULLs on the
                    // other side. A column-only row matches on TABLE_NAME, and a
                    // configuration-only row matches on 表名.
                    cmd.CommandText += "where information_schema.columns.TABLE_NAME = @表名\n";
                    cmd.CommandText += "  or 工单表字段配置表.表名 = @表名\n";
                    // Configuration rows without a live column have NULL COLUMN_NAME, so they sort
                    // ahead of the real columns.
                    cmd.CommandText += "order by information_schema.columns.COLUMN_NAME\n";
                    AddSqlParameter(cmd, "@表名", tableName);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Field field;
                            // The ID from the configuration table decides which mapping is used: a
                            // non-NULL ID means a configured field.
                            if (reader["ID"] != DBNull.Value)
                            {
                                field = new Field
                                {
                                    ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                    Name = Convert.ToString(reader["字段名"]),
                                    Alias = Convert.ToString(reader["别名"]),
                                    Group = Convert.ToString(reader["界面分组"]),
                                    StoreType = Convert.ToString(reader["类型"]),
                                    Shape = Convert.ToString(reader["形态"]),
                                    Unit = Convert.ToString(reader["单位"]),
                                    Config = Convert.ToString(reader["配置信息"]),
                                    Preset = Convert.ToString(reader["预设值"]),
                                    ValidationRule = Convert.ToString(reader["验证规则"]),
                                    ExceptionValue = Convert.ToString(reader["触发异常值"]),
                                    ExceptionEvent = Convert.ToString(reader["触发事件"]),
                                    ExceptionEventFields = Convert.ToString(reader["触发事件字段集"]),
                                };

                                if (reader["DATA_TYPE"] != DBNull.Value)
                                {
                                    field.StoreType = Convert.ToString(reader["DATA_TYPE"]);
                                    if (field.StoreType.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                        field.StoreType = string.Format("{0}({1})", field.StoreType, reader["CHARACTER_MAXIMUM_LENGTH"]);
                                }
                                else
                                {
                                    // Configured field whose column is missing; here StoreType
                                    // holds the marker instead of a type.
                                    field.StoreType = "缺少字段";
                                }

                                if (reader["纵跨距"] != DBNull.Value)
                                    field.RowSpan = Convert.ToInt32(reader["纵跨距"]);
                                if (reader["横跨距"] != DBNull.Value)
                                    field.ColSpan = Convert.ToInt32(reader["横跨距"]);
                                if (reader["只读"] != DBNull.Value)
                                    field.ReadOnly = Convert.ToBoolean(reader["只读"]);
                                if (reader["可否补正"] != DBNull.Value)
                                    field.EditableLater = Convert.ToBoolean(reader["可否补正"]);
                                if (reader["同步到事件"] != DBNull.Value)
                                    field.SyncEvent = Convert.ToInt32(reader["同步到事件"]);
                                if (reader["显示顺序"] != DBNull.Value)
                                    field.Order = Convert.ToInt32(reader["显示顺序"]);
                            }
                            else
                            {
                                // Unconfigured column: ID, shape, group and the other settings
                                // stay at Field's defaults. Unlike QueryUnattachedFields, no shape
                                // or validation rule is suggested.
                                field = new Field
                                {
                                    Name = Convert.ToString(reader["COLUMN_NAME"]),
                                };

                                field.Alias = field.Name;
                                // DATA_TYPE is never NULL in this branch, because a row with no
                                // configuration ID must come from the information_schema side of
                                // the join.
                                field.StoreType = Convert.ToString(reader["DATA_TYPE"]);
                                if (field.StoreType.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                    field.StoreType = string.Format("{0}({1})", field.StoreType, reader["CHARACTER_MAXIMUM_LENGTH"]);
                            }

                            list.Add(field);
                        }
                    }
                }

            }

            return list;
        }

        /// <summary>
        /// 精简字段类型（将二进制、文本等非数值、日期类型，归为最简单的分类，查询界面显示只显示文本时，非这两种均赋值为文本）
        /// </summary>
        /// <param name="storeType"></param>
        /// <returns></returns>
        public static string SimplizeStoreType(string storeType)
        {
            // Drops a length or precision suffix, e.g. "decimal(18,2)" becomes "decimal". The test
            // is > 0, so a "(" in the first position is left as it is.
            if (storeType.IndexOf('(') > 0)
                storeType = storeType.Substring(0, storeType.IndexOf('('));
            // Matching is exact and case-sensitive on the lower-case SQL Server type names.
            switch (storeType)
            {
                case "varchar":
                case "nvarchar":
                case "text":
                case "ntext":
                case "sql_variant":
                case "uniqueidentifier":
                    return "文本";
                case "tinyint":
                case "smallint":
                case "int":
                case "real":
                case "money":
                case "smallmoney":
                case "bigint":
                case "float":
                case "bit":
                case "decimal":
                case "numeric":
                case "char":
                case "nchar":
                    return "数值";
                case "datetime":
                case "smalldatetime":
                case "timestamp":
                    return "时间";
                case "binary":
                case "varbinary":
                case "image":
                    return "二进制";
            }

            // Any type not listed above, including "date", "time", "datetime2" and the markers
            // from the field readers, falls back to "文本".
            return "文本";
        }

        #endregion

        #region 工单事件类型

        /// <summary>
        /// 增加工单事件类型
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns>返回新建的工单事件类型，重新读取一次数据库确保设置正确</returns>
        public static EventType AddEventType(EventType eventType)
        {
            // Holds the identity of the new event-type row, despite its name.
            int fieldId;
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // Text flags such as 是否编辑, 是否上报, 手持权限 and 前端权限 are written as 1/0, while 是否发起
                    // takes the integer CreateMode as it is.
                    cmd.CommandText = "insert into 工单事件配置表 (事件名称,业务编码,业务类型,事件主表,字段集,摘要字段,事件权限,是否编辑\n";
                    cmd.CommandText += "  ,编辑字段集,是否发起,是否上报,显示字段集,转单字段集,手持权限,前端权限,显示顺序,置顶条件,前端处理视图\n";
                    cmd.CommandText += "  ,关联事件,关联字段集,事件接口配置,视图模块,图片表达,是否计入在办,列表表头,筛选条件)\n";
                    cmd.CommandText += "values (@事件名称,@业务编码,@业务类型,@事件主表,@字段集,@摘要字段,@事件权限,@是否编辑,@编辑字段集\n";
                    cmd.CommandText += "  ,@是否发起,@是否上报,@显示字段集,@转单字段集,@手持权限,@前端权限,@显示顺序,@置顶条件,@前端处理视图\n";
                    cmd.CommandText += "  ,@关联事件,@关联字段集,@事件接口配置,@视图模块,@图片表达,@是否计入在办,@列表表头,@筛选条件)";
                    // With no separator before it, the SELECT follows the closing parenthesis
                    // directly; T-SQL still parses this as a second statement in the same batch,
                    // so SCOPE_IDENTITY() returns this insert's ID.
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    AddSqlParameter(cmd, "@事件名称", eventType.Name);
                    AddSqlParameter(cmd, "@业务编码", eventType.Code);
                    AddSqlParameter(cmd, "@业务类型", eventType.BusinessType);
                    AddSqlParameter(cmd, "@事件主表", eventType.TableName);
                    AddSqlParameter(cmd, "@字段集", eventType.ReportFields);
                    AddSqlParameter(cmd, "@摘要字段", eventType.SummaryFields);
                    AddSqlParameter(cmd, "@事件权限", eventType.Roles);
                    AddSqlParameter(cmd, "@是否编辑", eventType.Editable ? 1 : 0);
                    AddSqlParameter(cmd, "@编辑字段集", eventType.EditableFields);
                    AddSqlParameter(cmd, "@是否发起", eventType.CreateMode);
                    AddSqlParameter(cmd, "@是否上报", eventType.Reportable ? 1 : 0);
                    AddSqlParameter(cmd, "@显示字段集", eventType.DisplayFields);
                    AddSqlParameter(cmd, "@转单字段集", eventType.TransitFields);
                    AddSqlParameter(cmd, "@手持权限", eventType.ReportFromMobile ? 1 : 0);
                    AddSqlParameter(cmd, "@前端权限", eventType.ReportFromWeb ? 1 : 0);
                    AddSqlParameter(cmd, "@显示顺序", eventType.Order);
                    AddSqlParameter(cmd, "@置顶条件", eventType.TopWhere);
                    AddSqlParameter(cmd, "@视图模块", eventType.ReportPage);
                    AddSqlParameter(cmd, "@前端处理视图", eventType.DealPage);
                    AddSqlParameter(cmd, "@关联事件", eventType.RelatedEvents);
                    AddSqlParameter(cmd, "@关联字段集", eventType.RelatedEventFields);
                    AddSqlParameter(cmd, "@事件接口配置", eventType.InterfaceConfig);
                    AddSqlParameter(cmd, "@图片表达", eventType.ImageExpression);
                    AddSqlParameter(cmd, "@是否计入在办", eventType.IncludDoing);
                    AddSqlParameter(cmd, "@列表表头", eventType.CustomHeader);
                    AddSqlParameter(cmd, "@筛选条件", eventType.CustomFileter);
                    // The identity returned by ExecuteScalar is narrowed to int for the re-read.
                    fieldId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }

            // Re-reading fills FlowCount and any column defaults that the database applied on
            // insert.
            return GetEventType(fieldId);
        }

        /// <summary>
        /// Returns one event-type row by ID, or null, together with the number of flows configured
        /// for it.
        /// </summary>
        public static EventType GetEventType(int eventTypeId)
        {
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // The subquery counts 工单事件流程配置表 rows per 业务类型 and 事件名称 pair. The left join
                    // keeps event types with no flows, which then have a NULL 流程数量.
                    cmd.CommandText = "select 工单事件配置表.*, c.流程数量 from 工单事件配置表\n";
                    cmd.CommandText += "  left join (select 业务类型, 事件名称, COUNT(*) 流程数量\n";
                    cmd.CommandText += "    from 工单事件流程配置表 group by 业务类型, 事件名称\n";
                    cmd.CommandText += "    ) c on 工单事件配置表.业务类型 = c.业务类型\n";
                    cmd.CommandText += "      and 工单事件配置表.事件名称 = c.事件名称\n";
                    cmd.CommandText += "where ID = @ID";
                    AddSqlParameter(cmd, "@ID", eventTypeId);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Returns on the first row, or falls through to null when the ID is not
                        // found.
                        while (reader.Read())
                        {
                            // 是否计入在办 is converted with no DBNull check, so the row must hold a
                            // value there. Convert.ToString turns the other NULL text columns into
                            // empty strings.
                            EventType eventType = new EventType
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["事件名称"]),
                                Code = Convert.ToString(reader["业务编码"]),
                                BusinessType = Convert.ToString(reader["业务类型"]),
                                TableName = Convert.ToString(reader["事件主表"]),
                                SummaryFields = Convert.ToString(reader["摘要字段"]),
                                ReportFields = Convert.ToString(reader["字段集"]),
                                EditableFields = Convert.ToString(reader["编辑字段集"]),
                                DisplayFields = Convert.ToString(reader["显示字段集"]),
                                TransitFields = Convert.ToString(reader["转单字段集"]),
                                Roles = Convert.ToString(reader["事件权限"]),
                                TopWhere = Convert.ToString(reader["置顶条件"]),
                                ReportPage = Convert.ToString(reader["视图模块"]),
                                DealPage = Convert.ToString(reader["前端处理视图"]),
                                RelatedEvents = Convert.ToString(reader["关联事件"]),
                                RelatedEventFields = Convert.ToString(reader["关联字段集"]),
                                InterfaceConfig = Convert.ToString(reader["事件接口配置"]),
                                ImageExpression = Convert.ToString(reader["图片表达"]),
                                IncludDoing = Convert.ToInt32(reader["是否计入在办"]),
                                CustomHeader = reader["列表表头"].ToString(),
                                CustomFileter = reader["筛选条件"].ToString(),
                            };

                            // Flags and counts are assigned only when not NULL, so NULLs keep
                            // EventType's defaults.
                            if (reader["是否上报"] != DBNull.Value)
                                eventType.Reportable = Convert.ToBoolean(reader["是否上报"]);
                            if (reader["是否编辑"] != DBNull.Value)
                                eventType.Editable = Convert.ToBoolean(reader["是否编辑"]);
                            if (reader["是否发起"] != DBNull.Value)
                                eventType.CreateMode = Convert.ToInt32(reader["是否发起"]);
                            if (reader["前端权限"] != DBNull.Value)
                                eventType.ReportFromWeb = Convert.ToBoolean(reader["前端权限"]);
                            if (reader["手持权限"] != DBNull.Value)
                                eventType.ReportFromMobile = Convert.ToBoolean(reader["手持权限"]);
                            if (reader["显示顺序"] != DBNull.Value)
                                eventType.Order = Convert.ToInt32(reader["显示顺序"]);
                            // FlowCount is set only when at least one flow row exists for the
                            // event's type and name pair.
                            if (reader["流程数量"] != DBNull.Value)
                                eventType.FlowCount = Convert.ToInt32(reader["流程数量"]);

                            return eventType;
                        }
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// 工单事件名称是否重复
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public static bool IsEventNameRepeat(EventType eventType)
        {
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // Any other row with the same name counts as a clash; passing the row's own ID
                    // excludes it, so saving a type under its current name is allowed.
                    cmd.CommandText = "select * from 工单事件配置表\n";
                    cmd.CommandText += "where 事件名称 = @事件名称\n";
                    // The business-type line starts with a SQL comment marker, so it does nothing
                    // and names are compared across all business types. The newline ends the
                    // comment, so the ID filter on the next line still applies.
                    cmd.CommandText += "  --and 业务类型 = @业务类型\n";
                    cmd.CommandText += "  and ID <> @ID\n";
                    AddSqlParameter(cmd, "@事件名称", eventType.Name);
                    // The parameter is bound even though the SQL text does not use it.
                    AddSqlParameter(cmd, "@业务类型", eventType.BusinessType);
                    AddSqlParameter(cmd, "@ID", eventType.ID);
                    // ExecuteScalar returns null only when no row matches. A matching row whose
                    // first column is NULL yields DBNull.Value, which still counts as a repeat.
                    if (cmd.ExecuteScalar() != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 工单事件编码是否重复
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public static bool IsEventCodeRepeat(EventType eventType)
        {
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    // The business code must be unique across all event types, again leaving out
                    // the row with the same ID.
                    cmd.CommandText = "select * from 工单事件配置表\n";
                    cmd.CommandText += "where 业务编码 = @业务编码\n";
                    cmd.CommandText += "  and ID <> @ID\n";
                    AddSqlParameter(cmd, "@业务编码", eventType.Code);
                    AddSqlParameter(cmd, "@ID", eventType.ID);
                    // As in the name check, any matching row, whatever its first column holds,
                    // makes the code a repeat.
                    if (cmd.ExecuteScalar() != null)
                        return true;
                }
            }

            return false;
        }


        #endregion
    }
}
