/*
 * Builds the map-view list of work orders and provides a batch approval helper.
 * GetCaseOverGISviewBoxWithPaging first loads three lookup tables: handling departments, node
 * assignees and event details. It takes its main query from GetCaseOverviewBoxSqlV2, counts and
 * pages that query, and turns each row into a CaseGISItem. Extra fields are filled in memory with
 * DataTable.Select on the lookups. GetCaseOverviewBoxSqlV2 unions every configured event main
 * table with aligned 摘要 columns, wraps the union with flow-state joins and appends filters. Status
 * codes: 0000 success, 1001 lookup failed, 1004 main query failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using PeldaviaGlobal;
using MelveTec.WorkFlowModel;
using TelnoDex;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Newtonsoft.Json;
using CityServer.LogManager;

namespace CityServer.DorleLix.DAL.EventManage
{
    partial class EventManageOper_GH
    {
        /// <summary>
        /// 根据视野范围查询工单列表信息
        /// </summary>
        /// <param name="sysType">系统类型</param>
        public List<CaseGISItem> GetCaseOverGISviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType,
                                                              string eventType, string businessType, string operType, string station, string eventState,
                                                              string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,string userId,
                                                              string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // statusCode stays 0000 unless a query fails; totalNum stays 0 on any early return.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseGISItem> list = new List<CaseGISItem>();
            //查询管网运行部编码
            string flowGroupSql = "select 编码 from FLOW_GROUPS where 名称 = '管网运行部'";
            // The department code is used as a prefix. Groups whose code starts with it are left
            // out of the handling-department lookup below.
            string DepartmentCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(flowGroupSql, out errMsg));
            // Each lookup failure returns an empty list with 1001 and keeps the database error
            // text in errMsg.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }
            //查询所有工单对应的处理部门
            string serchBelongDepartmentSql = @"select 案件编号,t2.名称 from LANDFLOWGLOB t left join FLOW_USER_ROLE t1 on t.承办人ID = t1.用户ID 
                            left join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID left join FLOWNODE t3 on t.活动ID = t3.活动ID 
                            where t2.类型 = 1 and t2.编码 not like '" + DepartmentCode + @"%' and t2.名称 <> '调度中心' 
                            and t3.节点名称 <> '创建工单' group by 案件编号,t2.名称";
            // One row per case and department name. Grouping removes duplicates, so a department
            // that handled a case twice appears once. Only type-1 groups are kept, and the named
            // center and the order-creation node are excluded.
            DataTable DepartmentCodeDataTable = DatabaseHelper.Instance.ExecuteDataTable(serchBelongDepartmentSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }

            // 流程节点配置信息
            string flowNodeConfigSql = "select * from FLOWDOINGCASE";
            // Every row of FLOWDOINGCASE is loaded once and later searched per case, flow and node
            // to find all current assignees.
            DataTable flowNodeConfigDataTable = DatabaseHelper.Instance.ExecuteDataTable(flowNodeConfigSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }

            //工单取出事件地址，事件描述，上报人电话，紧急程度，风险部结案的办结时间
            string caseDetailSql = @"select t.事件编号,t.事件地址,t.事件描述,t.上报人电话,t2.工单编号,t2.紧急程度,t7.办结时间,t7.节点名称 from 巡线事件上报表 t 
                        left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 left join 港华抢修工单表 t2 on t1.工单编号 = t2.工单编号 
                        left join (select t3.案件编号,t3.办结时间,t5.节点名称 from LANDFLOWGLOB t3 
                        left join FLOWCTRLTBL t4 on t3.流程ID = t4.流程ID left join FLOWNODE t5 on t3.活动ID = t5.活动ID where t4.流程名称 = '管网抢修' and 
                        t5.节点名称 = '风险部结案' and t3.办结时间 is not null and t3.移交方向 = 1 and t3.承办时间 = (select MAX(t6.承办时间) from 
                        LANDFLOWGLOB t6 where t6.流程ID = t3.流程ID and t6.活动ID = t3.活动ID and t6.案件编号 = t3.案件编号)) t7 on t2.工单编号 = t7.案件编号
                        union
                        select t.事件编号,t.事件地址,t.事件描述,t.上报人电话,t2.工单编号,t2.紧急程度,t7.办结时间,t7.节点名称 from 临时事件上报表 t 
                        left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 left join 港华抢修工单表 t2 on t1.工单编号 = t2.工单编号 
                        left join (select t3.案件编号,t3.办结时间,t5.节点名称 from LANDFLOWGLOB t3 
                        left join FLOWCTRLTBL t4 on t3.流程ID = t4.流程ID left join FLOWNODE t5 on t3.活动ID = t5.活动ID where t4.流程名称 = '管网抢修' and 
                        t5.节点名称 = '风险部结案' and t3.办结时间 is not null and t3.移交方向 = 1 and t3.承办时间 = (select MAX(t6.承办时间) from 
                        LANDFLOWGLOB t6 where t6.流程ID = t3.流程ID and t6.活动ID = t3.活动ID and t6.案件编号 = t3.案件编号)) t7 on t2.工单编号 = t7.案件编号
                        union
                        select t.事件编号,t.事件地址,t.事件描述,t.上报人电话,t2.工单编号,t2.紧急程度,t7.办结时间,t7.节点名称 from 热线事件上报表 t 
                        left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 left join 港华抢修工单表 t2 on t1.工单编号 = t2.工单编号 
                        left join (select t3.案件编号,t3.办结时间,t5.节点名称 from LANDFLOWGLOB t3 
                        left join FLOWCTRLTBL t4 on t3.流程ID = t4.流程ID left join FLOWNODE t5 on t3.活动ID = t5.活动ID where t4.流程名称 = '管网抢修' and 
                        t5.节点名称 = '风险部结案' and t3.办结时间 is not null and t3.移交方向 = 1 and t3.承办时间 = (select MAX(t6.承办时间) from 
                        LANDFLOWGLOB t6 where t6.流程ID = t3.流程ID and t6.活动ID = t3.活动ID and t6.案件编号 = t3.案件编号)) t7 on t2.工单编号 = t7.案件编号
                        union
                        select t.事件编号,t.事件地址,t.事件描述,t.上报人电话,t2.工单编号,t2.紧急程度,t7.办结时间,t7.节点名称 from 检漏事件上报表 t 
                        left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 left join 港华抢修工单表 t2 on t1.工单编号 = t2.工单编号 
                        left join (select t3.案件编号,t3.办结时间,t5.节点名称 from LANDFLOWGLOB t3 
                        left join FLOWCTRLTBL t4 on t3.流程ID = t4.流程ID left join FLOWNODE t5 on t3.活动ID = t5.活动ID where t4.流程名称 = '管网抢修' and 
                        t5.节点名称 = '风险部结案' and t3.办结时间 is not null and t3.移交方向 = 1 and t3.承办时间 = (select MAX(t6.承办时间) from 
                        LANDFLOWGLOB t6 where t6.流程ID = t3.流程ID and t6.活动ID = t3.活动ID and t6.案件编号 = t3.案件编号)) t7 on t2.工单编号 = t7.案件编号";
            // The four report tables are combined with the same columns, and union drops exact
            // duplicate rows. Subquery t7 keeps only the latest forward hand-over at the named
            // closing node of the repair flow. 办结时间 is therefore empty when a case has not reached
            // that node.
            DataTable caseDetailDataTable = DatabaseHelper.Instance.ExecuteDataTable(caseDetailSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }

            // An empty query means no event configuration matched. The result is an empty list
            // with status 0000.
            string sql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo,
                            dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo);
            if (string.IsNullOrEmpty(sql))
            {
                return list;
            }
            // The total is counted on the unpaged query, before paging wraps it.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging needs a positive size, a positive index and sort fields; otherwise every row
            // is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // 记录传给前端的是从1开始，而数据库取出来都是从0开始
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Unlike the lookups, a failure here returns null rather than an empty list, with
            // status 1004 and a prefixed message.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // 延期简表查询
            List<DelayInfo> applyDelayData = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // Caches summary field names per event name, so GetSummaryFieldName runs once per
            // distinct event name rather than once per row.
            Dictionary<string, List<string>> dicFieldNames = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                CaseGISItem item = new CaseGISItem();

                // 工单简要信息
                item.CaseNo = DBTool.ToString(dataRow["工单编号"]);
                item.EventCode = DBTool.ToString(dataRow["事件编号"]);
                item.EventName = DBTool.ToString(dataRow["事件名称"]);
                item.IsOver = DBTool.ToString(dataRow["是否结束"]);
                item.EventState = DBTool.ToString(dataRow["事件状态"]);
                item.Station = DBTool.ToString(dataRow["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dataRow["上报时间"]);
                item.ReporterName = DBTool.ToString(dataRow["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dataRow["上报人部门"]);
                item.XY = DBTool.ToString(dataRow["坐标位置"]);
                item.StepID = DBTool.ToString(dataRow["ID0"]);
                item.FlowName = DBTool.ToString(dataRow["流程名称"]);
                item.FlowID = DBTool.ToString(dataRow["流程ID"]);
                item.ActiveID = DBTool.ToString(dataRow["活动ID"]);

                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The 关注 column exists only when GetCaseOverviewBoxSqlV2 received a userId, so
                    // it is read only in that case.
                    item.IsFav = DBTool.ToInt(dataRow["关注"]);
                }
                item.NextNodeID = "0"; // 设点当前节点编码为0
                item.ActiveName = DBTool.ToString(dataRow["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dataRow["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dataRow["承办人"]);
                item.Direction = DBTool.ToString(dataRow["移交方向"]);
                item.Opinion = DBTool.ToString(dataRow["承办意见"]);
                item.BusinessType = DBTool.ToString(dataRow["业务类型"]);
                item.caseState = DBTool.ToString(dataRow["工单当前状态"]);

                DataRow[] foundRows = null;
                try
                {
                    // Any exception from Select, such as an unparsable filter, is swallowed and
                    // leaves foundRows null. The item then keeps the single assignee from the main
                    // query.
                    foundRows = flowNodeConfigDataTable.Select(" 案件编号 = \'" + item.CaseNo + "\' and 流程名称 = \'" + item.FlowName + "\' and 活动名称 = \'" + item.ActiveName + "\'");
                }
                catch
                {
                }

                // 当工单承办人为多个时，将所有承办人拼接起来
                if (foundRows != null && foundRows.Length > 1)
                {
                    // Runs only for more than one match; assignees A and B give "A,B" after the
                    // trailing comma is trimmed.
                    item.UnderTakeMan = "";
                    foreach (DataRow submitTemp in foundRows)
                    {
                        item.UnderTakeMan += DBTool.ToString(submitTemp["承办人"]) + ",";
                    }
                    item.UnderTakeMan = item.UnderTakeMan.Trim(new char[] { ',' });
                }

                //事件详情信息
                DataRow[] foundEventDetailRows = null;
                try
                {
                    foundEventDetailRows = caseDetailDataTable.Select(" 事件编号 = \'" + item.EventCode + "\'");
                }
                catch
                {
                }

                // 取出事件地址，事件描述，上报人电话，办结时间，紧急程度
                if (foundEventDetailRows != null && foundEventDetailRows.Length > 0)
                {
                    // Only the first matching event row is used, even when the union returns
                    // several rows for one event code.
                    item.SJDZ = DBTool.ToString(foundEventDetailRows[0]["事件地址"]);
                    item.SJMS = DBTool.ToString(foundEventDetailRows[0]["事件描述"]);
                    item.SBRDH = DBTool.ToString(foundEventDetailRows[0]["上报人电话"]);
                    item.FXBJASJ = DBTool.ToString(foundEventDetailRows[0]["办结时间"]);
                    item.SGDJ = DBTool.ToString(foundEventDetailRows[0]["紧急程度"]);
                }

                // 取出处理部门名称
                DataRow[] foundDepaermentRows = null;
                try
                {
                    foundDepaermentRows = DepartmentCodeDataTable.Select(" 案件编号 = \'" + item.CaseNo + "\'");
                }
                catch
                {
                }

                // 当工单处理部门为多个时，将所有部门拼接起来
                if (foundDepaermentRows != null && foundDepaermentRows.Length > 0)
                {
                    // Example: departments X and Y give "X,Y"; with no match LJBM is left unset.
                    string departmentname = "";
                    foreach (DataRow submitTemp in foundDepaermentRows)
                    {
                        departmentname += DBTool.ToString(submitTemp["名称"]) + ",";
                    }
                    item.LJBM = departmentname.Trim(new char[] { ',' });
                }

                // 摘要字段配置
                List<string> fieldGroup = new List<string>();
                if (!dicFieldNames.ContainsKey(item.EventName))
                {
                    fieldGroup = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dicFieldNames.Add(item.EventName, fieldGroup);
                }
                else
                {
                    fieldGroup = dicFieldNames[item.EventName];
                }
                // Only the first entry of the field group is used; its comma-separated titles
                // label the columns, with colNameList[j] naming 摘要j.
                string[] colNameList = fieldGroup[0].Split(',');
                for (int j = 0; j < colNameList.Length; j++)
                {
                    //只在摘要字段存在有效信息的情况下添加
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        // Example: titles A, B with values X, Y give Summary "X — Y — " and
                        // SummaryDetail "A：X&emsp;B：Y&emsp;" before trimming.
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += colNameList[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                //去掉多余的'&'和'—'
                int lastIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIndex >= 0 && item.SummaryDetail.Trim().Substring(lastIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(lastIndex).Trim();
                }
                // A last '—' with nothing after it is the trailing separator and is removed.
                lastIndex = item.Summary.Trim().LastIndexOf('—');
                if (lastIndex >= 0 && item.Summary.Trim().Substring(lastIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(lastIndex).Trim();
                }
                item.DoingPage = DBTool.ToString(dataRow["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dataRow["手持办理页面"]);

                item.CloseEvent = DBTool.ToInt(dataRow["关闭事件"]);
                item.OperType = DBTool.ToString(dataRow["操作类型"]);

                // 超时信息
                List<string> overTimeInfo = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                // OverTimeQuery replies with the overtime flag first and the description second.
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];

                // 延期信息
                item.delayInfo = applyDelayData.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                // 工单查阅时间
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");

                item.BusinessCode = DBTool.ToString(dataRow["业务编码"]);
                item.EventMainTable = DBTool.ToString(dataRow["事件主表"]);
                item.FieldGroup = DBTool.ToString(dataRow["字段集"]);
                item.SummaryField = DBTool.ToString(dataRow["摘要字段"]);
                item.EventPurview = DBTool.ToString(dataRow["事件权限"]);
                item.IsCreate = DBTool.ToString(dataRow["是否发起"]);
                item.IsReport = DBTool.ToString(dataRow["是否上报"]);

                list.Add(item);
            }

            return list;
        }

        #region  老数据兼容条件sql
        /// <summary>
        /// 获取工单视图查询语句，按照不同系统类型（预警、工程、业务），不同条件获取
        /// </summary>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "",
            string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "",string userId = "",
            string reporDateFrom = "", string reporDateTo = "")
        {
            // errMsg here only collects messages from ExistColumn and InsertColumn.
            string errMsg = "";
            // 通过这个查询出摘要字段最多的
            string sqlSummaryStr = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Comma-separated values become a quoted IN list; for example, "a,b" gives in
                // ('a','b'), with each value passed through EscapeSqlLiteral.
                sqlSummaryStr += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sqlSummaryStr += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            //按照不同的系统类型进行查询（预警、系统、工程
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 excludes configs whose permission text contains ",工程管理". Any other value
                // requires the text to contain "," followed by that value, matched as a substring.
                switch (sysType)
                {
                    case "业务系统":
                        sqlSummaryStr += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlSummaryStr += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sqlSummaryStr += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }
            }

            DataTable mainTableConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlSummaryStr);
            // No matching config gives an empty string, which the caller treats as no results.
            if (mainTableConfig == null || mainTableConfig.Rows.Count == 0)
            {
                return "";
            }

            // colCount is the largest summary-field count over all configs, so every union branch
            // emits the same number of 摘要 columns. Example: configs with 2 and 3 fields give
            // colCount 3; an empty field text still counts as 1.
            int colCount = 0;
            foreach (DataRow row in mainTableConfig.Rows)
            {
                colCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, colCount);
            }
            //查询所有的工单事件主表并union,并加上条件查询
            string sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> addColumnTable = new List<string>();
            // Each config row adds one union branch over its event main table.
            for (int i = 0; i < mainTableConfig.Rows.Count; i++)
            {
                DataRow dr = mainTableConfig.Rows[i];
                string[] summaryFieldName = dr["摘要字段"].ToString().Split(',');
                // Joins the field configuration with information_schema.columns to find which
                // summary fields really exist in that table and what their data types are.
                string getColSql = String.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (summaryFieldName.Length > 0)
                {
                    getColSql += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFieldName.Select(a => string.Format("'{0}'", a))));
                }
                DataTable cifDt = DatabaseHelper.Instance.ExecuteDataTable(getColSql);
                // 逐工单主表摘要字段检查并保持位置合并
                for (int j = 0; j < colCount; j++)
                {
                    bool flag = false;
                    if (summaryFieldName.Length <= j || summaryFieldName[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < cifDt.Rows.Count; k++)
                        {
                            // 查到摘要字段，例如：["维抢单编号", "最大抢修时长", "入场时间"]
                            if (cifDt.Rows[k]["字段名"].ToString().Equals(summaryFieldName[j]))
                            {
                                // Date columns are converted with style 20 (yyyy-mm-dd hh:mi:ss);
                                // every column becomes varchar(500), so the union columns share
                                // one type.
                                if (cifDt.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                    cifDt.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500),"+ summaryFieldName[j] +",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryFieldName[j] + ") as 摘要" + j;
                                }
                                flag = true;

                                break;
                            }
                        }
                        if (!flag)
                        {
                            sql += ",'' as 摘要" + j;
                        }

                    }
                }

                // Tables without 是否删除 are collected, and the column is added after the loop. Every
                // branch selects that column and the final filter uses it.
                bool existColumn = DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref errMsg);
                if (!existColumn)
                {
                    addColumnTable.Add(dr["事件主表"].ToString());
                }
                // Each branch is limited to its own event name, since several event types can
                // share one main table.
                sql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // Branches are joined with union all; the loop breaks after the last row.
                if (i + 1 < mainTableConfig.Rows.Count)
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }

            // The missing column is added as int to every collected table before the query is
            // returned and run.
            if (addColumnTable.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(addColumnTable.ToArray(), new string[] { "是否删除" },
                    new string[] { "int" }, ref errMsg);
            }

            //查询工单辅助配置表信息，获取工单办理页面等信息
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            {1}
            join (SELECT
	        *
            FROM
            (SELECT
		        landEx.ID0,
		        landEx.流程ID,
		        landEx.活动ID,
		        landEx.案件编号,
		        landEx.承办人ID,
		        landEx.承办时间,
		        landEx.办结时间,
		        landEx.承办意见,
		        landEx.票面数据,
		        landEx.票面结构,
		        landEx.接收意见,
		        landEx.操作类型,
		        landEx.停留时限,
		        landEx.移交方向,
		        landEx.起始标志,
		        landEx.挂起标志,
		        landEx.办理标志,
		        landEx.发送人活动ID,
		        landEx.接收人流程ID,
		        landEx.接收人活动ID,
		        landEx.反馈人活动ID,
		        landEx.案件状态,
		        landEx.完成时限,
		        landEx.子流程名称,
		        landEx.历史标志,
		        landEx.并拢活动,
		        landEx.撤销时间,
		        landEx.子流程ID,
                landEx.已办事件,
		        Row_Number () OVER (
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
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql, "");
            // The union T is joined to its flow state and current step. landNow keeps, per case
            // number, the LANDFLOWGLOB row with the highest ID0 among rows meeting the
            // history-flag conditions, using Row_Number. With a userId, a 关注 column is added: 1
            // when the user has a favourite row for the order, otherwise 0.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, userId.Replace("'", "''"));
            }
            //加上条件查询语句
            sql += " where 1=1 ";
            //状态查询，初始是没有任何状态的，查询全部
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Filters apply to the outer query, where "1=1" lets every optional clause start
                // with "and".
                sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }   
            //根据问题，上报人名称，上报人部门模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One escaped term is matched as a substring of ids, names, flow and node names
                // and every 摘要 column. For example, colCount 2 adds 摘要0 and 摘要1.
                eventInfo = EscapeSqlLiteral(eventInfo.Trim());
                sql += " and (事件编号 like '%" + eventInfo + "%' or 工单编号 like '%" + eventInfo + "%' or 上报人名称 like '%" + eventInfo + "%' or 上报人部门 like '%" + eventInfo + "%' or 流程名称 like '%" + eventInfo + "%' or 节点名称 like '%" + eventInfo + "%'";
                string summarySql = "";
                for (int i = 0; i < colCount; i++)
                {
                    summarySql += string.Format(" or 摘要{0}" + " like '%{1}%'", i, eventInfo);
                }
                sql += summarySql + ")";
            }
            //按照事件时间查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Both ends must be given. A From value that fails to parse stays
                // DateTime.MinValue. The thread culture is set to zh-CN before formatting, so both
                // dates are written in that culture's default pattern, and the setting stays on
                // the calling thread afterwards.
                DateTime DateFrom = new DateTime();
                DateTime.TryParse(dateFrom, out DateFrom);
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime DateTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", DateFrom.ToString(), DateTo.ToString());
            }
            // Same handling as the handling-time range, applied to the report time 上报时间.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime ReporDateFrom = new DateTime();
                DateTime.TryParse(reporDateFrom, out ReporDateFrom);
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime ReporDateTo = ToolMethod.GetRightDateTo(reporDateTo);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", ReporDateFrom.ToString(), ReporDateTo.ToString());
            }
            //左侧是按照线上线下查询业务类型查询操作类型
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(@" and 操作类型='{0}'", EscapeSqlLiteral(operType));
            }
            //根据流程名称查询，比如仅显示[管线新建]工单类型等
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            //根据工单节点名称查询工单，查询选中流程下所有工单，比如查询所有管线新建流程需求确认的工单
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            //根据工单状态查询工单，状态包括【未结束】，【执行结束】，【用户终止】，【管理员终止】，比如显示未结束的工单
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Unlike the other lists, each value is trimmed first, so "a, b" matches both
                // values.
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a.Trim())))));
            }
            //未删除
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            // Rows with a null 是否删除 count as not deleted, which covers tables that only just got
            // the column.
            return sql;
        }
        #endregion

        /// <summary>
        /// 批量制定审核工单
        /// </summary>
        public List<string> PlanMaintainBatchAgree(List<PlanMaintainModel> data, out string statusCode, out string errMsg)
        {
            // Submits each item in order through a new EquipmentMaintenance. It stops at the first
            // call that sets errMsg and returns that call's case list; an exception gives EX1001.
            // When every item succeeds, the list returned is empty and statusCode holds the last
            // call's value.
            statusCode = "0000";
            errMsg = "";
            List<string> res = new List<string>();
            try
            {
                foreach (PlanMaintainModel item in data)
                {
                    EquipmentMaintenance em = new EquipmentMaintenance();
                    List<string> monthCaseSubmit = em.EquipTasksVerifyResult(item.userID, item.caseNo, item.eventCode, item.flowName, item.eventTable, item.stepID, item.isPass, item.opinion, out statusCode, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        foreach (var caseNo in monthCaseSubmit)
                        {
                            res.Add(caseNo);
                        }
                        return res;
                    }
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
                return res;
            }
            return res;
        }

    }
}
