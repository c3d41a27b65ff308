/*
 * Reads and writes configuration rows in the workflow SQL Server database: event extension pages,
 * report schemes with their filters, views and view clauses, code-table groups and ledger
 * settings. It can also parse-check a SQL expression and add missing 工单表配置表 rows. Every method
 * opens its own SqlConnection on ConnectionStringManager.WorkflowConnectionString and passes
 * values through AddSqlParameter, which turns null into DBNull. Single-item getters call the
 * matching Query method with an ID filter and return the first row or null. A report is stored
 * across four tables joined by scheme name, not ID, so AddReport, RemoveReport and QueryReports
 * each walk all four, and UpdateReport is a remove followed by an add.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using System.Data.SqlClient;

namespace CityServer.OMS.CaseManager
{
    public static partial class Access
    {
        #region 报表方案管理
        /// <summary>
        /// 获取事件扩展页面
        /// </summary>
        /// <param name="eventExtendPageId"></param>
        /// <returns></returns>
        public static EventExtendPage GetEventExtendPage(int eventExtendPageId)
        {
            // Only the ID filter is passed. An ID of 0 or less adds no filter at all, so the first
            // page in 显示顺序 order comes back instead of null; for example, GetEventExtendPage(0)
            // returns the lowest-ordered page whenever the table has any rows.
            foreach (EventExtendPage eventExtendPage in QueryEventExtendPages(null, eventExtendPageId))
            {
                return eventExtendPage;
            }
            return null;
        }
        /// <summary>
        /// 修改主业务关联的事件扩展页面
        /// </summary>
        /// <param name="eventExtendPage"></param>
        public static bool UpdateEventExtendPage(EventExtendPage eventExtendPage)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Every column except ID is rewritten, so a caller must supply the whole
                    // object; a property left null is stored as NULL through AddSqlParameter.
                    command.CommandText = "update 工单事件辅助视图配置表 set 事件名称 = @事件名称\n";
                    command.CommandText += "  , 视图标签 = @视图标签\n";
                    command.CommandText += "  , 视图模块 = @视图模块\n";
                    command.CommandText += "  , 视图参数 = @视图参数\n";
                    command.CommandText += "  , 手持视图标签 = @手持视图标签\n";
                    command.CommandText += "  , 手持视图模块 = @手持视图模块\n";
                    command.CommandText += "  , 手持视图参数 = @手持视图参数\n";
                    command.CommandText += "  , 显示顺序 = @显示顺序\n";
                    command.CommandText += "  , 上报视图 = @上报视图\n";
                    // The row is chosen by the ID written into the command text, while every other
                    // value goes in as a parameter.
                    command.CommandText += "where ID = " + eventExtendPage.ID;

                    AddSqlParameter(command, "@事件名称", eventExtendPage.EventName);
                    AddSqlParameter(command, "@视图标签", eventExtendPage.WebLabel);
                    AddSqlParameter(command, "@视图模块", eventExtendPage.WebPage);
                    AddSqlParameter(command, "@视图参数", eventExtendPage.WebParam);
                    AddSqlParameter(command, "@手持视图标签", eventExtendPage.MobileLabel);
                    AddSqlParameter(command, "@手持视图模块", eventExtendPage.MobilePage);
                    AddSqlParameter(command, "@手持视图参数", eventExtendPage.MobileParam);
                    AddSqlParameter(command, "@显示顺序", eventExtendPage.Order);
                    AddSqlParameter(command, "@上报视图", eventExtendPage.ReportView);

                    // Returns false when no row carries that ID, for example an object that was
                    // never saved.
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }
        /// <summary>
        /// 删除主业务关联的事件扩展页面。
        /// </summary>
        /// <param name="eventExtendPageId"></param>
        public static bool RemoveEventExtendPage(int eventExtendPageId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // The int argument is formatted straight into the text; the result is false
                    // when no row matched, so deleting twice gives true and then false.
                    command.CommandText = string.Format("delete from 工单事件辅助视图配置表 where ID = {0}", eventExtendPageId);

                    // ExecuteNonQuery reports affected rows, and more than zero means the page
                    // existed.
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }
        /// <summary>
        /// 查询主业务关联的事件扩展页面列表
        /// </summary>
        /// <returns></returns>
        public static List<EventExtendPage> QueryEventExtendPages(string eventName = null, int eventExtendPageId = 0)
        {
            List<EventExtendPage> result = new List<EventExtendPage>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // "where 1=1" lets each optional filter below be appended with "and", whatever
                    // mix of filters is present.
                    command.CommandText = "select * from 工单事件辅助视图配置表 where 1=1\n";

                    // Both filters combine with "and"; an ID of 0 or less and a null or empty name
                    // leave the whole table selected.
                    if (eventExtendPageId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", eventExtendPageId);
                    }
                    if (!string.IsNullOrEmpty(eventName))
                    {
                        command.CommandText += "  and 事件名称 = @事件名称\n";
                        AddSqlParameter(command, "@事件名称", eventName);
                    }

                    // Rows come back in 显示顺序 order, which also decides which row
                    // GetEventExtendPage returns when no ID filter applies.
                    command.CommandText += "order by 显示顺序\n";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt64 needs a bigint ID column; an int column would throw
                            // InvalidCastException, and a value above int.MaxValue makes
                            // Convert.ToInt32 throw OverflowException. Convert.ToString turns NULL
                            // text columns into empty strings.
                            EventExtendPage eventExtendPage = new EventExtendPage
                            {
                                 ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                 EventName = Convert.ToString(reader["事件名称"]),
                                 WebLabel = Convert.ToString(reader["视图标签"]),
                                 WebPage = Convert.ToString(reader["视图模块"]),
                                 WebParam = Convert.ToString(reader["视图参数"]),
                                 MobileLabel = Convert.ToString(reader["手持视图标签"]),
                                 MobilePage   = Convert.ToString(reader["手持视图模块"]),
                                 MobileParam  = Convert.ToString(reader["手持视图参数"]),
                            };
                            // A NULL order leaves Order at its default instead of throwing in
                            // Convert.ToInt32.
                            if (reader["显示顺序"] != DBNull.Value)
                                eventExtendPage.Order = Convert.ToInt32(reader["显示顺序"]);

                            // A NULL 上报视图 is read as "0", so callers always get a string and never
                            // null.
                            if (reader["上报视图"] != DBNull.Value)
                                eventExtendPage.ReportView = reader["上报视图"].ToString();
                            else
                                eventExtendPage.ReportView = "0";

                            result.Add(eventExtendPage);
                        }
                    }
                }
            }
            
            return result;
        }
        /// <summary>
        /// 添加报表方案
        /// </summary>
        /// <param name="report"></param>
        public static Report AddReport(Report report)
        {
            // 创建报表方案记录
            if (report.ID > 0)
            {
                // A positive ID means the caller wants the scheme stored under that exact ID;
                // UpdateReport relies on this to re-create a report without changing its ID.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // IDENTITY_INSERT ON is what lets an explicit value go into the identity
                        // column; it stays on only for this batch's single insert.
                        command.CommandText = "SET IDENTITY_INSERT 报表方案配置表 ON\n";
                        command.CommandText += "insert into 报表方案配置表 (ID, 方案名, 方案分组,导出方式, 导出模板, 前端模板,查询数据库,排序字段)\n";
                        command.CommandText += "values(@ID, @方案名, @方案分组,@导出方式, @导出模板, @前端模板,@查询数据库,@排序字段)\n";
                        command.CommandText += "select SCOPE_IDENTITY()";
                        command.CommandText += "SET IDENTITY_INSERT 报表方案配置表 OFF\n";

                        AddSqlParameter(command, "@ID", report.ID);
                        AddSqlParameter(command, "@方案名", report.Name);
                        AddSqlParameter(command, "@方案分组", report.Group);
                        AddSqlParameter(command, "@导出方式", report.ExportType);
                        AddSqlParameter(command, "@导出模板", report.ExportTmpl);
                        AddSqlParameter(command, "@前端模板", report.WebTmpl);
                        AddSqlParameter(command, "@查询数据库", report.QueryDB);
                        AddSqlParameter(command, "@排序字段", report.HeaderSort);

                        // ExecuteScalar takes the first value of the first result set, the
                        // SCOPE_IDENTITY select, and writes it back into report.ID.
                        report.ID = Convert.ToInt32(command.ExecuteScalar());
                    }
                }
            }
            else
            {
                // With an ID of 0 or less, the database assigns the identity, and the new value is
                // read back below.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = "insert into 报表方案配置表 (方案名, 方案分组,导出方式, 导出模板, 前端模板,查询数据库,排序字段)\n";
                        command.CommandText += "values(@方案名, @方案分组,@导出方式, @导出模板, @前端模板,@查询数据库,@排序字段)\n";
                        command.CommandText += "select SCOPE_IDENTITY()";

                        AddSqlParameter(command, "@方案名", report.Name);
                        AddSqlParameter(command, "@方案分组", report.Group);
                        AddSqlParameter(command, "@导出方式", report.ExportType);
                        AddSqlParameter(command, "@导出模板", report.ExportTmpl);
                        AddSqlParameter(command, "@前端模板", report.WebTmpl);
                        AddSqlParameter(command, "@查询数据库", report.QueryDB);
                        AddSqlParameter(command, "@排序字段", report.HeaderSort);

                        report.ID = Convert.ToInt32(command.ExecuteScalar());
                    }
                }
            }

            // 创建报表查询条件记录
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                // One connection serves every filter insert, with a fresh command each time, so
                // parameters never pile up across rows. report.Filters must not be null; an empty
                // list inserts nothing.
                conn.Open();
                foreach (ReportFilter filter in report.Filters)
                {
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = "insert into 报表条件配置表 (方案名, 条件名, 别名, 形态, 单位, 跨距, 配置信息, 预设值)\n";
                        command.CommandText += "values(@方案名, @条件名, @别名, @形态, @单位, @跨距, @配置信息, @预设值)\n";
                        command.CommandText += "select SCOPE_IDENTITY()";

                        // Filters, views and clauses are keyed by the scheme name, not the ID. The
                        // name is what later ties them back to this scheme, so scheme names act as
                        // unique keys.
                        AddSqlParameter(command, "@方案名", report.Name);
                        AddSqlParameter(command, "@条件名", filter.Name);
                        AddSqlParameter(command, "@别名", filter.Alias);
                        AddSqlParameter(command, "@形态", filter.Shape);
                        AddSqlParameter(command, "@单位", filter.Unit);
                        AddSqlParameter(command, "@跨距", filter.Span);
                        AddSqlParameter(command, "@配置信息", filter.Config);
                        AddSqlParameter(command, "@预设值", filter.Preset);

                        // The SCOPE_IDENTITY select in the batch is ignored here, because
                        // ExecuteNonQuery returns only the row count.
                        command.ExecuteNonQuery();
                    }
                }
            }

            // 创建报表统计视图及子句记录
            var views = new List<ReportView>(report.Views);
            // The default view goes first in a copy of Views, so it is stored like any other view
            // while report.Views itself is unchanged. It is stored under its own Name, and
            // QueryReports treats it as the default again only if that name equals
            // Report.DefaultViewName.
            if (report.DefaultView != null)
                views.Insert(0, report.DefaultView);

            // Each view insert and each clause insert opens its own connection, so a failure
            // part-way leaves earlier rows in place.
            foreach (ReportView view in views)
            {
                // 表达式
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // The view row holds only the name and expression; its clauses go into a
                        // separate table keyed by scheme name plus view name.
                        command.CommandText = "insert into 报表视图配置表 (方案名, 视图名, 表达式)\n";
                        command.CommandText += "values(@方案名, @视图名, @表达式)\n";
                        command.CommandText += "select SCOPE_IDENTITY()";

                        AddSqlParameter(command, "@方案名", report.Name);
                        AddSqlParameter(command, "@视图名", view.Name);
                        AddSqlParameter(command, "@表达式", view.Express);

                        command.ExecuteNonQuery();
                    }
                }

                // 表达式子句
                foreach (ReportViewClause clause in view.Clauses)
                {
                    // Clauses are tied to the view only by view.Name, so two views with the same
                    // name in one scheme would share clauses when read back.
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand command = conn.CreateCommand())
                        {
                            command.CommandText = "insert into 报表视图子句配置表 (方案名, 视图名, 子句名, 条件名, 参数序号, 表达式)\n";
                            command.CommandText += "values(@方案名, @视图名, @子句名, @条件名, @参数序号, @表达式)\n";
                            command.CommandText += "select SCOPE_IDENTITY()";

                            AddSqlParameter(command, "@方案名", report.Name);
                            AddSqlParameter(command, "@视图名", view.Name);
                            AddSqlParameter(command, "@子句名", clause.Name);
                            AddSqlParameter(command, "@条件名", clause.FilterName);
                            AddSqlParameter(command, "@参数序号", clause.ParamIndex);
                            AddSqlParameter(command, "@表达式", clause.Express);

                            command.ExecuteNonQuery();
                        }
                    }
                }
            }

            // The scheme is read back from the database, so the caller gets the stored rows in
            // query order rather than the object that was passed in, though that object's ID was
            // also updated.
            return GetReport(report.ID);
        }
        /// <summary>
        /// 根据方案ID获取报表方案
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public static Report GetReport(int reportId)
        {
            // As with GetEventExtendPage, an ID of 0 or less means no filter, so the first scheme
            // by 方案分组 and 方案名 is returned.
            foreach (Report report in QueryReports(reportId))
            {
                return report;
            }
            return null;
        }
        /// <summary>
        /// 根据方案ID修改报表方案
        /// </summary>
        /// <param name="report"></param>
        public static bool UpdateReport(Report report)
        {
            // Each step opens its own connection, so no transaction spans them. The old report is
            // read first and written back when the new one can't be written whole.
            Report oldReport = GetReport(report.ID);
            // RemoveReport is false only when no scheme has this ID, so updating a missing report
            // adds nothing and returns false.
            if (!RemoveReport(report.ID))
                return false;

            try
            {
                // report.ID is positive here, so AddReport takes the IDENTITY_INSERT path and the
                // scheme keeps its ID. Child rows are written under the new name, while
                // RemoveReport removed those under the stored name, so a rename carries everything
                // over.
                report = AddReport(report);
            }
            catch
            {
                // Rows the failed add left behind are cleared by ID, which also finds their name,
                // before the old scheme is written back under its original ID.
                RemoveReport(report.ID);
                AddReport(oldReport);
                // A bare throw re-raises the add's exception with its stack trace unchanged.
                throw;
            }

            return true;
        }
        /// <summary>
        /// 根据方案ID删除报表方案
        /// </summary>
        /// <param name="reportId"></param>
        public static bool RemoveReport(int reportId)
        {
            // The stored scheme is read first because the child tables can only be found by its
            // name.
            Report report = GetReport(reportId);
            if (report == null)
                return false;

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // The scheme row goes by ID; the three child tables below go by name, so rows
                    // of any other scheme with the same name would be deleted too.
                    command.CommandText = "delete from 报表方案配置表 where ID = @ID";
                    AddSqlParameter(command, "@ID", report.ID);
                    command.ExecuteNonQuery();
                }
            }
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = "delete from 报表条件配置表 where 方案名 = @方案名";
                    AddSqlParameter(command, "@方案名", report.Name);
                    command.ExecuteNonQuery();
                }
            }
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = "delete from 报表视图配置表 where 方案名 = @方案名";
                    AddSqlParameter(command, "@方案名", report.Name);
                    command.ExecuteNonQuery();
                }
            }
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = "delete from 报表视图子句配置表 where 方案名 = @方案名";
                    AddSqlParameter(command, "@方案名", report.Name);
                    command.ExecuteNonQuery();
                }
            }

            // Once the scheme was found, the result is true whatever the child deletes removed,
            // including none.
            return true;
        }
        /// <summary>
        /// 查询报表方案列表
        /// </summary>
        /// <returns></returns>
        public static List<Report> QueryReports(int reportId = 0, string reportName = null, string reportGroup = null)
        {
            List<Report> result = new List<Report>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Filters follow the same "where 1=1" pattern as QueryEventExtendPages: each
                    // non-empty argument narrows the result with "and".
                    command.CommandText = "select * from 报表方案配置表 where 1=1\n";

                    if (reportId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", reportId);
                    }
                    if (!string.IsNullOrEmpty(reportName))
                    {
                        command.CommandText += "  and 方案名 = @方案名\n";
                        AddSqlParameter(command, "@方案名", reportName);
                    }
                    if (!string.IsNullOrEmpty(reportGroup))
                    {
                        command.CommandText += "  and 方案分组 = @方案分组\n";
                        AddSqlParameter(command, "@方案分组", reportGroup);
                    }

                    // Sorting by group and then name gives a stable order, which GetReport depends
                    // on when it takes the first row.
                    command.CommandText += "order by 方案分组, 方案名";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The ID must be a bigint column, read with GetInt64 and narrowed to
                            // int. Text columns that are NULL become empty strings.
                            Report report = new Report
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["方案名"]),
                                Group = Convert.ToString(reader["方案分组"]),
                                ExportType = Convert.ToString(reader["导出方式"]),
                                ExportTmpl = Convert.ToString(reader["导出模板"]),
                                WebTmpl = Convert.ToString(reader["前端模板"]),
                                QueryDB = Convert.ToString(reader["查询数据库"]),
                                HeaderSort = Convert.ToString(reader["排序字段"])
                            };
                            // The 显示顺序 column must exist in the table, since the indexer throws
                            // when the name is missing; a NULL value leaves Order at its default.
                            if (reader["显示顺序"] != DBNull.Value)
                                report.Order = Convert.ToInt32(reader["显示顺序"]);

                            result.Add(report);
                        }
                    }
                }
            }

            // Filters are loaded in a second pass, one connection and query per scheme, after the
            // first reader is closed. Loading N schemes takes 1 + N filter queries + N view
            // queries + one clause query per view.
            foreach (Report report in result)
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = "select * from 报表条件配置表 where 方案名 = @方案名 order by 条件名";
                        AddSqlParameter(command, "方案名", report.Name);

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ReportFilter filter = new ReportFilter
                                {
                                    Name = Convert.ToString(reader["条件名"]),
                                    ReportName = Convert.ToString(reader["方案名"]),
                                    Alias = Convert.ToString(reader["别名"]),
                                    Shape = Convert.ToString(reader["形态"]),
                                    Unit = Convert.ToString(reader["单位"]),
                                    Config = Convert.ToString(reader["配置信息"]),
                                    Preset = Convert.ToString(reader["预设值"])
                                };
                                // A NULL 跨距 leaves Span at its default rather than failing in
                                // Convert.ToInt32.
                                if (reader["跨距"] != DBNull.Value)
                                    filter.Span = Convert.ToInt32(reader["跨距"]);

                                report.Filters.Add(filter);
                            }
                        }
                    }
                }
            }

            foreach (Report report in result)
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = "select * from 报表视图配置表 where 方案名 = @方案名 order by 视图名";
                        AddSqlParameter(command, "方案名", report.Name);

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ReportView view = new ReportView
                                {
                                    Name = Convert.ToString(reader["视图名"]),
                                    ReportName = Convert.ToString(reader["方案名"]),
                                    Express = Convert.ToString(reader["表达式"])
                                };
                                // A view whose name equals Report.DefaultViewName becomes
                                // DefaultView and stays out of Views, which mirrors AddReport
                                // storing DefaultView as an ordinary first view.
                                if (view.Name == Report.DefaultViewName)
                                    report.DefaultView = view;
                                else
                                    report.Views.Add(view);
                            }
                        }
                    }
                }
            }

            foreach (Report report in result)
            {
                // Clauses are loaded for the default view as well as the others, through the same
                // copied list AddReport uses, so report.Views is not changed.
                var views = new List<ReportView>(report.Views);
                if (report.DefaultView != null)
                    views.Insert(0, report.DefaultView);

                foreach (ReportView view in views)
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand command = conn.CreateCommand())
                        {
                            // Clauses sort by 子句名 as text, so a clause named "10" comes before one
                            // named "2".
                            command.CommandText = "select * from 报表视图子句配置表 where 方案名 = @方案名 and 视图名 = @视图名 order by 子句名";
                            AddSqlParameter(command, "方案名", report.Name);
                            AddSqlParameter(command, "视图名", view.Name);

                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    ReportViewClause clause = new ReportViewClause
                                    {
                                        Name = Convert.ToString(reader["子句名"]),
                                        ReportName = Convert.ToString(reader["方案名"]),
                                        ViewName = Convert.ToString(reader["视图名"]),
                                        FilterName = Convert.ToString(reader["条件名"]),
                                        Express = Convert.ToString(reader["表达式"])
                                    };
                                    // A NULL 参数序号 leaves ParamIndex at its default.
                                    if (reader["参数序号"] != DBNull.Value)
                                        clause.ParamIndex = Convert.ToInt32(reader["参数序号"]);

                                    view.Clauses.Add(clause);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region 环境管理

        #region 码表管理
        /// <summary>
        /// 查询码表列表
        /// </summary>
        /// <returns></returns>
        public static List<Group> QueryGroups(GroupType type = GroupType.Any, string prefixCode = null)
        {
            // The groups come back as flat rows; the caller builds any hierarchy from Level and
            // Code.
            List<Group> result = new List<Group>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // GroupType.Any adds no type filter; any other value is cast to its underlying
                    // number and written as a quoted literal compared with 类型.
                    command.CommandText = "select * from FLOW_GROUPS where 1=1\n";

                    if (type != GroupType.Any)
                        command.CommandText += "  and 类型 = '" + (int)type + "'\n";

                    if (!string.IsNullOrEmpty(prefixCode))
                    {
                        // Prefix match: "01" matches codes such as "01" and "0102" but not "1001".
                        // Any % or _ in prefixCode also works as a LIKE wildcard.
                        command.CommandText += "  and 编码 like @编码 + '%'\n";
                        AddSqlParameter(command, "@编码", prefixCode);
                    }

                    // The order by level, then INDEXORDER, then name puts parents ahead of
                    // children when levels increase downward.
                    command.CommandText += "order by 级别, INDEXORDER, 名称";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Convert.ToInt32 throws InvalidCastException on DBNull, so 机构ID, 类型,
                            // 级别 and INDEXORDER must all be non-NULL for the read to finish.
                            Group group = new Group
                            {
                                ID = Convert.ToInt32(reader["机构ID"]),
                                Name = Convert.ToString(reader["名称"]),
                                Type = Convert.ToInt32(reader["类型"]),
                                Code = Convert.ToString(reader["编码"]),
                                Level = Convert.ToInt32(reader["级别"]),
                                Order = Convert.ToInt32(reader["INDEXORDER"]),
                                Visible = Convert.ToString(reader["VISIBLE"])
                            };

                            result.Add(group);
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Lists each distinct VISIBLE value of SYSMENUTREE as a Group with only Name set. IDs are
        /// made up as 1, 2, 3 in read order; with no ORDER BY the order is not fixed, so the same
        /// value may get a different ID on another call.
        /// </summary>
        public static List<Group> QuerySystems()
        {
            List<Group> result = new List<Group>();

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = "SELECT DISTINCT [VISIBLE] FROM [SYSMENUTREE]";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // index starts at 1 so the generated IDs are positive, like stored ones.
                        int index = 1;
                        while (reader.Read())
                        {
                            Group group = new Group
                            {
                                ID = index++,
                                Name = Convert.ToString(reader["VISIBLE"]),

                            };

                            result.Add(group);
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region 工单数据库表批量修复
        /// <summary>
        /// 增加SqlParameter
        /// </summary>
        /// <param name="command"></param>
        /// <param name="paramName"></param>
        /// <param name="value"></param>
        public static SqlParameter AddSqlParameter(SqlCommand command, string paramName, object value)
        {
            // The SqlParameter(string, object) constructor infers the SQL type from the value's
            // runtime type.
            SqlParameter parameter = new SqlParameter(paramName, value);

            // SqlCommand does not send a parameter whose Value is null, and the query would then
            // fail with a missing parameter; DBNull sends SQL NULL instead.
            if (value == null)
                parameter.Value = DBNull.Value;

            // Parameters.Add returns the parameter it added, so a caller can still set its type or
            // size.
            return command.Parameters.Add(parameter);
        }

        #endregion

        #region 图层查询条件校验
        /// <summary>
        /// 检查工单类型图层的查询条件是否合法
        /// </summary>
        /// <param name="express"></param>
        /// <param name="queryDB"></param>
        public static void CheckSql(string express, string queryDB)
        {
            string connectionString = ConnectionStringManager.WorkflowConnectionString;
            if (!string.IsNullOrEmpty(queryDB))
                connectionString = ConnectionStringManager.GetConnString(queryDB);

            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                // The check runs on the connection opened here, and its session setting lasts only
                // as long as this connection.
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // SET PARSEONLY ON makes the server check syntax only and run nothing. A
                    // syntax error in express surfaces as a SqlException to the caller, while a
                    // missing table or column is not detected.
                    command.CommandText = "set parseonly on";
                    command.ExecuteNonQuery();
                    // finally turns PARSEONLY back off even when express fails to parse, so the
                    // connection goes back to the pool with normal execution restored.
                    try
                    {
                        command.CommandText = express;
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        command.CommandText = "set parseonly off";
                        command.ExecuteNonQuery();
                    }
                }
            }
        }
        #endregion

        #region 工单设备配置
        /// <summary>
        /// 新增台账配置
        /// </summary>
        /// <param name="ledger"></param>
        public static Ledger AddLedger(Ledger ledger)
        {
            // The ID comes from the SCOPE_IDENTITY select appended to the insert batch.
            int id;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // The ledger's ID is not passed, so the database assigns it.
                    command.CommandText = "insert into 设备关系配置表 (设备名称,设备台账表,台账字段集,台账显示字段集,GIS图层,GIS条件,父设备名称,业务类型,级别)\n";
                    command.CommandText += "values (@设备名称,@设备台账表,@台账字段集,@台账显示字段集,@GIS图层,@GIS条件,@父设备名称,@业务类型,@级别)\n";
                    command.CommandText += "select SCOPE_IDENTITY()";

                    AddSqlParameter(command, "@设备名称", ledger.Name);
                    AddSqlParameter(command, "@设备台账表", ledger.TableName);
                    AddSqlParameter(command, "@台账字段集", ledger.Fields);
                    AddSqlParameter(command, "@台账显示字段集", ledger.ListFields);
                    AddSqlParameter(command, "@GIS图层", ledger.GisLayer);
                    AddSqlParameter(command, "@GIS条件", ledger.GisFilter);
                    AddSqlParameter(command, "@父设备名称", ledger.Parents);
                    AddSqlParameter(command, "@业务类型", ledger.Type);
                    AddSqlParameter(command, "@级别", ledger.Level);
                    // ExecuteScalar returns the new identity, which SQL Server gives as a decimal
                    // that Convert.ToInt32 narrows.
                    id = Convert.ToInt32(command.ExecuteScalar());
                }
            }

            // The ledger is read back so the caller gets the stored row with its new ID. If the ID
            // were 0 or less, GetLedger would return an arbitrary row instead.
            return GetLedger(id);
        }

        /// <summary>
        /// 获取台账配置
        /// </summary>
        /// <param name="ledgerId"></param>
        /// <returns></returns>
        public static Ledger GetLedger(int ledgerId)
        {
            // With no ORDER BY in QueryLedgers, an ID of 0 or less returns whichever row the
            // server produces first.
            foreach (Ledger ledger in QueryLedgers(ledgerId))
            {
                return ledger;
            }

            return null;
        }

        /// <summary>
        /// 修改台账配置
        /// </summary>
        /// <param name="ledger"></param>
        public static bool UpdateLedger(Ledger ledger)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {

                    // Like UpdateEventExtendPage, every column is rewritten and null properties
                    // become NULL.
                    command.CommandText = "update 设备关系配置表 set 设备名称 = @设备名称\n";
                    command.CommandText += "  , 设备台账表 = @设备台账表\n";
                    command.CommandText += "  , 台账字段集 = @台账字段集\n";
                    command.CommandText += "  , 台账显示字段集 = @台账显示字段集\n";
                    command.CommandText += "  , GIS图层 = @GIS图层\n";
                    command.CommandText += "  , GIS条件 = @GIS条件\n";
                    command.CommandText += "  , 父设备名称 = @父设备名称\n";
                    command.CommandText += "  , 业务类型 = @业务类型\n";
                    command.CommandText += "  , 级别 = @级别\n";
                    // The row is chosen by the ID written into the text; a result of false means
                    // no ledger had that ID.
                    command.CommandText += "where ID = " + ledger.ID;

                    AddSqlParameter(command, "@设备名称", ledger.Name);
                    AddSqlParameter(command, "@设备台账表", ledger.TableName);
                    AddSqlParameter(command, "@台账字段集", ledger.Fields);
                    AddSqlParameter(command, "@台账显示字段集", ledger.ListFields);
                    AddSqlParameter(command, "@GIS图层", ledger.GisLayer);
                    AddSqlParameter(command, "@GIS条件", ledger.GisFilter);
                    AddSqlParameter(command, "@父设备名称", ledger.Parents);
                    AddSqlParameter(command, "@业务类型", ledger.Type);
                    AddSqlParameter(command, "@级别", ledger.Level);

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 删除台账配置
        /// </summary>
        /// <param name="ledgerId"></param>
        public static bool RemoveLedger(int ledgerId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Same pattern as RemoveEventExtendPage: the formatted int ID, with true only
                    // when a row was deleted.
                    command.CommandText = string.Format("delete from 设备关系配置表 where ID = {0}", ledgerId);

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// 查询台账配置
        /// </summary>
        /// <returns></returns>
        public static List<Ledger> QueryLedgers(int ledgerId = 0, string name = null, string parent = null)
        {
            List<Ledger> result = new List<Ledger>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // The usual "where 1=1" base lets the three optional filters be appended
                    // independently.
                    command.CommandText = "select * from 设备关系配置表 where 1=1\n";

                    if (ledgerId > 0)
                    {
                        command.CommandText += "  and ID = @ID\n";
                        AddSqlParameter(command, "@ID", ledgerId);
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        command.CommandText += "  and 设备名称 = @设备名称\n";
                        AddSqlParameter(command, "@设备名称", name);
                    }
                    if (!string.IsNullOrEmpty(parent))
                    {
                        // 父设备名称 is expected to hold a comma-wrapped list such as ",A,B,". For
                        // parent "B" the pattern '%,B,%' matches, while a stored "A,B" without
                        // outer commas would not match "B".
                        command.CommandText += "  and 父设备名称 like '%,' + @父设备名称 + ',%'\n";
                        AddSqlParameter(command, "@父设备名称", parent);
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Ledger ledger = new Ledger
                            {
                                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                                Name = Convert.ToString(reader["设备名称"]),
                                Type = Convert.ToString(reader["业务类型"]),
                                TableName = Convert.ToString(reader["设备台账表"]),
                                Parents = Convert.ToString(reader["父设备名称"]),
                                Fields = Convert.ToString(reader["台账字段集"]),
                                ListFields = Convert.ToString(reader["台账显示字段集"]),
                                GisLayer = Convert.ToString(reader["GIS图层"]),
                                GisFilter = Convert.ToString(reader["GIS条件"]),
                                Level = Convert.ToString(reader["级别"])
                            };

                            result.Add(ledger);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 查询缺工单表记录
        /// </summary>
        /// <returns></returns>
        public static string[] QueryMissingTables()
        {
            List<string> result = new List<string>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Finds table names in 工单表字段配置表 that exist as real tables in this database's
                    // sys.tables but have no 工单表配置表 row. Field rows for tables that are not in
                    // sys.tables are ignored.
                    command.CommandText = "select distinct 工单表字段配置表.表名 from 工单表字段配置表, sys.tables\n";
                    command.CommandText += "where 工单表字段配置表.表名 = sys.tables.name\n";
                    command.CommandText += "  and not exists (select 0 from 工单表配置表 where 工单表配置表.表名 = 工单表字段配置表.表名)\n";
                    command.CommandText += "order by 工单表字段配置表.表名\n";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // DISTINCT gives each table name once, even when it has many field
                            // rows.
                            result.Add(Convert.ToString(reader["表名"]));
                        }
                    }
                }
            }

            return result.ToArray();
        }
        /// <summary>
        /// 修复工单表中缺少的记录
        /// </summary>
        /// <returns></returns>
        public static int RepairMissingTables()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Inserts one row per missing table, using the table name as its alias too.
                    // The filter is the same as in QueryMissingTables, so it adds exactly the
                    // names that query lists.
                    command.CommandText = "insert into 工单表配置表 (表名, 别名)\n";
                    command.CommandText += "select 工单表字段配置表.表名, 工单表字段配置表.表名 别名 from 工单表字段配置表, sys.tables\n";
                    command.CommandText += "where 工单表字段配置表.表名 = sys.tables.name\n";
                    command.CommandText += "  and not exists (select 0 from 工单表配置表 where 工单表配置表.表名 = 工单表字段配置表.表名)\n";
                    // group by removes duplicate names from the many field rows per table, so the
                    // insert never adds the same table twice.
                    command.CommandText += "group by 工单表字段配置表.表名\n";

                    // Returns the number of rows inserted; a second run right after returns 0,
                    // because not exists now excludes those tables.
                    return command.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #endregion
    }
}
