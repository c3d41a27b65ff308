/*
 * Archives past years' data into year-suffixed copy tables and serves queries over the archive log
 * and over work-order and event data. Every archiving method follows the same pattern. It builds a
 * copy table named base table plus year through CreateTable, which reads the source's column list
 * from INFORMATION_SCHEMA. It inserts the qualifying rows, compares the inserted count with a
 * count of the source rows, and deletes source rows only when the two match. Years are defaulted
 * to last year and passed through TryGetHistoryYear before any table name or date string is built
 * from them. Archive runs are logged in 数据归档操作记录表, which several query methods read back, while
 * the event overview and detail methods forward to EventOper and copy its status into the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using CityServer.DataCollection.DAL;
using CityServer.DataCollection.Model;
using Newtonsoft.Json;

namespace CityServer.DataCollection
{
    public class REST : IREST
    {
        #region 方法
        /// <summary>
        /// Returns a fixed string without touching the database, so it only proves the service
        /// answers calls.
        /// </summary>
        public string test()
        {
            return "测试成功";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote lets the value sit inside a quoted SQL literal built with
            // string.Format; for example O'Neil becomes O''Neil. A null value comes back as null,
            // and string.Format renders a null argument as empty text, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 解析年份并规范为整数格式，年份无效或不是历史年份时返回false
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        private static bool TryGetHistoryYear(ref string year)
        {
            // Holds the parsed year so the comparison and the normalised text come from one parse.
            int yearValue;
            // A year passes only when it parses and is strictly below the current year: if the
            // current year is N, N-1 is accepted and N or N+1 are rejected. Text that is not an
            // integer is also rejected, and the ref value is left unchanged in both cases.
            if (!int.TryParse(year, out yearValue) || yearValue >= DateTime.Now.Year)
            {
                return false;
            }
            // The ref string is rewritten from the parsed integer, so whitespace, a leading plus
            // sign or leading zeros accepted by int.TryParse are dropped before the value is
            // appended to table names and to "-01-01" date strings. Invariant culture keeps the
            // digits plain ASCII.
            year = yearValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return true;
        }
        #endregion

        #region 将年份前的patrol轨迹数据入库到轨迹历史表
        /// <summary>
        /// Moves one year of rows from patrolhistory (keyed on PATROLTIME) and then from
        /// CIV_TRACE_HISTORY (keyed on ReportTime) into year-suffixed copies, one calendar month at
        /// a time. It returns an empty string when all months are handled and an error text
        /// otherwise.
        /// </summary>
        public string PatrolTraceDataCollection(string year)
        {
            string err = "";
            try
            {
                // An empty or blank year defaults to the previous calendar year, which always
                // passes the history-year check below.
                if (string.IsNullOrWhiteSpace(year)) year = string.Format("{0}", DateTime.Now.Year - 1);
                if (!TryGetHistoryYear(ref year))
                {
                    return "请归档历史年份的数据";
                }
                // The archive table name is the source name plus the normalised year, so each year
                // gets its own copy table.
                string bakTable = "PATROLHISTORY" + year; //归档的轨迹表
                // The whole copy-and-delete block for a source runs only when its year table is
                // absent. Once the table exists, later calls for the same year do nothing for that
                // source.
                if (!DataBaseHelper.ExistTable(bakTable))
                {
                    //不存在才建
                    string err0;
                    // CreateTable builds the copy from the live patrolhistory column definitions,
                    // so the select * insert below lines up column for column.
                    bool isSucceed = CreateTable("PATROLHISTORY", year, out err0);
                    if (!isSucceed)
                    {
                        return "创建PATROLHISTORY归档数据记录表失败," + err0;
                    }

                    // The window is half-open: from January 1 of the year at midnight up to, but
                    // not including, January 1 of the next year. Both ends are formatted as text
                    // for the SQL comparisons.
                    string fromTime = year + "-01-01 00:00:00";
                    string toTime = Convert.ToDateTime(fromTime).AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");
                    // The loop runs twelve times for a normal year. For year Y, the first pass
                    // covers Y-01-01 up to Y-02-01 and the last covers Y-12-01 up to (Y+1)-01-01.
                    while (Convert.ToDateTime(fromTime) < Convert.ToDateTime(toTime))
                    {
                        // afterTime is the exclusive upper bound for this month, so a row stamped
                        // exactly at the start of the next month falls into the next pass.
                        string afterTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");

                        //插入轨迹归档表
                        int count1 = DataBaseHelper.ExecuteNonQuery(string.Format("insert into {0} select * from patrolhistory where PATROLTIME >= '{1}' and PATROLTIME < '{2}'", bakTable, fromTime, afterTime));
                        // Counted after the insert, over the same month window, so count2 is the
                        // number of source rows the insert should have copied. The month is
                        // deleted only when the insert's affected-row count equals it.
                        int count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) as count from patrolhistory where PATROLTIME >= '{0}' and PATROLTIME < '{1}'", fromTime, afterTime)));
                        if (count1 == count2) //防止部分待入库的数据由于审核上报未归档插入失败，从而删除了数据
                        {
                            //删除历史轨迹表
                            DataBaseHelper.ExecuteNonQuery(string.Format("delete from patrolhistory where PATROLTIME >= '{0}' and PATROLTIME < '{1}'", fromTime, afterTime));
                        }
                        else
                        {
                            // Returning here stops the run. Months handled before this one stay
                            // copied and removed from the source, while this month's source rows
                            // are not deleted.
                            return string.Format("[patrolhistory]处理:{0}的数据失败，程序中断！", fromTime);
                        }
                        // Advances the window start by exactly one month. This is the same value
                        // as afterTime, so consecutive windows touch without gaps or overlap.
                        fromTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }

                // The trace table goes through the same procedure with ReportTime as the time
                // column. It is reached only if the patrol part finished or was skipped, because
                // any failure above has already returned.
                bakTable = "CIV_TRACE_HISTORY" + year; //归档的轨迹表
                if (!DataBaseHelper.ExistTable(bakTable))
                {
                    //不存在才建
                    string err0;
                    // CIV_TRACE_HISTORY is both the template for the copy's columns and the source
                    // of the rows.
                    bool isSucceed = CreateTable("CIV_TRACE_HISTORY", year, out err0);
                    if (!isSucceed)
                    {
                        return "创建CIV_TRACE_HISTORY的归档数据记录表失败," + err0;
                    }

                    // Recomputes the same yearly window as the patrol block, since its variables
                    // were scoped inside that block.
                    string fromTime = year + "-01-01 00:00:00";
                    string toTime = Convert.ToDateTime(fromTime).AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");
                    while (Convert.ToDateTime(fromTime) < Convert.ToDateTime(toTime))
                    {
                        string afterTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");

                        //插入轨迹归档表
                        int count1 = DataBaseHelper.ExecuteNonQuery(string.Format("insert into {0} select * from [CIV_TRACE_HISTORY] where ReportTime >= '{1}' and ReportTime < '{2}'", bakTable, fromTime, afterTime));
                        // Uses the same window and table as the insert above, so equality means
                        // every trace row of the month was copied.
                        int count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) as count from [CIV_TRACE_HISTORY] where ReportTime >= '{0}' and ReportTime < '{1}'", fromTime, afterTime)));
                        if (count1 == count2) //防止部分待入库的数据由于审核上报未归档插入失败，从而删除了数据
                        {
                            //删除历史轨迹表
                            DataBaseHelper.ExecuteNonQuery(string.Format("delete from CIV_TRACE_HISTORY where ReportTime >= '{0}' and ReportTime < '{1}'", fromTime, afterTime));
                        }
                        else
                        {
                            // As with patrol data, earlier months remain archived and this month's
                            // source rows are kept.
                            return string.Format("[CIV_TRACE_HISTORY]处理:{0}的数据失败，程序中断！", fromTime);
                        }
                        // Moves the window forward one month, matching afterTime.
                        fromTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a database error or a failed date conversion, ends the
                // run and becomes the returned text. Work already done before it stays done.
                err = ex.Message;
            }
            return err;
        }
        #endregion

        #region 任务点历史化处理
        /// <summary>
        /// Archives task points task by task. It picks tasks created in each month of the year,
        /// ended more than a month ago and not yet flagged, copies their CIV_PATROL_TASK_POINT rows
        /// into the year table, deletes the originals and flags the task with collection = '1'.
        /// Returns an empty string on success.
        /// </summary>
        public string PatrolTaskPointDataCollection(string year)
        {
            string err = "";
            try
            {
                // An empty or blank year defaults to last year.
                if (string.IsNullOrWhiteSpace(year)) year = string.Format("{0}", DateTime.Now.Year - 1);
                if (!TryGetHistoryYear(ref year))
                {
                    return "请归档历史年份的数据";
                }
                // Adds the collection column to civ_patrol_task on first use. The NULL-or-'1' flag
                // is what lets later runs skip tasks already archived.
                if (!DataBaseHelper.ExistColumn("civ_patrol_task", "collection", out err))
                {
                    DataBaseHelper.InsertColumn(new string[] { "civ_patrol_task" }, new string[] { "collection" }, new string[] { "VarChar(20)" }, out err);
                }
                //任务点表

                string bakTable = "CIV_PATROL_TASK_POINT" + year; //归档的任务点表
                // Unlike the trace archive, an existing year table does not skip the work. The
                // month loop always runs, and the collection flag keeps tasks from being copied
                // twice.
                if (!DataBaseHelper.ExistTable(bakTable))
                {
                    //不存在才建
                    string err0;
                    bool isSucceed = CreateTable("CIV_PATROL_TASK_POINT", year, out err0);
                    if (!isSucceed)
                    {
                        return "创建CIV_PATROL_TASK_POINT的归档数据记录表失败," + err0;
                    }
                }

                // The half-open yearly window is walked in monthly steps on createTime.
                string fromTime = year + "-01-01 00:00:00";
                string toTime = Convert.ToDateTime(fromTime).AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");
                while (Convert.ToDateTime(fromTime) < Convert.ToDateTime(toTime))
                {
                    string afterTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                    // The cut-off is one month before the moment of this pass. A task whose
                    // EndTime is later than that is left unflagged, so a later run can pick it up.
                    string beforTime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd HH:mm:ss");
                    // Only tasks with collection still NULL qualify. A NULL EndTime never
                    // satisfies the < comparison in SQL, so tasks without an end time are never
                    // selected.
                    DataTable dtTask = DataBaseHelper.ExecuteDataTable(string.Format("select * from civ_patrol_task where collection is NULL and createTime >= '{0}' and createTime < '{1}' and EndTime < '{2}'", fromTime, afterTime, beforTime));
                    // Each task is handled on its own: count, copy, delete, then flag. A failure
                    // part way leaves earlier tasks fully archived.
                    foreach (DataRow row in dtTask.Rows)
                    {
                        string id = DBTool.ToString(row["ID"]);
                        //归档
                        int oldTaskCount = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(ID) as count from CIV_PATROL_TASK_POINT where TaskID = '{0}'", id)));
                        // select * depends on the year table having the same columns in the same
                        // order as CIV_PATROL_TASK_POINT, which CreateTable derives from that
                        // table.
                        if (DataBaseHelper.ExecuteNonQuery(string.Format("insert into {0} select * from CIV_PATROL_TASK_POINT where TaskID = '{1}'", bakTable, id)) != oldTaskCount)
                        {
                            // The throw skips the delete and the flag for this task. It is caught
                            // below and its message returned, and tasks processed before it stay
                            // archived and flagged.
                            throw new Exception("任务ID：" + id + ",归档失败，请检查");
                        }
                        //删除
                        DataBaseHelper.ExecuteNonQuery(string.Format("delete from CIV_PATROL_TASK_POINT where TaskID = '{0}'", id));
                        //给任务表中该任务的归档标识号赋值
                        DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_PATROL_TASK set collection = '1' where ID = '{0}'", id));
                    }
                    // Next month of createTime. The dtTask query is rebuilt for each window.
                    fromTime = Convert.ToDateTime(fromTime).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the return value, so an empty string is the only
                // success signal.
                err = ex.Message;
            }
            return err;
        }
        #endregion

        #region 归档处理对指定的工单事件进行归档
        /// <summary>
        ///  1.判断归档的表是否已经存在，不存在则创建，前提是数据有该年份的数
        //   2.对归档的表中已经存在的数据进行数据校验，比较数量
        //   3.将要归档的表中的记录读出，并插入到对应的表中
        //   4.将已经归档的数据删除
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public Status CaseFlowDataCollection(string year, string eventName)
        {
            // On success this object is returned without errMsg or statusCode being set here. Each
            // failure sets a code: 1009 bad year, 1001 empty event name, 1002 no configuration,
            // 1003 table creation, 1004 main-table copy mismatch, 1005 related-table copy
            // mismatch, 2000 exception.
            Status status = new Status(); //标识归档结果
            try
            {
                // An empty or blank year defaults to last year before validation.
                if (string.IsNullOrWhiteSpace(year)) year = DateTime.Now.Year - 1 + "";
                if (!TryGetHistoryYear(ref year))
                {
                    status.errMsg = "请归档历史年份的数据";
                    status.statusCode = "1009";
                    return status;
                }
                // The event name selects the configuration row that names the main table, so
                // nothing can run without it.
                if (string.IsNullOrWhiteSpace(eventName))
                {
                    status.errMsg = "事件名称不能为空";
                    status.statusCode = "1001";
                    return status;
                }
                //获取工单事件配置表信息 
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from 工单事件配置表 where 事件名称 = '{0}'", EscapeSql(eventName)));
                if (dt == null || dt.Rows.Count < 1)
                {
                    status.errMsg = "未找到事件的配置信息";
                    status.statusCode = "1002";
                    return status;
                }
                // eventTable is a table name taken from configuration and placed unquoted into
                // every statement below.
                string eventTable = dt.Rows[0]["事件主表"].ToString();

                string err;
                // The collection flag marks main-table rows already copied, so a rerun's insert
                // and count both skip them. It is added before CreateTable so the copy table
                // includes the column.
                if (!DataBaseHelper.ExistColumn(eventTable, "collection", out err))
                {
                    DataBaseHelper.InsertColumn(new string[] { eventTable }, new string[] { "collection" }, new string[] { "VarChar(20)" }, out err);
                }

                //对事件主表操作归档处理（归档表按事件主表的栏位建，含上面加的 collection）
                if (!CreateTable(eventTable, year, out err))
                {
                    status.errMsg = "创建该事件的归档数据记录表失败," + err;
                    status.statusCode = "1003";
                    return status;
                }

                // The whole year is handled as one half-open window for every table except
                // LANDFLOWGLOB.
                string fromTime = year + "-01-01 00:00:00";
                string toTime = Convert.ToDateTime(fromTime).AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");

                // A main-table row qualifies when its 上报时间 is in the year, it is unflagged, and
                // either its 事件状态 is neither '待处理' nor '处理中' or its 是否删除 is '1'. The same status
                // test appears in every related-table statement below.
                int count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into {0}{1} select * from {0} where 上报时间 >= '{2}' and 上报时间 < '{3}' and 
                                                              (事件状态 not in ('待处理','处理中') or 是否删除 = '1') and collection is NULL", eventTable, year, fromTime, toTime)); //插入被归档表
                // Counted after the insert with the same predicate. The rows are not flagged yet,
                // so the count still covers exactly the rows just copied.
                int count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(事件编号) as 数量 from {0} where 上报时间 >= '{1}' and 上报时间 < '{2}' and 
                                                                         (事件状态 not in ('待处理', '处理中') or 是否删除 = '1') and collection is NULL", eventTable, fromTime, toTime)));
                // A mismatch returns before any flagging or deletion, so the source tables are
                // unchanged apart from rows already copied.
                if (count1 != count2)
                {
                    status.errMsg = "归档事件表的数据插入失败";
                    status.statusCode = "1004";
                    return status;
                }

                //标记事件表中已归档的数据
                DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} set collection = '1' where 上报时间 >= '{2}' and 上报时间 < '{3}' and 
                                                (事件状态 not in ('待处理', '处理中') or 是否删除 = '1')", eventTable, year, fromTime, toTime));

                // Related work-order tables are the distinct 表名 values of every flow node whose
                // flow is linked to this event. Their rows are later tied to events through 工单编号
                // via 工单流程状态表.
                DataTable tbs = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct A.表名 from 工单流程节点配置表 A join 工单事件流程配置表 B on A.流程名称 = B.流程名称 where B.事件名称 = '{0}'", EscapeSql(eventName)));
                List<string> tableNames = new List<string>();
                // The whole related-table phase, including 工单流程状态表 and the case tables, runs only
                // when at least one node table is configured. Otherwise the method goes straight
                // to deleting main-table rows.
                if (tbs.Rows.Count > 0)
                {
                    // Rows are removed from the in-memory DataTable after each table is handled,
                    // so the loop ends when every configured table has been processed.
                    while (tbs.Rows.Count > 0)
                    {
                        // Each related table is copied, verified and recorded before the next one.
                        // Deletion of all of them waits until every copy has been verified.
                        string tableName = DBTool.ToString(tbs.Rows[0]["表名"]); //工单相关表名
                        if (!CreateTable(tableName, year, out err))
                        {
                            status.errMsg = "创建该" + tableName + "的归档数据记录表失败," + err;
                            status.statusCode = "1003";
                            return status;
                        }

                        // Copies the rows whose 工单编号 belongs to a qualifying event, found through
                        // the join of 工单流程状态表 and the main table. The year argument completes the
                        // copy table name.
                        int count = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into {1}{2} select A.* from {1} A 
                                                                     join ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{3}'
                                                                            and C.上报时间 < '{4}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1'))
                                                                     B on A.工单编号 = B.工单编号", eventTable, tableName, year, fromTime, toTime), out err);
                        // The count uses the same join as the insert, so a row matched twice is
                        // counted twice there too, and equality still means the insert copied
                        // every joined row.
                        int count3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(A.工单编号) from {0} A 
                                                                                 join ( select B.工单编号 from 工单流程状态表 B join {1} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{3}'
                                                                                  and C.上报时间 < '{4}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1'))
                                                                                  B on A.工单编号 = B.工单编号", tableName, eventTable, year, fromTime, toTime)));
                        if (count != count3)
                        {
                            status.errMsg = tableName + "数据归档失败";
                            status.statusCode = "1005";
                            return status;
                        }
                        // tableNames keeps the verified tables so the delete phase can remove
                        // their rows once all copies have succeeded.
                        tableNames.Add(tableName);
                        tbs.Rows.RemoveAt(0);
                    }

                    // 工单流程状态表 is copied after the node tables. The selection is by event number
                    // joined to qualifying main-table rows.
                    if (!CreateTable("工单流程状态表", year, out err))
                    {
                        status.errMsg = "创建工单流程状态表归档数据表失败" + err;
                        status.statusCode = "1003";
                        return status;
                    }
                    count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into 工单流程状态表{1} select B.* from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{2}'
                                                  and C.上报时间 < '{3}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')", eventTable, year, fromTime, toTime));
                    count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(B.事件编号) as 数量 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                  and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')", eventTable, fromTime, toTime)));
                    if (count1 != count2)
                    {
                        status.errMsg = "【工单流程状态表】数据归档失败";
                        status.statusCode = "1005";
                        return status;
                    }

                    // The operation history table is linked through 工单编号, in the same way as the
                    // node tables.
                    if (!CreateTable("工单历史操作记录表", year, out err))
                    {
                        status.errMsg = "创建工单历史操作记录表归档数据表失败" + err;
                        status.statusCode = "1003";
                        return status;
                    }
                    count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into 工单历史操作记录表{1} select A.* from 工单历史操作记录表 A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{2}'
                                                            and C.上报时间 < '{3}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.工单编号 = B.工单编号", eventTable, year, fromTime, toTime));
                    count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(A.ID) as 数量 from 工单历史操作记录表 A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                            and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.工单编号 = B.工单编号", eventTable, fromTime, toTime)));
                    if (count1 != count2)
                    {
                        status.errMsg = "【工单流程状态表】数据归档失败";
                        status.statusCode = "1005";
                        return status;
                    }

                    if (!CreateTable("FLOW_CASEINFO", year, out err))
                    {
                        status.errMsg = "创建FLOW_CASEINFO归档数据表失败" + err;
                        status.statusCode = "1003";
                        return status;
                    }

                    // FLOW_CASEINFO is linked by its 案件编号 column matched against 工单编号.
                    count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into FLOW_CASEINFO{1} select A.* from FLOW_CASEINFO A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{2}'
                                                            and C.上报时间 < '{3}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.案件编号 = B.工单编号", eventTable, year, fromTime, toTime));
                    count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(A.案件编号) as 数量 from FLOW_CASEINFO A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                            and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.案件编号 = B.工单编号", eventTable, fromTime, toTime)));
                    if (count1 != count2)
                    {
                        status.errMsg = "【工单流程状态表】数据归档失败";
                        status.statusCode = "1005";
                        return status;
                    }

                    // LANDFLOWGLOB is copied in monthly windows rather than in one yearly
                    // statement. The error then names the failing month, and each statement covers
                    // fewer rows.
                    if (!CreateTable("LANDFLOWGLOB", year, out err))
                    {
                        status.errMsg = "创建LANDFLOWGLOB归档数据表失败" + err;
                        status.statusCode = "1003";
                        return status;
                    }
                    // monthFrom walks the year in one-month steps, for example the first pass
                    // covers January 1 up to February 1.
                    string monthFrom = fromTime;
                    while (Convert.ToDateTime(monthFrom) < Convert.ToDateTime(toTime))
                    {
                        string toMonth = Convert.ToDateTime(monthFrom).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                        // sql is the subquery of work-order numbers for qualifying events reported
                        // in this month. It is reused by both the insert and the count.
                        string sql = string.Format(@"select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                    and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')", eventTable, monthFrom, toMonth);
                        count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into LANDFLOWGLOB{0} select A.* from LANDFLOWGLOB A join ({1}) B on A.案件编号 = B.工单编号", year, sql));
                        // Counted on ID0 over the same joined rows, so equality means the month
                        // was copied in full.
                        count2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select count(A.ID0) as 数量 from LANDFLOWGLOB A join ({0}) B on A.案件编号 = B.工单编号", sql)));
                        if (count1 != count2)
                        {
                            // Returns before any LANDFLOWGLOB delete, so a mismatch in any month
                            // leaves that table's source rows intact.
                            status.errMsg = string.Format("【LANDFLOWGLOB】{0}月数据归档失败", Convert.ToDateTime(monthFrom).Month);
                            status.statusCode = "1005";
                            return status;
                        }
                        monthFrom = Convert.ToDateTime(monthFrom).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    // Deletion starts again from the first month and runs only after all twelve
                    // monthly copies have been verified.
                    monthFrom = fromTime; //重新赋值
                    while (Convert.ToDateTime(monthFrom) < Convert.ToDateTime(toTime))
                    {
                        string toMonth =  Convert.ToDateTime(monthFrom).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                        string sql = string.Format(@"select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                    and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')", eventTable, monthFrom, toMonth);
                        // Deletes the month's LANDFLOWGLOB rows through the same subquery used for
                        // the copy. The affected count is not compared here.
                        count1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"delete A from LANDFLOWGLOB A join ({0}) T on A.案件编号 = T.工单编号", sql));
                        monthFrom = Convert.ToDateTime(monthFrom).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    
                    // Deletion order matters. Every delete finds its rows through 工单流程状态表 and the
                    // main table, so the dependent tables are emptied before 工单流程状态表, and that
                    // table before the main table. Deleting it earlier would leave later joins
                    // with nothing to match.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"delete A from FLOW_CASEINFO A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                            and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.案件编号 = B.工单编号", eventTable, fromTime, toTime)); //删除CASE信息表

                    // The history rows are removed through the same 工单编号 subquery used to copy
                    // them.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"delete A from 工单历史操作记录表 A join
                                                            ( select B.工单编号 from 工单流程状态表 B join {0} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                            and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) B 
                                                            on A.工单编号 = B.工单编号", eventTable, fromTime, toTime)); //删除工单操作记录表
                    // Removes rows from each configured node table recorded during the copy phase.
                    for (int i = 0; i < tableNames.Count; i++)
                    {
                        //删除数据
                        DataBaseHelper.ExecuteNonQuery(string.Format(@"delete A from {0} A join ( select B.工单编号 from 工单流程状态表 B join {1} C on B.事件编号 = C.事件编号 where C.上报时间 >= '{2}'
                                                        and C.上报时间 < '{3}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')) T
                                                        on A.工单编号 = T.工单编号", tableNames[i], eventTable, fromTime, toTime));
                    }
                    // Removed after every table whose delete depends on it. Only the main-table
                    // rows remain to be deleted after this.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"delete A from 工单流程状态表 A join {0} C on A.事件编号 = C.事件编号 where C.上报时间 >= '{1}'
                                                  and C.上报时间 < '{2}' and (C.事件状态 not in ('待处理', '处理中') or C.是否删除 = '1')", eventTable, fromTime, toTime)); //删除工单流程状态表
                }
                //删除数据
                DataBaseHelper.ExecuteNonQuery(string.Format(@"delete from {0} where 上报时间 >= '{1}' and 上报时间 < '{2}' and 
                                                (事件状态 not in ('待处理', '处理中') or 是否删除 = '1')", eventTable, fromTime, toTime));
            }
            catch (Exception ex)
            {
                // An exception ends the run with code 2000. Copies or deletes already done stay in
                // place.
                status.errMsg = ex.Message;
                status.statusCode = "2000";
                return status;
            }
            return status;
        }
        #endregion

        #region 创建表
        //创建归档表
        /// <summary>
        /// 根据模板表名后缀日期创建表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="year"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public bool CreateTable(string tableName, string year, out string err)
        {
            // Builds CREATE TABLE for tableName+year from the source table's
            // INFORMATION_SCHEMA.COLUMNS rows and returns true, without doing anything, when that
            // table already exists. Only names, types, lengths, precision and nullability are
            // copied; keys, defaults and identity settings are not.
            bool isSucceed = true;
            err = "";
            if (!DataBaseHelper.ExistTable(tableName + year, out err))
            {
                // The rows are filtered by table name only. A name that matches no table gives an
                // empty column list.
                string sql = string.Format("select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,IS_NULLABLE,NUMERIC_PRECISION from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = '{0}'", tableName);
                string sql2 = "CREATE TABLE " + (tableName + year) + "(";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                string column = "";
                // Each column adds "name type NULL|NOT NULL," to the list, and the trailing comma
                // is trimmed after the loop.
                foreach (DataRow dr in dt.Rows)
                {
                    string columnName = DBTool.ToString(dr["COLUMN_NAME"]);
                    string dataType = DBTool.ToString(dr["DATA_TYPE"]);
                    string count = DBTool.ToString(dr["CHARACTER_MAXIMUM_LENGTH"]);
                    string isNull = DBTool.ToString(dr["IS_NULLABLE"]);
                    string precision = DBTool.ToString(dr["NUMERIC_PRECISION"]);
                    // IS_NULLABLE 'NO' becomes NOT NULL. Any other value becomes NULL.
                    string nullStr = isNull == "NO" ? "NOT NULL" : "NULL";
                    if (dataType == "varchar")
                    {
                        // A CHARACTER_MAXIMUM_LENGTH of -1 stands for varchar(max). A length of 50
                        // gives "Name varchar(50) NULL,".
                        count = count == "-1" ? "max" : count;
                        column += columnName + " " + dataType + "(" + count + ") " + nullStr + ",";
                    }
                    else if (dataType == "decimal")
                    {
                        // A decimal keeps its precision, but the scale is written as 0. A
                        // precision of 18 gives "decimal(18, 0)".
                        column += columnName + " " + dataType + "(" + precision + ", 0) " + nullStr + ",";
                    }
                    else if (dataType == "datetime" || dataType.Contains("int") || dataType.Contains("float") || dataType.Contains("timestamp") || dataType.Contains("date") || dataType.Contains("text"))
                    {
                        column += columnName + " " + dataType + " " + nullStr + ",";
                    }
                    else
                    {
                        // Every other type, such as nvarchar, char, bit or money, is created as
                        // varchar(500) with the source's nullability.
                        column += columnName + " varchar(500) " + nullStr + ",";
                    }
                }
                // Trim removes the comma left after the last column. If there were no columns the
                // statement becomes "CREATE TABLE name()" with nothing inside.
                column = column.Trim(',');
                sql2 += column;
                sql2 += ")";
                // Success is judged only by err staying empty after the statement runs.
                DataBaseHelper.ExecuteNonQuery(sql2, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return false;
                }
            }
            // Reaching this line means either that the table already existed or that creation
            // reported no error.
            return isSucceed;
        }
        #endregion

        #region 获取事件数据归档数据
        /// <summary>
        /// 获取事件数据归档数据
        /// </summary>
        /// <returns></returns>
        public Results<FlowEventModal> GetEventDataCollection(string eventName)
        {
            // Returns one FlowEventModal for each configured event whose main table is not a
            // CIV_PATROL_ table. Each one lists the years that have data and the years already
            // logged as archived.
            Results<FlowEventModal> result = new Results<FlowEventModal>();
            string err = "";
            try
            {
                string sql = "select * from 工单事件配置表 where 1=1 and 事件主表 not like 'CIV_PATROL_%' ";
                if (!string.IsNullOrWhiteSpace(eventName))
                {
                    // A comma-separated list is trimmed of outer commas, split, and each name is
                    // escaped and quoted. For example "A,B," becomes in ('A','B').
                    sql += string.Format(" and 事件名称 in ({0})", string.Join(",", eventName.Trim(',').Split(',').Select(name => string.Format("'{0}'", EscapeSql(name)))));
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
                // A query error gives status 0002, an exception gives -0001, and success leaves
                // the status as created.
                if (!string.IsNullOrWhiteSpace(err))
                {
                    result.say.statusCode = "0002";
                    result.say.errMsg = err;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    FlowEventModal fem = new FlowEventModal();
                    string eventTable = dr["事件主表"].ToString();
                    fem.eventName = DBTool.ToString(dr["事件名称"]);
                    // timeList lists the distinct report years found in the event's main table.
                    fem.timeList = GetYearList(eventTable, "", true);
                    // isArchived lists the years logged as successfully archived for this event
                    // name.
                    fem.isArchived = GetYearList(eventTable, fem.eventName, false);
                    result.getMe.Add(fem);
                }
                return result;
            }
            catch (Exception e)
            {
                result.say.errMsg = e.Message;
                result.say.statusCode = "-0001";
                return result;
            }
        }

        /// <summary>
        /// Returns the matching years joined by commas. On a query error or exception it returns
        /// the message text in place of the list.
        /// </summary>
        public string GetYearList(string eventTable, string eventName, bool istime)
        {
            string err = "";
            try
            {
                string list = "";
                string sql = "";
                if (istime)
                {
                    // Limits the list to years after 1900 and before the current year, which are
                    // the years that TryGetHistoryYear accepts.
                    string nowTime = DateTime.Now.ToString("yyyy");
                    sql = string.Format(@"select distinct YEAR(上报时间) as year  from " + eventTable + @" where 1 = 1 and 上报时间 is not null
                                and YEAR(上报时间) > 1900 and YEAR(上报时间) < '{0}'  ORDER BY year ASC", nowTime);
                }
                else
                {
                    // With no log table yet, nothing can have been archived, so an empty list is
                    // returned.
                    bool tableExist = DataBaseHelper.ExistTable("数据归档操作记录表", out err);
                    if (!tableExist) return list;
                    // Joins the event table to the log on 事件名称 = 归档数据 and keeps only entries whose
                    // 归档说明 is '归档成功'. DISTINCT collapses the repeat per event row that the join
                    // produces.
                    sql = string.Format(@"select distinct b.归档数据所在时间 as year from " + eventTable + @" as a left join 数据归档操作记录表 as b on a.事件名称 = b.归档数据 
                                where b.归档数据 = '{0}' and 归档说明 = '归档成功' order by b.归档数据所在时间 asc ", EscapeSql(eventName));
                }
                   
                DataTable yearListTable = DataBaseHelper.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return err;
                }
                foreach (DataRow yearr in yearListTable.Rows)
                {
                    // Builds the list one year at a time. Two rows give "y1,y2" once the trailing
                    // comma is trimmed.
                    list += DBTool.ToString(yearr["year"]) + ",";
                }
                list = list.TrimEnd(',');
                return list;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        #endregion

        #region 保存数据归档操作记录
        //归档记录

        /// <summary>
        /// 保存数据归档操作记录
        /// </summary>
        /// <returns></returns>
        public Status SaveOperationDataCollection(string operateMan, string archivedData, string archivedTime, string remark)
        {
            // Creates the log table on first use, then appends one row stamped with the server's
            // current time. Status 1000 reports an insert error and -1000 an exception.
            Status status = new Status();
            try
            {
                // The operation time is taken from this process's clock, not from the database.
                string datime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string err;
                bool isee = DataBaseHelper.ExistTable("数据归档操作记录表", out err);
                if (!isee)
                {
                    // The column set matches what GetCollectionList, GetYearList and
                    // GetPersonCollection read back. ID is an identity column, so the insert below
                    // leaves it out.
                    DataBaseHelper.ExecuteNonQuery("CREATE TABLE [dbo].[数据归档操作记录表](\r\n" +
                                    "	[ID] [int] IDENTITY(1,1) NOT NULL,\r\n" +
                                    "	[归档人] [varchar](50) NULL,\r\n" +
                                    "	[归档操作时间] [datetime] NULL,\r\n" +
                                    "	[归档数据] [varchar](1000) NULL,\r\n" +
                                    "	[归档数据所在时间] [varchar](100) NULL,\r\n" +
                                    "	[归档说明] [varchar](1000) NULL) ");
                }

                // Every caller-supplied value is escaped. Only the generated time is inserted as
                // is.
                DataBaseHelper.ExecuteNonQuery("insert into 数据归档操作记录表 (归档人,归档操作时间,归档数据,归档数据所在时间,归档说明) values " +
                                                          string.Format("('{0}','{1}', '{2}', '{3}','{4}')", EscapeSql(operateMan), datime, EscapeSql(archivedData), EscapeSql(archivedTime), EscapeSql(remark)), out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    status.errMsg = err;
                    status.statusCode = "1000";
                    return status;
                }
            }
            catch (Exception e)
            {
                status.errMsg = e.Message;
                status.statusCode = "-1000";
                return status;
            }
            return status;
        }
        #endregion

        #region 获取归档列表
        /// <summary>
        /// 历史归档列表
        /// </summary>
        /// <returns></returns>
        public Results<ArchivedList> GetCollectionList(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string archivedMan, string info)
        {
            // Filters the archive log by operator, text and date range, counts all matches and
            // optionally returns one sorted page.
            Results<ArchivedList> result = new Results<ArchivedList>();
            string err = "";
            try
            {
                int pageSize2 = 0;
                int pageIndex2 = 0;
                int totalRcdNum = 0;
                // Text that does not parse leaves 0, and a 0 page size or index turns paging off.
                int.TryParse(pageIndex, out pageIndex2);
                int.TryParse(pageSize, out pageSize2);

                string sql = "select * from 数据归档操作记录表 where 1=1 ";
                if (!string.IsNullOrWhiteSpace(archivedMan))
                {
                    sql += " and 归档人 = '" + EscapeSql(archivedMan) + "' ";
                }

                if (!string.IsNullOrWhiteSpace(info))
                {
                    // The info text is searched in both 归档数据 and 归档说明 with a contains match.
                    sql += @" and (归档数据 like '%" + EscapeSql(info) + @"%' or 归档说明 like '%" + EscapeSql(info) + @"%') ";
                }

                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // The date filter applies only when both ends are given, and it is half-open:
                    // from dateFrom inclusive to dateTo exclusive.
                    sql += string.Format(" and 归档操作时间 >= '{0}' and 归档操作时间 < '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
                }

                // Counted on the filtered query before paging is applied, so the total covers
                // every match and not just one page.
                totalRcdNum = DataBaseHelper.GetRecordCount(sql, out err); //获取记录总数

                if (pageSize2 > 0 && pageIndex2 > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // For pageSize 10 and pageIndex 3, rowBegin is 21 and rowEnd is 31.
                    int rowBegin = (pageSize2 * (pageIndex2 - 1)) + 1; //起始行
                    int rowEnd = (pageSize2 * pageIndex2) + 1; //结束行
                    // Paging also needs sortFields. Without them the whole filtered set is
                    // returned.
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, rowBegin, rowEnd, direction == "desc");
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    result.say.statusCode = "0001";
                    result.say.errMsg = err;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    ArchivedList al = new ArchivedList();
                    // Each log row maps to one ArchivedList, with times returned as text.
                    al.archivedName = DBTool.ToString(dr["归档数据"]);
                    al.archivedTime = DBTool.ToString(dr["归档数据所在时间"]);
                    al.remark = DBTool.ToString(dr["归档说明"]);
                    al.operateMan = DBTool.ToString(dr["归档人"]);
                    al.operateTime = DBTool.ToString(dr["归档操作时间"]);
                    result.getMe.Add(al);
                }
                // The total is set whether or not paging was applied.
                result.totalRcdNum = totalRcdNum;
                return result;
            }
            catch (Exception e)
            {
                result.say.errMsg = e.Message;
                result.say.statusCode = "-0001";
                return result;
            }
        }

        /// <summary>
        /// 获取归档人
        /// </summary>
        /// <returns></returns>
        public Status GetPersonCollection()
        {
            // Returns every distinct 归档人 joined by commas in info. An error gives 1000 and an
            // exception gives -1000.
            Status result = new Status();
            try
            {
                string info = "";
                string err;
                DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct 归档人 as person from 数据归档操作记录表 where 1=1 ", out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    result.errMsg = err;
                    result.statusCode = "1000";
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    info += DBTool.ToString(dr["person"]) + ",";
                }
                // Two operators give "p1,p2", and an empty log gives an empty string.
                result.info = info.TrimEnd(',');
                return result;
            }
            catch (Exception e)
            {
                result.errMsg = e.Message;
                result.statusCode = "-1000";
                return result;
            }
        }
        #endregion

        #region 获取工单概览信息
        /// <summary>
        ///获取工单概览信息-分页
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="userID">登录用户名ID</param>
        /// <param name="station">查询岗位名称，当前登录用户的岗位名称</param>
        /// <param name="businessType">查询业务类型（任务管理|事件管理），传递到前台的参数名称</param>
        /// <param name="eventState">查询事件状态，进行模糊查询</param>
        /// <param name="eventName">查询事件名称，进行模糊查询</param>
        /// <param name="eventInfo">查询事件内容简介，进行模糊查询</param>
        /// <param name="reportDepart">查询内报人部门</param>
        /// <param name="reporter">查询内报人，进行模糊查询</param>
        /// <param name="dateFrom">查询内报人日期从</param>
        /// <param name="dateTo">查询内报人日期到</param>
        /// <param name="sameStation">当前登录人员所在岗位与事件节点的办理岗位相同就可以查询到</param>
        /// <returns></returns>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType)
        {
            // Forwards the filters to EventOper and copies its status code, message and list into
            // the result.
            Results<EventItem> result = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0; //记录总数
            int pageSize2 = 0;
            int pageIndex2 = 0;
            // Page values that do not parse stay 0.
            int.TryParse(pageSize, out pageSize2);
            int.TryParse(pageIndex, out pageIndex2);
            EventOper eoper = new EventOper();
            List<EventItem> list = eoper.GetEventOverviewWithPaging(pageSize2, pageIndex2, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalRcdNum, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            // currentPageIndex and totalRcdNum are filled only under the same condition that turns
            // paging on, so an unpaged call reports neither.
            if (pageSize2 > 0 && pageIndex2 > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageIndex2;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }
        /// <summary>
        /// The POST form of the overview query: the body is read as a form-encoded string, and each
        /// field is looked up by name. A missing field comes back as null.
        /// </summary>
        public Results<EventItem> GetEventOverviewWithPagingPost(System.IO.Stream requestStream)
        {
            // The body is decoded with Encoding.Default. Disposing the reader also closes
            // requestStream.
            using (StreamReader writer = new StreamReader(requestStream, Encoding.Default))
            {
                var dict = System.Web.HttpUtility.ParseQueryString(writer.ReadToEnd());
                return GetEventOverviewWithPaging(dict["pageSize"], dict["pageIndex"], dict["sortFields"], dict["direction"], dict["userID"], dict["station"], dict["businessType"], dict["eventState"], dict["eventName"], dict["eventInfo"], dict["reportDepart"], dict["reporter"], dict["dateFrom"], dict["dateTo"], dict["sameStation"], dict["sysType"]);
            }
        }


        /// <summary>
        /// 通过案件编号查询该案件的详细信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public Results<CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode, string caseNo, string year)
        {
            // The only forwarding method here that catches exceptions. An exception leaves
            // statusCode empty and puts the message in errMsg.
            Results<CaseItem> result = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            try
            {
                result.getMe = eoper.GetCurCaseDetailInfo(sysType, eventCode, caseNo, year, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取单个事件案件元数据
        /// </summary>
        /// <param name="item">事件</param>
        /// <param name="userID">操作当前用户ID</param>
        /// <returns></returns>
        public Results<DealFlowInfo> GetEventMetaData(EventItem item, string userID)
        {

            Results<DealFlowInfo> result = new Results<DealFlowInfo>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // There is no try/catch, so an exception from EventOper propagates to the caller.
            result.getMe = eoper.GetEventMetaData(item, userID, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取时间的流程处理日志记录
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <returns></returns>
        public Results<EventFlowItem> GetEventFlowLog(string eventCode, string year)
        {
            Results<EventFlowItem> result = new Results<EventFlowItem>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // The year is passed through so EventOper can look up the log for that year.
            result.getMe = eoper.GetEventFlowLog(eventCode, year, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取流程表中的具体信息
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="reportTime">流程里程碑时间 - 此时间用来检索工单表的数据</param>
        /// <returns></returns>
        public Results<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, string reportTime)
        {
            Results<FlowTableInfo> result = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // reportTime is passed unchanged, and EventOper uses it to find work-order rows.
            result.getMe = eoper.GetFlowTableInfo(eventCode, caseNo, flowName, nodeName, reportTime, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 根据不同的流程表返回不同的数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public ResultDataTable FetchCaseProcedure(string caseNo, string year)
        {
            // The table from EventOper is serialised by Json.NET into one JSON string and placed
            // as the only entry of DataList.
            ResultDataTable result = new ResultDataTable();

            DataTable dt = new EventOper().WFFetchCaseProcedureTBNew(caseNo, year);

            result.DataList.Add(JsonConvert.SerializeObject(dt));
            // The result always reports 200 and "成功", whatever the table holds.
            result.ResultCode = 200;
            result.ResultMessage = "成功";


            return result;
        }

        /// <summary>
        /// 七张图的流程图 - 完全体（此方法的结尾去掉了多余的字符，改为多条记录）
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="userId">当前登录人员的ID</param>
        /// <param name="isAll">所有情况时，值是all,与登录的ID值无关
        /// 如果反应后的数据，是我处理的事件和全部事件，则agentId = userId，否则为空
        /// </param>
        /// <returns></returns>
        public Results<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string year, string caseNo, string userId, string isAll)
        {
            Results<FlowMapData> result = new Results<FlowMapData>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // The year, case number, user ID and isAll flag are passed unchanged, and EventOper
            // decides which branches to include.
            List<FlowMapData> list = eoper.GetFlowMapDataForCaseNoWithBranch(year, caseNo, userId, isAll, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }

        /// <summary>
        /// 导出数据库
        /// </summary>
        /// <param name="year"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <returns></returns>
        public Results<string> ExportEventOverviewInfo(string year, string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // The export is returned as one string, added as the only element of getMe.
            string str = eoper.ExportEventOverviewInfo(year, sortFields, direction, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(str);
            return result;
        }

        /// <summary>
        /// 根据事件名称查询绑定的工单类型
        /// </summary>
        /// <param name="eventName">工单事件名称</param>
        /// <returns>工单类型集合</returns>
        public Results<EventTypeList> GetEventBoxType(string eventName)
        {
            Results<EventTypeList> result = new Results<EventTypeList>();
            string statusCode = "";
            string errMsg = "";
            EventOper eoper = new EventOper();
            // The list of work-order types bound to the event name comes straight from EventOper,
            // with its status copied over.
            List<EventTypeList> list = eoper.GetEventBoxType(eventName, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;
            return result;
        }
        #endregion
    }
}
