/*
 * Builds SQL text for listing the events a user may see, and describes each event's summary
 * fields. GetEventBoxSql and GetEventBoxSqlByMap first read the 工单事件配置表 rows reachable through the
 * user's roles on active flows. They then stitch each event's main table into one union all query
 * with padded 摘要 columns, and add an int 是否删除 column to any main table that lacks it. Finally they
 * wrap the union in an outer query filtered by the user's stations and optional criteria; the map
 * variant also carries and filters 隐患级别, 是否施工 and a single station. Callers run the returned
 * string themselves, and an empty string means there is nothing to query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;
using TelnoDex;


namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// 隐患上报方法类
    /// </summary>
    public class EventMethod
    {
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when userID is not an integer or the user can reach no
        /// reportable event. Otherwise it returns the SQL without running it, although it alters
        /// tables that lack 是否删除 along the way. Each date range applies only when both of its ends
        /// are given.
        /// </summary>
        public static string GetEventBoxSql(string userID, string eventState = "", string eventType = "", string eventName = "", string eventInfo = "",
                                         string reportDateFrom = "", string reportDateTo = "", string updateDateFrom = "", string updateDateTo = "", string finishDateFrom = "", string finishDateTo = "")
        {
            string errMsg = "";
            #region 获取活动类型是流程类型的活动

            int userIdValue;
            // Parsing first means the user id enters the SQL as a number rather than as caller
            // text.
            if (!int.TryParse(userID, out userIdValue))
            {
                return "";
            }

            //获取活动类型是流程类型的活动
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", userIdValue);

            // The appended condition extends the on clause of the last join, the one on
            // FLOW_USER_ROLE, so it narrows the configuration rows to one event name.
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and t3.事件名称 = '{0}'", EscapeSql(eventName));
            }

            DataTable dtAllEvent = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtAllEvent.Rows.Count < 1)
            {
                return "";
            }

            #endregion

            #region 获取事件主表及摘要信息
            

            string temp1 = "";
            int summaryCount = 0;
            // summaryCount becomes the longest 摘要字段 list across events, so every union branch can
            // emit the same number of 摘要 columns. An empty 摘要字段 still counts as one, because
            // splitting an empty string yields one empty item.
            foreach (DataRow dataRow in dtAllEvent.Rows)
            {
                summaryCount = Math.Max(dataRow["摘要字段"].ToString().Split(',').Length, summaryCount);
            }

            //拼接结果集
            sql = "select ID,事件名称,事件编号,事件状态,事件类型,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";

            // Collects the main tables that lack 是否删除, so they can be altered in one call after
            // the loop.
            List<string> cTables = new List<string>();
            string temp2;
            for (int i = 0; i < dtAllEvent.Rows.Count; i++)
            {
                DataRow dataRow = dtAllEvent.Rows[i];

                #region 拼接摘要信息

                string[] abs = dataRow["摘要字段"].ToString().Split(',');
                // Pads each branch to summaryCount columns. With events A (名称,地址) and B (编号), A
                // emits 摘要0 and 摘要1 from its two fields, and B emits 摘要0 from 编号 and '' as 摘要1.
                for (int j = 0; j < summaryCount; j++)
                {
                    if (abs.Length <= j || abs[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // The configured field text is inserted as a column expression and cast to
                        // varchar(500), so all branches share one type per 摘要 column.
                        sql += ", cast(" + abs[j] + " as varchar(500)) as 摘要" + j;
                    }
                }


                #endregion

                #region 拼接结果集

                //路径位置、区域位置
                temp1 = "";
                // Each optional column is taken from the main table when it exists, or else
                // emitted as an empty string, which keeps every branch's column list identical.
                foreach (string item in new string[] { "路径位置", "区域位置" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dataRow["事件主表"]), item, ref temp1))
                    {
                        sql += "," + item;
                    }
                    else
                    {
                        sql += ",'' as " + item;
                    }
                }

                // Tables without 是否删除 are still selected with that column. They are altered below
                // before the SQL is returned, so the statement can run afterwards.
                if (!DatabaseHelper.Instance.ExistColumn(dataRow["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    cTables.Add(dataRow["事件主表"].ToString());
                }
                // Each branch reads only rows of its own event name, so several events can share
                // one main table without their rows being mixed.
                sql += " from " + dataRow["事件主表"].ToString() 
                    + " where 事件名称 = '" + dataRow["事件名称"].ToString() + "'";

                #endregion

                // The next branch's fixed column list is appended only when another event row
                // follows, so the query never ends with a dangling union all.
                if (i+1 < dtAllEvent.Rows.Count)
                {
                    sql += " union all select ID,事件名称,事件编号,事件状态,事件类型,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";
                }
                else
                {
                    break;
                }

            }
            
            if (cTables.Count > 0)
            {
                // Adds 是否删除 as int to every collected table. This changes the schema even if the
                // returned SQL is never run.
                DatabaseHelper.Instance.InsertColumn(cTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            #endregion

            #region 执行最终语句

            //获取当前人员下属机构的站点
            string org = FlowMethod.GetUserStationByUserID(userID);

            //获取事件主表信息
            string str1 = "'' as 关联事件,'' as 关联字段集"; //拼接关联字段
            // 关联事件 and 关联字段集 come from the configuration table only when it has those columns;
            // otherwise empty placeholders keep the result shape the same.
            if (dtAllEvent.Columns.Contains("关联事件"))
            {
                str1 = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // Wraps the union as T and joins configuration data back by event name. The station
            // test keeps rows whose 处理站点 text occurs inside the user's station string; for
            // example, 站B matches 站A,站B.
            sql = string.Format(@"select T.*
                
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
              
                where 1=1 and '{2}' like '%'+T.处理站点+'%'", str1, sql, org);


            //添加查询条件
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // A comma-separated state list becomes an IN list; for example, 处理中,已处理 gives in
                // ('处理中','已处理').
                string[] temp2s = eventState.Split(',');
                string temp3 = "";
                foreach (string item in temp2s)
                {
                    temp3 += string.Format("'{0}',", EscapeSql(item));
                }
                sql += string.Format(" and T.事件状态 in ({0})", temp3.TrimEnd(','));
            }
            //事件信息
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The search text matches part of the event code, the exact reporter name or
                // department, or part of any 摘要 column. With a summaryCount of 2 the group gains
                // or 摘要0 like ... or 摘要1 like ..., and every {0} receives the same escaped text.
                temp2 = @" and (T.事件编号 like '%{0}%' or T.上报人名称 = '{0}' or T.上报人部门 = '{0}'";

                for (int i = 0; i < summaryCount; i++)
                {
                    temp2 += " or 摘要" + i + " like '%{0}%'";
                }
                temp2 += ")";
                sql += string.Format(temp2, EscapeSql(eventInfo));
            }
            //事件类型
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // Event types use the same comma-split IN list as states, with each item escaped.
                sql += string.Format(" and T.事件类型 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //上报时间
            if (!string.IsNullOrEmpty(reportDateFrom) && !string.IsNullOrEmpty(reportDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                // A date that fails to parse leaves DateTime.MinValue in place. The end date moves
                // forward one day and both bounds are strict, so an end of day D keeps rows up to
                // midnight after D, while a row exactly at the start value is left out.
                DateTime.TryParse(reportDateFrom, out dtFrom);
                DateTime.TryParse(reportDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //更新时间
            if (!string.IsNullOrEmpty(updateDateFrom) && !string.IsNullOrEmpty(updateDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(updateDateFrom, out dtFrom);
                DateTime.TryParse(updateDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //处理时间
            if (!string.IsNullOrEmpty(finishDateFrom) && !string.IsNullOrEmpty(finishDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(finishDateFrom, out dtFrom);
                DateTime.TryParse(finishDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // Finish-date filtering compares 更新时间 and keeps only events in state 已处理.
                sql += string.Format(" and T.事件状态='已处理' and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            //过滤被删除的内容
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            #endregion

            // At this point rows whose 是否删除 is 1 have been excluded; null or any other value
            // counts as not deleted.
            return sql;
        }

        /// <summary>
        /// Follows GetEventBoxSql step for step. It differs in the extra 隐患级别 and 是否施工 columns in
        /// each branch and in the station, level and construction filters at the end. A change to a
        /// shared step has to be made in both methods to keep them alike.
        /// </summary>
        public static string GetEventBoxSqlByMap(string userID, string eventState = "", string eventType = "", string eventName = "", string eventInfo = "",
                                      string reportDateFrom = "", string reportDateTo = "", string updateDateFrom = "", string updateDateTo = "",
                                      string finishDateFrom = "", string finishDateTo = "", string station = "",string hiddenTroubleLevel="",string constructStatus="")
        {
            string errMsg = "";
            #region 获取活动类型是流程类型的活动

            int userIdValue;
            if (!int.TryParse(userID, out userIdValue))
            {
                return "";
            }

            //获取活动类型是流程类型的活动
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", userIdValue);

            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and t3.事件名称 = '{0}'", EscapeSql(eventName));
            }

            DataTable dtAllEvent = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtAllEvent.Rows.Count < 1)
            {
                return "";
            }

            #endregion

            #region 获取事件主表及摘要信息
            

            string temp1 = "";
            int summaryCount = 0;
            foreach (DataRow dataRow in dtAllEvent.Rows)
            {
                summaryCount = Math.Max(dataRow["摘要字段"].ToString().Split(',').Length, summaryCount);
            }

            //拼接结果集
            sql = "select ID,事件名称,事件编号,事件状态,事件类型,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";

            List<string> cTables = new List<string>();
            string temp2;
            for (int i = 0; i < dtAllEvent.Rows.Count; i++)
            {
                DataRow dataRow = dtAllEvent.Rows[i];

                #region 拼接摘要信息

                string[] abs = dataRow["摘要字段"].ToString().Split(',');
                for (int j = 0; j < summaryCount; j++)
                {
                    if (abs.Length <= j || abs[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql += ", cast(" + abs[j] + " as varchar(500)) as 摘要" + j;
                    }
                }


                #endregion

                #region 拼接结果集

                //路径位置、区域位置
                temp1 = "";
                // Adding 隐患级别 and 是否施工 here lets the later filters refer to T.隐患级别 and T.是否施工 for
                // every event, with empty text where a main table lacks them.
                foreach (string item in new string[] { "路径位置", "区域位置","隐患级别","是否施工" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dataRow["事件主表"]), item, ref temp1))
                    {
                        sql += "," + item;
                    }
                    else
                    {
                        sql += ",'' as " + item;
                    }
                }

                if (!DatabaseHelper.Instance.ExistColumn(dataRow["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    cTables.Add(dataRow["事件主表"].ToString());
                }
                sql += " from " + dataRow["事件主表"].ToString()
                    + " where 事件名称 = '" + dataRow["事件名称"].ToString() + "'";

                #endregion

                if (i + 1 < dtAllEvent.Rows.Count)
                {
                    sql += " union all select ID,事件名称,事件编号,事件状态,事件类型,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";
                }
                else
                {
                    break;
                }

            }

            if (cTables.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(cTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            #endregion

            #region 执行最终语句

            //获取当前人员下属机构的站点
            string org = FlowMethod.GetUserStationByUserID(userID);

            //获取事件主表信息
            string str1 = "'' as 关联事件,'' as 关联字段集"; //拼接关联字段
            if (dtAllEvent.Columns.Contains("关联事件"))
            {
                str1 = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            sql = string.Format(@"select T.*
                
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
              
                where 1=1 and '{2}' like '%'+T.处理站点+'%'", str1, sql, org);


            //添加查询条件
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] temp2s = eventState.Split(',');
                string temp3 = "";
                foreach (string item in temp2s)
                {
                    temp3 += string.Format("'{0}',", EscapeSql(item));
                }
                sql += string.Format(" and T.事件状态 in ({0})", temp3.TrimEnd(','));
            }
            //事件信息
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                temp2 = @" and (T.事件编号 like '%{0}%' or T.上报人名称 = '{0}' or T.上报人部门 = '{0}'";

                for (int i = 0; i < summaryCount; i++)
                {
                    temp2 += " or 摘要" + i + " like '%{0}%'";
                }
                temp2 += ")";
                sql += string.Format(temp2, EscapeSql(eventInfo));
            }
            //事件类型
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and T.事件类型 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //上报时间
            if (!string.IsNullOrEmpty(reportDateFrom) && !string.IsNullOrEmpty(reportDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(reportDateFrom, out dtFrom);
                DateTime.TryParse(reportDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //更新时间
            if (!string.IsNullOrEmpty(updateDateFrom) && !string.IsNullOrEmpty(updateDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(updateDateFrom, out dtFrom);
                DateTime.TryParse(updateDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //处理时间
            if (!string.IsNullOrEmpty(finishDateFrom) && !string.IsNullOrEmpty(finishDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(finishDateFrom, out dtFrom);
                DateTime.TryParse(finishDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and T.事件状态 = '已处理' and T.更新时间 > '{0}' and T.更新时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                // Narrows the result to one exact 处理站点, on top of the broader station test in the
                // outer query.
                sql += string.Format(" and T.处理站点 = '{0}'", EscapeSql(station));
            }

            if (!string.IsNullOrWhiteSpace(hiddenTroubleLevel))
            {
                // A comma-separated level list becomes an IN list; for example, 一级,二级 gives in
                // ('一级','二级').
                sql += string.Format(" and T.隐患级别 in ({0})", string.Join(",", hiddenTroubleLevel.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(constructStatus))
            {
                // Construction status is matched exactly, as a single value.
                sql += string.Format(" and T.是否施工 = '{0}'", EscapeSql(constructStatus));
            }

            //过滤被删除的内容
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            #endregion

            return sql;
        }

        /// <summary>
        /// Returns one comma-joined list per matching configuration row, in query order. Each 摘要字段
        /// entry is replaced by its 别名 when 工单表字段配置表 configures that field and it exists as a
        /// column of the main table; otherwise the raw field name is used.
        /// </summary>
        public static List<string> GetSummaryFieldName(string businessType, string eventName = "")
        {
            string statusCode = "0000";
            string errMsg = "";
            GetSummaryCount(businessType, out statusCode, out errMsg);

            string sql = "select * from 工单事件配置表 where 1=1";

            //添加业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] jobSplit = businessType.Split(',');
                string jobInfo = "";
                foreach (string item in jobSplit)
                {
                    jobInfo += string.Format("'{0}',", EscapeSql(item));
                }
                sql += string.Format(" and 业务类型 in ({0})", jobInfo.TrimEnd(','));
            }
            //添加事件名称
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 = '{0}'", EscapeSql(eventName));
            }

            DataTable dtMainTable1 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

            List<string> resList = new List<string>();

            foreach (DataRow dataRow in dtMainTable1.Rows)
            {
                string evMainTable = DBTool.ToString(dataRow["事件主表"]);
                string[] aa = DBTool.ToString(dataRow["摘要字段"]).Split(',');

                // The join with information_schema.columns keeps only configured fields that
                // really exist as columns of the event's main table.
                sql = string.Format(@"select * from 工单表字段配置表, information_schema.columns where 表名 = '{0}' and 字段名 in (", EscapeSql(evMainTable));
                string cc = "";
                foreach (string item in aa)
                {
                    cc += string.Format("'{0}',", EscapeSql(item));
                }
                sql += cc.Trim(',') + ")\n";
                sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                DataTable dtbatTable = DatabaseHelper.Instance.ExecuteDataTable(sql);

                string sqlAs = "";
                // For example, 摘要字段 名称,备注 where only 名称 has the alias 设备名 gives 设备名,备注. Each
                // matching row adds its alias, so a field configured twice contributes two
                // entries.
                for (int i = 0; i < aa.Length; i++)
                {
                    int xx = 0;
                    foreach (DataRow dataRowbat in dtbatTable.Rows)
                    {
                        if (DBTool.ToString(dataRowbat["字段名"]) == aa[i])
                        {
                            sqlAs += DBTool.ToString(dataRowbat["别名"]) + ",";
                            xx = 1;
                        }
                    }

                    if (xx != 1)
                    {
                        sqlAs += aa[i] + ",";
                    }
                }
                sqlAs = sqlAs.Trim(',');

                resList.Add(sqlAs);
            }


            return resList;
        }

        /// <summary>
        /// Returns the largest number of comma-separated 摘要字段 entries among configuration rows of
        /// the given business types; rows with 名称,地址 and 编号 give 2. On a query error or a null
        /// table, statusCode becomes 1004, errMsg is filled and 0 is returned. An empty table
        /// returns 0 with statusCode 0000.
        /// </summary>
        public static int GetSummaryCount(string businessType,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int num = 0;

            string sql = "select * from 工单事件配置表 where 1=1";
            //添加业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] jobSplit = businessType.Split(',');
                string jobInfo = "";
                foreach (string item in jobSplit)
                {
                    jobInfo += string.Format("'{0}',", EscapeSql(item));
                }
                sql += string.Format(" and 业务类型 in ({0})", jobInfo.TrimEnd(','));
            }

            DataTable dtMainTable1 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || dtMainTable1 == null)
            {
                statusCode = "1004";
                if (dtMainTable1 == null)
                {
                    errMsg = string.Format("EX{0}：工单事件配置表中没有数据，请确认...", statusCode);
                }
                else
                {
                    errMsg = string.Format("EX{0}：{1}", statusCode, errMsg);
                }
                return num;
            }

            foreach (DataRow dataRow in dtMainTable1.Rows)
            {
                num = Math.Max(dataRow["摘要字段"].ToString().Split(',').Length, num);
            }

            return num;
        }
    }
}
