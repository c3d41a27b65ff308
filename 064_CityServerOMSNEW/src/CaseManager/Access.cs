/*
 * Creates business tables and registers them in 工单表配置表, lists registered tables by how other
 * configuration tables use them, computes per-table field-configuration statistics, and loads
 * workflow and workflow-node configuration from SQL Server. Every Create*Table method follows the
 * same path: it uppercases the name, runs a fixed CREATE TABLE batch, then calls AddTable, which
 * inserts the registry row and re-reads it through GetTable. The query methods assemble SQL text,
 * bind caller values through AddSqlParameter, and map each row into Table, TableStatistics, Flow
 * or FlowNode objects. The QueryConfigured* style wrappers differ only in the subquery that
 * decides which registered table names count as used. Each method opens and disposes its own
 * connection on ConnectionStringManager.WorkflowConnectionString, so calls share no state and no
 * transaction spans two methods.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CityServer.Lawer;
// using REST; (no part declares a namespace REST; Table is the case manager's, imported below)
using CityServer.OMS.CaseManager;

namespace CityServer.OMSNew.CaseManager
{
    /// <summary>
    /// Static and stateless: every call builds its own connection, so methods can be called in any
    /// order and from several threads without shared setup.
    /// </summary>
    public static class Access
    {

        /// <summary>
        /// Creates an event table with an IDENTITY bigint ID as clustered primary key plus fixed
        /// nullable event columns, then registers it and returns the registry entry built by
        /// GetTable.
        /// </summary>
        public static Table CreateEventTable(string tableName,string alias) 
        {
            // Uppercasing happens before both the CREATE and the registry insert, so "abc" becomes
            // table ABC and is registered as ABC; callers that look the table up later must use
            // that form.
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // QuoteName doubles any ']' so the name can sit inside square brackets, e.g.
                    // "A]B" becomes [A]]B].
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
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
                    // The primary key constraint is named PK_ followed by the table name, so each
                    // created table gets its own constraint name.
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    // If a table of that name already exists, ExecuteNonQuery throws a
                    // SqlException and AddTable is never reached, so nothing is registered.
                    cmd.ExecuteNonQuery();
                }
            }
            // Registration runs on a separate connection after the CREATE has committed; if
            // AddTable fails, the new table stays in the database without a 工单表配置表 row.
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates the smallest of the table shapes, holding only the identity ID and a nullable
        /// 工单编号 column, then registers it through AddTable.
        /// </summary>
        public static Table CreateCaseTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Same bracket quoting and PK_ naming as the other creators, so the caller's
                    // name only needs to be a valid identifier once ']' is doubled.
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[工单编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates a feedback table whose 工单编号 is NOT NULL, unlike the case table, and whose 上报时间
        /// defaults to the insert time.
        /// </summary>
        public static Table CreateCaseFeedBackTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[工单编号] [varchar](50) NOT NULL,\n";
                    cmd.CommandText += "[事件编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[上报时间] [datetime] NULL,\n";
                    cmd.CommandText += "[上报人名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[是否删除] [int] NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    // The trailing newline matters here because the ALTER TABLE that follows is
                    // sent in the same batch; it separates the two statements.
                    cmd.CommandText += ") ON [PRIMARY]\n";
                    // Adds a default constraint named DF_<table>_上报时间 so rows inserted without
                    // 上报时间 get getdate(); it runs in the same batch as the CREATE, so a failed
                    // CREATE also skips it.
                    cmd.CommandText += "ALTER TABLE [" + QuoteName(tableName) + "] ADD CONSTRAINT[DF_" + QuoteName(tableName) + "_上报时间]  DEFAULT(getdate()) FOR[上报时间]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates an account table whose 坐标位置 is varchar(max), room for long coordinate strings,
        /// and whose 录入时间 defaults to the insert time.
        /// </summary>
        public static Table CreateAccountTable(string tableName,string alias)
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[所属站点] [varchar](1000) NULL,\n";
                    cmd.CommandText += "[坐标位置] [varchar](max) NULL,\n";
                    cmd.CommandText += "[录入时间] [datetime] NULL,\n";
                    cmd.CommandText += "[是否删除] [int] NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]\n";
                    // The default constraint is named after the table and the 录入时间 column, so it
                    // only has to be unique per table name.
                    cmd.CommandText += "ALTER TABLE [" + QuoteName(tableName) + "] ADD CONSTRAINT[DF_" + QuoteName(tableName) + "_录入时间]  DEFAULT(getdate()) FOR[录入时间]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates the maintenance-account table with GIS identity, schedule dates and assignment
        /// columns; unlike the feedback creators it adds no default constraint, so every date
        /// column stays NULL unless written.
        /// </summary>
        public static Table CreateMaintainAccountTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[状态] [varchar](10) NULL,\n";
                    cmd.CommandText += "[GIS编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[GIS图层] [varchar](50) NULL,\n";
                    cmd.CommandText += "[坐标位置] [varchar](100) NULL,\n";
                    cmd.CommandText += "[设备名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[上次养护时间] [datetime] NULL,\n";
                    cmd.CommandText += "[计划养护开始时间] [datetime] NULL,\n";
                    cmd.CommandText += "[计划养护结束时间] [datetime] NULL,\n";
                    cmd.CommandText += "[所属站点] [varchar](300) NULL,\n";
                    cmd.CommandText += "[养护周期] [varchar](50) NULL,\n";
                    cmd.CommandText += "[养护人] [varchar](200) NULL,\n";
                    cmd.CommandText += "[区域名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[养护类型] [varchar](50) NULL,\n";
                    cmd.CommandText += "[位置] [varchar](300) NULL,\n";
                    cmd.CommandText += "[业务名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[备注] [varchar](50) NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates the maintenance-task table; 计划ID and 反馈ID are bigint to match the bigint
        /// identity IDs that the creators in this class give their tables.
        /// </summary>
        public static Table CreateMaintainTasksTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[计划ID] [bigint] NULL,\n";
                    cmd.CommandText += "[计划类型] [varchar](50) NULL,\n";
                    cmd.CommandText += "[任务编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[开始时间] [datetime] NULL,\n";
                    cmd.CommandText += "[结束时间] [datetime] NULL,\n";
                    cmd.CommandText += "[最迟完成时间] [datetime] NULL,\n";
                    cmd.CommandText += "[审核ID] [int] NULL,\n";
                    cmd.CommandText += "[审核状态] [varchar](50) NULL,\n";
                    cmd.CommandText += "[养护人ID] [varchar](50) NULL,\n";
                    cmd.CommandText += "[任务养护人] [varchar](300) NULL,\n";
                    cmd.CommandText += "[是否送审] [int] NULL,\n";
                    cmd.CommandText += "[是否完成] [int] NULL,\n";
                    cmd.CommandText += "[完成时间] [datetime] NULL,\n";
                    cmd.CommandText += "[业务名称] [varchar](50) NULL,\n";
                    cmd.CommandText += "[是否存在] [int] NULL,\n";
                    cmd.CommandText += "[延期时间] [datetime] NULL,\n";
                    cmd.CommandText += "[延期原因] [varchar](100) NULL,\n";
                    cmd.CommandText += "[延期人] [varchar](50) NULL,\n";
                    cmd.CommandText += "[退单时间] [datetime] NULL,\n";
                    cmd.CommandText += "[退单原因] [varchar](200) NULL,\n";
                    cmd.CommandText += "[退单人] [varchar](50) NULL,\n";
                    cmd.CommandText += "[养护类型] [varchar](50) NULL,\n";
                    cmd.CommandText += "[反馈ID] [bigint] NULL,\n";
                    cmd.CommandText += "[反馈人] [varchar](50) NULL,\n";
                    cmd.CommandText += "[所属站点] [varchar](500) NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]";
                    // A single batch, so the table either appears with all columns or not at all.
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates the maintenance-feedback table keyed by 任务编号, with 反馈时间 defaulting to the insert
        /// time.
        /// </summary>
        public static Table CreateMaintainFeedbackTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[任务编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[反馈时间] [datetime] NULL,\n";
                    cmd.CommandText += "[是否删除] [int] NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]\n";
                    // Constraint name DF_<table>_反馈时间 is also used by CreatePatrolFeedbackTable;
                    // different table names keep the two from colliding.
                    cmd.CommandText += "ALTER TABLE [" + QuoteName(tableName) + "] ADD CONSTRAINT[DF_" + QuoteName(tableName) + "_反馈时间]  DEFAULT(getdate()) FOR[反馈时间]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Creates the patrol-feedback table that stores both a GIS coordinate and the feedback
        /// coordinate with their distance as text, plus a 反馈时间 that defaults to the insert time.
        /// </summary>
        public static Table CreatePatrolFeedbackTable(string tableName,string alias) 
        {
            tableName = tableName.ToUpper();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE [" + QuoteName(tableName) + "] (\n";
                    cmd.CommandText += "[ID] [bigint] IDENTITY(1,1) NOT NULL,\n";
                    cmd.CommandText += "[GIS图层] [varchar](50) NULL,\n";
                    cmd.CommandText += "[GIS编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[是否完好] [varchar](5) NULL,\n";
                    cmd.CommandText += "[状态] [varchar](16) NULL,\n";
                    cmd.CommandText += "[备注] [varchar](500) NULL,\n";
                    cmd.CommandText += "[拍照] [varchar](1000) NULL,\n";
                    cmd.CommandText += "[GIS坐标] [varchar](50) NULL,\n";
                    cmd.CommandText += "[反馈坐标] [varchar](50) NULL,\n";
                    cmd.CommandText += "[反馈距离] [varchar](50) NULL,\n";
                    cmd.CommandText += "[任务编号] [varchar](50) NULL,\n";
                    cmd.CommandText += "[反馈时间] [datetime] NULL,\n";
                    cmd.CommandText += "CONSTRAINT [PK_" + QuoteName(tableName) + "] PRIMARY KEY CLUSTERED  ([ID] ASC)\n";
                    cmd.CommandText += "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\n";
                    cmd.CommandText += ") ON [PRIMARY]\n";
                    cmd.CommandText += "ALTER TABLE [" + QuoteName(tableName) + "] ADD CONSTRAINT[DF_" + QuoteName(tableName) + "_反馈时间]  DEFAULT(getdate()) FOR[反馈时间]";
                    cmd.ExecuteNonQuery();
                }
            }
            return AddTable(tableName, alias);
        }

        /// <summary>
        /// Escapes only the closing bracket, which is enough for an identifier placed between '['
        /// and ']'; the unescaped name is what gets stored in the registry.
        /// </summary>
        private static string QuoteName(string name)
        {
            return name.Replace("]", "]]");
        }

        /// <summary>
        /// Inserts a 工单表配置表 row for the name and alias and returns it as read back by GetTable, so
        /// the result carries the database-assigned ID.
        /// </summary>
        public static Table AddTable(string tableName,string alias)
        {
            int tableId;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "insert into 工单表配置表 (表名, 别名) values(@表名, @别名)\n";
                    // Sent in the same batch as the insert so SCOPE_IDENTITY returns the ID of
                    // this insert rather than one made by another session.
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    // A null name or alias is stored as an empty string, not SQL NULL.
                    AddSqlParameter(cmd, "@表名", tableName ?? string.Empty);
                    AddSqlParameter(cmd, "@别名", alias ?? string.Empty);
                    // SCOPE_IDENTITY returns a decimal; Convert.ToInt32 throws OverflowException
                    // once the identity passes int.MaxValue.
                    tableId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            // Re-reading gives only ID, Name and Alias; the template and style fields stay unset
            // on the returned Table.
            return GetTable(tableId);
        }

        /// <summary>
        /// Returns the registry row with the given ID, or null when no row matches.
        /// </summary>
        public static Table GetTable(int tableId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // tableId is an int, so the concatenated text can only be a number.
                    cmd.CommandText = "select * from 工单表配置表 where ID = " + tableId;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // The loop returns on the first row, so it reads at most one row even
                        // though it is written as a loop.
                        while (reader.Read())
                        {
                            // GetInt64 requires the ID column to be bigint; a NULL 表名 or 别名
                            // becomes an empty string through Convert.ToString.
                            return new Table
                                {
                                    ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                    , Name = Convert.ToString(reader["表名"])
                                    , Alias = Convert.ToString(reader["别名"])
                                };
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns registered tables whose 表名 appears in the result of clauseIn, optionally
        /// narrowed by a substring filter, ordered by name.
        /// </summary>
        public static List<Table> QueryTablesIn(string clauseIn, string filter)
        {
            List<Table> tables = new List<Table>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where exists (\n";
                    // clauseIn is pasted into the SQL as a derived table and must be a SELECT that
                    // yields a column named 表名; the wrappers below alias their columns to that
                    // name for this reason.
                    cmd.CommandText += "  select null from (" + clauseIn + ") t\n";
                    // EXISTS makes a table appear once even when several configuration rows
                    // reference it, e.g. a ledger table named in both 设备关系配置表 and 设备养护配置表.
                    cmd.CommandText += "  where 工单表配置表.表名 = t.表名)\n";
                    
                    // Null or empty skips filtering; a whitespace-only filter is not empty, trims
                    // to "" and becomes '%%', which matches every non-NULL name.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        cmd.CommandText += "  and 表名 like @filter\n";
                        // The filter is bound as a parameter and wrapped in %, so "ABC" matches
                        // any name containing ABC; the caller's own % or _ still act as LIKE
                        // wildcards.
                        AddSqlParameter(cmd, "@filter", "%" + filter.Trim() + "%");
                    }
                    cmd.CommandText += "order by 表名\n";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Unlike GetTable, this fills the style, template and interface fields
                            // too; NULL columns arrive as empty strings.
                            var item = new Table 
                            { 
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , Name = Convert.ToString(reader["表名"])
                                , Alias = Convert.ToString(reader["别名"])
                                , Style = Convert.ToString(reader["表格样式"])
                                , OfficeTmpl = Convert.ToString(reader["导出模板"])
                                , WebTmpl = Convert.ToString(reader["显示模板"])
                                , Interface = Convert.ToString(reader["接口配置"])
                            };
                            tables.Add(item);
                        }
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// Returns registered tables that no configuration table references, by passing the union
        /// of every referencing column to QueryTablesNotIn.
        /// </summary>
        public static List<Table> QueryUnconfiguredTables(string filter)
        {
            // Each branch aliases its column to 表名 for the join in QueryTablesNotIn; UNION ALL
            // keeps duplicates, which does no harm because only existence is tested. A table named
            // in any one of the nine sources is left out.
            return QueryTablesNotIn(
                "select 事件主表 表名 from 工单事件配置表 "
                + "union all select 表名 from 工单流程节点配置表 "
                + "union all select 设备任务表 表名 from 设备养护配置表 "
                + "union all select 设备台账表 表名 from 设备关系配置表 "
                + "union all select 设备台账表 表名 from 设备养护配置表 "
                + "union all select 设备反馈表 表名 from 设备养护反馈配置表 "
                + "union all select 反馈表名 表名 from 工单设备反馈配置表 "
                + "union all select 台账表名 表名 from 工单台账模型配置表 "
                + "union all select 反馈表名 表名 from 工单设备编辑配置表"
                , filter
            );
        }

        /// <summary>
        /// Mirror of QueryTablesIn using NOT EXISTS: returns registered tables whose name does not
        /// appear in clauseIn, with the same filter and ordering.
        /// </summary>
        public static List<Table> QueryTablesNotIn(string clauseIn, string filter)
        {
            List<Table> tables = new List<Table>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from 工单表配置表\n";
                    cmd.CommandText += "where not exists (\n";
                    cmd.CommandText += "  select null from (" + clauseIn + ") t\n";
                    // With NOT EXISTS, a NULL 表名 from clauseIn matches nothing and so excludes no
                    // table.
                    cmd.CommandText += "  where 工单表配置表.表名 = t.表名)\n";

                    if (!string.IsNullOrEmpty(filter))
                    {
                        cmd.CommandText += "  and 表名 like @filter\n";
                        AddSqlParameter(cmd, "@filter", "%" + filter.Trim() + "%");
                    }
                    cmd.CommandText += "order by 表名\n";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var item = new Table
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , Name = Convert.ToString(reader["表名"])
                                , Alias = Convert.ToString(reader["别名"])
                                , Style = Convert.ToString(reader["表格样式"])
                                , OfficeTmpl = Convert.ToString(reader["导出模板"])
                                , WebTmpl = Convert.ToString(reader["显示模板"])
                                , Interface = Convert.ToString(reader["接口配置"])
                            };
                            tables.Add(item);
                        }
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// Computes, per registered table, counts that compare 工单表字段配置表 against the table's real
        /// columns; tableId 0 and tableNames null mean no restriction, giving one row per
        /// registered table.
        /// </summary>
        public static List<TableStatistics> QueryTableStatistics(int tableId = 0, string[] tableNames = null)
        {
            List<TableStatistics> tableStatistics = new List<TableStatistics>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select 工单表配置表.ID\n";
                    cmd.CommandText += "  , 工单表配置表.表名\n";
                    // Each count comes from a left-joined aggregate, and isnull turns a missing
                    // aggregate row into 0 for tables with nothing to count.
                    cmd.CommandText += "  , isnull(fc.数量, 0) 字段数量\n";
                    cmd.CommandText += "  , isnull(fmc.数量, 0) 缺少字段数量\n";
                    cmd.CommandText += "  , isnull(frc.数量, 0) 重复字段数量\n";
                    cmd.CommandText += "  , isnull(fec.数量, 0) 额外字段数量\n";
                    cmd.CommandText += "  , isnull(fgc.数量, 0) 分组数量\n";
                    cmd.CommandText += "  , isnull(fxc.数量, 0) 触发字段数量\n";
                    cmd.CommandText += "  , isnull(fvc.数量, 0) 触发事件数量\n";
                    cmd.CommandText += "from 工单表配置表\n";
                    // fc counts field-configuration rows per table; the left join keeps tables
                    // with none, and count over the joined ID ignores the NULL, giving 0.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量 from 工单表配置表\n";
                    cmd.CommandText += "      left join 工单表字段配置表 on 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fc on fc.ID = 工单表配置表.ID\n";
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量 from 工单表配置表\n";
                    cmd.CommandText += "      left join 工单表字段配置表 on 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    // fmc counts configured fields with no matching column in
                    // information_schema.columns, matched by table name and column name.
                    cmd.CommandText += "    where not exists (select 0 from information_schema.columns\n";
                    cmd.CommandText += "      where 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME\n";
                    cmd.CommandText += "        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME)\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fmc on fmc.ID = 工单表配置表.ID\n";
                    // frc counts (表名, 字段名) pairs configured more than once, counting each
                    // duplicated name once: field A configured three times and B twice gives 2,
                    // not 3.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表配置表.ID) 数量 from 工单表配置表, (\n";
                    cmd.CommandText += "      select 表名 from 工单表字段配置表 group by 表名, 字段名\n";
                    cmd.CommandText += "      having count(ID) > 1) t\n";
                    cmd.CommandText += "    where 工单表配置表.表名 = t.表名\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) frc on frc.ID = 工单表配置表.ID\n";
                    // fec counts real columns with no field-configuration row; for a table from
                    // CreateCaseTable with no field rows, ID and 工单编号 give 2 here and 0 in fc.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(information_schema.columns.COLUMN_NAME) 数量\n";
                    cmd.CommandText += "    from 工单表配置表\n";
                    cmd.CommandText += "      left join information_schema.columns on 工单表配置表.表名 = information_schema.columns.TABLE_NAME\n";
                    cmd.CommandText += "    where not exists (select 0 from 工单表字段配置表\n";
                    cmd.CommandText += "        where information_schema.columns.TABLE_NAME = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and information_schema.columns.COLUMN_NAME = 工单表字段配置表.字段名)\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fec on fec.ID = 工单表配置表.ID\n";
                    // fgc counts distinct non-empty 界面分组 values, so ten fields spread over groups
                    // X and Y give 2.
                    cmd.CommandText += "  left join (select ID, count(界面分组) 数量 from (\n";
                    cmd.CommandText += "      select 工单表配置表.ID, 工单表字段配置表.界面分组\n";
                    cmd.CommandText += "      from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "      where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and 工单表字段配置表.界面分组 <> '' and 工单表字段配置表.界面分组 is not null\n";
                    cmd.CommandText += "      group by 工单表配置表.ID, 工单表字段配置表.界面分组) t\n";
                    cmd.CommandText += "    group by ID) fgc on fgc.ID = 工单表配置表.ID\n";
                    // fxc counts field rows whose 触发异常值 is non-empty, one per row.
                    cmd.CommandText += "  left join (select 工单表配置表.ID, count(工单表字段配置表.ID) 数量\n";
                    cmd.CommandText += "    from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "    where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "      and 工单表字段配置表.触发异常值 <> ''\n";
                    cmd.CommandText += "      and 工单表字段配置表.触发异常值 is not null\n";
                    cmd.CommandText += "    group by 工单表配置表.ID) fxc on fxc.ID = 工单表配置表.ID\n";
                    // fvc counts distinct non-empty 触发事件 values, so two fields raising the same
                    // event count once.
                    cmd.CommandText += "  left join (select ID, count(触发事件) 数量 from (\n";
                    cmd.CommandText += "      select 工单表配置表.ID, 工单表字段配置表.触发事件\n";
                    cmd.CommandText += "      from 工单表配置表, 工单表字段配置表\n";
                    cmd.CommandText += "      where 工单表配置表.表名 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "        and 工单表字段配置表.触发事件 <> ''\n";
                    cmd.CommandText += "        and 工单表字段配置表.触发事件 is not null\n";
                    cmd.CommandText += "      group by 工单表配置表.ID, 工单表字段配置表.触发事件) t\n";
                    cmd.CommandText += "    group by ID) fvc on fvc.ID = 工单表配置表.ID\n";
                    // 1=1 lets each optional condition below be appended with a leading "and"
                    // whatever else was added.
                    cmd.CommandText += "where 1=1\n";

                    // Only positive IDs filter; 0 or a negative value returns all tables.
                    if (tableId > 0)
                    {
                        cmd.CommandText += "  and 工单表配置表.ID = @ID\n";
                        AddSqlParameter(cmd, "@ID", tableId);
                    }
                    // Each name gets its own parameter: {"A","B"} becomes "in (@表名0,@表名1)" with A
                    // and B bound, so names never enter the SQL text. Combined with tableId, both
                    // conditions must hold.
                    if (tableNames != null && tableNames.Length > 0)
                    {
                        string[] paramNames = new string[tableNames.Length];
                        for (int i = 0; i < tableNames.Length; i++)
                        {
                            paramNames[i] = "@表名" + i;
                            AddSqlParameter(cmd, paramNames[i], tableNames[i]);
                        }
                        string names = string.Join(",", paramNames);
                        cmd.CommandText += "  and 工单表配置表.表名 in (" + names + ")\n";
                    }

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The counts are read with Convert.ToInt32, which the isnull wrapping
                            // keeps from ever seeing NULL.
                            var statistic = new TableStatistics
                            {
                                TableID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , TableName = Convert.ToString(reader["表名"])
                                , FieldCount = Convert.ToInt32(reader["字段数量"])
                                , MissingFieldCount = Convert.ToInt32(reader["缺少字段数量"])
                                , RepeatFieldCount = Convert.ToInt32(reader["重复字段数量"])
                                , ExtraFieldCount = Convert.ToInt32(reader["额外字段数量"])
                                , GroupCount = Convert.ToInt32(reader["分组数量"])
                                , ExceptionFields = Convert.ToInt32(reader["触发字段数量"])
                                , ExceptionEvents = Convert.ToInt32(reader["触发事件数量"])
                            };
                            tableStatistics.Add(statistic);
                        }
                    }
                }
            }
            return tableStatistics;
        }


        /// <summary>
        /// 添加SQL参数
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <param name="paramName">参数名称</param>
        /// <param name="value">参数值</param>
        public static SqlParameter AddSqlParameter(SqlCommand command, string paramName, object value)
        {
            var parameter = new SqlParameter(paramName, value);
            // A parameter whose Value is null is treated as not supplied, so null is replaced by
            // DBNull.Value to send SQL NULL.
            if (value == null)
                parameter.Value = DBNull.Value;
            return command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Registered tables used as 事件主表 in 工单事件配置表.
        /// </summary>
        public static List<Table> QueryConfiguredEventTables(string filter)
        {
            return QueryTablesIn("select 事件主表 表名 from 工单事件配置表", filter);
        }

        /// <summary>
        /// Registered tables bound to workflow nodes in 工单流程节点配置表.
        /// </summary>
        public static List<Table> QueryConfiguredCaseTables(string filter)
        {
            return QueryTablesIn("select 表名 from 工单流程节点配置表", filter);
        }

        /// <summary>
        /// Registered tables used as 设备任务表 in 设备养护配置表.
        /// </summary>
        public static List<Table> QueryConfiguredCuringTaskTables(string filter)
        {
            return QueryTablesIn("select 设备任务表 表名 from 设备养护配置表", filter);
        }

        /// <summary>
        /// Registered tables named as 设备台账表 in either 设备关系配置表 or 设备养护配置表; a table in both appears
        /// once because QueryTablesIn tests existence.
        /// </summary>
        public static List<Table> QueryConfiguredLedgerTables(string filter)
        {
            return QueryTablesIn("select 设备台账表 表名 from 设备关系配置表"
                + " union all select 设备台账表 表名 from 设备养护配置表", filter);
        }

        /// <summary>
        /// Registered tables named as 台账表名 in 工单台账模型配置表.
        /// </summary>
        public static List<Table> QueryAccountTables(string filter)
        {
            return QueryTablesIn("select 台账表名 表名 from 工单台账模型配置表", filter);
        }

        /// <summary>
        /// Registered tables named as 反馈表名 in 工单设备编辑配置表.
        /// </summary>
        public static List<Table> QueryCollectAttributeTables(string filter)
        {
            return QueryTablesIn("select 反馈表名 表名 from 工单设备编辑配置表", filter);
        }

        /// <summary>
        /// Feedback tables from 设备养护反馈配置表 whose 业务名称 is absent from 设备养护配置表;
        /// QueryMaintainFeedbackTables returns the complementary set.
        /// </summary>
        public static List<Table> QueryWorkFeedbackTables(string filter)
        {
            return QueryTablesIn("select 设备反馈表 表名 from 设备养护反馈配置表 where 业务名称 not in "+
                "(select 业务名称 from 设备养护配置表)", filter);
        }

        /// <summary>
        /// Feedback tables from 设备养护反馈配置表 whose 业务名称 also appears in 设备养护配置表.
        /// </summary>
        public static List<Table> QueryMaintainFeedbackTables(string filter)
        {
            return QueryTablesIn("select 设备反馈表 表名 from 设备养护反馈配置表 where 业务名称 in " +
                "(select 业务名称 from 设备养护配置表)", filter);
        }

        /// <summary>
        /// A NULL 是否删除 or any value other than 1 counts as not deleted, so only rows marked exactly
        /// 1 are left out.
        /// </summary>
        public static List<Table> QueryConfiguredPatrolFeedbackTables(string filter)
        {
            return QueryTablesIn("select 反馈表名 表名 from 工单设备反馈配置表 where 是否删除 is null or 是否删除 <> 1 ", filter);
        }

        /// <summary>
        /// Lists workflows from FLOWCTRLTBL with their optional 工单流程配置表 extension and
        /// auxiliary-view count; flowId 0 and a null or empty name mean no filter.
        /// </summary>
        public static List<Flow> QueryFlows(int flowId = 0, string flowName = null)
        {
            List<Flow> flows = new List<Flow>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // FLOWCTRLTBL columns are aliased so they cannot clash with same-named columns
                    // brought in by 工单流程配置表.*; unaliased names such as ID and 流程名称 below therefore
                    // come from the extension table.
                    cmd.CommandText = "select FLOWCTRLTBL.流程ID 工作流流程ID\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程名称 工作流流程名称\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程编码 工作流流程编码\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.所属系统 工作流流程所属系统\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.编号前缀 工作流流程编号前缀\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程描述 工作流流程描述\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程状态 工作流流程状态\n";
                    cmd.CommandText += "  , CT.辅助视图数量\n";
                    cmd.CommandText += "  , 工单流程配置表.*\n";
                    cmd.CommandText += "  from FLOWCTRLTBL\n";
                    // Left joins keep every workflow even without an extension row; a name with
                    // several 工单流程配置表 rows yields one Flow per row.
                    cmd.CommandText += "  left join 工单流程配置表 on FLOWCTRLTBL.流程名称 = 工单流程配置表.流程名称\n";
                    cmd.CommandText += "  left join (select 流程名称, COUNT(*) 辅助视图数量 from 工单流程辅助视图配置表 group by 流程名称) CT\n";
                    cmd.CommandText += "	on FLOWCTRLTBL.流程名称 = CT.流程名称\n";
                    cmd.CommandText += "where 1 = 1\n";

                    if (flowId > 0)
                    {
                        cmd.CommandText += "  and FLOWCTRLTBL.流程ID = @流程ID\n";
                        AddSqlParameter(cmd, "@流程ID", flowId);
                    }
                    if (!string.IsNullOrEmpty(flowName))
                    {
                        cmd.CommandText += "  and FLOWCTRLTBL.流程名称 = @流程名称\n";
                        AddSqlParameter(cmd, "@流程名称", flowName);
                    }
                    // In SQL Server ascending order, rows whose 显示顺序 is NULL sort first.
                    cmd.CommandText += "order by 显示顺序\n";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Flow flow = new Flow
                            {
                                ID = Convert.ToInt32(reader["工作流流程ID"])
                                , Name = Convert.ToString(reader["工作流流程名称"])
                                , Code = Convert.ToString(reader["工作流流程编码"])
                                , System = Convert.ToString(reader["工作流流程所属系统"])
                                , Prefix = Convert.ToString(reader["工作流流程编号前缀"])
                                , text = Convert.ToString(reader["工作流流程描述"])
                                , Exist = Convert.ToString(reader["工作流流程状态"])
                            };
                            // A NULL extension ID means the left join found no 工单流程配置表 row, so
                            // Extend stays null.
                            flow.Extend = reader["ID"] != DBNull.Value ? new FlowExtend
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , FlowName = Convert.ToString(reader["流程名称"])
                                , WebPage = Convert.ToString(reader["办理页面"])
                                , MobilePage = Convert.ToString(reader["手持办理页面"])
                                , InterfaceConfig = Convert.ToString(reader["接口配置"])
                                , UseFixedCodingRule =  reader["自定义前缀"] == DBNull.Value ? 0 : Convert.ToInt32(reader["自定义前缀"])
                                , CustomHeader = Convert.ToString(reader["列表表头"])
                                , CustomFileter = Convert.ToString(reader["筛选条件"])
                            } : null;
                            // NULL here means no auxiliary views were configured, counted as 0.
                            flow.ExtendPageCount = reader["辅助视图数量"] == DBNull.Value ? 0 : Convert.ToInt32(reader["辅助视图数量"]);
                            if (flow.Extend != null && reader["关闭事件"] != DBNull.Value)
                            {
                                int behavior = Convert.ToInt32(reader["关闭事件"]);
                                // Only 0 to 3 are cast to FlowEndBehavior; NULL or any other value
                                // leaves FlowEndBehavior as the FlowExtend initializer set it.
                                if (behavior >= 0 && behavior <= 3)
                                {
                                    flow.Extend.FlowEndBehavior = (FlowEndBehavior)behavior;
                                }
                            }
                            flows.Add(flow);
                        }
                    }
                }
            }
            return flows;
        }

        /// <summary>
        /// Returns the first matching workflow or null; with flowId 0 or less no filter applies, so
        /// the first workflow in display order comes back.
        /// </summary>
        public static Flow GetFlow(int flowId)
        {
            foreach (Flow flow in QueryFlows(flowId))
            {
                return flow;
            }
            return null;
        }

        /// <summary>
        /// Same as the ID overload but filtered by name; a null or empty name returns the first
        /// workflow overall.
        /// </summary>
        public static Flow GetFlow(string flowName)
        {
            foreach (Flow flow in QueryFlows(0, flowName))
            {
                return flow;
            }
            return null;
        }

        /// <summary>
        /// Lists nodes of one workflow in 序号 order, each with its optional 工单流程节点配置表 extension and
        /// auxiliary-view count.
        /// </summary>
        public static List<FlowNode> QueryFlowNodes(int flowId)
        {
            List<FlowNode> flowNodes = new List<FlowNode>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select FLOWCTRLTBL.流程ID 工作流流程ID\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程名称 工作流流程名称\n";
                    cmd.CommandText += "  , FLOWNODE.活动ID 工作流活动ID\n";
                    cmd.CommandText += "  , FLOWNODE.节点名称 工作流节点名称\n";
                    cmd.CommandText += "  , FLOWNODE.节点类型 工作流节点类型\n";
                    cmd.CommandText += "  , FLOWNODE.序号 工作流节点序号\n";
                    cmd.CommandText += "  , FLOWNODE.节点ID 工作流节点ID\n";
                    // 联合标志, 本节点协办标志 and 是否检查前面在办 come from FLOWNODE unaliased and are only read
                    // when an extension row exists.
                    cmd.CommandText += "  , FLOWNODE.联合标志 \n";
                    cmd.CommandText += "  , FLOWNODE.本节点协办标志 \n";
                    cmd.CommandText += "  , FLOWNODE.是否检查前面在办 \n";
                    cmd.CommandText += "  , CT.辅助视图数量\n";
                    cmd.CommandText += "  , 工单流程节点配置表.*\n";
                    cmd.CommandText += "  from FLOWNODE \n";
                    cmd.CommandText += "  left join FLOWCTRLTBL on FLOWNODE.流程ID = FLOWCTRLTBL.流程ID\n";
                    cmd.CommandText += "  left join 工单流程节点配置表\n";
                    cmd.CommandText += "    on 工单流程节点配置表.流程名称 = FLOWCTRLTBL.流程名称\n";
                    // The extension row is matched by workflow name and node name together, so
                    // renaming either drops the link.
                    cmd.CommandText += "      and 工单流程节点配置表.节点名称 = FLOWNODE.节点名称\n";
                    cmd.CommandText += "  left join (select 流程名称, 节点名称, COUNT(*) 辅助视图数量 from 工单流程辅助视图配置表 group by 流程名称, 节点名称) CT\n";
                    cmd.CommandText += "	on FLOWCTRLTBL.流程名称 = CT.流程名称 and FLOWNODE.节点名称 = CT.节点名称\n";
                    // The filter on FLOWCTRLTBL drops nodes without a matching workflow, so the
                    // first left join acts as an inner join. flowId is an int placed in quotes,
                    // and SQL Server converts the literal to the column type.
                    cmd.CommandText += "where FLOWCTRLTBL.流程ID = '"+flowId+"'\n";
                    cmd.CommandText += "order by FLOWNODE.序号\n";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FlowNode flowNode = new FlowNode
                            {
                                ID = Convert.ToInt32(reader["工作流活动ID"])
                                , Name = Convert.ToString(reader["工作流节点名称"])
                                , FlowID = Convert.ToInt32(reader["工作流流程ID"])
                                , FlowName = Convert.ToString(reader["工作流流程名称"])
                                , Type = Convert.ToInt32(reader["工作流节点类型"])
                                , Order = Convert.ToInt32(reader["工作流节点序号"])
                                , NodeID = Convert.ToInt32(reader["工作流节点ID"])
                            };
                            // Extend is built only when the extension ID is non-NULL; the bit
                            // columns read false when NULL.
                            flowNode.Extend = reader["ID"] != DBNull.Value ? 
                            new FlowNodeExtend
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , FlowName = Convert.ToString(reader["流程名称"])
                                , NodeName = Convert.ToString(reader["节点名称"])
                                , NodeAliasName = Convert.ToString(reader["节点别名"])
                                , Handover = Convert.ToString(reader["移交方式"])
                                , NodeType = Convert.ToString(reader["操作类型"])
                                , TableName = Convert.ToString(reader["表名"])
                                , SeeFields = Convert.ToString(reader["查看字段集"])
                                , Fields = Convert.ToString(reader["字段集"])
                                , WebPage = Convert.ToString(reader["视图模块"])
                                , MobilePage = Convert.ToString(reader["手持视图模块"])
                                , PageParam = Convert.ToString(reader["视图参数"])
                                , EditableLater = reader["可否补正"] != System.DBNull.Value && 
                                Convert.ToBoolean(reader["可否补正"])
                                , Rollbackable = reader["可否回退"] != System.DBNull.Value &&
                                Convert.ToBoolean(reader["可否回退"])
                                , RollbackNode = Convert.ToString(reader["回退至节点"])
                                , FeedbackName = Convert.ToString(reader["反馈名称"])
                                , FeedbackToEvent = reader["反馈显示到事件"] != System.DBNull.Value &&
                                Convert.ToBoolean(reader["反馈显示到事件"])
                                , Transferable = Convert.ToString(reader["可否平级移交"])
                                , EventsInformation = Convert.ToString(reader["显示事件信息"])
                                , RelativeEvents = Convert.ToString(reader["关联事件"])
                                , RollbackMode = Convert.ToInt32(reader["回退方式"])
                                , UnionMark = Convert.ToInt32(reader["联合标志"])
                                , IsCheckPreviousDoing = Convert.ToInt32(reader["是否检查前面在办"])
                                , MarkOfThisNode = Convert.ToInt32(reader["本节点协办标志"])
                            } : null;
                            flowNode.ExtendPageCount = reader["辅助视图数量"] == DBNull.Value ? 0 : Convert.ToInt32(reader["辅助视图数量"]);
                            flowNodes.Add(flowNode);
                        }
                    }
                }
            }
            return flowNodes;
        }

        /// <summary>
        /// Returns one node by its 活动ID with the same extension mapping as QueryFlowNodes, or null
        /// when none matches.
        /// </summary>
        public static FlowNode GetFlowNode(int flowNodeId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select FLOWCTRLTBL.流程ID 工作流流程ID\n";
                    cmd.CommandText += "  , FLOWCTRLTBL.流程名称 工作流流程名称\n";
                    cmd.CommandText += "  , FLOWNODE.活动ID 工作流活动ID\n";
                    cmd.CommandText += "  , FLOWNODE.节点名称 工作流节点名称\n";
                    cmd.CommandText += "  , FLOWNODE.节点类型 工作流节点类型\n";
                    cmd.CommandText += "  , FLOWNODE.序号 工作流节点序号\n";
                    // 节点ID is not selected here, so NodeID keeps its default on the returned node,
                    // unlike QueryFlowNodes.
                    cmd.CommandText += "  , FLOWNODE.联合标志 \n";
                    cmd.CommandText += "  , FLOWNODE.本节点协办标志 \n";
                    cmd.CommandText += "  , FLOWNODE.是否检查前面在办 \n";
                    cmd.CommandText += "  , CT.辅助视图数量\n";
                    cmd.CommandText += "  , 工单流程节点配置表.*\n";
                    cmd.CommandText += "  from FLOWCTRLTBL\n";
                    cmd.CommandText += "  left join FLOWNODE on FLOWNODE.流程ID = FLOWCTRLTBL.流程ID\n";
                    cmd.CommandText += "  left join 工单流程节点配置表\n";
                    cmd.CommandText += "    on 工单流程节点配置表.流程名称 = FLOWCTRLTBL.流程名称\n";
                    cmd.CommandText += "      and 工单流程节点配置表.节点名称 = FLOWNODE.节点名称\n";
                    cmd.CommandText += "  left join (select 流程名称, 节点名称, COUNT(*) 辅助视图数量 from 工单流程辅助视图配置表 group by 流程名称, 节点名称) CT\n";
                    cmd.CommandText += "	on FLOWCTRLTBL.流程名称 = CT.流程名称 and FLOWNODE.节点名称 = CT.节点名称\n";
                    // Joining from FLOWCTRLTBL, the 活动ID filter still limits rows to workflows
                    // that have that node.
                    cmd.CommandText += "where FLOWNODE.活动ID = '" + flowNodeId + "'\n";
                    cmd.CommandText += "order by FLOWNODE.序号\n";

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Returns on the first row read, so if several rows match only the first
                        // is used.
                        while (reader.Read())
                        {
                            FlowNode flowNode = new FlowNode
                            {
                                ID = Convert.ToInt32(reader["工作流活动ID"])
                                , Name = Convert.ToString(reader["工作流节点名称"])
                                , FlowID = Convert.ToInt32(reader["工作流流程ID"])
                                , FlowName = Convert.ToString(reader["工作流流程名称"])
                                , Type = Convert.ToInt32(reader["工作流节点类型"])
                                , Order = Convert.ToInt32(reader["工作流节点序号"])
                            };
                            flowNode.Extend = reader["ID"] != DBNull.Value ?
                            new FlowNodeExtend
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID")))
                                , FlowName = Convert.ToString(reader["流程名称"])
                                , NodeName = Convert.ToString(reader["节点名称"])
                                , NodeAliasName = Convert.ToString(reader["节点别名"])
                                , Handover = Convert.ToString(reader["移交方式"])
                                , NodeType = Convert.ToString(reader["操作类型"])
                                , TableName = Convert.ToString(reader["表名"])
                                , SeeFields = Convert.ToString(reader["查看字段集"])
                                , Fields = Convert.ToString(reader["字段集"])
                                , WebPage = Convert.ToString(reader["视图模块"])
                                , MobilePage = Convert.ToString(reader["手持视图模块"])
                                , PageParam = Convert.ToString(reader["视图参数"])
                                , EditableLater = reader["可否补正"] != System.DBNull.Value &&
                                Convert.ToBoolean(reader["可否补正"])
                                , Rollbackable = reader["可否回退"] != System.DBNull.Value &&
                                Convert.ToBoolean(reader["可否回退"])
                                , RollbackNode = Convert.ToString(reader["回退至节点"])
                                , FeedbackName = Convert.ToString(reader["反馈名称"])
                                , FeedbackToEvent = reader["反馈显示到事件"] != System.DBNull.Value &&
                                Convert.ToBoolean(reader["反馈显示到事件"])
                                , Transferable = Convert.ToString(reader["可否平级移交"])
                                , EventsInformation = Convert.ToString(reader["显示事件信息"])
                                , RelativeEvents = Convert.ToString(reader["关联事件"])
                                , RollbackMode = Convert.ToInt32(reader["回退方式"])
                                , UnionMark = Convert.ToInt32(reader["联合标志"])
                                , IsCheckPreviousDoing = Convert.ToInt32(reader["是否检查前面在办"])
                                , MarkOfThisNode = Convert.ToInt32(reader["本节点协办标志"])
                            } : null;
                            // As in QueryFlowNodes, a node with no auxiliary views reads 0.
                            flowNode.ExtendPageCount = reader["辅助视图数量"] == DBNull.Value ? 0 : Convert.ToInt32(reader["辅助视图数量"]);
                            return flowNode;
                        }
                    }
                }
            }
            return null;
        }
    }
}
