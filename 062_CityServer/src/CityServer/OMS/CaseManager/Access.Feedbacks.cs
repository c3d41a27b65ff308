/*
 * Reads and writes four configuration tables in the workflow database: device maintenance
 * feedback, work-order device feedback, work-order device editing and work-order ledger models.
 * Rows are mapped by column name onto Feedback, PatrolFeedback, JobFeedback and LedgerConfig
 * objects. Each method that touches the database opens its own connection from
 * ConnectionStringManager.WorkflowConnectionString and closes it before returning, so calls share
 * no connection or transaction. Query methods build a select with optional filters. Get methods
 * return the first row of such a query or null, Add methods insert and then read the stored row
 * back, and Update and Remove report whether any row was affected. ConnectionContent assembles a
 * SQL Server connection string and a short label from its server, login and catalog fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using CityServer.Lawer;

namespace CityServer.OMS.CaseManager
{
    public static partial class Access
    {
        #region 设备养护反馈配置表

        /// <summary>
        /// 查询设备养护反馈
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <param name="name">业务名称</param>
        /// <param name="onlyFiltered">获取仅需要过滤设备的业务</param>
        /// <param name="onlyEquiped">仅需获取要填写设备的业务</param>
        /// <returns>反馈列表</returns>
        public static List<Feedback> QueryFeedbacks(int fbId = 0, string name = null, bool onlyFiltered = false, bool onlyEquiped = false)
        {
            List<Feedback> result = new List<Feedback>();

            // The using blocks close the connection, command and reader even when a query throws,
            // so nothing stays open between calls.
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // The constant 1=1 condition lets every optional filter below be appended with
                    // a leading "and", whether or not an earlier filter was added; with all
                    // defaults the whole table is returned.
                    command.CommandText = "select * from 设备养护反馈配置表 where 1=1\n";
                    // An ID of 0 or below adds no ID filter, so the default fbId = 0 does not
                    // restrict rows.
                    if (fbId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", fbId);
                    }

                    // A null name and an empty name both skip the name filter.
                    if (!string.IsNullOrEmpty(name))
                    {
                        command.CommandText += "  and 业务名称 = @业务名称\n";
                        AddSqlParameter(command, "@业务名称", name);
                    }

                    // onlyEquiped keeps rows whose 设备名称 holds text, while onlyFiltered keeps rows
                    // where it is null or empty; passing both as true combines opposite conditions
                    // and yields an empty list.
                    if (onlyEquiped)
                    {
                        command.CommandText += "  and (设备名称 is not null and 设备名称 <> '')\n";
                    }

                    if (onlyFiltered)
                    {
                        command.CommandText += "  and (设备名称 is null or 设备名称 = '')\n";
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are looked up by name, so a missing column throws.
                            // Convert.ToString turns DBNull into an empty string, so text
                            // properties come back empty rather than null. ID must be stored as
                            // bigint for GetInt64 and must fit in an int, and 是否允许多次反馈 must be
                            // non-null because Convert.ToInt32 throws on DBNull.
                            Feedback fb = new Feedback()
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["业务名称"]),
                                FilterField = Convert.ToString(reader["过滤条件字段"]),
                                FilterValue = Convert.ToString(reader["过滤条件值"]),
                                TableName = Convert.ToString(reader["设备反馈表"]),
                                IncludeFields = Convert.ToString(reader["包含字段集"]),
                                ExcludeFields = Convert.ToString(reader["排除字段集"]),
                                TypeCode = Convert.ToString(reader["反馈类型"]),
                                EquipmentName = Convert.ToString(reader["设备名称"]),
                                PartName = Convert.ToString(reader["部件名称"]),
                                ContentText = Convert.ToString(reader["养护内容"]),
                                Cycle = Convert.ToString(reader["周期"]),
                                WebListFields = Convert.ToString(reader["前端列表字段"]),
                                MobileListFields = Convert.ToString(reader["手持列表字段"]),
                                ExceptionValue = Convert.ToString(reader["触发异常值"]),
                                EventName = Convert.ToString(reader["触发事件"]),
                                EventFields = Convert.ToString(reader["触发事件字段集"]),
                                FeedbackRoles = Convert.ToString(reader["反馈角色"]),
                                AllowFeedbacks = Convert.ToInt32(reader["是否允许多次反馈"])
                            };

                            result.Add(fb);
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region 工单设备反馈配置表

        /// <summary>
        /// 查询养护反馈
        /// </summary>
        /// <param name="pfbId">反馈ID</param>
        /// <returns>反馈列表</returns>
        public static List<PatrolFeedback> QueryPatrolFeedbacks(int pfbId = 0)
        {
            List<PatrolFeedback> result = new List<PatrolFeedback>();

            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Rows whose 是否删除 equals 1 count as deleted and are left out; null or any
                    // other value keeps the row. This is the same flag that RemovePatrolFeedback
                    // sets.
                    command.CommandText = "select * from 工单设备反馈配置表 where 1=1 and (是否删除 is null or 是否删除 <> 1)\n";
                    if (pfbId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", pfbId);
                    }

                    // The sort clause is appended last because SQL requires it after every where
                    // condition; 顺序 is the value ChangPatrolOrder writes.
                    command.CommandText += "  order by 顺序";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // 顺序 is read here as a string, so a null order comes back as an empty
                            // string instead of throwing as it would for LedgerConfig.Order; the
                            // deleted flag is carried through as text in Deleteable.
                            PatrolFeedback fb = new PatrolFeedback()
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                LayerName = Convert.ToString(reader["图层名称"]),
                                FlowName = Convert.ToString(reader["流程名称"]),
                                NodeName = Convert.ToString(reader["节点名称"]),
                                TableName = Convert.ToString(reader["反馈表名"]),
                                Fields = Convert.ToString(reader["字段集"]),
                                GISLayer = Convert.ToString(reader["GIS图层"]),
                                GISFilterValue = Convert.ToString(reader["GIS过滤条件"]),
                                ExceptionValue = Convert.ToString(reader["触发异常值"]),
                                EventName = Convert.ToString(reader["触发事件"]),
                                Deleteable = Convert.ToString(reader["是否删除"]),
                                GroupType = Convert.ToString(reader["分组类型"]),
                                Roles = Convert.ToString(reader["站点"]),
                                Order = Convert.ToString(reader["顺序"])
                            };

                            result.Add(fb);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取养护反馈
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <returns>反馈</returns>
        public static PatrolFeedback GetPatrolFeedback(int fbId)
        {
            // Returns the first row of the list, or null when none match. QueryPatrolFeedbacks
            // drops its ID filter for values of 0 or below, so GetPatrolFeedback(0) returns the
            // first non-deleted row in 顺序 order rather than null.
            foreach (PatrolFeedback fb in QueryPatrolFeedbacks(fbId))
                return fb;

            return null;
        }

        /// <summary>
        /// 添加养护反馈
        /// </summary>
        /// <param name="fb">反馈</param>
        /// <returns>添加后的反馈</returns>
        public static PatrolFeedback AddPatrolFeedback(PatrolFeedback fb)
        {
            // The ID is chosen here rather than by the database. It starts at 1 and becomes one
            // more than the current maximum when the table has rows. max(ID) also counts rows
            // flagged as deleted, so a removed ID is not handed out again: with IDs 1 to 7 and row
            // 7 flagged deleted, the new row gets 8.
            int fbId = 1;
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "select max(ID) from 工单设备反馈配置表";
                    // max over an empty table yields DBNull, whose ToString is empty, so fbId
                    // keeps its starting value of 1.
                    if (!string.IsNullOrEmpty(command.ExecuteScalar().ToString()))
                        fbId = Convert.ToInt32(command.ExecuteScalar()) + 1;

                    // 是否删除 and 顺序 are not in the column list, so the new row gets whatever the
                    // table supplies for them.
                    command.CommandText = "insert into 工单设备反馈配置表 (ID,图层名称, 流程名称, 节点名称, 反馈表名, 字段集\n";
                    command.CommandText += "  , GIS图层, GIS过滤条件, 触发异常值, 触发事件, 分组类型, 站点)\n";
                    command.CommandText += "values (@ID,@图层名称, @流程名称, @节点名称, @反馈表名, @字段集\n";
                    command.CommandText += "  , @GIS图层, @GIS过滤条件, @触发异常值, @触发事件, @分组类型, @站点)\n";
                    command.CommandText += "select SCOPE_IDENTITY()";
                    AddSqlParameter(command, "@ID", fbId);
                    AddSqlParameter(command, "@图层名称", fb.LayerName);
                    AddSqlParameter(command, "@流程名称", fb.FlowName);
                    AddSqlParameter(command, "@节点名称", fb.NodeName);
                    AddSqlParameter(command, "@反馈表名", fb.TableName);
                    AddSqlParameter(command, "@字段集", fb.Fields);
                    AddSqlParameter(command, "@GIS图层", fb.GISLayer);
                    AddSqlParameter(command, "@GIS过滤条件", fb.GISFilterValue);
                    AddSqlParameter(command, "@触发异常值", fb.ExceptionValue);
                    AddSqlParameter(command, "@触发事件", fb.EventName);
                    AddSqlParameter(command, "@分组类型", fb.GroupType);
                    AddSqlParameter(command, "@站点", fb.Roles);
                    // The SCOPE_IDENTITY value returned by the batch is not read; the row is found
                    // again by the ID chosen above.
                    command.ExecuteScalar();
                }
            }

            // Reads the inserted row back, so the caller receives the values as stored, including
            // any table-supplied 顺序.
            return GetPatrolFeedback(fbId);
        }

        /// <summary>
        /// 更新养护反馈
        /// </summary>
        /// <param name="fb">反馈</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool UpdatePatrolFeedback(PatrolFeedback fb)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // 流程名称 and 节点名称 are not in the set list, so an update keeps their inserted
                    // values. 是否删除 and 顺序 are also left alone and change only through
                    // RemovePatrolFeedback and ChangPatrolOrder.
                    command.CommandText = "update 工单设备反馈配置表 set 图层名称 = @图层名称\n";
                    command.CommandText += "  , 反馈表名 = @反馈表名\n";
                    command.CommandText += "  , 字段集 = @字段集\n";
                    command.CommandText += "  , GIS图层 = @GIS图层\n";
                    command.CommandText += "  , GIS过滤条件 = @GIS过滤条件\n";
                    command.CommandText += "  , 触发异常值 = @触发异常值\n";
                    command.CommandText += "  , 触发事件 = @触发事件\n";
                    command.CommandText += "  , 分组类型 = @分组类型\n";
                    command.CommandText += "  , 站点 = @站点\n";
                    command.CommandText += "where ID = " + fb.ID.ToString();
                    AddSqlParameter(command, "@图层名称", fb.LayerName);
                    AddSqlParameter(command, "@反馈表名", fb.TableName);
                    AddSqlParameter(command, "@字段集", fb.Fields);
                    AddSqlParameter(command, "@GIS图层", fb.GISLayer);
                    AddSqlParameter(command, "@GIS过滤条件", fb.GISFilterValue);
                    AddSqlParameter(command, "@触发异常值", fb.ExceptionValue);
                    AddSqlParameter(command, "@触发事件", fb.EventName);
                    AddSqlParameter(command, "@分组类型", fb.GroupType);
                    AddSqlParameter(command, "@站点", fb.Roles);
                    // True when a row with fb.ID exists, including rows already flagged as
                    // deleted; an ID that matches no row gives false rather than an exception.
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }


        /// <summary>
        /// 删除养护反馈
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool RemovePatrolFeedback(int fbId)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Removal only sets 是否删除 to 1, so the row stays in the table but drops out of
                    // QueryPatrolFeedbacks and GetPatrolFeedback. Its ID still counts in the max
                    // used by AddPatrolFeedback. Removing the same ID again returns true, because
                    // the row still matches.
                    command.CommandText = string.Format("update 工单设备反馈配置表 set 是否删除 = 1 where ID = {0}", fbId);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 更改顺序
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <param name="order">顺序</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool ChangPatrolOrder(int fbId, int order)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Only this row's 顺序 changes; other rows are not shifted, so two rows can end
                    // up with the same order value and then sort among themselves as the database
                    // chooses.
                    command.CommandText = "update 工单设备反馈配置表 set 顺序 = @顺序\n";
                    command.CommandText += "  where ID  = @ID\n";
                    AddSqlParameter(command, "@顺序", order);
                    AddSqlParameter(command, "@ID", fbId);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }
        #endregion

        #region 工单设备编辑配置表

        /// <summary>
        /// 查询工单设备编辑
        /// </summary>
        /// <param name="jfbId">反馈ID</param>
        /// <returns>反馈列表</returns>
        public static List<JobFeedback> QueryJobFeedback(int jfbId = 0)
        {
            List<JobFeedback> result = new List<JobFeedback>();

            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // This table has no deleted-flag filter, so every row is returned when jfbId
                    // is 0 or below.
                    command.CommandText = "select * from 工单设备编辑配置表 where 1=1\n";
                    if (jfbId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", jfbId);
                    }

                    //判断分组字段是否存在
                    string sColName = "";
                    int bColExitst = 0;
                    // The 分组 column may be absent from this table. The check runs once before
                    // reading; when it reports the column missing, GroupName is set to an empty
                    // string instead of reading reader["分组"], which would throw for a column that
                    // is not in the result.
                    if (DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        bColExitst = 1;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            JobFeedback fb = new JobFeedback()
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                LayerName = Convert.ToString(reader["图层名称"]),
                                TableName = Convert.ToString(reader["反馈表名"]),
                                Fields = Convert.ToString(reader["字段集"]),
                                GISLayer = Convert.ToString(reader["GIS图层"]),
                                GISFilterValue = Convert.ToString(reader["GIS过滤条件"]),
                                LayerType = Convert.ToString(reader["图层类型"]),
                                Stations = Convert.ToString(reader["所属站点"]),
                                GroupName = bColExitst == 1 ? Convert.ToString(reader["分组"]) : ""
                            };

                            result.Add(fb);
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// 获取工单设备编辑
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <returns>反馈</returns>
        public static JobFeedback GetJobFeedback(int fbId)
        {
            // First match or null. As with GetPatrolFeedback, an ID of 0 or below returns the
            // first row of the unfiltered table.
            foreach (JobFeedback fb in QueryJobFeedback(fbId))
                return fb;

            return null;
        }

        /// <summary>
        /// 添加工单设备编辑
        /// </summary>
        /// <param name="fb">反馈</param>
        /// <returns>添加后的反馈</returns>
        public static JobFeedback AddJobFeedback(JobFeedback fb)
        {
            // IDs are assigned as max(ID) + 1, or 1 for an empty table. RemoveJobFeedback deletes
            // rows outright, so removing the highest row lets its ID be issued again: with IDs 1
            // to 5 and row 5 deleted, the next add gets 5.
            int fbId = 1;
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "select max(ID) from 工单设备编辑配置表";
                    if (!string.IsNullOrEmpty(command.ExecuteScalar().ToString()))
                        fbId = Convert.ToInt32(command.ExecuteScalar()) + 1;

                    // The column list, the values list and the @分组 parameter each check for the 分组
                    // column separately. All three must get the same answer, because a column list
                    // naming 分组 needs both the matching placeholder and a value for it.
                    command.CommandText = "insert into 工单设备编辑配置表 (ID,图层名称, 反馈表名, 字段集\n";

                    //判断数据库中是否存在对应字段
                    string sColName = "";
                    if (!DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        command.CommandText += "  , GIS图层, GIS过滤条件, 图层类型, 所属站点)\n";
                    }
                    else
                    {
                        //增加对图层分组字段的插入
                        command.CommandText += "  , GIS图层, GIS过滤条件, 图层类型, 所属站点, 分组)\n";
                    }

                    command.CommandText += "values (@ID,@图层名称, @反馈表名, @字段集\n";

                    //判断数据库中是否存在对应字段
                    if (!DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        command.CommandText += "  , @GIS图层, @GIS过滤条件, @图层类型, @所属站点)\n";
                    }
                    else
                    {
                        //增加对图层分组字段的插入
                        command.CommandText += "  , @GIS图层, @GIS过滤条件, @图层类型, @所属站点, @分组)\n";
                    }

                    command.CommandText += "select SCOPE_IDENTITY()";

                    AddSqlParameter(command, "@ID", fbId);
                    AddSqlParameter(command, "@图层名称", fb.LayerName);
                    AddSqlParameter(command, "@反馈表名", fb.TableName);
                    AddSqlParameter(command, "@字段集", fb.Fields);
                    AddSqlParameter(command, "@GIS图层", fb.GISLayer);
                    AddSqlParameter(command, "@GIS过滤条件", fb.GISFilterValue);
                    AddSqlParameter(command, "@图层类型", fb.LayerType);
                    AddSqlParameter(command, "@所属站点", fb.Stations);

                    //如果存在分组字段的话，才添加下面的参数
                    if (DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        AddSqlParameter(command, "@分组", fb.GroupName);
                    }
                    // The SCOPE_IDENTITY result is not read; the record is fetched back by the
                    // computed ID.
                    command.ExecuteScalar();
                }
            }

            return GetJobFeedback(fbId);
        }

        /// <summary>
        /// 更新工单设备编辑
        /// </summary>
        /// <param name="fb">反馈</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool UpdateJobFeedback(JobFeedback fb)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Every editable column is overwritten from fb, so callers pass the full
                    // object and not only the changed fields. 分组 is set only when the column
                    // exists, and its parameter is added under the same check so the placeholder
                    // always has a value.
                    command.CommandText = "update 工单设备编辑配置表 set 图层名称 = @图层名称\n";
                    command.CommandText += "  , 反馈表名 = @反馈表名\n";
                    command.CommandText += "  , 字段集 = @字段集\n";
                    command.CommandText += "  , GIS图层 = @GIS图层\n";
                    command.CommandText += "  , GIS过滤条件 = @GIS过滤条件\n";
                    command.CommandText += "  , 图层类型 = @图层类型\n";
                    command.CommandText += "  , 所属站点 = @所属站点\n";

                    //判断分组字段是否存在
                    string sColName = "";
                    if (DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        command.CommandText += "  , 分组 = @分组\n";
                    }

                    command.CommandText += "where ID = " + fb.ID.ToString();
                    AddSqlParameter(command, "@图层名称", fb.LayerName);
                    AddSqlParameter(command, "@反馈表名", fb.TableName);
                    AddSqlParameter(command, "@字段集", fb.Fields);
                    AddSqlParameter(command, "@GIS图层", fb.GISLayer);
                    AddSqlParameter(command, "@GIS过滤条件", fb.GISFilterValue);
                    AddSqlParameter(command, "@图层类型", fb.LayerType);
                    AddSqlParameter(command, "@所属站点", fb.Stations);

                    //判断分组字段是否存在
                    if (DataBaseHelper.ExistColumn("工单设备编辑配置表", "分组", out sColName))
                    {
                        AddSqlParameter(command, "@分组", fb.GroupName);
                    }

                    // True when a row with fb.ID exists; false when none matched.
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }


        /// <summary>
        /// 删除工单设备编辑
        /// </summary>
        /// <param name="fbId">反馈ID</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool RemoveJobFeedback(int fbId)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Unlike RemovePatrolFeedback, this is a hard delete: the row leaves the
                    // table, and false is returned when no row had the ID.
                    command.CommandText = string.Format("delete from 工单设备编辑配置表 where ID = {0}", fbId);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 查询养工单台账模型
        /// </summary>
        /// <param name="ledgerId">工单台账模型ID</param>
        /// <returns>反馈列表</returns>
        public static List<LedgerConfig> QueryLedgerConfigs(int ledgerId = 0)
        {
            List<LedgerConfig> result = new List<LedgerConfig>();

            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // No deleted flag and no sort are applied, so rows come back in whatever order
                    // the database returns them.
                    command.CommandText = "select * from 工单台账模型配置表 where 1=1\n";
                    if (ledgerId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", ledgerId);
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // 顺序 goes through Convert.ToInt32, so a null order in any row makes
                            // the whole query throw, while the text columns fall back to empty
                            // strings.
                            LedgerConfig fb = new LedgerConfig()
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["台账名称"]),
                                Type = Convert.ToString(reader["业务类型"]),
                                TableName = Convert.ToString(reader["台账表名"]),
                                Fields = Convert.ToString(reader["台账字段集"]),
                                AddFields = Convert.ToString(reader["台账添加字段集"]),
                                EditFields = Convert.ToString(reader["台账编辑字段集"]),
                                WebFields = Convert.ToString(reader["前端显示字段集"]),
                                MobileFields = Convert.ToString(reader["手持显示字段集"]),
                                Interface = Convert.ToString(reader["接口配置"]),
                                SearchFields = Convert.ToString(reader["检索字段集"]),
                                DataBase = Convert.ToString(reader["数据源"]),
                                Order = Convert.ToInt32(reader["顺序"])
                            };

                            result.Add(fb);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取工单台账模型
        /// </summary>
        /// <param name="ledgerID">工单台账模型ID</param>
        /// <returns>工单台账模型</returns>
        public static LedgerConfig GetLedgerConfig(int ledgerID)
        {
            // First match or null; an ID of 0 or below returns the first row of the unfiltered
            // table.
            foreach (LedgerConfig fb in QueryLedgerConfigs(ledgerID))
                return fb;
            return null;
        }

        /// <summary>
        /// 更新工单台账模型
        /// </summary>
        /// <param name="ledger">工单台账模型</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool UpdateLedgerConfig(LedgerConfig ledger)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // All columns, including 顺序 and 数据源, are overwritten from ledger. The
                    // parameters are added in a different order from the placeholders, which works
                    // because SqlClient binds them by name.
                    command.CommandText = "update 工单台账模型配置表 set 台账名称 = @台账名称\n";
                    command.CommandText += "  , 业务类型 = @业务类型\n";
                    command.CommandText += "  , 台账表名 = @台账表名\n";
                    command.CommandText += "  , 台账字段集 = @台账字段集\n";
                    command.CommandText += "  , 台账添加字段集 = @台账添加字段集\n";
                    command.CommandText += "  , 台账编辑字段集 = @台账编辑字段集\n";
                    command.CommandText += "  , 前端显示字段集 = @前端显示字段集\n";
                    command.CommandText += "  , 手持显示字段集 = @手持显示字段集\n";
                    command.CommandText += "  , 接口配置 = @接口配置\n";
                    command.CommandText += "  , 检索字段集 = @检索字段集\n";
                    command.CommandText += "  , 顺序 = @顺序\n";
                    command.CommandText += "  , 数据源 = @数据源\n";
                    command.CommandText += "where ID = " + ledger.ID.ToString();
                    AddSqlParameter(command, "@数据源", ledger.DataBase);
                    AddSqlParameter(command, "@台账名称", ledger.Name);
                    AddSqlParameter(command, "@台账表名", ledger.TableName);
                    AddSqlParameter(command, "@业务类型", ledger.Type);
                    AddSqlParameter(command, "@台账字段集", ledger.Fields);
                    AddSqlParameter(command, "@台账添加字段集", ledger.AddFields);
                    AddSqlParameter(command, "@台账编辑字段集", ledger.EditFields);
                    AddSqlParameter(command, "@前端显示字段集", ledger.WebFields);
                    AddSqlParameter(command, "@手持显示字段集", ledger.MobileFields);
                    AddSqlParameter(command, "@接口配置", ledger.Interface);
                    AddSqlParameter(command, "@检索字段集", ledger.SearchFields);
                    AddSqlParameter(command, "@顺序", ledger.Order);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 添加工单台账模型
        /// </summary>
        /// <param name="ledger">工单台账模型</param>
        /// <returns>添加后的工单台账模型</returns>
        public static LedgerConfig AddLedgerConfig(LedgerConfig ledger)
        {
            int id;
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // No ID is supplied, so the table must generate it. The trailing select
                    // SCOPE_IDENTITY() returns the identity produced by this insert in this scope,
                    // and unlike the other Add methods this one uses that value.
                    command.CommandText = "insert into 工单台账模型配置表 (台账名称, 业务类型, 台账表名, 台账字段集, 台账添加字段集";
                    command.CommandText += "  , 台账编辑字段集, 前端显示字段集, 手持显示字段集, 接口配置, 检索字段集,顺序,数据源)\n";
                    command.CommandText += "values (@台账名称, @业务类型, @台账表名, @台账字段集, @台账添加字段集\n";
                    command.CommandText += "  , @台账编辑字段集, @前端显示字段集, @手持显示字段集, @接口配置,@检索字段集, @顺序,@数据源)\n";
                    command.CommandText += "select SCOPE_IDENTITY()";
                    AddSqlParameter(command, "@数据源", ledger.DataBase);
                    AddSqlParameter(command, "@台账名称", ledger.Name);
                    AddSqlParameter(command, "@业务类型", ledger.Type);
                    AddSqlParameter(command, "@台账表名", ledger.TableName);
                    AddSqlParameter(command, "@台账字段集", ledger.Fields);
                    AddSqlParameter(command, "@台账添加字段集", ledger.AddFields);
                    AddSqlParameter(command, "@台账编辑字段集", ledger.EditFields);
                    AddSqlParameter(command, "@前端显示字段集", ledger.WebFields);
                    AddSqlParameter(command, "@手持显示字段集", ledger.MobileFields);
                    AddSqlParameter(command, "@接口配置", ledger.Interface);
                    AddSqlParameter(command, "@检索字段集", ledger.SearchFields);
                    AddSqlParameter(command, "@顺序", ledger.Order);
                    // SCOPE_IDENTITY returns a numeric value, which Convert.ToInt32 narrows to
                    // int; a NULL result would make this conversion throw.
                    id = Convert.ToInt32(command.ExecuteScalar());
                }
            }

            return GetLedgerConfig(id);
        }

        /// <summary>
        /// 查询可用作台账的工单表
        /// </summary>
        /// <returns>工单表列表</returns>
        public static List<LedgerTableItem> QueryLedgerTableList()
        {
            List<LedgerTableItem> result = new List<LedgerTableItem>();

            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Every configured table name is collected first. The reader's using block
                    // closes it before the same command runs the per-table queries, since
                    // SqlClient does not allow a second query on a connection with an open reader
                    // unless multiple active result sets are enabled.
                    command.CommandText = "select 表名 from 工单表配置表";
                    List<string> list = new List<string>();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(reader["表名"].ToString());
                        }
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        // A table qualifies only if it has a 是否删除 column. object_id returns NULL
                        // for a name with no matching object, which makes the count 0 and skips
                        // the name. Parameters are cleared on each pass because the command is
                        // reused and @表名 would otherwise be added a second time.
                        command.CommandText = "select count(*) from syscolumns where id=object_id(@表名) and name='是否删除'";
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@表名", list[i]);
                        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                        {
                            // The table name serves as both the display text and the value.
                            LedgerTableItem fb = new LedgerTableItem()
                            {
                                text = list[i],
                                value = list[i]

                            };
                            result.Add(fb);
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// 删除工单台账模型
        /// </summary>
        /// <param name="ledgerId">工单台账模型ID</param>
        /// <returns>成功返回TURE，否则FALSE</returns>
        public static bool RemoveLedgerConfig(int ledgerId)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Hard delete; returns false when no row had the ID.
                    command.CommandText = string.Format("delete from 工单台账模型配置表 where ID = {0}", ledgerId);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// sqlserver下接创建的数据源详细参数
    /// </summary>
    public class ConnectionContent
    {
        public string DataSource;
        public string UserID;
        public string Password;
        public string InitialCatalog;
        public bool Remember;
        public DateTime Time;
        /// <summary>
        /// 组装连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Only the server, login, password and catalog go into the string; Remember and
                // Time play no part in it. A new string is built on each read, so field changes
                // show up on the next access.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = DataSource;
                builder.UserID = UserID;
                builder.Password = Password;
                builder.InitialCatalog = InitialCatalog;
                return builder.ToString();
            }
        }

        public override string ToString()
        {
            // Builds a short label: empty without a server, the server alone without a catalog,
            // and otherwise server and catalog joined by a backslash. For example, DataSource
            // "srv01" and InitialCatalog "Workflow" give "srv01\Workflow".
            if (string.IsNullOrEmpty(DataSource)) return "";
            if (string.IsNullOrEmpty(InitialCatalog)) return DataSource;
            return string.Format("{0}\\{1}", DataSource, InitialCatalog);
        }
    }


}
