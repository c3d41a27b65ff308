/*
 * Reads and writes maintenance (curing) configuration rows and feedback configuration rows in the
 * workflow database. It also builds candidate lists from ledger tables, event settings and the
 * material tables. Each method opens its own SqlConnection from
 * ConnectionStringManager.WorkflowConnectionString, runs its command and disposes everything
 * before it returns, so calls share no connection or transaction. AddCuring and AddFeedback insert
 * a row, take the new identity and read the row back through GetCuring or GetFeedback, which
 * return the first result of QueryCurings or QueryFeedbacks for that ID. The equipment and part
 * candidate queries first load a curing to find its ledger table and check its columns with
 * IsColumnExist before querying that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using CityServer.Lawer;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 提供养护配置对象的管理访问方法
    /// </summary>
    public static partial class Access
    {
        /// <summary>
        /// 添加并返回应用到17的养护配置对象新对象
        /// </summary>
        /// <param name="curing">含有新建参数的养护配置对象</param>
        public static Curing AddCuring(Curing curing)
        {
            // newId is set inside the using blocks and read only after the connection is disposed,
            // so the read-back in GetCuring runs on a new connection.
            int newId;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The INSERT and the trailing "select SCOPE_IDENTITY()" are sent as one batch,
                    // so ExecuteScalar returns the identity created by this insert in this scope.
                    // The column list and the values list must stay in the same order. Parameters
                    // are matched by name, so the order of the AddSqlParameter calls below does
                    // not matter.
                    cmd.CommandText = "insert into 设备养护配置表 (业务名称, 任务编码前缀, 计划养护类型, GIS图层, GIS条件, 设备台账表, 站点, 台账字段集\n";
                    cmd.CommandText += "  , 台账显示字段,台账检索字段, 设备任务表, 任务字段集, 任务显示字段集, 任务审核列表字段, 手持任务列表字段, 能否GIS分区, 是否自动派发, 能否延期\n";
                    cmd.CommandText += "  , 容忍延期天数, 能否退单, 能否编辑台账, 能否添加台账, 能否同步数据, 添加到停气列表, 任务生成时长, 养护人员角色\n";
                    cmd.CommandText += "  , 能否添加材料, 能否添加耗材, 基准时间字段, 手持能否编辑台账, 关联事件,接口配置)\n";
                    cmd.CommandText += "values (@业务名称, @任务编码前缀, @计划养护类型, @GIS图层, @GIS条件, @设备台账表, @站点, @台账字段集\n";
                    cmd.CommandText += "  , @台账显示字段,@台账检索字段, @设备任务表, @任务字段集, @任务显示字段集, @任务审核列表字段, @手持任务列表字段, @能否GIS分区, @是否自动派发, @能否延期\n";
                    cmd.CommandText += "  , @容忍延期天数, @能否退单, @能否编辑台账, @能否添加台账, @能否同步数据, @添加到停气列表, @任务生成时长, @养护人员角色\n";
                    cmd.CommandText += "  , @能否添加材料, @能否添加耗材, @基准时间字段, @手持能否编辑台账, @关联事件,@接口配置)\n";
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    // UpdateCuring binds the same column-to-property mapping and QueryCurings
                    // reads it back, so a new column has to be added in all three places. The 站点
                    // column is bound from Roles and read back into Roles.
                    AddSqlParameter(cmd, "@业务名称", curing.Name);
                    AddSqlParameter(cmd, "@任务编码前缀", curing.Code);
                    AddSqlParameter(cmd, "@计划养护类型", curing.Types);
                    AddSqlParameter(cmd, "@关联事件", curing.RelativeEvents);
                    AddSqlParameter(cmd, "@GIS图层", curing.LedgerGisLayer);
                    AddSqlParameter(cmd, "@GIS条件", curing.LedgerGisFilter);
                    AddSqlParameter(cmd, "@设备台账表", curing.LedgerTable);
                    AddSqlParameter(cmd, "@站点", curing.Roles);
                    AddSqlParameter(cmd, "@台账字段集", curing.LedgerFields);
                    AddSqlParameter(cmd, "@台账显示字段", curing.LedgerListFields);
                    AddSqlParameter(cmd, "@台账检索字段", curing.LedgerFastIndexes);
                    AddSqlParameter(cmd, "@设备任务表", curing.TaskTable);
                    AddSqlParameter(cmd, "@任务字段集", curing.TaskFields);
                    AddSqlParameter(cmd, "@任务显示字段集", curing.TaskListFields);
                    AddSqlParameter(cmd, "@任务审核列表字段", curing.TaskReviewFields);
                    AddSqlParameter(cmd, "@手持任务列表字段", curing.TaskMobileFields);
                    // bool properties are sent as 1 or 0, and QueryCurings turns them back into
                    // bool with Convert.ToBoolean. Integer settings such as TaskAutoDispatch,
                    // LedgerFromGis, AddToSupplyList and TaskCycle are passed through unchanged.
                    AddSqlParameter(cmd, "@能否GIS分区", curing.LedgerGisPatitionable ? 1 : 0);
                    AddSqlParameter(cmd, "@是否自动派发", curing.TaskAutoDispatch);
                    AddSqlParameter(cmd, "@能否延期", curing.TaskDelayAllowed ? 1 : 0);
                    AddSqlParameter(cmd, "@容忍延期天数", curing.TaskDelayDays);
                    AddSqlParameter(cmd, "@能否退单", curing.TaskRollbackable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否编辑台账", curing.LedgerEditable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加台账", curing.LedgerAddable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否同步数据", curing.LedgerFromGis);
                    AddSqlParameter(cmd, "@添加到停气列表", curing.AddToGasStopList ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加材料", curing.AddToMaterialList ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加耗材", curing.AddToSupplyList);
                    AddSqlParameter(cmd, "@任务生成时长", curing.TaskCycle);
                    AddSqlParameter(cmd, "@养护人员角色", curing.TaskRoles);
                    AddSqlParameter(cmd, "@基准时间字段", curing.BaseTimeField);
                    AddSqlParameter(cmd, "@手持能否编辑台账", curing.LedgerEditableForMobile ? 1 : 0);
                    AddSqlParameter(cmd, "@接口配置", curing.InterfaceConfig);
                    // SCOPE_IDENTITY comes back as a numeric value, and Convert.ToInt32 turns it
                    // into the int key. Any SQL error raised by the insert surfaces here as an
                    // exception, and no read-back happens.
                    newId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            // Reading the row back gives the caller the stored values with the assigned ID and any
            // column defaults. The result is null if the row cannot be found again.
            return GetCuring(newId);
        }

        /// <summary>
        /// 基于配置Id获取养护配置对象
        /// </summary>
        /// <param name="curingId">养护配置主键ID</param>
        public static Curing GetCuring(int curingId)
        {
            // With curingId > 0, QueryCurings filters on ID, so the loop returns the single match
            // or falls through to null. With curingId <= 0 no filter is applied, and the first row
            // of the whole table (in no defined order) is returned.
            foreach (Curing Curing in QueryCurings(curingId))
                return Curing;
            return null;
        }

        /// <summary>
        /// 修改养护配置其它信息
        /// </summary>
        /// <param name="curing">继承自17数据对象的养护配置对象</param>
        public static bool UpdateCuring(Curing curing)
        {
            // Writes every column of the row whose ID equals curing.ID. The properties are bound
            // the same way as in AddCuring.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "update 设备养护配置表 set 业务名称 = @业务名称\n";
                    cmd.CommandText += "  , 任务编码前缀 = @任务编码前缀\n";
                    cmd.CommandText += "  , 计划养护类型 = @计划养护类型\n";
                    cmd.CommandText += "  , 关联事件 = @关联事件\n";
                    cmd.CommandText += "  , GIS图层 = @GIS图层\n";
                    cmd.CommandText += "  , GIS条件 = @GIS条件\n";
                    cmd.CommandText += "  , 设备台账表 = @设备台账表\n";
                    cmd.CommandText += "  , 站点 = @站点\n";
                    cmd.CommandText += "  , 台账字段集 = @台账字段集\n";
                    cmd.CommandText += "  , 台账显示字段 = @台账显示字段\n";
                    cmd.CommandText += "  , 台账检索字段 = @台账检索字段\n";
                    cmd.CommandText += "  , 设备任务表 = @设备任务表\n";
                    cmd.CommandText += "  , 任务字段集 = @任务字段集\n";
                    cmd.CommandText += "  , 任务显示字段集 = @任务显示字段集\n";
                    cmd.CommandText += "  , 任务审核列表字段 = @任务审核列表字段\n";
                    cmd.CommandText += "  , 手持任务列表字段 = @手持任务列表字段\n";
                    cmd.CommandText += "  , 能否GIS分区 = @能否GIS分区\n";
                    cmd.CommandText += "  , 是否自动派发 = @是否自动派发\n";
                    cmd.CommandText += "  , 能否延期 = @能否延期\n";
                    cmd.CommandText += "  , 容忍延期天数 = @容忍延期天数\n";
                    cmd.CommandText += "  , 能否退单 = @能否退单\n";
                    cmd.CommandText += "  , 能否编辑台账 = @能否编辑台账\n";
                    cmd.CommandText += "  , 能否添加台账 = @能否添加台账\n";
                    cmd.CommandText += "  , 能否同步数据 = @能否同步数据\n";
                    cmd.CommandText += "  , 添加到停气列表 = @添加到停气列表\n";
                    cmd.CommandText += "  , 能否添加材料 = @能否添加材料\n";
                    cmd.CommandText += "  , 能否添加耗材 = @能否添加耗材\n";
                    cmd.CommandText += "  , 任务生成时长 = @任务生成时长\n";
                    cmd.CommandText += "  , 养护人员角色 = @养护人员角色\n";
                    cmd.CommandText += "  , 基准时间字段 = @基准时间字段\n";
                    cmd.CommandText += "  , 手持能否编辑台账 = @手持能否编辑台账\n";
                    cmd.CommandText += "  , 接口配置 = @接口配置\n";
                    // The ID is formatted from an int, so the WHERE clause holds only a number. An
                    // object that was never saved (for example ID 0) matches no row.
                    cmd.CommandText += "where ID = " + curing.ID.ToString();
                    AddSqlParameter(cmd, "@业务名称", curing.Name);
                    AddSqlParameter(cmd, "@任务编码前缀", curing.Code);
                    AddSqlParameter(cmd, "@计划养护类型", curing.Types);
                    AddSqlParameter(cmd, "@关联事件", curing.RelativeEvents);
                    AddSqlParameter(cmd, "@GIS图层", curing.LedgerGisLayer);
                    AddSqlParameter(cmd, "@GIS条件", curing.LedgerGisFilter);
                    AddSqlParameter(cmd, "@设备台账表", curing.LedgerTable);
                    AddSqlParameter(cmd, "@站点", curing.Roles);
                    AddSqlParameter(cmd, "@台账字段集", curing.LedgerFields);
                    AddSqlParameter(cmd, "@台账显示字段", curing.LedgerListFields);
                    AddSqlParameter(cmd, "@台账检索字段", curing.LedgerFastIndexes);
                    AddSqlParameter(cmd, "@设备任务表", curing.TaskTable);
                    AddSqlParameter(cmd, "@任务字段集", curing.TaskFields);
                    AddSqlParameter(cmd, "@任务显示字段集", curing.TaskListFields);
                    AddSqlParameter(cmd, "@任务审核列表字段", curing.TaskReviewFields);
                    AddSqlParameter(cmd, "@手持任务列表字段", curing.TaskMobileFields);
                    AddSqlParameter(cmd, "@能否GIS分区", curing.LedgerGisPatitionable ? 1 : 0);
                    AddSqlParameter(cmd, "@是否自动派发", curing.TaskAutoDispatch);
                    AddSqlParameter(cmd, "@能否延期", curing.TaskDelayAllowed ? 1 : 0);
                    AddSqlParameter(cmd, "@容忍延期天数", curing.TaskDelayDays);
                    AddSqlParameter(cmd, "@能否退单", curing.TaskRollbackable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否编辑台账", curing.LedgerEditable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加台账", curing.LedgerAddable ? 1 : 0);
                    AddSqlParameter(cmd, "@能否同步数据", curing.LedgerFromGis);
                    AddSqlParameter(cmd, "@添加到停气列表", curing.AddToGasStopList ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加材料", curing.AddToMaterialList ? 1 : 0);
                    AddSqlParameter(cmd, "@能否添加耗材", curing.AddToSupplyList);
                    AddSqlParameter(cmd, "@任务生成时长", curing.TaskCycle);
                    AddSqlParameter(cmd, "@养护人员角色", curing.TaskRoles);
                    AddSqlParameter(cmd, "@基准时间字段", curing.BaseTimeField);
                    AddSqlParameter(cmd, "@手持能否编辑台账", curing.LedgerEditableForMobile ? 1 : 0);
                    AddSqlParameter(cmd, "@接口配置", curing.InterfaceConfig);
                    // ExecuteNonQuery returns the affected row count, so the result is true when
                    // the ID existed and false when it did not.
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 按照ID删除养护配置
        /// </summary>
        /// <param name="curingId">养护配置主键ID</param>
        public static bool RemoveCuring(int curingId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Deletes only the configuration row with this ID. The result is false when no
                    // row had that ID.
                    cmd.CommandText = string.Format("delete from 设备养护配置表 where ID = {0}", curingId);
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 基于ID获取应用到17的养护配置信息对象集合
        /// </summary>
        /// <param name="curingId">养护配置组主键ID</param>
        /// <param name="curingName">养护配置业务名称</param>
        public static List<Curing> QueryCurings(int curingId = 0, string curingName = null)
        {
            // Returns a list that is empty, never null, when nothing matches. Both filters are
            // optional and are combined with AND.
            List<Curing> cList = new List<Curing>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // "where 1=1" lets each optional filter be appended with "and" without
                    // tracking which one comes first. For example, QueryCurings(5, "A") produces
                    // "... where 1=1 and ID = @ID and 业务名称 = @业务名称", and QueryCurings() returns
                    // every row.
                    cmd.CommandText = "select * from 设备养护配置表 where 1=1\n";
                    // An ID of 0 or below means no ID filter.
                    if (curingId > 0)
                    {
                        cmd.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(cmd, "@ID", curingId);
                    }
                    // A null or empty name means no name filter.
                    if (!string.IsNullOrEmpty(curingName))
                    {
                        cmd.CommandText += "  and 业务名称 = @业务名称\n";
                        AddSqlParameter(cmd, "@业务名称", curingName);
                    }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // ID is read with GetInt64, so the column has to be bigint or GetInt64
                            // throws InvalidCastException. Convert.ToInt32 then throws
                            // OverflowException for keys above int.MaxValue. The string columns go
                            // through Convert.ToString, which turns DBNull into an empty string.
                            Curing c = new Curing
                            {
                                ID = Convert.ToInt32(dr.GetInt64(dr.GetOrdinal("ID"))),
                                Name = Convert.ToString(dr["业务名称"]),
                                Code = Convert.ToString(dr["任务编码前缀"]),
                                Types = Convert.ToString(dr["计划养护类型"]),
                                RelativeEvents = Convert.ToString(dr["关联事件"]),
                                LedgerGisLayer = Convert.ToString(dr["GIS图层"]),
                                LedgerGisFilter = Convert.ToString(dr["GIS条件"]),
                                LedgerTable = Convert.ToString(dr["设备台账表"]),
                                Roles = Convert.ToString(dr["站点"]),
                                LedgerFields = Convert.ToString(dr["台账字段集"]),
                                LedgerListFields = Convert.ToString(dr["台账显示字段"]),
                                LedgerFastIndexes = Convert.ToString(dr["台账检索字段"]),
                                TaskTable = Convert.ToString(dr["设备任务表"]),
                                TaskFields = Convert.ToString(dr["任务字段集"]),
                                TaskListFields = Convert.ToString(dr["任务显示字段集"]),
                                TaskReviewFields = Convert.ToString(dr["任务审核列表字段"]),
                                TaskMobileFields = Convert.ToString(dr["手持任务列表字段"]),
                                TaskRoles = Convert.ToString(dr["养护人员角色"]),
                                BaseTimeField = Convert.ToString(dr["基准时间字段"]),
                                InterfaceConfig = Convert.ToString(dr["接口配置"])
                            };
                            // Flag and number columns are assigned only when they are not DBNull,
                            // so a NULL column leaves the property at the value Curing is created
                            // with. For integer columns, Convert.ToBoolean maps 0 to false and any
                            // other value to true.
                            if (dr["能否GIS分区"] != DBNull.Value) c.LedgerGisPatitionable = Convert.ToBoolean(dr["能否GIS分区"]);
                            if (dr["是否自动派发"] != DBNull.Value) c.TaskAutoDispatch = Convert.ToInt32(dr["是否自动派发"]);
                            if (dr["能否延期"] != DBNull.Value) c.TaskDelayAllowed = Convert.ToBoolean(dr["能否延期"]);
                            if (dr["容忍延期天数"] != DBNull.Value) c.TaskDelayDays = Convert.ToInt32(dr["容忍延期天数"]);
                            if (dr["能否退单"] != DBNull.Value) c.TaskRollbackable = Convert.ToBoolean(dr["能否退单"]);
                            if (dr["能否编辑台账"] != DBNull.Value) c.LedgerEditable = Convert.ToBoolean(dr["能否编辑台账"]);
                            if (dr["能否添加台账"] != DBNull.Value) c.LedgerAddable = Convert.ToBoolean(dr["能否添加台账"]);
                            if (dr["能否同步数据"] != DBNull.Value) c.LedgerFromGis = Convert.ToInt32(dr["能否同步数据"]);
                            if (dr["添加到停气列表"] != DBNull.Value) c.AddToGasStopList = Convert.ToBoolean(dr["添加到停气列表"]);
                            if (dr["能否添加材料"] != DBNull.Value) c.AddToMaterialList = Convert.ToBoolean(dr["能否添加材料"]);
                            if (dr["能否添加耗材"] != DBNull.Value) c.AddToSupplyList = Convert.ToInt32(dr["能否添加耗材"]);
                            if (dr["任务生成时长"] != DBNull.Value) c.TaskCycle = Convert.ToInt32(dr["任务生成时长"]);
                            if (dr["手持能否编辑台账"] != DBNull.Value) c.LedgerEditableForMobile = Convert.ToBoolean(dr["手持能否编辑台账"]);
                            cList.Add(c);
                        }
                    }
                }
            }            
            return cList;
        }

        #region 调用候选项集
        /// <summary>
        /// 基于条件查询得到设备类型候选项
        /// </summary>
        /// <param name="curingId">养护配置主键ID</param>

        public static List<string> QueryCuringEquipmentTypes(int curingId)
        {
            // Returns an empty list for an unknown curing ID, or when its ledger table has no 设备类型
            // column. Checking first keeps the query below from failing on a missing column.
            List<string> tList = new List<string>();
            Curing curing = GetCuring(curingId);
            if (curing == null) return tList;
            if (!IsColumnExist(curing.LedgerTable, "设备类型")) return tList;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The table name comes from the curing's LedgerTable setting and is written
                    // into the SQL text, since a table name cannot be bound as a parameter. "group
                    // by" gives each distinct type once, and "order by" sorts them.
                    cmd.CommandText = "select 设备类型 from " + curing.LedgerTable + " group by 设备类型 order by 设备类型\n";
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string type = Convert.ToString(dr["设备类型"]);
                            // NULL and empty values still form their own group, so they are
                            // skipped here. For example, rows with 阀门, NULL and '' give ["阀门"].
                            if (string.IsNullOrEmpty(type))
                                continue;
                            tList.Add(type);
                        }
                    }
                }
            }
            return tList;
        }

        /// <summary>
        /// 基于条件查询得到部件类型候选项
        /// </summary>
        /// <param name="curingId">养护配置主键ID</param>
        /// <param name="equipment">设备类型</param>

        public static List<string> QueryCuringEquipmentPartTypes(int curingId, string equipment)
        {
            // Both columns are required, because the query filters on 设备类型 and returns 部件类型. If
            // either is missing, the result is an empty list.
            List<string> tList = new List<string>();
            Curing curing = GetCuring(curingId);
            if (curing == null) return tList;
            if (!IsColumnExist(curing.LedgerTable, "设备类型")) return tList;
            if (!IsColumnExist(curing.LedgerTable, "部件类型")) return tList;

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select 部件类型 from " + curing.LedgerTable + "\n";
                    cmd.CommandText += "where 设备类型 = @设备类型\n";
                    cmd.CommandText += "group by 部件类型 order by 部件类型\n";
                    // The equipment type is compared with =, so only part types in rows whose 设备类型
                    // exactly equals this value are returned.
                    AddSqlParameter(cmd, "@设备类型", equipment);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Skips NULL or empty part types for the same reason as in
                            // QueryCuringEquipmentTypes.
                            string type = Convert.ToString(dr["部件类型"]);
                            if (string.IsNullOrEmpty(type))
                                continue;
                            tList.Add(type);
                        }
                    }
                }
            }
            return tList;
        }

        /// <summary>
        /// 基于部件名称得到事件候选项（对多、且去重）
        /// </summary>
        /// <param name="name">业务名称</param>
        public static List<string> QueryCuringEvents(string name)
        {
            // Collects the trigger events linked to one business name from two places and returns
            // each event once.
            List<string> tList = new List<string>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The first half finds field-configuration rows of 工单表字段配置表 whose 表名 equals
                    // the 设备反馈表 of a feedback configuration with this business name, and takes
                    // their 触发事件. The second half takes 触发事件 directly from the feedback
                    // configuration rows. UNION removes duplicate (业务名称, 触发事件) pairs. Since 业务名称
                    // is fixed to one value, an event found in both places appears only once. Both
                    // halves exclude NULL and empty events.
                    cmd.CommandText = "select 设备养护反馈配置表.业务名称, 工单表字段配置表.触发事件\n";
                    cmd.CommandText += "from 设备养护反馈配置表, 工单表字段配置表\n";
                    cmd.CommandText += "where 设备养护反馈配置表.设备反馈表 = 工单表字段配置表.表名\n";
                    cmd.CommandText += "\tand 工单表字段配置表.触发事件 <> '' and 工单表字段配置表.触发事件 is not null\n";
                    cmd.CommandText += "\tand 设备养护反馈配置表.业务名称 = @业务名称\n";
                    cmd.CommandText += "group by 设备养护反馈配置表.业务名称, 工单表字段配置表.触发事件\n";
                    cmd.CommandText += "union select 业务名称, 触发事件 from 设备养护反馈配置表\n";
                    cmd.CommandText += "where 触发事件 <> '' and 触发事件 is not null\n";
                    cmd.CommandText += "\tand 业务名称 = @业务名称\n";

                    // One parameter serves both halves of the UNION, which refer to it by the same
                    // name.
                    AddSqlParameter(cmd, "@业务名称", name);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // There is no ORDER BY, so the order of events is not fixed between
                            // calls.
                            tList.Add(Convert.ToString(dr["触发事件"]));
                        }
                    }
                }
            }
            return tList;
        }

        /// <summary>
        /// 基于工单名得到关联工单候选项
        /// </summary>
        public static List<Curing> QueryCuringsOther()
        {
            // Reads rows of 工单流程节点配置表, not curing rows. Curing is used here only as an ID/name
            // pair: ID comes from the node row, Name from 反馈名称, and every other property keeps its
            // default. Duplicate names are not removed.
            List<Curing> tList = new List<Curing>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Rows with a NULL or empty 反馈名称 are excluded. The trailing "and 1=1" does not
                    // filter anything.
                    cmd.CommandText = "select * from 工单流程节点配置表 where 反馈名称 is not null and 反馈名称 <> '' and 1=1\n";
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Curing Curing = new Curing
                            {
                                ID = Convert.ToInt32(dr.GetInt64(dr.GetOrdinal("ID"))),
                                Name = Convert.ToString(dr["反馈名称"])
                            };
                            tList.Add(Curing);
                        }
                    }
                }
            }
            return tList;
        }

        #endregion

        #region 工单材料

        /// <summary>
        /// 查询工单材料库
        /// </summary>
        public static List<CuringMaterialItems> GetCuringMaterials()
        {
            // Lists every material name in the material library as a CuringMaterialItems entry,
            // all in the group "材料".
            List<CuringMaterialItems> materialItemsList = new List<CuringMaterialItems>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT 材料名称 FROM [工单材料库表]";
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // ID and order are the zero-based read position, not database keys. For
                        // example, three rows become IDs 0, 1 and 2. There is no ORDER BY, so the
                        // same material can get a different position on another call.
                        int i = 0;
                        while (dr.Read())
                        {
                            // A NULL 材料名称 becomes an empty fieldName, because DBNull.ToString()
                            // returns an empty string.
                            materialItemsList.Add(new CuringMaterialItems()
                            {
                                ID = i,
                                order = i,
                                group = "材料",
                                fieldName = dr["材料名称"].ToString(),                              

                            });
                            i++;
                        }
                    }
                }
            }
            return materialItemsList;
        }

        /// <summary>
        /// 查询工单配置表（根据传入的业务名）
        /// </summary>
        public static List<SelectedMaterial> GetMaterialsByCuring(string curingName)
        {
            // Returns the material configuration rows for one business name. A NULL name column
            // never equals a parameter, so an empty list comes back when nothing matches.
            List<SelectedMaterial> seletedMaterialsList = new List<SelectedMaterial>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM [工单材料配置表] where 业务名称 = @业务名称";
                    // A null name is sent as an empty string, which matches the empty strings that
                    // UpdateCuringMaterials stores for null input.
                    AddSqlParameter(cmd, "@业务名称", curingName ?? string.Empty);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // 设备类型 maps to layer and 保养类型 to curingType. UpdateCuringMaterials
                            // writes with this same mapping, so a list read here can be sent back
                            // unchanged.
                            seletedMaterialsList.Add(new SelectedMaterial
                            {
                                materialNames = dr["材料名称"].ToString(),
                                materialDefaultValues = dr["材料默认值"].ToString(),
                                curingType = dr["保养类型"].ToString(),
                                layer = dr["设备类型"].ToString()
                            });
                        }
                    }
                }
            }
            return seletedMaterialsList;
        }

        /// <summary>
        /// 更新工单材料配置
        /// </summary>
        /// <param name="curingName">业务名称</param>
        /// <param name="selectedMaterials">选中的材料配置</param>
        public static bool UpdateCuringMaterials(string curingName, List<SelectedMaterial> selectedMaterials)
        {

            // One connection and one command are reused for every item. Each item is its own MERGE
            // with no surrounding transaction, so an error partway through keeps the earlier items
            // and throws. A null list throws when Count is read. An empty list does nothing and
            // returns true. Rows for this business name that are missing from the list are left in
            // the table.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    for (var i = 0; i < selectedMaterials.Count; i++)
                    {
                        // The MERGE key is (业务名称, 设备类型, 保养类型). A matching row gets a new 材料名称 and
                        // 材料默认值; otherwise a row is inserted. For example, two items with the same
                        // layer and curingType in one call insert once and then update that row,
                        // so the second item's values win.
                        cmd.CommandText = @"merge into 工单材料配置表 local
                                                using (select @设备类型 设备类型,@保养类型 保养类型,@材料名称 材料名称,@材料默认值 材料默认值,@业务名称 业务名称) remote
                                                on local.业务名称 = remote.业务名称 and local.设备类型 = remote.设备类型 and local.保养类型 = remote.保养类型
                                                when matched then update set
                                                    材料名称 = remote.材料名称,
                                                    材料默认值 = remote.材料默认值
                                                when not matched then insert(设备类型,保养类型,材料名称,材料默认值,业务名称)
                                                values(remote.设备类型,remote.保养类型,remote.材料名称,remote.材料默认值,remote.业务名称);";
                        // The command is reused, so the previous item's parameters are cleared
                        // before the current item's values are bound under the same names.
                        cmd.Parameters.Clear();
                        // Nulls are stored as empty strings so that the ON comparison can match
                        // them on later calls. A NULL key column would never compare equal, and
                        // each save would insert another row.
                        AddSqlParameter(cmd, "@设备类型", selectedMaterials[i].layer ?? string.Empty);
                        AddSqlParameter(cmd, "@保养类型", selectedMaterials[i].curingType ?? string.Empty);
                        AddSqlParameter(cmd, "@材料名称", selectedMaterials[i].materialNames ?? string.Empty);
                        AddSqlParameter(cmd, "@材料默认值", selectedMaterials[i].materialDefaultValues ?? string.Empty);
                        AddSqlParameter(cmd, "@业务名称", curingName ?? string.Empty);
                        cmd.ExecuteNonQuery();
                    }


                }
            }
            // The result is true whenever the loop finishes. Failures show up only as exceptions
            // thrown from ExecuteNonQuery.
            return true;
        }
        #endregion


        #region SQL反馈配置对象管理

        /// <summary>
        /// 添加并返回应用到17的SQL反馈配置对象新对象
        /// </summary>
        /// <param name="fb">含有新建参数的SQL反馈配置对象</param>
        public static Feedback AddFeedback(Feedback fb)
        {
            // Follows the same insert, SCOPE_IDENTITY and read-back sequence as AddCuring, for a
            // feedback configuration row.
            int newId;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The column list and the values list must stay in the same order. Parameters
                    // are matched by name, so the order of the AddSqlParameter calls does not
                    // matter.
                    cmd.CommandText = "insert into 设备养护反馈配置表 (业务名称, 过滤条件字段, 过滤条件值, 设备反馈表, 包含字段集\n";
                    cmd.CommandText += "  , 排除字段集, 反馈类型, 设备名称, 部件名称, 养护内容, 周期, 触发异常值, 触发事件\n";
                    cmd.CommandText += "  , 触发事件字段集, 前端列表字段, 手持列表字段,反馈角色,是否允许多次反馈)\n";
                    cmd.CommandText += "values (@业务名称, @过滤条件字段, @过滤条件值, @设备反馈表, @包含字段集, @排除字段集\n";
                    cmd.CommandText += "  , @反馈类型, @设备名称, @部件名称, @养护内容, @周期, @触发异常值, @触发事件\n";
                    cmd.CommandText += "  , @触发事件字段集, @前端列表字段, @手持列表字段,@反馈角色,@是否允许多次反馈)\n";
                    cmd.CommandText += "select SCOPE_IDENTITY()";
                    AddSqlParameter(cmd, "@业务名称", fb.Name);
                    AddSqlParameter(cmd, "@过滤条件字段", fb.FilterField);
                    AddSqlParameter(cmd, "@过滤条件值", fb.FilterValue);
                    AddSqlParameter(cmd, "@设备反馈表", fb.TableName);
                    AddSqlParameter(cmd, "@包含字段集", fb.IncludeFields);
                    AddSqlParameter(cmd, "@排除字段集", fb.ExcludeFields);
                    AddSqlParameter(cmd, "@反馈类型", fb.TypeCode);
                    AddSqlParameter(cmd, "@设备名称", fb.EquipmentName);
                    AddSqlParameter(cmd, "@部件名称", fb.PartName);
                    AddSqlParameter(cmd, "@养护内容", fb.ContentText);
                    AddSqlParameter(cmd, "@周期", fb.Cycle);
                    AddSqlParameter(cmd, "@触发异常值", fb.ExceptionValue);
                    AddSqlParameter(cmd, "@触发事件", fb.EventName);
                    AddSqlParameter(cmd, "@触发事件字段集", fb.EventFields);
                    AddSqlParameter(cmd, "@前端列表字段", fb.WebListFields);
                    AddSqlParameter(cmd, "@手持列表字段", fb.MobileListFields);
                    AddSqlParameter(cmd, "@反馈角色", fb.FeedbackRoles);
                    AddSqlParameter(cmd, "@是否允许多次反馈", fb.AllowFeedbacks);
                    // The identity returned by the batch is converted to int and used to read the
                    // new row back.
                    newId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            // The read-back returns the feedback as stored, or null if the row cannot be found.
            return GetFeedback(newId);
        }

        /// <summary>
        /// 基于配置Id获取SQL反馈配置对象
        /// </summary>
        /// <param name="fbId">SQL反馈配置主键ID</param>
        public static Feedback GetFeedback(int fbId)
        {
            // Takes the first result of QueryFeedbacks for this ID, or null when there is none.
            foreach (Feedback fd in QueryFeedbacks(fbId, null, false, false))
                return fd;
            return null;
        }

        /// <summary>
        /// 修改SQL反馈配置其它信息
        /// </summary>
        /// <param name="fb">继承自17数据对象的SQL反馈配置对象</param>
        public static bool UpdateFeedback(Feedback fb)
        {
            // Overwrites every column of the feedback row whose ID equals fb.ID. The properties
            // are bound the same way as in AddFeedback.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "update 设备养护反馈配置表 set 业务名称 = @业务名称\n";
                    cmd.CommandText += "  , 过滤条件字段 = @过滤条件字段\n";
                    cmd.CommandText += "  , 过滤条件值 = @过滤条件值\n";
                    cmd.CommandText += "  , 设备反馈表 = @设备反馈表\n";
                    cmd.CommandText += "  , 包含字段集 = @包含字段集\n";
                    cmd.CommandText += "  , 排除字段集 = @排除字段集\n";
                    cmd.CommandText += "  , 反馈类型 = @反馈类型\n";
                    cmd.CommandText += "  , 设备名称 = @设备名称\n";
                    cmd.CommandText += "  , 部件名称 = @部件名称\n";
                    cmd.CommandText += "  , 养护内容 = @养护内容\n";
                    cmd.CommandText += "  , 周期 = @周期\n";
                    cmd.CommandText += "  , 触发异常值 = @触发异常值\n";
                    cmd.CommandText += "  , 触发事件 = @触发事件\n";
                    cmd.CommandText += "  , 触发事件字段集 = @触发事件字段集\n";
                    cmd.CommandText += "  , 前端列表字段 = @前端列表字段\n";
                    cmd.CommandText += "  , 手持列表字段 = @手持列表字段\n";
                    cmd.CommandText += "  , 反馈角色 = @反馈角色\n";
                    cmd.CommandText += "  , 是否允许多次反馈 = @是否允许多次反馈\n";
                    // The ID is formatted from an int. An unsaved feedback matches no row, and the
                    // method then returns false.
                    cmd.CommandText += "where ID = " + fb.ID.ToString();
                    AddSqlParameter(cmd, "@业务名称", fb.Name);
                    AddSqlParameter(cmd, "@过滤条件字段", fb.FilterField);
                    AddSqlParameter(cmd, "@过滤条件值", fb.FilterValue);
                    AddSqlParameter(cmd, "@设备反馈表", fb.TableName);
                    AddSqlParameter(cmd, "@包含字段集", fb.IncludeFields);
                    AddSqlParameter(cmd, "@排除字段集", fb.ExcludeFields);
                    AddSqlParameter(cmd, "@反馈类型", fb.TypeCode);
                    AddSqlParameter(cmd, "@设备名称", fb.EquipmentName);
                    AddSqlParameter(cmd, "@部件名称", fb.PartName);
                    AddSqlParameter(cmd, "@养护内容", fb.ContentText);
                    AddSqlParameter(cmd, "@周期", fb.Cycle);
                    AddSqlParameter(cmd, "@触发异常值", fb.ExceptionValue);
                    AddSqlParameter(cmd, "@触发事件", fb.EventName);
                    AddSqlParameter(cmd, "@触发事件字段集", fb.EventFields);
                    AddSqlParameter(cmd, "@前端列表字段", fb.WebListFields);
                    AddSqlParameter(cmd, "@手持列表字段", fb.MobileListFields);
                    AddSqlParameter(cmd, "@反馈角色", fb.FeedbackRoles);
                    AddSqlParameter(cmd, "@是否允许多次反馈", fb.AllowFeedbacks);
                    // The result is true only when ExecuteNonQuery reports at least one affected
                    // row.
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 按照ID删除SQL反馈配置
        /// </summary>
        /// <param name="fbId">SQL反馈配置主键ID</param>
        public static bool RemoveFeedback(int fbId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Deletes only the feedback configuration row with this ID. The result is
                    // false when no row had that ID.
                    cmd.CommandText = string.Format("delete from 设备养护反馈配置表 where ID = {0}", fbId);
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
        }

        #endregion
    }
}
