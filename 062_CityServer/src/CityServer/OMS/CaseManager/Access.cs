/*
 * Manages SQL Server tables that hold event and case data, along with their rows in the 工单表配置表
 * registry, and each method opens its own connection from the workflow connection string. The
 * creation methods run CREATE TABLE and then register the new name through AddTable, which inserts
 * a registry row and reads it back with GetTable. UpdateTable and RemoveTable first load the
 * current registry row by ID. Its stored name is then used to rename the physical table and
 * rewrite name references in other configuration tables, or to delete field settings. The query
 * methods match registry rows against information_schema.columns and against name lists from other
 * configuration tables, and thin wrappers supply the required columns and exclusion lists for
 * events, cases, tasks, ledgers and feedback.
 */
using System;
using CityServer.Lawer;
using System.Data;
using System.ServiceModel;
using CityServer.DataTypes.Request;
using CityServer.DataTypes.RemoteFile;
using CityServer.DataTypes.Response;
using CityServer.DataTypes;
using CityServer.DBHandlers;
using System.Data.SqlClient;
using System.Data.OracleClient;
using CityServer.DataTypes.MapGIS10;
using System.Collections.Generic;
using CityServer.OMS;
using CityServer.LawerSystem.RemoteConfigurations;
using CityServer.Log;
using CityServer.Corba;
using CityServer.LawerSystem;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 案件管理器
    /// </summary>
    public static partial class Access
    {
        #region 表和字段

        /// <summary>
        /// 创建事件表
        /// </summary>
        /// <returns>创建的表配置信息</returns>
        public static Table CreateEventTable(string tableName, string alias)
        {
            // The name is upper-cased before any use, so both the physical table and the registry
            // row carry the upper-case form; for example "event_a" becomes "EVENT_A".
            tableName = tableName.ToUpper();
            // Doubling each closing bracket keeps the name inside the [ ] delimiters of the DDL,
            // so "A]B" is written as [A]]B]. Only the DDL uses this escaped form; AddTable
            // receives the unescaped upper-case name.
            string quotedName = tableName.Replace("]", "]]");
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The statement is an identity bigint ID plus nullable event columns. 事件编号,
                    // 事件状态 and 事件名称 are exactly the three columns QueryEventTables requires, so a
                    // table created here appears in that query once registered.
                    cmd.CommandText = "CREATE TABLE [" + quotedName + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[事件编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[事件状态] [varchar](50) NULL,\n";
                    cmd.CommandText += "[事件名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[上报站点] [varchar](500) NULL,\n";
                    cmd.CommandText += "[处理站点] [varchar](500) NULL,\n";
                    cmd.CommandText += "[上报人名称] [varchar](20) NULL,\n";
                    cmd.CommandText += "[上报人部门] [varchar](20) NULL,\n";
                    cmd.CommandText += "[上报时间] [datetime] NULL,\n";
                    cmd.CommandText += "[现场图片] [varchar](500) NULL,\n";
                    cmd.CommandText += "[现场录音] [varchar](500) NULL,\n";
                    cmd.CommandText += "[坐标位置] [varchar](100) NULL,\n";
                    cmd.CommandText += "[更新时间] [datetime] NULL,\n";
                    cmd.CommandText += "[更新状态] [varchar](200) NULL,\n";
                    cmd.CommandText += "[是否置顶] [int] NULL,\n";
                    // The primary key constraint is named PK_ followed by the escaped table name,
                    // so that name must also be free among the schema's objects or the whole
                    // statement fails.
                    cmd.CommandText += "CONSTRAINT [PK_" + quotedName + "] PRIMARY KEY CLUSTERED "
                        + " ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    // If the table already exists or the DDL fails, ExecuteNonQuery throws and no
                    // registry row is written.
                    cmd.ExecuteNonQuery();
                }
            }
            // Registration happens only after the table exists; the returned Table comes from
            // GetTable and so holds only ID, name and alias.
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// 创建工单表
        /// </summary>
        /// <returns>创建的表配置信息</returns>
        public static Table CreateCaseTable(string tableName, string alias)
        {
            // Same upper-casing and bracket escaping as CreateEventTable; the registry receives
            // the unescaped upper-case name.
            tableName = tableName.ToUpper();
            string quotedName = tableName.Replace("]", "]]");
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Only ID and 工单编号 are created. Having 工单编号 is the sole test in
                    // QueryCaseTables, so the new table qualifies there once registered.
                    cmd.CommandText = "CREATE TABLE [" + quotedName + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[工单编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + quotedName + "] PRIMARY KEY CLUSTERED "
                        + " ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    // A failing CREATE TABLE throws here, before AddTable, so a failed creation
                    // leaves no registry row.
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// 检查列是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="column">列名</param>
        /// <returns>列是否存在</returns>
        public static bool IsColumnExist(string tableName, string column)
        {
            // Asks information_schema.columns for a row matching both names, with no schema
            // condition, so a same-named table in any schema counts.
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from information_schema.columns\n";
                    cmd.CommandText += "where TABLE_NAME = @TABLE_NAME\n";
                    cmd.CommandText += "\nand COLUMN_NAME = @COLUMN_NAME\n";
                    // A null argument is sent as DBNull; an equality test against NULL is never
                    // true in SQL, so a null table or column name gives false.
                    cmd.Parameters.AddWithValue("@TABLE_NAME", (object)tableName ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@COLUMN_NAME", (object)column ?? DBNull.Value);
                    // ExecuteScalar yields the first column of the first row, or null when no row
                    // matches, so any matching row means the column exists.
                    return cmd.ExecuteScalar() != null;
                }
            }
        }

        /// <summary>
        /// 添加表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="alias">中文名</param>
        /// <returns>表格配置表</returns>
        public static Table AddTable(string tableName, string alias)
        {
            int tableId;
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    // The insert and SCOPE_IDENTITY run as one batch in the same scope, so the
                    // value read back is the identity created by this insert.
                    cmd.CommandText = "insert into 工单表配置表 (表名, 别名) values(@表名, @别名)\n";
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    // A null name or alias is stored as an empty string rather than NULL.
                    cmd.Parameters.AddWithValue("@表名", (object)tableName ?? string.Empty);
                    cmd.Parameters.AddWithValue("@别名", (object)alias ?? string.Empty);
                    // SCOPE_IDENTITY returns a numeric value; Convert.ToInt32 narrows it and would
                    // throw OverflowException above int.MaxValue.
                    tableId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            // The row is read back so the caller gets the ID, name and alias as the database holds
            // them.
            return GetTable(tableId);
        }

        /// <summary>
        /// 获取表格
        /// </summary>
        /// <param name="tableId">表格 ID</param>
        /// <returns>表格</returns>
        public static Table GetTable(int tableId)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    // tableId is an int, so its decimal text goes straight into the query.
                    cmd.CommandText = "select * from 工单表配置表 where ID = " + tableId.ToString();
                    // The loop returns on the first row it reads; when there is no row the reader
                    // is disposed and control falls through to the null return.
                    using (System.Data.SqlClient.SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            // The registry ID column is read as a 64-bit integer and narrowed to
                            // int. Only ID, name and alias are filled; style, templates and
                            // interface stay null.
                            return new CityServer.OMS.CaseManager.Table()
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"])
                            };
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据字段Id获取表
        /// </summary>
        /// <param name="fieldId">字段Id</param>
        /// <returns>表格</returns>
        public static Table GetTableByField(int fieldId)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    // Joins registry rows to field configuration rows on the table name and keeps
                    // the one whose field ID matches. The first joined row is returned, and null
                    // when the field ID is unknown or its table is not registered.
                    cmd.CommandText = "select 工单表配置表.* from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "where 工单表配置表.表名 = 工单表字段配置表.表名 and 工单表字段配置表.ID = " + fieldId.ToString();
                    using (System.Data.SqlClient.SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            return new CityServer.OMS.CaseManager.Table()
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"])
                            };
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// 更新表格
        /// </summary>
        /// <param name="table">表格</param>
        /// <returns>是否更新成功</returns>
        public static bool UpdateTable(Table table)
        {
            // The stored row is loaded first because its current name is needed both to detect a
            // rename and as the source for sp_rename. An unknown ID returns false with nothing
            // changed.
            Table historyTable = GetTable(table.ID);
            if (historyTable == null) return false;

            // The comparison is ordinal and case-sensitive, so changing only letter case, for
            // example "ABC" to "abc", still takes the rename path.
            if (historyTable.Name != table.Name)
            {
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                    {
                        // sp_rename runs before any configuration update, so if it throws, for
                        // example because the new name is already taken, none of the rows below
                        // are touched.
                        cmd.CommandText = "exec sp_rename @原表名, @新表名";
                        cmd.Parameters.AddWithValue("@原表名", (object)historyTable.Name ?? string.Empty);
                        cmd.Parameters.AddWithValue("@新表名", (object)table.Name ?? string.Empty);
                        cmd.ExecuteNonQuery();
                        // The same command object is reused. Parameters added for earlier
                        // statements stay attached, so @原表名 from the rename is still bound in the
                        // reference updates further down.
                        cmd.CommandText = "update 工单表配置表\n";
                        cmd.CommandText += "set 表名 = @表名\n";
                        cmd.CommandText += ", 别名 = @别名\n";
                        cmd.CommandText += ", 表格样式 = @表格样式\n";
                        cmd.CommandText += ", 导出模板 = @导出模板\n";
                        cmd.CommandText += ", 显示模板 = @显示模板\n";
                        cmd.CommandText += ", 接口配置 = @接口配置\n";
                        cmd.CommandText += "where ID = @ID";
                        // In this branch the registry row receives the new name together with
                        // alias, style, templates and interface in a single update.
                        AddSqlParameter(cmd, "@ID", table.ID);
                        AddSqlParameter(cmd, "@表名", table.Name);
                        AddSqlParameter(cmd, "@别名", table.Alias);
                        AddSqlParameter(cmd, "@表格样式", table.Style);
                        AddSqlParameter(cmd, "@导出模板", table.OfficeTmpl);
                        AddSqlParameter(cmd, "@显示模板", table.WebTmpl);
                        AddSqlParameter(cmd, "@接口配置", table.Interface);
                        cmd.ExecuteNonQuery();

                        // Each statement from here rewrites the old name to the new one in a table
                        // that refers to tables by name: field settings, field overrides, device
                        // feedback, event settings and flow nodes. Each keeps the configuration
                        // pointing at the renamed table.
                        cmd.CommandText = "update 工单表字段配置表 set 表名 = @表名\n";
                        cmd.CommandText += "where 表名 = @原表名\n";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "update 工单表字段覆盖配置表 set 表名 = @表名\n";
                        cmd.CommandText += "where 表名 = @原表名\n";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "update 工单设备反馈配置表 set 反馈表名 = @表名\n";
                        cmd.CommandText += "where 反馈表名 = @原表名\n";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "update 工单事件配置表 set 事件主表 = @表名\n";
                        cmd.CommandText += "where 事件主表 = @原表名\n";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "update 工单流程节点配置表 set 表名 = @表名\n";
                        cmd.CommandText += "where 表名 = @原表名\n";
                        cmd.ExecuteNonQuery();
                        // This branch returns true once every statement has run without an
                        // exception, whatever their affected row counts.
                        return true;
                    }
                }
            }
            else
            {
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                    {
                        // Without a rename, only alias, style, templates and interface are
                        // written; 表名 stays as stored.
                        cmd.CommandText = "update 工单表配置表\n";
                        cmd.CommandText += "set 别名 = @别名\n";
                        cmd.CommandText += ", 表格样式 = @表格样式\n";
                        cmd.CommandText += ", 导出模板 = @导出模板\n";
                        cmd.CommandText += ", 显示模板 = @显示模板\n";
                        cmd.CommandText += ", 接口配置 = @接口配置\n";
                        cmd.CommandText += "where ID = @ID";
                        AddSqlParameter(cmd, "@ID", table.ID);
                        AddSqlParameter(cmd, "@别名", table.Alias);
                        AddSqlParameter(cmd, "@表格样式", table.Style);
                        AddSqlParameter(cmd, "@导出模板", table.OfficeTmpl);
                        AddSqlParameter(cmd, "@显示模板", table.WebTmpl);
                        AddSqlParameter(cmd, "@接口配置", table.Interface);
                        // Returns false when no row with the ID is updated, for instance if it was
                        // deleted after the earlier GetTable read.
                        return cmd.ExecuteNonQuery() > 0;
                    }
                }
            }
        }

        /// <summary>
        /// 移除表格
        /// </summary>
        /// <param name="tableId">表格 ID</param>
        /// <param name="removeFields">是否移除字段</param>
        /// <returns>是否移除表格成功</returns>
        public static bool RemoveTable(int tableId, bool removeFields = false)
        {
            // The row is read first because its name is still needed to delete field settings
            // after the registry row is gone; an unknown ID returns false.
            Table historyTable = GetTable(tableId);
            if (historyTable == null) return false;

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    // Only the registry row is deleted; the physical table and other configuration
                    // tables naming it are left as they are.
                    cmd.CommandText = "delete from 工单表配置表 where ID = " + historyTable.ID.ToString();
                    // Zero affected rows returns false and skips the field removal.
                    if (cmd.ExecuteNonQuery() < 1) return false;
                }
            }
            // Field settings are deleted on a second connection, and only when removeFields is
            // true; the default leaves them in 工单表字段配置表.
            if (removeFields)
            {
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "delete from 工单表字段配置表 where 表名 = @表名";
                        cmd.Parameters.AddWithValue("@表名", (object)historyTable.Name ?? string.Empty);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 查询表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryTables()
        {
            List<Table> tableList = new List<Table>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Reads all registry rows ordered by name; an empty registry gives an empty
                    // list, never null.
                    cmd.CommandText = "select * from 工单表配置表 order by 表名";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            // Convert.ToString turns DBNull into an empty string, so a missing
                            // style, template or interface comes back as "" rather than null.
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"]),
                                Style = Convert.ToString(dataReader["表格样式"]),
                                OfficeTmpl = Convert.ToString(dataReader["导出模板"]),
                                WebTmpl = Convert.ToString(dataReader["显示模板"]),
                                Interface = Convert.ToString(dataReader["接口配置"]),
                            };
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryTablesIn(string clauseIn, string filter)
        {
            // clauseIn is SQL text inserted as a derived table and must produce a column named 表名.
            // A registry row is kept when its name equals any value it yields.
            List<Table> tableList = new List<Table>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where exists (\n";
                    cmd.CommandText += "  select null from (" + clauseIn + ") t\n";
                    cmd.CommandText += "  where 工单表配置表.表名 = t.表名)\n";
                    // A null or empty filter adds no name condition; otherwise it is trimmed and
                    // wrapped in percent signs, so "abc " matches any name containing "abc".
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // The exists subquery is already closed, so this condition belongs to the
                        // outer query. Percent and underscore in the filter keep their LIKE
                        // meaning, and a filter of spaces only becomes "%%", matching every
                        // non-null name.
                        cmd.CommandText += "  and 表名 like @filter\n";
                        cmd.Parameters.AddWithValue("@filter", "%" + filter.Trim() + "%");
                    }
                    cmd.CommandText += "order by 表名\n";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"]),
                                Style = Convert.ToString(dataReader["表格样式"]),
                                OfficeTmpl = Convert.ToString(dataReader["导出模板"]),
                                WebTmpl = Convert.ToString(dataReader["显示模板"]),
                                Interface = Convert.ToString(dataReader["接口配置"]),
                            };
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryTablesNotIn(string clauseIn, string filter)
        {
            // Same shape as QueryTablesIn with not exists, so it returns registered tables whose
            // name is absent from clauseIn's 表名 values.
            List<Table> tableList = new List<Table>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where not exists (\n";
                    cmd.CommandText += "  select null from (" + clauseIn + ") t\n";
                    cmd.CommandText += "  where 工单表配置表.表名 = t.表名)\n";
                    // As in QueryTablesIn, the optional filter narrows the outer query, not the
                    // clauseIn set.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        cmd.CommandText += "  and 表名 like @filter\n";
                        cmd.Parameters.AddWithValue("@filter", "%" + filter.Trim() + "%");
                    }
                    cmd.CommandText += "order by 表名\n";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"]),
                                Style = Convert.ToString(dataReader["表格样式"]),
                                OfficeTmpl = Convert.ToString(dataReader["导出模板"]),
                                WebTmpl = Convert.ToString(dataReader["显示模板"]),
                                Interface = Convert.ToString(dataReader["接口配置"]),
                            };
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryTablesNotInWithFields(string[] fieldNames, string clauseIn = null)
        {
            List<Table> tableList = new List<Table>();
            // A null or empty name list returns an empty list without touching the database.
            if (fieldNames == null || fieldNames.Length < 1)
                return tableList;

            int fieldsCount = fieldNames.Length;

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Each field name gets its own parameter, and the placeholders form the IN
                    // list; three names give "@field0,@field1,@field2".
                    string[] fieldParams = new string[fieldsCount];
                    for (int i = 0; i < fieldsCount; i++)
                    {
                        fieldParams[i] = "@field" + i.ToString();
                        cmd.Parameters.AddWithValue(fieldParams[i], (object)fieldNames[i] ?? DBNull.Value);
                    }
                    string fields = string.Join(",", fieldParams);

                    // The outer test is exists: a registry row is returned when its name is among
                    // the information_schema tables owning every requested column.
                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where exists (\n";
                    cmd.CommandText += "  select null from  (\n";
                    cmd.CommandText += "    select TABLE_NAME from information_schema.columns columns\n";
                    cmd.CommandText += "    where COLUMN_NAME in (" + fields + ")\n";
                    // clauseIn, when given, is SQL text placed inside NOT IN and must return a
                    // single column of table names to leave out.
                    if (!string.IsNullOrEmpty(clauseIn))
                        cmd.CommandText += "      and TABLE_NAME not in (" + clauseIn + ")\n";
                    cmd.CommandText += "    group by TABLE_NAME\n";
                    // Grouping by table and requiring the matched-column count to equal the number
                    // of names keeps only tables having all of them. With 事件编号, 事件状态 and 事件名称, a
                    // table holding two of them counts 2 and is dropped. The names must be
                    // distinct, since a repeated name raises the required count without adding a
                    // match.
                    cmd.CommandText += "    having COUNT(COLUMN_NAME) = " + fieldsCount.ToString() + ") t\n";
                    cmd.CommandText += "  where 工单表配置表.表名 = t.TABLE_NAME)\n";
                    cmd.CommandText += "order by 表名\n";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"]),
                                Style = Convert.ToString(dataReader["表格样式"]),
                                OfficeTmpl = Convert.ToString(dataReader["导出模板"]),
                                WebTmpl = Convert.ToString(dataReader["显示模板"]),
                                Interface = Convert.ToString(dataReader["接口配置"]),
                            };
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryTablesNotInWithoutFields(string[] fieldNames, string clauseIn = null)
        {
            // Returns registered tables having none of the named columns and, when clauseIn is
            // given, not named by it; null or empty names give an empty list.
            List<Table> tableList = new List<Table>();
            if (fieldNames == null || fieldNames.Length < 1)
                return tableList;

            int fieldsCount = fieldNames.Length;

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Parameters are built the same way as in QueryTablesNotInWithFields, one
                    // @fieldN per name.
                    string[] fieldParams = new string[fieldsCount];
                    for (int i = 0; i < fieldsCount; i++)
                    {
                        fieldParams[i] = "@field" + i.ToString();
                        cmd.Parameters.AddWithValue(fieldParams[i], (object)fieldNames[i] ?? DBNull.Value);
                    }
                    string fields = string.Join(",", fieldParams);

                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where not exists (\n";
                    cmd.CommandText += "  select null from  (\n";
                    cmd.CommandText += "    select TABLE_NAME from information_schema.columns columns\n";
                    cmd.CommandText += "    where COLUMN_NAME in (" + fields + ")\n";
                    if (!string.IsNullOrEmpty(clauseIn))
                        cmd.CommandText += "      or TABLE_NAME in (" + clauseIn + ")\n";
                    cmd.CommandText += "    group by TABLE_NAME\n";
                    // COUNT greater than zero holds for every group the inner query forms, so each
                    // table it finds is excluded by the outer not exists.
                    cmd.CommandText += "    having COUNT(COLUMN_NAME) > 0) t\n";
                    cmd.CommandText += "  where 工单表配置表.表名 = t.TABLE_NAME)\n";
                    cmd.CommandText += "order by 表名\n";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            Table table = new Table
                            {
                                ID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                Name = Convert.ToString(dataReader["表名"]),
                                Alias = Convert.ToString(dataReader["别名"]),
                                Style = Convert.ToString(dataReader["表格样式"]),
                                OfficeTmpl = Convert.ToString(dataReader["导出模板"]),
                                WebTmpl = Convert.ToString(dataReader["显示模板"]),
                                Interface = Convert.ToString(dataReader["接口配置"]),
                            };
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询未配置表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryUnattchedTables()
        {
            List<Table> tableList = new List<Table>();
            // Registered tables are loaded first, on their own connection, and used as an
            // in-memory exclusion list.
            var allTables = QueryTables();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Lists each distinct table or view name in information_schema.columns, in
                    // name order. The line starting with -- is a T-SQL comment, so no column
                    // condition applies.
                    cmd.CommandText = "select TABLE_NAME from information_schema.columns\n";
                    cmd.CommandText += "--where COLUMN_NAME in ('事件编号', '工单编号', 'GIS编号')\n";
                    cmd.CommandText += "group by TABLE_NAME\n";
                    cmd.CommandText += "order by TABLE_NAME\n";
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            // Candidates carry only a name, which also serves as alias; ID stays 0
                            // because they have no registry row.
                            Table table = new Table()
                            {
                                Name = Convert.ToString(dataReader["TABLE_NAME"]),
                            };
                            table.Alias = table.Name;
                            bool isTableHasBeenConfigured = false;
                            // Each candidate is checked by a linear scan of the registry list.
                            // string.Compare is case-sensitive, so a registry name differing only
                            // in case does not hide the candidate.
                            foreach (Table historyTable in allTables)
                            {
                                if (string.Compare(historyTable.Name, table.Name) == 0)
                                {
                                    isTableHasBeenConfigured = true;
                                    break;
                                }
                            }
                            if (isTableHasBeenConfigured)
                                continue;
                            tableList.Add(table);
                        }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询未配置的表格列表
        /// </summary>
        /// <returns>表格配置表列表</returns>
        public static List<Table> QueryUnconfiguredTables(string filter)
        {
            // Gathers every table name referred to by event settings, flow nodes, maintenance,
            // device relations and feedback configuration, and returns registered tables not named
            // there. union all keeps duplicates, which does not affect a not exists test.
            return QueryTablesNotIn(
@"select 事件主表 表名 from 工单事件配置表
  union all select 表名 from 工单流程节点配置表
  union all select 设备任务表 表名 from 设备养护配置表
  union all select 设备台账表 表名 from 设备关系配置表
  union all select 设备台账表 表名 from 设备养护配置表
  union all select 设备反馈表 表名 from 设备养护反馈配置表
  union all select 反馈表名 表名 from 工单设备反馈配置表",
                filter);
        }

        /// <summary>
        /// 查询表统计信息
        /// </summary>
        /// <param name="tableId">表格 Id</param>
        /// <param name="tableNames">表格名列表</param>
        /// <returns>表格统计信息</returns>
        public static List<TableStatistics> QueryTableStatistics(int tableId = 0, string[] tableNames = null)
        {
            // Builds one row per registry table from left-joined subqueries keyed by registry ID;
            // isnull turns a subquery that produces no row for a table into 0.
            List<TableStatistics> statisticsList = new List<TableStatistics>();
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select 工单表配置表.ID\n";
                    cmd.CommandText += "  , 工单表配置表.表名\n";
                    cmd.CommandText += "  , isnull(fc.数量, 0) 字段数量\n";
                    cmd.CommandText += "  , isnull(fmc.数量, 0) 缺少字段数量\n";
                    cmd.CommandText += "  , isnull(frc.数量, 0) 重复字段数量\n";
                    cmd.CommandText += "  , isnull(fec.数量, 0) 额外字段数量\n";
                    cmd.CommandText += "  , isnull(fgc.数量, 0) 分组数量\n";
                    cmd.CommandText += "  , isnull(fxc.数量, 0) 触发字段数量\n";
                    cmd.CommandText += "  , isnull(fvc.数量, 0) 触发事件数量\n";
                    cmd.CommandText += "from 工单表配置表\n";
                    // fc counts field configuration rows carrying the table's name; with the left
                    // join, counting the field ID gives 0 for a table that has none.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量 from 工单表配置表\n";
                    cmd.CommandText += "      left join 工单表字段配置表 on 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fc on fc.ID = 工单表配置表.ID\n";
                    // fmc counts configured fields whose 字段名 is not a column of the physical table
                    // with that name, so settings pointing at columns that do not exist.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量 from 工单表配置表\n";
                    cmd.CommandText += "      left join 工单表字段配置表 on 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "    where not exists (select 0 from information_schema.columns\n";
                    cmd.CommandText += "      where 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME\n";
                    cmd.CommandText += "        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME)\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fmc on fmc.ID = 工单表配置表.ID\n";
                    // frc counts the (表名, 字段名) pairs configured more than once, not the surplus
                    // rows: field A set up three times and B twice gives 2.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表配置表.ID) 数量 from 工单表配置表, (\n";
                    cmd.CommandText += "      select 表名 from 工单表字段配置表 group by 表名, 字段名\n";
                    cmd.CommandText += "      having count(ID) > 1) t\n";
                    cmd.CommandText += "    where 工单表配置表.表名 = t.表名\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) frc on frc.ID = 工单表配置表.ID\n";
                    // fec counts physical columns that have no matching field configuration row; a
                    // registered name without a physical table joins to a null column, which count
                    // skips, giving 0.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(information_schema.columns.COLUMN_NAME) 数量\n";
                    cmd.CommandText += "    from 工单表配置表\n";
                    cmd.CommandText += "      left join information_schema.columns on 工单表配置表.表名 = information_schema.columns.TABLE_NAME\n";
                    cmd.CommandText += "    where not exists (select 0 from 工单表字段配置表\n";
                    cmd.CommandText += "        where information_schema.columns.TABLE_NAME = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and information_schema.columns.COLUMN_NAME = 工单表字段配置表.字段名)\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fec on fec.ID = 工单表配置表.ID\n";
                    // fgc counts distinct non-empty 界面分组 values among the table's field settings;
                    // the inner group by removes repeats, so groups X, X, Y give 2.
                    cmd.CommandText += "  left join (select ID, count(界面分组) 数量 from (\n";
                    cmd.CommandText += "      select 工单表配置表.ID, 工单表字段配置表.界面分组\n";
                    cmd.CommandText += "      from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "      where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and 工单表字段配置表.界面分组 <> '' and 工单表字段配置表.界面分组 is not null\n";
                    cmd.CommandText += "      group by 工单表配置表.ID, 工单表字段配置表.界面分组) t\n";
                    cmd.CommandText += "    group by ID) fgc on fgc.ID = 工单表配置表.ID\n";
                    // fxc counts field settings with a non-empty 触发异常值, one per setting row rather
                    // than per distinct value.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量\n";
                    cmd.CommandText += "    from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "    where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "      and 工单表字段配置表.触发异常值 <> ''\n";
                    cmd.CommandText += "      and 工单表字段配置表.触发异常值 is not null\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fxc on fxc.ID = 工单表配置表.ID\n";
                    // fvc counts distinct non-empty 触发事件 values among the table's field settings.
                    cmd.CommandText += "  left join (select ID, count(触发事件) 数量 from (\n";
                    cmd.CommandText += "      select 工单表配置表.ID, 工单表字段配置表.触发事件\n";
                    cmd.CommandText += "      from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "      where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and 工单表字段配置表.触发事件 <> ''\n";
                    cmd.CommandText += "        and 工单表字段配置表.触发事件 is not null\n";
                    cmd.CommandText += "      group by 工单表配置表.ID, 工单表字段配置表.触发事件) t\n";
                    cmd.CommandText += "    group by ID) fvc on fvc.ID = 工单表配置表.ID\n";
                    // where 1=1 lets each optional condition below be appended with a leading and.
                    cmd.CommandText += "where 1=1\n";
                    // A tableId of 0 or less adds no ID condition; the ID and name conditions may
                    // be combined.
                    if (tableId > 0)
                    {
                        cmd.CommandText += "  and 工单表配置表.ID = @ID\n";
                        AddSqlParameter(cmd, "@ID", tableId);
                    }
                    if (tableNames != null && tableNames.Length > 0)
                    {
                        // Each name becomes a parameter @tableName0, @tableName1 and so on listed
                        // in IN; a null entry is sent as DBNull, which matches no row.
                        string[] nameParams = new string[tableNames.Length];
                        for (int i = 0; i < tableNames.Length; i++)
                        {
                            nameParams[i] = "@tableName" + i.ToString();
                            cmd.Parameters.AddWithValue(nameParams[i], (object)tableNames[i] ?? DBNull.Value);
                        }
                        string tableNamesParam = string.Join(",", nameParams);
                        cmd.CommandText += "  and 工单表配置表.表名 in (" + tableNamesParam + ")\n";
                    }
                    using (System.Data.SqlClient.SqlDataReader dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {
                            // Each count is converted with Convert.ToInt32; the isnull defaults in
                            // the query keep these columns from being DBNull.
                            TableStatistics statistics = new CityServer.OMS.CaseManager.TableStatistics()
                            {
                                TableID = Convert.ToInt32(dataReader.GetInt64(dataReader.GetOrdinal("ID"))),
                                TableName = Convert.ToString(dataReader["表名"]),
                                FieldCount = Convert.ToInt32(dataReader["字段数量"]),
                                MissingFieldCount = Convert.ToInt32(dataReader["缺少字段数量"]),
                                RepeatFieldCount = Convert.ToInt32(dataReader["重复字段数量"]),
                                ExtraFieldCount = Convert.ToInt32(dataReader["额外字段数量"]),
                                GroupCount = Convert.ToInt32(dataReader["分组数量"]),
                                ExceptionFields = Convert.ToInt32(dataReader["触发字段数量"]),
                                ExceptionEvents = Convert.ToInt32(dataReader["触发事件数量"]),
                            };
                            statisticsList.Add(statistics);
                        }
                }
            }
            return statisticsList;
        }

        /// <summary>
        /// 查询事件表
        /// </summary>
        /// <returns>事件表</returns>
        public static List<Table> QueryEventTables()
        {
            // Event tables are registered tables having all three of 事件编号, 事件状态 and 事件名称, with
            // nothing excluded.
            return QueryTablesNotInWithFields(new string[] { "事件编号", "事件状态", "事件名称" });
        }

        /// <summary>
        /// 查询已配置的事件表
        /// </summary>
        /// <returns>事件表</returns>
        public static List<Table> QueryConfiguredEventTables(string filter)
        {
            // Registered tables named as 事件主表 in event settings, optionally narrowed by the name
            // filter.
            return QueryTablesIn("select 事件主表 表名 from 工单事件配置表", filter);
        }

        /// <summary>
        /// 查询未配置的事件表
        /// </summary>
        /// <returns>事件表</returns>
        public static List<Table> QueryUnconfiguredEventTables()
        {
            // Same column test as QueryEventTables, leaving out tables already used as 事件主表.
            return QueryTablesNotInWithFields(
                new string[] { "事件编号", "事件状态", "事件名称" },
                "select distinct 事件主表 from 工单事件配置表");
        }

        /// <summary>
        /// 查询工单表
        /// </summary>
        /// <returns>工单表</returns>
        public static List<Table> QueryCaseTables()
        {
            // Case tables are registered tables having a 工单编号 column, with nothing excluded.
            return QueryTablesNotInWithFields(new string[] { "工单编号" });
        }

        /// <summary>
        /// 查询已配置的工单表
        /// </summary>
        /// <returns>工单表</returns>
        public static List<Table> QueryConfiguredCaseTables(string filter)
        {
            // Registered tables used by flow nodes count as configured case tables.
            return QueryTablesIn(
                "select 表名 from 工单流程节点配置表", filter);
        }

        /// <summary>
        /// 查询未配置的工单表
        /// </summary>
        /// <returns>工单表</returns>
        public static List<Table> QueryUnconfiguredCaseTables()
        {
            // Same test as QueryCaseTables, leaving out tables already named by flow nodes.
            return QueryTablesNotInWithFields(
                new string[] { "工单编号" },
                "select distinct 表名 from 工单流程节点配置表");
        }

        /// <summary>
        /// 查询任务表
        /// </summary>
        /// <returns>任务表</returns>
        public static List<Table> QueryCuringTaskTables()
        {
            // Task tables are registered tables having a 任务编号 column.
            return QueryTablesNotInWithFields(new string[] { "任务编号" });
        }

        /// <summary>
        /// 查询已配置的任务表
        /// </summary>
        /// <returns>任务表</returns>
        public static List<Table> QueryConfiguredCuringTaskTables(string filter)
        {
            // Registered tables named as 设备任务表 in maintenance configuration, optionally filtered
            // by name.
            return QueryTablesIn(
                "select 设备任务表 表名 from 设备养护配置表", filter);
        }

        /// <summary>
        /// 查询未配置的任务表
        /// </summary>
        /// <returns>任务表</returns>
        public static List<Table> QueryUnconfiguredCuringTaskTables()
        {
            // Same test as QueryCuringTaskTables, leaving out tables already used as 设备任务表.
            return QueryTablesNotInWithFields(
                new string[] { "任务编号" },
                "select distinct 设备任务表 from 设备养护配置表");
        }

        /// <summary>
        /// 查询台账表
        /// </summary>
        /// <returns>台账表</returns>
        public static List<Table> QueryLedgerTables()
        {
            // Ledger tables need all five columns, GIS编号 through 计划养护结束时间; a table missing any one
            // of them is dropped.
            return QueryTablesNotInWithFields(
                new string[] { "GIS编号", "设备名称", "上次养护时间", "计划养护开始时间", "计划养护结束时间" });
        }

        /// <summary>
        /// 查询已配置的台账表
        /// </summary>
        /// <returns>台账表</returns>
        public static List<Table> QueryConfiguredLedgerTables(string filter)
        {
            // A ledger table counts as configured if either device relation or maintenance
            // configuration names it.
            return QueryTablesIn(
                @"select 设备台账表 表名 from 设备关系配置表
                    union all select 设备台账表 表名 from 设备养护配置表",
                filter);
        }

        /// <summary>
        /// 查询未配置的台账表
        /// </summary>
        /// <returns>台账表</returns>
        public static List<Table> QueryUnconfiguredLedgerTables()
        {
            // Leaves out only ledger tables already in 设备关系配置表.
            // QueryUnconfiguredCuringLedgerTables applies the maintenance configuration instead,
            // so one table can be unconfigured for one use and configured for the other.
            return QueryTablesNotInWithFields(
                new string[] { "GIS编号", "设备名称", "上次养护时间", "计划养护开始时间", "计划养护结束时间" },
                "select distinct 设备台账表 from 设备关系配置表");
        }

        /// <summary>
        /// 查询未配置养护的台账表
        /// </summary>
        /// <returns>台账表</returns>
        public static List<Table> QueryUnconfiguredCuringLedgerTables()
        {
            // Same five-column ledger test, leaving out tables already used as 设备台账表 in
            // maintenance configuration.
            return QueryTablesNotInWithFields(
                new string[] { "GIS编号", "设备名称", "上次养护时间", "计划养护开始时间", "计划养护结束时间" },
                "select distinct 设备台账表 from 设备养护配置表");
        }

        /// <summary>
        /// 查询反馈表
        /// </summary>
        /// <returns>反馈表</returns>
        public static List<Table> QueryCuringFeedbackTables()
        {
            // Feedback tables are registered tables with a 反馈详情 column; no exclusion list is
            // passed.
            return QueryTablesNotInWithFields(new string[] { "反馈详情" });
        }

        #endregion
    }
}
