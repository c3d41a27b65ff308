/*
 * Builds the work-order overview list and the current user's to-do list by composing SQL Server
 * queries from configuration tables, running them through DatabaseHelper, and turning each result
 * row into a CaseEditableItem with a WebRow of display columns; ExportCase writes the overview to
 * Excel. The list methods first read the flows' header, event main tables and case table name,
 * then call a SQL builder (GetCaseOverviewBoxSqlV2, GetCaseOverviewBoxSqlV5 or GetDoingBoxSql)
 * that unions each event's main table with summary columns padded to a common count. Then they
 * page and count the query and, per row, merge fixed fields, extra fields from GetWebRow,
 * summaries, read times and delay data. The builders can change the schema before returning their
 * SQL, adding columns or creating a favourites table, so the returned query can run. No state is
 * kept between calls; per-call dictionaries cache field schemas per event-table/case-table pair
 * and summary labels per event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Data;
using System.Threading;
using System.Net.Sockets;
using System.Web;
using System.Reflection;
using MelveTec.WorkFlowDotNet.Module;
using MelveTec.WorkFlowModel.Entity;

namespace TelnoDex
{
    /// <summary>
    /// Has no fields: all state lives in the locals of each call, and the static SQL builders can
    /// be used without an instance.
    /// </summary>
    public class CaseEditableModelOper
    {
        #region 工单总览管理

        /// <summary>
        /// E政务网站总览信息箱-带分页-根据流程名称，字段展示配置表
        /// </summary>
        /// <returns></returns>
        public List<CaseEditableItem> GetCaseEditableOverviewBoxWithPaging(int pageSize, int pageIndex,
            string sortFields, string direction,string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg)
        {
            // flowName must be non-null. Its single quotes are doubled once here, and that escaped
            // value is what every IN list below and the SQL builder receive. Status codes set by
            // this method: 0000 on success, 1001 when a configuration or field lookup fails, 1004
            // when the main query yields no table.
            flowName = flowName.Replace("'", "''");
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string eventTableName = "";
            //字段列表
            List<CaseEditableItem> recordList = new List<CaseEditableItem>();


            // fixedField lists header columns whose values come from the main query row in the
            // switch at the end, so they are left out of the per-case GetWebRow lookup;
            // columnAlias lists computed columns that are not passed to the field-schema lookup at
            // all.
            string fixedField = "事件编号,工单编号,处理站点,上报人名称,上报人部门,上报时间,处理环节,工单状态,承办人,阅单时间,承办时间";
            string columnAlias = "处理环节,工单状态,阅单时间,承办时间,承办人";
            string[] fixedFieldArray = fixedField.Split(',');
            string[] columnAliasArray = columnAlias.Split(',');



            //1、构造Webrow
            List<string> webrow = new List<string>(); //显示字段
            // Reads the configured comma-separated header (列表表头) as a scalar, so one header string
            // serves all listed flows. A missing or empty header ends the call with 1001 and a
            // null result.
            sql = "select 列表表头 from 工单流程配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            string Str_c1 = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrEmpty(Str_c1))
            {
                statusCode = "1001";
                errMsg = "未配置列表表头！";
                return null;
            }
            // Str_ListC1 is the header minus the computed columnAlias names, and is what the
            // schema lookup is asked for. Example: header "事件编号,处理环节,X" gives [事件编号, X].
            List<string> Str_ListC1 = new List<string>(); //避免重复的列
            for (int i = 0; i < Str_c1.Split(',').Length; i++)
            {
                if (Array.IndexOf(columnAliasArray, Str_c1.Split(',')[i]) < 0)
                {
                    Str_ListC1.Add(Str_c1.Split(',')[i]);
                }
            }


            //2根据流程名称获取事件对应主表
            sql = @" select t.事件主表,t1.事件名称 from 工单事件配置表 t
                     left join 工单事件流程配置表 t1 on t.事件名称 = t1.事件名称
                     where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // dtEvenetTableWebRow maps each event name linked to these flows to its main table; it
            // is filtered per record below to find the table that holds the event's own fields. A
            // query error stops the call with 1001.
            DataTable dtEvenetTableWebRow = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            //获取流程选择器筛选条件
            sql = "select 表名 from 工单流程节点配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // caseTableName is the table configured on the flow nodes. It is joined for the
            // filerList conditions in the SQL builder and used as the case-side table by
            // GetWebRow; an empty value turns the filerList join off.
            string caseTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            //3、一次性获取所有的工单数据
            string queryStr = GetCaseOverviewBoxSqlV2(filerList, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, caseTableName, reporDateFrom, reporDateTo);
            // An empty query string means no event configuration matched the business, event or
            // system filters; an empty list then returns with status 0000 and totalNum 0.
            if (string.IsNullOrEmpty(queryStr))
            {
                return recordList;
            }
            Robot.CaseThreadMethod pm = new Robot.CaseThreadMethod();
            // The count query is stored before paging rewrites queryStr, so totalNum counts every
            // matching case and not one page.
            pm.sqlCount = queryStr;
            // Paging applies only when pageSize and pageIndex are positive and sortFields is not
            // blank; otherwise the whole result set is loaded. Example: pageSize 20 and pageIndex
            // 3 give startRow 41 and endRow 61, passed to GetPagedQuerySql2 with descending order
            // when direction is "desc".
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页查询
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;

                queryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(queryStr, sortFields, startRow, endRow, direction == "desc");//默认分页

            }

            // The count and the data query run on two threads that share one CaseThreadMethod;
            // pm.count and pm.dt may be read only after both Joins return.
            pm.sqlDt = queryStr;
            System.Threading.Thread trR = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(pm.GetRecordCount));
            trR.Start(pm);
            System.Threading.Thread trA = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(pm.GetDataTable));
            trA.Start(pm);
            trR.Join();
            trA.Join();
            totalNum = pm.count;
            DataTable dt = pm.dt;



            // A null table from the data thread ends the call with 1004 and the message prefixed
            // with 查询数据库失败.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //4、逐条读取记录
            List<string> cases = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            // Delay requests for every case on the page come back in one call and are matched per
            // item below by caseNo. 工单编号 is read with Field<string>, so that result column must be
            // string-typed.
            List<DelayInfo> allDelayInfos = EventMethod.ApplyDelayQuery(cases);
            // dictEvent caches summary labels per event name and dicFs caches field schemas per
            // event-table/case-table pair, so each lookup runs once per call instead of once per
            // row.
            Dictionary<string, List<string>> dictEvent = new Dictionary<string, List<string>>();
            Dictionary<string, List<FieldSchema>> dicFs = new Dictionary<string, List<FieldSchema>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each item gets a fresh column list in header order; fixed columns are filled by
                // the switch at the end and configured columns by GetWebRow.
                List<TableColumn> row = new List<TableColumn>(); //显示字段
                for (int t = 0; t < Str_c1.Split(',').Length; t++)
                {
                    TableColumn newTableColumn = new TableColumn();
                    newTableColumn.FieldName = Str_c1.Split(',')[t];
                    row.Add(newTableColumn);
                }



                DataRow dr = dt.Rows[i];
                CaseEditableItem item = new CaseEditableItem();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);//工单状态
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);//当前负责站点
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);//上报时间
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);//上报人
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.StepID = DBTool.ToString(dr["ID0"]); //最近一步的step_id
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                // Finds this event's main table. When no row matches, eventTableName keeps the
                // value from the previous record, or stays empty for the first record.
                DataRow[] rows = dtEvenetTableWebRow.Select(" 事件名称 = '" + item.EventName + "'");
                if (rows != null && rows.Length != 0)
                {
                    eventTableName = DBTool.ToString(rows[0]["事件主表"]);
                }

                // The first time a table pair is seen, two entries are stored: under
                // "{event}-{case}" the full schema list, used for aliases, and under the same key
                // plus "tmp" the subset whose FieldName is not a fixed field, used for the
                // per-case query. Example: pair T1 and C1 gives keys "T1-C1" and "T1-C1tmp".
                if (!dicFs.ContainsKey(eventTableName + "-" + caseTableName))
                {
                    //获取事件定义表及字段集mapping表数据
                    List<FieldSchema> fieldsInfotmp = EquipmentMaintenance.GetFieldTableInfoNew(Str_ListC1, eventTableName, caseTableName, out errMsg);
                    dicFs.Add(eventTableName + "-" + caseTableName, fieldsInfotmp);
                    dicFs.Add(eventTableName + "-" + caseTableName + "tmp", new List<FieldSchema>());
                    for (int ik = 0; ik < dicFs[eventTableName + "-" + caseTableName].Count; ik++)
                    {
                        if (Array.IndexOf(fixedFieldArray, dicFs[eventTableName + "-" + caseTableName][ik].FieldName) < 0)
                        {
                            dicFs[eventTableName + "-" + caseTableName + "tmp"].Add(dicFs[eventTableName + "-" + caseTableName][ik]);
                        }
                    }
                }
                List<FieldSchema> fieldsInfo = dicFs[eventTableName + "-" + caseTableName + "tmp"];

                // At this point errMsg can only hold an error from GetFieldTableInfoNew on the
                // first sight of a pair, because later rows reuse the cache; the entries are
                // stored before this check runs.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }


                //遍历获取属性表格字段名，添加别名
                for (int k = 0; k < dicFs[eventTableName + "-" + caseTableName].Count; k++)
                {
                    // Copies each schema alias onto the header column with the same FieldName.
                    // Find returns null when a schema field is not in the header and the
                    // assignment then throws, so the schema lookup must return header fields only.
                    row.Find(delegate(TableColumn re) { return re.FieldName == dicFs[eventTableName + "-" + caseTableName][k].FieldName; }).AliasName = dicFs[eventTableName + "-" + caseTableName][k].Alias;
                }


                // Only non-fixed fields are queried per case. GetWebRow names its columns by
                // alias, so they are matched here on the AliasName set just above; an alias that
                // matches no column makes Find return null.
                if (fieldsInfo.Count > 0)
                {
                    List<TableColumn> webRowTmp = GetWebRow(item.CaseNo, eventTableName, caseTableName, fieldsInfo, out errMsg);
                    for (int m = 0; m < webRowTmp.Count; m++)
                    {
                        row.Find(delegate(TableColumn re) { return re.AliasName == webRowTmp[m].FieldName; }).FieldValue = webRowTmp[m].FieldValue; ;
                    }
                }
                // Covers errors from GetWebRow. The whole call fails with 1001 and the records
                // built so far are dropped.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                //用户关注
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The 关注 column exists only when userId was given, because only then does the
                    // SQL builder join 工单用户关注表; it is 1 when that user has a row for this case,
                    // else 0.
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }
                //获取下一步活动ID
                item.NextNodeID = "0";

                item.ActiveName = DBTool.ToString(dr["节点名称"]);//当前办理环节 
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);//接单时间，承办时间
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);//待办承办人
                item.Direction = DBTool.ToString(dr["移交方向"]);//移交方向
                item.Opinion = DBTool.ToString(dr["承办意见"]);//承办意见

                item.BusinessType = DBTool.ToString(dr["业务类型"]);//工单类型
                item.caseState = DBTool.ToString(dr["工单当前状态"]);//工单状态  
                //计算出摘要
                List<string> fieldlist = new List<string>();
                // GetSummaryFieldName runs once per event name. Its first element is read as the
                // comma-separated summary labels, so the list it returns must not be empty.
                if (!dictEvent.ContainsKey(item.EventName))
                {
                    fieldlist = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dictEvent.Add(item.EventName, fieldlist);
                }
                else
                {
                    fieldlist = dictEvent[item.EventName];
                }
                // Label i pairs with the result column 摘要i, which the SQL builder emits for every
                // event; blank values are skipped. Example: labels "地址,电话" with values A and empty
                // give Summary "A — " and SummaryDetail "地址：A&emsp;".
                string[] arr = fieldlist[0].Split(',');
                for (int i1 = 0; i1 < arr.Length; i1++)
                {
                    string tmp = dt.Rows[i]["摘要" + i1].ToString();
                    if (string.IsNullOrWhiteSpace(tmp))
                        continue;
                    item.Summary += dt.Rows[i]["摘要" + i1].ToString() + " — ";
                    item.SummaryDetail += arr[i1] + "：" + dt.Rows[i]["摘要" + i1].ToString() + "&emsp;";
                }


                // Strips the trailing separators. For SummaryDetail "地址：A&emsp;" the last '&'
                // starts the 6-character tail "&emsp;", which is removed to give "地址：A". For
                // Summary "A — " the trimmed text ends in '—', a 1-character tail, so it becomes
                // "A". Both indexes are taken on the trimmed strings.
                int index1 = item.SummaryDetail.Trim().LastIndexOf('&');
                int index2 = item.Summary.Trim().LastIndexOf('—');
                if (index1 >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index1).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index1).Trim();
                    }
                }
                if (index2 >= 0)
                {
                    if (item.Summary.Trim().Substring(index2).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index2).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);//办理页面    
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);//手持办理页面 
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);


                //查询工单超时状态
                List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                // OverTimeQuery runs once per record; index 0 of its result is the overtime flag
                // and index 1 its description.
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];

                // IsApplyDelay is "1" when any delay record in the batch belongs to this case.
                item.delayInfo = allDelayInfos.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // No user is passed, so the read time comes from any user's receive record at the
                // current node.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");//阅单时间
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);

                // Runs after the GetWebRow values were placed, so a column without an alias gets
                // one here only for display.
                for (int i2 = 0; i2 < row.Count; i2++)
                {
                    //更换别名   
                    if (string.IsNullOrEmpty(row[i2].AliasName))
                    {
                        row[i2].AliasName = row[i2].FieldName;
                    }

                    // Fixed header columns take their values from the item; any other column keeps
                    // what GetWebRow set, or null when nothing matched. 处理环节 joins event and node,
                    // e.g. "EventA - NodeB".
                    switch (row[i2].FieldName)
                    {
                        case "事件编号":
                            {
                                row[i2].FieldValue = item.EventCode;
                            }
                            break;
                        case "工单编号":
                            {
                                row[i2].FieldValue = item.CaseNo;
                            }
                            break;
                        case "处理环节":
                            {
                                row[i2].FieldValue = item.EventName + " - " + item.ActiveName;
                            }
                            break;
                        case "工单状态":
                            {
                                row[i2].FieldValue = item.IsOver;
                            }
                            break;
                        case "处理站点":
                            {
                                row[i2].FieldValue = item.Station;
                            }
                            break;
                        case "上报人名称":
                            {
                                row[i2].FieldValue = item.ReporterName;
                            }
                            break;
                        case "上报人部门":
                            {
                                row[i2].FieldValue = item.ReporterDepart;
                            }
                            break;
                        case "承办人":
                            {
                                row[i2].FieldValue = item.UnderTakeMan;
                            }
                            break;
                        case "阅单时间":
                            {
                                row[i2].FieldValue = item.ReadCaseTime;
                            }
                            break;
                        case "承办时间":
                            {
                                row[i2].FieldValue = item.UnderTakeTime;
                            }
                            break;
                        case "上报时间":
                            {
                                row[i2].FieldValue = item.ReportTime;
                            }
                            break;
                    }
                }
                item.WebRow = row;
                recordList.Add(item);

            }
            // Items keep the order of the query result, which is the paged and sorted order when
            // paging applied.
            return recordList;
        }

        /// <summary>
        /// E政务网站总览信息箱-带分页-根据流程名称，字段展示配置表
        /// </summary>
        /// <returns></returns>
        public List<CaseEditableItem> GetCaseEditableOverviewBoxWithPagingNew(int pageSize, int pageIndex,
            string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg)
        {
            // Runs the same steps as GetCaseEditableOverviewBoxWithPaging, but builds its query
            // with GetCaseOverviewBoxSqlV5, whose rows lack the flow-step, favourite and most
            // configuration columns, and finds the latest handler of each case with
            // GetUnderTakeInfo. No delay or overtime state is loaded. flowName must be non-null.
            flowName = flowName.Replace("'", "''");
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string eventTableName = "";
            //字段列表
            List<CaseEditableItem> recordList = new List<CaseEditableItem>();


            // These sets must stay in step with the switch at the end of the record loop, which
            // fills the fixedField names from the item.
            string fixedField = "事件编号,工单编号,处理站点,上报人名称,上报人部门,上报时间,处理环节,工单状态,承办人,阅单时间,承办时间";
            string columnAlias = "处理环节,工单状态,阅单时间,承办时间,承办人";
            string[] fixedFieldArray = fixedField.Split(',');
            string[] columnAliasArray = columnAlias.Split(',');



            //1、构造Webrow
            List<string> webrow = new List<string>(); //显示字段
            // One header string configured for the flows drives both the column list and the
            // schema lookup; a missing header returns null with 1001.
            sql = "select 列表表头 from 工单流程配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            string Str_c1 = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrEmpty(Str_c1))
            {
                statusCode = "1001";
                errMsg = "未配置列表表头！";
                return null;
            }
            List<string> Str_ListC1 = new List<string>(); //避免重复的列
            for (int i = 0; i < Str_c1.Split(',').Length; i++)
            {
                if (Array.IndexOf(columnAliasArray, Str_c1.Split(',')[i]) < 0)
                {
                    Str_ListC1.Add(Str_c1.Split(',')[i]);
                }
            }


            //2根据流程名称获取事件对应主表
            sql = @" select t.事件主表,t1.事件名称 from 工单事件配置表 t
                     left join 工单事件流程配置表 t1 on t.事件名称 = t1.事件名称
                     where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // Event-to-main-table map for the listed flows, filtered per record by event name.
            DataTable dtEvenetTableWebRow = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            //获取流程选择器筛选条件
            sql = "select 表名 from 工单流程节点配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // Table used for the filerList join in V5 and as the case side in GetWebRow.
            string caseTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            //3、一次性获取所有的工单数据
            string queryStr = GetCaseOverviewBoxSqlV5(filerList, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, caseTableName, reporDateFrom, reporDateTo);
            // V5 returns an empty string when no event configuration matches; the empty list then
            // goes back with status 0000 and totalNum 0.
            if (string.IsNullOrEmpty(queryStr))
            {
                return recordList;
            }
            Robot.CaseThreadMethod pm = new Robot.CaseThreadMethod();
            // The count query is stored before paging rewrites queryStr, so totalNum is the
            // unpaged total.
            pm.sqlCount = queryStr;
            // Example: pageSize 10 and pageIndex 1 give startRow 1 and endRow 11. Without a
            // positive size and index and a non-blank sortFields, every row is loaded.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页查询
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;

                queryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(queryStr, sortFields, startRow, endRow, direction == "desc");//默认分页

            }

            // Both threads share pm; count and dt are read only after both Joins.
            pm.sqlDt = queryStr;
            System.Threading.Thread trR = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(pm.GetRecordCount));
            trR.Start(pm);
            System.Threading.Thread trA = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(pm.GetDataTable));
            trA.Start(pm);
            trR.Join();
            trA.Join();
            totalNum = pm.count;
            DataTable dt = pm.dt;



            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //4、逐条读取记录

            Dictionary<string, List<string>> dictEvent = new Dictionary<string, List<string>>();
            // Per-call schema cache keyed by table pair; the "tmp" entries hold only the non-fixed
            // fields sent to GetWebRow.
            Dictionary<string, List<FieldSchema>> dicFs = new Dictionary<string, List<FieldSchema>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                List<TableColumn> row = new List<TableColumn>(); //显示字段
                for (int t = 0; t < Str_c1.Split(',').Length; t++)
                {
                    TableColumn newTableColumn = new TableColumn();
                    newTableColumn.FieldName = Str_c1.Split(',')[t];
                    row.Add(newTableColumn);
                }



                DataRow dr = dt.Rows[i];
                CaseEditableItem item = new CaseEditableItem();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);//工单状态
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);//当前负责站点
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);//上报时间
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);//上报人
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                // When this lookup finds nothing, eventTableName carries over from the previous
                // record.
                DataRow[] rows = dtEvenetTableWebRow.Select(" 事件名称 = '" + item.EventName + "'");
                if (rows != null && rows.Length != 0)
                {
                    eventTableName = DBTool.ToString(rows[0]["事件主表"]);
                }

                // Schema lookup and fixed-field split run once per event-table/case-table pair and
                // are reused for later rows.
                if (!dicFs.ContainsKey(eventTableName + "-" + caseTableName))
                {
                    //获取事件定义表及字段集mapping表数据
                    List<FieldSchema> fieldsInfotmp = EquipmentMaintenance.GetFieldTableInfoNew(Str_ListC1, eventTableName, caseTableName, out errMsg);
                    dicFs.Add(eventTableName + "-" + caseTableName, fieldsInfotmp);
                    dicFs.Add(eventTableName + "-" + caseTableName + "tmp", new List<FieldSchema>());
                    for (int ik = 0; ik < dicFs[eventTableName + "-" + caseTableName].Count; ik++)
                    {
                        if (Array.IndexOf(fixedFieldArray, dicFs[eventTableName + "-" + caseTableName][ik].FieldName) < 0)
                        {
                            dicFs[eventTableName + "-" + caseTableName + "tmp"].Add(dicFs[eventTableName + "-" + caseTableName][ik]);
                        }
                    }
                }
                List<FieldSchema> fieldsInfo = dicFs[eventTableName + "-" + caseTableName + "tmp"];

                // Reports a schema lookup error from the first sight of a table pair with 1001.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }


                //遍历获取属性表格字段名，添加别名
                for (int k = 0; k < dicFs[eventTableName + "-" + caseTableName].Count; k++)
                {
                    // Each schema field must be a header column; Find returns null otherwise and
                    // the alias assignment throws.
                    row.Find(delegate(TableColumn re) { return re.FieldName == dicFs[eventTableName + "-" + caseTableName][k].FieldName; }).AliasName = dicFs[eventTableName + "-" + caseTableName][k].Alias;
                }


                if (fieldsInfo.Count > 0)
                {
                    // Values come back named by alias and are placed on the header column with
                    // that AliasName.
                    List<TableColumn> webRowTmp = GetWebRow(item.CaseNo, eventTableName, caseTableName, fieldsInfo, out errMsg);
                    for (int m = 0; m < webRowTmp.Count; m++)
                    {
                        row.Find(delegate(TableColumn re) { return re.AliasName == webRowTmp[m].FieldName; }).FieldValue = webRowTmp[m].FieldValue; ;
                    }
                }
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                //获取下一步活动ID
                item.NextNodeID = "0";

                //计算出摘要
                List<string> fieldlist = new List<string>();
                // Summary labels are cached per event name across the page.
                if (!dictEvent.ContainsKey(item.EventName))
                {
                    fieldlist = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dictEvent.Add(item.EventName, fieldlist);
                }
                else
                {
                    fieldlist = dictEvent[item.EventName];
                }
                // Label i pairs with column 摘要i of the V5 row; blank values are left out of both
                // summary strings.
                string[] arr = fieldlist[0].Split(',');
                for (int i1 = 0; i1 < arr.Length; i1++)
                {
                    string tmp = dt.Rows[i]["摘要" + i1].ToString();
                    if (string.IsNullOrWhiteSpace(tmp))
                        continue;
                    item.Summary += dt.Rows[i]["摘要" + i1].ToString() + " — ";
                    item.SummaryDetail += arr[i1] + "：" + dt.Rows[i]["摘要" + i1].ToString() + "&emsp;";
                }


                // Removes a trailing "&emsp;" (6 characters) from SummaryDetail and a trailing '—'
                // from Summary, as in the method above.
                int index1 = item.SummaryDetail.Trim().LastIndexOf('&');
                int index2 = item.Summary.Trim().LastIndexOf('—');
                if (index1 >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index1).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index1).Trim();
                    }
                }
                if (index2 >= 0)
                {
                    if (item.Summary.Trim().Substring(index2).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index2).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);//办理页面    

                //获取最近承办人
                List<string> underTakeInfo = GetUnderTakeInfo(item.CaseNo);
                // GetUnderTakeInfo returns [node name, handler name, handle time] for the newest
                // qualifying step, or an empty list; with an empty list ActiveName, UnderTakeMan
                // and UnderTakeTime keep their defaults.
                if (underTakeInfo != null && underTakeInfo.Count > 0)
                {
                    item.ActiveName = underTakeInfo[0];
                    item.UnderTakeTime = underTakeInfo[2];
                    item.UnderTakeMan = underTakeInfo[1];
                }
                // Runs after ActiveName is set above, since the read time is looked up per node.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");//阅单时间

                for (int i2 = 0; i2 < row.Count; i2++)
                {
                    //更换别名   
                    if (string.IsNullOrEmpty(row[i2].AliasName))
                    {
                        row[i2].AliasName = row[i2].FieldName;
                    }

                    // Same fill as the method above; 处理环节 here shows the node name taken from
                    // GetUnderTakeInfo.
                    switch (row[i2].FieldName)
                    {
                        case "事件编号":
                            {
                                row[i2].FieldValue = item.EventCode;
                            }
                            break;
                        case "工单编号":
                            {
                                row[i2].FieldValue = item.CaseNo;
                            }
                            break;
                        case "处理环节":
                            {
                                row[i2].FieldValue = item.EventName + " - " + item.ActiveName;
                            }
                            break;
                        case "工单状态":
                            {
                                row[i2].FieldValue = item.IsOver;
                            }
                            break;
                        case "处理站点":
                            {
                                row[i2].FieldValue = item.Station;
                            }
                            break;
                        case "上报人名称":
                            {
                                row[i2].FieldValue = item.ReporterName;
                            }
                            break;
                        case "上报人部门":
                            {
                                row[i2].FieldValue = item.ReporterDepart;
                            }
                            break;
                        case "承办人":
                            {
                                row[i2].FieldValue = item.UnderTakeMan;
                            }
                            break;
                        case "阅单时间":
                            {
                                row[i2].FieldValue = item.ReadCaseTime;
                            }
                            break;
                        case "承办时间":
                            {
                                row[i2].FieldValue = item.UnderTakeTime;
                            }
                            break;
                        case "上报时间":
                            {
                                row[i2].FieldValue = item.ReportTime;
                            }
                            break;
                    }
                }
                item.WebRow = row;
                recordList.Add(item);

            }
            return recordList;
        }
        /// <summary>
        /// 构造拼接工单总览sql
        /// </summary>
        /// <param name="sysType">业务系统</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="dateFrom">开始时间（承办时间）</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="caseState">工单状态</param>
        /// <param name="caseTable">公用查询工单表</param>
        /// <param name="reporDateFrom">上报时间-开始时间</param>
        /// <param name="reporDateTo">上报时间-终止时间</param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(List<FilerParam> filerList, string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string caseTable = "", string reporDateFrom = "", string reporDateTo = "")
        {
            // Builds the overview query without running it, in layers: a UNION ALL over the main
            // table of each matching event configuration with summary columns 摘要0..n; joins to
            // flow state, the newest flow step, node, user and configuration tables; an optional
            // favourites join; WHERE filters; and an optional join to caseTable for filerList. It
            // runs configuration queries on the way and may add a 是否删除 column to event tables.
            // Returns "" when no event configuration matches.
            string errMsg = "";
            string sql = "";
            // Event configurations selected by business type, event name and system type decide
            // which main tables enter the union.
            sql = @"select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            // sysType "业务系统", the default, excludes events whose 事件权限 contains ",工程管理"; any other
            // value, "工程管理" included, keeps only events whose 事件权限 contains a comma followed by
            // that value.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // A null or empty configuration table yields "", which callers treat as no results.
            if (dtEvent == null || dtEvent.Rows.Count == 0)
            {
                return "";
            }
            // Every union branch must have the same number of columns, so each gets as many 摘要
            // columns as the event with the most summary fields. Example: 摘要字段 "a,b" and "a,b,c"
            // give 3, and the first event gets a, b and '' as 摘要2. An empty 摘要字段 still counts 1,
            // because splitting "" yields one empty item.
            int MaxAbstractCount = 0;
            foreach (DataRow dr in dtEvent.Rows)
            {
                int AbstractCount = dr["摘要字段"].ToString().Split(',').Length;
                MaxAbstractCount = Math.Max(AbstractCount, MaxAbstractCount);
            }
            // The shared column list of every branch; it must match the list repeated at the union
            // all below column for column.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> updataEventTableName = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow dr = dtEvent.Rows[i];
                // Joins the field configuration with information_schema.columns to learn each
                // summary field's SQL type; only fields configured for this main table and present
                // in it are returned.
                string[] tmp = dr["摘要字段"].ToString().Split(',');
                string sqlTmp = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (tmp.Length != 0)
                {
                    sqlTmp += string.Format(" and 字段名 in ({0})", string.Join(",", tmp.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp);
                // Summary position x becomes 摘要x. A field that is blank or missing from the
                // configuration becomes '' so the column still exists. date and datetime values
                // use convert style 20, giving yyyy-mm-dd hh:mi:ss text; other types are converted
                // to varchar(500) as they are.
                for (int x = 0; x < MaxAbstractCount; x++)
                {
                    bool Has = false;
                    if (tmp.Length <= x || tmp[x] == "")
                    {
                        sql += ",'' as 摘要" + x;
                    }
                    else
                    {
                        for (int y = 0; y < dt.Rows.Count; y++)
                        {
                            if (dt.Rows[y]["字段名"].ToString().Equals(tmp[x]))
                            {
                                if (dt.Rows[y]["DATA_TYPE"].ToString().Equals("datetime") || dt.Rows[y]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ",20) as 摘要" + x;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ") as 摘要" + x;
                                }
                                Has = true;
                                break;
                            }
                        }
                        if (!Has)
                        {
                            sql += ",'' as 摘要" + x;
                        }
                    }
                }

                // Main tables without 是否删除 are collected and get the column after the loop, before
                // any caller runs this SQL, because every branch selects 是否删除.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    updataEventTableName.Add(dr["事件主表"].ToString());
                }

                sql += " from " + dr["事件主表"].ToString();
                // When events share a main table, each branch keeps only the rows of its own event
                // name.
                if (EventMethod.IsMultEventCommonTable())
                {
                    sql = sql + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }

                // Appends the next branch's select list; after the last configuration row the loop
                // ends with no trailing union.
                if (i + 1 < dtEvent.Rows.Count)
                {
                    sql = sql + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }
            // Adds 是否删除 as int to each collected table so every union branch can select it.
            if (updataEventTableName.Count > 0)
            {
                bool ret2 = DatabaseHelper.Instance.InsertColumn(updataEventTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }


            //业务过滤
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
            landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
            node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
            *
            FROM
            (SELECT
                *, Row_Number () OVER (
                    partition BY landEx.案件编号
                    ORDER BY
                        landEx.ID0 DESC
                ) AS b
            FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
            ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            // Without userId there is no 关注 column. With it, 关注 is 1 when 工单用户关注表 holds a row for
            // this case and user, else 0; userId has its quotes doubled.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, userId.Replace("'", "''"));
            }

            // "where 1=1" lets every filter below start with " and".
            sql += " where 1=1 ";
            // Comma-separated stations become an OR of LIKE tests: "A,B" gives " and (处理站点 like
            // '%A%'  or处理站点 like '%B%' ) ", while a single station gives one LIKE condition.
            if (!string.IsNullOrWhiteSpace(station))
            {
                station = station.Replace("'", "''");
                if (station.Split(',').Length > 1)
                {
                    string[] tmp = station.Split(',');
                    sql += " and (";
                    for (int j = 0; j < tmp.Length; j++)
                    {
                        sql += "处理站点 like '%" + tmp[j] + "%' ";
                        if (j < tmp.Length - 1)
                        {
                            sql += " or";
                        }
                    }
                    sql += ") ";
                }
                else
                {
                    sql += " and 处理站点 like '%" + station + "%'";
                }
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            // eventInfo is trimmed, its quotes doubled, and matched by LIKE against the event and
            // case numbers, reporter name and department, flow and node names and each 摘要 column
            // up to MaxAbstractCount.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string tmp = "";
                for (int k = 0; k < MaxAbstractCount; k++)
                    tmp += string.Format(" or 摘要" + k + " like '%{0}%'", eventInfo);
                sql += tmp + ")";
            }
            // Both ends are required. A start that does not parse becomes DateTime.MinValue
            // through TryParse, and the end comes from GetRightDateTo. The thread culture is
            // switched to zh-CN before the dates are formatted and stays switched after the call
            // returns.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtStart;
                dtStart = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dtStart);
                System.Threading.Thread.CurrentThread.CurrentCulture =
                    System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtEnd = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtStart.ToString(), dtEnd.ToString());

            }
            // The same range handling, applied to 上报时间.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dtStart;
                dtStart = DateTime.MinValue;
                DateTime.TryParse(reporDateFrom, out dtStart);
                System.Threading.Thread.CurrentThread.CurrentCulture =
                    System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtEnd = ToolMethod.GetRightDateTo(reporDateTo);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dtStart.ToString(), dtEnd.ToString());

            }


            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", operType);
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }
            // Each caseState item goes through DBTool.ToInt, so the IN list holds integers only;
            // e.g. "0,1" gives " and 是否结束 in (0,1)".
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => DBTool.ToInt(a))));

            }

            // Rows with 是否删除 = 1 are hidden; null counts as not deleted, which covers rows in
            // tables that have just got the column.
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            // With a case table, the query is left-joined to it on 工单编号, and each filerList entry
            // with a value adds a condition on t1: "like" wraps the value in %...%, and other
            // operators compare it as given. filerList must be non-null here; without a case table
            // it is ignored.
            if (!string.IsNullOrEmpty(caseTable))
            {
                sql = "select t.* from (" + sql + ") t left join " + caseTable + " t1 on t.工单编号 = t1.工单编号 where 1=1";
                for (int i = 0; i < filerList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(filerList[i].columnValue))
                    {
                        if (filerList[i].columnWhere.Equals("like"))
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '%" + filerList[i].columnValue.Replace("'", "''") + "%'";
                        }
                        else
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '" + filerList[i].columnValue.Replace("'", "''") + "'";
                        }
                    }
                }
            }
            return sql;

        }




        public static string GetCaseOverviewBoxSqlV5(List<FilerParam> filerList, string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string caseTable = "", string reporDateFrom = "", string reporDateTo = "")
        {
            // Builds a lighter variant of the V2 overview query: the union carries fewer event
            // columns, the outer query joins only flow state and flow configuration, and the node
            // name comes from 工单流程状态表.活动名称. The handling-time range is applied by joining the
            // newest LANDFLOWGLOB row per case. Like V2 it may add 是否删除 to event tables and
            // returns "" when no event configuration matches.
            string errMsg = "";
            string sql = "";
            sql = @"select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            // Same system-type rule as V2: "业务系统" excludes ",工程管理" permissions and any other value
            // must appear after a comma in 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dtEvent == null || dtEvent.Rows.Count == 0)
            {
                return "";
            }
            // Each branch gets as many 摘要 columns as the longest 摘要字段 list, so the union columns
            // line up.
            int MaxAbstractCount = 0;
            foreach (DataRow dr in dtEvent.Rows)
            {
                int AbstractCount = dr["摘要字段"].ToString().Split(',').Length;
                MaxAbstractCount = Math.Max(AbstractCount, MaxAbstractCount);
            }
            // Shorter than the V2 list, without 更新状态 and 坐标位置, and it must match the union all
            // list below column for column.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            List<string> updataEventTableName = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow dr = dtEvent.Rows[i];
                string[] tmp = dr["摘要字段"].ToString().Split(',');
                string sqlTmp = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (tmp.Length != 0)
                {
                    sqlTmp += string.Format(" and 字段名 in ({0})", string.Join(",", tmp.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp);
                // Fills 摘要x from the configured field, converted with style 20 for date types, or
                // with '' when the field is blank or not found.
                for (int x = 0; x < MaxAbstractCount; x++)
                {
                    bool Has = false;
                    if (tmp.Length <= x || tmp[x] == "")
                    {
                        sql += ",'' as 摘要" + x;
                    }
                    else
                    {
                        for (int y = 0; y < dt.Rows.Count; y++)
                        {
                            if (dt.Rows[y]["字段名"].ToString().Equals(tmp[x]))
                            {
                                if (dt.Rows[y]["DATA_TYPE"].ToString().Equals("datetime") || dt.Rows[y]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ",20) as 摘要" + x;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ") as 摘要" + x;
                                }
                                Has = true;
                                break;
                            }
                        }
                        if (!Has)
                        {
                            sql += ",'' as 摘要" + x;
                        }
                    }
                }

                // Tables lacking 是否删除 get it after the loop, before the returned query can run.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    updataEventTableName.Add(dr["事件主表"].ToString());
                }

                sql += " from " + dr["事件主表"].ToString();
                if (EventMethod.IsMultEventCommonTable())
                {
                    sql = sql + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }

                if (i + 1 < dtEvent.Rows.Count)
                {
                    sql = sql + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
                }
                else
                {
                    break;
                }
            }
            if (updataEventTableName.Count > 0)
            {
                bool ret2 = DatabaseHelper.Instance.InsertColumn(updataEventTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }


            // Joins each event row to its case in 工单流程状态表 and to the flow's 办理页面; the case's 活动名称
            // is exposed as 节点名称 for the node filter below.
            sql = string.Format(@"
            select T.*, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,caseJoin.流程名称,caseJoin.活动名称 as 节点名称
            ,flowConfig.办理页面
            from ({0}) T
            inner join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            // With a userId, 关注 is 1 when the user has a row for the case in 工单用户关注表, else 0.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, userId.Replace("'", "''"));
            }




            // Another wrapper, so the filters below apply to the mainTable columns in either
            // branch.
            sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                station = station.Replace("'", "''");
                if (station.Split(',').Length > 1)
                {
                    string[] tmp = station.Split(',');
                    sql += " and (";
                    for (int j = 0; j < tmp.Length; j++)
                    {
                        sql += "处理站点 like '%" + tmp[j] + "%' ";
                        if (j < tmp.Length - 1)
                        {
                            sql += " or";
                        }
                    }
                    sql += ") ";
                }
                else
                {
                    sql += " and 处理站点 like '%" + station + "%'";
                }
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%'", eventInfo);
                string tmp = "";
                for (int k = 0; k < MaxAbstractCount; k++)
                    tmp += string.Format(" or 摘要" + k + " like '%{0}%'", eventInfo);
                sql += tmp + ")";
            }


            // The report-date range switches the thread culture to zh-CN before formatting, and
            // the culture stays set afterwards.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dtStart;
                dtStart = DateTime.MinValue;
                DateTime.TryParse(reporDateFrom, out dtStart);
                System.Threading.Thread.CurrentThread.CurrentCulture =
                    System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtEnd = ToolMethod.GetRightDateTo(reporDateTo);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dtStart.ToString(), dtEnd.ToString());

            }


            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => DBTool.ToInt(a))));

            }

            sql += " and (是否删除 is null or 是否删除 <> 1)";

            // The handling-time range is an inner join to the newest LANDFLOWGLOB row per case
            // (ROW_NUMBER by 案件编号, ID0 descending), keeping cases whose latest 承办时间 falls in
            // range. Dates are formatted with the thread's current culture, which is zh-CN only if
            // the report-date branch above ran or the thread already had it.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtStart;
                dtStart = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dtStart);
                DateTime dtEnd = ToolMethod.GetRightDateTo(dateTo);
                string sql1 = @"SELECT 案件编号,承办时间
                                FROM
                                (SELECT
			                                *, Row_Number () OVER (
					                                partition BY landEx.案件编号
					                                ORDER BY
						                                landEx.ID0 DESC
				                                ) AS b
			                              FROM  LANDFLOWGLOB landEx ) t21 where b=1 and 承办时间 >= '" + dtStart.ToString() + "' and 承办时间 <= '" + dtEnd.ToString() + @"'";
                sql = "select k.* from (" + sql + ") k join (" + sql1 + ") k1 on k.工单编号 = k1.案件编号";
            }
            // Left-joins the case table on 工单编号 and applies each filerList entry that has a value,
            // wrapping "like" values in %...%; filerList must be non-null when caseTable is set.
            if (!string.IsNullOrEmpty(caseTable))
            {
                sql = "select t.* from (" + sql + ") t left join " + caseTable + " t1 on t.工单编号 = t1.工单编号 where 1=1";
                for (int i = 0; i < filerList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(filerList[i].columnValue))
                    {
                        if (filerList[i].columnWhere.Equals("like"))
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '%" + filerList[i].columnValue.Replace("'", "''") + "%'";
                        }
                        else
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '" + filerList[i].columnValue.Replace("'", "''") + "'";
                        }
                    }
                }
            }
            return sql;

        }
        /// <summary>
        /// 获取阅单时间
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Returns the time of a receive record (移交方向 = 0) in 工单历史操作记录表 for the case at the
            // given node, as a date string, or "" when none exists. With a userID, the record must
            // also carry that user's name, resolved through WorkFlowSupport; a blank name drops
            // the user condition.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", caseNo, nodeName);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", userName);
            }
            object readTime = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (readTime == null)
            {
                return "";
            }
            else
                return DBTool.ToDateString(readTime);
        }
        /// <summary>
        /// 获取最近承办人
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public List<string> GetUnderTakeInfo(string caseNo)
        {
            // Picks the newest LANDFLOWGLOB row of the case (highest ID0) among rows passing the
            // same 已办事件/历史标志 conditions as the overview query, then resolves its node name and
            // handler name with two scalar queries. The result is [node name, handler name,
            // handling time as raw text], or an empty list when no row qualifies.
            List<string> unde = new List<string>();
            string sqlDoing = "select top 1 承办人ID,承办时间,活动ID,流程ID from LANDFLOWGLOB  where 案件编号 = '" + caseNo + "' and ((已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 ) or (历史标志=16 and 已办事件 is NULL)) order by ID0 desc";
            DataTable dtAll = DatabaseHelper.Instance.ExecuteDataTable(sqlDoing);
            if (dtAll != null && dtAll.Rows.Count > 0)
            {
                string userid = DBTool.ToString(dtAll.Rows[0]["承办人ID"]);
                string activeID = DBTool.ToString(dtAll.Rows[0]["活动ID"]);
                string flowID = DBTool.ToString(dtAll.Rows[0]["流程ID"]);
                // The node name is looked up by flow ID and activity ID together.
                string nodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 节点名称 from flownode where 流程ID = '" + flowID + "' and 活动ID = '" + activeID + "'"));
                string userName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from flow_users where 用户ID= '" + userid + "'"));
                string doingTime = DBTool.ToString(dtAll.Rows[0]["承办时间"]);
                unde.Add(nodeName);
                unde.Add(userName);
                unde.Add(doingTime);
            }
            return unde;
        }
        /// <summary>
        /// 获取总览信息框datagrid的显示列
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="eventTableName">事件主表</param>
        /// <param name="caseTableName">工单表</param>
        /// <param name="fieldsInfo">显示字段</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<TableColumn> GetWebRow(string caseNo, string eventTableName, string caseTableName, List<FieldSchema> fieldsInfo, out string errMsg)
        {
            // Reads the non-fixed display fields of one case and returns one column per schema
            // entry, named by its alias, in fieldsInfo order. Returns null with errMsg set when
            // the query reports an error.
            errMsg = "";
            string sql = "";
            string queryFields = "";
            List<TableColumn> webRow = new List<TableColumn>(); //显示字段

            // GetMultiTableQueryString turns the schema list into the select list; the case table
            // is joined to 工单流程状态表 by 工单编号 and then to the event main table by 事件编号.
            queryFields = EquipmentMaintenance.GetMultiTableQueryString(fieldsInfo);
            sql = "select " + queryFields + " from " + caseTableName + " join 工单流程状态表 t on " + caseTableName + ".工单编号 = t.工单编号\r\n "
               + " join " + eventTableName + " on t.事件编号 = " + eventTableName + ".事件编号 where " + caseTableName + ".工单编号 = '" + caseNo + "'";
            // When the event and case tables are the same, the second join is left out so the
            // table is not joined to itself.
            if (eventTableName == caseTableName)
                sql = "select " + queryFields + " from " + caseTableName + " join 工单流程状态表 t on " + caseTableName + ".工单编号 = t.工单编号 where " + caseTableName + ".工单编号 = '" + caseNo + "'";


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return null;

            // Only the first result row is used. With no row every field still yields a column
            // with an empty value, so on success callers get one column per field. DateTime
            // columns are formatted as yyyy-MM-dd HH:mm:ss, and other values use ToString.
            foreach (FieldSchema fs in fieldsInfo)
            {
                TableColumn newTableColumn = new TableColumn();
                if (dt.Rows.Count > 0)
                {
                    newTableColumn.FieldName = fs.Alias;
                    newTableColumn.FieldValue = dt.Rows[0][fs.FieldName].ToString();
                    if (dt.Rows[0].Table.Columns[fs.FieldName].DataType.FullName == "System.DateTime")
                    {
                        newTableColumn.FieldValue = DBTool.ToDateString(dt.Rows[0][fs.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }
                }
                else
                {
                    newTableColumn.FieldName = fs.Alias;
                    newTableColumn.FieldValue = "";
                }
                webRow.Add(newTableColumn);
            }

            return webRow;
        }

        #endregion


        #region 待办工单管理

        /// <summary>
        /// E政务网站总览信息箱-根据流程名称，字段展示配置表(筛选条件)
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetCaseEditableFilter(string flowName, out string statusCode, out string errMsg)
        {
            // Returns filter metadata for the flows by reading the configured 筛选条件 field group and
            // the nodes' table name, then asking FlowConfigOper for that group's field metadata.
            // With no configured filter it returns an empty list with status 0000; a table-name
            // lookup error returns the empty list with 1001. flowName must be non-null.
            flowName = flowName.Replace("'", "''");
            errMsg = "";
            statusCode = "";
            string sql = "";
            string fieldGroup = "";
            List<FlowNodeMeta> result = new List<FlowNodeMeta>();
            sql = "  select 筛选条件 from 工单流程配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            fieldGroup = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrEmpty(fieldGroup))
            {
                statusCode = "0000";
                return result;
            }
            sql = "  select 表名 from 工单流程节点配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return result;
            }
            FlowConfigOper fo = new FlowConfigOper();
            // In the normal path, statusCode and errMsg are the values FlowConfigOper sets.
            result = fo.GetTableGroupMetaByFieldGroup(tableName, fieldGroup, "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return result;
            return result;
        }
        #endregion
        #region 工具方法

        /// <summary>
        /// 导出信息
        /// </summary>
        /// <param name="param"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportCase(CaseOverviewParam param, out string statusCode, out string errMsg)
        {
            // Exports the overview list as an Excel sheet named 工单总览. It loads items through
            // GetCaseEditableOverviewBoxWithPaging with the parameters from param, then writes a
            // table with a 序号 column plus one column per WebRow FieldName. statusCode and errMsg
            // end up as set by Export2Excel, replacing the query's values.
            statusCode = "0000";
            errMsg = "";
            System.Web.Script.Serialization.JavaScriptSerializer JSSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();


            int pageSize = 0;//每页显示数量
            int pageIndex = 0;//当前页码
            int totalNum = 0;
            // Page numbers arrive as strings; unparsable values become 0, which turns paging off
            // and exports every matching case.
            int.TryParse(param.pageIndex, out pageIndex);
            int.TryParse(param.pageSize, out pageSize);
            List<CaseEditableItem> lisitem = GetCaseEditableOverviewBoxWithPaging(pageSize, pageIndex, param.sortFields, param.direction, param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState, param.eventInfo,
               param.dateFrom, param.dateTo, param.flowName, param.flowNodeName, param.caseState, param.userId, param.reporDateFrom, param.reporDateTo, param.filerList, out totalNum, out statusCode, out errMsg);
            DataTable dtResult = new DataTable();
            // A null result from a failed query and an empty one both lead to an export of an
            // empty table.
            if (lisitem == null || !(lisitem.Count > 0))
            {
                return ExportOper.Export2Excel(dtResult, "工单总览", out statusCode, out errMsg, null);
            }
            // Column names come from the first item. Every item's WebRow is built from the same
            // header list, so each row has the same names; rows are numbered from 1.
            dtResult.Columns.Add("序号");
            for (int k = 0; k < lisitem[0].WebRow.Count; k++)
            {
                dtResult.Columns.Add(lisitem[0].WebRow[k].FieldName);
            }
            for (int h = 0; h < lisitem.Count; h++)
            {
                DataRow dr = dtResult.NewRow();
                dr["序号"] = (h + 1).ToString();
                for (int n = 0; n < lisitem[h].WebRow.Count; n++)
                {
                    dr[lisitem[h].WebRow[n].FieldName] = lisitem[h].WebRow[n].FieldValue;
                }

                dtResult.Rows.Add(dr);
            }
            return ExportOper.Export2Excel(dtResult, "工单总览", out statusCode, out errMsg, null);
        }

        #endregion
        /// <summary>
        /// 获取用户当前待办箱 用户当前可办流程所有状态
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isFav"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseEditableItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
          string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg, string caseStatus = "")
        {
            // Passes the arguments on in the order of the node-name overload below; caseStatus,
            // optional here, becomes its tenth argument and sysType its last.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, caseStatus, flowName, eventInfo, dateFrom, dateTo, isReaded, isFav, filerList, out totalNum, out statusCode, out errMsg, sysType);
        }
        /// <summary>
        /// 新版待办工单查询
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isReaded"></param>
        /// <param name="isFav"></param>
        /// <param name="filerList"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public List<CaseEditableItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string caseStatus, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav,
           List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {

            // Builds the current user's to-do list. flowName must be non-null, and its quotes are
            // doubled before any SQL uses it. Status codes: 0000 on success, 1001 on configuration
            // or field lookup errors, 1004 when the main query fails.
            flowName = flowName.Replace("'", "''");
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //构造拼接用户当前待办箱sql
            string sql = "";
            string eventTableName = "";


            //字段列表
            List<CaseEditableItem> recordList = new List<CaseEditableItem>();


            // The to-do query, narrowed to the given node names when any are given.
            string queryStr = GetDoingBoxSqlByNodeName(userID, filerList, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isFav, caseStatus);
            // isReaded "1" keeps cases the user has a receive record for at the current node and
            // "0" keeps those without one; any other non-empty value adds the join with no filter.
            // The user is matched by name, resolved from userID.
            if (!string.IsNullOrEmpty(isReaded))
            {
                string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                queryStr = "SELECT T.* FROM (" + queryStr + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + userName + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1") queryStr += " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0") queryStr += " WHERE H.工单编号 IS NULL";
            }

            //加入时限记录数
            queryStr = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", queryStr);

            // 时限记录 counts each case's rows in 工单时限记录表, and the loop below queries overtime only
            // when it is above 0. The total is counted on this unpaged query, and the data query
            // that follows overwrites the count's errMsg.
            totalNum = DatabaseHelper.Instance.GetRecordCount(queryStr, out errMsg);

            // Paging runs only with a positive size and index and a non-blank sortFields; e.g.
            // size 15 and index 2 give rows 16 to 31 as passed to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页查询
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;

                queryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(queryStr, sortFields, startRow, endRow, direction == "desc");//默认分页

            }


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryStr, out errMsg);


            // A null table or an error text from the data query ends the call with 1004.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            //一次性查询所有工单对应的延期申请状态（提升性能）
            List<string> cases = dt.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList();
            // Delay info for all cases on the page comes from one call; 案件编号 is read as a string.
            List<DelayInfo> allDelayInfos = EventMethod.ApplyDelayQuery(cases);

            //构造Webrow
            string Str_c1 = "事件编号,工单编号,处理站点,上报人名称,上报人部门,上报时间,处理环节,工单状态,承办人,阅单时间,承办时间";
            // Str_c1 here is the fixed-column list and Str_c2 the computed columns; the configured
            // header is read into Str_c1_new.
            string Str_c2 = "处理环节,工单状态,阅单时间,承办时间,承办人";
            string[] fixedFieldArray = Str_c1.Split(',');
            string[] columnAliasArray = Str_c2.Split(',');

            List<string> webrow = new List<string>(); //显示字段
            sql = "select 列表表头 from 工单流程配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            // A missing header returns null with 1001, after the main query has already run.
            string Str_c1_new = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrEmpty(Str_c1_new))
            {
                statusCode = "1001";
                errMsg = "未配置列表表头！";
                return null;
            }
            List<string> Str_ListC1 = new List<string>(); //避免重复的列
            for (int i = 0; i < Str_c1_new.Split(',').Length; i++)
            {
                if (Array.IndexOf(columnAliasArray, Str_c1_new.Split(',')[i]) < 0)
                {
                    Str_ListC1.Add(Str_c1_new.Split(',')[i]);
                }
            }
            //根据流程名称获取事件对应主表
            sql = " select t.事件主表,t1.事件名称 from 工单事件配置表 t left join 工单事件流程配置表 t1 on t.事件名称 = t1.事件名称  where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // Event-to-main-table map for the listed flows, used per record to find GetWebRow's
            // event table.
            DataTable dtEvenetTableWebRow = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            //获取流程选择器筛选条件
            sql = "  select 表名 from 工单流程节点配置表 where 流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            // Table name for GetWebRow; the same lookup inside GetDoingBoxSql decides the
            // filerList join.
            string caseTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            // Caches summary labels per event and field schemas per table pair for this call.
            Dictionary<string, List<string>> dictEvent = new Dictionary<string, List<string>>();
            Dictionary<string, List<FieldSchema>> dicFs = new Dictionary<string, List<FieldSchema>>();

            #region 逐条读取记录
            // The record loop builds one item per query row, in query order.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                List<TableColumn> row = new List<TableColumn>(); //显示字段
                for (int t = 0; t < Str_c1_new.Split(',').Length; t++)
                {
                    TableColumn newTableColumn = new TableColumn();
                    newTableColumn.FieldName = Str_c1_new.Split(',')[t];
                    row.Add(newTableColumn);
                }
                DataRow dr = dt.Rows[i];
                CaseEditableItem item = new CaseEditableItem();
                item.CaseNo = DBTool.ToString(dr["案件编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                #region 追踪需求
                // Tracking columns: GetDoingBoxSql emits '-1' for 是否已到位 and 是否已反馈 when the main
                // table lacks them, and such values leave IsArrive and IsFeedback unset. Otherwise
                // empty counts as "0", and only "1" gives 1.
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                string isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(isArrive)) isArrive = "0";
                if (isArrive != "-1") item.IsArrive = isArrive == "1" ? 1 : 0;
                string isFeedback = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeedback)) isFeedback = "0";
                if (isFeedback != "-1") item.IsFeedback = isFeedback == "1" ? 1 : 0;
                #endregion
                // GetNextActives takes the current activity ID as a long; the first returned
                // node's ID becomes NextNodeID, or "0" when it returns null.
                MwFlowNode[] nextnode = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));//获取下一步活动ID
                item.NextNodeID = nextnode != null ? nextnode[0].ID.ToString() : "0";
                item.ActiveName = DBTool.ToString(dr["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);//接单时间，承办时间
                item.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);
                // 关注 is always present in the to-do query and is 1 when the handler has marked the
                // case in 工单用户关注表.
                item.IsFav = DBTool.ToInt(dr["关注"]);
                DataRow[] rows = null;
                // A filter that DataTable.Select cannot parse, such as an event name containing a
                // quote, is ignored; rows then stays null and eventTableName keeps the previous
                // record's value.
                try
                {
                    rows = dtEvenetTableWebRow.Select(" 事件名称 = '" + item.EventName + "'");
                }
                catch { }
                if (rows != null && rows.Length != 0)
                {
                    eventTableName = DBTool.ToString(rows[0]["事件主表"]);
                }
                // The first sight of a table pair stores the full schema and, under the "tmp" key,
                // its non-fixed fields.
                if (!dicFs.ContainsKey(eventTableName + "-" + caseTableName))
                {
                    //获取事件定义表及字段集mapping表数据
                    List<FieldSchema> fieldsInfotmp = EquipmentMaintenance.GetFieldTableInfoNew(Str_ListC1, eventTableName, caseTableName, out errMsg);

                    dicFs.Add(eventTableName + "-" + caseTableName, fieldsInfotmp);
                    dicFs.Add(eventTableName + "-" + caseTableName + "tmp", new List<FieldSchema>());
                    for (int ik = 0; ik < dicFs[eventTableName + "-" + caseTableName].Count; ik++)
                    {
                        if (Array.IndexOf(fixedFieldArray, dicFs[eventTableName + "-" + caseTableName][ik].FieldName) < 0)
                        {
                            dicFs[eventTableName + "-" + caseTableName + "tmp"].Add(dicFs[eventTableName + "-" + caseTableName][ik]);
                        }
                    }
                }
                List<FieldSchema> fieldsInfo = dicFs[eventTableName + "-" + caseTableName + "tmp"];


                // A schema lookup error ends the call with 1001 and drops the records built so
                // far.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                // A positive 工单是否反馈 on the flow-state row marks the item as fed back, whatever the
                // tracking column held.
                if (DBTool.ToInt(dr["工单是否反馈"]) > 0)
                {
                    item.IsFeedback = 1;
                }
                //遍历获取属性表格字段名，添加别名
                for (int k = 0; k < dicFs[eventTableName + "-" + caseTableName].Count; k++)
                {
                    // Every schema field must appear in the header; Find returns null otherwise
                    // and the alias assignment throws.
                    row.Find(delegate(TableColumn re) { return re.FieldName == dicFs[eventTableName + "-" + caseTableName][k].FieldName; }).AliasName = dicFs[eventTableName + "-" + caseTableName][k].Alias;
                }

                if (fieldsInfo.Count > 0)
                {
                    // Per-case values for the non-fixed fields, placed by matching each returned
                    // alias to a column's AliasName.
                    List<TableColumn> webRowTmp = GetWebRow(item.CaseNo, eventTableName, caseTableName, fieldsInfo, out errMsg);
                    for (int m = 0; m < webRowTmp.Count; m++)
                    {
                        row.Find(delegate(TableColumn re) { return re.AliasName == webRowTmp[m].FieldName; }).FieldValue = webRowTmp[m].FieldValue; ;
                    }
                }

                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }

                //增加流程节点类型                 
                item.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));
                //计算出摘要
                List<string> fieldlist = new List<string>();
                // Summary labels are cached per event name; the first list element holds the
                // comma-separated labels.
                if (!dictEvent.ContainsKey(item.EventName))
                {
                    fieldlist = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dictEvent.Add(item.EventName, fieldlist);
                }
                else
                {
                    fieldlist = dictEvent[item.EventName];
                }
                // Label i pairs with column 摘要i; blank values are skipped in both Summary and
                // SummaryDetail.
                string[] arr = fieldlist[0].Split(',');
                for (int i1 = 0; i1 < arr.Length; i1++)
                {
                    string tmp = dt.Rows[i]["摘要" + i1].ToString();
                    if (string.IsNullOrWhiteSpace(tmp))
                        continue;
                    item.Summary += dt.Rows[i]["摘要" + i1].ToString() + " — ";
                    item.SummaryDetail += arr[i1] + "：" + dt.Rows[i]["摘要" + i1].ToString() + "&emsp;";
                }


                // Drops a trailing "&emsp;" from SummaryDetail and a trailing '—' from Summary,
                // e.g. "A — B — " becomes "A — B".
                int index1 = item.SummaryDetail.Trim().LastIndexOf('&');
                int index2 = item.Summary.Trim().LastIndexOf('—');
                if (index1 >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index1).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index1).Trim();
                    }
                }
                if (index2 >= 0)
                {

                    if (item.Summary.Trim().Substring(index2).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index2).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);//办理页面    
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);//手持办理页面 
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);

                //查询工单超时状态 
                if (DBTool.ToInt(dr["时限记录"]) > 0)
                {

                    // OverTimeQuery must return four entries here: flag, description, an ID and a
                    // seconds value. Cases without time-limit records keep the item's defaults for
                    // all four.
                    List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = overTimeInfo[0];
                    item.OverTimeInfo = overTimeInfo[1];

                    item.OverTimeID = overTimeInfo[2];
                    item.OverTimeSec = overTimeInfo[3];
                }
                // IsApplyDelay is "1" when the batch holds any delay record for this case.
                item.delayInfo = allDelayInfos.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                // Unlike the overview, the read time is limited to the current user's receive
                // records at the current node.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, userID);//阅单时间
                item.CaseNoExtend = DBTool.ToString(dr["客服工单编号"]);
                // Fixed columns are filled from the item; the rest keep their GetWebRow values,
                // and missing aliases fall back to the field name.
                for (int i2 = 0; i2 < row.Count; i2++)
                {
                    //更换别名   
                    if (string.IsNullOrEmpty(row[i2].AliasName))
                    {
                        row[i2].AliasName = row[i2].FieldName;
                    }

                    switch (row[i2].FieldName)
                    {
                        case "事件编号":
                            {
                                row[i2].FieldValue = item.EventCode;
                            }
                            break;
                        case "工单编号":
                            {
                                row[i2].FieldValue = item.CaseNo;
                            }
                            break;
                        case "处理环节":
                            {
                                row[i2].FieldValue = item.EventName + " - " + item.ActiveName;
                            }
                            break;
                        case "工单状态":
                            {
                                row[i2].FieldValue = item.IsOver;
                            }
                            break;
                        case "处理站点":
                            {
                                row[i2].FieldValue = item.Station;
                            }
                            break;
                        case "上报人名称":
                            {
                                row[i2].FieldValue = item.ReporterName;
                            }
                            break;
                        case "上报人部门":
                            {
                                row[i2].FieldValue = item.ReporterDepart;
                            }
                            break;
                        case "承办人":
                            {
                                row[i2].FieldValue = item.UnderTakeMan;
                            }
                            break;
                        case "阅单时间":
                            {
                                row[i2].FieldValue = item.ReadCaseTime;
                            }
                            break;
                        case "承办时间":
                            {
                                row[i2].FieldValue = item.UnderTakeTime;
                            }
                            break;
                        case "上报时间":
                            {
                                row[i2].FieldValue = item.ReportTime;
                            }
                            break;

                    }
                }

                item.WebRow = row;
                recordList.Add(item);

            }
            #endregion
            return recordList;
        }


        /// <summary>
        /// 构造拼接用户当前待办箱的sql
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="filerList"></param>
        /// <param name="sysType">业务系统</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="dateFrom">承办时间-开始时间</param>
        /// <param name="dateTo">承办时间-终止时间</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static string GetDoingBoxSqlByNodeName(string userID, List<FilerParam> filerList, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isFav = "", string caseStatus = "")
        {
            // Appends an IN filter on 活动名称 to the to-do query. This works because GetDoingBoxSql
            // ends in a WHERE clause in both its plain and case-table forms. Example: nodeName
            // "A,B" adds " and 活动名称 in ('A','B')".
            string sql = GetDoingBoxSql(userID, filerList, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav, caseStatus);
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            return sql;
        }
        /// <summary>
        /// 构造拼接用户当前待办箱的sql 用户当前可办流程所有状态
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="filerList"></param>
        /// <param name="sysType">业务系统</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="dateFrom">承办时间-开始时间</param>
        /// <param name="dateTo">承办时间-终止时间</param>
        /// <returns></returns>
        public static string GetDoingBoxSql(string userID, List<FilerParam> filerList, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string isFav = "", string caseStatus = "")
        {
            // Builds the to-do query in layers: a UNION ALL over the main tables of the events
            // enabled for the flows, with 摘要 and tracking columns padded to one shape; joins to
            // 工单流程状态表, FLOWDOINGCASE, FLOWNODE and FLOWCTRLTBL for open cases; a favourites join;
            // the filters; and the node and flow configuration. It may change the schema while
            // building: adding 是否删除 to event tables, adding 工单是否反馈 to 工单流程状态表 and creating
            // 工单用户关注表.
            string errMsg = "";
            string caseTable = "";
            string queryTableName = "";
            // caseTable is looked up with flowName as one value, unlike the IN lists below; when
            // no row comes back caseTable stays empty and filerList is not applied.
            if (!string.IsNullOrEmpty(flowName))
            {
                queryTableName = "select 表名 from 工单流程节点配置表 where 流程名称 = '" + flowName + "'";
                caseTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(queryTableName));
            }

            string sql = "";


            sql = @"select * from 工单事件配置表 where 1=1";
            // With a flow name, only events linked to those flows in 工单事件流程配置表 are included.
            if (!string.IsNullOrEmpty(flowName))
            {//同时配置了工单事件流程配置表，才显示事件
                sql = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            //是否计入在办
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "是否计入在办", out errMsg))
            {
                // Events whose 是否计入在办 is neither 1 nor null are left out of the to-do list; the
                // condition is added only when the column exists.
                sql += @" and (工单事件配置表.是否计入在办 =1 or 工单事件配置表.是否计入在办 is null) ";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            // "业务系统" excludes ",工程管理" permissions; any other value must appear after a comma in
            // 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }


            DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // Each branch gets as many 摘要 columns as the longest 摘要字段 list so the union columns
            // line up; an empty list still counts 1.
            int MaxAbstractCount = 0;
            foreach (DataRow dr in dtEvent.Rows)
            {

                int AbstractCount = dr["摘要字段"].ToString().Split(',').Length;

                MaxAbstractCount = Math.Max(AbstractCount, MaxAbstractCount);
            }
            // Branch column list, which must match the union all list below column for column;
            // 事件ID is the main table's ID.
            sql = "select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";

            List<string> updataEventTableName = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow dr = dtEvent.Rows[i];
                string[] tmp = dr["摘要字段"].ToString().Split(',');
                string sqlTmp = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (tmp.Length != 0)
                {
                    sqlTmp += string.Format(" and 字段名 in ({0})", string.Join(",", tmp.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp);
                // Fills 摘要x from the configured field, converted with style 20 for date types, or
                // '' when the field is blank or not found.
                for (int x = 0; x < MaxAbstractCount; x++)
                {
                    bool Has = false;
                    if (tmp.Length <= x || tmp[x] == "")
                    {
                        sql += ",'' as 摘要" + x;
                    }
                    else
                    {
                        for (int y = 0; y < dt.Rows.Count; y++)
                        {
                            if (dt.Rows[y]["字段名"].ToString().Equals(tmp[x]))
                            {
                                if (dt.Rows[y]["DATA_TYPE"].ToString().Equals("datetime") || dt.Rows[y]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ",20) as 摘要" + x;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + tmp[x] + ") as 摘要" + x;
                                }
                                Has = true;
                                break;
                            }
                        }
                        if (!Has)
                        {
                            sql += ",'' as 摘要" + x;
                        }
                    }
                }
                //判断字段是否存在
                string[] fields = { "路径位置", "区域位置", "是否已到位", "是否已反馈", "客服工单编号" };
                // Each tracking column is selected when the main table has it; otherwise a
                // placeholder keeps the branches aligned: '-1' for the 是否 columns, which the
                // reader treats as absent, and '' for the rest.
                string ret = "";
                foreach (string field in fields)
                {
                    if (DatabaseHelper.Instance.ExistColumn(DBTool.ToString(dr["事件主表"]), field, out ret))
                    {
                        sql += "," + field;
                    }
                    else
                    {
                        if (field.StartsWith("是否"))
                            sql += ",'-1' as " + field;
                        else
                            sql += ",'' as " + field;
                    }
                }
                //兼容老版旧事件
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    // Tables without 是否删除 are collected so the column is added before the query is
                    // returned.
                    updataEventTableName.Add(dr["事件主表"].ToString());
                }
                string eventname = DBTool.ToString(dr["事件名称"]);
                string eventtable = DBTool.ToString(dr["事件主表"]);
                // Each branch keeps only its own event's rows and leaves out 事件状态 '无效'; branches
                // over CIV_PATROL_ATT_REPORT also leave out IsUpdate = 2.
                sql += " from " + eventtable + " where 事件名称 = '" + eventname + "' and 事件状态 <> '无效'";
                //用巡检专用表进行查询
                if (eventtable == "CIV_PATROL_ATT_REPORT")
                {
                    sql += " and [IsUpdate]<>2 ";
                }

                // Appends the next branch; after the last configuration row the loop ends without
                // a trailing union.
                if (i + 1 < dtEvent.Rows.Count)
                {
                    sql += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }
            // Adds 是否删除 as int to each collected table, since every branch selects it.
            if (updataEventTableName.Count > 0)
            {
                bool ret2 = DatabaseHelper.Instance.InsertColumn(updataEventTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // Adds the nullable 工单是否反馈 column when it is missing, before the query that selects it
            // is returned.
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", out errMsg))
            {
                string sql1 = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql1, out errMsg);
            }
            // Joins flow state for open cases only (是否结束 = 0) to the event union, its
            // configuration and the current entries in FLOWDOINGCASE with their node and flow;
            // events with an empty 事件编号 are dropped. distinct removes repeated rows produced by
            // the comma joins.
            sql = string.Format(@"SELECT distinct caseJoin.工单是否反馈, caseJoin.更新状态 as 工单当前状态, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID,doing.活动名称,doing.活动ID,doing.承办人,doing.前承办人
            ,doing.承办人ID,doing.承办时间,doing.移交方向,node.节点类型,node.节点ID,doing.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            ,FLOWDOINGCASE doing
            ,FLOWNODE node, FLOWCTRLTBL caseInfo
            --,LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE caseJoin.是否结束=0 and
            --landNow.ID0 = doing.ID0 AND 
            doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql);

            // Handling-time range on FLOWDOINGCASE.承办时间; both ends are required, an unparsable
            // start becomes DateTime.MinValue, and dates are formatted with the thread's current
            // culture.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtStart;
                dtStart = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dtStart);
                DateTime dtEnd = ToolMethod.GetRightDateTo(dateTo);
                sql = sql + string.Format(" and doing.承办时间 >= '{0}' and doing.承办时间 <= '{1}'", dtStart.ToString(), dtEnd.ToString());
            }

            // caseStatus matches any 更新状态 that contains it as a substring, through CHARINDEX.
            if (!string.IsNullOrEmpty(caseStatus))
            {
                sql = sql + string.Format(" and (CHARINDEX('{0}', caseJoin.更新状态) > 0)", caseStatus);
            }
            //创建表[工单用户关注表]
            if (!DatabaseHelper.Instance.ExistTable("工单用户关注表", out errMsg))
            {
                // Creates 工单用户关注表, when missing, with an identity key and 用户ID, 流程名称 and 工单编号
                // columns, so the favourites join below can run.
                string sql2 = @"
                    SET ANSI_NULLS ON
                    SET QUOTED_IDENTIFIER ON
                    SET ANSI_PADDING ON
                    CREATE TABLE[dbo].[工单用户关注表]
                            (
                    [ID][bigint] IDENTITY(1,1) NOT NULL,
                    [用户ID] [int] NULL,
                    [流程名称] [varchar] (200) NULL,
                    [工单编号] [varchar] (200) NULL,
                     CONSTRAINT[PK_工单用户关注表] PRIMARY KEY CLUSTERED
                    (
                    [ID] ASC
                    )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                    ) ON[PRIMARY]
                    SET ANSI_PADDING OFF";
                int ret = DatabaseHelper.Instance.ExecuteNonQuery(sql2);
            }
            // A case counts as a favourite when 工单用户关注表 has a row for it whose 用户ID equals the
            // item's 承办人ID, so 关注 is per handler.
            sql  =string.Format(@"select mainTable.*,
					(case when fav.工单编号 is null then 0 else 1 end) as 关注 from ({0}) mainTable left join 工单用户关注表 fav on mainTable.案件编号 = fav.工单编号 and mainTable.承办人ID = fav.用户ID where 1 =1", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and mainTable.流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql += string.Format(@" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or mainTable.流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string tmp = "";
                for (int k = 0; k < MaxAbstractCount; k++)
                    tmp += string.Format(" or 摘要" + k + " like '%{0}%'", eventInfo);
                sql += tmp + ")";
            }
            // The handler filter applies only when userID parses to a non-zero int; a blank or "0"
            // lists every handler's open items.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and 承办人ID={0}", userID);
            }
            // Without an eventState filter, 无效 events are excluded.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            else
            {
                sql += string.Format(" and 事件状态 <> '无效' ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }


            // Rows with 是否删除 = 1 are hidden; null counts as not deleted.
            sql += " and (是否删除 is null or 是否删除 <> 1)";//兼容旧版不存在字段

            // Joins node and flow configuration by flow and node name for 操作类型, the pages, 关闭事件
            // and 接口配置; cases whose node has no configuration row drop out. The query now ends in
            // a WHERE clause, which GetDoingBoxSqlByNodeName relies on.
            sql = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", operType);
            }
            // isFav "1" keeps favourites and "0" the rest; the value is compared as text against
            // the 0/1 column.
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                sql += string.Format(@" and 关注 = '" + isFav.Replace("'", "''") + "'");
            }
            // Repeats the system filter on the joined T.事件权限, with the same rules as the event
            // selection above.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统")
                {
                    sql += " and T.事件权限 not like '%,工程管理%'";
                }
                else if (sysType == "工程管理")
                {
                    sql += " and T.事件权限 like '%,工程管理%'";
                }
                else
                {
                    sql += string.Format(" and T.事件权限 like '%,{0}%'", sysType);
                }
            }
            // With a case table, the query is left-joined to it on 案件编号, and each filerList entry
            // with a value adds a t1 condition, wrapping "like" values in %...%.
            if (!string.IsNullOrEmpty(caseTable))
            {
                sql = "select t.* from (" + sql + ") t left join " + caseTable + " t1 on t.案件编号 = t1.工单编号 where 1=1";
                for (int i = 0; i < filerList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(filerList[i].columnValue))
                    {
                        if (filerList[i].columnWhere.Equals("like"))
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '%" + filerList[i].columnValue.Replace("'", "''") + "%'";
                        }
                        else
                        {
                            sql += " and t1." + EventMethod.QuoteColumnName(filerList[i].columnName) + " " + EventMethod.ToFilterOperator(filerList[i].columnWhere) + " " + " '" + filerList[i].columnValue.Replace("'", "''") + "'";
                        }
                    }
                }
            }
            return sql;
        }

    }
}
